/*
 * Base factory that adapts the IVsProjectFactory COM calls to overridable managed methods.
 * CreateProject runs CreateVsProjectEx, which opens or clones the file and calls the abstract
 * CreateVsProject, then hands the result back as the interface the caller asked for. The site
 * given through SetSite is passed to every project it creates, and Close disposes the factory,
 * which only clears that site. The project type is taken from the concrete class's Guid attribute.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
    public abstract class VsProjectFactory : IDisposable, IVsProjectFactory, IProjectFactory
    {
        # region Constructors
        public VsProjectFactory()
        {
        }

        #endregion

        #region Overide methods

        

        /// <summary>
        /// Creates a VsProject associated to the specified file.
        /// </summary>
        /// <param name="filename">A project file for this project.</param>
        /// <param name="load">Indicates whether the creation must instatiate
        /// a project from an existing file.</param>
        public abstract VsProject CreateVsProject(string filename, bool load);



        #endregion


        #region Public properties

        /// <summary>
        /// Gets the type of the project created by this factory
        /// </summary>
        public virtual Guid ProjectType
        {
            // For VsOraProjectFactory this is the GUID declared in its Guid attribute.
            get { return GetType().GUID; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Called to find out whether this factory can create a project from 
        /// the specified file.
        /// </summary>
        /// <param name="filename">The path of an existing project file.</param>
        /// <param name="flags">The project creation flags.</param>
        public virtual bool CanCreateProject(string filename, VsCreateProjFlags flags)
        {
            // While the package has a recorded load error, the factory shows it and refuses. The
            // check applies only when the site is the package itself, and is skipped after Dispose
            // clears the site.
            if (mServiceProvider is IVsDatabasePackage)
            {
                if (((IVsDatabasePackage)mServiceProvider).ShowLoadError(true))
                {
                    return false;
                }
            }

            // Either clone or open is enough; any other flag combination is refused.
            if ((flags & (VsCreateProjFlags.CloneFile | VsCreateProjFlags.OpenFile)) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a project by cloning or opening the specified file.
        /// </summary>
        /// <param name="filename">The file to clone or open.
        /// </param>
        /// <param name="location">The directory of the cloned project file</param>
        /// <param name="name">The file name of the cloned project file.</param>
        /// <param name="flags">Project creation flags:
        /// VSCREATEPROJFLAGS_CloneFile: Clone the file.
        /// VSCREATEPROJFLAGS_OpenFile: Open the file.
        /// </param>
        public virtual VsProject CreateVsProjectEx(string filename,
            string location,
            string name,
            VsCreateProjFlags flags,
            out bool canceled)
        {
            // Nothing in this method sets canceled, so a null result reaches CreateProject as
            // OLE_E_PROMPTSAVECANCELLED.
            canceled = false;

            string targetFilename;
            bool create;

            try
            {
                // Clone copies the file to location/name, creating the directory if needed. It
                // passes create as false to the load parameter; opening passes true with the
                // original file. A failing copy, such as an existing target, is traced and yields
                // null.
                if ((flags & VsCreateProjFlags.CloneFile) != 0)
                {
                    create = false;
                    targetFilename = System.IO.Path.Combine(location, name);

                    if (!System.IO.Directory.Exists(location))
                    {
                        System.IO.Directory.CreateDirectory(location);
                    }

                    System.IO.File.Copy(filename, targetFilename);
                }
                else
                    if ((flags & VsCreateProjFlags.OpenFile) != 0)
                    {
                        create = true;
                        targetFilename = filename;
                    }
                    else
                    {
                        return null;
                    }
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
                return null;
            }

            VsProject project = CreateVsProject(targetFilename, create);

            if (project == null)
            {
                // A clone whose project could not be created has its copied file deleted.
                if (!create)
                {
                    System.IO.File.Delete(targetFilename);
                }

                return null;
            }

            // The project gets the factory's current site, which is null after Dispose.
            project.SetSite(mServiceProvider);

            return project;
        }

        #endregion

        #region IVsProjectFactory Members

        int IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
        {
            if (CanCreateProject(pszFilename, (VsCreateProjFlags)grfCreateFlags))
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

            bool canceled = false;
            VsProject project = null;

            try
            {
                project = CreateVsProjectEx(pszFilename,
                    pszLocation,
                    pszName,
                    (VsCreateProjFlags)grfCreateFlags,
                    out canceled);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
                // Errors are reported to the user here, after which project stays null and the
                // call fails with OLE_E_PROMPTSAVECANCELLED.
                ServiceManager.Messages.ShowError(null, ex);
            }

            if (project == null)
            {
                if (canceled)
                {
                    pfCanceled = 1;

                    return VSConstants.S_OK;
                }

                return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            }

            ppvProject = Marshal.GetIUnknownForObject(project);

            IntPtr ptrCast = IntPtr.Zero;
            // The QueryInterface result carries its own reference, so the IUnknown reference is
            // released. A requested interface the project lacks leaves a zero pointer, and E_FAIL
            // is returned.
            Marshal.QueryInterface(ppvProject, ref iidProject, out ptrCast);
            Marshal.Release(ppvProject);

            ppvProject = ptrCast;

            if (ppvProject == IntPtr.Zero)
            {
                return VSConstants.E_FAIL;
            }

            return VSConstants.S_OK;
        }

        int IVsProjectFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
        {
            // A null provider is ignored and the previous site is kept.
            if (psp != null)
            {
                mServiceProvider = psp;
            }

            return VSConstants.S_OK;
        }

        #endregion

        #region IProjectFactory Members

        /// <summary>
        /// Neutral defaults for IProjectFactory; the Oracle factory overrides Extension, Filter and
        /// Provider.
        /// </summary>
        public virtual string Extension
        {
            get { return string.Empty; }
        }

        public virtual string Filter
        {
            get { return string.Empty; }
        }

        public virtual Guid Provider
        {
            get { return Guid.Empty; }
        }

        public virtual IProject CreateProject(string projectPath, bool isNew)
        {
            return null;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only the site is dropped, so the factory still answers calls after Close.
            mServiceProvider = null;
        }

        #endregion

        #region Private data members

        /// <summary>
        /// Set only through IVsProjectFactory.SetSite.
        /// </summary>
        private Microsoft.VisualStudio.OLE.Interop.IServiceProvider mServiceProvider;

        #endregion
    }
}
