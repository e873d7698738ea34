/*
 * Flags for a command's update state; Validated is zero, meaning no flag set.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
  [Flags]
  internal enum CommandUpdateStatus
  {
    Validated = 0,
    Invalidated = 1,
    NeedUpdateControls = 2
  }
}
