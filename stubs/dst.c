/* Stand-in for SACD.dll (see sacd_stub.h): DST encoding and the compression gain estimate. DST's
   prediction coding can't be had and would outgrow its callers, so every frame is carried
   uncompressed, as DST allows: each DSTF chunk holds a 0x00 byte (the flag for a frame stored
   uncompressed) and the frame's plain DSD bytes. The estimate dialog is a plain stand-in that prints
   each area's size on standard output. */
#include "sacd_stub.h"
#include <stdlib.h>
#include <string.h>

/* The sub-chunks of a PROP or DIIN chunk, as they'll be written: CMPR says DST, markers lose
   their offsets. Returns the new chunk's data (form type included for PROP). */
static unsigned char *rewrite_local_chunks( const dsdiff *d, FILE *in, long offset, uint64_t size, size_t *out_size )
{
    unsigned char *src = malloc( size ), *out = malloc( size + 64 );
    size_t n = 0, pos = 12;
    if( fseek( in, offset, SEEK_SET ) != 0 || fread( src, 1, size, in ) != size ) { free( src ); free( out ); return NULL; }
    if( memcmp( src, "PROP", 4 ) == 0 ) { memcpy( out, src + 12, 4 ); n = 4; pos = 16; }
    while( pos + 12 <= size )
    {
        uint64_t sub = be64( src + pos + 4 ), whole = 12 + sub + ( sub & 1 );
        if( pos + whole > size ) break;
        memcpy( out + n, src + pos, whole );
        if( memcmp( src + pos, "CMPR", 4 ) == 0 )
        {
            memcpy( out + n, "CMPR", 4 );
            put_be64( out + n + 4, 16 );
            memcpy( out + n + 12, "DST \013DST Encoded", 16 );
            whole = 28;
        }
        if( memcmp( src + pos, "MARK", 4 ) == 0 && sub >= 22 )
        {
            unsigned char *m = out + n + 12;
            int64_t time = (int64_t)time_code_samples( m, d->rate ) + (int32_t)be32( m + 8 );
            put_time_code( m, time < 0 ? 0 : (uint64_t)time, d->rate );
            put_be32( m + 8, 0 );
        }
        n += whole;
        pos += 12 + sub + ( sub & 1 );
    }
    free( src );
    *out_size = n;
    return out;
}

BOOL SACD_DST_encode( const wchar16 *em_filepath, uint8_t no_channels, double gain, void *source_dsd_em_handle, BOOL *abort )
{
    char *path = utf16_to_utf8( em_filepath ), out_name[4096];
    size_t len = strlen( path );
    dsdiff *d = dsdiff_open_read( path, 0 );
    (void)gain;
    (void)source_dsd_em_handle;
    if( d == NULL || d->is_dst || d->channels != no_channels || len < 4 )
    {
        if( d != NULL ) dsdiff_free( d );
        free( path );
        return FALSE;
    }
    snprintf( out_name, sizeof( out_name ), "%.*s_dst.dff", (int)( len - 4 ), path );
    FILE *in = fopen( path, "rb" ), *out = fopen( out_name, "wb" );
    size_t prop_size = 0, diin_size = 0;
    unsigned char *prop = in ? rewrite_local_chunks( d, in, d->prop_offset, d->prop_size, &prop_size ) : NULL;
    unsigned char *diin = ( in && d->diin_size ) ? rewrite_local_chunks( d, in, d->diin_offset, d->diin_size, &diin_size ) : NULL;
    uint32_t frames = dsdiff_frames( d ), frame = dsdiff_frame_bytes( d ) * d->channels;
    uint64_t dstf = 12 + 1 + (uint64_t)frame + ( ( 1 + frame ) & 1 ), sound = 12 + 8 + (uint64_t)frames * dstf;
    int ok = in != NULL && out != NULL && prop != NULL && ( d->diin_size == 0 || diin != NULL );
    if( ok )
    {
        unsigned char frte[8];
        write_chunk_header( out, "FRM8", 4 + d->fver_size + 12 + prop_size + ( diin ? 12 + diin_size : 0 ) + 12 + sound );
        fwrite( "DSD ", 1, 4, out );
        ok = copy_bytes( in, d->fver_offset, d->fver_size, out );
        write_chunk_header( out, "PROP", prop_size );
        fwrite( prop, 1, prop_size, out );
        if( diin != NULL )
        {
            write_chunk_header( out, "DIIN", diin_size );
            fwrite( diin, 1, diin_size, out );
        }
        write_chunk_header( out, "DST ", sound );
        write_chunk_header( out, "FRTE", 6 );
        put_be32( frte, frames );
        put_be16( frte + 4, 75 );
        fwrite( frte, 1, 6, out );
        for( uint32_t i = 0; ok && i < frames; i++ )
        {
            write_chunk_header( out, "DSTF", 1 + frame );
            fputc( 0, out );
            ok = copy_bytes( in, d->audio_offset + (long)i * frame, frame, out );
            if( ( 1 + frame ) & 1 ) fputc( 0, out );
        }
    }
    if( out != NULL && fclose( out ) != 0 ) ok = 0;
    if( in != NULL ) fclose( in );
    if( !ok )
    {
        *abort = TRUE;
        fprintf( stderr, "DST encoding of %s into %s failed.\n", path, out_name );
        remove( out_name );
    }
    free( prop );
    free( diin );
    free( path );
    dsdiff_free( d );
    return ok;
}

/* Prints the track area's sectors, DST as the stand-in stores it or 3 frames in 14 / 16 sectors,
   and adds them to total; 0 when the file can't be read. */
static int area_sectors( const wchar16 *file, int to_dst, uint8_t format, const char *name, uint32_t *total )
{
    char *path = utf16_to_utf8( file );
    dsdiff *d = dsdiff_open_read( path, 0 );
    uint64_t bytes = 0;
    uint32_t sectors = 0;
    int readable = d != NULL;
    if( d == NULL )
    {
        printf( "%s area: %s can't be read\n", name, path );
    }
    else
    {
        if( d->is_dst ) for( uint32_t i = 0; i < d->dstf_count; i++ ) bytes += d->dstf_size[i];
        else if( to_dst ) bytes = (uint64_t)dsdiff_frames( d ) * ( 1 + dsdiff_frame_bytes( d ) * d->channels );
        sectors = ( d->is_dst || to_dst ) ? (uint32_t)( ( bytes + 2047 ) / 2048 )
                                          : ( dsdiff_frames( d ) + 2 ) / 3 * ( format == 3 ? 16 : 14 );
        printf( "%s area: %s: %u sectors %s\n", name, path, sectors,
                ( d->is_dst || to_dst ) ? "DST encoded (frames stored uncompressed)" : format == 3 ? "3 frames in 16 sectors" : "3 frames in 14 sectors" );
        *total += sectors;
        dsdiff_free( d );
    }
    free( path );
    return readable;
}

BOOL SACD_DSTEstimateCompressionGain( const wchar16 *two_chan_em_filepath, BOOL is_two_chan_em_to_be_compressed, uint8_t two_chan_frame_format,
                                      BOOL enable_two_chan_em_selection, const wchar16 *multi_chan_em_filepath,
                                      BOOL is_multi_chan_em_to_be_compressed, BOOL enable_multi_chan_em_selection, uint8_t disc_type )
{
    uint32_t total = 640, capacity = disc_type == 2 ? 4173824 : 2295104;
    int ok = 1;
    (void)enable_two_chan_em_selection;
    (void)enable_multi_chan_em_selection;
    if( two_chan_em_filepath != NULL && two_chan_em_filepath[0] != 0 )
        ok &= area_sectors( two_chan_em_filepath, is_two_chan_em_to_be_compressed || two_chan_frame_format == 0, two_chan_frame_format, "2 channel", &total );
    if( multi_chan_em_filepath != NULL && multi_chan_em_filepath[0] != 0 )
        ok &= area_sectors( multi_chan_em_filepath, is_multi_chan_em_to_be_compressed, 0, "Multi channel", &total );
    if( ok )
        printf( "Total: about %u sectors: %s the disc type's %u\n", total, total <= capacity ? "fits" : "does not fit", capacity );
    fflush( stdout );
    return ok;
}
