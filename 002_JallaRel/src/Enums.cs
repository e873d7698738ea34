/*
 * Declares the integer enumerations used across the driver: bit-flag sets for access, parsing and
 * file attributes, and plain code lists for results, logging, tokens, option codes, field types
 * and provider errors. Several enums give one number to more than one name, so Enum.ToString on
 * such a value may return either name, and a switch cannot list two such names as separate cases.
 * Stored or sent values depend on the numbers, not the names, so renumbering a member changes
 * behavior.
 */
using System;

/// <summary>
/// Members combine with |; AllBits is int.MaxValue, so x &amp; AllBits clears only the sign bit and
/// keeps every other bit.
/// </summary>
[Flags]
internal enum AccessFlags
{
	None = 0,
	Read = 1,
	Write = 2,
	Execute = 4,
	Delete = 8,
	Query = 16,
	Modify = 32,
	Admin = 64,
	Sync = 128,
	Control = 256,
	FullAccess = 1048998,
	GenericRead = 1048576,
	AllBits = 2147483647,
}

/// <summary>
/// No member is 0, so default(ParseOptions2) or a fully cleared set has no name and prints as "0".
/// </summary>
[Flags]
internal enum ParseOptions2
{
	Primary = 1,
	Secondary = 2,
}

internal enum ResultCode
{
	Success = 0,
	Warning = 1,
	Failure = 2,
	Cancelled = 3,
}

internal enum LogLevel
{
	Off = 0,
	Error = 1,
	Info = 2,
}

internal enum ToggleState
{
	Disabled = 0,
	Enabled = 1,
}

internal enum TokenKind
{
	Unknown = 0,
	Bool = 1,
	Byte = 2,
	Short = 3,
	Int = 4,
	Long = 5,
	Float = 6,
	Double = 7,
	Text = 8,
	Binary = 9,
	Date = 10,
	// The token kinds of the tokenizer; the end of the text is the Binary kind.
	EndOfText = 9, BeginOfText = 100, Comment = 101, Identifier = 102, Keyword = 103, Literal = 104,
	Number = 105, NumericWord = 106, Other = 107, String = 108, Symbol = 109, Whitespace = 110,
}

internal enum SwitchState
{
	Off = 0,
	On = 1,
}

internal enum ErrorKind
{
	None = 0,
	Syntax = 1,
	Connection = 2,
	Timeout = 3,
	Auth = 4,
	Permission = 5,
	NotFound = 6,
	Conflict = 7,
	Overflow = 8,
	Protocol = 9,
	Unsupported = 10,
	Internal = 11,
	Memory = 12,
	Io = 13,
	Network = 14,
	Config = 15,
	Data = 16,
	Limit = 17,
	Cancelled = 18,
	Busy = 19,
	Closed = 20,
	Locked = 21,
	Expired = 22,
	Invalid = 23,
	Missing = 24,
	Duplicate = 25,
	Other = 26,
}

internal enum CompressionMode
{
	Compress = 1,
	Decompress = 2,
}

internal enum RecordField
{
	Id = 1,
	Name = 2,
	Age = 3,
	Email = 4,
	Phone = 5,
	Address = 6,
	City = 7,
	Region = 8,
	Country = 9,
	PostCode = 10,
	Created = 11,
	Updated = 12,
	Status = 13,
	Notes = 14,
	Version = 15,
}

internal enum RetryPolicy
{
	None = 0,
	Linear = 1,
	Exponential = 2,
	Fixed = 3,
}

/// <summary>
/// Stored as a byte; 0 is not a member, so an uninitialized field of this type holds an unnamed
/// value.
/// </summary>
internal enum PaddingMode : byte
{
	Pkcs = 1,
	Zero = 2,
}

internal enum OptionCode
{
	Closed = 0,
	Opening = 1,
	Open = 2,
	Executing = 3,
	Fetching = 4,
	Committing = 5,
	RollingBack = 6,
	Broken = 7,
	Reconnecting = 8,
	Idle = 9,
	Disposed = 10,
	// The client library's option codes, as the native connections pass them.
	MYSQL_OPT_CONNECT_TIMEOUT = 0, ConnectTimeout = 0, MYSQL_OPT_COMPRESS = 1, Compress = 1,
	/// <summary>
	/// Protocol shares 9 with Idle and Compress shares 1 with Opening, so a state and an option
	/// code cannot be told apart by value alone.
	/// </summary>
	Protocol = 9, MYSQL_OPT_USE_REMOTE_CONNECTION = 14,
}

internal enum TransferMode
{
	Unbuffered = 0,
	Buffered = 1,
	Streamed = 2,
	Chunked = 3,
}

internal enum FieldType
{
	Unknown = 0,
	Timeout = 1,
	Refused = 2,
	Reset = 3,
	Aborted = 4,
	Denied = 5,
	Missing = 6,
	Exists = 7,
	Busy = 8,
	Locked = 9,
	Corrupt = 10,
	Full = 11,
	Limit = 12,
	Invalid = 13,
	Syntax = 14,
	Internal = 15,
	Restricted = 16,
	CodePageLatin = 246,
	CodePageLatinExt = 247,
	CodePageCyrillic = 248,
	CodePageGreek = 249,
	CodePageTurkish = 250,
	CodePageHebrew = 251,
	CodePageArabic = 252,
	CodePageBaltic = 253,
	CodePageVietnam = 254,
	CodePageThai = 255,
	UnicodeBasic = 32769,
	UnicodeExtended = 32770,
	UnicodeFull = 32777,
	UnicodeCompat = 32771,
	UnicodeLegacy = 32776,
	CodePage1252 = 1252,
	CodePage1254 = 1254,
	CodePage1253 = 1253,
	// The server's own names for the same codes, as the type helpers spell them.
	Decimal = 0, Tiny = 1, Short = 2, Long = 3, Float = 4, Double = 5, Null = 6, Timestamp = 7, LongLong = 8,
	Int24 = 9, Date = 10, Time = 11, DateTime = 12, Year = 13, NewDate = 14, VarChar = 15, Bit = 16,
	NewDecimal = 246, Enum = 247, Set = 248, TinyBlob = 249, MediumBlob = 250, LongBlob = 251, Blob = 252,
	VarString = 253, String = 254, Geometry = 255, TextBlob = 1252, VarBinary = 1253, Binary = 1254,
	/// <summary>
	/// TinyUnsigned and UnsignedTiny are two spellings of 32769, which is also the value of
	/// UnicodeBasic above.
	/// </summary>
	TinyUnsigned = 32769, UnsignedTiny = 32769, ShortUnsigned = 32770, LongUnsigned = 32771,
	LongLongUnsigned = 32776, Int24Unsigned = 32777,
}

/// <summary>
/// Each value is a negative 32-bit code; compare an int result by casting, e.g. (ProviderError)code
/// == ProviderError.BadData, with None as 0.
/// </summary>
internal enum ProviderError
{
	None = 0,
	BadKeyset = -2146762495,
	BadSignature = -2146869223,
	BadParameter = -2146762486,
	BadData = -2146762494,
	BadLength = -2146762490,
	BadType = -2146762493,
	NoKey = -2146869244,
	NoMemory = -2146762481,
	NoProvider = -2146762484,
	NoAccess = -2146762482,
	NotSupported = -2146885613,
	Exhausted = -2146885616,
	Busy = -2146762487,
	Expired = -2146762483,
	Revoked = -2146762480,
	Unknown = -1,
}

[Flags]
internal enum FileAttributes
{
	None = 0,
	ReadOnly = 1,
	Hidden = 2,
	SystemFile = 4,
}

/// <summary>
/// Default and Minimum are both 3, so ToString on 3 may give either name and a switch cannot have
/// both as cases.
/// </summary>
internal enum RetryCount
{
	Default = 3,
	Maximum = 4,
	Minimum = 3,
}
