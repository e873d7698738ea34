/*
 * Presents an Oracle nested-table collection or object reference as a dataset of rows. It works
 * either standalone, with Table or Ref assigned directly, or as a detail bound through
 * DataSetField to a column of a parent dataset. The internal record set is a table-backed or a
 * ref-backed data object, and the setters swap between the two by closing, unpreparing and
 * replacing it. With a DataSetField, OpenCursor opens the parent, reads the column from the
 * parent's current record and assigns Table or Ref. Parent scrolls re-read that column through
 * GetObject, and posts and deletes put the parent into edit and flag it and the field as modified.
 * Most other members forward published properties and event accessors to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using System.Runtime.CompilerServices;
using JallaRel.Odac.Units;
using ODAC = JallaRel.Odac;

namespace JallaRel.Odac
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Ora")]
  public partial class TOraNestedTable : TMemDataSet 
  {
    /// <summary>
    /// Reads through GetTable, so the value is null whenever the internal data object is not table
    /// data, even if a collection was assigned earlier. Writes go through SetTable, which may
    /// replace the internal data object.
    /// </summary>
    [Browsable(false)]
    public TOraNestTable Table
    {
      get
      {
        TOraNestTable Result = GetTable();
        return Result;
      }
      set
      {
        SetTable(value);
      }
    }
    
    /// <summary>
    /// Reads through GetRef, so it is null unless the internal data object is ref data. Writes go
    /// through SetRef.
    /// </summary>
    [Browsable(false)]
    public TOraRef Ref
    {
      get
      {
        TOraRef Result = GetRef();
        return Result;
      }
      set
      {
        SetRef(value);
      }
    }
    
    /// <summary>
    /// The setter stores straight into FDataSetField. Clearing Table and Ref and copying
    /// TrimFixedChar happen only in the SetDataSetField override further down.
    /// </summary>
    [Browsable(true)]
    public TDataSetField DataSetField
    {
      get
      {
        TDataSetField Result = FDataSetField;
        return Result;
      }
      set
      {
        FDataSetField = value;
      }
    }
    
    /// <summary>
    /// Active through ObjectView are redeclared with new only to attach Browsable and DefaultValue
    /// attributes; every read and write goes straight to the base member.
    /// </summary>
    [Browsable(true),DefaultValue(false)]
    public new bool Active
    {
      get
      {
        bool Result = base.Active;
        return Result;
      }
      set
      {
        base.Active = value;
      }
    }
    
    [Browsable(true),DefaultValue(true)]
    public new bool AutoCalcFields
    {
      get
      {
        bool Result = base.AutoCalcFields;
        return Result;
      }
      set
      {
        base.AutoCalcFields = value;
      }
    }
    
    [Browsable(true),DefaultValue(false)]
    public new bool Filtered
    {
      get
      {
        bool Result = base.Filtered;
        return Result;
      }
      set
      {
        base.Filtered = value;
      }
    }

    [Browsable(true)]
    public new string Filter
    {
      get
      {
        string Result = base.Filter;
        return Result;
      }
      set
      {
        base.Filter = value;
      }
    }
    
    [Browsable(true),DefaultValue((int)0)]
    public new TFilterOptions FilterOptions
    {
      get
      {
        TFilterOptions Result = base.FilterOptions;
        return Result;
      }
      set
      {
        base.FilterOptions = value;
      }
    }

    [Browsable(true)]
    public new string IndexFieldNames
    {
      get
      {
        string Result = base.IndexFieldNames;
        return Result;
      }
      set
      {
        base.IndexFieldNames = value;
      }
    }

    /// <summary>
    /// The DefaultValue of true matches the constructor, which sets ObjectView to true.
    /// </summary>
    [Browsable(true),DefaultValue(true)]
    public new bool ObjectView
    {
      get
      {
        bool Result = base.ObjectView;
        return Result;
      }
      set
      {
        base.ObjectView = value;
      }
    }

    /// <summary>
    /// Each get_/set_ pair below hides the base event accessor and forwards to the base event
    /// property. Synchronized makes each call lock on the instance while it runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeOpen()
    {
      TDataSetNotifyEvent Result = base.BeforeOpen;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeOpen(TDataSetNotifyEvent Value)
    {
      base.BeforeOpen = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterOpen()
    {
      TDataSetNotifyEvent Result = base.AfterOpen;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterOpen(TDataSetNotifyEvent Value)
    {
      base.AfterOpen = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeClose()
    {
      TDataSetNotifyEvent Result = base.BeforeClose;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeClose(TDataSetNotifyEvent Value)
    {
      base.BeforeClose = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterClose()
    {
      TDataSetNotifyEvent Result = base.AfterClose;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterClose(TDataSetNotifyEvent Value)
    {
      base.AfterClose = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeInsert()
    {
      TDataSetNotifyEvent Result = base.BeforeInsert;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeInsert(TDataSetNotifyEvent Value)
    {
      base.BeforeInsert = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterInsert()
    {
      TDataSetNotifyEvent Result = base.AfterInsert;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterInsert(TDataSetNotifyEvent Value)
    {
      base.AfterInsert = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeEdit()
    {
      TDataSetNotifyEvent Result = base.BeforeEdit;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeEdit(TDataSetNotifyEvent Value)
    {
      base.BeforeEdit = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterEdit()
    {
      TDataSetNotifyEvent Result = base.AfterEdit;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterEdit(TDataSetNotifyEvent Value)
    {
      base.AfterEdit = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforePost()
    {
      TDataSetNotifyEvent Result = base.BeforePost;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforePost(TDataSetNotifyEvent Value)
    {
      base.BeforePost = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterPost()
    {
      TDataSetNotifyEvent Result = base.AfterPost;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterPost(TDataSetNotifyEvent Value)
    {
      base.AfterPost = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeCancel()
    {
      TDataSetNotifyEvent Result = base.BeforeCancel;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeCancel(TDataSetNotifyEvent Value)
    {
      base.BeforeCancel = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterCancel()
    {
      TDataSetNotifyEvent Result = base.AfterCancel;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterCancel(TDataSetNotifyEvent Value)
    {
      base.AfterCancel = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeDelete()
    {
      TDataSetNotifyEvent Result = base.BeforeDelete;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeDelete(TDataSetNotifyEvent Value)
    {
      base.BeforeDelete = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterDelete()
    {
      TDataSetNotifyEvent Result = base.AfterDelete;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterDelete(TDataSetNotifyEvent Value)
    {
      base.AfterDelete = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeScroll()
    {
      TDataSetNotifyEvent Result = base.BeforeScroll;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeScroll(TDataSetNotifyEvent Value)
    {
      base.BeforeScroll = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterScroll()
    {
      TDataSetNotifyEvent Result = base.AfterScroll;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterScroll(TDataSetNotifyEvent Value)
    {
      base.AfterScroll = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_OnCalcFields()
    {
      TDataSetNotifyEvent Result = base.OnCalcFields;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnCalcFields(TDataSetNotifyEvent Value)
    {
      base.OnCalcFields = Value;
    }
    
    /// <summary>
    /// The error events use TDataSetErrorEvent rather than TDataSetNotifyEvent; the handler type is
    /// passed through unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetErrorEvent get_OnDeleteError()
    {
      TDataSetErrorEvent Result = base.OnDeleteError;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnDeleteError(TDataSetErrorEvent Value)
    {
      base.OnDeleteError = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetErrorEvent get_OnEditError()
    {
      TDataSetErrorEvent Result = base.OnEditError;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnEditError(TDataSetErrorEvent Value)
    {
      base.OnEditError = Value;
    }
    
    /// <summary>
    /// The filter event keeps its own TFilterRecordEvent handler type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TFilterRecordEvent get_OnFilterRecord()
    {
      TFilterRecordEvent Result = base.OnFilterRecord;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnFilterRecord(TFilterRecordEvent Value)
    {
      base.OnFilterRecord = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_OnNewRecord()
    {
      TDataSetNotifyEvent Result = base.OnNewRecord;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnNewRecord(TDataSetNotifyEvent Value)
    {
      base.OnNewRecord = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetErrorEvent get_OnPostError()
    {
      TDataSetErrorEvent Result = base.OnPostError;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_OnPostError(TDataSetErrorEvent Value)
    {
      base.OnPostError = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_AfterRefresh()
    {
      TDataSetNotifyEvent Result = base.AfterRefresh;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_AfterRefresh(TDataSetNotifyEvent Value)
    {
      base.AfterRefresh = Value;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public new TDataSetNotifyEvent get_BeforeRefresh()
    {
      TDataSetNotifyEvent Result = base.BeforeRefresh;
      return Result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public new void set_BeforeRefresh(TDataSetNotifyEvent Value)
    {
      base.BeforeRefresh = Value;
    }

    /// <summary>
    /// Tests the runtime type of Data, so a dataset currently holding ref data reports no table.
    /// </summary>
    internal TOraNestTable GetTable()
    {
      TOraNestTable Result;
      if (Data is TTableData)
        Result = (Data as TTableData).Table;
      else
        Result = null;
      return Result;
    }

    /// <summary>
    /// When the value differs, it remembers Active, closes and unprepares, and frees non-table data
    /// to replace it with a fresh TTableData. It then assigns the collection and restores Active.
    /// For example, an open dataset holding ref data is closed, switched to table data and
    /// reopened. When the same object is assigned again on an open standalone dataset with a
    /// non-null value, Refresh re-reads its contents instead.
    /// </summary>
    internal void SetTable(TOraNestTable Value)
    {
      if (!object.Equals(Value, Table))
      {
        bool vActive = Active;
        Close();
        Data.UnPrepare();
        if (!(Data is TTableData))
        {
          Data.Free();
          FIRecordSet = new TTableData();
        }
        (Data as TTableData).Table = Value;
        Active = vActive;
      }
      else
        if ((DataSetField == null) && (Value != null) && Active)
          Refresh();
    }

    /// <summary>
    /// Same type test as GetTable, for ref data.
    /// </summary>
    internal TOraRef GetRef()
    {
      TOraRef Result;
      if (Data is TRefData)
        Result = (Data as TRefData).Ref;
      else
        Result = null;
      return Result;
    }

    /// <summary>
    /// Unlike SetTable, this resets the data object only when clearing the ref or when the data
    /// object is not ref data, and it never restores Active. Switching from ref A to ref B while
    /// open keeps the dataset open and refreshes it. Assigning null closes the dataset, which then
    /// stays closed.
    /// </summary>
    internal void SetRef(TOraRef Value)
    {
      if (!object.Equals(Value, Ref))
      {
        if ((Value == null) || !(Data is TRefData))
        {
          Close();
          Data.UnPrepare();
          if (!(Data is TRefData))
          {
            Data.Free();
            FIRecordSet = new TRefData();
          }
        }
        (Data as TRefData).Ref = Value;
        // After the close path Active is false, so Refresh runs only when a new ref replaced
        // another one on an open dataset.
        if ((Value != null) && Active)
          Refresh();
      }
    }
    
    /// <summary>
    /// The default internal data object is table data, so until a ref is assigned, Ref reads null.
    /// </summary>
    protected override void CreateIRecordSet()
    {
      FIRecordSet = new TTableData();
    }

    /// <summary>
    /// Fills in Table or Ref from the parent before the base open runs, because CreateFieldDefs
    /// builds base field definitions only when one of them is set.
    /// </summary>
    protected internal override unsafe void OpenCursor(bool InfoQuery)
    {
      TData vData;
      TFieldDesc vField;
      bool FBOF;
      IntPtr FBuffer = IntPtr.Zero;
      bool fieldIsNull = false;
      // A single unmanaged pointer-sized cell, zeroed first, into which GetField writes a GC
      // handle for the column's object. It is freed in the finally block.
      IntPtr RecBuf = Marshal.AllocHGlobal(sizeof(IntPtr));
      Marshal.WriteIntPtr(RecBuf, System.IntPtr.Zero);
      try
      {
        if (DataSetField != null)
        {
          // The parent is opened first so its data object has records from which to read the
          // column.
          FParentDataSet = DataSetField.DataSet as TMemDataSet;
          OpenParentDataSet(FParentDataSet);
          // The data object is taken according to the parent's type. Any other parent type gives
          // null, and then no column is read.
          if (FParentDataSet is TOraDataSet)
            vData =((FParentDataSet as TOraDataSet).GetData());
          else
            if (FParentDataSet is TOraNestedTable)
              vData =((FParentDataSet as TOraNestedTable).Data);
            else
              vData = null;
          if (vData != null)
          {
            vField = vData.FieldByName(DataSetField.FieldName);
            // Only nested-table and reference columns are accepted; any other type raises the
            // SNeedObjectType database error.
            switch (vField.DataType)
            {
              case JallaRel.Dac.Units.MemData.dtTable:
              case JallaRel.Dac.Units.MemData.dtReference:
                break;
              default :
                Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ODAC.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedObjectType"), null);
                break;
            }
            // An inactive or browsing parent is read through a separately allocated record buffer
            // instead of its active buffer.
            switch (FParentDataSet.State)
            {
              case TDataSetState.dsInactive:
              case TDataSetState.dsBrowse:
                vData.AllocRecBuf(ref FBuffer);
                try
                {
                  // At BOF there is no current record, so the next, first, record is fetched.
                  // SetToBegin then puts the parent back at BOF.
                  FBOF = vData.Bof;
                  if (FBOF)
                    vData.GetNextRecord(FBuffer);
                  else
                    vData.GetRecord(FBuffer);
                  // An empty parent leaves both Eof and Bof set, so nothing is read and the
                  // fallback below creates an empty object.
                  if (!vData.Eof && !vData.Bof)
                  {
                    if (FBOF)
                      vData.SetToBegin();
                    vData.GetField(vField.FieldNo, FBuffer, RecBuf, ref fieldIsNull);
                    // An ftDataSet field selects a nested table; any other field type is treated
                    // as a reference. The GC handle read from the cell is resolved to the object
                    // and cast.
                    if (DataSetField.DataType == TFieldType.ftDataSet)
                      Table = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraNestTable;
                    else
                      Ref = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraRef;
                  }
                }
                finally
                {
                  vData.FreeRecBuf(FBuffer);
                }
                break;
              default:
                // The active record buffer is taken from the parent, which is either a TOraDataSet
                // or another nested-table dataset.
                if ((FParentDataSet is TOraNestedTable) ? (FBuffer = (FParentDataSet as TOraNestedTable).GetActiveRecBuf()) != IntPtr.Zero : (FParentDataSet as TOraDataSet).GetActiveRecBuf(ref FBuffer))
                {
                  // Reads the column from the parent's active buffer, which in edit or insert
                  // state holds the values not yet posted.
                  vData.GetField(vField.FieldNo, FBuffer, RecBuf, ref fieldIsNull);
                  if (DataSetField.DataType == TFieldType.ftDataSet)
                    Table = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraNestTable;
                  else
                    Ref = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraRef;
                }
                break;
            }
            // When nothing was found, an empty object of the column's object type is created. This
            // keeps Table or Ref non-null, so field definitions can still be built. Release is
            // called right after creation.
            if ((Table == null) && (Ref == null))
              if (vField.ObjectType.DataType == JallaRel.Dac.Units.MemData.dtTable)
              {
                Table = new TOraNestTable(vField.ObjectType as TOraType);
                Table.Release();
              }
              else
              {
                Ref = new TOraRef(vField.ObjectType as TOraType);
                Ref.Release();
              }
          }
          // The detail shows the same hidden fields as its parent.
          FieldDefs.HiddenFields = FParentDataSet.FieldDefs.HiddenFields;
        }
        // A standalone dataset must have Table or Ref assigned, otherwise SMissingDataSetField is
        // raised.
        if ((DataSetField == null) && (Table == null) && (Ref == null))
          Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ODAC.Units.OraConsts), "JallaRel.Odac.OraConsts:SMissingDataSetField"), this);
      }
      finally
      {
        // The cell is freed before the base open. An error raised above skips base.OpenCursor
        // entirely.
        Marshal.FreeHGlobal(RecBuf);
      }
      base.OpenCursor(InfoQuery);
    }

    /// <summary>
    /// A detail drops its objects on close so the next open reads them again from the parent. A
    /// standalone dataset keeps what was assigned.
    /// </summary>
    protected internal override void CloseCursor()
    {
      base.CloseCursor();
      if (DataSetField != null)
      {
        Table = null;
        Ref = null;
      }
    }

    /// <summary>
    /// FieldNoOfs is 2 only when the first data field is an object and the object field is not
    /// included. Standalone with fields [dtObject, ...] gives 2. A detail with IncludeObjectField
    /// true gives 1. No fields gives 1.
    /// </summary>
    protected override void CreateFieldDefs()
    {
      if ((Table != null) || (Ref != null))
        base.CreateFieldDefs();
      if ((DataSetField == null) || !DataSetField.IncludeObjectField)
        if (Data.FieldCount > 0)
          if (Data.Fields[0].DataType == JallaRel.Dac.Units.MemData.dtObject)
            FieldNoOfs = 2;
          else
            FieldNoOfs = 1;
        else
          FieldNoOfs = 1;
      else
        FieldNoOfs = 1;
    }

    /// <summary>
    /// After a row is posted, the parent is put into edit and marked modified, and so is the field
    /// (TOraDataSetField or TOraReferenceField). The parent is cast to TOraDataSet whenever it is
    /// not a TOraNestedTable.
    /// </summary>
    protected internal override void DoAfterPost()
    {
      base.DoAfterPost();
      if (DataSetField != null)
      {
        DataSetField.DataSet.Edit();
        if (DataSetField.DataSet is TOraNestedTable)
          (DataSetField.DataSet as TOraNestedTable).FModified = true;
        else
          (DataSetField.DataSet as TOraDataSet).SetModified(true);
        if (DataSetField is TOraDataSetField)
          (DataSetField as TOraDataSetField).Modified = true;
        else
          if (DataSetField is TOraReferenceField)
            (DataSetField as TOraReferenceField).Modified = true;
      }
      // A collection with a posted row is no longer null.
      if (Table != null)
      {
        Table.IsNull = false;
      }
    }

    /// <summary>
    /// A parent row that is still being inserted is posted before a nested-table row is inserted
    /// under it. Reference details skip this.
    /// </summary>
    protected internal override void DoBeforeInsert()
    {
      base.DoBeforeInsert();
      if ((DataSetField != null) && (DataSetField.DataType == TFieldType.ftDataSet) &&
         (FParentDataSet.State == TDataSetState.dsInsert))
        FParentDataSet.Post();
    }

    /// <summary>
    /// Marks the parent and the field the same way as DoAfterPost, but before the row is removed.
    /// </summary>
    protected internal override void DoBeforeDelete()
    {
      base.DoBeforeDelete();
      if (DataSetField != null)
      {
        DataSetField.DataSet.Edit();
        if (DataSetField.DataSet is TOraNestedTable)
          (DataSetField.DataSet as TOraNestedTable).FModified = true;
        else
          (DataSetField.DataSet as TOraDataSet).SetModified(true);
        if (DataSetField is TOraDataSetField)
          (DataSetField as TOraDataSetField).Modified = true;
        else
          if (DataSetField is TOraReferenceField)
            (DataSetField as TOraReferenceField).Modified = true;
      }
    }

    /// <summary>
    /// Reference details are always read-only, and nested-table details follow the parent's
    /// CanModify. Standalone datasets are editable only while a table is assigned, so a standalone
    /// ref is read-only.
    /// </summary>
    protected internal override bool GetCanModify()
    {
      bool Result;
      if (DataSetField != null)
        if (DataSetField.DataType == TFieldType.ftReference)
          Result = false;
        else
          Result = FParentDataSet.CanModify;
      else
        Result = Table != null;
      return Result;
    }

    /// <summary>
    /// Detaching from a field clears both objects through SetTable and SetRef. Attaching to a
    /// TCustomDADataSet parent copies its TrimFixedChar option when the data object already exists.
    /// </summary>
    protected override void SetDataSetField([In]TDataSetField Value)
    {
      base.SetDataSetField(Value);
      if (Value == null)
      {
        Table = null;
        Ref = null;
      }
      else
        if ((Value.DataSet is TCustomDADataSet) && (Data != null))
          Data.TrimFixedChar = (Value.DataSet as TCustomDADataSet).Options.TrimFixedChar;
    }

    /// <summary>
    /// On a parent scroll, the column is re-read from the parent's new current record. The
    /// assignment goes through SetTable or SetRef, which closes, reopens or refreshes this dataset.
    /// DataSetField is dereferenced without a check, so this event assumes a detail dataset.
    /// </summary>
    protected internal override void DataEvent(TDataEvent Event, object Info)
    {
      if (Event == TDataEvent.deParentScroll)
        if (DataSetField.DataType == TFieldType.ftDataSet)
        {
          if (FParentDataSet is TOraNestedTable)
            Table = (FParentDataSet as TOraNestedTable).GetObject(DataSetField.FieldName) as TOraNestTable;
          else
            Table = (FParentDataSet as TOraDataSet).GetObject(DataSetField.FieldName) as TOraNestTable;
        }
        else
        {
          if (FParentDataSet is TOraNestedTable)
            Ref = (FParentDataSet as TOraNestedTable).GetObject(DataSetField.FieldName) as TOraRef;
          else
            Ref = (FParentDataSet as TOraDataSet).GetObject(DataSetField.FieldName) as TOraRef;
        }
      base.DataEvent(Event, Info);
    }

    /// <summary>
    /// Uses the Oracle data type map instance for type mapping.
    /// </summary>
    protected override TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e GetDataTypesMap()
    {
      TDataTypesMap.__n5ec1a0dd4ae8e5508c74ec5e Result = TOraDataTypesMap.MetaClass.Instance;
      return Result;
    }
    
    /// <summary>
    /// Field classes come from Ora.GetODACFieldClass for every field type.
    /// </summary>
    protected internal override TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(TFieldType FieldType)
    {
      TField.__n0a334d9a714ffb93c2afa89e Result = Ora.GetODACFieldClass(FieldType);
      return Result;
    }

    /// <summary>
    /// Returns null when there is no active record buffer. Otherwise it checks that the column has
    /// an object, table, array or reference type, raising SNeedObjectType if not. It then reads the
    /// GC handle that GetField writes into an unmanaged cell and resolves it. The as cast yields
    /// null when the target is not a TOraObject.
    /// </summary>
    public unsafe TOraObject GetObject([In]System.String FieldName)
    {
      TOraObject Result;
      TFieldDesc vField;
      bool vIsBlob = false;
      IntPtr RecBuf = IntPtr.Zero;
      IntPtr AValue = Marshal.AllocHGlobal(sizeof(IntPtr));
      Marshal.WriteIntPtr(AValue, System.IntPtr.Zero);
      try
      {
        if ((RecBuf = GetActiveRecBuf()) != IntPtr.Zero)
        {
          vField = Data.FieldByName(FieldName);
          switch (vField.DataType)
          {
            case JallaRel.Dac.Units.MemData.dtObject:
            case JallaRel.Dac.Units.MemData.dtTable:
            case JallaRel.Dac.Units.MemData.dtArray:
            case JallaRel.Dac.Units.MemData.dtReference:
              break;
            default:
              Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ODAC.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedObjectType"), null);
              break;
          }
          Data.GetField(vField.FieldNo, RecBuf, AValue, ref vIsBlob);
          Result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(AValue)) as TOraObject;
        }
        else
        {
          Result = null;
        }
      }
      finally
      {
        Marshal.FreeHGlobal(AValue);
      }
      return Result;
    }

    /// <summary>
    /// Forces the Ora class constructor to run before this type is first used.
    /// </summary>
    static TOraNestedTable()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
    }

    /// <summary>
    /// Sets ObjectView and then creates table data as the internal data object, so a new instance
    /// starts in table mode.
    /// </summary>
    public TOraNestedTable(Component Owner) : base(Owner) 
    {
      ObjectView = true;
      CreateIRecordSet();
    }
  } 
}
