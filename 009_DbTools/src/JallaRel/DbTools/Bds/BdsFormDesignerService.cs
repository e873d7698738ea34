/*
 * Reports which form designer, if any, is active in the IDE, and keeps a list of designer watchers
 * that is cleared when an editor closes. The IDE's module services are looked up again on every
 * call, so each answer reflects the module current at that moment. RegisterDesignerNotifier adds a
 * watcher and hooks the current editor's Closed event. When that editor closes, OnDesignerClosing
 * raises the closing event through ServiceManager.FormDesigner and drops the watcher. AddReference
 * adds an assembly to the active .NET project by path.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;

using Borland.Studio.ToolsAPI;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Bds
{
	/// <summary>
	/// IDesignerHelperService returns the designer host of the actived designer
	/// if it is supported in the current editor. Otherwise, returns null.
	/// </summary>
	internal class BdsFormDesignerService : FormDesignerServiceBase, IDisposable
	{
		public BdsFormDesignerService()
		{
			int nRtId;
			nRtId = Tracer.Enter("BdsDesignerHelperService");
			Tracer.Leave(nRtId);
		}

		public void Dispose()
		{
		}

		public bool IsActive
		{
			// True only when the current module exposes IOTADotNetModule and its DesignerActive
			// flag is set.
			get { return GetDesignerHost() != null; }
		}

		private IOTAModuleServices ModuleServices
		{
			get	{ return BorlandIDE.GetService(typeof(IOTAModuleServices)) as IOTAModuleServices; }
		}

		public void RegisterDesignerNotifier( IDesignerHost designerHost )
		{
            // A host that is already registered returns early, so it keeps one watcher and the
            // Closed handler is not attached to the editor a second time.
            foreach ( DesignerHostWatcher notifier in designerHosts )
                if ( notifier.DesignerHost == designerHost )
                    return;
            designerHosts.Add(new DesignerHostWatcher(designerHost));
			
			// Fix the IDE problem since it doesn't notify the designer when closing
			if (ModuleServices != null)
			{
				// The handler goes on the editor of whatever module is current now, not on an
				// editor looked up from designerHost.
				IOTAModule module = ModuleServices.CurrentModule;
				if (module != null)
					module.CurrentEditor.Closed += new EventHandler(OnDesignerClosing);
			}
		}

		public void UnregisterDesignerNotifier( IDesignerHost designerHost )
		{
			if (ModuleServices != null)
			{
				IOTAModule module = ModuleServices.CurrentModule;
				if (module != null)
					module.CurrentEditor.Closed -= new EventHandler(OnDesignerClosing);
			}
		
            for (int iDesigner = 0; iDesigner < designerHosts.Count; iDesigner++ )
            {
                if ( ((DesignerHostWatcher)designerHosts[iDesigner]).DesignerHost == designerHost )
                {
                    designerHosts.RemoveAt( iDesigner );
                    break;
                }
            }		
		}

		public override IDesignerHost GetDesignerHost()
		{
			if (ModuleServices != null)
			{
				IOTAModule module = ModuleServices.CurrentModule;
				if (module != null)
				{
					IOTADotNetModule dotnetModule = (IOTADotNetModule)module.GetService(typeof(IOTADotNetModule));
					if ((dotnetModule != null) && dotnetModule.DesignerActive)
						return dotnetModule.DesignerHost;
				}
			}

			return null;
		}

		// Compensate for closed forms in designer
		private void OnDesignerClosing( object sender, EventArgs e)
		{
			// The sender is cast straight to IOTAEditor, so the Closed event is expected to come
			// only from an editor.
			IOTADotNetModule dotNetModule = (IOTADotNetModule)((IOTAEditor)sender).Module.GetService(typeof(IOTADotNetModule));
			if (dotNetModule != null)
			{
				IDesignerHost designerHost = dotNetModule.DesignerHost;
			
				foreach ( DesignerHostWatcher notifier in designerHosts )
				{
					if ( notifier.DesignerHost == designerHost )
					{
						((BdsFormDesignerService)ServiceManager.FormDesigner).RaiseDesignerClosing( new DesignerEventArgs(notifier.DesignerHost ));
                        // The return right after Remove is required, because changing
                        // designerHosts while the foreach is still enumerating would make the
                        // enumerator throw on its next step.
                        designerHosts.Remove(notifier);
						return;
					}			
				}
			}
		}

		public override void Unload()
		{
		}

        public override bool AddReference(Assembly assembly)
        {
			if (ModuleServices != null)
			{
				IOTAProject project = ModuleServices.ActiveProject;
				if (project != null)
				{
					IOTADotNetProject dotNetProject = ((IOTADotNetProject)project.GetService(typeof(IOTADotNetProject)));
	                if (dotNetProject != null)
		            {
						string path = assembly.Location;
						// Assembly.Location is an empty string for assemblies loaded from a byte
						// array, so those return false.
						if (path != "")
						{
							string name = Path.GetFileName(path);
							// The check compares file names but the reference is added by full
							// path; true is returned even when the reference already existed.
							if (!(dotNetProject.References.Contains(name)))
								dotNetProject.References.AddReference(path);
							return true;
						}
	                }
				}
			}
			return false;
        }

	}
}
