/*
 * Client side of a server-prepared statement over a TMySqlSession. Prepare sends the query, keeps
 * the returned statement id and counts, skips the parameter descriptions and builds a result set
 * from the field descriptions. Execute writes the id and the parameters in binary form through the
 * session's net buffer and reads the reply. BindResult and Fetch then pull rows through fresult.
 * Close frees the server-side statement, and Dispose detaches the bind before calling Close. The
 * statement shares the session's single net buffer, so each command is fully written and answered
 * before the next.
 */
using System;
using System.ComponentModel;
using JallaRel.Dac;
using Borland.Delphi;
using Self = Borland.Delphi.TClass;

namespace JallaRel.MyDac
{
	[TUnitNameAttribute("JallaRel.MyDac.MySqlStmt")]
  public partial class TMySqlStmt : IDisposable
  {

    protected internal uint Ferrno;

    protected internal string Ferror;

    protected internal TMySqlSession fsession;

    /// <summary>
    /// Owned by the statement: SetResult frees any previous result before storing a new one.
    /// </summary>
    protected internal TMySqlResultSet fresult;

    /// <summary>
    /// Server id returned by Prepare; sent with execute and close, and reset to 0 on Close.
    /// </summary>
    protected internal int fstmtId;

    protected internal TPrepStmtState fstate;

    protected internal int fparamCount;

    protected internal int ffieldCount;

    protected internal TMySqlFieldInfo[] ffields;

    protected internal long faffectedRows;

    /// <summary>
    /// Types sent with the last execute, so the type list is resent only when a parameter type
    /// changes.
    /// </summary>
    protected internal TMySqlFieldType[] FSendedTypes;

    protected internal bool Disposed_;

    protected internal void SetResult(TMySqlResultSet Value)
    {
      if (fresult != null)
        fresult.Free();
      fresult = Value;
    }

    public TMySqlStmt(TMySqlSession session)
      : base()
    {
      fsession = session;
      fstate = TPrepStmtState.psUnknown;
    }

    public virtual void Dispose()
    {
      if (!Disposed_)
      {
        if (Result != null)
        {
          Result.ResultBind = null;
          Result = null;
        }
        Close();
        Disposed_ = true;
      }
    }

    public void Close()
    {
      // Any pending query result on the session is released first, since the close command goes
      // over the same connection.
      Session.FreeQuery();
      // Free prepared statement on server
      if (fstate != TPrepStmtState.psUnknown)
      {
        Session.WriteCommand(TServerCommand.scCloseStmt);
        TMySqlNet net = Session.net;
        net.WriteInt32(fstmtId);
        net.Send();
        fstate = TPrepStmtState.psUnknown;
        fstmtId = 0;
      }
      ffieldCount = 0;
      fparamCount = 0;
      // Free all locally allocated resources
      if (Result != null)
      {
        Result.Clear();
        fresult.Free();
        Result = null;
      }
      ffields = null;
    }

    public void FreeResult()
    {
      if (Session != null)
        Session.FreeQuery();
      if (Result != null)
      {
        Result.Clear();
        Result = null;
      }
    }

    /// <summary>
    /// Precondition: the session is connected and idle. A first reply byte of 0xFF makes Prepare
    /// throw EMySqlException(2013) before any state changes.
    /// </summary>
    public void Prepare(byte[] query, int length)
    {
      Session.SimpleCommand(TServerCommand.scPrepare, query, length, true);
      TMySqlNet net = Session.net;

      net.Receive();
      if (net.ReadByte() == 0xFF)
        throw new EMySqlException(2013);

      fstmtId = net.ReadInt32();
      FSendedTypes = null;
      ffieldCount = net.ReadInt16();
      fparamCount = net.ReadInt16();

      // Free the result when prepare again, not close
      Result = null;

      //  Skip params description
      if (ParamCount > 0)
      {
        TMySqlResultSet result = new TMySqlResultSet(Session, null, 5, null);
        try
        {
          result.ReadRows(false);
        }
        finally
        {
          result.Free();
        }
      }

      // Read fields description
      if (ffieldCount != 0)
      {
        if ((Session.serverStatus & 2) == 0)
          Session.serverStatus |= 1;
        if (net.Length > net.Position)
          Session.extraInfo = net.ReadFieldLength();

        TMySqlResultSet fieldsResult;

        if (Session.protocol41)
          fieldsResult = new TMySqlResultSet(Session, null, 7, null);
        else
          fieldsResult = new TMySqlResultSet(Session, null, 5, null);
        try
        {
          fieldsResult.ReadRows(false);
          // ffields and the Result built from them survive fieldsResult, which is freed in the
          // finally block.
          ffields = fieldsResult.ReadFieldsInfo(ffieldCount);
          Result = new TMySqlResultSet(Session, ffields, ffieldCount, null);
        }
        finally
        {
          fieldsResult.Free();
        }
      }
      fstate = TPrepStmtState.psPrepare;
    }

    public void BindResult(TMySqlBinds bind)
    {
      // Binding requires a prepared statement that returns columns.
      if (fstate == TPrepStmtState.psUnknown)
        throw new EMySqlException(2029);
      if (ffieldCount == 0)
        throw new EMySqlException(2000);
      fresult.ResultBind = bind;
    }

    public void Execute(TParamDescs Params, bool Unicode)
    {
      int offset;
      TStmtExecContext cmd;
      cmd.Unicode = Unicode;
      // A leading pdResult parameter is not sent, so offset shifts every later index by one.
      if (Params.Count > 0 && (Params[0].GetParamType() == TParamDirection.pdResult))
        offset = 1;
      else
        offset = 0;

      Session.WriteCommand(TServerCommand.scExecute);
      cmd.net = Session.net;
      TMySqlNet net = cmd.net;

      net.WriteInt32(this.fstmtId);

      int i;

      net.WriteByte(0);
      net.WriteInt32(1);
      // convert parameters and store them into the packet

      if ((this.fparamCount != 0) && (this.fparamCount == (Params.Count - offset)))
      {
        // Null bitmap, one bit per parameter: 10 parameters need (10+7)/8 = 2 bytes, and parameter
        // 9 sets bit 1 of the second byte.
        int null_count = (this.fparamCount + 7) / 8;
        int pos = net.Position;

        net.Fill(0, null_count);

        for (i = 0; i < this.fparamCount; i++)
        {
          if (Params[i + offset].GetNull())
          {
            int bytePos = pos + (i / 8);
            net.Buffer[bytePos] = (byte)(net.Buffer[bytePos] | ((byte)(((int)1) << (i & 7))));
          }
        }

        TMySqlFieldType[] paramTypes = new TMySqlFieldType[this.fparamCount];
        for (i = 0; i < this.fparamCount; i++)
        {
          paramTypes[i] = Units.MySqlApi.ConvertInternalTypeMySQLFormat(Params[i + offset].GetDataType());
        }

        bool typesChanged;
        if (paramTypes.Length == (this.FSendedTypes != null ? this.FSendedTypes.Length : 0))
        {
          int j;
          typesChanged = false;
          for (j = 0; j < this.fparamCount; j++)
          {
            if (paramTypes[j] != this.FSendedTypes[j])
            {
              typesChanged = true;
              break;
            }
          }
        }
        else
        {
          typesChanged = true;
        }

        // The flag tells the server whether a type list follows; with an unchanged list the last
        // sent types apply.
        net.WriteBool(typesChanged);

        if (typesChanged)
        {
          for (i = 0; i < this.fparamCount; i++)
          {
            // Each type is written as a 16-bit value, one per parameter, in parameter order.
            net.WriteInt16((byte)paramTypes[i]);
          }
          this.FSendedTypes = paramTypes;
        }

        for (i = 0; i < this.fparamCount; i++)
        {
          // Null parameters are already marked in the bitmap and contribute no value bytes.
          if (!Params[i + offset].GetNull())
          {
            pstore_param(ref cmd, Params[i + offset]);
          }
        }
      }
      net.Send();
      Session.ReadQueryResult();

      // When the reply carries columns, the session's field list is moved to the statement, the
      // session is left with an empty array, and a new Result is built from these fields.
      if ((Session.fieldCount != 0) && (Session.fields != null))
      {
        this.ffields = Session.fields;
        this.ffieldCount = Session.fieldCount;
        Session.fieldCount = 0;
        TMySqlSession session = this.fsession;
        object oldFields = session.fields;

        TMySqlFieldInfo[] newFields = new TMySqlFieldInfo[0];
        if (oldFields != null)
        {
          int count = newFields != null ? newFields.Length : 0;

          if (count > 0)
            count = 0;

          if (count > 0)
          {
            Array.Copy((Array)oldFields, (Array)newFields, count);
          }
        }
        session.fields = newFields;
        this.Result = new TMySqlResultSet(this.Session, this.ffields, this.ffieldCount, null);
      }
      if (this.ffieldCount > 0)
      {
        // Marks the session as holding an unread result, which FreeResult or Close must release
        // before another command.
        Session.status = TMySqlStatus.msUseResult;
      }
      this.faffectedRows = Session.affectedRows;
    }

    public int Fetch(ref TMySqlBinds bind)
    {
      int result;
      bind = null;
      // Returns 0 when a row was read into bind, or NoData at the end of the rows; fresult must
      // exist, so Prepare or Execute must have produced columns.
      if (this.fresult.Read(ref bind))
      {
        result = 0;
      }
      else
      {
        result = Units.MySqlStmt.NoData;
      }
      return result;
    }

    [Browsable(false)]
    public uint errno
    {
      get
      {
        return this.Ferrno;
      }
      set
      {
        this.Ferrno = value;
      }

    }


    [Browsable(false)]
    public string error
    {
      get
      {
        return this.Ferror;
      }
      set
      {
        this.Ferror = value;
      }

    }

    [Browsable(false)]
    public long AffectedRows
    {
      get
      {
        return this.faffectedRows;
      }

    }

    [Browsable(false)]
    public TMySqlSession Session
    {
      get
      {
        return this.fsession;
      }

    }

    [Browsable(false)]
    public TMySqlResultSet Result
    {
      get
      {
        return this.fresult;
      }
      set
      {
        this.SetResult(value);
      }
    }

    [Browsable(false)]
    public int ParamCount
    {
      get
      {
        return this.fparamCount;
      }

    }

    [Browsable(false)]
    public int fieldCount
    {
      get
      {
        return this.ffieldCount;
      }

    }

    public void Free()
    {
      TObjectHelper.Free(this);
    }

    public TClass ClassType()
    {
      return (TClass)TObjectHelper.ClassType(this);
    }

    public static string ClassName(Self Self)
    {
      return TObjectHelper.ClassName((TClass)Self);
    }

    public static bool ClassNameIs(Self Self, string Name)
    {
      return TObjectHelper.ClassNameIs((TClass)Self, Name);
    }

    public static TClass ClassParent(Self Self)
    {
      return (TClass)TObjectHelper.ClassParent((TClass)Self);
    }

    public static Type ClassInfo(Self Self)
    {
      return TObjectHelper.ClassInfo((TClass)Self);
    }

    public static bool InheritsFrom(Self Self, TClass AClass)
    {
      return TObjectHelper.InheritsFrom((TClass)Self, AClass);
    }

    public static System.Reflection.MemberInfo MethodAddress(Self Self, string AName)
    {
      return TObjectHelper.MethodAddress((TClass)Self, AName);
    }

    public static string MethodName(Self Self, System.Reflection.MemberInfo ACode)
    {
      return TObjectHelper.MethodName((TClass)Self, ACode);
    }

    public object FieldAddress(string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
  }
}
