/*
 * Shows a dialog reporting a module that failed to load, naming it by name and Guid, with a link
 * that expands or collapses an error-details control together with a send-report button and
 * checkbox. The constructor builds an UnexpectedError and takes its content control. It then lays
 * out the form, records the expanded and collapsed client heights, and starts collapsed. When the
 * shell's IdeType is "STUDIO" the user answers Yes or No; otherwise a single OK button closes the
 * dialog. ScaleControl keeps both stored heights in step with form scaling so the details toggle
 * stays correct.
 */
namespace Devart.SytaTor
{
    using JallaRel.DbTools;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;
    using JallaRel.DbTools.Common;
    using JallaRel.DbTools.Controls;
    using JallaRel.Common;
    using JallaRel.Common;

    public class ModuleLoadingErrorForm : SizeableDialog
    {
		private TextLabel lbMessage;
		private Button btYes;
		private Button btNo;
		private Button btOK;
		private Button btSend;
		private CheckBox chkAddition;
		private LinkLabel lbDetails;
		private Control errorInfoControl;
	    private int detailedHeight;
		private int simpleHeight;
		
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		private UnexpectedError error = null;

		#region Constructors
        public ModuleLoadingErrorForm(Guid moduleId, Exception ex)
        {
            error = new UnexpectedError(ex, this, false, false, true);
			
			// Must run before InitializeComponent, which positions this control and places btSend
			// and chkAddition below its Bottom.
			errorInfoControl = error.CreateErrorContentControl();
            InitializeComponent();
            UpdateStrings();
			this.SuspendLayout();

			//Design-time setup
			this.ClientSize = new Size(600, this.btSend.Bottom + 8);
			// Width leaves equal margins on both sides: with Left 8 and a client width of 600 the
			// control becomes 584 wide.
			this.errorInfoControl.Size = new Size(this.ClientSize.Width - this.errorInfoControl.Left * 2, this.errorInfoControl.Height);

			// initialization
			this.ResumeLayout(false);
			this.Text = Application.SafeTopLevelCaptionFormat;

			IModuleInfo info = ServiceManager.Modules.GetModuleInfo(moduleId);
			// An unregistered module shows as "Unknown"; a registered module whose Name is null
			// shows as empty text.
			string moduleName = (info == null) ? "Unknown" : info.Name;
			if (moduleName == null)
				moduleName = string.Empty;

			string question = string.Empty;
			if (ServiceManager.Shell.IdeType == "STUDIO")
			{
				this.btOK.Visible = false;
				// This text is later passed to string.Format with the executable name as its
				// argument; outside STUDIO it stays empty and adds nothing to the message.
				question = SR.ModuleDisableQuestion + Environment.NewLine + Environment.NewLine + SR.ModuleResetNote;
				this.AcceptButton = btYes;
				this.CancelButton = btNo;
			} 
			else
			{
				this.btYes.Visible = false;
				this.btNo.Visible = false;
				// Enter and Esc both press btOK, whose DialogResult is No.
				this.AcceptButton = this.btOK;
				this.CancelButton = this.btOK;
			}
			
			// This is the full height including the details control and send row; SetDetailedSize
			// restores it.
			this.simpleHeight = this.ClientSize.Height;
			// The collapsed height cuts the form just above the details control, 116 before
			// scaling, which still clears the buttons ending at 106.
			this.detailedHeight = this.errorInfoControl.Top;
			SetSimpleSize();
			string exeName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
			// The "B" format writes the Guid in braces.
			this.lbMessage.Text = string.Format(SR.ModuleLoadFailed, moduleName, moduleId.ToString("B"))+string.Format(question, exeName);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Called Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UnsafeNativeMethods.MessageBeep(48);
        }
		
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
			// Stored heights are scaled before the base call so later toggles match the scaled
			// layout; 116 at factor 1.25 becomes 145.
			this.simpleHeight = (int)Math.Round(this.simpleHeight * factor.Height);
			this.detailedHeight = (int)Math.Round(this.detailedHeight * factor.Height);
			base.ScaleControl (factor, specified);
        }

        #endregion

		#region private helpers
		
		private void SetDetailedSize()
		{
			this.errorInfoControl.Visible = true;
			this.btSend.Visible = true;
			this.chkAddition.Visible = true;
			this.ClientSize = new Size(this.ClientSize.Width, this.simpleHeight);
			this.lbDetails.Text = SR.HideDetails;
		}

		private void SetSimpleSize()
		{
			this.ClientSize = new Size(this.ClientSize.Width, this.detailedHeight);
			this.errorInfoControl.Visible = false;
			this.btSend.Visible = false;
			this.chkAddition.Visible = false;
			this.lbDetails.Text = SR.ShowDetails;
		}

		private void InitializeComponent()
		{
			this.lbMessage = new JallaRel.DbTools.Controls.TextLabel();
			this.btYes = new System.Windows.Forms.Button();
			this.btNo = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.btSend = new System.Windows.Forms.Button();
			this.chkAddition = new System.Windows.Forms.CheckBox();
			this.lbDetails = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.lbMessage.Location = new System.Drawing.Point(16, 8);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new Size(568, 70);
			this.lbMessage.TabIndex = 0;
			this.lbMessage.TabStop = false;
			this.lbMessage.ReadOnly = true;
			this.lbMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lbMessage.Multiline = true;
			this.lbMessage.ScrollBars = ScrollBars.None;
			this.lbMessage.WordWrap = true;
			this.lbMessage.BackColor = System.Drawing.SystemColors.Control;
			this.lbMessage.Visible = true;
			// 
			// errorInfoControl
			// 
			this.errorInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.errorInfoControl.Location = new System.Drawing.Point(8, 116);
			this.errorInfoControl.Name = "errorInfoControl";
			this.errorInfoControl.TabIndex = 5;
			this.errorInfoControl.TabStop = true;
			// 
			// btNo
			// 
			this.btNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btNo.Location = new System.Drawing.Point(305, 82);
			this.btNo.Name = "btNo";
			this.btNo.Size = new System.Drawing.Size(76, 24);
			this.btNo.TabIndex = 1;
			this.btNo.TabStop = true;
			this.btNo.Text = GlossaryRes.NoButton;
			// 
			// btYes
			// 
			this.btYes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this.btYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.btYes.Location = new System.Drawing.Point(209, 82);
			this.btYes.Name = "btYes";
			this.btYes.Size = new System.Drawing.Size(76, 24);
			this.btYes.TabIndex = 2;
			this.btYes.TabStop = true;
			this.btYes.Text = JallaRel.DbTools.GlossaryRes.YesButton;
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btOK.Location = new System.Drawing.Point(262, 82);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(76, 24);
			this.btOK.TabIndex = 3;
			this.btOK.TabStop = true;
			this.btOK.Text = JallaRel.DbTools.GlossaryRes.OkButton;
			// 
			// lbDetails
			// 
			this.lbDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbDetails.AutoSize = true;
			this.lbDetails.LinkColor = System.Drawing.Color.Blue;
			this.lbDetails.Location = new System.Drawing.Point(510, 90);
			this.lbDetails.Name = "lbDetails";
			this.lbDetails.Size = new System.Drawing.Size(70, 16);
			this.lbDetails.TabIndex = 4;
			this.lbDetails.TabStop = true;
			this.lbDetails.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbDetails.Visible = true;
			this.lbDetails.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lbDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbDetails_LinkClicked);
			// 
			// btSend
			// 
			this.btSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSend.Click += new System.EventHandler(this.btSend_Click);
			this.btSend.Location = new System.Drawing.Point(470, this.errorInfoControl.Bottom+8);
			this.btSend.Name = "btSend";
			this.btSend.Size = new System.Drawing.Size(112, 24);
			this.btSend.TabIndex = 7;
			this.btSend.TabStop = true;
			// 
			// chkAddition
			// 
			this.chkAddition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.chkAddition.Checked = true;
			this.chkAddition.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAddition.Location = new System.Drawing.Point(16, this.errorInfoControl.Bottom+8);
			this.chkAddition.Name = "chkAddition";
			this.chkAddition.Size = new System.Drawing.Size(224, 24);
			this.chkAddition.TabIndex = 6;
			this.chkAddition.TabStop = true;
			this.chkAddition.Visible = true;
			// 
			// ModuleLoadingErrorForm
			// 
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lbMessage, this.btNo, this.btYes, this.btOK, this.btSend, this.chkAddition, this.lbDetails, this.errorInfoControl});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModuleLoadingErrorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}

		private void UpdateStrings() 
		{
			this.btSend.Text = SytaTor.ServicesRes.ModuleLoadingErrorForm_btSendText;
			this.chkAddition.Text = SytaTor.ServicesRes.ModuleLoadingErrorForm_chkAdditionText;
		}

		private void lbDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The details control's visibility is the only record of which mode is shown.
			if (errorInfoControl.Visible == true)
				SetSimpleSize();
			else 
				SetDetailedSize();
		}

		private void btSend_Click(object sender, EventArgs e)
		{
			// The checkbox state is copied into the error just before sending, so the report uses
			// the user's latest choice.
			this.error.SpecifyAdditionalInfo = this.chkAddition.Checked;
			this.error.SendErrorReport();
		}	
		#endregion
    }
}
