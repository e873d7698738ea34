/*
 * Bit flags for DDL categories. All combines the first four and leaves out Data and Global.
 */
using System;

namespace JallaRel.DbTools
{
  [Flags]
  internal enum DdlCategory
  {
    General     = 1,
    Tables      = 2,
    Partitions  = 4,
    Users       = 8,
    Data        = 16,
    Global      = 32,

    All         = General | Tables | Partitions | Users
  }
}
