/*
 * Options page bound to the "Document" option group. LoadToControls opens an edit of that group
 * and copies its values into the checkboxes. ApplyChanges writes them back and finishes the edit
 * with commit, while DiscardChanges finishes it without. Both pin checkboxes show the inverse of
 * their stored flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class EnvGeneralOptions : BaseOptionsControl
	{
		#region Fields

		protected System.Windows.Forms.Label label6;
		protected Devart.SytaTor.LineControl lbSettingsPan;
		protected System.Windows.Forms.CheckBox chkStopOnError;
		protected System.Windows.Forms.CheckBox chkPinDocumentsByDefault;
		protected System.Windows.Forms.CheckBox chkPinDocumentsDbSourceObject;

		#endregion Fields

		/// <summary>
		/// Null until LoadToControls runs, so ApplyChanges needs that call first.
		/// </summary>
		DocumentOptionGroup _options = null;

		private System.ComponentModel.IContainer components = null;

		public EnvGeneralOptions()
		{
			InitializeComponent();
			InitializeLocalization();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region UI events handling

		/// <summary>
		/// The secondary pin option only makes sense while the main box is checked.
		/// </summary>
		private void chkPinDocumentsByDefault_CheckedChanged(object sender, EventArgs e)
		{
			chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
		}

		#endregion UI events handling

		#region BaseOptionsControl

		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsEnvironment;
			}
		}

		public override void LoadToControls()
		{
			_options = (DocumentOptionGroup)ServiceManager.Options.StartEditGroup("Document");

			chkStopOnError.Checked = _options.StopOnError;
			// Inverted mapping: PinDocumentByDefault true leaves the box unchecked and, by the
			// next line, the secondary box disabled.
			chkPinDocumentsByDefault.Checked = !_options.PinDocumentByDefault;
			// Set here too because CheckedChanged fires only when Checked actually changes, so a
			// box already in that state would keep a stale Enabled.
			chkPinDocumentsDbSourceObject.Enabled = chkPinDocumentsByDefault.Checked;
			chkPinDocumentsDbSourceObject.Checked = !_options.PinDocumentDbSourceObject;
		}

		public override void ApplyChanges()
		{
			_options.StopOnError = chkStopOnError.Checked;
			_options.PinDocumentByDefault = !chkPinDocumentsByDefault.Checked;
			_options.PinDocumentDbSourceObject = !chkPinDocumentsDbSourceObject.Checked;

			ServiceManager.Options.FinishEditGroup("Document", true);
		}

		/// <summary>
		/// Closing the group with false drops the edits made since LoadToControls.
		/// </summary>
		public override void DiscardChanges()
		{
			base.DiscardChanges ();

			ServiceManager.Options.FinishEditGroup("Document", false);
		}

		#endregion BaseOptionsControl

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label6 = new System.Windows.Forms.Label();
			this.lbSettingsPan = new Devart.SytaTor.LineControl();
			this.chkStopOnError = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsByDefault = new System.Windows.Forms.CheckBox();
			this.chkPinDocumentsDbSourceObject = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(8, 0);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(45, 13);
			this.label6.TabIndex = 0;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkStopOnError
			// 
			this.chkStopOnError.AutoSize = true;
			this.chkStopOnError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStopOnError.Location = new System.Drawing.Point(16, 24);
			this.chkStopOnError.Name = "chkStopOnError";
			this.chkStopOnError.TabIndex = 1;
			// 
			// chkPinDocumentsByDefault
			// 
			this.chkPinDocumentsByDefault.AutoSize = true;
			this.chkPinDocumentsByDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 45);
			this.chkPinDocumentsByDefault.Name = "chkPinDocumentsByDefault";
			this.chkPinDocumentsByDefault.TabIndex = 3;
			this.chkPinDocumentsByDefault.CheckedChanged += new System.EventHandler(this.chkPinDocumentsByDefault_CheckedChanged);
			// 
			// chkPinDocumentsDbSourceObject
			// 
			this.chkPinDocumentsDbSourceObject.AutoSize = true;
			this.chkPinDocumentsDbSourceObject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 66);
			this.chkPinDocumentsDbSourceObject.Name = "chkPinDocumentsDbSourceObject";
			this.chkPinDocumentsDbSourceObject.TabIndex = 4;
			// 
			// EnvGeneralOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						  label6,
						  chkStopOnError,
						  chkPinDocumentsByDefault,
						  chkPinDocumentsDbSourceObject,
						  lbSettingsPan});
			this.Name = "EnvGeneralOptions";
			this.ResumeLayout(false);
		}
		#endregion

		#region Localization
		private void InitializeLocalization()
		{
			this.chkStopOnError.Text = OptionsRes.EnvGeneralOptions_chkStopOnErrorText;
			this.chkPinDocumentsDbSourceObject.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsDbSourceObjectText;
			this.chkPinDocumentsByDefault.Text = OptionsRes.EnvGeneralOptions_chkPinDocumentsByDefaultText;
			this.label6.Text = OptionsRes.EnvGeneralOptions_label6Text;
		}
		#endregion
	}
}
