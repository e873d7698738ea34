/*
 * Builds the editor shown for an Oracle role: it adds role-privilege, system-privilege and
 * object-privilege tabs to the base editor's tab control and registers an editor page type for
 * each of them and for the inherited general tab. The constructor must create the tab pages before
 * resource titles, icons and help keywords are applied to them. Changing tabs calls
 * UpdateSelectedObject, and the created and altered messages are set to role-specific strings.
 */
using System.ComponentModel;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Oracle;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using static JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Utils;
using XTabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleRoleSecurityEditor : DbSecurityEditor
	{
		private XTabPage tpRole;
		private XTabPage tpSystem;
		private XTabPage tpObject;
		private System.ComponentModel.IContainer components = null;
#region Constructor & Consturct UI

		/// <summary>
		/// Order matters here: initializeComponent creates tpRole, tpSystem and tpObject, and both
		/// initializeResource and the page registrations below dereference them, so calling either
		/// before it would throw a NullReferenceException.
		/// </summary>
		public OracleRoleSecurityEditor(ISecurityManager securityManager) : base(securityManager)
		{
			initializeComponent(); 
			initializeResource();

			// Begin Page
			editorPages.Add(tpGeneral, typeof(OracleRoleEditorPage));
			tpGeneral.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.Role);
			tpGeneral.Tag = HelpKeywords.RoleGeneralPage;
			// end Page

			// Begin Page
			editorPages.Add(tpRole, typeof(OracleRolePrivilegeEditorPage));
			tpRole.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.RolePrivilege);
			tpRole.Tag = HelpKeywords.RoleRolePrivilegesPage;
			// end Page

			// Begin Page
			editorPages.Add(tpSystem, typeof(OracleSystemPrivilegeEditorPage));
			tpSystem.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.SystemPrivilege);
			tpSystem.Tag = HelpKeywords.RoleSystemPrivilegesPage;
			// end Page

			// Begin Page
			editorPages.Add(tpObject, typeof(OracleObjectPrivilegeEditorPage));
			tpObject.ImageIndex = ImageRepository.GetImageIndex(ToolsIconIndex.ObjectPrivilege);
			tpObject.Tag = HelpKeywords.RoleObjectPrivilegesPage;
			// end Page

			objectCreated = OracleSR.RoleCreated;			
			objectAltered = OracleSR.RoleAltered;			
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

		/// <summary>
		/// Layout is suspended on each new page and on the editor while the pages are added and
		/// configured, then resumed with ResumeLayout(false) so no layout pass is forced at the
		/// end.
		/// </summary>
		private void initializeComponent()
		{
			this.tpRole = new XTabPage();
			this.tpSystem = new XTabPage();
			this.tpObject = new XTabPage();
			tpRole.SuspendLayout();
			tpSystem.SuspendLayout();
			tpObject.SuspendLayout();
			SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.TabPages.AddRange(new XTabPage[] 
									   {this.tpRole, this.tpSystem, this.tpObject});
			// Each selection change in the tab control runs tabChanged, which ignores the old and
			// new pages it is given and only refreshes the selected object.
			this.tabControl.SelectionChanged += new SelectTabHandler(this.tabChanged);
			// 
			// tpRole
			// 
			tpRole.AutoScroll = true;
			tpRole.Name = "tpRole";
			// The TabIndex values 1 to 3 follow the order in which the pages were passed to
			// AddRange.
			tpRole.TabIndex = 1;
			// 
			// tpSystem
			// 
			tpSystem.AutoScroll = true;
			tpSystem.Name = "tpSystem";
			tpSystem.TabIndex = 2;
			// 
			// tpObject
			// 
			tpObject.AutoScroll = true;
			tpObject.Name = "tpObject";
			tpObject.TabIndex = 3;
			tpRole.ResumeLayout(false);
			tpSystem.ResumeLayout(false);
			tpObject.ResumeLayout(false);
			ResumeLayout(false);
		}
#endregion Constructor & Consturct UI
#region method
		private void initializeResource()
		{
			tpRole.   Title = OracleObjectEditorsRes.OracleRoleSecurityEditor_tpRoleTitle;
			tpSystem. Title = OracleObjectEditorsRes.OracleRoleSecurityEditor_tpSystemTitle;
			tpObject. Title = OracleObjectEditorsRes.OracleRoleSecurityEditor_tpObjectTitle;
		}
		/// <summary>
		/// 最後に選択されたページを更新する
		/// </summary>
		private void tabChanged(TabControl tabControl, XTabPage oldPage, XTabPage newPage)
		{
			UpdateSelectedObject();
		}
#endregion method
	}
}
