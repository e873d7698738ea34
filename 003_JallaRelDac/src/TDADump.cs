/*
 * Produces SQL dump text from a database connection and replays such text to restore it. Backup
 * output goes either into the SQL string list or, while a stream is supplied, straight into that
 * stream. The Add overloads choose between the two by checking the shared FStream field on each
 * call. Restore builds a script object with CreateScript, runs it over the SQL list or a stream,
 * and reports percent progress through a single-handler event. The connection is tracked with free
 * notifications so that Notification can clear it when it is removed, while the component and
 * object plumbing is forwarded to helper classes.
 */
namespace JallaRel.Dac {
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;


[TUnitNameAttribute("JallaRel.Dac.DADump")]
public abstract partial class TDADump : Component, IDisposable, __n540d45434920155a96117943, __n55dcf512b8b3d981086a5e3e {
  /// <summary>
  /// Bit tested against the component state in the constructor. When it is set, FDesignCreate
  /// becomes true, and Loaded later clears it.
  /// </summary>
  private const int DesigningStateFlag = 16;

  /// <summary>
  /// Copies the table list, connection, SQL text, debug flag and options when Dest is another
  /// TDADump. Any other destination falls through to the generic persistent copy. TableNames goes
  /// through the virtual getter and setter, so what gets copied depends on how a subclass
  /// implements them.
  /// </summary>
  protected internal virtual void AssignTo(MarshalByRefObject Dest) {
    if (( Dest as TDADump ) is not null) {
      ( Dest as TDADump ).TableNames = TableNames;
      ( Dest as TDADump ).Connection = Connection;
      ( Dest as TDADump ).SQL.Text = SQL.Text;
      ( Dest as TDADump ).Debug = Debug;
      ( Dest as TDADump ).Options = Options;
    } else {
      TPersistentHelper.AssignTo((MarshalByRefObject)this, Dest);
    }
  }
  
  /// <summary>
  /// Explicit interface members like this one forward to the virtual method, so overrides in
  /// subclasses still run when the object is called through the interface.
  /// </summary>
  void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) {
    AssignTo(Dest);
  }
  
  protected internal virtual string GetTableNames() {
    string result = "";
    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DADump.pas", 180);
    return result;
  }
  
  protected internal virtual void SetTableNames(string Value) {
    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DADump.pas", 185);
  }
  
  /// <summary>
  /// Factory called once from the constructor, so an override must not depend on fields that are
  /// set later, such as FSQL or FTables.
  /// </summary>
  protected internal virtual TDADumpOptions CreateOptions() {
    return new TDADumpOptions(this);
  }
  
  /// <summary>
  /// Returns a script with no owner. Restore and RestoreFromStream free it themselves in their
  /// finally blocks.
  /// </summary>
  protected internal virtual TDAScript CreateScript() {
    return new TDAScript(null);
  }
  
  /// <summary>
  /// Clears the reference before the base handling runs, so the dump never keeps a connection that
  /// is being removed. Notifications about any other component, or any other operation, leave the
  /// connection untouched.
  /// </summary>
  protected internal virtual void Notification(Component Component, TOperation Operation) {
    if (Object.Equals(Component, FConnection) && Operation == TOperation.opRemove) {
      Connection = null;
    }
    TComponentHelper.Notification((Component)this, Component, Operation);
  }
  
  void __n540d45434920155a96117943.Notification(Component Component, TOperation Operation) {
    Notification(Component, Operation);
  }
  
  /// <summary>
  /// Assigning the current value again does nothing. Otherwise the free notification moves from the
  /// old connection to the new one, which is what lets Notification see the new connection going
  /// away. Null is accepted and simply drops the old registration.
  /// </summary>
  protected internal void SetConnection(TCustomDAConnection Value) {
    if (!Object.Equals(Value, FConnection)) {
      if (FConnection is not null) {
        RemoveFreeNotification(FConnection);
      }
      FConnection = Value;
      if (FConnection is not null) {
        FreeNotification(FConnection);
      }
    }
  }
  
  /// <summary>
  /// Must precede any query work and be paired with EndConnection. Fails at once with the
  /// connection-not-defined message instead of passing null on.
  /// </summary>
  protected internal void BeginConnection() {
    if (FConnection is null) {
      throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
    }
    TDBAccessUtils.InternalConnect(TDBAccessUtils.du.mb, FConnection);
  }
  
  /// <summary>
  /// Does no null check of its own, so it is meant to follow a successful BeginConnection.
  /// </summary>
  protected internal void EndConnection() {
    TDBAccessUtils.InternalDisconnect(TDBAccessUtils.du.mb, FConnection);
  }
  
  protected internal void SetSQL(TStrings Value) {
    // Equal text skips the copy entirely. BeginUpdate and EndUpdate batch the list's change
    // handling into one update even when many lines are replaced.
    if (FSQL.Text != Value.Text) {
      FSQL.BeginUpdate();
      try {
        FSQL.Assign(Value);
      } finally {
        FSQL.EndUpdate();
      }
    }
  }
  
  protected internal void SetOptions(TDADumpOptions Value) {
    // Copies the values into the existing options object, so FOptions keeps its identity and
    // ownership and the caller keeps its own instance.
    FOptions.Assign(Value);
  }
  
  protected internal virtual void Loaded() {
    TComponentHelper.Loaded((Component)this);
    // Design-time creation only matters until streaming finishes. After Loaded the flag reads
    // false even for components that were dropped in the designer.
    FDesignCreate = false;
  }
  
  void __n540d45434920155a96117943.Loaded() {
    Loaded();
  }
  
  /// <summary>
  /// Without a stream the line is appended to FSQL. With a stream it is encoded in the system
  /// default code page, given Environment.NewLine and written out, so nothing reaches FSQL during
  /// BackupToStream.
  /// </summary>
  protected internal void Add(string Line) {
    if (FStream is null) {
      FSQL.Add(Line);
    } else {
      byte[] ln = System.Text.Encoding.Default.GetBytes(Line + Environment.NewLine);
      FStream.WriteBuffer(ln, ln.Length);
    }
  }
  
  /// <summary>
  /// Walks indices 0 through Count-1 in order; for example, a Count of 3 sends items 0, 1 and 2. An
  /// empty list is skipped by the initial check.
  /// </summary>
  protected internal void Add(TStringList sl) {
    
    int count = sl.Count - 1;
    int i = 0;
    if (i <= count) {
      count++;
      do {
        Add(sl.get_Strings(i));
        i++;
      } while (i != count);
    }
  }
  
  /// <summary>
  /// Assigning to Text splits multi-line input into separate items, so each physical line reaches
  /// Add on its own. The temporary list is freed even if Add throws.
  /// </summary>
  protected internal void AddLineToSQL(string Line) {
    TStringList sl = new TStringList();
    try {
      sl.Text = Line;
      Add(sl);
    } finally {
      sl.Free();
    }
  }
  
  /// <summary>
  /// Formats first, then splits. A format string such as "%s;" with one argument yields a single
  /// line, while arguments that contain line breaks yield several.
  /// </summary>
  protected internal void AddLineToSQL(string Line, params object[] Args) {
    AddLineToSQL(Borland.Vcl.Units.SysUtils.Format(Line, Args));
  }
  
  protected internal virtual TCRTableInfo.TCRTableInfoClass GetTableInfoClass() {
    return TCRTableInfo.NameNormalizer.kv;
  }
  
  /// <summary>
  /// Quoting is delegated to the class returned by GetTableInfoClass, using the configured quote
  /// characters and the QuoteNames option, so subclasses change the rules by overriding either
  /// method.
  /// </summary>
  protected internal virtual string QuoteName(string AName) {
    return GetTableInfoClass().NormalizeName(AName, FLeftQuote, FRightQuote, FOptions.QuoteNames);
  }
  
  public TDADump(Component Owner) : base() {
    // Base component setup must come first because the design-state test on the next line reads
    // the component state it establishes.
    TComponentHelper.Create((Component)this, Owner);
    FDesignCreate = ((int)TComponentHelper.get_ComponentState((Component)this) & DesigningStateFlag) != 0;
    FOptions = CreateOptions();
    FSQL = new TStringList();
    FTables = new TStringList();
    // Both quote characters default to the double quote, which is what QuoteName passes on unless
    // a subclass changes these fields.
    FLeftQuote = '"';
    FRightQuote = '"';
  }
  
  static TDADump() {
    RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DADump).TypeHandle);
  }
  
  /// <summary>
  /// Disposed_ makes repeat calls a no-op. The owned tables list, SQL list and options are freed
  /// after Destroy and before the base disposal.
  /// </summary>
  public virtual void Dispose() {
    if (!Disposed_) {
      Destroy();
      FTables.Free();
      FSQL.Free();
      FOptions.Free();
      base.Dispose();
      Disposed_ = true;
    }
  }
  
  public void Backup() {
    InternalBackup("");
  }
  
  /// <summary>
  /// While FStream is set, every Add call writes to the stream instead of the SQL list. The finally
  /// block resets it so that a later Backup writes to the SQL list again, even after a failure.
  /// </summary>
  public void BackupToStream(TStream Stream) {
    FStream = Stream;
    try {
      InternalBackup("");
    } finally {
      FStream = null;
    }
  }
  
  public void BackupToFile(string FileName) {
    // Opens with create mode, so an existing file of that name is replaced. The stream is freed
    // whether or not the backup succeeds.
    TStream Stream = new TFileStream(FileName, (ushort)Borland.Vcl.Units.Classes.fmCreate);
    try {
      BackupToStream(Stream);
    } finally {
      Stream.Free();
    }
  }
  
  public void BackupQuery(string Query) {
    // A query that is empty or only whitespace is rejected before any state changes.
    if (string.IsNullOrEmpty(Borland.Vcl.Units.SysUtils.Trim(Query))) {
      throw new EDatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SEmptySQLStatement"));
    }
    // The table list is saved and cleared so the backup runs with the query alone. The finally
    // block restores the previous list even if the backup throws.
    TStringList OldTables = new TStringList();
    OldTables.Assign(FTables);
    FTables.Clear();
    try {
      InternalBackup(Query);
    } finally {
      FTables.Assign(OldTables);
      OldTables.Free();
    }
  }
  
  public void Restore() {
    TDAScript Script = CreateScript();
    try {
      Script.Connection = Connection;
      Script.Debug = Debug;
      Script.SQL = SQL;
      // Progress is measured as the script's start position within the SQL text. For example,
      // StartPos 250 in a text of 1000 characters gives 25.0 before the value is passed on and
      // cast to int. A length of zero skips reporting and avoids dividing by zero.
      int commandSQLLength = SQL.Text?.Length ?? 0;
      Script.set_OnError(get_OnError());
      // Each ExecuteNext call runs one statement and returns false when none remain. Errors are
      // reported through the handler copied from OnError.
      while (Script.ExecuteNext()) {
        if (FOnRestoreProgress is not null && commandSQLLength > 0) {
          FOnRestoreProgress(this, (int)Borland.Delphi.Units.System.__nc995c433d07adee8dfab3c3e((double)Script.StartPos / commandSQLLength * 100d));
        }
      }
    } finally {
      Script.Free();
    }
  }
  
  public void RestoreFromStream(TStream Stream) {
    TDAScript Script = CreateScript();
    try {
      // The stream size is read before the script opens the stream and is used as the progress
      // denominator. An empty stream reports no progress.
      long size1 = Stream.Size;
      Script.Connection = Connection;
      Script.Debug = Debug;
      Script.set_OnError(get_OnError());
      // Open and Close are paired in try/finally, so the script's hold on the stream is released
      // before the script itself is freed.
      TDAScriptUtils.Open(TDAScriptUtils.en.mu, Script, Stream);
      try {
        while (Script.ExecuteNext()) {
          if (FOnRestoreProgress is not null && size1 > 0L) {
            FOnRestoreProgress(this, (int)Borland.Delphi.Units.System.__nc995c433d07adee8dfab3c3e((double)Script.StartPos / (double)size1 * 100d));
          }
        }
      } finally {
        TDAScriptUtils.Close(TDAScriptUtils.en.mu, Script);
      }
    } finally {
      Script.Free();
    }
  }
  
  public void RestoreFromFile(string FileName) {
    // Opened read-only with writes denied to others, so the file cannot change while it is being
    // replayed.
    TFileStream Stream = new TFileStream(FileName, (ushort)(Borland.Vcl.Units.SysUtils.fmOpenRead | Borland.Vcl.Units.SysUtils.fmShareDenyWrite));
    try {
      RestoreFromStream(Stream);
    } finally {
      Stream.Free();
    }
  }
  
  [Browsable(false)]
  public TCustomDAConnection Connection {
    get {
      return FConnection;
    }
    set {
      SetConnection(value);
    }
  }
  
  [Browsable(false)]
  public TDADumpOptions Options {
    get {
      return FOptions;
    }
    set {
      SetOptions(value);
    }
  }
  
  [Browsable(true)]
  public string TableNames {
    get {
      return GetTableNames();
    }
    set {
      SetTableNames(value);
    }
  }
  
  [Browsable(true)]
  public TStrings SQL {
    get {
      return FSQL;
    }
    set {
      SetSQL(value);
    }
  }
  
  [DefaultValue((short)0)]
  [Browsable(true)]
  public bool Debug {
    get {
      return FDebug;
    }
    set {
      FDebug = value;
    }
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public TDABackupProgressEvent get_OnBackupProgress() {
    return FOnBackupProgress;
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public void set_OnBackupProgress(TDABackupProgressEvent Value) {
    FOnBackupProgress = Value;
  }
  
  /// <summary>
  /// Holds at most one handler. Add replaces any previous handler, and remove clears the field only
  /// when the given handler is the current one.
  /// </summary>
  public event TDABackupProgressEvent OnBackupProgress {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add {
      set_OnBackupProgress(value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove {
      if (get_OnBackupProgress() == value) {
        set_OnBackupProgress(null);
      }
    }
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public TDARestoreProgressEvent get_OnRestoreProgress() {
    return FOnRestoreProgress;
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public void set_OnRestoreProgress(TDARestoreProgressEvent Value) {
    FOnRestoreProgress = Value;
  }
  
  /// <summary>
  /// Same single-handler rule as OnBackupProgress. Restore and RestoreFromStream call it only when
  /// it is set and the total length is positive.
  /// </summary>
  public event TDARestoreProgressEvent OnRestoreProgress {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add {
      set_OnRestoreProgress(value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove {
      if (get_OnRestoreProgress() == value) {
        set_OnRestoreProgress(null);
      }
    }
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public TOnErrorEvent get_OnError() {
    return FOnError;
  }
  
  [MethodImpl(MethodImplOptions.Synchronized)]
  public void set_OnError(TOnErrorEvent Value) {
    FOnError = Value;
  }
  
  /// <summary>
  /// Single-handler event whose current value is copied onto the script at the start of each
  /// restore. Changing it mid-restore does not affect a script that is already running.
  /// </summary>
  public event TOnErrorEvent OnError {
    [MethodImpl(MethodImplOptions.Synchronized)]
    add {
      set_OnError(value);
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    remove {
      if (get_OnError() == value) {
        set_OnError(null);
      }
    }
  }
  
  [return: TComponentName()]
  protected internal string GetName() {
    return TComponentHelper.GetName((Component)this);
  }
  
  [return: TComponentName()]
  public string get_Name() {
    return GetName();
  }
  
  protected internal virtual void SetName([TComponentName()] string NewName) {
    TComponentHelper.SetName((Component)this, NewName);
  }
  
  void __n540d45434920155a96117943.SetName(string NewName) {
    SetName(NewName);
  }
  
  public void set_Name([TComponentName()] string NewName) {
    SetName(NewName);
  }
  
  public bool stored_Name() {
    return TComponentHelper.stored_Name((Component)this);
  }
  
  [return: Variant()]
  protected internal object GetTag() {
    return TComponentHelper.GetTag((Component)this);
  }
  
  [Variant()]
  [Browsable(true)]
  public object Tag {
    [return: Variant()]
    get {
      return GetTag();
    }
    [param: Variant()]
    set {
      SetTag(value);
    }
  }
  
  protected internal void SetTag([Variant()] object Value) {
    TComponentHelper.SetTag((Component)this, Value);
  }
  
  protected internal void ChangeName([TComponentName()] string NewName) {
    TComponentHelper.ChangeName((Component)this, NewName);
  }
  
  protected internal virtual void DefineProperties(TFiler Filer) {
    TComponentHelper.DefineProperties((Component)this, Filer);
  }
  
  void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) {
    DefineProperties(Filer);
  }
  
  protected internal virtual void GetChildren(TGetChildProc Proc, Component Root) {
    TComponentHelper.GetChildren((Component)this, Proc, Root);
  }
  
  void __n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root) {
    GetChildren(Proc, Root);
  }
  
  protected internal virtual Component GetChildOwner() {
    return TComponentHelper.GetChildOwner((Component)this);
  }
  
  Component __n540d45434920155a96117943.GetChildOwner() {
    return GetChildOwner();
  }
  
  protected internal virtual Component GetChildParent() {
    return TComponentHelper.GetChildParent((Component)this);
  }
  
  Component __n540d45434920155a96117943.GetChildParent() {
    return GetChildParent();
  }
  
  protected internal virtual MarshalByRefObject GetOwner() {
    return TComponentHelper.GetOwner((Component)this);
  }
  
  MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner() {
    return GetOwner();
  }
  
  protected internal TComponentSite GetSiteObject() {
    return TComponentHelper.GetSiteObject((Component)this);
  }
  
  protected internal void HandleDisposed(object Sender, EventArgs Args) {
    TComponentHelper.HandleDisposed((Component)this, Sender, Args);
  }
  
  protected internal virtual void PaletteCreated() {
    TComponentHelper.PaletteCreated((Component)this);
  }
  
  void __n540d45434920155a96117943.PaletteCreated() {
    PaletteCreated();
  }
  
  protected internal virtual void ReadState(TReader Reader) {
    TComponentHelper.ReadState((Component)this, Reader);
  }
  
  void __n540d45434920155a96117943.ReadState(TReader Reader) {
    ReadState(Reader);
  }
  
  protected internal void SetAncestor(bool Value) {
    TComponentHelper.SetAncestor((Component)this, Value);
  }
  
  protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren) {
    TComponentHelper.SetDesigning((Component)this, Value, SetChildren);
  }
  
  protected internal void SetInline(bool Value) {
    TComponentHelper.SetInline((Component)this, Value);
  }
  
  protected internal void SetDesignInstance(bool Value) {
    TComponentHelper.SetDesignInstance((Component)this, Value);
  }
  
  protected internal virtual void SetChildOrder(Component Child, int Order) {
    TComponentHelper.SetChildOrder((Component)this, Child, Order);
  }
  
  void __n540d45434920155a96117943.SetChildOrder(Component Child, int Order) {
    SetChildOrder(Child, Order);
  }
  
  protected internal virtual void Updating() {
    TComponentHelper.Updating((Component)this);
  }
  
  void __n540d45434920155a96117943.Updating() {
    Updating();
  }
  
  protected internal virtual void Updated() {
    TComponentHelper.Updated((Component)this);
  }
  
  void __n540d45434920155a96117943.Updated() {
    Updated();
  }
  
  protected internal virtual void ValidateRename(Component AComponent, string CurName, string NewName) {
    TComponentHelper.ValidateRename((Component)this, AComponent, CurName, NewName);
  }
  
  void __n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName) {
    ValidateRename(AComponent, CurName, NewName);
  }
  
  protected internal virtual void ValidateContainer(Component AComponent) {
    TComponentHelper.ValidateContainer((Component)this, AComponent);
  }
  
  void __n540d45434920155a96117943.ValidateContainer(Component AComponent) {
    ValidateContainer(AComponent);
  }
  
  protected internal virtual void ValidateInsert(Component AComponent) {
    TComponentHelper.ValidateInsert((Component)this, AComponent);
  }
  
  void __n540d45434920155a96117943.ValidateInsert(Component AComponent) {
    ValidateInsert(AComponent);
  }
  
  protected internal virtual void WriteState(TWriter Writer) {
    TComponentHelper.WriteState((Component)this, Writer);
  }
  
  void __n540d45434920155a96117943.WriteState(TWriter Writer) {
    WriteState(Writer);
  }
  
  public void DestroyComponents() {
    TComponentHelper.DestroyComponents((Component)this);
  }
  
  public void Destroying() {
    TComponentHelper.Destroying((Component)this);
  }
  
  public virtual bool ExecuteAction(TBasicAction Action) {
    return TComponentHelper.ExecuteAction((Component)this, Action);
  }
  
  public Component FindComponent(string AName) {
    return TComponentHelper.FindComponent((Component)this, AName);
  }
  
  public void FreeNotification(Component AComponent) {
    TComponentHelper.FreeNotification((Component)this, AComponent);
  }
  
  public void RemoveFreeNotification(Component AComponent) {
    TComponentHelper.RemoveFreeNotification((Component)this, AComponent);
  }
  
  public TComponentEnumerator GetEnumerator() {
    return TComponentHelper.GetEnumerator((Component)this);
  }
  
  public virtual Component GetParentComponent() {
    return TComponentHelper.GetParentComponent((Component)this);
  }
  
  public virtual string GetNamePath() {
    return TComponentHelper.GetNamePath((Component)this);
  }
  
  public virtual bool HasParent() {
    return TComponentHelper.HasParent((Component)this);
  }
  
  public void InsertComponent(Component AComponent) {
    TComponentHelper.InsertComponent((Component)this, AComponent);
  }
  
  public void RemoveComponent(Component AComponent) {
    TComponentHelper.RemoveComponent((Component)this, AComponent);
  }
  
  public virtual void SetParentComponent(Component Value) {
    TComponentHelper.SetParentComponent((Component)this, Value);
  }
  
  public void SetSubComponent(bool IsSubComponent) {
    TComponentHelper.SetSubComponent((Component)this, IsSubComponent);
  }
  
  public virtual bool UpdateAction(TBasicAction Action) {
    return TComponentHelper.UpdateAction((Component)this, Action);
  }
  
  public bool IsImplementorOf([IInterface()] object I) {
    return TComponentHelper.IsImplementorOf((Component)this, I);
  }
  
  public bool ReferenceInterface([IInterface()] object I, TOperation Operation) {
    return TComponentHelper.ReferenceInterface((Component)this, I, Operation);
  }
  
  public static void ChangeComponentName(Component Instance, string NewName) {
    TComponentHelper.ChangeComponentName(Instance, NewName);
  }
  
  public static void SetComponentParent(Component Instance, Component Parent) {
    TComponentHelper.SetComponentParent(Instance, Parent);
  }
  
  public virtual void Assign(MarshalByRefObject Source) {
    TPersistentHelper.Assign((MarshalByRefObject)this, Source);
  }
  
  public virtual IDesignerNotify GetRootDesigner() {
    return TPersistentHelper.GetRootDesigner((MarshalByRefObject)this);
  }
  
  public void Free() {
    TObjectHelper.Free(this);
  }
  
  [return: TAliasTypeAttribute(typeof(__na21253d601aa31a4612b438b))]
  public __na21253d601aa31a4612b438b ClassType() {
    return TObjectHelper.ClassType(this);
  }
  
  [TMethodAttribute(4u)]
  public static string ClassName(TDADumpClass Self) {
    return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
  }
  
  [TMethodAttribute(4u)]
  public static bool ClassNameIs(TDADumpClass Self, string Name) {
    return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
  }
  
  [TMethodAttribute(4u)]
  [return: TAliasTypeAttribute(typeof(__na21253d601aa31a4612b438b))]
  public static __na21253d601aa31a4612b438b ClassParent(TDADumpClass Self) {
    return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
  }
  
  [TMethodAttribute(4u)]
  public static Type ClassInfo(TDADumpClass Self) {
    return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
  }
  
  [TMethodAttribute(4u)]
  public static bool InheritsFrom(TDADumpClass Self, __na21253d601aa31a4612b438b AClass) {
    return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
  }
  
  [TMethodAttribute(4u)]
  public static MemberInfo MethodAddress(TDADumpClass Self, string AName) {
    return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
  }
  
  [TMethodAttribute(4u)]
  public static string MethodName(TDADumpClass Self, MemberInfo ACode) {
    return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
  }
  
  public object FieldAddress(string AName) {
    return TObjectHelper.FieldAddress(this, AName);
  }
  
  public void Dispatch(ref object Message) {
    TObjectHelper.Dispatch(this, ref Message);
  }
  
  [CLSCompliant(false)]
  [ComVisible(false)]
  public partial class TDADumpClass : __na21253d601aa31a4612b438b {
    
    public TDADumpClass() : base() {
      FInstanceTypeHandle = typeof(TDADump).TypeHandle;
    }
    
    /// <summary>
    /// Creates the shared prototype metaclass instance and then forces the TDADump static
    /// constructor, so both are initialised together on first use.
    /// </summary>
    static TDADumpClass() {
      Prototype = new TDADump.TDADumpClass();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDADump).TypeHandle);
    }
    
    /// <summary>
    /// Returns null at this level rather than constructing a component.
    /// </summary>
    public virtual object CreateInstance(Component Owner) {
      return null;
    }
    
    protected internal virtual void UpdateRegistry(bool Register, string ClassID, string ProgID) {
      TComponentHelper.UpdateRegistry((__na21253d601aa31a4612b438b)this, Register, ClassID, ProgID);
    }
  }
}
}
