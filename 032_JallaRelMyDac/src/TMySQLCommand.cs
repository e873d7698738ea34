using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Runtime.CompilerServices;

using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using DelphiSystem = Borland.Delphi.Units.System;
using SysUtils = Borland.Vcl.Units.SysUtils;

namespace JallaRel.MyDac
{
  public partial class TMySQLCommand : TCRCommand
  {
    private const int dpQuoteIdentifier = 11;
    private const int dpRowsAffected = 13;
    private const int prCommandTimeout = 1016;
    private const int prAllowReadParams = 1026;
    private const int prParamPosition = 1027;
    private const int prFillParamPosition = 1028;

    private struct TSQLInfo
    {
      public StringBuilder SQL;
    }

    protected internal TMySQLConnection FConnection;
    protected internal int FCommandTimeout;
    protected internal TCursorState FCursorState;
    protected internal int FRowsAffected;
    protected internal int FRowsAffectedPrev;
    protected internal Boolean FStoredProc;
    protected internal Boolean FCanReadParams;
    protected internal Boolean FRequestResultset;
    protected internal TReadParamsProc FReadParams;
    protected internal TStringList FCachedSQL;
    protected internal int[] FParamPositions;
    protected internal Boolean FFillParamPosition;
    protected internal Boolean FPrepared;
    protected internal Object Fstmt;
    protected internal Boolean FOpenNext;
    protected internal TExecuteProc FOnExecute;
    protected internal Object FSQLResult;
    protected internal TCriticalSection FBreakExecCS;
    protected internal Boolean FWaitForBreak;
    protected internal Boolean Disposed_;
    
    protected internal virtual void Check(Object Status)
    {
      Debug.Assert(FConnection != null);
      if (Status == null)
        FConnection.MySQLError(Component);
    }

    protected internal virtual void Check(int Status)
    {
      Debug.Assert(FConnection != null);
      if (Status != 0)
        FConnection.MySQLError(Component);
    }

    protected internal virtual void Check()
    {
      Debug.Assert(FConnection != null);
      FConnection.Check(Component);
    }

    protected internal virtual void CheckStmt(int Status)
    {
      Debug.Assert(FConnection != null);
      if (Status != 0)
        FConnection.MySQLStmtError(Fstmt, Component);
    }

    protected internal int CalcRowsAffected()
    {
      int Count;
      if (!GetPrepared())
      {
        Count = (int) FConnection.FMySQLAPI.mysql_affected_rows(FConnection.FMySQL);
        if (FConnection.FMySQLAPI.mysql_field_count(FConnection.FMySQL) == 0)
          FCursorState = TCursorState.csInactive;
        else
          FCursorState = TCursorState.csExecuted;
      }
      else
      {
        Count = (int) FConnection.FMySQLAPI.mysql_stmt_affected_rows(Fstmt);
        if (FConnection.FMySQLAPI.mysql_stmt_field_count(Fstmt) == 0)
          FCursorState = TCursorState.csInactive;
        else
          FCursorState = TCursorState.csExecuted;
      }

      return Count;
    }


    protected internal new TParamDescs Params
    {
      get
      {
        return base.Params;
      }

      set
      {
        FParams = value;
      }
    }

    
    public TMySQLCommand(): base()
    {
      FCommandTimeout = 0;
      FRequestResultset = false;
      FRowsAffected = -1;
      FCursorState = TCursorState.csInactive;
      FCachedSQL = new TStringList();
      FBreakExecCS = new TCriticalSection();
    }
    
    public override void Destroy()
    {
      if (!Disposed_)
      {
        FCachedSQL.Free();
        FBreakExecCS.Free();
        base.Destroy();
        Disposed_ = true;
      }
    }

    public override TCursorState GetCursorState()
    {
      return FCursorState;
    }

    public override void SetCursorState(TCursorState Value)
    {
      FCursorState = Value;
    }
    
    public override void Prepare()
    {
      if (!GetPrepared())
      {
        Fstmt = FConnection.FMySQLAPI.mysql_stmt_init(FConnection.FMySQL);
        Check(Fstmt);
        try
        {
          if (FConnection.FMySQLAPI.ClientStructVer == TClientStructVer.cv4 || FConnection.IsClient41)
          {
            Check(FConnection.FMySQLAPI.mysql_options(FConnection.FMySQL, TMySqlOption.MYSQL_OPT_READ_TIMEOUT, ref FCommandTimeout));
            Check(FConnection.FMySQLAPI.mysql_options(FConnection.FMySQL, TMySqlOption.MYSQL_OPT_WRITE_TIMEOUT, ref FCommandTimeout));
          }

          if (FConnection.FUseUnicode)
          {
            var CPSQL = DelphiSystem.UTF8Encode(FSQL);
            CheckStmt(FConnection.FMySQLAPI.mysql_stmt_prepare(Fstmt, BytesToString(CPSQL.Data), (uint) (CPSQL.Data != null ? CPSQL.Data.Length : 0)));
          }
          else
            CheckStmt(FConnection.FMySQLAPI.mysql_stmt_prepare(Fstmt, FSQL, (uint) (FSQL != null ? FSQL.Length : 0)));
        }
        catch (Exception)
        {
          if (Fstmt != null)
          {
            FConnection.FMySQLAPI.mysql_stmt_close(Fstmt);
            Fstmt = null;
          }  
          throw;
        }

        FPrepared = true;
        base.Prepare();
      }
    }

    public override void Unprepare()
    {
      if (GetPrepared() && Fstmt != null)
      {
        FConnection.FMySQLAPI.mysql_stmt_close(Fstmt);
        Fstmt = null;
        base.Unprepare();
        FPrepared = false;
      }
    }    
    
    public override Boolean GetPrepared()
    {
      return FPrepared;
    }

    public void CreateProcCall(String Name)
    {
      Debug.Assert(FConnection != null);
      FSQL = FConnection.CreateProcCall(false, FParams, Name, false);
    }

    public override void Execute(int Iters = 1)
    {
      if (FCursorState == TCursorState.csInactive || FCursorState == TCursorState.csPrepared)
      {
        Debug.Assert(FConnection != null);
        FCanReadParams = false;
        var PrevCursorState = GetCursorState();
        try
        {
          FConnection.FMySQLAPI.SetTimeout(FConnection.FMySQL, FCommandTimeout);
          if (FConnection.FMySQLAPI is TMySQLAPIDirect)
            (FConnection.FMySQL as TMySqlSession).SkipPacket = FStoredProc;
          FExecuting = true;
          FWaitForBreak = false;
          SetCursorState(TCursorState.csExecuting);
          try
          {
            if (!GetPrepared())
              Execute_NotPrepared(this);
            else
              Execute_Prepared(this);
          }
          finally
          {
            FBreakExecCS.Acquire();
            FExecuting = false;
            FBreakExecCS.Release();
          }
        }
        catch (Exception)
        {
          if (GetCursorState() != TCursorState.csInactive)
            SetCursorState(PrevCursorState);
          if (FAfterExecute != null)
            FAfterExecute(false);
          if (FWaitForBreak)
            SysUtils.Abort();
          else
            throw;
        }

        if (FAfterExecute != null)
          FAfterExecute(true);
      }
    }
    
    public override void SetConnection(TCRConnection Value)
    {
      if (!object.Equals(Value, FConnection))
      {
        base.SetConnection(Value);
        FConnection = Value as TMySQLConnection;
      }
    }

    public override void SetSQL(String Value)
    {
      base.SetSQL(Value);
      if (!FFillParamPosition)
        FParamPositions = new int[0];
      FCachedSQL.Clear();
    }

    public override Boolean GetProp(int Prop, ref Object Value)
    {
      var Result = true;
      switch (Prop)
      {
        case dpQuoteIdentifier:
          Value = false;
          break;

        case dpRowsAffected:
          int RA;
          if (FCanReadParams)
          {
            Debug.Assert(FStoredProc);
            RA = FRowsAffectedPrev;
          }
          else
            RA = FRowsAffected;
          if (RA == -1)
            Value = (sbyte)0;
          else
            Value = RA;
          break;

        case prAllowReadParams:
          Value = FCanReadParams;
          break;
          
        default:
          Result = base.GetProp(Prop, ref Value);
          break;
      }
      return Result;
    }
    
    public override Boolean SetProp(int Prop, Object Value)
    {
      var Result = true;
      switch (Prop)
      {
        case dpQuoteIdentifier:
          break;
                  
        case prCommandTimeout:
          FCommandTimeout = Convert.ToInt32(Value);
          break;

        case prAllowReadParams:
          FCanReadParams = Convert.ToBoolean(Value);
          break;

        case prParamPosition:
          int N;
          if (FParamPositions == null)
            N = 0;
          else
            N = FParamPositions.Length;
          Array.Resize(ref FParamPositions, N + 1);
          FParamPositions[N] = Convert.ToInt32(Value);
          break;
        
        case prFillParamPosition:
          FFillParamPosition = Convert.ToBoolean(Value);
          if (FFillParamPosition)
            FParamPositions = new int[0];
          break;

        default:
          Result = base.SetProp(Prop, Value);
          break;
      }
      return Result;
    }
    
    public void BreakExec()
    {
      TMySQLConnection MySQLConnection = null;
      FBreakExecCS.Acquire();
      try
      {
        if (!FExecuting)
          return;
        FWaitForBreak = true;
        MySQLConnection = new TMySQLConnection();
        MySQLConnection.Assign(FConnection);
        MySQLConnection.Connect("");
        try
        {
          var SQL = "KILL " + SysUtils.IntToStr((long) FConnection.FMySQLAPI.mysql_thread_id(FConnection.MySQL));
          MySQLConnection.FMySQLAPI.mysql_real_query(MySQLConnection.FMySQL, SQL, (uint) SQL.Length);
        }
        catch (Exception)
        {
        }
      }
      finally
      {
        if (MySQLConnection != null)
          MySQLConnection.Free();
        FBreakExecCS.Release();
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TReadParamsProc get_ReadParams()
    {
      return FReadParams;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_ReadParams(TReadParamsProc Value)
    {
      FReadParams = Value;
    }
    
    [Browsable(false)]
    public event TReadParamsProc ReadParams
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_ReadParams(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        set_ReadParams(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TExecuteProc get_OnExecute()
    {
      return FOnExecute;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnExecute(TExecuteProc Value)
    {
      FOnExecute = Value;
    }
    
    [Browsable(false)]
    public event TExecuteProc OnExecute
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnExecute(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        set_OnExecute(null);
      }
    }

    private static string BytesToString(byte[] Data)
    {
      if (Data == null)
        return "";
      var Chars = new char[Data.Length];
      for (var I = 0; I < Data.Length; I++)
        Chars[I] = (char) Data[I];
      return new string(Chars);
    }

    private static byte[] StringToBytes(string S)
    {
      if (S == null)
        return new byte[0];
      var Data = new byte[S.Length];
      for (var I = 0; I < S.Length; I++)
        Data[I] = (byte) S[I];
      return Data;
    }

    private static string CopyStr(string S, int Index, int Count)
    {
      if (S == null)
        return "";
      var Start = Index - 1;
      if (Start < 0)
        Start = 0;
      if (Start >= S.Length || Count <= 0)
        return "";
      if (Count > S.Length - Start)
        Count = S.Length - Start;
      return S.Substring(Start, Count);
    }

    private static void Execute_NotPrepared(TMySQLCommand Self)
    {
      Debug.Assert(Self.FConnection != null);
      Debug.Assert(Self.FConnection.FMySQL != null);

      if (!Self.FOpenNext)
      {
        if (Self.FParams.Count == 0 || Self.FSQL.IndexOf('?') == -1)
        {
          if (Self.FOnExecute != null)
            Self.FOnExecute(Self.FSQL);
          if (Self.FConnection.FUseUnicode)
          {
            var CPSQL1 = DelphiSystem.UTF8Encode(Self.FSQL);
            Self.Check(Self.FConnection.FMySQLAPI.mysql_real_query(Self.FConnection.FMySQL, BytesToString(CPSQL1.Data), (uint) (CPSQL1.Data != null ? CPSQL1.Data.Length : 0)));
          }
          else
            Self.Check(Self.FConnection.FMySQLAPI.mysql_real_query(Self.FConnection.FMySQL, Self.FSQL, (uint) (Self.FSQL != null ? Self.FSQL.Length : 0)));
        }
        else
        {
          var QuotedLen = 0;
          for (var I = 0; I <= Self.FParams.Count - 1; I++)
            QuotedLen += Self.FParams[I].GetSize();
          QuotedLen = QuotedLen << 1;
          
          var SQLInfo = new TSQLInfo();
          SQLInfo.SQL = new StringBuilder(QuotedLen + (Self.FSQL != null ? Self.FSQL.Length : 0));
          try
          {
            GenerateSQL(ref SQLInfo, Self);
            if (Self.FOnExecute != null)
            {
              if (Self.FConnection.FUseUnicode)
              {
                var ASQL = new AnsiString();
                ASQL.Data = StringToBytes(SQLInfo.SQL.ToString());
                Self.FOnExecute(DelphiSystem.UTF8Decode(ASQL));
              }
              else
                Self.FOnExecute(SQLInfo.SQL.ToString());
            }
            Self.Check(Self.FConnection.FMySQLAPI.mysql_real_query(Self.FConnection.FMySQL, SQLInfo.SQL.ToString(), (uint) SQLInfo.SQL.Length));
          }
          finally
          {
            TObjectHelper.Free(SQLInfo.SQL);
          }
        }
      }

      Self.FRowsAffectedPrev = Self.FRowsAffected;
      Self.FRowsAffected = Self.CalcRowsAffected();
      if (Self.FRequestResultset)
      {
        if (!Self.FOpenNext)
        {
          Debug.Assert(Self.FSQLResult == null);
          Self.FSQLResult = Self.FConnection.FMySQLAPI.mysql_use_result(Self.FConnection.FMySQL);
          Self.Check();
        }
      }
      else
      {
        var Result = Self.FConnection.FMySQLAPI.mysql_use_result(Self.FConnection.FMySQL);
        if (Result != null)
          Self.FConnection.FMySQLAPI.mysql_free_result(Result);
        if (Self.FConnection.IsClient41)
        {
          sbyte Status = (sbyte) Self.FConnection.FMySQLAPI.mysql_next_result(Self.FConnection.FMySQL);
          if (Status == 0)
          {
            do
            {
              Result = Self.FConnection.FMySQLAPI.mysql_use_result(Self.FConnection.FMySQL);
              if (Result != null)
                Self.FConnection.FMySQLAPI.mysql_free_result(Result);
              Status = (sbyte) Self.FConnection.FMySQLAPI.mysql_next_result(Self.FConnection.FMySQL);
            }
            while (Status == 0);
          }
          if (Status > 0)
            Self.Check();
        }
      }
    }

    private static void GenerateSQL(ref TSQLInfo SQLInfo, TMySQLCommand Self)
    {
      int I, SQLPos, Len, LastSQLPos;
      TParamDesc P;
      AnsiString s;

      SQLInfo.SQL.Length = 0;
      int IOParamCnt = -1;

      Len = Self.FParamPositions != null ? Self.FParamPositions.Length : 0;
      if (Len == 0)
      {
        if (Self.FCachedSQL.Count == 0)
          GenerateCachedSQL(Self);
        SQLPos = 0;
        for (var Is = 0; Is <= Self.FCachedSQL.Count - 1; Is++)
        {
          SQLInfo.SQL.Append(Self.FCachedSQL[Is]);
          if (Is != Self.FCachedSQL.Count - 1)
          {
            P = GetParamByIndex(ref IOParamCnt, Self, SQLPos);
            if (P != null)
            {
              if (P.GetParamType() == TParamDirection.pdResult)
              {
                SQLPos = SQLPos + 1;
                P = GetParamByIndex(ref IOParamCnt, Self, SQLPos);
              }  
              if (P != null)
                Units.MyClasses.AppendValueToSQL(SQLInfo.SQL, P.GetDataType(), P.Value, P.GetNull(), Self.FConnection.FUseUnicode, Self.FConnection.ServerPrimaryVer);
            }  
          }  
          SQLPos = SQLPos + 1;
        }
      }
      else
      {
        Debug.Assert(Self.FStoredProc || Len == Self.Params.Count);
        LastSQLPos = 0;
        for (I = 0; I <= Len - 1; I++)
        {
          if (Self.FConnection.FUseUnicode)
          {
            s = DelphiSystem.UTF8Encode(CopyStr(Self.FSQL, LastSQLPos + 1, Self.FParamPositions[I] - LastSQLPos - 1));
            SQLInfo.SQL.Append(BytesToString(s.Data));
          }
          else
            SQLInfo.SQL.Append(Self.FSQL, LastSQLPos, Self.FParamPositions[I] - LastSQLPos - 1);
          LastSQLPos = Self.FParamPositions[I];
          P = GetParamByIndex(ref IOParamCnt, Self, I);
          if (P != null)
            Units.MyClasses.AppendValueToSQL(SQLInfo.SQL, P.GetDataType(), P.Value, P.GetNull(), Self.FConnection.FUseUnicode, Self.FConnection.ServerPrimaryVer);
        }

        SQLInfo.SQL.Append(Self.FSQL, LastSQLPos, (Self.FSQL != null ? Self.FSQL.Length : 0) - LastSQLPos);
      }
    }

    private static void GenerateCachedSQL(TMySQLCommand Self)
    {
      TMyParser MyParser;
      int SQLPos, Len;

      MyParser = new TMyParser(Self.FSQL);
      try
      {
        MyParser.OmitBlank = false;
        MyParser.OmitComment = true;
        MyParser.QuotedString = true;
        SQLPos = MyParser.CurrPos();
        do
        {
          var Found = MyParser.ToLexem("?");
          if (Found)
            Len = MyParser.CurrPos() - SQLPos - 1;
          else
            Len = MyParser.CurrPos() - SQLPos;

          var s = CopyStr(Self.FSQL, SQLPos + 1, Len);
          if (Self.FConnection.FUseUnicode)
          {
            var AS = DelphiSystem.UTF8Encode(s);
            Self.FCachedSQL.Add(BytesToString(AS.Data));
          }
          else
            Self.FCachedSQL.Add(s);
          if (!Found)
            break;
          SQLPos = MyParser.CurrPos();
        }
        while (true);
      }
      finally
      {
        MyParser.Free();
      }
    }

    private static TParamDesc GetParamByIndex(ref int IOParamCnt, TMySQLCommand Self, int ParamIdx)
    {
      int I;
      TParamDesc Result;

      if (!Self.FStoredProc)
        return Self.FParams[ParamIdx];

      int N;

      if (IOParamCnt == -1)
      {
        IOParamCnt = 0;
        for (I = 0; I <= Self.FParams.Count - 1; I++)
          if (Self.FParams[I].GetParamType() == TParamDirection.pdInputOutput)
            IOParamCnt = IOParamCnt + 1;
      }

      if (ParamIdx < IOParamCnt)
      {
        N = 0;
        for (I = 0; I <= Self.FParams.Count - 1; I++)
        {
          Result = Self.FParams[I];
          if (Result.GetParamType() == TParamDirection.pdInputOutput)
          {
            if (N == ParamIdx)
              return Result;
            N = N + 1;
          }
        }
      }
      else
      {
        N = IOParamCnt;
        for (I = 0; I <= Self.FParams.Count - 1; I++)
        {
          Result = Self.FParams[I];
          if (Result.GetParamType() == TParamDirection.pdInput)
          {
            if (N == ParamIdx)
              return Result;
            else
              N = N + 1;
          }
        }
      }

      return null;
    }

    private static void Execute_Prepared(TMySQLCommand Self)
    {
      Self.CheckStmt(Self.FConnection.FMySQLAPI._mysql_stmt_execute(Self.Fstmt, Self.FParams, Self.FConnection.FUseUnicode));
      Self.FRowsAffectedPrev = Self.FRowsAffected;
      Self.FRowsAffected = Self.CalcRowsAffected();
      if (Self.FRequestResultset)
      {
        Self.FSQLResult = Self.FConnection.FMySQLAPI.mysql_stmt_result_metadata(Self.Fstmt);
        Self.Check();
      }
      else
        Self.FConnection.FMySQLAPI.mysql_stmt_free_result(Self.Fstmt);
    }
  }
}
