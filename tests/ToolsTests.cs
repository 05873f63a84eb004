/*
 * Tests the form's peak-level check and DSDIFF deinterleave tools. Each test writes a synthetic
 * DSDIFF file with DsdiffFile, then runs a private form handler through Reach inside Modal.run.
 * Modal.run answers the handler's dialog with a file name, or with a delegate that acts on the
 * dialog. The tests then check the recorded dialog text at index 1, or the files written. The
 * chunk helper parses written output so deinterleave results can be checked byte by byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NUnit.Framework;

namespace sacd_authoring_app.tests
{
    [TestFixture]
    public class ToolsTests : FormTest
    {
        /// <summary>A top-level chunk's data, or PROP's sub-chunk's with "PROP/ID".</summary>
        static byte[] chunk( byte[] file, string id )
        {
            // Chunks start after the 16-byte FRM8 header (id, 8-byte size, form type). Each chunk
            // has a 4-byte id and an 8-byte big-endian size, of which only the low four bytes are
            // read.
            int pos = 16, end = file.Length;
            if( id.StartsWith( "PROP/" ) )
            {
                byte[] prop = chunk( file, "PROP" );
                // PROP's data begins with its 4-byte property type, so its sub-chunks are scanned
                // from offset 4 within that data.
                file = prop; pos = 4; end = prop.Length; id = id.Substring( 5 );
            }
            // Scanning stops when fewer than 12 header bytes remain, and a missing id yields null.
            while( pos + 12 <= end )
            {
                int size = (int)( ( (long)file[pos + 8] << 24 ) | ( (long)file[pos + 9] << 16 ) | ( (long)file[pos + 10] << 8 ) | file[pos + 11] );
                if( Encoding.ASCII.GetString( file, pos, 4 ) == id )
                {
                    byte[] data = new byte[size];
                    Array.Copy( file, pos + 12, data, 0, size );
                    return data;
                }
                // Odd-sized chunks carry one pad byte, so a 5-byte chunk advances pos by 12 + 5 +
                // 1 = 18.
                pos += 12 + size + ( size & 1 );
            }
            return null;
        }

        [Test]
        public void peak_check_passes_a_file_within_the_sacd_limit()
        {
            SacdAuthoringForm form = new_form();
            string file = new DsdiffFile { emid = false, frames = 20 }.write( path( "quiet.dff" ) );

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_check_dsd_max_peak_level" ); }, file, DialogResult.OK );

            Assert.AreEqual( "File is good!\nSACD Max peak level of 3.10dB SACD has not been exceeded.", seen[1] );
        }

        [Test]
        public void peak_check_refuses_loud_dst_and_unreadable_files()
        {
            SacdAuthoringForm form = new_form();
            DsdiffFile loud = new DsdiffFile { frames = 20 };
            // Channel 1 gets a 100-byte run of 0xFF (all bits set) inside an otherwise 0x55
            // pattern of alternating bits.
            loud.audio = delegate( int channel, int i ) { return (byte)( channel == 1 && i > 5000 && i < 5100 ? 0xFF : 0x55 ); };
            string loud_file = loud.write( path( "loud.dff" ) );
            string dst_file = new DsdiffFile { dst = true, frames = 5 }.write( path( "dst.dff" ) );
            string gone = new DsdiffFile { frames = 1 }.write( path( "gone.dff" ) );
            // Types the file name into the open dialog and confirms it, then deletes the file, so
            // the handler receives a name that no longer exists.
            Action<Form> choose_then_remove = delegate( Form dialog ) {
                FileDialog owner = Reach.get<FileDialog>( dialog, "owner" );
                Reach.get<ComboBox>( owner, "fileNameComboBox" ).Text = gone;
                Reach.get<Button>( owner, "openSaveButton" ).PerformClick();
                File.Delete( gone );
            };

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_check_dsd_max_peak_level" ); }, loud_file, DialogResult.OK );
            Assert.AreEqual( loud_file + "\ncannot be used to generate a SACD CM!\n\n SACD Max Peak level of 3.10dB SACD has been exceeded!", seen[1] );

            seen = Modal.run( delegate { Reach.handler( form, "on_check_dsd_max_peak_level" ); }, dst_file, DialogResult.OK );
            Assert.AreEqual( "The max peak level of DST encoded files cannot be checked.", seen[1] );

            seen = Modal.run( delegate { Reach.handler( form, "on_check_dsd_max_peak_level" ); }, choose_then_remove, DialogResult.OK );
            Assert.AreEqual( "The file could not be opened to check its max peak level.", seen[1] );
        }

        [Test]
        public void deinterleave_writes_one_file_per_channel()
        {
            SacdAuthoringForm form = new_form();
            DsdiffFile six = new DsdiffFile { channels = 6, frames = 3, abss = DsdiffFile.at( 3, 15 ) };
            // The channel * 40 offset makes every channel's bytes differ, so a swapped or
            // misplaced channel fails the byte comparison below.
            six.audio = delegate( int channel, int i ) { return (byte)( channel * 40 + i % 7 ); };
            string file = six.write( path( "six.dff" ) );

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_deinterleave_dsdiff" ); }, file );

            // Only one entry is recorded, so nothing was shown after the file was chosen.
            Assert.AreEqual( 1, seen.Count );
            for( int c = 0; c < 6; c++ )
            {
                byte[] written = File.ReadAllBytes( path( "six_" + ( c + 1 ) + ".dff" ) );
                byte[] audio = chunk( written, "DSD " );
                Assert.AreEqual( 3 * DsdiffFile.FRAME_BYTES, audio.Length );
                for( int i = 0; i < audio.Length; i++ ) Assert.AreEqual( six.audio( c, i ), audio[i] );
                // CHNL data is a 2-byte channel count of 1, followed by that channel's 4-character
                // id, C001 to C006.
                Assert.AreEqual( "\0\u0001C00" + ( c + 1 ), Encoding.ASCII.GetString( chunk( written, "PROP/CHNL" ) ) );
                // ABSS reads as hours 0, minutes 0, seconds 3, then a 4-byte sample offset of
                // 0x00089D00 = 564480. Every output must keep this start time.
                CollectionAssert.AreEqual( new byte[] { 0, 0, 0, 3, 0, 0x08, 0x9D, 0x00 }, chunk( written, "PROP/ABSS" ) );
            }
        }

        [Test]
        public void deinterleave_refuses_a_dst_file()
        {
            SacdAuthoringForm form = new_form();
            string file = new DsdiffFile { dst = true, channels = 6, frames = 5 }.write( path( "dst.dff" ) );

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_deinterleave_dsdiff" ); }, file, DialogResult.OK );

            Assert.AreEqual( "DST encoded files cannot be deinterleaved.", seen[1] );
            // The refusal must come before any output is written, so no first-channel file may
            // exist.
            Assert.IsFalse( File.Exists( path( "dst_1.dff" ) ) );
        }
    }
}
