/*
 * Adapts a project factory to the Visual Studio IVsProjectFactory interface, with subclasses
 * supplying CreateProjectNode. The shell's CanCreateProject asks CanHandle. CreateProject runs
 * CreateProjectFile, which copies the source file or opens it in place, builds the project, gives
 * it the stored Site and marshals it to the requested interface. SetSite must come before creation
 * for the project to get a provider; Close and Dispose clear it.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

/// <summary>
/// Base class of a project factory.
/// </summary>
public abstract partial class ProjectFactoryBase : IDisposable, IVsProjectFactory, IProjectFactory
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectFactoryBase"/> class.
    /// </summary>
    public ProjectFactoryBase()
    {
    }
    /// <summary>
    /// Determines whether this instance can create the specified file name.
    /// </summary>
    /// <param name="sourceFileName">Name of the source file.</param>
    /// <param name="createFlags">The create flags.</param>
    /// <returns>true if this instance can create the specified file name; otherwise, false.</returns>
    public virtual bool CanHandle(string sourceFileName, ProjectCreateFlags createFlags)
    {
        // Either Copy or OpenFile is enough: Copy alone gives true, and flags with neither give
        // false.
        if ((createFlags & (ProjectCreateFlags.Copy | ProjectCreateFlags.OpenFile)) != 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Instantiates a new project.
    /// </summary>
    /// <param name="sourceFileName">Name of the source file.</param>
    /// <param name="destFolder">The dest folder.</param>
    /// <param name="destFileName">The name of the project file.</param>
    /// <param name="flags">The create flags.</param>
    /// <param name="createOperationSuccess">is this a successful instance operation.</param>
    /// <returns>The created project, or null.</returns>
    public virtual FactoryProject CreateProjectFile(string sourceFileName, string destFolder, string destFileName, ProjectCreateFlags flags, out bool createOperationSuccess) 
    {
        // No path in this method sets the flag to true, so a null result from it reaches the shell
        // as a cancel.
        createOperationSuccess = false;
        string projectFileName;
        bool exists;
        try
        {
            // Copy is tested first, so when both flags are set the file is copied. Only a plain
            // open marks the file as existing, and that becomes the load argument.
            if ((flags & ProjectCreateFlags.Copy) != 0)
            {
                exists = false;
                // Folder and name are joined with no separator, so destFolder must end in one:
                // C:\Proj\ and a.db give C:\Proj\a.db. File.Copy does not overwrite, so an
                // existing target throws, is logged and yields null.
                projectFileName = string.Concat(destFolder, destFileName);
                System.IO.File.Copy(sourceFileName, projectFileName);
            }
            else if ((flags & ProjectCreateFlags.OpenFile) != 0)
            {
                exists = true;
                projectFileName = sourceFileName;
            }
            else
            {
                return null;
            }
        }
        catch (Exception exception)
        {
            ErrorLogger.a(exception);
            return null;
        }
        FactoryProject project = CreateProjectNode(projectFileName, exists);
        if (project == null)
        {
            // Only a file this call copied is deleted, so an opened source file survives a failed
            // build.
            if (!exists)
                System.IO.File.Delete(projectFileName);
            return null;
        }
        // The project receives whatever SetSite stored, which is null before SetSite or after
        // Close.
        project.SetSite(Site);
        return project;
    }

    int IVsProjectFactory.CanCreateProject(string sourceFileName, uint createFlags, out int canCreateProject)
    {
        if (CanHandle(sourceFileName, (ProjectCreateFlags)createFlags) == true)
            canCreateProject = 1;
        else
            canCreateProject = 0;

        return VSConstants.S_OK;
    }

    int IVsProjectFactory.Close()
    {
        Dispose();
        return VSConstants.S_OK;
    }

    int IVsProjectFactory.CreateProject(string sourceFileName, string destFolder, string destFileName, uint createFlags, ref Guid IID_IUnknownForProject, out System.IntPtr ppProject, out int projectOperation)
    {
        ppProject = IntPtr.Zero;
        projectOperation = 0;
        bool createOperationSuccess = false;
        FactoryProject project = null;
        try
        {
            project = CreateProjectFile(sourceFileName, destFolder, destFileName, (ProjectCreateFlags)createFlags, out createOperationSuccess);
        }
        catch (Exception exception)
        {
            // Exceptions escaping an overridden CreateProjectFile are logged and shown without an
            // owner window, leaving project null.
            ErrorLogger.a(exception);
            ServiceManager.Messages.ShowError(null, exception);
        }

        if (project == null)
        {
            if (createOperationSuccess)
            {
                projectOperation = 1;
                return VSConstants.S_OK;
            }

            return VSConstants.OLE_E_PROMPTSAVECANCELLED;

        }

        ppProject = Marshal.GetIUnknownForObject(project);
        IntPtr newUnknown;
        // QueryInterface adds its own reference for the requested IID, so the IUnknown reference
        // is released. If the project lacks that interface, newUnknown is zero and E_FAIL results.
        Marshal.QueryInterface(ppProject, ref IID_IUnknownForProject, out newUnknown);
        Marshal.Release(ppProject);
        ppProject = newUnknown;
        if (ppProject == IntPtr.Zero)
        {
            return VSConstants.E_FAIL;
        }

        return VSConstants.S_OK;
    }

    int IVsProjectFactory.SetSite(IOleServiceProvider pSP)
    {
        // A null provider is ignored, keeping any earlier site.
        if (pSP != null)
            Site = pSP;
        
        return VSConstants.S_OK;

    }


    #region IProjectFactory Members

    string IProjectFactory.Extension
    {
        get { return String.Empty; }
    }

    string IProjectFactory.Filter
    {
        get { return String.Empty; }
    }

    Guid IProjectFactory.Provider
    {
        get { return Guid.Empty; }
    }

    public virtual JallaRel.DbTools.IProject CreateProject(string projectFilePath, bool load)
    {
        return null;
    }
    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        Site = null;
    }
    #endregion
}
