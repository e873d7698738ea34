/*
 * Runs a Visual Studio new-project wizard. Execute loads the package that the subclass names and
 * accepts only the new-project context. It then lets the subclass's ExecuteWizard choose the
 * project path, closes an open solution when a new directory is requested, creates a solution or
 * fetches the external files project, and adds the project. Every outcome is reported through
 * retval as success, cancel, back-out or failure. Failing calls throw DbToolsException carrying
 * the HRESULT in hex.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using OLE = Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// This class implements the IDTWizard interface which igures in the
	/// ItemTemplate node of the .vsz file. Visual Studio will create an
	/// instance of this class, initialize it, and call the Execute methods
	/// after the user has selected the desired template to instantiate.
	/// </summary>
	public abstract class VsDatabaseProjectWizard : IDTWizard
	{
		/// <summary>
		/// Package that must load and pass CheckPackageLoaded; otherwise Execute backs out before
		/// reading any context parameter.
		/// </summary>
		protected abstract Guid OwnerPackage { get; }

		public void Execute(object application, int hwndOwner, ref object[] contextParams,
			ref object[] customParams, ref wizardResult retval)
		{
			try
			{
				int hr;
				OLE.IServiceProvider serviceProvider = application as OLE.IServiceProvider;
				IVsSolution solution = VsHelper.GetService(typeof(SVsSolution), serviceProvider) as IVsSolution;
				IVsShell shell = VsHelper.GetService(typeof(SVsShell), serviceProvider) as IVsShell;
				IVsPackage package = null;
				Guid packageGuid = OwnerPackage;
				hr = shell.LoadPackage(ref packageGuid, out package);
				if (package == null || !CheckPackageLoaded(package))
				{
					retval = wizardResult.wizardResultBackOut;
					return;
				}

				// contextParams[0] holds the wizard kind as a GUID string. The slots after it
				// differ by kind, so each branch reads its own layout.
				Guid wizardType = new Guid((string)contextParams[0]);
				string projectPath = null;
				string projectDirectory = null;
				bool createdir = false;
				string solutionPath = null;

				if (wizardType == __wizardNewProject)
				{
					projectPath = (string)contextParams[1];
					projectDirectory = (string)contextParams[2];
					string path = (string)contextParams[3];
					createdir = (bool)contextParams[4];
					solutionPath = (string)contextParams[5];
					bool freeArea = (bool)contextParams[6];
				}
				else if (wizardType == __wizardNewGetLocation)
				{
					projectPath = (string)contextParams[1];
					string path = (string)contextParams[2];
					string suggestedName = (string)contextParams[3];
					string wizardName = (string)contextParams[4];
					bool freeArea = (bool)contextParams[5];
				}
				else if (wizardType == __wizardNewProjInCurrentDir)
				{
					projectPath = (string)contextParams[1];
					string path = (string)contextParams[2];
					projectDirectory = (string)contextParams[3];
					string wizardName = (string)contextParams[4];
					string directory = (string)contextParams[5];
					bool freeArea = (bool)contextParams[6];
				}

				// The other two kinds are read above but end here; the general catch turns this
				// exception into a failure result.
				if (wizardType != __wizardNewProject)
				{
					throw new DbToolsException(
						"The wizard is designed only to create new projects (not sub-projects, not project items).");
				}

				// For example, directory C:\Work\Sol\Proj and name Proj give
				// C:\Work\Sol\Proj\Proj. The override may rewrite this ref value, and the
				// rewritten path is what CreateProject opens.
				string filename = Path.Combine(projectDirectory, projectPath);
				// A false return means the user left the wizard, so nothing is created and the
				// result is cancel.
				if (!ExecuteWizard(ref filename))
				{
					retval = wizardResult.wizardResultCancel;
					return;
				}

				if (createdir)
				{
					object val = null;
					hr = solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out val);
					if (hr < 0)
					{
						throw new DbToolsException(string.Format(
							"Failed to query solution state. If you see this message, that an unknown critical error occured\r\n" +
							"in 'IVsSolution.GetProperty(VSPROPID_IsSolutionOpen)'. Error code = 0x{0:X8}", hr));
					}
					if (!(val is bool))
					{
						throw new DbToolsException(string.Format(
							"Failed to query solution state. If you see this message, that an unknown critical error occured.\r\n" +
							"'IVsSolution.GetProperty(VSPROPID_IsSolutionOpen)' must return VT_BOOL object.\r\n" +
							"Object type = {0}. Object value = {1}.", val==null? "null" : val.GetType().FullName,
							val == null ? "null" : val.ToString()));
					}
					// An open solution is closed first. Declining the save prompt or aborting
					// gives cancel rather than an error.
					if ((bool)val)
					{
						hr = solution.CloseSolutionElement(1u, null, 0);
						if (hr == VSConstants.OLE_E_PROMPTSAVECANCELLED || hr == VSConstants.E_ABORT)
						{
							retval = wizardResult.wizardResultCancel;
							return;
						}
						if (hr < 0)
						{
							throw new DbToolsException(string.Format(
								"A new solution couldn't be created due to occured error during closing previous one.\r\n" +
								"If you see this message, that an unknown critical error occured in " +
								"'IVsSolution.CloseSolutionElement'. Error code = 0x{0:X8}", hr));
						}
					}
				}

				if (!MiscUtils.IsEmpty(solutionPath))
				{
					// vsdir ends just after the last occurrence of the solution name in
					// projectDirectory, or just before it when solution and project share a name.
					// With C:\Work\Sol\Proj, solution Sol and project Proj, index 8 plus length 3
					// gives C:\Work\Sol. With both named App in C:\Work\App, index 8 is kept and
					// gives C:\Work\.
					int vsdir_len = projectDirectory.LastIndexOf(solutionPath);
					if (solutionPath != projectPath)
						vsdir_len += solutionPath.Length;
					string vsdir = projectDirectory.Substring(0, vsdir_len);
					hr = solution.CreateSolution(vsdir, solutionPath,
						(uint)(__VSCREATESOLUTIONFLAGS.CSF_SILENT | __VSCREATESOLUTIONFLAGS.CSF_OVERWRITE));
					if (hr < 0)
					{
						throw new DbToolsException(string.Format(
							"Failed to create new solution '{0}' at '{1}'\r\n" +
							"via 'IVsSolution.CreateSolution'. If you see this message, that an unknown critical error occured. " +
							"Error code = 0x{2:X8}", solutionPath, vsdir, hr));
					}
					// The solution is saved right after creation. If either step fails, the
					// exception names the solution, its folder and the HRESULT.
					hr = solution.SaveSolutionElement(32u, null, 0);
					if (hr < 0)
					{
						throw new DbToolsException(string.Format(
							"Failed to save new solution '{0}' at '{1}'\r\n" +
							"via 'IVsSolution.CreateSolution'. If you see this message, that an unknown critical error occured in " +
							"'IVsSolution.SaveSolutionElement' method. Error code = 0x{2:X8}", solutionPath, vsdir, hr));
					}
				}
				else if (createdir)
				{
					// Needed in case new project is created without new solution
					var externalFilesManager = VsHelper.GetService(typeof(SVsExternalFilesManager),
						serviceProvider) as IVsExternalFilesManager;
					// A failing HRESULT or a null project is treated as a failure here.
					IVsProject project;
					hr = externalFilesManager.GetExternalFilesProject(out project);
					if (hr < 0 || project == null)
					{
						throw new DbToolsException(string.Format(
							"Failed to create empty solution via 'IVsExternalFilesManager.GetExternalFilesProject'.\r\n" +
							"If you see this message, that an unknown critical error occured. Error code = 0x{0:X8}", hr));
					}
				}

				Guid nullGuid = Guid.Empty;
				var newpp = IntPtr.Zero;
				hr = solution.CreateProject(ref nullGuid, filename, null, null, 2, ref nullGuid, out newpp);
				// The pointer from CreateProject is released at once, before hr is checked, so no
				// reference is kept on success or on failure.
				if (newpp != IntPtr.Zero)
				{
					Marshal.Release(newpp);
					newpp = IntPtr.Zero;
				}
				if (hr < 0)
				{
					throw new DbToolsException(string.Format(
						"Failed add created project to the solution. Project path: '{0}'.\r\n" +
						"If you see this message, that an unknown critical error occured in 'IVsSolution.CreateProject' method. " +
						"Error code = 0x{1:X8}", filename, hr));
				}

				retval = wizardResult.wizardResultSuccess;
			}
			catch (OperationAbortedException)
			{
				// An OperationAbortedException from anywhere in the body backs out quietly. Any
				// other exception goes to ServiceManager.HandleException and is reported as
				// failure.
				retval = wizardResult.wizardResultBackOut;
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
				retval = wizardResult.wizardResultFailure;
			}
		}

		/// <summary>
		/// Receives the combined path. It returns true to go on and may replace projectPath with
		/// the project file to create.
		/// </summary>
		protected abstract bool ExecuteWizard(ref string projectPath);
		
		private bool CheckPackageLoaded(IVsPackage package)
		{
			// The package must implement IVsDatabasePackage and ShowLoadError(true) must return
			// false.
			return package is IVsDatabasePackage && !((IVsDatabasePackage)package).ShowLoadError(true);
		}

		#region private data...

		private static readonly Guid __wizardNewProject = new Guid("0F90E1D0-4999-11D1-B6D1-00A0C90F2744");
		private static readonly Guid __wizardNewGetLocation = new Guid("0F90E1D1-4999-11D1-B6D1-00A0C90F2744");
		private static readonly Guid __wizardNewProjInCurrentDir = new Guid("0F90E1D2-4999-11D1-B6D1-00A0C90F2744");

		#endregion
	}
}
