/*
 * Provides an abstract record set that keeps fetched rows in memory and hands preparing, executing
 * and cursor state to a TCRCommand, which a subclass builds in CreateCommand during construction.
 * Opening executes the command and then loads either every row or one block. Forward and backward
 * moves walk a linked list of row items and fetch another block when they run off its end.
 * Optional hooks run before and after fetches, and a small set of numeric property ids tune
 * fetching. TCRFieldDesc adds per-field table info and caches the field's normalized name, once
 * quoted and once unquoted.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.Dac
{
  public abstract partial class TCRRecordSet : TMemData
  {
    /// <summary>
    /// Set by CreateCommand in the constructor and released by FreeCommand in Dispose. Most methods
    /// use it without a null check, so it has to stay assigned while the record set is in use.
    /// </summary>
    protected internal TCRCommand FCommand;
    protected internal bool FUniDirectional;
    protected internal int FFetchRows;
    protected internal bool FFetchAll;
    protected internal bool FLockFetchAll;
    protected internal bool FLongStrings;
    protected internal bool FFlatBuffers;
    protected internal TBoolProc FAfterExecFetch;
    protected internal TBoolProc FAfterFetchAll;
    protected internal TBeforeFetchProc FOnBeforeFetch;
    protected internal TAfterFetchProc FOnAfterFetch;
    protected internal TDataChangeProc FOnDataChanged;
    /// <summary>
    /// Set by BreakFetch and cleared by ExecCommand. DoBeforeFetch uses it as the starting value of
    /// its Cancel flag.
    /// </summary>
    protected internal bool FWaitForFetchBreak;
    protected internal TCommandType FCommandType;
    protected internal TCRTablesInfo FTablesInfo;

    protected internal abstract void CreateCommand();

    /// <summary>
    /// Clears the field through SetCommand rather than by direct assignment, so an override of
    /// SetCommand also sees the command go away.
    /// </summary>
    protected internal void FreeCommand()
    {
      FCommand.Free();
      SetCommand(null);
    }

    protected internal virtual void SetCommand(TCRCommand Value)
    {
      FCommand = Value;
    }

    protected internal virtual bool CanFetchBack()
    {
      return false;
    }

    protected internal override void InternalPrepare()
    {
      FCommand.Prepare();
    }

    protected internal override void InternalUnPrepare()
    {
      FCommand.Unprepare();
    }

    /// <summary>
    /// If opening fails, this undoes a prepare only when the caller had not prepared explicitly. A
    /// cursor left in csExecuted is reset to csInactive so it does not look open, and the exception
    /// is then rethrown.
    /// </summary>
    protected internal override void InternalOpen()
    {
      try
      {
        base.InternalOpen();
        FEOF = false;
        ExecFetch();
      }
      catch
      {
        if (!Prepared)
          InternalUnPrepare();
        if (FCommand.GetCursorState() == TCursorState.csExecuted)
          FCommand.SetCursorState(TCursorState.csInactive);
        throw;
      }
    }

    protected internal virtual bool NeedInitFields()
    {
      return false;
    }

    /// <summary>
    /// CommandType is read before ExecCommand, so the earlier value decides. Cursor commands
    /// already initialized their fields in Prepare, so here fields are set up only for other
    /// command types, or when a subclass asks for it through NeedInitFields.
    /// </summary>
    protected internal virtual void ExecFetch()
    {
      var CommandType = this.CommandType;
      ExecCommand();
      if ((CommandType != TCommandType.ctCursor) || NeedInitFields())
        InitFields();
      if (FFetchAll)
        FetchAll();
      else
        Fetch(false);
    }

    /// <summary>
    /// Cancel starts as any pending break request. A handler's out parameter replaces it
    /// completely, and can even undo a break. A cancel during csFetchingAll lowers the state to
    /// csFetching.
    /// </summary>
    protected internal virtual void DoBeforeFetch(out bool Cancel)
    {
      Cancel = FWaitForFetchBreak;
      if (FOnBeforeFetch != null)
        FOnBeforeFetch(out Cancel);
      if (Cancel && (FCommand.GetCursorState() == TCursorState.csFetchingAll))
        FCommand.SetCursorState(TCursorState.csFetching);
    }

    protected internal virtual void DoAfterFetch()
    {
      if (FOnAfterFetch != null)
        FOnAfterFetch();
    }

    protected internal override bool NeedConvertEOL()
    {
      bool Result;
      // Returns false instead of failing while no command or no connection is attached.
      if ((FCommand == null) || (FCommand.FConnection == null))
        Result = false;
      else
        Result = FCommand.FConnection.FConvertEOL;
      return Result;
    }

    /// <summary>
    /// Asks the command's class metadata, not the instance, for the table info class. The
    /// constructor calls this, so it relies on CreateCommand having already set FCommand.
    /// </summary>
    protected internal TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
    {
      var Result = (Borland.Delphi.Units.System.GetMetaFromObject(FCommand) as TCRCommand.CommandInfoProvider).GetTableInfoClass();
      return Result;
    }

    protected internal override void SetSortDefaults(TSortColumn SortColumn)
    {
      base.SetSortDefaults(SortColumn);
      if (FCommand.FConnection != null)
        SortColumn.SortType = FCommand.FConnection.FDefaultSortType;
    }

    protected internal object GetComponent()
    {
      var Result = FCommand.Component;
      return Result;
    }

    protected internal void SetComponent(object Value)
    {
      FCommand.Component = Value;
    }

    public TCRRecordSet() : base()
    {
      FAfterExecFetch = default(TBoolProc);
      FAfterFetchAll = default(TBoolProc);
      // The order matters: CreateCommand must run before GetTableInfoClass, which reads FCommand.
      CreateCommand();
      FTablesInfo = new TCRTablesInfo(GetTableInfoClass());
      FLongStrings = true;
      FFlatBuffers = true;
    }

    public override void Dispose()
    {
      // Disposed_ makes a second call do nothing, so the command and table info are freed only
      // once.
      if (!Disposed_)
      {
        FreeCommand();
        FTablesInfo.Free();
        base.Dispose();
        Disposed_ = true;
      }
    }

    public override TFieldDesc.bb GetFieldDescType()
    {
      var Result = TCRFieldDesc.CRFieldDescClass.Instance;
      return Result;
    }

    /// <summary>
    /// For cursor commands the fields are built at prepare time. If that fails, Prepared is reset
    /// and the command is unprepared before the exception propagates.
    /// </summary>
    public override void Prepare()
    {
      if (!Prepared)
      {
        base.Prepare();
        if (CommandType == TCommandType.ctCursor)
        {
          try
          {
            InitFields();
            Prepared = true;
          }
          catch
          {
            Prepared = false;
            InternalUnPrepare();
            throw;
          }
        }
      }
    }

    public override void UnPrepare()
    {
      try
      {
        base.UnPrepare();
      }
      finally
      {
        // Runs in finally, so cached table info is dropped even if the base UnPrepare throws.
        FTablesInfo.Clear();
      }
    }

    public virtual void Disconnect()
    {
      // Calls InternalUnPrepare directly and skips UnPrepare, so FTablesInfo is not cleared here.
      InternalUnPrepare();
      Prepared = false;
    }

    public override void Open()
    {
      base.Open();
    }

    public override void Close()
    {
      base.Close();
    }

    public virtual void ExecCommand()
    {
      FCommand.Execute(1);
      FWaitForFetchBreak = false;
    }

    /// <summary>
    /// Walks the item list forward through Next. A zero CurrentItem means the position is before
    /// the first row. Reaching the end of the list calls Fetch(false) for another block, and a
    /// failed fetch sets EOF without filling RecBuf.
    /// </summary>
    public override void GetNextRecord(nint RecBuf)
    {
      if (!Eof)
      {
        if (FirstItem == (IntPtr)0)
        {
          if (!Fetch(false))
          {
            FEOF = true;
            return;
          }
          CurrentItem = FirstItem;
        }
        else
          if (CurrentItem == (IntPtr)0)
            CurrentItem = FirstItem;
          else
            CurrentItem = CurrentItem.Next;
        while (true)
        {
          if (CurrentItem == (IntPtr)0)
          {
            var _LastItem = LastItem;
            if (!Fetch(false))
            {
              FEOF = true;
              return;
            }
            // For unidirectional or fetch-back sets the newly fetched block is cut loose at both
            // ends, so it cannot link to earlier items.
            if (FUniDirectional || CanFetchBack())
            {
              FirstItem.Prev = (IntPtr)0;
              LastItem.Next = (IntPtr)0;
            }
            // If the old last item gained a successor, the block was appended and the walk goes on
            // there. For example, old last item 5 now has Next pointing to new item 6. Otherwise
            // the block replaced the list, and the walk starts again at FirstItem.
            if ((_LastItem.Next == (IntPtr)0) || FUniDirectional)
              CurrentItem = FirstItem;
            else
              CurrentItem = _LastItem.Next;
          }
          // Items that OmitRecord rejects are stepped over. The loop keeps fetching blocks until
          // it finds an accepted item or fetching stops.
          var _tmp1 = !OmitRecord(CurrentItem);
          if (!_tmp1)
            CurrentItem = CurrentItem.Next;
          if (_tmp1)
            break;
        }
        FBOF = false;
        FEOF = false;
        // A zero buffer only moves the position and copies no row data.
        if (RecBuf != (IntPtr)0)
          GetRecord(RecBuf);
      }
    }

    public override void GetPriorRecord(nint RecBuf)
    {
      // A unidirectional set cannot move backward. It only reports BOF and clears the position.
      if (FUniDirectional)
      {
        FBOF = true;
        CurrentItem = (IntPtr)0;
      }
      else
        if (!CanFetchBack())
          base.GetPriorRecord(RecBuf);
        else
          if (!Bof)
          {
            if (LastItem == (IntPtr)0)
            {
              // Fetch(true) loads a block that comes before the current one, mirroring the forward
              // case in GetNextRecord.
              if (!Fetch(true))
              {
                FBOF = true;
                return;
              }
              CurrentItem = LastItem;
            }
            else
              if (CurrentItem == (IntPtr)0)
                CurrentItem = LastItem;
              else
                CurrentItem = CurrentItem.Prev;
            while (true)
            {
              if (CurrentItem == (IntPtr)0)
              {
                var _FirstItem = FirstItem;
                if (!Fetch(true))
                {
                  FBOF = true;
                  return;
                }
                // Unlike the forward path, both ends are always cut here. If the old first item
                // then has a predecessor, the walk continues there; otherwise it starts at the new
                // LastItem.
                FirstItem.Prev = (IntPtr)0;
                LastItem.Next = (IntPtr)0;
                if (_FirstItem.Prev == (IntPtr)0)
                  CurrentItem = LastItem;
                else
                  CurrentItem = _FirstItem.Prev;
              }
              var _tmp2 = !OmitRecord(CurrentItem);
              if (!_tmp2)
                CurrentItem = CurrentItem.Prev;
              if (_tmp2)
                break;
            }
            FBOF = false;
            FEOF = false;
            if (RecBuf != (IntPtr)0)
              GetRecord(RecBuf);
          }
    }

    /// <summary>
    /// Has an empty body; it calls Fetch repeatedly until Fetch reports that nothing more was
    /// loaded.
    /// </summary>
    public virtual void FetchAll()
    {
      do
      {
      } while (Fetch(false));
    }

    /// <summary>
    /// Only raises a flag. The fetch stops when the next DoBeforeFetch picks the flag up as Cancel.
    /// </summary>
    public virtual void BreakFetch()
    {
      FWaitForFetchBreak = true;
    }

    public virtual bool CanDisconnect()
    {
      if (FCommand == null)
        Borland.Delphi.Utils.Assert("Assertion failure", @"D:\Projects\Delphi\Dac\Source\CRAccess.pas", 1943);
      var CursorState = FCommand.GetCursorState();
      // Disconnecting is allowed only when no cursor is open or every row has already been
      // fetched.
      bool Result = (CursorState == TCursorState.csInactive) || (CursorState == TCursorState.csFetched);
      return Result;
    }

    public virtual bool RowsReturn()
    {
      return CommandType == TCommandType.ctCursor;
    }

    public TCRCommand GetCommand()
    {
      var Result = FCommand;
      return Result;
    }

    public virtual void SetConnection(TCRConnection Value)
    {
      FCommand.SetConnection(Value);
    }

    public virtual void SetTransaction(TCRTransaction Value)
    {
      FCommand.SetTransaction(Value);
    }

    public virtual void SetSQL([System.Runtime.InteropServices.In] string Value)
    {
      FCommand.SetSQL(Value);
    }

    /// <summary>
    /// Returns false for an unknown id. Id 20 set to true forces FFetchAll off. Id 22 cannot turn
    /// FFetchAll on while the set is unidirectional, and is ignored while id 47 has locked it.
    /// Order counts: setting 20 true and then 20 false leaves FFetchAll off.
    /// </summary>
    public virtual bool SetProp(int Prop, [System.Runtime.InteropServices.In][Borland.Vcl.Variant] object Value)
    {
      bool Result = true;
      switch (Prop)
      {
        case 20:
          {
            FUniDirectional = Convert.ToBoolean(Value);
            if (FUniDirectional)
              FFetchAll = false;
            break;
          }
        case 21:
          {
            FFetchRows = Convert.ToInt32(Value);
            break;
          }
        case 22:
          {
            if (!FLockFetchAll)
              FFetchAll = Convert.ToBoolean(Value) && !FUniDirectional;
            break;
          }
        case 25:
          {
            FLongStrings = Convert.ToBoolean(Value);
            break;
          }
        case 26:
          {
            EnableEmptyStrings = Convert.ToBoolean(Value);
            break;
          }
        case 27:
          {
            FFlatBuffers = Convert.ToBoolean(Value);
            break;
          }
        case 29:
          {
            SetIndexFieldNames(Convert.ToString(Value));
            break;
          }
        case 44:
          {
            break;
          }
        case 47:
          {
            FLockFetchAll = Convert.ToBoolean(Value);
            break;
          }
        default:
          {
            Borland.Delphi.Utils.Assert(SysUtils.IntToStr(Prop), @"D:\Projects\Delphi\Dac\Source\CRAccess.pas", 2003);
            Result = false;
            break;
          }
      }
      return Result;
    }

    /// <summary>
    /// Only id 22, FFetchAll, can be read. Every other id asserts and returns false, leaving Value
    /// unchanged.
    /// </summary>
    public virtual bool GetProp(int Prop, [Borland.Vcl.Variant] ref object Value)
    {
      bool Result = true;
      if (Prop == 22)
        Value = FFetchAll;
      else
      {
        Borland.Delphi.Utils.Assert(SysUtils.IntToStr(Prop), @"D:\Projects\Delphi\Dac\Source\CRAccess.pas", 2025);
        Result = false;
      }
      return Result;
    }

    public virtual bool IsCaseSensitive()
    {
      return true;
    }

    public override void FilterUpdated()
    {
      // This test relies on the order of TCursorState values. Any state before csFetched other
      // than csInactive counts as still fetching.
      bool FetchingInProgress = (FCommand.GetCursorState() < TCursorState.csFetched) && (FCommand.GetCursorState() != TCursorState.csInactive);
      base.FilterUpdated();
      // After the rows are filtered again, EOF is cleared while more rows may still arrive, so the
      // next forward move fetches instead of stopping.
      FEOF = FEOF && !FetchingInProgress;
    }

    [Browsable(false)]
    public TCommandType CommandType
    {
      get
      {
        return FCommandType;
      }

      set
      {
        FCommandType = value;
      }
    }

    /// <summary>
    /// Each of these synchronized accessors locks on the record set instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TBoolProc get_AfterExecFetch()
    {
      return FAfterExecFetch;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_AfterExecFetch(TBoolProc Value)
    {
      FAfterExecFetch = Value;
    }

    [Browsable(false)]
    public event TBoolProc AfterExecFetch
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        // Adding a handler replaces the single stored delegate instead of combining handlers, so
        // only the last one added is kept.
        set_AfterExecFetch(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        // Removing clears the hook only when the same delegate is passed in. Any other delegate
        // leaves the current handler in place.
        if (get_AfterExecFetch() == value)
          set_AfterExecFetch(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TBoolProc get_AfterFetchAll()
    {
      return FAfterFetchAll;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_AfterFetchAll(TBoolProc Value)
    {
      FAfterFetchAll = Value;
    }

    [Browsable(false)]
    public event TBoolProc AfterFetchAll
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_AfterFetchAll(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_AfterFetchAll() == value)
          set_AfterFetchAll(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TBeforeFetchProc get_OnBeforeFetch()
    {
      return FOnBeforeFetch;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnBeforeFetch(TBeforeFetchProc Value)
    {
      FOnBeforeFetch = Value;
    }

    [Browsable(false)]
    public event TBeforeFetchProc OnBeforeFetch
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnBeforeFetch(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnBeforeFetch() == value)
          set_OnBeforeFetch(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TAfterFetchProc get_OnAfterFetch()
    {
      return FOnAfterFetch;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnAfterFetch(TAfterFetchProc Value)
    {
      FOnAfterFetch = Value;
    }

    [Browsable(false)]
    public event TAfterFetchProc OnAfterFetch
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnAfterFetch(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnAfterFetch() == value)
          set_OnAfterFetch(null);
      }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TDataChangeProc get_OnDataChanged()
    {
      return FOnDataChanged;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnDataChanged(TDataChangeProc Value)
    {
      FOnDataChanged = Value;
    }

    [Browsable(false)]
    public event TDataChangeProc OnDataChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnDataChanged(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        if (get_OnDataChanged() == value)
          set_OnDataChanged(null);
      }
    }

    /// <summary>
    /// Sorting needs every row in memory, so all remaining rows are fetched first. When no index
    /// fields are set, nothing is fetched or sorted.
    /// </summary>
    public override void SortItems()
    {
      if (IndexFields.Count != 0)
      {
        FetchAll();
        base.SortItems();
      }
    }

    [Browsable(false)]
    public TCRTablesInfo TablesInfo
    {
      get
      {
        return FTablesInfo;
      }
    }

    [Browsable(false)]
    public object Component
    {
      get
      {
        return GetComponent();
      }

      set
      {
        SetComponent(value);
      }
    }
  }

  public partial class TCRFieldDesc : TFieldDesc
  {
    protected internal TCRTableInfo FTableInfo;
    /// <summary>
    /// Two-slot cache of the normalized name. Slot 1 holds the quoted form and slot 0 the unquoted
    /// form.
    /// </summary>
    protected internal string[] FActualNameQuoted = new string[2];

    /// <summary>
    /// Fills the cache slot on first use. It uses the class of the field's own table info when one
    /// is set, and otherwise the record set's table info class. A result of null or empty is never
    /// served from the cache, so it is worked out again on every call.
    /// </summary>
    public virtual string ActualNameQuoted(TCRRecordSet RecordSet, [System.Runtime.InteropServices.In] bool QuoteNames)
    {
      string Result;
      if (!string.IsNullOrEmpty(FActualNameQuoted[QuoteNames ? 1 : 0]))
        Result = FActualNameQuoted[QuoteNames ? 1 : 0];
      else
        if (FTableInfo != null)
        {
          Result = (Borland.Delphi.Units.System.GetMetaFromObject(FTableInfo) as TCRTableInfo.TCRTableInfoClass).NormalizeName(ActualName, QuoteNames);
          FActualNameQuoted[QuoteNames ? 1 : 0] = Result;
        }
        else
        {
          Result = RecordSet.GetTableInfoClass().NormalizeName(ActualName, QuoteNames);
          FActualNameQuoted[QuoteNames ? 1 : 0] = Result;
        }
      return Result;
    }

    public virtual bool IsNational()
    {
      return false;
    }

    [Browsable(false)]
    public TCRTableInfo TableInfo
    {
      get
      {
        return FTableInfo;
      }

      set
      {
        FTableInfo = value;
      }
    }
  }
}
