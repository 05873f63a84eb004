/* Stand-in for SACD.dll (see sacd_stub.h): the disc layout, the disc image file and the CM and
   overs reports, done for real on a disk image. The AIT tape drive is a device and can't be had:
   a tape (full_image_file) is refused with "no AIT drive", and the tape's label sectors and
   filemarks are not part of a disk image, so those calls write nothing. The progress dialog, the
   report viewer and the tape dialogs (Verify CM, Read CM) are plain stand-ins that print a line. */
#include "sacd_stub.h"
#include <stdlib.h>
#include <string.h>

#define SECTOR 2048
#define MAX_AREA_TOC 96
#define MASTER_TOC_SECTORS 10
enum { FORMAT_DST = 0, FORMAT_3_IN_14 = 2, FORMAT_3_IN_16 = 3 };

typedef struct
{
    uint8_t number, index_present, flags, attribute;
    uint32_t start, length;
    int index_count;
    uint32_t indexes[256];
} disc_track;

typedef struct
{
    const char *toc_id;
    char *error;
    int set;
    uint8_t format, channels, track_offset, track_count;
    uint32_t frames, start, sectors;
    char *em_file;                      /* kept apart: named before the disc is prepared */
    disc_track tracks[256];
    int text_set;
    stt_area text;
} disc_area;

static char two_error[ERROR_SIZE], mch_error[ERROR_SIZE], master_error[ERROR_SIZE], image_error[ERROR_SIZE];
static char app_name[256], two_em_file[4096], mch_em_file[4096];

static struct
{
    int prepared;
    uint8_t type;
    uint32_t two_toc_1, two_toc_2, mch_toc_1, mch_toc_2;
    uint16_t two_toc_size, mch_toc_size;
    char *title, *artist;
    disc_area two, mch;
} disc;

static FILE *image;
static uint32_t progress_total;

static void utf16_copy( char *to, size_t size, const wchar16 *from )
{
    char *s = utf16_to_utf8( from );
    snprintf( to, size, "%s", s );
    free( s );
}

static void free_area_text( disc_area *a )
{
    for( int i = 0; i < a->text.track_count; i++ ) free( a->text.tracks[i] );
    free( a->text.tracks );
    memset( &a->text, 0, sizeof( a->text ) );
}

void SACD_DeleteDisc( void )
{
    free_area_text( &disc.two );
    free_area_text( &disc.mch );
    free( disc.title );
    free( disc.artist );
    memset( &disc, 0, sizeof( disc ) );
    disc.two.toc_id = "TWOCHTOC";
    disc.two.error = two_error;
    disc.two.em_file = two_em_file;
    disc.mch.toc_id = "MULCHTOC";
    disc.mch.error = mch_error;
    disc.mch.em_file = mch_em_file;
}

BOOL SACD_PrepareDisc( BOOL includes_2_ch_area, BOOL includes_multi_channel_area )
{
    SACD_DeleteDisc();
    if( !includes_2_ch_area && !includes_multi_channel_area ) return FALSE;
    disc.prepared = 1;
    return TRUE;
}

void SACD_SetDiscType( uint8_t disc_type ) { disc.type = disc_type; }
void SACD_SetEditAppName( const wchar16 *appname ) { utf16_copy( app_name, sizeof( app_name ), appname ); }
void SACD_Set2ChEMfilename( const wchar16 *pathname ) { utf16_copy( two_em_file, sizeof( two_em_file ), pathname ); }
void SACD_SetMultiChEMfilename( const wchar16 *pathname ) { utf16_copy( mch_em_file, sizeof( mch_em_file ), pathname ); }

/* The track area's length in sectors, or 0 with the area's error message. */
static uint32_t set_area_data( disc_area *a, uint8_t format, uint32_t frames, uint8_t offset, uint8_t tracks,
                               uint32_t start, const wchar16 *em_file, BOOL *missing )
{
    char *path = utf16_to_utf8( em_file );
    FILE *f = fopen( path, "rb" );
    dsdiff *d = f != NULL ? dsdiff_open_read( path, 0 ) : NULL;
    uint32_t sectors = 0;
    *missing = f == NULL;
    if( f != NULL ) fclose( f );
    if( !disc.prepared ) set_error( a->error, "No disc has been prepared." );
    else if( f == NULL ) set_error( a->error, "The edit master %s is missing.", path );
    else if( d == NULL ) set_error( a->error, "The edit master %s can't be read.", path );
    else if( frames == 0 ) set_error( a->error, "The edit master %s holds no frames.", path );
    else if( format == FORMAT_DST && !d->is_dst ) set_error( a->error, "DST format needs a DST encoded edit master." );
    else if( ( format == FORMAT_3_IN_14 || format == FORMAT_3_IN_16 ) && !d->is_dst )
        sectors = ( frames + 2 ) / 3 * ( format == FORMAT_3_IN_14 ? 14 : 16 );
    else if( format == FORMAT_DST )
    {
        uint64_t bytes = 0;
        for( uint32_t i = 0; i < d->dstf_count; i++ ) bytes += d->dstf_size[i];
        sectors = (uint32_t)( ( bytes + SECTOR - 1 ) / SECTOR );
        if( sectors == 0 ) set_error( a->error, "The edit master %s holds no DST frames.", path );
    }
    else set_error( a->error, "Format %d doesn't fit the edit master %s.", format, path );
    if( sectors != 0 )
    {
        a->set = 1;
        a->format = format;
        a->frames = frames;
        a->track_offset = offset;
        a->track_count = tracks;
        a->start = start;
        a->sectors = sectors;
        a->channels = d->channels;
        memset( a->tracks, 0, sizeof( a->tracks ) );
    }
    if( d != NULL ) dsdiff_free( d );
    free( path );
    return sectors;
}

uint32_t SACD_Set2ChAreaDataEx( uint8_t frame_format, uint32_t total_area_playtime, uint8_t track_offset, uint8_t number_of_tracks,
                                uint32_t track_area_start_address, const wchar16 *em_file, BOOL *abort )
{
    return set_area_data( &disc.two, frame_format, total_area_playtime, track_offset, number_of_tracks, track_area_start_address, em_file, abort );
}

uint32_t SACD_SetMultiChAreaDataEx( uint8_t frame_format, uint32_t total_area_playtime, uint8_t track_offset, uint8_t number_of_tracks,
                                    uint32_t track_area_start_address, uint8_t no_channels, const wchar16 *em_file, BOOL *abort )
{
    (void)no_channels;
    return set_area_data( &disc.mch, frame_format, total_area_playtime, track_offset, number_of_tracks, track_area_start_address, em_file, abort );
}

static void set_track( disc_area *a, uint8_t number, uint32_t start, uint32_t length, BOOL index_present, uint8_t flags, uint8_t attribute )
{
    disc_track *t = &a->tracks[number];
    t->number = number;
    t->start = start;
    t->length = length;
    t->index_present = index_present != 0;
    t->flags = flags;
    t->attribute = attribute;
    t->index_count = 0;
}

static BOOL set_index( disc_area *a, uint8_t track, uint32_t start )
{
    disc_track *t = &a->tracks[track];
    if( t->index_count >= 255 ) return FALSE;
    t->indexes[t->index_count++] = start;
    return TRUE;
}

void SACD_Set2ChAreaTrack( uint8_t n, uint32_t start, uint32_t length, BOOL index, uint8_t flags, uint8_t attribute ) { set_track( &disc.two, n, start, length, index, flags, attribute ); }
void SACD_SetMultiChAreaTrack( uint8_t n, uint32_t start, uint32_t length, BOOL index, uint8_t flags, uint8_t attribute ) { set_track( &disc.mch, n, start, length, index, flags, attribute ); }
BOOL SACD_Set2ChAreaIndex( uint8_t track, uint32_t index_start_tc ) { return set_index( &disc.two, track, index_start_tc ); }
BOOL SACD_SetMultiChAreaIndex( uint8_t track, uint32_t index_start_tc ) { return set_index( &disc.mch, track, index_start_tc ); }

static BOOL set_area_text( disc_area *a, const stt_area *text )
{
    if( !disc.prepared )
    {
        set_error( a->error, "No disc has been prepared." );
        return FALSE;
    }
    free_area_text( a );
    a->text.text_channels = text->text_channels;
    a->text.track_offset = text->track_offset;
    for( int i = 0; i < text->track_count; i++ )
    {
        a->text.tracks = realloc( a->text.tracks, sizeof( char * ) * ( i + 1 ) );
        a->text.tracks[a->text.track_count++] = strdup( text->tracks[i] );
    }
    a->text_set = 1;
    return TRUE;
}

BOOL SACD_Set2ChAreaText( void ) { return set_area_text( &disc.two, &stt_current()->two ); }
BOOL SACD_SetMultiChAreaText( void ) { return set_area_text( &disc.mch, &stt_current()->mch ); }

BOOL SACD_SetMasterText( void )
{
    if( !disc.prepared )
    {
        set_error( master_error, "No disc has been prepared." );
        return FALSE;
    }
    free( disc.title );
    free( disc.artist );
    disc.title = strdup( stt_current()->title ? stt_current()->title : "" );
    disc.artist = strdup( stt_current()->artist ? stt_current()->artist : "" );
    return TRUE;
}

void SACD_SetMasterDiscLinks( uint32_t two_toc_1, uint32_t two_toc_2, uint16_t two_size, uint32_t mch_toc_1, uint32_t mch_toc_2, uint16_t mch_size )
{
    disc.two_toc_1 = two_toc_1;
    disc.two_toc_2 = two_toc_2;
    disc.two_toc_size = two_size;
    disc.mch_toc_1 = mch_toc_1;
    disc.mch_toc_2 = mch_toc_2;
    disc.mch_toc_size = mch_size;
}

/* The area TOC's bytes; its length in sectors is what the writer writes, at most 96. */
static size_t build_area_toc( const disc_area *a, unsigned char **out )
{
    unsigned char *b = calloc( 1, (size_t)MAX_AREA_TOC * SECTOR );
    size_t n = 0, limit = (size_t)MAX_AREA_TOC * SECTOR;
    memcpy( b, a->toc_id, 8 );
    b[8] = a->format;
    b[9] = a->channels;
    put_be32( b + 10, a->frames );
    b[14] = a->track_offset;
    b[15] = a->track_count;
    put_be32( b + 16, a->start );
    put_be32( b + 20, a->sectors );
    b[24] = (uint8_t)a->text.text_channels;
    n = 25;
    for( int i = 0; i < a->track_count && n + 13 + 4 * 255 < limit; i++ )
    {
        const disc_track *t = &a->tracks[i];
        b[n] = t->number;
        put_be32( b + n + 1, t->start );
        put_be32( b + n + 5, t->length );
        b[n + 9] = t->index_present;
        b[n + 10] = t->flags;
        b[n + 11] = t->attribute;
        b[n + 12] = (uint8_t)t->index_count;
        n += 13;
        for( int j = 0; j < t->index_count; j++, n += 4 ) put_be32( b + n, t->indexes[j] );
    }
    b[n++] = (uint8_t)a->text.track_count;
    for( int i = 0; i < a->text.track_count; i++ )
    {
        size_t len = strlen( a->text.tracks[i] ) + 1;
        if( n + len > limit ) break;
        memcpy( b + n, a->text.tracks[i], len );
        n += len;
    }
    *out = b;
    return ( n + SECTOR - 1 ) / SECTOR;
}

static uint16_t area_toc_size( const disc_area *a )
{
    unsigned char *b;
    size_t sectors = build_area_toc( a, &b );
    free( b );
    return (uint16_t)sectors;
}

uint16_t SACD_Get2ChAreaTocSize( void ) { return area_toc_size( &disc.two ); }
uint16_t SACD_GetMultiChAreaTocSize( void ) { return area_toc_size( &disc.mch ); }

BOOL SACD_VerifyDiscTypeSelection( uint32_t total_size_in_sectors )
{
    uint32_t capacity = disc.type == 2 ? 4173824 : 2295104;
    if( total_size_in_sectors <= capacity ) return TRUE;
    fprintf( stderr, "The disc needs %u sectors, more than the %u its disc type holds.\n", total_size_in_sectors, capacity );
    return FALSE;
}

BOOL SACD_Get2ChAreaErrorStringEx( wchar16 *name, int *name_length ) { return copy_error( two_error, name, name_length ); }
BOOL SACD_GetMultiChAreaErrorStringEx( wchar16 *name, int *name_length ) { return copy_error( mch_error, name, name_length ); }
BOOL SACD_GetMasterErrorStringEx( wchar16 *name, int *name_length ) { return copy_error( master_error, name, name_length ); }
BOOL SACD_GetImageFileErrorStringEx( wchar16 *name, int *name_length ) { return copy_error( image_error, name, name_length ); }

/* ---- the image file ---- */

BOOL SACD_ImageFileOpen( const wchar16 *filename, BOOL full_image_file, BOOL check_tape_is_empty, BOOL write_L1_of_DL_to_2nd_AIT_mode )
{
    char *name = utf16_to_utf8( filename );
    (void)check_tape_is_empty;
    (void)write_L1_of_DL_to_2nd_AIT_mode;
    if( image != NULL ) fclose( image );
    image = NULL;
    if( full_image_file ) set_error( image_error, "There is no AIT drive to write the tape to." );
    else if( ( image = fopen( name, "wb" ) ) == NULL ) set_error( image_error, "The image file %s can't be created.", name );
    free( name );
    return image != NULL;
}

/* Tape labels and filemarks: not part of a disk image. */
BOOL SACD_ImageFileWriteVOL1Sector( void ) { return TRUE; }
BOOL SACD_ImageFileWriteHDR1DVDIDSector( void ) { return TRUE; }
BOOL SACD_ImageFileWriteEOF1DVDIDSector( void ) { return TRUE; }
BOOL SACD_ImageFileWriteHDR1DVDIMAGESector( void ) { return TRUE; }
BOOL SACD_ImageFileWriteEOF1DVDIMAGESector( void ) { return TRUE; }
BOOL SACD_ImageFileWriteFilemark( void ) { return TRUE; }
BOOL SACD_ImageFileWriteDVDIDSectors( uint32_t total, const wchar16 *title, const wchar16 *contents, const wchar16 *customer, const wchar16 *authoring )
{
    (void)total; (void)title; (void)contents; (void)customer; (void)authoring;
    return TRUE;
}

static int write_zeros( size_t bytes )
{
    static const unsigned char zero[SECTOR];
    for( size_t part; bytes > 0; bytes -= part )
    {
        part = bytes < SECTOR ? bytes : SECTOR;
        if( fwrite( zero, 1, part, image ) != part ) return 0;
    }
    return 1;
}

/* data, then zeros up to the end of the sectors; n counts them. */
static BOOL write_sectors( uint32_t *n, const unsigned char *data, size_t bytes, uint32_t sectors )
{
    size_t total = (size_t)sectors * SECTOR;
    if( image == NULL ) { set_error( image_error, "No image file is open." ); return FALSE; }
    if( bytes > total ) bytes = total;
    if( ( bytes && fwrite( data, 1, bytes, image ) != bytes ) || !write_zeros( total - bytes ) )
    {
        set_error( image_error, "Writing the image failed." );
        return FALSE;
    }
    *n += sectors;
    return TRUE;
}

BOOL SACD_ImageFileWritePaddingSectors( uint32_t *sector_number, uint32_t number_of_sectors )
{
    return write_sectors( sector_number, NULL, 0, number_of_sectors );
}

BOOL SACD_ImageFileWriteFileSystemArea( uint32_t *sector_number )
{
    *sector_number = 0;
    return write_sectors( sector_number, NULL, 0, 510 );
}

BOOL SACD_ImageFileWriteMasterTocArea( uint32_t *sector_number )
{
    unsigned char toc[MASTER_TOC_SECTORS * SECTOR];
    memset( toc, 0, sizeof( toc ) );
    memcpy( toc, "SACDMTOC", 8 );
    toc[8] = disc.type;
    put_be32( toc + 9, disc.two_toc_1 );
    put_be32( toc + 13, disc.two_toc_2 );
    put_be16( toc + 17, disc.two_toc_size );
    put_be32( toc + 19, disc.mch_toc_1 );
    put_be32( toc + 23, disc.mch_toc_2 );
    put_be16( toc + 27, disc.mch_toc_size );
    snprintf( (char *)toc + 29, 256, "%s", app_name );
    snprintf( (char *)toc + 285, 1024, "%s", disc.title ? disc.title : "" );
    snprintf( (char *)toc + 1309, 1024, "%s", disc.artist ? disc.artist : "" );
    for( int copy = 0; copy < 3; copy++ )
    {
        if( !write_sectors( sector_number, toc, sizeof( toc ), MASTER_TOC_SECTORS ) ) return FALSE;
    }
    return TRUE;
}

static BOOL write_area_toc( const disc_area *a, uint32_t *n )
{
    unsigned char *b;
    uint32_t sectors = (uint32_t)build_area_toc( a, &b );
    BOOL ok = write_sectors( n, b, (size_t)sectors * SECTOR, sectors );
    free( b );
    return ok;
}

BOOL SACD_ImageFileWrite2ChAreaToc( uint32_t *sector_number ) { return write_area_toc( &disc.two, sector_number ); }
BOOL SACD_ImageFileWriteMultiChAreaToc( uint32_t *sector_number ) { return write_area_toc( &disc.mch, sector_number ); }

/* The file's audio in exactly the sectors that the area data reported. */
static BOOL write_track_area( uint32_t *n, uint16_t format, uint32_t frames, BOOL *missing, const char *path, const char *overs_log )
{
    FILE *f = fopen( path, "rb" );
    dsdiff *d = f != NULL ? dsdiff_open_read( path, 0 ) : NULL;
    BOOL ok = TRUE;
    *missing = f == NULL;
    if( f == NULL ) return TRUE;
    if( d == NULL || image == NULL )
    {
        fclose( f );
        if( d != NULL ) dsdiff_free( d );
        set_error( image_error, image == NULL ? "No image file is open." : "The edit master %s can't be read.", path );
        return FALSE;
    }
    if( format == FORMAT_DST )
    {
        uint64_t bytes = 0;
        for( uint32_t i = 0; ok && i < d->dstf_count; i++ )
        {
            ok = copy_bytes( f, d->dstf_offset[i], d->dstf_size[i], image );
            bytes += d->dstf_size[i];
        }
        ok = ok && write_zeros( ( SECTOR - bytes % SECTOR ) % SECTOR );
        *n += (uint32_t)( ( bytes + SECTOR - 1 ) / SECTOR );
    }
    else
    {
        uint32_t frame = dsdiff_frame_bytes( d ) * d->channels, per_group = format == FORMAT_3_IN_14 ? 14 : 16;
        unsigned char *buf = malloc( 3 * frame );
        FILE *log = ( overs_log != NULL && *overs_log ) ? fopen( overs_log, "w" ) : NULL;
        ok = fseek( f, d->audio_offset, SEEK_SET ) == 0;
        for( uint32_t done = 0; ok && done < frames; done += 3 )
        {
            uint32_t in_group = frames - done < 3 ? frames - done : 3;
            ok = fread( buf, 1, (size_t)in_group * frame, f ) == (size_t)in_group * frame &&
                 write_sectors( n, buf, (size_t)in_group * frame, per_group );
            for( uint32_t i = 0; ok && log != NULL && i < in_group; i++ )
            {
                if( dsd_frame_over_limit( buf + (size_t)i * frame, frame, d->channels ) ) fprintf( log, "%u\n", done + i );
            }
        }
        if( log != NULL ) fclose( log );
        free( buf );
    }
    if( !ok ) set_error( image_error, "The track area of %s could not be written.", path );
    fclose( f );
    dsdiff_free( d );
    return ok;
}

BOOL SACD_ImageFileWrite2ChTrackArea( uint32_t *sector_number, uint16_t frame_format, uint32_t number_of_frames, BOOL *abort,
                                      const char *intermediate_dsdiff, void *function_pointer, const char *overslog )
{
    (void)function_pointer;
    return write_track_area( sector_number, frame_format, number_of_frames, abort, intermediate_dsdiff, overslog );
}

BOOL SACD_ImageFileWriteMultiChTrackArea( uint32_t *sector_number, uint16_t frame_format, uint32_t number_of_frames, uint8_t number_of_channels,
                                          BOOL *abort, const wchar16 *intermediate_dsdiff, void *function_ptr )
{
    char *path = utf16_to_utf8( intermediate_dsdiff );
    BOOL ok = write_track_area( sector_number, frame_format, number_of_frames, abort, path, NULL );
    (void)number_of_channels;
    (void)function_ptr;
    free( path );
    return ok;
}

BOOL SACD_ImageFilePadToEndOfSector( void ) { return TRUE; }

void SACD_ImageFileClose( BOOL eject_tape )
{
    (void)eject_tape;
    if( image != NULL ) fclose( image );
    image = NULL;
}

/* ---- reports ---- */

static void time_code( char *out, uint32_t frames )
{
    sprintf( out, "%02u:%02u:%02u", frames / 4500, frames / 75 % 60, frames % 75 );
}

static const char *format_name( uint8_t format )
{
    return format == FORMAT_3_IN_14 ? "3 frames in 14 sectors" : format == FORMAT_3_IN_16 ? "3 frames in 16 sectors" : "DST encoded";
}

static void report_area( FILE *f, const char *name, const disc_area *a )
{
    char start[16], length[16];
    if( !a->set ) return;
    fprintf( f, "<h2>%s area</h2>\n<p>Edit master: %s<br>Format: %s<br>Track area: %u sectors from sector %u</p>\n",
             name, a->em_file, format_name( a->format ), a->sectors, a->start );
    fprintf( f, "<table border=\"1\">\n<tr><th>Track</th><th>Start</th><th>Length</th></tr>\n" );
    for( int i = 0; i < a->track_count; i++ )
    {
        time_code( start, a->tracks[i].start );
        time_code( length, a->tracks[i].length );
        fprintf( f, "<tr><td>%d</td><td>%s</td><td>%s</td></tr>\n", a->tracks[i].number + 1, start, length );
    }
    fprintf( f, "</table>\n" );
}

BOOL SACD_CreateCMReport( const wchar16 *pathname, BOOL overs_logged )
{
    static const char *types[] = { "single layer", "hybrid", "dual layer" };
    char *name = utf16_to_utf8( pathname );
    FILE *f = fopen( name, "w" );
    free( name );
    if( f == NULL ) return FALSE;
    uint32_t total = disc.mch.set ? disc.mch_toc_2 + disc.mch_toc_size : disc.two_toc_2 + disc.two_toc_size;
    fprintf( f, "<html><head><title>SACD CM report</title></head><body>\n<h1>SACD cutting master report</h1>\n" );
    fprintf( f, "<p>Authored with: %s<br>Disc type: %s<br>Total sectors: %u<br>Overs logged: %s</p>\n",
             app_name, disc.type < 3 ? types[disc.type] : "unknown", total, overs_logged ? "yes" : "no" );
    report_area( f, "2 channel", &disc.two );
    report_area( f, "Multi channel", &disc.mch );
    fprintf( f, "</body></html>\n" );
    return fclose( f ) == 0;
}

void SACD_CreateOversReport( const wchar16 *overs_bin_log_filepath, const wchar16 *overs_html_log_filepath, uint32_t offset_in_frames )
{
    char *log_name = utf16_to_utf8( overs_bin_log_filepath ), *html_name = utf16_to_utf8( overs_html_log_filepath );
    FILE *log = fopen( log_name, "r" ), *html = fopen( html_name, "w" );
    unsigned frame, count = 0;
    char at[16];
    if( html != NULL )
    {
        fprintf( html, "<html><head><title>SACD overs report</title></head><body>\n<h1>Frames past the SACD max peak level</h1>\n<ul>\n" );
        while( log != NULL && fscanf( log, "%u", &frame ) == 1 )
        {
            time_code( at, frame + offset_in_frames );
            fprintf( html, "<li>%s</li>\n", at );
            count++;
        }
        fprintf( html, "</ul>\n%s</body></html>\n", count ? "" : "<p>There are no overs.</p>\n" );
        fclose( html );
    }
    if( log != NULL ) fclose( log );
    free( log_name );
    free( html_name );
}

/* ---- plain stand-ins for the library's dialogs ---- */

void SACD_OpenProgressDialog( uint32_t total, uint32_t two_toc, uint32_t two_track, uint32_t mch_toc, uint32_t mch_track )
{
    progress_total = total;
    printf( "Writing the CM: %u sectors (2 channel TOC %u, track area %u; multi channel TOC %u, track area %u)\n",
            total, two_toc, two_track, mch_toc, mch_track );
    fflush( stdout );
}

void SACD_PollProgressDialog( uint32_t sectors_written, BOOL *abort )
{
    if( sectors_written >= progress_total ) *abort = TRUE;
}

void SACD_CloseProgressDialog( void ) { }

BOOL SACD_ViewCMReport( const char *pathname )
{
    FILE *f = fopen( pathname, "r" );
    printf( "CM report: %s\n", pathname );
    fflush( stdout );
    if( f != NULL ) fclose( f );
    return f != NULL;
}

void SACD_VerifyCM( void ) { printf( "Verify CM: no AIT drive to read the CM from\n" ); fflush( stdout ); }

void SACD_ReadMasterDlg( const wchar16 *dir, const wchar16 *basename, const wchar16 *em_id, void **first, void **second )
{
    char *name = utf16_to_utf8( em_id );
    printf( "Read CM from AIT: no AIT drive to read %s from\n", name );
    fflush( stdout );
    free( name );
    (void)dir; (void)basename; (void)first; (void)second;
}

void SACD_DeleteReadMasterDlg( void *handle ) { (void)handle; }

__attribute__(( constructor )) static void start_without_disc( void ) { SACD_DeleteDisc(); }
