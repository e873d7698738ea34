/*
 * Turns raw column bytes into CLR values, and writes values back into byte buffers. Each typed Get
 * method switches on SourceDbType to decide how to read the bytes. Text sources go through
 * ParseText, ReadTrimmedText or the ASCII-digit parsers. Fixed-size numeric sources go through the
 * virtual Read helpers built on BitConverter, and the result is then cast or parsed to the
 * requested type. GetValue switches on ValueDbType instead and forwards to one of those Get
 * methods, so the two type fields together decide how bytes are read and what boxed type comes
 * back. ReadCString and CopyBytes take a negative length to mean "up to the zero terminator",
 * which SetValue writes after strings.
 */
using System;
using System.Text;
using System.Globalization;
using System.Data;

internal partial class RawValueConverter
{
    /// <summary>
    /// CLR type that ResolveClrType and ClrType return; the conversion error messages report it as
    /// the source type.
    /// </summary>
    protected Type MappedType;
    /// <summary>
    /// Chooses which Get method GetValue forwards to. It is also what GetDbTypeName and
    /// ColumnDbType report.
    /// </summary>
    protected readonly DbType ValueDbType;
    /// <summary>
    /// Describes how the stored bytes are laid out. Every Get method and SetValue switch on it, so
    /// a value type can differ from the storage type.
    /// </summary>
    protected readonly DbType SourceDbType;
    /// <summary>
    /// Encoding used for non-Unicode text. Reference equality with Encoding.Unicode switches the
    /// terminator scans to two-byte steps.
    /// </summary>
    protected readonly Encoding TextEncoding;
    /// <summary>
    /// Exact powers of ten, where entry i holds 10^i for i from 0 to 31.
    /// </summary>
    protected static readonly double[] DoublePowers;
    /// <summary>
    /// Coarse powers of ten in steps of 10^32, where entry k holds 10^(32k) up to 10^288. Combined
    /// with DoublePowers, this covers exponents up to 319.
    /// </summary>
    protected static readonly double[] DoublePowersHigh;
    /// <summary>
    /// Float powers of ten from 10^0 to 10^38, the whole finite range of float.
    /// </summary>
    protected static readonly float[] FloatPowers;
    /// <summary>
    /// Byte value of the '.' character. ParseInt64 stops at it and ParseDecimal treats it as the
    /// decimal separator.
    /// </summary>
    protected static byte DecimalPoint;

    /// <summary>
    /// Passes dbType twice, so both type arguments of the three-argument constructor are the same
    /// and values are read in their own storage layout.
    /// </summary>
    protected RawValueConverter(DbType dbType, Encoding encoding) : this(dbType, dbType, encoding) { }

    /// <summary>
    /// Builds the shared power tables once per type, before any instance or static member is used.
    /// </summary>
    static RawValueConverter()
    {
        // 46 is the ASCII code of '.', so the digit parsers always use a culture-independent
        // point.
        DecimalPoint = 46;

        DoublePowers = new double[32];
        DoublePowersHigh = new double[10];
        FloatPowers = new float[39];
        // Running power for the double table. After 25 multiplications by ten it has produced 10^0
        // to 10^24.
        double BytesPerBinaryBase = 1;
        int index;
        // Only the first 25 entries are produced by repeated multiplication. Entries 25 to 31 are
        // set from literals below.
        for (index = 0; index < 25; index++)
        {
            DoublePowers[index] = BytesPerBinaryBase;
            BytesPerBinaryBase *= 10;
        }
        float BytesPerFloatBase = 1;
        // Same running-product fill for float, covering 10^0 to 10^24; the larger float powers
        // come from literals.
        for (int i = 0; i < 25; i++)
        {
            FloatPowers[i] = BytesPerFloatBase;
            BytesPerFloatBase *= 10;
        }
        // Entries 25 to 31 come from compile-time literals, so each is the nearest double to that
        // power rather than a product of repeated roundings.
        DoublePowers[25] = 1e25;
        DoublePowers[26] = 1e26;
        DoublePowers[27] = 1e27;
        DoublePowers[28] = 1e28;
        DoublePowers[29] = 1e29;
        DoublePowers[30] = 1e30;
        DoublePowers[31] = 1e31;

        // Entry 0 is 1, so an exponent below 32 can use this table with index 0 and leave the
        // value unchanged.
        DoublePowersHigh[0] = 1;
        DoublePowersHigh[1] = 1e32;
        DoublePowersHigh[2] = 1e64;
        DoublePowersHigh[3] = 1e96;
        DoublePowersHigh[4] = 1e128;
        DoublePowersHigh[5] = 1e160;
        DoublePowersHigh[6] = 1e192;
        DoublePowersHigh[7] = 1e224;
        DoublePowersHigh[8] = 1e256;
        DoublePowersHigh[9] = 1e288;

        // Upper float powers up to 10^38, the largest power of ten below float.MaxValue.
        FloatPowers[25] = 1e25F;
        FloatPowers[26] = 1e26F;
        FloatPowers[27] = 1e27F;
        FloatPowers[28] = 1e28F;
        FloatPowers[29] = 1e29F;
        FloatPowers[30] = 1e30F;
        FloatPowers[31] = 1e31F;
        FloatPowers[32] = 1e32F;
        FloatPowers[33] = 1e33F;
        FloatPowers[34] = 1e34F;
        FloatPowers[35] = 1e35F;
        FloatPowers[36] = 1e36F;
        FloatPowers[37] = 1e37F;
        FloatPowers[38] = 1e38F;
    }

    /// <summary>
    /// Any nonzero number maps to true. Text must be one of the strings Boolean.Parse accepts, such
    /// as "True" or "false".
    /// </summary>
    public virtual bool GetBoolean(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            // Decoded with TextEncoding through ParseText. A negative length reads up to the zero
            // terminator.
            case DbType.AnsiString:
                return Boolean.Parse(ParseText(data, offset, length));
            // ReadBoolean is virtual. In this class it parses text too, so a Boolean source is
            // expected as characters unless a subclass overrides it.
            case DbType.Boolean:
            case DbType.String:
            case DbType.AnsiStringFixedLength:
                return ReadBoolean(data, offset, length);
            // Decodes exactly length bytes as UTF-16 and strips trailing spaces and control
            // characters before parsing, so "True  " still parses.
            case DbType.StringFixedLength:
                return Boolean.Parse(ReadPaddedString(data, offset, length, System.Text.Encoding.Unicode));
            // SByte reuses the byte reader. Casting to sbyte does not change whether the value is
            // zero, so 0xFF still gives true.
            case DbType.Byte:
                return (ReadByte(data, offset, length) != 0);
            case DbType.SByte:
                return ((sbyte)ReadByte(data, offset, length) != 0);
            case DbType.Int16:
                return (ReadInt16(data, offset, length) != 0);
            case DbType.UInt16:
                return (ReadUInt16(data, offset, length) != 0);
            case DbType.Int32:
                return (ReadInt32(data, offset, length) != 0);
            case DbType.UInt32:
                return (ReadUInt32(data, offset, length) != 0);
            case DbType.Int64:
                return (ReadInt64(data, offset, length) != 0);
            case DbType.UInt64:
                return (ReadUInt64(data, offset, length) != 0);
            case DbType.Single:
                return (ReadSingle(data, offset, length) != 0);
            case DbType.Double:
                return (ReadDouble(data, offset, length) != 0);
            // Only the first byte of the copied range decides the result; any other bytes are
            // ignored.
            case DbType.Binary:
                return (CopyBytes(data, offset, length)[0] != 0);
            case DbType.Decimal:
                return (ReadDecimal(data, offset, length) != 0);
            // The message is formatted with the mapped CLR type and the requested type, Boolean
            // here.
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Boolean)));
        }
    }

    /// <summary>
    /// Integer sources keep only the first stored byte. Floating sources drop the fraction, so 3.9
    /// gives 3.
    /// </summary>
    public virtual byte GetByte(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.String:
                return Byte.Parse(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return Byte.Parse(ReadTrimmedText(data, offset, length));
            // All integer widths share one path. The range is copied and byte 0 of the copy is
            // returned, which is the lowest byte when the value was stored low byte first as
            // SetValue does. For example, an Int32 of 300 stored as 2C 01 00 00 yields 44.
            case DbType.Binary:
            case DbType.Byte:
            case DbType.Int16:
            case DbType.Int32:
            case DbType.Int64:
            case DbType.SByte:
            case DbType.UInt16:
            case DbType.UInt32:
            case DbType.UInt64:
                byte[] bytes = CopyBytes(data, offset, length);
                return ReadByte(bytes, 0, bytes.Length);
            // The cast truncates toward zero, so 200.7 becomes 200.
            case DbType.Single:
                return (byte)ReadSingle(data, offset, length);
            case DbType.Double:
                return (byte)ReadDouble(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Byte)));
        }
    }

    /// <summary>
    /// One-byte sources map the byte value straight to a char code. Every wider integer and Unicode
    /// text source reads the first two bytes as a UTF-16 code unit.
    /// </summary>
    public virtual char GetChar(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            // Takes only data[offset] and ignores length, so an ANSI string yields the code of its
            // first byte, e.g. 65 for "A".
            case DbType.AnsiString:
            case DbType.Byte:
            case DbType.SByte:
            case DbType.AnsiStringFixedLength:
                return (char)data[offset];
            // Int32, Int64 and the unsigned types still read only two bytes. For a value stored
            // low byte first, this is its low 16 bits.
            case DbType.Int16:
            case DbType.Int32:
            case DbType.Int64:
            case DbType.String:
            case DbType.UInt16:
            case DbType.UInt32:
            case DbType.UInt64:
            case DbType.StringFixedLength:
                return (char)ReadInt16(data, offset, length);
            // The floating value is truncated to UInt16 first, so 65.9 becomes the character with
            // code 65.
            case DbType.Single:
                return (char)(UInt16)ReadSingle(data, offset, length);
            case DbType.Double:
                return (char)(UInt16)ReadDouble(data, offset, length);
            // Binary uses BitConverter.ToChar, which reads two bytes in machine byte order.
            case DbType.Binary:
                return ReadChar(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Char)));
        }
    }

    /// <summary>
    /// Integer sources are taken as a tick count of 100-nanosecond units since 0001-01-01. Text is
    /// parsed with the current culture.
    /// </summary>
    public virtual DateTime GetDateTime(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.String:
                return DateTime.Parse(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return DateTime.Parse(ReadTrimmedText(data, offset, length));
            // Date and DateTime storage goes through the virtual ParseDateTime. In this class that
            // is text parsing.
            case DbType.Date:
            case DbType.DateTime:
                return ParseDateTime(data, offset, length);
            // Ticks: a stored 10,000,000 gives one second after midnight on 0001-01-01. A negative
            // signed value makes the DateTime constructor throw ArgumentOutOfRangeException.
            case DbType.Byte:
                return new DateTime(ReadByte(data, offset, length));
            case DbType.SByte:
                return new DateTime((sbyte)ReadByte(data, offset, length));
            case DbType.Int16:
                return new DateTime(ReadInt16(data, offset, length));
            case DbType.UInt16:
                return new DateTime(ReadUInt16(data, offset, length));
            case DbType.Int32:
                return new DateTime(ReadInt32(data, offset, length));
            case DbType.UInt32:
                return new DateTime(ReadUInt32(data, offset, length));
            case DbType.Int64:
                return new DateTime(ReadInt64(data, offset, length));
            // UInt64 is reinterpreted as long before use, so values above long.MaxValue turn
            // negative and the constructor rejects them.
            case DbType.UInt64:
                return new DateTime((long)ReadUInt64(data, offset, length));
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(DateTime)));
        }
    }

    /// <summary>
    /// Integer sources are tick counts, while floating sources are a number of days. For example,
    /// 1.5 gives 36 hours.
    /// </summary>
    public virtual TimeSpan GetTimeSpan(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.String:
                return TimeSpan.Parse(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return TimeSpan.Parse(ReadTrimmedText(data, offset, length));
            // new TimeSpan(long) takes ticks, so a stored 10,000 gives one millisecond.
            case DbType.Byte:
                return new TimeSpan(ReadByte(data, offset, length));
            case DbType.SByte:
                return new TimeSpan((sbyte)ReadByte(data, offset, length));
            case DbType.Int16:
                return new TimeSpan(ReadInt16(data, offset, length));
            case DbType.UInt16:
                return new TimeSpan(ReadUInt16(data, offset, length));
            case DbType.Int32:
                return new TimeSpan(ReadInt32(data, offset, length));
            case DbType.UInt32:
                return new TimeSpan(ReadUInt32(data, offset, length));
            case DbType.Int64:
                return new TimeSpan(ReadInt64(data, offset, length));
            case DbType.UInt64:
                return new TimeSpan((long)ReadUInt64(data, offset, length));
            // FromDays scales the fraction too, so 0.25 gives 6 hours.
            case DbType.Double:
                return TimeSpan.FromDays(ReadDouble(data, offset, length));
            case DbType.Single:
                return TimeSpan.FromDays(ReadSingle(data, offset, length));
            // Time storage goes through the virtual ParseTimeSpan, which parses text in this
            // class.
            case DbType.Time:
                return ParseTimeSpan(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(TimeSpan)));
        }
    }

    /// <summary>
    /// Text sources take different parsers. ANSI uses the ASCII digit parser ParseDecimal, which
    /// accepts '.' or ',' whatever the culture. Unicode text uses decimal.Parse with the current
    /// culture.
    /// </summary>
    public virtual decimal GetDecimal(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            // ReadDecimal is virtual. Here it delegates to ParseDecimal, so a Decimal source is
            // stored as ASCII digits unless a subclass changes it.
            case DbType.Decimal:
                return ReadDecimal(data, offset, length);
            case DbType.AnsiString:
            case DbType.AnsiStringFixedLength:
                return ParseDecimal(data, offset, length);
            case DbType.String:
                return decimal.Parse(ParseText(data, offset, length));
            case DbType.StringFixedLength:
                return decimal.Parse(ReadTrimmedText(data, offset, length));
            case DbType.Byte:
                return (decimal)ReadByte(data, offset, length);
            case DbType.SByte:
                return (decimal)(sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return (decimal)ReadInt16(data, offset, length);
            case DbType.UInt16:
                return (decimal)ReadUInt16(data, offset, length);
            case DbType.Int32:
                return (decimal)ReadInt32(data, offset, length);
            case DbType.UInt32:
                return (decimal)ReadUInt32(data, offset, length);
            case DbType.Int64:
                return (decimal)ReadInt64(data, offset, length);
            case DbType.UInt64:
                return (decimal)ReadUInt64(data, offset, length);
            case DbType.Single:
                return (decimal)ReadSingle(data, offset, length);
            case DbType.Double:
                return (decimal)ReadDouble(data, offset, length);
            // Binary is read as the four 32-bit parts of a decimal in the order new decimal(int[])
            // expects: low, mid, high, then the flags word holding sign and scale.
            case DbType.Binary:
                byte[] bytes = CopyBytes(data, offset, length);
                Single resultSingle = (bytes.Length / 4);
                if (((resultSingle - (int)resultSingle) > 0))
                    resultSingle = (resultSingle + 1);
                Int32[] parameter = new int[(int)resultSingle];
                Buffer.BlockCopy(bytes, 0, parameter, 0, bytes.Length);
                // decimal(int[]) requires exactly four elements and valid flags, so only a 16-byte
                // value in that layout converts.
                return new decimal(parameter);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Decimal)));
        }
    }

    /// <summary>
    /// ANSI text is parsed with the invariant culture, so "1.5" reads the same on every machine.
    /// Unicode text uses Double.Parse with the current culture.
    /// </summary>
    public virtual double GetDouble(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.AnsiStringFixedLength:
                return ParseDouble(data, offset, length);
            // StringFixedLength goes through ParseText rather than ReadTrimmedText. Double.Parse
            // still accepts the trailing spaces of padded text.
            case DbType.String:
            case DbType.StringFixedLength:
                return Double.Parse(ParseText(data, offset, length));
            case DbType.Byte:
                return ReadByte(data, offset, length);
            case DbType.SByte:
                return (sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return ReadInt16(data, offset, length);
            case DbType.UInt16:
                return ReadUInt16(data, offset, length);
            case DbType.Int32:
                return ReadInt32(data, offset, length);
            case DbType.UInt32:
                return ReadUInt32(data, offset, length);
            case DbType.Int64:
                return ReadInt64(data, offset, length);
            case DbType.UInt64:
                return ReadUInt64(data, offset, length);
            case DbType.Single:
                return ReadSingle(data, offset, length);
            case DbType.Double:
                return ReadDouble(data, offset, length);
            case DbType.Binary:
                return BitConverter.ToDouble(CopyBytes(data, offset, length), 0);
            case DbType.Decimal:
                return (double)ReadDecimal(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Double)));
        }
    }

    /// <summary>
    /// Same source handling as GetDouble, but ANSI text goes to ParseSingle and Double storage is
    /// narrowed to float, which can lose precision.
    /// </summary>
    public virtual Single GetSingle(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
                return ParseSingle(data, offset, length);
            case DbType.String:
                return Single.Parse(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
                return ParseSingle(data, offset, length);
            case DbType.StringFixedLength:
                return Single.Parse(ReadTrimmedText(data, offset, length));
            case DbType.Byte:
                return ReadByte(data, offset, length);
            case DbType.SByte:
                return (sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return ReadInt16(data, offset, length);
            case DbType.UInt16:
                return ReadUInt16(data, offset, length);
            case DbType.Int32:
                return ReadInt32(data, offset, length);
            case DbType.UInt32:
                return ReadUInt32(data, offset, length);
            case DbType.Int64:
                return ReadInt64(data, offset, length);
            case DbType.UInt64:
                return ReadUInt64(data, offset, length);
            case DbType.Single:
                return ReadSingle(data, offset, length);
            case DbType.Binary:
                return BitConverter.ToSingle(CopyBytes(data, offset, length), 0);
            case DbType.Double:
                return (float)ReadDouble(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Single)));
        }
    }

    /// <summary>
    /// Wider integer sources are narrowed with unchecked casts that keep the low 16 bits, and
    /// floating values are truncated toward zero.
    /// </summary>
    public virtual short GetInt16(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.AnsiStringFixedLength:
                // Parsed as a 64-bit value, then cut to 32 and 16 bits. For example, "70000"
                // becomes 4464, which is 70000 minus 65536.
                return (short)ParseInt32(data, offset, length);
            case DbType.String:
                return Int16.Parse(ParseText(data, offset, length));
            case DbType.StringFixedLength:
                return Int16.Parse(ReadTrimmedText(data, offset, length));
            case DbType.Byte:
                return ReadByte(data, offset, length);
            case DbType.SByte:
                return (sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return ReadInt16(data, offset, length);
            case DbType.Int32:
                return (short)ReadInt32(data, offset, length);
            case DbType.Int64:
                return (short)ReadInt64(data, offset, length);
            case DbType.UInt16:
                return (short)ReadUInt16(data, offset, length);
            case DbType.UInt32:
                return (short)ReadUInt32(data, offset, length);
            case DbType.UInt64:
                return (short)ReadUInt64(data, offset, length);
            case DbType.Single:
                return (short)ReadSingle(data, offset, length);
            case DbType.Double:
                return (short)ReadDouble(data, offset, length);
            case DbType.Binary:
                return BitConverter.ToInt16(CopyBytes(data, offset, length), 0);
            case DbType.Decimal:
                return (short)ReadDecimal(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Int16)));
        }
    }

    /// <summary>
    /// Int64, unsigned and floating sources are cast to int, so only values inside the Int32 range
    /// keep their meaning. ANSI text stops parsing at the first '.'.
    /// </summary>
    public virtual Int32 GetInt32(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.AnsiStringFixedLength:
                return ParseInt32(data, offset, length);
            case DbType.String:
                return Int32.Parse(ParseText(data, offset, length));
            case DbType.StringFixedLength:
                return Int32.Parse(ReadTrimmedText(data, offset, length));
            case DbType.Byte:
                return ReadByte(data, offset, length);
            case DbType.SByte:
                return (sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return ReadInt16(data, offset, length);
            case DbType.UInt16:
                return ReadUInt16(data, offset, length);
            case DbType.Int32:
                return ReadInt32(data, offset, length);
            case DbType.Int64:
                return (int)ReadInt64(data, offset, length);
            case DbType.UInt32:
                return (int)ReadUInt32(data, offset, length);
            case DbType.UInt64:
                return (int)ReadUInt64(data, offset, length);
            case DbType.Single:
                return (int)ReadSingle(data, offset, length);
            case DbType.Double:
                return (int)ReadDouble(data, offset, length);
            case DbType.Binary:
                return BitConverter.ToInt32(CopyBytes(data, offset, length), 0);
            case DbType.Decimal:
                return (int)ReadDecimal(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Int32)));
        }
    }

    /// <summary>
    /// Widening from the smaller integers keeps the value. UInt64 is reinterpreted, so values above
    /// long.MaxValue become negative.
    /// </summary>
    public virtual Int64 GetInt64(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
                return ParseInt64(data, offset, length);
            case DbType.String:
                return Int64.Parse(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
                return ParseInt64(data, offset, length);
            case DbType.StringFixedLength:
                return Int64.Parse(ReadTrimmedText(data, offset, length));
            case DbType.Byte:
                return ReadByte(data, offset, length);
            case DbType.SByte:
                return (sbyte)ReadByte(data, offset, length);
            case DbType.Int16:
                return ReadInt16(data, offset, length);
            case DbType.UInt16:
                return ReadUInt16(data, offset, length);
            case DbType.Int32:
                return ReadInt32(data, offset, length);
            case DbType.UInt32:
                return ReadUInt32(data, offset, length);
            case DbType.Int64:
                return ReadInt64(data, offset, length);
            case DbType.UInt64:
                return (long)ReadUInt64(data, offset, length);
            case DbType.Single:
                return (long)ReadSingle(data, offset, length);
            case DbType.Double:
                return (long)ReadDouble(data, offset, length);
            case DbType.Binary:
                return BitConverter.ToInt64(CopyBytes(data, offset, length), 0);
            case DbType.Decimal:
                return (long)ReadDecimal(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Int64)));
        }
    }

    /// <summary>
    /// Numbers, booleans and decimals are formatted with ToString under the current culture. Text
    /// sources are decoded without conversion.
    /// </summary>
    public virtual String GetString(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.String:
                return ParseText(data, offset, length);
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return ReadTrimmedText(data, offset, length);
            case DbType.Byte:
                return ReadByte(data, offset, length).ToString();
            case DbType.SByte:
                return ((sbyte)ReadByte(data, offset, length)).ToString();
            case DbType.Int16:
                return ReadInt16(data, offset, length).ToString();
            case DbType.UInt16:
                return ReadUInt16(data, offset, length).ToString();
            case DbType.Int32:
                return ReadInt32(data, offset, length).ToString();
            case DbType.UInt32:
                return ReadUInt32(data, offset, length).ToString();
            case DbType.Int64:
                return ReadInt64(data, offset, length).ToString();
            case DbType.UInt64:
                return ReadUInt64(data, offset, length).ToString();
            case DbType.Single:
                return ReadSingle(data, offset, length).ToString();
            case DbType.Double:
                return ReadDouble(data, offset, length).ToString();
            case DbType.Boolean:
                return ReadBoolean(data, offset, length).ToString();
            case DbType.Decimal:
                return ReadDecimal(data, offset, length).ToString();
            // Binary bytes are decoded with TextEncoding. A negative length first scans for the
            // zero terminator in CopyBytes.
            case DbType.Binary:
                byte[] buff = CopyBytes(data, offset, length);
                return TextEncoding.GetString(buff, 0, buff.Length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(String)));
        }
    }

    /// <summary>
    /// Text is parsed by the Guid string constructor. Binary data is read as the 16-byte Guid
    /// layout.
    /// </summary>
    public virtual Guid GetGuid(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
                return new Guid(ParseText(data, offset, length));
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return new Guid(ReadTrimmedText(data, offset, length));
            case DbType.Binary:

                byte[] bytes = CopyBytes(data, offset, length);
                // The check uses the caller's length, not the copied size. A negative length,
                // meaning up to the terminator, also returns Guid.Empty, as does any range under
                // 16 bytes.
                if (length < 16)
                    return Guid.Empty;

                // The field order is the one Guid(byte[]) uses: a 32-bit value, two 16-bit values,
                // then eight single bytes. BitConverter reads the first three in machine byte
                // order.
                return new Guid(BitConverter.ToInt32(bytes, 0), BitConverter.ToInt16(bytes, 4), BitConverter.ToInt16(bytes, 6), bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15]);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Guid)));
        }
    }

    /// <summary>
    /// Text and binary sources both return a copy of the stored bytes without decoding. A negative
    /// length stops at the zero terminator, which is not copied.
    /// </summary>
    public virtual byte[] GetByteArray(byte[] data, int offset, int length)
    {
        switch (SourceDbType)
        {
            case DbType.AnsiString:
            case DbType.Binary:
                return CopyBytes(data, offset, length);
            case DbType.String:
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return CopyBytes(data, offset, length);
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Byte[])));
        }
    }

    /// <summary>
    /// Picks the returned CLR type from ValueDbType, then lets the chosen Get method read the bytes
    /// according to SourceDbType.
    /// </summary>
    public virtual object GetValue(byte[] data, int offset, int length)
    {
        switch (ValueDbType)
        {
            // UInt16 widens to Int32 and UInt32 to Int64, so every unsigned value fits in the
            // signed result type.
            case DbType.Int32:
            case DbType.UInt16:
                return GetInt32(data, offset, length);
            case DbType.Int64:
            case DbType.UInt32:
                return GetInt64(data, offset, length);
            case DbType.AnsiString:
            case DbType.String:
                return ParseText(data, offset, length);
            case DbType.AnsiStringFixedLength:
            case DbType.StringFixedLength:
                return ReadTrimmedText(data, offset, length);
            case DbType.Date:
            case DbType.DateTime:
                return GetDateTime(data, offset, length);
            case DbType.Single:
                return GetSingle(data, offset, length);
            case DbType.Double:
                return GetDouble(data, offset, length);
            case DbType.Byte:
                return GetByte(data, offset, length);
            case DbType.Int16:
            case DbType.SByte:
                return GetInt16(data, offset, length);
            // UInt64 values above long.MaxValue cannot fit Int64, so they come back as decimal.
            case DbType.Decimal:
            case DbType.UInt64:
                return GetDecimal(data, offset, length);
            case DbType.Binary:
                return GetByteArray(data, offset, length);
            case DbType.Boolean:
                return GetBoolean(data, offset, length);
            case DbType.Time:
                return GetTimeSpan(data, offset, length);
            // Guid values are always parsed from text here, whatever the source type, unlike
            // GetGuid which also accepts Binary.
            case DbType.Guid:
                return new Guid(ParseText(data, offset, length));
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), ResolveClrType(), typeof(Object)));
        }
    }

    /// <summary>
    /// Virtual hook for Time storage. The default expects text such as "01:30:00".
    /// </summary>
    protected virtual TimeSpan ParseTimeSpan(byte[] data, int offset, int length)
    {
        return TimeSpan.Parse(ParseText(data, offset, length));
    }

    /// <summary>
    /// Decodes with TextEncoding. A negative length means the text is zero-terminated.
    /// </summary>
    protected virtual string ParseText(byte[] data, int offset, int length)
    {
        return ReadCString(data, offset, length, TextEncoding);
    }

    /// <summary>
    /// Decodes text that is either length bytes long or, when length is negative, ends at a zero
    /// terminator. With Encoding.Unicode, the terminator is a pair of zero bytes; otherwise it is
    /// one zero byte.
    /// </summary>
    internal static String ReadCString(byte[] data, int offset, int length, System.Text.Encoding encoding)
    {
        // The terminator scan runs from offset to the end of the array. If no terminator exists,
        // all remaining bytes are used. For example, bytes 41 42 00 at offset 0 give length 2 and
        // the text "AB".
        if (length < 0)
        {
            int end = offset;

            length = data.Length;

            // Unicode steps two bytes at a time from offset, so only an aligned 00 00 pair ends
            // the text. The zero high byte of an ASCII character followed by the next character's
            // low byte does not.
            if (encoding == System.Text.Encoding.Unicode)
            {
                while ((end + 1) < length && (data[end] != 0 || data[end + 1] != 0))
                {
                    end += 2;
                }
            }
            else
            {
                // For single-byte encodings, the first zero byte ends the text.
                while (end < length && data[end] != 0)
                {
                    end++;
                }
            }

            // Converts the terminator position back to a count relative to offset. The terminator
            // itself is excluded.
            length = end - offset;
        }

        // With a non-negative length, exactly that many bytes are decoded, including any zero
        // bytes inside the range.
        return new string(encoding.GetChars(data, offset, length));
    }

    /// <summary>
    /// Reads at most length bytes, stops early at a zero terminator, and strips trailing characters
    /// whose code is 32 or lower. This turns fixed-width padded text like "AB  " into "AB".
    /// </summary>
    protected virtual String ReadTrimmedText(byte[] data, int offset, int length)
    {
        int end = offset;
        // length becomes an absolute end index so the scan can compare positions directly.
        length += offset;

        // Unicode scanning and trimming work in aligned two-byte units starting from offset.
        if (TextEncoding == System.Text.Encoding.Unicode)
        {
            while ((end + 1) < length && (data[end] != 0 || data[end + 1] != 0))
            {
                end += 2;
            }

            // A UTF-16 unit is trimmed only when its low byte is 32 or lower and its high byte is
            // zero. The check "end - 1 > offset" keeps at least one full unit in view.
            if (((end - 1) > offset) && (data[end - 2] <= 32) && ((data[end - 1] == 0)))
                while (((end - 1) > offset) && (data[end - 2] <= 32) && ((data[end - 1] == 0)))
                    end -= 2;
        }
        else
        {
            while (end < length && data[end] != 0)
            {
                end++;
            }

            // Single-byte trimming removes spaces and control bytes from the end until a visible
            // byte or offset is reached. All-blank text becomes "".
            if (end > offset && (data[end - 1] <= 32))
                while (end > offset && (data[end - 1] <= 32))
                    end--;
        }

        // Decodes only the range left after the terminator scan and trimming.
        return new string(TextEncoding.GetChars(data, offset, end - offset));
    }

    /// <summary>
    /// Copies a byte range into a new array. A negative length means up to the zero terminator,
    /// using the same Unicode or single-byte rule as ReadCString, selected by TextEncoding.
    /// </summary>
    protected virtual byte[] CopyBytes(byte[] data, int offset, int length)
    {
        if (length < 0)
        {
            int end = offset;
            length = data.Length;

            if (TextEncoding == System.Text.Encoding.Unicode)
            {
                while ((end + 1) < length && (data[end] != 0 || data[end + 1] != 0))
                {
                    end += 2;
                }
            }
            else
            {
                while (end < length && data[end] != 0)
                {
                    end++;
                }
            }

            length = end - offset;
        }

        // The result owns its bytes, so callers can keep or change it without touching the source
        // buffer.
        byte[] result = new byte[length];
        Buffer.BlockCopy(data, offset, result, 0, length);
        return result;
    }

    /// <summary>
    /// Virtual hook for Date and DateTime storage. The default parses text with the current
    /// culture.
    /// </summary>
    protected virtual DateTime ParseDateTime(byte[] data, int offset, int length)
    {
        return DateTime.Parse(ParseText(data, offset, length));
    }

    /// <summary>
    /// Reads four bytes and keeps the low 24 bits, so the result is always 0 to 16777215. For
    /// example, bytes 01 02 03 FF stored low first give 0x030201. Offset + 4 must lie within the
    /// array.
    /// </summary>
    protected virtual int GetInt24(byte[] data, int offset, int length)
    {
        return (ReadInt32(data, offset, length) & 0xffffff);
    }

    /// <summary>
    /// Narrowing cast of the 64-bit parse, so out-of-range text keeps only the low 32 bits.
    /// </summary>
    public static int ParseInt32(byte[] data, int offset, int length)
    {
        return (int)ParseInt64(data, offset, length);
    }

    /// <summary>
    /// Parses ASCII digits with an optional leading '+' or '-', ignoring trailing spaces. Digits
    /// after the first '.' are dropped without rounding, so "-12.7 " gives -12.
    /// </summary>
    public static long ParseInt64(byte[] data, int offset, int length)
    {
        int end = (offset + length);

        // Walks end back over trailing spaces, so padded fixed-width text parses.
        if (data[end - 1] == 32)
        {
            for (; (data[end - 1] == 32); end--)
            {
            }
        }

        Boolean negative;
        byte current = data[offset];

        // 45 is '-' and 43 is '+'. The sign is only checked at the first byte, so a sign anywhere
        // else fails the digit check.
        if (current == 45)
        {
            negative = true;
            offset++;
        }
        else
        {
            negative = false;

            if (current == 43)
            {
                offset++;
            }
        }

        long value = 0;

        for (int i = offset; i < end; i++)
        {
            current = data[i];

            // Parsing stops at the point. The fractional digits are not even validated, so "5.x"
            // still gives 5.
            if (current == DecimalPoint)
                break;

            // Accepts only bytes 48 to 57, the ASCII digits. A comma, inner space or letter throws
            // FormatException.
            if (current < 48 || current > 57)
                throw new System.FormatException("IncorrectFormat");

            // Shifts one decimal place and adds the digit's value, so "123" goes 1, 12, 123.
            value = ((value * 10) + current - 48);
        }

        if (!negative)
            return value;

        return -value;
    }

    /// <summary>
    /// Parses ASCII digits with an optional sign and one '.' or ',' point into a decimal, without
    /// using a culture. The digits are split into three groups of up to nine from the right. These
    /// are combined into the 96-bit mantissa, and the digits after the point become the scale.
    /// </summary>
    public static decimal ParseDecimal(byte[] data, int offset, int length)
    {
        int end = length + offset;

        // Trailing spaces are skipped so right-padded text parses.
        for (; (data[end - 1] == 32); end--)
        {
        }

        Boolean negative;
        if (data[offset] == 45)
        {
            negative = true; offset++;
        }
        else
        {
            negative = false;

            if (data[offset] == 43)
            {
                offset++;
            }
        }

        int pointPos = -1;
        int i;

        for (i = offset; i < end; i++)
        {
            // Only the first '.' or ',' (byte 44) counts as the point. A second separator later
            // fails the digit check.
            if (data[i] == DecimalPoint || data[i] == 44)
            {
                pointPos = i;
                break;
            }
        }

        // At most 28 characters after the sign are kept, and the point counts as one of them.
        // Extra trailing digits are cut without rounding.
        if ((end - offset) > 28)
        {
            end = offset + 28;

            // When the cut lands exactly on the point, the integer part is kept and the value is
            // parsed without a fraction.
            if (pointPos == end)
            {
                pointPos = -1;
            }
            else if (pointPos > end)
            {
                throw new OverflowException("Number too big for decimal type.");
            }
        }

        // The low and mid groups take the last 18 digit positions and high takes the rest. When
        // the point falls inside the lower ranges, the boundary moves left by one so each group
        // still gets nine digits. For example, "1234567890.5" gives high empty, mid 12, low
        // 345678905.
        int highEnd = (end - 18);

        if (highEnd <= offset)
        {
            highEnd = offset;
        }
        else if (pointPos >= highEnd)
        {
            highEnd--;
        }

        // Same rule for the mid/low boundary. For a 20-digit integer "12345678901234567890", high
        // is 12, mid is 345678901 and low is 234567890.
        int midEnd = (end - 9);

        if (midEnd <= offset)
        {
            midEnd = offset;
        }
        else if (pointPos >= midEnd)
        {
            midEnd--;
        }

        ulong high = 0;
        int h;

        // Each loop skips the point position and rejects non-digits with FormatException.
        for (h = offset; h < highEnd; h++)
        {
            if (h != pointPos)
            {
                if (data[h] < 48 || data[h] > 57)
                    throw new System.FormatException("IncorrectFormat");

                high = high * 10 + ((uint)data[h] - 48);
            }
        }

        uint mid = 0;
        int m;

        for (m = highEnd; m < midEnd; m++)
        {
            if (m != pointPos)
            {
                if (data[m] < 48 || data[m] > 57)
                    throw new System.FormatException("IncorrectFormat");

                mid = mid * 10 + ((uint)data[m] - 48);
            }
        }

        uint low = 0;
        int l;

        for (l = midEnd; l < end; l++)
        {
            if (l != pointPos)
            {
                if (data[l] < 48 || data[l] > 57)
                    throw new System.FormatException("IncorrectFormat");

                low = low * 10 + ((uint)data[l] - 48);
            }
        }

        // Builds high * 10^18 + mid * 10^9 + low in 32-bit words. It multiplies by 10^9 twice,
        // carrying each upper half into the next word, so no ulong step can overflow.
        ulong product = high * 1000000000;
        uint productLow = (uint)product;
        product = ((product >> 32) * 1000000000);
        uint carryLow = (uint)product;
        int hiWord = (int)(product >> 32);
        // (mid + productLow) is at most about 5.3 * 10^9. Times 10^9 plus low, this stays below
        // ulong.MaxValue.
        product = ((ulong)mid + productLow) * 1000000000 + low;
        int loWord = (int)product;
        product = (product >> 32) + carryLow;
        hiWord += (int)(product >> 32);
        int midWord = (int)product;

        // pointPos becomes the decimal scale, the count of digits after the point. For "12.345"
        // with end at 6 and the point at 2, the scale is 6 - 2 - 1 = 3. When there is no point the
        // scale is 0.
        if (pointPos >= 0)
        {
            pointPos = end - pointPos - 1;
        } else
        {
            pointPos = 0;
        }

        // The three words form the unscaled integer, and the scale divides it by 10^scale. For
        // example, 12345 with scale 3 gives 12.345.
        return new Decimal(loWord, midWord, hiWord, negative, (byte)pointPos);
    }

    /// <summary>
    /// Writes a value into data at offset in the layout given by SourceDbType. The caller must
    /// supply enough room, including the terminator for text. Convert.To methods throw on values
    /// they cannot convert or that do not fit.
    /// </summary>
    public virtual void SetValue(byte[] data, int offset, object value)
    {
        switch (SourceDbType)
        {
            // Int16 and Int32 are written low byte first by shifting, which matches what ReadInt16
            // and ReadInt32 return on little-endian machines.
            case DbType.Int16:
                {
                    short shortValue = Convert.ToInt16(value);
                    data[offset++] = (byte)shortValue;
                    data[offset] = (byte)(shortValue >> 8);
                    return;
                }
            case DbType.Int32:
                {
                    int intValue = Convert.ToInt32(value);
                    data[offset++] = (byte)intValue;
                    data[offset++] = (byte)(intValue >> 8);
                    data[offset++] = (byte)(intValue >> 16);
                    data[offset] = (byte)(intValue >> 24);
                    return;
                }
            // Int64, Single and Double are copied through a one-element array with
            // Buffer.BlockCopy, so they are stored in machine byte order, as BitConverter reads
            // them back.
            case DbType.Int64:
                {
                    long[] buffer = { Convert.ToInt64(value) };
                    Buffer.BlockCopy(buffer, 0, data, offset, 8);
                    return;
                }
            case DbType.Single:
                {
                    float[] buffer = { Convert.ToSingle(value) };
                    Buffer.BlockCopy(buffer, 0, data, offset, 4);
                    return;
                }
            case DbType.Double:
                {
                    double[] buffer = { Convert.ToDouble(value) };
                    Buffer.BlockCopy(buffer, 0, data, offset, 8);
                    return;
                }
            // Text is encoded with TextEncoding and followed by one zero byte, so ReadCString and
            // CopyBytes with a negative length find its end.
            case DbType.AnsiString:
            case DbType.AnsiStringFixedLength:
                {
                    if (value != null)
                    {
                        String text = value.ToString();
                        int count = TextEncoding.GetBytes(text, 0, text.Length, data, offset);
                        data[offset + count] = 0;
                    }
                    else
                    {
                        // Null is stored as an empty string: only the terminator is written.
                        data[offset] = 0;
                    }

                    return;
                }
            case DbType.String:
            case DbType.StringFixedLength:
                {
                    if (value != null)
                    {
                        String text = value.ToString();
                        int count = System.Text.Encoding.Unicode.GetBytes(text, 0, text.Length, data, offset);
                        // Unicode text gets the two-byte zero terminator that the Unicode readers
                        // scan for.
                        data[offset + count] = 0;
                        data[offset + count + 1] = 0;
                    }
                    else
                    {
                        data[offset] = 0;
                    }

                    break;
                }
            // Binary bytes are copied as they are, with no length or terminator. Null leaves the
            // buffer unchanged.
            case DbType.Binary:
                {
                    byte[] bytes = (byte[])value;
                    if (bytes != null)
                    {
                        Buffer.BlockCopy(bytes, 0, data, offset, bytes.Length);
                    }
                }
                break;
            // The message lists object as the source and the mapped CLR type as the target, the
            // reverse of the Get methods.
            default:
                throw new InvalidOperationException(String.Format(ResourceText.GetString("ConvertFailed"), typeof(object), ResolveClrType()));
        }
    }

    /// <summary>
    /// Returns the single byte at offset and ignores length.
    /// </summary>
    protected virtual byte ReadByte(byte[] data, int offset, int length)
    {
        return data[offset];
    }

    /// <summary>
    /// The BitConverter readers ignore length. Each reads its fixed size from offset in machine
    /// byte order and throws ArgumentException when too few bytes remain.
    /// </summary>
    protected virtual double ReadDouble(byte[] data, int offset, int length)
    {
        return BitConverter.ToDouble(data, offset);
    }

    protected virtual float ReadSingle(byte[] data, int offset, int length)
    {
        return BitConverter.ToSingle(data, offset);
    }

    protected virtual UInt64 ReadUInt64(byte[] data, int offset, int length)
    {
        return BitConverter.ToUInt64(data, offset);
    }

    protected virtual long ReadInt64(byte[] data, int offset, int length)
    {
        return BitConverter.ToInt64(data, offset);
    }

    protected virtual UInt32 ReadUInt32(byte[] data, int offset, int length)
    {
        return BitConverter.ToUInt32(data, offset);
    }

    protected virtual int ReadInt32(byte[] data, int offset, int length)
    {
        return BitConverter.ToInt32(data, offset);
    }

    protected virtual UInt16 ReadUInt16(byte[] data, int offset, int length)
    {
        return BitConverter.ToUInt16(data, offset);
    }

    protected virtual short ReadInt16(byte[] data, int offset, int length)
    {
        return (BitConverter.ToInt16(data, offset));
    }

    /// <summary>
    /// Reads booleans as text. Binary encodings need an override.
    /// </summary>
    protected virtual Boolean ReadBoolean(byte[] data, int offset, int length)
    {
        return Boolean.Parse(ParseText(data, offset, length));
    }

    protected virtual char ReadChar(byte[] data, int offset, int length)
    {
        return BitConverter.ToChar(data, offset);
    }

    /// <summary>
    /// Decodes exactly length bytes, then drops trailing characters that compare at or below ' ',
    /// such as spaces, tabs and NULs.
    /// </summary>
    protected String ReadPaddedString(byte[] data, int offset, int length, System.Text.Encoding encoding)
    {
        char[] buffer = encoding.GetChars(data, offset, length);
        int end = buffer.Length;

        // Walks back from the end. An all-blank buffer returns an empty string.
        for (; end > 0 && buffer[end - 1].CompareTo(' ') <= 0; end--)
        {
        }

        return new string(buffer, 0, end);
    }

    /// <summary>
    /// Decodes exactly length bytes with TextEncoding and parses with the invariant culture, so '.'
    /// is the separator regardless of the thread culture.
    /// </summary>
    protected Double ParseDouble(byte[] data, int offset, int length)
    {
        return Double.Parse(TextEncoding.GetString(data, offset, length), CultureInfo.InvariantCulture);
    }

    public float ParseSingle(byte[] data, int offset, int length)
    {
        return float.Parse(TextEncoding.GetString(data, offset, length), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Virtual so a subclass can read a binary decimal layout. The default parses ASCII text.
    /// </summary>
    protected virtual decimal ReadDecimal(byte[] data, int offset, int length)
    {
        return ParseDecimal(data, offset, length);
    }

    /// <summary>
    /// Used only for the conversion error messages, and returns MappedType unless overridden.
    /// </summary>
    protected virtual Type ResolveClrType()
    {
        return MappedType;
    }

    /// <summary>
    /// Returns the enum name of ValueDbType, for example "Int32".
    /// </summary>
    public virtual string GetDbTypeName()
    {
        return ValueDbType.ToString();
    }

    /// <summary>
    /// Accessors for the mapped CLR type and the value DbType that GetValue switches on.
    /// </summary>
    public Type ClrType() { return MappedType; }

    public DbType ColumnDbType() { return ValueDbType; }
}
