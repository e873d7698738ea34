/*
 * Builds the editor shown for an Oracle user: next to the inherited general tab it adds tabs for
 * role, system and object privileges and for tablespace quotas, and registers an editor page type,
 * icon and help keyword for each. The privilege tabs reuse the same page types as the role editor,
 * with user-specific help keywords. ShowPrivileges switches to the object-privilege tab before
 * handing the object to the base editor. Unlike the role editor, it neither sets created and
 * altered messages nor subscribes to tab selection changes here.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using static JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Utils;
using XTabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleUserSecurityEditor : DbSecurityEditor
	{
		private XTabPage tpRole;
		private XTabPage tpSystem;
		private XTabPage tpObject;
		private XTabPage tpQuota;
		private System.ComponentModel.IContainer components = null;
#region Constructor & Constrct UI
		/// <summary>
		/// initializeComponent has to run first, since initializeResource and each page
		/// registration read tpRole, tpSystem, tpObject and tpQuota, which stay null until it
		/// creates them.
		/// </summary>
		public OracleUserSecurityEditor(ISecurityManager securityManager) : base(securityManager)
		{
			initializeComponent(); 
			initializeResource();

			// Begin Page
			editorPages.Add(tpGeneral, typeof(OracleUserEditorPage));
			tpGeneral.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.User);
			tpGeneral.Tag = HelpKeywords.UserGeneralPage;
			// end Page

			// Begin Page
			editorPages.Add(tpRole, typeof(OracleRolePrivilegeEditorPage));
			tpRole.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.RolePrivilege);
			tpRole.Tag = HelpKeywords.UserRolePrivilegesPage;
			// end Page

			// Begin Page
			editorPages.Add(tpSystem, typeof(OracleSystemPrivilegeEditorPage));
			tpSystem.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.SystemPrivilege);
			tpSystem.Tag = HelpKeywords.UserSystemPrivilegesPage;
			// end Page
 
			// Begin Page
			editorPages.Add(tpObject, typeof(OracleObjectPrivilegeEditorPage));
			tpObject.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.ObjectPrivilege);
			tpObject.Tag = HelpKeywords.UserObjectPrivilegesPage;
			// end Page
			
			// Begin Page
			editorPages.Add(tpQuota, typeof(OracleUserQuotaEditorPage));
			tpQuota.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.Tablespace);
			tpQuota.Tag = HelpKeywords.TablespaceQuotasPage;
			// end Page
			
			commandHelper = new CommandTargetHelper();
		}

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
		
		private void initializeComponent()
		{
			this.tpRole = new XTabPage();
			this.tpSystem = new XTabPage();
			this.tpObject = new XTabPage();
			this.tpQuota = new XTabPage();
			this.tpRole.SuspendLayout();
			this.tpSystem.SuspendLayout();
			this.tpObject.SuspendLayout();
			this.tpQuota.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.TabPages.AddRange(new XTabPage[] 
									   {this.tpRole, this.tpSystem, this.tpObject, this.tpQuota});
			// 
			// tpRole
			// 
			this.tpRole.AutoScroll = true;
			this.tpRole.Name = "tpRole";
			this.tpRole.TabIndex = 1;
			// 
			// tpSystem
			// 
			this.tpSystem.AutoScroll = true;
			this.tpSystem.Name = "tpSystem";
			this.tpSystem.TabIndex = 2;
			// 
			// tpObject
			// 
			this.tpObject.AutoScroll = true;
			this.tpObject.Name = "tpObject";
			this.tpObject.TabIndex = 3;
			// 
			// tpQuota
			// 
			this.tpQuota.AutoScroll = true;
			this.tpQuota.Name = "tpQuota";
			this.tpQuota.TabIndex = 4;
			this.tpRole.ResumeLayout(false);
			this.tpSystem.ResumeLayout(false);
			this.tpObject.ResumeLayout(false);
			this.tpQuota.ResumeLayout(false);
			this.ResumeLayout(false);
		}

#endregion Constructor & Constrct UI
#region Method
		public override void ShowPrivileges(IDbObject dbObject)
		{
			// Selecting the tab first makes the object-privilege page the visible one by the time
			// the base editor receives the object.
			tabControl.SelectedTab = tpObject;
			base.ShowPrivileges(dbObject);
		}
	
		private void initializeResource()
		{
			tpRole.Title    = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserSecurityEditor_tpRoleTitle;
			tpSystem.Title  = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserSecurityEditor_tpSystemTitle;
			tpObject.Title  = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserSecurityEditor_tpObjectTitle;
			tpQuota.Title   = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserSecurityEditor_tpQuotaTitle;
		}
		
#endregion Method
	}
}
