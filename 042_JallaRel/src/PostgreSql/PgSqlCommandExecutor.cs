/*
 * Runs SQL commands over a PostgreSQL wire-protocol connection. It writes frontend messages
 * through the connection's protocol stream and parses backend replies into column descriptors, row
 * buffers and affected-row counts. On protocol 3.0 a reader run goes PrepareStatement (Parse and
 * Describe), then SendBind, then execution, while SendExecuteRequest sends a simple query.
 * ReadResponses is the central reading loop: flush and sync steps call it to read until
 * ReadyForQuery or a message that ends the step, and it fills the per-result-set lists that
 * AdvanceResultSet walks. Rows are kept either as one byte array per value or, for protocol 3.0
 * results with more than two columns, as an offset/length table plus one shared buffer per row,
 * and every row accessor branches on that choice.
 */
using System;
using System.Net;
using System.Text;
using System.Collections;

using JallaRel.Data;
using JallaRel.Common;
using JallaRel.PostgreSql;

namespace JallaRel.PostgreSql
{
  internal partial class PgSqlCommandExecutor : IDisposable
  {
    /// <summary>
    /// One bit per column for protocol 2.0 data rows, sized (fieldCount + 7) / 8 bytes by
    /// ReadRowDescription, so 10 columns need 2 bytes.
    /// </summary>
    private byte[] nullBitmap;
    private int fieldCount;
    /// <summary>
    /// Rows of the current result set: one entry per value, or with compactRows two entries per row
    /// (an int array of offsets and lengths, then the row's byte buffer).
    /// </summary>
    public ArrayList RowData;
    /// <summary>
    /// Set by the constructor and overwritten by SendExecuteRequest with its wait flag; Close
    /// closes server names only when it is true, and protocol 2.0 reads whole data rows at once
    /// only when it or hasToWait is true.
    /// </summary>
    public bool ReleaseConnection;
    /// <summary>
    /// False while replies are outstanding; the read loops run until a ReadyForQuery ('Z') sets it
    /// back to true.
    /// </summary>
    public bool AtReadyState;
    public string StatementName;
    public string PortalName;

    private ProtocolConnection connection;
    private ColumnDescriptor[] fieldDescriptors;
    private ColumnDescriptor[] parameterDescriptors;
    private int recordsAffected;
    /// <summary>
    /// Set when a protocol 2.0 data row's type byte has been read but its body left on the stream;
    /// the next ReadResponses pass treats the message as 'D' without reading a type byte.
    /// </summary>
    private bool hasPendingDataRow;
    /// <summary>
    /// While true, ParseComplete, BindComplete and CloseComplete ('1', '2', '3') no longer end
    /// ReadResponses, so a cancel keeps reading until ReadyForQuery.
    /// </summary>
    private bool cancelling;
    internal int PendingCommandId;
    internal int LastCommandId;
    /// <summary>
    /// The last backend message type read; SendExecute and ReadProtocol3Response use it to spot a
    /// suspended portal ('s') or a copy-in ('G').
    /// </summary>
    private char lastMessageType;
    /// <summary>
    /// In seconds; multiplied by 1000 for the stream's read timeout, so 30 becomes 30000.
    /// </summary>
    private int timeout;

    private long insertOid;
    /// <summary>
    /// Index into the four parallel result-set lists below; AdvanceResultSet moves it forward.
    /// </summary>
    private int resultSetIndex;
    /// <summary>
    /// Each row description appends its descriptors, row list and field count to these lists at the
    /// same index, so a multi-statement reply gives one entry per result set.
    /// </summary>
    private ArrayList fieldDescriptorSets;
    private ArrayList parameterDescriptorSets;
    private ArrayList rowDataSets;
    private ArrayList fieldCounts;

    private string statementId;
    private string commandText;
    private byte[][] parameterValues;
    /// <summary>
    /// Set by SendBind; while it is true, the next SendBind first closes the previous portal and
    /// Close only clears the flag.
    /// </summary>
    private bool portalOpen;
    private bool allowsBuffering;
    /// <summary>
    /// Recomputed by each row description: true only on protocol 3.0 with more than two columns,
    /// matching the split done in ReadProtocol3DataRow.
    /// </summary>
    private bool compactRows;

    /// <summary>
    /// Prebuilt Flush ('H') and Sync ('S') messages: a type byte followed by a big-endian Int32
    /// length of 4, which counts only the length field itself.
    /// </summary>
    private static readonly byte[] flushMessage;
    private static readonly byte[] syncMessage;

    static PgSqlCommandExecutor()
    {
      // <summary>
      // Statics for various commands
      // </summary>
      flushMessage = new Byte[5];
      flushMessage[0] = (byte)'H';
      // HostToNetworkOrder puts 4 into network byte order, so GetBytes on a little-endian machine
      // yields the bytes 00 00 00 04.
      Byte[] lengthBytes = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(4));
      System.Buffer.BlockCopy(lengthBytes, 0, flushMessage, 1, 4);

      // Reuses the same length bytes, since Sync, like Flush, has no body.
      syncMessage = new Byte[5];
      syncMessage[0] = (byte)'S';
      System.Buffer.BlockCopy(lengthBytes, 0, syncMessage, 1, 4);
    }

    public PgSqlCommandExecutor(ProtocolConnection connection) : this(connection, (string) null, true) { }
    public PgSqlCommandExecutor(ProtocolConnection connection, string sqlCommandText) : this(connection, sqlCommandText, true) { }
    /// <summary>
    /// ReleaseConnection defaults to true and is then replaced by the parameter; the two shorter
    /// constructors always pass true, and the first also passes no command text.
    /// </summary>
    public PgSqlCommandExecutor(ProtocolConnection internalConnection, string sql, bool releaseConnection)
    {
      recordsAffected = -1;
      ReleaseConnection = true;
      AtReadyState = true;
      PendingCommandId = -1;
      LastCommandId = -1;
      fieldDescriptorSets = new ArrayList();
      parameterDescriptorSets = new ArrayList();
      rowDataSets = new ArrayList();
      fieldCounts = new ArrayList();
      
      allowsBuffering = true;
      compactRows = true;

      // The check comes after the lists are created, so a null connection throws
      // ArgumentNullException before any server traffic.
      if (internalConnection == null)
        throw new ArgumentNullException("internalConnection");

      this.connection = internalConnection;
      this.ReleaseConnection = releaseConnection;
      this.commandText = sql;
    }

    public void Dispose()
    {
      this.Close(true);
    }

    /// <summary>
    /// Called with true from Dispose and with false from the finalizer.
    /// </summary>
    public void Close(bool disposing)
    {
      // With a portal open, Close only clears the flag and returns, leaving the statement and
      // portal names untouched until a later call.
      if (this.portalOpen)
      {
        this.portalOpen = false;
        return;
      }

      if (this.connection == null)
        return;

      // On version 3, when disposing a live connection, the portal and statement are closed on the
      // server only if this executor releases the connection. Otherwise, and from the finalizer,
      // open names are passed to the connection through KeepStaleNames.
      if (this.connection.ProtocolVersion == ProtocolVersion.Ver30 &&
        disposing && this.connection.GetProtocol() != null && !this.connection.GetProtocol().IsClosed)
      {
        // If the connection is kept by another owner, the names are left as they are.
        if (!this.ReleaseConnection)
          return;

        try
        {
          this.SendClosePortal(this.PortalName);
          this.SendCloseStatement(this.StatementName);
        }
        finally
        {
          // The finally clears the names even when a close message fails, so a later Close does
          // not send them again.
          this.PortalName = null;
          this.StatementName = null;
        }
      } else
      {
        if ((this.PortalName != null || this.StatementName != null) && 
            this.connection.ProtocolVersion == ProtocolVersion.Ver30)
          this.connection.KeepStaleNames(this);
      }
    }

    /// <summary>
    /// On 3.0, Parse and Describe must run first so SendBind has a statement name and descriptors
    /// to derive format codes from; on 2.0 SendBind only sets the portal name.
    /// </summary>
    public PgSqlDataReader ExecuteReader()
    {
      PgSqlDataReader reader = new PgSqlDataReader(this.connection, this);
      if (this.connection.ProtocolVersion == ProtocolVersion.Ver30)
        this.PrepareStatement();
      this.SendBind();
      reader.Execute();
      return reader;
    }

    public void PrepareStatement()
    {
      if (this.connection.ProtocolVersion == ProtocolVersion.Ver30)
      {
        // The id is the integer sum of the text's absolute hash code and this instance's hash
        // code, with the current tick count appended as text; SendBind reuses it as "PORTAL" + id.
        this.statementId = Math.Abs(this.commandText.GetHashCode()) + 
                                 GetHashCode() +
                                 Environment.TickCount.ToString();
        StatementName = "PRSTMT" + statementId;
        // The Describe right after Parse flushes and reads replies, so the parameter and row
        // descriptions are stored before Bind.
        WriteParseMessage(StatementName, commandText);
        DescribeStatement(StatementName);
      }
    }

    ~PgSqlCommandExecutor()
    {
      this.Close(false);
    }

    public void SendCommandText(bool wait)
    {
      SendParseMessage(commandText, wait);
    }

    public void SendParseMessage(string stmt, bool wait)
    {
      SendExecuteRequest(stmt, wait, false);
    }

    /// <summary>
    /// With wait false the executor registers itself as the connection's pending executor and
    /// switches the stream to asynchronous mode; ReleaseConnection takes the wait value, which
    /// Close and protocol 2.0 row reading check later.
    /// </summary>
    public void SendExecuteRequest(string stmt, bool wait, bool hasToWait)
    {
      if (!wait)
        connection.SetPendingExecutor(this);
      connection.GetProtocol().SetReadTimeout(timeout * 1000);
      ReleaseConnection = wait;
      connection.GetProtocol().SetAsynchronous(!wait);
      // Sends a simple Query message, then reads replies; hasToWait makes protocol 2.0 data rows
      // be read in full instead of left pending.
      SendQuery(stmt);
      ReadResponses(hasToWait);
    }

    public void SendUnnamedParse(string sql)
    {
      // An empty name targets the unnamed prepared statement.
      WriteParseMessage(string.Empty, sql);
    }

    public void WriteParseMessage(string stmt, string sql)
    {
      // Length counts itself, the statement name and SQL each with a zero terminator, and a
      // two-byte parameter type count written as 0; an empty name with "SELECT 1" gives 4 + 1 + 9
      // + 2 = 16.
      int length = 4 + connection.GetProtocol().Encoding.GetByteCount(stmt) + 1 + connection.GetProtocol().Encoding.GetByteCount(sql) + 1 + 2;
      connection.GetProtocol().WriteMessageType('P');
      connection.GetProtocol().WriteInt32(length);
      connection.GetProtocol().WriteString(stmt);
      connection.GetProtocol().WriteString(sql);
      connection.GetProtocol().WriteInt16((short)0);
      connection.GetProtocol().SendMessage();
    }

    private void DescribeStatement(string sql)
    {
      // 5 covers the length field and the 'S' target byte; for the 8-byte name "PRSTMT12" the
      // length is 5 + 8 + 1 = 14.
      int num = 5 +  connection.GetProtocol().Encoding.GetByteCount(sql) + 1;
      connection.GetProtocol().WriteMessageType('D');
      connection.GetProtocol().WriteInt32(num);
      connection.GetProtocol().WriteMessageType('S');
      connection.GetProtocol().WriteString(sql);
      connection.GetProtocol().SendMessage();
      // The read inside SendFlush stops at ParseComplete ('1'); the second read takes the
      // parameter description and stops at the row description ('T') or NoData ('n').
      SendFlush();
      this.AtReadyState = false;
      ReadResponses(false);
    } 

    /// <summary>
    /// Sets each FormatCode to 0 (text) when the type needs string conversion and 1 (binary)
    /// otherwise, and returns true when all are binary or the array is null; an int column and a
    /// text-converted column get 1 and 0 and the result is false.
    /// </summary>
    internal bool ResolveFormatCodes(ColumnDescriptor[] descriptors)
    {
      if (descriptors == null)
        return true;

      bool allBinary = true;
      for (int i = 0; i < descriptors.Length; i++)
      {
        ColumnDescriptor descriptor = descriptors[i];
        if (PgSqlTypeMapper.NeedsStringConversion(descriptor.Type))
        {
          allBinary = false;
          descriptor.FormatCode = 0;
        }
        else
          descriptor.FormatCode = 1;
      }
      return allBinary;
    }

    public void SendBind()
    {
      // Rebinding on the same executor first closes the old portal; a failure there is swallowed
      // so the new Bind still goes out.
      if (this.portalOpen && GetProtocolVersion() == ProtocolVersion.Ver30)
      {
        try 
        {
          this.SendClosePortal(this.PortalName);
        }
        catch { }
      }

      // The portal name is set and portalOpen marked before the version check, so protocol 2.0
      // runs also carry a portal name.
      this.PortalName = "PORTAL" + this.statementId;
      this.portalOpen = true;


      if (GetProtocolVersion() != ProtocolVersion.Ver30)
        return;

      int valuesLength = 0;
      int parameterCount = (this.parameterValues == null) ? 0 : this.parameterValues.Length;
      
      bool fieldsAllBinary = ResolveFormatCodes(this.fieldDescriptors);
      bool parametersAllBinary = ResolveFormatCodes(this.parameterDescriptors);

      int index;
      // Each value costs a four-byte length plus its bytes and a null costs the length only; a
      // 3-byte value and a null give 7 + 4 = 11.
      for (index = 0; index < parameterCount; index++)
      {
        int valueLength;
        if (this.parameterValues[index] == null)
        {
          valuesLength += 4;
        }
        else
        {
          valueLength = this.parameterValues[index].Length;
          valuesLength += 4 + valueLength; 
        }
      }
      
      int length = 4 + connection.GetProtocol().Encoding.GetByteCount(this.PortalName) + 1 + 
             connection.GetProtocol().Encoding.GetByteCount(this.StatementName) + 1 + 
             2 + //parameter format codes count
             2 + //parameter values count
             valuesLength + //all parameter values length
             2; //result format codes count

      // An all-binary list shrinks to a single two-byte format code; otherwise two bytes per entry
      // are counted.
      length += (parametersAllBinary) ? 2 : parameterCount * 2;
      length += (fieldsAllBinary) ? 2 : this.fieldDescriptors.Length * 2;
      this.connection.GetProtocol().WriteMessageType('B');
      this.connection.GetProtocol().WriteInt32(length);
      this.connection.GetProtocol().WriteString(this.PortalName);
      this.connection.GetProtocol().WriteString(this.StatementName);
      WriteFormatCodes(parametersAllBinary, this.parameterDescriptors);
      this.connection.GetProtocol().WriteInt16((short)parameterCount);
      for (int i = 0; i < parameterCount; i++)
      {
        byte[] value = this.parameterValues[i];
        if (value != null)
        {
          this.connection.GetProtocol().WriteInt32(value.Length);
          this.connection.GetProtocol().WriteBytes(value);
        } else
          this.connection.GetProtocol().WriteInt32(-1);
      }
      // Result format codes follow the parameter values and tell the server which columns to
      // return in binary.
      WriteFormatCodes(fieldsAllBinary, this.fieldDescriptors);

      // The flush makes the server answer the Bind now, and SendFlush reads up to BindComplete.
      SendFlush();
    }

    /// <summary>
    /// With allSame true, writes a count of one and the code 1 (binary), which then applies to
    /// every entry; otherwise writes the count and each descriptor's FormatCode.
    /// </summary>
    private void WriteFormatCodes(bool allSame, ColumnDescriptor[] descriptors)
    {
      if (allSame)
      {
        connection.GetProtocol().WriteInt16((short)1);
        connection.GetProtocol().WriteInt16((short)1);
      } else
      {
        if (descriptors == null)
          throw new PgSqlException("Error: SendFormatCodes");

        this.connection.GetProtocol().WriteInt16((short)descriptors.Length);
        for (int i = 0; i < descriptors.Length; i++)
        {
          this.connection.GetProtocol().WriteInt16(descriptors[i].FormatCode);
        }
      }
    }

    public void SendExecute(bool sync, int batchSize)
    {
      this.connection.GetProtocol().SetReadTimeout(this.timeout * 1000);
      // Length covers itself, the portal name with its terminator, and the Int32 row limit;
      // batchSize 0 asks for all rows, a positive value makes the server stop with PortalSuspended
      // after that many.
      int length = 4 + this.connection.GetProtocol().Encoding.GetByteCount(this.PortalName) + 1 + 4;
      connection.GetProtocol().WriteMessageType('E');
      connection.GetProtocol().WriteInt32(length);
      connection.GetProtocol().WriteString(this.PortalName);
      connection.GetProtocol().WriteInt32(batchSize);
      SendFlush();
      // A suspended portal ('s') can still be fetched from and a copy-in ('G') is waiting for
      // data, so a Sync is sent only when neither was the last reply.
      if (this.lastMessageType != 's' && this.lastMessageType != 'G')
      {
        SendSync(true, false);
      }
    }

    public void SendFlush()
    {
      connection.GetProtocol().WriteBytes(flushMessage);
      this.connection.GetProtocol().SendMessage();
      this.AtReadyState = false;
      // Reading right after the flush consumes the replies that end this step, such as
      // ParseComplete, BindComplete or CloseComplete.
      ReadResponses(false);
    }

    /// <summary>
    /// With sync false the Sync is only written, leaving its reply on the stream for a later read;
    /// wait is passed on to ReadResponses as hasToWait.
    /// </summary>
    public void SendSync(bool sync, bool wait)
    {
      this.AtReadyState = false;
      connection.GetProtocol().WriteBytes(syncMessage);
      connection.GetProtocol().SendMessage();
      if (sync)
        ReadResponses(wait);
    }

    public void SendCloseStatement(string sql)
    {
      if (sql == null)
        return;

      ProtocolStream stream = this.connection.GetProtocol();
      this.AtReadyState = false;
      // 5 covers the length field and the 'S' (statement) target byte, plus the name and its
      // terminator; a null name sends nothing.
      int num = 5 + stream.Encoding.GetByteCount(sql) + 1;
      stream.WriteMessageType('C');
      stream.WriteInt32(num);
      stream.WriteMessageType('S');
      stream.WriteString(sql);
      SendFlush();
    }

    public void SendClosePortal(string sql)
    {
      if (sql == null)
        return;

      ProtocolStream stream = this.connection.GetProtocol();
      this.AtReadyState = false;
      // Same layout as SendCloseStatement, with target 'P' for a portal.
      int num = 5 + stream.Encoding.GetByteCount(sql) + 1;
      stream.WriteMessageType('C');
      stream.WriteInt32(num);
      stream.WriteMessageType('P');
      stream.WriteString(sql);
      SendFlush();
    }

    private void ReadNotification()
    {
      string payload = "";
      // Protocol 3.0 adds a length prefix, skipped here, and a payload string that protocol 2.0
      // lacks, so 2.0 notifications are saved with an empty payload.
      if (GetProtocolVersion() != ProtocolVersion.Ver20)
        connection.GetProtocol().ReadInt32();

      int processId = connection.GetProtocol().ReadInt32();
      string condition = connection.GetProtocol().ReadString();
      if (GetProtocolVersion() != ProtocolVersion.Ver20)
        payload = connection.GetProtocol().ReadString();

      connection.SaveNotifications(processId, condition, payload);
    }

    public void ReadResponses(bool hasToWait)
    {
      // Pushes any buffered output first so the server has the request before the loop blocks on a
      // read.
      this.connection.GetProtocol().SendMessage();
      bool done = false;
      PgSqlException error = null;
      ProtocolVersion version = GetProtocolVersion();
      PgSqlErrorCollection notices = new PgSqlErrorCollection();
      // Ends on ReadyForQuery or when a case sets done; on protocol 3.0 RowDescription and
      // CommandComplete end the read, leaving later messages to further calls.
      while (!this.AtReadyState && !done)
      {
        if (!this.hasPendingDataRow)
          lastMessageType = this.connection.GetProtocol().ReadMessageType();
        else
          lastMessageType = 'D';

        switch (lastMessageType)
        {
          case 'A':
            ReadNotification();
            break;
          case 'E':
            // ReadError also syncs on protocol 3.0; the exception is thrown right after this
            // message on 3.0, and only after the loop on 2.0.
            error = new PgSqlException(ReadError(lastMessageType)); 
            break;
          case 'T':
            this.ReadRowDescription();
            if (version == ProtocolVersion.Ver30)
              done = true;
            break;
          case 'D':
            if (version == ProtocolVersion.Ver20)
            {
              // A protocol 2.0 row is read now only when the connection is released or the caller
              // waits; otherwise the loop returns with the body unread and hasPendingDataRow set
              // to resume it.
              if (ReleaseConnection || hasToWait)
              {
                this.ReadDataRow(hasToWait);
                this.hasPendingDataRow = false;
              } else
              {
                hasPendingDataRow = true;
                return;
              }
            }
            else
              this.ReadDataRow(hasToWait);
            break;
          case 'C':
            this.ReadCommandComplete();
            if (version == ProtocolVersion.Ver30)
              done = true;
            break;
          case 'P':
            connection.GetProtocol().ReadString();
            break;
          case 'I':
            // The body read differs by version, an Int32 on 3.0 and an Int16 on 2.0; either way
            // the empty-query reply ends the read.
            if (version == ProtocolVersion.Ver30)
            {
              this.connection.GetProtocol().ReadInt32();
            } else
            {
              this.connection.GetProtocol().ReadInt16();
            }

            done = true;
            break;
          case 'N':
            notices.Add(ReadError(lastMessageType));
            break;
          case 'B':
            throw new PgSqlException(ErrorMessages.GetString("Bin_Fetch_Not_Supported"));
          case 's':
            connection.GetProtocol().ReadInt32();
            done = true;
            break;
          // ParameterStatus: a length, then a name and a value, all discarded.
          case 'S':
            connection.GetProtocol().ReadInt32();
            connection.GetProtocol().ReadString();
            connection.GetProtocol().ReadString();
            break;
          case 'G':
            ReadCopyInResponse();
            done = true;
            break;
          // ParseComplete, BindComplete and CloseComplete carry only a length; they end the read
          // unless a cancel is in progress.
          case '1':
          case '2':
          case '3':
            connection.GetProtocol().ReadInt32();
            if (this.cancelling)
              break;
            done = true;
            break;
          case 'n':
            connection.GetProtocol().ReadInt32();
            done = true;
            break;
          case 'Z':
            if (version == ProtocolVersion.Ver30)
            {
              connection.GetProtocol().ReadInt32(); //length
              connection.GetProtocol().ReadMessageType(); //command
            }
            
            // When several result sets were gathered, the current descriptors, rows and field
            // count go back to the first set, so a reader starts there and AdvanceResultSet steps
            // forward.
            AtReadyState = true;
            if (this.fieldDescriptorSets.Count > 1)
            {
              this.fieldDescriptors = (ColumnDescriptor[])this.fieldDescriptorSets[0];
            }
            if (this.parameterDescriptorSets.Count > 1)
            {
              this.parameterDescriptors = (ColumnDescriptor[])this.parameterDescriptorSets[0];
            }
            if (this.rowDataSets.Count > 1)
            {
              this.RowData = (ArrayList)rowDataSets[0];
            }
            if (this.fieldCounts.Count > 1)
            {
              this.fieldCount = (Int32)fieldCounts[0];
            }
            break;
          case 't': // description of Parameters
            ReadParameterDescription();
            break;
          default:
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
        }

        // Protocol 3.0 errors stop the loop at once, before the notices gathered so far are saved.
        if (version == ProtocolVersion.Ver30 && error != null)
        {
          throw error;
        }
      } // loop while

      // Notices are stored on the connection as warnings before any protocol 2.0 error is thrown.
      if (notices != null && notices.Count > 0)
      {
        this.connection.SaveWarnings(notices);
      }

      if (error != null)
      {
        throw error;
      }
    }

    public void CancelExecution()
    {
      // Only on 3.0: sends Sync and reads until ReadyForQuery with cancelling set; any failure
      // marks the connection broken, and the flag is cleared either way.
      if (connection.ProtocolVersion == ProtocolVersion.Ver30)
      {
        try
        {
          this.cancelling = true;
          SendSync(true, false);
        }
        catch
        {
          connection.MarkBroken();
        }
        finally
        {
          this.cancelling = false;
        }
      }
    }

    public byte[] GetFieldValueWithOffsets(int row, int col, out int ncBuf, out int len)
    {
      ncBuf = 0;
      len = 0;
      if (this.RowData == null)
        return null;

      // Compact rows take two entries each, so row 1 uses entries 2 and 3; column c's offset is at
      // c and its length at c + fieldCount, and the whole row buffer is returned for the caller to
      // slice.
      if (this.compactRows)
      {
        int entry = row * 2;
        int[] indexes = (int [])this.RowData[entry];
        byte[] buffer = (byte[])this.RowData[entry + 1];
        ncBuf = indexes[col];
        len = indexes[col + this.fieldCount];
        return buffer;
      } else
      {
        // Flat rows hold fieldCount entries each: with 2 columns, row 3 column 1 is entry 7.
        byte[] data = (byte[])this.RowData[row * this.fieldCount + col];
        if (data == null)
        {
          len = 0;
          return null;
        }

        len = data.Length;
        return data;
      }
    }

    /// <summary>
    /// Reads RowData as one value per row, with ncBuf always 0.
    /// </summary>
    public byte[] GetBinaryValue(int row, out int ncBuf, out int len)
    {
      ncBuf = 0;
      len = 0;
      if (this.RowData == null)
        return null;

      byte[] data = (byte[])this.RowData[row];
      if (data == null)
      {
        len = 0;
        return null;
      }

      len = data.Length;
      return data;
    }

    /// <summary>
    /// The 2.0 path may re-enter this method after a CommandComplete to keep reading.
    /// </summary>
    public bool HasPendingRows()
    {
      bool hasRows;
      if (GetProtocolVersion() == ProtocolVersion.Ver30)
        hasRows = this.ReadProtocol3Response();
      else
        hasRows = ReadProtocol2Response();

      return hasRows;
    }

    private PgSqlError ReadError(char messageType)
    {
      String message = string.Empty;
      Severity severity = Severity.Error;
      PgSqlError error = null;

      if (GetProtocolVersion() == ProtocolVersion.Ver30)
      {
        int len = connection.GetProtocol().ReadInt32();
        if (len == 1178686529)
        {
          // Text before the first colon is parsed as the severity and the trimmed rest is the
          // message; with no colon the whole text is the message at Error severity.
          string[] parts = ("FATA" + connection.GetProtocol().ReadString()).Split(new char[] { ':' }, 2);
          if (parts.Length == 2)
          {
            severity = PgSqlTypeConverter.ParseSeverity(parts[0].Trim());
            message = parts[1].Trim();
          } else
          {
            message = parts[0].Trim();
          }

          return new PgSqlError(severity, message);
        }
        
        string code = string.Empty;
        string detailMessage = string.Empty;
        string hint = string.Empty;
        int position = 0;
        string where = string.Empty;
        string fileName = string.Empty;
        int sourceLine = 0;
        string routine = string.Empty;

        char fieldType;
        // Fields are a type byte and a string each, up to a zero byte; unknown types are read and
        // ignored, and 'P' and 'L' values must be numeric or Int32.Parse throws FormatException.
        while (true)
        {
          fieldType = this.connection.GetProtocol().ReadMessageType();

          if (fieldType == 0)
            break;

          string value = connection.GetProtocol().ReadString();
          switch ((char)fieldType)
          {
            case 'S':
              severity = PgSqlTypeConverter.ParseSeverity(value);
              break;

            case 'C':
              code = value;
              break;
             
            case 'M':
              message = value;
              break;

            case 'D':
              detailMessage = value;
              break;
             
            case 'H':
              hint = value;
              break;
            case 'P':
              position = Int32.Parse(value);
              break;
 
            case 'W':
              where = value;
              break;
            case 'F':
              fileName = value;
              break;
 
            case 'L':
              sourceLine = Int32.Parse(value);
              break;
             
            case 'R':
              routine = value;
              break;
          }
        }
      
        error = new PgSqlError(severity, code, message, detailMessage, hint, position, 
                               where, fileName, sourceLine, routine);
        
        // For an ErrorResponse the executor sends Sync without reading, then consumes the next
        // message as a type byte, an Int32 length and one more byte, the shape of a ReadyForQuery;
        // AtReadyState is left false.
        if (messageType == 'E')
        {
          this.SendSync(false, false);
          connection.GetProtocol().ReadMessageType();
          len = connection.GetProtocol().ReadInt32();
          connection.GetProtocol().ReadMessageType();
          AtReadyState = false;
        }
      } else  //Version20
      {
        // A 2.0 error is one string split like the fallback above: "ERROR: bad" gives the severity
        // parsed from "ERROR" and the message "bad".
        message = this.connection.GetProtocol().ReadString();
        string[] parts = message.Split(new char[] { ':' }, 2);
      
        if (parts.Length == 2)
        {
          severity = PgSqlTypeConverter.ParseSeverity(parts[0].Trim());
          message = parts[1].Trim();
        } else
        {
          message = parts[0].Trim();
        }

        return new PgSqlError(severity, message);
      }

      return error;
    }

    public bool ReadProtocol2Response()
    {
      string message = null;
      char messageType;
      bool hasRow = false;

      // Once ReadyForQuery has been seen, returns false without reading.
      if (this.AtReadyState)
        return false;

      // With no buffered rows, no type byte is read and the message is handled as a data row.
      if (HasRows())
        messageType = connection.GetProtocol().ReadMessageType();
      else
        messageType = 'D';

      switch (messageType)
      {
        case 'E':
          message = connection.GetProtocol().ReadString();
          // The 2.0 error text is kept while ReadResponses drains the stream, then thrown below.
          ReadResponses(true);
          break;
        case 'P':
          // Reads the portal name, a type byte that is discarded and a row description; a
          // following 'Z' marks the executor ready, and after a 'C' one more type byte is read and
          // no row is reported.
          connection.GetProtocol().ReadString();
          messageType = connection.GetProtocol().ReadMessageType();
          this.ReadRowDescription();
          messageType = connection.GetProtocol().ReadMessageType();
          if (messageType == 'Z')
            AtReadyState = true;
          if (messageType == 'C')
          {
            messageType = connection.GetProtocol().ReadMessageType();
            hasRow = false;
          }
          break;
        case 'D':
          // Each call holds a single row, so the buffer is cleared before the row is read.
          RowData.Clear();
          this.ReadDataRow(false);
          hasPendingDataRow = false;
          hasRow = true;
          break;
        case 'C':
          this.ReadCommandComplete();
          // After CommandComplete, reading continues through HasPendingRows, and this call reports
          // no row.
          HasPendingRows();
          hasRow = false;
          break;
        case 'Z':
          AtReadyState = true;
          break;
        default:
          throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
      }

      if (message != null)
      {
        throw new PgSqlException(message);
      }

      return hasRow;
    } 

    public bool ReadProtocol3Response()
    {
      PgSqlException error = null;

      // A suspended portal still has rows to fetch, so true is returned without reading.
      if (this.lastMessageType == 's')
        return true; 
      
      if (this.AtReadyState)
        return false;

      // Only ErrorResponse and ReadyForQuery are accepted here; any other message type throws.
      do
      {
        this.lastMessageType = this.connection.GetProtocol().ReadMessageType();
        switch (this.lastMessageType)
        {
          case 'E':
            error = new PgSqlException(ReadError(this.lastMessageType)); 
            break;
          case 'Z':
            connection.GetProtocol().ReadInt32();
            connection.GetProtocol().ReadMessageType();
            this.AtReadyState = true;
            break;
          default:
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
        }
        
        if (error != null)
        {
          throw error;
        }

      } while (this.lastMessageType != 'Z');

      // After ReadyForQuery, rows exist exactly when RowData is non-empty.
      bool hasRows = false;
      if (this.lastMessageType == 'Z')
      {
        if (this.RowData.Count == 0)
          hasRows = false;
        else
          hasRows = true;
      } else
      {
        hasRows = true;
      }

      return hasRows;
    }

    public ColumnDescriptor[] GetFieldDescriptors()
    {
      return this.fieldDescriptors;
    }

    public ColumnDescriptor GetFieldDescriptor(int index)
    {
      return this.fieldDescriptors[index];
    }

    public ColumnDescriptor[] GetParameterDescriptors()
    {
      return this.parameterDescriptors;
    }

    public ColumnDescriptor GetParameterDescriptor(int index)
    {
      return this.parameterDescriptors[index];
    }

    public bool AdvanceResultSet()
    {
      // False when no result set was described or the last one is already current.
      if (this.fieldDescriptorSets.Count == 0 || 
         this.resultSetIndex == this.fieldDescriptorSets.Count - 1)
      {
        return false;
      }

      this.resultSetIndex++;

      this.fieldDescriptors = (ColumnDescriptor[])this.fieldDescriptorSets[resultSetIndex];
      this.RowData = (ArrayList)this.rowDataSets[resultSetIndex];
      this.fieldCount = (int)this.fieldCounts[resultSetIndex];
      // There may be fewer parameter descriptor sets than result sets; past their end the
      // parameters become null.
      this.parameterDescriptors = (this.parameterDescriptorSets.Count <= this.resultSetIndex) ? null : (ColumnDescriptor[])this.parameterDescriptorSets[resultSetIndex];

      return true;
    }

    public bool IsRowNull(int index)
    {
      return RowData[index] == null;
    }

    public bool IsValueNull(int x, int y)
    {
      // Compact rows keep lengths after the offsets, at index y + fieldCount of the row's int
      // array.
      if (this.compactRows)
      {
        int row = x * 2;
        int[] lengths = (int [])this.RowData[row];
        // A compact cell is null when its length slot is negative (-1); an empty value has length 0.
        return lengths[y + this.fieldCount] < 0;
      }

      // Flat rows store a null entry for a null value.
      return this.RowData[x * this.fieldCount + y] == null;
    }

    private void SendQuery(string sql)
    {
      connection.GetProtocol().WriteMessageType('Q');
      // Protocol 3.0 gives the query message a length (itself, the text and its terminator).
      if (GetProtocolVersion() == ProtocolVersion.Ver30)
        connection.GetProtocol().WriteInt32(4 + connection.GetProtocol().Encoding.GetByteCount(sql) + 1);
      connection.GetProtocol().WriteString(sql);
      connection.GetProtocol().SendMessage();
      // Clearing the ready flag lets the following ReadResponses loop run.
      this.AtReadyState = false;
    }

    private void ReadCommandComplete()
    {
      if (GetProtocolVersion() == ProtocolVersion.Ver30)
        connection.GetProtocol().ReadInt32(); //command length!

      // Reset first so only an INSERT tag leaves a non-zero value.
      this.insertOid = 0;
      
      string text = connection.GetProtocol().ReadString();
      
      try
      {
        // These command tags end in a count: "UPDATE 3" gives 3, while a tag such as "SELECT 2"
        // leaves recordsAffected as it was.
        if (text.StartsWith("INSERT") || 
            text.StartsWith("UPDATE") || 
            text.StartsWith("DELETE") ||
            text.StartsWith("MOVE"))
        {
          recordsAffected = Int32.Parse(text.Substring(1 + text.LastIndexOf(' ')));
        }
       
        // For "INSERT 0 5" the spaces are at 6 and 8, so Substring(7, 2) is "0 ", which
        // Int64.Parse reads as 0 since trailing white space is allowed, and recordsAffected is 5.
        if (text.StartsWith("INSERT"))
        {
          insertOid = Int64.Parse(text.Substring(1 + text.IndexOf(' '),
                                    text.LastIndexOf(' ') - text.IndexOf(' ')));
        }
      }
      catch (FormatException e)
      {
        // A non-numeric count is reported as a PgSqlException carrying the tag text, with the
        // FormatException inside.
        throw new PgSqlException(String.Format(
          ErrorMessages.GetString("Invald_Update_Status"), text), e);
      }
    }

    private void ReadCopyInResponse()
    {
      if (this.GetProtocolVersion() == ProtocolVersion.Ver30)
      {
        connection.GetProtocol().ReadInt32(); //command length!
        byte format = (byte)connection.GetProtocol().ReadMessageType(); //field format

        // The overall format is 0 for text and 1 for binary; binary copy is refused.
        if (format == 1) //binary
        {
          throw new InvalidOperationException("Copying data in binary format dise not supported."); 
        }

        // formatCount fields and their format codes
        int formatCount = connection.GetProtocol().ReadInt16();
        // The per-column codes are read only so the whole message is consumed.
        Int16[] fields = new Int16[formatCount];
        for (int i = 0; i < formatCount; i++)
        {
          fields[i] = connection.GetProtocol().ReadInt16();
        }
      }
    }

    private void ReadDataRow(bool skipData)
    {
      if (this.GetProtocolVersion() == ProtocolVersion.Ver30)
      {
        this.ReadProtocol3DataRow();
      } else
      {
        ReadProtocol2DataRow(skipData);
      }
    }

    private void ReadProtocol2DataRow(bool skipData)
    {
      // The bitmap precedes the values and was sized by the last row description.
      this.connection.GetProtocol().ReadFully(nullBitmap);
      int nchrs = Convert.ToInt32(128);
      int nindex = 0;

      for (int i = 0; i < fieldCount; i++)
      {
        // Bits run from the high bit of each byte, and a clear bit means null; after eight fields
        // the mask returns to 128 on the next byte, so field 8 tests the top bit of byte 1.
        bool isNull = (Convert.ToInt32(nullBitmap[nindex]) & nchrs) == 0;
        nchrs = nchrs >> 1; //divide by 2;
        if (nchrs == 0)
        {
          nindex++;
          nchrs = 128;
        }

        if (isNull)
        {
          RowData.Add(null);
        } else
        {
          // The 2.0 length includes its own four bytes, so 4 is subtracted; values are read even
          // when skipData drops them, keeping the stream aligned.
          int len = connection.GetProtocol().ReadInt32() - 4;
          if (len < 0)
            len = 0;

          byte[] data = connection.GetProtocol().ReadBytes(len);
          if (!skipData)
          {
            RowData.Add(data);
          }
        }
      }
    }

    /// <summary>
    /// Turns one 3.0 row body into an int array and a data buffer: slots below columns get each
    /// value's offset, slots from columns on its length, -1 for null. Lengths 2, -1, 3 in a 17-byte
    /// record give a 5-byte buffer and the array 0, 0, 2, 2, -1, 3.
    /// </summary>
    private void SplitRowData(byte[] record, int columns, ArrayList target)
    {
      // The record must cover every described field and hold at least a four-byte length per
      // column.
      if (columns < fieldCount || record.Length < columns * 4)
        throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));

      int[] len = new int[columns * 2];
      // Removing the four-byte length prefixes leaves exactly the room for the value bytes.
      byte[] drBuf = new byte[record.Length - columns * 4];
      int   recOffset = 0;
      int   drOffset = 0;

      for (int i = 0; i < fieldCount; i++)
      {
        if (record.Length - recOffset < 4)
          throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));

        int length = BigEndianReader.ReadInt32(record, recOffset);
        len[i + columns] = length;

        recOffset += 4;

        if (length > 0)
        {
          // Each length is checked against what is left of both the record and the buffer before
          // copying.
          if (length > record.Length - recOffset || length > drBuf.Length - drOffset)
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
          Buffer.BlockCopy(record, recOffset, drBuf, drOffset, length);
          len[i] = drOffset;
          recOffset += length;
          drOffset += length;
        }
      }

      target.Add(len);
      target.Add(drBuf);
    }

    private void ReadProtocol3DataRow()
    {
      // The message length counts itself and the two-byte column count, hence the 6 subtracted.
      int len = connection.GetProtocol().ReadInt32() - 6;
      int columnCount = connection.GetProtocol().ReadInt16();

      if (len < 0 || columnCount < 0)
        throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));

      // Above two columns the whole body is read in one call and split; otherwise each value
      // becomes its own array, with -1 stored as null.
      if (columnCount > 2) //do not perform any optimization for columnCount = 2
      {
        byte[] record = connection.GetProtocol().ReadBytes(len);
        SplitRowData(record, columnCount, RowData);
      } else
      {
        for (int i = 0; i < columnCount; i++)
        {
          int valueLength = connection.GetProtocol().ReadInt32();
          byte[] data = null;
          // Any length below -1 is rejected as malformed.
          if (valueLength < -1)
            throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
          if (valueLength == -1)
          {
            RowData.Add(data);
          } else
          {
            data = connection.GetProtocol().ReadBytes(valueLength);
            RowData.Add(data);
          }
        }
      }
    } 

    private void ReadParameterDescription()
    {
      int len = connection.GetProtocol().ReadInt32();// read length
      int count = connection.GetProtocol().ReadInt16();

      if (count < 0)
        throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));

      // Each parameter's type OID is mapped to a SQL type; the message length is read and not
      // used.
      parameterDescriptors = new ColumnDescriptor[count];
      for (int i = 0; i < count; i++)
      {
        parameterDescriptors[i] = new ColumnDescriptor();
        parameterDescriptors[i].Type = (int)PgSqlTypeMapper.ResolveSqlType(connection.GetProtocol().ReadInt32(), true);
      }

      // Appended so AdvanceResultSet can restore the parameter descriptors per result set.
      parameterDescriptorSets.Add(parameterDescriptors);
    }

    private void ReadRowDescription()
    {
      if (GetProtocolVersion() == ProtocolVersion.Ver30)
        connection.GetProtocol().ReadInt32(); //skip rowdescription length

      fieldCount = connection.GetProtocol().ReadInt16();
      if (fieldCount < 0)
        throw new PgSqlException(ErrorMessages.GetString("Unexpected_Server_Response"));
      // Matches the split rule in ReadProtocol3DataRow, so every row of this result set uses one
      // layout.
      compactRows = (GetProtocolVersion() == ProtocolVersion.Ver30 && fieldCount > 2);

      fieldDescriptors = new ColumnDescriptor[fieldCount];
      for (int i = 0; i < fieldCount; i++)
      {
        ColumnDescriptor descriptor = new ColumnDescriptor();
        descriptor.Name = connection.GetProtocol().ReadString();
        if (GetProtocolVersion() == ProtocolVersion.Ver30)
        {
          descriptor.TableOid = connection.GetProtocol().ReadInt32();
          descriptor.ColumnNumber = connection.GetProtocol().ReadInt16();
        }

        descriptor.TypeOid = connection.GetProtocol().ReadInt32();
        descriptor.Type = (int)PgSqlTypeMapper.ResolveSqlType(descriptor.TypeOid, true);
        descriptor.TypeSize = connection.GetProtocol().ReadInt16();
        descriptor.TypeModifier = connection.GetProtocol().ReadInt32();
        if (GetProtocolVersion() == ProtocolVersion.Ver30)
        {
          descriptor.FormatCode = connection.GetProtocol().ReadInt16();
          // The server's format code is replaced: binary (1) unless the type needs string
          // conversion, the same rule ResolveFormatCodes applies.
          descriptor.FormatCode = (short)((!PgSqlTypeMapper.NeedsStringConversion(descriptor.Type)) ? 1 : 0);
        }
        fieldDescriptors[i] = descriptor;
      }
      this.nullBitmap = new byte[(this.fieldCount + 7) / 8];

      // Each row description starts a fresh row list and records it in the parallel lists, so
      // later rows of this result set land there.
      RowData = new ArrayList();
      fieldDescriptorSets.Add(fieldDescriptors);
      rowDataSets.Add(RowData);
      fieldCounts.Add(fieldCount);
    }

    /// <summary>
    /// Resets the rows, the affected count and the result-set index, and clears the row lists; the
    /// descriptor and field-count lists are kept.
    /// </summary>
    public void ClearResults()
    {
      if (RowData != null)
        RowData.Clear();

      recordsAffected = -1;
      resultSetIndex = 0;
      rowDataSets.Clear();
    }

    public ArrayList CopyRowValues()
    {
      ArrayList values = new ArrayList();
      string[] rows = new string[RowData.Count];

      RowData.CopyTo(rows, 0);
      values.AddRange(rows);
      return values;
    }

    public ProtocolConnection GetConnection()
    {
      return this.connection;
    }

    public bool HasRows()
    {
      if (RowData == null)
        return false;
      if (RowData.Count == 0)
        return false;
      return true;
    }

    public int GetRecordsAffected()
    {
      return this.recordsAffected;
    }

    /// <summary>
    /// Compact rows take two entries each and flat rows fieldCount entries; with no columns or no
    /// row list the count is 0.
    /// </summary>
    public int GetRowCount()
    {
      if (compactRows)
      {
        if (this.fieldCount != 0 && RowData != null)
          return RowData.Count / 2;
        return 0;
      }

      if (this.fieldCount != 0 && RowData != null)
        return RowData.Count / this.fieldCount;
      return 0;
    }

    public int GetColumnCount()
    {
      return this.fieldCount;
    }

    public int GetTimeout()
    {
      return this.timeout;
    }

    public void SetTimeout(int value)
    {
      this.timeout = value;
    }

    public ArrayList GetRowData()
    {
      return this.RowData;
    }

    public void SetRowData(ArrayList value)
    {
      this.RowData = value;
    }

    public string GetCommandText()
    {
      return this.commandText;
    }

    public void SetCommandText(string value)
    {
      commandText = value;
    }

    public int GetResultSetPosition()
    {
      return resultSetIndex;
    }

    public long GetInsertOid()
    {
      return insertOid;
    }

    public byte[][] GetParameterValues()
    {
      return this.parameterValues;
    }

    public void SetParameterValues(byte[][] value)
    {
      this.parameterValues = value;
    }

    public ProtocolVersion GetProtocolVersion() 
    {
      return connection.ProtocolVersion;
    }

    public bool GetAllowsBuffering()
    {
      return allowsBuffering;
    }

    public void SetAllowsBuffering(bool value)
    {
      this.allowsBuffering = value;
    }
  }
}
