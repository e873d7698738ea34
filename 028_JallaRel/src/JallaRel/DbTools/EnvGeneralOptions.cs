/*
 * Provides an options page with three checkboxes that mirror the StopOnError, PinDocumentByDefault
 * and PinDocumentDbSourceObject settings of the OptionService behind ServiceManager.Options.
 * LoadToControls copies the settings into the boxes and ApplyChanges writes them back, inverting
 * both pin settings. The second pin box is enabled only while the first is checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class EnvGeneralOptions : BaseOptionsControl
	{		
		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.Label label6;

		public EnvGeneralOptions()
		{
			InitializeComponent();

			// Must run after InitializeComponent, because it sets text on controls that are
			// created there.
			InitializeResources();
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

		public override void LoadToControls()
		{
			// The cast assumes ServiceManager.Options is an OptionService; any other type
			// throws InvalidCastException.
			chkStopOnError.Checked = ((OptionService)ServiceManager.Options).StopOnError;
			// The pin boxes show the inverse of the stored flag. For example, a
			// PinDocumentByDefault value of false gives a checked box, which enables the dependent
			// box below it.
			chkPinDocumentsByDefault.Checked = !((OptionService)ServiceManager.Options).PinDocumentByDefault;
			chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
			chkPinDocumentsDbSourceObject.Checked = !((OptionService)ServiceManager.Options).PinDocumentDbSourceObject;
		}

		/// <summary>
		/// Inverts the pin boxes again, so loading and then applying without edits leaves each
		/// stored value unchanged.
		/// </summary>
		public override void ApplyChanges()
		{
			((OptionService)ServiceManager.Options).StopOnError = chkStopOnError.Checked;
			((OptionService)ServiceManager.Options).PinDocumentByDefault = !chkPinDocumentsByDefault.Checked;
			((OptionService)ServiceManager.Options).PinDocumentDbSourceObject = !chkPinDocumentsDbSourceObject.Checked;
		}

		private void InitializeResources()
		{
			chkStopOnError.Text = FormattingLabels.EnvGeneralOptions_chkStopOnError();
			chkPinDocumentsDbSourceObject.Text = FormattingLabels.EnvGeneralOptions_chkPinDocumentsDbSourceObject();
			chkPinDocumentsByDefault.Text = FormattingLabels.EnvGeneralOptions_chkPinDocumentsByDefault();
			label6.Text = FormattingLabels.EnvGeneralOptions_label6();
		}

		private void InitializeComponent()
		{
			this.Size = new System.Drawing.Size(400, 271);
			this.label6 = new System.Windows.Forms.Label();
			this.lbSettingsPan = new System.Windows.Forms.Label();
			this.chkStopOnError = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsByDefault = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsDbSourceObject = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(8, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(45, 13);
			this.label6.TabIndex = 0;
			this.lbSettingsPan.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			this.lbSettingsPan.TabIndex = 19;
			// 
			// chkStopOnError
			// 
			this.chkStopOnError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStopOnError.Location = new System.Drawing.Point(16, 24);
			this.chkStopOnError.Name = "chkStopOnError";
			this.chkStopOnError.Size = new System.Drawing.Size(400, 18);
			this.chkStopOnError.TabIndex = 1;
			// 
			// chkPinDocumentsByDefault
			// 
			this.chkPinDocumentsByDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 45);
			this.chkPinDocumentsByDefault.Name = "chkPinDocumentsByDefault";
			this.chkPinDocumentsByDefault.Size = new System.Drawing.Size(300, 18);
			this.chkPinDocumentsByDefault.TabIndex = 3;
			this.chkPinDocumentsByDefault.CheckedChanged += new System.EventHandler(this.chkPinDocumentsByDefault_CheckedChanged);
			// 
			// chkPinDocumentsDbSourceObject
			// 
			this.chkPinDocumentsDbSourceObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 66);
			this.chkPinDocumentsDbSourceObject.Name = "chkPinDocumentsDbSourceObject";
			this.chkPinDocumentsDbSourceObject.Size = new System.Drawing.Size(300, 18);
			this.chkPinDocumentsDbSourceObject.TabIndex = 4;
			// 
			// EnvGeneralOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.label6,
            this.chkStopOnError,
            this.chkPinDocumentsByDefault,
            this.chkPinDocumentsDbSourceObject,
            this.lbSettingsPan});
			this.Name = "EnvGeneralOptions";
			this.Size = new System.Drawing.Size(428, 307);
			this.ResumeLayout(false);

		}

		protected System.Windows.Forms.Label lbSettingsPan;
		protected System.Windows.Forms.CheckBox chkStopOnError;
		protected System.Windows.Forms.CheckBox chkPinDocumentsByDefault;
		protected System.Windows.Forms.CheckBox chkPinDocumentsDbSourceObject;

		/// <summary>
		/// Keeps the dependent pin box usable only while the default pin box is checked.
		/// </summary>
		private void chkPinDocumentsByDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
		}
	}
}
