/*
 * Lists one area's edit master in a two-column list view, filled by list_properties from the
 * library's DSDIFF queries. The constructor decides once which area the form follows, by comparing
 * the given handle with the owner's 2 channel handle. new_edit_master uses that choice to find the
 * owner's path box by control name and relist. Closing the form by any route reports that same
 * area flag back to the owner.
 */
namespace sacd_authoring_app
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
///	Modeless window of Advanced: lists the properties of one area's edit master and follows the
///	file that the area loads next.
/// </summary>
public class SacdPropertiesForm : Form
	{
	private System.Windows.Forms.ListView		m_properties_list_view;
	private System.Windows.Forms.ColumnHeader	m_property_column;
	private System.Windows.Forms.ColumnHeader	m_value_column;
	private System.Windows.Forms.Button			IDC_CLOSE;

	private SacdAuthoringForm	m_owner;

	/// <summary>
	/// Set once at creation: the 2 channel area's form when its handle was the owner's 2 channel
	/// handle, else the multi channel one's.
	/// </summary>
	private bool				m_two_channel_area;

	private System.ComponentModel.Container components = null;


public SacdPropertiesForm( SacdAuthoringForm owner, IntPtr em_handle, string em_filepath )
	{
	// Required for Windows Form Designer support
	InitializeComponent();

	m_owner = owner;
	// A handle that matches neither area counts as multi channel. IntPtr.Zero counts as 2 channel
	// when the owner's 2 channel handle is also IntPtr.Zero.
	m_two_channel_area = ( em_handle == owner.get_2ch_em_handle() );
	Text = ( m_two_channel_area ? "2 Channel" : "Multi Channel" ) + " Edit Master Properties";

	list_properties( em_handle, em_filepath );
	}


/// <summary>
/// Clean up any resources being used.
/// </summary>
protected override void Dispose( bool disposing )
	{
	if( disposing )
		{
		if (components != null) 
			{
			components.Dispose();
			}
		}
	base.Dispose( disposing );
	}


private void InitializeComponent() 
	{
	this.m_properties_list_view = new System.Windows.Forms.ListView();
	this.m_property_column = new System.Windows.Forms.ColumnHeader();
	this.m_value_column = new System.Windows.Forms.ColumnHeader();
	this.IDC_CLOSE = new System.Windows.Forms.Button();
	this.SuspendLayout();
	// 
	// m_properties_list_view
	// 
	this.m_properties_list_view.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
		| System.Windows.Forms.AnchorStyles.Left) 
		| System.Windows.Forms.AnchorStyles.Right)));
	this.m_properties_list_view.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.m_property_column,
																						 this.m_value_column});
	this.m_properties_list_view.FullRowSelect = true;
	this.m_properties_list_view.Location = new System.Drawing.Point(8, 8);
	this.m_properties_list_view.Name = "m_properties_list_view";
	this.m_properties_list_view.Size = new System.Drawing.Size(384, 232);
	this.m_properties_list_view.TabIndex = 0;
	this.m_properties_list_view.View = System.Windows.Forms.View.Details;
	// 
	// m_property_column
	// 
	this.m_property_column.Text = "Property";
	this.m_property_column.Width = 130;
	// 
	// m_value_column
	// 
	this.m_value_column.Text = "Value";
	this.m_value_column.Width = 250;
	// 
	// IDC_CLOSE
	// 
	this.IDC_CLOSE.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
	this.IDC_CLOSE.Location = new System.Drawing.Point(312, 248);
	this.IDC_CLOSE.Name = "IDC_CLOSE";
	this.IDC_CLOSE.Size = new System.Drawing.Size(80, 22);
	this.IDC_CLOSE.TabIndex = 1;
	this.IDC_CLOSE.Text = "Close";
	this.IDC_CLOSE.Click += new System.EventHandler(this.on_close);
	// 
	// SacdPropertiesForm
	// 
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(400, 277);
	this.Controls.AddRange(new System.Windows.Forms.Control[] {
																  this.IDC_CLOSE,
																  this.m_properties_list_view});
	this.MinimizeBox = false;
	this.Name = "SacdPropertiesForm";
	this.ShowInTaskbar = false;
	this.Closing += new System.ComponentModel.CancelEventHandler(this.on_closing);
	this.ResumeLayout(false);
	}

//////////////////////////////////////////////////////////////////////

/// <summary>
/// The owner calls this when its area's file changes: IntPtr.Zero empties the list, any other
/// handle lists the file now shown in the area's path box.
/// </summary>
public void new_edit_master( IntPtr em_handle )
	{
	// These names must match the owner's path box controls. Find is told to search nested children
	// too.
	string path_box = m_two_channel_area ? "m_two_chan_em_filepath" : "m_multi_chan_em_filepath";
	Control [] found = m_owner.Controls.Find( path_box, true );

	// If no control of that name is found, the File row shows an empty value.
	list_properties( em_handle, ( found.Length != 0 ) ? found[0].Text : "" );
	}

//////////////////////////////////////////////////////////////////////

private void list_properties( IntPtr em_handle, string em_filepath )
	{
	// Cleared first, so that relisting replaces rows instead of appending to them, and so that a
	// zero handle leaves the list empty.
	m_properties_list_view.Items.Clear();

	if( em_handle == IntPtr.Zero )
		{
		return;
		}

	uint frames = sacd.SACD_DSDIFFGetNoFrames( em_handle );
	ushort peak_status = 0;
	IntPtr sav_handle = sacd.SACD_DSDIFFGetHandleToSavChunk( em_handle );
	string peak_text = "none stored";

	// The && skips the status query when there is no SAV chunk. The text stays "none stored" then,
	// and also when the query returns false.
	if( sav_handle != IntPtr.Zero && sacd.SACD_DSDIFFGetMaxPeakCheckStatus( sav_handle, ref peak_status ) == true )
		{
		string [] status_names = { "unknown", "valid", "exceeds SACD limits" };
		// Statuses 0, 1 and 2 get names; any larger status is shown as its number, so 5 shows as
		// "5".
		peak_text = ( peak_status < status_names.Length ) ? status_names[ peak_status ] : peak_status.ToString();
		}

	add_property( "File", em_filepath );
	add_property( "Channels", sacd.SACD_DSDIFFGetNoChannels( em_handle ).ToString() );
	add_property( "Frames", frames.ToString() );
	// At 75 frames a second, 4600 frames give 4600/4500 = 1, (4600/75)%60 = 1 and 4600%75 = 25, so
	// "01:01:25". The first field is not wrapped at 60.
	add_property( "Playing time", string.Format( "{0:D2}:{1:D2}:{2:D2}", frames / 4500, ( frames / 75 ) % 60, frames % 75 ) );
	add_property( "Tracks", sacd.SACD_DSDIFFGetNoTracks( em_handle ).ToString() );
	add_property( "Audio", sacd.SACD_is_DST_DSDIFF( em_handle ) ? "DST encoded" : "plain DSD" );
	add_property( "Edit master", sacd.SACD_is_EM_DSDIFF( em_handle ) ? "yes" : "no" );
	add_property( "Disc start (frames)", sacd.SACD_DSDIFFGetDiscStart( em_handle ).ToString() );
	add_property( "Absolute start (frames)", sacd.SACD_DSDIFFGetAbsoluteStartSampleInFrames( em_handle ).ToString() );
	add_property( "Max peak check", peak_text );
	}

private void add_property( string name, string value )
	{
	// The first string becomes the item text under Property and the second its subitem under
	// Value.
	m_properties_list_view.Items.Add( new ListViewItem( new string [] { name, value } ) );
	}

//////////////////////////////////////////////////////////////////////

private void on_close( object sender, System.EventArgs e )
{
Close();
}

private void on_closing( object sender, System.ComponentModel.CancelEventArgs e )
{
// Runs on every close, whether from the Close button through on_close or from the title bar.
m_owner.closing_properties_form( m_two_channel_area );
}

}
}
