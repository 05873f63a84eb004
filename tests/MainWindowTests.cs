/*
 * Tests that drive the main authoring window by calling its private handlers, fields and methods
 * through Reach, as its controls would. Modal answers the message boxes and file dialogs that open
 * in order from a queue and records what each one showed, so every test lists its answers in the
 * order the prompts appear. two_track_em writes an edit master with two tracks and one index. Each
 * test builds its forms with new_form, so FormTest's teardown disposes them and removes the
 * registry values they stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace sacd_authoring_app.tests
{
    [TestFixture]
    public class MainWindowTests : FormTest
    {
        /// <summary>Two tracks and one index, the file starting at 2 s absolute time.</summary>
        string two_track_em( string name, int channels )
        {
            // The file starts 2 s into absolute time; the properties test below shows this as a
            // disc start of 150 frames, at 75 frames a second.
            ulong start = DsdiffFile.at( 2, 0 );
            DsdiffFile em = new DsdiffFile { channels = channels, abss = start };
            // Markers are absolute, so each is offset by start; the window lists them relative to
            // the file, with the index at 000:01:10 and track 2 at 000:01:30. The track lengths of
            // 1 s 30 frames and 45 frames add up to the 2 s playing time shown in the properties
            // test.
            em.mark( start, DsdiffFile.TRACK_START )
              .mark( start + DsdiffFile.at( 1, 10 ), DsdiffFile.INDEX )
              .mark( start + DsdiffFile.at( 1, 30 ), DsdiffFile.TRACK_START );
            // Returns the full path that was written, so tests can compare it with the window's
            // path box.
            return em.write( path( name ) );
        }

        [Test]
        public void start_stops_at_the_licence_gate()
        {
            // The answers are used in order: OK for the installation message, Cancel for the file
            // dialog, then OK for the refusal. The seen list is checked by index in that same
            // order.
            List<string> seen = Modal.run( delegate { Reach.call( typeof( SacdAuthoringForm ), "Main" ); },
                                           DialogResult.OK, DialogResult.Cancel, DialogResult.OK );

            Assert.That( seen[0], Is.StringContaining( "valid installation of BriveNia5" ) );
            Assert.AreEqual( "file dialog", seen[1] );
            Assert.That( seen[2], Is.StringContaining( "You do not currently have authority" ) );
            // Once access is refused no form remains open, so Main ends without leaving a main
            // window behind.
            Assert.AreEqual( 0, Application.OpenForms.Count );
        }

        [Test]
        public void passcode_dialog_hands_back_the_typed_passcode_or_none()
        {
            // The constructor's string is shown unchanged in label3, as the last assertion of this
            // part checks.
            SacdIntro intro = new SacdIntro( "00AABB112233" );
            Action<Form> type_and_validate = delegate( Form form )
            {
                // Controls are found first by their index in the form's Controls and then by name,
                // so reordering the layout breaks these lookups.
                form.Controls[1].Controls.Find( "label6", false )[0].Text = "C0FFEE";
                ( (Button)form.Controls[1].Controls.Find( "IDC_VALIDATE", false )[0] ).PerformClick();
            };
            // ShowDialog is asserted inside the action because it only returns after the timer's
            // Action has clicked validate.
            Modal.run( delegate { Assert.AreEqual( DialogResult.OK, intro.ShowDialog() ); }, type_and_validate );
            Assert.AreEqual( "C0FFEE", intro.get_result() );
            Assert.AreEqual( "00AABB112233", intro.Controls[1].Controls.Find( "label3", false )[0].Text );

            // A new dialog is used so that the first one's result cannot carry over.
            SacdIntro cancelled = new SacdIntro( "00AABB112233" );
            Action<Form> cancel = delegate( Form form ) { ( (Button)form.Controls.Find( "IDC_CANCEL", false )[0] ).PerformClick(); };
            Modal.run( delegate { Assert.AreEqual( DialogResult.Cancel, cancelled.ShowDialog() ); }, cancel );
            // A cancelled dialog gives null rather than a passcode.
            Assert.IsNull( cancelled.get_result() );
        }

        [Test]
        public void main_window_takes_captions_logos_and_stored_settings()
        {
            // The values are written before the form is built because construction reads them, and
            // teardown deletes them again.
            RegistryKey key = Registry.CurrentUser.CreateSubKey( KEY );
            key.SetValue( "author cx", 700 );
            key.SetValue( "author cy", 540 );
            key.SetValue( "marker view mode", 1 );
            key.SetValue( "check tape empty", 0 );
            key.Close();

            // The form is built without being shown.
            SacdAuthoringForm form = new_form( false );

            Assert.AreEqual( "Super Audio CD Author", form.Text );
            Assert.AreEqual( "&Create CM", Reach.get<Button>( form, "m_create_cm" ).Text );
            Assert.AreEqual( "&2 Channel Area", Reach.get<CheckBox>( form, "m_two_channel_area_check" ).Text );
            Assert.AreEqual( "Te&xt", Reach.get<MenuItem>( form, "m_stt_menu" ).Text );
            Assert.AreEqual( 200, Reach.get<System.Drawing.Bitmap>( form, "m_brivenia_logo" ).Width );
            // The client size comes from the stored "author cx" and "author cy" values.
            Assert.AreEqual( new System.Drawing.Size( 700, 540 ), form.ClientSize );
            // A stored marker view mode of 1 selects the samples view, and a stored 0 clears the
            // tape empty check.
            Assert.IsTrue( Reach.get<MenuItem>( form, "m_marker_view_sacd_samples_menu" ).Checked );
            Assert.IsFalse( Reach.get<MenuItem>( form, "m_setting_tape_empty_check_menu" ).Checked );
            Assert.IsFalse( Reach.get<MenuItem>( form, "m_setting_L1_of_DL_to_2nd_AIT_drive" ).Enabled );
        }

        [Test]
        public void multi_channel_area_needs_the_two_channel_area()
        {
            SacdAuthoringForm form = new_form();
            CheckBox two = Reach.get<CheckBox>( form, "m_two_channel_area_check" );
            CheckBox multi = Reach.get<CheckBox>( form, "m_multi_channel_area_check" );

            // Reach.click goes through OnClick, so the box toggles and the form's handlers run as
            // they would for a real click.
            Reach.click( multi );
            Assert.IsTrue( two.Checked );
            Assert.IsTrue( Reach.get<Button>( form, "m_two_chan_em_locate" ).Enabled );
            Assert.IsTrue( Reach.get<Button>( form, "m_multi_chan_em_locate" ).Enabled );

            // Clearing the two-channel area also clears the multi-channel area and disables its
            // locate button.
            Reach.click( two );
            Assert.IsFalse( multi.Checked );
            Assert.IsFalse( Reach.get<Button>( form, "m_multi_chan_em_locate" ).Enabled );
        }

        [Test]
        public void locating_a_two_channel_em_lists_its_tracks_and_indexes()
        {
            SacdAuthoringForm form = new_form();
            Reach.click( Reach.get<CheckBox>( form, "m_two_channel_area_check" ) );
            string em = two_track_em( "take.dff", 2 );

            // The string answer is typed into the file dialog's name box and confirmed.
            Modal.run( delegate { Reach.handler( form, "on_locate_two_channel_em" ); }, em );

            Assert.AreEqual( em, Reach.get<TextBox>( form, "m_two_chan_em_filepath" ).Text );
            // Each row joins its subitems with " | ". Track rows give number, start and length;
            // the index row gives number and position, all relative to the file start.
            CollectionAssert.AreEqual( new string[] { "Track 1 | 000:00:00 | 000:01:30", "Index 2 | 000:01:10",
                                                      "Track 2 | 000:01:30 | 000:00:45" },
                                       Reach.rows( Reach.get<ListView>( form, "m_two_chan_pq_list_view" ) ) );
            Assert.IsTrue( Reach.get<RadioButton>( form, "m_format_3_in_14" ).Enabled );
            Assert.IsTrue( Reach.get<MenuItem>( form, "m_tools_estimate_dst_compression_menu_item" ).Enabled );
        }

        [Test]
        public void two_channel_area_refuses_files_it_cannot_use()
        {
            SacdAuthoringForm form = new_form();
            // Every key is a refused file and its value is part of the message it should produce.
            DsdiffFile no_emid = new DsdiffFile { emid = false };
            no_emid.mark( 0, DsdiffFile.TRACK_START );
            var cases = new Dictionary<string, string> {
                { two_track_em( "four.dff", 4 ), "has 4 channels and cannot be used\nto create a 2 channel area." },
                { no_emid.write( path( "plain.dff" ) ), "is not an edit master." },
                { new DsdiffFile().write( path( "nomarks.dff" ) ), "does not hold enough valid track markers" } };

            // One form is reused for all cases, so each refusal must leave the path, handle and
            // list empty.
            foreach( var refused in cases )
            {
                // Calling log_2ch_EM directly skips the file dialog, so the refusal message is the
                // only modal window.
                List<string> seen = Modal.run( delegate { Reach.call( form, "log_2ch_EM", refused.Key, true ); }, DialogResult.OK );
                Assert.That( seen[0], Is.StringStarting( "The selected DSDIFF file\n\t" + refused.Key ) );
                Assert.That( seen[0], Is.StringContaining( refused.Value ) );
                Assert.AreEqual( "", Reach.get<TextBox>( form, "m_two_chan_em_filepath" ).Text );
                Assert.AreEqual( IntPtr.Zero, form.get_2ch_em_handle() );
                Assert.AreEqual( 0, Reach.get<ListView>( form, "m_two_chan_pq_list_view" ).Items.Count );
            }
            // Because no file was accepted, the DST estimate menu stays disabled, unlike in the
            // locating test.
            Assert.IsFalse( Reach.get<MenuItem>( form, "m_tools_estimate_dst_compression_menu_item" ).Enabled );
        }

        [Test]
        public void a_dst_edit_master_locks_the_format_on_dst()
        {
            SacdAuthoringForm form = new_form();
            Reach.click( Reach.get<CheckBox>( form, "m_two_channel_area_check" ) );
            // 3-in-14 is chosen first so the test shows that loading a DST file overrides an
            // earlier format choice.
            Reach.get<RadioButton>( form, "m_format_3_in_14" ).Checked = true;
            DsdiffFile dst = new DsdiffFile { dst = true, frames = 20 };
            dst.mark( 0, DsdiffFile.TRACK_START );

            Reach.call( form, "log_2ch_EM", dst.write( path( "dst.dff" ) ), true );

            // A DST edit master selects the DST format and disables the format buttons so it
            // cannot be changed.
            Assert.IsTrue( Reach.get<RadioButton>( form, "m_format_dst" ).Checked );
            Assert.IsFalse( Reach.get<RadioButton>( form, "m_format_dst" ).Enabled );
            Assert.IsFalse( Reach.get<RadioButton>( form, "m_format_3_in_16" ).Enabled );
            // With 20 frames and one track at 0, the single row is 20 frames long.
            CollectionAssert.AreEqual( new string[] { "Track 1 | 000:00:00 | 000:00:20" },
                                       Reach.rows( Reach.get<ListView>( form, "m_two_chan_pq_list_view" ) ) );
        }

        [Test]
        public void locating_a_six_channel_em_fills_the_multi_channel_area()
        {
            SacdAuthoringForm form = new_form();
            // Clicking the multi-channel box also checks the two-channel box, as the area test
            // above shows.
            Reach.click( Reach.get<CheckBox>( form, "m_multi_channel_area_check" ) );
            string em = two_track_em( "surround.dff", 6 );

            Modal.run( delegate { Reach.handler( form, "on_locate_multi_channel_em" ); }, em );

            Assert.AreEqual( em, Reach.get<TextBox>( form, "m_multi_chan_em_filepath" ).Text );
            // The six-channel file gets the same three rows as the two-channel case.
            Assert.AreEqual( 3, Reach.get<ListView>( form, "m_multi_chan_pq_list_view" ).Items.Count );
            Assert.AreEqual( "Index 2 | 000:01:10", Reach.rows( Reach.get<ListView>( form, "m_multi_chan_pq_list_view" ) )[1] );
        }

        [Test]
        public void marker_times_show_as_samples_and_the_view_is_kept_on_exit()
        {
            SacdAuthoringForm form = new_form();
            // The edit master is logged directly, without checking the area box first.
            Reach.call( form, "log_2ch_EM", two_track_em( "take.dff", 2 ), true );

            Reach.handler( form, "on_change_marker_view_type_to_samples" );

            // In the samples view the last field becomes samples at 37632 per frame: 30 frames
            // give 1128960 and 45 frames give 1693440. The seconds field does not change.
            Assert.AreEqual( "Track 2 | 000:01:1128960 | 000:00:1693440",
                             Reach.rows( Reach.get<ListView>( form, "m_two_chan_pq_list_view" ) )[2] );
            // Yes confirms the exit, and the samples mode is written back as 1.
            Modal.run( delegate { Reach.handler( form, "on_exit" ); }, DialogResult.Yes );
            Assert.AreEqual( 1, Registry.CurrentUser.OpenSubKey( KEY ).GetValue( "marker view mode" ) );
        }

        [Test]
        public void advanced_lists_the_properties_and_follows_the_area()
        {
            SacdAuthoringForm form = new_form();
            Reach.click( Reach.get<CheckBox>( form, "m_two_channel_area_check" ) );
            string first = two_track_em( "take.dff", 2 );
            Reach.call( form, "log_2ch_EM", first, true );

            // The properties window is kept in m_2ch_properties_form, and later loads refill the
            // same list.
            Reach.handler( form, "on_advanced_two_chan" );
            SacdPropertiesForm properties = Reach.get<SacdPropertiesForm>( form, "m_2ch_properties_form" );
            ListView list = Reach.get<ListView>( properties, "m_properties_list_view" );
            List<string> rows = Reach.rows( list );
            CollectionAssert.Contains( rows, "File | " + first );
            CollectionAssert.Contains( rows, "Channels | 2" );
            CollectionAssert.Contains( rows, "Playing time | 00:02:00" );
            CollectionAssert.Contains( rows, "Tracks | 2" );
            // 2 s of absolute start at 75 frames a second gives 150.
            CollectionAssert.Contains( rows, "Disc start (frames) | 150" );
            CollectionAssert.Contains( rows, "Max peak check | none stored" );

            // sav_status 1 is listed as a valid max peak check, where the default fixture has none
            // stored.
            DsdiffFile next = new DsdiffFile { frames = 75, sav_status = 1 };
            next.mark( 0, DsdiffFile.TRACK_START );
            Reach.call( form, "log_2ch_EM", next.write( path( "next.dff" ) ), true );
            rows = Reach.rows( list );
            CollectionAssert.Contains( rows, "File | " + path( "next.dff" ) );
            CollectionAssert.Contains( rows, "Tracks | 1" );
            CollectionAssert.Contains( rows, "Max peak check | valid" );

            // A missing file empties the list but leaves the window open.
            Reach.call( form, "log_2ch_EM", path( "missing.dff" ), true );
            Assert.AreEqual( 0, list.Items.Count );

            properties.Close();
            // Closing the properties window clears the form's reference to it.
            Assert.IsNull( Reach.get<SacdPropertiesForm>( form, "m_2ch_properties_form" ) );
        }

        [Test]
        public void settings_are_kept_on_exit()
        {
            SacdAuthoringForm form = new_form();
            // The check starts on because teardown left no stored value.
            Assert.IsTrue( Reach.get<MenuItem>( form, "m_setting_tape_empty_check_menu" ).Checked );

            Reach.handler( form, "on_toggle_tape_empty_check" );
            // Close runs the form's closing handler, which asks for the exit confirmation answered
            // here.
            Modal.run( delegate { form.Close(); }, DialogResult.Yes );

            RegistryKey key = Registry.CurrentUser.OpenSubKey( KEY );
            Assert.AreEqual( 0, key.GetValue( "check tape empty" ) );
            Assert.AreEqual( form.ClientSize.Width, key.GetValue( "author cx" ) );
            // Unlike the other two settings, this value is not written on this exit.
            Assert.IsNull( key.GetValue( "use 2nd AIT drive for L1 of DL" ) );
        }

        [Test]
        public void status_bar_shows_a_hint_while_hovering()
        {
            SacdAuthoringForm form = new_form();
            StatusBar bar = Reach.get<StatusBar>( form, "m_status_bar" );

            // Hovering puts the hint in the status bar, and leaving clears it to an empty string.
            Reach.handler( form, "on_mouse_over_create_cm_button" );
            Assert.AreEqual( "Write the cutting master", bar.Text );
            Reach.handler( form, "on_mouse_leave_create_cm_button" );
            Assert.AreEqual( "", bar.Text );
        }

        [Test]
        public void about_box_shows_the_version_and_help_needs_its_own_program()
        {
            SacdAuthoringForm form = new_form();

            // Both handlers run inside one action, so their two message boxes are answered and
            // recorded in turn.
            List<string> seen = Modal.run( delegate {
                Reach.handler( form, "on_launch_about_box" );
                Reach.handler( form, "on_launch_author_help_files" ); }, DialogResult.OK, DialogResult.OK );

            Assert.AreEqual( "BriveNia Super Audio CD Author\n\nVersion:  1.1\n\nCopyright (C) VelbeMex. All rights reserved.", seen[0] );
            Assert.AreEqual( "No help file was found.", seen[1] );
        }

        [Test]
        public void exit_confirms_once_and_closes_the_edit_masters()
        {
            SacdAuthoringForm form = new_form();
            Reach.call( form, "log_2ch_EM", two_track_em( "take.dff", 2 ), true );
            // The handle is read before exit, because exiting clears it from the form.
            IntPtr handle = form.get_2ch_em_handle();

            List<string> seen = Modal.run( delegate { Reach.handler( form, "on_exit" ); }, DialogResult.Yes );

            CollectionAssert.AreEqual( new string[] { "Are you sure you want to exit?" }, seen );
            Assert.IsFalse( form.Visible );
            // The library reports 0 channels for the old handle, which shows that exit closed the
            // edit master.
            Assert.AreEqual( 0, sacd.SACD_DSDIFFGetNoChannels( handle ) );
        }

        [Test]
        public void exit_answered_no_keeps_the_window()
        {
            SacdAuthoringForm form = new_form();

            // Answering No to the only prompt cancels the close, so the window stays visible.
            List<string> seen = Modal.run( delegate { form.Close(); }, DialogResult.No );

            Assert.AreEqual( 1, seen.Count );
            Assert.IsTrue( form.Visible );
        }
    }
}
