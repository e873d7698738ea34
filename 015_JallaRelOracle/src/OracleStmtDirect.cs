/*
 * Runs Oracle statements over the session's direct Communication channel, one server cursor per
 * instance. Prepare scans the SQL text for bind names and a statement kind, then encodes it; Bind
 * reorders the caller's binds to match those names; Execute opens a cursor when none is held and
 * sends the binds, plus the text on a first run, in one reused All7Packet. DescribeColumns and
 * Fetch then read column metadata and rows through the same cursor. Every round trip holds a lock
 * on the shared Communication object, and Close releases the cursor and resets the per-statement
 * state.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using System.Threading;

using JallaRel.Common;
using Exception = System.Exception;

namespace JallaRel.Oracle
{
	internal class OracleStmtDirect : OracleStmt
	{
		/// <summary>
		/// Taken from the session, so other users of it share this object; each round trip here
		/// locks on it.
		/// </summary>
		private Communication comm;

		private OracleSessionDirect directSession;

		private OracleBind[] defines;

		private OracleBind[] binds;

		private string[] paramNames;

		private byte[] bindBuffer;

		private byte[] defineBuffer;

		private OracleStmtType stmtType;

		/// <summary>
		/// Zero means no server cursor is open: IsClosed reports that, Execute opens one first and
		/// Close skips the server call.
		/// </summary>
		private short cursorId;

		/// <summary>
		/// Set from the last Execute reply; indexes sqlCodes and decides whether DescribeColumns
		/// asks the server at all.
		/// </summary>
		private ushort sqlCommandCode;

		private Oci.RowId81 rowId;

		private int commandTimeout;

		private int rowCount;

		/// <summary>
		/// Encoded by Prepare, possibly wrapped in a begin/end block, and sent only while the
		/// statement has not yet been executed.
		/// </summary>
		private byte[] sqlBytes;

		/// <summary>
		/// Holds -1 after any statement whose prepared type is not Update, Delete or Insert.
		/// </summary>
		private int rowsAffected;

		private short errorOffset;

		/// <summary>
		/// One packet object is reused by Execute and Fetch and retargeted through its properties;
		/// Close drops it.
		/// </summary>
		private All7Packet all7Packet;

		private OracleStmtState state;

		public OracleStmtDirect(OracleSession session): base(session, false)
		{
			directSession = (OracleSessionDirect)session;
			comm = directSession.pf;
			state = OracleStmtState.None;
		}

		/// <summary>
		/// Adopts an existing cursor, command code and state, so Execute will not open a new cursor
		/// while cursorId is non-zero.
		/// </summary>
		internal OracleStmtDirect(OracleSession session, short cursorId, ushort sqlCommandCode, OracleStmtState state): this(session)
		{
			this.cursorId = cursorId;
			this.sqlCommandCode = sqlCommandCode;
			this.state = state;
		}

		/// <summary>
		/// The finally block resets the fields even when the close round trip throws, leaving the
		/// object ready for another Prepare.
		/// </summary>
		public override void Close()
		{
			try
			{
				if (cursorId != 0 && comm.Connected)
				{
					comm.CommandTimeout = commandTimeout;
					ClosePacket packet;
					Communication communication;
					Monitor.Enter(communication = comm);
					try
					{
						packet = new ClosePacket(cursorId, comm);
						packet.Send();
						packet.ProcessReply();
					}
					finally
					{
						Monitor.Exit(communication);
					}
				}
			}
			finally
			{
				binds = null;
				paramNames = null;
				defines = null;
				state = OracleStmtState.None;
				cursorId = 0;
				all7Packet = null;
			}
		}

		public override void ClealBuffers()
		{
		}

		/// <summary>
		/// Slots not assigned keep the enum's default value, and SqlCode returns None for codes at
		/// or past the 198-slot end.
		/// </summary>
		static OracleStmtDirect()
		{
			sqlCodes = new OracleSqlCode[198];
			sqlCodes[2] = OracleSqlCode.Insert;
			sqlCodes[3] = OracleSqlCode.Select;
			sqlCodes[6] = OracleSqlCode.Update;
			sqlCodes[7] = OracleSqlCode.Delete;
			sqlCodes[17] = OracleSqlCode.Grant;
			sqlCodes[18] = OracleSqlCode.Revoke;
			sqlCodes[24] = OracleSqlCode.CreateProcedure;
			sqlCodes[25] = OracleSqlCode.AlterProcedure;
			sqlCodes[26] = OracleSqlCode.Lock;
			sqlCodes[28] = OracleSqlCode.Rename;
			sqlCodes[29] = OracleSqlCode.Comment;
			sqlCodes[30] = OracleSqlCode.Audit;
			sqlCodes[31] = OracleSqlCode.NoAudit;
			sqlCodes[44] = OracleSqlCode.Commit;
			sqlCodes[45] = OracleSqlCode.Rollback;
			sqlCodes[46] = OracleSqlCode.Savepoint;
			sqlCodes[47] = OracleSqlCode.PlsqlExecute;
			sqlCodes[48] = OracleSqlCode.SetTransaction;
			sqlCodes[51] = OracleSqlCode.Explain;
			sqlCodes[55] = OracleSqlCode.SetRole;
			sqlCodes[59] = OracleSqlCode.CreateTrigger;
			sqlCodes[60] = OracleSqlCode.AlterTrigger;
			sqlCodes[62] = OracleSqlCode.AnalyzeTable;
			sqlCodes[63] = OracleSqlCode.AnalyzeIndex;
			sqlCodes[64] = OracleSqlCode.AnalyzeCluster;
			sqlCodes[77] = OracleSqlCode.CreateType;
			sqlCodes[79] = OracleSqlCode.AlterRole;
			sqlCodes[80] = OracleSqlCode.AlterType;
			sqlCodes[81] = OracleSqlCode.CreateTypeBody;
			sqlCodes[82] = OracleSqlCode.CreateTypeBody;
			sqlCodes[85] = OracleSqlCode.TruncateTable;
			sqlCodes[86] = OracleSqlCode.TruncateCluster;
			sqlCodes[91] = OracleSqlCode.CreateFunction;
			sqlCodes[92] = OracleSqlCode.AlterFunction;
			sqlCodes[94] = OracleSqlCode.CreatePackage;
			sqlCodes[95] = OracleSqlCode.AlterPackage;
			sqlCodes[97] = OracleSqlCode.CreatePackageBody;
			sqlCodes[98] = OracleSqlCode.AlterPackageBody;
			sqlCodes[170] = OracleSqlCode.CallMethod;
			sqlCodes[192] = OracleSqlCode.AlterSynonym;
		}

		/// <summary>
		/// Accepts ASCII only; Prepare passes false when reading bind names, so a dollar sign ends
		/// a bind name but stays inside a keyword.
		/// </summary>
		private static bool IsNameChar(char ch, bool allowDollar)
		{
			return ('0' <= ch && ch <= '9') || ('A' <= ch && ch <= 'Z') || ('a' <= ch && ch <= 'z') || ch == '_' || (allowDollar && ch == '$');
		}

		/// <summary>
		/// Names are stored upper-cased and kept once, in order of first appearance; for example
		/// ":a ... :A ... :b" gives A then B.
		/// </summary>
		private void AddParamName(string name)
		{
			string upperName = name.ToUpper(CultureInfo.InvariantCulture);
			if (paramNames == null)
			{
				paramNames = new string[1];
			}
			else
			{
				for (int index = 0; index < paramNames.Length; index++)
				{
					if (paramNames[index] != null && paramNames[index].ToUpper(CultureInfo.InvariantCulture) == upperName)
					{
						return;
					}
				}
				string[] names = new string[paramNames.Length + 1];
				Array.Copy(paramNames, names, paramNames.Length);
				paramNames = names;
			}
			paramNames[paramNames.Length - 1] = upperName;
		}

		/// <summary>
		/// Clears binds, defines and names from any earlier text before rescanning.
		/// </summary>
		public override void Prepare(string query)
		{
			base.Prepare(query);
			defines = null;
			binds = null;
			paramNames = null;
			state = OracleStmtState.Initialized;
			stmtType = OracleStmtType.None;
			bool inLineComment = false;
			bool inBlockComment = false;
			bool inString = false;
			bool inQuotedName = false;
			bool hasReturning = false;
			int length = query != null ? query.Length : 0;
			// A single pass tracks line comments, block comments, string literals and
			// double-quoted names, so colons and keywords inside them are ignored.
			for (int pos = 0; pos < length; pos++)
			{
				char ch = query[pos];
				switch (ch)
				{
					// Only tab and newline end a line comment.
					case '\t':
					case '\n':
						inLineComment = false;
						continue;
					case '"':
						if (!inLineComment && !inBlockComment && !inString)
						{
							inQuotedName = !inQuotedName;
						}
						continue;
					case '\'':
						if (!inLineComment && !inBlockComment && !inQuotedName)
						{
							inString = !inString;
						}
						continue;
					case '-':
						if (!inBlockComment && !inString && !inQuotedName && pos + 1 < length && query[pos + 1] == '-')
						{
							inLineComment = true;
						}
						continue;
					case '/':
						if (!inLineComment && !inString && !inQuotedName && pos + 1 < length && query[pos + 1] == '*')
						{
							inBlockComment = true;
						}
						continue;
					case '*':
						if (!inLineComment && !inString && !inQuotedName && inBlockComment && pos + 1 < length && query[pos + 1] == '/')
						{
							inBlockComment = false;
						}
						continue;
					// A colon outside literals and comments starts a bind name; a bare colon with
					// no name characters after it adds nothing.
					case ':':
						if (inLineComment || inBlockComment || inString || inQuotedName)
						{
							continue;
						}
						pos++;
						int nameStart = pos;
						while (pos < length && IsNameChar(query[pos], false))
						{
							pos++;
						}
						if (pos > nameStart)
						{
							AddParamName(query.Substring(nameStart, pos - nameStart));
						}
						continue;
				}

				if (inLineComment || inBlockComment || inString || inQuotedName)
				{
					continue;
				}
				// Keywords are examined only until the type is known, except that Insert and
				// Update keep looking for RETURNING; bind names are still collected because the
				// colon case runs first.
				if (stmtType != OracleStmtType.None && stmtType != OracleStmtType.Insert && stmtType != OracleStmtType.Update)
				{
					continue;
				}
				if (!IsNameChar(ch, true))
				{
					continue;
				}
				int wordStart = pos;
				while (pos < length && IsNameChar(query[pos], true))
				{
					pos++;
				}
				string word = query.Substring(wordStart, pos - wordStart).ToUpper(CultureInfo.InvariantCulture);
				// The first word decides the type, and an unrecognised one leaves it None so the
				// next word is tried.
				if (stmtType == OracleStmtType.None)
				{
					if (word == "SELECT" || word == "WITH")
					{
						stmtType = OracleStmtType.Select;
					}
					else if (word == "UPDATE")
					{
						stmtType = OracleStmtType.Update;
					}
					else if (word == "DELETE")
					{
						stmtType = OracleStmtType.Delete;
					}
					else if (word == "INSERT")
					{
						stmtType = OracleStmtType.Insert;
					}
					else if (word == "BEGIN")
					{
						stmtType = OracleStmtType.Begin;
					}
					else if (word == "DECLARE")
					{
						stmtType = OracleStmtType.Declare;
					}
					else
					{
						stmtType = OracleStmtType.None;
					}
				}
				else if (word == "RETURNING")
				{
					stmtType = OracleStmtType.Begin;
					hasReturning = true;
				}
			}
			// Text with no recognised leading keyword is treated as a query.
			if (stmtType == OracleStmtType.None)
			{
				stmtType = OracleStmtType.Select;
			}
			string text = hasReturning ? "begin " + query + "; end;" : query;
			// UTF-8 is used only when the client charset code is 871; otherwise the platform
			// default encoding applies.
			if (comm.ClientCharset == 871)
			{
				sqlBytes = Encoding.UTF8.GetBytes(text);
			}
			else
			{
				sqlBytes = Encoding.Default.GetBytes(text);
			}
		}

		/// <summary>
		/// A null bind array or a text without bind names leaves binds null, so nothing is sent for
		/// them.
		/// </summary>
		public override void Bind(OracleBind[] bind, byte[] buffer)
		{
			binds = null;
			bindBuffer = buffer;
			if (paramNames != null && bind != null)
			{
				int count = Math.Min(paramNames.Length, bind.Length);
				binds = new OracleBind[paramNames.Length];
				for (int index = 0; index < count; index++)
				{
					binds[index] = bind[index];
				}
				// Slot i ends up holding the bind whose a member, upper-cased, equals
				// paramNames[i]; the search starts at i because earlier slots are already settled.
				// With names A, B and binds given as b, a, one swap gives a, b.
				for (int nameIndex = 0; nameIndex < paramNames.Length; nameIndex++)
				{
					bool found = false;
					for (int bindIndex = nameIndex; bindIndex < binds.Length; bindIndex++)
					{
						if ((paramNames[nameIndex] == null && binds[bindIndex].a == null) ||
							(binds[bindIndex].a != null && paramNames[nameIndex] == binds[bindIndex].a.ToUpper(CultureInfo.InvariantCulture)))
						{
							if (nameIndex != bindIndex)
							{
								OracleBind temp = binds[bindIndex];
								binds[bindIndex] = binds[nameIndex];
								binds[nameIndex] = temp;
							}
							found = true;
							break;
						}
					}
					// Every collected name must be matched, otherwise the bind step fails with
					// ORA-01036.
					if (!found)
					{
						throw new OracleException(1036, "ORA-01036 illegal variable name/number");
					}
				}
			}
		}

		/// <summary>
		/// Keeps the caller's array and buffer as given; Fetch sends them as the define items.
		/// </summary>
		public override void Define(OracleBind[] bind, byte[] buffer)
		{
			defines = bind;
			defineBuffer = buffer;
		}

		/// <summary>
		/// The server is asked only when the last command code is 3, which sqlCodes maps to Select;
		/// otherwise whatever array Define supplied, or null, is returned.
		/// </summary>
		public override OracleBind[] DescribeColumns()
		{
			defines = null;
			if (sqlCommandCode == 3)
			{
				comm.CommandTimeout = commandTimeout;
				Communication communication;
				Monitor.Enter(communication = comm);
				try
				{
					// Below version 8000 the columns arrive in pages, each reply giving the next
					// start column, and the loop appends pages until that value is 0.
					if (directSession.OracleVersion < 8000)
					{
						ushort startCol = 1;
						do
						{
							OdscrarrPacket packet = new OdscrarrPacket(cursorId, "", startCol, comm);
							packet.Send();
							packet.ProcessReply();
							OracleBind[] columns = packet.Columns;
							if (defines == null)
							{
								defines = columns;
							}
							else
							{
								OracleBind[] allColumns = new OracleBind[defines.Length + columns.Length];
								Array.Copy(defines, allColumns, defines.Length);
								Array.Copy(columns, 0, allColumns, defines.Length, columns.Length);
								defines = allColumns;
							}
							startCol = packet.StartCol;
						} while (startCol != 0);
					}
					else
					{
						OdnyPacket packet = new OdnyPacket(cursorId, null, comm);
						packet.Send();
						packet.ProcessReply();
						defines = packet.Columns;
					}
				}
				finally
				{
					Monitor.Exit(communication);
				}
			}
			// All the listed column type codes are rewritten to 109, so later code sees a single
			// code for them.
			if (defines != null)
			{
				for (int index = 0; index < defines.Length; index++)
				{
					switch (defines[index].b)
					{
						case 106:
						case 108:
						case 109:
						case 110:
						case 111:
						case 122:
							defines[index].b = 109;
							break;
					}
				}
			}
			return defines;
		}

		/// <summary>
		/// pq and pr are reset first so that values from an earlier execution never carry over.
		/// </summary>
		public override void Execute(int iters, OracleExecMode execMode)
		{
			pq = false;
			pr = "";
			comm.CommandTimeout = commandTimeout;
			Communication communication;
			Monitor.Enter(communication = comm);
			try
			{
				// The cursor is opened inside the same lock as the execute, so the id is set
				// before any other round trip can use this statement.
				if (cursorId == 0)
				{
					OpenPacket openPacket = new OpenPacket(comm);
					openPacket.Send();
					openPacket.ProcessReply();
					cursorId = openPacket.CursorID;
				}
				uint commitFlag = 0u;
				if ((execMode & OracleExecMode.CommitOnSuccess) != 0)
				{
					commitFlag = 256u;
				}
				// Only binds with type codes 1, 5, 96 and 97 are sized here; every other bind
				// keeps its c value.
				if (binds != null)
				{
					for (int index = 0; index < binds.Length; index++)
					{
						OracleBind bind = binds[index];
						switch (bind.b)
						{
							case 1:
							case 5:
							case 96:
							case 97:
								break;
							default:
								continue;
						}
						int maxSize = bind.k;
						if (comm.ClientCharset == 871 && comm.Unicode && bind.x == 0)
						{
							// Each iteration's value is re-read as UTF-16 and measured in UTF-8;
							// ten characters of a three-byte UTF-8 character take 20 UTF-16 bytes
							// but 30 UTF-8 bytes, so with k of 20 the size sent becomes 30.
							for (int iter = 0; iter < iters; iter++)
							{
								int valueOffset = bind.j + iter * bind.n;
								int indicatorOffset = bind.l + iter * bind.o;
								// Values are measured only when l is negative or the two bytes at
								// the indicator offset are both zero; the length, when m is
								// positive, is a little-endian 16-bit number read at m.
								if (bind.l < 0 || (bindBuffer[indicatorOffset] == 0 && bindBuffer[indicatorOffset + 1] == 0))
								{
									string value;
									if (bind.m > 0)
									{
										value = Encoding.Unicode.GetString(bindBuffer, valueOffset, bindBuffer[bind.m] | bindBuffer[bind.m + 1] << 8);
									}
									else
									{
										value = Encoding.Unicode.GetString(bindBuffer, valueOffset, bind.k);
									}
									int byteCount = Encoding.UTF8.GetByteCount(value);
									if (byteCount > maxSize)
									{
										maxSize = byteCount;
									}
								}
							}
						}
						binds[index].c = maxSize;
					}
				}
				// A statement not yet executed sends its SQL text with extra flag bit 1; a
				// re-execution sends only the binds, reusing the parsed cursor.
				All7Packet packet = all7Packet;
				if (state < OracleStmtState.Executed)
				{
					if (packet == null)
					{
						all7Packet = new All7Packet(cursorId, stmtType, commitFlag | 1u | 32u, sqlBytes, binds, bindBuffer, false, comm);
						packet = all7Packet;
					}
					else
					{
						packet.Command = commitFlag | 1u | 32u;
						packet.SqlText = sqlBytes;
						packet.Items = binds;
						packet.ItemBuffer = bindBuffer;
						packet.IsDefine = false;
					}
				}
				else if (packet == null)
				{
					all7Packet = new All7Packet(cursorId, stmtType, commitFlag | 32u, null, binds, bindBuffer, false, comm);
					packet = all7Packet;
				}
				else
				{
					packet.Command = commitFlag | 32u;
					packet.SqlText = null;
					packet.Items = binds;
					packet.ItemBuffer = bindBuffer;
					packet.IsDefine = false;
				}
				// The iteration count makes one round trip execute the binds that many times.
				packet.ExecIters = (uint)iters;
				packet.Send();
				packet.ProcessReply();
				sqlCommandCode = packet.SqlCode;
				pq = packet.SuccessWithInfo;
				if (pq)
				{
					pr = JallaRel.Common.Res.a("ORA24344");
				}
				// For the listed DDL codes, pq and pr are overwritten when the string from
				// OracleUtils.e for the server version compares at or above "10".
				switch (SqlCode)
				{
					case OracleSqlCode.CreateProcedure:
					case OracleSqlCode.AlterProcedure:
					case OracleSqlCode.CreateSynonym:
					case OracleSqlCode.CreateTrigger:
					case OracleSqlCode.AlterTrigger:
					case OracleSqlCode.CreateType:
					case OracleSqlCode.AlterType:
					case OracleSqlCode.CreateTypeBody:
					case OracleSqlCode.AlterTypeBody:
					case OracleSqlCode.CreateFunction:
					case OracleSqlCode.AlterFunction:
					case OracleSqlCode.CreatePackage:
					case OracleSqlCode.AlterPackage:
					case OracleSqlCode.CreatePackageBody:
					case OracleSqlCode.AlterPackageBody:
					case OracleSqlCode.AlterSynonym:
						if (string.Compare(OracleUtils.e(Session.ServerVersion), "10") >= 0)
						{
							pq = true;
							pr = "24439";
						}
						break;
				}
				switch (Type)
				{
					case OracleStmtType.Update:
					case OracleStmtType.Delete:
					case OracleStmtType.Insert:
						rowsAffected = packet.RowCount;
						break;
					default:
						rowsAffected = -1;
						break;
				}
				// The reply's error offset and row id are kept after every successful execute, for
				// callers reading RowId.
				errorOffset = packet.ErrorOffset;
				rowId = packet.RowId;
				state = OracleStmtState.Executed;
			}
			finally
			{
				Monitor.Exit(communication);
			}
		}

		/// <summary>
		/// Requires a prior Execute, otherwise ORA-24338 is raised; the shared packet is switched
		/// to the define items and buffer.
		/// </summary>
		public override bool Fetch(int count)
		{
			All7Packet packet;
			bool hasMore;
			Communication communication;
			Monitor.Enter(communication = comm);
			try
			{
				if (state < OracleStmtState.Executed)
				{
					throw new OracleException(24338, JallaRel.Common.Res.a("ORA24338"));
				}
				comm.CommandTimeout = commandTimeout;
				packet = all7Packet;
				if (packet == null)
				{
					all7Packet = new All7Packet(cursorId, stmtType, 64u, null, defines, defineBuffer, true, comm);
					packet = all7Packet;
				}
				else
				{
					packet.Command = 64u;
					packet.SqlText = null;
					packet.Items = defines;
					packet.ItemBuffer = defineBuffer;
					packet.IsDefine = true;
				}
				packet.ExecIters = (uint)count;
				// RowCount goes out as the requested count and is read back as the rows actually
				// returned, which the RowCount property exposes.
				packet.RowCount = count;
				packet.Send();
				packet.ProcessReply();
				rowCount = packet.RowCount;
				// hasMore is false once the reply reports end of data.
				hasMore = !packet.EOF;
			}
			finally
			{
				Monitor.Exit(communication);
			}
			return hasMore;
		}

		/// <summary>
		/// An error offset past the last character of the SQL text is clamped to that character's
		/// index through e.a.
		/// </summary>
		public override void GetErrorList(OracleException e)
		{
			if (base.Sql.Length > 0 && e.Offset > base.Sql.Length - 1)
			{
				e.a(base.Sql.Length - 1);
			}
		}

		public override bool IsClosed
		{
			get
			{
				return cursorId == 0;
			}
		}

		public override int RowsAffected
		{
			get
			{
				return rowsAffected;
			}
		}

		/// <summary>
		/// Always reports zero, and any value assigned is ignored.
		/// </summary>
		public override int PrefetchRows
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public override OracleStmtState State
		{
			get
			{
				return state;
			}
		}

		public override OracleStmtType Type
		{
			get
			{
				return stmtType;
			}
		}

		/// <summary>
		/// Command codes outside the table map to None, while unassigned slots inside it return the
		/// enum's default.
		/// </summary>
		public override OracleSqlCode SqlCode
		{
			get
			{
				if ((int)sqlCommandCode >= sqlCodes.Length)
				{
					return OracleSqlCode.None;
				}
				return sqlCodes[(int)sqlCommandCode];
			}
		}

		public override int RowCount
		{
			get
			{
				return rowCount;
			}
		}

		public override string RowId
		{
			get
			{
				return OracleUtils.a(rowId);
			}
		}

		public short CursorID
		{
			get
			{
				return cursorId;
			}
			set
			{
				cursorId = value;
			}
		}

		public override int CommandTimeout
		{
			get
			{
				return commandTimeout;
			}
			set
			{
				commandTimeout = value;
			}
		}

		private static OracleSqlCode[] sqlCodes;
	}
}
