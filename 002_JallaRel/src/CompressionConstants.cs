/// <summary>
/// Holds integer constants for compression settings and limits, plus a shared static counter and
/// static int arrays that are null until some caller assigns them. Each mask constant is one less
/// than its paired limit (32767 against 32768), so value &amp; mask always falls in 0..limit-1.
/// </summary>
internal class CompressionConstants
{
	internal const int Stored = 0;
	internal const int Fastest = 1;
	internal const int Fast = 2;
	internal const int WindowSize = 32;
	internal const int MinMatch = 8;
	internal const int MaxMatch = 258;
	internal const int MinLength = 3;
	internal const int MaxBits = 15;
	internal const int HalfWindow = 32768;
	internal const int HalfWindowMask = 32767;
	internal const int MaxCodeBits = 15;
	internal const int MaxCodeLimit = 32768;
	internal const int MaxCodeMask = 32767;
	internal const int BlockLimit = 5;
	internal const int EndOfBlock = 262;
	internal const int MaxDistance = 32506;
	internal const int LargeWindow = 65536;
	internal const int Zero = 0;
	internal const int One = 1;
	internal const int Two = 2;
	internal static int Counter;
	internal static int[] LengthTable;
	internal static int[] DistanceTable;
	internal static int[] BitLengthTable;
	internal static int[] CodeTable;
	internal static int[] OffsetTable;
}
