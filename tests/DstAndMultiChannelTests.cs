/*
 * Tests the DST format and two-area layouts through on_create_cm, along with the compression
 * estimate. ready_form supplies the 2 channel master. dual_area_form adds a six-channel master to
 * the multi channel area, so one project holds both areas. Encoding is checked by the file path it
 * leaves in the path box and by reading the image back. Layout is checked by computing, from frame
 * and sector counts, the sectors where tags and audio must fall.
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
    public class DstAndMultiChannelTests : CmTest
    {
        /// <summary>
        /// 1 + 28224 = 28225 bytes per frame, the size the six-channel tests use for each frame's
        /// share of the image.
        /// </summary>
        const int DSTF_6CH = 1 + 6 * DsdiffFile.FRAME_BYTES;      // the flag byte and one frame

        SacdAuthoringForm dual_area_form( DsdiffFile six )
        {
            SacdAuthoringForm form = ready_form( three_tracks(), "m_format_3_in_14" );
            Reach.click( Reach.get<CheckBox>( form, "m_multi_channel_area_check" ) );
            Reach.call( form, "log_mch_EM", six.write( path( "six.dff" ) ), true );
            return form;
        }

        [Test]
        public void create_cm_encodes_a_plain_two_channel_em_to_dst_first()
        {
            SacdAuthoringForm form = ready_form( three_tracks(), "m_format_dst" );
            // Taken before encoding so the track rows can be compared afterwards.
            List<string> tracks = Reach.rows( Reach.get<ListView>( form, "m_two_chan_pq_list_view" ) );

            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            // After encoding, the box shows the encoded copy and 3-in-14 can no longer be chosen.
            Assert.AreEqual( path( "take_dst.dff" ), Reach.get<TextBox>( form, "m_two_chan_em_filepath" ).Text );
            Assert.IsFalse( Reach.get<RadioButton>( form, "m_format_3_in_14" ).Enabled );
            Assert.IsTrue( Reach.get<RadioButton>( form, "m_format_dst" ).Checked );
            CollectionAssert.AreEqual( tracks, Reach.rows( Reach.get<ListView>( form, "m_two_chan_pq_list_view" ) ) );
            byte[] image = File.ReadAllBytes( path( "d:\\sacdDST.sacd" ) );
            byte[] source = File.ReadAllBytes( path( "take.dff" ) );
            int audio = Encoding.ASCII.GetString( source ).IndexOf( "DSD \0", StringComparison.Ordinal ) + 12;
            // frame = 9408 bytes. 40 × 9409 = 376360 bytes round up to 184 sectors, so the image
            // holds 640 + 184 + 1 = 825 sectors.
            int frame = 2 * DsdiffFile.FRAME_BYTES, sectors = ( 40 * ( 1 + frame ) + 2047 ) / 2048;
            Assert.AreEqual( ( 640 + sectors + 1 ) * 2048, image.Length );
            for( int f = 0; f < 40; f++ )
            {
                // Frame f begins at byte 640 × 2048 + f × 9409, with a zero byte followed by the
                // source's 9408 bytes unchanged.
                int at = 640 * 2048 + f * ( 1 + frame );
                Assert.AreEqual( 0, image[at] );
                Assert.AreEqual( Convert.ToBase64String( source, audio + f * frame, frame ), Convert.ToBase64String( image, at + 1, frame ), "frame " + f );
            }
            Assert.AreEqual( "TWOCHTOC", sector( image, 640 + sectors ) );
        }

        [Test]
        public void a_dst_source_is_not_encoded_again()
        {
            DsdiffFile dst = new DsdiffFile { dst = true, frames = 30 };
            dst.mark( 0, DsdiffFile.TRACK_START );
            SacdAuthoringForm form = ready_form( dst, "m_format_dst" );

            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            Assert.IsFalse( File.Exists( path( "take_dst.dff" ) ) );
            byte[] image = File.ReadAllBytes( path( "d:\\sacdDST.sacd" ) );
            // The 30 four-byte frames fit in one audio sector.
            Assert.AreEqual( ( 640 + 1 + 1 ) * 2048, image.Length );
            // The first frame's four bytes are followed directly by the next frame's first two,
            // with nothing added between them.
            Assert.AreEqual( Convert.ToBase64String( new byte[] { 0x00, 0x55, 0xAA, 0x55, 0x00, 0x55 } ), Convert.ToBase64String( image, 640 * 2048, 6 ) );
        }

        [Test]
        public void create_cm_lays_the_multi_channel_area_after_the_two_channel_area()
        {
            SacdAuthoringForm form = dual_area_form( three_tracks( 6 ) );

            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            Assert.AreEqual( path( "six_dst.dff" ), Reach.get<TextBox>( form, "m_multi_chan_em_filepath" ).Text );
            byte[] image = File.ReadAllBytes( path( "d:\\sacddualarea.sacd" ) );
            // two_end = 837, rounded up to a multiple of 32 is 864.
            int two_end = 640 + 14 * 14 + 1, mch_toc = ( two_end + 31 ) / 32 * 32;
            // 40 × 28225 = 1129000 bytes round up to 552 sectors. 864 + 96 + 552 = 1512, rounded
            // up to a multiple of 32 is 1536.
            int mch_sectors = ( 40 * DSTF_6CH + 2047 ) / 2048, closing = ( mch_toc + 96 + mch_sectors + 31 ) / 32 * 32;
            Assert.AreEqual( 864, mch_toc );
            Assert.AreEqual( "MULCHTOC", sector( image, mch_toc ) );
            Assert.AreEqual( 0, image[( mch_toc + 96 ) * 2048] );
            // Sector 960 starts with a zero byte, then channel 0's first byte BALANCED[0].
            Assert.AreEqual( 0x55, image[( mch_toc + 96 ) * 2048 + 1] );
            Assert.AreEqual( "MULCHTOC", sector( image, closing ) );
            Assert.AreEqual( ( closing + 1 ) * 2048, image.Length );
            string report = File.ReadAllText( path( REPORTS + "sacd_cm_report0.htm" ) );
            StringAssert.Contains( "<h2>2 channel area</h2>", report );
            StringAssert.Contains( "<h2>Multi channel area</h2>\n<p>Edit master: " + path( "six.dff" ) + "<br>Format: DST encoded", report );
        }

        [Test]
        public void a_project_with_only_a_multi_channel_em_writes_it_at_544_and_640()
        {
            SacdAuthoringForm saver = dual_area_form( three_tracks( 6 ) );
            // Clearing the 2 channel path before saving leaves a project with only the multi
            // channel master.
            Reach.get<TextBox>( saver, "m_two_chan_em_filepath" ).Text = "";
            Modal.run( delegate { Reach.handler( saver, "on_save_project" ); }, path( "mch.cmc" ) );
            SacdAuthoringForm form = new_form();
            Modal.run( delegate { Reach.handler( form, "on_load_project" ); }, path( "mch.cmc" ) );
            Reach.get<TextBox>( form, "m_project_name" ).Text = "Night";

            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            byte[] image = File.ReadAllBytes( path( "d:\\sacddualarea.sacd" ) );
            // With no 2 channel area, 640 + 552 = 1192, rounded up to 1216.
            int closing = ( 640 + ( 40 * DSTF_6CH + 2047 ) / 2048 + 31 ) / 32 * 32;
            Assert.AreEqual( "MULCHTOC", sector( image, 544 ) );
            Assert.AreEqual( 0x55, image[640 * 2048 + 1] );
            Assert.AreEqual( "MULCHTOC", sector( image, closing ) );
            Assert.AreEqual( ( closing + 1 ) * 2048, image.Length );
        }

        [Test]
        public void a_failed_encoding_shows_its_message_and_writes_no_image()
        {
            DsdiffFile checked_em = three_tracks();
            checked_em.sav_status = 1;
            SacdAuthoringForm form = ready_form( checked_em, "m_format_dst" );
            // Deleted after being logged, so the failure arises when on_create_cm tries to encode
            // it.
            File.Delete( path( "take.dff" ) );
            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_create_cm" ); }, DialogResult.OK );
            CollectionAssert.AreEqual( new string[] { "DST encoding of the 2 channel edit master failed." }, seen );

            DsdiffFile six = three_tracks( 6 );
            six.sav_status = 1;
            form = dual_area_form( six );
            File.Delete( path( "six.dff" ) );
            seen = Modal.run( delegate { Reach.handler( form, "on_create_cm" ); }, DialogResult.OK );
            CollectionAssert.AreEqual( new string[] { "DST encoding of the multi channel edit master failed." }, seen );
            // Neither attempt leaves an image.
            Assert.AreEqual( 0, Directory.GetFiles( folder, "d:*" ).Length );
        }

        [Test]
        public void estimate_reports_the_chosen_areas_and_a_missing_file_fails()
        {
            SacdAuthoringForm form = dual_area_form( three_tracks( 6 ) );
            Assert.IsTrue( Reach.get<MenuItem>( form, "m_tools_estimate_dst_compression_menu_item" ).Enabled );

            string printed = Native.output( delegate { Reach.handler( form, "on_estimate_compression_gain" ); } );

            // 196 sectors is 14 groups × 14 for the 3-in-14 area; the multi channel area counts
            // 552 as DST.
            StringAssert.Contains( "2 channel area: " + path( "take.dff" ) + ": 196 sectors 3 frames in 14 sectors", printed );
            StringAssert.Contains( "Multi channel area: " + path( "six.dff" ) + ": " + ( 40 * DSTF_6CH + 2047 ) / 2048 + " sectors DST", printed );
            StringAssert.Contains( "fits the disc type's 2295104", printed );

            File.Delete( path( "six.dff" ) );
            List<string> seen = null;
            // With six.dff gone, the estimate prints that it can't be read and shows one message.
            printed = Native.output( delegate { seen = Modal.run( delegate { Reach.handler( form, "on_estimate_compression_gain" ); }, DialogResult.OK ); } );
            StringAssert.Contains( "can't be read", printed );
            CollectionAssert.AreEqual( new string[] { "Failed to estimate compression" }, seen );
        }
    }
}
