/*
 * Routes each MySQL client API call to the embedded-server entry points in the MySqlApi unit,
 * converting the object handles this API passes around into native pointers and back. Most members
 * are one-line forwards. The stateful part is LoadMySQLLib: it loads the library through the base
 * class, builds C-style argv and groups arrays from Params, and starts the embedded server with
 * mysql_server_init. FCurrentParams records the parameter text of the last successful start, and a
 * later LoadMySQLLib with different text first runs FreeMySQLLib, which ends the server when
 * FServerInited is set and unloads the library, so the server restarts with the new settings.
 * Dispose frees the parameter list the instance owns.
 */
namespace JallaRel.MyDac {
    
    
    /// <summary>
    /// Emb version of MySQL API
    ///  
    /// </summary>
    [global::Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MySqlApi")]
    public partial class TMySQLAPIEmbedded : TMySQLAPIClient {
        
        /// <summary>
        /// Parameters of embedded server
        ///  
        /// </summary>
        protected internal global::Borland.Vcl.TStrings FParams;
        
        /// <summary>
        /// Used for determination of need for restart MySQL library
        ///  
        /// </summary>
        protected internal string FCurrentParams;
        
        /// <summary>
        /// Set once mysql_server_init has returned inside LoadMySQLLib, whatever code it returned.
        /// FreeMySQLLib clears it just before calling mysql_server_end, so that end call runs at
        /// most once per start.
        /// </summary>
        protected internal bool FServerInited;
        
        /// <summary>
        /// Copies the given lines into the list this instance already owns instead of replacing the
        /// reference, so FParams stays the object freed in Dispose and the caller keeps its own
        /// list.
        /// </summary>
        protected internal void SetParams(global::Borland.Vcl.TStrings Value) {
            this.FParams.Assign(Value);
        }
        
        public TMySQLAPIEmbedded() {
            // The list is created here and owned for the life of the instance; both Params and the
            // server start read from it.
            this.FParams = new Borland.Vcl.TStringList();
        }
        
        /// <summary>
        /// Disposed_ guards the body so a second Dispose does nothing; the parameter list is
        /// released before the base class does its own cleanup.
        /// </summary>
        public override void Dispose() {
            if (!this.Disposed_) {
                this.FParams.Free();
                base.Dispose();
                this.Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Like most members below, a direct forward: the handle arrives as object, ObjToIntPtr
        /// turns it into the native pointer, and the embedded entry point's result is returned
        /// unchanged.
        /// </summary>
        public override uint mysql_num_fields(object pres) {
            uint _result_mysql_num_fields;
            _result_mysql_num_fields = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_num_fields(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres));
            return _result_mysql_num_fields;
        }
        
        /// <summary>
        /// Pointer results go the other way through IntPtrToObj, so callers get the field
        /// descriptor as an object handle they can pass back into other members of this API.
        /// </summary>
        public override object mysql_fetch_field_direct(object pres, uint fieldnr) {
            object _result_mysql_fetch_field_direct;
            _result_mysql_fetch_field_direct = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch_field_direct(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres), fieldnr));
            return _result_mysql_fetch_field_direct;
        }
        
        public override uint mysql_field_count(object pmysql) {
            uint _result_mysql_field_count;
            _result_mysql_field_count = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_field_count(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_field_count;
        }
        
        public override long mysql_affected_rows(object pmysql) {
            long _result_mysql_affected_rows;
            _result_mysql_affected_rows = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_affected_rows(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_affected_rows;
        }
        
        public override long mysql_insert_id(object pmysql) {
            long _result_mysql_insert_id;
            _result_mysql_insert_id = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_insert_id(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_insert_id;
        }
        
        public override uint mysql_errno(object pmysql) {
            uint _result_mysql_errno;
            _result_mysql_errno = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_errno(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_errno;
        }
        
        public override string mysql_error(object pmysql) {
            string _result_mysql_error;
            _result_mysql_error = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_error(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_error;
        }
        
        public override string mysql_info(object pmysql) {
            string _result_mysql_info;
            _result_mysql_info = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_info(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_info;
        }
        
        public override uint mysql_thread_id(object pmysql) {
            uint _result_mysql_thread_id;
            _result_mysql_thread_id = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_thread_id(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_thread_id;
        }
        
        public override string mysql_character_set_name(object pmysql) {
            string _result_mysql_character_set_name;
            _result_mysql_character_set_name = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_character_set_name(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_character_set_name;
        }
        
        /// <summary>
        /// Pointer in and pointer out: the native handle returned by the embedded init is wrapped
        /// as an object, and that object is what the connect, query and option members later expect
        /// as pmysql.
        /// </summary>
        public override object mysql_init(object pmysql) {
            object _result_mysql_init;
            _result_mysql_init = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_init(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql)));
            return _result_mysql_init;
        }
        
        public override int mysql_ssl_set(object pmysql, [global::System.Runtime.InteropServices.In()] string key, [global::System.Runtime.InteropServices.In()] string cert, [global::System.Runtime.InteropServices.In()] string ca, [global::System.Runtime.InteropServices.In()] string capath, [global::System.Runtime.InteropServices.In()] string cipher) {
            int _result_mysql_ssl_set;
            _result_mysql_ssl_set = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_ssl_set(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), key, cert, ca, capath, cipher);
            return _result_mysql_ssl_set;
        }
        
        /// <summary>
        /// The native connect result is wrapped by IntPtrToObj; host, credentials, port, socket and
        /// client flag pass straight through.
        /// </summary>
        public override object mysql_real_connect(object pmysql, string host, string user, string passwd, string db, uint port, string unix_socket, uint clientflag) {
            object _result_mysql_real_connect;
            _result_mysql_real_connect = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_real_connect(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), host, user, passwd, db, port, unix_socket, clientflag));
            return _result_mysql_real_connect;
        }
        
        /// <summary>
        /// Returns nothing; the handle object is converted and passed on, and this wrapper keeps no
        /// reference to it afterwards.
        /// </summary>
        public override void mysql_close(object sock) {
            global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_close(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(sock));
        }
        
        public override int mysql_select_db(object pmysql, [global::System.Runtime.InteropServices.In()] string db) {
            int _result_mysql_select_db;
            _result_mysql_select_db = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_select_db(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), db);
            return _result_mysql_select_db;
        }
        
        public override int mysql_real_query(object pmysql, [global::System.Runtime.InteropServices.In()] string q, uint length) {
            int _result_mysql_real_query;
            _result_mysql_real_query = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_real_query(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), q, length);
            return _result_mysql_real_query;
        }
        
        public override int mysql_kill(object pmysql, uint pid) {
            int _result_mysql_kill;
            _result_mysql_kill = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_kill(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), pid);
            return _result_mysql_kill;
        }
        
        public override int mysql_ping(object pmysql) {
            int _result_mysql_ping;
            _result_mysql_ping = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_ping(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_ping;
        }
        
        public override string mysql_get_server_info(object pmysql) {
            string _result_mysql_get_server_info;
            _result_mysql_get_server_info = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_get_server_info(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_get_server_info;
        }
        
        public override string mysql_get_client_info() {
            string _result_mysql_get_client_info;
            _result_mysql_get_client_info = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_get_client_info();
            return _result_mysql_get_client_info;
        }
        
        public override string mysql_get_host_info(object pmysql) {
            string _result_mysql_get_host_info;
            _result_mysql_get_host_info = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_get_host_info(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_get_host_info;
        }
        
        /// <summary>
        /// Returns the result handle for row-by-row reading; rows are then pulled with
        /// mysql_fetch_row and the handle is released with mysql_free_result.
        /// </summary>
        public override object mysql_use_result(object pmysql) {
            object _result_mysql_use_result;
            _result_mysql_use_result = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_use_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql)));
            return _result_mysql_use_result;
        }
        
        /// <summary>
        /// The option enum is narrowed to a byte before the native call, and arg is passed by
        /// reference, so the native side works on the caller's int.
        /// </summary>
        public override int mysql_options(object pmysql, TMySqlOption option, ref int arg) {
            int _result_mysql_options;
            _result_mysql_options = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_options(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), ((byte)(option)), ref arg);
            return _result_mysql_options;
        }
        
        public override void mysql_free_result(object pres) {
            global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_free_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres));
        }
        
        /// <summary>
        /// Each call returns the next row as a wrapped pointer; its per-column byte lengths come
        /// from mysql_fetch_lengths or, as managed ints, from _mysql_fetch_lengths.
        /// </summary>
        public override object mysql_fetch_row(object pres) {
            object _result_mysql_fetch_row;
            _result_mysql_fetch_row = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch_row(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres)));
            return _result_mysql_fetch_row;
        }
        
        public override object mysql_fetch_lengths(object pres) {
            object _result_mysql_fetch_lengths;
            _result_mysql_fetch_lengths = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch_lengths(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres)));
            return _result_mysql_fetch_lengths;
        }
        
        /// <summary>
        /// LoadMySQLLib calls this with the argv and groups arrays it builds; argc counts the
        /// leading placeholder entry as well as every parameter line.
        /// </summary>
        public override int mysql_server_init(int argc, global::System.IntPtr argv, global::System.IntPtr groups) {
            int _result_mysql_server_init;
            _result_mysql_server_init = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_server_init(argc, argv, groups);
            return _result_mysql_server_init;
        }
        
        /// <summary>
        /// FreeMySQLLib calls this only while FServerInited is set.
        /// </summary>
        public override void mysql_server_end() {
            global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_server_end();
        }
        
        /// <summary>
        /// Statement calls take the statement handle as pstmt; prepare passes the query text and
        /// its length through together.
        /// </summary>
        public override int mysql_stmt_prepare(object pmysql, string query, uint length) {
            int _result_mysql_stmt_prepare;
            _result_mysql_stmt_prepare = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_prepare(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql), query, length);
            return _result_mysql_stmt_prepare;
        }
        
        public override int mysql_stmt_execute(object pstmt) {
            int _result_mysql_stmt_execute;
            _result_mysql_stmt_execute = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_execute(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_execute;
        }
        
        public override uint mysql_stmt_param_count(object pstmt) {
            uint _result_mysql_stmt_param_count;
            _result_mysql_stmt_param_count = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_param_count(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_param_count;
        }
        
        public override byte mysql_stmt_bind_param(object pstmt, global::System.IntPtr bnd) {
            byte _result_mysql_stmt_bind_param;
            _result_mysql_stmt_bind_param = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_bind_param(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt), bnd);
            return _result_mysql_stmt_bind_param;
        }
        
        public override byte mysql_stmt_bind_result(object pstmt, global::System.IntPtr pbnd) {
            byte _result_mysql_stmt_bind_result;
            _result_mysql_stmt_bind_result = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_bind_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt), pbnd);
            return _result_mysql_stmt_bind_result;
        }
        
        public override uint mysql_stmt_field_count(object pstmt) {
            uint _result_mysql_stmt_field_count;
            _result_mysql_stmt_field_count = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_field_count(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_field_count;
        }
        
        public override byte mysql_stmt_close(object pstmt) {
            byte _result_mysql_stmt_close;
            _result_mysql_stmt_close = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_close(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_close;
        }
        
        public override byte mysql_stmt_free_result(object pstmt) {
            byte _result_mysql_stmt_free_result;
            _result_mysql_stmt_free_result = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_free_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_free_result;
        }
        
        public override uint mysql_stmt_errno(object pstmt) {
            uint _result_mysql_stmt_errno;
            _result_mysql_stmt_errno = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_errno(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_errno;
        }
        
        public override string mysql_stmt_error(object pstmt) {
            string _result_mysql_stmt_error;
            _result_mysql_stmt_error = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_error(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_error;
        }
        
        /// <summary>
        /// Statement fetches go to the entry points Emb_mysql_fetch and, below,
        /// Emb_mysql_fetch_column, with the statement handle converted and the bind buffer, column
        /// and offset passed through unchanged.
        /// </summary>
        public override int mysql_stmt_fetch(object pstmt) {
            int _result_mysql_stmt_fetch;
            _result_mysql_stmt_fetch = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_fetch;
        }
        
        public override int mysql_stmt_fetch_column(object pstmt, global::System.IntPtr bnd, uint column, uint offset) {
            int _result_mysql_stmt_fetch_column;
            _result_mysql_stmt_fetch_column = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch_column(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt), bnd, column, offset);
            return _result_mysql_stmt_fetch_column;
        }
        
        public override byte mysql_stmt_send_long_data(object pstmt, uint param_number, string data, uint length) {
            byte _result_mysql_stmt_send_long_data;
            _result_mysql_stmt_send_long_data = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_send_long_data(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt), param_number, data, length);
            return _result_mysql_stmt_send_long_data;
        }
        
        /// <summary>
        /// Result metadata for a statement comes from the Emb_mysql_stmt_prepare_result entry point
        /// and is wrapped as an object handle.
        /// </summary>
        public override object mysql_stmt_result_metadata(object pstmt) {
            object _result_mysql_stmt_result_metadata;
            _result_mysql_stmt_result_metadata = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_prepare_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt)));
            return _result_mysql_stmt_result_metadata;
        }
        
        public override object mysql_stmt_param_metadata(object pstmt) {
            object _result_mysql_stmt_param_metadata;
            _result_mysql_stmt_param_metadata = global::JallaRel.MyDac.Units.MySqlApi.IntPtrToObj(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_param_metadata(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt)));
            return _result_mysql_stmt_param_metadata;
        }
        
        public override long mysql_stmt_affected_rows(object pstmt) {
            long _result_mysql_stmt_affected_rows;
            _result_mysql_stmt_affected_rows = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_stmt_affected_rows(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pstmt));
            return _result_mysql_stmt_affected_rows;
        }
        
        /// <summary>
        /// Together with mysql_next_result this steps through several result sets on one
        /// connection; the byte result reports whether more are pending.
        /// </summary>
        public override byte mysql_more_results(object pmysql) {
            byte _result_mysql_more_results;
            _result_mysql_more_results = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_more_results(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_more_results;
        }
        
        public override int mysql_next_result(object pmysql) {
            int _result_mysql_next_result;
            _result_mysql_next_result = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_next_result(global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pmysql));
            return _result_mysql_next_result;
        }
        
        /// <summary>
        /// Fills Lens with one length per column of the current row of pres. The column count is
        /// read from the result handle first, then the same local is reused to hold the native
        /// lengths array. For a 3-column result, Lens ends with exactly 3 entries whatever its
        /// previous size.
        /// </summary>
        public override void _mysql_fetch_lengths(object pres, ref int[] Lens) {
            int FieldCount;
            global::System.IntPtr IntLens;
            IntLens = global::JallaRel.MyDac.Units.MySqlApi.ObjToIntPtr(pres);
            FieldCount = ((int)(global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_num_fields(IntLens)));
            IntLens = global::JallaRel.MyDac.Units.MySqlApi.Emb_mysql_fetch_lengths(IntLens);
            // Array.Resize allocates when Lens is null and reallocates when the size differs, so
            // any incoming array works; Marshal.Copy then overwrites all FieldCount entries with
            // 32-bit ints.
            global::System.Array.Resize(ref Lens, FieldCount);
            global::System.Runtime.InteropServices.Marshal.Copy(IntLens, Lens, 0, FieldCount);
        }
        
        /// <summary>
        /// Loads the library and starts the embedded server with the current Params. The method is
        /// marked unsafe so that sizeof(IntPtr) can be used, giving 4 or 8 bytes per pointer slot
        /// depending on the process.
        /// </summary>
        public override unsafe void LoadMySQLLib() {
            // If the parameter text differs from the text the running server was started with, the
            // server is ended and the library unloaded first, so the check below sees it unloaded
            // and everything restarts with the new settings.
            if ((global::Borland.Delphi.Units.System.CompareString(this.FCurrentParams, this.FParams.Text) != 0)) {
                this.FreeMySQLLib();
            }
            int i;
            int FParamCount;
            int Size;
            string tmps;
            string AppName;
            global::System.IntPtr FArgv;
            byte[] FArgvStrBuf = null;
            global::System.IntPtr FGroups;
            global::System.IntPtr p;
            // Nothing below runs when the library is already loaded, so repeated calls with
            // unchanged Params do nothing.
            if ((!base.LoadedMySQLLib())) {
                // Walks backwards so that deleting a line does not shift the indexes still to be
                // visited. Lines that are blank after trimming or that start with # are removed
                // from the list itself, so Params is changed in place before the server sees it.
                for (i = (this.FParams.Count - 1); (i >= 0); i = (i - 1)) {
                    tmps = global::Borland.Vcl.Units.SysUtils.Trim(this.Params.get_Strings(i));
                    // The empty check comes first, and || stops there, so tmps[0] is never read on
                    // an empty string.
                    if (((global::Borland.Delphi.Units.System.CompareString(tmps, "") == 0) 
                                || (tmps[0] == '#'))) {
                        this.Params.Delete(i);
                    }
                }
                // Loading is left to the base class; if the library is still not loaded
                // afterwards, the server start is skipped and the method returns without raising
                // anything here.
                base.LoadMySQLLib();
                if (base.LoadedMySQLLib()) {
                    // The message global is cleared and the initing flag raised for the duration
                    // of the start. The finally block lowers the flag again, and any text placed
                    // in the message during init is appended to the error.
                    global::JallaRel.MyDac.Units.MySqlApi.MySQLEmbServerInitMessage = "";
                    global::JallaRel.MyDac.Units.MySqlApi.MySQLEmbServerIniting = true;
                    FArgv = global::System.IntPtr.Zero;
                    FGroups = global::System.IntPtr.Zero;
                    // argv gets one slot more than the cleaned parameter count. Slot 0 holds a
                    // placeholder program name and the parameters follow in order, so with two
                    // remaining lines FParamCount is 3.
                    FParamCount = (1 + this.FParams.Count);
                    try {
                        // The pointer array is sized in bytes as slots times pointer size; for
                        // example, 3 slots in a 64-bit process is 24 bytes. Zeroing each slot
                        // first is what lets the cleanup walk all of them.
                        FArgv = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(FParamCount * sizeof(System.IntPtr));
                        for (i = 0; (i <= (FParamCount - 1)); i = (i + 1)) {
                            global::System.Runtime.InteropServices.Marshal.WriteIntPtr(FArgv, (i * sizeof(System.IntPtr)), global::System.IntPtr.Zero);
                        }
                        // The bound includes FParams.Count, so the loop writes exactly FParamCount
                        // slots: index 0 gets the placeholder and index i gets parameter line i -
                        // 1.
                        for (i = 0; (i <= this.FParams.Count); i = (i + 1)) {
                            if ((i == 0)) {
                                tmps = "ignored";
                            }
                            else {
                                tmps = this.FParams.get_Strings((i - 1));
                            }
                            // Each string is encoded into a buffer one byte longer than its
                            // encoded size, with the extra byte set to 0 as the C terminator. The
                            // buffer is then copied into its own unmanaged block, whose address
                            // goes into the slot. For the 7-character placeholder, Size is 8.
                            Size = ((System.Text.Encoding.Default.GetByteCount(tmps) + 1) * sizeof(byte));
                            // The buffer is reused across iterations and resized to the exact size
                            // each time, so index Size - 1 is always its last byte.
                            global::System.Array.Resize(ref FArgvStrBuf, Size);
                            // Encoding.Default is the system ANSI code page; the size above is its
                            // encoded byte count.
                            System.Text.Encoding.Default.GetBytes(tmps, 0, tmps.Length, FArgvStrBuf, 0);
                            FArgvStrBuf[Size - 1] = 0;
                            p = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(Size);
                            global::System.Runtime.InteropServices.Marshal.Copy(FArgvStrBuf, 0, p, Size);
                            global::System.Runtime.InteropServices.Marshal.WriteIntPtr(FArgv, (i * sizeof(System.IntPtr)), p);
                        }
                        // Only the executable's file name, without its folder, is used as the
                        // third option group.
                        AppName = global::Borland.Vcl.Units.SysUtils.ExtractFileName(global::Borland.Delphi.Units.System.ParamStr(0));
                        // groups is a four-slot, null-terminated array: the last slot is written
                        // as null and never filled, and the three before it receive "embedded",
                        // "server" and the application name.
                        FGroups = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(4 * sizeof(System.IntPtr));
                        global::System.Runtime.InteropServices.Marshal.WriteIntPtr(FGroups, (3 * sizeof(System.IntPtr)), global::System.IntPtr.Zero);
                        // Slots 0 to 2 are zeroed as well, so the cleanup loop reads null from any
                        // slot the string loop did not reach.
                        for (i = 0; (i <= 2); i = (i + 1)) {
                            global::System.Runtime.InteropServices.Marshal.WriteIntPtr(FGroups, (i * sizeof(System.IntPtr)), global::System.IntPtr.Zero);
                        }
                        tmps = "";
                        for (i = 0; (i <= 2); i = (i + 1)) {
                            if ((i == 0)) {
                                tmps = "embedded";
                            }
                            else {
                                if ((i == 1)) {
                                    tmps = "server";
                                }
                                else {
                                    if ((i == 2)) {
                                        tmps = AppName;
                                    }
                                }
                            }
                            // Same encode, terminate, allocate and store sequence as for argv,
                            // writing into the groups array instead.
                            Size = ((System.Text.Encoding.Default.GetByteCount(tmps) + 1) * sizeof(byte));
                            global::System.Array.Resize(ref FArgvStrBuf, Size);
                            System.Text.Encoding.Default.GetBytes(tmps, 0, tmps.Length, FArgvStrBuf, 0);
                            FArgvStrBuf[Size - 1] = 0;
                            p = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(Size);
                            global::System.Runtime.InteropServices.Marshal.Copy(FArgvStrBuf, 0, p, Size);
                            global::System.Runtime.InteropServices.Marshal.WriteIntPtr(FGroups, (i * sizeof(System.IntPtr)), p);
                        }
                        bool Error;
                        System.Exception e_1;
                        try {
                            // A non-zero return counts as failure. FServerInited is set as soon as
                            // the call returns, whatever it returned, and tmps is cleared so a
                            // plain failure code carries no exception text.
                            Error = (this.mysql_server_init(FParamCount, FArgv, FGroups) != 0);
                            this.FServerInited = true;
                            tmps = "";
                        }
                        catch (System.Exception E) {
                            // ExceptObject holds the current exception only while this handler
                            // runs and is reset to null before leaving it.
                            global::Borland.Delphi.Units.System.ExceptObject = E;
                            e_1 = E;
                            base.FreeMySQLLib();
                            tmps = e_1.Message;
                            Error = true;
                            global::Borland.Delphi.Units.System.ExceptObject = null;
                        }
                        // The raised message starts with the SEServInitErr resource string, then
                        // the exception text on a new line when there was one, then any text
                        // gathered in MySQLEmbServerInitMessage, each part separated by CR LF.
                        if (Error) {
                            if ((global::Borland.Delphi.Units.System.CompareString(tmps, "") != 0)) {
                                tmps = (global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SEServInitErr") 
                                            + ("\r\n" + tmps));
                            }
                            else {
                                tmps = global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.MyDac.Units.MyConsts), "JallaRel.MyDac.MyConsts:SEServInitErr");
                            }
                            if ((global::Borland.Delphi.Units.System.CompareString(global::JallaRel.MyDac.Units.MySqlApi.MySQLEmbServerInitMessage, "") != 0)) {
                                tmps = (tmps + ("\r\n" + global::JallaRel.MyDac.Units.MySqlApi.MySQLEmbServerInitMessage));
                            }
                            // Throwing here skips the FCurrentParams update, so a failed start
                            // leaves the previous text recorded; the finally block still runs.
                            throw new System.Exception(tmps);
                        }
                        // Recorded only after a successful start; the cleaned text is what the
                        // comparison at the top of this method checks against next time.
                        this.FCurrentParams = this.FParams.Text;
                    }
                    finally {
                        // Runs on success and on failure alike. It lowers the init flag and
                        // releases every string block and both pointer arrays allocated above, so
                        // they live only across the mysql_server_init call.
                        global::JallaRel.MyDac.Units.MySqlApi.MySQLEmbServerIniting = false;
                        if ((FArgv != System.IntPtr.Zero)) {
                            // Reads every slot back out of the pointer arrays to free it. Slots
                            // not yet filled still hold a null pointer, which FreeHGlobal ignores.
                            for (i = 0; (i <= (FParamCount - 1)); i = (i + 1)) {
                                global::System.Runtime.InteropServices.Marshal.FreeHGlobal(global::System.Runtime.InteropServices.Marshal.ReadIntPtr(FArgv, (i * sizeof(global::System.IntPtr))));
                            }
                            global::System.Runtime.InteropServices.Marshal.FreeHGlobal(FArgv);
                        }
                        // Only the three string slots are freed; the fourth slot is the null
                        // terminator and owns no block.
                        if ((FGroups != System.IntPtr.Zero)) {
                            for (i = 0; (i <= 2); i = (i + 1)) {
                                global::System.Runtime.InteropServices.Marshal.FreeHGlobal(global::System.Runtime.InteropServices.Marshal.ReadIntPtr(FGroups, (i * sizeof(global::System.IntPtr))));
                            }
                            global::System.Runtime.InteropServices.Marshal.FreeHGlobal(FGroups);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Ends the embedded server first when the library is loaded and the server was started,
        /// clearing FServerInited before the call, then lets the base class unload the library.
        /// Because the flag is cleared first, a repeated FreeMySQLLib only does the base unload.
        /// </summary>
        public override void FreeMySQLLib() {
            if ((base.LoadedMySQLLib() && this.FServerInited)) {
                this.FServerInited = false;
                this.mysql_server_end();
            }
            base.FreeMySQLLib();
        }
        
        /// <summary>
        /// Parameters of embedded server
        ///  
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        public Borland.Vcl.TStrings Params {
            // Returns the owned list itself, so edits made through the getter change FParams
            // directly. They take effect at the next LoadMySQLLib, which compares the text and
            // restarts the server when it differs.
            get {
                global::Borland.Vcl.TStrings _result_FParams;
                _result_FParams = this.FParams;
                return _result_FParams;
            }
            // Assigning copies the lines through SetParams rather than adopting the caller's list.
            set {
                this.SetParams(value);
            }
        }
        
        /// <summary>
        /// Forces the static constructor of the MySqlApi unit to run before this class is first
        /// used, so whatever static setup that unit does has happened before any of its Emb_ calls
        /// or globals are reached from here.
        /// </summary>
        static TMySQLAPIEmbedded() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MySqlApi).TypeHandle);
        }
    }
}
