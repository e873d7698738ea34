/*
 * Builds a fixed-size About dialog for a product. InitializeComponent creates and places the
 * controls, InitializeHybridComponents fills their resource texts and InitializeSecondComponents
 * sets their fonts, and that order is required because each step works on controls the one before
 * it created. The constructor then fills in the product details, the assembly version and the
 * trial line, attaches link targets and shifts the address labels down. Every link click is routed
 * to one of two handlers, which open the link's stored target.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class AboutForm : JallaRel.DbTools.Controls.SizeableDialog
	{
		#region Constructors

		/// <summary>
		/// Each LinkLabel gets a single link over its whole text, so its label text must be final
		/// before the Links.Add call that reads its length.
		/// </summary>
		public AboutForm(ProductInfo productInfo)
		{
			InitializeComponent();

			// Needs the controls that InitializeComponent has just created; called earlier, it
			// would dereference null fields.
			InitializeHybridComponents();

			InitializeSecondComponents();

			// Hybrid
			SuspendLayout();
			// Switches to font-based scaling with a 6x13 base, replacing the AutoScaleBaseSize
			// that the designer code set.
			AutoScaleMode = AutoScaleMode.Font;
			AutoScaleDimensions = new SizeF(6F, 13F);
			ResumeLayout(false);
			
			Text = SR.About + " " + productInfo.ProductName;
			lbName.Text = productInfo.ProductName;
			lbCopyright.Text = SR.Copyright;
			lbWebAddress.Text = productInfo.WebAddressName;
			lbWebAddress.Links.Add(0, lbWebAddress.Text.Length, productInfo.WebAddress);
			lbEmailAddress.Text = productInfo.EmailName;
			lbEmailAddress.Links.Add(0, lbEmailAddress.Text.Length, productInfo.Email);
			// The forum label keeps the resource text set by InitializeHybridComponents, so that
			// call must come first for the link length to cover the whole text.
			lbForumAddress.Links.Add(0, lbForumAddress.Text.Length, productInfo.Forum);

			lbBeta.Visible = productInfo.Beta;

			System.Version ver = this.GetType().Assembly.GetName().Version;
			lbVersion.Text = string.Format("{0}: {1}.{2}.{3}", SR.Version, ver.Major, ver.Minor, ver.Build);

			// lbVersion auto-sizes, so its Right edge is only correct after the text is set above;
			// the beta label then sits 10 pixels after it.
			lbBeta.Left = lbVersion.Right + 10;

			if(WinUtils.SystemHasLargeFonts)
			{
				// Moving the warning up by 16 and growing it by 16 keeps its bottom edge fixed
				// while giving larger text more room.
				lbWarning.Top -= 16;
				lbWarning.Height += 16;
				Width += 20;
			}

			// DaysLeft and TrialPeriod are passed as the first and second format arguments of
			// TrialDaysLeftText.
			lbTrial.Text = "Trial period: " + string.Format(TrialForm.TrialDaysLeftText,
				TrialForm.DaysLeft, TrialForm.TrialPeriod);
			lbTrial.Visible = true;

			lbOrderAddress.Links.Add(0, lbOrderAddress.Text.Length, productInfo.Order);
			lbOrderAddress.Visible = true;

			SuspendLayout();

			lbCopyright.Top += 24;
			lbWeb.Top += 24;
			lbWebAddress.Top += 24;
			lbEmail.Top += 24;
			lbEmailAddress.Top += 24;
			lbForumAddress.Top += 24;
			lbOrderAddress.Top += 24;

			ResumeLayout(false);
			
			// Because of the "as" cast, a result that is not an Image leaves the picture box
			// empty.
			pictureBox.Image = MiscUtils.GetBitmap(GetType().Assembly, "About.bmp") as System.Drawing.Image;
		}

		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        protected override void OnHelpRequested(HelpEventArgs e)
        {
            // Marking the request handled before the base call stops it from being passed on to
            // parent controls.
            e.Handled = true;
            base.OnHelpRequested (e);
        }

		#endregion

		#region Helper methods

		/// <summary>
		/// WinUtils.FixFPU is called before each batch of new Font objects. The 8-point Tahoma
		/// instance is shared by four labels.
		/// </summary>
		private void InitializeSecondComponents()
		{
            this.Font = WinUtils.FontTahoma;

			WinUtils.FixFPU();
			
			Font font = new Font("Tahoma", 8, FontStyle.Regular, GraphicsUnit.Point);
			lbVersion.Font = font;
			lbCopyright.Font = font;
			lbWeb.Font = font;
			lbEmail.Font = font;

			WinUtils.FixFPU();
			lbWarning.Font = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point);
			lbBeta.Font = WinUtils.FontTahomaBold;
            
			WinUtils.FixFPU();
			lbName.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
		}

		private void InitializeHybridComponents()
		{
			lbName.Text = CommonRes.CommonRes.AboutForm_lbNameText;
			btOk.Text = CommonRes.CommonRes.AboutForm_btOkText;
			lbVersion.Text = CommonRes.CommonRes.AboutForm_lbVersionText;
			lbWeb.Text = CommonRes.CommonRes.AboutForm_lbWebText;
			lbEmail.Text = CommonRes.CommonRes.AboutForm_lbEmailText;
			lbForumAddress.Text = CommonRes.CommonRes.AboutForm_lbForumAddressText;
			lbOrderAddress.Text = CommonRes.CommonRes.AboutForm_lbOrderAddressText;
			lbWarning.Text = CommonRes.CommonRes.AboutForm_lbWarningText;
			lbBeta.Text = CommonRes.CommonRes.AboutForm_lbBetaText;
		}

		private void InitializeComponent()
		{
			this.lbName = new Label();
			this.btOk = new System.Windows.Forms.Button();
			this.lbVersion = new System.Windows.Forms.Label();
			this.lbCopyright = new System.Windows.Forms.Label();
			this.lbWeb = new System.Windows.Forms.Label();
			this.lbWebAddress = new System.Windows.Forms.LinkLabel();
			this.lbEmail = new System.Windows.Forms.Label();
			this.lbEmailAddress = new System.Windows.Forms.LinkLabel();
			this.lbForumAddress = new System.Windows.Forms.LinkLabel();
			this.lbOrderAddress = new System.Windows.Forms.LinkLabel();
			this.lbWarning = new System.Windows.Forms.Label();
			this.lbBeta = new System.Windows.Forms.Label();
			this.lbTrial = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lbBottomLine = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lbName.Location = new System.Drawing.Point(80, 16);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(149, 22);
			this.lbName.TabIndex = 0;
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(374, 296);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 2;
			// 
			// lbVersion
			// 
			this.lbVersion.AutoSize = true;
			this.lbVersion.Location = new System.Drawing.Point(96, 48);
			this.lbVersion.Name = "lbVersion";
			this.lbVersion.Size = new System.Drawing.Size(68, 13);
			this.lbVersion.TabIndex = 1;
			// 
			// lbCopyright
			// 
			this.lbCopyright.AutoSize = true;
			this.lbCopyright.Location = new System.Drawing.Point(96, 72);
			this.lbCopyright.Name = "lbCopyright";
			this.lbCopyright.Size = new System.Drawing.Size(270, 13);
			this.lbCopyright.TabIndex = 1;
			// 
			// lbWeb
			// 
			this.lbWeb.AutoSize = true;
			this.lbWeb.Location = new System.Drawing.Point(96, 96);
			this.lbWeb.Name = "lbWeb";
			this.lbWeb.Size = new System.Drawing.Size(32, 16);
			this.lbWeb.TabIndex = 1;
			// 
			// lbWebAddress
			// 
			this.lbWebAddress.AutoSize = true;
			this.lbWebAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbWebAddress.Location = new System.Drawing.Point(142, 96);
			this.lbWebAddress.Name = "lbWebAddress";
			this.lbWebAddress.Size = new System.Drawing.Size(133, 14);
			this.lbWebAddress.TabIndex = 3;
			this.lbWebAddress.TabStop = true;
			this.lbWebAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnWebAddressClick);
			// 
			// lbEmail
			// 
			this.lbEmail.AutoSize = true;
			this.lbEmail.Location = new System.Drawing.Point(96, 120);
			this.lbEmail.Name = "lbEmail";
			this.lbEmail.Size = new System.Drawing.Size(40, 16);
			this.lbEmail.TabIndex = 1;
			// 
			// lbEmailAddress
			// 
			this.lbEmailAddress.AutoSize = true;
			this.lbEmailAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbEmailAddress.Location = new System.Drawing.Point(142, 120);
			this.lbEmailAddress.Name = "lbEmailAddress";
			this.lbEmailAddress.Size = new System.Drawing.Size(110, 14);
			this.lbEmailAddress.TabIndex = 3;
			this.lbEmailAddress.TabStop = true;
			this.lbEmailAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnEmailAddressClick);
			// 
			// lbForumAddress
			// 
			this.lbForumAddress.AutoSize = true;
			this.lbForumAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbForumAddress.Location = new System.Drawing.Point(142, 144);
			this.lbForumAddress.Name = "lbForumAddress";
			this.lbForumAddress.Size = new System.Drawing.Size(110, 14);
			this.lbForumAddress.TabIndex = 3;
			this.lbForumAddress.TabStop = true;
			this.lbForumAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnWebAddressClick);
			// 
			// lbOrderAddress
			// 
			this.lbOrderAddress.AutoSize = true;
			this.lbOrderAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbOrderAddress.Location = new System.Drawing.Point(142, 168);
			this.lbOrderAddress.Name = "lbOrderAddress";
			this.lbOrderAddress.Size = new System.Drawing.Size(110, 14);
			this.lbOrderAddress.TabIndex = 3;
			this.lbOrderAddress.TabStop = true;
			this.lbOrderAddress.Visible = false;
			this.lbOrderAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnWebAddressClick);
			// 
			// lbWarning
			// 
			this.lbWarning.Location = new System.Drawing.Point(80, 226);
			this.lbWarning.Name = "lbWarning";
			this.lbWarning.Size = new System.Drawing.Size(360, 56);
			this.lbWarning.TabIndex = 1;
			// 
			// lbBeta
			// 
			this.lbBeta.AutoSize = true;
			this.lbBeta.ForeColor = System.Drawing.Color.Red;
			this.lbBeta.Location = new System.Drawing.Point(187, 48);
			this.lbBeta.Name = "lbBeta";
			this.lbBeta.Size = new System.Drawing.Size(30, 14);
			this.lbBeta.TabIndex = 20;
			this.lbBeta.Visible = false;
			// 
			// lbTrial
			// 
			this.lbTrial.AutoSize = true;
			this.lbTrial.ForeColor = System.Drawing.Color.Red;
			this.lbTrial.Location = new System.Drawing.Point(96, 72);
			this.lbTrial.Name = "lbTrial";
			this.lbTrial.Size = new System.Drawing.Size(75, 14);
			this.lbTrial.TabIndex = 21;
			this.lbTrial.Visible = false;
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Location = new System.Drawing.Point(8, 8);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(60, 266);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 22;
			this.pictureBox.TabStop = false;
			// 
			// lbBottomLine
			// 
			this.lbBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbBottomLine.Location = new System.Drawing.Point(8, 284);
			this.lbBottomLine.Name = "lbBottomLine";
			this.lbBottomLine.Size = new System.Drawing.Size(442, 2);
			this.lbBottomLine.TabIndex = 23;
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btOk;
			this.ClientSize = new System.Drawing.Size(458, 332);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
												 this.lbBottomLine,
												 this.pictureBox,
												 this.lbTrial,
												 this.btOk,
												 this.lbBeta,
												 this.lbWebAddress,
												 this.lbName,
												 this.lbVersion,
												 this.lbWeb,
												 this.lbEmailAddress,
												 this.lbEmail,
												 this.lbForumAddress,
												 this.lbOrderAddress,
												 this.lbWarning,
												 this.lbCopyright});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Gives the stored e-mail target to the shell, which opens the system's default handler
		/// for it. The link is then marked visited so it is drawn in the visited colour.
		/// </summary>
		private void OnEmailAddressClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(e.Link.LinkData.ToString());
            startInfo.UseShellExecute = true;
			System.Diagnostics.Process.Start(startInfo);

			e.Link.Visited = true;
		}
		
		/// <summary>
		/// The web, forum and order labels are all wired to this handler, and each passes its own
		/// LinkData.
		/// </summary>
		private void OnWebAddressClick(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());

			// Set this link's state to visited
			e.Link.Visited = true;
		}
		
		#endregion

		#region Fields

		private System.ComponentModel.Container components;

		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbVersion;
		private System.Windows.Forms.Label lbCopyright;
		private System.Windows.Forms.Label lbWeb;
		private System.Windows.Forms.LinkLabel lbWebAddress;
		private System.Windows.Forms.Label lbEmail;
		private System.Windows.Forms.LinkLabel lbEmailAddress;
		private System.Windows.Forms.LinkLabel lbForumAddress;
		private System.Windows.Forms.LinkLabel lbOrderAddress;
		private System.Windows.Forms.Label lbWarning;
		private System.Windows.Forms.Label lbBeta;
		private System.Windows.Forms.Label lbTrial;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lbBottomLine;

		#endregion
	}
}
