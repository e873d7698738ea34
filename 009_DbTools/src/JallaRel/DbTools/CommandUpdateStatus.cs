/*
 * Bit flags for command state. Validated is zero, meaning no flag is set.
 */
using System;

namespace JallaRel.DbTools
{
  [Flags]
  internal enum CommandUpdateStatus
  {
    Validated           = 0,
    Invalidated         = 1,
    NeedUpdateControls  = 2
  }     
}
