/*
 * Adapts the Visual Studio IVsProjectFactory interface to a simpler overridable model.
 * CanCreateProject delegates to CanHandleFile. CreateProject calls OpenProjectFile, which resolves
 * the file to use, has the subclass build the Project through CreateProjectInstance and sites it.
 * The result is then handed back as the COM interface the caller asked for. The site kept by
 * SetSite is the state these calls share, so SetSite must run before CreateProject for projects to
 * receive a site, and Close clears it through Dispose.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools;

public abstract partial class ProjectFactoryBase : IDisposable, IVsProjectFactory, IProjectFactory
{
    #region Constructor

    public ProjectFactoryBase()
    {
    }

    #endregion

    #region Propiedades

    public virtual Guid FactoryGuid
    {
        get { return GetType().GUID; }
    }

    #endregion

    #region Metodos virtuales

    /// <summary>
    /// A file is accepted when the clone flag or the open flag is set. Flags holding neither are
    /// refused.
    /// </summary>
    public virtual bool CanHandleFile(string fileName, CreateOptions options)
    {
        if ((options & (CreateOptions.CloneFile | CreateOptions.OpenFile)) != 0)
        {
            return true;
        }
        return false;
    }

    public virtual Project OpenProjectFile(string fileName, string location, string name, CreateOptions options, out bool canceled)
    {
        canceled = false;

        string projectFile;
        bool openInPlace;

        try
        {
            // Cloning concatenates location and name with no separator added. File.Copy throws if
            // the target exists, which is logged and yields null.
            if ((options & CreateOptions.CloneFile) != 0)
            {
                openInPlace = false;
                projectFile = location + name;
                File.Copy(fileName, projectFile);
            }
            else if ((options & CreateOptions.OpenFile) != 0)
            {
                openInPlace = true;
                projectFile = fileName;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.Write(ex);
            return null;
        }

        // For a clone, a null instance removes the copy made above. A file opened in place is left
        // alone.
        Project result = this.CreateProjectInstance(projectFile, openInPlace);
        if (result == null)
        {
            if (!openInPlace)
            {
                File.Delete(projectFile);
            }
            return null;
        }
        // Passes the site stored by SetSite, which is null before SetSite runs or after Dispose.
        result.SetSite(site);

        return result;
    }

    #endregion

    #region Implementacion de interfaces

    int IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
    {
        if (this.CanHandleFile(pszFilename, (CreateOptions)grfCreateFlags))
        {
            pfCanCreate = 1;
        }
        else
        {
            pfCanCreate = 0;
        }

        return VSConstants.S_OK;
    }

    int IVsProjectFactory.Close()
    {
        Dispose();
        return VSConstants.S_OK;
    }

    int IVsProjectFactory.CreateProject(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled)
    {
        ppvProject = IntPtr.Zero;
        pfCanceled = 0;
        Project project = null;
        bool canceled = false;

        try
        {
            project = this.OpenProjectFile(pszFilename, pszLocation, pszName, (CreateOptions)grfCreateFlags, out canceled);
        }
        catch (Exception ex)
        {
            ErrorLog.Write(ex);
            ServiceManager.Messages.ShowError(null, ex);
        }
        // A null project returns S_OK with pfCanceled set to 1 when canceled. Otherwise it returns
        // OLE_E_PROMPTSAVECANCELLED. Exceptions from OpenProjectFile are logged, shown and end up
        // here as a null project.
        if (project == null)
        {
            if (canceled)
            {
                pfCanceled = 1;
                return VSConstants.S_OK;
            }
            return VSConstants.OLE_E_PROMPTSAVECANCELLED;
        }

        // Gets the object's IUnknown and queries it for the requested interface. The temporary
        // IUnknown reference is then released, so only the queried reference goes to the caller.
        // An unsupported interface leaves the pointer zero and returns E_FAIL.
        ppvProject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(project);
        IntPtr ptr;
        System.Runtime.InteropServices.Marshal.QueryInterface(ppvProject, ref iidProject, out ptr);
        System.Runtime.InteropServices.Marshal.Release(ppvProject);
        ppvProject = ptr;

        if (ppvProject == IntPtr.Zero)
        {
            return VSConstants.E_FAIL;
        }

        return VSConstants.S_OK;
    }

    int IVsProjectFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
    {
        // A null provider is ignored, so an earlier site is kept.
        if (psp != null)
        {
            site = psp;
        }

        return VSConstants.S_OK;
    }

    string IProjectFactory.Extension
    {
        get { return string.Empty; }
    }

    string IProjectFactory.Filter
    {
        get { return string.Empty; }
    }

    Guid IProjectFactory.Provider
    {
        get { return Guid.Empty; }
    }

    /// <summary>
    /// Returns null unless a subclass overrides it.
    /// </summary>
    public virtual IProject CreateProject(string fileName, bool openInPlace)
    {
        return null;
    }

    #endregion

    #region Miembros de IDisposable

    /// <summary>
    /// Only drops the site reference. Close calls this.
    /// </summary>
    public void Dispose()
    {
        site = null;
    }
    #endregion
}
