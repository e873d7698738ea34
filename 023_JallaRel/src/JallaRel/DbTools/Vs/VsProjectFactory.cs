/*
 * Bridges Visual Studio's project factory COM interface to managed methods. Visual Studio hands in
 * its service provider through SetSite. CanCreateProject only accepts clone or open requests.
 * CreateProject calls CreateVsProjectEx, which copies or opens the file, asks the subclass for the
 * project and sites it with the stored service provider. Close disposes the factory, which drops
 * that provider, and the IProjectFactory members return empty defaults for subclasses to override.
 */
namespace JallaRel.DbTools.Vs
{
	using System;
	using System.IO;
	using System.Resources;
	using System.Runtime.InteropServices;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.OLE.Interop;
	using Microsoft.Win32;
	using JallaRel.DbTools.Utils;
	using OP = Microsoft.VisualStudio.OLE.Interop;
	using VSP = Microsoft.VisualStudio.Shell.Interop;

	#region VsProjectFactory
	/// <summary>
	/// This is the project factory that is implementing the Project Services interface.
	/// </summary>
	public abstract class VsProjectFactory : IDisposable, VSP.IVsProjectFactory, IProjectFactory
	{
		private OP.IServiceProvider packageSP;

		public VsProjectFactory() {}

		abstract public VsProject CreateVsProject(string filename, bool load);

		#region IVsProjectFactory Members
		public virtual Guid ProjectType
		{
			get { return this.GetType().GUID; }
		}

		public virtual bool CanCreateProject(string filename, VsCreateProjFlags flags)
		{
			// A package that reports a load error blocks project creation altogether.
			if ((packageSP is IVsDatabasePackage) && ((IVsDatabasePackage)packageSP).ShowLoadError(true))
				return false;

			if ((flags & (VsCreateProjFlags.CloneFile | VsCreateProjFlags.OpenFile)) != 0)
				return true;

			return false;
		}

		/// <summary>
		/// Clone copies the template to location + name (plain concatenation, so "projects\" and
		/// "db.x" give "projects\db.x"); a copy error is traced and yields null. A clone whose
		/// project cannot be built has its copy deleted. canceled is never set to true here.
		/// </summary>
		public virtual VsProject CreateVsProjectEx(string filename, string location, string name, VsCreateProjFlags flags, out bool canceled)
		{
			canceled = false;
			string path;
			bool load;
			try
			{
				if ((flags & VsCreateProjFlags.CloneFile) != 0)
				{
					load = false;
					path = location + name;
					File.Copy(filename, path);
				}
				else if ((flags & VsCreateProjFlags.OpenFile) != 0)
				{
					load = true;
					path = filename;
				}
				else
					return null;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return null;
			}
			VsProject project = CreateVsProject(path, load);
			if (project == null)
			{
				if (!load)
					File.Delete(path);
				return null;
			}
			project.SetSite(packageSP);
			return project;
		}

		/// <summary>
		/// Returns S_OK in every case; the answer is carried in pfCanCreate as 1 or 0.
		/// </summary>
		int VSP.IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
		{
			if (this.CanCreateProject(pszFilename, (VsCreateProjFlags)grfCreateFlags))
				pfCanCreate = 1;
			else
				pfCanCreate = 0;
			return 0;
		}

		int VSP.IVsProjectFactory.Close()
		{
			Dispose();
			return 0;
		}

		/// <summary>
		/// A null project maps to S_OK with pfCanceled set when cancelled, otherwise
		/// OLE_E_PROMPTSAVECANCELLED; exceptions are shown and treated as a null project.
		/// </summary>
		int VSP.IVsProjectFactory.CreateProject(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out System.IntPtr ppvProject, out int pfCanceled)
		{
			ppvProject = IntPtr.Zero;
			pfCanceled = 0;
			bool cancelled = false;
			VsProject project = null;
			try
			{
				project = this.CreateVsProjectEx(pszFilename, pszLocation, pszName, (VsCreateProjFlags)grfCreateFlags, out cancelled);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				ServiceManager.Messages.ShowError(null, ex);
			}
			if (project == null)
			{
				if (cancelled)
				{
					pfCanceled = 1;
					return 0;
				}
				return Microsoft.VisualStudio.VSConstants.OLE_E_PROMPTSAVECANCELLED;
			}
			ppvProject = Marshal.GetIUnknownForObject(project);
			IntPtr ppvProj;
			// The caller receives only the reference for the requested interface; the IUnknown
			// reference is released, and E_FAIL is returned if the project does not support that
			// interface.
			Marshal.QueryInterface(ppvProject, ref iidProject, out ppvProj);
			Marshal.Release(ppvProject);
			ppvProject = ppvProj;
			if (ppvProject == IntPtr.Zero)
				return Microsoft.VisualStudio.VSConstants.E_FAIL;

			return 0;
		}

		int VSP.IVsProjectFactory.SetSite(OP.IServiceProvider psp)
		{
			// A null site is ignored, so an earlier service provider stays in use.
			if (psp!=null)
				packageSP = psp;
			return 0;
		}
		#endregion

		#region IProjectFactory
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

		public void Dispose()
		{
			packageSP = null;
		}
	}
	#endregion
}
