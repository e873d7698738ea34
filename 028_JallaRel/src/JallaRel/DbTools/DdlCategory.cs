/*
 * Bit flags that pick which groups of DDL to handle; values combine with OR.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Diff;
using JallaRel.XData;
using JallaRel.XUtils.Debug;
using DevExpress.XtraGrid.Columns;
using MemberInfo = System.Reflection.MemberInfo;
using BindingFlags = System.Reflection.BindingFlags;
using DevExpress.XtraEditors.Repository;

namespace JallaRel.DbTools
{
  [Flags]
  internal enum DdlCategory
  {
    General = 0x01,
    Tables = 0x02,
    Partitions = 0x04,
    Users = 0x08,
    Data = 0x10,
    Global = 0x20,
    /// <summary>
    /// All joins only the first four flags, 1|2|4|8 = 0x0F; Data (0x10) and Global (0x20) stay out,
    /// so All | Data gives 0x1F.
    /// </summary>
    All = General | Tables | Partitions | Users
  }

}
