/*
 * Defines DdlCategory as a [Flags] set of single-bit values that can be combined with bitwise OR.
 */
using System;

using JallaRel.XBars;
using JallaRel.XEditors;

using JallaRel.DbTools.DbObjects;
using JallaRel.XUtils;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.CommonRes;
using System.Drawing.Design;
using JallaRel.DbTools.Security;
using VelneNo.Syntax;

using VelneNo.Editor;
using VelneNo.LanguageService;
using JallaRel.DbTools.IntelliSense;
namespace JallaRel.DbTools
{
  [Flags]
  internal enum DdlCategory : int
  {
    General = 0x01,
    Tables = 0x02,
    Partitions = 0x04,
    Users = 0x08,
    Data = 0x10,
    Global = 0x20,
    /// <summary>
    /// All is 0x01 | 0x02 | 0x04 | 0x08 = 0x0F, so it leaves out Data (0x10) and Global (0x20).
    /// </summary>
    All = General | Tables | Partitions | Users
  }
}
