/*
 * Edits the SSL requirements of a MySQL user: an authentication mode picked from a combo box, plus
 * issuer, subject and cipher texts that are editable only in Specified mode. LoadToControls fills
 * the controls from the user, but clears and disables them all when the server version number is
 * 40000 or lower. The change handlers write straight into LocalObject and set WasChanged unless
 * the inherited loading flag is on. BeforeApplyChanges rejects Specified mode when all three texts
 * are empty, and AfterApplyChanges empties the texts for any other mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlUserSSLEditorPage : SecurityEditorPage
	{
		private System.Windows.Forms.ComboBox cbAuthentication;
		private System.Windows.Forms.Label lbAuthentication;
		protected System.Windows.Forms.Label lbIssuer;
		protected System.Windows.Forms.TextBox edIssuer;
		protected System.Windows.Forms.Label lbSubject;
		protected System.Windows.Forms.TextBox edSubject;
		protected System.Windows.Forms.Label lbCipher;
		protected System.Windows.Forms.TextBox edCipher;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public MySqlUserSSLEditorPage(DbObjectEditor editor)
			: base(editor)
		{
      InitializeComponent();

			FillResources();

			// Item order must match the Authentications values, because the combo index is cast to
			// and from that enum.
			cbAuthentication.Items.Add("Not Required");
			cbAuthentication.Items.Add("SSL");
			cbAuthentication.Items.Add("X509");
			cbAuthentication.Items.Add("Specified");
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

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls (localObject);

			var ss = (MySqlUser)localObject;

      // Relies on each enum value's number equalling its item's position in the list.
      cbAuthentication.SelectedIndex = (int)ss.Authentication;

      // The test is strictly greater than, so a server number of exactly 40000 takes the disabled
      // branch.
      if (localObject.ConnectionSupport.ServerVersionNumber > 40000)
			{
				edIssuer.Text = ss.X509Issuer;
				edSubject.Text = ss.X509Subject;
				edCipher.Text = ss.SslCipher;

        cbAuthentication.Enabled = true;
        lbIssuer.Enabled = lbSubject.Enabled = lbCipher.Enabled =
          edIssuer.Enabled = edSubject.Enabled = edCipher.Enabled = ss.Authentication == Authentications.Specified;
						
			}
			else
			{
				edIssuer.Text = edSubject.Text = edCipher.Text = String.Empty;

        cbAuthentication.Enabled = false;
        lbIssuer.Enabled = lbSubject.Enabled = lbCipher.Enabled =
          edIssuer.Enabled = edSubject.Enabled = edCipher.Enabled = false;
			}
		}

		public override void BeforeApplyChanges()
		{
			var otheUser = (MySqlUser)LocalObject;

			// Fails the apply only when Specified is chosen and all three texts equal
			// String.Empty; a single filled value is enough to pass.
			if (otheUser.Authentication == Authentications.Specified &&
				otheUser.SslCipher == String.Empty && 
				otheUser.X509Issuer == String.Empty && 
				otheUser.X509Subject == String.Empty)
				throw new DbToolsException("SSL options are not set.");
		}

		public override void AfterApplyChanges()
		{
			var ouser = (MySqlUser)LocalObject;

			// Clears the detail texts for every other mode, so values typed under Specified do not
			// stay on the user object.
			if (ouser.Authentication != Authentications.Specified)
				ouser.SslCipher = ouser.X509Issuer = ouser.X509Subject = String.Empty;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);

			int maxWidth;

			// Puts all four inputs in one column 8 pixels past the widest label; for example,
			// labels at left 16 with the widest 79 wide place the inputs at 103.
			maxWidth = MiscUtils.Max(lbAuthentication.Width, lbIssuer.Width, lbSubject.Width, lbCipher.Width);

			cbAuthentication.Left = edIssuer.Left = edSubject.Left = edCipher.Left = 
				lbAuthentication.Left + maxWidth + 8;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// The null check skips resizes that arrive before InitializeComponent has created the
			// controls.
			if (cbAuthentication != null)
			{
				// Takes the parent width with a floor of 400, multiplies it by 1.62/2.62 and
				// subtracts the inputs' left edge. For example, parent 400 and left 103 give
				// (int)247.33 - 103 = 144.
				int newWidth = (Parent.Width > 400) ? Parent.Width : 400;
				cbAuthentication.Width = edIssuer.Width = edSubject.Width = edCipher.Width =
					(int)(newWidth / 2.62 * 1.62) - cbAuthentication.Left;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbAuthentication = new System.Windows.Forms.ComboBox();
			this.lbAuthentication = new System.Windows.Forms.Label();
			this.lbIssuer = new System.Windows.Forms.Label();
			this.lbSubject = new System.Windows.Forms.Label();
			this.lbCipher = new System.Windows.Forms.Label();
			this.edIssuer = new System.Windows.Forms.TextBox();
			this.edSubject = new System.Windows.Forms.TextBox();
			this.edCipher = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbAuthentication
			// 
			this.lbAuthentication.AutoSize = true;
			this.lbAuthentication.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbAuthentication.Location = new System.Drawing.Point(16, 12);
			this.lbAuthentication.Name = "lbAuthentication";
			this.lbAuthentication.Size = new System.Drawing.Size(79, 16);
			this.lbAuthentication.TabIndex = 0;
			// 
			// cbAuthentication
			// 
			this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAuthentication.Location = new System.Drawing.Point(104, 8);
			this.cbAuthentication.Name = "cbAuthentication";
			this.cbAuthentication.Size = new System.Drawing.Size(175, 21);
			this.cbAuthentication.TabIndex = 1;
			this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(cbAuthentication_SelectedIndexChanged);
			// 
			// lbIssuer
			// 
			this.lbIssuer.AutoSize = true;
			this.lbIssuer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbIssuer.Location = new System.Drawing.Point(16, 44);
			this.lbIssuer.Name = "lbIssuer";
			this.lbIssuer.TabIndex = 2;
			// 
			// lbSubject
			// 
			this.lbSubject.AutoSize = true;
			this.lbSubject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSubject.Location = new System.Drawing.Point(16, 108);
			this.lbSubject.Name = "lbSubject";
			this.lbSubject.TabIndex = 4;
			// 
			// lbCipher
			// 
			this.lbCipher.AutoSize = true;
			this.lbCipher.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCipher.Location = new System.Drawing.Point(16, 172);
			this.lbCipher.Name = "lbCipher";
			this.lbCipher.TabIndex = 6;
			// 
			// edIssuer
			// 
			this.edIssuer.Location = new System.Drawing.Point(104, 40);
			this.edIssuer.Multiline = true;
			this.edIssuer.Name = "edIssuer";
			this.edIssuer.Size = new System.Drawing.Size(168, 52);
			this.edIssuer.TabIndex = 3;
			this.edIssuer.Text = "";
			this.edIssuer.TextChanged += new System.EventHandler(this.edIssuer_TextChanged);
			// 
			// edSubject
			// 
			this.edSubject.Location = new System.Drawing.Point(104, 104);
			this.edSubject.Multiline = true;
			this.edSubject.Name = "edSubject";
			this.edSubject.Size = new System.Drawing.Size(168, 52);
			this.edSubject.TabIndex = 5;
			this.edSubject.Text = "";
			this.edSubject.TextChanged += new System.EventHandler(this.edSubject_TextChanged);
			// 
			// edCipher
			// 
			this.edCipher.Location = new System.Drawing.Point(104, 168);
			this.edCipher.Multiline = true;
			this.edCipher.Name = "edCipher";
			this.edCipher.Size = new System.Drawing.Size(168, 52);
			this.edCipher.TabIndex = 7;
			this.edCipher.Text = "";
			this.edCipher.TextChanged += new System.EventHandler(this.edCipher_TextChanged);
			// 
			// MySqlUserSSLEditorPage
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.cbAuthentication);
			this.Controls.Add(this.edIssuer);
			this.Controls.Add(this.edSubject);
			this.Controls.Add(this.edCipher);
			this.Controls.Add(this.lbAuthentication);
			this.Controls.Add(this.lbIssuer);
			this.Controls.Add(this.lbSubject);
			this.Controls.Add(this.lbCipher);
			this.Name = "MySqlUserSSLEditor";
			this.ResumeLayout(false);

		}
		#endregion

		private void FillResources()
		{
			lbAuthentication.Text = MySqlObjectEditorsRes.MySqlUserSSLEditorPage_lbAuthenticationText;
			lbIssuer.Text = MySqlObjectEditorsRes.MySqlUserSSLEditorPage_lbIssuerText;
			lbSubject.Text = MySqlObjectEditorsRes.MySqlUserSSLEditorPage_lbSubjectText;
			lbCipher.Text = MySqlObjectEditorsRes.MySqlUserSSLEditorPage_lbCipherText;
		}

		private void cbAuthentication_SelectedIndexChanged(object sender, EventArgs e)
		{
			Authentications authentication;

			// Maps the selected index to the enum by its numeric value.
			authentication = (Authentications)Enum.ToObject(typeof(Authentications), cbAuthentication.SelectedIndex);

			// While loading, the change is ignored, so filling the controls neither marks the page
			// changed nor alters the user; LoadToControls sets the enabled state itself.
			if (!loading)
			{
				((MySqlUser)LocalObject).Authentication = authentication;
				WasChanged = true;
				
				lbIssuer.Enabled = lbSubject.Enabled = lbCipher.Enabled =
					edIssuer.Enabled = edSubject.Enabled = edCipher.Enabled = authentication == Authentications.Specified;
			}
		}

		/// <summary>
		/// Each text edit copies its text into the matching user property whenever the page is not
		/// loading.
		/// </summary>
		private void edIssuer_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((MySqlUser)LocalObject).X509Issuer = edIssuer.Text;
				WasChanged = true;
			}
		}

		private void edSubject_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((MySqlUser)LocalObject).X509Subject = edSubject.Text;
				WasChanged = true;
			}
		}

		private void edCipher_TextChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				((MySqlUser)LocalObject).SslCipher = edCipher.Text;
				WasChanged = true;
			}
		}
	}
}
