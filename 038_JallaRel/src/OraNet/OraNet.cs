/*
 * Small internal value types holding a charset id with a handle, a buffer description, a
 * date-parsing position and a format toggle.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace OraNet;

/// <summary>
/// Auto layout lets the runtime reorder fields, so these structs cannot be marshalled to native
/// code.
/// </summary>
[StructLayout(LayoutKind.Auto)]
internal struct CharsetInfo
{
    public ushort csid;
    public nint Handle;
}

[StructLayout(LayoutKind.Auto)]
internal struct ItemBuffer
{
    public byte[] ItemData;
    public int ItemSize;
    public byte Flags;
    public nint ValuePtr;
    public uint Len;
    public nint IndPtr;
    public int Offset;
    public byte Size;
}

[StructLayout(LayoutKind.Auto)]
internal struct DateParseState
{
    public int Length_date_str;
    public int StrInd;
    public string date_str;
}

[StructLayout(LayoutKind.Auto)]
internal struct FormatState
{
    public bool TogleFM;
}
