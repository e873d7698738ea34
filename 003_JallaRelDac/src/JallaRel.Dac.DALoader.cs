/*
 * Drives a table load: it keeps a collection of target columns, builds them from a table's
 * metadata or from a dataset's fields, and hands values row by row to the virtual PutColumnData,
 * which in this class only checks column and row numbers. Load and LoadFromDataSet share one
 * pipeline: connect, make sure columns exist, Prepare (connect again, require a table name, reset
 * the row counter), push the data, then Finish and disconnect. Data comes from an OnPutData
 * handler, from OnGetColumnData called once per column per row, or from the rows of another
 * dataset. FLastRow is the shared state PutColumnData uses to keep rows in order, and Reset must
 * run before any data is put.
 */
namespace JallaRel.Dac
{
  using Borland.Delphi;
  using Borland.Vcl;
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  [TUnitName("JallaRel.Dac.DALoader")]
  public partial class TDALoader : Component, IDisposable, __n540d45434920155a96117943, __n55dcf512b8b3d981086a5e3e
  {
    /// <summary>
    /// Bit masks tested against ComponentState: 1 is checked in SetTableName to skip column
    /// creation while loading, and 16 is checked in the constructor to set FDesignCreate.
    /// </summary>
    private const int ComponentStateLoading = 1;
    private const int ComponentStateDesigning = 16;

    #region Scope
    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class LoaderMetaclass : __na21253d601aa31a4612b438b
    {
      #region Scope
      /// <summary>
      /// Each metaclass instance reports TDALoader as the type it stands for through
      /// FInstanceTypeHandle.
      /// </summary>
      public LoaderMetaclass()
      {
        FInstanceTypeHandle = typeof(TDALoader).TypeHandle;
      }

      // class constructor
      static LoaderMetaclass()
      {
        // Builds the shared metaclass, then forces TDALoader's own static constructor to run, so
        // the JallaRel.Dac.Units.DALoader initialization it triggers has happened before the
        // metaclass is used.
        SharedMetaclass = new TDALoader.LoaderMetaclass();
        RuntimeHelpers.RunClassConstructor(typeof(TDALoader).TypeHandle);
      }
      #endregion

      #region Scope
      /// <summary>
      /// The constructor reads this to pick the kind of columns FColumns holds; a derived metaclass
      /// can override it to change that kind.
      /// </summary>
      protected internal virtual TDAColumn.ColumnClassKind DAColumnClass() { TDAColumn.ColumnClassKind Result; Result = TDAColumn.ColumnClassKind.mm; return Result; }

      /// <summary>
      /// Factory reached through the metaclass; the new loader is owned by Owner.
      /// </summary>
      public virtual object CreateInstance(Component Owner) { object Result; Result = new TDALoader(Owner); return Result; }

      protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
      {
        TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }
      #endregion
    }
    #endregion

    static TDALoader()
    {
      // Runs the JallaRel.Dac.Units.DALoader class constructor before TDALoader is first used.
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DALoader).TypeHandle);
    }

    #region Private
    /// <summary>
    /// Keeps free-notification bookkeeping in step with the reference: unregisters from the old
    /// connection and registers with the new one, and does nothing when the same connection is set
    /// again.
    /// </summary>
    internal void SetConnection(TCustomDAConnection Value)
    {
      if (!object.Equals(Value, FConnection))
      {
        if (FConnection != null)
          RemoveFreeNotification(FConnection);
        FConnection = Value;
        if (FConnection != null)
          FreeNotification(FConnection);
      }
    }

    /// <summary>
    /// Hands Value to Assign on the owned collection; the FColumns reference itself is never
    /// replaced.
    /// </summary>
    internal void SetColumns(TDAColumns Value)
    {
      FColumns.Assign(Value);
    }

    /// <summary>
    /// Columns are persisted only when at least one exists.
    /// </summary>
    internal bool IsColumnsStored()
    {
      return FColumns.Count > 0;
    }

    /// <summary>
    /// Rebuilds the columns from a dataset's TFields, skipping read-only fields; each column takes
    /// its field's name and DataType. EndUpdate sits in finally so a failure inside the loop still
    /// ends the update.
    /// </summary>
    internal void CreateColumnsByFields(TFields Fields)
    {
      FColumns.Clear();
      try
      {
        FColumns.BeginUpdate();
        for (int i = 0; i < Fields.Count; i++)
        {
          TField field = Fields.get_Fields(i);
          if (!field.ReadOnly)
          {
            TDAColumn column = FColumns.Add() as TDAColumn;
            column.Name = field.FieldName;
            column.FieldType = field.DataType;
          }
        }
      }
      finally
      {
        FColumns.EndUpdate();
      }
    }

    /// <summary>
    /// For each dataset field, records the index of the first loader column whose name AnsiSameText
    /// matches. Example: fields ID, NAME, CALC against columns NAME, ID give ColNo = [1, 0, -1].
    /// </summary>
    private static void MatchColumns([In] TDALoader Loader, ref ColumnMapping Mapping)
    {
      for (int i = 0; i < Mapping.DataSet.FieldCount; i++)
      {
        // -1 marks a field with no column; LoadFromDataSet skips such fields.
        Mapping.ColNo[i] = -1;
        string fieldName = Mapping.DataSet.Fields.get_Fields(i).FieldName;
        for (int col = 0; col < Loader.FColumns.Count; col++)
        {
          if (JallaRel.Dac.Units.MemUtils.AnsiSameText(fieldName, Loader.FColumns[col].Name))
          {
            Mapping.ColNo[i] = col;
            break;
          }
        }
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Raised once per row by LoadFromDataSet; without a handler nothing happens.
    /// </summary>
    protected internal void DoLoaderProgress(int Percent)
    {
      if (FOnLoaderProgress != null)
        FOnLoaderProgress.Invoke(this, Percent);
    }

    /// <summary>
    /// Design-time creation is only flagged until loading from the stream completes.
    /// </summary>
    protected internal virtual void Loaded()
    {
      TComponentHelper.Loaded(this);
      FDesignCreate = false;
    }

    /// <summary>
    /// Forwards to the virtual Loaded so overrides also run when called through the interface.
    /// </summary>
    void __n540d45434920155a96117943.Loaded()
    {
      this.Loaded();
    }

    protected internal virtual void Notification(Component Component, TOperation Operation)
    {
      // Dropping the reference when the connection is removed keeps the loader from holding a
      // component that is going away.
      if (object.Equals(Component, FConnection) && Operation == TOperation.opRemove)
        Connection = null;
      TComponentHelper.Notification(this, Component, Operation);
    }

    void __n540d45434920155a96117943.Notification(Component Component, TOperation Operation)
    {
      this.Notification(Component, Operation);
    }

    /// <summary>
    /// Fails early with SConnectionNotDefined when UsedConnection yields nothing; each call here is
    /// matched by an EndConnection.
    /// </summary>
    protected internal virtual void BeginConnection()
    {
      if (UsedConnection() == null)
        throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
      TDBAccessUtils.InternalConnect(TDBAccessUtils.du.mb, UsedConnection());
    }

    protected internal virtual void EndConnection()
    {
      TDBAccessUtils.InternalDisconnect(TDBAccessUtils.du.mb, UsedConnection());
    }

    /// <summary>
    /// Guard used by Prepare and CreateColumns so nothing runs against the table without a name;
    /// surrounding spaces are trimmed before the check.
    /// </summary>
    protected internal void CheckTableName()
    {
      if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.Trim(FTableName), "") == 0)
        throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STableNameNotDefined"));
    }

    /// <summary>
    /// Order matters: the connection is opened before the name check, so EndConnection in Finish or
    /// Load must still run if CheckTableName throws.
    /// </summary>
    protected internal virtual void Prepare()
    {
      BeginConnection();
      CheckTableName();
      Reset();
    }

    protected internal virtual void Reset()
    {
      // -1 lets the first PutColumnData call pass the Row < FLastRow check for any Row of 1 or
      // more.
      FLastRow = -1;
    }

    /// <summary>
    /// Pulls data through OnGetColumnData, one call per column per row, starting at row 1, until
    /// the handler sets eof. Without a handler it puts nothing.
    /// </summary>
    protected internal virtual void InternalPutData()
    {
      if (FOnGetColumnData != null)
      {
        int row = 1;
        bool eof = false;
        // value is declared outside the loops, so each call receives the value left by the
        // previous call.
        object value = null;
        while (!eof)
        {
          for (int col = 0; col < FColumns.Count; col++)
          {
            FOnGetColumnData.Invoke(this, FColumns[col], row, ref value, ref eof);
            if (!eof)
              PutColumnData(col, row, value);
            else
            {
              // A row cut off after its first column resets FLastRow to -1.
              if (col != 0)
                FLastRow = -1;
              break;
            }
          }
          // The row number advances only after every column of the row was delivered.
          if (!eof)
            row++;
        }
      }
    }

    /// <summary>
    /// An OnPutData handler takes over the whole data step; otherwise the OnGetColumnData path
    /// runs.
    /// </summary>
    protected internal virtual void PutData()
    {
      if (FOnPutData != null)
        FOnPutData.Invoke(this);
      else
        InternalPutData();
    }

    /// <summary>
    /// Empty hook; LoadFromDataSet calls it after the last row, and Load itself does not call it
    /// directly.
    /// </summary>
    protected internal virtual void DoLoad()
    {
    }

    /// <summary>
    /// Closes the connection opened by Prepare's BeginConnection.
    /// </summary>
    protected internal virtual void Finish()
    {
      EndConnection();
    }

    protected internal virtual void SetTableName(string Value)
    {
      if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, FTableName) != 0)
      {
        FTableName = Value;
        // Columns are created automatically only outside stream loading, with a connected
        // connection and an empty column list, so stored or user-defined columns are never
        // overwritten.
        if (((int)TComponentHelper.get_ComponentState(this) & ComponentStateLoading) == 0 && UsedConnection() != null && UsedConnection().Connected && FColumns.Count == 0)
          CreateColumns();
      }
    }

    /// <summary>
    /// BeginConnection, EndConnection, SetTableName and CreateColumns all resolve the connection
    /// here, so an override can supply one other than Connection.
    /// </summary>
    protected internal virtual TCustomDAConnection UsedConnection()
    {
      return FConnection;
    }

    /// <summary>
    /// Maps a field-description type code to a column type; any code not listed keeps the ctString
    /// default. Example: 3 gives ctInteger, 99 gives ctString.
    /// </summary>
    protected internal virtual TDAColumnDataType ConvertDataTypeToColumnType([In] ushort DataType)
    {
      TDAColumnDataType Result = TDAColumnDataType.ctString;
      switch (DataType)
      {
        case 0:
        case 1:
        case 10:
        case 13:
        case 14:
        case 20:
        case 25:
        case 26:
        case 30:
          Result = TDAColumnDataType.ctString;
          break;
        case 2:
        case 3:
        case 4:
        case 11:
          Result = TDAColumnDataType.ctInteger;
          break;
        case 9:
        case 24:
          Result = TDAColumnDataType.ctUInteger;
          break;
        case 5:
        case 12:
          Result = TDAColumnDataType.ctFloat;
          break;
        case 6:
        case 7:
        case 8:
          Result = TDAColumnDataType.ctDate;
          break;
      }
      return Result;
    }

    /// <summary>
    /// Virtual so a subclass can copy more from the field description than name and type.
    /// </summary>
    protected internal virtual void FillColumn(TDAColumn Column, TFieldDesc FieldDesc)
    {
      Column.Name = FieldDesc.Name;
      Column.DataType = ConvertDataTypeToColumnType(FieldDesc.DataType);
    }
    #endregion

    #region Constructors
    public TDALoader(Component Owner)
    {
      TComponentHelper.Create(this, Owner);
      // The column kind comes from DAColumnClass of this loader's LoaderMetaclass.
      FColumns = new TDAColumns(this, (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TDALoader.LoaderMetaclass).DAColumnClass());
      FDesignCreate = ((int)TComponentHelper.get_ComponentState(this) & ComponentStateDesigning) != 0;
      // By default CreateColumns leaves out read-only fields.
      FSkipReadOnlyFieldDescs = true;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Disposed_ makes repeated calls harmless; the owned column collection is freed before the
    /// base disposal.
    /// </summary>
    public new virtual void Dispose()
    {
      if (!Disposed_)
      {
        Destroy();
        FColumns.Free();
        base.Dispose();
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Col must be below the column count, and Row must be at least 1 and not below FLastRow, else
    /// DatabaseError is raised. Example: after Row 3, FLastRow is 2, so Row 2 or higher passes and
    /// Row 1 fails.
    /// </summary>
    public virtual void PutColumnData(int Col, int Row, [In, Variant] object Value)
    {
      if (Col >= FColumns.Count)
        Borland.Vcl.Units.Db.DatabaseError("Invalid column number", null);
      if (Row < FLastRow || Row < 1)
        Borland.Vcl.Units.Db.DatabaseError("Invalid row number", null);
      FLastRow = Row - 1;
    }

    /// <summary>
    /// Looks up the column by name with AnsiSameText and uses the first match; an unknown name
    /// throws SColumnNotFound formatted with ColName.
    /// </summary>
    public void PutColumnData([In] string ColName, int Row, [In, Variant] object Value)
    {
      for (int i = 0; i < FColumns.Count; i++)
      {
        if (JallaRel.Dac.Units.MemUtils.AnsiSameText(ColName, FColumns[i].Name))
        {
          PutColumnData(i, Row, Value);
          return;
        }
      }
      string message = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SColumnNotFound");
      throw new Exception(Borland.Vcl.Units.SysUtils.Format(message, new object[] { ColName }));
    }

    /// <summary>
    /// The outer BeginConnection pairs with the final EndConnection, and Prepare's pairs with
    /// Finish. Missing columns are first built from the table, and the wait state brackets only the
    /// data step.
    /// </summary>
    public virtual void Load()
    {
      BeginConnection();
      try
      {
        if (Columns.Count == 0)
          CreateColumns();
        try
        {
          Prepare();
          JallaRel.Dac.Units.MemData.StartWait();
          PutData();
        }
        finally
        {
          Finish();
          JallaRel.Dac.Units.MemData.StopWait();
        }
      }
      finally
      {
        EndConnection();
      }
    }

    /// <summary>
    /// Builds the columns from the table's field descriptions by running a query on a new dataset,
    /// which is freed in finally.
    /// </summary>
    public void CreateColumns()
    {
      BeginConnection();
      try
      {
        CheckTableName();
        FColumns.Clear();
        TCustomDADataSet dataSet = UsedConnection().CreateDataSet();
        // WHERE 1=0 returns no rows, so executing it yields only field metadata; FTableName is
        // inserted into the SQL as it stands.
        dataSet.SQL.Text = string.Concat("SELECT * FROM ", FTableName, " WHERE 1=0");
        FColumns.BeginUpdate();
        try
        {
          dataSet.Execute();
          for (int i = 0; i < dataSet.FieldCount; i++)
          {
            TFieldDesc fieldDesc = ((TMemDataSet)dataSet).GetFieldDesc(dataSet.Fields.get_Fields(i));
            // With FSkipReadOnlyFieldDescs true, read-only fields get no column; when it is false
            // every field does.
            if (!fieldDesc.ReadOnly || !FSkipReadOnlyFieldDescs)
              FillColumn(FColumns.Add() as TDAColumn, fieldDesc);
          }
        }
        finally
        {
          FColumns.EndUpdate();
          dataSet.Free();
        }
      }
      finally
      {
        EndConnection();
      }
    }

    /// <summary>
    /// Copies every record of DataSet into the loader and restores the dataset's state afterwards.
    /// A null DataSet throws SDataSetNotDefined.
    /// </summary>
    public void LoadFromDataSet(TDataSet DataSet)
    {
      ColumnMapping mapping = new ColumnMapping();
      mapping.DataSet = DataSet;
      if (mapping.DataSet == null)
        throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SDataSetNotDefined"));

      // Saved so the finally block can return the dataset to the caller's Active state.
      bool wasActive = mapping.DataSet.Active;
      byte[] bookmark = null;
      try
      {
        mapping.DataSet.DisableControls();
        bookmark = mapping.DataSet.GetBookmark();
        mapping.DataSet.Open();
        mapping.DataSet.First();
        // One slot per dataset field, filled by MatchColumns once columns exist.
        mapping.ColNo = new int[mapping.DataSet.FieldCount];
        if (Columns.Count == 0)
        {
          CreateColumnsByFields(mapping.DataSet.Fields);
        }
        MatchColumns(this, ref mapping);
        // Needs a connection and a table name here too, since Prepare calls BeginConnection and
        // CheckTableName; it also resets FLastRow before row 1.
        Prepare();
        JallaRel.Dac.Units.MemData.StartWait();
        try
        {
          mapping.DataSet.First();
          // The loop runs RecordCount times, calling Next after each row; zero records skip
          // straight to DoLoad.
          int recordCount = mapping.DataSet.RecordCount;
          for (int row = 1; row <= recordCount; row++)
          {
            for (int i = 0; i < mapping.DataSet.FieldCount; i++)
            {
              if (mapping.ColNo[i] < 0)
                continue;

              TField field = mapping.DataSet.Fields.get_Fields(i);
              object value;
              if (mapping.DataSet is TCustomDADataSet)
              {
                TCustomDADataSet daDataSet = mapping.DataSet as TCustomDADataSet;
                TFieldDesc fieldDesc = ((TMemDataSet)daDataSet).GetFieldDesc(field);
                if (fieldDesc != null)
                {
                  TCRRecordSet recordSet = TDBAccessUtils.GetIRecordSet(TDBAccessUtils.du.mb, daDataSet);
                  // For a complex field type other than the four excluded codes, the value is read
                  // from the record set's active buffer: null becomes Variants.Null, otherwise the
                  // shared object itself is passed on.
                  if (recordSet.IsComplexFieldType(fieldDesc.DataType) && fieldDesc.DataType != 20 && fieldDesc.DataType != 26 && fieldDesc.DataType != 23 && fieldDesc.DataType != 19)
                  {
                    bool isNull = recordSet.GetNull(fieldDesc.FieldNo, daDataSet.ActiveBuffer());
                    TSharedObject sharedObject = recordSet.GetObject(fieldDesc.FieldNo, daDataSet.ActiveBuffer());
                    if (isNull)
                      value = Borland.Vcl.Units.Variants.Null();
                    else
                      value = sharedObject;
                    PutColumnData(mapping.ColNo[i], row, value);
                    continue;
                  }
                }
              }
              value = field.Value;
              PutColumnData(mapping.ColNo[i], row, value);
            }
            // Percent is rounded with Math.Round, which rounds halves to even: row 1 of 8 gives
            // 12.5, reported as 12; row 2 of 3 gives 66.67, reported as 67.
            DoLoaderProgress((int)Math.Round((double)(row * 100) / (double)recordCount));
            mapping.DataSet.Next();
          }
          DoLoad();
        }
        finally
        {
          Finish();
          JallaRel.Dac.Units.MemData.StopWait();
        }
      }
      finally
      {
        // Restores the Active state, then the saved position, then re-enables controls, even when
        // the load failed.
        mapping.DataSet.Active = wasActive;
        mapping.DataSet.GotoBookmark(bookmark);
        mapping.DataSet.EnableControls();
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Setting it goes through SetConnection for the free-notification bookkeeping.
    /// </summary>
    [Browsable(false)]
    public TCustomDAConnection Connection
    {
      get
      {
        return FConnection;
      }
      set
      {
        SetConnection(value);
      }
    }

    [Browsable(false)]
    public string TableName
    {
      get
      {
        return FTableName;
      }
      set
      {
        SetTableName(value);
      }
    }

    /// <summary>
    /// Assigning goes through SetColumns, so the collection object stays the same.
    /// </summary>
    public TDAColumns Columns
    {
      get
      {
        return FColumns;
      }
      set
      {
        SetColumns(value);
      }
    }

    /// <summary>
    /// Storage predicate for Columns; true only when columns exist.
    /// </summary>
    public bool stored_Columns()
    {
      return IsColumnsStored();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public TDAPutDataEvent get_OnPutData()
    {
      return FOnPutData;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public void set_OnPutData(TDAPutDataEvent Value)
    {
      FOnPutData = Value;
    }

    /// <summary>
    /// Single-handler event: add replaces any stored handler, and remove clears it only when given
    /// that same handler; accessors lock on the instance through Synchronized.
    /// </summary>
    [Browsable(false)]
    public event TDAPutDataEvent OnPutData
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnPutData(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnPutData() == value)
          set_OnPutData(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public TGetColumnDataEvent get_OnGetColumnData()
    {
      return FOnGetColumnData;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public void set_OnGetColumnData(TGetColumnDataEvent Value)
    {
      FOnGetColumnData = Value;
    }

    /// <summary>
    /// Same single-slot rule as OnPutData; InternalPutData calls this handler once per column per
    /// row.
    /// </summary>
    [Browsable(false)]
    public event TGetColumnDataEvent OnGetColumnData
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnGetColumnData(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnGetColumnData() == value)
          set_OnGetColumnData(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public TLoaderProgressEvent get_OnProgress()
    {
      return FOnLoaderProgress;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    [SpecialName]
    public void set_OnProgress(TLoaderProgressEvent Value)
    {
      FOnLoaderProgress = Value;
    }

    /// <summary>
    /// Same single-slot rule; DoLoaderProgress raises it with the percent done.
    /// </summary>
    [Browsable(false)]
    public event TLoaderProgressEvent OnProgress
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnProgress(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnProgress() == value)
          set_OnProgress(null);
      }
    }
    #endregion
  }
}
