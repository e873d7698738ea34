/*
 * Declares three abstract design-time bases for working with database tools: a tools service, a
 * SQL editor frame built on a VCL panel, and a notifier for deleted SQL sources. The service keeps
 * the design-utilities object it was built with and uses it to find the connection behind any
 * component. The frame routes its Text, ReadOnly and StatementType properties through abstract
 * accessors that subclasses supply. The service and the notifier forward the usual object helpers
 * to TObjectHelper. Each class's static constructor forces the DBToolsClient unit type's class
 * constructor to run first.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;


namespace JallaRel.Dac.Design
{
  using Borland.Delphi;

	[TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
	public abstract partial class TCustomDBToolsService
	{
    protected internal IDesigner FCurrentDesigner;
    protected internal Component FCurrentComponent;
    [Browsable(false)]
    public TDADesignUtilsAlias.k DADesignUtils { get { return FDADesignUtils; } }

		protected internal abstract void DesignerClosing(string DesignerName);
		public abstract void FindInDatabaseExplorer();
		public abstract void EditDatabaseObject();
		public abstract void ExecuteSql(bool Debug);
		public abstract void Compile(bool Debug);
		public abstract void RetrieveData(bool AsDocument);
		public abstract void EditSql(bool AsQuery);
		/// <summary>
		/// The DefaultParameterValue attribute lets callers that honour it omit Condition, which
		/// then defaults to an empty string.
		/// </summary>
		public abstract void GetConnections(TStrings NameList, [DefaultParameterValue("")] string Condition);
		public abstract string FindConnectionName(TCustomDAConnection AConnection);
		public abstract TStringList GetConnectionStrList(string ConnectionName);
		public abstract void AddParamTypeMap(TFieldType ADACType, int ADBToolsType);
		/// <summary>
		/// CompareFlag defaults to cfNormal for callers that honour DefaultParameterValue. Both
		/// parameters are marked In.
		/// </summary>
		public abstract void PutConnectionParam([In()] string ConnectionParam, [DefaultParameterValue(TCompareFlag.cfNormal), In()] TCompareFlag CompareFlag);
		public abstract void SkipConnectionParams([In()] int Count);

		/// <summary>
		/// Only ADADesignUtils is stored. It must be set before GetConnection is called on a
		/// component that is not a connection.
		/// </summary>
		public TCustomDBToolsService(TDADesignUtilsAlias.k ADADesignUtils, object ASqlService, string ADefaultConnectionStr) 
		{
			FDADesignUtils = ADADesignUtils;
		}
/// <summary>
/// Resolves a component to its connection in three cases. Null gives null. A TCustomDAConnection is
/// returned as itself, so passing a connection never reaches DADesignUtils. Any other component,
/// such as a dataset, is handed to DADesignUtils.UsedConnection, and whatever that returns is the
/// result.
/// </summary>
public TCustomDAConnection GetConnection([In()]System.ComponentModel.Component Component) {
    TCustomDAConnection Result = default(TCustomDAConnection);
    
    if (Component == null) Result = null;
    else if (Component is TCustomDAConnection) Result = Component as TCustomDAConnection;
    else Result = DADesignUtils.UsedConnection(Component);
    return Result;
}


/// <summary>
/// Forwards to TObjectHelper.Free with this instance.
/// </summary>
public void Free() {
  Borland.Delphi.TObjectHelper.Free(this);
}

[return: TAliasTypeAttribute(typeof(System.Type))]
public System.Type ClassType() {
  return Borland.Delphi.TObjectHelper.ClassType(this);
}

/// <summary>
/// This and the class-level helpers below cast Self to System.Type. Each passes the cast value,
/// plus any extra argument, to the TObjectHelper method of the same name and returns its result
/// unchanged.
/// </summary>
[TMethodAttribute(4U)]
public static string ClassName(TCustomDBToolsService.m Self) {
  return Borland.Delphi.TObjectHelper.ClassName((System.Type)Self);
}

[TMethodAttribute(4U)]
public static bool ClassNameIs(TCustomDBToolsService.m Self, [In()]string Name) {
  return Borland.Delphi.TObjectHelper.ClassNameIs((System.Type)Self, Name);
}

[TMethodAttribute(4U)]
[return: TAliasTypeAttribute(typeof(System.Type))]
public static System.Type ClassParent(TCustomDBToolsService.m Self) {
  return Borland.Delphi.TObjectHelper.ClassParent((System.Type)Self);
}

[TMethodAttribute(4U)]
public static System.Type ClassInfo(TCustomDBToolsService.m Self) {
  return Borland.Delphi.TObjectHelper.ClassInfo((System.Type)Self);
}

[TMethodAttribute(4U)]
public static bool InheritsFrom(TCustomDBToolsService.m Self, System.Type AClass) {
  return Borland.Delphi.TObjectHelper.InheritsFrom((System.Type)Self, AClass);
}

[TMethodAttribute(4U)]
public static System.Reflection.MemberInfo MethodAddress(TCustomDBToolsService.m Self, [In()]string AName) {
  return Borland.Delphi.TObjectHelper.MethodAddress((System.Type)Self, AName);
}

[TMethodAttribute(4U)]
public static string MethodName(TCustomDBToolsService.m Self, System.Reflection.MemberInfo ACode) {
  return Borland.Delphi.TObjectHelper.MethodName((System.Type)Self, ACode);
}

public object FieldAddress([In()]string AName) {
  return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
}

/// <summary>
/// Message is passed by ref, so TObjectHelper.Dispatch can replace it and the caller sees the new
/// value.
/// </summary>
public void Dispatch(ref object Message) {
  Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
}
	/// <summary>
	/// RunClassConstructor makes the DBToolsClient unit type's static initializer run before this
	/// class is first used. The runtime runs a type initializer at most once, so repeat calls from
	/// the other classes here do no extra work.
	/// </summary>
	static TCustomDBToolsService()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
	}
}

	[TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
	public abstract partial class TCustomDACSqlEditorFrame : Borland.Vcl.TPanel
	{
    /// <summary>
    /// Backs the ReadOnly getter. The setter goes through the abstract SetReadOnly, so the getter
    /// reflects a change only if the subclass's SetReadOnly writes this field.
    /// </summary>
    protected internal bool FReadOnly;
    protected internal TNotifyEvent FOnExit;
    protected internal TNotifyEvent FOnChange;
		protected internal abstract void CheckModified();
    [Browsable(false)]
    public string Text { get { return GetText(); } [param: In()] set { SetText(value); } }

    [Browsable(false)]
    public bool ReadOnly { get { return FReadOnly; } set { SetReadOnly(value); } }
    [Browsable(false)]
    public TStatementType StatementType { [param: In()] set { SetStatementType(value); } }

		protected internal abstract void CheckConnectionChange();
    [Browsable(false)]
		public event TNotifyEvent OnExit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { set_OnExit(value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { set_OnExit(null); }
		}
    [Browsable(false)]
		public event TNotifyEvent OnChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { set_OnChange(value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { set_OnChange(null); }
		}
		protected internal abstract void EndInit();
		protected internal abstract void SetStatementType([In()] TStatementType Value);
		protected internal abstract string GetText();
		protected internal abstract void SetText([In()] string Value);
		protected internal abstract void SetReadOnly(bool Value);
		/// <summary>
		/// Only AOwner is used here; it is passed to the TPanel constructor.
		/// </summary>
		public TCustomDACSqlEditorFrame(Component AOwner, System.ComponentModel.Component Component, TCustomDBToolsService DBToolsService) : base(AOwner)
    {
    }
    /// <summary>
    /// Synchronized instance methods lock on the frame itself. These accessors and the event
    /// accessors above therefore share one lock.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnExit()
		{
			return FOnExit;
		}
    
    [MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnExit(TNotifyEvent Value)
		{
			FOnExit = Value;
		}

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnChange()
		{
			return FOnChange;
		}
    
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnChange(TNotifyEvent Value)
		{
			FOnChange = Value;
		}

		static TCustomDACSqlEditorFrame()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
		}
	}

	[TUnitNameAttribute("JallaRel.Dac.Design.DBToolsClient")]
	public abstract partial class TCustomSourceNotifier
	{
		public TCustomSourceNotifier()
		{
    }
    
		/// <summary>
		/// Subclasses supply the reaction when a SQL source is deleted. This base class never calls
		/// it.
		/// </summary>
		public abstract void OnSqlSourceDeleted();
public void Free() {
  Borland.Delphi.TObjectHelper.Free(this);
}

[return: TAliasTypeAttribute(typeof(System.Type))]
public System.Type ClassType() {
  return Borland.Delphi.TObjectHelper.ClassType(this);
}

[TMethodAttribute(4U)]
public static string ClassName(TCustomSourceNotifier.p Self) {
  return Borland.Delphi.TObjectHelper.ClassName((System.Type)Self);
}

[TMethodAttribute(4U)]
public static bool ClassNameIs(TCustomSourceNotifier.p Self, [In()]string Name) {
  return Borland.Delphi.TObjectHelper.ClassNameIs((System.Type)Self, Name);
}

[TMethodAttribute(4U)]
[return: TAliasTypeAttribute(typeof(System.Type))]
public static System.Type ClassParent(TCustomSourceNotifier.p Self) {
  return Borland.Delphi.TObjectHelper.ClassParent((System.Type)Self);
}

[TMethodAttribute(4U)]
public static System.Type ClassInfo(TCustomSourceNotifier.p Self) {
  return Borland.Delphi.TObjectHelper.ClassInfo((System.Type)Self);
}

[TMethodAttribute(4U)]
public static bool InheritsFrom(TCustomSourceNotifier.p Self, System.Type AClass) {
  return Borland.Delphi.TObjectHelper.InheritsFrom((System.Type)Self, AClass);
}

[TMethodAttribute(4U)]
public static System.Reflection.MemberInfo MethodAddress(TCustomSourceNotifier.p Self, [In()]string AName) {
  return Borland.Delphi.TObjectHelper.MethodAddress((System.Type)Self, AName);
}

[TMethodAttribute(4U)]
public static string MethodName(TCustomSourceNotifier.p Self, System.Reflection.MemberInfo ACode) {
  return Borland.Delphi.TObjectHelper.MethodName((System.Type)Self, ACode);
}

public object FieldAddress([In()]string AName) {
  return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
}

public void Dispatch(ref object Message) {
  Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
}
	/// <summary>
	/// Like the other two classes, forces the DBToolsClient unit type's class constructor to run
	/// before this class is used.
	/// </summary>
	static TCustomSourceNotifier()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DBToolsClient).TypeHandle);
	}
}
}
