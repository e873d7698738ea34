/*
 * Builds the MySQL user editor from four tab pages: general, system privileges, object privileges
 * and SSL. The constructor creates the three extra tabs and sets their titles from resources. It
 * then registers each tab in editorPages with the page type that fills it, and gives the tab an
 * image index and a help keyword. It also turns on supportEmptyName and sets the messages used
 * after a user is created or altered. ShowPrivileges selects the object privileges tab before
 * handing the object to the base editor.
 */
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlUserSecurityEditor : DbSecurityEditor 
	{
		private System.ComponentModel.IContainer	components = null;
    /// <summary>
    /// These tabs join the inherited tabControl alongside tpGeneral, which the base editor
    /// supplies.
    /// </summary>
    private Crownwood.DotNetMagic.Controls.TabPage tpSystem;
    private Crownwood.DotNetMagic.Controls.TabPage tpObject;
    private Crownwood.DotNetMagic.Controls.TabPage tpSSL;

		public MySqlUserSecurityEditor(ISecurityManager securityManager)
			: base(securityManager)
		{
			components = null;

			// Runs before the editorPages registrations, which need the tab pages to exist
			// already.
			InitializeComponent();
			FillResources();

			supportEmptyName = true;

			editorPages.Add(tpGeneral, typeof(MySqlUserEditorPage));
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1100);
			tpGeneral.Tag = HelpKeywords.UserGeneralPage;
 
			editorPages.Add(tpSystem, typeof(MySqlSystemPrivilegeEditorPage));
			tpSystem.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1101);
			tpSystem.Tag = HelpKeywords.UserSystemPrivilegesPage;

			editorPages.Add(tpObject, typeof(MySqlObjectPrivilegeEditorPage));
			tpObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1106);
			tpObject.Tag = HelpKeywords.UserObjectPrivilegesPage;
      
			editorPages.Add(tpSSL, typeof(MySqlUserSSLEditorPage));
			tpSSL.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1112);
			tpSSL.Tag = HelpKeywords.UserSslPage;

      objectCreated = StringsRes.UserCreated;
      objectAltered = StringsRes.UserAltered;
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

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.tpSystem = new Crownwood.DotNetMagic.Controls.TabPage();
      this.tpObject = new Crownwood.DotNetMagic.Controls.TabPage();
      this.tpSSL = new Crownwood.DotNetMagic.Controls.TabPage();
      this.tpSystem.SuspendLayout();
      this.tpObject.SuspendLayout();
      this.tpSSL.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl.TabPages
      // 
      this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tpSSL,
            this.tpSystem,
            this.tpObject});
			// 
			// tpSystem
			// 
			this.tpSystem.AutoScroll = false;
			this.tpSystem.Name = "tpSystem";
			this.tpSystem.TabIndex = 3;

			// 
			// tpObject
			// 
			this.tpObject.AutoScroll = false;
			this.tpObject.Name = "tpObject";
			this.tpObject.TabIndex = 4;

			// 
			// tpSSL
			// 
			this.tpSSL.AutoScroll = false;
			this.tpSSL.Name = "tpSSL";
			this.tpSSL.TabIndex = 2;

			this.tpSystem.ResumeLayout(false);
			this.tpObject.ResumeLayout(false);
			this.tpSSL.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void FillResources()
		{
			tpSSL.Text = MySqlObjectEditorsRes.MySqlUserSecurityEditor_tpSSLTitle;
			tpSystem.Text = MySqlObjectEditorsRes.MySqlUserSecurityEditor_tpSystemTitle;
			tpObject.Text = MySqlObjectEditorsRes.MySqlUserSecurityEditor_tpObjectTitle;
		}

		public override void ShowPrivileges(IDbObject dbObject)
		{
			// The tab is switched first, so the base call runs with the object privileges page
			// already selected.
			tabControl.SelectedTab = tpObject;

			base.ShowPrivileges (dbObject);
		}
	}
}
