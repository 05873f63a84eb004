/* Stand-in for SACD.dll (see sacd_stub.h): the max peak check and the deinterleaving of plain
   DSDIFF files, done for real. */
#include "sacd_stub.h"
#include <stdlib.h>
#include <string.h>

/* 0 dB SACD is 50 % modulation; +3.10 dB SACD is a level of 0.7144. */
#define MAX_PEAK_LEVEL 0.7144

static int window_over_limit( const unsigned char *window, int stride )
{
    int ones = 0;
    for( int i = 0; i < 8; i++ ) ones += __builtin_popcount( window[i * stride] );
    double level = 2.0 * ones / 64.0 - 1.0;
    return ( level < 0 ? -level : level ) > MAX_PEAK_LEVEL;
}

/* The 64-sample windows, of any channel, past the limit in size bytes of interleaved audio. */
int dsd_frame_over_limit( const unsigned char *frame, uint32_t size, int channels )
{
    int count = 0;
    for( uint32_t w = 0; w + 8 * channels <= size; w += 8 * channels )
        for( int c = 0; c < channels; c++ ) count += window_over_limit( frame + w + c, channels );
    return count;
}

/* The windows past the limit in the plain audio, or -1 when it can't be read. */
static long scan_peaks( const dsdiff *d, const char *path )
{
    FILE *f = fopen( path, "rb" );
    uint32_t frame_size = dsdiff_frame_bytes( d ) * d->channels, frames = dsdiff_frames( d );
    unsigned char *frame = malloc( frame_size );
    long count = 0;
    if( f == NULL || d->is_dst || fseek( f, d->audio_offset, SEEK_SET ) != 0 ) count = -1;
    for( uint32_t n = 0; count >= 0 && n < frames; n++ )
    {
        if( fread( frame, 1, frame_size, f ) != frame_size ) count = -1;
        else count += dsd_frame_over_limit( frame, frame_size, d->channels );
    }
    if( f != NULL ) fclose( f );
    free( frame );
    return count;
}

BOOL SACD_DSDIFFVerifyMaxPeak( void *formdsd_handle, const char *filename, BOOL *had_error )
{
    dsdiff *d = dsdiff_live( formdsd_handle );
    long over = ( d != NULL && d->read_ok ) ? scan_peaks( d, filename ) : -1;
    *had_error = over < 0;
    return over <= 0;
}

void write_chunk_header( FILE *f, const char *id, uint64_t size )
{
    unsigned char head[12];
    memcpy( head, id, 4 );
    put_be64( head + 4, size );
    fwrite( head, 1, 12, f );
}

/* A one-channel plain DSDIFF file per channel: <file less .dff>_<n>.dff. */
BOOL SACD_DeinterleaveDSDIFF( const char *file_name, uint8_t no_channels, uint32_t absolute_start_sample_in_frames )
{
    dsdiff *d = dsdiff_open_read( file_name, 0 );
    if( d == NULL || d->is_dst || no_channels > d->channels )
    {
        if( d != NULL ) dsdiff_free( d );
        return FALSE;
    }
    size_t base = strlen( file_name );
    if( base >= 4 && strcasecmp( file_name + base - 4, ".dff" ) == 0 ) base -= 4;
    uint64_t per_channel = d->audio_size / d->channels;
    uint64_t abss = (uint64_t)absolute_start_sample_in_frames * ( d->rate / 75 );
    unsigned char prop[4 + 16 + 12 + 6 + 12 + 20 + 12 + 8], *p = prop, *bytes = malloc( d->channels );
    FILE *in = fopen( file_name, "rb" );
    int ok = in != NULL;
    memcpy( p, "SND ", 4 ); p += 4;
    memcpy( p, "FS  ", 4 ); put_be64( p + 4, 4 ); put_be32( p + 12, d->rate ); p += 16;
    memcpy( p, "CHNL", 4 ); put_be64( p + 4, 6 ); put_be16( p + 12, 1 ); p += 18;
    memcpy( p, "CMPR", 4 ); put_be64( p + 4, 20 ); memcpy( p + 12, "DSD \016not compressed\0", 20 ); p += 32;
    memcpy( p, "ABSS", 4 ); put_be64( p + 4, 8 ); put_time_code( p + 12, abss, d->rate );
    for( int c = 0; ok && c < no_channels; c++ )
    {
        char name[4096];
        snprintf( name, sizeof( name ), "%.*s_%d.dff", (int)base, file_name, c + 1 );
        FILE *out = fopen( name, "wb" );
        memcpy( prop + 4 + 16 + 14, d->channel_ids[c], 4 );
        ok = out != NULL && fseek( in, d->audio_offset, SEEK_SET ) == 0;
        if( ok )
        {
            write_chunk_header( out, "FRM8", 4 + 16 + 12 + sizeof( prop ) + 12 + per_channel + ( per_channel & 1 ) );
            fwrite( "DSD ", 1, 4, out );
            write_chunk_header( out, "FVER", 4 );
            fwrite( "\001\005\000\000", 1, 4, out );
            write_chunk_header( out, "PROP", sizeof( prop ) );
            fwrite( prop, 1, sizeof( prop ), out );
            write_chunk_header( out, "DSD ", per_channel );
        }
        for( uint64_t i = 0; ok && i < per_channel; i++ )
        {
            ok = fread( bytes, 1, d->channels, in ) == d->channels && fputc( bytes[c], out ) != EOF;
        }
        if( ok && ( per_channel & 1 ) ) fputc( 0, out );
        if( out != NULL && fclose( out ) != 0 ) ok = 0;
    }
    if( in != NULL ) fclose( in );
    free( bytes );
    dsdiff_free( d );
    return ok;
}
