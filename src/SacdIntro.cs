/*
 * Shows a fixed-size dialog that displays a reference string and collects a typed passcode. The
 * constructor builds the controls and puts the reference into label3. Validate stores the text box
 * contents and closes with OK, while Cancel closes with Cancel. The caller checks DialogResult and
 * reads the text through get_result.
 */
namespace sacd_authoring_app
{
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

/// <summary>
///	Summary description for SacdIntro.
/// </summary>
public class SacdIntro : Form
	{
	private System.Windows.Forms.GroupBox	groupBox1;
	private System.Windows.Forms.Button		IDC_CANCEL;

	
	/// <summary>
	/// Required designer variable.
	/// </summary>
	/// 

private System.Windows.Forms.Label		label1;
private System.Windows.Forms.Label		label2;
private System.Windows.Forms.Label		label3;
private System.Windows.Forms.Label		label4;
private System.Windows.Forms.Label		label5;
private System.Windows.Forms.Button		IDC_VALIDATE;

/// <summary>
/// Despite its name this is the editable text box for the passcode, and on_validate_password reads
/// it.
/// </summary>
private System.Windows.Forms.TextBox		label6;

/// <summary>
/// Stays null unless Validate is pressed, so get_result returns null after Cancel or closing the
/// window.
/// </summary>
string     m_passcode;

	private System.ComponentModel.Container components = null;


public SacdIntro( string passcode_reference )
	{
// Required for Windows Form Designer support
	InitializeComponent();
	 
	// Must run after InitializeComponent, which creates label3 before its text is set.
	initialise_reference( passcode_reference );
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
	System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SacdIntro));
	this.groupBox1 = new System.Windows.Forms.GroupBox();
	this.label5 = new System.Windows.Forms.Label();
	this.IDC_VALIDATE = new System.Windows.Forms.Button();
	this.label6 = new System.Windows.Forms.TextBox();
	this.label4 = new System.Windows.Forms.Label();
	this.label3 = new System.Windows.Forms.Label();
	this.label2 = new System.Windows.Forms.Label();
	this.label1 = new System.Windows.Forms.Label();
	this.IDC_CANCEL = new System.Windows.Forms.Button();
	this.groupBox1.SuspendLayout();
	this.SuspendLayout();
	// 
	// groupBox1
	// 
	this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																			this.label5,
																			this.IDC_VALIDATE,
																			this.label6,
																			this.label4,
																			this.label3,
																			this.label2,
																			this.label1});
	this.groupBox1.Location = new System.Drawing.Point(8, 8);
	this.groupBox1.Name = "groupBox1";
	this.groupBox1.Size = new System.Drawing.Size(320, 248);
	this.groupBox1.TabIndex = 0;
	this.groupBox1.TabStop = false;
	// 
	// label5
	// 
	this.label5.Location = new System.Drawing.Point(32, 213);
	this.label5.Name = "label5";
	this.label5.Size = new System.Drawing.Size(56, 16);
	this.label5.TabIndex = 6;
	this.label5.Text = "Passcode";
	// 
	// IDC_VALIDATE
	// 
	this.IDC_VALIDATE.Location = new System.Drawing.Point(224, 208);
	this.IDC_VALIDATE.Name = "IDC_VALIDATE";
	this.IDC_VALIDATE.Size = new System.Drawing.Size(80, 21);
	this.IDC_VALIDATE.TabIndex = 5;
	this.IDC_VALIDATE.Text = "Validate";
	this.IDC_VALIDATE.Click += new System.EventHandler(this.on_validate_password);
	// 
	// label6
	// 
	this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
	this.label6.Location = new System.Drawing.Point(88, 208);
	this.label6.Name = "label6";
	this.label6.Size = new System.Drawing.Size(120, 21);
	this.label6.TabIndex = 4;
	this.label6.Text = "";
	// 
	// label4
	// 
	this.label4.Location = new System.Drawing.Point(16, 168);
	this.label4.Name = "label4";
	this.label4.Size = new System.Drawing.Size(288, 32);
	this.label4.TabIndex = 3;
	this.label4.Text = "Otherwise enter your passcode into the box below and then press Validate";
	// 
	// label3
	// 
	this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
	this.label3.Location = new System.Drawing.Point(88, 128);
	this.label3.Name = "label3";
	this.label3.Size = new System.Drawing.Size(120, 24);
	this.label3.TabIndex = 2;
	this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	// 
	// label2
	// 
	this.label2.Location = new System.Drawing.Point(16, 72);
	this.label2.Name = "label2";
	this.label2.Size = new System.Drawing.Size(296, 40);
	this.label2.TabIndex = 1;
	this.label2.Text = "If you do not have a passcode for the BriveNia SACD Author then contact Contoso Syst" +
		"ems or your local dealer and supply them with the following reference:";
	// 
	// label1
	// 
	this.label1.Location = new System.Drawing.Point(16, 24);
	this.label1.Name = "label1";
	this.label1.Size = new System.Drawing.Size(296, 32);
	this.label1.TabIndex = 0;
	this.label1.Text = "For security reasons you are required to enter a passcode to run the BriveNia SACD A" +
		"uthor application.";
	// 
	// IDC_CANCEL
	// 
	this.IDC_CANCEL.Location = new System.Drawing.Point(248, 264);
	this.IDC_CANCEL.Name = "IDC_CANCEL";
	this.IDC_CANCEL.Size = new System.Drawing.Size(80, 22);
	this.IDC_CANCEL.TabIndex = 1;
	this.IDC_CANCEL.Text = "Cancel";
	this.IDC_CANCEL.Click += new System.EventHandler(this.on_cancel);
	// 
	// SacdIntro
	// 
	this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	this.ClientSize = new System.Drawing.Size(336, 293);
	this.Controls.AddRange(new System.Windows.Forms.Control[] {
																  this.IDC_CANCEL,
																  this.groupBox1});
	this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	this.MaximizeBox = false;
	this.MaximumSize = new System.Drawing.Size(360, 360);
	this.MinimizeBox = false;
	this.MinimumSize = new System.Drawing.Size(300, 300);
	this.Name = "SacdIntro";
	this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
	this.Text = "Authority Validation";
	this.groupBox1.ResumeLayout(false);
	this.ResumeLayout(false);
	}

//////////////////////////////////////////////////////////////////////

private void initialise_reference( string passcode_reference )
	{
	label3.Text = passcode_reference;
	}

//////////////////////////////////////////////////////////////////////

private void on_validate_password(object sender, System.EventArgs e) 
{
m_passcode = label6.Text;

DialogResult = System.Windows.Forms.DialogResult.OK;

Close();
}

//////////////////////////////////////////////////////////////////////

private void on_cancel( object sender, System.EventArgs e )
{

DialogResult = System.Windows.Forms.DialogResult.Cancel;

Close();
}
	
//////////////////////////////////////////////////////////////////////

public String get_result()
	{
	return m_passcode;
	}

}
}
