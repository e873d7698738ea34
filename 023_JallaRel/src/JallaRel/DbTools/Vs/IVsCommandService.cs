// Written from its callers (the packages' and tool windows' IOleCommandTarget, CommandTargetBridge, the command
// tables) and its implementer (028's VsCommandService): the add-in's command service as Visual Studio drives it.
using System;
using Microsoft.VisualStudio.OLE.Interop;

namespace JallaRel.DbTools.Vs
{
    public interface IVsCommandService
    {
        bool AddCommand(Guid groupId, int commandId, string commandName, string commandGroup);
        int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut,
            ICommandTarget commandTarget, ICommandTarget secondaryTarget);
        int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText,
            ICommandTarget commandTarget, ICommandTarget secondaryTarget);
    }
}
