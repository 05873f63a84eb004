using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace sacd_authoring_app.tests
{
    /// <summary>
    /// Reaches the form's private handlers, fields and controls, as the designer's wiring does.
    /// </summary>
    public static class Reach
    {
        const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static object call( object target, string name, params object[] args )
        {
            Type type = target as Type ?? target.GetType();
            try
            {
                return type.GetMethod( name, ALL ).Invoke( target is Type ? null : target, args );
            }
            catch( TargetInvocationException e )
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
                throw;
            }
        }

        /// <summary>An event handler, called as its control would.</summary>
        public static void handler( object target, string name )
        {
            call( target, name, null, EventArgs.Empty );
        }

        public static T get<T>( object target, string field )
        {
            for( Type type = target.GetType(); ; type = type.BaseType )
            {
                FieldInfo info = type.GetField( field, ALL );
                if( info != null ) return (T)info.GetValue( target );
            }
        }

        /// <summary>A check box clicked: it toggles and raises Click.</summary>
        public static void click( CheckBox box )
        {
            call( box, "OnClick", EventArgs.Empty );
        }

        public static List<string> rows( ListView view )
        {
            List<string> rows = new List<string>();
            foreach( ListViewItem item in view.Items )
            {
                List<string> cells = new List<string>();
                foreach( ListViewItem.ListViewSubItem cell in item.SubItems ) cells.Add( cell.Text );
                rows.Add( string.Join( " | ", cells.ToArray() ) );
            }
            return rows;
        }
    }

    public static class Native
    {
        /// <summary>The library's standard output (fd 1) or error (fd 2) while the action runs.</summary>
        public static string output( Action action, int fd = 1 )
        {
            string file = Path.GetTempFileName();
            int saved = dup( fd );
            using( FileStream out_file = new FileStream( file, FileMode.Create ) )
            {
                dup2( (int)out_file.SafeFileHandle.DangerousGetHandle(), fd );
                action();
                dup2( saved, fd );
                close( saved );
            }
            string text = File.ReadAllText( file );
            File.Delete( file );
            return text;
        }
        [DllImport( "libc" )] static extern int dup( int fd );
        [DllImport( "libc" )] static extern int dup2( int fd, int fd2 );
        [DllImport( "libc" )] static extern int close( int fd );
    }

    /// <summary>
    /// Answers the modal windows that open while an action runs, from a WinForms timer: a
    /// DialogResult closes a message box (or a file dialog) with that result, a string is typed
    /// into a file dialog's name box and confirmed, an Action&lt;Form&gt; does as it likes. Returns
    /// each message box's text, and "file dialog" for a file dialog, in order.
    /// </summary>
    public static class Modal
    {
        public static List<string> run( Action action, params object[] answers )
        {
            List<string> seen = new List<string>();
            Queue<object> queue = new Queue<object>( answers );
            List<Form> handled = new List<Form>();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                List<Form> open = new List<Form>();
                foreach( Form form in Application.OpenForms ) open.Add( form );
                foreach( Form form in open )
                {
                    if( !form.Modal || !form.Visible || handled.Contains( form ) ) continue;
                    handled.Add( form );
                    answer( form, queue.Count > 0 ? queue.Dequeue() : DialogResult.Cancel, seen );
                    return;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        static void answer( Form form, object reply, List<string> seen )
        {
            FieldInfo owner = form.GetType().GetField( "owner", BindingFlags.NonPublic | BindingFlags.Instance );
            FileDialog file_dialog = owner != null ? owner.GetValue( form ) as FileDialog : null;
            FieldInfo text = form.GetType().GetField( "msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance );

            seen.Add( file_dialog != null ? "file dialog" : text != null ? (string)text.GetValue( form ) : form.Text );
            if( reply is Action<Form> )
            {
                ( (Action<Form>)reply )( form );
            }
            else if( reply is string && file_dialog != null )
            {
                Reach.get<ComboBox>( file_dialog, "fileNameComboBox" ).Text = (string)reply;
                Reach.get<Button>( file_dialog, "openSaveButton" ).PerformClick();
            }
            else
            {
                form.DialogResult = (DialogResult)reply;
            }
        }
    }

    /// <summary>
    /// Each test works in a folder of its own, which is also the current folder (the form names
    /// its images and reports with Windows paths, which are plain file names here), and leaves
    /// the registry values it set removed.
    /// </summary>
    public class FormTest
    {
        protected string folder;
        string old_folder;
        protected List<SacdAuthoringForm> forms = new List<SacdAuthoringForm>();
        protected const string KEY = "Software\\VelbeMex\\sacd";

        [SetUp]
        public void make_folder()
        {
            folder = Path.Combine( Path.GetTempPath(), "sacd_test_" + Guid.NewGuid().ToString( "N" ) );
            Directory.CreateDirectory( folder );
            // Mono's file dialog opens in the last folder it saw, an earlier test's and gone by
            // now, else on the desktop, and warns when that isn't there either.
            Directory.CreateDirectory( Environment.GetFolderPath( Environment.SpecialFolder.Desktop ) );
            old_folder = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
        }

        [TearDown]
        public void remove_folder()
        {
            foreach( SacdAuthoringForm form in forms )
            {
                form.Closing -= (System.ComponentModel.CancelEventHandler)Delegate.CreateDelegate( typeof( System.ComponentModel.CancelEventHandler ), form, "on_closing_app" );
                form.Dispose();
            }
            forms.Clear();
            Environment.CurrentDirectory = old_folder;
            Directory.Delete( folder, true );
            remove_user_values();
            set_disk_output( false );
        }

        protected SacdAuthoringForm new_form( bool show = true )
        {
            SacdAuthoringForm form = new SacdAuthoringForm();
            forms.Add( form );
            if( show ) form.Show();
            return form;
        }

        protected string path( string name )
        {
            return Path.Combine( folder, name );
        }

        protected static void remove_user_values()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey( KEY, true );
            if( key == null ) return;
            foreach( string name in key.GetValueNames() ) key.DeleteValue( name );
            key.Close();
        }

        /// <summary>LocalMachine's "Disc image to HD", read when the form is created.</summary>
        protected static void set_disk_output( bool on )
        {
            RegistryKey key = on ? Registry.LocalMachine.CreateSubKey( KEY ) : Registry.LocalMachine.OpenSubKey( KEY, true );
            if( key == null ) return;
            if( on ) key.SetValue( "Disc image to HD", 1 );
            else if( key.GetValue( "Disc image to HD" ) != null ) key.DeleteValue( "Disc image to HD" );
            key.Close();
        }
    }
}
