/*
 * Shell command target that forwards QueryStatus and Exec to the command service cast to
 * IVsCommandService. Only the package's own command set and the two standard Visual Studio command
 * sets are accepted. Any other group, or a command service that is not set, returns the
 * UnknownGroup code without forwarding.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

internal class OleCommandTarget : IOleCommandTarget
{
  private const int UnknownGroup = -2147221244;

  public OleCommandTarget()
  {
  }

  #region IOleCommandTarget Members

  public int QueryStatus(
      ref Guid guidCmdGroup,
      uint cCmds,
      OLECMD[] prgCmds,
      IntPtr pCmdText)
  {
    if (guidCmdGroup != GuidList.guidDbToolsCmdSet
        && guidCmdGroup != VSConstants.GUID_VSStandardCommandSet97
        && guidCmdGroup != VSConstants.VSStd2K)
    {
      return UnknownGroup;
    }

    // Checked after the group test, so an unset command service is never called.
    if (ServiceManager.Commands == null)
    {
      return UnknownGroup;
    }

    var cmdTarg = ((JallaRel.DbTools.Vs.IVsCommandService)ServiceManager.Commands);
    return cmdTarg.QueryStatus(
      ref guidCmdGroup,
      cCmds,
      prgCmds,
      pCmdText,
      null,
      null);
  }

  public int Exec(
      ref Guid guidCmdGroup,
      uint nCmdID,
      uint nCmdexecopt,
      IntPtr pvaIn,
      IntPtr pvaOut)
  {
    if (guidCmdGroup != GuidList.guidDbToolsCmdSet
        && guidCmdGroup != VSConstants.GUID_VSStandardCommandSet97
        && guidCmdGroup != VSConstants.VSStd2K)
    {
      return UnknownGroup;
    }

    if (ServiceManager.Commands == null)
    {
      return UnknownGroup;
    }

    var cmdTarg = ((JallaRel.DbTools.Vs.IVsCommandService)ServiceManager.Commands);
    return cmdTarg.Exec(
      ref guidCmdGroup,
      nCmdID,
      nCmdexecopt,
      pvaIn,
      pvaOut,
      null,
      null);
  }

  #endregion
}
