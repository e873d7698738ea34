/*
 * Dialog that collects two free-text entries, steps and comments, in multiline boxes. OK closes it
 * with Yes; Cancel or Escape closes it with Cancel, since btCancel is the CancelButton. After it
 * closes, callers read the typed text through Steps and Comments.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Common
{

internal class AdditionalInfoForm : SizeableDialog
{
	private Container components;

	private System.Windows.Forms.Label lbSteps;
	private System.Windows.Forms.Label lbComments;
	private System.Windows.Forms.Button btOk;
	private System.Windows.Forms.Button btCancel;
	
	private System.Windows.Forms.TextBox edSteps;
	private System.Windows.Forms.TextBox edComments;

	public AdditionalInfoForm() : base()
	{
		useBarManager = false;
		InitializeComponent();
		
		// Captions come from ErrorReportRes and are set only after InitializeComponent, because
		// the labels and buttons are null until that call creates them.
		lbSteps.Text = ErrorReportRes.AdditionalInfo_lbStepsText;
		lbComments.Text = ErrorReportRes.AdditionalInfo_lbCommentsText;
		btOk.Text = ErrorReportRes.AdditionalInfo_btOkText;
		btCancel.Text = ErrorReportRes.AdditionalInfo_btCancelText;
		this.Text = ErrorReportRes.AdditionalInfo_Text;
	}
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	private void InitializeComponent() 
	{
		this.lbSteps = new System.Windows.Forms.Label();
		this.lbComments = new System.Windows.Forms.Label();
		this.btOk = new System.Windows.Forms.Button();
		this.btCancel = new System.Windows.Forms.Button();
		this.edSteps = new System.Windows.Forms.TextBox();
		this.edComments = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		// 
		// lbSteps
		// 
		this.lbSteps.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbSteps.Location = new System.Drawing.Point(8, 9);
		this.lbSteps.Name = "lbSteps";
		this.lbSteps.Size = new System.Drawing.Size(380, 16);
		this.lbSteps.TabIndex = 5;
		// 
		// lbComments
		// 
		this.lbComments.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
		this.lbComments.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbComments.Location = new System.Drawing.Point(8, 176);
		this.lbComments.Name = "lbComments";
		this.lbComments.Size = new System.Drawing.Size(380, 16);
		this.lbComments.TabIndex = 7;
		// 
		// btOk
		// 
		this.btOk.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.btOk.DialogResult = System.Windows.Forms.DialogResult.Yes;
		this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btOk.Location = new System.Drawing.Point(176, 358);
		this.btOk.Name = "btOk";
		this.btOk.Size = new System.Drawing.Size(80, 25);
		this.btOk.TabIndex = 3;
		// 
		// btCancel
		// 
		this.btCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
		this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.btCancel.Location = new System.Drawing.Point(264, 358);
		this.btCancel.Name = "btCancel";
		this.btCancel.Size = new System.Drawing.Size(80, 25);
		this.btCancel.TabIndex = 4;
		// 
		// edSteps
		// 
		this.edSteps.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		this.edSteps.Location = new System.Drawing.Point(8, 25);
		this.edSteps.Multiline = true;
		this.edSteps.Name = "edSteps";
		this.edSteps.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.edSteps.Size = new System.Drawing.Size(336, 144);
		this.edSteps.TabIndex = 1;
		this.edSteps.Text = "";
		// 
		// edComments
		// 
		this.edComments.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		this.edComments.Location = new System.Drawing.Point(8, 192);
		this.edComments.Multiline = true;
		this.edComments.Name = "edComments";
		this.edComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
		this.edComments.Size = new System.Drawing.Size(336, 152);
		this.edComments.TabIndex = 2;
		this.edComments.Text = "";
		// 
		// AdditionalInfoForm
		// 
		this.CancelButton = this.btCancel;
		this.ClientSize = new System.Drawing.Size(352, 389);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {this.edComments,
																	  this.edSteps,
																	  this.lbComments,
																	  this.lbSteps,
																	  this.btCancel,
																	  this.btOk});
		this.MinimumSize = new System.Drawing.Size(360, 416);
		this.Name = "AdditionalInfoForm";
		this.ResumeLayout(false);
	}

	public string Steps
	{
		get
		{
			// Each line feed in the box text becomes Environment.NewLine, so the result uses the
			// platform line break; an empty box yields an empty string.
			return edSteps.Text.Replace("\n",Environment.NewLine);
		}
	}
	public string Comments
	{
		get
		{
			return edComments.Text.Replace("\n",Environment.NewLine);
		}
	}
}
}
