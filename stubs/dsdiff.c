/* Stand-in for SACD.dll (see sacd_stub.h): DSDIFF 1.5 edit masters read for real. Positions go
   back in 44.1 kHz units (DSD samples / (rate / 44100)); a frame is 588 of those. */
#include "sacd_stub.h"
#include <stdlib.h>
#include <string.h>

static dsdiff *live_handles = NULL;

dsdiff *dsdiff_live( void *handle )
{
    for( dsdiff *d = live_handles; d != NULL; d = d->next )
    {
        if( d == handle ) return d;
    }
    return NULL;
}

static dsdiff *live_read( void *handle )
{
    dsdiff *d = dsdiff_live( handle );
    return ( d != NULL && d->read_ok ) ? d : NULL;
}

static int read_at( FILE *f, long offset, void *buf, size_t n )
{
    return fseek( f, offset, SEEK_SET ) == 0 && fread( buf, 1, n, f ) == n;
}

static int compare_marks( const void *a, const void *b )
{
    const dsdiff_mark *x = a, *y = b;
    return ( x->time > y->time ) - ( x->time < y->time );
}

/* The chunks of PROP (form type 'SND '). */
static int parse_prop( dsdiff *d, FILE *f, long pos, long end )
{
    unsigned char head[12], buf[8];
    while( pos + 12 <= end && read_at( f, pos, head, 12 ) )
    {
        uint64_t size = be64( head + 4 );
        long data = pos + 12;
        if( memcmp( head, "FS  ", 4 ) == 0 && read_at( f, data, buf, 4 ) )
        {
            d->rate = be32( buf );
        }
        else if( memcmp( head, "CHNL", 4 ) == 0 && read_at( f, data, buf, 2 ) )
        {
            d->channels = be16( buf );
            d->channel_ids = calloc( d->channels + 1, 4 );
            if( !read_at( f, data + 2, d->channel_ids, 4 * (size_t)d->channels ) ) return 0;
        }
        else if( memcmp( head, "CMPR", 4 ) == 0 && read_at( f, data, buf, 4 ) )
        {
            d->is_dst = memcmp( buf, "DST ", 4 ) == 0;
            if( !d->is_dst && memcmp( buf, "DSD ", 4 ) != 0 ) return 0;
        }
        else if( memcmp( head, "ABSS", 4 ) == 0 && read_at( f, data, buf, 8 ) )
        {
            d->abss = time_code_samples( buf, d->rate );
        }
        pos = data + (long)( ( size + 1 ) & ~1ULL );
    }
    return d->rate >= 44100 && d->channels > 0;
}

static void add_mark( dsdiff *d, const unsigned char *m, int zero_offsets )
{
    int64_t time = (int64_t)time_code_samples( m, d->rate );
    if( !zero_offsets ) time += (int32_t)be32( m + 8 );
    d->marks = realloc( d->marks, sizeof( dsdiff_mark ) * ( d->mark_count + 1 ) );
    d->marks[d->mark_count].time = time < 0 ? 0 : (uint64_t)time;
    d->marks[d->mark_count].type = be16( m + 12 );
    d->marks[d->mark_count].flags = be16( m + 16 );
    d->mark_count++;
}

static void parse_diin( dsdiff *d, FILE *f, long pos, long end, int zero_offsets )
{
    unsigned char head[12], mark[22];
    while( pos + 12 <= end && read_at( f, pos, head, 12 ) )
    {
        uint64_t size = be64( head + 4 );
        if( memcmp( head, "EMID", 4 ) == 0 ) d->has_emid = 1;
        if( memcmp( head, "MARK", 4 ) == 0 && size >= 22 && read_at( f, pos + 12, mark, 22 ) )
        {
            add_mark( d, mark, zero_offsets );
        }
        pos += 12 + (long)( ( size + 1 ) & ~1ULL );
    }
}

static void parse_dst( dsdiff *d, FILE *f, long pos, long end )
{
    unsigned char head[12], buf[4];
    while( pos + 12 <= end && read_at( f, pos, head, 12 ) )
    {
        uint64_t size = be64( head + 4 );
        if( memcmp( head, "FRTE", 4 ) == 0 && read_at( f, pos + 12, buf, 4 ) )
        {
            d->dst_frames = be32( buf );
        }
        else if( memcmp( head, "DSTF", 4 ) == 0 )
        {
            d->dstf_offset = realloc( d->dstf_offset, sizeof( long ) * ( d->dstf_count + 1 ) );
            d->dstf_size = realloc( d->dstf_size, sizeof( uint64_t ) * ( d->dstf_count + 1 ) );
            d->dstf_offset[d->dstf_count] = pos + 12;
            d->dstf_size[d->dstf_count++] = size;
        }
        pos += 12 + (long)( ( size + 1 ) & ~1ULL );
    }
}

static int parse( dsdiff *d, int zero_offsets )
{
    FILE *f = fopen( d->path, "rb" );
    unsigned char head[16];
    int sound = 0, prop = 0;
    if( f == NULL ) return 0;
    if( !read_at( f, 0, head, 16 ) || memcmp( head, "FRM8", 4 ) != 0 || memcmp( head + 12, "DSD ", 4 ) != 0 )
    {
        fclose( f );
        return 0;
    }
    long end = 12 + (long)be64( head + 4 ), pos = 16;
    while( pos + 12 <= end && read_at( f, pos, head, 12 ) )
    {
        uint64_t size = be64( head + 4 );
        long data = pos + 12;
        if( memcmp( head, "FVER", 4 ) == 0 )
        {
            d->fver_offset = pos;
            d->fver_size = 12 + size;
        }
        else if( memcmp( head, "PROP", 4 ) == 0 )
        {
            d->prop_offset = pos;
            d->prop_size = 12 + size;
            prop = parse_prop( d, f, data + 4, data + (long)size );
        }
        else if( memcmp( head, "DSD ", 4 ) == 0 )
        {
            d->audio_offset = data;
            d->audio_size = size;
            sound = 1;
        }
        else if( memcmp( head, "DST ", 4 ) == 0 )
        {
            parse_dst( d, f, data, data + (long)size );
            sound = 1;
        }
        else if( memcmp( head, "DIIN", 4 ) == 0 )
        {
            d->diin_offset = pos;
            d->diin_size = 12 + size;
            parse_diin( d, f, data, data + (long)size, zero_offsets );
        }
        else if( memcmp( head, "SAV ", 4 ) == 0 && read_at( f, data, head, 2 ) )
        {
            d->has_sav = 1;
            d->sav.status = be16( head );
        }
        pos = data + (long)( ( size + 1 ) & ~1ULL );
    }
    fclose( f );
    qsort( d->marks, d->mark_count, sizeof( dsdiff_mark ), compare_marks );
    return prop && sound;
}

dsdiff *dsdiff_open_read( const char *path, int zero_offsets )
{
    dsdiff *d = calloc( 1, sizeof( dsdiff ) );
    snprintf( d->path, sizeof( d->path ), "%s", path );
    if( !parse( d, zero_offsets ) )
    {
        dsdiff_free( d );
        return NULL;
    }
    d->read_ok = 1;
    return d;
}

static void free_data( dsdiff *d )
{
    free( d->channel_ids );
    free( d->dstf_offset );
    free( d->dstf_size );
    free( d->marks );
}

void dsdiff_free( dsdiff *d )
{
    free_data( d );
    free( d );
}

uint32_t dsdiff_frame_bytes( const dsdiff *d )
{
    return d->rate / 8 / 75;
}

uint32_t dsdiff_frames( const dsdiff *d )
{
    if( d->is_dst ) return d->dst_frames;
    return (uint32_t)( d->audio_size / ( (uint64_t)d->channels * dsdiff_frame_bytes( d ) ) );
}

uint32_t dsdiff_to_441( const dsdiff *d, uint64_t dsd_samples )
{
    return (uint32_t)( dsd_samples / ( d->rate / 44100 ) );
}

/* DSD samples of one channel: plain audio by its bytes, DST by its frames. */
static uint64_t audio_samples( const dsdiff *d )
{
    if( d->is_dst ) return (uint64_t)d->dst_frames * ( d->rate / 75 );
    return d->audio_size / d->channels * 8;
}

/* The n-th TrackStart in time order, or -1. */
static int track_mark( const dsdiff *d, int n )
{
    for( int i = 0; i < d->mark_count; i++ )
    {
        if( d->marks[i].type == MARK_TRACK_START && n-- == 0 ) return i;
    }
    return -1;
}

/* Tracks run to the next TrackStart; the last to its TrackStop, else to the end of the audio. */
int dsdiff_track_info( dsdiff *d, int n, uint32_t *start, uint32_t *length, uint16_t *indexes, uint16_t *flags )
{
    int first = track_mark( d, n );
    if( first < 0 ) return 0;
    uint64_t end = d->abss + audio_samples( d ), stop = end;
    uint16_t count = 0;
    for( int i = first + 1; i < d->mark_count; i++ )
    {
        if( d->marks[i].type == MARK_TRACK_START ) { end = d->marks[i].time; stop = end; break; }
        if( d->marks[i].type == MARK_TRACK_STOP && stop == end ) stop = d->marks[i].time;
        if( d->marks[i].type == MARK_INDEX ) count++;
    }
    if( track_mark( d, n + 1 ) >= 0 ) stop = end;
    *start = dsdiff_to_441( d, d->marks[first].time );
    *length = dsdiff_to_441( d, stop ) - *start;
    *indexes = count;
    *flags = d->marks[first].flags;
    return 1;
}

void *SACD_OpenDSDIFF( const char *file_path )
{
    FILE *f = fopen( file_path, "rb" );
    if( f == NULL ) return NULL;
    fclose( f );
    dsdiff *d = calloc( 1, sizeof( dsdiff ) );
    snprintf( d->path, sizeof( d->path ), "%s", file_path );
    d->next = live_handles;
    live_handles = d;
    return d;
}

BOOL SACD_ReadDSDIFFFile( void *handle, BOOL flag_zero_marker_offsets )
{
    dsdiff *d = dsdiff_live( handle );
    if( d == NULL ) return FALSE;
    dsdiff *r = dsdiff_open_read( d->path, flag_zero_marker_offsets );
    if( r == NULL ) return FALSE;
    dsdiff *next = d->next;
    free_data( d );
    *d = *r;
    d->next = next;
    free( r );
    return TRUE;
}

void SACD_CloseDSDIFF( void *handle )
{
    for( dsdiff **p = &live_handles; *p != NULL; p = &( *p )->next )
    {
        if( *p == handle )
        {
            /* The handle's memory is kept, so that no later handle has the same value as one the
               form still holds after closing it. */
            dsdiff *d = *p;
            *p = d->next;
            free_data( d );
            return;
        }
    }
}

BOOL SACD_is_EM_DSDIFF( void *handle )
{
    dsdiff *d = live_read( handle );
    return d != NULL && d->diin_size != 0 && d->has_emid;
}

BOOL SACD_is_DST_DSDIFF( void *handle )
{
    dsdiff *d = live_read( handle );
    return d != NULL && d->is_dst;
}

uint16_t SACD_DSDIFFGetNoChannels( void *handle )
{
    dsdiff *d = live_read( handle );
    return d != NULL ? d->channels : 0;
}

uint32_t SACD_DSDIFFGetNoFrames( void *handle )
{
    dsdiff *d = live_read( handle );
    return d != NULL ? dsdiff_frames( d ) : 0;
}

uint8_t SACD_DSDIFFGetNoTracks( void *handle )
{
    dsdiff *d = live_read( handle );
    int count = 0;
    for( int i = 0; d != NULL && i < d->mark_count; i++ )
    {
        if( d->marks[i].type == MARK_TRACK_START ) count++;
    }
    return (uint8_t)count;
}

BOOL SACD_DSDIFFGetTrackInfo( void *handle, uint8_t track_no, uint32_t *timecode, uint32_t *track_length,
                              uint16_t *no_indexes, uint16_t *track_flags )
{
    dsdiff *d = live_read( handle );
    return d != NULL && dsdiff_track_info( d, track_no, timecode, track_length, no_indexes, track_flags );
}

BOOL SACD_DSDIFFGetIndex( void *handle, uint8_t track_no, uint16_t index_no, uint32_t *index_timecode )
{
    dsdiff *d = live_read( handle );
    int first = d != NULL ? track_mark( d, track_no ) : -1;
    if( first < 0 ) return FALSE;
    for( int i = first + 1; i < d->mark_count && d->marks[i].type != MARK_TRACK_START; i++ )
    {
        if( d->marks[i].type == MARK_INDEX && index_no-- == 0 )
        {
            *index_timecode = dsdiff_to_441( d, d->marks[i].time );
            return TRUE;
        }
    }
    return FALSE;
}

uint32_t SACD_DSDIFFGetAbsoluteStartSampleInFrames( void *handle )
{
    dsdiff *d = live_read( handle );
    return d != NULL ? dsdiff_to_441( d, d->abss ) / 588 : 0;
}

uint32_t SACD_DSDIFFGetDiscStart( void *handle )
{
    dsdiff *d = live_read( handle );
    for( int i = 0; d != NULL && i < d->mark_count; i++ )
    {
        if( d->marks[i].type == MARK_PROGRAM_START ) return dsdiff_to_441( d, d->marks[i].time ) / 588;
    }
    return SACD_DSDIFFGetAbsoluteStartSampleInFrames( handle );
}

BOOL SACD_DSDIFFVerifyMarkers( void *handle )
{
    dsdiff *d = live_read( handle );
    int tracks = 0;
    for( int i = 0; d != NULL && i < d->mark_count; i++ )
    {
        if( d->marks[i].type != MARK_TRACK_START ) continue;
        if( d->marks[i].time < d->abss || d->marks[i].time >= d->abss + audio_samples( d ) ) return FALSE;
        tracks++;
    }
    return tracks > 0;
}

uint8_t SACD_ConvertDSDIFFToSACDTrackFlags( uint16_t dsdiff_track_flags )
{
    return (uint8_t)dsdiff_track_flags;
}

void *SACD_DSDIFFGetHandleToSavChunk( void *handle )
{
    dsdiff *d = live_read( handle );
    return ( d != NULL && d->has_sav ) ? &d->sav : NULL;
}

BOOL SACD_DSDIFFGetMaxPeakCheckStatus( void *sav_chunk_handle, uint16_t *max_peak_check_status )
{
    for( dsdiff *d = live_handles; d != NULL; d = d->next )
    {
        if( d->read_ok && d->has_sav && sav_chunk_handle == &d->sav )
        {
            *max_peak_check_status = d->sav.status;
            return TRUE;
        }
    }
    return FALSE;
}
