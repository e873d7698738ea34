/*
 * Implements the MySQL client call set over in-process managed objects rather than a native
 * library. Every handle travels as Object and is cast back: a connection is a TMySqlSession, a
 * result is a TMySqlResultSet, a statement is a TMySqlStmt, and a row is a TMySqlBinds. Most calls
 * clear the handle's errno and error, run one operation, and catch EMySqlException. On failure
 * they store its code and message on the handle and return the code or null instead of throwing,
 * so callers check the result and then read mysql_errno and mysql_error. Query text for
 * mysql_real_query and mysql_stmt_prepare is encoded into one byte buffer that belongs to the API
 * object and is guarded by a critical section. A typical sequence is mysql_init, options or SSL
 * settings, mysql_real_connect, mysql_real_query, mysql_use_result, mysql_fetch_row with the value
 * accessors, mysql_free_result, and mysql_close.
 */
using System;
using System.Text;

namespace JallaRel.MyDac
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac;
    using System.Runtime.CompilerServices;
    using JallaRel.Dac.Units;
    using System.Runtime.InteropServices;

    using JallaRel.MyDac.Units;
    using DelphiSystem = Borland.Delphi.Units.System;

    [TUnitName("JallaRel.MyDac.MySqlApiDirect")]
    public partial class TMySQLAPIDirect : TMySQLAPI, IDisposable
    {

    /// <summary>
    /// Passed to DelphiSystem._Assert so a failed check reports this source together with the
    /// message.
    /// </summary>
    private const string SourceFileName = "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlApiDirect.pas";

    /// <summary>
    /// One encoding buffer shared by every session and statement served through this API object. It
    /// stays null until the first mysql_real_query or mysql_stmt_prepare, and it is touched only
    /// while FQueryBufferCS is held.
    /// </summary>
    protected internal byte[] FQueryBuffer;
    /// <summary>
    /// Serialises use of FQueryBuffer across threads that call through the same API object.
    /// </summary>
    protected internal TCriticalSection FQueryBufferCS;
    /// <summary>
    /// Set by Dispose so a second Dispose does not free the critical section again.
    /// </summary>
    protected internal bool Disposed_;
        /// <summary>
        /// Only the lock is created here; the query buffer is allocated lazily by the first query.
        /// </summary>
        public TMySQLAPIDirect() : base()
        {
            this.FQueryBufferCS = new TCriticalSection();
        }

        /// <summary>
        /// Calls into the Delphi runtime's assertion handler only when the condition is false, so
        /// passing checks cost only the test. The integer is forwarded as the reported position.
        /// </summary>
        private static void Assert(bool condition, string message, int line)
        {
            if (!condition)
            {
                DelphiSystem._Assert(message, SourceFileName, line);
            }
        }

        /// <summary>
        /// Frees only the critical section. Sessions, result sets and statements created through
        /// this object must be released through their own close and free calls.
        /// </summary>
        public virtual void Dispose()
        {
            if (!this.Disposed_)
            {
                ((TSynchroObject) this.FQueryBufferCS).Free();
                this.Disposed_ = true;
            }
        }

        /// <summary>
        /// Reads the column count from the result set object; a handle of another type fails the
        /// cast with InvalidCastException.
        /// </summary>
        public override uint mysql_num_fields(Object pres)
        {
            Assert( !(pres == null), "Assertion failure", 184 );
            return (uint) ((TMySqlResultSet) pres).FieldCount;
        }

        public override Object mysql_fetch_field_direct(Object pres, uint fieldnr)
        {
            Assert( false, "Assertion failure", 190 );
            return null;
        }

        /// <summary>
        /// Returns the column count recorded on the session for its latest result.
        /// </summary>
        public override uint mysql_field_count(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 196 );
            return (uint) ((TMySqlSession) pmysql).fieldCount;
        }

        /// <summary>
        /// The session value is a signed long; mysql_next_result sets it to -1 before reading each
        /// further result.
        /// </summary>
        public override long mysql_affected_rows(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 202 );
            return ((TMySqlSession) pmysql).affectedRows;
        }

        public override long mysql_insert_id(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 208 );
            return ((TMySqlSession) pmysql).insertId;
        }

        /// <summary>
        /// Because most calls reset errno and error on entry, this reports only the outcome of the
        /// latest call on this session.
        /// </summary>
        public override uint mysql_errno(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 214 );
            return ((TMySqlSession) pmysql).errno;
        }

        public override string mysql_error(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 220 );
            return ((TMySqlSession) pmysql).error;
        }

        public override string mysql_info(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 226 );
            return ((TMySqlSession) pmysql).info;
        }

        /********************************** Thread *****************************************/
        public override uint mysql_thread_id(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 232 );
            return (uint) ((TMySqlSession) pmysql).threadId;
        }

/********************************** CharSets *****************************************/
        public override string mysql_character_set_name(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 238 );
            // Callers get NotSupportedException here rather than a character set name, and it is
            // not turned into an errno value.
            throw new NotSupportedException();
        }

/********************************** Basic *****************************************/
        public override Object mysql_init(Object pmysql)
        {
            // The argument is ignored and a fresh session is always returned, so the caller must
            // keep and use the returned object.
            return new TMySqlSession();
        }

        /// <summary>
        /// Switches the session to the SSL protocol type and records the five strings as given,
        /// without checking them. The result is always 0.
        /// </summary>
        public override int mysql_ssl_set(Object pmysql,  [In] string key,  [In] string cert,  [In] string ca,  [In] string capath,  [In] string cipher)
        {
            TMySqlSession session;
            int result = 0;
            Assert( !(pmysql == null), "Assertion failure", 253 );
            session = (TMySqlSession) pmysql;
            session.protocolType = MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_SSL;
            session.SSL_key = key;
            session.SSL_cert = cert;
            session.SSL_ca = ca;
            session.SSL_capath = capath;
            session.SSL_cipher = cipher;
            return result;
        }

        /// <summary>
        /// Returns the same handle on success and null on failure, as the C API does. errno and
        /// error are cleared first so that a successful connect leaves no stale error behind.
        /// </summary>
        public override Object mysql_real_connect(Object pmysql, string host, string user, string passwd, string db, uint port, string unix_socket, uint clientflag)
        {
            TMySqlSession session;
            EMySqlException e;
            Object result = pmysql;
            Assert( !(pmysql == null), "Assertion failure", 270 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                session.Connect(host, user, passwd, db, port, unix_socket, clientflag);
            }
            }
            catch (EMySqlException ex)
            {
                // The exception is exposed through the runtime's current-exception slot while the
                // handler runs and cleared before leaving. Every catch block in this class repeats
                // this pattern.
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                // A null return is the caller's failure signal; the details are written onto the
                // session just below.
                result = null;
                (pmysql as TMySqlSession).errno = (uint) e.ErrorCode;
                (pmysql as TMySqlSession).error = e.Message;
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// A null handle is a no-op. Errors from Close and from Free are each caught and dropped,
        /// so closing never reports a failure.
        /// </summary>
        public override void mysql_close(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            EMySqlException f;


            if (pmysql != null)
            {
                session = (TMySqlSession) pmysql;
                try
                {
                {
                    session.Close();
                    // Detaches any open result set from the session. A later mysql_free_result
                    // then skips FreeQuery on a session that is about to be freed, because it
                    // checks r.Session for null.
                    if (session.ResultSet != null)
                          (session.ResultSet as TMySqlResultSet).Session = null;
                }
                }
                catch (EMySqlException ex)
                {
                    DelphiSystem.ExceptionObject = ex;
    		e = ex;
                    // интерес не просматривается
                    DelphiSystem.ExceptionObject = null;
                }

                // This try is kept separate from the Close block, so the session is still freed
                // when Close threw.
                try
                {
                {
                    session.Free();
                }
                }
                catch (EMySqlException ex2)
                {
                    DelphiSystem.ExceptionObject = ex2;
    		f = ex2;
                    // интерес не просматривается
                    DelphiSystem.ExceptionObject = null;
                }
            }
        }

        /// <summary>
        /// Returns 0 on success, or the exception's error code, which is also stored on the
        /// session.
        /// </summary>
        public override int mysql_select_db(Object pmysql,  [In] string db)
        {
            TMySqlSession session;
            EMySqlException e;
            int result;
            Assert( !(pmysql == null), "Assertion failure", 317 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                session.SelectDb(db);
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// The order is: reset the error, encode and send under the lock, release the lock, then
        /// read the reply. ReadQueryResult runs after Release, so other threads using this API
        /// object can encode their own queries while this session waits for the server. For
        /// example, q = "abc" with _length 3 in a single-byte code page gives byteLen 3, and three
        /// bytes are sent.
        /// </summary>
        public override int mysql_real_query(Object pmysql,  [In] string q, uint _length)
        {
            TMySqlSession session;
            EMySqlException e;
            Assert( !(pmysql == null), "Assertion failure", 338 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";

    		int result;

            try
            {
            {
                // Acquire sits before the inner try, so the finally releases only a lock that was
                // actually taken.
                FQueryBufferCS.Acquire();
                try
                {
                    // The shared query buffer only grows and is never shrunk, so it keeps the
                    // largest size seen. It is sized by the encoded byte count of the first
                    // _length characters of q.
                    int byteLen = Encoding.Default.GetByteCount(q.ToCharArray(), 0, (int)_length);
                    // Example: with a 100-byte buffer, a 40-byte query reuses it and a 150-byte
                    // query resizes it to 150.
                    if (byteLen > (FQueryBuffer != null ? FQueryBuffer.Length : 0))
			        {
				        Array.Resize(ref FQueryBuffer, byteLen);
			        }
    				// _length counts characters of q, and byteLen is the number of bytes they
    				// encode to in the default code page, so the buffer always holds them.
    				Encoding.Default.GetBytes(q, 0, ( int )_length, FQueryBuffer, 0);
                    // Only the first byteLen bytes are sent, so leftover bytes from a longer
                    // earlier query past that point are ignored.
                    session.SimpleCommand(TServerCommand.scQuery, FQueryBuffer, byteLen, true);
                    }
                finally
                {
                    FQueryBufferCS.Release();
                }
                // The result header is read here; rows are fetched later through mysql_use_result
                // and mysql_fetch_row.
                session.ReadQueryResult();
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Sends a process-kill command whose 4-byte payload is pid in little-endian order. For
        /// example, pid 258 is sent as bytes 02 01 00 00.
        /// </summary>
        public override int mysql_kill(Object pmysql, uint pid)
        {
            TMySqlSession session;
            EMySqlException e;
            int result;
            byte[] buf = null;

            Assert( !(pmysql == null), "Assertion failure", 378 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";

            try
            {
            {
                // Uses a private 4-byte array rather than the shared query buffer, so no lock is
                // needed.
                buf = new byte[4];
                TMySQLAPIDirect.WriteInt32(buf, 0, (int)(pid));
                session.SimpleCommand(TServerCommand.scProcessKill, buf, 4, false);
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Returns 0 when Ping completes, otherwise the error code, which is also stored on the
        /// session.
        /// </summary>
        public override int mysql_ping(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            int result;
            Assert( !(pmysql == null), "Assertion failure", 401 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                session.Ping();
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Reads the version string held on the session. If reading it raises EMySqlException, the
        /// result is "" and the error is recorded.
        /// </summary>
        public override string mysql_get_server_info(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            string result;
            Assert( !(pmysql == null), "Assertion failure", 421 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                result = session.serverVersion;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = "";
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        public override string mysql_get_client_info()
        {
    		string result;

            // A fixed identification string; CheckMySQLLib copies it into FClientVer.
            result = "4.1.3 Direct";
            return result;
        }

        /// <summary>
        /// Same pattern as mysql_get_server_info, but for the session's host description.
        /// </summary>
        public override string mysql_get_host_info(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            string result;
            Assert( !(pmysql == null), "Assertion failure", 445 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                result = session.hostInfo;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = "";
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Does not clear errno first. When the session has no pending field list (null or empty),
        /// it returns null because there is no result to read. Otherwise the session must be in
        /// msGetResult, or error 2014 is raised and recorded.
        /// </summary>
        public override Object mysql_use_result(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            Object result;
            Assert( !(pmysql == null), "Assertion failure", 464 );
            session = (TMySqlSession) pmysql;
            try
            {
            {
                // Both a null fields array and an empty one count as no result set.
                if (((session.fields != null) ? session.fields.Length : 0) != 0)
            	{
                    if (session.status != TMySqlStatus.msGetResult)
                    {
                        // The message carries the numeric status to show which state the session
                        // was in.
                        throw new EMySqlException(2014, new object[]{}, "mysql.status = " + SysUtils.IntToStr((int) ((byte) session.status)));
                    }
                    // The new result set becomes session.ResultSet. Clearing fields and moving to
                    // msUseResult means a second call returns null instead of opening another
                    // reader over the same data.
                    result = new TMySqlResultSet(session);
                    session.ResultSet = result;
                    session.fields = null;
                    session.status = TMySqlStatus.msUseResult;
    			}
    			else
    			{
    				result = null;
    				DelphiSystem.ExceptionObject = null;
    			}
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = null;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Unrecognised options fall through the switch untouched and still return 0. arg is passed
        /// by reference but never written.
        /// </summary>
        public override int mysql_options(Object pmysql, TMySqlOption option, ref int arg)
        {
            TMySqlSession session;
            EMySqlException e;
            int result;
            Assert( !(pmysql == null), "Assertion failure", 493 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                switch (option)
                        {
                            case TMySqlOption.MYSQL_OPT_PROTOCOL:

                                // Only the low byte of arg is kept: 258 becomes 2 before the enum
                                // cast.
                                session.protocolType = (MYSQL_PROTOCOL_TYPE) (byte) arg;
                                break;
                            case TMySqlOption.MYSQL_OPT_NAMED_PIPE:
                                session.protocolType = MYSQL_PROTOCOL_TYPE.MYSQL_PROTOCOL_PIPE;
                                break;
                            case TMySqlOption.MYSQL_OPT_CONNECT_TIMEOUT:

                                // The value is stored as given; this code does not check its range
                                // or unit.
                                session._connectTimeout = arg;
                                break;
                            case TMySqlOption.MYSQL_OPT_READ_TIMEOUT:
                            // Read and write timeouts share commandTimeout, so whichever was set
                            // last wins for both.
                            case TMySqlOption.MYSQL_OPT_WRITE_TIMEOUT:

                                session.commandTimeout = arg;
                                break;
                        }
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Clears the result's data. If the result is still attached to a session, it ends the
        /// query there and detaches it. An EMySqlException is swallowed, and r.Free runs afterwards
        /// whether or not one was caught.
        /// </summary>
        public override void mysql_free_result(Object pres)
        {
            TMySqlResultSet r;
            EMySqlException e;
    		TMySqlSession session;
            Assert( !(pres == null), "Assertion failure", 523 );
            r = (TMySqlResultSet) pres;
            try
            {
            {
    			// Session is read before Clear so the back reference is available even if Clear
    			// affects the result's state.
    			session = r.Session;
    			r.Clear();
                // Session is null when mysql_close already detached this result; in that case the
                // session is not touched.
                if (session != null)
    			{
    				session.FreeQuery();
                    session.ResultSet = null;
    			}
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                DelphiSystem.ExceptionObject = null;
            }
            r.Free();
        }

        /// <summary>
        /// Returns the row buffer left in p by Read, starting from r.Bind. It returns null at the
        /// end of data and on error, so callers tell these apart through mysql_errno. The result
        /// must still be attached to a session, which the second assertion checks.
        /// </summary>
        public override Object mysql_fetch_row(Object pres)
        {
            TMySqlResultSet r;
            EMySqlException e;
            Object result = null;
            Assert( !(pres == null), "Assertion failure", 547 );
            r = (TMySqlResultSet) pres;
            Assert( !(r.Session == null), "Assertion failure", 549 );
    		r.Session.errno = 0;
            r.Session.error = "";
            try
            {
            {
                // Read receives the result's bind object by reference and may refill it; the row
                // handed back is whatever p holds afterwards.
                TMySqlBinds p = r.Bind;
                if (r.Read(ref p))
                {
                    result = p;
                }
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    r.Session.errno = (uint) e.ErrorCode;
                    r.Session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        public override Object mysql_fetch_lengths(Object pres)
        {
            Assert( false, "Assertion failure", 567 );
            return null;
        }

        public override int mysql_server_init(int argc, IntPtr argv,
		  IntPtr groups)
        {
            Assert( false, "Assertion failure", 573 );
            return 0;
        }

        public override void mysql_server_end()
        {
            Assert( false, "Assertion failure", 579 );
        }

        /// <summary>
        /// The statement is bound to the session given. The cast uses as, so a handle of another
        /// type reaches the constructor as null.
        /// </summary>
        public override Object mysql_stmt_init(Object pmysql)
        {
            return new TMySqlStmt(pmysql as TMySqlSession);
        }

        /// <summary>
        /// Encodes the statement text into the shared buffer just as mysql_real_query does. Unlike
        /// mysql_real_query, the whole Prepare call runs while the lock is held. Errors are
        /// recorded on the statement, not on the session.
        /// </summary>
        public override int mysql_stmt_prepare(Object pstmt, string q, uint _length)
        {
            TMySqlStmt s;
            EMySqlException e;
            int result;
            Assert( !(pstmt == null), "Assertion failure", 592 );
            s = (TMySqlStmt) pstmt;
            s.errno = 0;
            s.error = "";

            try
            {
            {
                FQueryBufferCS.Acquire();
                try
                {
                    int byteLen = Encoding.Default.GetByteCount(q.ToCharArray(), 0, (int)_length);
                    if (byteLen > (FQueryBuffer != null ? FQueryBuffer.Length : 0))
                        Array.Resize(ref FQueryBuffer, byteLen);
				    // Prepare receives the shared array together with byteLen, so only the bytes
				    // of this statement are used, not any longer leftover contents.
				    Encoding.Default.GetBytes(q, 0, ( int )_length, FQueryBuffer, 0);                    s.Prepare(FQueryBuffer, byteLen);
    			}
                finally
                {
                    FQueryBufferCS.Release();
                }
                result = 0;
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    s.errno = (uint) e.ErrorCode;
                    s.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        public override uint mysql_stmt_param_count(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 642 );
            return (uint) ((TMySqlStmt) pstmt).ParamCount;
        }

        public override uint mysql_stmt_field_count(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 720 );
            return (uint) ((TMySqlStmt) pstmt).fieldCount;
        }

        /// <summary>
        /// Frees the statement object and reports 0.
        /// </summary>
        public override byte mysql_stmt_close(Object pstmt)
        {
            (pstmt as TMySqlStmt).Free();
            return 0;
        }

        /// <summary>
        /// Delegates to the statement's FreeResult and reports 0.
        /// </summary>
        public override byte mysql_stmt_free_result(Object pstmt)
        {
            (pstmt as TMySqlStmt).FreeResult();
            return 0;
        }

        public override uint mysql_stmt_errno(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 738 );
            return ( pstmt as TMySqlStmt).errno;
        }

        public override string mysql_stmt_error(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 744 );
            return (pstmt as TMySqlStmt).error;
        }

        public override int mysql_stmt_fetch(Object pstmt)
        {
            Assert( false, "Assertion failure", 768 );
            return 0;
        }

        public override int _mysql_stmt_fetch_column(Object pstmt, ref MYSQL_BIND[] bnds,
                                          uint column, uint offset)
        {
            Assert( false, "Assertion failure", 774 );
            return 0;
        }

        public override byte mysql_stmt_send_long_data(Object pstmt, uint param_number, string data, uint length)
        {
            Assert( false, "Assertion failure", 780 );
            return 0;
        }

        /// <summary>
        /// Returns the statement's current Result object; _mysql_stmt_fetch_value_ptr reads its
        /// buffer through the same property.
        /// </summary>
        public override Object mysql_stmt_result_metadata(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 786 );
            return (pstmt as TMySqlStmt).Result;
        }

        public override Object mysql_stmt_param_metadata(Object pstmt)
        {
            Assert( false, "Assertion failure", 792 );
            return null;
        }

        public override long mysql_stmt_affected_rows(Object pstmt)
        {
            Assert( !(pstmt == null), "Assertion failure", 798 );
            return (pstmt as TMySqlStmt).AffectedRows;
        }

        /// <summary>
        /// Returns 1 when the session's server status has the bit with value 8 set, otherwise 0.
        /// mysql_next_result uses the same test to decide whether to read another result.
        /// </summary>
        public override byte mysql_more_results(Object pmysql)
        {
            Assert( !(pmysql == null), "Assertion failure", 812 );
            byte result;
            if (((pmysql as TMySqlSession).serverStatus & 8) != 0)
            	result = 1;
            else
            	result = 0;
            return result;
        }

        /// <summary>
        /// The session must be idle (status byte 0), or error 2014 is recorded. It returns 0 after
        /// reading the next result, and -1 when the status bit with value 8 is clear and no further
        /// result is pending.
        /// </summary>
        public override int mysql_next_result(Object pmysql)
        {
            TMySqlSession session;
            EMySqlException e;
            int result;
            Assert( !(pmysql == null), "Assertion failure", 824 );
            session = (TMySqlSession) pmysql;
            session.errno = 0;
            session.error = "";
            try
            {
            {
                if ((byte) session.status != 0)
                {
                    throw new EMySqlException(2014, new object[]{}, "mysql.status = " + SysUtils.IntToStr((int) ((byte) session.status)));
                }
                // Resetting affectedRows first means a stale count from the previous result is not
                // reported if reading fails or nothing follows.
                session.affectedRows = -1;
                if ((session.serverStatus & 8) != 0)
                {
                    session.ReadQueryResult();
                    result = 0;
                }
                else
                {
                    result = -1;
                }
            }
            }
            catch (EMySqlException ex)
            {
                DelphiSystem.ExceptionObject = ex;
    		e = ex;
                {
                    result = e.ErrorCode;
                    session.errno = (uint) e.ErrorCode;
                    session.error = e.Message;
                }
                DelphiSystem.ExceptionObject = null;
            }
            return result;
        }

        /// <summary>
        /// Fills Lens with the byte length of every column in the result set's current row
        /// (r.Bind), not a row passed in. Lens is reallocated only when its size differs from
        /// FieldCount; a null Lens with 3 fields becomes a new int[3].
        /// </summary>
        public override void _mysql_fetch_lengths(Object pres, ref int[] Lens)
        {
    		int I;
    		int C_0;
			TMySqlResultSet r;

            Assert( !(pres == null), "Assertion failure", 853 );
            r = pres as TMySqlResultSet;
            if (((Lens != null) ? Lens.Length : 0) != r.FieldCount)
            {
                Array.Resize(ref Lens, r.FieldCount);
            }
            C_0 = r.FieldCount - 1;
            I = 0;
            // With FieldCount 0, C_0 is -1 and the loop body never runs, leaving Lens empty.
            if (C_0 >= I)
                do
                {
                    Lens[I] = r.Bind.Binds[I].Length;
                    ++I;
                }
                while (I != C_0 + 1);
        }

        /// <summary>
        /// Reads the null flag of the column at fieldnr in the given row; fieldnr is cast to int
        /// and indexes Binds directly.
        /// </summary>
        public override bool _mysql_fetch_value_is_null(Object prow, uint fieldnr)
        {
            Assert( !(prow == null), "Assertion failure", 976 );
            TMySqlBind b;
            TMySqlBinds r;
            bool result;
            r = (prow as TMySqlBinds);
            b = r.Binds[(int) fieldnr];
            result = b.IsNull;
            return result;
        }

        /// <summary>
        /// Offset 0 is treated as no value and yields IntPtr.Zero. Any other offset is added to the
        /// address of the result set's pinned data buffer, not to the row's managed Buffer array.
        /// </summary>
        public override IntPtr _mysql_fetch_value_ptr(Object pres, Object prow, uint fieldnr)
        {
            Assert( !(prow == null), "Assertion failure", 869 );
            Assert( !(pres == null), "Assertion failure", 870 );
            int Off;
            TMySqlBinds bnds;
            TMySqlBind pbnd;
    		TMySqlResultSet r;
            IntPtr p;
            bnds = prow as TMySqlBinds;
            pbnd = bnds.Binds[(int) fieldnr];
            Off = pbnd.Offset;
            if (Off != 0)
            {
                r = pres as TMySqlResultSet;
                // The offset is added to the pinned data buffer's full address. The returned
                // pointer stays valid only while the result set keeps that handle pinned.
                p = new IntPtr(MemUtils.GetAddrOfPinnedObject(r.GCHandleData).ToInt64() + Off);
            }
            else
            {
                p = IntPtr.Zero;
            }
            return p;
        }

        /// <summary>
        /// Copies Len bytes of the column from the row buffer, starting at the column's offset,
        /// into Buff at Off. Nothing is copied when the offset is 0 or Len is 0, and the caller
        /// decides Len.
        /// </summary>
        public override void _mysql_fetch_value_to_buff(Object prow, uint fieldnr, byte[] Buff, int Off, int Len)
        {
            TMySqlBind b;
            TMySqlBinds r;
            int offset;
            Assert( !(prow == null), "Assertion failure", 889 );
            r = prow as TMySqlBinds;
            b = r.Binds[(int) fieldnr];
            offset = b.Offset;
            if (offset != 0 && Len != 0)
            {
                Buffer.BlockCopy(r.Buffer, offset, Buff, Off, Len);
            }
        }

        /// <summary>
        /// Unmanaged-target twin of the method above: the same offset and length rules, copying
        /// with Marshal.Copy to pBuff.
        /// </summary>
        public override void _mysql_fetch_value_to_buff(Object prow, uint fieldnr, IntPtr pBuff, int Len)
        {
            TMySqlBind b;
            TMySqlBinds r;
            int offset;
            Assert( !(prow == null), "Assertion failure", 909 );
            r = prow as TMySqlBinds;
            b = r.Binds[(int) fieldnr];
            offset = b.Offset;
            if (offset != 0 && Len != 0)
            {
                 Marshal.Copy( r.Buffer, offset, pBuff, Len);
            }
        }

        /// <summary>
        /// Writes a terminating zero at Buff[Off + Len] on both paths, so Buff needs Len + 1 bytes
        /// from Off. For example, with Off 10 and Len 5, the data goes to 10..14 and the zero to
        /// 15.
        /// </summary>
        public override void _mysql_fetch_value_to_str(Object prow, uint fieldnr, byte[] Buff, int Off, int Len)
        {
            TMySqlBind b;
            TMySqlBinds r;
            int offset;
            Assert( !(prow == null), "Assertion failure", 929 );
            r = prow as TMySqlBinds;
            b = r.Binds[(int) fieldnr];
            offset = b.Offset;
            if (offset != 0 && Len != 0)
            {
                Buffer.BlockCopy(r.Buffer, offset, Buff, Off, Len);
                Buff[Off + Len] = (byte) 0;
            }
            else
            {
                // With no data, the zero is still written at Off + Len, and bytes Off..Off+Len-1
                // are left as they were.
                Buff[Off + Len] = (byte) 0;
            }
        }

        /// <summary>
        /// Pointer variant: copies Len bytes and then writes a zero at pBuff + Len. Here the zero
        /// is written only when data was copied.
        /// </summary>
        public override void _mysql_fetch_value_to_str(Object prow, uint fieldnr, IntPtr pBuff, int Len)
        {
            TMySqlBind b;
            TMySqlBinds r;
            int offset;
            Assert( !(prow == null), "Assertion failure", 957 );
            r = prow as TMySqlBinds;
            b = r.Binds[(int) fieldnr];
            offset = b.Offset;
            if (offset != 0 && Len != 0)
            {
                 Marshal.Copy(r.Buffer, offset, pBuff, Len);
                 Marshal.WriteByte(pBuff, Len, 0);
            }
        }

        /// <summary>
        /// No copy is made: the whole row buffer is returned, and Off tells the caller where this
        /// column starts in it.
        /// </summary>
        public override byte[] _mysql_fetch_value_arr(Object prow, uint fieldnr, out int Off, int Len)
        {
            Assert( !(prow == null), "Assertion failure", 987 );
            TMySqlBind pbnd;
            TMySqlBinds bnds;
            int o;
            byte[] B;
            bnds = prow as TMySqlBinds;
            pbnd = bnds.Binds[(int) fieldnr];
            o = pbnd.Offset;
            B = bnds.Buffer;
            Off = o;
            return B;
        }


        /// <summary>
        /// Decodes Length bytes from the column's offset with the default code page, without the
        /// offset-0 check the copy accessors make. For example, offset 20 and length 3 decode bytes
        /// 20..22.
        /// </summary>
        public override string _mysql_fetch_value_str(Object prow, uint fieldnr)
        {
            Assert( !(prow == null), "Assertion failure", 1006 );
            TMySqlBind pbnd;
    		int off;
    		int l;
            TMySqlBinds bnds;
            string result;
            bnds = prow as TMySqlBinds;
            pbnd = bnds.Binds[(int) fieldnr];
            off = pbnd.Offset;
            l = pbnd.Length;
            result = Encoding.Default.GetString(bnds.Buffer, off, l);
            return result;
        }

    /// <summary>
    /// Builds a field descriptor from the result set's field info after asserting that fieldnr is
    /// below both FieldCount and the Fields length. OrgName falls back to Name when it is empty.
    /// </summary>
    public override TMYSQL_FIELD _mysql_fetch_field_direct(Object pres, uint fieldnr, [In] bool Unicode)
    {
        TMYSQL_FIELD result;
        Assert( !(pres == null), "Assertion failure", 1025 );
	    TMySqlResultSet r = pres as TMySqlResultSet;
        Assert( !(fieldnr >= (uint) r.FieldCount), "Assertion failure", 1027 );
        Assert( !(r.Fields == null), "Assertion failure", 1028 );
        Assert( !(fieldnr >= (uint) ((r.Fields != null) ? r.Fields.Length : 0)), "Assertion failure", 1029 );

        TMySqlFieldInfo P = r.Fields[(int) fieldnr];
        result.Name = P.Name;
        if (!string.IsNullOrEmpty(P.OrgName))
        {
            result.OrgName = P.OrgName;
        }
        else
        {
            result.OrgName = P.Name;
        }
        result.Table   = P.Table;
        result.OrgTable    = P.OrgTable;
        result.Flags       = (uint) P.Flags;
        result._type        = P._Type;
        result.Decimals    = (uint) P.Scale;
# pragma warning disable 429
        result.LengthInBytes  = CorrectFieldLen((uint) P.Length);
# pragma warning restore 429
        // Triples the byte length only when all of these hold: Unicode is requested, the field
        // belongs to a table, the session lacks protocol41, and the type is a character or set
        // type. If CorrectFieldLen yields 10, the length becomes 30.
        if ((Unicode && !string.IsNullOrEmpty(result.Table) && !r.Session.protocol41) &&
        		(P._Type == TMySqlFieldType.ftVarChar ||
        		P._Type == TMySqlFieldType.ftEnum || P._Type == TMySqlFieldType.ftSet ||
        		P._Type == TMySqlFieldType.ftVarString || P._Type == TMySqlFieldType.ftString))
        {
            result.LengthInBytes  = result.LengthInBytes * 3;
        }
        return result;
    }

    /// <summary>
    /// Runs the prepared statement with the given parameters. It returns 0 or the error code, which
    /// is also stored on the statement.
    /// </summary>
    public override int _mysql_stmt_execute(Object pstmt, TParamDescs Params, [In] bool Unicode)
    {
        TMySqlStmt stmt;
        EMySqlException e;
        int result;
        Assert( !(pstmt == null), "Assertion failure", 1073 );
        stmt = (TMySqlStmt) pstmt;
        stmt.errno = 0;
        stmt.error = "";

        try
        {
        {
            stmt.Execute(Params, Unicode);
            result = 0;
        }
        }
        catch (EMySqlException ex)
        {
            DelphiSystem.ExceptionObject = ex;
    		e = ex;
            {
                result = e.ErrorCode;
                stmt.errno = (uint) e.ErrorCode;
                stmt.error = e.Message;
            }
            DelphiSystem.ExceptionObject = null;
        }
        return result;
    }

    /// <summary>
    /// Passes through whatever stmt.Fetch returns as the result. row receives the filled binds on
    /// success and null on error, so the out parameter is assigned on both paths.
    /// </summary>
    public override int _mysql_stmt_fetch(Object pstmt, out Object row)
    {
        TMySqlStmt stmt;
        EMySqlException e;
        int result;
        TMySqlBinds bs = null;
        Assert( !(pstmt == null), "Assertion failure", 1096 );
        stmt = (TMySqlStmt) pstmt;
        stmt.errno = 0;
        stmt.error = "";
        try
        {
        {
            result = stmt.Fetch(ref bs);
            row = bs;
        }
        }
        catch (EMySqlException ex)
        {
            DelphiSystem.ExceptionObject = ex;
    		e = ex;
            {
                result = e.ErrorCode;
                stmt.errno = (uint) e.ErrorCode;
                stmt.error = e.Message;
                row = null;
            }
            DelphiSystem.ExceptionObject = null;
        }
        return result;
    }

    /// <summary>
    /// Allocates a bind set sized to the statement's field count and hands it to BindResult. If
    /// BindResult throws, the binds are freed and the exception rethrown. An EMySqlException is
    /// then recorded by the outer handler; other exceptions leave the method.
    /// </summary>
    public override byte _mysql_stmt_bind_result(Object pstmt, [In] MYSQL_BIND[] bnds)
    {
        TMySqlStmt stmt;
        EMySqlException e;
        byte result;
        TMySqlBinds resultBinds = null;
        Assert( !(pstmt == null), "Assertion failure", 694 );
        stmt = (TMySqlStmt) pstmt;
        stmt.errno = 0;
        stmt.error = "";

        try
        {
        {
            try
            {
                resultBinds = new TMySqlBinds(stmt.fieldCount);
                stmt.BindResult(resultBinds);
            }
            catch (Exception ex)
            {
                DelphiSystem.ExceptionObject = ex;
                resultBinds.Free();
                throw;
            }
            result = 0;
        }
        }
        catch (EMySqlException ex)
        {
            DelphiSystem.ExceptionObject = ex;
    		e = ex;
            {
                // The return keeps only the low byte of the code, so 2014 becomes 222, while
                // stmt.errno keeps the full value.
                result = (byte) e.ErrorCode;
                stmt.errno = (uint) e.ErrorCode;
                stmt.error = e.Message;
            }
            DelphiSystem.ExceptionObject = null;
        }
        return result;
    }

    /// <summary>
    /// Works on a row handle rather than a result set. Lens is sized to the row's Binds count, and
    /// a null Binds array gives a zero-length Lens and no loop passes.
    /// </summary>
    public override void _mysql_stmt_fetch_lengths(Object prow, ref int[] Lens)
    {
        int I;
        int C_1;
		TMySqlBinds r;

        r = prow as TMySqlBinds;
        if (((Lens != null) ? Lens.Length : 0) != ((r.Binds != null) ? r.Binds.Length : 0))
        {
            Array.Resize(ref Lens, (r.Binds != null) ? r.Binds.Length : 0);
        }
        C_1 = ((r.Binds != null) ? r.Binds.Length : 0) - 1;
        I = 0;
        if (C_1 >= I)
            do
            {
                Lens[I] = r.Binds[I].Length;
                ++I;
            }
            while (I != C_1 + 1);
    }

    /// <summary>
    /// Looks up the column in the statement's current Result binds, not in a fetched row handle.
    /// Offset 0 again yields IntPtr.Zero.
    /// </summary>
    public override IntPtr _mysql_stmt_fetch_value_ptr(Object pstmt, uint fieldnr)
    {
        Assert( !(pstmt == null), "Assertion failure", 1134 );
	    int Off;
	    TMySqlStmt stmt = pstmt as TMySqlStmt;
        TMySqlBind pbnd;
        TMySqlBinds bnds;
        IntPtr p;
        bnds = stmt.Result.ResultBind;
        pbnd = bnds.Binds[(int) fieldnr];
        Off = pbnd.Offset;
        if (Off != 0)
        {
            // Same address arithmetic as the result-set variant. The pointer depends on the
            // statement's current Result, so it is valid only until that result is replaced or
            // freed.
            p = new IntPtr(MemUtils.GetAddrOfPinnedObject(stmt.Result.GCHandleData).ToInt64() + Off);

        }
        else
        {
            p = IntPtr.Zero;
        }
        return p;
    }

    /// <summary>
    /// Records that the direct client is in use and takes its version from mysql_get_client_info;
    /// no library is checked or loaded here.
    /// </summary>
    public override void CheckMySQLLib()
    {
        FClientStructVer = TClientStructVer.cvDirect;
        FClientVer = mysql_get_client_info();
    }

    /// <summary>
    /// Stores the I/O handler on the session; this method is specific to this class and is not an
    /// override of the base API.
    /// </summary>
    public void SetIOHandler(Object pmysql, TMyIOHandler IOHandler)
    {
        Assert( !(pmysql == null), "Assertion failure", 1157 );
        TMySqlSession session = pmysql as TMySqlSession;
        session.IOHandler = IOHandler;
    }

        /// <summary>
        /// Forces the static constructor of the MySqlApiDirect unit type to run before this class
        /// is first used, so that unit's static setup has already happened.
        /// </summary>
        static TMySQLAPIDirect()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MySqlApiDirect).TypeHandle);
        }
        /// <summary>
        /// Writes val in little-endian order into four bytes starting at _pos. For example,
        /// 0x01020304 becomes 04 03 02 01 and -1 becomes FF FF FF FF. The uint casts make the
        /// shifts logical, so the sign is not extended.
        /// </summary>
        private static void WriteInt32(byte[] buff, int _pos,  int val)
        {
            buff[_pos] = (byte) (val & 255);
            buff[_pos + 1] = (byte) (( int )(( uint )(
            		val) >> 8) & 255);
            buff[_pos + 2] = (byte) (( int )(( uint )(
            		val) >> 16) & 255);
            buff[_pos + 3] = (byte) (( int )(( uint )(
            		val) >> 24));
        }

    }
}
