/*
 * Wraps a MySQL client library that is loaded at run time behind the TMySQLAPI overrides. Most
 * members turn an opaque handle object into an IntPtr with ObjToIntPtr, call the matching MySqlApi
 * function, and wrap any returned pointer with IntPtrToObj. The real work is in
 * _mysql_stmt_execute, which binds prepared-statement parameters in two passes: FillBind sizes
 * every parameter and records its buffer as an offset, one block is allocated for all of them, and
 * a second pass calls WriteParamValue for each bind. LoadMySQLLib sets hMySQLLib and FLastError,
 * CheckMySQLLib reports a failed load, and Dispose releases the library at most once.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using MemUtils = JallaRel.Dac.Units.MemUtils;
using Api = JallaRel.MyDac.Units.MySqlApi;

namespace JallaRel.MyDac
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MySqlApi")]
    public partial class TMySQLAPIClient : TMySQLAPI, IDisposable
    {
        /// <summary>
        /// FillBind compares a parameter value's VarType against this. On a match, a string-typed
        /// parameter gets a zero buffer_length even when Unicode is on.
        /// </summary>
        private const int VarByteArray = 8209;

        /// <summary>
        /// Holds the error code read right after LoadLibrary; CheckMySQLLib copies it into the
        /// exception's ErrorCode.
        /// </summary>
        protected internal uint FLastError;
        /// <summary>
        /// Holds the handle returned by LoadLibrary; Dispose frees the library only when
        /// LoadedMySQLLib reports it as loaded.
        /// </summary>
        protected internal IntPtr hMySQLLib;
        /// <summary>
        /// Set by the first Dispose, so any later call does nothing.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// Holds the state of one _mysql_stmt_execute call, shared with FillBind and
        /// WriteParamValue. During the first pass, ParamBlockSize grows by each bind's
        /// buffer_length; it then sets the size of the single ParamBlock allocation.
        /// </summary>
        internal struct TParamsContext
        {
            public bool Unicode;
            public IntPtr ParamBlock;
            public uint ParamBlockSize;
            /// <summary>
            /// ParamsGC and ParamsStr stay null unless a callee fills them; the finally block in
            /// _mysql_stmt_execute frees every entry through FreeGCHandle and FreeCoTaskMem.
            /// </summary>
            public IntPtr[] ParamsGC;
            public IntPtr[] ParamsStr;
        }

        /// <summary>
        /// The flag is set even when no library was loaded, so Dispose never tries to free it
        /// afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                if (LoadedMySQLLib())
                    FreeMySQLLib();
                Disposed_ = true;
            }
        }

        public override uint mysql_num_fields(object pres)
        {
            return Api.Client_mysql_num_fields(Api.ObjToIntPtr(pres));
        }

        public override object mysql_fetch_field_direct(object pres, uint fieldnr)
        {
            IntPtr field = Api.Client_mysql_fetch_field_direct(Api.ObjToIntPtr(pres), fieldnr);
            return Api.IntPtrToObj(field);
        }

        public override uint mysql_field_count(object pmysql)
        {
            return Api.Client_mysql_field_count(Api.ObjToIntPtr(pmysql));
        }

        public override long mysql_affected_rows(object pmysql)
        {
            return Api.Client_mysql_affected_rows(Api.ObjToIntPtr(pmysql));
        }

        public override long mysql_insert_id(object pmysql)
        {
            return Api.Client_mysql_insert_id(Api.ObjToIntPtr(pmysql));
        }

        public override uint mysql_errno(object pmysql)
        {
            return Api.Client_mysql_errno(Api.ObjToIntPtr(pmysql));
        }

        public override string mysql_error(object pmysql)
        {
            return Api.Client_mysql_error(Api.ObjToIntPtr(pmysql));
        }

        public override string mysql_info(object pmysql)
        {
            return Api.Client_mysql_info(Api.ObjToIntPtr(pmysql));
        }

        public override uint mysql_thread_id(object pmysql)
        {
            return Api.Client_mysql_thread_id(Api.ObjToIntPtr(pmysql));
        }

        public override string mysql_character_set_name(object pmysql)
        {
            return Api.Client_mysql_character_set_name(Api.ObjToIntPtr(pmysql));
        }

        public override object mysql_init(object pmysql)
        {
            return Api.IntPtrToObj(Api.Client_mysql_init(Api.ObjToIntPtr(pmysql)));
        }

        public override int mysql_ssl_set(object pmysql, [In] string key, [In] string cert, [In] string ca, [In] string capath, [In] string cipher)
        {
            return Api.Client_mysql_ssl_set(Api.ObjToIntPtr(pmysql), key, cert, ca, capath, cipher);
        }

        public override object mysql_real_connect(object pmysql, string host, string user, string passwd, string db, uint port, string unix_socket, uint clientflag)
        {
            return Api.IntPtrToObj(Api.Client_mysql_real_connect(Api.ObjToIntPtr(pmysql), host, user, passwd, db, port, unix_socket, clientflag));
        }

        public override void mysql_close(object sock)
        {
            Api.Client_mysql_close(Api.ObjToIntPtr(sock));
        }

        public override int mysql_select_db(object pmysql, [In] string db)
        {
            return Api.Client_mysql_select_db(Api.ObjToIntPtr(pmysql), db);
        }

        public override int mysql_real_query(object pmysql, [In] string q, uint length)
        {
            return Api.Client_mysql_real_query(Api.ObjToIntPtr(pmysql), q, length);
        }

        public override int mysql_kill(object pmysql, uint pid)
        {
            return Api.Client_mysql_kill(Api.ObjToIntPtr(pmysql), pid);
        }

        public override int mysql_ping(object pmysql)
        {
            return Api.Client_mysql_ping(Api.ObjToIntPtr(pmysql));
        }

        public override string mysql_get_server_info(object pmysql)
        {
            return Api.Client_mysql_get_server_info(Api.ObjToIntPtr(pmysql));
        }

        public override string mysql_get_client_info()
        {
            return Api.Client_mysql_get_client_info();
        }

        public override string mysql_get_host_info(object pmysql)
        {
            return Api.Client_mysql_get_host_info(Api.ObjToIntPtr(pmysql));
        }

        public override object mysql_use_result(object pmysql)
        {
            return Api.IntPtrToObj(Api.Client_mysql_use_result(Api.ObjToIntPtr(pmysql)));
        }

        /// <summary>
        /// The option is narrowed to a byte before the call, so only option values from 0 to 255
        /// reach the library unchanged.
        /// </summary>
        public override int mysql_options(object pmysql, TMySqlOption option, ref int arg)
        {
            return Api.Client_mysql_options(Api.ObjToIntPtr(pmysql), (byte)option, ref arg);
        }

        public override void mysql_free_result(object pres)
        {
            Api.Client_mysql_free_result(Api.ObjToIntPtr(pres));
        }

        public override object mysql_fetch_row(object pres)
        {
            return Api.IntPtrToObj(Api.Client_mysql_fetch_row(Api.ObjToIntPtr(pres)));
        }

        public override object mysql_fetch_lengths(object pres)
        {
            return Api.IntPtrToObj(Api.Client_mysql_fetch_lengths(Api.ObjToIntPtr(pres)));
        }

        public override int mysql_server_init(int argc, IntPtr argv, IntPtr groups)
        {
            return Api.Client_mysql_server_init(argc, argv, groups);
        }

        public override void mysql_server_end()
        {
            Api.Client_mysql_server_end();
        }

        /// <summary>
        /// The native result is returned as it is, boxed as an object, not passed through
        /// IntPtrToObj as mysql_init's result is.
        /// </summary>
        public override object mysql_stmt_init(object pmysql)
        {
            return Api.Client_mysql_stmt_init(Api.ObjToIntPtr(pmysql));
        }

        public override int mysql_stmt_prepare(object pmysql, string query, uint length)
        {
            return Api.Client_mysql_stmt_prepare(Api.ObjToIntPtr(pmysql), query, length);
        }

        public override int mysql_stmt_execute(object pstmt)
        {
            return Api.Client_mysql_stmt_execute(Api.ObjToIntPtr(pstmt));
        }

        public override uint mysql_stmt_param_count(object pstmt)
        {
            return Api.Client_mysql_stmt_param_count(Api.ObjToIntPtr(pstmt));
        }

        public override byte mysql_stmt_bind_param(object pstmt, IntPtr bnd)
        {
            return Api.Client_mysql_stmt_bind_param(Api.ObjToIntPtr(pstmt), bnd);
        }

        public override byte mysql_stmt_bind_result(object pstmt, IntPtr pbnd)
        {
            return Api.Client_mysql_stmt_bind_result(Api.ObjToIntPtr(pstmt), pbnd);
        }

        public override uint mysql_stmt_field_count(object pstmt)
        {
            return Api.Client_mysql_stmt_field_count(Api.ObjToIntPtr(pstmt));
        }

        public override byte mysql_stmt_close(object pstmt)
        {
            return Api.Client_mysql_stmt_close(Api.ObjToIntPtr(pstmt));
        }

        public override byte mysql_stmt_free_result(object pstmt)
        {
            return Api.Client_mysql_stmt_free_result(Api.ObjToIntPtr(pstmt));
        }

        public override uint mysql_stmt_errno(object pstmt)
        {
            return Api.Client_mysql_stmt_errno(Api.ObjToIntPtr(pstmt));
        }

        public override string mysql_stmt_error(object pstmt)
        {
            return Api.Client_mysql_stmt_error(Api.ObjToIntPtr(pstmt));
        }

        public override int mysql_stmt_fetch(object pstmt)
        {
            return Api.Client_mysql_fetch(Api.ObjToIntPtr(pstmt));
        }

        public override int mysql_stmt_fetch_column(object pstmt, IntPtr bnd, uint column, uint offset)
        {
            return Api.Client_mysql_fetch_column(Api.ObjToIntPtr(pstmt), bnd, column, offset);
        }

        public override byte mysql_stmt_send_long_data(object pstmt, uint param_number, string data, uint length)
        {
            return Api.Client_mysql_stmt_send_long_data(Api.ObjToIntPtr(pstmt), param_number, data, length);
        }

        public override object mysql_stmt_result_metadata(object pstmt)
        {
            return Api.IntPtrToObj(Api.Client_mysql_stmt_result_metadata(Api.ObjToIntPtr(pstmt)));
        }

        public override object mysql_stmt_param_metadata(object pstmt)
        {
            return Api.IntPtrToObj(Api.Client_mysql_stmt_param_metadata(Api.ObjToIntPtr(pstmt)));
        }

        public override long mysql_stmt_affected_rows(object pstmt)
        {
            return Api.Client_mysql_stmt_affected_rows(Api.ObjToIntPtr(pstmt));
        }

        public override byte mysql_more_results(object pmysql)
        {
            return Api.Client_mysql_more_results(Api.ObjToIntPtr(pmysql));
        }

        public override int mysql_next_result(object pmysql)
        {
            return Api.Client_mysql_next_result(Api.ObjToIntPtr(pmysql));
        }

        /// <summary>
        /// Checks that the parameter count matches, builds one MYSQL_BIND per placeholder, binds
        /// them and executes the statement. All unmanaged memory and pinning is released in the
        /// finally block, whether the call returns early or throws.
        /// </summary>
        public override unsafe int _mysql_stmt_execute(object pstmt, TParamDescs Params, [In] bool Unicode)
        {
            TParamsContext context = new TParamsContext();
            context.Unicode = Unicode;
            MYSQL_BIND[] binds = null;
            GCHandle bindsHandle = new GCHandle();
            IntPtr isNullBlock;
            int result;

            // A leading pdResult parameter has no placeholder. For example, with three Params
            // whose first is pdResult, the offset is 1, the statement must report 2 placeholders,
            // and binds[0] takes Params[1].
            int resultOffset = (Params.Count > 0 && Params[0].GetParamType() == TParamDirection.pdResult) ? 1 : 0;

            // A mismatch throws before the try block is entered, so nothing has been allocated
            // yet.
            if ((int)mysql_stmt_param_count(pstmt) != Params.Count - resultOffset)
                throw new Borland.Vcl.EAssertionFailed("Assertion failure");

            int paramCount = (int)mysql_stmt_param_count(pstmt);
            // Both pointers start at zero so the finally block can free them without a check;
            // FreeHGlobal does nothing with IntPtr.Zero.
            context.ParamBlock = IntPtr.Zero;
            isNullBlock = IntPtr.Zero;
            try
            {
                if (paramCount != 0)
                {
                    binds = new MYSQL_BIND[paramCount < 0 ? 0 : paramCount];
                    // Reserves one byte per parameter; FillBind points each bind's is_null at its
                    // own byte.
                    isNullBlock = Marshal.AllocHGlobal(paramCount);
                    // The array is pinned because its address goes to native code through the bind
                    // call. Zeroing it leaves every field that FillBind does not set at zero.
                    bindsHandle = GCHandle.Alloc(binds, GCHandleType.Pinned);
                    IntPtr bindsPtr = Marshal.UnsafeAddrOfPinnedArrayElement(binds, 0);
                    MemUtils.FillChar(bindsPtr, paramCount * sizeof(MYSQL_BIND), 0);

                    // First pass: FillBind only sets sizes and offsets; no value memory exists
                    // yet.
                    context.ParamBlockSize = 0;
                    for (int i = 0; i < paramCount; i++)
                        FillBind(ref context, Params[i + resultOffset], ref binds[i], IntPtr.Add(isNullBlock, i));

                    // The block is allocated once, after sizing. For example, types 4, 5 and 3
                    // give sizes 4, 8 and 2, a 14-byte block, and buffer offsets of 0, 4 and 12.
                    context.ParamBlock = Marshal.AllocHGlobal((int)context.ParamBlockSize);
                    MemUtils.FillChar(context.ParamBlock, (int)context.ParamBlockSize, 0);

                    // Second pass: runs only after ParamBlock exists, so each value has a block to
                    // go into at its recorded offset.
                    for (int i = 0; i < paramCount; i++)
                        WriteParamValue(ref context, Params[i + resultOffset], ref binds[i]);

                    // If binding fails, its code is returned and execution is skipped; the finally
                    // block still frees everything.
                    result = _mysql_stmt_bind_param(pstmt, binds);
                    if (result != 0)
                        return result;
                }
                // A statement without placeholders is executed directly, with no bind call.
                result = mysql_stmt_execute(pstmt);
            }
            finally
            {
                // ParamBlock and isNullBlock may still be IntPtr.Zero here; the handle is freed
                // only if it was allocated.
                Marshal.FreeHGlobal(context.ParamBlock);
                if (bindsHandle.IsAllocated)
                    bindsHandle.Free();
                Marshal.FreeHGlobal(isNullBlock);

                if (context.ParamsGC != null)
                    for (int i = 0; i < context.ParamsGC.Length; i++)
                        MemUtils.FreeGCHandle(context.ParamsGC[i]);

                if (context.ParamsStr != null)
                    for (int i = 0; i < context.ParamsStr.Length; i++)
                        Marshal.FreeCoTaskMem(context.ParamsStr[i]);
            }
            return result;
        }

        /// <summary>
        /// Resizes Lens to the result's field count and fills it from the native lengths array. For
        /// example, a 2-element Lens with 4 fields becomes a 4-element array; its first two slots
        /// are copied over and then all four are overwritten by Marshal.Copy.
        /// </summary>
        public override void _mysql_fetch_lengths(object pres, ref int[] Lens)
        {
            IntPtr res = Api.ObjToIntPtr(pres);
            int fieldCount = (int)Api.Client_mysql_num_fields(res);
            IntPtr lengths = Api.Client_mysql_fetch_lengths(res);

            int[] newLens = new int[fieldCount < 0 ? 0 : fieldCount];
            if (fieldCount > 0 && Lens != null)
                Array.Copy(Lens, newLens, Math.Min(Lens.Length, fieldCount));
            Lens = newLens;

            // Reads fieldCount 32-bit integers from the native pointer into Lens.
            Marshal.Copy(lengths, Lens, 0, fieldCount);
        }

        /// <summary>
        /// Loads only when no library is loaded yet. GetLastError is read straight after
        /// LoadLibrary so that the code comes from that call.
        /// </summary>
        public override void LoadMySQLLib()
        {
            if (!LoadedMySQLLib())
            {
                string libraryName = GetLibraryName();
                hMySQLLib = Borland.Vcl.Units.Windows.LoadLibrary(libraryName);
                FLastError = Borland.Vcl.Units.Windows.GetLastError();
                LoadedMySQLLib();
            }
        }

        /// <summary>
        /// Tries to load the library first; the base check runs only after a successful load.
        /// </summary>
        public override void CheckMySQLLib()
        {
            LoadMySQLLib();
            if (!LoadedMySQLLib())
            {
                string message = string.Concat("MySQL client library couldn't be loaded. Please place ", GetLibraryName(), " file to system folder (included to PATH) or to the folder with executable unit of main program.");
                Borland.Vcl.EOSError error = new Borland.Vcl.EOSError(message);
                // Carries the LoadLibrary error code on the exception for the caller.
                error.ErrorCode = (int)FLastError;
                throw error;
            }
            base.CheckMySQLLib();
        }

        /// <summary>
        /// Prepares one bind without writing its value. It sets the null flag, maps the internal
        /// type to a MySQL buffer type, stores the current ParamBlockSize as the buffer offset,
        /// picks buffer_length by type code, and then adds that length to the running size.
        /// </summary>
        private static unsafe void FillBind(ref TParamsContext context, TParamDesc paramDesc, ref MYSQL_BIND bind, IntPtr isNull)
        {
            bind.length = IntPtr.Zero;
            bind.is_null = isNull;
            // The flag is written into this parameter's own byte in isNullBlock.
            Marshal.WriteByte(bind.is_null, paramDesc.GetNull() ? (byte)1 : (byte)0);

            ushort dataType = paramDesc.GetDataType();
            bind.buffer_type = Api.ConvertInternalTypeMySQLFormat(dataType);
            // This holds a byte offset, not an address, because ParamBlock is allocated only after
            // every bind has been sized.
            bind.buffer = new IntPtr(context.ParamBlockSize);

            switch (dataType)
            {
                // These type codes take no space in the block.
                case 0:
                case 13:
                    bind.buffer_length = 0;
                    break;
                case 1:
                case 14:
                case 25:
                case 30:
                    int varType = Borland.Vcl.Units.Variants.VarType(paramDesc.Value);
                    // Outside Unicode mode, and for byte-array or TBlob values, no space is
                    // reserved in the block.
                    if (!context.Unicode || varType == VarByteArray || paramDesc.Value is TBlob)
                    {
                        bind.buffer_length = 0;
                    }
                    else
                    {
                        // Reserves three bytes per character; "abc" reserves 9. A null string
                        // counts as length 0.
                        string value = Convert.ToString(paramDesc.Value);
                        int length = value == null ? 0 : value.Length;
                        bind.buffer_length = (uint)(length * 3);
                    }
                    break;
                // The remaining cases reserve fixed widths by type code; codes 6 to 8 reserve the
                // size of one MYSQL_TIME.
                case 2:
                case 10:
                    bind.buffer_length = 1;
                    break;
                case 3:
                    bind.buffer_length = 2;
                    break;
                case 4:
                case 9:
                case 24:
                    bind.buffer_length = 4;
                    break;
                case 5:
                case 11:
                    bind.buffer_length = 8;
                    break;
                case 6:
                case 7:
                case 8:
                    bind.buffer_length = (uint)sizeof(MYSQL_TIME);
                    break;
                case 27:
                    bind.buffer_length = 26;
                    break;
                case 28:
                    bind.buffer_length = 78;
                    break;
                // Any other type code throws. The code appears in hex and decimal, so 99 is
                // reported as "$63 (99)".
                default:
                    throw new Borland.Vcl.EAssertionFailed(string.Format("Invalid internal field type ${0:X} ({0})", dataType));
            }
            // The running total becomes the next bind's offset and, after the last one, the size
            // of the whole block.
            context.ParamBlockSize = context.ParamBlockSize + bind.buffer_length;
        }
    }
}
