/*
 * TIBCSQL runs SQL through a TGDSCommand held in FICommand and bound to a transaction. The
 * connection falls back to the data set's connection, and the transaction falls back to the
 * connection's DefaultTransaction. BeginConnection resolves and starts the transaction and
 * EndConnection releases it. Between them, WriteParams copies TIBCParam values into the command's
 * parameter descriptors by index, and ReadParams copies output values back. ParseSQL turns named
 * parameters into '?' placeholders and builds the Params list, adding a RET_ output parameter for
 * each name after the point where the returning mode begins.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;

using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  [Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
  public partial class TIBCSQL : TCustomDASQL
  {
    /// <summary>
    /// Assigned only through SetICommand. It is null until CreateICommand runs, and methods that
    /// use it assume it is set.
    /// </summary>
    protected internal TGDSCommand FICommand;
    internal int GetSQLType()
    {
      return FICommand.GetSQLType(); /* function return */
    }
    internal string GetText()
    {
      return SQL.Text; /* function return */
    }
    internal void SetText(string Value)
    {
      SQL.Text = Value;
    }
    /// <summary>
    /// Uses the statement's own connection first, then the data set's, when a data set is attached.
    /// The result is null if neither is a TIBCConnection.
    /// </summary>
    internal TIBCConnection GetConnection()
    {
      TIBCConnection Result;
      Result = base.Connection as TIBCConnection;
      if ((FDataSet != null) && (Result == null))
        Result = FDataSet.Connection as TIBCConnection;

      return Result; /* function return */
    }
    internal void SetConnection(TIBCConnection Value)
    {
      base.Connection = (TCustomDAConnection)Value;
    }
    internal TIBCParams GetParams()
    {
      TIBCParams Result;
      Result = base.Params as TIBCParams;
      return Result; /* function return */
    }
    internal void SetParams(TIBCParams Value)
    {
      base.Params = (TDAParams)Value;
    }
    /// <summary>
    /// Gives the explicit transaction, else the connection's DefaultTransaction, else null. The
    /// default connection is not consulted here; UsedTransaction is the method that does.
    /// </summary>
    internal TIBCTransaction GetTransaction()
    {
      TIBCTransaction Result;
      Result = (TIBCTransaction)FTransaction;
      if (Result == null)
      {
        TIBCConnection AConn = Connection;
        if (AConn != null)
        {
          if (AConn.DefaultTransaction != null)
            Result = AConn.DefaultTransaction;
        }
      }

      return Result; /* function return */
    }
    /// <summary>
    /// Free notification moves to the new transaction, so destroying that component clears
    /// FTransaction through Notification. The transaction is then pushed to the command, which must
    /// already exist.
    /// </summary>
    internal void SetTransaction(TIBCTransaction Value)
    {
      if (FTransaction != null)
        RemoveFreeNotification(FTransaction);
      FTransaction = Value;
      if (FTransaction != null)
        FreeNotification(FTransaction);
      SetITransaction((TIBCTransaction)FTransaction);
    }
    internal IntPtr GetHandle()
    {
      return FICommand.GetStmtHandle(); /* function return */
    }
    /// <summary>
    /// Only an explicitly set transaction is stored, never a fallback.
    /// </summary>
    internal bool IsTransactionStored()
    {
      return FTransaction != null; /* function return */
    }
    /// <summary>
    /// The base may already supply a command through SetICommand. A plain TGDSCommand is made only
    /// if it did not.
    /// </summary>
    protected override /* virtual */ void CreateICommand()
    {
      base.CreateICommand();
      if (FICommand == null)
        SetICommand(new TGDSCommand());

    }
    protected override /* virtual */ void SetICommand(TCRCommand Value)
    {
      // Any command that is not a TGDSCommand leaves FICommand null. A TGDSCommand is bound to the
      // explicit transaction's internal transaction, or to none.
      FICommand = Value as TGDSCommand;
      if (FICommand != null)
      {
        if (FTransaction != null)
          FICommand.SetTransaction((FTransaction as TIBCTransaction).FITransaction);
        else
          FICommand.SetTransaction(null);
      }
      base.SetICommand(Value);
    }
    protected internal /* virtual */ void SetITransaction(TIBCTransaction Value)
    {
      if (Value != null)
        FICommand.SetTransaction(Value.FITransaction);
      else
        FICommand.SetTransaction(null);
    }
    protected override /* virtual */ TDAParams CreateParamsObject()
    {
      TDAParams Result;
      Result = new TIBCParams(this);
      return Result; /* function return */
    }
    /// <summary>
    /// With no connection of its own, the statement uses IBC.DefConnection, but only when
    /// IBC.UseDefConnection is set.
    /// </summary>
    protected override /* virtual */ TCustomDAConnection UsedConnection()
    {
      TCustomDAConnection Result = Connection;
      if ((Result == null) && IBC.UseDefConnection)
        Result = IBC.DefConnection;

      return Result; /* function return */
    }
    /// <summary>
    /// Unlike GetTransaction, this goes through UsedConnection, so the default connection's
    /// DefaultTransaction also counts.
    /// </summary>
    protected internal TIBCTransaction UsedTransaction()
    {
      TIBCTransaction Result = Transaction;
      if ((Result == null) && (UsedConnection() != null))
        Result = (UsedConnection() as TIBCConnection).DefaultTransaction;

      return Result; /* function return */
    }
    protected override /* virtual */ void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
    {
      if ((Operation == Borland.Vcl.TOperation.opRemove) && System.Object.Equals(AComponent, FTransaction))
        FTransaction = null;
      base.Notification(AComponent, Operation);
    }
    protected override /* virtual */ void CheckConnection()
    {
      base.CheckConnection();
    }
    /// <summary>
    /// A missing transaction raises DatabaseError. A fallback transaction is bound to the command
    /// on every call, because only an explicit one was bound in SetICommand. Command property 82
    /// records whether the transaction was inactive before this call. When NoConnectCheck is true
    /// the transaction is started internally; otherwise StartTransaction runs only if it is
    /// inactive.
    /// </summary>
    protected override /* virtual */ void BeginConnection(bool NoConnectCheck = true)
    {
      base.BeginConnection(NoConnectCheck);

      TIBCTransaction Trans = UsedTransaction();

      if (Trans == null)
        Borland.Vcl.Units.Db.DatabaseError(IBCConsts.STransactionNotAssigned, null);

      if (FTransaction == null)
        SetITransaction(Trans);

      if (!Trans.Active)
        FICommand.SetProp(82, true);
      else
        FICommand.SetProp(82, false);

      if (NoConnectCheck)
        Trans.InternalStartTransaction();
      else if (!Trans.Active)
        Trans.StartTransaction();
    }
    protected override /* virtual */ void EndConnection()
    {
      if (UsedTransaction() != null)
        UsedTransaction().InternalReleaseTransaction(AutoCommit && (UsedConnection() as TIBCConnection).AutoCommit);

      base.EndConnection();
    }
    protected override /* virtual */ void ConnectChange(object Sender, bool Connecting)
    {
      base.ConnectChange(Sender, Connecting);
    }
    /// <summary>
    /// Adds only the descriptors past the parameters that already exist. For example, 2 existing
    /// parameters and 5 command parameters add items for indices 2 to 4. EndUpdate runs in finally
    /// even if a descriptor read throws.
    /// </summary>
    protected override /* virtual */ void CreateParams()
    {
      Params.BeginUpdate();
      try
      {
        int Saved = Params.Count;

        for (int i = Saved; i <= FICommand.GetParamCount() - 1; ++i)
        {
          TIBCParamDesc ParamDesc = FICommand.GetParam(i);
          TIBCParam NewParam = (TIBCParam)Params.Add();
          NewParam.Name = ParamDesc.GetName();
          NewParam.DataType = IBC.GetFieldType(ParamDesc.GetDataType());
          NewParam.ParamType = (Borland.Vcl.TParamType)ParamDesc.GetParamType();
          NewParam.Size = ParamDesc.GetSize();
          NewParam.NumericScale = (byte)ParamDesc.Scale;
          NewParam.Precision = (byte)ParamDesc.Precision;
        }
      }
      finally
      {
        Params.EndUpdate();
      }
    }
    /// <summary>
    /// Parameters and descriptors are matched by index. Missing descriptors are added here, and
    /// surplus ones are removed after the loop.
    /// </summary>
    protected override /* virtual */ void WriteParams(bool WriteValue = true)
    {
      for (int i = 0; i <= Params.Count - 1; ++i)
      {
        TIBCParam SrcParam = Params[i];
        TIBCParamDesc ParamDesc;
        if (i < FICommand.GetParamCount())
          ParamDesc = FICommand.GetParam(i);
        else
          ParamDesc = (TIBCParamDesc)FICommand.AddParam();
        ParamDesc.SetName(SrcParam.Name);
        ParamDesc.SetDataType(IBC.GetDataType(SrcParam.DataType));
        ParamDesc.SetParamType((JallaRel.Dac.TParamDirection)SrcParam.ParamType);
        ParamDesc.Precision = SrcParam.Precision;
        ParamDesc.Scale = SrcParam.NumericScale;

        switch (SrcParam.DataType)
        {
          case TFieldType.ftBytes:
          case TFieldType.ftVarBytes:
            // An input byte parameter with no size is sized from its variant array. For example, a
            // high bound of 9 gives 10 bytes.
            if (((SrcParam.Size == 0) && (SrcParam.ParamType <= TParamType.ptInput)))
              ParamDesc.SetSize(Borland.Vcl.Units.Variants.VarArrayHighBound(SrcParam.Value, 1) + 1);
            else
              ParamDesc.SetSize(SrcParam.Size);
            break;
        }

        switch (SrcParam.DataType)
        {
          case TFieldType.ftString:
          case TFieldType.ftFixedChar:
          case TFieldType.ftWideString:
          case IBCFieldTypes.ftIBCFixedWideChar:
            {
              int vSize;
              // An input string with no size is sized from its text, with wide kinds doubled. For
              // example, "abc" gives 3, or 6 for ftWideString.
              if (((SrcParam.Size == 0) && (SrcParam.ParamType <= TParamType.ptInput)))
              {
                string StrValue = Borland.Vcl.Units.Variants.VarToStr(SrcParam.Value);
                vSize = (StrValue == null) ? 0 : StrValue.Length;
                if ((SrcParam.DataType == TFieldType.ftWideString) || (SrcParam.DataType == IBCFieldTypes.ftIBCFixedWideChar))
                  vSize <<= 1;
              }
              else
                vSize = SrcParam.Size;

              ParamDesc.SetSize(vSize);
            }
            break;
        }

        if (WriteValue)
        {
          // The object is bound for output parameters too, so the command has an object to fill.
          if (SrcParam.IsObjectDataType())
            ParamDesc.SetObject(SrcParam.ParamObject);
          if ((SrcParam.ParamType != TParamType.ptOutput) && (SrcParam.ParamType != TParamType.ptResult))
          {
            if (SrcParam.IsObjectDataType())
            {
              switch (SrcParam.DataType)
              {
                case TFieldType.ftBlob:
                case TFieldType.ftMemo:
                case TFieldType.ftWideMemo:
                  // Carriage returns are removed here when ConvertEOL is set, and ReadParams adds
                  // them back to output blobs.
                  if ((GetConnection() != null) && UsedConnection().ConvertEOL)
                  {
                    (SrcParam.ParamObject as TBlob).RemoveCR();
                  }
                  break;
              }
            }
            else
            {
              object SrcValue = SrcParam.Value;
              // A date is cut to whole days. For example, 45000.75 is sent as 45000.
              if ((SrcParam.DataType == TFieldType.ftDate) && !Borland.Vcl.Units.Variants.VarIsEmpty(SrcValue) && !Borland.Vcl.Units.Variants.VarIsNull(SrcValue))
                SrcValue = Borland.Delphi.Units.System.Int(System.Convert.ToDouble(SrcValue));
              if (GetConnection() != null)
                ParamDesc.SetConvertEOL(UsedConnection().ConvertEOL);
              ParamDesc.SetValue(SrcValue);
            }
          }
          else
          {
            // An output blob is freed and emptied before execution, so it carries no stale data.
            if (SrcParam.IsObjectDataType())
            {
              switch (SrcParam.DataType)
              {
                case TFieldType.ftBlob:
                case TFieldType.ftMemo:
                case TFieldType.ftWideMemo:
                  (SrcParam.ParamObject as TIBCBlob).FreeBlob();
                  (SrcParam.ParamObject as TIBCBlob).Clear();
                  break;
              }
            }
          }
        }
      }

      // Removes trailing descriptors left over from a longer earlier parameter list.
      while (Params.Count < FICommand.GetParamCount())
        FICommand.DeleteParam(FICommand.GetParamCount() - 1);
    }
    /// <summary>
    /// Every parameter whose type is ptInput or lower in the enum is skipped. Plain values are read
    /// from the descriptor, and a string or byte parameter with no size takes the descriptor's
    /// size.
    /// </summary>
    protected override /* virtual */ void ReadParams()
    {
      for (int i = 0; i <= Params.Count - 1; ++i)
      {
        TIBCParam Param = Params[i];

        if (Param.ParamType <= TParamType.ptInput)
          continue;

        TIBCParamDesc ParamDesc = FICommand.GetParam(i);
        if (ParamDesc != null)
        {
          if (!Param.IsObjectDataType())
          {
            if (UsedConnection() != null)
              ParamDesc.SetConvertEOL(UsedConnection().ConvertEOL);
            Param.Value = ParamDesc.GetValue();
            switch (Param.DataType)
            {
              case TFieldType.ftString:
              case TFieldType.ftBytes:
              case TFieldType.ftVarBytes:
              case TFieldType.ftFixedChar:
                if (Param.Size == 0)
                  Param.Size = ParamDesc.GetSize();
                break;
            }
          }
          else
            switch (Param.DataType)
            {
              case TFieldType.ftBlob:
              case TFieldType.ftMemo:
              case TFieldType.ftWideMemo:
                if (GetConnection() != null && UsedConnection().ConvertEOL)
                  (Param.ParamObject as TBlob).AddCR();
                break;
            }
        }
      }
    }
    protected override /* virtual */ void AssignTo(System.MarshalByRefObject Dest)
    {
      base.AssignTo(Dest);
    }
    protected override /* virtual */ void InternalExecute(int Iters)
    {
      base.InternalExecute(Iters);
    }
    /// <summary>
    /// Rebuilds the SQL text from parser tokens while collecting parameters. Command property 86
    /// starts at 0 and is set to 2 once the returning mode begins. When Params is given, it is
    /// cleared and refilled inside BeginUpdate and EndUpdate.
    /// </summary>
    protected override /* virtual */ string ParseSQL([In] string SQL, TDAParams Params, string RenamePrefix = "")
    {
      string Result;
      const char QuoteFirst = '"', QuoteLast = '"';

      FICommand.SetProp(86, (sbyte)0);

      bool Stored = false;
      bool AReturning = false;
      int ALexem = 0;

      int SQLLength = (SQL == null) ? 0 : SQL.Length;
      // The buffer gets 1.5 times the SQL length as starting capacity, to leave room for
      // substitutions.
      StringBuilder StrBuffer = new StringBuilder(SQLLength + SQLLength / 2);

      try
      {
        TIBCParser SQLParser = new TIBCParser(SQL);
        try
        {
          if (Params != null)
          {
            Params.BeginUpdate();
            Params.Clear();
          }
          SQLParser.OmitBlank = false;
          SQLParser.OmitComment = true;
          SQLParser.QuotedString = true;
          SQLParser.DecSeparator = ".";
          SQLParser.ToBegin();

          while (true)
          {
            // This uses the lexem from the previous pass, so the mode starts on the token after
            // lexem 43. It is never entered once Stored is set.
            if ((!AReturning) && (ALexem == 43) && (!Stored))
            {
              AReturning = true;
              FICommand.SetProp(86, (sbyte)2);
            }
            string AToken;
            ALexem = SQLParser.GetNext(out AToken);

            // Stored is sticky: once any listed lexem appears, no later marker is taken as a
            // parameter.
            if (Stored || ALexem == 12 || ALexem == 16 ||
                ALexem == 21 || ALexem == 8 || ALexem == 18 ||
                ALexem == 28 || ALexem == 44 || ALexem == 61)
              Stored = true;

            // A lexem 3 token outside stored mode marks a parameter, and it is dropped from the
            // output.
            bool NeedWhiteSpace = ((ALexem == 3) && (!Stored));

            if (!NeedWhiteSpace)
              StrBuffer.Append(AToken);

            // Ordinary tokens are only copied. The code below runs at the end of input, at a
            // marker, or in returning mode.
            if (!((ALexem == 0) || NeedWhiteSpace))
              if (!AReturning)
                continue;

            if (NeedWhiteSpace || AReturning)
            {
              if (NeedWhiteSpace)
                ALexem = SQLParser.GetNext(out AToken);
              // The name is taken from a lexem -103 or -105 token, or from a token found in
              // KeywordLexems. Quotes are stripped, so "Id" in quotes becomes Id.
              if ((Params != null) || !string.IsNullOrEmpty(RenamePrefix))
                if ((ALexem == -103) || (ALexem == -105) || (SQLParser.KeywordLexems.IndexOf(AToken) != -1))
                {
                  string AName = AToken;
                  int Len = (AName == null) ? 0 : AName.Length;
                  if ((AName[0] == QuoteFirst) && (AName[Len - 1] == QuoteLast))
                    AName = AName.Substring(1, Math.Max(0, Len - 2));

                  if (Params != null)
                  {
                    // In returning mode the token stays in the text and a RET_ output parameter is
                    // added. Otherwise a '?' replaces the name.
                    if (AReturning)
                    {
                      TDAParam NewParam = Params.Add() as TDAParam;
                      NewParam.Name = "RET_" + AName;
                      NewParam.ParamType = TParamType.ptOutput;
                    }
                    else
                    {
                      (Params.Add() as TDAParam).Name = AName;
                      StrBuffer.Append('?');
                    }
                  }
                  else
                    StrBuffer.Append(RenamePrefix + AName);
                }
            }

            // Lexem 0 ends the loop only after its token has been appended.
            if (ALexem == 0)
              break;

          }
        }
        finally
        {
          SQLParser.Free();
          if (Params != null)
            Params.EndUpdate();
        }

        Result = StrBuffer.ToString();
      }
      finally
      {
        Borland.Delphi.TObjectHelper.Free(StrBuffer);
      }
      return Result; /* function return */
    }
    protected override /* virtual */ TParser CreateParser([In] string Text)
    {
      TParser Result;
      Result = new TIBCParser(Text);
      return Result; /* function return */
    }
    /// <summary>
    /// Resets command property 86 to 0 before the base assembles the SQL, as ParseSQL does.
    /// </summary>
    protected override /* virtual */ void AssembleSQL()
    {
      FICommand.SetProp(86, (sbyte)0);
      base.AssembleSQL();
    }
    public TIBCSQL(System.ComponentModel.Component Owner)
      : base(Owner)
    {
    }
    public bool ExecuteNext()
    {
      return FICommand.ExecuteNext(); /* function return */
    }
    public void BreakExec()
    {
      FICommand.BreakExec();
    }
    public TIBCParam FindParam([In] string Value)
    {
      TIBCParam Result;
      Result = Params.FindParam(Value);
      return Result; /* function return */
    }
    public TIBCParam ParamByName([In] string Value)
    {
      TIBCParam Result;
      Result = Params.ParamByName(Value);
      return Result; /* function return */
    }
    /// <summary>
    /// Runs inside BeginConnection and EndConnection. With no parameters the command builds the
    /// call with its third flag true; otherwise descriptors are written first, without values.
    /// Property 84 is true while the text is read and the command unprepared, and it is reset in
    /// finally.
    /// </summary>
    public void CreateProcCall(string Name)
    {
      BeginConnection();
      try
      {
        SQL.BeginUpdate();
        string ASQL;
        try
        {
          if (Params.Count == 0)
          {
            SQL.Text = FICommand.CreateProcCall(Name, false, true, false);
          }
          else
          {
            WriteParams(false);
            SQL.Text = FICommand.CreateProcCall(Name, false, false, false);
          }
          FICommand.SetProp(84, true);
          ASQL = FICommand.SQL;
          FICommand.Unprepare();
        }
        finally
        {
          SQL.EndUpdate();
          FICommand.SetProp(84, false);
        }
        // The command text is written back after SQL.EndUpdate, so the command keeps the generated
        // text even if the update handling changes it.
        FICommand.SQL = ASQL;
      }
      finally
      {
        EndConnection();
      }
    }
    [Browsable(false)]
    public int SQLType
    {
      get
      {
        return GetSQLType(); /* property getter */
      }
    }
    [Browsable(false)]
    public string Text
    {
      set
      {
        SetText(value);
      }
      get
      {
        return GetText(); /* property getter */
      }
    }
    [Browsable(false)]
    public IntPtr Handle
    {
      get
      {
        return GetHandle(); /* property getter */
      }
    }
    [Browsable(true)]
    public TIBCConnection Connection
    {
      set
      {
        SetConnection(value);
      }
      get
      {
        return GetConnection(); /* property getter */
      }
    }

    public /* reintroduce */
    new TIBCParams Params
    {
      set
      {
        SetParams(value);
      }
      get
      {
        return GetParams(); /* property getter */
      }
    }

    /// <summary>
    /// Params are never streamed; ParseSQL rebuilds them from the text.
    /// </summary>
    public bool stored_Params()
    {
      return false; /* property getter */
    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public /* reintroduce */
    new bool ParamCheck
    {
      set
      {
        base.ParamCheck = value;
      }
      get
      {
        return base.ParamCheck; /* property getter */
      }
    }
    [Browsable(true)]
    public /* reintroduce */
    new Borland.Vcl.TStrings SQL
    {
      set
      {
        base.SQL = value;
      }
      get
      {
        return base.SQL; /* property getter */
      }
    }
    public /* reintroduce */
    new TMacros Macros
    {
      set
      {
        base.Macros = value;
      }
      get
      {
        return base.Macros; /* property getter */
      }
    }

    public /* reintroduce */
    new bool stored_Macros()
    {
      return base.stored_Macros(); /* property getter */
    }

    [DefaultValue((short)0)]
    [Browsable(true)]
    public /* reintroduce */
    new bool AutoCommit
    {
      set
      {
        base.AutoCommit = value;
      }
      get
      {
        return base.AutoCommit; /* property getter */
      }
    }
    [DefaultValue((short)0)]
    [Browsable(true)]
    public /* reintroduce */
    new bool Debug
    {
      set
      {
        base.Debug = value;
      }
      get
      {
        return base.Debug; /* property getter */
      }
    }
    /// <summary>
    /// Both accessors are synchronized, so they lock on this instance.
    /// </summary>
    public /* reintroduce */
    new TAfterExecuteEvent AfterExecute
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      set
      {
        base.set_AfterExecute(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      get
      {
        return base.get_AfterExecute(); /* property getter */
      }
    }
    /// <summary>
    /// The getter returns the fallback from GetTransaction, but only an explicit value is stored.
    /// </summary>
    public /* reintroduce */
    new TIBCTransaction Transaction
    {
      set
      {
        SetTransaction(value);
      }
      get
      {
        return GetTransaction(); /* property getter */
      }
    }
    public /* reintroduce */
    new bool stored_Transaction()
    {
      return IsTransactionStored(); /* property getter */
    }

    /// <summary>
    /// Makes sure the IBC class constructor has run before TIBCSQL is first used.
    /// </summary>
    static TIBCSQL()
    {
      RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
    }

  }
}
