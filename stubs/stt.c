/* Stand-in for SACD.dll (see sacd_stub.h): the SACD text data (STT). The library's own text
   format can't be had, so this keeps the plainest one, for .stt and .mts alike: UTF-8 lines
   "part.key=value" with the parts master, 2ch and mch:
       master.title=...        master.artist=...
       2ch.track_offset=N      2ch.text_channels=N      2ch.track=title (one line a track, in order)
       mch.track_offset=N      mch.text_channels=N      mch.track=title
   Blank lines and lines starting with # are skipped; any other line makes the load fail. The
   library's text edit dialogs are plain stand-ins: they print their part's lines. */
#include "sacd_stub.h"
#include <stdlib.h>
#include <string.h>

static stt_data text;
static int modified, master_modified;

const stt_data *stt_current( void ) { return &text; }

static void clear_master( stt_data *t )
{
    free( t->title );
    free( t->artist );
    t->title = t->artist = NULL;
}

static void clear_area( stt_area *a )
{
    for( int i = 0; i < a->track_count; i++ ) free( a->tracks[i] );
    free( a->tracks );
    memset( a, 0, sizeof( *a ) );
}

static void clear_all( stt_data *t )
{
    clear_master( t );
    clear_area( &t->two );
    clear_area( &t->mch );
}

static void add_track( stt_area *a, const char *title )
{
    a->tracks = realloc( a->tracks, sizeof( char * ) * ( a->track_count + 1 ) );
    a->tracks[a->track_count++] = strdup( title );
}

static void copy_area( stt_area *to, const stt_area *from )
{
    int offset = to->track_offset;
    clear_area( to );
    to->track_offset = offset;
    to->text_channels = from->text_channels;
    for( int i = 0; i < from->track_count; i++ ) add_track( to, from->tracks[i] );
}

static int parse_number( const char *value, int *number )
{
    char *end;
    long n = strtol( value, &end, 10 );
    if( *value == 0 || *end != 0 || n < 0 || n > 255 ) return 0;
    *number = (int)n;
    return 1;
}

static int parse_line( stt_data *t, char *line )
{
    char *value = strchr( line, '=' );
    if( value == NULL ) return 0;
    *value++ = 0;
    stt_area *a = strncmp( line, "2ch.", 4 ) == 0 ? &t->two : strncmp( line, "mch.", 4 ) == 0 ? &t->mch : NULL;
    if( strcmp( line, "master.title" ) == 0 ) { free( t->title ); t->title = strdup( value ); return 1; }
    if( strcmp( line, "master.artist" ) == 0 ) { free( t->artist ); t->artist = strdup( value ); return 1; }
    if( a == NULL ) return 0;
    if( strcmp( line + 4, "track" ) == 0 ) { add_track( a, value ); return 1; }
    if( strcmp( line + 4, "track_offset" ) == 0 ) return parse_number( value, &a->track_offset );
    if( strcmp( line + 4, "text_channels" ) == 0 ) return parse_number( value, &a->text_channels );
    return 0;
}

static void write_area( FILE *f, const char *part, const stt_area *a )
{
    fprintf( f, "%s.track_offset=%d\n%s.text_channels=%d\n", part, a->track_offset, part, a->text_channels );
    for( int i = 0; i < a->track_count; i++ ) fprintf( f, "%s.track=%s\n", part, a->tracks[i] );
}

static void write_master( FILE *f )
{
    fprintf( f, "master.title=%s\nmaster.artist=%s\n", text.title ? text.title : "", text.artist ? text.artist : "" );
}

BOOL SACD_LoadSttFile( const wchar16 *path )
{
    char *name = utf16_to_utf8( path ), line[4096];
    FILE *f = fopen( name, "r" );
    stt_data loaded;
    int ok = f != NULL;
    free( name );
    memset( &loaded, 0, sizeof( loaded ) );
    while( ok && fgets( line, sizeof( line ), f ) != NULL )
    {
        line[strcspn( line, "\r\n" )] = 0;
        if( line[0] != 0 && line[0] != '#' ) ok = parse_line( &loaded, line );
    }
    if( f != NULL ) fclose( f );
    if( !ok )
    {
        clear_all( &loaded );
        return FALSE;
    }
    clear_all( &text );
    text = loaded;
    modified = master_modified = 0;
    return TRUE;
}

BOOL SACD_SaveSttFile( const wchar16 *pathname )
{
    char *name = utf16_to_utf8( pathname );
    FILE *f = fopen( name, "w" );
    free( name );
    if( f == NULL ) return FALSE;
    write_master( f );
    write_area( f, "2ch", &text.two );
    write_area( f, "mch", &text.mch );
    if( fclose( f ) != 0 ) return FALSE;
    modified = master_modified = 0;
    return TRUE;
}

BOOL SACD_IsSttDataModified( void )
{
    return modified;
}

uint8_t SACD_GetModifiedNonAreaFlags( void )
{
    uint8_t flags = 0;
    if( master_modified )
    {
        flags |= 2;                                               /* STT_MASTER */
        if( ( text.title && *text.title ) || ( text.artist && *text.artist ) ) flags |= 8;   /* STT_MASTER_SAVE */
    }
    return flags;
}

BOOL SACD_ResetSttData( uint8_t flags )
{
    if( flags & 1 ) clear_master( &text );
    if( flags & 2 ) clear_area( &text.two );
    if( flags & 4 ) clear_area( &text.mch );
    int all = ( flags & 7 ) == 7;
    modified = !all;
    master_modified = !all && ( flags & 1 );
    return TRUE;
}

void SACD_CopyChannelGroup( BOOL mch_to_2ch )
{
    if( mch_to_2ch ) copy_area( &text.two, &text.mch );
    else copy_area( &text.mch, &text.two );
    modified = 1;
}

uint8_t SACD_Get2ChNumberOfTextChannels( void ) { return (uint8_t)text.two.text_channels; }
uint8_t SACD_Get2ChNumberOfTracks( void ) { return (uint8_t)text.two.track_count; }
uint8_t SACD_Get2ChTrackOffset( void ) { return (uint8_t)text.two.track_offset; }
uint8_t SACD_GetMultiChNumberOfTextChannels( void ) { return (uint8_t)text.mch.text_channels; }
uint8_t SACD_GetMultiChNumberOfTracks( void ) { return (uint8_t)text.mch.track_count; }
uint8_t SACD_GetMultiChTrackOffset( void ) { return (uint8_t)text.mch.track_offset; }

BOOL SACD_GenerateCDTextFile( const wchar16 *file_path, const wchar16 *closed_info )
{
    if( text.two.track_count == 0 ) return FALSE;
    char *name = utf16_to_utf8( file_path ), *info = utf16_to_utf8( closed_info );
    FILE *f = fopen( name, "w" );
    free( name );
    if( f != NULL )
    {
        fprintf( f, "%s\n%s\n", text.title ? text.title : "", text.artist ? text.artist : "" );
        for( int i = 0; i < text.two.track_count; i++ ) fprintf( f, "%s\n", text.two.tracks[i] );
        fprintf( f, "%s\n", info );
    }
    free( info );
    return f != NULL && fclose( f ) == 0;
}

/* Plain stand-ins for the library's modeless text edit dialogs. */
void SACD_ShowMasterTextDialog( void ) { write_master( stdout ); fflush( stdout ); }
void SACD_Show2ChannelTextDialog( void ) { write_area( stdout, "2ch", &text.two ); fflush( stdout ); }
void SACD_ShowMultiChannelTextDialog( void ) { write_area( stdout, "mch", &text.mch ); fflush( stdout ); }
