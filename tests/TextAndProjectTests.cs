/*
 * Tests for the disc text held by the sacd library and for project files, run through the main
 * window's handlers. The text is library state that outlives any one form: tests load it through
 * the library or the locate dialog, forms then read it, and forget_text resets it after each test.
 * Native.output captures what the text buttons print to standard output. Project tests save one
 * window's areas, text path and format choices to a file and check that a new window loading that
 * file gets them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using NUnit.Framework;

namespace sacd_authoring_app.tests
{
    [TestFixture]
    public class TextAndProjectTests : FormTest
    {
        /// <summary>
        /// Text in key=value lines: a master part, a two-channel part with offset 1 and two tracks,
        /// and a multi-channel part with one track.
        /// </summary>
        const string STT = "master.title=Night Music\nmaster.artist=The Players\n" +
                           "2ch.track_offset=1\n2ch.text_channels=1\n2ch.track=Prelude\n2ch.track=Fugue\n" +
                           "mch.track_offset=0\nmch.text_channels=1\nmch.track=Surround One\n";

        /// <summary>
        /// Writes the text into the test's own folder and returns the full path.
        /// </summary>
        string stt_file( string name, string text )
        {
            File.WriteAllText( path( name ), text );
            return path( name );
        }

        [TearDown]
        public void forget_text()
        {
            // The library keeps the text across forms and tests, so without this reset later tests
            // would start with text left over from this one.
            sacd.SACD_ResetSttData( 7 );
        }

        [Test]
        public void locate_stt_loads_the_text_and_the_buttons_show_its_parts()
        {
            SacdAuthoringForm form = new_form();
            string stt = stt_file( "disc.stt", STT );

            // The STT path is typed into the file dialog that the handler opens.
            Modal.run( delegate { Reach.handler( form, "on_locate_stt_file" ); }, stt );

            Assert.AreEqual( stt, Reach.get<TextBox>( form, "m_stt_filepath" ).Text );
            Assert.AreEqual( 2, sacd.SACD_Get2ChNumberOfTracks() );
            Assert.AreEqual( 1, sacd.SACD_Get2ChTrackOffset() );
            // A freshly loaded file leaves the modified flag clear.
            Assert.IsFalse( sacd.SACD_IsSttDataModified() );
            // The master button prints only the master lines to the library's standard output.
            Assert.AreEqual( "master.title=Night Music\nmaster.artist=The Players\n",
                             Native.output( delegate { Reach.handler( form, "on_stt_master" ); } ) );
            Assert.That( Native.output( delegate { Reach.handler( form, "on_stt_two_channel" ); } ), Is.StringContaining( "2ch.track=Fugue\n" ) );
            Assert.That( Native.output( delegate { Reach.handler( form, "on_stt_multi_channel" ); } ), Is.StringContaining( "mch.track=Surround One\n" ) );
        }

        [Test]
        public void a_malformed_stt_file_is_refused_and_its_path_stays_shown()
        {
            SacdAuthoringForm form = new_form();
            string bad = stt_file( "bad.stt", "master.title=x\nsomething else\n" );

            // seen[0] is the file dialog and seen[1] is the error box, which is answered OK.
            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_locate_stt_file" ); }, bad, DialogResult.OK );

            Assert.AreEqual( "The STT file " + bad + " could not be loaded.", seen[1] );
            Assert.AreEqual( bad, Reach.get<TextBox>( form, "m_stt_filepath" ).Text );
            // The failed load leaves no two-channel tracks, while its path stays in the box.
            Assert.AreEqual( 0, sacd.SACD_Get2ChNumberOfTracks() );
        }

        [Test]
        public void resets_and_copies_change_the_text()
        {
            SacdAuthoringForm form = new_form();
            // The text is loaded through the library without a dialog, and the form uses the
            // library's shared state.
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt_file( "disc.stt", STT ) ) );

            // Copying replaces the multi-channel tracks with the two-channel ones, which are then
            // printed under mch.track keys.
            Reach.handler( form, "on_copy_2ch_to_mch_stt" );
            Assert.AreEqual( 2, sacd.SACD_GetMultiChNumberOfTracks() );
            Assert.That( Native.output( delegate { Reach.handler( form, "on_stt_multi_channel" ); } ), Is.StringContaining( "mch.track=Prelude\nmch.track=Fugue\n" ) );

            Reach.handler( form, "on_reset_2ch_stt" );
            Assert.AreEqual( 0, sacd.SACD_Get2ChNumberOfTracks() );
            // Resetting one part marks the text as modified.
            Assert.IsTrue( sacd.SACD_IsSttDataModified() );

            Reach.handler( form, "on_copy_mch_to_2ch_stt" );
            Assert.AreEqual( 2, sacd.SACD_Get2ChNumberOfTracks() );

            Reach.handler( form, "on_reset_master_stt" );
            // Resetting the master text is reported as 2 by the non-area flags.
            Assert.AreEqual( 2, sacd.SACD_GetModifiedNonAreaFlags() );

            // Resetting everything also clears the modified flag, which is why the third form in
            // the exit test gets no text prompt.
            Reach.handler( form, "on_reset_all_stt" );
            Assert.IsFalse( sacd.SACD_IsSttDataModified() );
            Assert.AreEqual( 0, sacd.SACD_GetMultiChNumberOfTracks() );
        }

        [Test]
        public void save_stt_writes_the_text_it_holds()
        {
            SacdAuthoringForm form = new_form();
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt_file( "disc.stt", STT ) ) );
            // The multi-channel part is reset before saving so that reloading shows the saved file
            // holds the current text rather than the loaded file.
            Reach.handler( form, "on_reset_mch_stt" );

            Modal.run( delegate { Reach.handler( form, "on_save_STT_file" ); }, path( "saved.stt" ) );

            Assert.AreEqual( path( "saved.stt" ), Reach.get<TextBox>( form, "m_stt_filepath" ).Text );
            // Saving clears the modified flag and puts the new path in the box.
            Assert.IsFalse( sacd.SACD_IsSttDataModified() );
            Assert.IsTrue( sacd.SACD_LoadSttFile( path( "saved.stt" ) ) );
            Assert.AreEqual( 2, sacd.SACD_Get2ChNumberOfTracks() );
            Assert.AreEqual( 0, sacd.SACD_GetMultiChNumberOfTracks() );
        }

        [Test]
        public void exit_offers_to_save_changed_text()
        {
            // The text is loaded before the form exists, and the form still sees it.
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt_file( "disc.stt", STT ) ) );
            SacdAuthoringForm form = new_form();
            Reach.handler( form, "on_reset_2ch_stt" );
            // An edit master is loaded so the test can show that exit closes it before asking
            // about the text.
            Reach.call( form, "log_2ch_EM", new DsdiffFile().mark( 0, DsdiffFile.TRACK_START ).write( path( "take.dff" ) ), true );

            // Yes confirms the exit; Cancel on the text prompt in seen[1] keeps the window open.
            List<string> seen = Modal.run( delegate { form.Close(); }, DialogResult.Yes, DialogResult.Cancel );
            Assert.AreEqual( "The SACD text has unsaved changes.\n\nDo you want to save the text now?\n", seen[1] );
            Assert.IsTrue( form.Visible );
            // The edit master was closed before the text prompt: the window no longer holds it.
            Assert.AreEqual( IntPtr.Zero, Reach.get<IntPtr>( form, "m_2ch_em_handle" ) );
            Assert.AreEqual( "", Reach.get<TextBox>( form, "m_two_chan_em_filepath" ).Text );

            // The answers are: confirm exit, save now, cancel the file dialog, then cancel the
            // fourth prompt. All four are recorded and the window stays open.
            seen = Modal.run( delegate { form.Close(); }, DialogResult.Yes, DialogResult.Yes, DialogResult.Cancel, DialogResult.Cancel );
            Assert.AreEqual( "file dialog", seen[2] );
            Assert.AreEqual( 4, seen.Count );
            Assert.IsTrue( form.Visible );

            // Typing a name saves the text to kept.stt and lets the window close.
            seen = Modal.run( delegate { form.Close(); }, DialogResult.Yes, DialogResult.Yes, path( "kept.stt" ) );
            Assert.AreEqual( "file dialog", seen[2] );
            Assert.IsFalse( form.Visible );
            // The reset two-channel part is saved with text_channels=0.
            Assert.That( File.ReadAllText( path( "kept.stt" ) ), Is.StringContaining( "2ch.text_channels=0\nmch.track_offset=0" ) );

            SacdAuthoringForm second = new_form();
            // Resetting the master text modifies it again after the save, so the second form gets
            // the text prompt; No discards the change and the window closes after two prompts.
            Reach.handler( second, "on_reset_master_stt" );
            seen = Modal.run( delegate { second.Close(); }, DialogResult.Yes, DialogResult.No );
            Assert.AreEqual( 2, seen.Count );
            Assert.IsFalse( second.Visible );

            SacdAuthoringForm third = new_form();
            // After a full reset the text is not modified, so only the exit question appears.
            Reach.handler( third, "on_reset_all_stt" );
            seen = Modal.run( delegate { third.Close(); }, DialogResult.Yes );
            Assert.AreEqual( 1, seen.Count );
        }

        [Test]
        public void cd_text_file_holds_the_master_and_two_channel_titles()
        {
            SacdAuthoringForm form = new_form();
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt_file( "disc.stt", STT ) ) );

            // The CD text file holds the master title and artist, the two-channel track titles,
            // then a fixed closing line.
            Modal.run( delegate { Reach.handler( form, "on_create_cd_text_file_for_cd_layer" ); }, path( "cd.txt" ) );
            Assert.AreEqual( "Night Music\nThe Players\nPrelude\nFugue\nAuthored using the BriveNia Super Audio CD Author\n",
                             File.ReadAllText( path( "cd.txt" ) ) );

            Reach.handler( form, "on_reset_2ch_stt" );
            // With no two-channel tracks, creating the file fails; the error is seen[1], after the
            // file dialog.
            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_create_cd_text_file_for_cd_layer" ); }, path( "none.txt" ), DialogResult.OK );
            Assert.AreEqual( "The CD text file could not be created.", seen[1] );
        }

        [Test]
        public void a_project_saved_and_loaded_brings_back_the_areas_text_and_choices()
        {
            ulong start = 0;
            DsdiffFile two = new DsdiffFile();
            // Two tracks, starting at 0 and at 1 s.
            two.mark( start, DsdiffFile.TRACK_START ).mark( DsdiffFile.at( 1, 0 ), DsdiffFile.TRACK_START );
            // A six-channel file 75 frames (1 s) long, with one track.
            DsdiffFile six = new DsdiffFile { channels = 6, frames = 75 };
            six.mark( start, DsdiffFile.TRACK_START );
            string stt = stt_file( "disc.stt", STT );
            SacdAuthoringForm form = new_form();
            // Clicking the multi-channel box also checks the two-channel box, so both areas take
            // files.
            Reach.click( Reach.get<CheckBox>( form, "m_multi_channel_area_check" ) );
            Reach.call( form, "log_2ch_EM", two.write( path( "two.dff" ) ), true );
            Reach.call( form, "log_mch_EM", six.write( path( "six.dff" ) ), true );
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt ) );
            // The path box is set by hand because the text was loaded through the library, not
            // through the form.
            Reach.get<TextBox>( form, "m_stt_filepath" ).Text = stt;
            Reach.get<RadioButton>( form, "m_dual_type" ).Checked = true;
            Reach.get<RadioButton>( form, "m_format_3_in_16" ).Checked = true;

            // The first save asks for a name, and the title then shows the project path.
            Modal.run( delegate { Reach.handler( form, "on_save_project" ); }, path( "disc.cmc" ) );
            Assert.AreEqual( "Super Audio CD Author - [" + path( "disc.cmc" ) + "]", form.Text );

            // The text is cleared so that the loaded project must reload it from the saved STT
            // path.
            sacd.SACD_ResetSttData( 7 );
            SacdAuthoringForm loaded = new_form();
            Modal.run( delegate { Reach.handler( loaded, "on_load_project" ); }, path( "disc.cmc" ) );

            Assert.AreEqual( "Super Audio CD Author - [" + path( "disc.cmc" ) + "]", loaded.Text );
            Assert.IsTrue( Reach.get<CheckBox>( loaded, "m_two_channel_area_check" ).Checked );
            Assert.IsTrue( Reach.get<CheckBox>( loaded, "m_multi_channel_area_check" ).Checked );
            Assert.AreEqual( 2, Reach.get<ListView>( loaded, "m_two_chan_pq_list_view" ).Items.Count );
            Assert.AreEqual( path( "six.dff" ), Reach.get<TextBox>( loaded, "m_multi_chan_em_filepath" ).Text );
            Assert.AreEqual( stt, Reach.get<TextBox>( loaded, "m_stt_filepath" ).Text );
            // The two tracks come back from reloading the STT file.
            Assert.AreEqual( 2, sacd.SACD_Get2ChNumberOfTracks() );
            Assert.IsTrue( Reach.get<RadioButton>( loaded, "m_dual_type" ).Checked );
            Assert.IsTrue( Reach.get<RadioButton>( loaded, "m_format_3_in_16" ).Checked );
        }

        [Test]
        public void save_as_asks_for_a_new_name_and_a_project_of_another_type_is_refused()
        {
            SacdAuthoringForm form = new_form();
            Modal.run( delegate { Reach.handler( form, "on_save_project" ); }, path( "first.cmc" ) );
            // Save as asks for a name again even though the project already has one, and the file
            // dialog is the only prompt.
            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_save_project_as" ); }, path( "second.cmc" ) );
            Assert.AreEqual( new string[] { "file dialog" }, seen.ToArray() );
            Assert.IsTrue( File.Exists( path( "second.cmc" ) ) );

            using( FileStream stream = File.Create( path( "other.cmc" ) ) )
            {
                // Writes a valid serialised file that holds a different type than a project.
                new BinaryFormatter().Serialize( stream, new System.Collections.ArrayList() );
            }
            seen = Modal.run( delegate { Reach.handler( form, "on_load_project" ); }, path( "other.cmc" ), DialogResult.OK );
            Assert.AreEqual( path( "other.cmc" ) + " could not be loaded.", seen[1] );
            // After the failed load the title still names the last saved project.
            Assert.AreEqual( "Super Audio CD Author - [" + path( "second.cmc" ) + "]", form.Text );
            // Opening with FileShare.None succeeds only if the failed load released the file;
            // otherwise it throws IOException.
            new FileStream( path( "other.cmc" ), FileMode.Open, FileAccess.ReadWrite, FileShare.None ).Close();
        }

        [Test]
        public void before_a_cm_an_stt_file_is_saved_as_mts_or_the_text_is_dropped()
        {
            SacdAuthoringForm form = new_form();
            TextBox stt_path = Reach.get<TextBox>( form, "m_stt_filepath" );
            // Sets the path box and loads the text in one step.
            Assert.IsTrue( sacd.SACD_LoadSttFile( stt_path.Text = stt_file( "disc.stt", STT ) ) );
            // Confirms the file dialog with the name it already offers, without typing one.
            Action<Form> keep_offered_name = delegate( Form dialog ) {
                Reach.get<Button>( Reach.get<FileDialog>( dialog, "owner" ), "openSaveButton" ).PerformClick(); };

            // Yes answers the question, then the save dialog opens; the method returns true.
            List<string> seen = Modal.run( delegate { Assert.IsTrue( (bool)Reach.call( form, "enforce_save_as_mts_pre_cm_write" ) ); },
                                           DialogResult.Yes, keep_offered_name );
            Assert.That( seen[0], Is.StringStarting( "A CM takes its text from an MTS file." ) );
            // The offered name keeps the STT file's folder and base name, with an .mts extension.
            Assert.AreEqual( path( "disc.mts" ), stt_path.Text );
            Assert.IsTrue( File.Exists( path( "disc.mts" ) ) );

            stt_path.Text = path( "disc.stt" );
            // Answering No drops the text: the path box is cleared, the tracks are gone, and the
            // method still returns true.
            Modal.run( delegate { Assert.IsTrue( (bool)Reach.call( form, "enforce_save_as_mts_pre_cm_write" ) ); }, DialogResult.No );
            Assert.AreEqual( "", stt_path.Text );
            Assert.AreEqual( 0, sacd.SACD_Get2ChNumberOfTracks() );

            // This marks the text as modified while no file path is shown.
            Reach.handler( form, "on_copy_mch_to_2ch_stt" );
            // Cancelling the question makes the method return false after the not-saved message.
            seen = Modal.run( delegate { Assert.IsFalse( (bool)Reach.call( form, "enforce_save_as_mts_pre_cm_write" ) ); }, DialogResult.Cancel );
            Assert.That( seen[0], Is.StringStarting( "The SACD text has not been saved." ) );
        }
    }
}
