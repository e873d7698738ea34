/*
 * Declares generically named flag and state enums, plus NativeHitInfo, a plain struct of flags, an
 * OLE POINT, a line and a column.
 */
namespace JallaRel.DbTools
{
    using System;
    using Microsoft.VisualStudio.OLE.Interop;

    /// <summary>
    /// Each option is a distinct single bit, so values combine with OR; None is 0.
    /// </summary>
    internal enum NativeItemFlags
    {
        Option1 = 0x1,
        Option2 = 0x2,
        Option3 = 0x4,
        Option4 = 0x8,
        Option5 = 0x10,
        Option6 = 0x20,
        Option7 = 0x40,
        None = 0x0
    }

    internal enum NativeItemState
    {
        Default = 0,
        State1 = 1,
        State2 = 2,
        State3 = 3
    }

    internal enum NativeOptions
    {
        Option1 = 0x1,
        Option2 = 0x2,
        Option3 = 0x4,
        Option4 = 0x8
    }

    internal struct NativeHitInfo
    {
        public uint Flags;
        public POINT Point;
        public int Line;
        public int Column;
    }
}
