/*
 * Runs a batch of SQL statements over a ServerConnection and walks their result sets one at a
 * time, in one of three ways: streaming them, buffering them all, or preparing each statement on
 * the server and executing it with bound parameters. A PagingStatement yields one serialized
 * command per call, together with its parameters. The position it reports before and after each
 * call marks which slice of the SQL text produced each result, so CurrentSql can return it.
 * resultCache holds CacheEntry items for buffered results and ParameterEntry items for prepared
 * commands, and isBufferedResult and isStatement decide which MoveNext path runs. Prepare must
 * come before Execute or MoveNext for the prepared path, and Reset rebinds the current parameter
 * values so the same prepared commands can run again.
 */
using System;
using System.IO;
using System.Text;
using System.Collections; 
using System.Globalization;
using System.Data;
using JallaRel.Common;


namespace JallaRel.MySql
{
	/// <summary>
	/// 底层ResultSet/Statement器类, 负责提取结果集或供应外参数值
	/// </summary>
	internal class PreparedStatement:System.IDisposable
	{
		#region 变量
        
        /// <summary>
        /// 执行语句的连接
        /// </summary>
        private ServerConnection connection; 

        /// <summary>
        /// SQL语句字符串
        /// </summary>
        private string sql;

        /// <summary>
        /// 逐条序列化SQL语句的源
        /// </summary>
        private PagingStatement statement;

        /// <summary>
        /// 数据库字符集
        /// </summary>
        private Encoding encoding;

		/// <summary>
		/// 当前结果集
		/// </summary>
		private ResultReader result;

		/// <summary>
		/// 缓存的结果集
		/// </summary>
		private ArrayList resultCache;

        /// <summary>
        /// 已读结果中的最大字段数
        /// </summary>
        private int maxFieldCount;

        /// <summary>
        /// 已读结果中的最大记录数
        /// </summary>
        private int maxRecordCount;

		/// <summary>
		/// 缓存中下一个结果的索引
		/// </summary>
		private int bufferIndex;

        /// <summary>
        /// 准备语句失败, 不再有数据
        /// </summary>
        private bool isEndOfData;

        /// <summary>
        /// 对应当前语句的SQL字符串的开始位置
        /// </summary>
        private int sqlPosition;

        /// <summary>
        /// 对应当前语句的SQL字符串的长度
        /// </summary>
        private int sqlLength;

        /// <summary>
        /// 如果为true, 说明语句已经在服务器上准备好了
        /// </summary>
        private bool isStatement = false;

        /// <summary>
        /// 如果为true, 说明已经缓冲结果集了
        /// </summary>
        private bool isBufferedResult = false;

        /// <summary>
        /// 重置后, 下一次Dispose不执行
        /// </summary>
        private bool isResetState = false;
        
        #endregion
		
		#region 构造
		
        /// <summary>
        /// 内部构造
        /// </summary>
        /// <param name="connection">执行语句的连接</param>
        /// <param name="sql">发向服务器的SQL语句</param>
        /// <param name="statement">逐条序列化SQL语句的源</param>
        public PreparedStatement(ServerConnection connection, string sql, PagingStatement statement)
		{
            this.connection = connection;
			this.sql = sql;
			this.statement = statement;
			// The encoding is read from the statement once here; SerializeBindParameters later
			// uses it to turn strings, text, decimals and other fallback values into bytes.
			this.encoding = statement.GetEncoding();
		}

		~PreparedStatement()
		{
			// On the finalizer path any exception from closing server commands is swallowed, and
			// false is passed on to each command's Close.
			try
			{
                Dispose(false);
			}
			catch
			{
			}
		}
		#endregion
		
		#region 内部工具

		/// <summary>
		/// Shared by Dispose, Close and the finalizer. When statements are prepared, it closes the
		/// command held by each ParameterEntry, drops the cache and clears isStatement so MoveNext
		/// falls back to the direct path. The single call right after Reset is skipped so that a
		/// reset statement keeps its prepared commands, and that skipped call also leaves
		/// finalization enabled.
		/// </summary>
		private void Dispose(bool disposing)
		{
            // 重置之后的第一次Dispose不执行
            if (isResetState)
            {
                // Clearing the flag means only the first Dispose after a Reset is ignored; a
                // second call closes everything.
                isResetState = false;
                return;
            }
			if (isStatement && (resultCache != null) )
			{		// 关闭服务器上准备好的语句
				foreach (CacheEntry current in resultCache)
				{
					// Plain CacheEntry items hold only buffered results and own no server command,
					// so only ParameterEntry items need closing.
					if (current is ParameterEntry)
					{
						((ParameterEntry)current).Command.Close(disposing);
					}
				}
				resultCache = null;
				isStatement = false;
			}
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 逐条发送SQL语句, 不缓存结果
        /// </summary>
        private bool MoveNextDirect()
        {
            // Streams results without caching. The previous result is disposed first, then
            // commands are serialized and sent one by one until one yields a result set.
            // Statements for which ReadResult gives null are passed over, with sqlPosition moved
            // to the start of the next statement's text.
            CloseCurrentResult();
            int count = 0;
            sqlPosition = statement.GetPosition();
            ArrayList parameters;
            byte[] packet = null;
            // When the connection still has pending results, the || short-circuits and
            // SerializeCommand is not called, so the remaining result sets of the current
            // statement are read before the next statement is serialized, and packet keeps its
            // previous value.
            while (connection.HasMoreResults || (packet = statement.SerializeCommand(out count, out parameters)) != null)
            {
                // Measured after serialization, so the span covers exactly the text consumed for
                // this command; for example, positions 0 then 25 give sqlPosition 0 and sqlLength
                // 25.
                sqlLength = statement.GetPosition() - sqlPosition;
                result = connection.ReadResult(packet, count, false);
                // The maxima track the largest column and record counts seen across all commands
                // read so far, including those that return no result set.
                maxFieldCount = Math.Max(maxFieldCount, (int)connection.ColumnCount);
                maxRecordCount = Math.Max(maxRecordCount, (int)connection.RecordCount);
                if (result != null)
                {
                    return true;
                }
                sqlPosition = statement.GetPosition();
            }
            // Reached once the connection has no pending results and the statement has no more
            // commands; result is nulled so CurrentResult reports nothing.
            connection.CompleteResults(false);
            result = null;
            return false;
        }

        /// <summary>
        /// 从缓存中取下一个结果集
        /// </summary>
        private bool MoveNextCached()
        {
            // Reads from the cache built by ExecuteBuffered or ExecutePrepared. Prepared entries
            // whose command returned no result set are skipped. The first entry with a result
            // becomes current and bufferIndex moves past it, so after entry 2 is loaded
            // bufferIndex is 3.
            while (bufferIndex < resultCache.Count)
            {
                CacheEntry entry = (CacheEntry)resultCache[bufferIndex];
                if (entry is ParameterEntry && entry.Result == null)
                {
                    bufferIndex++;
                }
                else
                {
                    result = entry.Result;
                    sqlPosition = entry.Offset;
                    sqlLength = entry.Length;
                    maxFieldCount = Math.Max(maxFieldCount, entry.ColumnCount);
                    maxRecordCount = Math.Max(maxRecordCount, entry.RecordCount);
                    bufferIndex++;
                    return true;
                }
            }
            // At the end of the cache, result keeps its previous value rather than being cleared.
            return false;
        }

        /// <summary>
        /// 执行下一个准备好的语句, 不缓存结果
        /// </summary>
        private bool MoveNextPrepared()
        {
            // Runs prepared commands one at a time without keeping their results; the previous
            // result is disposed before each execution.
            while (bufferIndex < resultCache.Count)
            {
                if (result != null)
                {
                    result.Dispose();
                    result = null;
                }
                ParameterEntry entry = (ParameterEntry)resultCache[bufferIndex];
                DbCommand command = entry.Command;
                sqlPosition = entry.Offset;
                sqlLength = entry.Length;
                // A missing command ends the batch instead of throwing; callers see this through
                // IsEndOfData.
                if (command == null)
                {
                    isEndOfData = true;
                    return false;
                }
                result = command.Execute(false);
                maxFieldCount = Math.Max(maxFieldCount, (int)command.ColumnCount);
                maxRecordCount = Math.Max(maxRecordCount, (int)command.RecordCount);
                // bufferIndex stays on the same entry while the connection still has pending
                // results and the command is not a StatementBase, so the next call runs Execute on
                // the same command again to fetch its following result set.
                if (!connection.HasMoreResults || command is StatementBase)
                {
                    bufferIndex++;
                }
                // A command with no result set falls through, and the loop tries the next entry.
                if (result != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送所有SQL语句, 并缓存所有的结果集
        /// </summary>
        private void ExecuteBuffered()
        {
            // Buffered path: every command is sent and every result set is read up front, and each
            // is stored with the SQL span that produced it. isBufferedResult is set first so that
            // MoveNext reads from the cache afterwards.
            resultCache = new ArrayList();
            isBufferedResult = true;
            int offset = statement.GetPosition();
            int count = 0;
            ArrayList parameters;
            byte[] packet = null;
            while (connection.HasMoreResults || (packet = statement.SerializeCommand(out count, out parameters)) != null)
            {
                // Passing true asks for a buffered result. Commands that produce no result set are
                // not cached, but they still advance offset below.
                result = connection.ReadResult(packet, count, true);
                maxFieldCount = Math.Max(maxFieldCount, (int)connection.ColumnCount);
                maxRecordCount = Math.Max(maxRecordCount, (int)connection.RecordCount);
                // The span runs from the position before serializing to the position after it; the
                // offset then moves past this statement's text.
                if (result != null)
                {
                    resultCache.Add(new CacheEntry(result, offset, statement.GetPosition() - offset, (int)connection.ColumnCount, (int)connection.RecordCount));
                }
                offset = statement.GetPosition();
            }
            // Called with true, matching the buffered reads above, once no results remain pending.
            connection.CompleteResults(true);
        }

        /// <summary>
        /// 执行所有准备好的语句, 并缓存所有的结果集
        /// </summary>
        private void ExecutePrepared()
        {
            // Executes each prepared command in order. Its first result is stored on its
            // ParameterEntry, and any further result sets are stored as new plain CacheEntry
            // items. BeginExecute is called once before the loop.
            isBufferedResult = true;
            connection.BeginExecute();
            for (int index = 0; index < resultCache.Count; index++)
            {
                ParameterEntry entry = (ParameterEntry)resultCache[index];
                DbCommand command = entry.Command;
                // Stops at the first missing command; entries after it are not executed, and
                // isEndOfData becomes true.
                if (command == null)
                {
                    isEndOfData = true;
                    return;
                }
                result = command.Execute(true);
                maxFieldCount = Math.Max(maxFieldCount, (int)command.ColumnCount);
                maxRecordCount = Math.Max(maxRecordCount, (int)command.RecordCount);
                if (result != null)
                {
                    // Column and record counts are copied onto the entry because MoveNextCached
                    // later reads them from there rather than from the command.
                    entry.SetResult(result);
                    entry.SetColumnCount((int)command.ColumnCount);
                    entry.SetRecordCount((int)command.RecordCount);
                }
                // 一个语句返回多个结果集时, 其余的插在它的后面
                while (connection.HasMoreResults)
                {
                    result = command.Execute(true);
                    maxFieldCount = Math.Max(maxFieldCount, (int)command.ColumnCount);
                    maxRecordCount = Math.Max(maxRecordCount, (int)command.RecordCount);
                    if (result != null)
                    {
                        CacheEntry extra = entry.ToCacheEntry(result);
                        extra.SetColumnCount((int)command.ColumnCount);
                        extra.SetRecordCount((int)command.RecordCount);
                        // ++index places the extra entry right after its parent and also moves the
                        // loop past it, so the cast to ParameterEntry at the top of the loop never
                        // meets a plain CacheEntry. For example, a command at index 0 with three
                        // result sets yields entries 0, 1 and 2, and the loop resumes at index 3.
                        resultCache.Insert(++index, extra);
                    }
                }
                // Resets the connection state once all results of this command are drained, before
                // the next command runs.
                connection.SetState(ResultState.Unset);
            }
        }

        /// <summary>
        /// 序列化存储参数到额外的存储区
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="resultColBinders"></param>
        /// <param name="paramBuffers"></param>
        /// <param name="paramOffsets"></param>
        /// <param name="paramLengths"></param>
        private void SerializeBindParameters(ArrayList parameters, ColumnMetadata[] resultColBinders, ref byte[] paramBuffers, int[] paramOffsets, int[] paramLengths)
        {
            // Writes every parameter value into one MemoryStream in order and records where each
            // value starts and how long it is, while setting each binder's SqlType and DataType.
            // It returns without touching anything when there are no binders, which Prepare
            // produces for commands without parameters. Parameters are matched to binders by
            // index.
            if( resultColBinders == null )
            {
                return;
            }

            MemoryStream resultCosumeBuffer = new MemoryStream();
            byte[] nullbits = null; 
            for (int i = 0; i < resultColBinders.Length; ++i)
            {
                MySqlParameter p = (MySqlParameter)parameters[i];
                resultColBinders[i].SqlType = p.MySqlType;
                object pv = p.GetValue();

                // Values implementing INullable report null themselves; every other value is
                // checked by Utils.IsNull.
                bool isp = (pv is INullable) ? ((INullable)pv).IsNull : Utils.IsNull(pv);
                if (isp)
                {
                    // A null value takes no bytes: offset -1 and length 0 mark it, and its
                    // DataType becomes Null.
                    paramOffsets[i] = -1;
                    paramLengths[i] = 0;
                    resultColBinders[i].DataType = ColumnType.Null;
                    continue;
                }
                else
                {
                    // Offsets are taken before each write, so values of 3, 4 and 8 bytes get
                    // offsets 0, 3 and 7, with nulls in between taking no space.
                    paramOffsets[i] = (int)resultCosumeBuffer.Position;
                }

                pv = p.GetValue();
                nullbits = null;

                switch (p.MySqlType)
                {
                    case MySqlType.VarChar:     // 对于字符类型按数据库字符集换为byte[]
                    case MySqlType.Char:
                        resultColBinders[i].DataType = ColumnType.String;
                        // MySqlText already holds encoded bytes. Char arrays are encoded with the
                        // connection encoding, and any other value is encoded through its
                        // ToString.
                        if (pv is MySqlText)
                        {
                            nullbits = ((MySqlText)pv).GetBuffer();
                        }
                        else if (pv is Char[])
                        {
                            nullbits = this.encoding.GetBytes((Char[])pv);
                        }
                        else
                        {
                            nullbits = this.encoding.GetBytes(pv.ToString());
                        }
                        break;

                    case MySqlType.Binary:     // 二进制数据块序列化
                        resultColBinders[i].DataType = ColumnType.Binary;
                        // MySqlBinaryString supplies its raw bytes; other values fall back to
                        // their string form in the connection encoding.
                        if (pv is MySqlBinaryString)
                        {
                            nullbits = ((MySqlBinaryString)pv).Buffer;
                        }
                        else
                        {
                            nullbits = this.encoding.GetBytes(pv.ToString());
                        }
                        break;

                    case MySqlType.VarBinary:     // 二进制数据块序列化
                        resultColBinders[i].DataType = ColumnType.VarBinary;
                        if (pv is MySqlBinaryString)
                        {
                            nullbits = ((MySqlBinaryString)pv).Buffer;
                        }
                        else
                        {
                            nullbits = this.encoding.GetBytes(pv.ToString());
                        }
                        break;

                    case MySqlType.Text:        // 文本数据块序列化
                        resultColBinders[i].DataType = ColumnType.Text;
                        if (pv is MySqlText)
                        {
                            nullbits = ((MySqlText)pv).GetBuffer();
                        }
                        else if( pv is Char[])
                        {
                            nullbits = this.encoding.GetBytes((Char[])pv);
                        }
                        else
                        {
                            nullbits = this.encoding.GetBytes(pv.ToString());
                        }
                        break;

                    case MySqlType.TinyInt:     // byte类型参数序列化
                        // The unsigned variant is chosen by the parameter's DbType, not by its
                        // value. DbType.Byte writes one byte and ORs 32 into Flags. The signed
                        // branch writes two bytes: -1 becomes sbyte -1, then short -1, giving
                        // bytes FF FF.
                        if (((DbParameter)p).DbType == DbType.Byte)       // 无符号byte
                        {
                            resultColBinders[i].DataType = ColumnType.UnsignedTiny;
                            resultColBinders[i].Flags |= 32;
                            nullbits = new byte[1] { (byte)Convert.ToInt32(pv) };
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.Tiny;
                            nullbits = BitConverter.GetBytes((short)(sbyte)Convert.ToInt32(pv));
                        }
                        break;

                    case MySqlType.SmallInt:    // short类型参数序列化
                        // Both branches write two bytes through BitConverter; only the DataType
                        // and the Flags bit differ.
                        if (((DbParameter)p).DbType == DbType.UInt16)  // 无符号short
                        {
                            resultColBinders[i].DataType = ColumnType.UnsignedShort;
                            resultColBinders[i].Flags |= 32;
                            nullbits = BitConverter.GetBytes((ushort)Convert.ToInt32(pv));
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.Short;
                            nullbits = BitConverter.GetBytes((short)Convert.ToInt32(pv));
                        }
                        break;

                    case MySqlType.Year:
                        // YEAR values are sent as a two-byte Short.
                        resultColBinders[i].DataType = ColumnType.Short;
                        nullbits = BitConverter.GetBytes((short)Convert.ToInt32(pv));
                        break;

                    case MySqlType.Int:     // int类型参数序列化
                        // Unsigned values go through Convert.ToUInt32, so a negative value throws
                        // OverflowException instead of wrapping.
                        if (((DbParameter)p).DbType == DbType.UInt32)      // 无符号int
                        {
                            resultColBinders[i].DataType = ColumnType.UnsignedLong;
                            resultColBinders[i].Flags |= 32;
                            nullbits = BitConverter.GetBytes(Convert.ToUInt32(pv));
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.Long;
                            nullbits = BitConverter.GetBytes(Convert.ToInt32(pv));
                        }
                        break;

                    case MySqlType.BigInt:      // long型参数序列化
                    // BIT shares the BIGINT path and is sent as eight bytes.
                    case MySqlType.Bit:
                        if (((DbParameter)p).DbType == DbType.UInt64)  // 无符号long
                        {
                            resultColBinders[i].DataType = ColumnType.UnsignedLongLong;
                            resultColBinders[i].Flags |= 32;
                            nullbits = BitConverter.GetBytes(Convert.ToUInt64(pv));
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.LongLong;
                            nullbits = BitConverter.GetBytes(Convert.ToInt64(pv));
                        }
                        break;

                    case MySqlType.Float:       // float类型参数序列化
                        resultColBinders[i].DataType = ColumnType.Float;
                        nullbits = BitConverter.GetBytes(Convert.ToSingle(pv));
                        break;

                    case MySqlType.Double:      // double类型序列化
                        resultColBinders[i].DataType = ColumnType.Double;
                        nullbits = BitConverter.GetBytes(Convert.ToDouble(pv));
                        break;

                    case MySqlType.Decimal:     // 一定以字符串序列化每个小数
                        // The decimal wire type depends on the server version number returned by
                        // TypeMapper; either way the value is sent as text.
                        if (TypeMapper.GetVersionNumber(connection.ServerVersion) < 50003)
                        {
                            resultColBinders[i].DataType = ColumnType.Decimal;
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.NewDecimal;
                        }
                        if (pv is MySqlDecimal)
                        {
                            nullbits = this.encoding.GetBytes(pv.ToString());
                        }
                        else
                        {
                            // Values that are not MySqlDecimal are formatted with the invariant
                            // culture, so the decimal separator is always a dot.
                            nullbits = this.encoding.GetBytes(Convert.ToDecimal(pv).ToString(NumberFormatInfo.InvariantInfo));
                        }
                        break;

                    case MySqlType.Date:            // 时间类型
                    case MySqlType.DateTime:
                    case MySqlType.TimeStamp:
                        if (p.MySqlType == MySqlType.TimeStamp)     // 区分TIMESTAMP和DATETIME
                        {
                            resultColBinders[i].DataType = ColumnType.Timestamp;
                        }
                        else
                        {
                            resultColBinders[i].DataType = ColumnType.DateTime;
                        }
                        // Date and time values use a fixed 36-byte block. The year fills bytes 0
                        // and 1, low byte first. Month, day, hour, minute and second each sit in
                        // the low byte of successive four-byte slots at 4, 8, 12, 16 and 20. All
                        // other bytes, including any sub-second part, stay zero. DATE is sent with
                        // the DateTime type.
                        nullbits = new byte[36];
                        DateTime ts = Convert.ToDateTime(pv);
                        nullbits[0] = (byte)(ts.Year);
                        nullbits[1] = (byte)(ts.Year >> 8);
                        nullbits[4] = (byte)(ts.Month);
                        nullbits[8] = (byte)(ts.Day);
                        nullbits[12] = (byte)(ts.Hour);
                        nullbits[16] = (byte)(ts.Minute);
                        nullbits[20] = (byte)(ts.Second);
                        break;

                    case MySqlType.Time:
                        resultColBinders[i].DataType = ColumnType.Time;
                        // TIME uses the same 36-byte block. The day count fills bytes 8 to 11, low
                        // byte first, so 300 days gives 44 and 1 in bytes 8 and 9. Hours, minutes
                        // and seconds go to bytes 12, 16 and 20. The value must already be a
                        // TimeSpan, or the cast throws.
                        nullbits = new byte[36];
                        TimeSpan ball = (TimeSpan)pv;
                        nullbits[8] = (byte)(ball.Days);        // 4位DAYS
                        nullbits[9] = (byte)(ball.Days >> 8);
                        nullbits[10] = (byte)(ball.Days >> 16);
                        nullbits[11] = (byte)(ball.Days >> 24);
                        nullbits[12] = (byte)(ball.Hours);
                        nullbits[16] = (byte)(ball.Minutes);
                        nullbits[20] = (byte)(ball.Seconds);
                        break;

                    case MySqlType.Blob:        // 二进制数据块序列化
                        resultColBinders[i].DataType = ColumnType.Blob;
                        // Byte arrays are written as given and MySqlBlob supplies its buffer; any
                        // other value type is rejected.
                        if (pv is byte[])
                        {
                            nullbits = (byte[])pv;
                        }
                        else if (pv is MySqlBlob)
                        {
                            nullbits = ((MySqlBlob)pv).GetBuffer();
                        }
                        else
                        {
                            throw new NotSupportedException(pv.GetType().FullName + " is not supported for blob value.");
                        }
                        break;
                    default:
                        throw new NotSupportedException(p.MySqlType + " is not supported");
                }

                // The length is the encoded byte count, which for strings can differ from the
                // character count.
                paramLengths[i] = nullbits.Length;
                resultCosumeBuffer.Write(nullbits, 0, nullbits.Length);
            }
            // GetBuffer returns the stream's internal array, which can be longer than the bytes
            // written; the offset and length arrays are what locate each value inside it.
            paramBuffers = resultCosumeBuffer.GetBuffer();
        }

        #endregion
		
		#region 实现

		public void Dispose()
		{
            // Goes through the same path as the last step of Close, including the single skip
            // after Reset.
            Dispose(true);
        }
		
	    /// <summary>
	    /// 提供用于关闭此PreparedStatement的功能
	    /// </summary>
	    public void Close(bool close)
	    {
			// Buffered results are disposed and removed. ParameterEntry items stay in the list
			// with their result cleared, so their prepared commands remain listed. The i-- keeps
			// the loop on the item that shifts into the removed slot.
			if (isBufferedResult == true)
			{		// 释放缓存的结果集, 准备好的语句保留
				for (int i = 0; i < this.resultCache.Count; ++i)
				{			
					CacheEntry rs = (CacheEntry)this.resultCache[i];
					if (rs.Result != null)
					{
						rs.Result.Dispose();
						rs.SetResult(null);
					}
					if ((rs is ParameterEntry) == false)
					{
						this.resultCache.RemoveAt(i--);
					}
				}
				this.isBufferedResult = false; 
			}
            
            // A streamed or prepared result that is still open is disposed, and the connection is
            // told to finish its results; CompleteResults receives the inverse of close.
            if (result != null && connection != null)
            {
                result.Dispose();
                connection.CompleteResults(!close);
                result = null;
            }

            // This then closes the prepared commands too, unless Reset was called just before, in
            // which case this is the skipped call.
            Dispose(true);
        }

        /// <summary>
        /// 丢弃最后一个缓存的结果集
        /// </summary>
        internal void RemoveLastRow()
        {
            // Only valid in buffered mode. A trailing ParameterEntry keeps its place and only
            // loses its result, so its prepared command stays listed; any other last entry is
            // removed. An empty cache makes the index -1, and the ArrayList access throws.
            if (!isBufferedResult)
            {
                throw new InvalidOperationException(ErrorMessages.GetString("NoResultsCached"));
            }
            if (resultCache[resultCache.Count - 1] is ParameterEntry)
            {
                ((ParameterEntry)resultCache[resultCache.Count - 1]).SetResult(null);
                return;
            }
            resultCache.RemoveAt(resultCache.Count - 1);
        }

        public void CloseCurrentResult()
        {
            if (result != null)
            {
                result.Dispose();
                result = null;
            }
        }

        /// <summary>
        /// 移到下一个结果集
        /// </summary>
        public bool MoveNext()
        {
            // Cached results take priority over the prepared and direct modes, so after Execute
            // the results are read back from the cache until Close clears isBufferedResult.
            if (isBufferedResult)
            {
                return MoveNextCached();
            }
            if (isStatement)
            {
                return MoveNextPrepared();
            }
            return MoveNextDirect();
        }

        /// <summary>
        /// 移到指定索引的缓存结果集
        /// </summary>
        public void SeekTo(int index)
        {
            // Sets the cache position and loads that entry through MoveNextCached. If that entry
            // has no result, the next one that does is loaded. An index past the end leaves the
            // current result unchanged, and the bool from MoveNext is discarded.
            if (!isBufferedResult)
            {
                throw new InvalidOperationException(ErrorMessages.GetString("NoResultsCached"));
            }
            bufferIndex = index;
            MoveNext();
        }

        /// <summary>
        /// 执行全部语句并缓存结果集
        /// </summary>
        public void Execute()
        {
            // Prepared statements run through ExecutePrepared over the existing ParameterEntry
            // list; otherwise ExecuteBuffered builds a fresh cache.
            if (isStatement)
            {
                ExecutePrepared();
                return;
            }
            ExecuteBuffered();
        }

		/// <summary>
		/// 重置(使用相同的statement参数重新使用PreparedStatement)
		/// </summary>
		public void Reset()
		{
			// Re-serializes each ParameterEntry's parameters from their current values into its
			// Data buffer and, when the entry has parameters, binds them to its command again.
			if (isStatement && (resultCache != null))
			{		// 重新序列化并绑定参数
				foreach (CacheEntry curResult in resultCache)
				{
					if (curResult is ParameterEntry)
					{
						ParameterEntry curStack = (ParameterEntry)curResult;
                        SerializeBindParameters(curStack.Parameters, curStack.Fields, ref curStack.Data, curStack.Lengths, curStack.Offsets);
						if (curStack.Parameters != null && curStack.Parameters.Count > 0)
						{						
                            curStack.Command.BindParameters(curStack.Fields, curStack.Data, curStack.Lengths, curStack.Offsets);
						}
					}
				}
			}			
			bufferIndex = 0;
            // The value -1 lets the first Math.Max in any MoveNext or Execute path take the real
            // count.
            maxFieldCount = -1;
            maxRecordCount = -1;
            isEndOfData = false;
            // The statement is rewound so that the direct and buffered paths serialize from the
            // first command again.
            statement.ResetState();
            // Makes the next Dispose, including the one inside Close, a no-op so that the prepared
            // commands survive for reuse.
            isResetState = true; 
		}

		/// <summary>
		/// 在服务器上准备所有的SQL语句
		/// </summary>
		public void Prepare()
		{
            // Prepares each serialized command on the server and stores it as a ParameterEntry
            // with its parameters and SQL span. The statement is rewound first so that the spans
            // start at offset 0.
            resultCache = new ArrayList();
            statement.ResetState();
            int offset = 0;
            int count;
            ArrayList parameters;
            byte[] packet;
            while ((packet = statement.SerializeCommand(out count, out parameters)) != null)
            {
                DbCommand command = connection.Prepare(packet, count);
                if (command == null)
                {
                    // A failed prepare stops here with isStatement still false; entries already
                    // added stay in resultCache.
                    isEndOfData = true;
                    return;
                }

                int parameterCount = command.ParameterCount;
                // The server's parameter count must equal the number of parameters bound to this
                // command; a mismatch in either direction throws ArgumentException.
                if (parameterCount > parameters.Count)
                {
                    throw new System.ArgumentException("Not all parameters bound.");
                }
                if (parameterCount < parameters.Count)
                {
                    throw new System.ArgumentException("To many parameters bound.");
                }

                ColumnMetadata[] colBinders = null;
                int[] paramOffsets = null;
                int[] paramLengths = null;
                // Commands without parameters get null arrays, which SerializeBindParameters
                // treats as nothing to bind.
                if (parameterCount > 0)
                {  
                    colBinders = new ColumnMetadata[parameterCount];
                    paramOffsets = new int[parameterCount];
                    paramLengths = new int[parameterCount];
                }
                resultCache.Add(new ParameterEntry(command, parameters, colBinders, paramLengths, paramOffsets, offset, statement.GetPosition() - offset));
                offset = statement.GetPosition();
            }
        	// Set only once every command has been prepared; it makes MoveNext and Execute use the
        	// prepared paths.
        	isStatement = true;
        }

		public int RowCount
		{
			get
			{
                // Outside buffered mode this always reports one row. In buffered mode every cache
                // entry counts, including prepared entries without a result.
                if (isBufferedResult == false)
                {
                    return 1;
                }
				return this.resultCache.Count;
			}
		}

		public int RowIndex
		{
			get
			{
				// In buffered mode this is one past the entry last loaded by MoveNextCached.
				if (isBufferedResult == false)
                {
                    return 0;
                }
				return this.bufferIndex;
			}
		}

        public bool HasCurrentResult
		{
			get
			{
				// Requires a cache as well as a result, so a result streamed by MoveNextDirect
				// before any cache exists is not reported.
				return (resultCache != null) && (result != null);
			}
		}
        
        /// <summary>
        /// 说明语句准备失败, 不再有数据
        /// </summary>
		public bool IsEndOfData
		{
			get
			{
                return isEndOfData;
			}
		}

        public ResultReader CurrentResult
        {
            get
            {
                return result;
            }
        }

        public bool IsPrepared
        {
            get
            {
                return isStatement;
            }
        }

        /// <summary>
        /// 产生当前结果集的SQL语句
        /// </summary>
        public string CurrentSql
        {
            get
            {
                // Guards the substring: sqlPosition 10 with sqlLength 15 needs SQL at least 25
                // characters long.
                if (sql.Length < sqlPosition + sqlLength)
                {
                    throw new ArgumentOutOfRangeException("SQL position exceeds string length.");
                }
                return sql.Substring(sqlPosition, sqlLength);
            }
        }

        public int MaxFieldCount
        {
            // This is 0 before anything is read, or -1 after Reset until the next read.
            get
            {
                return this.maxFieldCount;
            }
        }

        public int MaxRecordCount
        {
            get
            {
                return this.maxRecordCount;
            }
        }

        #endregion

        #region 缓存项

        /// <summary>
        /// 被缓存的结果集
        /// </summary>
        private class CacheEntry
        {
            /// <summary>
            /// Offset and length locate the result's SQL text within sql. The counts are stored per
            /// entry so that MoveNextCached can fold them into the maxima.
            /// </summary>
            private ResultReader result;
            private int offset;
            private int length;
            private int columnCount;
            private int recordCount;

            public CacheEntry(ResultReader result, int offset, int length, int columnCount, int recordCount)
            {
                this.result = result;
                this.offset = offset;
                this.length = length;
                this.columnCount = columnCount;
                this.recordCount = recordCount;
            }

            public int ColumnCount
            {
                get
                {
                    return columnCount;
                }
            }

            public void SetColumnCount(int value)
            {
                columnCount = value;
            }

            public int RecordCount
            {
                get
                {
                    return recordCount;
                }
            }

            public void SetRecordCount(int value)
            {
                recordCount = value;
            }

            public ResultReader Result
            {
                get
                {
                    return result;
                }
            }

            public void SetResult(ResultReader value)
            {
                result = value;
            }

            /// <summary>
            /// 对应SQL字符串的开始位置
            /// </summary>
            public int Offset
            {
                get
                {
                    return offset;
                }
            }

            /// <summary>
            /// 对应SQL字符串的长度
            /// </summary>
            public int Length
            {
                get
                {
                    return length;
                }
            }
        }

        /// <summary>
        /// PreparedStatement模式的被缓存的语句和它的绑定参数
        /// </summary>
        private class ParameterEntry : CacheEntry
        {
            /// <summary>
            /// 服务器上准备好的语句
            /// </summary>
            private DbCommand command;

            /// <summary>
            /// 绑定参数
            /// </summary>
            private ArrayList parameters;

            /// <summary>
            /// Per-parameter arrays, null when the command takes no parameters; Reset passes them,
            /// with Data by ref, to SerializeBindParameters.
            /// </summary>
            private ColumnMetadata[] fields;
            private int[] offsets;
            private int[] lengths;

            /// <summary>
            /// 保存每个参数的数据块
            /// </summary>
            public byte[] Data;

            public ParameterEntry(DbCommand command, ArrayList parameters, ColumnMetadata[] fields, int[] lengths, int[] offsets, int offset, int length)
                : base(null, offset, length, 0, 0)
            {
                this.command = command;
                this.parameters = parameters;
                this.fields = fields;
                this.offsets = offsets;
                this.lengths = lengths;
                this.Data = null;
            }

            public CacheEntry ToCacheEntry(ResultReader result)
            {
                // Copies this entry's SQL span and counts onto a new plain entry for an extra
                // result set; ExecutePrepared then overwrites the counts with the command's
                // current ones.
                return new CacheEntry(result, Offset, Length, ColumnCount, RecordCount);
            }

            public DbCommand Command
            {
                get
                {
                    return command;
                }
            }

            public ArrayList Parameters
            {
                get
                {
                    return this.parameters;
                }
            }

            public ColumnMetadata[] Fields
            {
                get
                {
                    return fields;
                }
            }

            public int[] Lengths
            {
                get
                {
                    return lengths;
                }
            }

            public int[] Offsets
            {
                get
                {
                    return offsets;
                }
            }
        }

        #endregion
	}
}
