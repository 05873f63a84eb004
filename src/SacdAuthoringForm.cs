/*
 * Main window of an authoring tool that builds a Super Audio CD cutting master (CM) from DSDIFF
 * edit-master files. Before the window is built, Main checks a licence that is kept in the
 * registry and tied to a network adapter address. The window lets the user pick a 2-channel and a
 * multi-channel edit master, a text (STT) file, a disc type and a frame format. Native sacd calls
 * open and validate the DSDIFF files. On Create CM, the same calls check peak level, DST-encode,
 * lay out the area sectors and write the image to tape or disk. Both open edit-master handles,
 * their already-DST flags and the two properties windows are shared across the handlers. Window
 * size and menu settings are saved to the current user's registry on close and read back on start.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Management;


namespace sacd_authoring_app
{
    /// <summary>
    /// One instance owns both edit-master handles for its whole life. A handle equal to IntPtr.Zero
    /// means that area has no file open. The path text boxes, PQ list views and the Tools estimate
    /// menu item are kept in step with these handles by log_2ch_EM, log_mch_EM, can_close and
    /// on_load_project.
    /// </summary>
    public class SacdAuthoringForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Only the major and minor numbers are shown to the user. They are appended with a dot,
        /// giving "1.1", both in the edit application name set before writing a CM and in the about
        /// box.
        /// </summary>
        private const byte MAJOR_VERSION = 1;
        private const byte MINOR_VERSION = 1;
        private const byte BETA_VERSION = 0;
        /// <summary>
        /// Sector address where each area's track data starts when that area is laid out from the
        /// beginning. It is 544 + 96, the first area TOC start plus the largest area TOC size, so a
        /// full-size TOC fits in front of the tracks.
        /// </summary>
        private const uint START_OF_TRACK_AREA = 640;
        /// <summary>
        /// Converts sample positions to frames. 44100 samples per second divided by 588 gives 75
        /// frames per second, the same 44100-per-second step that to_timecode uses.
        /// </summary>
        private const uint CD_SAMPLES_PER_FRAME = 588;
        /// <summary>
        /// Room reserved for an area TOC in front of a multi-channel track area that follows the
        /// 2-channel area: track_area_two_start = start_area_multi + 96.
        /// </summary>
        private const uint MAX_AREA_TOC_SIZE_LSN = 96;
        /// <summary>
        /// First area TOC sector. The image writer pads up to this address after the master TOC,
        /// and the master disc links point the 2-channel TOC here when that area is used.
        /// </summary>
        private const uint START_OF_AREA_TOC1 = 544;
        private const uint START_OF_FILE_SYSTEM_AREA = 0;
        private const uint START_OF_MASTER_TOC = 510;
        /// <summary>
        /// Packet format codes. The same values are written to the project file's frame format and
        /// passed to the native area and track writers. The multi-channel area always uses
        /// FORMAT_DST_ENCODED.
        /// </summary>
        private const byte FORMAT_DST_ENCODED = 0;
        private const byte FORMAT_3_IN_14 = 2;
        private const byte FORMAT_3_IN_16 = 3;
        /// <summary>
        /// Single-bit flags, tested with &amp; against the byte from SACD_GetModifiedNonAreaFlags.
        /// For example, flags 10 (2 | 8) means the master text was modified and has a saved file.
        /// </summary>
        private const byte STT_SAVE = 1;
        private const byte STT_MASTER = 2;
        private const byte STT_TEMPLATE = 4;
        private const byte STT_MASTER_SAVE = 8;
        private const byte STT_TEMPLATE_SAVE = 16;
        /// <summary>
        /// Masks for SACD_ResetSttData. RESET_ALL is 7 = 1 | 2 | 4, which covers the master,
        /// 2-channel and multi-channel text together.
        /// </summary>
        private const byte RESET_MASTER = 1;
        private const byte RESET_2CHANNEL = 2;
        private const byte RESET_MCHANNEL = 4;
        private const byte RESET_ALL = 7;
        /// <summary>
        /// Status values read from an edit master's saved peak-check chunk. UNKNOWN forces a full
        /// peak scan before writing; EXCEEDS makes on_create_cm refuse the file; VALID lets it skip
        /// the scan.
        /// </summary>
        private const ushort MAX_PEAK_LEVEL_CHECK_UNKNOWN = 0;
        private const ushort MAX_PEAK_LEVEL_VALID = 1;
        private const ushort MAX_PEAK_LEVEL_EXCEEDS_SACD_LIMITS = 2;
        /// <summary>
        /// Disc type codes. They are passed to SACD_SetDiscType and SACD_DSTEstimateCompressionGain
        /// and stored in the project file, where on_load_project maps them back to the three radio
        /// buttons.
        /// </summary>
        public const byte CM_SINGLE_DISC_TYPE = 0;
        public const byte CM_HYBRID_DISC_TYPE = 1;
        public const byte CM_DUAL_DISC_TYPE = 2;
        /// <summary>
        /// Marker display modes. The value is stored as an int under "marker view mode" and chosen
        /// from the Settings menu. to_timecode returns an empty string for any other value.
        /// </summary>
        private const int TIMECODE_FORMAT_DSD_FRAMES = 0;
        private const int TIMECODE_FORMAT_DSD_SAMPLES = 1;

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem m_file_menu;
        private System.Windows.Forms.GroupBox m_two_channel_area;
        private System.Windows.Forms.Button m_two_chan_advanced;
        private System.Windows.Forms.GroupBox m_two_chan_format;
        private System.Windows.Forms.RadioButton m_format_3_in_16;
        private System.Windows.Forms.RadioButton m_format_3_in_14;
        private System.Windows.Forms.RadioButton m_format_dst;
        private System.Windows.Forms.ListView m_two_chan_pq_list_view;
        private System.Windows.Forms.Button m_two_chan_em_locate;
        private System.Windows.Forms.TextBox m_two_chan_em_filepath;
        private System.Windows.Forms.Label m_two_chan_dsdiff_em_file_label;
        private System.Windows.Forms.CheckBox m_two_channel_area_check;
        private System.Windows.Forms.GroupBox m_multi_channel_area;
        private System.Windows.Forms.Button m_multi_chan_advanced;
        private System.Windows.Forms.ListView m_multi_chan_pq_list_view;
        private System.Windows.Forms.Button m_multi_chan_em_locate;
        private System.Windows.Forms.TextBox m_multi_chan_em_filepath;
        private System.Windows.Forms.Label m_multi_chan_dsdiff_em_file_label;
        private System.Windows.Forms.CheckBox m_multi_channel_area_check;
        private System.Windows.Forms.GroupBox m_stt_file;
        private System.Windows.Forms.Button m_stt_multi_channel;
        private System.Windows.Forms.Button m_stt_master;
        private System.Windows.Forms.Button m_stt_file_locate;
        private System.Windows.Forms.TextBox m_stt_filepath;
        private System.Windows.Forms.GroupBox m_disc_type;
        private System.Windows.Forms.Button m_create_cm;
        private System.Windows.Forms.StatusBar m_status_bar;
        /// <summary>
        /// Native handles from SACD_OpenDSDIFF, or IntPtr.Zero when the area has no file. The form
        /// closes each handle with SACD_CloseDSDIFF before replacing it, and passes it on to any
        /// open properties window through new_edit_master.
        /// </summary>
        private IntPtr m_2ch_em_handle;
        private IntPtr m_multi_ch_em_handle;
        /// <summary>
        /// Set from SACD_is_DST_DSDIFF when a file is accepted. When true, Create CM skips the peak
        /// check and DST encoding for that area, and for the 2-channel area the format radios stay
        /// locked on DST.
        /// </summary>
        private bool m_2ch_em_is_already_dst_encoded;
        private bool m_multi_ch_em_is_already_dst_encoded;
        private System.Windows.Forms.MenuItem m_stt_menu;
        private System.Windows.Forms.MenuItem m_locate_stt_menu_item;
        private System.Windows.Forms.MenuItem m_save_stt_menu_item;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem m_reset_all_stt_menu_item;
        private System.Windows.Forms.MenuItem m_reset_master_stt_menu_item;
        private System.Windows.Forms.MenuItem m_reset_2ch_stt_menu_item;
        private System.Windows.Forms.MenuItem m_reset_mch_stt_menu_item;
        private System.Windows.Forms.MenuItem m_mch_to_2ch_stt_menu_item;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem m_2ch_to_mch_stt_menu_item;
        private System.Windows.Forms.Button m_stt_two_channel;
        /// <summary>
        /// Path of the current project file. It stays empty until a project is loaded or saved.
        /// on_save_project asks for a path only while it is empty, and the window title shows it in
        /// brackets.
        /// </summary>
        private String m_cmc_filepath;
        private System.Windows.Forms.MenuItem m_load_project_menu_item;
        private System.Windows.Forms.MenuItem m_save_project_menu_item;
        private System.Windows.Forms.MenuItem m_save_project_as_menu_item;
        private System.Windows.Forms.MenuItem m_exit_menu_item;
        private System.Resources.ResourceManager m_resource_manager;

        /// <summary>
        /// Both are filled by SACD_ScanAITDrives in the constructor. The first one decides whether
        /// a CM can be written or read without the hard-disk image setting; the second enables the
        /// dual-layer menu option.
        /// </summary>
        private bool m_has_first_AIT_drive;
        private bool m_has_second_AIT_drive;
        /// <summary>
        /// Read once at startup from the local machine key "Disc image to HD". It only gates the
        /// "no drive" checks. write_to_AIT_tape reads the same value again when a CM is written.
        /// </summary>
        private bool m_write_CM_image_to_hard_disk;
        /// <summary>
        /// At most one properties window per area. A field is null while no window is open.
        /// on_advanced_* opens one only when it is null, and closing_properties_form sets it back
        /// to null.
        /// </summary>
        private SacdPropertiesForm m_2ch_properties_form;
        private SacdPropertiesForm m_mch_properties_form;
        private MenuItem m_settings_menu;
        private MenuItem m_setting_tape_empty_check_menu;
        private MenuItem m_setting_L1_of_DL_to_2nd_AIT_drive;
        private MenuItem menuItem9;
        private MenuItem menuItem10;
        private MenuItem m_create_cd_text_stt_menu_item;
        private MenuItem menuItem2;
        private MenuItem m_tools_estimate_dst_compression_menu_item;
        private MenuItem menuItem5;
        private MenuItem menuItem3;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        private MenuItem m_help_menu;
        private MenuItem m_help_aboutbox;
        /// <summary>
        /// Loaded from embedded bitmaps in the constructor, with magenta made transparent, and
        /// drawn by the three paint handlers.
        /// </summary>
        private Bitmap m_2ch_bitmap;
        private Bitmap m_mch_bitmap;
        private Bitmap m_dsd_logo;
        private Bitmap m_sacd_logo;
        private Bitmap m_brivenia_logo;
        private MenuItem m_setting_marker_view_type_menu;
        private MenuItem m_marker_view_75fps_menu;
        private MenuItem m_marker_view_sacd_samples_menu;
        private MenuItem menuItem8;
        private MenuItem m_help_file_menu;
        /// <summary>
        /// Current marker display mode, one of the TIMECODE_FORMAT values. It sets both the PQ
        /// column widths and the text to_timecode produces.
        /// </summary>
        private int m_timecode_view_mode = TIMECODE_FORMAT_DSD_FRAMES;
        private RadioButton m_hybrid_type;
        private RadioButton m_single_type;
        private RadioButton m_dual_type;
        private MenuItem menuItem11;
        private GroupBox m_project_box;
        private Label m_project_name_label;
        private TextBox m_project_name;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Builds the window, restores saved settings, scans for drives and loads the embedded
        /// images and localised control text. The order matters: the controls must exist before
        /// their checked states are set, and the resource manager must exist before
        /// add_controls_text_from_resource runs.
        /// </summary>
        public SacdAuthoringForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            //  set up the client size
            this.ClientSize = get_serialised_client_size();
            
            // set up the marker view mode menu item
            m_timecode_view_mode = get_serialised_marker_time_view_type();
            // The saved mode picks which menu item starts checked. The designer leaves both
            // unchecked, so a stored value that matches neither mode leaves both unchecked.
            if( m_timecode_view_mode == TIMECODE_FORMAT_DSD_SAMPLES )
            {
                this.m_marker_view_sacd_samples_menu.Checked = true;
            }
            else if( m_timecode_view_mode == TIMECODE_FORMAT_DSD_FRAMES )
            {
                this.m_marker_view_75fps_menu.Checked = true;
            }

            //  set up settings menu
            this.m_setting_tape_empty_check_menu.Checked = get_serialised_check_tape_empty_setting();

            //  scan and store the presence of AIT drives
            this.m_has_first_AIT_drive = false;
            this.m_has_second_AIT_drive = false;
            // The native scan fills both flags by reference. They are cleared first so that a scan
            // which sets neither leaves them false.
            sacd.SACD_ScanAITDrives( ref this.m_has_first_AIT_drive, ref this.m_has_second_AIT_drive );
            // The dual-layer option depends on a second drive. Its saved value is read only when
            // the item is enabled, which matches on_closing_app saving it only in that case.
            this.m_setting_L1_of_DL_to_2nd_AIT_drive.Enabled = this.m_has_second_AIT_drive;
            if( this.m_setting_L1_of_DL_to_2nd_AIT_drive.Enabled == true )
            {
                this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked = get_serialised_second_AIT_setting();
            }
            else
            {
                this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked = false;//  not really necessary
            }

            // This decides whether Create CM, Verify CM and Read CM may go ahead when no tape
            // drive was found.
            this.m_write_CM_image_to_hard_disk = is_write_CM_image_to_hard_disk_enabled();

            // There is no edit master yet, so there is nothing to estimate. log_2ch_EM and
            // log_mch_EM enable this item once a file is accepted.
            this.m_tools_estimate_dst_compression_menu_item.Enabled = false;

            // Start with no open edit masters and no project path. can_close and the log methods
            // rely on IntPtr.Zero meaning "nothing to close".
            this.m_2ch_em_handle = IntPtr.Zero;
            this.m_multi_ch_em_handle = IntPtr.Zero;
            this.m_2ch_em_is_already_dst_encoded = false;
            this.m_multi_ch_em_is_already_dst_encoded = false;
            this.m_cmc_filepath = "";

            // One image list is shared by both PQ views. Index 0 is the track icon and index 1 the
            // index icon, which are the image indices used when rows are inserted in
            // initialise_*_pq_view.
            ImageList image_list = new ImageList();

            image_list.Images.Add(new Bitmap(this.GetType(), "track_item.bmp"));
            image_list.Images.Add(new Bitmap(this.GetType(), "index_item.bmp"));
            image_list.TransparentColor = Color.Magenta;

            this.m_multi_chan_pq_list_view.SmallImageList = image_list;
            this.m_two_chan_pq_list_view.SmallImageList = image_list;

            // Area and logo bitmaps are kept for the life of the form and drawn on every paint.
            // Magenta pixels become transparent.
            this.m_2ch_bitmap = new Bitmap(this.GetType(), "2ch.bmp");
            this.m_2ch_bitmap.MakeTransparent(System.Drawing.Color.Magenta);

            this.m_mch_bitmap = new Bitmap(this.GetType(), "mch.bmp");
            this.m_mch_bitmap.MakeTransparent(System.Drawing.Color.Magenta);

            this.m_dsd_logo = new Bitmap(this.GetType(), "DSD.bmp");
            this.m_dsd_logo.MakeTransparent(System.Drawing.Color.Magenta);

            this.m_sacd_logo = new Bitmap(this.GetType(), "SACD.bmp");
            this.m_sacd_logo.MakeTransparent(System.Drawing.Color.Magenta);

            this.m_brivenia_logo = new Bitmap(this.GetType(), "BriveNia.bmp");
            this.m_brivenia_logo.MakeTransparent(System.Drawing.Color.Magenta);

            // Localised strings come from the "sacd_authoring_app.string" resources in this
            // assembly. Every later load_string_from_resource call, including those in
            // add_controls_text_from_resource just below, uses this manager.
            m_resource_manager = new ResourceManager("sacd_authoring_app.string", this.GetType().Assembly);
            add_controls_text_from_resource();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Standard dispose pattern. Managed components are released only on an explicit
            // dispose, not during finalisation.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        //BEGIN Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SacdAuthoringForm));
		this.mainMenu1 = new System.Windows.Forms.MainMenu();
		this.m_file_menu = new System.Windows.Forms.MenuItem();
		this.m_load_project_menu_item = new System.Windows.Forms.MenuItem();
		this.m_save_project_menu_item = new System.Windows.Forms.MenuItem();
		this.m_save_project_as_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem9 = new System.Windows.Forms.MenuItem();
		this.m_exit_menu_item = new System.Windows.Forms.MenuItem();
		this.m_stt_menu = new System.Windows.Forms.MenuItem();
		this.m_locate_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.m_save_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem1 = new System.Windows.Forms.MenuItem();
		this.m_reset_all_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.m_reset_master_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.m_reset_2ch_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.m_reset_mch_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem4 = new System.Windows.Forms.MenuItem();
		this.m_mch_to_2ch_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.m_2ch_to_mch_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem10 = new System.Windows.Forms.MenuItem();
		this.m_create_cd_text_stt_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem2 = new System.Windows.Forms.MenuItem();
		this.m_tools_estimate_dst_compression_menu_item = new System.Windows.Forms.MenuItem();
		this.menuItem5 = new System.Windows.Forms.MenuItem();
		this.menuItem3 = new System.Windows.Forms.MenuItem();
		this.menuItem6 = new System.Windows.Forms.MenuItem();
		this.menuItem11 = new System.Windows.Forms.MenuItem();
		this.menuItem8 = new System.Windows.Forms.MenuItem();
		this.menuItem7 = new System.Windows.Forms.MenuItem();
		this.m_settings_menu = new System.Windows.Forms.MenuItem();
		this.m_setting_tape_empty_check_menu = new System.Windows.Forms.MenuItem();
		this.m_setting_L1_of_DL_to_2nd_AIT_drive = new System.Windows.Forms.MenuItem();
		this.m_setting_marker_view_type_menu = new System.Windows.Forms.MenuItem();
		this.m_marker_view_75fps_menu = new System.Windows.Forms.MenuItem();
		this.m_marker_view_sacd_samples_menu = new System.Windows.Forms.MenuItem();
		this.m_help_menu = new System.Windows.Forms.MenuItem();
		this.m_help_aboutbox = new System.Windows.Forms.MenuItem();
		this.m_help_file_menu = new System.Windows.Forms.MenuItem();
		this.m_two_channel_area = new System.Windows.Forms.GroupBox();
		this.m_two_chan_advanced = new System.Windows.Forms.Button();
		this.m_two_chan_format = new System.Windows.Forms.GroupBox();
		this.m_format_3_in_16 = new System.Windows.Forms.RadioButton();
		this.m_format_3_in_14 = new System.Windows.Forms.RadioButton();
		this.m_format_dst = new System.Windows.Forms.RadioButton();
		this.m_two_chan_pq_list_view = new System.Windows.Forms.ListView();
		this.m_two_chan_em_locate = new System.Windows.Forms.Button();
		this.m_two_chan_em_filepath = new System.Windows.Forms.TextBox();
		this.m_two_chan_dsdiff_em_file_label = new System.Windows.Forms.Label();
		this.m_two_channel_area_check = new System.Windows.Forms.CheckBox();
		this.m_multi_channel_area = new System.Windows.Forms.GroupBox();
		this.m_multi_chan_advanced = new System.Windows.Forms.Button();
		this.m_multi_chan_pq_list_view = new System.Windows.Forms.ListView();
		this.m_multi_chan_em_locate = new System.Windows.Forms.Button();
		this.m_multi_chan_em_filepath = new System.Windows.Forms.TextBox();
		this.m_multi_chan_dsdiff_em_file_label = new System.Windows.Forms.Label();
		this.m_multi_channel_area_check = new System.Windows.Forms.CheckBox();
		this.m_stt_file = new System.Windows.Forms.GroupBox();
		this.m_stt_multi_channel = new System.Windows.Forms.Button();
		this.m_stt_two_channel = new System.Windows.Forms.Button();
		this.m_stt_master = new System.Windows.Forms.Button();
		this.m_stt_file_locate = new System.Windows.Forms.Button();
		this.m_stt_filepath = new System.Windows.Forms.TextBox();
		this.m_disc_type = new System.Windows.Forms.GroupBox();
		this.m_dual_type = new System.Windows.Forms.RadioButton();
		this.m_single_type = new System.Windows.Forms.RadioButton();
		this.m_hybrid_type = new System.Windows.Forms.RadioButton();
		this.m_project_box = new System.Windows.Forms.GroupBox();
		this.m_project_name_label = new System.Windows.Forms.Label();
		this.m_project_name = new System.Windows.Forms.TextBox();
		this.m_create_cm = new System.Windows.Forms.Button();
		this.m_status_bar = new System.Windows.Forms.StatusBar();
		this.m_two_channel_area.SuspendLayout();
		this.m_two_chan_format.SuspendLayout();
		this.m_multi_channel_area.SuspendLayout();
		this.m_stt_file.SuspendLayout();
		this.m_disc_type.SuspendLayout();
		this.m_project_box.SuspendLayout();
		this.SuspendLayout();
		// 
		// mainMenu1
		// 
		this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_file_menu,
            this.m_stt_menu,
            this.menuItem2,
            this.m_settings_menu,
            this.m_help_menu});
		// 
		// m_file_menu
		// 
		this.m_file_menu.Index = 0;
		this.m_file_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_load_project_menu_item,
            this.m_save_project_menu_item,
            this.m_save_project_as_menu_item,
            this.menuItem9,
            this.m_exit_menu_item});
		this.m_file_menu.Text = "&File";
		// 
		// m_load_project_menu_item
		// 
		this.m_load_project_menu_item.Index = 0;
		this.m_load_project_menu_item.Text = "Load authoring project...";
		this.m_load_project_menu_item.Click += new System.EventHandler(this.on_load_project);
		// 
		// m_save_project_menu_item
		// 
		this.m_save_project_menu_item.Index = 1;
		this.m_save_project_menu_item.Text = "Save authoring project...";
		this.m_save_project_menu_item.Click += new System.EventHandler(this.on_save_project);
		// 
		// m_save_project_as_menu_item
		// 
		this.m_save_project_as_menu_item.Index = 2;
		this.m_save_project_as_menu_item.Text = "Save authoring project as...";
		this.m_save_project_as_menu_item.Click += new System.EventHandler(this.on_save_project_as);
		// 
		// menuItem9
		// 
		this.menuItem9.Index = 3;
		this.menuItem9.Text = "-";
		// 
		// m_exit_menu_item
		// 
		this.m_exit_menu_item.Index = 4;
		this.m_exit_menu_item.Text = "Exit";
		this.m_exit_menu_item.Click += new System.EventHandler(this.on_exit);
		// 
		// m_stt_menu
		// 
		this.m_stt_menu.Index = 1;
		this.m_stt_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_locate_stt_menu_item,
            this.m_save_stt_menu_item,
            this.menuItem1,
            this.m_reset_all_stt_menu_item,
            this.m_reset_master_stt_menu_item,
            this.m_reset_2ch_stt_menu_item,
            this.m_reset_mch_stt_menu_item,
            this.menuItem4,
            this.m_mch_to_2ch_stt_menu_item,
            this.m_2ch_to_mch_stt_menu_item,
            this.menuItem10,
            this.m_create_cd_text_stt_menu_item});
		this.m_stt_menu.Text = "Te&xt";
		// 
		// m_locate_stt_menu_item
		// 
		this.m_locate_stt_menu_item.Index = 0;
		this.m_locate_stt_menu_item.Text = "Locate STT...";
		this.m_locate_stt_menu_item.Click += new System.EventHandler(this.on_locate_stt_file);
		// 
		// m_save_stt_menu_item
		// 
		this.m_save_stt_menu_item.Index = 1;
		this.m_save_stt_menu_item.Text = "Save STT...";
		this.m_save_stt_menu_item.Click += new System.EventHandler(this.on_save_STT_file);
		// 
		// menuItem1
		// 
		this.menuItem1.Index = 2;
		this.menuItem1.Text = "-";
		// 
		// m_reset_all_stt_menu_item
		// 
		this.m_reset_all_stt_menu_item.Index = 3;
		this.m_reset_all_stt_menu_item.Text = "Reset All STT";
		this.m_reset_all_stt_menu_item.Click += new System.EventHandler(this.on_reset_all_stt);
		// 
		// m_reset_master_stt_menu_item
		// 
		this.m_reset_master_stt_menu_item.Index = 4;
		this.m_reset_master_stt_menu_item.Text = "Reset Master STT";
		this.m_reset_master_stt_menu_item.Click += new System.EventHandler(this.on_reset_master_stt);
		// 
		// m_reset_2ch_stt_menu_item
		// 
		this.m_reset_2ch_stt_menu_item.Index = 5;
		this.m_reset_2ch_stt_menu_item.Text = "Reset 2 Channel STT";
		this.m_reset_2ch_stt_menu_item.Click += new System.EventHandler(this.on_reset_2ch_stt);
		// 
		// m_reset_mch_stt_menu_item
		// 
		this.m_reset_mch_stt_menu_item.Index = 6;
		this.m_reset_mch_stt_menu_item.Text = "Reset Multi Channel STT";
		this.m_reset_mch_stt_menu_item.Click += new System.EventHandler(this.on_reset_mch_stt);
		// 
		// menuItem4
		// 
		this.menuItem4.Index = 7;
		this.menuItem4.Text = "-";
		// 
		// m_mch_to_2ch_stt_menu_item
		// 
		this.m_mch_to_2ch_stt_menu_item.Index = 8;
		this.m_mch_to_2ch_stt_menu_item.Text = "Copy Multi Channel to 2 Channel";
		this.m_mch_to_2ch_stt_menu_item.Click += new System.EventHandler(this.on_copy_mch_to_2ch_stt);
		// 
		// m_2ch_to_mch_stt_menu_item
		// 
		this.m_2ch_to_mch_stt_menu_item.Index = 9;
		this.m_2ch_to_mch_stt_menu_item.Text = "Copy 2 Channel to Multi Channel";
		this.m_2ch_to_mch_stt_menu_item.Click += new System.EventHandler(this.on_copy_2ch_to_mch_stt);
		// 
		// menuItem10
		// 
		this.menuItem10.Index = 10;
		this.menuItem10.Text = "-";
		// 
		// m_create_cd_text_stt_menu_item
		// 
		this.m_create_cd_text_stt_menu_item.Index = 11;
		this.m_create_cd_text_stt_menu_item.Text = "Create text file of CD Red Book layer...";
		this.m_create_cd_text_stt_menu_item.Click += new System.EventHandler(this.on_create_cd_text_file_for_cd_layer);
		// 
		// menuItem2
		// 
		this.menuItem2.Index = 2;
		this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_tools_estimate_dst_compression_menu_item,
            this.menuItem5,
            this.menuItem3,
            this.menuItem6,
            this.menuItem11,
            this.menuItem8,
            this.menuItem7});
		this.menuItem2.Text = "&Tools";
		// 
		// m_tools_estimate_dst_compression_menu_item
		// 
		this.m_tools_estimate_dst_compression_menu_item.Index = 0;
		this.m_tools_estimate_dst_compression_menu_item.Text = "Estimate compression gain ";
		this.m_tools_estimate_dst_compression_menu_item.Click += new System.EventHandler(this.on_estimate_compression_gain);
		// 
		// menuItem5
		// 
		this.menuItem5.Index = 1;
		this.menuItem5.Text = "-";
		// 
		// menuItem3
		// 
		this.menuItem3.Index = 2;
		this.menuItem3.Text = "Verify CM...";
		this.menuItem3.Click += new System.EventHandler(this.on_verify_CM);
		// 
		// menuItem6
		// 
		this.menuItem6.Index = 3;
		this.menuItem6.Text = "Read CM from AIT...";
		this.menuItem6.Click += new System.EventHandler(this.on_read_CM_from_AIT);
		// 
		// menuItem11
		// 
		this.menuItem11.Index = 4;
		this.menuItem11.Text = "-";
		// 
		// menuItem8
		// 
		this.menuItem8.Index = 5;
		this.menuItem8.Text = "Check DSD max peak level...";
		this.menuItem8.Click += new System.EventHandler(this.on_check_dsd_max_peak_level);
		// 
		// menuItem7
		// 
		this.menuItem7.Index = 6;
		this.menuItem7.Text = "Deinterleave DSD DSDIFF...";
		this.menuItem7.Click += new System.EventHandler(this.on_deinterleave_dsdiff);
		// 
		// m_settings_menu
		// 
		this.m_settings_menu.Index = 3;
		this.m_settings_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_setting_tape_empty_check_menu,
            this.m_setting_L1_of_DL_to_2nd_AIT_drive,
            this.m_setting_marker_view_type_menu});
		this.m_settings_menu.Text = "&Settings";
		// 
		// m_setting_tape_empty_check_menu
		// 
		this.m_setting_tape_empty_check_menu.Checked = true;
		this.m_setting_tape_empty_check_menu.Index = 0;
		this.m_setting_tape_empty_check_menu.Text = "&Check tape is empty on creating CM";
		this.m_setting_tape_empty_check_menu.Click += new System.EventHandler(this.on_toggle_tape_empty_check);
		// 
		// m_setting_L1_of_DL_to_2nd_AIT_drive
		// 
		this.m_setting_L1_of_DL_to_2nd_AIT_drive.Index = 1;
		this.m_setting_L1_of_DL_to_2nd_AIT_drive.Text = "Write Layer1 of Dual layer CM to second AIT drive";
		this.m_setting_L1_of_DL_to_2nd_AIT_drive.Click += new System.EventHandler(this.on_toggle_L1_of_DL_to_2nd_AIT_drive);
		// 
		// m_setting_marker_view_type_menu
		// 
		this.m_setting_marker_view_type_menu.Index = 2;
		this.m_setting_marker_view_type_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_marker_view_75fps_menu,
            this.m_marker_view_sacd_samples_menu});
		this.m_setting_marker_view_type_menu.Text = "View marker times as...";
		// 
		// m_marker_view_75fps_menu
		// 
		this.m_marker_view_75fps_menu.Index = 0;
		this.m_marker_view_75fps_menu.Text = "SACD Frames";
		this.m_marker_view_75fps_menu.Click += new System.EventHandler(this.on_change_marker_view_type_to_sacd_frames);
		// 
		// m_marker_view_sacd_samples_menu
		// 
		this.m_marker_view_sacd_samples_menu.Index = 1;
		this.m_marker_view_sacd_samples_menu.Text = "Samples";
		this.m_marker_view_sacd_samples_menu.Click += new System.EventHandler(this.on_change_marker_view_type_to_samples);
		// 
		// m_help_menu
		// 
		this.m_help_menu.Index = 4;
		this.m_help_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_help_aboutbox,
            this.m_help_file_menu});
		this.m_help_menu.Text = "&Help";
		// 
		// m_help_aboutbox
		// 
		this.m_help_aboutbox.Index = 0;
		this.m_help_aboutbox.Text = "About Super Audio CD Author...";
		this.m_help_aboutbox.Click += new System.EventHandler(this.on_launch_about_box);
		// 
		// m_help_file_menu
		// 
		this.m_help_file_menu.Index = 1;
		this.m_help_file_menu.Text = "Help on Super Audio CD Author...";
		this.m_help_file_menu.Click += new System.EventHandler(this.on_launch_author_help_files);
		// 
		// m_two_channel_area
		// 
		this.m_two_channel_area.BackColor = System.Drawing.SystemColors.Control;
		this.m_two_channel_area.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_two_chan_advanced,
            this.m_two_chan_format,
            this.m_two_chan_pq_list_view,
            this.m_two_chan_em_locate,
            this.m_two_chan_em_filepath,
            this.m_two_chan_dsdiff_em_file_label,
            this.m_two_channel_area_check});
		this.m_two_channel_area.Location = new System.Drawing.Point(8, 83);
		this.m_two_channel_area.Name = "m_two_channel_area";
		this.m_two_channel_area.Size = new System.Drawing.Size(288, 312);
		this.m_two_channel_area.TabIndex = 0;
		this.m_two_channel_area.TabStop = false;
		this.m_two_channel_area.Paint += new System.Windows.Forms.PaintEventHandler(this.on_2ch_area_paint);
		// 
		// m_two_chan_advanced
		// 
		this.m_two_chan_advanced.Enabled = false;
		this.m_two_chan_advanced.Location = new System.Drawing.Point(216, 80);
		this.m_two_chan_advanced.Name = "m_two_chan_advanced";
		this.m_two_chan_advanced.Size = new System.Drawing.Size(64, 20);
		this.m_two_chan_advanced.TabIndex = 5;
		this.m_two_chan_advanced.Text = "Advanced";
		this.m_two_chan_advanced.Click += new System.EventHandler(this.on_advanced_two_chan);
		this.m_two_chan_advanced.MouseHover += new System.EventHandler(this.on_mouse_over_two_chan_advanced);
		this.m_two_chan_advanced.MouseLeave += new System.EventHandler(this.on_mouse_leave_two_chan_advanced);
		// 
		// m_two_chan_format
		// 
		this.m_two_chan_format.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_format_3_in_16,
            this.m_format_3_in_14,
            this.m_format_dst});
		this.m_two_chan_format.Location = new System.Drawing.Point(16, 216);
		this.m_two_chan_format.Name = "m_two_chan_format";
		this.m_two_chan_format.Size = new System.Drawing.Size(256, 84);
		this.m_two_chan_format.TabIndex = 6;
		this.m_two_chan_format.TabStop = false;
		this.m_two_chan_format.Text = "F&ormat";
		// 
		// m_format_3_in_16
		// 
		this.m_format_3_in_16.Enabled = false;
		this.m_format_3_in_16.Location = new System.Drawing.Point(24, 56);
		this.m_format_3_in_16.Name = "m_format_3_in_16";
		this.m_format_3_in_16.Size = new System.Drawing.Size(136, 24);
		this.m_format_3_in_16.TabIndex = 2;
		this.m_format_3_in_16.Text = "3 frames in 16 sectors";
		this.m_format_3_in_16.MouseHover += new System.EventHandler(this.on_mouse_over_3_in_16_radio);
		this.m_format_3_in_16.MouseLeave += new System.EventHandler(this.on_mouse_leave_3_in_16_radio);
		// 
		// m_format_3_in_14
		// 
		this.m_format_3_in_14.Enabled = false;
		this.m_format_3_in_14.Location = new System.Drawing.Point(24, 36);
		this.m_format_3_in_14.Name = "m_format_3_in_14";
		this.m_format_3_in_14.Size = new System.Drawing.Size(136, 24);
		this.m_format_3_in_14.TabIndex = 1;
		this.m_format_3_in_14.Text = "3 frames in 14 sectors";
		this.m_format_3_in_14.MouseHover += new System.EventHandler(this.on_mouse_over_3_in_14_radio);
		this.m_format_3_in_14.MouseLeave += new System.EventHandler(this.on_mouse_leave_3_in_14_radio);
		// 
		// m_format_dst
		// 
		this.m_format_dst.Checked = true;
		this.m_format_dst.Enabled = false;
		this.m_format_dst.Location = new System.Drawing.Point(24, 16);
		this.m_format_dst.Name = "m_format_dst";
		this.m_format_dst.Size = new System.Drawing.Size(96, 24);
		this.m_format_dst.TabIndex = 0;
		this.m_format_dst.TabStop = true;
		this.m_format_dst.Text = "DST encoded";
		this.m_format_dst.MouseHover += new System.EventHandler(this.on_mouse_over_dst_encoded_radio);
		this.m_format_dst.MouseLeave += new System.EventHandler(this.on_mouse_leave_dst_encoded_radio);
		// 
		// m_two_chan_pq_list_view
		// 
		this.m_two_chan_pq_list_view.Enabled = false;
		this.m_two_chan_pq_list_view.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.m_two_chan_pq_list_view.Location = new System.Drawing.Point(16, 80);
		this.m_two_chan_pq_list_view.Name = "m_two_chan_pq_list_view";
		this.m_two_chan_pq_list_view.Size = new System.Drawing.Size(192, 112);
		this.m_two_chan_pq_list_view.TabIndex = 4;
		this.m_two_chan_pq_list_view.View = System.Windows.Forms.View.Details;
		this.m_two_chan_pq_list_view.MouseHover += new System.EventHandler(this.on_mouse_over_two_chan_pq_view);
		this.m_two_chan_pq_list_view.MouseLeave += new System.EventHandler(this.on_mouse_leave_two_chan_pq_view);
		// 
		// m_two_chan_em_locate
		// 
		this.m_two_chan_em_locate.Enabled = false;
		this.m_two_chan_em_locate.Location = new System.Drawing.Point(216, 48);
		this.m_two_chan_em_locate.Name = "m_two_chan_em_locate";
		this.m_two_chan_em_locate.Size = new System.Drawing.Size(64, 20);
		this.m_two_chan_em_locate.TabIndex = 3;
		this.m_two_chan_em_locate.Text = "Locate...";
		this.m_two_chan_em_locate.Click += new System.EventHandler(this.on_locate_two_channel_em);
		this.m_two_chan_em_locate.MouseHover += new System.EventHandler(this.on_mouse_over_two_chan_locate_button);
		this.m_two_chan_em_locate.MouseLeave += new System.EventHandler(this.on_mouse_leave_two_chan_locate_button);
		// 
		// m_two_chan_em_filepath
		// 
		this.m_two_chan_em_filepath.Location = new System.Drawing.Point(16, 48);
		this.m_two_chan_em_filepath.Name = "m_two_chan_em_filepath";
		this.m_two_chan_em_filepath.ReadOnly = true;
		this.m_two_chan_em_filepath.Size = new System.Drawing.Size(192, 20);
		this.m_two_chan_em_filepath.TabIndex = 2;
		this.m_two_chan_em_filepath.Text = "";
		this.m_two_chan_em_filepath.MouseHover += new System.EventHandler(this.on_mouse_over_two_chan_em_filepath);
		this.m_two_chan_em_filepath.MouseLeave += new System.EventHandler(this.on_mouse_leave_two_chan_em_filepath);
		// 
		// m_two_chan_dsdiff_em_file_label
		// 
		this.m_two_chan_dsdiff_em_file_label.Location = new System.Drawing.Point(16, 32);
		this.m_two_chan_dsdiff_em_file_label.Name = "m_two_chan_dsdiff_em_file_label";
		this.m_two_chan_dsdiff_em_file_label.Size = new System.Drawing.Size(88, 16);
		this.m_two_chan_dsdiff_em_file_label.TabIndex = 1;
		this.m_two_chan_dsdiff_em_file_label.Text = "DSDIFF EM File";
		// 
		// m_two_channel_area_check
		// 
		this.m_two_channel_area_check.Location = new System.Drawing.Point(8, 0);
		this.m_two_channel_area_check.Name = "m_two_channel_area_check";
		this.m_two_channel_area_check.Size = new System.Drawing.Size(104, 16);
		this.m_two_channel_area_check.TabIndex = 0;
		this.m_two_channel_area_check.Text = "&2 Channel Area";
		this.m_two_channel_area_check.Click += new System.EventHandler(this.on_2_channel_area);
		// 
		// m_multi_channel_area
		// 
		this.m_multi_channel_area.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_multi_chan_advanced,
            this.m_multi_chan_pq_list_view,
            this.m_multi_chan_em_locate,
            this.m_multi_chan_em_filepath,
            this.m_multi_chan_dsdiff_em_file_label,
            this.m_multi_channel_area_check});
		this.m_multi_channel_area.Location = new System.Drawing.Point(304, 83);
		this.m_multi_channel_area.Name = "m_multi_channel_area";
		this.m_multi_channel_area.Size = new System.Drawing.Size(288, 208);
		this.m_multi_channel_area.TabIndex = 1;
		this.m_multi_channel_area.TabStop = false;
		this.m_multi_channel_area.Paint += new System.Windows.Forms.PaintEventHandler(this.on_mch_area_paint);
		// 
		// m_multi_chan_advanced
		// 
		this.m_multi_chan_advanced.Enabled = false;
		this.m_multi_chan_advanced.Location = new System.Drawing.Point(216, 80);
		this.m_multi_chan_advanced.Name = "m_multi_chan_advanced";
		this.m_multi_chan_advanced.Size = new System.Drawing.Size(64, 20);
		this.m_multi_chan_advanced.TabIndex = 5;
		this.m_multi_chan_advanced.Text = "Advanced";
		this.m_multi_chan_advanced.Click += new System.EventHandler(this.on_advanced_multi_chan);
		this.m_multi_chan_advanced.MouseHover += new System.EventHandler(this.on_mouse_over_multi_chan_advanced);
		this.m_multi_chan_advanced.MouseLeave += new System.EventHandler(this.on_mouse_leave_multi_chan_advanced);
		// 
		// m_multi_chan_pq_list_view
		// 
		this.m_multi_chan_pq_list_view.Enabled = false;
		this.m_multi_chan_pq_list_view.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.m_multi_chan_pq_list_view.Location = new System.Drawing.Point(16, 80);
		this.m_multi_chan_pq_list_view.Name = "m_multi_chan_pq_list_view";
		this.m_multi_chan_pq_list_view.Size = new System.Drawing.Size(192, 112);
		this.m_multi_chan_pq_list_view.TabIndex = 4;
		this.m_multi_chan_pq_list_view.View = System.Windows.Forms.View.Details;
		this.m_multi_chan_pq_list_view.MouseHover += new System.EventHandler(this.on_mouse_over_multi_chan_pq_view);
		this.m_multi_chan_pq_list_view.MouseLeave += new System.EventHandler(this.on_mouse_leave_multi_chan_pq_view);
		// 
		// m_multi_chan_em_locate
		// 
		this.m_multi_chan_em_locate.Enabled = false;
		this.m_multi_chan_em_locate.Location = new System.Drawing.Point(216, 48);
		this.m_multi_chan_em_locate.Name = "m_multi_chan_em_locate";
		this.m_multi_chan_em_locate.Size = new System.Drawing.Size(64, 20);
		this.m_multi_chan_em_locate.TabIndex = 3;
		this.m_multi_chan_em_locate.Text = "Locate...";
		this.m_multi_chan_em_locate.Click += new System.EventHandler(this.on_locate_multi_channel_em);
		this.m_multi_chan_em_locate.MouseHover += new System.EventHandler(this.on_mouse_over_multi_chan_locate_button);
		this.m_multi_chan_em_locate.MouseLeave += new System.EventHandler(this.on_mouse_leave_multi_chan_locate_button);
		// 
		// m_multi_chan_em_filepath
		// 
		this.m_multi_chan_em_filepath.Location = new System.Drawing.Point(16, 48);
		this.m_multi_chan_em_filepath.Name = "m_multi_chan_em_filepath";
		this.m_multi_chan_em_filepath.ReadOnly = true;
		this.m_multi_chan_em_filepath.Size = new System.Drawing.Size(192, 20);
		this.m_multi_chan_em_filepath.TabIndex = 2;
		this.m_multi_chan_em_filepath.Text = "";
		this.m_multi_chan_em_filepath.MouseHover += new System.EventHandler(this.on_mouse_over_multi_channel_em_filepath);
		this.m_multi_chan_em_filepath.MouseLeave += new System.EventHandler(this.on_mouse_leave_multi_channel_em_filepath);
		// 
		// m_multi_chan_dsdiff_em_file_label
		// 
		this.m_multi_chan_dsdiff_em_file_label.Location = new System.Drawing.Point(16, 32);
		this.m_multi_chan_dsdiff_em_file_label.Name = "m_multi_chan_dsdiff_em_file_label";
		this.m_multi_chan_dsdiff_em_file_label.Size = new System.Drawing.Size(88, 16);
		this.m_multi_chan_dsdiff_em_file_label.TabIndex = 1;
		this.m_multi_chan_dsdiff_em_file_label.Text = "DSDIFF EM File";
		// 
		// m_multi_channel_area_check
		// 
		this.m_multi_channel_area_check.Location = new System.Drawing.Point(8, 0);
		this.m_multi_channel_area_check.Name = "m_multi_channel_area_check";
		this.m_multi_channel_area_check.Size = new System.Drawing.Size(128, 16);
		this.m_multi_channel_area_check.TabIndex = 0;
		this.m_multi_channel_area_check.Text = "&Multi Channel Area";
		this.m_multi_channel_area_check.Click += new System.EventHandler(this.on_multi_channel_area);
		// 
		// m_stt_file
		// 
		this.m_stt_file.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_stt_multi_channel,
            this.m_stt_two_channel,
            this.m_stt_master,
            this.m_stt_file_locate,
            this.m_stt_filepath});
		this.m_stt_file.Location = new System.Drawing.Point(304, 299);
		this.m_stt_file.Name = "m_stt_file";
		this.m_stt_file.Size = new System.Drawing.Size(288, 96);
		this.m_stt_file.TabIndex = 1;
		this.m_stt_file.TabStop = false;
		this.m_stt_file.Text = "&STT File";
		// 
		// m_stt_multi_channel
		// 
		this.m_stt_multi_channel.Location = new System.Drawing.Point(184, 64);
		this.m_stt_multi_channel.Name = "m_stt_multi_channel";
		this.m_stt_multi_channel.Size = new System.Drawing.Size(88, 20);
		this.m_stt_multi_channel.TabIndex = 4;
		this.m_stt_multi_channel.Text = "Multi Channel";
		this.m_stt_multi_channel.Click += new System.EventHandler(this.on_stt_multi_channel);
		this.m_stt_multi_channel.MouseHover += new System.EventHandler(this.on_mouse_over_stt_multi_chan_button);
		this.m_stt_multi_channel.MouseLeave += new System.EventHandler(this.on_mouse_leave_stt_multi_chan_button);
		// 
		// m_stt_two_channel
		// 
		this.m_stt_two_channel.Location = new System.Drawing.Point(96, 64);
		this.m_stt_two_channel.Name = "m_stt_two_channel";
		this.m_stt_two_channel.Size = new System.Drawing.Size(72, 20);
		this.m_stt_two_channel.TabIndex = 3;
		this.m_stt_two_channel.Text = "2 Channel";
		this.m_stt_two_channel.Click += new System.EventHandler(this.on_stt_two_channel);
		this.m_stt_two_channel.MouseHover += new System.EventHandler(this.on_mouse_over_stt_two_chan_button);
		this.m_stt_two_channel.MouseLeave += new System.EventHandler(this.on_mouse_leave_stt_two_chan_button);
		// 
		// m_stt_master
		// 
		this.m_stt_master.Location = new System.Drawing.Point(16, 64);
		this.m_stt_master.Name = "m_stt_master";
		this.m_stt_master.Size = new System.Drawing.Size(64, 20);
		this.m_stt_master.TabIndex = 2;
		this.m_stt_master.Text = "Master";
		this.m_stt_master.Click += new System.EventHandler(this.on_stt_master);
		this.m_stt_master.MouseHover += new System.EventHandler(this.on_mouse_over_stt_master_button);
		this.m_stt_master.MouseLeave += new System.EventHandler(this.on_mouse_leave_stt_master_button);
		// 
		// m_stt_file_locate
		// 
		this.m_stt_file_locate.Location = new System.Drawing.Point(216, 24);
		this.m_stt_file_locate.Name = "m_stt_file_locate";
		this.m_stt_file_locate.Size = new System.Drawing.Size(64, 20);
		this.m_stt_file_locate.TabIndex = 1;
		this.m_stt_file_locate.Text = "Locate...";
		this.m_stt_file_locate.Click += new System.EventHandler(this.on_locate_stt_file);
		this.m_stt_file_locate.MouseHover += new System.EventHandler(this.on_mouse_over_stt_locate_button);
		this.m_stt_file_locate.MouseLeave += new System.EventHandler(this.on_mouse_leave_stt_locate_button);
		// 
		// m_stt_filepath
		// 
		this.m_stt_filepath.Location = new System.Drawing.Point(16, 24);
		this.m_stt_filepath.Name = "m_stt_filepath";
		this.m_stt_filepath.ReadOnly = true;
		this.m_stt_filepath.Size = new System.Drawing.Size(192, 20);
		this.m_stt_filepath.TabIndex = 0;
		this.m_stt_filepath.Text = "";
		this.m_stt_filepath.MouseHover += new System.EventHandler(this.on_mouse_over_stt_filepath);
		this.m_stt_filepath.MouseLeave += new System.EventHandler(this.on_mouse_leave_stt_filepath);
		// 
		// m_disc_type
		// 
		this.m_disc_type.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_dual_type,
            this.m_single_type,
            this.m_hybrid_type});
		this.m_disc_type.Location = new System.Drawing.Point(304, 403);
		this.m_disc_type.Name = "m_disc_type";
		this.m_disc_type.Size = new System.Drawing.Size(192, 56);
		this.m_disc_type.TabIndex = 4;
		this.m_disc_type.TabStop = false;
		this.m_disc_type.Text = "&Disc Type";
		// 
		// m_dual_type
		// 
		this.m_dual_type.Location = new System.Drawing.Point(128, 24);
		this.m_dual_type.Name = "m_dual_type";
		this.m_dual_type.Size = new System.Drawing.Size(48, 24);
		this.m_dual_type.TabIndex = 2;
		this.m_dual_type.Text = "Dual";
		this.m_dual_type.MouseHover += new System.EventHandler(this.on_mouse_over_dual_check);
		this.m_dual_type.MouseLeave += new System.EventHandler(this.on_mouse_leave_dual_check);
		// 
		// m_single_type
		// 
		this.m_single_type.Checked = true;
		this.m_single_type.Location = new System.Drawing.Point(72, 24);
		this.m_single_type.Name = "m_single_type";
		this.m_single_type.Size = new System.Drawing.Size(56, 24);
		this.m_single_type.TabIndex = 1;
		this.m_single_type.TabStop = true;
		this.m_single_type.Text = "Single";
		this.m_single_type.MouseHover += new System.EventHandler(this.on_mouse_over_single_check);
		this.m_single_type.MouseLeave += new System.EventHandler(this.on_mouse_leave_single_check);
		// 
		// m_hybrid_type
		// 
		this.m_hybrid_type.Location = new System.Drawing.Point(16, 24);
		this.m_hybrid_type.Name = "m_hybrid_type";
		this.m_hybrid_type.Size = new System.Drawing.Size(56, 24);
		this.m_hybrid_type.TabIndex = 0;
		this.m_hybrid_type.Text = "Hybrid";
		this.m_hybrid_type.MouseHover += new System.EventHandler(this.on_mouse_over_hybrid_check);
		this.m_hybrid_type.MouseLeave += new System.EventHandler(this.on_mouse_leave_two_chan_em_filepath);
		// 
		// m_project_box
		// 
		this.m_project_box.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_project_name_label,
            this.m_project_name});
		this.m_project_box.Location = new System.Drawing.Point(8, 403);
		this.m_project_box.Name = "m_project_box";
		this.m_project_box.Size = new System.Drawing.Size(288, 56);
		this.m_project_box.TabIndex = 3;
		this.m_project_box.TabStop = false;
		this.m_project_box.Text = "&Project";
		// 
		// m_project_name_label
		// 
		this.m_project_name_label.Location = new System.Drawing.Point(7, 27);
		this.m_project_name_label.Name = "m_project_name_label";
		this.m_project_name_label.Size = new System.Drawing.Size(72, 16);
		this.m_project_name_label.TabIndex = 4;
		this.m_project_name_label.Text = "Project name";
		// 
		// m_project_name
		// 
		this.m_project_name.Location = new System.Drawing.Point(80, 24);
		this.m_project_name.Name = "m_project_name";
		this.m_project_name.Size = new System.Drawing.Size(192, 20);
		this.m_project_name.TabIndex = 3;
		this.m_project_name.Text = "";
		this.m_project_name.MouseHover += new System.EventHandler(this.on_mouse_over_project_name_edit);
		this.m_project_name.TextChanged += new System.EventHandler(this.on_project_name_changed);
		this.m_project_name.MouseLeave += new System.EventHandler(this.on_mouse_leave_project_name_edit);
		// 
		// m_create_cm
		// 
		this.m_create_cm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.m_create_cm.Location = new System.Drawing.Point(504, 427);
		this.m_create_cm.Name = "m_create_cm";
		this.m_create_cm.Size = new System.Drawing.Size(88, 32);
		this.m_create_cm.TabIndex = 5;
		this.m_create_cm.Text = "&Create CM";
		this.m_create_cm.Click += new System.EventHandler(this.on_create_cm);
		this.m_create_cm.MouseHover += new System.EventHandler(this.on_mouse_over_create_cm_button);
		this.m_create_cm.MouseLeave += new System.EventHandler(this.on_mouse_leave_create_cm_button);
		// 
		// m_status_bar
		// 
		this.m_status_bar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.m_status_bar.Dock = System.Windows.Forms.DockStyle.None;
		this.m_status_bar.Location = new System.Drawing.Point(8, 459);
		this.m_status_bar.Name = "m_status_bar";
		this.m_status_bar.Size = new System.Drawing.Size(584, 16);
		this.m_status_bar.TabIndex = 0;
		// 
		// SacdAuthoringForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(600, 476);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.m_project_box,
            this.m_status_bar,
            this.m_create_cm,
            this.m_multi_channel_area,
            this.m_two_channel_area,
            this.m_stt_file,
            this.m_disc_type});
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Menu = this.mainMenu1;
		this.MinimumSize = new System.Drawing.Size(608, 427);
		this.Name = "SacdAuthoringForm";
		this.Text = "Super Audio CD Author";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.on_closing_app);
		this.Paint += new System.Windows.Forms.PaintEventHandler(this.on_paint_handler);
		this.m_two_channel_area.ResumeLayout(false);
		this.m_two_chan_format.ResumeLayout(false);
		this.m_multi_channel_area.ResumeLayout(false);
		this.m_stt_file.ResumeLayout(false);
		this.m_disc_type.ResumeLayout(false);
		this.m_project_box.ResumeLayout(false);
		this.ResumeLayout(false);
	}
        //END Windows Form Designer generated code

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The message filter is registered before any window is created, so it sees the
            // messages of the licence dialogs as well as those of the main form.
            SACDDialogMessageFilter filter = new SACDDialogMessageFilter();

            Application.AddMessageFilter( filter );

            // check the registry before doing anything else
            if (has_sufficient_privs())
            {
                // everything's OK, run the application
                Application.Run(new SacdAuthoringForm());
            }
            else
            {
                // Shown when the licence check fails; in that case the main window is never
                // created.
                MessageBox.Show("You do not currently have authority to run this application on this PC. \n\n"
                    + "Please contact VelbeMex or your local dealer for assistance.", "Problem");
            }
        }

        /// <summary>
        /// Lets other windows read the current 2-channel handle. The form keeps ownership: it
        /// closes and replaces the handle in log_2ch_EM, can_close and on_load_project.
        /// </summary>
        public IntPtr get_2ch_em_handle()
        {
            return this.m_2ch_em_handle;
        }

        /// <summary>
        /// Clears the matching properties window reference so that the Advanced button can open a
        /// new one; on_advanced_two_chan and on_advanced_multi_chan open a window only while the
        /// field is null.
        /// </summary>
        public void closing_properties_form(bool two_channel_area)
        {
            if (two_channel_area == true)
            {
                this.m_2ch_properties_form = null;
            }
            else
            {
                this.m_mch_properties_form = null;
            }
        }
        //  this function replaces all the hard coded controls text which formerly were hard coded in
        //  the IDE designer
        private void add_controls_text_from_resource()
        {
            //  window title
            this.Text = load_string_from_resource("IDS_APP_TITLE");

            //  menu options
            m_file_menu.Text = load_string_from_resource("IDS_FILE_MENU");
            // Each control caption comes from a resource ID. If a lookup fails,
            // load_string_from_resource shows an error box and the caption becomes empty.
            m_stt_menu.Text = load_string_from_resource("IDS_STT_MENU");
            m_settings_menu.Text = load_string_from_resource("IDS_SETTINGS_MENU");
            m_setting_marker_view_type_menu.Text = load_string_from_resource("IDS_SETTING_MARKER_VIEW_MENU");
            m_marker_view_75fps_menu.Text = load_string_from_resource("IDS_SETTING_MARKER_VIEW_AS_FRAMES");
            m_marker_view_sacd_samples_menu.Text = load_string_from_resource("IDS_SETTING_MARKER_VIEW_AS_SAMPLES");
            m_help_menu.Text = load_string_from_resource("IDS_HELP_MENU");

            //  2 channel area media controls
            m_two_chan_advanced.Text = load_string_from_resource("IDS_ADVANCED");

            //  dsdiff format controls
            m_two_chan_format.Text = load_string_from_resource("IDS_2CH_FORMAT");
            // The format radio buttons keep their designer order: DST, then 3 in 14, then 3 in 16.
            m_format_3_in_16.Text = load_string_from_resource("IDS_3_IN_16_FORMAT");
            m_format_3_in_14.Text = load_string_from_resource("IDS_3_IN_14_FORMAT");
            m_format_dst.Text = load_string_from_resource("IDS_DST_FORMAT");

            //  locate edit media controls 2 chan area
            m_two_chan_em_locate.Text = load_string_from_resource("IDS_LOCATE");
            m_two_chan_dsdiff_em_file_label.Text = load_string_from_resource("IDS_DSDIFF_LABEL");
            m_two_channel_area_check.Text = load_string_from_resource("IDS_2CH_AREA");

            //  multi channel area
            m_multi_chan_advanced.Text = load_string_from_resource("IDS_ADVANCED");

            //  locate edit media controls multi channel area
            m_multi_chan_em_locate.Text = load_string_from_resource("IDS_LOCATE");
            m_multi_chan_dsdiff_em_file_label.Text = load_string_from_resource("IDS_DSDIFF_LABEL");
            m_multi_channel_area_check.Text = load_string_from_resource("IDS_MCH_AREA");

            // stt file media controls
            m_stt_file.Text = load_string_from_resource("IDS_STT_FILE");
            m_stt_multi_channel.Text = load_string_from_resource("IDS_MCH");
            m_stt_two_channel.Text = load_string_from_resource("IDS_2CH");
            m_stt_master.Text = load_string_from_resource("IDS_MASTER");
            m_stt_file_locate.Text = load_string_from_resource("IDS_LOCATE");

            //  disc type media controls
            m_disc_type.Text = load_string_from_resource("IDS_DISC_TYPE");
            m_hybrid_type.Text = load_string_from_resource("IDS_HYBRID");
            m_single_type.Text = load_string_from_resource("IDS_SINGLE");
            m_dual_type.Text = load_string_from_resource("IDS_DUAL");

            //  create cm button
            m_create_cm.Text = load_string_from_resource("IDS_CREATE_CM");

            //  stt text file menu
            m_locate_stt_menu_item.Text = load_string_from_resource("IDS_LOCATE_STT");
            m_save_stt_menu_item.Text = load_string_from_resource("IDS_SAVE_STT_MENU");
            m_reset_all_stt_menu_item.Text = load_string_from_resource("IDS_RESET_ALL_STT_MENU");
            m_reset_master_stt_menu_item.Text = load_string_from_resource("IDS_RESET_MASTER_STT_MENU");
            m_reset_2ch_stt_menu_item.Text = load_string_from_resource("IDS_RESET_2CH_STT_MENU");
            m_reset_mch_stt_menu_item.Text = load_string_from_resource("IDS_RESET_MCH_STT_MENU");
            m_mch_to_2ch_stt_menu_item.Text = load_string_from_resource("IDS_COPY_MCH_TO_2CH_STT_MENU");
            m_2ch_to_mch_stt_menu_item.Text = load_string_from_resource("IDS_COPY_2CH_TO_MCH_STT_MENU");

            //  Help menu items
            m_help_aboutbox.Text = load_string_from_resource("IDS_ABOUTBOX_MENU");
            m_help_file_menu.Text = load_string_from_resource("IDS_HELPFILE_MENU");
        }

        /// <summary>
        /// Looks up one localised string. ResourceManager.GetString returns null for an ID that is
        /// not in the resources, and throws when the resource set itself cannot be found; this
        /// method turns that exception into a message box and an empty string. One missing resource
        /// file therefore shows the box once per lookup.
        /// </summary>
        private string load_string_from_resource(string resource_id)
        {
            string value = "";
            try
            {
                value = m_resource_manager.GetString(resource_id);
            }
            catch
            {
                MessageBox.Show("The resources necessary to run this application are "
                    + "not located in the appropriate location! \n", "Error");
                value = "";
            }
            return value;
        }

        /// <summary>
        /// Reads the saved window size from the current user's key, or returns 608 x 523 when the
        /// key, "author cx" or "author cy" is absent. The values are cast straight to int, which
        /// matches the integers serialise_client_size writes.
        /// </summary>
        private Size get_serialised_client_size()
        {
            Size client_size = new System.Drawing.Size(608, 523);

            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return client_size;
            }

            // Width and height are needed together; if either one is missing, the default size is
            // used for both.
            object cx = sacd_subkey.GetValue("author cx");
            if (cx == null)
            {
                sacd_subkey.Close();
                return client_size;
            }

            int x = (int)cx;

            object cy = sacd_subkey.GetValue("author cy");

            if (cy == null)
            {
                sacd_subkey.Close();
                return client_size;
            }

            int y = (int)cy;

            sacd_subkey.Close();

            return new System.Drawing.Size(x, y);
        }

        /// <summary>
        /// CreateSubKey opens the key, or creates it if it does not exist, with write access, so
        /// the first run on an account also creates it. The client size is stored as two integer
        /// values.
        /// </summary>
        private void serialise_client_size()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return;
            }

            sacd_subkey.SetValue("author cx", this.ClientSize.Width);
            sacd_subkey.SetValue("author cy", this.ClientSize.Height);
            sacd_subkey.Close();

            return;
        }

        /// <summary>
        /// The tape-empty check defaults to on. Because GetValue is given 1 as its default, an
        /// absent value also reads as on; only a stored 0 turns it off.
        /// </summary>
        private bool get_serialised_check_tape_empty_setting()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return true;
            }

            // The default of 1 means opt is null only if the registry returns null despite the
            // default. Any stored non-zero integer counts as enabled.
            object opt = sacd_subkey.GetValue("check tape empty", 1);
            if (opt == null)
            {
                sacd_subkey.Close();
                return true;
            }

            int option = (int)opt;

            sacd_subkey.Close();

            return (option == 0) ? false : true;
        }

        private void serialise_empty_tape_check_setting()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return;
            }

            sacd_subkey.SetValue("check tape empty", (this.m_setting_tape_empty_check_menu.Checked == true) ? 1 : 0);
            sacd_subkey.Close();

            return;
        }

        /// <summary>
        /// A missing key gives true, but an existing key without the value gives the GetValue
        /// default 0, which is false. Any non-zero stored integer means use the second drive for
        /// layer 1.
        /// </summary>
        private bool get_serialised_second_AIT_setting()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return true;
            }

            object opt = sacd_subkey.GetValue("use 2nd AIT drive for L1 of DL", 0);
            if (opt == null)
            {
                sacd_subkey.Close();
                return true;
            }

            int option = (int)opt;

            sacd_subkey.Close();

            return (option == 0) ? false : true;
        }

        private void serialise_second_AIT_setting()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return;
            }

            // The menu's checked state is stored as 1 or 0, which is the format
            // get_serialised_second_AIT_setting reads back.
            sacd_subkey.SetValue("use 2nd AIT drive for L1 of DL", (this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked == true) ? 1 : 0);
            sacd_subkey.Close();

            return;
        }

        /// <summary>
        /// Returns the stored marker view mode, or the frames mode when there is no key or no
        /// value. The stored value is cast to int and is not checked against the two known modes.
        /// </summary>
        private int get_serialised_marker_time_view_type()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return TIMECODE_FORMAT_DSD_FRAMES;
            }

            object opt = sacd_subkey.GetValue("marker view mode", TIMECODE_FORMAT_DSD_FRAMES);
            if (opt == null)
            {
                sacd_subkey.Close();
                return TIMECODE_FORMAT_DSD_FRAMES;
            }

            sacd_subkey.Close();
            return (int)opt;
        }

        private void serialise_marker_time_view_mode()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return;
            }

            sacd_subkey.SetValue("marker view mode", this.m_timecode_view_mode);
            sacd_subkey.Close();

            return;
        }

        /// <summary>
        /// Reads the machine-wide "Disc image to HD" value. There is no key, no value or 0 means
        /// writing to disk is off; any other integer means on. This method is only read, never
        /// written.
        /// </summary>
        private bool is_write_CM_image_to_hard_disk_enabled()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\VelbeMex\\sacd");

            if (sacd_subkey == null)
            {
                return false;
            }

            object opt = sacd_subkey.GetValue("Disc image to HD", 0);
            if (opt == null)
            {
                sacd_subkey.Close();
                return false;
            }

            int option = (int)opt;

            sacd_subkey.Close();

            return (option == 0) ? false : true;
        }

        /// <summary>
        /// Rebuilds the 2-channel PQ list from the open edit master: one track row per track with
        /// start and length, followed by a row for each of its index markers. It does nothing while
        /// no file is open, so callers may run it at any time, for example after the view mode
        /// changes.
        /// </summary>
        private void initialise_2ch_pq_view()
        {
            if (this.m_2ch_em_handle == IntPtr.Zero)
            {
                return;
            }

            // The columns are cleared and inserted again so that their widths follow the current
            // mode: 70 pixels for frames, 90 for the longer sample timecode.
            this.m_two_chan_pq_list_view.Columns.Clear();
            if (this.m_two_chan_pq_list_view.Columns.Count == 0)
            {
                this.m_two_chan_pq_list_view.Columns.Insert(0, this.load_string_from_resource("IDS_TRACK"), 70, HorizontalAlignment.Center);
                this.m_two_chan_pq_list_view.Columns.Insert(1, this.load_string_from_resource("IDS_START"), (this.m_timecode_view_mode == TIMECODE_FORMAT_DSD_FRAMES) ? 70 : 90, HorizontalAlignment.Center);
                this.m_two_chan_pq_list_view.Columns.Insert(2, this.load_string_from_resource("IDS_LENGTH"), (this.m_timecode_view_mode == TIMECODE_FORMAT_DSD_FRAMES) ? 70 : 90, HorizontalAlignment.Center);
            }

            // Removing item 0 once per existing row empties the list before it is filled again.
            int no_track_info = this.m_two_chan_pq_list_view.Items.Count;
            int counter;
            for (counter = 0; counter < no_track_info; counter++)
            {
                this.m_two_chan_pq_list_view.Items.RemoveAt(0);
            }

            //  display a list of the tracks and indices
            uint disc_start = sacd.SACD_DSDIFFGetDiscStart(this.m_2ch_em_handle);

            // no_track_info now serves as the insertion position, so rows come out in order: each
            // track row is followed directly by its own index rows.
            no_track_info = 0;
            for (byte track_counter = 0; track_counter < sacd.SACD_DSDIFFGetNoTracks(this.m_2ch_em_handle); track_counter++)
            {
                UInt32 start = 0;
                UInt32 length = 0;
                UInt16 no_indices = 0;
                UInt16 pre_emphasis = 0;
                sacd.SACD_DSDIFFGetTrackInfo(this.m_2ch_em_handle, track_counter, ref start, ref length, ref no_indices, ref pre_emphasis);

                ListViewItem pq_text_item = this.m_two_chan_pq_list_view.Items.Insert(no_track_info, this.load_string_from_resource("IDS_TRACK") + " " + (track_counter + 1).ToString(), 0);
                // The disc start is in frames, so it is multiplied by 588 to get samples before it
                // is subtracted. For example, a disc start of 150 frames is 88200 samples, so a
                // track starting at sample 132300 shows at 44100, which is "000:01:00" in frames
                // mode. Positions are unsigned, and the subtraction assumes each marker lies at or
                // after the disc start.
                pq_text_item.SubItems.Add(to_timecode(start - (disc_start * CD_SAMPLES_PER_FRAME), this.m_timecode_view_mode));
                pq_text_item.SubItems.Add(to_timecode(length, this.m_timecode_view_mode));

                no_track_info++;
                UInt16 index_counter;
                for (index_counter = 0; index_counter < no_indices; index_counter++, no_track_info++)
                {
                    UInt32 location = 0;
                    sacd.SACD_DSDIFFGetIndex(this.m_2ch_em_handle, track_counter, index_counter, ref location);

                    // Index labels are numbered from counter + 2, so the first extra marker of a
                    // track reads "Index 2". These rows use image 1 and fill only the start
                    // column.
                    ListViewItem index_text_item = this.m_two_chan_pq_list_view.Items.Insert(no_track_info, "Index " + (index_counter + 2).ToString(), 1);
                    index_text_item.SubItems.Add(to_timecode(location - (disc_start * CD_SAMPLES_PER_FRAME), this.m_timecode_view_mode));
                }
            }

            return;
        }

        /// <summary>
        /// Same rebuild as initialise_2ch_pq_view, using the multi-channel handle and list view. It
        /// returns early while no multi-channel file is open.
        /// </summary>
        private void initialise_multi_ch_pq_view()
        {
            if (this.m_multi_ch_em_handle == IntPtr.Zero)
            {
                return;
            }

            this.m_multi_chan_pq_list_view.Columns.Clear();
            if (this.m_multi_chan_pq_list_view.Columns.Count == 0)
            {
                this.m_multi_chan_pq_list_view.Columns.Insert(0, this.load_string_from_resource("IDS_TRACK"), 70, HorizontalAlignment.Center);
                this.m_multi_chan_pq_list_view.Columns.Insert(1, this.load_string_from_resource("IDS_START"), (this.m_timecode_view_mode == TIMECODE_FORMAT_DSD_FRAMES) ? 70 : 90, HorizontalAlignment.Center);
                this.m_multi_chan_pq_list_view.Columns.Insert(2, this.load_string_from_resource("IDS_LENGTH"), (this.m_timecode_view_mode == TIMECODE_FORMAT_DSD_FRAMES) ? 70 : 90, HorizontalAlignment.Center);
            }

            int no_track_info = this.m_multi_chan_pq_list_view.Items.Count;
            int counter;
            for (counter = 0; counter < no_track_info; counter++)
            {
                this.m_multi_chan_pq_list_view.Items.RemoveAt(0);
            }

            //  display a list of the tracks and indices
            uint disc_start = sacd.SACD_DSDIFFGetDiscStart(this.m_multi_ch_em_handle);

            no_track_info = 0;
            for (byte track_counter = 0; track_counter < sacd.SACD_DSDIFFGetNoTracks(this.m_multi_ch_em_handle); track_counter++)
            {
                UInt32 start = 0;
                UInt32 length = 0;
                UInt16 no_indices = 0;
                UInt16 pre_emphasis = 0;
                sacd.SACD_DSDIFFGetTrackInfo(this.m_multi_ch_em_handle, track_counter, ref start, ref length, ref no_indices, ref pre_emphasis);

                ListViewItem pq_text_item = this.m_multi_chan_pq_list_view.Items.Insert(no_track_info, this.load_string_from_resource("IDS_TRACK") + " " + (track_counter + 1).ToString(), 0);
                pq_text_item.SubItems.Add(to_timecode(start - (disc_start * CD_SAMPLES_PER_FRAME), this.m_timecode_view_mode));
                pq_text_item.SubItems.Add(to_timecode(length, this.m_timecode_view_mode));

                no_track_info++;
                UInt16 index_counter;
                for (index_counter = 0; index_counter < no_indices; index_counter++, no_track_info++)
                {
                    UInt32 location = 0;
                    sacd.SACD_DSDIFFGetIndex(this.m_multi_ch_em_handle, track_counter, index_counter, ref location);

                    // Unlike the 2-channel view, the "Index" label here comes from the resource
                    // string IDS_INDEX.
                    ListViewItem index_text_item = this.m_multi_chan_pq_list_view.Items.Insert(no_track_info, this.load_string_from_resource("IDS_INDEX") + " " + (index_counter + 2).ToString(), 1);
                    index_text_item.SubItems.Add(to_timecode(location - (disc_start * CD_SAMPLES_PER_FRAME), this.m_timecode_view_mode));
                }
            }

            return;
        }

        /// <summary>
        /// DST-encodes the current 2-channel edit master as a 2-channel file. On success it
        /// switches the area to the encoded file; it returns the native result.
        /// </summary>
        private bool dst_encode_2ch_area()
        {
            bool fatal_error = false;
            bool ret_val = sacd.SACD_DST_encode(this.m_two_chan_em_filepath.Text, 2, 3.10, this.m_2ch_em_handle, ref fatal_error);

            // A non-fatal failure gets this generic message here. When fatal_error comes back
            // true, no message is shown here.
            if (ret_val == false && fatal_error == false)
            {
                MessageBox.Show(this, this.load_string_from_resource("IDS_DST_2CH_FAILED"), this.load_string_from_resource("IDS_ERROR"));
            }

            if (ret_val == true)
            {
                // The encoded file's name is the source path with its last four characters
                // replaced by "_dst.dff"; for example "C:\mix\album.dff" becomes
                // "C:\mix\album_dst.dff". Opening it through log_2ch_EM replaces the handle, path
                // and PQ view, and sets the already-DST flag from the new file.
                StringBuilder path = new StringBuilder(this.m_two_chan_em_filepath.Text.Length + 5);
                path.Append(this.m_two_chan_em_filepath.Text);
                path.Remove(path.Length - 4, 4);
                path.Append("_dst.dff");
                log_2ch_EM(path.ToString(), false);
            }

            return ret_val;
        }

        /// <summary>
        /// Multi-channel counterpart of dst_encode_2ch_area. The channel count is passed in (5 or
        /// 6, as accepted by log_mch_EM), and the encoded file replaces the multi-channel edit
        /// master the same way.
        /// </summary>
        private bool dst_encode_mch_area(byte no_channels)
        {
            bool fatal_error = false;
            bool ret_val = sacd.SACD_DST_encode(this.m_multi_chan_em_filepath.Text, no_channels, 3.10, this.m_multi_ch_em_handle, ref fatal_error);

            if (ret_val == false && fatal_error == false)
            {
                MessageBox.Show(this, this.load_string_from_resource("IDS_DST_MCH_FAILED"), this.load_string_from_resource("IDS_ERROR"));
            }

            if (ret_val == true)
            {
                StringBuilder path = new StringBuilder(this.m_multi_chan_em_filepath.Text.Length + 5);
                path.Append(this.m_multi_chan_em_filepath.Text);
                path.Remove(path.Length - 4, 4);
                path.Append("_dst.dff");
                log_mch_EM(path.ToString(), false);
            }

            return ret_val;
        }

        /// <summary>
        /// Gives the user a chance to save modified text data. It returns true when nothing was
        /// modified, when the data was saved, or when the user chose No; it returns false only on
        /// Cancel, which callers treat as "stop what you were doing".
        /// </summary>
        private bool mop_up_sacd_stt_unsaved_changes()
        {
            if (sacd.SACD_IsSttDataModified() == true)
            {
                // The flags tell which non-area text parts were modified, and whether each of
                // those parts already has a saved file. Each bit is tested on its own.
                byte flags = sacd.SACD_GetModifiedNonAreaFlags();

                bool template_modified = false;
                if ((flags & STT_TEMPLATE) != 0)
                {
                    template_modified = true;
                }

                bool master_modified = false;
                if ((flags & STT_MASTER) != 0)
                {
                    master_modified = true;
                }

                bool master_saved = false;
                if ((flags & STT_MASTER_SAVE) != 0)
                {
                    master_saved = true;
                }

                bool template_saved = false;
                if ((flags & STT_TEMPLATE_SAVE) != 0)
                {
                    template_saved = true;
                }

                string complete_text = "";
                string warning_text = "";
                string template_name_text = "";
                string separation_text = "";
                string master_name_text = "";
                string file_text = "";
                string query_text = "";
                warning_text = this.load_string_from_resource("IDS_WARNING_STT_SAVE_CHANGES") + "\n\n";
                complete_text = warning_text;

                // The extra help text about saving is added only when a part is both modified and
                // saved. For example, flags 2 | 8 (master modified and saved) add the master name,
                // while 2 alone leaves just the warning and the question.
                if ((template_saved == true && template_modified == true) || (master_saved == true && master_modified == true))
                {
                    //  construct the query
                    warning_text += this.load_string_from_resource("IDS_STT_SAVE_CHANGES_HELP");

                    if (template_modified == true)
                    {
                        template_name_text = this.load_string_from_resource("IDS_STT_TEMPLATE_HELP_NAME");

                        if (master_modified == true)
                        {
                            separation_text = this.load_string_from_resource("IDS_STT_OR");
                        }
                    }

                    if (master_modified == true)
                    {
                        master_name_text = this.load_string_from_resource("IDS_STT_MASTER_HELP_NAME");
                    }

                    file_text = this.load_string_from_resource("IDS_FILE") + "\n\n";
                    // complete_text is rebuilt from warning_text, which already starts with the
                    // warning line, so the warning is not repeated.
                    complete_text = warning_text + template_name_text + separation_text + master_name_text + file_text;
                }

                query_text = this.load_string_from_resource("IDS_QUERY_STT_SAVE_CHANGES") + "\n";
                complete_text += query_text;

                DialogResult result = MessageBox.Show(complete_text, this.load_string_from_resource("IDS_SACD_MESSAGE_BOX_CAPTION"), MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes)
                {
                    // The current STT path, if there is one, is offered as the default name in the
                    // save dialog.
                    StringBuilder filepath = new StringBuilder("", 1024);
                    if (this.m_stt_filepath.Text != "")
                    {
                        filepath.Append(this.m_stt_filepath.Text);
                    }

                    save_stt_file(filepath.ToString(), false);
                    // The method calls itself again after the save. If the dialog was cancelled or
                    // the save failed, the data still reads as modified and the question is asked
                    // again; this repeats until the save succeeds, or the user chooses No or
                    // Cancel.
                    return mop_up_sacd_stt_unsaved_changes();
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks for a file name and saves all text data through SACD_SaveSttFile. mts_only picks
        /// the MTS filter over the STT one. The path box is updated only on a successful save, and
        /// a cancelled dialog returns false.
        /// </summary>
        private bool save_stt_file(string default_filepath, bool mts_only)
        {
            SaveFileDialog filetype_dialog = new SaveFileDialog();

            if (mts_only == true)
            {
                filetype_dialog.Filter = this.load_string_from_resource("IDS_MTS_SAVE_FILTER");
            }
            else
            {
                filetype_dialog.Filter = this.load_string_from_resource("IDS_STT_SAVE_FILTER");
            }

            filetype_dialog.FileName = default_filepath;

            if (filetype_dialog.ShowDialog() == DialogResult.OK)
            {
                bool ret_val = sacd.SACD_SaveSttFile(filetype_dialog.FileName);

                if (ret_val == true)
                {
                    this.m_stt_filepath.Text = filetype_dialog.FileName;
                }

                return ret_val;
            }

            return false;
        }

        /// <summary>
        /// Formats a sample count as minutes:seconds:sub-second. 2646000 is 44100 × 60, the samples
        /// in one minute. For example, 2736276 is 1 minute, leaving 90276, which is 2 seconds,
        /// leaving 1176.
        /// </summary>
        private string to_timecode(UInt32 time, int format)
        {
            if (format == TIMECODE_FORMAT_DSD_SAMPLES)
            {
                byte minutes = (byte)(time / 2646000);
                time %= 2646000;

                byte seconds = (byte)(time / 44100);
                time %= 44100;

                // In samples mode the remaining samples are multiplied by 64 and shown in seven
                // digits; the 1176 left over in the example above becomes 75264, giving
                // "001:02:0075264".
                UInt32 samples = (time * 64);

                return string.Format("{0:D3}:{1:D2}:{2:D7}", minutes, seconds, samples);
            }
            else if (format == TIMECODE_FORMAT_DSD_FRAMES)
            {
                byte minutes = (byte)(time / 2646000);
                time %= 2646000;

                byte seconds = (byte)(time / 44100);
                time %= 44100;

                // In frames mode the remaining samples are divided by 588, giving 0 to 74; the
                // 1176 left over in the example above is frame 2, giving "001:02:02". Minutes are
                // held in a byte.
                byte frames = (byte)(time / CD_SAMPLES_PER_FRAME);

                return string.Format("{0:D3}:{1:D2}:{2:D2}", minutes, seconds, frames);
            }

            // Any format value other than the two modes gives an empty cell.
            return "";
        }

        /// <summary>
        /// Decides where Create CM writes. It returns false (write an image file to disk) only when
        /// the machine-wide "Disc image to HD" value prints as "1"; no key, no value or any other
        /// value means tape. Registry key names are not case-sensitive, so this opens the same key
        /// as is_write_CM_image_to_hard_disk_enabled.
        /// </summary>
        private bool write_to_AIT_tape()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\VelbeMex\\Sacd");

            if (sacd_subkey == null)
            {
                return true;
            }

            // The default here is the boolean false. Its ToString is "False", so a missing value
            // never matches "1".
            object image_to_HD = sacd_subkey.GetValue("Disc image to HD", false);
            sacd_subkey.Close();
            if (image_to_HD == null)
            {
                return true;
            }

            if (image_to_HD.ToString() == "1")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Licence gate run by Main before the window exists; the app starts only if this returns
        /// true. Its checks, in order: an installed host application plus an accepted user licence;
        /// then, on first run, locating the host's executable; then an activation key that must
        /// match an encrypted network adapter address, asked for in a dialog when missing or stale.
        /// </summary>
        private static bool has_sufficient_privs()
        {
            RegistryKey sacd_subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\VelbeMex\\BriveNia5");
            object install_location;

            // check that BriveNia is installed
            if (sacd_subkey != null)
            {
                // The host application counts as installed only when its key has a "dir" value;
                // the value itself is not used.
                install_location = sacd_subkey.GetValue("dir");
                if (install_location != null)
                {
                    sacd_subkey.Close();
                    // check if the user has accepted the BriveNia licence agreement
                    sacd_subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\VelbeMex\\Licence");

                    if (sacd_subkey != null)
                    {
                        // The licence counts as accepted only when "Licence Accepted" prints as
                        // "1". The boolean default prints as "False", so a missing value does not
                        // pass.
                        install_location = sacd_subkey.GetValue("Licence Accepted", false);
                        if (install_location != null)
                        {
                            if (install_location.ToString() == "1")
                            {
                                sacd_subkey.Close();
                                return true;
                            }
                        }
                    }
                }
            }

            // if we are still here they are no good to us

            if (sacd_subkey != null)
            {
                sacd_subkey.Close();
            }

            // The quick path did not pass, so the code falls back to the machine-bound activation,
            // starting with the one-time first-run setup.
            RegistryKey first_time_subkey = null;
            object first_time = null;

            // Check to see if it's the first time this application has been run
            first_time_subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\VelbeMex\\Sacd");

            if (first_time_subkey != null)
            {
                // The presence of "first", whatever its value, marks that first-run setup has been
                // done.
                first_time = first_time_subkey.GetValue("first");
                first_time_subkey.Close();
            }

            if (first_time == null)
            {
                // create intro window to explain to the user what they need to do
                MessageBox.Show("In order to use this application on this PC it will "
                    + "be necessary to establish the location of a valid installation of "
                    + "BriveNia5 on the network.\n\nTo achieve this you will be asked to "
                    + "locate and select the Brivenia5.exe file of a valid BriveNia5 installation.", 
                    "Welcome to the Super Audio CD Author");

                OpenFileDialog file_dialog = new OpenFileDialog();
                file_dialog.Title = "Locate and select the Brivenia5.exe file of a valid BriveNia5 installation";

                DialogResult result = file_dialog.ShowDialog();

                if (!result.Equals(DialogResult.OK))
                {
                    return false;
                }

                StringBuilder filepath = new StringBuilder(file_dialog.FileName);
                // The last 10 characters of the chosen path are compared, ignoring case, with the
                // expected executable name.
                string filename = filepath.Remove(0, filepath.Length - 10).ToString();
                const string original_file_name = "BRIVENIA5.EXE";
                StringBuilder device_directory = new StringBuilder(file_dialog.FileName);
                // The directory is taken as the chosen path minus its last 10 characters. The two
                // library files are looked for in that directory, and setup stops if either is
                // missing.
                device_directory.Remove(device_directory.Length - 10, 10);

                if (filename.ToUpper() != original_file_name)
                {
                    return false;
                }

                device_directory.Append("encoderComp.dll");

                if (!File.Exists(device_directory.ToString()))
                {
                    return false;
                }

                // 15 is the length of "encoderComp.dll", so removing it leaves the directory again
                // before "sacd.dll" is appended.
                device_directory = device_directory.Remove(device_directory.Length - 15, 15);
                device_directory = device_directory.Append("sacd.dll");
                if (!File.Exists(device_directory.ToString()))
                {
                    return false;
                }


		        // Writing under the local machine hive needs administrator rights. A null key is
		        // treated as a lack of rights, and setup stops.
		        first_time_subkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\VelbeMex\\Sacd");

                if (first_time_subkey == null)
                {
                    MessageBox.Show("You must have Windows Administrator privileges when running this application for the first time!");
                    return false;
                }

                // Records that first-run setup is done, so the file prompt is not shown again.
                first_time_subkey.SetValue("first", 0);
                first_time_subkey.Close();
            }

            string licence_second_part = "";
		    byte [] passkey = new byte [ 6 ];

            // The saved activation key, if any, is read as hex text and parsed into the six
            // passkey bytes.
            first_time_subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\VelbeMex\\Sacd");

            first_time = first_time_subkey.GetValue("second");

            first_time_subkey.Close();

            if (first_time != null)
            {
                licence_second_part = first_time.ToString();
                ToHex(new StringBuilder(licence_second_part), ref passkey);
            }

            // Win32_NetworkAdapterConfiguration lists the network adapters through WMI. Only
            // adapters with IP enabled are considered.
            ManagementClass cls = new ManagementClass("Win32_NetworkAdapterConfiguration");
		    ManagementObjectCollection moc = cls.GetInstances();

		    bool network_option = false;
            StringBuilder temp_string = new StringBuilder(128);

		    foreach( ManagementObject mo in moc )
		    {
                if (mo["IPEnabled"].ToString() == "True" )
                {
                    // temp_string keeps every enabled adapter's MAC address, one after another.
                    // ToHex stops after six bytes, so each comparison parses the first enabled
                    // adapter's address.
                    temp_string.Append(mo["MacAddress"].ToString());
                    network_option = true;

                    if (!licence_second_part.Equals(""))
                    {
                        byte[] temp_array = new byte[6];
                        ToHex(temp_string, ref temp_array);
                        // The parsed address is encrypted and compared with the saved key; a match
                        // ends the check with success.
                        encrypt(ref temp_array);
                        if (comparebytearrays(ref temp_array, ref passkey))
                        {
                            return true;
                        }
                    }
                }
		    }

		    // Without an enabled adapter there is no address to bind to, so the app refuses to
		    // run.
		    if( network_option == false )
		    {
			    MessageBox.Show("A network adapter is needed in order to run this application!");
			    return false;
		    }

		    // A saved key that matched no adapter is reported as a hardware change before a new
		    // key is asked for.
		    if( licence_second_part.Equals("") == false )
		    {
			    MessageBox.Show("The hardware configuration of this machine has changed. \n\nPlease revalidate your installation of Super Audio CD Author.");
		    }

		    StringBuilder hextemp_string = new StringBuilder(128);

            int counter;
            // Only hex digits are kept, dropping the colon separators, to build the code passed to
            // the intro dialog.
            for (counter = 0; counter < temp_string.Length; counter++)
            {
                if (((temp_string[counter] <= '9') && (temp_string[counter] >= '0')) || ((temp_string[counter] >= 'a') && (temp_string[counter] <= 'f')) || ((temp_string[counter] >= 'A') && (temp_string[counter] <= 'F')))
                {
                    hextemp_string.Append(temp_string[counter]);
                }
            }

		    SacdIntro intro_window = new SacdIntro(hextemp_string.ToString());

		    DialogResult intro_result = intro_window.ShowDialog();

		    if( intro_result.Equals(DialogResult.Cancel) )
		    {
			    return false;
		    }

		    // The key the user entered is parsed as hex into passkey, replacing any old saved key.
		    StringBuilder newpart = new StringBuilder(intro_window.get_result());
            ToHex(newpart, ref passkey);

		    StringBuilder temp2_string = new StringBuilder(128);
		    bool checked_okay = false;

		    ManagementClass cls2 = new ManagementClass("Win32_NetworkAdapterConfiguration");
		    ManagementObjectCollection moc2 = cls2.GetInstances();

		    // The same address-and-encrypt comparison is run against the new key. checked_okay
		    // stays true once any adapter matched.
		    foreach( ManagementObject mo in moc2 )
		    {
                if (mo["IPEnabled"].ToString() == "True" )
                {
				    temp2_string.Append(mo["MacAddress"].ToString());
                    byte [] temp2array = new byte [ 6 ];
                    ToHex(temp2_string, ref temp2array);
                    encrypt(ref temp2array);
                    if (comparebytearrays(ref temp2array, ref passkey))
                    {
                        checked_okay = true;
                    }
                }
		    }

		    if( checked_okay == false )
		    {
			    return false;
		    }
			
		    // The accepted key is stored as "second", so on the next start the first adapter loop
		    // can match it without asking.
		    first_time_subkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\VelbeMex\\Sacd");

		    first_time_subkey.SetValue("second", newpart.ToString() );
		    first_time_subkey.Close();

		    return true;
        }

        //  converts the hexadecimal digits of the source into at most six bytes, ':' separators are skipped
        private static void ToHex(StringBuilder source, ref byte [] bytearray)
        {
            // str_length counts the ':' separators seen so far. count minus that number gives each
            // hex digit's position among the digits: an even position sets the high nibble and an
            // odd one adds the low nibble and moves to the next byte. For example, "00:1A" gives
            // 0x00 then 0x1A. Any other character is skipped, but still moves count.
            int str_length = 0;

            int bytearray_position = 0;

            for (int count = 0; count < source.Length; count++)
            {
                // don't move past the end of the bytearray
                if (bytearray_position == 6)
                {
                    break;
                }

                if ((source[count] <= '9') && (source[count] >= '0'))
                {
                    // Digits '0' to '9'. An odd position adds the value to the high nibble stored
                    // before it and completes the byte; an even position starts a new byte with
                    // the value shifted into the high nibble.
                    if ((((count - str_length) & 0x01) == 1))                    /* odd */
                        bytearray.SetValue((byte)((byte)bytearray.GetValue(bytearray_position) + (source[count] - '0')), bytearray_position++);
                    else
                        bytearray.SetValue((byte)((source[count] - '0') << 4), bytearray_position);
                }
                else if ((source[count] >= 'a') && (source[count] <= 'f'))
                {
                    // Lowercase 'a' to 'f' are worth 10 to 15. For a high nibble, 0xa0 + ((c -
                    // 'a') << 4) is the same as (10 + k) << 4; for example 'c' gives 0xc0.
                    if ((((count - str_length) & 0x01) == 1))                    /* odd */
                        bytearray.SetValue((byte)((byte)bytearray.GetValue(bytearray_position) + 10 + (source[count] - 'a')), bytearray_position++);
                    else
                        bytearray.SetValue((byte)(0xa0 + ((byte)(source[count] - 'a') << 4)), bytearray_position);
                }
                else if ((source[count] >= 'A') && (source[count] <= 'F'))
                {
                    // Uppercase 'A' to 'F' are handled in the same way as the lowercase letters.
                    if ((((count - str_length) & 0x01) == 1))                    /* odd */
                        bytearray.SetValue((byte)((byte)bytearray.GetValue(bytearray_position) + 10 + (source[count] - 'A')), bytearray_position++);
                    else
                        bytearray.SetValue((byte)(0xa0 + ((byte)(source[count] - 'A') << 4)), bytearray_position);
                }
                else if (source[count] == ':')
                {
                    str_length++;
                }
            }
            return;
        }

        //all parts of array are shifted
        private static void encrypt(ref byte [] bytearray)
        {
		    // Obscures the six address bytes in place. First a fixed amount is added to each byte,
		    // wrapping modulo 256 through the byte cast. Then a fixed series of steps each
		    // exchanges two chosen bits. The result is compared with the stored key, so both sides
		    // must go through exactly the same steps.
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) + 189), 5);
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) + 23), 4);
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) + 82), 3);
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) + 68), 2);
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) + 108), 1);
		    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) + 55), 0);


		    // Each step reads the two bits, and only when they differ writes each one's value into
		    // the other's place. Equal bits are already the same after a swap, so nothing changes
		    // in that case.
		    bool temp_bool1 = ( ( (byte)bytearray.GetValue(5) & (byte)(2) ) == (byte)2 );
		    bool temp_bool2 = ( ( (byte)bytearray.GetValue(1) & (byte)(16) ) == (byte)16 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) | (byte)(16)), 1);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) & ~(byte)(16)), 1);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) | (byte)(2)), 5);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) & ~(byte)(2)), 5);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(5) & (byte)(8) ) == (byte)8 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(1) & (byte)(4) ) == (byte)4 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) | (byte)(4)), 1);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) & ~(byte)(4)), 1);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) | (byte)(8)), 5);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) & ~(byte)(8)), 5);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(5) & (byte)(32) ) == (byte)32 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(1) & (byte)(128) ) == (byte)128 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) | (byte)(128)), 1);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) & ~(byte)(128)), 1);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) | (byte)(32)), 5);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) & ~(byte)(32)), 5);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(4) ) == (byte)4 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(3) & (byte)(128) ) == (byte)128 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) | (byte)(128)), 3);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) & ~(byte)(128)), 3);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(4)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(4)), 4);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(16) ) == (byte)16 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(3) & (byte)(2) ) == (byte)2 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) | (byte)(2)), 3);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) & ~(byte)(2)), 3);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(16)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(16)), 4);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(128) ) == (byte)128 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(4) ) == (byte)4 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(4)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(4)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(128)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(128)), 4);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(64) ) == (byte)64 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(16) ) == (byte)16 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(16)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(16)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(64)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(64)), 4);
			    }
		    }


		    // Some steps swap two bits within the same byte; this one exchanges two bits of byte
		    // 2.
		    temp_bool1 = ( ( (byte)bytearray.GetValue(2) & (byte)(32) ) == (byte)32 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(2) & (byte)(64) ) == (byte)64 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) | (byte)(64)), 2);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) & ~(byte)(64)), 2);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) | (byte)(32)), 2);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) & ~(byte)(32)), 2);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(5) & (byte)(4) ) == (byte)4 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(3) & (byte)(4) ) == (byte)4 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) | (byte)(4)), 3);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) & ~(byte)(4)), 3);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) | (byte)(4)), 5);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) & ~(byte)(4)), 5);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(5) & (byte)(128) ) == (byte)128 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(2) & (byte)(8) ) == (byte)8 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) | (byte)(8)), 2);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) & ~(byte)(8)), 2);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) | (byte)(128)), 5);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(5) & ~(byte)(128)), 5);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(1) ) == (byte)1 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(128) ) == (byte)128 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(128)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(128)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(1)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(1)), 4);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(4) & (byte)(2) ) == (byte)2 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(4) & (byte)(8) ) == (byte)8 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(8)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(8)), 4);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) | (byte)(2)), 4);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(4) & ~(byte)(2)), 4);
			    }
		    }


		    temp_bool1 = ( ( (byte)bytearray.GetValue(3) & (byte)(64) ) == (byte)64 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(32) ) == (byte)32 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(32)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(32)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) | (byte)(64)), 3);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) & ~(byte)(64)), 3);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(3) & (byte)(8) ) == (byte)8 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(2) & (byte)(16) ) == (byte)16 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) | (byte)(16)), 2);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) & ~(byte)(16)), 2);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) | (byte)(8)), 3);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(3) & ~(byte)(8)), 3);
			    }
		    }


		    temp_bool1 = ( ( (byte)bytearray.GetValue(2) & (byte)(2) ) == (byte)2 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(1) ) == (byte)1 );

		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(1)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(1)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) | (byte)(2)), 2);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(2) & ~(byte)(2)), 2);
			    }
		    }

		    temp_bool1 = ( ( (byte)bytearray.GetValue(1) & (byte)(64) ) == (byte)64 );
		    temp_bool2 = ( ( (byte)bytearray.GetValue(0) & (byte)(8) ) == (byte)8 );


		    // swap the bits around
		    if( temp_bool1 != temp_bool2 )
		    {
			    if( temp_bool1 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) | (byte)(8)), 0);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(0) & ~(byte)(8)), 0);
			    }

			    if( temp_bool2 == true )
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) | (byte)(64)), 1);
			    }
			    else
			    {
				    bytearray.SetValue((byte)((byte)bytearray.GetValue(1) & ~(byte)(64)), 1);
			    }
            }
		}

        /// <summary>
        /// Compares the first six bytes and returns false at the first difference. Both arrays must
        /// hold at least six bytes.
        /// </summary>
        private static bool comparebytearrays(ref byte [] bytearray, ref byte [] passarray)
        {
            byte actpoint;

            for (actpoint = 0; actpoint < 6; actpoint++)
            {
                if ((byte)bytearray.GetValue(actpoint) != (byte)passarray.GetValue(actpoint))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Asks for confirmation, then closes both edit masters, then offers to save modified text.
        /// It returns false when the user answers No, or cancels the text prompt.
        /// </summary>
        private bool can_close()
        {
            DialogResult result = MessageBox.Show( this, this.load_string_from_resource( "IDS_ARE_YOU_SURE" ), this.load_string_from_resource( "IDS_SACD_MESSAGE_BOX_CAPTION" ), MessageBoxButtons.YesNo );

            if( result == DialogResult.No )
            {
                return false;
            }

            // abort all unsaved information
            if( this.m_2ch_em_handle != IntPtr.Zero )
            {
                // Any open properties window is given IntPtr.Zero before the handle is closed, so
                // that it does not go on using a closed handle.
                if( this.m_2ch_properties_form != null )
                {
                    this.m_2ch_properties_form.new_edit_master( IntPtr.Zero );
                }

                sacd.SACD_CloseDSDIFF( this.m_2ch_em_handle );
                this.m_2ch_em_handle = IntPtr.Zero;
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();
            }

            if( this.m_multi_ch_em_handle != IntPtr.Zero )
            {
                if( this.m_mch_properties_form != null )
                {
                    this.m_mch_properties_form.new_edit_master( IntPtr.Zero );
                }

                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();
            }

            // check for saved stt data
            bool ret = mop_up_sacd_stt_unsaved_changes();
            // The window closes only if the text data was saved, discarded or unchanged.
            if( ret == false )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens path as the 2-channel edit master and checks it. Any previous file is closed
        /// first. The checks run in order: the file can be read, it is an edit master, it has
        /// exactly 2 channels, and it has enough PQ markers. The first check that fails shows a
        /// message (except the read) and leaves the area with no file.
        /// </summary>
        private void log_2ch_EM( string path, bool flag_zero_marker_offsets )
        {
            if( this.m_2ch_em_handle != IntPtr.Zero  )
            {
                sacd.SACD_CloseDSDIFF( this.m_2ch_em_handle );
                this.m_2ch_em_handle = IntPtr.Zero;
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();
            }

            // The path is shown before the open, so that it is visible while the file is read.
            // Every failure branch clears it again.
            this.m_two_chan_em_filepath.Text = path;

            this.m_2ch_em_handle = sacd.SACD_OpenDSDIFF( path );

            // flag_zero_marker_offsets is passed straight through to the reader. Files the user
            // picks are read with true; DST-encoded results from dst_encode_2ch_area are read with
            // false.
            if( sacd.SACD_ReadDSDIFFFile( this.m_2ch_em_handle, flag_zero_marker_offsets ) == false )
            {
                sacd.SACD_CloseDSDIFF( this.m_2ch_em_handle );
                this.m_2ch_em_handle = IntPtr.Zero;
                // An open properties window is told about every handle change, including back to
                // IntPtr.Zero on failure.
                if( this.m_2ch_properties_form != null )
                {
                    this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
                }
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();

                // The estimate tool stays enabled only while the multi-channel area still has a
                // file.
                if( this.m_multi_ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            // After a successful read, the properties window gets the new handle even though the
            // checks below might still reject the file.
            if( this.m_2ch_properties_form != null )
            {
                this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
            }

            
            if( sacd.SACD_is_EM_DSDIFF( this.m_2ch_em_handle ) == false )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") +
                    "\n\t" + path + "\n" + this.load_string_from_resource("IDS_NOT_AN_EM"), 
                    this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF(this.m_2ch_em_handle);
                this.m_2ch_em_handle = IntPtr.Zero;
                if( this.m_2ch_properties_form != null )
                {
                    this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
                }
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();

                if( this.m_multi_ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            UInt16 no_channels = sacd.SACD_DSDIFFGetNoChannels(this.m_2ch_em_handle);

            // The 2-channel area accepts only stereo files. The message shows the channel count
            // that was actually found.
            if( no_channels != 2 )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") +
                    "\n\t" + path + " \n" + this.load_string_from_resource("IDS_HAS")
                    + no_channels + this.load_string_from_resource("IDS_CANNOT_BE_USED")
                    + "\n" + this.load_string_from_resource("IDS_TO_CREATE_2CH_AREA"), 
                    this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF(this.m_2ch_em_handle);
                this.m_2ch_em_handle = IntPtr.Zero;
                if( this.m_2ch_properties_form != null )
                {
                    this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
                }
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();

                if( this.m_multi_ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            if( sacd.SACD_DSDIFFVerifyMarkers(this.m_2ch_em_handle ) == false )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") +
                    "\n\t" + path + " \n" + this.load_string_from_resource("IDS_INSUFFICIENT_PQ_MARKERS") +
                    "\n" + this.load_string_from_resource("IDS_INSUFFICIENT_PQ_MARKERS2"), 
                    this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF(this.m_2ch_em_handle);
                this.m_2ch_em_handle = IntPtr.Zero;
                if( this.m_2ch_properties_form != null )
                {
                    this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
                }
                this.m_two_chan_em_filepath.Text = "";
                this.m_two_chan_pq_list_view.Items.Clear();

                if( this.m_multi_ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            // A file that is already DST-encoded locks the format to DST, because the 3-in-14 and
            // 3-in-16 choices cannot be used with it. An unencoded file unlocks all three choices.
            this.m_2ch_em_is_already_dst_encoded = sacd.SACD_is_DST_DSDIFF( this.m_2ch_em_handle );
            if( this.m_2ch_em_is_already_dst_encoded == true )
            {
                this.m_format_dst.Checked = true;
                this.m_format_dst.Enabled = false;
                this.m_format_3_in_14.Enabled = false;
                this.m_format_3_in_16.Enabled = false;
            }
            else
            {
                this.m_format_dst.Enabled = true;
                this.m_format_3_in_14.Enabled = true;
                this.m_format_3_in_16.Enabled = true;
            }
            // Reaching this point means the file passed every check. The estimate tool is enabled
            // and the PQ list is rebuilt from the new handle.
            this.m_tools_estimate_dst_compression_menu_item.Enabled = true;

            initialise_2ch_pq_view();
            
            return;
		}

        /// <summary>
        /// Multi-channel counterpart of log_2ch_EM. It runs the same read, edit-master,
        /// channel-count and marker checks and tears down the area in the same way on failure; here
        /// the file must have 5 or 6 channels.
        /// </summary>
        private void log_mch_EM( string path, bool flag_zero_marker_offsets )
        {
            if( this.m_multi_ch_em_handle != IntPtr.Zero  )
            {
                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();
            }

            this.m_multi_chan_em_filepath.Text = path;

            this.m_multi_ch_em_handle = sacd.SACD_OpenDSDIFF( path );

            if( sacd.SACD_ReadDSDIFFFile( this.m_multi_ch_em_handle, flag_zero_marker_offsets ) == false )
            {
                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                if( this.m_mch_properties_form != null )
                {
                    this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
                }
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();

                if( this.m_2ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            if( this.m_mch_properties_form != null )
            {
                this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
            }
            
            if( sacd.SACD_is_EM_DSDIFF( this.m_multi_ch_em_handle ) == false )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") +
                    "\n\t" + path + "\n" + this.load_string_from_resource("IDS_NOT_AN_EM"),
                    this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                if( this.m_mch_properties_form != null )
                {
                    this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
                }
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();

                if( this.m_2ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            UInt16 no_channels = sacd.SACD_DSDIFFGetNoChannels(this.m_multi_ch_em_handle);

            // Only 5 or 6 channels are accepted here; the count is later passed on as the channel
            // count for DST encoding and for the area writer.
            if( no_channels != 5 && no_channels != 6 )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") +
                    "\n\t" + path + " \n" + this.load_string_from_resource("IDS_HAS")
                    + no_channels + this.load_string_from_resource("IDS_CANNOT_BE_USED")
                    + "\n" + this.load_string_from_resource("IDS_TO_CREATE_MCH_AREA"),
                    this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                if( this.m_mch_properties_form != null )
                {
                    this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
                }
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();

                if( this.m_2ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            if( sacd.SACD_DSDIFFVerifyMarkers(this.m_multi_ch_em_handle ) == false )
            {
                MessageBox.Show(this.load_string_from_resource("IDS_SEL_DSDIFF_FILE") + "\n\t" + path + " \n" + this.load_string_from_resource("IDS_INSUFFICIENT_PQ_MARKERS") + "\n" + this.load_string_from_resource("IDS_INSUFFICIENT_PQ_MARKERS2"), this.load_string_from_resource("IDS_ERROR"));

                sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                this.m_multi_ch_em_handle = IntPtr.Zero;
                if( this.m_mch_properties_form != null )
                {
                    this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
                }
                this.m_multi_chan_em_filepath.Text = "";
                this.m_multi_chan_pq_list_view.Items.Clear();

                if( this.m_2ch_em_handle == IntPtr.Zero )
                {
                    this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
                }

                return;
            }

            // No format radios change here: the multi-channel area is always written as DST, and
            // the radios apply only to the 2-channel area.
            this.m_multi_ch_em_is_already_dst_encoded = sacd.SACD_is_DST_DSDIFF( this.m_multi_ch_em_handle );
            this.m_tools_estimate_dst_compression_menu_item.Enabled = true;

            initialise_multi_ch_pq_view();
            
            return;
        }

        /// <summary>
        /// Enables or disables the 2-channel area's own controls and updates the estimate menu
        /// item. The item is turned off when this area is switched off and the multi-channel area
        /// is unchecked or has no file; otherwise it is turned on if this area has a file.
        /// </summary>
        private void two_chan_area_check( bool on_off )
        {
            this.m_two_chan_em_locate.Enabled = on_off;
            this.m_two_chan_advanced.Enabled = on_off;
            this.m_two_chan_pq_list_view.Enabled = on_off;
            if( on_off == false &&
                ( ( this.m_multi_channel_area_check.Checked == false ) || ( this.m_multi_ch_em_handle == IntPtr.Zero ) ) )
            {
                this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
            }
            else if( this.m_2ch_em_handle != IntPtr.Zero )
            {
                this.m_tools_estimate_dst_compression_menu_item.Enabled = true;
            }

            // The format radios follow the checkbox only while the file is not already DST;
            // otherwise log_2ch_EM keeps them disabled.
            if( this.m_2ch_em_is_already_dst_encoded == false )
            {
                this.m_format_dst.Enabled = on_off;
                this.m_format_3_in_14.Enabled = on_off;
                this.m_format_3_in_16.Enabled = on_off;
            }

            return;
        }

        /// <summary>
        /// Multi-channel counterpart of two_chan_area_check, without format radios. The estimate
        /// item is switched off only when the 2-channel area is also unusable.
        /// </summary>
        private void multi_chan_area_check( bool on_off )
        {
            this.m_multi_chan_em_locate.Enabled = on_off;
            this.m_multi_chan_advanced.Enabled = on_off;
            this.m_multi_chan_pq_list_view.Enabled = on_off;
            if( on_off == false &&
                ( ( this.m_two_channel_area_check.Checked == false ) || ( this.m_2ch_em_handle == IntPtr.Zero ) ) )
            {
                this.m_tools_estimate_dst_compression_menu_item.Enabled = false;
            }
            else if( this.m_multi_ch_em_handle != IntPtr.Zero )
            {
                this.m_tools_estimate_dst_compression_menu_item.Enabled = true;
            }

            return;
        }

        /// <summary>
        /// Unchecking the 2-channel area also unchecks the multi-channel area, so the UI never
        /// leaves multi-channel on by itself from here.
        /// </summary>
        private void on_2_channel_area( object sender, System.EventArgs e )
        {
            two_chan_area_check( this.m_two_channel_area_check.Checked );
            if( this.m_two_channel_area_check.Checked == false )
            {
                if( this.m_multi_channel_area_check.Checked == true )
                {
                    this.m_multi_channel_area_check.Checked = false;
                    multi_chan_area_check( false );
                }
            }
        }

        /// <summary>
        /// Checking the multi-channel area also checks and enables the 2-channel area. With
        /// on_2_channel_area this keeps the two boxes paired, although on_load_project sets them
        /// independently.
        /// </summary>
        private void on_multi_channel_area( object sender, System.EventArgs e )
        {
            multi_chan_area_check( this.m_multi_channel_area_check.Checked );
            if( this.m_multi_channel_area_check.Checked == true )
            {
                if( this.m_two_channel_area_check.Checked == false )
                {
                    this.m_two_channel_area_check.Checked = true;
                    two_chan_area_check( true );
                }
            }
        }

        /// <summary>
        /// These three buttons open the native text editors for the master, 2-channel and
        /// multi-channel text. Changes there show up through SACD_IsSttDataModified.
        /// </summary>
        private void on_stt_master( object sender, System.EventArgs e )
        {
            sacd.SACD_ShowMasterTextDialog();
        }

        private void on_stt_two_channel( object sender, System.EventArgs e )
        {
            sacd.SACD_Show2ChannelTextDialog();
        }

        private void on_stt_multi_channel( object sender, System.EventArgs e )
        {
            sacd.SACD_ShowMultiChannelTextDialog();
        }

        /// <summary>
        /// Loads a text file chosen by the user. The path is shown before the load and stays even
        /// if the load fails, so that a later save or Create CM uses it.
        /// </summary>
        private void on_locate_stt_file( object sender, System.EventArgs e )
        {
            OpenFileDialog odialog = new OpenFileDialog();

            odialog.Filter = this.load_string_from_resource( "IDS_STT_OPEN_FILTER" );

            DialogResult result = odialog.ShowDialog();

            if( result.Equals(DialogResult.OK) )
            {
                string filepath = odialog.FileName;

                this.m_stt_filepath.Text = filepath;
                
                if( sacd.SACD_LoadSttFile( filepath ) == false )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_THE_STT_FILE" ) + filepath + this.load_string_from_resource( "IDS_COULD_NOT_BE_LOADED" ), this.load_string_from_resource( "IDS_ERROR" ) );
                }
            }

            return;
        }

        /// <summary>
        /// Opens the chosen DSDIFF file through log_2ch_EM, asking for marker offsets to be zeroed.
        /// A cancelled dialog changes nothing.
        /// </summary>
        private void on_locate_two_channel_em( object sender, System.EventArgs e )
        {
            OpenFileDialog odialog = new OpenFileDialog();

            odialog.Filter = this.load_string_from_resource( "IDS_DSDIFF_FILTER" );

            DialogResult result = odialog.ShowDialog();

            if( result.Equals(DialogResult.OK) )
            {
                log_2ch_EM( odialog.FileName, true );
            }

            return;
        }

        private void on_locate_multi_channel_em( object sender, System.EventArgs e )
        {
            OpenFileDialog odialog = new OpenFileDialog();

            odialog.Filter = this.load_string_from_resource( "IDS_DSDIFF_FILTER" );

            DialogResult result = odialog.ShowDialog();

            if( result.Equals(DialogResult.OK) )
            {
                log_mch_EM( odialog.FileName, true );
            }

            return;
        }

        /// <summary>
        /// Opens at most one properties window per area, and only once a path is set. The window is
        /// given this form, the handle and the path.
        /// </summary>
        private void on_advanced_two_chan( object sender, System.EventArgs e )
        {
            if( ( this.m_two_chan_em_filepath.Text.Length != 0 ) &&
                ( this.m_2ch_properties_form == null ) )
            {
                this.m_2ch_properties_form = new SacdPropertiesForm( this, this.m_2ch_em_handle, this.m_two_chan_em_filepath.Text );
                this.m_2ch_properties_form.Show();
            }

            return;
        }

        private void on_advanced_multi_chan( object sender, System.EventArgs e )
        {
            if( ( this.m_multi_chan_em_filepath.Text.Length != 0 ) &&
                ( this.m_mch_properties_form == null ) )
            {
                this.m_mch_properties_form = new SacdPropertiesForm( this, this.m_multi_ch_em_handle, this.m_multi_chan_em_filepath.Text );
                this.m_mch_properties_form.Show();
            }

            return;
        }

        /// <summary>
        /// Builds the cutting master in a fixed order: check the preconditions, check peak levels,
        /// DST-encode, lay out and describe each area, set the master links, write the image, then
        /// report. After SACD_PrepareDisc every failure calls SACD_DeleteDisc before returning.
        /// </summary>
        private void on_create_cm( object sender, System.EventArgs e )
        {
            // With no tape drive and no disk-image setting there is nowhere to write the CM.
            if(m_has_first_AIT_drive == false && m_write_CM_image_to_hard_disk == false)
            {
                MessageBox.Show(this, load_string_from_resource("IDS_NO_AIT_DRIVES_FOUND_FOR_WRITE"), load_string_from_resource("IDS_ERROR"));
                return;
            }

            // Text must be saved as an MTS file, or discarded, before writing, and the project
            // name must be usable as a folder name for the report.
            if(enforce_save_as_mts_pre_cm_write() == false)
            {
                return;
            }

            if(enforce_valid_project_name() == false)
            {
                return;
            }

            bool missing_link_to_em = false;

            if(this.m_two_channel_area_check.Checked == false && m_multi_channel_area_check.Checked == false)
            {
                MessageBox.Show(this, load_string_from_resource("IDS_NO_AUDIO_AREA_SPECIFIED"), load_string_from_resource("IDS_ERROR"));
                return;
            }
            else
            {
                // Each checked area must have an edit master; this checks the path text, which is
                // empty whenever the area's handle is zero.
                if(this.m_two_channel_area_check.Checked == true && this.m_two_chan_em_filepath.Text == "")
                {
                    MessageBox.Show(this, load_string_from_resource("IDS_NO_2CH_EM_PATH_SPECIFIED"), load_string_from_resource("IDS_ERROR"));
                    return;
                }

                if(m_multi_channel_area_check.Checked == true && this.m_multi_chan_em_filepath.Text == "")
                {
                    MessageBox.Show(this, load_string_from_resource("IDS_NO_MCH_EM_PATH_SPECIFIED"), load_string_from_resource("IDS_ERROR"));
                    return;
                }
            }

            byte two_no_tracks = 0;
            byte mch_no_tracks = 0;
            uint no_frames_2ch = 0;
            uint no_frames_mch = 0;

            if(this.m_two_channel_area_check.Checked == true)
            {
                sacd.SACD_Set2ChEMfilename(this.m_two_chan_em_filepath.Text);
                if(this.m_multi_channel_area_check.Checked == false)
                {
                    // An area that is not used gets the file name "Unknown", so that the native
                    // side always has both names set.
                    sacd.SACD_SetMultiChEMfilename("Unknown");
                }

                two_no_tracks = sacd.SACD_DSDIFFGetNoTracks(this.m_2ch_em_handle);
                no_frames_2ch = sacd.SACD_DSDIFFGetNoFrames(this.m_2ch_em_handle);

                // When the 2-channel text has any text channels, its track count must match the
                // edit master's; otherwise the text and the audio would refer to different tracks.
                if(sacd.SACD_Get2ChNumberOfTextChannels() != 0)
                {
                    if(two_no_tracks != sacd.SACD_Get2ChNumberOfTracks())
                    {
                        MessageBox.Show(this, load_string_from_resource("IDS_INCONSISTENT_NUMBER_OF_TRACKS"), load_string_from_resource("IDS_ERROR"));
                        return;
                    }
                }
            }

            if(this.m_multi_channel_area_check.Checked == true)
            {
                sacd.SACD_SetMultiChEMfilename(this.m_multi_chan_em_filepath.Text);

                if(this.m_two_channel_area_check.Checked == false)
                {
                    sacd.SACD_Set2ChEMfilename("Unknown");
                }

                mch_no_tracks = sacd.SACD_DSDIFFGetNoTracks(this.m_multi_ch_em_handle);
                no_frames_mch = sacd.SACD_DSDIFFGetNoFrames(this.m_multi_ch_em_handle);

                if(sacd.SACD_GetMultiChNumberOfTextChannels() != 0)
                {
                    if(mch_no_tracks != sacd.SACD_GetMultiChNumberOfTracks())
                    {
                        MessageBox.Show(this, load_string_from_resource("IDS_INCONSISTENT_NUMBER_OF_TRACKS"), load_string_from_resource("IDS_ERROR"));
                        return;
                    }
                }
            }

            // The edit application name ends in the version built from MAJOR and MINOR, for
            // example "v1.1".
            StringBuilder tmp_string = new StringBuilder("BriveNia Super Audio CD Author v", 256);
            tmp_string.Append(MAJOR_VERSION);
            tmp_string.Append( '.' );
            tmp_string.Append(MINOR_VERSION);
            sacd.SACD_SetEditAppName(tmp_string.ToString());

            byte two_track_offset = 0;
            byte mch_track_offset = 0;

            if(this.m_two_channel_area_check.Checked == true)
            {
                two_track_offset = sacd.SACD_Get2ChTrackOffset();
            }

            if(this.m_multi_channel_area_check.Checked == true)
            {
                mch_track_offset = sacd.SACD_GetMultiChTrackOffset();
            }

            // true means writing to AIT tape. false means writing an image file to disk, as set by
            // the machine-wide "Disc image to HD" value.
            bool DVD_option = write_to_AIT_tape();

            UInt16 two_chan_peak_status = MAX_PEAK_LEVEL_CHECK_UNKNOWN;
            UInt16 mch_peak_status = MAX_PEAK_LEVEL_CHECK_UNKNOWN;
            IntPtr sav_handle_two;
            IntPtr sav_handle_multi;

            // Files already DST-encoded skip the peak check. Otherwise a stored check result from
            // the file's saved chunk is used when it can be read.
            if(this.m_two_channel_area_check.Checked == true && this.m_2ch_em_is_already_dst_encoded == false)
            {
                sav_handle_two = sacd.SACD_DSDIFFGetHandleToSavChunk(this.m_2ch_em_handle);

                if(sav_handle_two.Equals(IntPtr.Zero) == false)
                {
                    // When the stored status cannot be read it is reset to UNKNOWN, which forces
                    // the full scan below.
                    if(sacd.SACD_DSDIFFGetMaxPeakCheckStatus(sav_handle_two, ref two_chan_peak_status) == false)
                    {
                        // something is wrong play it safe
                        two_chan_peak_status = MAX_PEAK_LEVEL_CHECK_UNKNOWN;
                    }
                }

                // A stored "exceeds" result stops the build straight away, without a scan.
                if(two_chan_peak_status == MAX_PEAK_LEVEL_EXCEEDS_SACD_LIMITS)
                {
                    MessageBox.Show(this, "Error! - The 2ch DSD source material exceeds SACD max peak level of 3.10dB SACD! " +
                        "\n\nThis file cannot be used to generate a SACD CM!", load_string_from_resource("IDS_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            if(this.m_multi_channel_area_check.Checked == true && this.m_multi_ch_em_is_already_dst_encoded == false)
            {
                sav_handle_multi = sacd.SACD_DSDIFFGetHandleToSavChunk(this.m_multi_ch_em_handle);

                if(sav_handle_multi.Equals(IntPtr.Zero) == false)
                {
                    if(sacd.SACD_DSDIFFGetMaxPeakCheckStatus(sav_handle_multi, ref mch_peak_status) == false)
                    {
                        // something is wrong play it safe
                        mch_peak_status = MAX_PEAK_LEVEL_CHECK_UNKNOWN;
                    }
                }

                if(mch_peak_status == MAX_PEAK_LEVEL_EXCEEDS_SACD_LIMITS)
                {
                    MessageBox.Show(this, "Error! - The Multi channel DSD source material exceeds SACD max peak level of 3.10dB SACD! " +
                        "\n\nThis file cannot be used to generate a SACD CM!", load_string_from_resource("IDS_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Only an UNKNOWN status leads to a full scan of the audio. A stored VALID result
            // skips the scan.
            if(this.m_two_channel_area_check.Checked == true && this.m_2ch_em_is_already_dst_encoded == false && two_chan_peak_status == MAX_PEAK_LEVEL_CHECK_UNKNOWN)
            {
                bool had_error = false;

                if(sacd.SACD_DSDIFFVerifyMaxPeak(this.m_2ch_em_handle, this.m_two_chan_em_filepath.Text, ref had_error) == false)
                {
                    MessageBox.Show(this, "Error! - The 2ch DSD source material exceeds SACD max peak level of 3.10dB SACD! \n\n" +
                        "This file cannot be used to generate a SACD CM!", load_string_from_resource("IDS_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A scan that ran into an error stops the build without a further message here.
                if(had_error == true)
                {
                    return;
                }
            }

            if(m_multi_channel_area_check.Checked == true && this.m_multi_ch_em_is_already_dst_encoded == false && mch_peak_status == MAX_PEAK_LEVEL_CHECK_UNKNOWN)
            {
                bool had_error = false;

                if(sacd.SACD_DSDIFFVerifyMaxPeak(this.m_multi_ch_em_handle, this.m_multi_chan_em_filepath.Text, ref had_error) == false)
                {
                    MessageBox.Show(this, "Error! - The Mch DSD source material exceeds SACD max peak level of 3.10dB SACD! \n\n" +
                        "This file cannot be used to generate a SACD CM!", load_string_from_resource("IDS_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(had_error == true)
                {
                    return;
                }
            }

            // The packet format comes from the 2-channel radios. Only DST needs an encoding pass,
            // and only when the file is not DST already; the 3-in-14 and 3-in-16 formats write the
            // file as it is.
            byte packet_format = FORMAT_DST_ENCODED;

            if(this.m_two_channel_area_check.Checked == true)
            {
                if(this.m_format_3_in_14.Checked == true)
                {
                    packet_format = FORMAT_3_IN_14;
                }
                else if(this.m_format_3_in_16.Checked == true)
                {
                    packet_format = FORMAT_3_IN_16;
                }
                else
                {
                    packet_format = FORMAT_DST_ENCODED;
                }

                if(packet_format == FORMAT_DST_ENCODED && this.m_2ch_em_is_already_dst_encoded == false)
                {
                    if(dst_encode_2ch_area() == false)
                    {
                        return;
                    }
                }
            }

            // The multi-channel area is always written as DST, so an unencoded multi-channel file
            // is always encoded with its own channel count.
            if(m_multi_channel_area_check.Checked == true && this.m_multi_ch_em_is_already_dst_encoded == false)
            {
                if(dst_encode_mch_area((byte)sacd.SACD_DSDIFFGetNoChannels(this.m_multi_ch_em_handle)) == false)
                {
                    return;
                }
            }

            // From here on a disc object exists on the native side. Every failure path below calls
            // SACD_DeleteDisc before returning.
            if(sacd.SACD_PrepareDisc(this.m_two_channel_area_check.Checked, m_multi_channel_area_check.Checked) == false)
            {
                return;
            }

            // Single is the fallback when neither Hybrid nor Dual is checked.
            byte disc_type = CM_SINGLE_DISC_TYPE;
            if(this.m_hybrid_type.Checked == true)
            {
                disc_type = CM_HYBRID_DISC_TYPE;
            }
            else if(this.m_dual_type.Checked == true)
            {
                disc_type = CM_DUAL_DISC_TYPE;
            }
            sacd.SACD_SetDiscType(disc_type);

            UInt16 two_channel_toc_size = 0;
            UInt32 two_channel_area_length = 0;
            UInt32 two_channel_track_length = 0;

            if(this.m_two_channel_area_check.Checked == true)
            {
                // Describes the 2-channel area, starting its tracks at sector 640. The return
                // value is the track area length, where 0 means failure. missing_link_to_em means
                // the edit master could not be reached, in which case the build stops without a
                // message.
                two_channel_track_length = sacd.SACD_Set2ChAreaDataEx(packet_format, no_frames_2ch, two_track_offset, two_no_tracks, START_OF_TRACK_AREA, this.m_two_chan_em_filepath.Text, ref missing_link_to_em);

                if(missing_link_to_em == true)
                {
                    sacd.SACD_DeleteDisc();
                    return;
                }

                if(two_channel_track_length == 0)
                {
                    string error_message = load_string_from_resource("IDS_2CH_AREA_CONSTRUCTION") + "\n\n";
                    int error_length = 256;
                    StringBuilder error_string = new StringBuilder(error_length);
                    sacd.SACD_Get2ChAreaErrorStringEx(error_string, ref error_length);
                    error_message = error_message + error_string.ToString();
                    MessageBox.Show(error_message, load_string_from_resource("IDS_ERROR"));
                    sacd.SACD_DeleteDisc();
                    return;
                }

                UInt32 disc_start = sacd.SACD_DSDIFFGetDiscStart(this.m_2ch_em_handle);
                byte track_counter;
                for(track_counter = 0; track_counter < two_no_tracks; track_counter++)
                {
                    UInt32 pq_track_start = 0;
                    UInt32 pq_track_length = 0;
                    UInt16 pq_no_indices = 0;
                    UInt16 track_pre_emphasis = 0;

                    sacd.SACD_DSDIFFGetTrackInfo(this.m_2ch_em_handle, track_counter, ref pq_track_start, ref pq_track_length, ref pq_no_indices, ref track_pre_emphasis);

                    // Track starts are converted from samples to frames and then made relative to
                    // the disc start, which is already in frames. For example, a start at sample
                    // 132300 is frame 225, and with a disc start of 150 that gives 75. A track is
                    // flagged as having indices whenever its marker count is above zero.
                    sacd.SACD_Set2ChAreaTrack(track_counter, ((pq_track_start / CD_SAMPLES_PER_FRAME) - disc_start), pq_track_length / CD_SAMPLES_PER_FRAME, pq_no_indices > 0 ? true : false, sacd.SACD_ConvertDSDIFFToSACDTrackFlags(track_pre_emphasis), 0);

                    UInt16 index_counter;
                    for(index_counter = 0; index_counter < pq_no_indices; index_counter++)
                    {
                        UInt32 pq_index_location = 0;
                        sacd.SACD_DSDIFFGetIndex(this.m_2ch_em_handle, track_counter, index_counter, ref pq_index_location);

                        sacd.SACD_Set2ChAreaIndex(track_counter, (pq_index_location / CD_SAMPLES_PER_FRAME) - disc_start);
                    }
                }

                if(sacd.SACD_Set2ChAreaText() == false)
                {
                    string error_message = load_string_from_resource("IDS_2CH_TEXT_SETUP_FAILED") + "\n\n";
                    int error_length = 256;
                    StringBuilder error_string = new StringBuilder(error_length);
                    sacd.SACD_Get2ChAreaErrorStringEx(error_string, ref error_length);
                    error_message = error_message + error_string.ToString();
                    MessageBox.Show(error_message, load_string_from_resource("IDS_ERROR"));
                    sacd.SACD_DeleteDisc();
                    return;
                }

                two_channel_toc_size = sacd.SACD_Get2ChAreaTocSize();
                // The 2-channel area ends at 640 plus its track length; the TOC size is added
                // separately where the next area or the disc end is worked out.
                two_channel_area_length = START_OF_TRACK_AREA + two_channel_track_length;
            }


            UInt16 mch_toc_size = 0;
            uint start_area_multi = 0;
            uint track_area_two_start = 0;
            UInt32 end_of_area_two = 0;
            UInt32 area_two_length = 0;
            ushort channel_count = 0;

            if(m_multi_channel_area_check.Checked == true)
            {
                if(this.m_two_channel_area_check.Checked == true)
                {
                    // The multi-channel TOC starts after the 2-channel area and its TOC, rounded
                    // up to a multiple of 32 sectors. For example, 10640 + 20 = 10660 is rounded
                    // up to 10688, and the track area then starts 96 sectors later at 10784.
                    start_area_multi = two_channel_area_length + two_channel_toc_size;

                    if((start_area_multi % 32) != 0)
                    {
                        start_area_multi += 32 - (start_area_multi % 32);
                    }

                    track_area_two_start = start_area_multi + MAX_AREA_TOC_SIZE_LSN;
                }
                else
                {
                    // With no 2-channel area, the multi-channel area takes the standard positions:
                    // its TOC at 544 and its tracks at 640.
                    start_area_multi = START_OF_AREA_TOC1;
                    track_area_two_start = START_OF_TRACK_AREA;
                }

                channel_count = sacd.SACD_DSDIFFGetNoChannels(this.m_multi_ch_em_handle);
                // Same contract as the 2-channel call: the return value is the track area length,
                // 0 means failure, and missing_link_to_em stops the build quietly.
                area_two_length = sacd.SACD_SetMultiChAreaDataEx(FORMAT_DST_ENCODED, no_frames_mch, mch_track_offset, mch_no_tracks, track_area_two_start, (byte)channel_count, this.m_multi_chan_em_filepath.Text, ref missing_link_to_em);

                if(missing_link_to_em == true)
                {
                    sacd.SACD_DeleteDisc();
                    return;
                }

                if(area_two_length == 0)
                {
                    string error_message = load_string_from_resource("IDS_MCH_AREA_CONSTRUCTION") + "\n\n";
                    int error_length = 256;
                    StringBuilder error_string = new StringBuilder(error_length);
                    sacd.SACD_GetMultiChAreaErrorStringEx(error_string, ref error_length);
                    error_message = error_message + error_string.ToString();
                    MessageBox.Show(error_message, load_string_from_resource("IDS_ERROR"));
                    sacd.SACD_DeleteDisc();
                    return;
                }

                UInt32 disc_start = sacd.SACD_DSDIFFGetDiscStart(this.m_multi_ch_em_handle);
                
                byte track_counter;
                for(track_counter = 0; track_counter < mch_no_tracks; track_counter++)
                {
                    UInt32 pq_track_start = 0;
                    UInt32 pq_track_length = 0;
                    UInt16 pq_no_indices = 0;
                    UInt16 track_pre_emphasis = 0;

                    sacd.SACD_DSDIFFGetTrackInfo(this.m_multi_ch_em_handle, track_counter, ref pq_track_start, ref pq_track_length, ref pq_no_indices, ref track_pre_emphasis);

                    sacd.SACD_SetMultiChAreaTrack(track_counter, (pq_track_start / CD_SAMPLES_PER_FRAME) - disc_start, pq_track_length / CD_SAMPLES_PER_FRAME, pq_no_indices > 0 ? true : false, sacd.SACD_ConvertDSDIFFToSACDTrackFlags(track_pre_emphasis), 0);

                    UInt16 index_counter;
                    for(index_counter = 0; index_counter < pq_no_indices; index_counter++)
                    {
                        UInt32 pq_index_location = 0;
                        sacd.SACD_DSDIFFGetIndex(this.m_multi_ch_em_handle, track_counter, index_counter, ref pq_index_location);

                        sacd.SACD_SetMultiChAreaIndex(track_counter, (pq_index_location / CD_SAMPLES_PER_FRAME) - disc_start);
                    }
                }

                if(sacd.SACD_SetMultiChAreaText() == false)
                {
                    string error_message = load_string_from_resource("IDS_MCH_TEXT_SETUP_FAILED") + "\n\n";
                    int error_length = 256;
                    StringBuilder error_string = new StringBuilder(error_length);
                    sacd.SACD_GetMultiChAreaErrorStringEx(error_string, ref error_length);
                    error_message = error_message + error_string.ToString();
                    MessageBox.Show(error_message, load_string_from_resource("IDS_ERROR"));
                    sacd.SACD_DeleteDisc();
                    return;
                }

                mch_toc_size = sacd.SACD_GetMultiChAreaTocSize();
                // The end of the multi-channel track area is also rounded up to a multiple of 32
                // sectors; this is where its closing TOC goes.
                end_of_area_two = track_area_two_start + area_two_length;

                if((end_of_area_two % 32) != 0)
                {
                    end_of_area_two += 32 - (end_of_area_two % 32);
                }
            }


            // The master TOC is given the start, length and TOC size of each area. The 2-channel
            // TOC start is 544 when that area is used, otherwise 0.
            sacd.SACD_SetMasterDiscLinks(((this.m_two_channel_area_check.Checked == true) ? START_OF_AREA_TOC1 : 0), two_channel_area_length, two_channel_toc_size, start_area_multi, end_of_area_two, mch_toc_size);

            if(sacd.SACD_SetMasterText() == false)
            {
                string error_message = load_string_from_resource("IDS_MASTER_TEXT_SETUP_FAILED") + "\n\n";

                int error_length = 256;
                StringBuilder error_string = new StringBuilder(error_length);
                sacd.SACD_GetMasterErrorStringEx(error_string, ref error_length);
                error_message = error_message + error_string.ToString();
                MessageBox.Show(error_message, load_string_from_resource("IDS_ERROR"));
                sacd.SACD_DeleteDisc();
                return;
            }

            uint disc_length = 0;

            // The disc length runs to the end of the last area's closing TOC. Continuing the
            // example above with a 30000-sector multi-channel track area: 10784 + 30000 = 40784,
            // already a multiple of 32, plus the multi-channel TOC size.
            if(this.m_multi_channel_area_check.Checked == true)
            {
                disc_length = end_of_area_two + mch_toc_size;
            }
            else
            {
                disc_length = two_channel_area_length + two_channel_toc_size;
            }

            String file_name_string = "";

			// A fixed file name on drive d: is used only when writing to disk. Dual-area discs
			// share one name; a 2-channel-only disc's name depends on its packet format. For tape
			// the name stays empty.
			if( DVD_option == false )
			{
				if( this.m_multi_channel_area_check.Checked == true )
				{
					file_name_string = "d:\\sacddualarea.sacd";
				}
				else
				{
					switch( packet_format )
					{
						case FORMAT_3_IN_14:
						{
							file_name_string = "d:\\sacd14.sacd";
							break;
						}
						case FORMAT_3_IN_16:
						{
							file_name_string = "d:\\sacd16.sacd";
							break;
						}
						case FORMAT_DST_ENCODED:
						{
							file_name_string = "d:\\sacdDST.sacd";
							break;
						}
					}
				}
			}

            // The disc length is checked against the chosen disc type before anything is written.
            if(sacd.SACD_VerifyDiscTypeSelection(disc_length) == false)
            {
                sacd.SACD_DeleteDisc();
                return;
            }

            // Fixed placeholder texts are written into the ID sectors.
            String project_name = "<Project Name>";
            String contents = "<Contents>";
            String customer = "<Customer specific details>";
            String authoring = "<Authoring specific details>";

			// start a dvd progress bar
		    sacd.SACD_OpenProgressDialog(disc_length , two_channel_toc_size , two_channel_track_length , mch_toc_size , area_two_length);

            uint written_length = 0;
            String log_filename = "";
            bool areas_written = false;

        	// The && chain writes the header sectors and filemarks, then the file system area and
        	// master TOC, then pads up to the first area TOC at 544. It stops at the first step
        	// that fails. written_length follows the current sector, and each padding call fills
        	// the gap up to the next fixed address.
        	if( sacd.SACD_ImageFileOpen( file_name_string, DVD_option, this.m_setting_tape_empty_check_menu.Checked, this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked ) == true &&
		    	sacd.SACD_ImageFileWriteVOL1Sector() == true &&
		    	sacd.SACD_ImageFileWriteHDR1DVDIDSector() == true &&
		    	sacd.SACD_ImageFileWriteFilemark() == true &&
		    	sacd.SACD_ImageFileWriteDVDIDSectors( disc_length, project_name, contents, customer, authoring )  == true &&
		    	sacd.SACD_ImageFileWriteFilemark() == true &&
		    	sacd.SACD_ImageFileWriteEOF1DVDIDSector() == true &&
        		sacd.SACD_ImageFileWriteFilemark() == true &&
		    	sacd.SACD_ImageFileWriteHDR1DVDIMAGESector() == true &&
        		sacd.SACD_ImageFileWriteFilemark() == true &&
	        // start of the actual dvd-video specific part
		    	sacd.SACD_ImageFileWriteFileSystemArea(ref written_length) == true &&
		    	sacd.SACD_ImageFileWriteMasterTocArea(ref written_length) == true &&
        		sacd.SACD_ImageFileWritePaddingSectors(ref written_length, (START_OF_AREA_TOC1 - written_length)) == true )
		    {
                // The 2-channel area comes first: its TOC, padding up to 640, the track data, then
                // a second copy of its TOC after the tracks.
                if (this.m_two_channel_area_check.Checked == true)
                {
                    if (sacd.SACD_ImageFileWrite2ChAreaToc(ref written_length) == true &&
                        sacd.SACD_ImageFileWritePaddingSectors(ref written_length, (START_OF_TRACK_AREA - written_length)) == true)
                    {
                        // now send the track data
                        if (this.m_format_3_in_14.Checked == true ||
                            this.m_format_3_in_16.Checked == true)
                        {
                            // For the 3-in-14 and 3-in-16 formats the track writer is given a log
                            // file path; an empty name is passed for DST.
                            log_filename = "c:\\overs_log.log";
                        }

                        // If the edit master link went missing during the write, the closing TOC
                        // is skipped, but the area still counts as written.
                        if (sacd.SACD_ImageFileWrite2ChTrackArea(ref written_length, packet_format, no_frames_2ch, ref missing_link_to_em,
                              this.m_two_chan_em_filepath.Text, IntPtr.Zero, log_filename) == true &&
                            (missing_link_to_em == true ||
                            sacd.SACD_ImageFileWrite2ChAreaToc(ref written_length) == true))
                        {
                            areas_written = true;

                            // A multi-channel area following the 2-channel area needs padding to
                            // its TOC start, its TOC, padding up to its track start, and then its
                            // tracks, all at the addresses worked out earlier.
                            if (this.m_multi_channel_area_check.Checked == true && missing_link_to_em == false)
                            {
                                // now write the Multi channel area
                                areas_written = sacd.SACD_ImageFileWritePaddingSectors(ref written_length, (start_area_multi - written_length)) == true &&
                                    sacd.SACD_ImageFileWriteMultiChAreaToc(ref written_length) == true &&
                                    sacd.SACD_ImageFileWritePaddingSectors(ref written_length, (track_area_two_start - written_length)) == true &&
                                    sacd.SACD_ImageFileWriteMultiChTrackArea(ref written_length, FORMAT_DST_ENCODED, no_frames_mch, (byte)channel_count, ref missing_link_to_em,
                                    this.m_multi_chan_em_filepath.Text, IntPtr.Zero) == true;

                                // write 0's until we get to the end of the disc
                                if (areas_written == true && missing_link_to_em == false)
                                {
                                    // After the tracks, zeros are written up to the next multiple
                                    // of 32 sectors, and the closing multi-channel TOC goes there,
                                    // matching the rounding used for end_of_area_two.
                                    uint temp_disc_length = written_length;
                                    if ((written_length % 32) != 0)
                                    {
                                        temp_disc_length = written_length + (32 - (written_length % 32));
                                    }

                                    areas_written = sacd.SACD_ImageFileWritePaddingSectors(ref written_length, temp_disc_length - written_length) == true &&
                                        sacd.SACD_ImageFileWriteMultiChAreaToc(ref written_length) == true;
                                }
                            }

                            // Only a complete write is padded to the end of the sector.
                            if (areas_written == true && missing_link_to_em == false)
                            {
                                areas_written = sacd.SACD_ImageFilePadToEndOfSector();
                            }
                        }
                    }
                }
                else
                {
                    // A multi-channel-only disc writes its TOC at 544, pads to 640, writes the
                    // tracks, then pads to a multiple of 32 and writes the closing TOC.
                    if (sacd.SACD_ImageFileWriteMultiChAreaToc(ref written_length) == true &&
                        sacd.SACD_ImageFileWritePaddingSectors(ref written_length, (START_OF_TRACK_AREA - written_length)) == true &&
                        sacd.SACD_ImageFileWriteMultiChTrackArea(ref written_length, FORMAT_DST_ENCODED, no_frames_mch, (byte)channel_count, ref missing_link_to_em,
                              this.m_multi_chan_em_filepath.Text, IntPtr.Zero) == true)
                    {
                        areas_written = true;

                        // write 0's until we get to the end of the disc
                        if (missing_link_to_em == false)
                        {
                            uint temp_disc_length = written_length;
                            if ((written_length % 32) != 0)
                            {
                                temp_disc_length = written_length + (32 - (written_length % 32));
                            }

                            areas_written = sacd.SACD_ImageFileWritePaddingSectors(ref written_length, temp_disc_length - written_length) == true &&
                                sacd.SACD_ImageFileWriteMultiChAreaToc(ref written_length) == true &&
                                sacd.SACD_ImageFilePadToEndOfSector() == true;
                        }
                    }
                }
            }

            // The trailer filemarks and end sector are written only after a complete write. A
            // missing edit master link skips them, and the file is still closed as successful.
            if (areas_written == true &&
                (missing_link_to_em == true ||
                (sacd.SACD_ImageFileWriteFilemark() == true &&
                sacd.SACD_ImageFileWriteEOF1DVDIMAGESector() == true &&
                sacd.SACD_ImageFileWriteFilemark() == true)))
            {
                sacd.SACD_ImageFileClose(true);
                // An image file on disk from a build whose edit master went missing is deleted.
                if (DVD_option == false && missing_link_to_em == true)
                {
                    File.Delete(file_name_string);
                }

                if (log_filename != "")
                {
                    try
                    {
                        // The log path is kept only if the file can be opened, so the report steps
                        // below look only at a log that exists.
                        File.OpenRead(log_filename).Close();
                    }
                    catch
                    {
                        log_filename = "";
                    }
                }

                // write out a CM report
                string over_file = "c:\\SACD Author\\";

                // Reports go under "c:\SACD Author\<project name>\", which is why the project name
                // must be usable as a folder name.
                over_file += this.m_project_name.Text;

                String file_name_specific = over_file + "\\sacd_cm_overs.htm";

                over_file += "\\sacd_cm_report";

                bool file_is_new = false;
                uint extender = 0;

                // Picks the first unused report name, counting up from 0. For example, if
                // sacd_cm_report0.htm and sacd_cm_report1.htm exist, this one becomes
                // sacd_cm_report2.htm.
                while (file_is_new == false)
                {
                    String consider_file = over_file + extender + ".htm";

                    if (File.Exists(consider_file) == false)
                    {
                        over_file = consider_file;
                        file_is_new = true;
                    }
                    else
                    {
                        extender++;
                    }
                }

                if (log_filename != "")
                {
                    // The overs report uses the 2-channel edit master's disc start, because the
                    // log is only produced for the 2-channel 3-in-14 and 3-in-16 formats.
                    sacd.SACD_CreateOversReport(log_filename, file_name_specific, sacd.SACD_DSDIFFGetDiscStart(this.m_2ch_em_handle));
                }

                bool report_success;
                if (missing_link_to_em == false)
                {
                    report_success = sacd.SACD_CreateCMReport(over_file, log_filename != "");
                }
                else
                {
                    report_success = false;
                }

                bool signal_finished = missing_link_to_em;
                // The progress dialog is polled until the native side signals that it is finished;
                // when the edit master link went missing, polling is skipped.
                while (signal_finished == false)
                {
                    sacd.SACD_PollProgressDialog(disc_length, ref signal_finished);
                }

                if (report_success == true)
                {
                    sacd.SACD_ViewCMReport(over_file);
                }

                sacd.SACD_CloseProgressDialog();
                sacd.SACD_DeleteDisc();

                return;
            }

            // we got here because of an error
            sacd.SACD_ImageFileClose(false);
            // Any failed step ends here. A partial image file on disk is deleted, and the native
            // error text is shown.
            if (DVD_option == false)
            {
                File.Delete(file_name_string);
            }

            string error_text = load_string_from_resource("IDS_IMAGE_FILE_CREATION_FAILED") + "\n\n";

            int err_length = 256;
            StringBuilder err_string = new StringBuilder(err_length);
            sacd.SACD_GetImageFileErrorStringEx(err_string, ref err_length);
            error_text = error_text + err_string.ToString();
            MessageBox.Show(error_text);
            sacd.SACD_CloseProgressDialog();
            sacd.SACD_DeleteDisc();
        }

        /// <summary>
        /// Checks that the project name can be used as a report folder name. Trailing spaces are
        /// removed in place, and a name that is then empty, or that ends in "..", is refused with a
        /// message.
        /// </summary>
        private bool enforce_valid_project_name()
        {
            // first of all shave any trailing space characters from the project name
            while (this.m_project_name.Text.EndsWith(" ") == true)
            {
                // TrimEnd removes every trailing space at once, so the loop body runs a single
                // time for any name that ends in spaces.
                this.m_project_name.Text = this.m_project_name.Text.TrimEnd(new char[] { ' ' });
            }

            if (this.m_project_name.Text.Equals(""))
            {
                MessageBox.Show(load_string_from_resource("IDS_MISSING_PROJECT_NAME"), load_string_from_resource("IDS_ERROR"));
                return false;
            }
            else
            {
                if (this.m_project_name.Text.EndsWith("..") == true)
                {
                    MessageBox.Show(load_string_from_resource("IDS_PROJECT_NAME_END_WITH_2DOTS"), load_string_from_resource("IDS_ERROR"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Makes sure the text used for the CM is saved as an MTS file, or discarded, before
        /// writing. It returns false when the user cancels, or when the chosen save, reset or
        /// reload fails.
        /// </summary>
        private bool enforce_save_as_mts_pre_cm_write()
        {
            bool modified_stt_state = sacd.SACD_IsSttDataModified();

            // With no text file: an unmodified state passes. Modified text is either saved as a
            // new MTS file (Yes), discarded with a full reset (No), or the write is cancelled.
            if (this.m_stt_filepath.Text == "")
            {
                if (modified_stt_state == true)
                {
                    DialogResult result = MessageBox.Show(load_string_from_resource("IDS_UNSAVED_TEXT_CREATE_CM1"), load_string_from_resource("IDS_SACD_MESSAGE_BOX_CAPTION"), MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Yes)
                    {
                        return save_stt_file("", true);
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                    else
                    {
                        return sacd.SACD_ResetSttData(RESET_ALL);
                    }
                }

                return true;
            }

            StringBuilder filespec = new StringBuilder(this.m_stt_filepath.Text);
            // The last three characters of the path are taken as the extension and compared with
            // "MTS" ignoring case, so "disc.stt" is not accepted and "disc.mts" is.
            filespec.Remove(0, filespec.Length - 3);

            if (filespec.ToString().ToUpper() != "MTS")
            {
                DialogResult  result = MessageBox.Show(load_string_from_resource("IDS_UNSAVED_TEXT_CREATE_CM2"), load_string_from_resource("IDS_SACD_MESSAGE_BOX_CAPTION"), MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes)
                {
                    // The offered name swaps the last three characters for "mts"; for example
                    // "C:\text\disc.stt" becomes "C:\text\disc.mts".
                    StringBuilder default_file = new StringBuilder(this.m_stt_filepath.Text);
                    default_file.Remove(default_file.Length - 3, 3);
                    default_file.Append("mts");
                    return save_stt_file(default_file.ToString(), true);
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    bool ok = sacd.SACD_ResetSttData(RESET_ALL);

                    if (ok == true)
                    {
                        // Resetting the text also clears the path, so the image is written with no
                        // text file at all.
                        this.m_stt_filepath.Text = "";
                    }

                    return ok;
                }
            }

            if (modified_stt_state == true)
            {
                DialogResult result = MessageBox.Show(load_string_from_resource("IDS_UNSAVED_TEXT_CREATE_CM3"), load_string_from_resource("IDS_SACD_MESSAGE_BOX_CAPTION"), MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes)
                {
                    // For an MTS file with unsaved edits: Yes saves in place, No reloads the file
                    // and drops the edits, and Cancel stops the write.
                    return sacd.SACD_SaveSttFile(this.m_stt_filepath.Text);
                }
                else if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    return sacd.SACD_LoadSttFile(this.m_stt_filepath.Text);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs for every close request, from the window's close button or from Exit. Cancelling
        /// can_close keeps the window open.
        /// </summary>
        private void on_closing_app( object sender, System.ComponentModel.CancelEventArgs e )
        {
            if( can_close() == false )
            {
                e.Cancel = true;
            }

            // The window size, the tape-empty setting and the marker view mode are written back on
            // every pass through this handler.
            serialise_client_size();
            serialise_empty_tape_check_setting();

            //  only serialise if the L1 of a dualdisc menu item is enabled
            if( this.m_setting_L1_of_DL_to_2nd_AIT_drive.Enabled == true )
            {
                serialise_second_AIT_setting();
            }

            serialise_marker_time_view_mode();
            return;
        }

        /// <summary>
        /// Each mouse-over handler puts a localised hint in the status bar; each matching leave
        /// handler clears it.
        /// </summary>
        private void on_mouse_over_two_chan_em_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_2CH_EM_FILEPATH" );
        }

        private void on_mouse_leave_two_chan_em_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_two_chan_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_2CH_EM_LOCATE" );
        }

        private void on_mouse_leave_two_chan_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_multi_channel_em_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_MCH_EM_FILEPATH" );
        }

        private void on_mouse_leave_multi_channel_em_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_multi_chan_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_MCH_EM_LOCATE" );
        }

        private void on_mouse_leave_multi_chan_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_two_chan_pq_view( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_2CH_PQVIEW" );
        }

        private void on_mouse_leave_two_chan_pq_view( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_multi_chan_pq_view( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_MCH_PQVIEW" );
        }

        private void on_mouse_leave_multi_chan_pq_view( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_two_chan_advanced( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_2CH_ADVANCED" );
        }

        private void on_mouse_leave_two_chan_advanced( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_multi_chan_advanced( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_MCH_ADVANCED" );
        }

        private void on_mouse_leave_multi_chan_advanced( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_dst_encoded_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_DST_RADIO" );
        }

        private void on_mouse_leave_dst_encoded_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_3_in_14_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_3_IN_14_RADIO" );
        }

        private void on_mouse_leave_3_in_14_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_3_in_16_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_3_IN_16_RADIO" );
        }

        private void on_mouse_leave_3_in_16_radio( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_stt_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_STT_FILEPATH" );
        }

        private void on_mouse_leave_stt_filepath( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_stt_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_STT_LOCATE" );
        }

        private void on_mouse_leave_stt_locate_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_stt_master_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_STT_MASTER" );
        }

        private void on_mouse_leave_stt_master_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_stt_two_chan_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_STT_2CH" );
        }

        private void on_mouse_leave_stt_two_chan_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_stt_multi_chan_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_STT_MCH" );
        }

        private void on_mouse_leave_stt_multi_chan_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_hybrid_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_HYBRID" );
        }

        private void on_mouse_leave_hybrid_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_single_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_SINGLE" );
        }

        private void on_mouse_leave_single_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_dual_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_DUAL" );
        }

        private void on_mouse_leave_dual_check( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        private void on_mouse_over_create_cm_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_CREATE_CM" );
        }

        private void on_mouse_leave_create_cm_button( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }

        /// <summary>
        /// Saves the text data under a name chosen in the save dialog, with the STT filter and no
        /// default name.
        /// </summary>
        private void on_save_STT_file( object sender, System.EventArgs e )
        {
            save_stt_file( "", false );
        }

        private void on_mouse_over_project_name_edit( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = this.load_string_from_resource( "IDS_OVER_PROJECT_NAME" );
        }

        private void on_mouse_leave_project_name_edit( object sender, System.EventArgs e )
        {
            this.m_status_bar.Text = "";
        }


        /// <summary>
        /// Lays the panels out again for the new client size. The two area boxes each take about
        /// half the width, the other boxes follow their widths and positions, and the fixed offsets
        /// keep room for the logos above. At the designed 600 x 476 this gives 290 x 312 for the
        /// 2-channel box and a height of 208 for the multi-channel box.
        /// </summary>
        protected override void OnResize( System.EventArgs ea )
        {
            base.OnResize( ea );

            int cx = this.ClientSize.Width;
            int cy = this.ClientSize.Height;
            
            // The 2-channel box is half the width minus 10, and the height minus 164. The 164
            // leaves room for the logos above and the project box and status bar below.
            this.m_two_channel_area.Size = new System.Drawing.Size( (int)( cx * 0.5 ) -10, cy - 89 - 75 );

            // Path boxes and list views leave 98 pixels for the buttons on their right; each
            // button sits 8 pixels after its path box.
            this.m_two_chan_em_filepath.Size = new System.Drawing.Size( this.m_two_channel_area.Size.Width - 98, this.m_two_chan_em_filepath.Size.Height );
            this.m_two_chan_em_locate.Location = new System.Drawing.Point( this.m_two_chan_em_filepath.Location.X + this.m_two_chan_em_filepath.Size.Width + 8, this.m_two_chan_em_locate.Location.Y );

            this.m_two_chan_pq_list_view.Size = new System.Drawing.Size( this.m_two_channel_area.Size.Width - 98, this.m_two_channel_area.Size.Height - 200 );

            this.m_two_chan_advanced.Location = new System.Drawing.Point( this.m_two_chan_em_filepath.Location.X + this.m_two_chan_em_filepath.Size.Width + 8, this.m_two_chan_advanced.Location.Y );

            this.m_two_chan_format.Size = new System.Drawing.Size( this.m_two_channel_area.Size.Width - 32, this.m_two_chan_format.Size.Height );
            this.m_two_chan_format.Location = new System.Drawing.Point( this.m_two_chan_format.Location.X, this.m_two_channel_area.Height - 95 );

            this.m_project_box.Size = new System.Drawing.Size( this.m_two_channel_area.Size.Width, this.m_project_box.Size.Height );
            this.m_project_box.Location = new System.Drawing.Point( this.m_two_channel_area.Location.X, this.m_two_channel_area.Location.Y + this.m_two_channel_area.Height + 8 );

            this.m_project_name.Size = new System.Drawing.Size( this.m_project_box.Size.Width - 95, this.m_project_name.Size.Height );
 
            // The multi-channel box is 104 pixels shorter than the 2-channel box (cy - 268
            // compared with cy - 164), leaving room for the STT box below it.
            this.m_multi_channel_area.Size = new System.Drawing.Size( (int)( cx * 0.5 ) -10, cy - 193 - 75 );
            this.m_multi_channel_area.Location = new System.Drawing.Point( this.m_two_channel_area.Location.X + this.m_two_channel_area.Size.Width + 8, this.m_multi_channel_area.Location.Y );

            this.m_multi_chan_em_filepath.Size = new System.Drawing.Size( this.m_multi_channel_area.Size.Width - 98, this.m_multi_chan_em_filepath.Size.Height );
            this.m_multi_chan_em_locate.Location = new System.Drawing.Point( this.m_multi_chan_em_filepath.Location.X + this.m_multi_chan_em_filepath.Size.Width + 8, this.m_multi_chan_em_locate.Location.Y );

            this.m_multi_chan_pq_list_view.Size = new System.Drawing.Size( this.m_multi_channel_area.Size.Width - 98, this.m_multi_channel_area.Size.Height - 96 );

            this.m_multi_chan_advanced.Location = new System.Drawing.Point( this.m_multi_chan_em_filepath.Location.X + this.m_multi_chan_em_filepath.Size.Width + 8, this.m_multi_chan_advanced.Location.Y );

            this.m_stt_file.Size = new System.Drawing.Size( this.m_multi_channel_area.Size.Width, this.m_stt_file.Size.Height );
            this.m_stt_file.Location = new System.Drawing.Point( this.m_two_channel_area.Location.X + this.m_two_channel_area.Size.Width + 8, this.m_multi_channel_area.Location.Y + this.m_multi_channel_area.Height + 8 );

            this.m_stt_filepath.Size = new System.Drawing.Size( this.m_stt_file.Size.Width - 98, this.m_stt_filepath.Size.Height );
            this.m_stt_file_locate.Location = new System.Drawing.Point( this.m_stt_filepath.Location.X + this.m_stt_filepath.Size.Width + 8, this.m_stt_file_locate.Location.Y );

            // The disc type box is 120 pixels narrower than the STT box, leaving room for the
            // Create CM button beside it. At a width of 192 or less the three radios use fixed
            // compact positions.
            this.m_disc_type.Size = new System.Drawing.Size( this.m_stt_file.Size.Width - 120, this.m_disc_type.Size.Height );
            this.m_disc_type.Location = new System.Drawing.Point( this.m_two_channel_area.Location.X + this.m_two_channel_area.Size.Width + 8, this.m_stt_file.Location.Y + this.m_stt_file.Height + 8 );
            int slack_in_disc_box;
            if( this.m_disc_type.Size.Width <= 192 )
            {
                this.m_hybrid_type.Location = new System.Drawing.Point( 8, this.m_hybrid_type.Location.Y );
                this.m_single_type.Location = new System.Drawing.Point( 64, this.m_single_type.Location.Y );
                this.m_dual_type.Location = new System.Drawing.Point( 120, this.m_dual_type.Location.Y );
            }
            else
            {
                this.m_hybrid_type.Location = new System.Drawing.Point( 16, this.m_hybrid_type.Location.Y );
                // Otherwise the leftover width is shared out: Hybrid stays at 16, Dual is set 16
                // from the right edge, and Single is placed half the leftover to the right of
                // Hybrid.
                slack_in_disc_box = this.m_disc_type.Size.Width - this.m_hybrid_type.Location.X - this.m_hybrid_type.Size.Width - 16 - this.m_dual_type.Size.Width - this.m_single_type.Size.Width;
                this.m_single_type.Location = new System.Drawing.Point( 16 + this.m_hybrid_type.Size.Width + slack_in_disc_box/2, this.m_single_type.Location.Y );
                this.m_dual_type.Location = new System.Drawing.Point( this.m_disc_type.Size.Width - this.m_dual_type.Size.Width - 16, this.m_dual_type.Location.Y );
            }

            int slack_in_stt_box;
            int slack_in_stt_option_group;

            // Below a width of 288 the three STT buttons keep a 16 pixel margin around their 224
            // pixels, and the space left is split evenly between the two gaps. For example, at a
            // width of 280 the slack is 24, giving gaps of 12, so the 2-channel button moves to 92
            // and the multi-channel button to 176. From 288 up they return to their designed
            // positions.
            if( this.m_stt_file.Size.Width < 288 )
            {
                slack_in_stt_box = this.m_stt_file.Size.Width - 224 - 32;
                if( slack_in_stt_box >= 2 )
                {
                    slack_in_stt_option_group = slack_in_stt_box / 2;
                    this.m_stt_two_channel.Location = new System.Drawing.Point( this.m_stt_master.Location.X + this.m_stt_master.Size.Width + slack_in_stt_option_group, this.m_stt_two_channel.Location.Y );
                    this.m_stt_multi_channel.Location = new System.Drawing.Point( this.m_stt_two_channel.Location.X + this.m_stt_two_channel.Size.Width + slack_in_stt_option_group, this.m_stt_multi_channel.Location.Y );
                }
            }
            else if( this.m_stt_two_channel.Location.X != 96 )
            {
                this.m_stt_two_channel.Location = new System.Drawing.Point( 96, this.m_stt_two_channel.Location.Y );
                this.m_stt_multi_channel.Location = new System.Drawing.Point( 184, this.m_stt_multi_channel.Location.Y );
            }
            // The whole form is invalidated so the right-aligned logos are drawn again at their
            // new places.
            this.Invalidate();
		}

        /// <summary>
        /// The reset handlers clear the native text for the parts named by the mask; RESET_ALL
        /// covers all three.
        /// </summary>
        private void on_reset_all_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_ResetSttData( RESET_ALL );
            return;
        }

        private void on_reset_master_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_ResetSttData( RESET_MASTER );
            return;
        }

        private void on_reset_2ch_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_ResetSttData( RESET_2CHANNEL );
            return;
        }

        private void on_reset_mch_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_ResetSttData( RESET_MCHANNEL );
            return;
        }

        /// <summary>
        /// true copies the multi-channel text to the 2-channel area, and false copies the other
        /// way, matching the two menu items.
        /// </summary>
        private void on_copy_mch_to_2ch_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_CopyChannelGroup( true );
            return;
        }

        private void on_copy_2ch_to_mch_stt( object sender, System.EventArgs e )
        {
            sacd.SACD_CopyChannelGroup( false );
            return;
        }

        //  only lets the project file type of this assembly be created when a project file is read
        private sealed class ProjectFileBinder : SerializationBinder
        {
            /// <summary>
            /// Called for each type named in the stream. Only the exact full name of
            /// SacdAuthoringOb is allowed; any other name throws a SerializationException, which
            /// on_load_project catches and reports as a file that could not be loaded.
            /// </summary>
            public override Type BindToType( string assemblyName, string typeName )
            {
                Type project_type = typeof( SacdAuthoringOb );

                if( typeName != project_type.FullName )
                {
                    throw new SerializationException( "Unexpected type in project file: " + typeName );
                }

                return project_type;
            }
        }

        /// <summary>
        /// Loads a saved project: edit master paths, text file path, disc type and frame format.
        /// Unsaved text changes are handled first, and Cancel there aborts the load.
        /// </summary>
        private void on_load_project( object sender, System.EventArgs e )
        {
            if( mop_up_sacd_stt_unsaved_changes() == false )
            {
                return;
            }

            OpenFileDialog o_dialog = new OpenFileDialog();
            o_dialog.Filter = load_string_from_resource( "IDS_CMC_FILTER" );

            if( o_dialog.ShowDialog() == DialogResult.OK )
            {
                IFormatter formatter = new BinaryFormatter();
                formatter.Binder = new ProjectFileBinder();
                // The file is opened read-only, and other readers are allowed while it is open.
                Stream stream = new FileStream( o_dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                SacdAuthoringOb sacd_ob;
                try
                {
                    sacd_ob = (SacdAuthoringOb) formatter.Deserialize( stream );
                }
                catch
                {
                    // A corrupt project or a file of another type loads nothing, and the open
                    // project keeps its name.
                    stream.Close();
                    MessageBox.Show( this, o_dialog.FileName + this.load_string_from_resource( "IDS_COULD_NOT_BE_LOADED" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    return;
                }

                // Only a project that loaded is recorded as the current path and shown in the
                // title.
                this.m_cmc_filepath = o_dialog.FileName;
                this.Text = load_string_from_resource( "IDS_APP_TITLE" );
                this.Text = this.Text + " - [" + m_cmc_filepath + "]";

                // The area checkboxes are set straight from whether each path is empty, without
                // the pairing that on_2_channel_area and on_multi_channel_area apply.
                if( sacd_ob.m_mch_em_filepath != "" )
                {
                    this.m_multi_channel_area_check.Checked = true;
                    multi_chan_area_check( true );
                }
                else
                {
                    this.m_multi_channel_area_check.Checked = false;
                    multi_chan_area_check( false );
                }

                if( sacd_ob.m_2ch_em_filepath != "" )
                {
                    this.m_two_channel_area_check.Checked = true;
                    two_chan_area_check( true );
                }
                else
                {
                    this.m_two_channel_area_check.Checked = false;
                    two_chan_area_check( false );
                }

                // Each path is opened again and checked through the log method. An empty path
                // closes any file still open from the previous project.
                if( sacd_ob.m_2ch_em_filepath != "" )
                {
                    log_2ch_EM( sacd_ob.m_2ch_em_filepath, true );
                }
                else if( this.m_2ch_em_handle != IntPtr.Zero )
                {
                    sacd.SACD_CloseDSDIFF( this.m_2ch_em_handle );
                    this.m_2ch_em_handle = IntPtr.Zero;
                    if( this.m_2ch_properties_form != null )
                    {
                        this.m_2ch_properties_form.new_edit_master( this.m_2ch_em_handle );
                    }
                    this.m_two_chan_em_filepath.Text = "";
                    this.m_two_chan_pq_list_view.Items.Clear();
                }

                if( sacd_ob.m_mch_em_filepath != "" )
                {
                    log_mch_EM( sacd_ob.m_mch_em_filepath, true );
                }
                else if( this.m_multi_ch_em_handle != IntPtr.Zero )
                {
                    sacd.SACD_CloseDSDIFF( this.m_multi_ch_em_handle );
                    this.m_multi_ch_em_handle = IntPtr.Zero;
                    if( this.m_mch_properties_form != null )
                    {
                        this.m_mch_properties_form.new_edit_master( this.m_multi_ch_em_handle );
                    }
                    this.m_multi_chan_em_filepath.Text = "";
                    this.m_multi_chan_pq_list_view.Items.Clear();
                }

                // The text path is restored even if the load then fails; the error names that
                // path.
                this.m_stt_filepath.Text = sacd_ob.m_stt_filepath;
                if( ( this.m_stt_filepath.Text != "" ) &&
                    ( sacd.SACD_LoadSttFile( this.m_stt_filepath.Text ) == false ) )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_THE_STT_FILE" ) + this.m_stt_filepath.Text + this.load_string_from_resource( "IDS_COULD_NOT_BE_LOADED" ), this.load_string_from_resource( "IDS_ERROR" ) );
                }

                // Exactly one disc type radio is checked when the stored value is one of the three
                // codes.
                this.m_hybrid_type.Checked = ( sacd_ob.m_disc_type == CM_HYBRID_DISC_TYPE );
                this.m_single_type.Checked = ( sacd_ob.m_disc_type == CM_SINGLE_DISC_TYPE );
                this.m_dual_type.Checked = ( sacd_ob.m_disc_type == CM_DUAL_DISC_TYPE );

                // A stored format that matches none of the three codes leaves the format radios as
                // they were.
                switch( sacd_ob.m_frame_format )
                {
                    case FORMAT_DST_ENCODED:
                    {
                        this.m_format_dst.Checked = true;
                        break;
                    }
                    case FORMAT_3_IN_14:
                    {
                        this.m_format_3_in_14.Checked = true;
                        break;
                    }
                    case FORMAT_3_IN_16:
                    {
                        this.m_format_3_in_16.Checked = true;
                        break;
                    }
                }

                stream.Close();
            }

			return;
        }

        /// <summary>
        /// Saves the project to its current path, asking for one only the first time. The text-save
        /// prompt's result is not checked here, so a Cancel there does not stop the project save.
        /// </summary>
        private void on_save_project( object sender, System.EventArgs e )
        {
            mop_up_sacd_stt_unsaved_changes();

            if( this.m_cmc_filepath == "" )
            {
                SaveFileDialog s_dialog = new SaveFileDialog();
                s_dialog.Filter = load_string_from_resource( "IDS_CMC_FILTER" );
                DialogResult result = s_dialog.ShowDialog();

                if( result == DialogResult.OK )
                {
                    this.m_cmc_filepath = s_dialog.FileName;
                    this.Text = load_string_from_resource( "IDS_APP_TITLE" );
                    this.Text = this.Text + " - [" + m_cmc_filepath + "]";
                }
                else if( result == DialogResult.Cancel )
                {
                    return;
                }
            }

            save_configuration();
        }

        /// <summary>
        /// Always asks for a new path; Cancel keeps the old path and saves nothing. On OK the new
        /// path becomes current and the project is written there.
        /// </summary>
        private void on_save_project_as( object sender, System.EventArgs e )
        {
            mop_up_sacd_stt_unsaved_changes();

            SaveFileDialog s_dialog = new SaveFileDialog();
            s_dialog.Filter = load_string_from_resource( "IDS_CMC_FILTER" );
            DialogResult result = s_dialog.ShowDialog();

            if( result == DialogResult.OK )
            {
                this.m_cmc_filepath = s_dialog.FileName;
                this.Text = load_string_from_resource( "IDS_APP_TITLE" );
                this.Text = this.Text + " - [" + m_cmc_filepath + "]";
            }
            else if( result == DialogResult.Cancel )
            {
                return;
            }

            save_configuration();
        }

        /// <summary>
        /// Copies the window's current choices into a SacdAuthoringOb and writes it over
        /// m_cmc_filepath with BinaryFormatter. on_load_project reads the same fields back.
        /// </summary>
        private void save_configuration()
        {
            SacdAuthoringOb sacd_ob = new SacdAuthoringOb();

            sacd_ob.m_2ch_em_filepath = this.m_two_chan_em_filepath.Text;
            sacd_ob.m_mch_em_filepath = this.m_multi_chan_em_filepath.Text;
            sacd_ob.m_stt_filepath = this.m_stt_filepath.Text;
            // m_hybrid_disc is written alongside m_disc_type; on_load_project restores the disc
            // type from m_disc_type only.
            sacd_ob.m_hybrid_disc = this.m_hybrid_type.Checked;
            if( this.m_hybrid_type.Checked == true )
            {
                sacd_ob.m_disc_type = CM_HYBRID_DISC_TYPE;
            }
            else if( this.m_single_type.Checked == true )
            {
                sacd_ob.m_disc_type = CM_SINGLE_DISC_TYPE;
            }
            else if( this.m_dual_type.Checked == true )
            {
                sacd_ob.m_disc_type = CM_DUAL_DISC_TYPE;
            }

            if( this.m_format_dst.Checked == true )
            {
                sacd_ob.m_frame_format = FORMAT_DST_ENCODED;
            }
            else if( this.m_format_3_in_14.Checked == true )
            {
                sacd_ob.m_frame_format = FORMAT_3_IN_14;
            }
            else if( this.m_format_3_in_16.Checked == true )
            {
                sacd_ob.m_frame_format = FORMAT_3_IN_16;
            }

            IFormatter formatter = new BinaryFormatter();
            // FileMode.Create replaces any existing file with the same name.
            Stream stream = new FileStream( this.m_cmc_filepath, FileMode.Create, FileAccess.Write, FileShare.None);
            formatter.Serialize( stream, sacd_ob );
            stream.Close();

            return;
		}

		private void on_exit( object sender, System.EventArgs e )
		{
            // Closing asks, closes the edit masters and keeps the settings once, through
            // on_closing_app, as the window's close button does.
            Close();

			return;
        }

        /// <summary>
        /// Asks the native side for a DST compression estimate. It runs only when at least one
        /// checked area has an edit master, and an unchecked area's path is passed as empty.
        /// </summary>
        private void on_estimate_compression_gain( object sender, System.EventArgs e )
        {
            if( ( this.m_two_channel_area_check.Checked == true &&
                ( this.m_two_chan_em_filepath.Text.Equals("") == false ) ) ||
                ( this.m_multi_channel_area_check.Checked == true &&
                ( this.m_multi_chan_em_filepath.Text.Equals("") == false ) ) )
            {
                byte packet_format = FORMAT_DST_ENCODED;

                if( this.m_format_3_in_14.Checked == true )
                {
                    packet_format = FORMAT_3_IN_14;
                }
                else if( this.m_format_3_in_16.Checked == true )
                {
                    packet_format = FORMAT_3_IN_16;
                }

                byte disc_type = CM_SINGLE_DISC_TYPE;
                if( this.m_hybrid_type.Checked == true )
                {
                    disc_type = CM_HYBRID_DISC_TYPE;
                }
                else if( this.m_dual_type.Checked == true )
                {
                    disc_type = CM_DUAL_DISC_TYPE;
                }

                // The 2-channel file is marked for encoding only when DST is chosen and the file
                // is not already DST; the multi-channel file whenever it is not already DST, since
                // that area is always DST.
                if( sacd.SACD_DSTEstimateCompressionGain( ( this.m_two_channel_area_check.Checked == true ) ? this.m_two_chan_em_filepath.Text : "", ( ( this.m_2ch_em_is_already_dst_encoded == false ) && ( this.m_format_dst.Checked == true ) ) ,
                    packet_format, false, ( this.m_multi_channel_area_check.Checked == true ) ? this.m_multi_chan_em_filepath.Text : "", ( this.m_multi_ch_em_is_already_dst_encoded== false ), false, disc_type ) == false )
                {
                    MessageBox.Show(this, "Failed to estimate compression", load_string_from_resource( "IDS_ERROR" ) );
                }
            }

            return;
        }

        /// <summary>
        /// Opens the native dialog for reading a CM back. The default name is a fixed prefix plus
        /// the current date in the en-US long date pattern and an underscore. Any dialog states it
        /// returns are freed afterwards.
        /// </summary>
        private void on_read_CM_from_AIT( object sender, System.EventArgs e )
        {
            if(this.m_has_first_AIT_drive == false && m_write_CM_image_to_hard_disk == false)
            {
                MessageBox.Show(this, load_string_from_resource( "IDS_NO_AIT_DRIVES_FOUND_FOR_READ" ), load_string_from_resource( "IDS_ERROR" ) );
                return;
            }

            IntPtr master_file_state_1 = IntPtr.Zero;
            IntPtr master_file_state_2 = IntPtr.Zero;
            StringBuilder default_name = new StringBuilder( "BriveNia_SuperAudioCDAuthor_" );
            DateTime day_time = DateTime.Now;
            CultureInfo en_us_culture = new CultureInfo("en-US");
            default_name.Append(day_time.ToString("D", en_us_culture));
            default_name.Append( '_' );
            sacd.SACD_ReadMasterDlg( "", "", default_name.ToString(), ref master_file_state_1, ref master_file_state_2 );

            // Each non-zero state is freed with SACD_DeleteReadMasterDlg, once.
            if( master_file_state_1 != IntPtr.Zero )
            {
                sacd.SACD_DeleteReadMasterDlg( master_file_state_1 );
                master_file_state_1 = IntPtr.Zero;
            }
            if( master_file_state_2 != IntPtr.Zero )
            {
                sacd.SACD_DeleteReadMasterDlg( master_file_state_2 );
                master_file_state_2 = IntPtr.Zero;
            }

			return;
        }

        /// <summary>
        /// Draws one logo at the top left, and two more aligned to the right edge of the client
        /// area. Each logo is drawn from its full bitmap into the target rectangle.
        /// </summary>
        private void on_paint_handler( object sender, System.Windows.Forms.PaintEventArgs e )
        {
            // The top-left logo is drawn 13 pixels smaller than its bitmap in each direction, so
            // DrawImage scales it down.
            System.Drawing.Rectangle logo_position = new System.Drawing.Rectangle( new System.Drawing.Point(15, -3), new System.Drawing.Size( this.m_brivenia_logo.Width - 13, this.m_brivenia_logo.Height - 13 ) );
            System.Drawing.Rectangle logo_size = new System.Drawing.Rectangle( new System.Drawing.Point( 0, 0 ), new System.Drawing.Size( this.m_brivenia_logo.Width, this.m_brivenia_logo.Height ) );
            e.Graphics.DrawImage( this.m_brivenia_logo, logo_position, logo_size, System.Drawing.GraphicsUnit.Pixel );

            logo_position = new System.Drawing.Rectangle( new System.Drawing.Point( this.ClientSize.Width - this.m_sacd_logo.Width - this.m_dsd_logo.Width - 23, 13 ), new System.Drawing.Size( this.m_sacd_logo.Width, this.m_sacd_logo.Height ) );
            logo_size = new System.Drawing.Rectangle( new System.Drawing.Point( 0, 0 ), new System.Drawing.Size( this.m_sacd_logo.Width, this.m_sacd_logo.Height ) );
            e.Graphics.DrawImage( this.m_sacd_logo, logo_position, logo_size, System.Drawing.GraphicsUnit.Pixel );

            logo_position = new System.Drawing.Rectangle( new System.Drawing.Point( this.ClientSize.Width - this.m_dsd_logo.Width - 15, 24 ), new System.Drawing.Size( this.m_dsd_logo.Width, this.m_dsd_logo.Height ) );
            logo_size = new System.Drawing.Rectangle( new System.Drawing.Point( 0, 0 ), new System.Drawing.Size( this.m_dsd_logo.Width, this.m_dsd_logo.Height ) );
            e.Graphics.DrawImage( this.m_dsd_logo, logo_position, logo_size, System.Drawing.GraphicsUnit.Pixel );
        }

        /// <summary>
        /// The 2-channel icon is drawn only when the box is taller than 254 pixels, 58 pixels in
        /// from its right edge.
        /// </summary>
        private void on_2ch_area_paint( object sender, System.Windows.Forms.PaintEventArgs e )
        {
            if( this.m_two_channel_area.Size.Height > 254 )
            {
                System.Drawing.Rectangle logo_position = new System.Drawing.Rectangle( new System.Drawing.Point( this.m_two_channel_area.Size.Width - 58, 115 ), new System.Drawing.Size( this.m_2ch_bitmap.Width, this.m_2ch_bitmap.Height ) );
                System.Drawing.Rectangle logo_size = new System.Drawing.Rectangle( new System.Drawing.Point( 0, 0 ), new System.Drawing.Size( this.m_2ch_bitmap.Width, this.m_2ch_bitmap.Height ) );
                e.Graphics.DrawImage( this.m_2ch_bitmap, logo_position, logo_size, System.Drawing.GraphicsUnit.Pixel );
            }
            
            return;
        }

        private void on_mch_area_paint( object sender, System.Windows.Forms.PaintEventArgs e )
        {
            if( this.m_multi_channel_area.Size.Height > 150 )
            {
                // The X position uses the 2-channel box's width; OnResize gives both area boxes
                // the same width, so the icon lines up in either box.
                System.Drawing.Rectangle logo_position = new System.Drawing.Rectangle( new System.Drawing.Point( this.m_two_channel_area.Size.Width - 58, 115 ), new System.Drawing.Size( this.m_mch_bitmap.Width, this.m_mch_bitmap.Height ) );
                System.Drawing.Rectangle logo_size = new System.Drawing.Rectangle( new System.Drawing.Point( 0, 0 ), new System.Drawing.Size( this.m_mch_bitmap.Width, this.m_mch_bitmap.Height ) );
                e.Graphics.DrawImage( this.m_mch_bitmap, logo_position, logo_size, System.Drawing.GraphicsUnit.Pixel );
            }
            
            return;
        }

        /// <summary>
        /// Splits a non-DST DSDIFF file chosen by the user, using its channel count and start
        /// position in frames. The handle is closed on every path after a successful open.
        /// </summary>
        private void on_deinterleave_dsdiff( object sender, System.EventArgs e )
        {
            OpenFileDialog odialog = new OpenFileDialog();

            odialog.Filter = this.load_string_from_resource( "IDS_DSDIFF_FILTER" );

            DialogResult result = odialog.ShowDialog();

            if( result.Equals(DialogResult.OK) )
            {
                IntPtr em_handle = sacd.SACD_OpenDSDIFF( odialog.FileName );
                if( em_handle == IntPtr.Zero )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_FAILED_TO_OPEN_FOR_DEINTERLEAVE" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    return;
                }

                // A failed read returns without a message of its own.
                if( sacd.SACD_ReadDSDIFFFile( em_handle, false ) == false )
                {
                    sacd.SACD_CloseDSDIFF( em_handle );
                    em_handle = IntPtr.Zero;
                    return;
                }

                if( sacd.SACD_is_DST_DSDIFF( em_handle ) == true )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_CANNOT_DEINTERLEAVE_DST_FILES" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    sacd.SACD_CloseDSDIFF( em_handle );
                    em_handle = IntPtr.Zero;
                    return;
                }

                UInt16 no_of_channels = sacd.SACD_DSDIFFGetNoChannels( em_handle );

                if( sacd.SACD_DeinterleaveDSDIFF( odialog.FileName, (byte)no_of_channels, sacd.SACD_DSDIFFGetAbsoluteStartSampleInFrames( em_handle ) ) == false )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_DEINTERLEAVE_FAILURE" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    sacd.SACD_CloseDSDIFF( em_handle );
                    em_handle = IntPtr.Zero;
                    return;
                }

                sacd.SACD_CloseDSDIFF( em_handle );
            }

            return;
        }

        /// <summary>
        /// Runs a full peak-level scan on a chosen non-DST DSDIFF file. It reports "good" only when
        /// the scan passes with no error; a scan error after a pass is silent, and a failed scan
        /// names the file as unusable.
        /// </summary>
        private void on_check_dsd_max_peak_level( object sender, System.EventArgs e )
        {
            OpenFileDialog odialog = new OpenFileDialog();

            odialog.Filter = this.load_string_from_resource( "IDS_DSDIFF_FILTER" );

            DialogResult result = odialog.ShowDialog();

            if( result.Equals(DialogResult.OK) )
            {
                IntPtr em_handle = sacd.SACD_OpenDSDIFF( odialog.FileName );
                if( em_handle == IntPtr.Zero )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_FAILED_TO_OPEN_FOR_MAX_PEAK_CHECK" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    return;
                }

                if( sacd.SACD_ReadDSDIFFFile( em_handle, false ) == false )
                {
                    sacd.SACD_CloseDSDIFF( em_handle );
                    em_handle = IntPtr.Zero;
                    return;
                }

                if( sacd.SACD_is_DST_DSDIFF( em_handle ) == true )
                {
                    MessageBox.Show( this.load_string_from_resource( "IDS_CANNOT_MAX_PEAK_DST_FILES" ), this.load_string_from_resource( "IDS_ERROR" ) );
                    sacd.SACD_CloseDSDIFF( em_handle );
                    em_handle = IntPtr.Zero;
                    return;
                }

                bool had_error = false;

                if( sacd.SACD_DSDIFFVerifyMaxPeak( em_handle, odialog.FileName, ref had_error ) == true )
                {
                    if ( had_error == false )
                    {
                        MessageBox.Show( "File is good!\nSACD Max peak level of 3.10dB SACD" +
                            " has not been exceeded.", this.load_string_from_resource("IDS_SACD_MESSAGE_BOX_CAPTION" ) );
                    }
                }
                else
                {
                    StringBuilder error_text = new StringBuilder( odialog.FileName );
                    error_text.Append("\ncannot be used to generate a SACD CM!\n\n SACD Max Peak level of 3.10dB SACD" +
                        " has been exceeded!");
                    MessageBox.Show(error_text.ToString(), this.load_string_from_resource("IDS_ERROR" ), MessageBoxButtons.OK, MessageBoxIcon.Error );
                }

                sacd.SACD_CloseDSDIFF( em_handle );
            }

            return;
        }

        /// <summary>
        /// MenuItem does not toggle its own check mark, so the handler flips it. The value is saved
        /// to the registry when the window closes.
        /// </summary>
        private void on_toggle_tape_empty_check( object sender, System.EventArgs e )
        {
            this.m_setting_tape_empty_check_menu.Checked = !this.m_setting_tape_empty_check_menu.Checked;
            return;
        }

        private void on_toggle_L1_of_DL_to_2nd_AIT_drive( object sender, System.EventArgs e )
        {
            this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked = !this.m_setting_L1_of_DL_to_2nd_AIT_drive.Checked;
            return;
        }

        /// <summary>
        /// Writes a text file for the CD layer from the current text data. The IDS_AUTHORED_USING
        /// string is passed along with the file name.
        /// </summary>
        private void on_create_cd_text_file_for_cd_layer( object sender, System.EventArgs e )
        {
            SaveFileDialog f_dialog = new SaveFileDialog();
            f_dialog.Filter = this.load_string_from_resource( "IDS_CD_TEXT_FILE_FILTER" );
            if( f_dialog.ShowDialog() == DialogResult.OK )
            {
                if( sacd.SACD_GenerateCDTextFile( f_dialog.FileName, this.load_string_from_resource( "IDS_AUTHORED_USING" ) ) == false )
                {
                    MessageBox.Show( this, this.load_string_from_resource( "IDS_FAILED_TO_CREATE_CD_TEXT" ), this.load_string_from_resource( "IDS_ERROR" ) );
                }
            }

            return;
        }

        private void on_launch_about_box( object sender, System.EventArgs e )
        {
            StringBuilder about = new StringBuilder( "BriveNia " );
            about.Append(this.load_string_from_resource( "IDS_APP_TITLE" ) );
            about.Append("\n\nVersion:  ");
            about.Append(MAJOR_VERSION);
            about.Append('.');
            about.Append(MINOR_VERSION);
            about.Append("\n\n");
            about.Append(this.load_string_from_resource("IDS_COPYRIGHT_SAV" ));
            
            MessageBox.Show( this, about.ToString(), load_string_from_resource( "IDS_SACD_MESSAGE_BOX_CAPTION" ) );
        }

        /// <summary>
        /// The new mode takes effect straight away: both PQ views are rebuilt with the matching
        /// column widths and timecodes. The mode is saved when the window closes.
        /// </summary>
        private void on_change_marker_view_type_to_sacd_frames( object sender, System.EventArgs e )
        {
            this.m_timecode_view_mode = TIMECODE_FORMAT_DSD_FRAMES;
            this.m_marker_view_75fps_menu.Checked = true;
            this.m_marker_view_sacd_samples_menu.Checked = false;

            
            initialise_2ch_pq_view();
            initialise_multi_ch_pq_view();
        }

        private void on_change_marker_view_type_to_samples( object sender, System.EventArgs e )
        {
            this.m_timecode_view_mode = TIMECODE_FORMAT_DSD_SAMPLES;
            this.m_marker_view_sacd_samples_menu.Checked = true;
            this.m_marker_view_75fps_menu.Checked = false;


            initialise_2ch_pq_view();
            initialise_multi_ch_pq_view();
        }

        private void on_launch_author_help_files( object sender, System.EventArgs e )
        {
            // The help file is looked for beside the executable: the 22-character file name
            // "sacd_authoring_app.exe" is removed from the path and "sacd_author.chm" is added, so
            // "C:\Apps\sacd_authoring_app.exe" becomes "C:\Apps\sacd_author.chm". EndsWith is
            // case-sensitive, so the executable must have exactly this name.
            StringBuilder help_filepathspec = new StringBuilder( Application.ExecutablePath );

            // the help file is expected beside the executable
            if( help_filepathspec.ToString().EndsWith( "sacd_authoring_app.exe" ) )
            {
                help_filepathspec = help_filepathspec.Remove( help_filepathspec.Length - 22, 22 );

                String help_filepath = help_filepathspec.Append( "sacd_author.chm" ).ToString();

                if( File.Exists( help_filepath ) )
                {
                    Help.ShowHelp( this, help_filepath );
                    return;
                }
            }

            MessageBox.Show( load_string_from_resource( "IDS_NO_HELP_FILES_FOUND" ), load_string_from_resource( "IDS_SACD_MESSAGE_BOX_CAPTION" ) );

            return;
        }

        /// <summary>
        /// Verifying a CM needs a tape drive or the disk-image setting, the same as reading one
        /// back.
        /// </summary>
        private void on_verify_CM( object sender, System.EventArgs e )
        {
            if(this.m_has_first_AIT_drive == false && this.m_write_CM_image_to_hard_disk == false)
            {
                MessageBox.Show(this, load_string_from_resource( "IDS_NO_AIT_DRIVES_FOUND_FOR_READ" ), load_string_from_resource( "IDS_ERROR" ) );
                return;
            }
            sacd.SACD_VerifyCM();
        }

        /// <summary>
        /// The project name becomes a folder in the report path, so the path separators '/', '\',
        /// '|' and ':' are removed and the name is cut to 150 characters; for example "A/B:C"
        /// becomes "ABC".
        /// </summary>
        private void on_project_name_changed( object sender, System.EventArgs e )
        {
            this.m_project_name.Text = this.m_project_name.Text.Replace( "/", "" );
            this.m_project_name.Text = this.m_project_name.Text.Replace( "\\", "" );
            this.m_project_name.Text = this.m_project_name.Text.Replace( "|", "" );
            this.m_project_name.Text = this.m_project_name.Text.Replace( ":", "" );

            if( this.m_project_name.Text.Length > 150 )
            {
                this.m_project_name.Text = this.m_project_name.Text.Substring( 0, 150 );
            }
        }
    }
}
