/*
 * Describes result-set columns for the MySQL client. Several column-definition structs with
 * different field layouts each turn into one ColumnMetadata through ToMetadata, clamping their
 * unsigned lengths to int on the way. The ColumnMetadata constructor then settles the final
 * ColumnType from the flag bits and from the Bit, blob and string cases, and derives SqlType once
 * from that result. The flag accessors and GetClrType read what the constructor left behind.
 * ConnectionFlags collects named bit values and default numbers in separate groups that reuse the
 * same values.
 */
using JallaRel.Data;
using JallaRel.Util;
using System;

namespace JallaRel.MySql
{
    internal class ConnectionFlags
    {
        /// <summary>
        /// Capability bits meant to be OR-ed into one mask; test one with (mask &amp; bit) != 0.
        /// </summary>
        public const int LongPassword = 1;
        public const int FoundRows = 2;
        public const int LongFlag = 4;
        public const int ConnectWithDatabase = 8;
        public const int NoSchema = 16;
        public const int Compress = 32;
        public const int Odbc = 64;
        public const int LocalFiles = 128;
        public const int IgnoreSpace = 256;
        public const int Protocol41 = 512;
        public const int Interactive = 1024;
        public const int Ssl = 2048;
        public const int SecureConnection = 32768;
        public const int MultiStatements = 16384;
        public const int MultiResults = 32768;
        public const int PluginAuth = 65536;
        /// <summary>
        /// Column flag bits. ColumnMetadata tests the same values as literals (1, 2, 4, 8, 32, 64,
        /// 128), so changing a value here does not change those checks.
        /// </summary>
        public const int NotNullFlag = 1;
        public const int PrimaryKeyFlag = 2;
        public const int UniqueKeyFlag = 4;
        public const int MultipleKeyFlag = 8;
        public const int BlobFlag = 16;
        public const int UnsignedFlag = 32;
        public const int ZeroFillFlag = 64;
        public const int BinaryFlag = 128;
        public const int ParameterizedFlag = 16384;
        public const int NoDefaultValueFlag = 32768;
        /// <summary>
        /// A separate group of mode bits that reuses the numbers of the groups above, so a value
        /// alone does not tell which group it came from.
        /// </summary>
        public const int ReadOnly = 1;
        public const int WriteOnly = 2;
        public const int ExecuteOnly = 4;
        public const int AppendOnly = 8;
        public const int Shared = 16;
        public const int Exclusive = 32;
        public const int Temporary = 64;
        public const int Cached = 128;
        public const int Buffered = 256;
        public const int Streamed = 512;
        public const int Pooled = 1024;
        public const int Secure = 2048;
        public const int Compressed = 4096;
        public const int Encrypted = 8192;
        public const int Logged = 16384;
        public const int Traced = 32768;
        public const int Verified = 65536;
        public const int Extended = 131072;
        /// <summary>
        /// Default values, not bit masks; they are not meant to be combined with the flag groups.
        /// </summary>
        public const int DefaultBufferSize = 107141;
        public const int DefaultPort = 200;
        public const int DefaultRetryCount = 30;
        public const int DefaultTimeoutSeconds = 60;
        public const int DefaultIdleSeconds = 28800;
        public const int DefaultMaxPoolSize = 100;
    }
    /// <summary>
    /// Column description without catalog or schema; its ToMetadata fills those slots with empty
    /// strings.
    /// </summary>
    internal struct ColumnDefinitionV4
    {
        public string ColumnName;
        public string TableName;
        public string Alias;
        public ColumnType DataType;
        public uint ColumnLength;
        public uint MaxLength;
        public int Decimals;
        public int Flags;
        internal ColumnMetadata ToMetadata()
        {
            // Arguments bind by position: Alias becomes the collation, ColumnLength the maxLength,
            // MaxLength the precision, and Decimals the flags that drive the constructor's
            // unsigned and binary rules, while length and decimals are 0. A length above
            // int.MaxValue becomes uint.MaxValue, which casts to -1 in the default unchecked
            // context; for example 4294967295 gives -1, while 2147483647 stays as it is.
            return new ColumnMetadata(this.ColumnName, string.Empty, this.TableName, string.Empty, string.Empty, this.DataType, this.Alias, 0, (int)((this.ColumnLength <= 2147483647u) ? this.ColumnLength : uint.MaxValue), (int)((this.MaxLength <= 2147483647u) ? this.MaxLength : uint.MaxValue), this.Decimals, 0);
        }
    }
    internal struct ColumnDefinitionV3
    {
        public string ColumnName;
        public string TableName;
        public IntPtr NativeHandle;
        public IntPtr NativeBuffer;
        public string Alias;
        public uint ColumnLength;
        public uint MaxLength;
        public int Decimals;
        public int Flags;
        public ColumnType DataType;
        internal ColumnMetadata ToMetadata()
        {
            // Same mapping as ColumnDefinitionV4, except that Flags fills the length slot.
            // Decimals still lands in the flags parameter and decimals is 0, so the constructor's
            // check for 63 does not match.
            return new ColumnMetadata(this.ColumnName, string.Empty, this.TableName, string.Empty, string.Empty, this.DataType, this.Alias, this.Flags, (int)((this.ColumnLength <= 2147483647u) ? this.ColumnLength : uint.MaxValue), (int)((this.MaxLength <= 2147483647u) ? this.MaxLength : uint.MaxValue), Decimals, 0);
        }
    }
    internal struct ColumnDefinitionV6
    {
        public string ColumnName;
        public string TableName;
        public string Catalog;
        public string Schema;
        public IntPtr NativeHandle;
        public string Alias;
        public uint ColumnLength;
        public uint MaxLength;
        public int Decimals;
        public int Precision;
        public int Charset;
        public int Collation;
        public int Ordinal;
        public int Position;
        public int Flags;
        public int Index;
        public int Width;
        public ColumnType DataType;
        internal ColumnMetadata ToMetadata()
        {
            // The flags parameter receives Flags and decimals receives Width, so the binary-string
            // rule applies when Width is 63. TableName, Catalog and Schema fill the schema,
            // tableName and catalog slots in that order, and Index fills length.
            return new ColumnMetadata(this.ColumnName, this.TableName, this.Catalog, this.Schema, string.Empty, this.DataType, this.Alias, this.Index, (int)((this.ColumnLength <= 2147483647u) ? this.ColumnLength : uint.MaxValue), (int)((this.MaxLength <= 2147483647u) ? this.MaxLength : uint.MaxValue), this.Flags, this.Width);
        }
    }
    internal struct ColumnDefinitionC
    {
        public string ColumnName;
        public string TableName;
        public string Catalog;
        public string Schema;
        public string Alias;
        public IntPtr NativeHandle;
        public string Charset;
        public uint ColumnLength;
        public uint MaxLength;
        public int Decimals;
        public int Precision;
        public int Ordinal;
        public int Position;
        public int Index;
        public int Width;
        public int Offset;
        public int Size;
        public int Flags;
        public int Extra;
        public ColumnType DataType;
        internal ColumnMetadata ToMetadata()
        {
            // Charset becomes the collation, Flags the length, Size the flags that drive type
            // conversion, and Extra the decimals. Lengths are clamped as in the other structs.
            return new ColumnMetadata(this.ColumnName, this.TableName, this.Catalog, this.Schema, string.Empty, this.DataType, this.Charset, this.Flags, (int)((this.ColumnLength <= 2147483647u) ? this.ColumnLength : uint.MaxValue), (int)((this.MaxLength <= 2147483647u) ? this.MaxLength : uint.MaxValue), this.Size, this.Extra);
        }
    }
    internal struct ColumnDefinitionN
    {
        public string ColumnName;
        public string TableName;
        public string Catalog;
        public string Schema;
        public string Alias;
        public IntPtr NativeHandle;
        public string Charset;
        public uint ColumnLength;
        public uint MaxLength;
        public int Decimals;
        public int Precision;
        public int Ordinal;
        public int Position;
        public int Index;
        public int Width;
        public int Offset;
        public int Size;
        public int Flags;
        public int Extra;
        public ColumnType DataType;
        public IntPtr NativeBuffer;
        internal ColumnMetadata ToMetadata()
        {
            // Same argument list as ColumnDefinitionC, so equal field values produce equal
            // metadata.
            return new ColumnMetadata(this.ColumnName, this.TableName, this.Catalog, this.Schema, string.Empty, this.DataType, this.Charset, this.Flags, (int)((this.ColumnLength <= 2147483647u) ? this.ColumnLength : uint.MaxValue), (int)((this.MaxLength <= 2147483647u) ? this.MaxLength : uint.MaxValue), this.Size, this.Extra);
        }
    }
    /// <summary>
    /// Holds one column's final description. The readonly fields are fixed by the constructor,
    /// while Flags, DataType and SqlType stay assignable. SqlType is computed only in the
    /// constructor, so assigning DataType later leaves SqlType and GetClrType unchanged unless
    /// SqlType is set as well.
    /// </summary>
    internal struct ColumnMetadata
    {
        public readonly string Name;
        public readonly string Schema;
        public readonly string TableName;
        public readonly string Catalog;
        public readonly string OriginalName;
        public readonly string Collation;
        public readonly int Length;
        public readonly int MaxLength;
        public readonly int Precision;
        public readonly int Decimals;
        public int Flags;
        public ColumnType DataType;
        public MySqlType SqlType;
        public ColumnMetadata(string name, string schema, string tableName, string catalog, string originalName, ColumnType dataType, string collation, int length, int maxLength, int precision, int flags, int decimals)
        {
            this.Name = name;
            this.Schema = schema;
            this.TableName = tableName;
            this.Catalog = catalog;
            this.OriginalName = originalName;
            this.Collation = collation;
            this.DataType = dataType;
            this.Length = length;
            this.MaxLength = maxLength;
            this.Precision = precision;
            this.Flags = flags;
            this.Decimals = decimals;
            // A Bit column with maxLength 1 becomes Boolean before the unsigned step; ToUnsigned
            // keeps Boolean as it is.
            if (dataType == ColumnType.Bit && maxLength == 1)
            {
                this.DataType = ColumnType.Boolean;
            }
            // Bit 32 marks unsigned. ToUnsigned throws NotSupportedException for any type outside
            // its list, such as Blob, so a Blob column with this bit set fails construction before
            // the blob-to-Text step below.
            if ((this.Flags & 32) != 0)
            {
                this.DataType = ColumnMetadata.ToUnsigned(this.DataType);
            }
            // Without bit 128, Blob, MediumBlob and LongBlob are read as Text. With bit 128 and
            // decimals equal to 63, VarString becomes VarBinary and String becomes Binary. Every
            // other combination keeps its type; a binary Blob, for example, stays Blob.
            if ((this.Flags & 128) == 0)
            {
                if (this.DataType == ColumnType.Blob || this.DataType == ColumnType.MediumBlob || this.DataType == ColumnType.LongBlob)
                {
                    this.DataType = ColumnType.Text;
                }
            }
            else if (decimals == 63)
            {
                if (this.DataType == ColumnType.VarString)
                {
                    this.DataType = ColumnType.VarBinary;
                }
                else if (this.DataType == ColumnType.String)
                {
                    this.DataType = ColumnType.Binary;
                }
            }
            // Computed last, so it reflects every conversion above.
            this.SqlType = TypeMapper.GetSqlType(this.DataType);
        }
        /// <summary>
        /// True when the type's numeric code is at most 9 or at least 32769, except that Timestamp
        /// also needs displayLength 14 or 8; Year passes with any length. For example, Timestamp
        /// with 19 returns false, and Year with 19 returns true.
        /// </summary>
        public bool CanHoldValue(int displayLength)
        {
            return (((int)this.DataType <= 9 || (int)this.DataType >= 32769) && (this.DataType != ColumnType.Timestamp || displayLength == 14 || displayLength == 8)) || this.DataType == ColumnType.Year;
        }
        /// <summary>
        /// Maps the signed integer types to their unsigned counterparts, returns the listed
        /// non-integer types unchanged, and throws for any other type.
        /// </summary>
        private static ColumnType ToUnsigned(ColumnType type)
        {
            ColumnType result;
            switch (type)
            {
                case ColumnType.Tiny:
                    result = ColumnType.UnsignedTiny;
                    break;
                case ColumnType.Short:
                    result = ColumnType.UnsignedShort;
                    break;
                case ColumnType.Decimal:
                case ColumnType.Float:
                case ColumnType.Double:
                case ColumnType.Timestamp:
                case ColumnType.Year:
                case ColumnType.Bit:
                case ColumnType.NewDecimal:
                case ColumnType.VarString:
                case ColumnType.String:
                case ColumnType.Boolean:
                    result = type;
                    break;
                case ColumnType.LongLong:
                    result = ColumnType.UnsignedLongLong;
                    break;
                case ColumnType.Int24:
                    result = ColumnType.UnsignedInt24;
                    break;
                case ColumnType.Long:
                    result = ColumnType.UnsignedLong;
                    break;
                default:
                    throw new System.NotSupportedException("Not supported unsigned type.");
            }
            return result;
        }
        /// <summary>
        /// Each accessor tests one bit of the assignable Flags field, so later changes to Flags
        /// show up here while DataType keeps the value the constructor gave it.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNotNull()
        {
            return (this.Flags & 1) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsPrimaryKey()
        {
            return (this.Flags & 2) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsUniqueKey()
        {
            return (this.Flags & 4) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsMultipleKey()
        {
            return (this.Flags & 8) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsUnsigned()
        {
            return (this.Flags & 32) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsZeroFill()
        {
            return (this.Flags & 64) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsBinary()
        {
            return (this.Flags & 128) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsAutoIncrement()
        {
            return (this.Flags & 512) != 0;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public Type GetClrType()
        {
            switch (this.SqlType)
            {
                case MySqlType.Blob:
                    return typeof(MySqlBlob);
                case MySqlType.Decimal:
                    return typeof(MySqlDecimal);
                case MySqlType.Text:
                    return typeof(MySqlText);
                case MySqlType.Binary:
                case MySqlType.VarBinary:
                    return typeof(MySqlBinaryString);
            }
            return TypeMapper.GetClrType(this.SqlType, this.IsUnsigned(), this.MaxLength);
        }
    }
}
