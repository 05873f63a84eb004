/*
 * Builds DSDIFF files in memory as nested chunks. PROP holds FS, CHNL, CMPR and ABSS; DIIN holds
 * an optional EMID and one MARK per mark. These are followed by DST or DSD audio and an optional
 * SAV chunk, and write wraps all of it in a FRM8 header. Fields and marks are set before write,
 * which reads them once. Sizes are big-endian through be, and odd chunks are padded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace sacd_authoring_app.tests
{
    /// <summary>
    /// Writes the DSDIFF 1.5 files the tests locate: plain DSD or DST, with or without an EMID,
    /// markers at given times, an optional SAV peak status.
    /// </summary>
    public class DsdiffFile
    {
        /// <summary>
        /// 2822400 / 75 = 37632 samples per frame, which at one bit per sample is the 4704 bytes of
        /// FRAME_BYTES.
        /// </summary>
        public const uint RATE = 2822400;
        public const int FRAME_BYTES = 4704;            // one channel's 1/75 s
        public const ushort TRACK_START = 0, TRACK_STOP = 1, PROGRAM_START = 2, INDEX = 4;

        public int channels = 2;
        public int frames = 150;
        public bool emid = true;
        public bool dst = false;
        /// <summary>
        /// Null writes no SAV chunk.
        /// </summary>
        public int? sav_status = null;
        /// <summary>When set, a last DSTF chunk whose header claims this many bytes that the file lacks.</summary>
        public ulong dst_frame_claim = 0;
        public ulong abss = 0;                          // DSD samples
        public List<ulong[]> marks = new List<ulong[]>(); // { DSD samples, type, flags }
        /// <summary>The byte at (channel, byte index within that channel).</summary>
        public Func<int, int, byte> audio = delegate( int channel, int i ) { return (byte)( ( i & 1 ) == 0 ? 0x55 : 0xAA ); };

        /// <summary>DSD samples at 2.8224 MHz from seconds and 75 fps frames.</summary>
        public static ulong at( int seconds, int frames )
        {
            // at(0, 5) = 5 × 37632 = 188160 samples.
            return (ulong)seconds * RATE + (ulong)frames * ( RATE / 75 );
        }

        public DsdiffFile mark( ulong time, ushort type )
        {
            // Flags are always 0 when a mark is added here.
            marks.Add( new ulong[] { time, type, 0 } );
            return this;
        }

        public string write( string path )
        {
            MemoryStream body = new MemoryStream();
            chunk( body, "FVER", be( 0x01050000, 4 ) );
            MemoryStream prop = new MemoryStream();
            prop.Write( Encoding.ASCII.GetBytes( "SND " ), 0, 4 );
            chunk( prop, "FS  ", be( RATE, 4 ) );
            MemoryStream chnl = new MemoryStream();
            // A 2-byte count then one 4-character id per channel; 6 channels give C001 to C006.
            chnl.Write( be( (ulong)channels, 2 ), 0, 2 );
            for( int c = 0; c < channels; c++ ) chnl.Write( Encoding.ASCII.GetBytes( "C" + ( c + 1 ).ToString( "D3" ) ), 0, 4 );
            chunk( prop, "CHNL", chnl.ToArray() );
            // A type, a count byte and a name. 0x0E is the 14 characters of "not compressed", and
            // the trailing 0 makes the chunk 20 bytes. "DST Encoded" is 11 (0x0B), so that chunk
            // is 16 bytes.
            chunk( prop, "CMPR", Encoding.ASCII.GetBytes( dst ? "DST \x0bDST Encoded" : "DSD \x0enot compressed\0" ) );
            chunk( prop, "ABSS", time_code( abss ) );
            chunk( body, "PROP", prop.ToArray() );
            MemoryStream diin = new MemoryStream();
            if( emid ) chunk( diin, "EMID", Encoding.ASCII.GetBytes( "test-em" ) );
            foreach( ulong[] m in marks )
            {
                byte[] text = Encoding.ASCII.GetBytes( "m" );
                // Each MARK holds an 8-byte time code, 4 zero bytes, the 2-byte type, 2 zero
                // bytes, 2-byte flags, a 4-byte text length and the text.
                chunk( diin, "MARK", concat( time_code( m[0] ), be( 0, 4 ), be( m[1], 2 ), be( 0, 2 ), be( m[2], 2 ), be( (ulong)text.Length, 4 ), text ) );
            }
            chunk( body, "DIIN", diin.ToArray() );
            if( dst )
            {
                MemoryStream sound = new MemoryStream();
                // A 4-byte frame count and a 2-byte rate of 75.
                chunk( sound, "FRTE", concat( be( (ulong)frames, 4 ), be( 75, 2 ) ) );
                // Every frame is the same four bytes.
                for( int f = 0; f < frames; f++ ) chunk( sound, "DSTF", new byte[] { 0x00, 0x55, 0xAA, 0x55 } );
                if( dst_frame_claim != 0 )
                {
                    // Only the id and the size are written, so the size claims data that never
                    // follows. The DST chunk's own length counts just these 12 bytes.
                    sound.Write( Encoding.ASCII.GetBytes( "DSTF" ), 0, 4 );
                    sound.Write( be( dst_frame_claim, 8 ), 0, 8 );
                }
                chunk( body, "DST ", sound.ToArray() );
            }
            else
            {
                int per_channel = frames * FRAME_BYTES;
                byte[] data = new byte[per_channel * channels];
                for( int i = 0; i < per_channel; i++ )
                    for( int c = 0; c < channels; c++ ) data[i * channels + c] = audio( c, i );
                chunk( body, "DSD ", data );
            }
            if( sav_status != null ) chunk( body, "SAV ", be( (ulong)sav_status.Value, 2 ) );

            using( FileStream file = File.Create( path ) )
            {
                byte[] all = body.ToArray();
                file.Write( Encoding.ASCII.GetBytes( "FRM8" ), 0, 4 );
                // The FRM8 size counts the 4-byte "DSD " form type as well as the body.
                file.Write( be( (ulong)all.Length + 4, 8 ), 0, 8 );
                file.Write( Encoding.ASCII.GetBytes( "DSD " ), 0, 4 );
                file.Write( all, 0, all.Length );
            }
            return path;
        }

        static byte[] time_code( ulong samples )
        {
            ulong seconds = samples / RATE;
            // Hours take 2 bytes, minutes and seconds 1 byte each, and the sample offset within
            // the second 4 bytes. 3725 s gives 1, 2 and 5.
            return concat( be( seconds / 3600, 2 ), new byte[] { (byte)( seconds / 60 % 60 ), (byte)( seconds % 60 ) }, be( samples % RATE, 4 ) );
        }

        static void chunk( Stream to, string id, byte[] data )
        {
            to.Write( Encoding.ASCII.GetBytes( id ), 0, 4 );
            to.Write( be( (ulong)data.Length, 8 ), 0, 8 );
            to.Write( data, 0, data.Length );
            // The pad byte is not counted in the size; the 7-byte EMID gets one.
            if( ( data.Length & 1 ) != 0 ) to.WriteByte( 0 );
        }

        public static byte[] be( ulong value, int width )
        {
            byte[] bytes = new byte[width];
            // Big-endian and cut to width, so be(0x0105, 2) gives 01 05 and any higher bytes are
            // dropped.
            for( int i = 0; i < width; i++ ) bytes[i] = (byte)( value >> ( 8 * ( width - 1 - i ) ) );
            return bytes;
        }

        static byte[] concat( params byte[][] parts )
        {
            MemoryStream all = new MemoryStream();
            foreach( byte[] part in parts ) all.Write( part, 0, part.Length );
            return all.ToArray();
        }
    }
}
