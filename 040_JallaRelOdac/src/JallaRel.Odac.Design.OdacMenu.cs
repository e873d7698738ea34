/*
 * Adds the ODAC product menu to the IDE and handles its items. The constructor passes caption and
 * name strings from the OdacMenu resource unit to the base menu and registers the About handler.
 * AddItems first lets the base class build the menu. Only if that succeeds does it append items to
 * the inherited submenu in a fixed order: the Oracle tool items, the monitor item, wizards, FAQ,
 * help, web-page links, developer tools and About. Each click handler starts one tool, opens one
 * web page or starts a download.
 */
using global::Borland.Delphi;
using global::System;
using global::Borland.Vcl;
using global::Borland.Delphi.Units;
using global::Borland.Vcl.Units;
using global::JallaRel.Dac.Design;
using global::JallaRel.Dac.Design.Units;
using global::JallaRel.Odac.Design.Units;
using global::JallaRel.Dac.Units;
using global::System.Resources;
using global::System.Reflection;
namespace JallaRel.Odac{
	namespace Design
	{
			[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OdacMenu")]
			public class TOdacMenu : JallaRel.Dac.Design.TDAProductMenu {/* JallaRel.Odac.Design.OdacMenu.TOdacMenu */
				/// <summary>
				/// The four Ora*ItemClick handlers each pass null and false to the matching
				/// OraToolsClient method. Their items exist only when OraToolsClient.OraTools was
				/// non-null at the time AddItems ran.
				/// </summary>
				internal void OraDesignerItemClick(object Sender, System.EventArgs E) {
					JallaRel.Odac.Design.Units.OraToolsClient.ShowOraDesigner(null, false);
				}
				internal void OraExplorerItemClick(object Sender, System.EventArgs E) {
					JallaRel.Odac.Design.Units.OraToolsClient.ShowOraExplorer(null, false);
				}
				internal void OraDebuggerItemClick(object Sender, System.EventArgs E) {
					JallaRel.Odac.Design.Units.OraToolsClient.ShowOraDebugger(null, false);
				}
				internal void OraBuilderItemClick(object Sender, System.EventArgs E) {
					JallaRel.Odac.Design.Units.OraToolsClient.ShowOraBuilder(null, false);
				}
				internal void DBMonitorItemClick(object Sender, System.EventArgs E) {
					// Opens the file at the path WhereMonitor returns, using the shell "open" verb
					// with SW_SHOW and empty parameters and directory. AddItems adds this item
					// only when HasMonitor returned true.
					Borland.Vcl.Units.ShellAPI.ShellExecute(System.IntPtr.Zero, "open", JallaRel.Dac.Units.DBMonitorClient.WhereMonitor(), "", "", Borland.Vcl.Units.Windows.SW_SHOW);
				}
				internal void HomePageItemClick(object Sender, System.EventArgs E) {
					// This handler and the three page handlers below each pass one fixed web
					// address to HelpUtils.OpenUrl.
					JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example");
				}
				internal void OdacPageItemClick(object Sender, System.EventArgs E) {
					JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example/odac");
				}
				internal void OraToolsPageItemClick(object Sender, System.EventArgs E) {
					JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example/oratools/oratoolsadd.exe");
				}
				internal void DBMonitorPageItemClick(object Sender, System.EventArgs E) {
					JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example/dbmonitor/dbmon.exe");
				}
				internal void AboutItemClick(object Sender, System.EventArgs E) {
					JallaRel.Odac.Design.Units.OdacAbout.ShowAbout();
				}
				internal void DeveloperToolsPageItemClick(object Sender, System.EventArgs E) {
					// The download parameters on the shared design-utils instance are set, with
					// both flags false, before DownloadTools is called.
					TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance.SetDBToolsDownloadParams(false, false);
					JallaRel.Dac.Design.Units.Download.DownloadTools(true);
				}
				public TOdacMenu() : base(JallaRel.Odac.Design.Units.OdacMenu.SCRMenuName, JallaRel.Odac.Design.Units.OdacMenu.SAboutItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SAboutItemName, JallaRel.Odac.Design.Units.OdacMenu.SOracleMenu, JallaRel.Odac.Design.Units.OdacMenu.SODACMenu) {
					// The About handler is stored in the inherited FAboutClickEvent field while
					// the menu is being constructed, so it is already set before AddItems or
					// AddAbout can run.
					FAboutClickEvent = AboutItemClick;
				}
				public override bool AddItems([Borland.Vcl.THandle] System.IntPtr Instance) {
					JallaRel.Dac.Design.TDAMenu SubMenu;
					// When the base call returns false, no items are added and false is passed
					// back to the caller.
					bool Result = base.AddItems(Instance);
					if (Result) {
						SubMenu = base.SubMenu;
						// The four tool items and the separator after them are added as a group.
						// With no OraTools instance, neither the items nor that separator appear.
						if (JallaRel.Odac.Design.Units.OraToolsClient.OraTools != null) {
							SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOraDesignerItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SOraDesignerItemName, OraDesignerItemClick, -1);
							SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOraExplorerItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SOraExplorerItemName, OraExplorerItemClick, -1);
							SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOraDebuggerItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SOraDebuggerItemName, OraDebuggerItemClick, -1);
							SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOraBuilderItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SOraBuilderItemName, OraBuilderItemClick, -1);
							SubMenu.AddSeparator() /* AddSeparator */;
						}
						if (JallaRel.Dac.Units.DBMonitorClient.HasMonitor()) {
							SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SDBMonitorItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SDBMonitorItemName, DBMonitorItemClick, -1);
						}
						// The order of these calls is the order the items appear in the menu. Each
						// Add call passes -1 as its last argument.
						SubMenu.AddWizards() /* AddWizards */;
						SubMenu.AddSeparator() /* AddSeparator */;
						SubMenu.AddFAQ(JallaRel.Odac.Design.Units.OdacMenu.sFAQCaption, JallaRel.Odac.Design.Units.OdacMenu.sFAQName, "Odac");
						SubMenu.AddHelp(JallaRel.Odac.Design.Units.OdacMenu.SHelpItemCaption, JallaRel.Odac.Design.Units.OdacMenu.SHelpItemName, "Odac");
						SubMenu.AddSeparator() /* AddSeparator */;
						SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SHomePageCaption, JallaRel.Odac.Design.Units.OdacMenu.SHomePageName, HomePageItemClick, -1);
						SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOdacPageCaption, JallaRel.Odac.Design.Units.OdacMenu.SOdacPageName, OdacPageItemClick, -1);
						SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SOraToolsPageCaption, JallaRel.Odac.Design.Units.OdacMenu.SOraToolsPageName, OraToolsPageItemClick, -1);
						SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.SDBMonitorPageCaption, JallaRel.Odac.Design.Units.OdacMenu.SDBMonitorPageName, DBMonitorPageItemClick, -1);
						SubMenu.Add(JallaRel.Odac.Design.Units.OdacMenu.sDeveloperToolsPageCaption, JallaRel.Odac.Design.Units.OdacMenu.sDeveloperToolsPageName, DeveloperToolsPageItemClick, -1);
						SubMenu.AddSeparator() /* AddSeparator */;
						base.AddAbout() /* AddAbout */;
					}
					return Result;
				}
				/// <summary>
				/// Forces the type initializer of the OdacMenu unit type to run before TOdacMenu is
				/// first used, so the static strings the constructor reads are initialized.
				/// </summary>
				static TOdacMenu(){
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OdacMenu).TypeHandle);
				}
			} /* TOdacMenu */
	} // namespace Design
} // namespace JallaRel.Odac
