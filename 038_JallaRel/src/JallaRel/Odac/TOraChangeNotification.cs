/*
 * Wraps an Oracle change-notification handle (FIChangeNotification) as a component. Each setter
 * stores its value in a field and passes it to the handle through SetProp under a numeric property
 * code. The constructor routes the handle's callback into DoOnChange. DoOnChange raises the user
 * event and, for object-change events, pushes the table changes into the registered datasets.
 * Membership in a session's FChangeNotifications list follows the Session property. Work that
 * needs a connection is wrapped in BeginConnection/EndConnection, which resolve the session
 * through UsedConnection. Most remaining members forward to TComponentHelper, TPersistentHelper or
 * TObjectHelper.
 */
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Delphi.System;
using Borland;
using JallaRel.Dac;
using JallaRel.Odac;
using JallaRel.Odac.Units;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
#pragma warning disable 108,114,219,162
namespace JallaRel.Odac {

[TUnitName("JallaRel.Odac.Ora")]
public partial class TOraChangeNotification : Component, System.IDisposable, IComponentVirtuals, IPersistentVirtuals {

/// <summary>
/// Leaves the old session's list before joining the new one, so the component sits in at most one
/// session's FChangeNotifications. Passing the current session removes and re-adds it. Passing null
/// only detaches it.
/// </summary>
internal void SetSession( TOraSession Value ) { 
  if ( FSession != null )
    FSession.FChangeNotifications.Remove( this );

  FSession = Value;
  if ( Value != null )
    FSession.FChangeNotifications.Add( this );
}

/// <summary>
/// The field is written before SetProp, and the Enabled getter reads the field, not the handle.
/// </summary>
internal void SetEnabled( bool Value ) { 
  FEnabled = Value;
  FIChangeNotification.SetProp( 1035/* prEnabled */, Value ); 
}

/// <summary>
/// Same pattern as SetEnabled: the field feeds the getter, and SetProp carries the value to the
/// handle.
/// </summary>
internal void SetPersistent( bool Value ) { 
  FPersistent = Value;
  FIChangeNotification.SetProp( 1037/* prPersistent */, Value ); 
}

/// <summary>
/// TimeOut is passed through unchanged. Its units and range are whatever the handle accepts under
/// this property code.
/// </summary>
internal void SetTimeOut( int Value ) { 
  FTimeOut = Value; 
  FIChangeNotification.SetProp( 1036/* prTimeout */, Value ); 
}

/// <summary>
/// The flag set is cast to byte for SetProp. Only the low eight bits of the combined flags reach
/// the handle.
/// </summary>
internal void SetOperations( TChangeNotifyDMLOperations Value ) { 
  FOperations = Value; 
  FIChangeNotification.SetProp( 1038/* prOperations */, (byte)Value ); 
}

/// <summary>
/// Nothing is cached here, so every read of Active asks the handle for its current state.
/// </summary>
internal bool GetActive(  ) { 
  bool Result = FIChangeNotification.IsActive(  ); 
  return Result;
}

/// <summary>
/// The port is not stored on this component. It is read and written through Ora's static methods,
/// so it is not per instance.
/// </summary>
internal int GetPort(  ) { 
  int Result = Ora.GetSubscriptionPort(  ); 
  return Result;
}

internal void SetPort( int Value ) { 
  Ora.SetSubscriptionPort( Value );
}

/// <summary>
/// Picks a session in this order: the argument, then this component's Session, then Ora.DefSession
/// when Ora.UseDefSession is set. For example, RemoveRegistration(null) on a component whose
/// Session is S uses S. If both the argument and Session are null and UseDefSession is false, the
/// result is null.
/// </summary>
protected internal TOraSession UsedConnection( TOraSession Session ) {
  TOraSession Result = null;
  if ( Session != null )
    Result = Session;
  else if ( this.Session != null )
    Result = this.Session;
  else if ( Ora.UseDefSession )
    Result = Ora.DefSession;
  else
    Result = null;
  return Result;
}

/// <summary>
/// Raises a database error (SSessionNotDefined) when no session resolves, so InternalConnect never
/// gets null. UsedConnection is evaluated a second time for the connect call.
/// </summary>
protected internal void BeginConnection( TOraSession Session ) {
  if ( UsedConnection(Session) == null )
    Db.DatabaseError( Borland.Delphi.Units.System.LoadResString( typeof(OraConsts), "JallaRel.Odac.OraConsts:SSessionNotDefined" ), null ); 
  TDBAccessUtils.InternalConnect( TDBAccessUtils.dj.ld, UsedConnection(Session));
}

/// <summary>
/// Resolves the session the same way as BeginConnection so it disconnects the one that was
/// connected. It does no null check of its own and relies on being paired with a successful
/// BeginConnection.
/// </summary>
protected internal void EndConnection( TOraSession Session ) {
  TDBAccessUtils.InternalDisconnect( TDBAccessUtils.dj.ld, UsedConnection(Session));
}

/// <summary>
/// Runs as the handle's callback. The user handler is called first, then the datasets. Only
/// cneObjChange events reach the datasets.
/// </summary>
protected internal void DoOnChange( TChangeNotifyEventType NotifyType, TNotifyTableChanges TableChanges ) {
  if ( FOnChange != null ) 
    FOnChange( this, NotifyType, TableChanges );

  if ( NotifyType == TChangeNotifyEventType.cneObjChange ) {
    int I = 0;
    // The loop bound is taken once at loop entry. Each dataset applies the changes only while it
    // is open and its ReflectChangeNotify option is on.
    for( int stop = FDatasets.Count; I < stop; I++ ) {
      TOraDataSet DataSet = FDatasets.get_Items( I ) as TOraDataSet;
      if ( DataSet.Active && DataSet.Options.ReflectChangeNotify )
        DataSet.ReflectChanges( TableChanges );
    }
  }
}

/// <summary>
/// Protected accessor for FSession. Assigning goes through SetSession so the session lists stay in
/// step.
/// </summary>
protected internal TOraSession Session {
  get { 
    TOraSession Result = FSession; 
    return Result;
  }
  set{ SetSession(value); }
}

/// <summary>
/// The callback is wired right after the handle is created so that later notifications reach
/// DoOnChange. FEnabled and FOperations are assigned directly rather than through their setters, so
/// no SetProp call happens here. Persistent and TimeOut keep their field defaults.
/// </summary>
public TOraChangeNotification( Component AOwner ) : base() {
  TComponentHelper.Create( this, AOwner );
  FDatasets = new TDAList(  );
  FIChangeNotification = new TOCIChangeNotification(  );
  FIChangeNotification.set_OnChange( new TChangeNotifyCallback( DoOnChange ) );
  FEnabled = true;
  FOperations = TChangeNotifyDMLOperations.cnoInsert | TChangeNotifyDMLOperations.cnoUpdate | TChangeNotifyDMLOperations.cnoDelete;
}

/// <summary>
/// Teardown order matters. First, registrations are removed while the handle and session still
/// exist; passing FSession lets UsedConnection fall back to the default session when it is null.
/// Then the component leaves the session list, datasets drop their reference, and the handle and
/// list are freed. Disposed_ makes repeat calls do nothing.
/// </summary>
public virtual new void Dispose(  ) {
  if ( !Disposed_ ) {
    if ( Active )
      RemoveRegistration( FSession );

    if ( FSession != null )
      FSession.FChangeNotifications.Remove( this );

    // Runs from the last index down, so indices stay valid if clearing a dataset's
    // ChangeNotification removes it from FDatasets.
    for( int I = FDatasets.Count - 1; I >= 0; I-- )
      (FDatasets.get_Items( I ) as TOraDataSet).ChangeNotification = null;

    FIChangeNotification.Free();
    FDatasets.Free();

    base.Dispose( );
    Disposed_ = true;
  }
}

/// <remarks>Removes all database subscriptions.</remarks>
public void RemoveRegistration( TOraSession Session ) {
  // Opens a connection for the resolved session and unregisters through that session's
  // FIConnection. The finally block disconnects even when Unregister throws. With no resolvable
  // session, BeginConnection raises before anything is unregistered.
  BeginConnection( Session );
  try {
    FIChangeNotification.Unregister( UsedConnection(Session).FIConnection );
  } finally {
    EndConnection( Session );
  }
}

/// <remarks>Indicates whether one or more Oracle notifications are registered.</remarks>
[Browsable(false)]
public bool Active {
  // Delegates to GetActive, so the value comes from the handle on every read.
  get { 
    bool Result = GetActive(  ); 
    return Result;
  }
}

///<summary>Notifies Oracle client to listen to a net port.</summary>
[Browsable(false)]
public int Port {
  get { 
    int Result = GetPort(  ); 
    return Result;
  }
  set{ SetPort(value); }
}


/// <remarks>Turns on and off Oracle notifications.</remarks>
[Browsable(true)]
[DefaultValue((short)(-1))]
public bool Enabled {
  // Reads FEnabled, which holds the last value set.
  get { 
    bool Result = FEnabled; 
    return Result;
  }
  set{ SetEnabled(value); }
}

/// <remarks>Determines whether Oracle notification must be persistent.</remarks>
[Browsable(true)]
[DefaultValue((short)0)]
public bool Persistent {
  get { 
    bool Result = FPersistent; 
    return Result;
  }
  set{ SetPersistent(value); }
}

/// <summary>
/// Stored in FTimeOut and sent to the handle by SetTimeOut.
/// </summary>
[Browsable(true)]
[DefaultValue(0)]
public int TimeOut {
  get { 
    int Result = FTimeOut; 
    return Result;
  }
  set{ SetTimeOut(value); }
}

/// <remarks>Specifies which DML operations are included in the notification.</remarks>
[DefaultValue((short)7)]
[Browsable(true)]
public TChangeNotifyDMLOperations Operations {
  // Returns FOperations. In a new component this is insert, update and delete together, set in the
  // constructor.
  get { 
    TChangeNotifyDMLOperations Result = FOperations; 
    return Result;
  }
  set{ SetOperations(value); }
}

/// <summary>
/// Both the getter and the setter lock on the instance, like the event accessors, so handler swaps
/// from different threads are serialized.
/// </summary>
[MethodImpl(MethodImplOptions.Synchronized)]
public TOraChangeNotificationEvent get_OnChange() {
  TOraChangeNotificationEvent Result = FOnChange;
  return Result;
}

[MethodImpl(MethodImplOptions.Synchronized)]
public void set_OnChange( TOraChangeNotificationEvent Value ) {
  FOnChange = Value;
}

/// <summary>
/// Holds a single handler, not a multicast list. Adding B after A replaces A with B. Removing A
/// afterwards does nothing, because only the currently stored delegate is cleared.
/// </summary>
public event TOraChangeNotificationEvent OnChange {
  [MethodImpl(MethodImplOptions.Synchronized)]
  add {
    set_OnChange( value );
  }
  [MethodImpl(MethodImplOptions.Synchronized)]
  remove {
    if ( get_OnChange() == value )
      set_OnChange( null );
  }
}

/// <summary>
/// Everything from here down is standard component plumbing that forwards to TComponentHelper,
/// TPersistentHelper or TObjectHelper, with no notification logic.
/// </summary>
[return: TComponentName]
protected internal string GetName(  ) {
  return TComponentHelper.GetName(this);
}

[SpecialName]
[return:TComponentName]
public string get_Name() {
  string Result = GetName(  ); 
  return Result;
}

protected internal virtual void SetName( [In][TComponentName] string NewName) {
  TComponentHelper.SetName(this, NewName);
}

/// <summary>
/// Each explicit interface member forwards to the matching protected virtual method, so a subclass
/// override is reached when the helper calls through the interface.
/// </summary>
void IComponentVirtuals.SetName(string NewName) {
  this.SetName( NewName );
}

[SpecialName]
public void set_Name([In][TComponentName] string NewName) {
  SetName( NewName );
}

public bool stored_Name() {
  return TComponentHelper.stored_Name(this);
}

[return: Variant]
protected internal object GetTag() {
  return TComponentHelper.GetTag(this);
}

[Variant]
[Browsable(true)]
public object Tag {
  [return: Variant]
  get {
    object Result = GetTag();return Result;
  }
  [param: Variant]
  set { SetTag(value); }
}

protected internal void SetTag( [Variant] object Value ) {
  TComponentHelper.SetTag(this, Value);
}

protected internal void ChangeName( [In] [TComponentName] string NewName ) {
  TComponentHelper.ChangeName(this, NewName);
}

/// <summary>Internal method.  You should not use it.</summary>
protected internal virtual void DefineProperties( TFiler Filer ) {
  TComponentHelper.DefineProperties(this, Filer);
}

/// <summary>
/// Lets the persistence layer reach DefineProperties, and any override of it, through
/// IPersistentVirtuals.
/// </summary>
void IPersistentVirtuals.DefineProperties(TFiler Filer) {
  this.DefineProperties( Filer );
}

protected internal virtual void GetChildren( TGetChildProc Proc, Component Root ) {
  TComponentHelper.GetChildren(this, Proc, Root);
}

void IComponentVirtuals.GetChildren(TGetChildProc Proc, Component Root) {
  this.GetChildren( Proc, Root );
}

protected internal virtual Component GetChildOwner(  ) {
  return TComponentHelper.GetChildOwner(this);
}

Component IComponentVirtuals.GetChildOwner() {
  Component Result = this.GetChildOwner( );
  return Result;
}

protected internal virtual Component GetChildParent(  ) {
  return TComponentHelper.GetChildParent(this);
}

Component IComponentVirtuals.GetChildParent() {
  Component Result = this.GetChildParent( );
  return Result;
}

protected internal virtual System.MarshalByRefObject GetOwner(  ) {
  return TComponentHelper.GetOwner(this);
}

System.MarshalByRefObject IPersistentVirtuals.GetOwner() {
  System.MarshalByRefObject Result = this.GetOwner( );
  return Result;
}

protected internal TComponentSite GetSiteObject(  ) {
  return TComponentHelper.GetSiteObject(this);
}

/// <summary>Internal method.  You should not use it.</summary>
protected internal void HandleDisposed( object Sender, System.EventArgs Args ) {
  TComponentHelper.HandleDisposed(this, Sender, Args);
}

protected internal virtual void Loaded(  ) {
  TComponentHelper.Loaded(this);
}

void IComponentVirtuals.Loaded() {
  this.Loaded( );
}

protected internal virtual void Notification( Component AComponent, TOperation Operation ) {
  TComponentHelper.Notification(this, AComponent, Operation);
}

void IComponentVirtuals.Notification(Component AComponent, TOperation Operation) {
  this.Notification( AComponent, Operation );
}

protected internal virtual void PaletteCreated(  ) {
  TComponentHelper.PaletteCreated(this);
}

void IComponentVirtuals.PaletteCreated() {
  this.PaletteCreated( );
}

protected internal virtual void ReadState( TReader Reader ) {
  TComponentHelper.ReadState(this, Reader);
}

void IComponentVirtuals.ReadState(TReader Reader) {
  this.ReadState( Reader );
}

protected internal void SetAncestor( bool Value ) {
  TComponentHelper.SetAncestor(this, Value);
}

/// <summary>
/// SetChildren defaults to true, so by default the designing state set by the helper also applies
/// to owned components.
/// </summary>
protected internal void SetDesigning( bool Value, [DefaultParameterValue(true)] bool SetChildren ) {
  TComponentHelper.SetDesigning(this, Value, SetChildren);
}

protected internal void SetInline( bool Value ) {
  TComponentHelper.SetInline(this, Value);
}

protected internal void SetDesignInstance( bool Value ) {
  TComponentHelper.SetDesignInstance(this, Value);
}

protected internal virtual void SetChildOrder( Component Child, int Order ) {
  TComponentHelper.SetChildOrder(this, Child, Order);
}

void IComponentVirtuals.SetChildOrder(Component Child, int Order) {
  this.SetChildOrder( Child, Order );
}

protected internal virtual void Updating(  ) {
  TComponentHelper.Updating(this);
}

void IComponentVirtuals.Updating() {
  this.Updating( );
}

protected internal virtual void Updated(  ) {
  TComponentHelper.Updated(this);
}

void IComponentVirtuals.Updated() {
  this.Updated( );
}

protected internal virtual void ValidateRename( Component AComponent, [In] string CurName, [In] string NewName ) {
  TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
}

void IComponentVirtuals.ValidateRename(Component AComponent, string CurName, string NewName) {
  this.ValidateRename( AComponent, CurName, NewName );
}

protected internal virtual void ValidateContainer( Component AComponent ) {
  TComponentHelper.ValidateContainer(this, AComponent);
}

void IComponentVirtuals.ValidateContainer(Component AComponent) {
  this.ValidateContainer( AComponent );
}

protected internal virtual void ValidateInsert( Component AComponent ) {
  TComponentHelper.ValidateInsert(this, AComponent);
}

void IComponentVirtuals.ValidateInsert(Component AComponent) {
  this.ValidateInsert( AComponent );
}

protected internal virtual void WriteState( TWriter Writer ) {
  TComponentHelper.WriteState(this, Writer);
}

void IComponentVirtuals.WriteState(TWriter Writer) {
  this.WriteState( Writer );
}

public void DestroyComponents() {
  TComponentHelper.DestroyComponents(this);
}

public void Destroying() {
  TComponentHelper.Destroying(this);
}

public virtual bool ExecuteAction( TBasicAction Action ) {
  bool Result = TComponentHelper.ExecuteAction(this, Action);
  return Result;
}

public Component FindComponent( [In]string AName ) {
  Component Result = TComponentHelper.FindComponent(this, AName);
  return Result;
}

public void FreeNotification( Component AComponent ) {
  TComponentHelper.FreeNotification(this, AComponent);
}

public void RemoveFreeNotification( Component AComponent ) {
  TComponentHelper.RemoveFreeNotification(this, AComponent);
}

public TComponentEnumerator GetEnumerator(  ) {
  return TComponentHelper.GetEnumerator(this);
}

public virtual Component GetParentComponent(  ) {
  Component Result = TComponentHelper.GetParentComponent(this);
  return Result;
}

public virtual string GetNamePath(  ) {
  string Result = TComponentHelper.GetNamePath(this);
  return Result;
}

public virtual bool HasParent(  ) {
  bool Result = TComponentHelper.HasParent(this);
  return Result;
}

public void InsertComponent( Component AComponent ) {
  TComponentHelper.InsertComponent(this, AComponent);
}

public void RemoveComponent( Component AComponent ) {
  TComponentHelper.RemoveComponent(this, AComponent);
}

public virtual void SetParentComponent( Component Value ) {
  TComponentHelper.SetParentComponent(this, Value);
}

public void SetSubComponent( bool IsSubComponent ) {
  TComponentHelper.SetSubComponent(this, IsSubComponent);
}

public virtual bool UpdateAction( TBasicAction Action ) {
  bool Result = TComponentHelper.UpdateAction(this, Action);
  return Result;
}

public bool IsImplementorOf( [In][IInterface] object I) {
  bool Result = TComponentHelper.IsImplementorOf(this, I);
  return Result;
}

public bool ReferenceInterface( [In][IInterface] object I, TOperation Operation ) {
  bool Result = TComponentHelper.ReferenceInterface(this, I, Operation);
  return Result;
}

public static void ChangeComponentName( Component Instance, [In] string NewName ) {
  TComponentHelper.ChangeComponentName(Instance, NewName);
}

public static void SetComponentParent( Component Instance, Component Parent ) {
  TComponentHelper.SetComponentParent(Instance, Parent);
}

protected internal virtual void AssignTo( System.MarshalByRefObject Dest ) {
  TPersistentHelper.AssignTo(this, Dest);
}

void IPersistentVirtuals.AssignTo(System.MarshalByRefObject Dest) {
  this.AssignTo( Dest );
}

public virtual void Assign( System.MarshalByRefObject Source ) {
  TPersistentHelper.Assign(this, Source);
}

public virtual IDesignerNotify GetRootDesigner(  ) {
  return TPersistentHelper.GetRootDesigner(this);
}

/// <summary>
/// Goes through TObjectHelper rather than calling Dispose directly.
/// </summary>
public void Free() {
  TObjectHelper.Free(this);
}

[return: TAliasType(typeof(TClass))]
public TClass ClassType() {
  return TObjectHelper.ClassType(this);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static string ClassName( TOraChangeNotification.MetaClass Self) {
  return TObjectHelper.ClassName(Self);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static bool ClassNameIs( TOraChangeNotification.MetaClass Self, [In] string Name ) {
  return TObjectHelper.ClassNameIs(Self, Name);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
[return: TAliasType(typeof(TClass))]
public static TClass ClassParent( TOraChangeNotification.MetaClass Self) {
  return TObjectHelper.ClassParent(Self);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static System.Type ClassInfo( TOraChangeNotification.MetaClass Self) {
  return TObjectHelper.ClassInfo(Self);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static bool InheritsFrom( TOraChangeNotification.MetaClass Self, TClass AClass ) {
  return TObjectHelper.InheritsFrom(Self, AClass);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static MemberInfo MethodAddress( TOraChangeNotification.MetaClass Self, [In] string AName ) {
  return TObjectHelper.MethodAddress(Self, AName);
}

/// <summary>Used internally. We do not recommend you to use it directly.</summary>
[TMethod(4u)]
public static string MethodName( TOraChangeNotification.MetaClass Self, MemberInfo ACode ) {
  return TObjectHelper.MethodName(Self, ACode);
}

public object FieldAddress( [In] string AName ) {
  return TObjectHelper.FieldAddress(this, AName);
}

public void Dispatch( ref object Message ) {
  TObjectHelper.Dispatch(this, ref Message);
}

/// <summary>
/// Forces Ora's type initializer to run before this type is used, so Ora's static members such as
/// DefSession and UseDefSession are set up first.
/// </summary>
static TOraChangeNotification() {
  RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
}

  [ComVisible(false), System.CLSCompliant(false)]
  public class MetaClass: TClass { public static MetaClass Instance;

  public MetaClass() {
    FInstanceTypeHandle = typeof(TOraChangeNotification).TypeHandle;
  }

  /// <summary>
  /// Builds the shared Instance first, then runs the component's static constructor, which in turn
  /// runs Ora's.
  /// </summary>
  static MetaClass() {
    Instance = new TOraChangeNotification.MetaClass();
    RuntimeHelpers.RunClassConstructor(typeof(TOraChangeNotification).TypeHandle);
  }

  /// <summary>
  /// Creates a component owned by AOwner through the public constructor, so the notification handle
  /// and callback are set up as for direct construction.
  /// </summary>
  public virtual  object Create( Component AOwner ) {
    object Result = new TOraChangeNotification(AOwner);
    return Result;
  }

  /// <summary>
  /// Forwards registry updates for this class to TComponentHelper together with the given ClassID
  /// and ProgID.
  /// </summary>
  protected internal virtual void UpdateRegistry( bool Register, [In] string ClassID, [In] string ProgID ) {
    TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
  }

  }

}

}
