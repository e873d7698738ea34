/*
 * Adds Oracle compile and deploy commands to a Visual Studio database project node. QueryStatus
 * reports each command's visibility and enabled state from the deploy and compile state of
 * projectModel, and Exec sends the matching call to the OracleProjectCompiler. Any command not
 * handled here goes to the base class. While a compile is running, a fixed set of commands that
 * the base class enabled is turned off again.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;

namespace JallaRel.DbTools.Oracle
{
	using JallaRel.DbTools.Vs;
	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;

    public class VsOracleProject : VsDatabaseProject
    {
        /// <summary>
        /// Command IDs matched against cmdID and nCmdID. cmdNewConfiguration belongs to the
        /// CommandSetGuid group and the other three to the ProjectGuid group.
        /// </summary>
        private const uint cmdNewConfiguration = 512;
        private const uint cmdCompile = 515;
        private const uint cmdCompileDebug = 516;
        private const uint cmdStopCompiling = 517;

        public VsOracleProject(IServiceProvider sp, VsProjectFactory factory, string filename, bool load)
            : base(sp, factory, filename, load)
        {
        }

        /// <summary>
        /// Exec and IsCompiling cast projectModel to OracleProjectCompiler, so projectModel must be
        /// an instance of that type.
        /// </summary>
        internal override DatabaseProjectHierarchy CreateNativeProject(JallaRel.DbTools.IProjectFactory factory, string projectPath, bool isNew)
        {
            return new OracleProjectCompiler(factory, projectPath, false);
        }

        public override int QueryStatus(
            ref System.Guid pguidCmdGroup,
            uint cCmds,
            OLECMD[] prgCmds,
            IntPtr pCmdText)
        {
            // Only the first entry of prgCmds is examined. For handled IDs the method returns at
            // once, so the base class never sees those commands.
            if (pguidCmdGroup == CommandGuids.ProjectGuid)
            {
                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                switch (prgCmds[0].cmdID)
                {
                    // Both compile commands need three things: no deploy in progress, no compile
                    // in progress, and a non-null connection. If any of these fails, cmdf stays
                    // SUPPORTED only and the command shows greyed out.
                    case cmdCompile:
                        // not available while deploying or compiling
                        if (!projectModel.IsDeploying && !IsCompiling && projectModel.Connection != null)
                        {
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        }
                        return VSConstants.S_OK;

                    case cmdCompileDebug:
                        // not available while deploying or compiling
                        if (!projectModel.IsDeploying && !IsCompiling && projectModel.Connection != null)
                        {
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        }
                        return VSConstants.S_OK;

                    // The stop command is enabled only during a compile; otherwise it is marked
                    // invisible rather than merely disabled.
                    case cmdStopCompiling:
                        if (IsCompiling)
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        else
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;
                        return VSConstants.S_OK;
                }
            }
            else if (pguidCmdGroup == CommandGuids.CommandSetGuid)
            {
                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                switch (prgCmds[0].cmdID)
                {
                    case cmdNewConfiguration:
                        // With zero deploy files cmdf stays SUPPORTED, so the command appears but
                        // cannot be run.
                        if (projectModel.DeployFiles().Count > 0)
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        return VSConstants.S_OK;
                }
            }
            int hr = base.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
            // if compiling, these commands are disabled
            if (hr == VSConstants.S_OK && IsCompiling)
            {
                uint cmdID = prgCmds[0].cmdID;
                if ((pguidCmdGroup == VsMenus.guidStandardCommandSet97 &&
                    (cmdID == 413 || cmdID == 220 || cmdID == 244)) ||
                    (pguidCmdGroup == CommandGuids.ProjectGuid &&
                    (cmdID == 513 || cmdID == 518 || cmdID == 519 || cmdID == 520 || cmdID == 521)))
                {
                    prgCmds[0].cmdf &= ~(uint)OLECMDF.OLECMDF_ENABLED;
                }
            }
            return hr;
        }

        public override int Exec(
            ref System.Guid pguidCmdGroup,
            uint nCmdID,
            uint nCmdexecopt,
            IntPtr pvaIn,
            IntPtr pvaOut)
        {
            // Exec does not recheck the conditions QueryStatus used. It calls the compiler
            // directly and reports S_OK.
            if (pguidCmdGroup == CommandGuids.ProjectGuid)
            {
                switch (nCmdID)
                {
                    // The boolean selects a plain compile (false) or a debug compile (true).
                    case cmdCompile:
                        ((OracleProjectCompiler)projectModel).CompileFiles(false);
						return VSConstants.S_OK;

					case cmdCompileDebug:
                        ((OracleProjectCompiler)projectModel).CompileFiles(true);
						return VSConstants.S_OK;

					case cmdStopCompiling:
                        ((OracleProjectCompiler)projectModel).CancelCompile();
						return VSConstants.S_OK;
				}
			}
            else if (pguidCmdGroup == CommandGuids.CommandSetGuid)
            {
                switch (nCmdID)
                {
                    case cmdNewConfiguration:
                        ((OracleProjectCompiler)projectModel).RunDeployScript();
                        return VSConstants.S_OK;
                }
            }
			return base.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}

        /// <summary>
        /// The compiler is queried on every read, with no cached value, so each QueryStatus call
        /// sees the current compile state.
        /// </summary>
        private bool IsCompiling
        {
            get { return ((OracleProjectCompiler)projectModel).IsCompiling(); }
        }
	}
}
