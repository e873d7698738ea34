/*
 * Groups several TOraSession components into one transaction object and drives it through an
 * internal TOCITransaction (FITransaction). Sessions are kept in FSessionsList with a parallel
 * FBranchQualifiers array. StartTransaction hands each session's connection and qualifier to
 * FITransaction, starts it, then takes over each session's connection and auto-commit. Commit,
 * Rollback and Detach end it and give connection and auto-commit back. Property setters push their
 * value to FITransaction before caching it, and the rest of the class forwards component,
 * persistence and class-reference members to the Borland.Vcl and Borland.Delphi helper classes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using JallaRel.Odac.Units;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.Odac {
#pragma warning disable 1591
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.OraTransaction")]
  public partial class TOraTransaction : System.ComponentModel.Component, IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e {
    /// <summary>
    /// Returns the value held in TOraSQLMonitor.eu.oe; DoError uses it as the monitor class when it
    /// reports an error.
    /// </summary>
    [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
    internal Borland.Delphi.__na21253d601aa31a4612b438b SQLMonitorClass() {
      __na21253d601aa31a4612b438b Result = TOraSQLMonitor.eu.oe;
      return Result;
    }
    
    /// <summary>
    /// Error callback that the constructor hands to FITransaction. The error goes to the SQL
    /// monitor first and only then to the user's OnError handler, which may change Fail by
    /// reference. If the monitor-class cast with as fails, DBError receives null.
    /// </summary>
    internal void DoError(EOraError E, ref bool Fail) {
      JallaRel.Dac.TCustomDASQLMonitor.DBError(SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.__n9dce901959942ea2cc607288, E);
      if (FOnError != null)
        FOnError(this, E, ref Fail);
    }
    
    /// <summary>
    /// Reads the live state from FITransaction; no active flag is cached in this class.
    /// </summary>
    internal bool GetActive()
        {
      bool Result = FITransaction.Active;
      return Result;
    }
    
    /// <summary>
    /// Returns the session at Index in insertion order; the as cast yields null if the stored item
    /// is not a TOraSession.
    /// </summary>
    internal TOraSession GetSession(int Index) {
      TOraSession Result = FSessionsList.get_Items(Index) as TOraSession;
      return Result;
    }
    
    internal int GetSessionsCount()
        {
      int Result = FSessionsList.Count;
      return Result;
    }
    
    /// <summary>
    /// Works from the cached FTransactionId, not from FITransaction. The array goes through the
    /// runtime routine with start 0 and its full length (0 when null), and the result is cast to
    /// byte[].
    /// </summary>
    internal byte[] GetTransactionId() {
      byte[] Result = Borland.Delphi.Units.System.__n3a8482493ccbe8810db9bb43(FTransactionId, typeof(byte).TypeHandle, 0, (FTransactionId != null) ? FTransactionId.Length : 0) as byte[];
      return Result;
    }
    
    /// <summary>
    /// FITransaction receives the value before the field is cached, so if that call throws, the
    /// getter keeps returning the old id.
    /// </summary>
    internal void SetTransactionId(byte[] Value) {
      FITransaction.SetTransactionId(Value);
      FTransactionId = Borland.Delphi.Units.System.__n3a8482493ccbe8810db9bb43(Value, typeof(byte).TypeHandle, 0, (Value != null) ? Value.Length : 0) as byte[];
    }
    
    /// <summary>
    /// Index matches the session's index in FSessionsList, because AddSession and RemoveSession
    /// keep both collections the same length. An index outside the array throws the usual array
    /// index exception.
    /// </summary>
    internal byte[] GetBranchQualifier(int Index) {
      byte[] Result = Borland.Delphi.Units.System.__n3a8482493ccbe8810db9bb43(FBranchQualifiers[Index], typeof(byte).TypeHandle, 0, (FBranchQualifiers[Index] != null) ? FBranchQualifiers[Index].Length : 0) as byte[];
      return Result;
    }
    
    /// <summary>
    /// Each of these setters uses the same pattern: push the value to FITransaction under a fixed
    /// property number, then cache it in the field the property getter returns. If SetProp throws,
    /// the cached value is left unchanged.
    /// </summary>
    internal void SetTransactionName(string Value) {
      FITransaction.SetProp(88, Borland.Vcl.VariantHelper.op_Implicit(Value));
      FTransactionName = Value;
    }
    
    internal void SetGlobalCoordinator(TGlobalCoordinator Value) {
      FITransaction.SetProp(87, Value);
      FGlobalCoordinator = Value;
    }
    
    internal void SetIsolationLevel(TOraIsolationLevel Value) {
      FITransaction.SetProp(89, Value);
      FIsolationLevel = Value;
    }
    
    internal void SetInactiveTimeOut(int Value) {
      FITransaction.SetProp(85, Borland.Vcl.VariantHelper.op_Implicit(Value));
      FInactiveTimeOut = Value;
    }
    
    internal void SetResumeTimeOut(int Value) {
      FITransaction.SetProp(86, Borland.Vcl.VariantHelper.op_Implicit(Value));
      FResumeTimeOut = Value;
    }
    
    /// <summary>
    /// Does nothing when the value is the current default. Otherwise the old default loses its free
    /// notification and is removed from the session list before the new one is added and
    /// registered. AddSession and RemoveSession both call CheckState(false) first, so
    /// FITransaction's state check applies to this change too.
    /// </summary>
    internal void SetDefaultSession(TOraSession Value) {
      if (!object.Equals(Value, FDefaultSession))
      {
        if (FDefaultSession != null)
        {
          FDefaultSession.RemoveFreeNotification(this);
          RemoveSession(FDefaultSession);
        }
        FDefaultSession = Value;
        if (FDefaultSession != null)
        {
          AddSession(Value);
          FDefaultSession.FreeNotification(this);
        }
      }
    }
    
    internal void SetDefaultCloseAction(TOraTransactionAction Value) {
      FITransaction.SetProp(90, Value);
      FDefaultCloseAction = Value;
    }
    
    /// <summary>
    /// Runs the standard streaming Loaded first, then clears the FDesignCreate flag that the
    /// constructor set.
    /// </summary>
    protected internal virtual void Loaded() {
      Borland.Vcl.TComponentHelper.Loaded(this);
      FDesignCreate = false;
    }
    /// <summary>
    /// Explicit interface members such as this one forward to the protected virtual method, so an
    /// override in a subclass is still reached through the interface.
    /// </summary>
    void Borland.Vcl.__n540d45434920155a96117943.Loaded() {
      Loaded();
    }
    /// <summary>
    /// When the default session is being freed, assigning null goes through SetDefaultSession,
    /// which also removes it from the session list. The base notification runs afterwards.
    /// </summary>
    protected internal virtual void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation) {
      if ((Operation == Borland.Vcl.TOperation.opRemove) && object.Equals((object) AComponent, (object) DefaultSession))
        DefaultSession = null;
      Borland.Vcl.TComponentHelper.Notification(this, AComponent, Operation);
    }
    void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation) {
      Notification(AComponent, Operation);
    }
    /// <summary>
    /// Creates the internal transaction; the constructor calls it before wiring the error callback,
    /// which needs FITransaction to exist.
    /// </summary>
    protected internal void CreateITransaction() {
      FITransaction = new TOCITransaction();
    }
    
    /// <summary>
    /// A null Value makes the code pass an "Assertion failure" message to a runtime routine before
    /// the assignment.
    /// </summary>
    protected internal void SetITransaction(TOCITransaction Value) {
      if (Value == null)
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraTransaction.pas", 300);
      FITransaction = Value;
    }
    
    /// <summary>
    /// Order matters here: component setup, then the session list, then FITransaction, then its
    /// error callback to DoError. FDesignCreate records bit 16 of the component state at creation
    /// time, and Loaded clears it later.
    /// </summary>
    public TOraTransaction(System.ComponentModel.Component Owner) {
      Borland.Vcl.TComponentHelper.Create(this, Owner);
      FSessionsList = new TDAList();
      CreateITransaction();
      FITransaction.set_OnError(new TErrorProc(DoError));
      FDesignCreate = (((int) Borland.Vcl.TComponentHelper.get_ComponentState(this) & 16) != 0);
    }
    
    /// <summary>
    /// The Disposed_ flag makes repeat calls do nothing. FITransaction and the session list are
    /// freed before base disposal.
    /// </summary>
    public virtual void Dispose() {
      if (!Disposed_)
      {
        FITransaction.Free();
        FSessionsList.Free();
        base.Dispose();
        Disposed_ = true;
      }
    }
    
    /// <summary>
    /// FITransaction's state check runs before anything changes. A session already in the list is
    /// ignored, and its stored qualifier is not replaced. A new session goes to the end of the
    /// list, and the qualifier array grows to the new count. For example, with two sessions the
    /// array grows to length 3 and the qualifier goes in slot 2.
    /// </summary>
    public void AddSession(TOraSession Session, byte[] BranchQualifier) {
      FITransaction.CheckState(false);
      if (FSessionsList.IndexOf(Session) == -1)
      {
        FSessionsList.Add(Session);
        System.Array.Resize(ref FBranchQualifiers, FSessionsList.Count);
        FBranchQualifiers[FBranchQualifiers.Length - 1] = Borland.Delphi.Units.System.__n3a8482493ccbe8810db9bb43(BranchQualifier, typeof(byte).TypeHandle, 0, (BranchQualifier != null) ? BranchQualifier.Length : 0) as byte[];
      }
    }
    
    /// <summary>
    /// Adds the session with a null branch qualifier.
    /// </summary>
    public void AddSession(TOraSession Session) {
      AddSession(Session, null);
    }
    
    /// <summary>
    /// Remove returns the removed index, or a negative value if the session was absent, in which
    /// case nothing else happens. Later qualifiers are shifted down one slot and the array is
    /// shrunk to match the list. For example, [A,B,C] with index 0 removed becomes [B,C,C] after
    /// the copy and [B,C] after the resize. A session at the last index needs no copy. The
    /// session's connection, when it has one, is also removed from FITransaction.
    /// </summary>
    public void RemoveSession(TOraSession Session) {
      FITransaction.CheckState(false);
      int Index = FSessionsList.Remove(Session);
      if (Index >= 0)
      {
        TOCIConnection TempIConnection;
        if ((FBranchQualifiers != null) && (Index < FBranchQualifiers.Length - 1))
          System.Array.Copy(FBranchQualifiers, Index + 1, FBranchQualifiers, Index, FBranchQualifiers.Length - Index - 1);
        System.Array.Resize(ref FBranchQualifiers, FSessionsList.Count);
        // The field is cleared directly rather than through SetDefaultSession.
        if (object.Equals(Session, FDefaultSession))
          FDefaultSession = null;
        TempIConnection = TOraUtils.GetIConnection(TOraUtils.em.nw, Session);
        if (TempIConnection != null)
          FITransaction.RemoveConnection(TempIConnection);
      }
    }
    
    public void ClearSessions() {
      // Always removes item 0; each RemoveSession shrinks the list by one, so the loop ends once
      // the list is empty.
      while (FSessionsList.Count > 0)
        RemoveSession(FSessionsList.get_Items(0) as TOraSession);
    }
    
    /// <summary>
    /// Fails when no sessions have been added, and on the first session found not connected. Each
    /// session's connection is registered with FITransaction along with the qualifier at the same
    /// index. Only after FITransaction starts does each session get InternalConnect and
    /// SuppressAutoCommit. Commit, Rollback and Detach undo those two steps in reverse order.
    /// Resume passes true for Resume.
    /// </summary>
    public void StartTransaction([DefaultParameterValue(false)] bool Resume)
        {
      FITransaction.CheckState(false);
      if (FSessionsList.Count == 0)
        throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SNoSessionsInTransaction"));
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++) {
        TOraSession TempSession = FSessionsList.get_Items(I) as TOraSession;
        if (!TempSession.Connected)
          throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(OraConsts), "JallaRel.Odac.OraConsts:SSessionInTransactionNotConnected"));
        FITransaction.AddConnection(TOraUtils.GetIConnection(TOraUtils.em.nw, TempSession), FBranchQualifiers[I]);
      }
      FITransaction.StartTransaction(Resume);
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++) {
        TDBAccessUtils.InternalConnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
        TDBAccessUtils.SuppressAutoCommit(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
      }
    }
    
    /// <summary>
    /// Detaches FITransaction, then gives every session back its auto-commit and undoes the
    /// InternalConnect that StartTransaction made.
    /// </summary>
    public void Detach() {
      FITransaction.Detach();
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++) {
        TDBAccessUtils.RestoreAutoCommit(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
      }
    }
    
    /// <summary>
    /// Same path as StartTransaction, with true passed for Resume.
    /// </summary>
    public void Resume() {
      StartTransaction(true);
    }
    
    /// <summary>
    /// Commits through FITransaction first; if that throws, the sessions keep auto-commit
    /// suppressed and stay internally connected.
    /// </summary>
    public void Commit() {
      FITransaction.Commit();
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++) {
        TDBAccessUtils.RestoreAutoCommit(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
      }
    }
    
    /// <summary>
    /// Same sequence as Commit, but with Rollback on FITransaction.
    /// </summary>
    public void Rollback() {
      FITransaction.Rollback();
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++) {
        TDBAccessUtils.RestoreAutoCommit(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FSessionsList.get_Items(I) as TCustomDAConnection);
      }
    }
    
    /// <summary>
    /// Passes true to CheckState, where the session-management methods pass false. It then sets the
    /// savepoint of the same name on every session in list order.
    /// </summary>
    public void Savepoint(string Savepoint)
        {
      FITransaction.CheckState(true);
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++)
        (FSessionsList.get_Items(I) as TOraSession).Savepoint(Savepoint);
    }
    
    /// <summary>
    /// Rolls every session back to the named savepoint after the same CheckState(true) check that
    /// Savepoint uses.
    /// </summary>
    public void RollbackToSavepoint(string Savepoint)
        {
      FITransaction.CheckState(true);
      for (int I = 0, Last = FSessionsList.Count - 1; I <= Last; I++)
        (FSessionsList.get_Items(I) as TOraSession).RollbackToSavepoint(Savepoint);
    }
    
    [Browsable(false)]
    public bool Active {
      get { return GetActive(); }
    }
    
    /// <summary>
    /// Read-only indexer, exposed under the name Sessions, over FSessionsList; the index range is 0
    /// to SessionsCount - 1.
    /// </summary>
    [IndexerNameAttribute("Sessions")]
    [Browsable(false)]
    public TOraSession this[int Index] {
      get { return GetSession(Index); }
    }
    
    [Browsable(false)]
    public int SessionsCount {
      get { return GetSessionsCount(); }
    }
    
    [Browsable(false)]
    public byte[] TransactionId {
      get { return GetTransactionId(); }
      set { SetTransactionId(value); }
    }
    
    [SpecialName]
    public byte[] get_BranchQualifiers(int Index) {
      byte[] Result = GetBranchQualifier(Index);
      return Result;
    }
    
    /// <summary>
    /// The getters of these properties return the cached field; the setters go through the Set
    /// methods above so that FITransaction stays in step.
    /// </summary>
    [Browsable(true)]
    public string TransactionName {
      get { return FTransactionName; }
      set { SetTransactionName(value); }
    }
    
    [DefaultValueAttribute((short) 0)]
    [Browsable(true)]
    public TGlobalCoordinator GlobalCoordinator {
      get { return FGlobalCoordinator; }
      set { SetGlobalCoordinator(value); }
    }
    
    [Browsable(true)]
    [DefaultValueAttribute((short) 0)]
    public TOraIsolationLevel IsolationLevel {
      get { return FIsolationLevel; }
      set { SetIsolationLevel(value); }
    }
    
    [DefaultValueAttribute(0)]
    [Browsable(true)]
    public int InactiveTimeOut {
      get { return FInactiveTimeOut; }
      set { SetInactiveTimeOut(value); }
    }
    
    [DefaultValueAttribute(0)]
    [Browsable(true)]
    public int ResumeTimeOut {
      get { return FResumeTimeOut; }
      set { SetResumeTimeOut(value); }
    }
    
    /// <summary>
    /// The session that SetDefaultSession keeps in the list and watches for freeing.
    /// </summary>
    [Browsable(true)]
    public TOraSession DefaultSession {
      get { return FDefaultSession; }
      set { SetDefaultSession(value); }
    }
    
    [DefaultValueAttribute((short) 0)]
    [Browsable(true)]
    public TOraTransactionAction DefaultCloseAction {
      get { return FDefaultCloseAction; }
      set { SetDefaultCloseAction(value); }
    }
    
    /// <summary>
    /// Both accessors are synchronized on the instance. The event holds a single handler, not a
    /// multicast list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TOraTransactionError get_OnError() {
      TOraTransactionError Result = FOnError;
      return Result;
    }
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnError(TOraTransactionError Value) {
      FOnError = Value;
    }
    
    /// <summary>
    /// Adding a handler replaces any existing one. Removing clears the handler only when the same
    /// delegate instance is currently stored.
    /// </summary>
    public event TOraTransactionError OnError {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { set_OnError(value); }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        if (object.ReferenceEquals(get_OnError(), value))
          set_OnError(null);
      }
    }
    
    [return: Borland.Vcl.TComponentName]
    protected internal string GetName() {
      return Borland.Vcl.TComponentHelper.GetName(this);
    }
    
    [SpecialName]
    [return: Borland.Vcl.TComponentName]
    public string get_Name()
        {
      string Result = GetName();
      return Result;
    }
    
    protected internal virtual void SetName([Borland.Vcl.TComponentName] string NewName) {
      Borland.Vcl.TComponentHelper.SetName(this, NewName);
    }
    void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName) {
      SetName(NewName);
    }
    [SpecialName]public void set_Name([Borland.Vcl.TComponentName] string NewName) {
      SetName(NewName);
    }
    /// <summary>
    /// Delegates to TComponentHelper to decide whether Name is written when the component is
    /// streamed.
    /// </summary>
    public bool stored_Name() {
      bool Result = Borland.Vcl.TComponentHelper.stored_Name(this);
      return Result;
    }
    
    [return: Borland.Vcl.Variant]
    protected internal object GetTag() {
      object Result = Borland.Vcl.TComponentHelper.GetTag(this);
      return Result;
    }
    /// <summary>
    /// Tag is a variant-typed object; reads and writes go through TComponentHelper rather than a
    /// field in this class.
    /// </summary>
    [Borland.Vcl.Variant]
    [Browsable(true)]
    public object Tag {
      get { return GetTag(); }
      set { SetTag(value); }
    }
    
    protected internal void SetTag([Borland.Vcl.Variant] object Value) {
      Borland.Vcl.TComponentHelper.SetTag(this, Value);
    }
    
    protected internal void ChangeName([Borland.Vcl.TComponentName] string NewName) {
      Borland.Vcl.TComponentHelper.ChangeName(this, NewName);
    }
    
    protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer) {
      Borland.Vcl.TComponentHelper.DefineProperties(this, Filer);
    }
    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer) {
      DefineProperties(Filer);
    }
    protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root) {
      Borland.Vcl.TComponentHelper.GetChildren(this, Proc, Root);
    }
    void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root) {
      GetChildren(Proc, Root);
    }
    protected internal virtual System.ComponentModel.Component GetChildOwner() {
      System.ComponentModel.Component Result = Borland.Vcl.TComponentHelper.GetChildOwner(this);
      return Result;
    }
    System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner() {
      System.ComponentModel.Component Result = GetChildOwner();
      return Result;
    }
    protected internal virtual System.ComponentModel.Component GetChildParent() {
      System.ComponentModel.Component Result = Borland.Vcl.TComponentHelper.GetChildParent(this);
      return Result;
    }
    System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent() {
      System.ComponentModel.Component Result = GetChildParent();
      return Result;
    }
    protected internal virtual MarshalByRefObject GetOwner() {
      MarshalByRefObject Result = Borland.Vcl.TComponentHelper.GetOwner(this);
      return Result;
    }
    MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner() {
      MarshalByRefObject Result = GetOwner();
      return Result;
    }
    protected internal Borland.Vcl.TComponentSite GetSiteObject() {
      Borland.Vcl.TComponentSite Result = Borland.Vcl.TComponentHelper.GetSiteObject(this);
      return Result;
    }
    
    protected internal void HandleDisposed(object Sender, System.EventArgs Args) {
      Borland.Vcl.TComponentHelper.HandleDisposed(this, Sender, Args);
    }
    
    protected internal virtual void PaletteCreated() {
      Borland.Vcl.TComponentHelper.PaletteCreated(this);
    }
    void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated() {
      PaletteCreated();
    }
    protected internal virtual void ReadState(Borland.Vcl.TReader Reader) {
      Borland.Vcl.TComponentHelper.ReadState(this, Reader);
    }
    void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader) {
      ReadState(Reader);
    }
    protected internal void SetAncestor(bool Value) {
      Borland.Vcl.TComponentHelper.SetAncestor(this, Value);
    }
    
    /// <summary>
    /// SetChildren defaults to true, so the designing flag is passed on to child components unless
    /// the caller says otherwise.
    /// </summary>
    protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren) {
      Borland.Vcl.TComponentHelper.SetDesigning(this, Value, SetChildren);
    }
    
    protected internal void SetInline(bool Value) {
      Borland.Vcl.TComponentHelper.SetInline(this, Value);
    }
    
    protected internal void SetDesignInstance(bool Value) {
      Borland.Vcl.TComponentHelper.SetDesignInstance(this, Value);
    }
    
    protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order) {
      Borland.Vcl.TComponentHelper.SetChildOrder(this, Child, Order);
    }
    void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, int Order) {
      SetChildOrder(Child, Order);
    }
    protected internal virtual void Updating() {
      Borland.Vcl.TComponentHelper.Updating(this);
    }
    void Borland.Vcl.__n540d45434920155a96117943.Updating() {
      Updating();
    }
    protected internal virtual void Updated() {
      Borland.Vcl.TComponentHelper.Updated(this);
    }
    void Borland.Vcl.__n540d45434920155a96117943.Updated() {
      Updated();
    }
    protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
        {
      Borland.Vcl.TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }
    void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName) {
      ValidateRename(AComponent, CurName, NewName);
    }
    protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.ValidateContainer(this, AComponent);
    }
    void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent) {
      ValidateContainer(AComponent);
    }
    protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.ValidateInsert(this, AComponent);
    }
    void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent) {
      ValidateInsert(AComponent);
    }
    protected internal virtual void WriteState(Borland.Vcl.TWriter Writer) {
      Borland.Vcl.TComponentHelper.WriteState(this, Writer);
    }
    void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer) {
      WriteState(Writer);
    }
    public void DestroyComponents() {
      Borland.Vcl.TComponentHelper.DestroyComponents(this);
    }
    
    public void Destroying() {
      Borland.Vcl.TComponentHelper.Destroying(this);
    }
    
    public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action) {
      bool Result = Borland.Vcl.TComponentHelper.ExecuteAction(this, Action);
      return Result;
    }
    
    public System.ComponentModel.Component FindComponent(string AName)
        {
      System.ComponentModel.Component Result = Borland.Vcl.TComponentHelper.FindComponent(this, AName);
      return Result;
    }
    
    /// <summary>
    /// The same mechanism SetDefaultSession uses, so that Notification is called when the watched
    /// component is freed.
    /// </summary>
    public void FreeNotification(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.FreeNotification(this, AComponent);
    }
    
    public void RemoveFreeNotification(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.RemoveFreeNotification(this, AComponent);
    }
    
    public Borland.Vcl.TComponentEnumerator GetEnumerator() {
      Borland.Vcl.TComponentEnumerator Result = Borland.Vcl.TComponentHelper.GetEnumerator(this);
      return Result;
    }
    
    public virtual System.ComponentModel.Component GetParentComponent() {
      System.ComponentModel.Component Result = Borland.Vcl.TComponentHelper.GetParentComponent(this);
      return Result;
    }
    
    public virtual string GetNamePath() {
      string Result = Borland.Vcl.TComponentHelper.GetNamePath(this);
      return Result;
    }
    
    public virtual bool HasParent() {
      bool Result = Borland.Vcl.TComponentHelper.HasParent(this);
      return Result;
    }
    
    public void InsertComponent(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.InsertComponent(this, AComponent);
    }
    
    public void RemoveComponent(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.RemoveComponent(this, AComponent);
    }
    
    public virtual void SetParentComponent(System.ComponentModel.Component Value) {
      Borland.Vcl.TComponentHelper.SetParentComponent(this, Value);
    }
    
    public void SetSubComponent(bool IsSubComponent) {
      Borland.Vcl.TComponentHelper.SetSubComponent(this, IsSubComponent);
    }
    
    public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action) {
      bool Result = Borland.Vcl.TComponentHelper.UpdateAction(this, Action);
      return Result;
    }
    
    public bool IsImplementorOf([Borland.Delphi.IInterface] object I)
        {
      bool Result = Borland.Vcl.TComponentHelper.IsImplementorOf(this, I);
      return Result;
    }
    
    public bool ReferenceInterface([Borland.Delphi.IInterface] object I, Borland.Vcl.TOperation Operation)
        {
      bool Result = Borland.Vcl.TComponentHelper.ReferenceInterface(this, I, Operation);
      return Result;
    }
    
    /// <summary>
    /// Static helpers that act on any component passed in, not on this instance.
    /// </summary>
    public static void ChangeComponentName(System.ComponentModel.Component Instance, string NewName)
        {
      Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
    }
    
    public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
        {
      Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
    }
    
    protected internal virtual void AssignTo(MarshalByRefObject Dest) {
      Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
    }
    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) {
      AssignTo(Dest);
    }
    /// <summary>
    /// Copying between persistent objects goes through TPersistentHelper; AssignTo above is the
    /// protected side of the same pair.
    /// </summary>
    public virtual void Assign(MarshalByRefObject Source) {
      Borland.Vcl.TPersistentHelper.Assign(this, Source);
    }
    
    public virtual Borland.Vcl.IDesignerNotify GetRootDesigner() {
      Borland.Vcl.IDesignerNotify Result = Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
      return Result;
    }
    
    /// <summary>
    /// Frees through TObjectHelper; Dispose is what releases FITransaction and the session list.
    /// </summary>
    public void Free() {
      Borland.Delphi.TObjectHelper.Free(this);
    }
    
    [return: Borland.Delphi.TAliasTypeAttribute(typeof(__na21253d601aa31a4612b438b))]
    public Borland.Delphi.__na21253d601aa31a4612b438b ClassType() {
      return Borland.Delphi.TObjectHelper.ClassType(this);
    }
    
    /// <summary>
    /// Class-reference type for TOraTransaction. Its constructor records the instance type handle,
    /// and its factory method builds a TOraTransaction with the given owner.
    /// </summary>
    [CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaTOraTransaction : Borland.Delphi.__na21253d601aa31a4612b438b {
      public MetaTOraTransaction() {
        FInstanceTypeHandle = typeof(JallaRel.Odac.TOraTransaction).TypeHandle;
      }
      
      public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) {
        object Result = new JallaRel.Odac.TOraTransaction(Owner);
        return Result;
      }
      
      protected internal virtual void UpdateRegistry(bool Register, string ClassID, string ProgID)
          {
        Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }
      
      /// <summary>
      /// Creates the single pt instance and makes sure TOraTransaction's own static constructor has
      /// run.
      /// </summary>
      static MetaTOraTransaction() {
        pt = new global::JallaRel.Odac.TOraTransaction.MetaTOraTransaction();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.TOraTransaction).TypeHandle);
      }
    }
    
    /// <summary>
    /// The static class methods below take the class reference as Self and forward it to
    /// TObjectHelper.
    /// </summary>
    [Borland.Delphi.TMethodAttribute(4)]
    public static string ClassName(TOraTransaction.MetaTOraTransaction Self) {
      string Result = Borland.Delphi.TObjectHelper.ClassName(Self);
      return Result;
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    public static bool ClassNameIs(TOraTransaction.MetaTOraTransaction Self, string Name)
        {
      bool Result = Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
      return Result;
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    [return: Borland.Delphi.TAliasTypeAttribute(typeof(__na21253d601aa31a4612b438b))]
    public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TOraTransaction.MetaTOraTransaction Self) {
      return Borland.Delphi.TObjectHelper.ClassParent(Self);
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    public static System.Type ClassInfo(TOraTransaction.MetaTOraTransaction Self) {
      System.Type Result = Borland.Delphi.TObjectHelper.ClassInfo(Self);
      return Result;
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    public static bool InheritsFrom(TOraTransaction.MetaTOraTransaction Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
        {
      bool Result = Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
      return Result;
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    public static System.Reflection.MemberInfo MethodAddress(TOraTransaction.MetaTOraTransaction Self, string AName)
        {
      System.Reflection.MemberInfo Result = Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
      return Result;
    }
    
    [Borland.Delphi.TMethodAttribute(4)]
    public static string MethodName(TOraTransaction.MetaTOraTransaction Self, System.Reflection.MemberInfo ACode)
        {
      string Result = Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
      return Result;
    }
    
    /// <summary>
    /// Instance-level lookup and message dispatch through TObjectHelper.
    /// </summary>
    public object FieldAddress(string AName)
        {
      object Result = Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
      return Result;
    }
    
    public void Dispatch(ref object Message) {
      Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
    }
    
    /// <summary>
    /// Forces the class constructor of the OraTransaction unit type to run before this class is
    /// used.
    /// </summary>
    static TOraTransaction() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraTransaction).TypeHandle);
    }
#pragma warning restore 1591
  }
}
