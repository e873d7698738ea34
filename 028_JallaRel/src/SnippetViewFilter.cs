/*
 * Intercepts two commands of the DbTools command set to open the snippet browser and leaves every
 * other command to the base view filter. Command 387 browses surround-with snippets and 386
 * browses expansion snippets. The snippet paths come from the database provider whose factory
 * object is in the same assembly as the buffer's parser. As a result, only that provider's display
 * name and "any" are offered.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VelneNo.Syntax;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Vs;

[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
	Justification = "This class is instantiated by VS.")]
internal class SnippetViewFilter : Microsoft.VisualStudio.Package.ViewFilter
{
	public SnippetViewFilter(Microsoft.VisualStudio.Package.CodeWindowManager mgr, IVsTextView view)
		: base(mgr, view)
	{
	}

	public override bool HandlePreExec(ref Guid guidCmdGroup, uint nCmdId, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
	{
		if(guidCmdGroup == GuidList.guidDbToolsCmdSet)
		{
			if(nCmdId == 386 || nCmdId == 387)
			{
				bool surround = (nCmdId == 387);
				string[] pbstrTypes = new string[] { surround ? "SurroundsWith" : "Expansion" };
				string[] pbstrPaths = null;

				IVsTextLines buf = Source.GetTextLines();
				object comp = VsHelper.GetUserData(buf, VsConfigRes.GuidParser);
				if(comp == null)
					return false;
				// The full assembly name is what links the parser to a provider.
				string compName = comp.GetType().Assembly.FullName;

				for(int i = 0; i < ServiceManager.Providers.Count; i++)
				{
					// Providers without a factory are skipped, and the first provider with a
					// matching assembly wins.
					if(((VsDatabaseProvider)ServiceManager.Providers[i]).Factory != null)
					{
						comp = ServiceManager.Providers[i].CreateObject("Factory");
						if(comp != null)
						{
							string factoryName = comp.GetType().Assembly.FullName;
							if(factoryName == compName)
							{
								pbstrPaths = new string[] { ServiceManager.Providers[i].DisplayName, "any" };
								break;
							}
						}
					}
				}

				// With no matching provider, the command is reported as unhandled and does not
				// reach the base filter.
				if(pbstrPaths == null)
					return false;

				ExpansionProvider prov = this.GetExpansionProvider();
				if(TextView != null && prov != null)
				{
					prov.DisplayExpansionBrowser(TextView, "Insert Snippet", pbstrTypes, false,pbstrPaths, false);
				}
				// The command counts as handled even when no view or expansion provider was
				// available to show the browser.
				return true;
			}
		}

		return base.HandlePreExec(ref guidCmdGroup, nCmdId, nCmdexecopt, pvaIn, pvaOut);
	}
}
