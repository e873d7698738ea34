/*
 * Declares the delegate shapes for window activation and window events, plus small enums and a
 * holder for three keyword tables. Several enums are bit sets, and some members share values, so
 * the name printed for a value may not be the one written in code.
 */
using System;
using System.Collections.Generic;

internal delegate void WindowActivationHandler(JallaRel.DbTools.IWindow window, bool activate);

internal delegate void WindowEventHandler(JallaRel.DbTools.ICommandBarContext context, bool active);

[Flags]
internal enum OptionCategory
{
  Bit0 = 1,
  Bit1 = 2,
  Bit2 = 4,
  Bit3 = 8,
  Bit4 = 16,
  Bit5 = 32,
  /// <summary>
  /// LowNibble is 15, the same bits as Bit0 | Bit1 | Bit2 | Bit3. It leaves out Bit4 and Bit5.
  /// </summary>
  LowNibble = 15
}

/// <summary>
/// The three dictionaries have no initializer here, so each one stays null until some code assigns
/// it.
/// </summary>
internal class LookupTables
{
  internal static Dictionary<string, int> ProgramKeywords;
  internal static Dictionary<string, int> ToolKeywords;
  internal static Dictionary<string, int> ReservedKeywords;
}

internal enum SequenceMode
{
  First = 0,
  Second = 1,
  Third = 2,
  Fourth = 3
}

[Flags]
internal enum SequenceFlags
{
  None = 0,
  Flag1 = 1,
  Flag2 = 2,
  Flag3 = 4,
  Flag4 = 8,
  Flag5 = 16
}

[Flags]
internal enum CommandState
{
  None = 0,
  Flag1 = 1,
  Flag2 = 2
}

internal enum Level
{
  Low = 0,
  Medium = 1,
  High = 2
}

internal enum ValueKind
{
  Code0 = 0,
  Code1 = 1,
  Code2 = 2,
  Code3 = 3,
  Code4 = 4,
  Code5 = 5,
  Code6 = 6,
  Code7 = 7,
  Code8 = 8,
  Code9 = 9,
  Code10 = 10,
  Code11 = 11,
  Code12 = 12,
  Code13 = 13,
  Code14 = 14,
  Code16 = 16,
  Code17 = 17,
  Code18 = 18,
  Code19 = 19,
  Code20 = 20,
  Code21 = 21,
  Code22 = 22,
  Code23 = 23,
  Code24 = 24,
  Code25 = 25,
  Code26 = 26,
  Code27 = 27,
  Code28 = 28,
  Code29 = 29,
  Code30 = 30,
  Code31 = 31,
  Code36 = 36,
  Code37 = 37,
  Code38 = 38,
  Code64 = 64,
  Code65 = 65,
  Code66 = 66,
  Code67 = 67,
  Code68 = 68,
  Code69 = 69,
  Code70 = 70,
  Code71 = 71,
  Code72 = 72,
  Code73 = 73,
  /// <summary>
  /// Code4095, Code4095Alias and Code4095Alias2 all hold 4095, so a switch can name only one of
  /// them. The values are not contiguous: a cast such as (ValueKind)15 gives an unnamed value, and
  /// Enum.IsDefined returns false for it.
  /// </summary>
  Code4095 = 4095,
  Code4096 = 4096,
  Code8192 = 8192,
  Code16384 = 16384,
  Code32768 = 32768,
  Code65535 = 65535,
  Code4095Alias = 4095,
  Code4095Alias2 = 4095
}
