using System;

/// <summary>
/// Each nonzero value is a separate bit, so options combine with bitwise OR; for example, Primary |
/// Extended gives 17.
/// </summary>
[Flags]
internal enum ExportOptions
{
    None = 0,
    Primary = 1,
    Secondary = 8,
    Extended = 16
}

namespace Devart.SytaTor.Wizards
{
    public enum RangeType
    {
        All,
        Selected,
        Range
    }

    public enum ExportFormat
    {
        Csv,
        Text,
        Xml,
        Html,
        Rtf,
        Pdf,
        Excel,
        Dbf,
        Access,
        Odbc
    }
}
