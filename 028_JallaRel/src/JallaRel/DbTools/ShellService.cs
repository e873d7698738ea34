/*
 * Declares a delegate for showing a window with an activate flag, and four start actions.
 */
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  delegate void ShowWindowDelegate(IWindow window, bool activate);
  
  internal enum StartAction
  {
    ShowStartupPage,
    LoadLastProject,
    CreateNewSqlDoc,
    ShowEmptyEnvironment
  }
}
