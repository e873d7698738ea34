/*
 * Ties a named command bar context to a Visual Studio command UI context. Setting Id parses it as
 * a Guid and asks the shell selection monitor for that context's cookie. Activate, Deactivate and
 * IsActive all work through the cookie, so Id must be set before any of them. An Id that isn't a
 * Guid string makes the Guid constructor throw.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Data;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using VSLangProj;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

using Package = Microsoft.VisualStudio.Shell.Package;
using OleMenuCommand = Microsoft.VisualStudio.Shell.OleMenuCommand;
using MenuCommand = System.ComponentModel.Design.MenuCommand;
using EventArgs = System.EventArgs;
using Thread = System.Threading.Thread;
using IServiceProvider = System.IServiceProvider;
using EnvironmentVariableTarget = System.EnvironmentVariableTarget;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;

namespace JallaRel.DbTools.Vs
{
	//-------------------------------------------------------------------------
	internal sealed class VsContext : CommandBarContext {

		//---------------------------------------------------------------------
		private IVsMonitorSelection selectionMonitor;
		private uint cookie;

		//---------------------------------------------------------------------
		public VsContext(string name, CommandBarContextCollection collection, DbToolsPackage package)
			: base(name, collection)
		{
			// The monitor is fetched once from the package; the as-cast leaves it null when the
			// service doesn't implement IVsMonitorSelection.
			selectionMonitor = package.GetVsService(typeof(SVsShellMonitorSelection),
				typeof(IVsMonitorSelection)) as IVsMonitorSelection;
		}

		//---------------------------------------------------------------------
		public override string Id 
		{
			set {
				base.Id = value;
				// Reads the value back through the base getter, so the cookie matches the id the
				// base stored.
				Guid g = new Guid(Id);
				selectionMonitor.GetCmdUIContextCookie(ref g, out cookie);
			}
		}

		//---------------------------------------------------------------------
		protected override void Activate()  
		{
			// 1 switches the context on and 0 switches it off.
			selectionMonitor.SetCmdUIContext(cookie, 1);
		}

		//---------------------------------------------------------------------
		protected override void Deactivate() 
		{
			selectionMonitor.SetCmdUIContext(cookie, 0);
		}

		//---------------------------------------------------------------------
		public override bool IsActive 
		{
			get {
				int result = 1;
				selectionMonitor.IsCmdUIContextActive(cookie, out result);
				// Only a reported 0 counts as inactive; any other value reads as active.
				if (result == 0)
					return false;
				return true;
			}
		}

		//---------------------------------------------------------------------
		internal uint Cookie { get { return cookie; } }
	}
}
