/* Stand-in for SACD.dll (see sacd_stub.h): string, error message and byte order helpers, and the
   device parts that can't be had here: the AIT tape drives (none are found) and the handles of
   the library's own text dialogs (the stand-in opens no native window). */
#include "sacd_stub.h"
#include <stdarg.h>
#include <stdlib.h>
#include <string.h>

char *utf16_to_utf8( const wchar16 *s )
{
    size_t n = 0, o = 0;
    while( s != NULL && s[n] != 0 ) n++;
    char *out = malloc( n * 3 + 1 );
    for( size_t i = 0; i < n; i++ )
    {
        uint32_t c = s[i];
        if( c >= 0xD800 && c < 0xDC00 && i + 1 < n )
        {
            c = 0x10000 + ( ( c - 0xD800 ) << 10 ) + ( s[++i] - 0xDC00 );
        }
        if( c < 0x80 ) out[o++] = (char)c;
        else if( c < 0x800 ) { out[o++] = 0xC0 | ( c >> 6 ); out[o++] = 0x80 | ( c & 0x3F ); }
        else if( c < 0x10000 ) { out[o++] = 0xE0 | ( c >> 12 ); out[o++] = 0x80 | ( ( c >> 6 ) & 0x3F ); out[o++] = 0x80 | ( c & 0x3F ); }
        else
        {
            out = realloc( out, n * 3 + o + 5 );
            out[o++] = 0xF0 | ( c >> 18 ); out[o++] = 0x80 | ( ( c >> 12 ) & 0x3F );
            out[o++] = 0x80 | ( ( c >> 6 ) & 0x3F ); out[o++] = 0x80 | ( c & 0x3F );
        }
    }
    out[o] = 0;
    return out;
}

void set_error( char *part, const char *format, ... )
{
    va_list args;
    va_start( args, format );
    vsnprintf( part, ERROR_SIZE, format, args );
    va_end( args );
}

/* The *ErrorStringEx calls: the part's last message as UTF-16 (ASCII messages), at most len-1
   units and a NUL; len is set to the units copied. */
BOOL copy_error( const char *part, wchar16 *buf, int *len )
{
    int n = 0;
    while( part[n] != 0 && n < *len - 1 )
    {
        buf[n] = (unsigned char)part[n];
        n++;
    }
    if( *len > 0 ) buf[n] = 0;
    *len = n;
    return TRUE;
}

uint16_t be16( const unsigned char *p ) { return (uint16_t)( ( p[0] << 8 ) | p[1] ); }
uint32_t be32( const unsigned char *p ) { return ( (uint32_t)p[0] << 24 ) | ( (uint32_t)p[1] << 16 ) | ( (uint32_t)p[2] << 8 ) | p[3]; }
uint64_t be64( const unsigned char *p ) { return ( (uint64_t)be32( p ) << 32 ) | be32( p + 4 ); }
void put_be16( unsigned char *p, uint16_t v ) { p[0] = v >> 8; p[1] = (unsigned char)v; }
void put_be32( unsigned char *p, uint32_t v ) { put_be16( p, v >> 16 ); put_be16( p + 2, (uint16_t)v ); }
void put_be64( unsigned char *p, uint64_t v ) { put_be32( p, (uint32_t)( v >> 32 ) ); put_be32( p + 4, (uint32_t)v ); }

/* A DSDIFF time code (U16 hours, U8 minutes, U8 seconds, U32 samples) in samples at rate. */
uint64_t time_code_samples( const unsigned char *p, uint32_t rate )
{
    return ( ( (uint64_t)be16( p ) * 60 + p[2] ) * 60 + p[3] ) * rate + be32( p + 4 );
}

void put_time_code( unsigned char *p, uint64_t samples, uint32_t rate )
{
    uint64_t seconds = samples / rate;
    put_be16( p, (uint16_t)( seconds / 3600 ) );
    p[2] = seconds / 60 % 60;
    p[3] = seconds % 60;
    put_be32( p + 4, (uint32_t)( samples % rate ) );
}

int copy_bytes( FILE *in, long offset, uint64_t size, FILE *out )
{
    unsigned char buf[65536];
    if( fseek( in, offset, SEEK_SET ) != 0 ) return 0;
    while( size > 0 )
    {
        size_t part = size < sizeof( buf ) ? (size_t)size : sizeof( buf );
        if( fread( buf, 1, part, in ) != part || fwrite( buf, 1, part, out ) != part ) return 0;
        size -= part;
    }
    return 1;
}

/* The AIT tape drives are a device: none is found, so CMs go to a disk image. */
void SACD_ScanAITDrives( BOOL *has_first_AIT_drive, BOOL *has_second_AIT_drive )
{
    *has_first_AIT_drive = FALSE;
    *has_second_AIT_drive = FALSE;
}

void *SACD_GetMasterTextDialogHandle( void ) { return NULL; }
void *SACD_Get2ChannelTextDialogHandle( void ) { return NULL; }
void *SACD_GetMultiChannelTextDialogHandle( void ) { return NULL; }
