/*
 * Keeps a list of the projects open in the Visual Studio solution and reports changes to it. The
 * constructor registers for solution events, and OnAfterOpenProject and OnBeforeCloseProject then
 * add and drop projects. AddProject changes the list directly, while RemoveProject and SaveProject
 * ask IVsSolution, whose callbacks follow. Projects are created through factories registered by
 * provider Guid, and the current project comes from the shell's selection. Unload ends the
 * solution callbacks and must come last, since it clears and drops the list.
 */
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
	internal sealed class VsProjectService : IProjectService, IVsSolutionEvents
	{
		#region private variables

		IToolWindow m_ideWindow;
		IVsMonitorSelection m_vsMonitorSelection;
		IVsSolution m_vsSolution;
		/// <summary>
		/// Cookie from AdviseSolutionEvents, needed by Unload to stop the callbacks.
		/// </summary>
		uint		m_uVsSolutionEventsCookie;
		ProjectList	m_projects;
		/// <summary>
		/// Factories keyed by their Provider Guid; Hashtable.Add throws on a second factory with
		/// the same key.
		/// </summary>
		Hashtable	m_factories = new Hashtable();

		#endregion

		#region constructors

		public VsProjectService(DbToolsPackage package)
		{
			m_projects = new ProjectList();

			m_ideWindow = new VsSolutionExplorerWindow(DbToolsPackage.Instance, null/*DockPanel*/, null/*self*/, string.Empty, null, ConfigRes.ProjectManagerWindowId);
			((VsWindowService)ServiceManager.Windows).AddWindow(m_ideWindow);
			m_vsSolution = package.GetVsService(typeof(SVsSolution).GUID) as IVsSolution;
			// From here on the solution calls the IVsSolutionEvents methods below, which keep
			// m_projects current.
			m_vsSolution.AdviseSolutionEvents(this, out m_uVsSolutionEventsCookie);
			m_vsMonitorSelection = package.GetVsService(typeof(SVsShellMonitorSelection).GUID) as IVsMonitorSelection;
		}

		#endregion

		#region IProjectService Members

		public IToolWindow Window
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

				// Both hierarchy pointers come back with a reference owned by the caller, so each
				// non-zero one is released: the multi-selection one at once, and pHier after its
				// managed wrapper has been made.
				m_vsMonitorSelection.GetCurrentSelection(out pHier, out pitemidCur, out poMIS, out ppHierMIS);
				poMIS = null;
				if(ppHierMIS != IntPtr.Zero)
					Marshal.Release(ppHierMIS);

				if(pHier == IntPtr.Zero) 
					return null;

				IVsHierarchy hier = (IVsHierarchy)Marshal.GetObjectForIUnknown(pHier);
				IProject proj = VsProjUtil.Hier2Proj(hier);
				
				Marshal.Release(pHier);
				hier = null;

				return proj;
			}
		}

		public IProjectCollection Projects
		{
			get { return m_projects; }
		}

		public IProject CreateProject(Guid providerId)
		{
			IProjectFactory f = m_factories[providerId] as IProjectFactory;
			if(f == null) return null;
			// An unknown provider gives null; otherwise the result is a new project named from the
			// factory's extension, e.g. "temporary.abc" for ".abc".
			return f.CreateProject("temporary" + f.Extension, true);
		}

		public IProject CreateProject(Guid factoryId, string path, bool createNew)
		{
			// Guid.Empty takes the factory of the file's extension; null when none fits.
			IProjectFactory f = m_factories[factoryId] as IProjectFactory;
			// The search is case-insensitive and the last matching factory wins; since
			// Path.GetExtension keeps the dot, "C:\m\Model.ABC" matches an Extension of ".abc".
			if(factoryId == Guid.Empty)
				foreach(IProjectFactory factory in m_factories.Values)
					if(String.Compare(factory.Extension, System.IO.Path.GetExtension(path), true) == 0)
						f = factory;
			return f == null ? null : f.CreateProject(path, createNew);
		}

		public bool AddProject(IProject project)
		{
			// OnAfterOpenProject uses the same Contains check, so a project added both here and by
			// the solution is listed once.
			if(project == null || m_projects.Contains(project))
				return false;
			m_projects.Add(project);
			if(ProjectAdded != null)
				ProjectAdded(project);
			return true;
		}

		/// <summary>
		/// Closes the project's element of the solution (null: every project); OnBeforeCloseProject
		/// then drops it from the list. False when the close failed or was cancelled.
		/// </summary>
		public bool RemoveProject(IProject project)
		{
			IVsHierarchy hier = project == null ? null : VsProjUtil.Proj2Hier(project, DbToolsPackage.Instance);
			return m_vsSolution.CloseSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_PromptSave, hier, 0) == 0;
		}

		// Visual Studio asks for the file of a new project itself when the solution saves it.
		public bool PreSaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker)
		{
			return true;
		}

		public bool SaveProject(IProject project, ref SaveOptions saveOptions, ref string newMoniker)
		{
			// The SaveAs bit picks ProjectSaveMode.SaveAs; any other options save in Auto mode.
			return SaveProject(project, (saveOptions & SaveOptions.SaveAs) != 0 ? ProjectSaveMode.SaveAs : ProjectSaveMode.Auto);
		}

		// The solution saves and renames its projects' items itself: nothing to keep here.
		public void OnWorkspaceSaved()
		{
		}

		public void OnProjectItemChanged(IProject project, INode item, string prevMoniker)
		{
		}
		
		public string GetDefaultFileName(IProject project, string prefix, string extension)
		{
			int count = 1;
			string name;
			bool hasName;

			// Counts up from 1 until no open document has that exact name; e.g. with "Query1.sql"
			// open, prefix "Query" and extension ".sql" give "Query2.sql".
			do
			{
				hasName = false;
				name = prefix + count.ToString() + extension;
				foreach(IDocument d in ServiceManager.Documents)
				{
					// Documents with an empty file name never match.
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
				// The project check goes on from the count reached above, stepping up while the
				// project already has a file with that moniker.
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
			// Opening is left to the solution; projects it opens reach the list through
			// OnAfterOpenProject.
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
			if(saveMode == ProjectSaveMode.Auto)			saveFlags = (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_ForceSave;
			else if(saveMode == ProjectSaveMode.SaveAs)		saveFlags = (uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty;

			int res = m_vsSolution.SaveSolutionElement(saveFlags, VsProjUtil.Proj2Hier(project, DbToolsPackage.Instance), 0);
			// ProjectSaved is raised only when the solution returns S_OK.
			if(res == 0 && ProjectSaved != null)
				ProjectSaved(project, new EventArgs());

			return res == 0;
		}

		public bool IsProjectTypeSupported(string extension)
		{
			// Case-insensitive and with the dot, as CreateProject compares: ".ABC" finds a factory
			// whose Extension is ".abc".
			foreach(Guid id in m_factories.Keys)
				if(String.Compare(((IProjectFactory)m_factories[id]).Extension, extension, true) == 0)
					return true;
			return false;
		}

		public void RegisterProjectFactory(IProjectFactory factory)
		{
			// A null factory is rejected before its Provider is read.
			if(factory == null) throw new ArgumentException("factory");
			m_factories.Add(factory.Provider, factory);
		}

		public void Unload()
		{
			m_ideWindow = null;
			m_vsMonitorSelection = null;
			if(m_vsSolution != null)
			{
				// Unadvised before the list is cleared, so no solution callback reaches a null
				// list.
				m_vsSolution.UnadviseSolutionEvents(m_uVsSolutionEventsCookie );
				m_uVsSolutionEventsCookie = 0;			
				m_vsSolution = null;
			}
			m_projects.Clear();
			m_projects = null;
		}

		public event ProjectEventHandler ProjectAdded;
		public event ProjectEventHandler ProjectRemoved;
		public event EventHandler ProjectSaved;
		// The current project follows the solution explorer's selection, of which the solution tells nothing.
		public event ProjectEventHandler CurrentProjectChanged;
		public event ProjectClosingEventHandler ProjectClosing;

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
			// Hierarchies that VsProjUtil maps to no project are ignored; known ones are added
			// only once and announced through ProjectAdded.
			IProject project = VsProjUtil.Hier2Proj(pHierarchy);
			if (project != null && !m_projects.Contains(project)) 
			{
				m_projects.Add(project);
				if (ProjectAdded != null)
					ProjectAdded(project);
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
			// ProjectRemoved is raised on every close, even when the project was not listed or
			// maps to null.
			if (ProjectRemoved != null)
				ProjectRemoved(project);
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
			bool cancel = false;
			// Listeners may set cancel; only then is pfCancel set to 1, which vetoes the close.
			// The project passed to them may be null.
			if (ProjectClosing != null)
				ProjectClosing(VsProjUtil.Hier2Proj(pHierarchy), ref cancel);
			if (cancel)
				pfCancel = 1;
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

	/// <summary>The projects of the solution that the service tracks.</summary>
	internal sealed class ProjectList : ArrayList, IProjectCollection
	{
		/// <summary>
		/// The cast assumes each element is an IProject; the interface Add only takes one, though
		/// ArrayList.Add accepts any object.
		/// </summary>
		IProject IProjectCollection.this[int index] { get { return (IProject)this[index]; } }
		public int Length { get { return Count; } }
		void IProjectCollection.Add(IProject project) { Add(project); }
		void IProjectCollection.Remove(IProject project) { Remove(project); }
	}
}
