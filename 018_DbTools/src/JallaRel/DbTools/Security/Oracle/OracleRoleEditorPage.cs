/*
 * Extends the generic user editor page for Oracle roles. It adds an authentication drop-down and
 * repositions the inherited name and password controls. LoadToControls fills the authentication
 * choices and normalizes the displayed role name. It selects the role's current authentication and
 * enables the password fields only for database authentication. The selection handler writes the
 * choice back unless loading, and it keeps the password fields in step.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleRoleEditorPage : DbUserEditorPage
	{
		#region Fields
		private System.Windows.Forms.ComboBox cbAuthentication;
		private System.Windows.Forms.Label lbTablespaceDefault;
		private System.ComponentModel.IContainer components = null;
		#endregion

		public OracleRoleEditorPage(DbObjectEditor editor) : 
			base(editor)
		{
			InitializeComponent();
			UpdateUI();
		}

		#region Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			cbAuthentication = new System.Windows.Forms.ComboBox();
			lbTablespaceDefault = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// edConfirmPassword
			// 
			this.edConfirmPassword.Location = new System.Drawing.Point(136, 104);
			this.edConfirmPassword.Name = "edConfirmPassword";
			this.edConfirmPassword.TabIndex = 7;
			// 
			// lbConfirmPassword
			// 
			this.lbConfirmPassword.Location = new System.Drawing.Point(16, 108);
			this.lbConfirmPassword.Name = "lbConfirmPassword";
			this.lbConfirmPassword.TabIndex = 6;
			// 
			// edPassword
			// 
			this.edPassword.Location = new System.Drawing.Point(136, 72);
			this.edPassword.Name = "edPassword";
			this.edPassword.TabIndex = 5;
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new System.Drawing.Point(16, 76);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.TabIndex = 4;
			// 
			// edPrivilegeGroupName
			// 
			this.edPrivilegeGroupName.Name = "edPrivilegeGroupName";
			// 
			// lbName
			// 
			this.lbName.Name = "lbName";
			// 
			// cbAuthentication
			// 
			this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAuthentication.Location = new System.Drawing.Point(136, 40);
			this.cbAuthentication.Name = "cbAuthentication";
			this.cbAuthentication.Size = new System.Drawing.Size(168, 21);
			this.cbAuthentication.TabIndex = 3;
			this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.cbAuthentication_SelectedIndexChanged);
			// 
			// lbTablespaceDefault
			// 
			this.lbTablespaceDefault.AutoSize = true;
			this.lbTablespaceDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbTablespaceDefault.Location = new System.Drawing.Point(16, 44);
			this.lbTablespaceDefault.Name = "lbTablespaceDefault";
			this.lbTablespaceDefault.Size = new System.Drawing.Size(79, 16);
			this.lbTablespaceDefault.TabIndex = 2;
			// 
			// OracleRoleEditorPage
			// 
			this.Controls.Add(this.lbTablespaceDefault);
			this.Controls.Add(this.cbAuthentication);
			this.Name = "OracleRoleEditor";
			this.ResumeLayout(false);
		}
		#endregion

		private void UpdateUI()
		{
			lbTablespaceDefault.Text = OracleObjectEditorsRes.OracleRoleEditorPage_lbTablespaceDefaultText;
		}

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			OraclePrivilegeGroup privilegeGroup = ((OracleRole)LocalObject);
			bool supportsAuth = privilegeGroup.ConnectionSupport.IsSupported("SupportsUserAuthentication");
			// The list is rebuilt on every load so repeated loads don't duplicate items. The
			// position of each item is its Authentications value, because the selected index and
			// the enum are converted by cast in both directions. The Global entry appears only
			// when user authentication is supported.
			cbAuthentication.Items.Clear();
			cbAuthentication.Items.Add(OracleSR.Authentication_NotIdentified);
			cbAuthentication.Items.Add(OracleSR.Authentication_Database);
			cbAuthentication.Items.Add(OracleSR.Authentication_External);
			if (supportsAuth)
				cbAuthentication.Items.Add(OracleSR.Authentication_Global);
			
			// Surrounding quotes are stripped from the passed object's Name itself. Validate then
			// re-quotes the name only if needed and converts its case for display.
			if (OracleNameConverter.Instance.IsQuoted(localObject.Name))
				localObject.Name = OracleNameConverter.Instance.ClearQuotes(localObject.Name);
			edPrivilegeGroupName.Text = OracleNameConverter.Instance.Validate(localObject.Name,
				ValidateOptions.QuoteIfNeeded | ValidateOptions.ConvertCase);
			// The name can be edited only for a role not yet created.
			edPrivilegeGroupName.Enabled = LocalObject.IsNotCreated;
			// Setting the index raises SelectedIndexChanged during the load. Its handler skips the
			// write-back because loading is set, but it still toggles the password fields.
			cbAuthentication.SelectedIndex = (int)privilegeGroup.Authentication;

			edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled =
				privilegeGroup.Authentication == Authentications.Database;
		}

		/// <summary>
		/// Uses the same clamp-to-400, 1.62/2.62 formula as the other pages, applied only to the
		/// authentication box.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			if (Parent != null && cbAuthentication != null)
			{
				int parentWidth = Parent.Width > 400? Parent.Width: 400;
				cbAuthentication.Width = (int)(parentWidth / 2.62 * 1.62) - cbAuthentication.Left;
			}
		}

		#region Events
		private void cbAuthentication_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is converted before the loading check, so the password fields follow the
			// selection even during a load.
			Authentications authentication = (Authentications)Enum.ToObject(typeof(Authentications), cbAuthentication.SelectedIndex);
			if (!loading)
			{
				((OraclePrivilegeGroup)(OracleRole)LocalObject).Authentication = authentication;
				this.WasChanged = true;
			}

			edPassword.Enabled = lbPassword.Enabled = edConfirmPassword.Enabled = lbConfirmPassword.Enabled =
				authentication == Authentications.Database;
		}
		#endregion
	}
}
