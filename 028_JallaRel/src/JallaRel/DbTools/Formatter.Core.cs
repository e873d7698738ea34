/*
 * Defines IndentStyle, an enum of three indent modes, None, Block and Smart, numbered 0, 1 and 2
 * by default.
 */
using System.Resources;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Win32;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
  internal enum IndentStyle
  {
    None,
    Block,
    Smart
  };
}
