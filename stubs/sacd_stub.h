/* Stand-in for SACD.dll, the native authoring library, which can't be had: the shared part of
   the C replacement that the build links into libSACD.so. See ../shared/sacd-library.md for the
   contract and README.md for which parts do the real work and which are plain stand-ins. */
#ifndef SACD_STUB_H
#define SACD_STUB_H

#include <stdint.h>
#include <stdio.h>

typedef int BOOL;                       /* a Win32 BOOL: bool under Mono's marshalling */
typedef uint16_t wchar16;               /* a UTF-16 unit: CharSet.Unicode strings */

#define TRUE 1
#define FALSE 0

enum { MARK_TRACK_START = 0, MARK_TRACK_STOP = 1, MARK_PROGRAM_START = 2, MARK_INDEX = 4 };

typedef struct
{
    uint64_t time;                      /* in DSD samples, offset folded in unless zeroed */
    uint16_t type;
    uint16_t flags;
} dsdiff_mark;

typedef struct
{
    uint16_t status;                    /* the SAV chunk's max peak check status */
} dsdiff_sav;

typedef struct dsdiff
{
    struct dsdiff *next;                /* the list of live handles */
    char path[4096];
    int read_ok;
    uint32_t rate;
    uint16_t channels;
    char (*channel_ids)[4];
    int is_dst;
    int has_emid;
    uint64_t abss;                      /* absolute start, DSD samples */
    long audio_offset;                  /* the DSD chunk's data */
    uint64_t audio_size;
    uint32_t dst_frames;                /* FRTE count */
    uint32_t dstf_count;
    long *dstf_offset;                  /* each DSTF chunk's data */
    uint64_t *dstf_size;
    dsdiff_mark *marks;                 /* sorted by time */
    int mark_count;
    int has_sav;
    dsdiff_sav sav;
    long fver_offset, prop_offset, diin_offset;   /* whole chunks, header included */
    uint64_t fver_size, prop_size, diin_size;
} dsdiff;

/* dsdiff.c */
dsdiff *dsdiff_live( void *handle );
dsdiff *dsdiff_open_read( const char *path, int zero_offsets );   /* NULL when unreadable */
void dsdiff_free( dsdiff *d );
uint32_t dsdiff_frame_bytes( const dsdiff *d );                   /* one channel's frame */
uint32_t dsdiff_frames( const dsdiff *d );
uint32_t dsdiff_to_441( const dsdiff *d, uint64_t dsd_samples );
int dsdiff_track_info( dsdiff *d, int n, uint32_t *start, uint32_t *length, uint16_t *indexes, uint16_t *flags );

typedef struct
{
    int track_offset;
    int text_channels;
    int track_count;
    char **tracks;
} stt_area;

typedef struct
{
    char *title, *artist;
    stt_area two, mch;
} stt_data;

/* stt.c */
const stt_data *stt_current( void );

/* tools.c */
int dsd_frame_over_limit( const unsigned char *frame, uint32_t size, int channels );
void write_chunk_header( FILE *f, const char *id, uint64_t size );

/* common.c */
char *utf16_to_utf8( const wchar16 *s );                          /* malloc'd; "" for NULL */
void set_error( char *part, const char *format, ... );
uint64_t time_code_samples( const unsigned char *p, uint32_t rate );
void put_time_code( unsigned char *p, uint64_t samples, uint32_t rate );
int copy_bytes( FILE *in, long offset, uint64_t size, FILE *out );
BOOL copy_error( const char *part, wchar16 *buf, int *len );
uint32_t be32( const unsigned char *p );
uint16_t be16( const unsigned char *p );
uint64_t be64( const unsigned char *p );
void put_be16( unsigned char *p, uint16_t v );
void put_be32( unsigned char *p, uint32_t v );
void put_be64( unsigned char *p, uint64_t v );

#define ERROR_SIZE 512
#endif
