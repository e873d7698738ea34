/*
 * Exposes an Oracle smart query component whose behaviour lives in TCustomSmartQuery. Each
 * property and accessor pair forwards its read and write to the same-named base member and adds
 * designer attributes, so the component shows these settings in a property grid. The only
 * exceptions are the three execute-event accessor pairs, which use F-prefixed fields directly.
 * Several members are redeclared with new and a narrower Oracle-specific type, and they cast the
 * base value on every read. Every event accessor is marked Synchronized, so on a given instance
 * they lock on that object and run one at a time.
 */
namespace JallaRel.Odac {
	/// <summary>
	/// The unit-name attribute ties this class to the JallaRel.Odac.OraSmart unit, so renaming the
	/// class or namespace does not change its unit identity.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Odac.OraSmart")]
	public partial class TSmartQuery : TCustomSmartQuery {
		#region Published properties
		/// <summary>
		/// Browsable(true) lists this in the property grid. No copy is kept in this class: reads
		/// and writes go straight to base.UpdatingTable, so any checks or side effects on
		/// assignment happen in the base setter.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string UpdatingTable {
			get {
				return base.UpdatingTable;
			}
			set {
				base.UpdatingTable = value;
			}
		}

		/// <summary>
		/// DefaultValue tells a designer which value counts as the default. When the property holds
		/// that value, the designer leaves it out of the stored form, and a reset returns the
		/// property to it.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public TCheckMode CheckMode {
			get {
				return base.CheckMode;
			}
			set {
				base.CheckMode = value;
			}
		}

		/// <summary>
		/// Like every flag in this region, Expand has no backing storage here. The getter and
		/// setter pass the value through unchanged to base.Expand.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool Expand {
			get {
				return base.Expand;
			}
			set {
				base.Expand = value;
			}
		}

		/// <summary>
		/// KeyFields is a plain string handed to the base. This class neither parses it nor checks
		/// it.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string KeyFields {
			get {
				return base.KeyFields;
			}
			set {
				base.KeyFields = value;
			}
		}

		/// <summary>
		/// FullRefresh, DMLRefresh and SmartRefresh are three separate base flags. Setting one here
		/// does not touch the others; any interaction between them is decided in the base.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool FullRefresh {
			get {
				return base.FullRefresh;
			}
			set {
				base.FullRefresh = value;
			}
		}

		/// <summary>
		/// Reads and writes pass through to base.DMLRefresh with no extra logic.
		/// </summary>
		[System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue((short)0)]
		public bool DMLRefresh {
			get {
				return base.DMLRefresh;
			}
			set {
				base.DMLRefresh = value;
			}
		}

		/// <summary>
		/// Reads and writes pass through to base.SmartRefresh. The matching AfterSmartRefresh
		/// handler is exposed just below.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool SmartRefresh {
			get {
				return base.SmartRefresh;
			}
			set {
				base.SmartRefresh = value;
			}
		}

		/// <summary>
		/// Synchronized locks on this instance for the whole call. This accessor, its setter and
		/// the event's add and remove therefore cannot run at the same time on one object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterSmartRefresh() {
			return base.get_AfterSmartRefresh();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterSmartRefresh(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.set_AfterSmartRefresh(Value);
		}

		/// <summary>
		/// The add and remove bodies use += and -= on the base event, so subscribing here and
		/// subscribing on a base-typed reference reach the same handler list.
		/// </summary>
		public event Borland.Vcl.TDataSetNotifyEvent AfterSmartRefresh {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				base.AfterSmartRefresh += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				base.AfterSmartRefresh -= value;
			}
		}

		/// <summary>
		/// KeySequence is stored only by the base; this class does not check the string.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string KeySequence {
			get {
				return base.KeySequence;
			}
			set {
				base.KeySequence = value;
			}
		}

		/// <summary>
		/// The designer treats the attribute value as the default. Only values that differ from it
		/// are written out.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)1), System.ComponentModel.Browsable(true)]
		public TSequenceMode SequenceMode {
			get {
				return base.SequenceMode;
			}
			set {
				base.SequenceMode = value;
			}
		}

		/// <summary>
		/// Follows the same pattern as AfterSmartRefresh: a getter and setter pair plus an event
		/// with add and remove, all locked on this instance and all reaching the base.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_RefreshFields() {
			return base.get_RefreshFields();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_RefreshFields(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.set_RefreshFields(Value);
		}

		/// <summary>
		/// Subscriptions combine with whatever delegate set_RefreshFields stored, because both
		/// paths end in the same base member.
		/// </summary>
		public event Borland.Vcl.TDataSetNotifyEvent RefreshFields {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				base.RefreshFields += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				base.RefreshFields -= value;
			}
		}

		/// <summary>
		/// The getter returns the base's TStrings reference, so editing its lines edits the base
		/// statement text. Whether the setter copies the assigned list or keeps it is decided in
		/// the base.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQLInsert {
			get {
				return base.SQLInsert;
			}
			set {
				base.SQLInsert = value;
			}
		}

		/// <summary>
		/// Same pass-through as SQLInsert, for the delete statement text.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQLDelete {
			get {
				return base.SQLDelete;
			}
			set {
				base.SQLDelete = value;
			}
		}

		/// <summary>
		/// Same pass-through as SQLInsert, for the update statement text.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQLUpdate {
			get {
				return base.SQLUpdate;
			}
			set {
				base.SQLUpdate = value;
			}
		}

		/// <summary>
		/// Same pass-through as SQLInsert, for the refresh statement text.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQLRefresh {
			get {
				return base.SQLRefresh;
			}
			set {
				base.SQLRefresh = value;
			}
		}

		/// <summary>
		/// Same pass-through as SQLInsert, for the lock statement text.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TStrings SQLLock {
			get {
				return base.SQLLock;
			}
			set {
				base.SQLLock = value;
			}
		}

		/// <summary>
		/// The new modifier hides the base Session with the narrower TOraSession type. The explicit
		/// cast throws InvalidCastException if the base holds a session of another type, while null
		/// passes through as null. Code holding a TCustomSmartQuery reference still reaches the
		/// base property, not this one.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new TOraSession Session {
			get {
				return (TOraSession)(base.Session);
			}
			set {
				base.Session = value;
			}
		}

		/// <summary>
		/// Redeclared with new only to add Browsable(true). The type and the returned object are
		/// the base ones.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new Borland.Vcl.TStrings SQL {
			get {
				return base.SQL;
			}
			set {
				base.SQL = value;
			}
		}

		/// <summary>
		/// MasterFields, DetailFields and MasterSource are stored separately in the base. This
		/// class keeps them in no order and checks nothing between them.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string MasterFields {
			get {
				return base.MasterFields;
			}
			set {
				base.MasterFields = value;
			}
		}

		/// <summary>
		/// Passes the string unchanged to base.DetailFields.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string DetailFields {
			get {
				return base.DetailFields;
			}
			set {
				base.DetailFields = value;
			}
		}

		/// <summary>
		/// Passes the data source reference unchanged to base.MasterSource.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TDataSource MasterSource {
			get {
				return base.MasterSource;
			}
			set {
				base.MasterSource = value;
			}
		}

		/// <summary>
		/// Pass-through to base.Debug with the same designer default as the other flags.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool Debug {
			get {
				return base.Debug;
			}
			set {
				base.Debug = value;
			}
		}

		/// <summary>
		/// These are plain methods, not a property, so callers must invoke get_Macros and
		/// set_Macros explicitly. Both go to base.Macros.
		/// </summary>
		public JallaRel.Dac.TMacros get_Macros() {
			return base.Macros;
		}

		public void set_Macros(JallaRel.Dac.TMacros Value) {
			base.Macros = Value;
		}

		/// <summary>
		/// Returns whatever the base reports, with nothing added here.
		/// </summary>
		public bool stored_Macros() {
			return base.stored_Macros();
		}

		/// <summary>
		/// Casts the base Params to TOraParams. The cast throws if the base holds another
		/// collection type and returns null for null.
		/// </summary>
		public TOraParams get_Params() {
			return (TOraParams)(base.Params);
		}

		/// <summary>
		/// Declared new, so a call through a TCustomSmartQuery reference does not reach this method
		/// or stored_Params.
		/// </summary>
		public new void set_Params(TOraParams Value) {
			base.Params = Value;
		}

		public new bool stored_Params() {
			return base.stored_Params();
		}

		/// <summary>
		/// With DefaultValue(25), a designer omits FetchRows from the stored form while it equals
		/// 25 and writes it out for any other number.
		/// </summary>
		[System.ComponentModel.DefaultValue(25), System.ComponentModel.Browsable(true)]
		public int FetchRows {
			get {
				return base.FetchRows;
			}
			set {
				base.FetchRows = value;
			}
		}

		/// <summary>
		/// Pass-through to base.FetchAll. This class does not tie it to FetchRows.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool FetchAll {
			get {
				return base.FetchAll;
			}
			set {
				base.FetchAll = value;
			}
		}

		/// <summary>
		/// Pass-through to base.NonBlocking; any threading it implies is handled in the base.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool NonBlocking {
			get {
				return base.NonBlocking;
			}
			set {
				base.NonBlocking = value;
			}
		}

		/// <summary>
		/// Pass-through to base.ReadOnly.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool ReadOnly {
			get {
				return base.ReadOnly;
			}
			set {
				base.ReadOnly = value;
			}
		}

		/// <summary>
		/// Pass-through to base.UniDirectional.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public bool UniDirectional {
			get {
				return base.UniDirectional;
			}
			set {
				base.UniDirectional = value;
			}
		}

		/// <summary>
		/// Redeclared with new to add designer attributes. The In attribute on the setter's value
		/// only affects interop marshaling, not ordinary managed calls.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public new bool CachedUpdates {
			get {
				return base.CachedUpdates;
			}
			[param: System.Runtime.InteropServices.In]
			set {
				base.CachedUpdates = value;
			}
		}

		/// <summary>
		/// Pass-through to base.AutoCommit. The designer default differs from the zero used by most
		/// flags here, so the stored form is written under a different condition.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)(-1)), System.ComponentModel.Browsable(true)]
		public bool AutoCommit {
			get {
				return base.AutoCommit;
			}
			set {
				base.AutoCommit = value;
			}
		}

		/// <summary>
		/// FilterSQL is a separate base member from the Filter property further down. Setting one
		/// here does not assign the other.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string FilterSQL {
			get {
				return base.FilterSQL;
			}
			set {
				base.FilterSQL = value;
			}
		}

		/// <summary>
		/// Pass-through to base.LockMode, with the same kind of designer default as SequenceMode.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)1), System.ComponentModel.Browsable(true)]
		public TLockMode LockMode {
			get {
				return base.LockMode;
			}
			set {
				base.LockMode = value;
			}
		}

		/// <summary>
		/// Pass-through to base.RefreshOptions.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public JallaRel.Dac.TRefreshOptions RefreshOptions {
			get {
				return base.RefreshOptions;
			}
			set {
				base.RefreshOptions = value;
			}
		}

		/// <summary>
		/// Hides the base Options and casts its value to TSmartQueryOptions on every read. A value
		/// of another type makes the cast throw.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new TSmartQueryOptions Options {
			get {
				return (TSmartQueryOptions)(base.Options);
			}
			set {
				base.Options = value;
			}
		}

		/// <summary>
		/// Same hide-and-cast pattern as Options, using TOraChangeNotification.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new TOraChangeNotification ChangeNotification {
			get {
				return (TOraChangeNotification)(base.ChangeNotification);
			}
			set {
				base.ChangeNotification = value;
			}
		}

		/// <summary>
		/// All three ReturnParams methods are declared new and forward to the base methods of the
		/// same names.
		/// </summary>
		public new bool get_ReturnParams() {
			return base.get_ReturnParams();
		}

		public new void set_ReturnParams(bool Value) {
			base.set_ReturnParams(Value);
		}

		public new bool stored_ReturnParams() {
			return base.stored_ReturnParams();
		}

		/// <summary>
		/// The getter, setter and stored check for LocalConstraints each forward to the matching
		/// base method.
		/// </summary>
		public bool get_LocalConstraints() {
			return base.get_LocalConstraints();
		}

		public void set_LocalConstraints(bool Value) {
			base.set_LocalConstraints(Value);
		}

		public bool stored_LocalConstraints() {
			return base.stored_LocalConstraints();
		}

		/// <summary>
		/// The getter, setter and stored check for RefreshMode each forward to the matching base
		/// method.
		/// </summary>
		public TRefreshMode get_RefreshMode() {
			return base.get_RefreshMode();
		}

		public void set_RefreshMode(TRefreshMode Value) {
			base.set_RefreshMode(Value);
		}

		public bool stored_RefreshMode() {
			return base.stored_RefreshMode();
		}

		/// <summary>
		/// Casts the base result to TOraDataSetOptionsDS. The setter and stored check below are
		/// declared new and forward unchanged.
		/// </summary>
		public TOraDataSetOptionsDS get_OptionsDS() {
			return (TOraDataSetOptionsDS)(base.get_OptionsDS());
		}

		public new void set_OptionsDS(TOraDataSetOptionsDS Value) {
			base.set_OptionsDS(Value);
		}

		public new bool stored_OptionsDS() {
			return base.stored_OptionsDS();
		}

		/// <summary>
		/// Unlike the other accessors, this one returns the field FAfterExecute directly instead of
		/// going through a base property. The instance lock still applies.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TAfterExecuteEvent get_AfterExecute() {
			return FAfterExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterExecute(JallaRel.Dac.TAfterExecuteEvent Value) {
			FAfterExecute = Value;
		}

		/// <summary>
		/// Reads the field FBeforeUpdateExecute directly, the same way AfterExecute does.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TUpdateExecuteEvent get_BeforeUpdateExecute() {
			return FBeforeUpdateExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeUpdateExecute(JallaRel.Dac.TUpdateExecuteEvent Value) {
			FBeforeUpdateExecute = Value;
		}

		/// <summary>
		/// Reads the field FAfterUpdateExecute directly, matching the two pairs above.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TUpdateExecuteEvent get_AfterUpdateExecute() {
			return FAfterUpdateExecute;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterUpdateExecute(JallaRel.Dac.TUpdateExecuteEvent Value) {
			FAfterUpdateExecute = Value;
		}

		/// <summary>
		/// Back to base forwarding. Both the getter and the setter reach base.OnUpdateError under
		/// the instance lock.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TUpdateErrorEvent get_OnUpdateError() {
			return base.OnUpdateError;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnUpdateError(JallaRel.Dac.TUpdateErrorEvent Value) {
			base.OnUpdateError = Value;
		}

		/// <summary>
		/// Forwards to base.OnUpdateRecord under the instance lock.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TUpdateRecordEvent get_OnUpdateRecord() {
			return base.OnUpdateRecord;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnUpdateRecord(JallaRel.Dac.TUpdateRecordEvent Value) {
			base.OnUpdateRecord = Value;
		}

		/// <summary>
		/// Hides the base UpdateObject and casts it to TOraUpdateSQL. Any other update object type
		/// held by the base makes the read throw.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new TOraUpdateSQL UpdateObject {
			get {
				return (TOraUpdateSQL)(base.UpdateObject);
			}
			set {
				base.UpdateObject = value;
			}
		}

		/// <summary>
		/// Assigning here is the same as assigning base.Active. Any opening or closing happens in
		/// the base setter.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public new bool Active {
			get {
				return base.Active;
			}
			set {
				base.Active = value;
			}
		}

		/// <summary>
		/// Pass-through to base.AutoCalcFields, with a designer default that differs from the zero
		/// used by most flags here.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)(-1)), System.ComponentModel.Browsable(true)]
		public new bool AutoCalcFields {
			get {
				return base.AutoCalcFields;
			}
			set {
				base.AutoCalcFields = value;
			}
		}

		/// <summary>
		/// Pass-through to base.Filtered. The filter text and options below are separate members.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public new bool Filtered {
			get {
				return base.Filtered;
			}
			set {
				base.Filtered = value;
			}
		}

		/// <summary>
		/// Redeclared with new to add Browsable(true). The setter's In attribute only affects
		/// marshaling.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new string Filter {
			get {
				return base.Filter;
			}
			[param: System.Runtime.InteropServices.In]
			set {
				base.Filter = value;
			}
		}

		/// <summary>
		/// Pass-through to base.FilterOptions.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public new Borland.Vcl.TFilterOptions FilterOptions {
			get {
				return base.FilterOptions;
			}
			set {
				base.FilterOptions = value;
			}
		}

		/// <summary>
		/// Pass-through to base.IndexFieldNames; the string is not checked here.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public new string IndexFieldNames {
			get {
				return base.IndexFieldNames;
			}
			set {
				base.IndexFieldNames = value;
			}
		}

		/// <summary>
		/// Pass-through to base.ObjectView.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0), System.ComponentModel.Browsable(true)]
		public new bool ObjectView {
			get {
				return base.ObjectView;
			}
			[param: System.Runtime.InteropServices.In]
			set {
				base.ObjectView = value;
			}
		}

		/// <summary>
		/// From here on, each getter and setter pair reads or writes one base event property under
		/// the instance lock and keeps no state of its own.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeOpen() {
			return base.BeforeOpen;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeOpen(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeOpen = Value;
		}

		/// <summary>
		/// Forwards to base.AfterOpen.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterOpen() {
			return base.AfterOpen;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterOpen(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterOpen = Value;
		}

		/// <summary>
		/// Forwards to base.BeforeFetch, which uses its own delegate type from the Dac namespace.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TBeforeFetchEvent get_BeforeFetch() {
			return base.BeforeFetch;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeFetch(JallaRel.Dac.TBeforeFetchEvent Value) {
			base.BeforeFetch = Value;
		}

		/// <summary>
		/// Forwards to base.AfterFetch.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Dac.TAfterFetchEvent get_AfterFetch() {
			return base.AfterFetch;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterFetch(JallaRel.Dac.TAfterFetchEvent Value) {
			base.AfterFetch = Value;
		}

		/// <summary>
		/// Forwards to base.BeforeClose.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeClose() {
			return base.BeforeClose;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeClose(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeClose = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterClose() {
			return base.AfterClose;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterClose(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterClose = Value;
		}

		/// <summary>
		/// The insert, edit, post, cancel and delete pairs below all follow the same pattern:
		/// assigning replaces the base handler.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeInsert() {
			return base.BeforeInsert;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeInsert(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeInsert = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterInsert() {
			return base.AfterInsert;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterInsert(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterInsert = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeEdit() {
			return base.BeforeEdit;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeEdit(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeEdit = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterEdit() {
			return base.AfterEdit;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterEdit(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterEdit = Value;
		}

		/// <summary>
		/// Forwards to base.BeforePost.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforePost() {
			return base.BeforePost;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforePost(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforePost = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterPost() {
			return base.AfterPost;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterPost(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterPost = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeCancel() {
			return base.BeforeCancel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeCancel(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeCancel = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterCancel() {
			return base.AfterCancel;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterCancel(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterCancel = Value;
		}

		/// <summary>
		/// Forwards to base.BeforeDelete.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeDelete() {
			return base.BeforeDelete;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeDelete(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeDelete = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterDelete() {
			return base.AfterDelete;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterDelete(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterDelete = Value;
		}

		/// <summary>
		/// The scroll handlers forward to base.BeforeScroll and base.AfterScroll.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeScroll() {
			return base.BeforeScroll;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeScroll(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeScroll = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterScroll() {
			return base.AfterScroll;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterScroll(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterScroll = Value;
		}

		/// <summary>
		/// Forwards to base.OnCalcFields.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_OnCalcFields() {
			return base.OnCalcFields;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnCalcFields(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.OnCalcFields = Value;
		}

		/// <summary>
		/// The error handlers use TDataSetErrorEvent rather than the notify delegate type.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetErrorEvent get_OnDeleteError() {
			return base.OnDeleteError;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnDeleteError(Borland.Vcl.TDataSetErrorEvent Value) {
			base.OnDeleteError = Value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetErrorEvent get_OnEditError() {
			return base.OnEditError;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnEditError(Borland.Vcl.TDataSetErrorEvent Value) {
			base.OnEditError = Value;
		}

		/// <summary>
		/// The In attribute on the parameter only affects marshaling; the delegate reaches
		/// base.OnFilterRecord unchanged.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TFilterRecordEvent get_OnFilterRecord() {
			return base.OnFilterRecord;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnFilterRecord([System.Runtime.InteropServices.In] Borland.Vcl.TFilterRecordEvent Value) {
			base.OnFilterRecord = Value;
		}

		/// <summary>
		/// Forwards to base.OnNewRecord.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_OnNewRecord() {
			return base.OnNewRecord;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnNewRecord(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.OnNewRecord = Value;
		}

		/// <summary>
		/// Forwards to base.OnPostError.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetErrorEvent get_OnPostError() {
			return base.OnPostError;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnPostError(Borland.Vcl.TDataSetErrorEvent Value) {
			base.OnPostError = Value;
		}

		/// <summary>
		/// Forwards to base.AfterRefresh.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_AfterRefresh() {
			return base.AfterRefresh;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_AfterRefresh(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.AfterRefresh = Value;
		}

		/// <summary>
		/// Forwards to base.BeforeRefresh.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public Borland.Vcl.TDataSetNotifyEvent get_BeforeRefresh() {
			return base.BeforeRefresh;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_BeforeRefresh(Borland.Vcl.TDataSetNotifyEvent Value) {
			base.BeforeRefresh = Value;
		}

		/// <summary>
		/// Has only a getter, so the field collection cannot be replaced through this class; it is
		/// the base's collection.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TFields Fields {
			get {
				return base.Fields;
			}
		}
		#endregion

		/// <summary>
		/// Forces the static constructor of JallaRel.Odac.Units.OraSmart to run before this type is
		/// first used. The runtime runs a type initializer at most once, so later calls do nothing.
		/// </summary>
		static TSmartQuery() {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraSmart).TypeHandle);
		}

		/// <summary>
		/// Passes the owner to the base constructor and sets up nothing else.
		/// </summary>
		public TSmartQuery(System.ComponentModel.Component Owner) : base(Owner) {
		}
	}
}
