/*
 * Defines the base for readers that walk the rows of one result set. It holds the column metadata,
 * the connection and optional per-parameter length and offset arrays, and leaves row access,
 * seeking and disposal to subclasses. NativeResultReader adds handles from a native client library
 * and two helpers. One marshals an array of native field structures into ColumnMetadata, with the
 * structure layout picked by server version; the other maps unsigned column types to signed ones.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.MySql
{
	/// <summary>
	/// 结果集的抽象, 用于读取服务器返回的行
	/// </summary>
	internal abstract class ResultReader : IDisposable
    {
        /// <summary>
        /// 列描述
        /// </summary>
        protected ColumnMetadata[] fields;

        /// <summary>
        /// 每个参数的存储长度
        /// </summary>
        protected int[] paramLengths;

        /// <summary>
        /// 每个参数的存储起始位
        /// </summary>
        protected int[] paramOffsets;

        /// <summary>
        /// Fixed at construction, either from the length of the fields array (0 when it is null) or
        /// from the count passed in; SetFields does not change it.
        /// </summary>
        public readonly int FieldCount;

        /// <summary>
        /// 该结果集所属的连接
        /// </summary>
        protected ServerConnection connection;

        protected bool isClosed;
        
		public abstract void Dispose();
		public abstract void Seek(int position);
        public abstract bool TryReadRow(out byte[] row);

        public abstract int Position { get; }
        public abstract bool HasMoreRows { get; }
        public abstract int RowLength { get; }
		
        #region 构造
        protected ResultReader(ColumnMetadata[] fields, ServerConnection connection)
        {
            this.fields = fields;
            FieldCount = this.fields == null ? 0 : this.fields.Length;
            this.connection = connection;
        }

        protected ResultReader(int fieldCount, ServerConnection connection)
        {
            // This constructor leaves fields null until SetFields is called.
            this.FieldCount = fieldCount;
            this.connection = connection;
        }
        #endregion
        
		#region 对外开放的数据
        public virtual void SetParameterLayout(int[] lengths, int[] offsets)
        {
            // Stores the arrays as given, and subclasses may override this.
            paramLengths = lengths;
            paramOffsets = offsets;
        }
        
        public ColumnMetadata[] Fields
        {
            get
            {
                return fields;	// 返回结果集的字段描述信息
            }
        }

        public void SetFields(ColumnMetadata[] fields)
        {
            this.fields = fields;
        }
		#endregion
	}

    /// <summary>
    /// 通过本地客户端库读取的结果集
    /// </summary>
    internal abstract class NativeResultReader : ResultReader
    {
        protected IntPtr nativeHandle = IntPtr.Zero;
        protected IntPtr connectionHandle = IntPtr.Zero;

        protected NativeResultReader(IntPtr handle, ConnectionBase connection, ColumnMetadata[] fields)
            : base(fields, (ServerConnection)connection)
        {
            // The connection is cast to ServerConnection for the base class, so any other
            // ConnectionBase throws InvalidCastException; its handle is captured once here.
            nativeHandle = handle;
            connectionHandle = connection.Handle;
        }

        /// <summary>
        /// 按服务器版本读取本地字段描述
        /// </summary>
        protected static ColumnMetadata[] ReadFieldInfo(int count, IntPtr fieldPtr, string serverVersion, int[] maxLengths)
        {
            // The native fields lie back to back in memory, so each struct is marshalled from
            // fieldPtr and the pointer is advanced by that struct's size. The layout is picked by
            // comparing TypeMapper's version number against fixed thresholds, and count must match
            // the number of structs at fieldPtr.
            ColumnMetadata[] fields = new ColumnMetadata[count];
            int version = TypeMapper.GetVersionNumber(serverVersion);
            if (version < 40000)
            {
                for (int i = 0; i < count; i++)
                {
                    ColumnDefinitionV4 def = (ColumnDefinitionV4)Marshal.PtrToStructure(fieldPtr, typeof(ColumnDefinitionV4));
                    fields[i] = def.ToMetadata();
                    fieldPtr = (IntPtr)((long)fieldPtr + Marshal.SizeOf(def));
                }
            }
            else if (version < 40100)
            {
                for (int i = 0; i < count; i++)
                {
                    ColumnDefinitionV3 def = (ColumnDefinitionV3)Marshal.PtrToStructure(fieldPtr, typeof(ColumnDefinitionV3));
                    fields[i] = def.ToMetadata();
                    fieldPtr = (IntPtr)((long)fieldPtr + Marshal.SizeOf(def));
                }
            }
            else if (version < 40101)
            {
                for (int i = 0; i < count; i++)
                {
                    ColumnDefinitionV6 def = (ColumnDefinitionV6)Marshal.PtrToStructure(fieldPtr, typeof(ColumnDefinitionV6));
                    fields[i] = def.ToMetadata();
                    fieldPtr = (IntPtr)((long)fieldPtr + Marshal.SizeOf(def));
                }
            }
            else if (version < 50100)
            {
                for (int i = 0; i < count; i++)
                {
                    ColumnDefinitionC def = (ColumnDefinitionC)Marshal.PtrToStructure(fieldPtr, typeof(ColumnDefinitionC));
                    fields[i] = def.ToMetadata();
                    // Only the two newest layouts supply MaxLength. A maxLengths array, when
                    // given, needs room for count items, and lengths beyond int.MaxValue are
                    // stored as -1.
                    if (maxLengths != null)
                    {
                        maxLengths[i] = def.MaxLength > int.MaxValue ? -1 : (int)def.MaxLength;
                    }
                    fieldPtr = (IntPtr)((long)fieldPtr + Marshal.SizeOf(def));
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    ColumnDefinitionN def = (ColumnDefinitionN)Marshal.PtrToStructure(fieldPtr, typeof(ColumnDefinitionN));
                    fields[i] = def.ToMetadata();
                    if (maxLengths != null)
                    {
                        maxLengths[i] = def.MaxLength > int.MaxValue ? -1 : (int)def.MaxLength;
                    }
                    fieldPtr = (IntPtr)((long)fieldPtr + Marshal.SizeOf(def));
                }
            }
            return fields;
        }

        /// <summary>
        /// 把无符号类型换为对应的有符号类型
        /// </summary>
        protected static ColumnType NormalizeType(ref ColumnType type)
        {
            // The signed types listed first come back unchanged, each unsigned integer type maps
            // to its signed counterpart, and anything else throws NotSupportedException; the ref
            // argument itself is never modified.
            switch (type)
            {
                case ColumnType.Decimal:
                case ColumnType.Float:
                case ColumnType.Double:
                case ColumnType.Timestamp:
                case ColumnType.Year:
                case ColumnType.NewDecimal:
                case ColumnType.String:
                    return type;
                case ColumnType.UnsignedLong:
                    return ColumnType.Long;
                case ColumnType.UnsignedTiny:
                    return ColumnType.Tiny;
                case ColumnType.UnsignedShort:
                    return ColumnType.Short;
                case ColumnType.UnsignedLongLong:
                    return ColumnType.LongLong;
                case ColumnType.UnsignedInt24:
                    return ColumnType.Int24;
                default:
                    throw new NotSupportedException("Not supported unsigned type.");
            }
        }
    }
}
