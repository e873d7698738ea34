/*
 * Base wizard that adds a database project through the Visual Studio solution API. Execute loads
 * the owner package and accepts only the open-project template. It lets the subclass's
 * ExecuteWizard adjust or cancel the project path, optionally closes the open solution and creates
 * a new one, then asks the solution to create the project from that path. Failing HRESULTs become
 * DbToolsException, which is passed to ServiceManager.HandleException and turned into a failure
 * result.
 */
using System;

using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System.IO;


namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Represent the wizard of database project.
	/// All other database wizards are needed to be inherited from this class.
	/// </summary>
	/// <remarks>
	/// This wizard class implements the basic logic for database wizards. For example, it 
	/// creates solution and adds specified project to it.
	/// Sub-classes only need specify owner package and provide custom logic how project
	/// should be created.
	/// </remarks>
	public abstract class VsDatabaseProjectWizard : IDTWizard
	{
		/// <summary>
		/// Template GUIDs that the shell passes in contextParams[0]; each selects a different
		/// layout of the remaining parameters.
		/// </summary>
		private static readonly Guid GUID_WIZ_OPENPROJ = new Guid("0F90E1D0-4999-11D1-B6D1-00A0C90F2744"); //Open project
		private static readonly Guid GUID_WIZ_ADDPROJ = new Guid("0F90E1D1-4999-11D1-B6D1-00A0C90F2744");  //Add project
		private static readonly Guid GUID_WIZ_ADDFILE = new Guid("0F90E1D2-4999-11D1-B6D1-00A0C90F2744"); //Add file
		protected abstract Guid OwnerPackage
		{
			get;
		}

		/// <summary>
		/// Receives Path.Combine(projPath, projName) and may replace it; returning false cancels
		/// the wizard before the solution is touched.
		/// </summary>
		protected abstract bool ExecuteWizard(ref string projectPath);

		public VsDatabaseProjectWizard()
			: base()
		{
		}

		/// <summary>
		/// True only for a database package whose ShowLoadError(true) returns false; Execute backs
		/// out in every other case.
		/// </summary>
		private bool IsPackageNeedShowLoadError(IVsPackage originalPackage)
		{
			if (originalPackage is IVsDatabasePackage)
				return !((IVsDatabasePackage)originalPackage).ShowLoadError(true);
			else
				return false;
		}

		public void Execute(object application, int hwndOwner, ref object[] contextParams,
			 ref object[] customParams, ref wizardResult retval)
		{
			try
			{
				int res;
				Microsoft.VisualStudio.OLE.Interop.IServiceProvider spSite = application as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
				IVsSolution solution = VsHelper.GetService(typeof(SVsSolution), spSite) as IVsSolution;
				IVsShell shell = VsHelper.GetService(typeof(SVsShell), spSite) as IVsShell;
				IVsPackage oldPackage = null;
				Guid ownerGuid = OwnerPackage;
				res = shell.LoadPackage(ref ownerGuid, out oldPackage);

				// Only the returned package is inspected; a null package, or one for which the
				// check above is false, ends with a back-out result.
				if(oldPackage == null || !IsPackageNeedShowLoadError(oldPackage))
				{
					retval = wizardResult.wizardResultBackOut;
					return;
				}

				Guid templId = new Guid((string)contextParams[0]);
				string projName = null;
				string projPath = null;
				bool note = false;
				string note2 = null;

				// Parameter positions differ per template, but only the open-project layout feeds
				// later code. For example, an add-file request reads its parameters here and then
				// throws just below.
				if(templId == GUID_WIZ_OPENPROJ)
				{
					projName = (string)contextParams[1];
					projPath = (string)contextParams[2];
					string email = (string)contextParams[3];
					note = (bool)contextParams[4];
					note2 = (string)contextParams[5];
					bool silent = (bool)contextParams[6];
				}
				else if(templId == GUID_WIZ_ADDPROJ)
				{
					projName = (string)contextParams[1];
					string name = (string)contextParams[2];
					string descr = (string)contextParams[3];
					string exclProj = (string)contextParams[4];
					bool silent = (bool)contextParams[5];
				}
				else if(templId == GUID_WIZ_ADDFILE)
				{
					projName = (string)contextParams[1];
					string subType = (string)contextParams[2];
					projPath = (string)contextParams[3];
					String addReason = (string)contextParams[4];
					String itemTempl = (string)contextParams[5];
					bool silent = (bool)contextParams[6];
				}

				if(templId != GUID_WIZ_OPENPROJ)
					throw new DbToolsException("The wizard is designed only to create new projects (not sub-projects, not project items).");

				string projFullPath = Path.Combine(projPath, projName);

				if(!this.ExecuteWizard(ref projFullPath))
				{
					retval = wizardResult.wizardResultCancel;
					return;
				}

				bool isSolOpen = false;

                object oSolOpen;
				res = solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out oSolOpen);

				if(res < 0)
				{
					throw new DbToolsException(string.Format(
						"Failed to query solution state. If you see this message, that an unknown critical error occured\r\nin 'IVsSolution.GetProperty(VSPROPID_IsSolutionOpen)'. Error code = 0x{0:X8}", res));
				}

				if(!(oSolOpen is bool))
				{
					throw new DbToolsException(string.Format(
						"Failed to query solution state. If you see this message, that an unknown critical error occured.\r\n" +
						"'IVsSolution.GetProperty(VSPROPID_IsSolutionOpen)' must return VT_BOOL object.\r\n" +
						"Object type = {0}. Object value = {1}.",
						isSolOpen.GetType().FullName, isSolOpen.ToString()));
				}

				isSolOpen = (bool)oSolOpen;

				// contextParams[4] asks for the open solution to be closed first; a cancelled save
				// prompt or an abort ends the wizard with a cancel result instead of an error.
				if(note)
				{
					if(isSolOpen)
					{
						res = solution.CloseSolutionElement(
							1u,
							null, 0);

						if(res == VSConstants.OLE_E_PROMPTSAVECANCELLED ||
							res == VSConstants.E_ABORT)
						{
							retval = wizardResult.wizardResultCancel;
							return;
						}
						else if(res < 0)
						{
							throw new DbToolsException(string.Format(
								"A new solution couldn't be created due to occured error during closing previous one.\r\n" +
								"If you see this message, that an unknown critical error occured in " +
								"'IVsSolution.CloseSolutionElement'. Error code = 0x{0:X8}", res));
						}

						isSolOpen = false;
					}
				}

				int idxMark;
				string solutionPath;
				// A new solution is created only when contextParams[5] names one and no solution
				// is open. Its folder is projPath cut at the last occurrence of that name, and the
				// name itself is kept when it differs from projName. For example, C:\Work\Sol\Proj
				// with name Sol gives C:\Work\Sol, while C:\Work\Proj with name and projName both
				// Proj gives C:\Work\.
				if(!MiscUtils.IsEmpty(note2) && !isSolOpen)
				{
					idxMark = projPath.LastIndexOf(note2);

					if(note2 != projName)
						idxMark += note2.Length;

					solutionPath = projPath.Substring(0, idxMark);

					// Created silently, overwriting any solution of the same name, and then saved.
					res = solution.CreateSolution(solutionPath, note2,
						(uint)(__VSCREATESOLUTIONFLAGS.CSF_SILENT | __VSCREATESOLUTIONFLAGS.CSF_OVERWRITE));

					if(res < 0)
					{
						throw new DbToolsException(string.Format(
							"Failed to create new solution '{0}' at '{1}'\r\n" +
							"via 'IVsSolution.CreateSolution'. If you see this message, that an unknown critical error occured. Error code = 0x{2:X8}",
							note2, solutionPath, res));
					}

					res = solution.SaveSolutionElement(32u, null, 0);

					if(res < 0)
					{
						throw new DbToolsException(string.Format(
							"Failed to save new solution '{0}' at '{1}'\r\n" +
							"via 'IVsSolution.CreateSolution'. If you see this message, that an unknown critical error occured " +
							"in 'IVsSolution.SaveSolutionElement' method. Error code = 0x{2:X8}",
							note2, solutionPath, res));
					}
				}//create new solution
				else if(note)
				{
					// No solution name was given but closing was requested, so only the external
					// files project is fetched; a failing or null result is an error.
					IVsExternalFilesManager filesMan = VsHelper.GetService(
						typeof(SVsExternalFilesManager), spSite) as IVsExternalFilesManager;

					IVsProject pProj;
					res = filesMan.GetExternalFilesProject(out pProj);

					if(res < 0 || pProj == null)
					{
						throw new DbToolsException(string.Format(
							"Failed to create empty solution via 'IVsExternalFilesManager.GetExternalFilesProject'.\r\n" +
							"If you see this message, that an unknown critical error occured. Error code = 0x{0:X8}", res));
					}
				}//create empty solution

				Guid oldPkgCfgId = Guid.Empty;
				IntPtr pHier = IntPtr.Zero;

				// CPF_OPENFILE opens the project file at projFullPath rather than cloning a
				// template.
				res = solution.CreateProject(ref oldPkgCfgId, projFullPath, null, null,
					(uint)__VSCREATEPROJFLAGS.CPF_OPENFILE, ref oldPkgCfgId, out pHier);

				// The returned hierarchy pointer holds a COM reference that is released before the
				// HRESULT is checked, so both paths drop it.
				if(pHier != IntPtr.Zero)
				{
					System.Runtime.InteropServices.Marshal.Release(pHier);
					pHier = IntPtr.Zero;
				}

				if(res < 0)
				{
					throw new DbToolsException(string.Format(
						"Failed add created project to the solution. Project path: '{0}'.\r\nIf you see this message, that an unknown critical error occured in 'IVsSolution.CreateProject' method. Error code = 0x{1:X8}",
						projFullPath, res));
				}

				retval = wizardResult.wizardResultSuccess;
			}
			catch(OperationAbortedException)
			{
				// An OperationAbortedException from anywhere above counts as the user backing out,
				// not as an error.
				retval = wizardResult.wizardResultBackOut;
			}
			catch(Exception e)
			{
				ServiceManager.HandleException(this, e);
				retval = wizardResult.wizardResultFailure;
			}
		}
	}
}
