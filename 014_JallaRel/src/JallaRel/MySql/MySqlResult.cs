namespace JallaRel.MySql
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Data;
	using System.Data.SqlTypes;
	using System.Globalization;
	using System.IO;
	using JallaRel.Common;


	// An instance of this class holds and manages a statement (in the case of
	// prepared statement). When it is used first time, the statement is fully
	// parsed and only pointers to its SQL text and parameter list are cached
	// in this class. For other execution, the cached SQL text is used; only new
	// values of the parameters are copied from cached parameter list. After
	// the statement is processed, result sets and results are cached also.

	internal class MySqlResult : IDisposable
	{
		class CachedResultSet
		{
			MySqlResultSet result;
			int position;
			int len;
			int recordsAffected;
			int recordCount;

			public CachedResultSet(MySqlResultSet result, int position, int len,
				int recordsAffected, int recordCount)
			{
				this.result = result;
				this.position = position;
				this.len = len;
				this.recordsAffected = recordsAffected;
				this.recordCount = recordCount;
			}

			public int RecordsAffected
			{
				get {return recordsAffected;}
				set {recordsAffected = value;}
			}

			public int RecordCount
			{
				get {return recordCount;}
				set {recordCount = value;}
			}

			public MySqlResultSet Result
			{
				get {return result;}
				set {result = value;}
			}

			public int Position
			{
				get {return position;}
			}

			public int Len
			{
				get {return len;}
			}
		}

		class CachedStmt : CachedResultSet
		{
			MySqlStmt				stmt;
			ArrayList				parms;
			MySqlBind[]				bindArray;
			int[]					lengthArray;
			int[]					offsetArray;
			public byte[]			Buffer;

			public CachedStmt(MySqlStmt stmt, ArrayList parms,
				MySqlBind[] bindArray, int[] offsetArray, int[] lengthArray, 
				int position, int len) : base(null, position, len, 0, 0)
			{
				this.stmt = stmt;
				this.parms = parms;
				this.bindArray = bindArray;
				this.lengthArray = lengthArray;
				this.offsetArray = offsetArray;
				Buffer = null;
				#if !WindowsCE
				#if DEBUG
					if(bindArray != null)
						System.Diagnostics.Debug.Assert(bindArray.Length == parms.Count);
					else if(parms != null)
						System.Diagnostics.Debug.Assert(parms.Count == 0);
				#endif
				#endif
			}

			public CachedResultSet WrapResult(MySqlResultSet result)
			{
				return new MySqlResult.CachedResultSet(result, Position, Len,
					RecordsAffected, RecordCount);
			}

			public MySqlStmt Stmt
			{
				get {return stmt;}
			}

			public ArrayList Parms
			{
				get {return parms;}
			}

			public MySqlBind[] BindArray
			{
				get {return bindArray;}
			}

			public int[] OffsetArray
			{
				get {return offsetArray;}
			}

			public int[] LengthArray
			{
				get {return lengthArray;}
			}
		}

		MySqlSession			session;
		string					sql;
		MySqlCommandParser		sqlParser;
		Encoding				encoding;

		MySqlResultSet			result;
		ArrayList				resList;
		bool					prepared;
		bool					cached;
		bool					disposed;
		int						recordsAffected;
		int						recordCount;
		int						curResIndex;
		bool					parserError;

		int						resPos;
		int						resLen;

		public MySqlResult(MySqlSession session, string sql,
			MySqlCommandParser sqlParser)
		{
			this.session	= session;
			this.sql		= sql;
			this.sqlParser	= sqlParser;
			encoding		= sqlParser.Encoding;
		}

		~MySqlResult()
		{
			try {Dispose(false);} catch {};
		}

		public void Dispose()
		{
			Dispose(true);

        }

		void Dispose(bool calledFromDispose)
		{
			if(disposed) 
			{
				disposed = false;
				return;
			}

			if(prepared && resList != null)
			{
				foreach(CachedResultSet set in resList)
				{
					if(set is CachedStmt)
					{
						((CachedStmt)set).Stmt.Dispose(calledFromDispose);
					}
				}
				resList = null;
				prepared = false;
			}
			GC.SuppressFinalize(this);
		}

		public void CloseResult(bool closeReader)
		{
			if(cached)
			{
				for(int i = 0; i < resList.Count; i++)
				{
					CachedResultSet res = (CachedResultSet)resList[i];
					if(res.Result != null)
					{
						res.Result.Dispose();
						res.Result = null;
					}
					if(!(res is CachedStmt))
						resList.RemoveAt(i--);
				}
				cached = false;
			}
			
			if(result != null && session != null)
			{
				result.Dispose();
				session.FreeQuery(!closeReader);
				result = null;
			}

			Dispose(true);
		}

		internal void DiscardLastCached()
		{
			if(!cached)
				throw new InvalidOperationException(Res.GetString(
					"NoResultsCached"));

			if(resList[resList.Count - 1] is CachedStmt)
				((CachedStmt)resList[resList.Count - 1]).Result = null;
			else
				resList.RemoveAt(resList.Count - 1);
		}
		
		public void ClearResultSet()
		{
			if(result != null)
			{
				result.Dispose();
				result = null;
			}
		}

		public bool NextResult()
		{
			if(cached)
				return CachedNextResult();
			if(prepared)
				return PreparedNextResult();
			return NonPreparedNextResult();
		}

		bool NonPreparedNextResult()
		{
			ClearResultSet();

			int commandType = 0;

			resPos = sqlParser.Position;

			byte[] buffer = null;
			ArrayList parms;

			while(session.MoreResultsExists ||
				(buffer = sqlParser.NextCommandBuffer(out commandType, out parms)) != null)
			{
				resLen = sqlParser.Position - resPos;
				result = session.ExecuteQuery(buffer, commandType, false);

				recordsAffected = Math.Max(recordsAffected, (int) session.RecordsAffected);
				recordCount = Math.Max(recordCount, (int) session.RecordCount);

				if(result != null)
					return true;
				resPos = sqlParser.Position;
			}
			session.FreeQuery(false);
			result = null;
			return false;
		}

		bool CachedNextResult()
		{
			// move to non-empty result set
			while(curResIndex < resList.Count)
			{
				CachedResultSet res = (CachedResultSet)resList[curResIndex];
				if(res is CachedStmt && res.Result == null)
				{
					curResIndex++;
					continue;
				}
				else
				{
					result = res.Result;
					resPos = res.Position;
					resLen = res.Len;

					recordsAffected = Math.Max(recordsAffected, res.RecordsAffected);
					recordCount = Math.Max(recordCount, res.RecordCount);
					curResIndex++;
					return true;
				}
			}
			return false;
		}

		bool PreparedNextResult()
		{
			while(curResIndex < resList.Count)
			{
				if(result != null)
				{
					result.Dispose();
					result = null;
				}

				CachedStmt stmtSet	= (CachedStmt)resList[curResIndex];
				MySqlStmt stmt		= stmtSet.Stmt;

				resPos = stmtSet.Position;
				resLen = stmtSet.Len;

				if(stmt == null)
				{
					parserError = true;
					return false;
				}

				result = stmt.Execute(false);

				recordsAffected = Math.Max(recordsAffected, (int) stmt.RecordsAffected);
				recordCount = Math.Max(recordCount, (int) stmt.RecordCount);

				if(!session.MoreResultsExists || stmt is MySqlStmtApi)
					curResIndex++;
				if(result != null)
					return true;
			}
			return false;
		}

		public void SeekResult(int index)
		{
			if(!cached)
				throw new InvalidOperationException(Res.GetString(
					"NoResultsCached"));

			curResIndex = index;

			// move to non-empty result set
			NextResult();
		}

		public void Execute()
		{
			if(prepared)
				CachePreparedStmt();
			else
				CacheStmt();
		}

		void CacheStmt()
		{
			resList = new ArrayList();
			cached = true;

			int position = 0;
			int commandType = 0;
			ArrayList	parms;

			byte[] buffer = null;
			while(session.MoreResultsExists || 
				(buffer = sqlParser.NextCommandBuffer(out commandType, out parms)) != null)
			{
				result = session.ExecuteQuery(buffer, commandType, true);

				recordsAffected = Math.Max(recordsAffected, (int) session.RecordsAffected);
				recordCount = Math.Max(recordCount, (int) session.RecordCount);
				if(result != null)
					resList.Add(new CachedResultSet(result, position,
						sqlParser.Position - position,
						(int) session.RecordsAffected, (int) session.RecordCount));
				position = sqlParser.Position;
			}
			session.FreeQuery(true);
		}

		void CachePreparedStmt()
		{
			cached = true;

			session.Execute();

			for(int i = 0; i < resList.Count; i++)
			{
				CachedStmt cachedStmt	= (CachedStmt)resList[i];
				MySqlStmt stmtApi		= cachedStmt.Stmt;
				if(stmtApi == null)
				{
					parserError = true;
					return;
				}
				result = stmtApi.Execute(true);

				recordsAffected = Math.Max(recordsAffected, (int) stmtApi.RecordsAffected);
				recordCount = Math.Max(recordCount, (int) stmtApi.RecordCount);
				if(result != null)
				{
					cachedStmt.Result			= result;
					cachedStmt.RecordsAffected	= (int) stmtApi.RecordsAffected;
					cachedStmt.RecordCount		= (int) stmtApi.RecordCount;
				}
				while(session.MoreResultsExists)
				{
					result = stmtApi.Execute(true);
					recordsAffected = Math.Max(recordsAffected, (int) stmtApi.RecordsAffected);
					recordCount = Math.Max(recordCount, (int) stmtApi.RecordCount);
					if(result != null)
					{
						CachedResultSet cset = cachedStmt.WrapResult(result);
						cset.RecordsAffected		= (int) stmtApi.RecordsAffected;
						cset.RecordCount			= (int) stmtApi.RecordCount;
						resList.Insert(++i, cset);
					}
				}
				session.Status = MySqlStatus.Ready;
			}
		}

		void PrepareData(ArrayList parms, MySqlBind[] bindArray, ref byte[] buffer,
			int[] offsetArray, int[] lengthArray)
		{
			if(bindArray == null)
				return;

			MemoryStream stream = new MemoryStream();
			byte[] bytes = null;

			for(int i = 0; i < bindArray.Length; i++)
			{
				MySqlParameter p	= (MySqlParameter)parms[i];
				bindArray[i].type	= p.MySqlType;
				object v			= p.InternalValue;
				bool isNull			= v is INullable ? ((INullable)v).IsNull : Utils.IsNull(v);
				if(isNull)
				{
					offsetArray[i]	= -1;
					lengthArray[i]	= 0;
					bindArray[i].saveType = MySqlFieldType.Null;
				}
				else
				{
					offsetArray[i]	= (int) stream.Position;
					v				= p.InternalValue;
					bytes			= null;
					switch(p.MySqlType)
					{
						case MySqlType.Char:
						case MySqlType.VarChar:
							bindArray[i].saveType = MySqlFieldType.String;
							if(v is MySqlText)
								bytes = ((MySqlText)v).Bytes;
							else if(v is char[])
								bytes = encoding.GetBytes((char[])v);
							else
								bytes = encoding.GetBytes(v.ToString());
							break;
						
						case MySqlType.Binary:
							bindArray[i].saveType = MySqlFieldType.Binary;
							if(v is MySqlBinaryString)
							{
								MySqlBinaryString bs = (MySqlBinaryString) v;
								bytes = bs.Buffer;
							}
							else
								bytes = encoding.GetBytes(v.ToString());
							break;
						
						case MySqlType.VarBinary:
							bindArray[i].saveType = MySqlFieldType.VarBinary;
							if(v is MySqlBinaryString)
								bytes = ((MySqlBinaryString)v).Buffer;
							else
								bytes = encoding.GetBytes(v.ToString());
							break;
						
						case MySqlType.Text:
							bindArray[i].saveType = MySqlFieldType.Text;
							if(v is MySqlText)
								bytes = ((MySqlText)v).Bytes;
							else if(v is char[])
								bytes = encoding.GetBytes((char[])v);
							else
								bytes = encoding.GetBytes(v.ToString());
							break;
						
						case MySqlType.TinyInt:
							if(p.DbType == DbType.Byte)
							{
								bindArray[i].saveType = MySqlFieldType.UTiny;
								bindArray[i].flags |= 32;
								bytes = new byte[] {(byte) Convert.ToInt32(v)};
							}
							else
							{
								bindArray[i].saveType = MySqlFieldType.Tiny;
								bytes = BitConverter.GetBytes((short)(sbyte) Convert.ToInt32(v));
							}
							break;
						case MySqlType.SmallInt:
							if(p.DbType == DbType.UInt16)
							{
								bindArray[i].saveType = MySqlFieldType.UShort;
								bindArray[i].flags |= 32;
								bytes = BitConverter.GetBytes((ushort) Convert.ToInt32(v));
							}
							else
							{
								bindArray[i].saveType = MySqlFieldType.Short;
								bytes = BitConverter.GetBytes((short) Convert.ToInt32(v));
							}
							break;
						case MySqlType.Year:
							bindArray[i].saveType = MySqlFieldType.Short;
							bytes = BitConverter.GetBytes((short) Convert.ToInt32(v));
							break;
						case MySqlType.Int:
							if(p.DbType == DbType.UInt32)
							{
								bindArray[i].saveType = MySqlFieldType.ULong;
								bindArray[i].flags |= 32;
								bytes = BitConverter.GetBytes(Convert.ToUInt32(v));
							}
							else
							{
								bindArray[i].saveType = MySqlFieldType.Long;
								bytes = BitConverter.GetBytes(Convert.ToInt32(v));
							}
							break;
						case MySqlType.BigInt:
						case MySqlType.Bit:
							if(p.DbType == DbType.UInt64)
							{
								bindArray[i].saveType = MySqlFieldType.ULongLong;
								bindArray[i].flags |= 32;
								bytes = BitConverter.GetBytes(Convert.ToUInt64(v));
							}
							else
							{
								bindArray[i].saveType = MySqlFieldType.LongLong;
								bytes = BitConverter.GetBytes(Convert.ToInt64(v));
							}
							break;
						case MySqlType.Float:
							bindArray[i].saveType = MySqlFieldType.Float;
							bytes = BitConverter.GetBytes(Convert.ToSingle(v));
							break;
						case MySqlType.Double:
							bindArray[i].saveType = MySqlFieldType.Double;
							bytes = BitConverter.GetBytes(Convert.ToDouble(v));
							break;
						case MySqlType.Decimal:
							if(MySqlUtils.MySqlVersion(session.ServerVersion) < 50003)
								bindArray[i].saveType = MySqlFieldType.Decimal;
							else
								bindArray[i].saveType = MySqlFieldType.NewDecimal;
							if(v is MySqlDecimal)
								bytes = encoding.GetBytes(v.ToString());
							else
								bytes = encoding.GetBytes(Convert.ToDecimal(v).ToString(
									NumberFormatInfo.InvariantInfo));
							break;
						case MySqlType.Date:
						case MySqlType.DateTime:
						case MySqlType.TimeStamp:
							if(p.MySqlType == MySqlType.TimeStamp)
								bindArray[i].saveType = MySqlFieldType.TimeStamp;
							else
								bindArray[i].saveType = MySqlFieldType.DateTime;
							bytes = new byte[36];
							DateTime dt = Convert.ToDateTime(v);
							bytes[0] = (byte) dt.Year;
							bytes[1] = (byte) (dt.Year >> 8);
							bytes[4] = (byte) dt.Month;
							bytes[8] = (byte) dt.Day;
							bytes[12] = (byte) dt.Hour;
							bytes[16] = (byte) dt.Minute;
							bytes[20] = (byte) dt.Second;
							break;
						case MySqlType.Time:
							bindArray[i].saveType = MySqlFieldType.Time;
							bytes = new byte[36];
							TimeSpan ts = (TimeSpan)v;
							bytes[8]  = (byte) ts.Days;
							bytes[9]  = (byte) (ts.Days >> 8);
							bytes[10] = (byte) (ts.Days >> 16);
							bytes[11] = (byte) (ts.Days >> 24);
							bytes[12] = (byte) ts.Hours;
							bytes[16] = (byte) ts.Minutes;
							bytes[20] = (byte) ts.Seconds;
							break;
						case MySqlType.Blob:
							bindArray[i].saveType = MySqlFieldType.Blob;
							if(v is byte[])
								bytes = (byte[]) v;
							else if(v is MySqlBlob)
								bytes = ((MySqlBlob)v).Bytes;
							else
								throw new NotSupportedException(v.GetType().FullName + 
									" is not supported for blob value.");
							break;
						default:
							throw new NotSupportedException(p.MySqlType + " is not supported");
					}
					lengthArray[i] = bytes.Length;
					stream.Write(bytes, 0, bytes.Length);
				}
			}
			buffer = stream.GetBuffer();
		}

		public void Reset()
		{
			if(prepared && resList != null)
			{
				CachedStmt stmtSet = null;
				
				foreach(CachedResultSet set in resList)
				{
					if(set is CachedStmt)
					{
						stmtSet = (CachedStmt)set;
						PrepareData(stmtSet.Parms, stmtSet.BindArray, ref stmtSet.Buffer,
							stmtSet.OffsetArray, stmtSet.LengthArray);
						if(stmtSet.Parms != null && stmtSet.Parms.Count > 0)
							stmtSet.Stmt.BindParams(stmtSet.BindArray, stmtSet.Buffer,
								stmtSet.OffsetArray, stmtSet.LengthArray);
					}
				}
			}

			curResIndex	= 0;
			recordsAffected	= -1;
			recordCount		= -1;
			parserError		= false;
			sqlParser.Reset();
			disposed		= true;
		}

		public void PrepareStatements()
		{
			resList = new ArrayList();
			sqlParser.Reset();
			int position = 0;
			int commandType;
			ArrayList parms;

			byte[] buffer;
			while((buffer = sqlParser.NextCommandBuffer(out commandType, out parms)) != null)
			{
				MySqlStmt stmtApi = session.PrepareStmt(buffer, commandType);
				if(stmtApi == null)
				{
					parserError = true;
					return;
				}
				// check number of parameters and number of bound parameters
				int paramCount = stmtApi.ParamCount;
				if(paramCount > parms.Count)
				{
					throw new System.ArgumentException("Not all parameters bound.");
				}
				else if(paramCount < parms.Count)
					throw new System.ArgumentException("To many parameters bound.");

				MySqlBind[] bindArray = null;
				int[] sendLongDataArray = null, offsetArray = null;
				if(paramCount > 0)
				{
					bindArray = new MySqlBind[paramCount];
					sendLongDataArray = new int[paramCount];
					offsetArray = new int[paramCount];
				}

				resList.Add(new CachedStmt(stmtApi, parms, bindArray, offsetArray,
					sendLongDataArray,	position, sqlParser.Position - position));

				position = sqlParser.Position;
			}
			prepared = true;
		}

		public int ResultCount
		{
			get
			{
				if(!cached)
					return 1;
				return resList.Count;
			}
		}

		public int CurrentResult
		{
			get
			{
				if(!cached)
					return 0;
				return curResIndex;
			}
		}

		public bool HasResult
		{
			get {return result != null;}
		}

		public bool HasError
		{
			get {return parserError;}
		}
	
		public MySqlResultSet ResultSet
		{
			get {return result;}
		}

		public bool Prepared
		{
			get {return prepared;}
		}

		public string Sql
		{
			get
			{
				if(sql.Length < resPos + resLen)
					throw new System.ArgumentOutOfRangeException(
						"SQL position exceeds string length.");
				return sql.Substring(resPos, resLen);
			}
		}

		public int RecordsAffected
		{
			get {return recordsAffected;}
		}

		public int RecordCount
		{
			get {return recordCount;}
		}
	}
}
