/*
 * Static helpers that translate between the server's field types, .NET types, DbType values and
 * the provider's MySqlType, and that coerce parameter values to the chosen MySqlType. Other
 * helpers parse and format version strings, quote, unquote and split identifiers, and split
 * semicolon-separated text outside quotes. Further helpers backslash-escape text or bytes for
 * embedding in SQL literals. The class keeps no state beyond constants. QuoteIdentifier relies on
 * IsReservedWord, SplitQualifiedName and Unquote rely on UnquoteIdentifier, and ParseServerVersion
 * wraps ParseVersionNumber.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.MySql;

internal class MySqlTypeHelper
{
	/// <summary>
	/// DateTime format strings; the two-digit variants use a two-digit year.
	/// </summary>
	public const string DateFormat = "yyyy-MM-dd";
	public const string TimeFormat = "HH:mm:ss";
	public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
	public const string CompactDateTimeFormat = "yyyyMMddHHmmss";

	public const string TwoDigitCompactDateTimeFormat = "yyMMddHHmmss";
	public const string TwoDigitCompactMinuteFormat = "yyMMddHHmm";
	public const string CompactDateFormat = "yyyyMMdd";
	public const string TwoDigitCompactDateFormat = "yyMMdd";
	public const string TwoDigitCompactYearMonthFormat = "yyMM";
	public const string TwoDigitYearFormat = "yy";

	/// <summary>
	/// Maps a field type reported by the server to the closest MySqlType; an unmatched value throws
	/// with its numeric code.
	/// </summary>
	public static MySqlType ToMySqlType(FieldType type)
	{
		switch (type)
		{
		case FieldType.Null:
		case FieldType.VarChar:
		case FieldType.VarString:
		case FieldType.VarBinary:
			return MySqlType.VarChar;
		case FieldType.String:
		case FieldType.Binary:
			return MySqlType.Char;
		case FieldType.Long:
		case FieldType.Int24:
			return MySqlType.Int;
		// Unsigned kinds widen so their full range fits: LongUnsigned and Int24Unsigned become
		// BigInt, and LongLongUnsigned below becomes Decimal because it can exceed the signed
		// 64-bit range.
		case FieldType.LongUnsigned:
		case FieldType.Int24Unsigned:
			return MySqlType.BigInt;
		case FieldType.Tiny:
			return MySqlType.TinyInt;
		// An unsigned tiny value can reach 255, past the signed TinyInt range, so it becomes
		// SmallInt; unsigned short likewise goes to Int.
		case FieldType.TinyUnsigned:
			return MySqlType.SmallInt;
		case FieldType.Short:
			return MySqlType.SmallInt;
		case FieldType.ShortUnsigned:
			return MySqlType.Int;
		case FieldType.LongLong:
			return MySqlType.BigInt;
		case FieldType.LongLongUnsigned:
			return MySqlType.Decimal;
		case FieldType.Float:
			return MySqlType.Float;
		case FieldType.Double:
			return MySqlType.Double;
		case FieldType.Decimal:
		case FieldType.NewDecimal:
			return MySqlType.Decimal;
		case FieldType.Date:
			return MySqlType.Date;
		case FieldType.Time:
			return MySqlType.Time;
		case FieldType.Year:
			return MySqlType.Year;
		case FieldType.DateTime:
			return MySqlType.DateTime;
		case FieldType.Timestamp:
			return MySqlType.TimeStamp;
		case FieldType.Geometry:
			// Geometry columns are rejected, not mapped.
			throw new NotSupportedException(ResourceText.Format("GeometryException"));
		case FieldType.MediumBlob:
		case FieldType.LongBlob:
		case FieldType.Blob:
			return MySqlType.Blob;
		case FieldType.TextBlob:
			return MySqlType.Text;
		case FieldType.Bit:
			return MySqlType.Bit;
		}
		throw new NotSupportedException(String.Format("Type {0} is not supported.", (int)type));
	}

	/// <summary>
	/// Picks a MySqlType from the TypeCode; Boolean, DBNull and a null type (TypeCode.Empty) all
	/// become VarChar.
	/// </summary>
	public static MySqlType ToMySqlType(Type type)
	{
		switch (System.Type.GetTypeCode(type))
		{
		case TypeCode.Empty:
		case TypeCode.DBNull:
		case TypeCode.Boolean:
		case TypeCode.String:
			return MySqlType.VarChar;

		case TypeCode.Char:
			return MySqlType.Char;

		case TypeCode.Byte:
			return MySqlType.TinyInt;

		case TypeCode.SByte:
		case TypeCode.Int16:
			return MySqlType.SmallInt;

		// Each unsigned type moves up one size so its range fits: UInt16 to Int, UInt32 to BigInt,
		// and UInt64 below to Decimal.
		case TypeCode.UInt16:
		case TypeCode.Int32:
			return MySqlType.Int;

		case TypeCode.UInt32:
		case TypeCode.Int64:
			return MySqlType.BigInt;

		case TypeCode.Single:
			return MySqlType.Float;

		case TypeCode.Double:
			return MySqlType.Double;

		case TypeCode.DateTime:
			return MySqlType.DateTime;

		case TypeCode.UInt64:
		case TypeCode.Decimal:
			return MySqlType.Decimal;

		default:
			// Types with no specific TypeCode: StringBuffer and Guid go as text, BinaryValue and
			// byte arrays as Blob, TimeSpan as Time.
			if (type == typeof(StringBuffer) || type == typeof(Guid))
				return MySqlType.VarChar;
			else if (type == typeof(BinaryValue))
				return MySqlType.Blob;
			else if (type == typeof(TimeSpan))
				return MySqlType.Time;
			else if (type == typeof(byte[]))
				return MySqlType.Blob;
				// Any other type falls back to VarChar.
				return MySqlType.VarChar;
		}
	}

	/// <summary>
	/// Uses the same widening of unsigned types; DbType values not listed, such as Boolean, Guid or
	/// Object, throw NotSupportedException.
	/// </summary>
	public static MySqlType ToMySqlType(DbType type)
	{
		switch (type)
		{
		case DbType.Binary:
			return MySqlType.Blob;
		case DbType.Byte:
			return MySqlType.TinyInt;
		case DbType.Date:
			return MySqlType.Date;
		case DbType.DateTime:
			return MySqlType.DateTime;
		case DbType.Decimal:
		case DbType.UInt64:
			return MySqlType.Decimal;
		case DbType.Double:
			return MySqlType.Double;
		case DbType.Int16:
		case DbType.SByte:
			return MySqlType.SmallInt;
		case DbType.Int32:
		case DbType.UInt16:
			return MySqlType.Int;
		case DbType.Int64:
		case DbType.UInt32:
			return MySqlType.BigInt;
		case DbType.Single:
			return MySqlType.Float;
		case DbType.AnsiString:
		case DbType.String:
			return MySqlType.VarChar;
		case DbType.AnsiStringFixedLength:
		case DbType.StringFixedLength:
			return MySqlType.Char;
		case DbType.Time:
			return MySqlType.Time;
		default:
			throw new NotSupportedException(String.Format("DbType {0} is not supported.", type));
		}
	}

	/// <summary>
	/// Coerces a parameter value to the .NET form used for the given MySqlType; null and DBNull are
	/// returned untouched.
	/// </summary>
	public static object ConvertValue(object value, MySqlType type)
	{
		if (value == null || value == DBNull.Value) return value;

		// For text targets, StringBuffer, Guid, byte[] and char[] values are returned unchanged;
		// anything else becomes its string form, so 42 becomes "42".
		if (type == MySqlType.VarChar ||
			type == MySqlType.Char ||
			type == MySqlType.Text)
		{
			//convert the parameter to a string
			if (value is StringBuffer || value is Guid || value is byte[])
				return value;

			if (value is char[])
				return value;

			return Convert.ToString(value);
		}
		else
		{
			// If the value is empty, send nulls
			if (value is string && (string)value == "")
				return null;
		}

		switch (type)
		{
		// TinyInt, SmallInt and Year all become Int32; Convert throws on a value that does not fit
		// or parse, such as "abc".
		case MySqlType.SmallInt:
		case MySqlType.TinyInt:
		case MySqlType.Int:
		case MySqlType.Year:
			return Convert.ToInt32(value);
		case MySqlType.BigInt:
			return Convert.ToInt64(value);
		case MySqlType.Bit:
			return Convert.ToInt64(value);
		case MySqlType.Float:
			return Convert.ToSingle(value);
		case MySqlType.Double:
			return Convert.ToDouble(value);
		case MySqlType.Decimal:
			return Convert.ToDecimal(value);
		case MySqlType.Date:
		case MySqlType.DateTime:
		case MySqlType.TimeStamp:
			return Convert.ToDateTime(value);
		case MySqlType.Time:
			// Time accepts only a TimeSpan or a string TimeSpan.Parse can read, such as
			// "01:30:00"; anything else throws.
			if (value is TimeSpan)
				return value;
			else if (value is string)
				return TimeSpan.Parse((string)value);

				throw new ArgumentException(ResourceText.Format("CannotConvert"));
		case MySqlType.Blob:
			// A BinaryValue with no bytes yields an empty array, so a Blob result from here is
			// never null.
			if (value is BinaryValue)
			{
				if (((BinaryValue)value).Value != null)
					return ((BinaryValue)value).Value;
				else
					return new byte[0];
			}
			else if (value is byte[])
				return value;

			throw new ArgumentException(ResourceText.Format("CannotConvert"));

		}

		// Reached for any MySqlType with no case above; VarChar, Char and Text never get here
		// because they returned earlier.
		throw new ArgumentException(ResourceText.Format("UnknownType"));
	}

	/// <summary>
	/// AdjustFieldType converts a field type that is a string or blob to
	/// the correct type based on the binary flag.
	/// </summary>
	public static void AdjustFieldType(ref FieldType type, bool binaryBlob)
	{
		// Only Blob, MediumBlob, LongBlob, VarString and String can change, each in one direction;
		// every other kind is left as passed.
		if ((type == FieldType.Blob) ||
			(type == FieldType.MediumBlob) ||
			(type == FieldType.LongBlob))
		{
			if (!binaryBlob)
				type = FieldType.TextBlob;
		}

		if (type == FieldType.VarString)
		{
			if (binaryBlob)
				type = FieldType.VarBinary;
		}

		if (type == FieldType.String)
		{
			if (binaryBlob)
				type = FieldType.Binary;
		}
	}

	/// <summary>
	/// Reads count decimal digits from start and treats each character in the range as a digit, so
	/// ParseDigits("x123y", 1, 3) gives 123; the range must lie inside s.
	/// </summary>
	public static int ParseDigits(string s, int start, int count) 
	{
		int value = 0; 

		for(int i = start; i < (start + count); ++i) 
			value = value * 10 + (s[i] - '0');

		return value; 
	}

	/// <summary>
	/// Joins three numbers as two-digit groups separated by dots, stepping the index past one
	/// character after each of the first two; parts 5, 1 and 73 give "05.01.73", and a part of 100
	/// or more keeps all its digits.
	/// </summary>
	public static string FormatVersionNumber(string value)
	{
		int index = 0;
		string outs = "";
		int res_num = ArgumentChecker.GetNextNumber(value, ref index); index++;
		int res_chr = ArgumentChecker.GetNextNumber(value, ref index); index++;
		int res_ch0 = ArgumentChecker.GetNextNumber(value, ref index); 
		outs = res_num.ToString("00") + "." + res_chr.ToString("00") + "." + res_ch0.ToString("00");
		
		return  outs;
	}

	public static int ParseServerVersion(string version)
	{
		return ParseVersionNumber(version);
	}

	public static string Unquote(string name)
	{
		return UnquoteIdentifier(name);
	}

	/// <summary>
	/// The kind a routine-name restriction asks for: "PROCEDURE name" or "FUNCTION name" (any
	/// case); a plain name asks for every routine.
	/// </summary>
	public static RoutineKind GetRoutineKind(string name)
	{
		// The trailing space in each test keeps a name such as PROCEDURES from matching, and
		// leading spaces and letter case do not matter, so "  procedure p" counts as a procedure.
		string upper = name.TrimStart().ToUpperInvariant();
		if (upper.StartsWith("PROCEDURE "))
			return RoutineKind.Procedure;
		return upper.StartsWith("FUNCTION ") ? RoutineKind.Function : RoutineKind.All;
	}

	/// <summary>The routine name of a restriction without its kind word.</summary>
	public static string UnescapeRoutineName(string name)
	{
		// Drops everything up to the first space; with no space IndexOf gives -1, so the whole
		// trimmed name comes back, and "FUNCTION  f" gives "f" after the final Trim.
		return name.TrimStart().Substring(name.TrimStart().IndexOf(' ') + 1).Trim();
	}

	/// <summary>
	/// Packs major, minor and patch into one number, major*10000 + minor*100 + patch: "5.1.73-log"
	/// gives 5, then 501, then 50173, because the patch digits stop at the first non-digit.
	/// </summary>
	public static int ParseVersionNumber(string version)
	{
		try
		{
			int idx = version.IndexOf(".", 0);
			int res = Convert.ToInt32(version.Substring(0, idx));
			// idx += 1 moves past the first dot before the search, and the following Substring
			// starts from that moved idx.
			int idx2 = version.IndexOf(".", idx += 1);
			res = (res * 100) + Convert.ToInt32(version.Substring(idx, idx2 - idx));
			int idx3 = idx2 + 1;
			while (idx3 < version.Length && char.IsNumber(version[idx3]))
				idx3++;
			res = (res * 100) + Convert.ToInt32(version.Substring(idx2 + 1, idx3 - (idx2 + 1)));
			return res;
		}
		catch
		{
			// Any parse failure, such as a null string, a missing dot or a non-numeric part,
			// yields 40000.
			return 40000;
		}
	}
	
	/// <summary>
	/// Returns true if some characters of the name need to be quoted with backticks
	/// </summary>
	public static bool IsReservedWord(string name)
	{
		ArgumentChecker.NotNull(name, "name");
		// quote
		char tickChar = '`';
		char quoteChar = '\"';
		char c = '\0';
		// The first keyword lookup ignores trailing spaces; a non-null entry in the reserved-word
		// table counts as a keyword.
		string s = name.TrimEnd();

		// check for keyword
		if (DialectSettings.ReservedWords[s.ToUpper()] != null) return true;

		int len = s.Length;
		if (len > 0)
		{
			// A name already wrapped in a matching pair of backticks or double quotes skips the
			// character test.
			if ((s[0] != tickChar || s[len - 1] != tickChar) &&
				(s[0] != quoteChar || s[len - 1] != quoteChar))
			{
				bool quote = true;
				for (int i = 0; i < len; i++)
				{
					c = s[i];
					// quote stays true only while every character is a digit, so an all-digit name
					// such as "123" needs quoting; any character other than a letter, digit, _ or
					// $ (as in "a-b") needs quoting at once.
					if (quote && !Char.IsDigit(c))
						quote = false;
					if (!Char.IsLetterOrDigit(c) && c != '_' && c != '$')
						return true;
				}
				if (quote) return true;
			}
		}

		// check for keyword
		return DialectSettings.ReservedWords[name.ToUpper()] != null;
	}

	/// <summary>
	/// Quotes the string using backquotes if needed
	/// </summary>
	public static string QuoteIdentifier(string unquotedString)
	{
		// Wraps the name in backticks and doubles any backtick inside, so a`b becomes `a``b`; a
		// name IsReservedWord does not flag comes back as given.
		if (IsReservedWord(unquotedString))
			return	'`' +
				unquotedString.Replace("`", "``") +
				'`';

		return unquotedString;
	}

	/// <summary>
	/// Given a string representing a column name and a table name split them apart as long
	/// as they are quoted.  If there is no '.' in the parameter, tablename is set to null.
	/// </summary>
	public static void SplitQualifiedName(string quotedString, out string tablename, out string columnname)
	{
		// Example:  `a``.b`.c

		int pos = 0;
		int len = quotedString.Length;
		// currentQuote holds the open quote character, '\0' outside quotes, or 's' once a
		// separating dot is found, which ends the scan.
		char currentQuote= '\0';

		// Only the first dot outside quotes splits, so a.b.c gives table a and column b.c; a
		// doubled backtick toggles twice and leaves the quote state unchanged.
		while( pos < len && currentQuote != 's')
		{
			char current = quotedString[pos];

			switch (current)
			{
			case '"':
				currentQuote = currentQuote == '"' ? '\0' : '"';
				break;
			case '`':
				currentQuote = currentQuote == '`' ? '\0' : '`';
				break;
			case '.':
				if (currentQuote == '\0')
					currentQuote = 's';
				break;
			}

			pos++;
		}

		// pos sits just past the dot, so the table part is pos - 1 characters long: for `db`.t the
		// dot is at index 4, giving `db`, then db after unquoting, and column t.
		if (pos != quotedString.Length)
		{
			tablename = quotedString.Substring(0, (pos - 1));
			tablename = UnquoteIdentifier(tablename);
			columnname = quotedString.Substring(pos, quotedString.Length - pos);
		}
		else
		{
			tablename = null;
			columnname = quotedString;
		}

		columnname = UnquoteIdentifier(columnname);
	}

	/// <summary>
	/// Strips one enclosing pair of backticks or double quotes; doubled backticks inside stay
	/// doubled, and a name whose ends do not match is returned as given.
	/// </summary>
	public static string UnquoteIdentifier(string name) 
	{
		if (name.Length == 0) return name;

		if (name[0] == '`' && name[name.Length - 1] == '`') 
		{
			// remove end backticks
			name = name.Remove(name.Length - 1, 1);
			// remove start backtick
			name = name.Remove(0, 1);
		} 
		else if(name[0] == '\"' && name[name.Length - 1] == '\"')
		{
			name = name.Remove(name.Length - 1, 1);
			name = name.Remove(0, 1);
		}

		return name;
	}


	/// <summary>
	/// Types with no unsigned form, such as Decimal, Float, Double, Timestamp, Year, Bit or a binary
	/// string (which the server may flag unsigned), stay the same.
	/// </summary>
	public static void ToUnsignedFieldType(ref FieldType type)
	{
		switch (type)
		{
		case FieldType.Long:
			type = FieldType.LongUnsigned;
			break;
		case FieldType.Tiny:
			type = FieldType.TinyUnsigned;
			break;
		case FieldType.Short:
			type = FieldType.ShortUnsigned;
			break;
		case FieldType.LongLong:
			type = FieldType.LongLongUnsigned;
			break;
		case FieldType.Int24:
			type = FieldType.Int24Unsigned;
			break;
		case FieldType.Decimal:
		case FieldType.Float:
		case FieldType.Double:
		case FieldType.Timestamp:
		case FieldType.Year:
		case FieldType.NewDecimal:
		// Already-unsigned kinds and all non-numeric kinds land here too and are left unchanged.
		default:
			break;
		}
		return;
	}

	/// <summary>
	/// Reverses ToUnsignedFieldType for the five unsigned integer kinds; the listed decimal, float,
	/// timestamp and year kinds stay as they are, and any other kind, including an already signed
	/// Long, throws.
	/// </summary>
	public static void ToSignedFieldType(ref FieldType type)
	{
		switch (type)
		{
			case FieldType.Decimal:
			case FieldType.Float:
			case FieldType.Double:
			case FieldType.Timestamp:
			case FieldType.Year:
			case FieldType.NewDecimal:
				return;
			case FieldType.TinyUnsigned:
				type = FieldType.Tiny;
				return;
			case FieldType.ShortUnsigned:
				type = FieldType.Short;
				return;
			case FieldType.LongUnsigned:
				type = FieldType.Long;
				return;
			case FieldType.LongLongUnsigned:
				type = FieldType.LongLong;
				return;
			case FieldType.Int24Unsigned:
				type = FieldType.Int24;
				return;
			default:
				throw new NotSupportedException("Not supported unsigned type.");
		}
	}

	/// <summary>
	/// Splits on semicolons outside backtick or double-quote pairs and keeps the quotes in each
	/// piece: "a;`b;c`;d" gives a, `b;c` and d.
	/// </summary>
	public static string[] SplitSemicolonList(string names) 
	{
		ArgumentChecker.NotNull(names, "names");

		ArrayList queries = new ArrayList();
		int startPos = 0, pos = 0, len = names.Length;
		char currentQuote = '\0',  lastChar = '\0', ch = '\0';

		while (pos < len) 
		{
			ch = names[pos];

			if (ch == ';' && currentQuote == '\0') 
			{

				queries.Add(names.Substring(startPos, pos - startPos));
				startPos = pos += 1;
			} 
			else 
			{
				if (currentQuote == '\\')
					currentQuote = lastChar;
				else if (ch == '`' || ch == '\"') 
				{
					if (currentQuote == '\0') 
					{
						currentQuote = ch;
					}
					else if (currentQuote == ch)
						currentQuote = '\0';
				}

				pos += 1;
			}
		}

		// The text after the last semicolon is always added, so "a;" gives a and an empty string.
		queries.Add(names.Substring(startPos, pos - startPos));

		return (string[])queries.ToArray(typeof(string));
	}

	/// <summary>
	/// Escapes NUL, newline, carriage return, tab, backslash and both quote characters as backslash
	/// sequences, then encodes with Encoding.Default; the first pass counts how many characters
	/// need escaping.
	/// </summary>
	public static byte[] EscapeToBytes(string value)
	{
		int len = value.Length;
		int numChars = len;
		for (int i = 0; i < len; i++)
		{
			short baseChar = (short)value[i];
			switch (baseChar)
			{
				case 0:
				case 10:
				case 13:
				case (short)'\\':
				case (short)'\'':
				case (short)'"':
				case (short)'\t':
					break;
				default:
					continue;
			}
			numChars++;
		}

		if (numChars == len) 
			return Encoding.Default.GetBytes(value);

		// The size is the encoded length plus one byte per escaped character, counting each
		// escaped character as one byte before escaping; "it's" needs 4 + 1 = 5 bytes.
		byte[] outBytes = new byte[numChars - len + Encoding.Default.GetByteCount(value)];

		int charPtr = 0, bytePtr = 0;
		while (charPtr < len) 
		{
			short baseChar = (short)value[charPtr++];
			switch (baseChar) 
			{
				case 0:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'0';
					break;
				case 10:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'n';
					break;
				case 13:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'r';
					break;
				case 9:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'t';
					break;
				case (short)'\\':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\\';
					break;
				case (short)'\'':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\'';
					break;
				case (short)'\"':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\"';
					break;
				default:
					// A high surrogate followed by its low surrogate is encoded as one pair so the
					// encoder sees the whole code point; charPtr - 1 points back at the character
					// already consumed.
					int charCount = (Char.IsHighSurrogate((char)baseChar) && charPtr < len && Char.IsLowSurrogate(value[charPtr])) ? 2 : 1;
					bytePtr += Encoding.Default.GetBytes(value, charPtr - 1, charCount, outBytes, bytePtr);
					charPtr += charCount - 1;
					break;
			}
		}

		return outBytes; 
	}

	/// <summary>
	/// Applies the same escaping to a string in place; value is reassigned only when something
	/// needed escaping, so a, newline, b becomes the four characters a, backslash, n, b.
	/// </summary>
	public static void EscapeString(ref string value)
	{
		int len = value.Length;
		int numChars = len;
		for (int i = 0; i < len; i++)
		{
			char baseChar = value[i];
			switch (baseChar)
			{
				case '\0':
				case '\n':
				case '\r':
				case '\'':
				case '\"':
				case '\\':
				case '\t':
					break;
				default:
					continue;
			}
			numChars++;
		}
		if (numChars == len)
			return;
		StringBuilder outBuff = new StringBuilder(numChars);
		// Setting Length makes every slot indexable; the first pass's count matches the writes
		// exactly, so no slot is left unfilled.
		outBuff.Length = numChars;
		int charPtr = 0, bytePtr = 0;
		while (charPtr < len)
		{
			char baseChar = value[charPtr++];
			switch (baseChar)
			{
				case '\0':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = '0';
					break;
				case '\n':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = 'n';
					break;
				case '\r':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = 'r';
					break;
				case '\t':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = 't';
					break;
				case '\\':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = '\\';
					break;
				case '\'':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = '\'';
					break;
				case '\"':
					outBuff[bytePtr++] = '\\';
					outBuff[bytePtr++] = '\"';
					break;
				default:
					outBuff[bytePtr++] = baseChar;
					break;
			}
		}
		value = outBuff.ToString();
	}

	/// <summary>
	/// Escapes the first length bytes using the same byte values as the text forms; with nothing to
	/// escape, the input array itself comes back, including any bytes past length.
	/// </summary>
	public static byte[] EscapeToBytes(byte[] bytes, int length)
	{
		int size = length;
		int charPtr;
		for (charPtr = 0; charPtr < length; charPtr++)
		{
			byte baseChar = bytes[charPtr];
			switch (baseChar)
			{
				case 0:
				case 10:
				case 13:
				case (byte)'\\':
				case (byte)'\'':
				case (byte)'\"':
				case (byte)'\t':
					break;
				default:
					continue;
			}
			size++;
		}
		if (size == length)
			return bytes;
		byte[] outBytes = new byte[size];
		charPtr = 0;
		int bytePtr = 0;
		while (charPtr < length)
		{
			byte baseChar = bytes[charPtr++];
			switch (baseChar)
			{
				case 0:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'0';
					break;
				case 10:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'n';
					break;
				case 13:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'r';
					break;
				case 9:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'t';
					break;
				case (byte)'\\':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\\';
					break;
				case (byte)'\'':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\'';
					break;
				case (byte)'\"':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\"';
					break;
				default:
					outBytes[bytePtr++] = baseChar;
					break;
			}
		}
		return outBytes;
	}

	/// <summary>
	/// Same escaping as the string overload, with the same encoding on the escaping path.
	/// </summary>
	public static byte[] EscapeToBytes(char[] value)
	{
		int len = value.Length;
		int numBytes = len;

		for (int i = 0; i < len; i++)
		{
			char baseChar = value[i];
			switch (baseChar)
			{
				case '\0':
				case '\n':
				case '\r':
				case '\t':
				case '\'':
				case '\"':
				case '\\':
					break;
				default:
					continue;
			}
			numBytes++;
		}
		if (numBytes == len)
			return Encoding.Default.GetBytes(value);
		// Sized as in the string overload: the encoded length plus one byte per escaped character.
		byte[] outBytes = new byte[numBytes - len + Encoding.Default.GetByteCount(value)];
		int charPtr = 0, bytePtr = 0;
		while (charPtr < len)
		{
			short baseChar = (short)value[charPtr++];
			switch (baseChar)
			{
				case 0:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'0';
					break;
				case 10:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'n';
					break;
				case 13:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'r';
					break;
				case 9:
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'t';
					break;
				case (short)'\\':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\\';
					break;
				case (short)'\'':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\'';
					break;
				case (short)'\"':
					outBytes[bytePtr++] = (byte)'\\';
					outBytes[bytePtr++] = (byte)'\"';
					break;
				default:
					int charCount = (Char.IsHighSurrogate((char)baseChar) && charPtr < len && Char.IsLowSurrogate(value[charPtr])) ? 2 : 1;
					bytePtr += Encoding.Default.GetBytes(value, charPtr - 1, charCount, outBytes, bytePtr);
					charPtr += charCount - 1;
					break;
			}
		}
		return outBytes;
	}
}

/// <summary>The routines a GetSchema("Arguments") routine-name restriction selects.</summary>
internal enum RoutineKind
{
	/// <summary>
	/// A plain name with no PROCEDURE or FUNCTION word.
	/// </summary>
	All,
	Procedure,
	Function
}
