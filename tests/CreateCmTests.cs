/*
 * Tests CM creation by calling the form's on_create_cm handler through the Reach helpers. CmTest
 * builds a three-track edit master and a form with disk output on, a project name, the 2 channel
 * area checked, the master logged and a format radio button chosen. Each test then reads the image
 * and reports written under path() and checks sector tags, audio bytes and report rows. Modal.run
 * returns a list of strings that the tests compare with expected message texts, and Native.output
 * returns printed text. The check cases alter one thing on a ready form and expect exactly one
 * message and no image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NUnit.Framework;

namespace sacd_authoring_app.tests
{
    /// <summary>What the CM tests share: an edit master, a window ready to write a CM.</summary>
    public class CmTest : FormTest
    {
        /// <summary>
        /// Eight bytes that three_tracks' audio cycles through.
        /// </summary>
        static readonly byte[] BALANCED = { 0x55, 0xAA, 0x33, 0xCC, 0x0F, 0xF0, 0x5A, 0xA5 };
        protected const string REPORTS = "c:\\SACD Author\\Night\\";

        /// <summary>Three tracks and one index in 40 frames of level-0 audio.</summary>
        protected DsdiffFile three_tracks( int channels = 2 )
        {
            DsdiffFile em = new DsdiffFile { channels = channels, frames = 40 };
            // Channel 0 starts at BALANCED[0] and channel 1 at BALANCED[3], so the two channels
            // differ. At i = 0 they give 0x55 and 0xCC.
            em.audio = delegate( int channel, int i ) { return BALANCED[( channel * 3 + i ) % 8]; };
            // Tracks start at frames 0, 12 and 25; the index at frame 5 starts no track. With 40
            // frames this gives the track lengths 12, 13 and 15 checked in the report.
            em.mark( 0, DsdiffFile.TRACK_START ).mark( DsdiffFile.at( 0, 5 ), DsdiffFile.INDEX )
              .mark( DsdiffFile.at( 0, 12 ), DsdiffFile.TRACK_START ).mark( DsdiffFile.at( 0, 25 ), DsdiffFile.TRACK_START );
            return em;
        }

        /// <summary>A window behind the gate with disk output, a project name and a 2 channel edit master.</summary>
        protected SacdAuthoringForm ready_form( DsdiffFile em, string format )
        {
            // Set before the form is made; the drive-less test keeps the same order when it turns
            // the setting off.
            set_disk_output( true );
            SacdAuthoringForm form = new_form();
            Reach.get<TextBox>( form, "m_project_name" ).Text = "Night";
            // The checkbox starts unchecked, so one click chooses the area; the third check case
            // clicks again to unchoose it.
            Reach.click( Reach.get<CheckBox>( form, "m_two_channel_area_check" ) );
            // write returns the path it wrote, so the file is both created and logged here.
            Reach.call( form, "log_2ch_EM", em.write( path( "take.dff" ) ), true );
            Reach.get<RadioButton>( form, format ).Checked = true;
            return form;
        }

        /// <summary>
        /// Reads the first characters of 2048-byte sector n. For n = 510 that is bytes 1044480 to
        /// 1044487.
        /// </summary>
        protected static string sector( byte[] image, int n, int length = 8 )
        {
            return Encoding.ASCII.GetString( image, n * 2048, length );
        }

    }

    [TestFixture]
    public class CreateCmTests : CmTest
    {
        [Test]
        public void create_cm_writes_a_3_in_14_image_and_its_reports()
        {
            DsdiffFile em = three_tracks();
            SacdAuthoringForm form = ready_form( em, "m_format_3_in_14" );

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            // A successful write shows no message at all.
            Assert.AreEqual( 0, seen.Count );
            byte[] image = File.ReadAllBytes( path( "d:\\sacd14.sacd" ) );
            // 40 frames in groups of 3 make 14 groups. Audio starts at sector 640 and each group
            // takes 14 sectors, so 640 + 196 + 1 = 837 sectors, the total in the report.
            Assert.AreEqual( ( 640 + 14 * 14 + 1 ) * 2048, image.Length );
            Assert.AreEqual( "SACDMTOC", sector( image, 510 ) );
            Assert.AreEqual( "SACDMTOC", sector( image, 530 ) );
            Assert.AreEqual( "TWOCHTOC", sector( image, 544 ) );
            // The closing tag sits in sector 836, just after the last audio group.
            Assert.AreEqual( "TWOCHTOC", sector( image, 640 + 14 * 14 ) );
            byte[] source = File.ReadAllBytes( path( "take.dff" ) );
            // The FRM8 form type "DSD " is followed by "FVER" and the CMPR name "DSD " by 0x0E.
            // Only the DSD chunk id is followed by a 0 byte, the high byte of its 8-byte size.
            // Adding 12 skips the id and the size. ASCII decoding keeps one character per byte, so
            // the index is a byte offset.
            int audio = Encoding.ASCII.GetString( source ).IndexOf( "DSD \0", StringComparison.Ordinal ) + 12;
            for( int group = 0; group < 14; group++ )
            {
                // Three frames of 2 channels are 28224 bytes. Group 13 holds only 40 - 39 = 1
                // frame.
                int bytes = Math.Min( 3, 40 - group * 3 ) * 2 * DsdiffFile.FRAME_BYTES;
                int at = ( 640 + group * 14 ) * 2048;
                Assert.AreEqual( Convert.ToBase64String( source, audio + group * 3 * 2 * DsdiffFile.FRAME_BYTES, bytes ),
                                 Convert.ToBase64String( image, at, bytes ), "frames of group " + group );
                // Three frames fill 28224 of a group's 28672 bytes, so the group's last byte is
                // padding.
                Assert.AreEqual( 0, image[at + 14 * 2048 - 1] );
            }

            string report = File.ReadAllText( path( REPORTS + "sacd_cm_report0.htm" ) );
            StringAssert.Contains( "<tr><td>1</td><td>00:00:00</td><td>00:00:12</td></tr>", report );
            StringAssert.Contains( "<tr><td>2</td><td>00:00:12</td><td>00:00:13</td></tr>", report );
            StringAssert.Contains( "<tr><td>3</td><td>00:00:25</td><td>00:00:15</td></tr>", report );
            StringAssert.Contains( "Total sectors: 837", report );
            StringAssert.Contains( "Authored with: BriveNia Super Audio CD Author v1.1", report );
            StringAssert.Contains( "Edit master: " + path( "take.dff" ) + "<br>Format: 3 frames in 14 sectors", report );
            StringAssert.Contains( "There are no overs.", File.ReadAllText( path( REPORTS + "sacd_cm_overs.htm" ) ) );
        }

        [Test]
        public void create_cm_in_3_in_16_keeps_the_earlier_report()
        {
            SacdAuthoringForm form = ready_form( three_tracks(), "m_format_3_in_16" );

            // Run twice, so the second report must not replace the first.
            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );
            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            byte[] image = File.ReadAllBytes( path( "d:\\sacd16.sacd" ) );
            // In 3-in-16 each group takes 16 sectors: 640 + 224 + 1 = 865.
            Assert.AreEqual( ( 640 + 14 * 16 + 1 ) * 2048, image.Length );
            Assert.AreEqual( "TWOCHTOC", sector( image, 640 + 14 * 16 ) );
            // Sector 656 starts the second group and holds audio, not padding.
            Assert.AreNotEqual( 0, image[( 640 + 16 ) * 2048] );
            Assert.IsTrue( File.Exists( path( REPORTS + "sacd_cm_report0.htm" ) ) );
            Assert.IsTrue( File.Exists( path( REPORTS + "sacd_cm_report1.htm" ) ) );
        }

        [Test]
        public void the_overs_report_lists_the_loud_frames_the_track_writer_logged()
        {
            DsdiffFile em = three_tracks();
            // With a SAV status of 1, the eighth frame of every channel is made all 0xFF. The
            // overs report should list it as 00:00:07.
            em.sav_status = 1;
            em.audio = delegate( int channel, int i ) { return (byte)( i / DsdiffFile.FRAME_BYTES == 7 ? 0xFF : 0x55 ); };
            SacdAuthoringForm form = ready_form( em, "m_format_3_in_14" );

            Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } );

            StringAssert.Contains( "<li>00:00:07</li>", File.ReadAllText( path( REPORTS + "sacd_cm_overs.htm" ) ) );
            StringAssert.Contains( "Overs logged: yes", File.ReadAllText( path( REPORTS + "sacd_cm_report0.htm" ) ) );
        }

        [Test]
        public void checks_stop_the_write_with_their_message()
        {
            DsdiffFile loud = three_tracks();
            // loud has only 0xFF audio and no SAV chunk, while marked_loud stores status 2. Both
            // cases expect the same peak message.
            loud.audio = delegate( int channel, int i ) { return (byte)0xFF; };
            DsdiffFile marked_loud = three_tracks();
            marked_loud.sav_status = 2;
            var cases = new List<KeyValuePair<Action<SacdAuthoringForm>, string>> {
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.get<TextBox>( f, "m_project_name" ).Text = "  ", "Please enter a project name." ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.get<TextBox>( f, "m_project_name" ).Text = "Night..", "A project name may not end with \"..\"." ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.click( Reach.get<CheckBox>( f, "m_two_channel_area_check" ) ), "No audio area has been chosen." ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.get<TextBox>( f, "m_two_chan_em_filepath" ).Text = "", "No 2 channel edit master has been located." ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => {
                    // One text track against the master's three.
                    File.WriteAllText( path( "one.stt" ), "2ch.text_channels=1\n2ch.track=Only\n" );
                    sacd.SACD_LoadSttFile( path( "one.stt" ) ); },
                    "The number of tracks in the text differs from the number of tracks in the edit master." ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.call( f, "log_2ch_EM", marked_loud.write( path( "marked.dff" ) ), true ),
                    "Error! - The 2ch DSD source material exceeds SACD max peak level of 3.10dB SACD! \n\nThis file cannot be used to generate a SACD CM!" ),
                new KeyValuePair<Action<SacdAuthoringForm>, string>( f => Reach.call( f, "log_2ch_EM", loud.write( path( "loud.dff" ) ), true ),
                    "Error! - The 2ch DSD source material exceeds SACD max peak level of 3.10dB SACD! \n\nThis file cannot be used to generate a SACD CM!" ) };

            foreach( var check in cases )
            {
                // Every case starts from a fresh ready form and answers its single message with
                // OK.
                SacdAuthoringForm form = ready_form( three_tracks(), "m_format_3_in_14" );
                check.Key( form );
                List<string> seen = Modal.run( delegate { Reach.handler( form, "on_create_cm" ); }, DialogResult.OK );
                CollectionAssert.AreEqual( new string[] { check.Value }, seen );
                Assert.IsFalse( File.Exists( path( "d:\\sacd14.sacd" ) ) );
                // Runs after each case, so the text that the fifth case loads into the library is
                // reset before the peak cases that follow.
                sacd.SACD_ResetSttData( 7 );
            }
        }

        [Test]
        public void without_a_drive_or_disk_output_nothing_is_written_or_read()
        {
            SacdAuthoringForm form = ready_form( three_tracks(), "m_format_3_in_14" );
            // The ready form only served to write take.dff; it leaves forms before being disposed.
            forms.Remove( form );
            form.Dispose();
            set_disk_output( false );
            form = new_form();
            Reach.click( Reach.get<CheckBox>( form, "m_two_channel_area_check" ) );
            Reach.call( form, "log_2ch_EM", path( "take.dff" ), true );
            Reach.get<TextBox>( form, "m_project_name" ).Text = "Night";

            List<string> seen = Modal.run( delegate {
                Reach.handler( form, "on_create_cm" );
                Reach.handler( form, "on_verify_CM" );
                // One OK for each of the three messages. Create reports a missing drive to write
                // to; verify and read both report a missing drive to read from.
                Reach.handler( form, "on_read_CM_from_AIT" ); }, DialogResult.OK, DialogResult.OK, DialogResult.OK );

            CollectionAssert.AreEqual( new string[] { "No AIT drive was found to write the CM to.",
                                                      "No AIT drive was found to read a CM from.",
                                                      "No AIT drive was found to read a CM from." }, seen );
            // Only take.dff, written by ready_form, remains in the folder.
            Assert.AreEqual( 1, Directory.GetFiles( folder ).Length );
        }

        [Test]
        public void verify_and_read_cm_reach_their_stand_ins_with_disk_output()
        {
            SacdAuthoringForm form = ready_form( three_tracks(), "m_format_3_in_14" );

            string printed = Native.output( delegate {
                Reach.handler( form, "on_verify_CM" );
                Reach.handler( form, "on_read_CM_from_AIT" ); } );

            StringAssert.Contains( "Verify CM", printed );
            StringAssert.Contains( "Read CM from AIT: no AIT drive to read BriveNia_SuperAudioCDAuthor_", printed );
        }

        [Test]
        public void a_disc_too_long_for_its_type_is_not_written()
        {
            // The last DSTF claims 5000000000 bytes, about 2441407 sectors by itself. That is
            // above the 2295104 named in the expected error.
            DsdiffFile huge = new DsdiffFile { dst = true, frames = 40, dst_frame_claim = 5000000000UL };
            huge.mark( 0, DsdiffFile.TRACK_START );
            SacdAuthoringForm form = ready_form( huge, "m_format_dst" );

            string error = Native.output( delegate { Modal.run( delegate { Reach.handler( form, "on_create_cm" ); } ); }, 2 );

            StringAssert.Contains( "more than the 2295104 its disc type holds", error );
            Assert.IsFalse( File.Exists( path( "d:\\sacdDST.sacd" ) ) );
        }
    }
}
