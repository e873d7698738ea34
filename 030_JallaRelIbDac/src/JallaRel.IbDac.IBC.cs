/*
 * Builds table-style datasets on top of query datasets, and wraps array column values and their
 * native descriptors. TCustomIBCTable keeps a table name and order fields and clears its SQL text
 * whenever either changes. PrepareSQL then rebuilds "SELECT * FROM … ORDER BY …" lazily before
 * open, prepare, execute and final-SQL retrieval. TCustomIBCQuery forwards most overrides to its
 * base class and adds ExecSQL as another name for Execute. TIBCArrayField reaches the array object
 * behind a field through a GCHandle read from the record buffer. TIBCArrayType owns unmanaged
 * cells for the handles, a status vector and a descriptor, and frees them in Destroy.
 */
namespace JallaRel.IbDac
{
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
[Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
public partial class TCustomIBCTable : TCustomIBCQuery
{
    /// <summary>
    /// Stored trimmed by SetTableName; while empty, PrepareSQL, EmptyTable and DeleteTable raise a
    /// database error.
    /// </summary>
    internal string FTableName;
    /// <summary>
    /// Raw list of order columns separated by ';' or ','; PrepareSQL splits it when it builds the
    /// ORDER BY clause.
    /// </summary>
    internal string FOrderFields;
    static TCustomIBCTable()
    {
      // Runs the unit class constructor first, so unit-level state is set up before this type is
      // used; the other static constructors here do the same.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    protected internal override string PSGetTableName()
    {
      string Result = default;
      Result = this.TableName;
      return Result;
    }
    protected internal override void PSSetParams(TParams AParams)
    {
      // Rebuilds the SQL only when the parameter count differs. Each parameter becomes "Name =
      // :Name", joined with AND, so parameters ID and CODE give "ID = :ID AND CODE = :CODE".
      if (Params.Count != AParams.Count)
      {
        base.SQL.Text = "";
        int i;
        string _where = "";
        for (i = 0; i <= AParams.Count - 1; i++)
        {
          if (_where != "")
            _where += " AND ";
          _where += AParams[i].Name + " = :" + AParams[i].Name;
        }
        // The SQL text was emptied above, so this regenerates the base SELECT before the WHERE
        // clause is added to it.
        PrepareSQL();
        if (_where != "")
          SQL.Text = SQLAddWhere(SQL.Text, _where);
      }
      base.PSSetParams(AParams);
    }
    protected internal override void PSSetCommandText(string CommandText)
    {
      // An empty command text leaves the current table name as it is.
      if (CommandText != "")
        TableName = CommandText;
    }
    protected override void OpenCursor(bool InfoQuery)
    {
      // Regenerates the SQL if a setter has cleared it; otherwise the existing text is used
      // unchanged.
      PrepareSQL();
      base.OpenCursor(InfoQuery);
    }
    protected override void AssignTo(MarshalByRefObject Dest)
    {
      // The table name goes straight into the destination's field, so the SQL text copied just
      // before is not cleared. OrderFields goes through its setter, which clears the destination
      // SQL again when the value differs and the destination is not loading.
      base.AssignTo(Dest);
      if (Dest is TCustomIBCTable)
      {
        (Dest as TCustomIBCTable).SQL.Text = base.SQL.Text;
        (Dest as TCustomIBCTable).FTableName = this.TableName;
        (Dest as TCustomIBCTable).OrderFields = this.OrderFields;
      }
    }
    protected override void SetReadOnly(bool Value)
    {
      if (Value != base.ReadOnly)
      {
        // With no key fields, switching read-only outside of loading empties the SQL, so
        // PrepareSQL builds it again.
        if (!((ComponentState & Borland.Vcl.TComponentState.csLoading) == Borland.Vcl.TComponentState.csLoading) && (KeyFields == ""))
          base.SQL.Text = "";
        base.SetReadOnly(Value);
      }
    }
    /// <summary>
    /// Compares the untrimmed value but stores it trimmed, so " T " after "T" still counts as a
    /// change. Outside of loading it clears the SQL, and it also empties KeyFields when they equal
    /// RDB$DB_KEY, compared case-insensitively.
    /// </summary>
    protected internal void SetTableName(string Value)
    {
      if (FTableName != Value)
      {
        FTableName = "";
        if (!((ComponentState & Borland.Vcl.TComponentState.csLoading) == Borland.Vcl.TComponentState.csLoading))
        {
          base.SQL.Text = "";
          if (MemUtils.AnsiUpperCase(KeyFields) == "RDB$DB_KEY")
            KeyFields = "";
        }
        FTableName = Borland.Vcl.Units.SysUtils.Trim(Value);
      }
    }
    protected internal void SetOrderFields(string Value)
    {
      // Outside of loading, a new value empties the SQL. When the dataset was active before the
      // change, Open is called afterwards.
      if (Value != OrderFields)
      {
        bool SaveActive = base.Active;
        FOrderFields = Value;
        if (!((ComponentState & Borland.Vcl.TComponentState.csLoading) == Borland.Vcl.TComponentState.csLoading))
          base.SQL.Text = "";
        if (SaveActive)
          Open();
      }
    }
    protected override string GetFinalSQL()
    {
      string Result = default;
      // Skipped while the component is being read from a stream, and when no table name is set.
      if ((TableName != "") && (!((ComponentState & Borland.Vcl.TComponentState.csReading) == Borland.Vcl.TComponentState.csReading)))
        PrepareSQL();
      Result = base.GetFinalSQL();
      return Result;
    }
    /// <summary>
    /// An active dataset counts as existing, and no query is run. Otherwise a connection is
    /// required. A temporary dataset on the connection's internal transaction looks the name up in
    /// RDB$RELATIONS, and any row found means the table exists.
    /// </summary>
    protected internal bool GetExists()
    {
      bool Result = default;
      TCustomIBCDataSet DataSet = default;
      Result = base.Active;
      if (!Result)
      {
        if (UsedConnection() == null)
          Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SConnectionNotDefined), null);
        DataSet = UsedConnection().CreateDataSet() as TCustomIBCDataSet;
        try
        {
          DataSet.Transaction = (UsedConnection() as TIBCConnection).GetInternalTransaction();
          DataSet.DoBeginConnection(true);
          try
          {
            // The name is unquoted, a null becomes empty, and single quotes are doubled, so O'X is
            // sent as 'O''X'.
            DataSet.SQL.Text = "SELECT RDB$RELATION_NAME FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = '" + (UnQuoteValue(FTableName) ?? "").Replace("'", "''") + "'";
            DataSet.Open();
            Result = ! DataSet.Eof;
            DataSet.Close();
          }
          finally
          {
            // Commits the internal transaction even when the query fails. The outer finally then
            // ends the connection and frees the dataset.
            DataSet.Transaction.Commit();
          }
        }
        finally
        {
          DataSet.DoEndConnection();
          DataSet.Free();
        }
      }
      return Result;
    }
    protected override bool SQLAutoGenerated()
    {
      bool Result = default;
      // Reports the SQL as generated by the component, whatever table name or order fields are
      // set.
      Result = true;
      return Result;
    }
    public void PrepareSQL()
    {
      // Only builds the SQL while it is empty, so text set by the setters' clearing rules or by
      // PSSetParams is kept until something empties it.
      if (base.SQL.Text == "")
      {
        if (TableName == "")
          Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.STableNameNotDefined), null);
        int i;
        string Str = "", s;
        string TabName = "";
        // With QuoteNames on, the table name is wrapped in the table-info quote characters;
        // otherwise it is used as given.
        if (Options.QuoteNames)
          TabName = TCRTableInfo.Quote(TIBCTableInfo.MetaTIBCTableInfo.Instance, TableName, TIBCTableInfo.MetaTIBCTableInfo.Instance.LeftQuote(), TIBCTableInfo.MetaTIBCTableInfo.Instance.RightQuote());
        else
          TabName = TableName;
        Str += "SELECT * FROM " + NormalizeStrValue(TabName) + "\r\n";
        s = Borland.Vcl.Units.SysUtils.Trim(OrderFields);
        if (s != "")
        {
          int Pos = default;
          Pos = 1;
          Str = Str + "ORDER BY ";
          // The positions are 1-based, so s[i - 1] is the i-th character. For "A;B", i = 2 hits
          // ';' and appends "A," with Pos = 3. Then i = 3 is the last character and appends "B",
          // giving "ORDER BY A,B".
          for (i = 1; i <= s.Length; i++)
            if ((s[i - 1] == ';') || (s[i - 1] == ',' ))
            {
              Str += NormalizeStrValue(s.Substring(Pos - 1, i - Pos));
              Str += ",";
              Pos = i + 1;
            }
            else if (i == s.Length)
              Str += NormalizeStrValue(s.Substring(Pos - 1, i - Pos + 1));
        }
        base.SQL.Text = Str + "\r\n";
      }
    }
    public override void Prepare()
    {
      // Generates the SQL first, so preparing works on a fresh table component.
      PrepareSQL();
      base.Prepare();
    }
    public override void Execute()
    {
      // Generates the SQL first; ExecSQL reaches this through Execute.
      PrepareSQL();
      base.Execute();
    }
    /// <summary>
    /// Runs DELETE FROM through a separate SQL object on this dataset's transaction. It is
    /// bracketed by BeginConnection and EndConnection, and it refreshes an open dataset so the
    /// deleted rows disappear.
    /// </summary>
    public void EmptyTable()
    {
      if (TableName == "")
        Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.STableNameNotDefined), null);
      BeginConnection(true);
      try
      {
        TIBCSQL SQL = UsedConnection().CreateSQL() as TIBCSQL;
        try
        {
          SQL.Transaction = UsedTransaction();
          SQL.SQL.Text = "DELETE FROM " + NormalizeStrValue(TableName);
          SQL.Execute();
        }
        finally
        {
          SQL.Free();
        }
        if (base.Active)
          Refresh();
      }
      finally
      {
        EndConnection();
      }
    }
    public void DeleteTable()
    {
      if (TableName == "")
        Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.STableNameNotDefined), null);
      BeginConnection(true);
      try
      {
        // The dataset must be closed before the drop. The check sits inside the try, so
        // EndConnection still runs when it fails.
        CheckInactive();
        TIBCSQL SQL = UsedConnection().CreateSQL() as TIBCSQL;
        try
        {
          SQL.Transaction = UsedTransaction();
          SQL.SQL.Text = "DROP TABLE " + NormalizeStrValue(TableName);
          SQL.Execute();
        }
        finally
        {
          SQL.Free();
        }
      }
      finally
      {
        EndConnection();
      }
    }
    /// <summary>
    /// Each read may run a catalog query when the dataset is inactive.
    /// </summary>
    [Browsable(false)]
    public bool Exists
    {
      get
      {
        bool Result = default;
        Result = GetExists();
        return Result;
      }
    }
    [Browsable(false)]
    public string TableName
    {
      get
      {
        string Result = default;
        Result = FTableName;
        return Result;
      }
      set
      {
        SetTableName(value);
      }
    }
    [Browsable(false)]
    public string OrderFields
    {
      get
      {
        string Result = default;
        Result = FOrderFields;
        return Result;
      }
      set
      {
        SetOrderFields(value);
      }
    }
    public TCustomIBCTable(Component Owner):
        base(Owner)
    {
    }
  }

[Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
public partial class TCustomIBCQuery : TCustomIBCDataSet
{
    static TCustomIBCQuery()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    protected override void InternalOpen()
    {
      base.InternalOpen();
    }
    protected override void InternalClose()
    {
      base.InternalClose();
    }
    protected override bool PerformAppend()
    {
      bool Result = default;
      Result = base.PerformAppend();
      return Result;
    }
    protected override bool PerformDelete()
    {
      bool Result = default;
      Result = base.PerformDelete();
      return Result;
    }
    protected override bool PerformUpdate()
    {
      bool Result = default;
      Result = base.PerformUpdate();
      return Result;
    }
    public TCustomIBCQuery(Component Owner):
        base(Owner)
    {
    }
    public override void Destroy()
    {
      // Disposed_ guards against repeated calls, so the base Destroy runs only once.
      if (!Disposed_)
      {
        base.Destroy();
        Disposed_ = true;
      }
    }
    public void ExecSQL()
    {
      Execute();
    }
  }

[Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
public partial class TIBCArrayField : TField
{
    static TIBCArrayField()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    /// <summary>
    /// Allocates a pointer-sized cell and zeroes it before GetData writes the handle into it. The
    /// handle's target is then cast to TIBCArray, and the cell is freed in the finally.
    /// </summary>
    internal TIBCArray GetAsArray()
    {
      TIBCArray Result = default;
      unsafe
      {
        IntPtr PTemp = Marshal.AllocHGlobal(sizeof(IntPtr));
        Marshal.WriteIntPtr(PTemp, IntPtr.Zero);
        try
        {
          base.GetData(PTemp, true);
          Result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(PTemp)) as TIBCArray;
        }
        finally
        {
          Marshal.FreeHGlobal(PTemp);
        }
      }
      return Result;
    }
    internal bool GetModified()
    {
      bool Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      // A field with no array object reports false.
      Result = false;
      if (Arr != null)
        Result = Arr.Modified;
      return Result;
    }
    protected internal override bool GetIsNull()
    {
      bool Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      // A missing array object counts as null.
      Result = true;
      if (Arr != null)
        Result = Arr.IsNull;
      return Result;
    }
    protected internal override int GetSize()
    {
      int Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      // Size and data size both come from ArraySize, and both are 0 when there is no array object.
      Result = 0;
      if (Arr != null)
        Result = Arr.ArraySize;
      return Result;
    }
    protected internal override int GetDataSize()
    {
      int Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      Result = 0;
      if (Arr != null)
        Result = Arr.ArraySize;
      return Result;
    }
    protected internal override void GetText(ref string Text, bool DisplayText)
    {
      Text = GetAsString();
    }
    protected internal override void SetText(string Value)
    {
      SetAsString(Value);
    }
    protected internal override string GetAsString()
    {
      string Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      // With no array object, the result stays the default null string.
      if (Arr != null)
        Result = Arr.AsString;
      return Result;
    }
    protected internal override void SetAsString(string Value)
    {
      TIBCArray Arr = default;
      Arr = AsArray;
      // The text is stored in the array object, and SetData with a zero buffer is then called even
      // when there is no array.
      if (Arr != null)
        Arr.AsString = Value;
      base.SetData(IntPtr.Zero, true);
    }
    [return: Borland.Vcl.Variant]
    protected internal override object GetAsVariant()
    {
      object Result = default;
      TIBCArray Arr = default;
      Arr = AsArray;
      // Returns the array's Items, or Unassigned when there is no array object.
      if (Arr != null)
        Result = Arr.Items;
      else
        Result = Borland.Vcl.Units.Variants.Unassigned();
      return Result;
    }
    protected internal override void SetAsVariant([ Borland.Vcl.Variant]object Value)
    {
      TIBCArray Arr = default;
      Arr = AsArray;
      // Without an array object, the value is dropped and nothing is raised.
      if (Arr != null)
        AsArray.Items = Value;
    }
    public TIBCArrayField(Component Owner):
        base(Owner)
    {
      // Marks the field as ftArray.
      SetDataType(Borland.Vcl.TFieldType.ftArray);
    }
    [Browsable(false)]
    public TIBCArray AsArray
    {
      get
      {
        TIBCArray Result = default;
        Result = GetAsArray();
        return Result;
      }
    }
    [Browsable(false)]
    public bool Modified
    {
      get
      {
        bool Result = default;
        Result = GetModified();
        return Result;
      }
    }
  }

[Borland.Delphi.TUnitName("JallaRel.IbDac.IBCArray")]
public partial class TIBCArrayType : TObjectType
{
    /// <summary>
    /// Points to an unmanaged cell that holds the database handle rather than holding the handle
    /// itself. The cell's address is what Describe receives, and the setters write the new handle
    /// into it.
    /// </summary>
    internal IntPtr FDbHandle;
    internal IntPtr FTrHandle;
    internal string FTableName;
    internal string FColumnName;
    /// <summary>
    /// Holds 20 pointer-sized entries, filled by native calls and read by Check when it builds an
    /// error.
    /// </summary>
    internal IntPtr FStatusVector;
    /// <summary>
    /// Buffer sized for the descriptor layout chosen in FADType; FDescAccessor reads and writes it.
    /// </summary>
    internal IntPtr FArrayDesc;
    internal TDescAccessor FDescAccessor;
    internal int FLowBound;
    internal TARRAYDESCType FADType;

    internal IntPtr GetDbHandle()
    {
      IntPtr Result = IntPtr.Zero;
      Result = Marshal.ReadIntPtr(FDbHandle);
      return Result;
    }
    internal void SetDbHandle(IntPtr Value)
    {
      // Writes into the cell only when the handle actually differs.
      if (GetDbHandle() != Value)
        Marshal.WriteIntPtr(FDbHandle, Value);
    }
    internal IntPtr GetTrHandle()
    {
      IntPtr Result = IntPtr.Zero;
      Result = Marshal.ReadIntPtr(FTrHandle);
      return Result;
    }
    internal void SetTrHandle(IntPtr Value)
    {
      if (GetTrHandle() != Value)
        Marshal.WriteIntPtr(FTrHandle, Value);
    }
    internal void Check(int Status)
    {
      int SQLCode = 0;
      // Only a positive status is an error. The SQL code and details are read from the status
      // vector and thrown as EIBCError, while zero or a negative status returns quietly.
      if (Status > 0)
      {
        SQLCode = IBCCall.isc_sqlcode(FStatusVector);
        string Message = default;
        int ErrorCode = default;
        string SQLState = default;
        IBCCall.GetIBError(SQLCode, ref ErrorCode, ref FStatusVector, ref SQLState, ref Message);
        throw new EIBCError(SQLCode, ErrorCode, SQLState, Message);
      }
    }
    /// <summary>
    /// Stores the value as given, without checking it against the descriptor.
    /// </summary>
    internal void SetLowBound( int Value)
    {
      FLowBound = Value;
    }
    static TIBCArrayType()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBCArray).TypeHandle);
    }
    public unsafe TIBCArrayType(IntPtr DbHandle, IntPtr TrHandle, string TableName, string ColumnName, [DefaultParameterValue(true)]  bool NeedDescribe)
    {
      // Picks the descriptor layout from the client version: 7.0 or later uses adGDS7, anything
      // lower uses adGDS.
      if (IBCCall.GDSVersion >= 7.0)
        FADType = TARRAYDESCType.adGDS7;
      else
        FADType = TARRAYDESCType.adGDS;
      FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
      FDbHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
      Marshal.WriteIntPtr(FDbHandle, DbHandle);
      FTrHandle = Marshal.AllocHGlobal(sizeof(IntPtr));
      Marshal.WriteIntPtr(FTrHandle, TrHandle);
      FArrayDesc = Marshal.AllocHGlobal(IBCArray.ARRAYDESC_LENGTH(FADType));
      FDescAccessor = new TDescAccessor(FADType, FArrayDesc);
      FDescAccessor.Clear();
      FTableName = TableName;
      FColumnName = ColumnName;
      // Describe receives the handle cells, not the raw handles, and is skipped when NeedDescribe
      // is false.
      if (NeedDescribe)
        Describe(FDbHandle, FTrHandle, TableName, ColumnName);
    }
    public override void Destroy()
    {
      if (!Disposed_)
      {
        // The accessor is freed before the descriptor buffer it wraps, then the remaining cells
        // are freed.
        FDescAccessor.Free();
        Marshal.FreeHGlobal(FArrayDesc);
        Marshal.FreeHGlobal(FTrHandle);
        Marshal.FreeHGlobal(FDbHandle);
        Marshal.FreeHGlobal(FStatusVector);
        base.Destroy();
        Disposed_ = true;
      }
    }
    [Browsable(false)]
    public IntPtr DbHandle
    {
      get
      {
        IntPtr Result = IntPtr.Zero;
        Result = GetDbHandle();
        return Result;
      }
      set
      {
        SetDbHandle(value);
      }
    }
    [Browsable(false)]
    public IntPtr TrHandle
    {
      get
      {
        IntPtr Result = IntPtr.Zero;
        Result = GetTrHandle();
        return Result;
      }
      set
      {
        SetTrHandle(value);
      }
    }
    /// <summary>
    /// Returns the owned buffer itself, which stays valid only until Destroy frees it.
    /// </summary>
    [Browsable(false)]
    public IntPtr ArrayDesc
    {
      get
      {
        IntPtr Result = IntPtr.Zero;
        Result = FArrayDesc;
        return Result;
      }
    }
    [Browsable(false)]
    public int LowBound
    {
      get
      {
        int Result = 0;
        Result = FLowBound;
        return Result;
      }
      set
      {
        SetLowBound( value);
      }
    }
  }
}
