/*
 * These are single-bit options for creating or opening a project, combined with |. For example,
 * Silent | Overwrite is 24.
 */
using System;

namespace JallaRel.DbTools.Vs
{
  [Flags]
  public enum VsCreateProjFlags
  {
    CloneFile = 1,
    OpenFile = 2,
    OpenDirectory = 4,
    Silent = 8,
    Overwrite = 16,
    NotInSlnExplr = 32,
    NonLocalStore = 64,
    DeferreSsave = 128,
    OpenAsynchronously = 256,
    OpenStandalone = 512
  }
}
