/*
 * Finds the designer host behind the active Visual Studio document and adds assembly references to
 * the project that owns it. GetDesignerHost looks at each visible window of the active document.
 * It returns either the window's own IDesignerHost or a DesignSurface reached through the current
 * tab of an HTML editor. AddReference uses that host to get the ProjectItem and supports both
 * VSProject and web site projects. WindowClosing removes a tracked designer and raises the base
 * host-deactivated event.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using EnvDTE;
using VSLangProj;
using VsWebSite;

using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs.Common;

internal class DesignerHostService : DesignerServiceBase
{
	private static Guid htmlEditorGuid = new Guid("7494682A-37A0-11D2-A273-00C04F8EF4FF");
	
	public override void Unload()
	{
		((_dispWindowEvents_Event)this._windowEvents).WindowClosing -= _windowClosingHandler;
		_windowClosingHandler = null;
	}

	public override bool AddReference(Assembly assembly)
	{
		ProjectItem pi = (ProjectItem)this.GetDesignerHost().GetService(typeof(ProjectItem));

		if (pi != null)
		{
			VSProject proj = pi.ContainingProject.Object as VSProject;
			if (proj != null)
			{
				string asm = assembly.FullName;
				// Keeps only the simple name before the first comma, e.g. "System.Data, Version=…"
				// becomes "System.Data".
				asm = asm.Substring(0, asm.IndexOf(","));
				proj.References.Add (asm);

				return true;
			}
			
			VSWebSite vsp = pi.ContainingProject.Object as VSWebSite;
			if (vsp != null)
			{
				// Web site projects get the full assembly name and resolve it from the GAC.
				vsp.References.AddFromGAC(assembly.FullName);
				return true;
			}
		}
		
		return false;
	}

	public override IDesignerHost GetDesignerHost()
	{
		EnvDTE.Document doc = _dte.ActiveDocument;
		if (doc != null)
		{
			foreach (EnvDTE.Window window in doc.Windows)
			{
				if (window.Visible == true)
				{
					if (window.Object is IDesignerHost)
					{
						return (IDesignerHost) window.Object;
					}
					else if (window.Object is HTMLWindow)
					{
						object tab = null;
						
						try
						{
							// Reading the current tab can throw; the error is logged and the
							// window is skipped.
							tab = ((HTMLWindow)window.Object).CurrentTabObject;
						}
						catch (Exception ex)
						{
							ErrorLogger.Error(ex);
						}
						
						if (tab != null)
						{
							Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp;
							sp = tab as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
							
							if (sp != null)
							{
								IntPtr instance;
								Guid typeGUID = htmlEditorGuid;
								Guid Undefined = htmlEditorGuid;

								// The htmlEditorGuid value is used as both the service id and the
								// interface id.
								sp.QueryService(ref typeGUID, ref Undefined, out instance);

								if (instance != IntPtr.Zero)
								{
									// A managed wrapper is made from the raw pointer first, and
									// then the reference added by QueryService is released.
									tab = Marshal.GetObjectForIUnknown(instance);
									Marshal.Release(instance);

									DesignSurface surface = tab as DesignSurface;
									if (surface == null)
									{
										return null;
									}
									
									return surface.ComponentContainer as IDesignerHost;
								}
							}
						}
					}
				}	
			}
		}
		
		return null;
	}
	
	private void WindowClosing(EnvDTE.Window window)
	{
		foreach (DesignerWindowEntry host in _designers)
		{
			// Compares by reference, because the designer is matched to the exact window object.
			if ((object)host.Instance == (object)window.Object)
			{
				base.OnHostDeactivated(new DesignerEventArgs(host.Instance));
				_designers.Remove(host);
				
				// The loop stops right after Remove, so enumeration never continues over the
				// changed collection.
				break;
			}
		}
	}
}
