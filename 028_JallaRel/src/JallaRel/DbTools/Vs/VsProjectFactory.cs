using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.ServiceManager;
using System.Windows.Forms;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Represent the class that create a project.
	/// Implement a IVsProjectFactory interface.
	/// /// </summary>
	public abstract class VsProjectFactory : IDisposable, IVsProjectFactory, IProjectFactory
	{
		private Microsoft.VisualStudio.OLE.Interop.IServiceProvider m_SystemServiceProvider;

		/// <summary>
		/// CreateInstance is used to create an instances of the project class.
		/// Must be implemented in successors
		/// </summary>
		/// <param name="filename">Name of the file for the project.</param>
		/// <param name="load">Flags, used for project creation.</param>
		/// <returns>VsProject allovs to access all interface methods (and protected).</returns>
		public abstract VsProject CreateVsProject(string filename, bool load);

		/// <summary>
		/// Creates project factory.
		/// </summary>
		public VsProjectFactory()
		{
		}

		/// <summary>
		/// Gets the project type GUID.
		/// </summary>
		public virtual Guid ProjectType
		{
			get
			{
				Guid id = this.GetType().GUID;
				return id;
			}
		}

		/// <summary>
		/// Only clone and open requests are accepted, and none while the package reports a load
		/// error.
		/// </summary>
		public virtual bool CanCreateProject(string filename, VsCreateProjFlags flags)
		{
            if (m_SystemServiceProvider is IVsDatabasePackage)
            {
                if (((IVsDatabasePackage)m_SystemServiceProvider).ShowLoadError(true))
                    return false;
            }

            if ((flags & (VsCreateProjFlags.CloneFile | VsCreateProjFlags.OpenFile)) != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Creates project class
		/// </summary>
		/// <param name="filename">Name of the file for the project.</param>
		/// <param name="location"></param>		
		/// <param name="name"></param>
		/// <param name="flags">Flags controlled creation of the project.</param>
		/// <param name="canceled"></param>
		/// <returns>Created project allovs to access all interface methods (and protected).</returns>
		public virtual VsProject CreateVsProjectEx(string filename, string location, string name, 
			VsCreateProjFlags flags, out bool canceled)
		{
			canceled = false;

            string sourceFileName;
            bool load;

			try
			{
				// Clone copies the template to location\name and saves the new file; open loads
				// the given file in place.
				if ((flags & VsCreateProjFlags.CloneFile) != 0)
				{
					load = false;
                    sourceFileName = Path.Combine(location, name);

                    if (!Directory.Exists(location))
						Directory.CreateDirectory(location);

                    // File.Copy throws if the target already exists, which ends up as a null
                    // project.
                    File.Copy(filename, sourceFileName);
				}
				else if ((flags & VsCreateProjFlags.OpenFile) != 0)
				{
					load = true;
                    sourceFileName = filename;
				}
                else
                    return null;
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
				return null;
			}

			VsProject prj = this.CreateVsProject(sourceFileName, load);

			if (prj == null)
			{
				// A failed clone removes the copied file so no orphan is left; an opened file is
				// never deleted.
				if (!load)
					File.Delete(sourceFileName);

				return null;
			}

            // The factory's own site is passed on, so the project sees the same services as the
            // factory.
            prj.SetSite(m_SystemServiceProvider);

			return prj;
		}

		#region IVsProjectFactory Members
		int IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
		{
			if (this.CanCreateProject(pszFilename, (VsCreateProjFlags)grfCreateFlags))
				pfCanCreate = 1;
			else
				pfCanCreate = 0;
			
			return VSConstants.S_OK;
		}

		int IVsProjectFactory.Close()
		{
			Dispose();
			return VSConstants.S_OK;
		}

		int IVsProjectFactory.CreateProject(string pszFilename, string pszLocation, string pszName, 
			uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled)
		{			
			ppvProject = IntPtr.Zero;
			pfCanceled = 0;

			bool canceled = false;
			VsProject project = null;

			try
			{
				project = this.CreateVsProjectEx(pszFilename, pszLocation, pszName, (VsCreateProjFlags)grfCreateFlags, 
					out canceled);
			}
			catch(Exception e)
			{
				Tracer.WriteException(e);

				Messages.ShowError((IWin32Window)null, e);
			}

			if (project == null)
			{
				if (canceled)
				{
					pfCanceled = 1;
					return VSConstants.S_OK;
				}
				else
				{
					// A null project without cancellation is reported as a cancelled save prompt
					// rather than as a hard failure.
					return VSConstants.OLE_E_PROMPTSAVECANCELLED;
				}
			}

			// GetIUnknownForObject adds a reference, QueryInterface adds another for the requested
			// interface, and the first one is dropped, so the caller owns exactly one reference.
			ppvProject = Marshal.GetIUnknownForObject(project);

			IntPtr unknown = ppvProject;
			Marshal.QueryInterface(ppvProject, ref iidProject, out unknown);
			Marshal.Release(ppvProject);

			ppvProject = unknown;

			// A project that does not support iidProject leaves a null pointer, which is reported
			// as E_FAIL.
			if (ppvProject == IntPtr.Zero)
				return VSConstants.E_FAIL;

			return VSConstants.S_OK;
		}

		int IVsProjectFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
		{
			// A null site is ignored, so the stored provider is only cleared through Dispose.
			if (psp != null)
			{
				m_SystemServiceProvider = psp;
				
			}

			return VSConstants.S_OK;
		}

		#endregion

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

		#region IDisposable override
		/// <summary>
		/// Clears servise provider.
		/// </summary>
        public void Dispose()
        {
            m_SystemServiceProvider = null;
        }
		#endregion		
	}
}
