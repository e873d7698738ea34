/*
 * Bit flags for wizard actions. Each value is a distinct power of two, so they can be combined.
 */
using System;

namespace JallaRel.DbTools.Wizards
{
  [Flags]
  internal enum Actions
  {
    None          = 0,
    Execute       = 1,
    LoadTemplate  = 2,
    SaveTemplate  = 4,
    Close         = 8,
    Restart       = 16
  }
}
