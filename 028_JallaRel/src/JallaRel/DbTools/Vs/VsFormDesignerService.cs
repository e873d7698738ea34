/*
 * Finds the designer host of the document active in the Visual Studio IDE, and ends designer
 * registrations when their windows close. The constructor subscribes to the DTE's window-closing
 * event. On_OnWindowClosing then matches the closing window against the notifiers kept in the base
 * class and reports it through OnDesignerClosing. AddReference uses GetDesignerHost to find the
 * project that owns the designed item. Unload must be called to drop the subscription.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Collections;
using JallaRel.DbTools.CustomForms;
using VSLangProj;
using VsWebSite;
using Microsoft.VisualStudio.OLE.Interop;
using IObjectWithSite = Microsoft.VisualStudio.OLE.Interop.IObjectWithSite;

namespace JallaRel.DbTools.Vs
{
	internal class VsFormDesignerService : BaseFormDesignerService
	{
		#region private variables

		private EnvDTE.DTE m_dte;
		/// <summary>
		/// Held in a field so the COM event source stays referenced for as long as the handler is
		/// attached.
		/// </summary>
		private EnvDTE.WindowEvents m_dteWindowEvents;
		/// <summary>
		/// The same delegate instance is kept so that Unload can detach exactly what the
		/// constructor attached.
		/// </summary>
		private _dispWindowEvents_WindowClosingEventHandler m_dispWindowEvents;
		private static Guid IID_IVsWindowPane    = new Guid("7494682A-37A0-11D2-A273-00C04F8EF4FF");

		#endregion

		/// <summary>
		/// Watches the IDE's window closings, which end the designers registered from those windows. Without the
		/// DTE (the shell may give none) no designer is found and no event is watched.
		/// </summary>
		public VsFormDesignerService(EnvDTE.DTE dte)
		{
			m_dte = dte;
			if(m_dte == null) return;
			m_dteWindowEvents = m_dte.Events.get_WindowEvents(null);
			m_dispWindowEvents = new _dispWindowEvents_WindowClosingEventHandler(this.On_OnWindowClosing);
			m_dteWindowEvents.WindowClosing += m_dispWindowEvents;
		}

		#region public methods

		public override void Unload()
		{
			if(m_dteWindowEvents != null)
				m_dteWindowEvents.WindowClosing -= this.m_dispWindowEvents;
			m_dteWindowEvents = null;
			m_dispWindowEvents = null;
		}

		public override bool AddReference(Assembly assembly)
		{
			IDesignerHost host = this.GetDesignerHost();
			if(host == null) return false;
			EnvDTE.ProjectItem curItem = (ProjectItem)host.GetService(typeof(ProjectItem));
			if(curItem != null)
			{
				VSProject activeVSProject = curItem.ContainingProject.Object as VSProject;
				if (activeVSProject != null)
				{
					string str = assembly.FullName;					
					// Cuts the display name at its first comma, so only the simple name is passed;
					// e.g. "System.Data, Version=..., Culture=neutral" gives "System.Data".
					str = str.Substring(0, str.IndexOf(","));
					activeVSProject.References.Add(str);
					return true;
				}
				else
				{
					// Web site projects are not VSProject; for them the full display name goes to
					// AddFromGAC.
					VsWebSite.VSWebSite vsWebSite = curItem.ContainingProject.Object as VsWebSite.VSWebSite;
					if (vsWebSite != null)
					{
						vsWebSite.References.AddFromGAC(assembly.FullName);
						return true;
					}
				}
			}
			return false;
		}

		public override IDesignerHost GetDesignerHost()
		{
			if(m_dte == null) return null;
			EnvDTE.Document activeDoc = m_dte.ActiveDocument;
			if(activeDoc != null)
			{
				// Visible windows are tried in order, and a window object that is itself an
				// IDesignerHost is returned at once.
				foreach(EnvDTE.Window w in activeDoc.Windows)
				{
					if(w.Visible)
					{
						if(w.Object is IDesignerHost)
							return (IDesignerHost)w.Object;
						else if(w.Object is EnvDTE.HTMLWindow)
						{
							object tabObj = null;
							try
							{
								tabObj = ((EnvDTE.HTMLWindow)w.Object).CurrentTabObject;
							}
							catch(Exception ex)
							{
								Tracer.WriteException(ex);
							}
							if(tabObj != null)
							{
								Microsoft.VisualStudio.OLE.Interop.IServiceProvider s = tabObj as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
								if(s != null)
								{									
									Guid guidService = VsFormDesignerService.IID_IVsWindowPane;
									Guid guiInterface = VsFormDesignerService.IID_IVsWindowPane;
									IntPtr iunkObject;
									s.QueryService(ref guidService, ref guiInterface, out iunkObject);
									if(iunkObject != IntPtr.Zero)
									{
										// The wrapper holds its own reference, so the one returned
										// by QueryService is released right away.
										tabObj = Marshal.GetObjectForIUnknown(iunkObject);
										Marshal.Release(iunkObject);
										// A pane that is not a DesignSurface ends the search with
										// null rather than going on to later windows.
										System.ComponentModel.Design.DesignSurface ds = tabObj as System.ComponentModel.Design.DesignSurface;
										if(ds != null)
										{
											return ds.ComponentContainer as System.ComponentModel.Design.IDesignerHost;
										}
										else
											return null;
									}
								}
							}
						}
					}
				}
			}
			return null;
		}

		#endregion

		#region private methods

		private void On_OnWindowClosing(EnvDTE.Window w)
		{
			// Removal happens inside the loop, so the method returns at once instead of moving the
			// enumerator over the changed list; only the first matching notifier is ended.
			foreach(DesignerNotifier n in designerNotifiers)
			{
				if(n.DesignerHost == w.Object)
				{
					this.OnDesignerClosing(new DesignerEventArgs(n.DesignerHost));
					designerNotifiers.Remove(n);
					return;
				}
			}
		}

		#endregion
	}
}
