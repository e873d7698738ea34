using System;
using System.Security.Cryptography;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.MySql {
    /// <summary>
    /// Lets designers expand SslOptions and serialize it as a call to its four-string constructor
    /// rather than as property assignments.
    /// </summary>
    internal class SslOptionsConverter : global::System.ComponentModel.ExpandableObjectConverter {
        public override bool CanConvertTo(ITypeDescriptorContext context,global::System.Type destinationType) {
            if (destinationType==typeof(InstanceDescriptor)) {
                return true;
                }

            return base.CanConvertTo(context,destinationType);
        }

        public override global::System.Object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,global::System.Object value,Type destinationType) {
            // A null destination type throws ArgumentException before any comparison.
            if (destinationType==null) {
                throw new ArgumentException("Invalid destination type");
                }
            
            if (destinationType==typeof(InstanceDescriptor)&&value is SslOptions) {
                SslOptions sslOptions = (SslOptions)value;

                // The argument order below must match this constructor: CipherList, CACert, Cert,
                // Key. If no such constructor exists, conversion falls through to the base class.
                ConstructorInfo constructorInfo = typeof(SslOptions).GetConstructor(new Type[] { typeof(string),typeof(string),typeof(string),typeof(string) });

                if (constructorInfo!=null)
                    return new InstanceDescriptor(constructorInfo,new object[] { sslOptions.CipherList,sslOptions.CACert,sslOptions.Cert,sslOptions.Key });
                }
            
            return base.ConvertTo(context,culture,value,destinationType);
            }
        }
    }

namespace JallaRel.MySql {
    /// <summary>
    /// All equals Schema | Data (1 | 2 = 3).
    /// </summary>
    [System.FlagsAttribute]
    public enum DumpMode : int {
        All = 3,
        Schema = 1,
        Data = 2,
    }
#if MYSQL_ENGINE_035 // its event data (dump progress) belongs to no joined class
    public delegate void MySqlDumpProgressEventHandler(object sender, MySqlDumpProgressEventArgs e);
#endif
    public delegate void MySqlErrorEventHandler(object sender, MySqlErrorEventArgs e);
    /// <summary>The code of the error a statement on a connection failed with (MySqlConnection.FatalError).</summary>
    public class MySqlErrorEventArgs : System.EventArgs {
        private readonly int errorCode;
        public MySqlErrorEventArgs(int errorCode) { this.errorCode = errorCode; }
        public int ErrorCode { get { return errorCode; } }
    }
    public delegate void MySqlInfoMessageEventHandler(object sender, MySqlInfoMessageEventArgs e);
    /// <summary>
    /// Public enum values are compiled into callers, so renumbering breaks code built against them.
    /// </summary>
    public enum MySqlProtocol : int {
        Tcp = 0,
        Pipe = 1,
        Memory = 2,
        Ssh = 3,
        Ssl = 4,
        Http = 5,
    }
    public delegate void MySqlRowUpdatedEventHandler(object sender, MySqlRowUpdatedEventArgs e);
    public delegate void MySqlRowUpdatingEventHandler(object sender, MySqlRowUpdatingEventArgs e);
    public delegate void MySqlStatementExecuteEventHandler(object sender, MySqlStatementExecuteEventArgs e);
    public enum MySqlStatementType : int {
        Unknown = 0,
        CharSet = 1,
        Clear = 2,
        Connect = 3,
        Delimiter = 4,
        Edit = 5,
        Ego = 6,
        Exit = 7,
        Go = 8,
        Help = 9,
        NoPager = 10,
        NoTee = 11,
        Pager = 12,
        Print = 13,
        Prompt = 14,
        Quit = 15,
        Rehash = 16,
        Source = 17,
        Status = 18,
        System = 19,
        Tee = 20,
        Use = 21,
        Warnings = 22,
        NoWarning = 23,
    }
    public enum MySqlType : int {
        BigInt = 1,
        Blob = 2,
        Char = 3,
        Date = 4,
        DateTime = 5,
        Decimal = 6,
        Double = 7,
        Float = 8,
        Int = 9,
        SmallInt = 10,
        Text = 11,
        Time = 12,
        TimeStamp = 13,
        TinyInt = 14,
        VarChar = 15,
        Year = 16,
        Bit = 17,
        Binary = 18,
        VarBinary = 19,
    }
#if MYSQL_ENGINE_035 // their event data (table-change check) belongs to no joined class
    public delegate void OnChangeEventHandler(object A_0, MySqlTableChangeEventArgs A_1);
    public delegate bool OnCheckEventHandler(object A_0, OnCheckEventArgs A_1);
#endif
}

namespace JallaRel.MySql {
    delegate void Invoke(string name, object value);
// The 035 engines' enums, connection factory and result readers: left out of the build with those engines
// (see the project file); 002's ConnectionDriver, ConnectionPoolManager and readers do their job.
#if MYSQL_ENGINE_035
    internal enum FieldType : int {
        Decimal = 0,
        Tiny = 1,
        Short = 2,
        Long = 3,
        Float = 4,
        Double = 5,
        Null = 6,
        Timestamp = 7,
        LongLong = 8,
        Int24 = 9,
        Date = 10,
        Time = 11,
        DateTime = 12,
        Year = 13,
        NewDate = 14,
        VarChar = 15,
        Bit = 16,
        Json = 17,
        NewDecimal = 18,
        Enum = 19,
        Set = 20,
        TinyBlob = 21,
        MediumBlob = 22,
        LongBlob = 23,
        Blob = 24,
        VarString = 25,
        String = 26,
        Geometry = 27,
        Unspecified = 28,
        Extended = 29,
    }

    internal enum ConnectionState : int {
        Closed = 0,
        Connecting = 1,
        Open = 2,
        Executing = 3,
        Fetching = 4,
    }

    /// <summary>
    /// These single-bit values match the client capability flags of the MySQL protocol.
    /// </summary>
    [System.FlagsAttribute]
    internal enum ClientFlags : int {
        None = 0,
        LongPassword = 1,
        FoundRows = 2,
        LongFlag = 4,
        ConnectWithDb = 8,
        NoSchema = 16,
        Compress = 32,
        Odbc = 64,
        LocalFiles = 128,
        IgnoreSpace = 256,
        Protocol41 = 512,
        Interactive = 1024,
    }

    internal enum ResultState : int {
        Unset = 0,
        Ready = 1,
        Sending = 2,
        Receiving = 3,
        EndOfData = 4,
        Failed = 5,
    }

    /// <summary>
    /// Values match the MySQL command bytes from COM_SLEEP (0) to COM_PROCESS_INFO (10).
    /// </summary>
    internal enum ServerCommand : int {
        Sleep = 0,
        Quit = 1,
        InitDb = 2,
        Query = 3,
        FieldList = 4,
        CreateDb = 5,
        DropDb = 6,
        Refresh = 7,
        Shutdown = 8,
        Statistics = 9,
        ProcessInfo = 10,
    }

    [System.FlagsAttribute]
    internal enum ResultOptions : int {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        Bit9 = 512,
    }

    delegate void Invoke2(string name, object value);
    internal partial class MySqlConnectionFactory : DbConnectionFactory {
        /// <summary>
        /// The constructor is private; the static constructor creates the instance.
        /// </summary>
        MySqlConnectionFactory() {
        }

        /// <summary>
        /// previous is ignored, so each call parses the connection string again.
        /// </summary>
        protected override ConnectionOptionsBase CreateConnection(string connectionString, ConnectionOptionsBase previous) {
            return new MySqlConnectionOptions(connectionString);
        }

        /// <summary>
        /// With pooling off, this returns null pool options. Sizes and lifetime come from the
        /// connection string, and the other arguments are fixed.
        /// </summary>
        protected override DbConnectionPoolOptions GetPoolOptions(ConnectionOptionsBase connectionOptions) {
            MySqlConnectionOptions options = (MySqlConnectionOptions)connectionOptions;
            if (options.Pooling) {
                return new DbConnectionPoolOptions(
                    false, 
                    options.MinPoolSize, 
                    options.MaxPoolSize, 
                    30, 
                    options.ConnectionLifetime, 
                    false, 
                    true);
            }
            return null;
        }

        public override DbProviderFactory ProviderFactory {
            get {
                return MySqlDirectFactory.Instance;
            }
        }

        protected override DbMetaDataFactory CreateMetaDataFactory(DbConnectionInternal connection) {
            return new ServerMetaDataFactory(connection.ServerVersion, connection.ServerVersionNormalized);
        }

        protected override DbConnectionInternal CreateInternalConnection(ConnectionOptionsBase options, object poolGroupProviderInfo, DbConnectionBase owningConnection) {
            return new MySqlInternalConnection((MySqlConnectionOptions)options);
        }

        /// <summary>
        /// When t() returns zero, the connection is pinged. The check repeats under the lock on
        /// ame, so Ping runs only if the condition still holds. Any other value counts as alive
        /// without a round trip.
        /// </summary>
        protected internal override bool IsConnectionAlive(DbConnectionInternal connection) {
            MySqlInternalConnection internalConnection = (MySqlInternalConnection)connection;
            if (internalConnection.Session.t()==0) {
                lock(internalConnection.Session.ame) {
                    if (internalConnection.Session.t()==0)
                        return internalConnection.Ping();
                    else
                        return true;
                }
            }
            else
                return true;
        }

        static MySqlConnectionFactory() {
            agd = new MySqlConnectionFactory();
        }
    }

    internal class BufferedResult : NativeResultReader {
        public BufferedResult(nint result, ConnectionBase owner)
            : base(result, owner, ReadFields(result)) {
        }

        /// <summary>
        /// A zero handle yields null metadata.
        /// </summary>
        private static ColumnMetadata[] ReadFields(nint result) {
            if (result == IntPtr.Zero)
                return null;
            nint fieldsPointer = NativeMethods.DirectNativeMethods.mysql_fetch_fields(result);
            string clientInfo = NativeMethods.DirectNativeMethods.mysql_get_client_info();
            int fieldCount = NativeMethods.DirectNativeMethods.mysql_num_fields(result);
            return NativeResultReader.ReadFieldInfo(fieldCount, fieldsPointer, clientInfo, (int[])null);
        }

        /// <summary>
        /// Handles are zeroed after the free so the reader no longer refers to the released result.
        /// </summary>
        public override void Dispose() {
            NativeMethods.DirectNativeMethods.mysql_free_result(nativeHandle);
            nativeHandle = IntPtr.Zero;
            connectionHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Clearing isClosed lets reading resume after the end was reached.
        /// </summary>
        public override void SeekRow(int row) {
            NativeMethods.DirectNativeMethods.mysql_data_seek(nativeHandle, row);
            isClosed = false;
        }

        /// <summary>
        /// Returns true with a null row at the end, and false when a row was produced.
        /// </summary>
        public override bool TryReadRow2(out byte[] row) {
            row = null;
            if (isClosed)
                return true;
            nint mysqlResult = nativeHandle;
            nint fieldData = NativeMethods.DirectNativeMethods.mysql_fetch_row(mysqlResult);
            // A null row pointer closes the reader and sets EndOfData. Later calls return true
            // without calling the library.
            if (fieldData == IntPtr.Zero) {
                isClosed = true;
                connection.a(ResultState.EndOfData);
                return true;
            }
            int fieldCount = NativeMethods.DirectNativeMethods.mysql_num_fields(mysqlResult);
            nint fieldLength = NativeMethods.DirectNativeMethods.mysql_fetch_lengths(mysqlResult);
            row = this.CopyRow(fieldCount, fieldData, fieldLength);
            return false;
        }

        /// <summary>
        /// Copies the row as one block, from the lowest non-null field pointer to the end of the
        /// field with the highest pointer. This depends on the fields lying in one native block.
        /// Pointers are read at pointer size, lengths as 32-bit integers. Example: pointers 1000, 0 and 1010
        /// with lengths 10, 0 and 5 give a 15-byte buffer and offsets 0, -1 and 10.
        /// </summary>
        byte[] CopyRow(int fieldCount, nint rowData, nint rowLengths) {
            long[] pointers = new long[(uint)fieldCount];
            int[] lengths = new int[(uint)fieldCount];
            for (int p = 0; p < fieldCount; p++)
                pointers[p] = System.Runtime.InteropServices.Marshal.ReadIntPtr(rowData, p * IntPtr.Size).ToInt64();
            System.Runtime.InteropServices.Marshal.Copy(rowLengths, lengths, 0, fieldCount);
            byte[] buffer;
            int i;
            long start = -1;
            int index;
            for (index = 0; index < fieldCount; index++) {
                // Finds the lowest non-zero pointer. It stays -1 while every field is NULL.
                if (pointers[index] != 0 && (pointers[index] < start || start == -1))
                    start = pointers[index];
            }

            long last = 0;
            int lastLength = 0;
            for (i = 0; i < fieldCount; i++) {
                // The field with the highest pointer ends the block, so its length sets the copy
                // size.
                if (pointers[i] > last) {
                    last = pointers[i];
                    lastLength = lengths[i];
                }
            }

            // A row made only of NULL fields yields a null buffer.
            if (start > 0) {
                int size = (int)(last + lastLength - start);
                buffer = new byte[(uint)size];
                System.Runtime.InteropServices.Marshal.Copy(new IntPtr(start), buffer, 0, size);
            }
            else
                buffer = null;
            // paramLengths receives the offset into the buffer (-1 for NULL) and paramOffsets
            // receives the byte length.
            for (int i2 = 0; i2 < fieldCount; i2++) {
                paramLengths[i2] = ((pointers[i2] == 0) ? (-1) : (int)(pointers[i2] - start));
                paramOffsets[i2] = lengths[i2];
            }

            return buffer;
        }

        public override int Position {
            get {
                return (int)NativeMethods.DirectNativeMethods.mysql_num_rows(nativeHandle);
            }
        }

        public override bool HasMoreRows {
            get {
                return NativeMethods.DirectNativeMethods.mysql_eof(nativeHandle)!=0;
            }
        }

        /// <summary>
        /// mysql_field_count is called on the connection handle, so it reflects the connection's
        /// latest statement.
        /// </summary>
        public override int RowLength {
            get {
                return NativeMethods.DirectNativeMethods.mysql_field_count(connectionHandle);
            }
        }
    }

    internal partial class PreparedResult : BufferedResult {
        /// <summary>
        /// Swaps k, l, m and h to al, am, an and ak. BuildBindBuffer swaps them back for the native
        /// bind, so both switches must list the same pairs.
        /// </summary>
        public PreparedResult(nint result, ConnectionBase owner, nint statement, int bindSize)
            : base(result, owner) {
            this.alf = statement;
            this.alg = bindSize;
            if (fields!=null) {
                for (int i = 0; i < fields.Length; i++) {
                    switch (fields[i].DataType) {
                        case ColumnType.k:
                            fields[i].DataType = ColumnType.al;
                            break;
                        case ColumnType.l:
                            fields[i].DataType = ColumnType.am;
                            break;
                        case ColumnType.m:
                            fields[i].DataType = ColumnType.an;
                            break;
                        case ColumnType.h:
                            fields[i].DataType = ColumnType.ak;
                            break;
                    }
                }
            }
        }

        public override bool TryReadRow2(out byte[] row) {
            row = null;
            if (isClosed)
                return true;
            // Status 1 throws the statement's error and status 100 ends the rows. Any other status
            // is read as a row.
            int status = NativeMethods.DirectNativeMethods.d(alf, alg < 56);
            if (status == 1)
                throw new MySqlException(
                    NativeMethods.DirectNativeMethods.mysql_stmt_errno(alf),
                    NativeMethods.DirectNativeMethods.mysql_stmt_error(alf));
            if (status == 100) {
                isClosed = true;
                connection.a(ResultState.EndOfData);
                return true;
            }
            else {
                // The row is the pinned buffer itself, not a copy. The next fetch writes into the
                // same array.
                row = alh;
                this.ReadColumnOffsets();
                return false;
            }
        }

        /// <summary>
        /// The pin is released before the statement result is freed. A non-zero return throws and
        /// leaves both handles set.
        /// </summary>
        public override void Dispose() {
            this.ReleaseBuffer();
            if (NativeMethods.DirectNativeMethods.mysql_stmt_free_result(alf)!=0)
                DirectConnection.ThrowLastError(connectionHandle);
            nativeHandle = IntPtr.Zero;
            connectionHandle = IntPtr.Zero;
        }

        public override void SeekRow(int row) {
            NativeMethods.DirectNativeMethods.mysql_stmt_data_seek(alf, row);
            isClosed = false;
        }

        public override int Position {
            get {
                return (int)NativeMethods.DirectNativeMethods.mysql_stmt_num_rows(alf);
            }
        }

        public override int StatementFieldCount {
            get {
                return NativeMethods.DirectNativeMethods.mysql_stmt_field_count(alf);
            }
        }

        /// <summary>
        /// The array reference is cleared only when a pin was held.
        /// </summary>
        void ReleaseBuffer() {
            if (alh!=null) {
                if (ali.IsAllocated) {
                    ali.Free();
                    alh = null;
                }
            }
        }

        /// <summary>
        /// Rebinds after the base class records the layout, and an empty layout skips binding. A
        /// non-zero result throws the connection's last error.
        /// </summary>
        public override void SetParameterLayout(int[] lengths, int[] offsets) {
            base.SetParameterLayout(lengths, offsets);
            if (lengths.Length>0) {
                if (NativeMethods.DirectNativeMethods.a(alf, BuildBindBuffer(), alg < 56)!=0)
                    DirectConnection.ThrowLastError(connectionHandle);
            }
        }

        /// <summary>
        /// Builds one native bind entry of alg bytes per column and sizes the pinned data buffer.
        /// Each column gets a slot holding an 8-byte header followed by its data: the length word
        /// is at +0 and the null word at +4. e records where each data part starts. Example:
        /// columns of 4 and 255 bytes need 12 + 263 = 275 bytes, with data at offsets 8 and 20.
        /// </summary>
        byte[] BuildBindBuffer() {
            ColumnMetadata[] columns = fields;
            int count = ((columns == null) ? 0 : columns.Length);
            int[] dataOffsets = (this.e = new int[(uint)count]);
            int[] sizes = new int[(uint)count];
            byte[] binds = new byte[(uint)unchecked(count * alg)];
            int total = 0;
            int size;
            ColumnType columnType;
            int i;
            for (int j = 0; j < count; j++) {
                size = 0;
                columnType = columns[j].DataType;
                // Fixed-width types get their exact byte size. Type a gets 255 bytes and the eight
                // types listed below get 36.
                switch (columnType) {
                    case ColumnType.b:
                    case ColumnType.ab:
                        size = 1;
                        break;
                    case ColumnType.c:
                    case ColumnType.n:
                    case ColumnType.ac:
                        size = 2;
                        break;
                    case ColumnType.d:
                    case ColumnType.j:
                    case ColumnType.ae:
                        size = 4;
                        break;
                    case ColumnType.i:
                    case ColumnType.af:
                        size = 8;
                        break;
                    case ColumnType.e:
                        size = 4;
                        break;
                    case ColumnType.f:
                        size = 8;
                        break;
                    case ColumnType.a:
                        size = 255;
                        break;
                    case ColumnType.h:
                    case ColumnType.k:
                    case ColumnType.l:
                    case ColumnType.m:
                    case ColumnType.ak:
                    case ColumnType.al:
                    case ColumnType.am:
                    case ColumnType.an:
                        size = 36;
                        break;
                    default:
                        // A variable-width column takes its reported maximum length when that is 1
                        // to 65535 bytes; otherwise it gets a 65536-byte slot.
                        if (columns[j].MaxLength>0 && columns[j].MaxLength<65536)
                            size = columns[j].MaxLength;
                        else
                            size = 65536;
                        break;
                }

                sizes[j] = size;
                // Each slot adds 8 bytes for the length and null words.
                total += size + 8;
            }

            // The buffer is reallocated and pinned only when the total size changes. An unchanged
            // size reuses the pinned array at the same address.
            if (alh==null || alh.Length!=total) {
                this.ReleaseBuffer();
                alh = new byte[(uint)total];
                ali = System.Runtime.InteropServices.GCHandle.Alloc(alh, System.Runtime.InteropServices.GCHandleType.Pinned);
            }

            int address = ali.AddrOfPinnedObject().ToInt32();
            int bindOffset = 0;
            int dataOffset = 0;
            for (i = 0; i < count; i++) {
                int columnSize = sizes[i];
                int shift = 0;
                // Entry +0, +4 and +8 point at the slot's length word, null word and data.
                // ReadColumnOffsets reads back the same layout.
                WriteInt32(binds, bindOffset, address);
                WriteInt32(binds, bindOffset + 4, address + 4);
                WriteInt32(binds, bindOffset + 8, address + 8);
                // From an entry size of 60, a zero word is written at +12 and every later field
                // moves by 4.
                if (alg >= 60) {
                    shift = 4;
                    WriteInt32(binds, bindOffset + 8 + shift, 0);
                }

                ColumnType bindType = columns[i].DataType;
                columnType = bindType;
                switch (columnType) {
                    case ColumnType.n:
                        bindType = ColumnType.ac;
                        break;
                    case ColumnType.j:
                        bindType = ColumnType.d;
                        break;
                    case ColumnType.a:
                        bindType = ColumnType.y;
                        break;
                    case ColumnType.ai:
                        bindType = ColumnType.z;
                        break;
                    case ColumnType.aj:
                        bindType = ColumnType.y;
                        break;
                    case ColumnType.ag:
                        bindType = ColumnType.x;
                        break;
                    case ColumnType.al:
                        bindType = ColumnType.k;
                        break;
                    case ColumnType.an:
                        bindType = ColumnType.m;
                        break;
                    case ColumnType.am:
                        bindType = ColumnType.l;
                        break;
                    case ColumnType.ak:
                        bindType = ColumnType.h;
                        break;
                }

                if (columns[i].IsUnsigned) {
                    NativeResultReader.NormalizeType(ref bindType);
                }

                // The type goes at +12 and the slot size at +16, both shifted by 4 for entries of
                // 60 bytes and up.
                WriteInt32(binds, bindOffset + 12 + shift, (int)bindType);
                WriteInt32(binds, bindOffset + 16 + shift, columnSize);
                // Entries of 56 bytes and up also carry a byte for unsigned and a byte set when
                // the column may be NULL. With 60 or more these sit 5 bytes further on, at +45 and
                // +47.
                if (alg >= 56) {
                    shift = ((alg < 60) ? 0 : 5);
                    binds[bindOffset + 40 + shift] = (byte)(columns[i].IsUnsigned ? 1 : 0);
                    binds[bindOffset + 42 + shift] = (byte)(columns[i].IsNotNull ? 0 : 1);
                }

                // The length word starts as the slot size. Data begins 8 bytes after the slot
                // start.
                WriteInt32(alh, dataOffset, columnSize);
                dataOffsets[i] = dataOffset + 8;
                bindOffset += alg;
                columnSize += 8;
                dataOffset += columnSize;
                address += columnSize;
            }

            return binds;
        }

        /// <summary>
        /// Writes little-endian on every platform, whatever BitConverter uses.
        /// </summary>
        static void WriteInt32(byte[] buffer, int offset, int value) {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        /// <summary>
        /// Runs after each row fetch. A non-zero null word gives -1. Otherwise paramLengths gets
        /// the data offset and paramOffsets gets the length word.
        /// </summary>
        void ReadColumnOffsets() {
            for (int i = 0; i < fields.Length; i++) {
                int offset = this.e[i];
                int length = BitConverter.ToInt32(alh, offset - 8);
                int isNull = BitConverter.ToInt32(alh, offset - 4);
                paramLengths[i] = ((isNull == 0) ? offset : (-1));
                paramOffsets[i] = length;
            }
        }
    }

    internal class StreamedResult : NativeResultReader {
        public StreamedResult(nint result, ConnectionBase owner)
            : base(result, owner, ReadFields(result)) {
        }

        protected static ColumnMetadata[] ReadFields(nint result) {
            if (result == IntPtr.Zero)
                return null;
            nint fieldsPointer = NativeMethods.EmbeddedNativeMethods.mysql_fetch_fields(result);
            string clientInfo = NativeMethods.EmbeddedNativeMethods.mysql_get_client_info();
            int fieldCount = NativeMethods.EmbeddedNativeMethods.mysql_num_fields(result);
            return NativeResultReader.ReadFieldInfo(fieldCount, fieldsPointer, clientInfo, (int[])null);
        }

        public override void Dispose() {
            NativeMethods.EmbeddedNativeMethods.mysql_free_result(nativeHandle);
            nativeHandle = IntPtr.Zero;
            connectionHandle = IntPtr.Zero;
        }

        public override void SeekRow(int row) {
            NativeMethods.EmbeddedNativeMethods.mysql_data_seek(nativeHandle, row);
            isClosed = false;
        }

        public override bool TryReadRow3(out byte[] row) {
            row = null;
            if (isClosed)
                return true;
            nint mysqlResult = nativeHandle;
            nint fieldData = NativeMethods.EmbeddedNativeMethods.mysql_fetch_row(mysqlResult);
            if (fieldData == IntPtr.Zero) {
                isClosed = true;
                connection.a(ResultState.EndOfData);
                return true;
            }
            int fieldCount = NativeMethods.EmbeddedNativeMethods.mysql_num_fields(mysqlResult);
            nint fieldLength = NativeMethods.EmbeddedNativeMethods.mysql_fetch_lengths(mysqlResult);
            row = this.CopyRow(fieldCount, fieldData, fieldLength);
            return false;
        }

        /// <summary>
        /// Packs fields back to back in column order. A NULL field gets offset -1 but still adds
        /// its reported length. Example: lengths 3, 0 (NULL) and 4 give offsets 0, -1 and 3 and a
        /// 7-byte buffer. An all-NULL row yields an empty array, not null.
        /// </summary>
        byte[] CopyRow(int fieldCount, nint rowData, nint rowLengths) {
            long[] pointers = new long[(uint)fieldCount];
            int[] lengths = new int[(uint)fieldCount];
            for (int p = 0; p < fieldCount; p++)
                pointers[p] = System.Runtime.InteropServices.Marshal.ReadIntPtr(rowData, p * IntPtr.Size).ToInt64();
            System.Runtime.InteropServices.Marshal.Copy(rowLengths, lengths, 0, fieldCount);
            byte[] buffer;
            int i;
            int total = 0;
            for (i = 0; i < fieldCount; i++) {
                int length = lengths[i];
                if (pointers[i] == 0)
                    paramLengths[i] = -1;
                else
                    paramLengths[i] = total;
                paramOffsets[i] = length;
                total += length;
            }

            buffer = new byte[(uint)total];
            for (int i2 = 0; i2 < fieldCount; i2++) {
                // Each non-NULL field is copied on its own, so fields need not be adjacent in
                // native memory.
                if (pointers[i2] != 0 && paramLengths[i2] != -1)
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(pointers[i2]), buffer, paramLengths[i2], paramOffsets[i2]);
            }

            return buffer;
        }

        public override int Position {
            get {
                return (int)NativeMethods.EmbeddedNativeMethods.mysql_num_rows(nativeHandle);
            }
        }

        public override bool HasMoreRows {
            get {
                return NativeMethods.EmbeddedNativeMethods.mysql_eof(nativeHandle)!=0;
            }
        }

        public override int RowLength {
            get {
                return NativeMethods.EmbeddedNativeMethods.mysql_field_count(connectionHandle);
            }
        }
    }

#endif
}
