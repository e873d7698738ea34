using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Mirrors the IDE solution into IProject objects: solution events keep m_projects in step with
	/// the projects the IDE opens and closes.
	/// </summary>
	internal sealed class VsProjectService : IProjectService, IVsSolutionEvents
	{
		#region private variables

		IToolWindow m_ideWindow;
		IVsMonitorSelection m_vsMonitorSelection;
		IVsSolution m_vsSolution;
		uint		m_uVsSolutionEventsCookie;
		ArrayList	m_projects;
		Hashtable	m_factories = new Hashtable();

		#endregion

		#region constructors

		public VsProjectService(DbToolsPackage package)
		{
			m_projects = new ArrayList();

			m_ideWindow = new VsSolutionExplorerWindow(DbToolsPackage.Instance, null/*DockPanel*/, null/*self*/, string.Empty, null, ConfigRes.ProjectManagerWindowId);
			((VsWindowService)ServiceManager.Windows).AddWindow(m_ideWindow);
			m_vsSolution = package.GetVsService(typeof(SVsSolution).GUID) as IVsSolution;
			// The cookie is the only handle for UnadviseSolutionEvents in Unload, so it must be
			// kept until then.
			m_vsSolution.AdviseSolutionEvents(this, out m_uVsSolutionEventsCookie);
			m_vsMonitorSelection = package.GetVsService(typeof(SVsShellMonitorSelection).GUID) as IVsMonitorSelection;
		}

		#endregion

		#region IProjectService Members

		public IWindow Window
		{
			get{return m_ideWindow;}
		}

		public IProject CurrentProject
		{
			get 
			{ 
				IntPtr pHier = IntPtr.Zero;
				uint pitemidCur;
				IVsMultiItemSelect poMIS;
				IntPtr ppHierMIS = IntPtr.Zero;

				// GetCurrentSelection hands back AddRef'd interface pointers; each non-zero one
				// must be released here or the COM object leaks.
				m_vsMonitorSelection.GetCurrentSelection(out pHier, out pitemidCur, out poMIS, out ppHierMIS);
				poMIS = null;
				if(ppHierMIS != IntPtr.Zero)
					Marshal.Release(ppHierMIS);

				if(pHier == IntPtr.Zero) 
					return null;

				// The runtime wrapper holds its own reference, so pHier can be released below
				// while hier is still used by Hier2Proj.
				IVsHierarchy hier = (IVsHierarchy)Marshal.GetObjectForIUnknown(pHier);
				IProject proj = VsProjUtil.Hier2Proj(hier);
				
				Marshal.Release(pHier);
				hier = null;

				return proj;
			}
		}

		public IProject[] Projects
		{
			get
			{
				// Always returns a new array, empty rather than null when no project is tracked,
				// so callers may change it freely.
				IProject[] solProjects = new IProject[0];
				if(m_projects.Count > 0) 
				{
					solProjects = new IProject[m_projects.Count];
					for(int i = 0; i < m_projects.Count; i++) 
						solProjects[i] = (IProject)m_projects[i];
				}
				return solProjects;
			}
		}

		public IProject CreateProject(Guid providerId)
		{
			// Returns null when no factory was registered for providerId.
			IProjectFactory f = m_factories[providerId] as IProjectFactory;
			if(f == null) return null;
			return f.CreateProject("temporary" + f.Extension, true);
		}
		
		/// <summary>
		/// Builds prefix + number + extension starting at 1, e.g. "Query" and ".sql" give
		/// "Query1.sql", then "Query2.sql" if that is taken.
		/// </summary>
		public string GetDefaultFileName(IProject project, string prefix, string extension)
		{
			int count = 1;
			string name;
			bool hasName;

			// Open documents are checked first; any match bumps count and rescans the whole list,
			// since a later document may hold the new name.
			do
			{
				hasName = false;
				name = prefix + count.ToString() + extension;
				foreach(IDocument d in ServiceManager.Documents)
				{
					if(d.FileName != "" && d.FileName == name) 
					{
						hasName = true;
						count++;
						break;
					}
				}
			}while(hasName);

			if(project != null) 
			{
				INode child = null;
				// Then the project's own files are checked, and count keeps rising from where the
				// document pass stopped. A name freed by this pass is not checked against open
				// documents again.
				do
				{
					if(child != null)
					{
						count++;
						name = prefix + count.ToString() + extension;
					}
					child = project.GetFileByMoniker(name, false);
				} while(child != null);
			}
			
			return name;
		}

		public void OpenProject(string projectPath)
		{
			throw new NotImplementedException("Invalid call! This method could not be implemented for VS tools!");
		}

		public void OpenProject(IProject project)
		{
			throw new NotImplementedException("Invalid call! This method could not be implemented for VS tools!");
		}

		public bool SaveProject(IProject project, ProjectSaveMode saveMode)
		{
			if(project == null) return false;

			uint saveFlags = 0;
			if(saveMode == ProjectSaveMode.Save)			saveFlags = (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_ForceSave;
			else if(saveMode == ProjectSaveMode.SaveAs)		saveFlags = (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty;
			else if(saveMode == ProjectSaveMode.SaveCopyAs)	saveFlags = 0x20;

			// Success is judged by a zero HRESULT; only then is ProjectSaved raised.
			int res = m_vsSolution.SaveSolutionElement(saveFlags, VsProjUtil.Proj2Hier(project, DbToolsPackage.Instance), 0);
			if(res == 0 && ProjectSaved != null)
				ProjectSaved(project, new EventArgs());

			return res == 0;
		}

		public bool IsProjectTypeSupported(string extension)
		{
			// Extensions match without regard to case, so ".XML" and ".xml" count as equal.
			foreach(Guid id in m_factories.Keys)
				if(String.Compare(((IProjectFactory)m_factories[id]).Extension, extension, true) == 0)
					return true;
			return false;
		}

		public void RegisterProjectFactory(IProjectFactory factory)
		{
			if(factory == null) throw new ArgumentException("factory");
			// Hashtable.Add throws when a factory for the same Provider is already registered.
			m_factories.Add(factory.Provider, factory);
		}

		public void Unload()
		{
			m_ideWindow = null;
			m_vsMonitorSelection = null;
			// Solution events are unadvised only while the solution service is still held, so a
			// second Unload skips this step.
			if(m_vsSolution != null)
			{
				m_vsSolution.UnadviseSolutionEvents(m_uVsSolutionEventsCookie );
				m_uVsSolutionEventsCookie = 0;			
				m_vsSolution = null;
			}
			m_projects.Clear();
			m_projects = null;
		}

		public event EventHandler ProjectAdded;
		public event EventHandler ProjectRemoved;
		public event EventHandler ProjectSaved;

		#endregion

		#region IVsSolutionEvents Members

		int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
		{
			return VSConstants.S_OK;
		}
	
		int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
		{
			IProject project = VsProjUtil.Hier2Proj(pHierarchy);
			// Contains guards against raising ProjectAdded twice for one project.
			if (project != null && !m_projects.Contains(project)) 
			{
				m_projects.Add(project);
				if (ProjectAdded != null)
					ProjectAdded(project, new EventArgs());
			}
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
		{		
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
		{
			IProject project = VsProjUtil.Hier2Proj(pHierarchy);
			if (project != null && m_projects.Contains(project)) 
			{
				m_projects.Remove(project);				
			}
			// ProjectRemoved is raised even when the project was not tracked, and the sender may
			// then be null.
			if (ProjectRemoved != null)
				ProjectRemoved(project, new EventArgs());
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
		{		
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
		{
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
		{		
			return VSConstants.S_OK;
		}

		int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
		{
			return VSConstants.S_OK;
		}

		#endregion
	}
}
