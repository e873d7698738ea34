/*
 * Tracks the projects open in the Visual Studio solution and offers project operations through
 * IProjectService. The constructor registers the object for solution events and keeps the returned
 * cookie. From then on, OnAfterOpenProject and OnBeforeCloseProject keep the projects list in step
 * and raise ProjectAdded and ProjectRemoved. Project factories are registered per provider GUID
 * and looked up by CreateProject and IsProjectTypeSupported. Unload ends the event subscription
 * and drops the window, the selection monitor and the project list.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

internal sealed class ProjectService : IProjectService, IService, IVsSolutionEvents
{
    private IToolWindow window;
    private IVsMonitorSelection monitorSelection;
    private IVsSolution solution;
    /// <summary>
    /// Cookie returned by AdviseSolutionEvents; Unload needs it to unsubscribe.
    /// </summary>
    private uint solutionEventsCookie;
    /// <summary>
    /// Factories keyed by their Provider GUID.
    /// </summary>
    private Hashtable projectFactories = new Hashtable();
    private ArrayList projects;
    public event EventHandler ProjectAdded;
    public event EventHandler ProjectRemoved;
    public event EventHandler ProjectSaved;


    public ProjectService(JallaRel.DbTools.Vs.DbToolsPackage package)
    {
        this.projects = new ArrayList();
        this.window = new SolutionExplorerPane(JallaRel.DbTools.Vs.DbToolsPackage.Instance, null, null, string.Empty, null, ConfigRes.ProjectManagerWindowId);
        ((DbToolsWindowService) ServiceManager.Windows).AddWindow(this.window);
        this.solution = package.GetVsService(typeof(SVsSolution).GUID) as IVsSolution;
        // From here on the solution calls the IVsSolutionEvents members below until Unload
        // unadvises.
        this.solution.AdviseSolutionEvents(this, out this.solutionEventsCookie);
        this.monitorSelection = package.GetVsService(typeof(SVsShellMonitorSelection).GUID) as IVsMonitorSelection;
    }

    public string GetUniqueFileName(IProject project, string baseName, string extension)
    {
        // Candidates are baseName, a number counting from 1, and extension; for example "Query"
        // and ".sql" give "Query1.sql", then "Query2.sql" and so on.
        int num = 1;
        string moniker;
        bool found;
        do
        {
            found = false;
            moniker = baseName + num + extension;
            foreach (IDocument document in ServiceManager.Documents)
            {
                // Documents with an empty file name never clash. A match bumps the number and
                // restarts the scan over all documents.
                if ((document.FileName != "") && (document.FileName == moniker))
                {
                    found = true;
                    num++;
                    break;
                }
            }
        }
        while (found);
        // When a project is given, the number keeps rising while that project already has a file
        // with the moniker; with "Query1.sql" taken there, "Query2.sql" is returned.
        if (project != null)
        {
            INode node = null;
            do
            {
                if (node != null)
                {
                    num++;
                    moniker = baseName + num + extension;
                }
                node = project.GetFileByMoniker(moniker, false);
            }
            while (node != null);
        }
        return moniker;
    }

    public bool IsProjectTypeSupported(string extension)
    {
        foreach (Guid guid in this.projectFactories.Keys)
        {
            // Extensions are compared ignoring case, so ".SQL" matches a factory whose extension
            // is ".sql".
            if (string.Compare(((IProjectFactory) this.projectFactories[guid]).Extension, extension, true) == 0)
            {
                return true;
            }
        }
        return false;
    }

    public void RegisterProjectFactory(IProjectFactory factory)
    {
        if (factory == null)
        {
            // A null factory throws ArgumentException; a second factory with the same Provider
            // makes Hashtable.Add throw as well.
            throw new ArgumentException("factory");
        }
        this.projectFactories.Add(factory.Provider, factory);
    }

    public JallaRel.DbTools.IProject CreateProject(Guid providerId)
    {
        // An unregistered provider yields null rather than an exception.
        IProjectFactory factory = this.projectFactories[providerId] as IProjectFactory;
        if (factory == null)
        {
            return null;
        }
        // The new project is named "temporary" plus the factory's extension.
        return factory.CreateProject("temporary" + factory.Extension, true);
    }

    public void OpenProject(string projectPath)
    {
        // Both OpenProject overloads always throw NotImplementedException.
        throw new NotImplementedException("Invalid call! This method could not be implemented for VS tools!");
    }

    public void OpenProject(JallaRel.DbTools.IProject project)
    {
        throw new NotImplementedException("Invalid call! This method could not be implemented for VS tools!");
    }

    int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
    {
        // The event members that do nothing return 0 (S_OK). The query members leave pfCancel
        // untouched, so no close or unload is vetoed.
        return 0;
    }

    int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
    {
        return 0;
    }

    int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
    {
        // Hierarchies that do not map to a project give null and are ignored. A project already
        // listed is neither added again nor announced twice.
        JallaRel.DbTools.IProject project = VsHierarchyHelper.ToProject(pHierarchy);
        if ((project != null) && !this.projects.Contains(project))
        {
            this.projects.Add(project);
            if (this.ProjectAdded != null)
            {
                this.ProjectAdded(project, new EventArgs());
            }
        }
        return 0;
    }

    int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
    {
        return 0;
    }

    int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
    {
        JallaRel.DbTools.IProject item = VsHierarchyHelper.ToProject(pHierarchy);
        if ((item != null) && this.projects.Contains(item))
        {
            this.projects.Remove(item);
        }
        // ProjectRemoved is raised for every closing hierarchy, even one that maps to no project,
        // in which case the sender is null.
        if (this.ProjectRemoved != null)
        {
            this.ProjectRemoved(item, new EventArgs());
        }
        return 0;
    }

    int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
    {
        return 0;
    }

    int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
    {
        return 0;
    }

    int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
    {
        return 0;
    }

    int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
    {
        return 0;
    }

    int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
    {
        return 0;
    }

    public bool SaveProject(JallaRel.DbTools.IProject project, ProjectSaveMode saveMode)
    {
        if (project == null)
        {
            // A null project is reported as not saved, without calling Visual Studio.
            return false;
        }
        uint grfSaveOpts = 0;
        // The save options are VSSLNSAVEOPTIONS flags: NoSave skips saving, 0 saves silently, and
        // PromptSave prompts the user. An unknown mode falls back to 0, which is a plain save.
        if (saveMode == ProjectSaveMode.DiscardChanges)
        {
            grfSaveOpts |= (uint) __VSSLNSAVEOPTIONS.SLNSAVEOPT_NoSave;
        }
        else if (saveMode == ProjectSaveMode.SaveChanges)
        {
            grfSaveOpts = grfSaveOpts;
        }
        else if (saveMode == ProjectSaveMode.Prompt)
        {
            grfSaveOpts |= (uint) __VSSLNSAVEOPTIONS.SLNSAVEOPT_PromptSave;
        }
        // The project is saved through its hierarchy with document cookie 0. ProjectSaved is
        // raised, and true returned, only when the call returns S_OK.
        int num2 = this.solution.SaveSolutionElement(grfSaveOpts, VsHierarchyHelper.GetHierarchy(project, JallaRel.DbTools.Vs.DbToolsPackage.Instance), 0);
        if ((num2 == 0) && (this.ProjectSaved != null))
        {
            this.ProjectSaved(project, new EventArgs());
        }
        return (num2 == 0);
    }

    public void Unload()
    {
        this.window = null;
        this.monitorSelection = null;
        if (this.solution != null)
        {
            // Unsubscribes with the stored cookie before dropping the solution reference.
            this.solution.UnadviseSolutionEvents(this.solutionEventsCookie);
            this.solutionEventsCookie = 0;
            this.solution = null;
        }
        this.projects.Clear();
        this.projects = null;
    }

    public IWindow Window
    {
        get
        {
            return this.window;
        }
    }

    public JallaRel.DbTools.IProject CurrentProject
    {
        get
        {
            IntPtr ppHier;
            uint pitemid;
            IVsMultiItemSelect select;
            IntPtr ppSC;
            // GetCurrentSelection returns raw COM pointers that the caller owns. The selection
            // container pointer is not needed and is released straight away.
            this.monitorSelection.GetCurrentSelection(out ppHier, out pitemid, out select, out ppSC);
            select = null;
            if (ppSC != IntPtr.Zero)
            {
                Marshal.Release(ppSC);
            }
            if (ppHier == IntPtr.Zero)
            {
                // When nothing in a hierarchy is selected, there is no current project.
                return null;
            }
            IVsHierarchy objectForIUnknown = (IVsHierarchy) Marshal.GetObjectForIUnknown(ppHier);
            JallaRel.DbTools.IProject project = VsHierarchyHelper.ToProject(objectForIUnknown);
            // The wrapper keeps its own reference, so the raw hierarchy pointer is released once
            // the conversion is done.
            Marshal.Release(ppHier);
            objectForIUnknown = null;
            return project;
        }
    }

    public JallaRel.DbTools.IProject[] Projects
    {
        get
        {
            // Returns a copy of the list: an empty array rather than null when no project is open.
            JallaRel.DbTools.IProject[] projectArray = new JallaRel.DbTools.IProject[0];
            if (this.projects.Count > 0)
            {
                projectArray = new JallaRel.DbTools.IProject[this.projects.Count];
                for (int i = 0; i < this.projects.Count; i++)
                {
                    projectArray[i] = (JallaRel.DbTools.IProject) this.projects[i];
                }
            }
            return projectArray;
        }
    }
}
