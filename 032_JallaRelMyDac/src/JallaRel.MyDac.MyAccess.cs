/*
 * Configures database datasets: the option objects hold per-dataset flags and pass most changes to
 * the owner's record set, while the table dataset builds its own SELECT or HANDLER statement from
 * a table name, sort order, limit and offset. Option setters that reach the record set call the
 * owner's CheckInactive first, so those options change while the dataset is closed. The table
 * rebuilds its query lazily. Setters clear SQL, and PrepareSQL, run from Prepare, Execute and
 * BeforeOpenCursor, writes a new statement only when SQL is empty. Index definitions come from
 * SHOW INDEX rows read through the dataset's update query.
 */
using JallaRel.Dac;
namespace JallaRel.MyDac {
[Borland.Delphi.TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TMyDataSetOptions : JallaRel.Dac.TDADataSetOptions {
  /// <summary>
  /// Bit of ComponentState tested by SetAutoRefresh; when it is set, the refresh timer is left
  /// untouched.
  /// </summary>
  private const int csDesigning = 16;
  internal bool FFieldsAsString;
  internal bool FNullForZeroDate;
  internal bool FCheckRowVersion;
  internal bool FEnableBoolean;
  internal bool FDefaultValues;
  internal bool FAutoRefresh;
  /// <summary>
  /// Seconds between automatic refreshes; SetAutoRefreshInterval multiplies it by 1000 for the
  /// timer, so the default 60 becomes 60000.
  /// </summary>
  internal int FAutoRefreshInterval;
  internal bool FCreateConnection;
  /// <summary>
  /// Acts only when the value differs. CheckInactive runs before the field is written, so if it
  /// raises, the option keeps its old value. The new value is also passed to the owner's record
  /// set, and the field definitions are marked out of date so they are read again with the new
  /// setting.
  /// </summary>
  internal void SetFieldsAsString(bool Value) {
    if (FFieldsAsString != Value) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FFieldsAsString = Value;
      (FOwner as TCustomMyDataSet).FIRecordSet.SetProp(1005, Value);
      FOwner.FieldDefs.Updated = false;
    }
  }
  /// <summary>
  /// Same pattern as SetFieldsAsString, but the field definitions are not marked out of date.
  /// </summary>
  internal void SetNullForZeroDate(bool Value) {
    if (FNullForZeroDate != Value) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FNullForZeroDate = Value;
      (FOwner as TCustomMyDataSet).FIRecordSet.SetProp(1006, Value);
    }
  }
  /// <summary>
  /// Like SetFieldsAsString: it checks that the owner is inactive, forwards the value to the record
  /// set and marks the field definitions out of date.
  /// </summary>
  internal void SetEnableBoolean(bool Value) {
    if (FEnableBoolean != Value) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FEnableBoolean = Value;
      (FOwner as TCustomMyDataSet).FIRecordSet.SetProp(1014, Value);
      FOwner.FieldDefs.Updated = false;
    }
  }
  /// <summary>
  /// Unlike the other setters, this one has no CheckInactive call, so it can change while the
  /// dataset is open. The timer follows the flag only at run time. If ComponentState has the
  /// csDesigning bit (16) set, the AND is nonzero and the timer is not switched, though the flag
  /// itself is still stored.
  /// </summary>
  internal void SetAutoRefresh(bool Value) {
    if (FAutoRefresh != Value) {
      FAutoRefresh = Value;
      if (((int) Borland.Vcl.TComponentHelper.get_ComponentState(FOwner) & csDesigning) == 0)
        (FOwner as TCustomMyDataSet).FAutoRefreshTimer.Enabled = FAutoRefresh;
    }
  }
  /// <summary>
  /// The timer takes milliseconds, so a value of 5 gives an Interval of 5000; the timer is updated
  /// in design mode as well.
  /// </summary>
  internal void SetAutoRefreshInterval(int Value) {
    if (FAutoRefreshInterval != Value) {
      FAutoRefreshInterval = Value;
      (FOwner as TCustomMyDataSet).FAutoRefreshTimer.Interval = FAutoRefreshInterval * 1000;
    }
  }
  /// <summary>
  /// Same pattern as SetNullForZeroDate: inactive check, store, then forward to the record set.
  /// </summary>
  internal void SetCreateConnection(bool Value) {
    if (FCreateConnection != Value) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FCreateConnection = Value;
      (FOwner as TCustomMyDataSet).FIRecordSet.SetProp(1015, Value);
    }
  }
  /// <summary>
  /// Copies through the public properties, so the destination's own setters run, including the
  /// inactive check on the destination's owner for the options that have one.
  /// </summary>
  protected override void AssignTo(System.MarshalByRefObject Dest) {
    base.AssignTo(Dest);
    if (Dest is TMyDataSetOptions) {
      (Dest as TMyDataSetOptions).LongStrings = LongStrings;
      (Dest as TMyDataSetOptions).FullRefresh = FullRefresh;
      (Dest as TMyDataSetOptions).FieldsAsString = FieldsAsString;
      (Dest as TMyDataSetOptions).NullForZeroDate = NullForZeroDate;
      (Dest as TMyDataSetOptions).EnableBoolean = EnableBoolean;
      (Dest as TMyDataSetOptions).FieldsOrigin = FieldsOrigin;
      (Dest as TMyDataSetOptions).CreateConnection = CreateConnection;
    }
  }
  /// <summary>
  /// NullForZeroDate, EnableBoolean, AutoRefreshInterval and CreateConnection are set on their
  /// fields directly, so no inactive check or record set call happens during construction; the
  /// others go through their property setters.
  /// </summary>
  public TMyDataSetOptions(JallaRel.Dac.TCustomDADataSet Owner) : base(Owner) {
    LongStrings = true;
    RequiredFields = false;
    FNullForZeroDate = true;
    CheckRowVersion = false;
    FEnableBoolean = true;
    FAutoRefreshInterval = 60;
    FieldsOrigin = true;
    FCreateConnection = true;
  }
  #region Class Constructor
  /// <summary>
  /// Runs the MyAccess unit's class constructor before this type is used.
  /// </summary>
  static TMyDataSetOptions() {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
  }
  #endregion
  /// <summary>
  /// Redeclared with new; get and set pass straight to the base, and only the attributes differ.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool SetFieldsReadOnly {
    get {
      return base.SetFieldsReadOnly;
    }
    set {
      base.SetFieldsReadOnly = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool FullRefresh {
    get {
      return base.FullRefresh;
    }
    set {
      base.FullRefresh = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public bool FieldsAsString {
    get {
      return FFieldsAsString;
    }
    set {
      SetFieldsAsString(value);
    }
  }
  
  /// <summary>
  /// In these DefaultValue attributes, (short)0 stands for false and (short)-1 for true; this one
  /// carries -1, matching the true set in the constructor.
  /// </summary>
  [System.ComponentModel.DefaultValue((short) (-1))]
  [System.ComponentModel.Browsable(true)]
  public bool NullForZeroDate {
    get {
      return FNullForZeroDate;
    }
    set {
      SetNullForZeroDate(value);
    }
  }
  
  /// <summary>
  /// Stored without side effects, unlike the options that forward to the record set.
  /// </summary>
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public bool CheckRowVersion {
    get {
      return FCheckRowVersion;
    }
    set {
      FCheckRowVersion = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (-1))]
  [System.ComponentModel.Browsable(true)]
  public bool EnableBoolean {
    get {
      return FEnableBoolean;
    }
    set {
      SetEnableBoolean(value);
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public bool DefaultValues {
    get {
      return FDefaultValues;
    }
    set {
      FDefaultValues = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public bool AutoRefresh {
    get {
      return FAutoRefresh;
    }
    set {
      SetAutoRefresh(value);
    }
  }
  
  /// <summary>
  /// The default of 60 matches the constructor; a new value reaches the timer through
  /// SetAutoRefreshInterval.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue(60)]
  public int AutoRefreshInterval {
    get {
      return FAutoRefreshInterval;
    }
    set {
      SetAutoRefreshInterval(value);
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (-1))]
  public bool CreateConnection {
    get {
      return FCreateConnection;
    }
    set {
      SetCreateConnection(value);
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public new bool AutoPrepare {
    get {
      return base.AutoPrepare;
    }
    set {
      base.AutoPrepare = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (-1))]
  [System.ComponentModel.Browsable(true)]
  public new bool LongStrings {
    get {
      return base.LongStrings;
    }
    set {
      base.LongStrings = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool RequiredFields {
    get {
      return base.RequiredFields;
    }
    set {
      base.RequiredFields = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (-1))]
  [System.ComponentModel.Browsable(true)]
  public new bool StrictUpdate {
    get {
      return base.StrictUpdate;
    }
    set {
      base.StrictUpdate = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool NumberRange {
    get {
      return base.NumberRange;
    }
    set {
      base.NumberRange = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool ReturnParams {
    get {
      return base.ReturnParams;
    }
    set {
      base.ReturnParams = value;
    }
  }
  /// <summary>
  /// TrimFixedChar is exposed through accessor methods rather than a property, and
  /// stored_TrimFixedChar returning false reports that its value is not to be stored.
  /// </summary>
  public bool get_TrimFixedChar() {
    return base.TrimFixedChar;
  }
  public void set_TrimFixedChar(bool Value) {
    base.TrimFixedChar = Value;
  }
  public bool stored_TrimFixedChar() {
    return false;
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public new bool QueryRecCount {
    get {
      return base.QueryRecCount;
    }
    set {
      base.QueryRecCount = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (-1))]
  [System.ComponentModel.Browsable(true)]
  public new bool RemoveOnRefresh {
    get {
      return base.RemoveOnRefresh;
    }
    set {
      base.RemoveOnRefresh = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool FlatBuffers {
    get {
      return base.FlatBuffers;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      base.FlatBuffers = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public new bool QuoteNames {
    get {
      return base.QuoteNames;
    }
    set {
      base.QuoteNames = value;
    }
  }
  
  [System.ComponentModel.DefaultValue(0)]
  [System.ComponentModel.Browsable(true)]
  public new int DetailDelay {
    get {
      return base.DetailDelay;
    }
    set {
      base.DetailDelay = value;
    }
  }
  public bool get_FieldsOrigin() {
    return base.FieldsOrigin;
  }
  public void set_FieldsOrigin(bool Value) {
    base.FieldsOrigin = Value;
  }
  public bool stored_FieldsOrigin() {
    bool Result = false; // as the base: FieldsOrigin is never stored
    return Result;
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool LocalMasterDetail {
    get {
      return base.LocalMasterDetail;
    }
    set {
      base.LocalMasterDetail = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (0))]
  public new bool CacheCalcFields {
    get {
      return base.CacheCalcFields;
    }
    set {
      base.CacheCalcFields = value;
    }
  }
  
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue(1)]
  public new int UpdateBatchSize {
    get {
      return base.UpdateBatchSize;
    }
    set {
      base.UpdateBatchSize = value;
    }
  }
  
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public new bool UpdateAllFields {
    get {
      return base.UpdateAllFields;
    }
    set {
      base.UpdateAllFields = value;
    }
  }
}
[Borland.Delphi.TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TMyUpdateSQL : JallaRel.Dac.TCustomDAUpdateSQL {
  /// <summary>
  /// These two overrides name the dataset and command meta-classes for this update object: the
  /// MyDac dataset and TMyCommand.
  /// </summary>
  protected override JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet DataSetClass() {
    return TCustomMyDataSet.MetaClass.Instance;
  }
  protected override JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL SQLClass() {
    return TMyCommand.MetaClass.Instance;
  }
  #region Class Constructor
  /// <summary>
  /// As in TMyDataSetOptions, runs the MyAccess unit's class constructor first.
  /// </summary>
  static TMyUpdateSQL() {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
  }
  #endregion
  public TMyUpdateSQL(System.ComponentModel.Component Owner) : base(Owner) {
  }
}
[Borland.Delphi.TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TCustomMyTable : TCustomMyDataSet {
  /// <summary>
  /// ComponentState bits. csLoading lets SetOrderFields keep SQL while the component loads, and
  /// csReading lets SetTableName leave Active alone while the component is read.
  /// </summary>
  private const int csLoading = 1;
  private const int csReading = 2;
  protected internal string FTableName;
  protected internal string FOrderFields;
  /// <summary>
  /// A value of -1 means no limit, set in the constructor; PrepareSQL turns it into int.MaxValue
  /// inside a LIMIT clause.
  /// </summary>
  protected internal int FLimit;
  protected internal int FOffset;
  protected internal Borland.Vcl.TIndexDefs FIndexDefs;
  protected internal override string PSGetTableName() {
    return TableName;
  }
  /// <summary>
  /// Runs only when the incoming parameter count differs from the current one. SQL is emptied first
  /// because PrepareSQL writes only into empty SQL. Then one equality per parameter is joined with
  /// AND and added as a WHERE; for example, parameters id and kind give id = :id AND kind = :kind.
  /// With zero incoming parameters, the query is rebuilt with no WHERE.
  /// </summary>
  protected internal override void PSSetParams(Borland.Vcl.TParams AParams) {
    if (Params.Count != AParams.Count) {
      SQL.Text = "";
      string WhereStr = "";
      for (int I = 0, Last = AParams.Count - 1; I <= Last; I++) {
        if (WhereStr != "") WhereStr += " AND ";
        WhereStr += "" + AParams[I].Name + " = :" + AParams[I].Name + "";
      }

      PrepareSQL();
      if (WhereStr != "")
        AddWhere(WhereStr);
    }
    base.PSSetParams(AParams);
  }
  /// <summary>
  /// A null or empty command text leaves the current table name.
  /// </summary>
  protected internal override void PSSetCommandText(string CommandText) {
    if (!string.IsNullOrEmpty(CommandText))
      this.TableName = CommandText;
  }
  /// <summary>
  /// Active is set false unless the component is being read, and the trimmed name is unbracketed
  /// where possible. SQL is cleared and the index definitions are marked out of date on every call,
  /// even when the name is the same.
  /// </summary>
  protected internal void SetTableName(string Value) {
    if (((int) Borland.Vcl.TComponentHelper.get_ComponentState(this) & csReading) == 0)
      Active = false;
    FTableName = JallaRel.MyDac.Units.MyClasses.UnbracketIfPossible(Borland.Vcl.Units.SysUtils.Trim(Value));
    SQL.Clear();
    FIndexDefs.Updated = false;
  }
  /// <summary>
  /// The value is trimmed and compared with null treated as empty, so setting null over an empty
  /// string does nothing. SQL is cleared unless the component is loading, so the next PrepareSQL
  /// writes the new ORDER BY. If the dataset was active beforehand, Open is called.
  /// </summary>
  protected internal void SetOrderFields(string Value) {
    Value = Borland.Vcl.Units.SysUtils.Trim(Value);
    if ((Value ?? "") != (FOrderFields ?? "")) {
      FOrderFields = Value;
      bool Open_ = Active;
      if (((int) Borland.Vcl.TComponentHelper.get_ComponentState(this) & csLoading) == 0)
        SQL.Text = "";
      if (Open_)
        Open();
    }
  }
  /// <summary>
  /// Closes the dataset and clears SQL on every call, even for an unchanged value; the new limit
  /// appears when PrepareSQL next runs.
  /// </summary>
  protected internal void SetLimit(int Value) {
    Active = false;
    FLimit = Value;
    SQL.Clear();
  }
  /// <summary>
  /// Same as SetLimit, but for the offset.
  /// </summary>
  protected internal void SetOffset(int Value) {
    Active = false;
    FOffset = Value;
    SQL.Clear();
  }
  /// <summary>
  /// Creates TMyTableOptions, which is what makes the cast in GetOptions hold.
  /// </summary>
  protected override JallaRel.Dac.TDADataSetOptions CreateOptions() {
    return new TMyTableOptions(this);
  }
  protected internal TMyTableOptions GetOptions() {
    return (TMyTableOptions) base.Options;
  }
  /// <summary>
  /// Copies the given options into the existing object with Assign, so the object itself is kept.
  /// </summary>
  protected internal void SetOptions(TMyTableOptions Value) {
    Options.Assign(Value);
  }
  /// <summary>
  /// OrderFields is copied before TableName, and the TableName setter then clears the destination's
  /// SQL so its query is rebuilt later.
  /// </summary>
  protected override void AssignTo(System.MarshalByRefObject Dest) {
    base.AssignTo(Dest);
    if (Dest is TCustomMyTable) {
      (Dest as TCustomMyTable).OrderFields = OrderFields;
      (Dest as TCustomMyTable).TableName = TableName;
      (Dest as TCustomMyTable).MasterSource = MasterSource;
      (Dest as TCustomMyTable).MasterFields = MasterFields;
      (Dest as TCustomMyTable).DetailFields = DetailFields;
    }
  }
  protected override bool SQLAutoGenerated() {
    return true;
  }
  /// <summary>
  /// True when UseHandler is on and the connection is not both a 4.1 client and a 4.1 server. In
  /// that case, HANDLER OPEN and CLOSE are sent as separate statements around the cursor; when both
  /// are 4.1, PrepareSQL puts them inside the query instead. For example, UseHandler true,
  /// IsClient41 true and IsServer41 false give true.
  /// </summary>
  protected internal bool SeparatedHandler() {
    bool Result = Options.UseHandler;
    if (Result) {
      if (ReferenceEquals(Connection, null)) System.Diagnostics.Debug.Assert(false, @"Assertion failure

Unit: MyAccess; File: D:\Projects\Delphi\Mydac\Source\MyAccess.pas; Line: 3722");
      if (ReferenceEquals(Connection.IConnection(), null)) System.Diagnostics.Debug.Assert(false, @"Assertion failure

Unit: MyAccess; File: D:\Projects\Delphi\Mydac\Source\MyAccess.pas; Line: 3723");
      Result = !(Connection.IConnection().IsClient41 && Connection.IConnection().IsServer41);
    }

    return Result;
  }
  /// <summary>
  /// The query is built before anything else. With a separated handler, the table is opened on the
  /// used connection before the base opens the cursor.
  /// </summary>
  protected override void BeforeOpenCursor(bool InfoQuery) {
    PrepareSQL();
    if (SeparatedHandler()) 
      UsedConnection().ExecSQL("HANDLER " + this.QuoteName(TableName) + " OPEN", new object[0]);
    base.BeforeOpenCursor(InfoQuery);
  }
  /// <summary>
  /// With a separated handler, HANDLER CLOSE is sent once the cursor is open, and then the base
  /// step runs.
  /// </summary>
  protected override void AfterOpenCursor(bool InfoQuery) {
    if (SeparatedHandler()) 
      UsedConnection().ExecSQL("HANDLER " + this.QuoteName(TableName) + " CLOSE", new object[0]);
    base.AfterOpenCursor(InfoQuery);
  }
  /// <summary>
  /// In the separated handler case, the connection is released with EndConnection before the base
  /// close.
  /// </summary>
  protected override void InternalClose() {
    if (SeparatedHandler()) 
      EndConnection();
    base.InternalClose();
  }
  /// <summary>
  /// Calls Update on each access, then returns the same collection object.
  /// </summary>
  protected internal Borland.Vcl.TIndexDefs GetIndexDefs() {
    if (ReferenceEquals(this, null)) System.Diagnostics.Debug.Assert(false, @"Assertion failure

Unit: MyAccess; File: D:\Projects\Delphi\Mydac\Source\MyAccess.pas; Line: 3757");
    FIndexDefs.Update();
    return FIndexDefs;
  }
  /// <summary>
  /// Leaves the current definitions untouched when there is no connected connection or the table
  /// name is blank. Otherwise it clears them and reads SHOW INDEX rows through the shared update
  /// query. Each row names one key and one column, and rows with the same Key_name are merged into
  /// one definition.
  /// </summary>
  protected override void UpdateIndexDefs() {
    if (ReferenceEquals(Connection, null) || !Connection.Connected || string.IsNullOrEmpty(Borland.Vcl.Units.SysUtils.Trim(TableName))) return;
    FIndexDefs.Clear();
    CheckUpdateQuery(JallaRel.Dac.TStatementType.stCustom);
    TCustomMyDataSet ds = FUpdateQuery as TCustomMyDataSet;
    ds.SQL.Text = "SHOW INDEX FROM " + JallaRel.MyDac.Units.MyClasses.BracketIfNeed(TableName, false);
    // EnableBoolean on the update query is saved, turned off for this read and restored
    // afterwards.
    bool bSaveEnableBoolean = ds.Options.EnableBoolean;
    try {
      ds.Close();
      ds.Options.EnableBoolean = false;
      ds.Execute();
      while (!ds.Eof) {
        string Key_name = ds.FieldByName("Key_name").AsString;
        string Column_name = ds.FieldByName("Column_name").AsString;
        Borland.Vcl.TIndexDef indexDef;
        // IndexOf returns -1 for a key not seen yet, which adds a new definition; a later row for
        // the same key reuses it.
        int I = FIndexDefs.IndexOf(Key_name);
        if (I == -1) {
          indexDef = FIndexDefs.AddIndexDef();
          indexDef.Name = Key_name;
        }
        else
          indexDef = FIndexDefs[I];
        // Columns are joined with ";". For example, a two-column key on a and b gives Fields
        // "a;b". Existing definitions are cleared before the read, so each run starts from an
        // empty list.
        if (!string.IsNullOrEmpty(indexDef.Fields))
          indexDef.Fields += ";" + Column_name + "";
        else
          indexDef.Fields = Column_name;
        // A row with Non_unique 0 adds ixUnique; any other value leaves the options as they are.
        if (ds.FieldByName("Non_unique").AsInteger == 0) 
          indexDef.Options = indexDef.Options | Borland.Vcl.TIndexOptions.ixUnique;
        ds.Next();
      }

      ds.Close();
    }
    catch (System.Exception) {
    }

    // Exceptions from the read are caught and discarded, so this close and the EnableBoolean
    // restore run on both paths, and the definitions read before a failure stay in place.
    ds.Close();
    ds.Options.EnableBoolean = bSaveEnableBoolean;
  }
  #region Class Constructor
  /// <summary>
  /// As in TMyDataSetOptions, runs the MyAccess unit's class constructor first.
  /// </summary>
  static TCustomMyTable() {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
  }
  #endregion
  #region Destructor
  /// <summary>
  /// Limit starts at -1 and offset at 0, so a new table adds no LIMIT clause to its SELECT.
  /// </summary>
  public TCustomMyTable(System.ComponentModel.Component Owner) : base(Owner) {
    FLimit = -1;
    FIndexDefs = new Borland.Vcl.TIndexDefs(this);
  }
  /// <summary>
  /// Disposed_ makes a second call a no-op; the index definitions are freed before the base
  /// destroy.
  /// </summary>
  public override void Destroy() {
    if (!Disposed_) {
      FIndexDefs.Free();
      base.Destroy();
      Disposed_ = true;
    }
  }
  #endregion
  /// <summary>
  ///   Prepares dataset's query for execution on server.
  /// </summary>
  public override void Prepare() {
    // PrepareSQL runs first so that the base prepares the built statement.
    PrepareSQL();
    base.Prepare();
  }
  /// <summary>
  /// Raises a database error when no table name is set. A statement is written only when SQL is
  /// empty, so text already in SQL is kept; the setters clear SQL to force a rebuild.
  /// </summary>
  public void PrepareSQL() {
    if (string.IsNullOrEmpty(this.TableName)) 
      Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STableNameNotDefined"), null);
    if (SQL.Count == 0) {
      string Query;
      if (!Options.UseHandler) {
        Query = "SELECT * FROM " + this.QuoteName(TableName) + "";
        if (!string.IsNullOrEmpty(OrderFields)) 
          Query += " ORDER BY " + OrderFields + "";
        // LIMIT is added only when a limit or offset is set. For example, Offset 20 with Limit -1
        // gives LIMIT 20, 2147483647, while Limit -1 with Offset 0 adds nothing.
        if (FLimit != -1 || FOffset != 0) 
          Query += " LIMIT " + Borland.Vcl.Units.SysUtils.IntToStr(FOffset) + ", " + Borland.Vcl.Units.SysUtils.IntToStr(FLimit == -1 ? int.MaxValue : FLimit) + "";
      }
      else {
        if (ReferenceEquals(Connection, null)) System.Diagnostics.Debug.Assert(false, @"Assertion failure

Unit: MyAccess; File: D:\Projects\Delphi\Mydac\Source\MyAccess.pas; Line: 3665");
        if (ReferenceEquals(Connection.IConnection(), null)) System.Diagnostics.Debug.Assert(false, @"Assertion failure

Unit: MyAccess; File: D:\Projects\Delphi\Mydac\Source\MyAccess.pas; Line: 3666");
        // This local is true when both client and server are 4.1, the opposite sense of the
        // SeparatedHandler method. In that case, OPEN and CLOSE are written into the query itself.
        bool SeparatedHandler = Connection.IConnection().IsClient41 && Connection.IConnection().IsServer41;
        Query = "";
        if (SeparatedHandler) 
          Query = "HANDLER " + this.QuoteName(TableName) + " OPEN; ";
        Query += "HANDLER " + this.QuoteName(TableName) + " READ";
        // FIRST is added unless the token after the index name is =, < or >. For example,
        // HandlerIndex idx gives READ idx FIRST, while idx = (5) is sent as written. An empty
        // index also reads FIRST.
        string Index = Borland.Vcl.Units.SysUtils.Trim(Options.HandlerIndex);
        if (!string.IsNullOrEmpty(Index)) {
          Query += " " + Index + "";
          TMyParser Parser = new TMyParser(Index);
          try {
            Parser.OmitBlank = true;
            Parser.OmitComment = true;
            Parser.GetNextCode();
            string Str;
            Parser.GetNext(out Str);
            if (Str != "=" && Str != "<" && Str != ">") 
              Query += " FIRST";
          }
          finally {
            Parser.Free();
          }
        }
        else 
          Query += " FIRST";
        // FilterSQL becomes the WHERE clause of the HANDLER READ.
        if (!string.IsNullOrEmpty(FilterSQL)) 
          Query += " WHERE " + FilterSQL + "";
        // Unlike the SELECT form, the handler form always gets a LIMIT. With both sides at 4.1 and
        // default settings, the text is HANDLER t OPEN; HANDLER t READ FIRST LIMIT 0, 2147483647;
        // HANDLER t CLOSE, where t is the quoted table name.
        int Limit_ = 0;
        if (FLimit == -1) 
          Limit_ = int.MaxValue;
        else 
          Limit_ = FLimit;
        Query += " LIMIT " + Borland.Vcl.Units.SysUtils.IntToStr(FOffset) + ", " + Borland.Vcl.Units.SysUtils.IntToStr(Limit_) + "";
        if (SeparatedHandler) {
          Query += ";";
          Query += " HANDLER " + this.QuoteName(TableName) + " CLOSE";
        }

      }

      SQL.Text = Query;
    }
  }
  /// <summary>
  /// Builds the statement first, as Prepare does.
  /// </summary>
  public override void Execute() {
    PrepareSQL();
    base.Execute();
  }
  /// <summary>
  ///   Truncates specified table.
  /// </summary>
  /// <remarks>
  ///   The method physically deletes all data from the table (using the <c>TRUNCATE</c>
  ///   statement), and this data cannot be restored.
  /// </remarks>
  public void EmptyTable() {
    // Raises when no table name is set. The connection is taken with BeginConnection and always
    // released in finally, and an active dataset is refreshed after the truncate so it shows the
    // emptied table.
    if (string.IsNullOrEmpty(TableName)) 
      Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STableNameNotDefined"), null);
    BeginConnection(true);
    try {
      Connection.ExecSQL("TRUNCATE TABLE " + this.QuoteName(TableName), new System.Object[] {
        Borland.Vcl.Units.Variants.Null()}
      );
      if (Active) 
        Refresh();
    }
    finally {
      EndConnection();
    }
  }
  /// <summary>Name of the table used in the query.
  /// </summary>
  /// <remarks>
  ///   This property specifies name of the table in database to query
  ///   records from. The associated query has a form of
  ///   <c>SELECT * FROM &lt;TableName&gt;</c> with respect to
  ///   the order specified in <c>OrderFields</c>.
  /// </remarks>
  [System.ComponentModel.Browsable(false)]
  public string TableName {
    get {
      return FTableName;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      SetTableName(value);
    }
  }
  /// <summary>Fields which will be used to sorting</summary>
  [System.ComponentModel.Browsable(false)]
  public string OrderFields {
    get {
      return FOrderFields;
    }
    set {
      SetOrderFields(value);
    }
  }
  /// <summary>
  ///   Sets maximum number of records to view from database.
  /// </summary>
  /// <remarks>
  ///   If <c>Limit</c> has value -1, then all records are fetched from database.
  ///   Otherwise, only <c>Limit</c> records are fetched.
  /// </remarks>
  [System.ComponentModel.Browsable(false)]
  public int Limit {
    get {
      return FLimit;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      SetLimit(value);
    }
  }
  /// <summary>
  ///   Sets offset of first record fetched from database.
  /// </summary>
  [System.ComponentModel.Browsable(false)]
  public int Offset {
    get {
      return FOffset;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      SetOffset(value);
    }
  }
  /// <summary>
  ///   Includes options that control data processing.
  /// </summary>
  [System.ComponentModel.Browsable(false)]
  public new TMyTableOptions Options {
    get {
      return GetOptions();
    }
    set {
      SetOptions(value);
    }
  }
  /// <summary>Interface to index definitions</summary>
  /// <remarks>
  ///   Contains information about existing indexes.
  /// </remarks>
  [System.ComponentModel.Browsable(false)]
  public Borland.Vcl.TIndexDefs IndexDefs {
    // Each read goes through GetIndexDefs, which calls Update first.
    get {
      return GetIndexDefs();
    }
  }
}
[Borland.Delphi.TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TMyTableOptions : TMyDataSetOptions {
  /// <summary>
  /// When true, PrepareSQL builds HANDLER statements instead of a SELECT.
  /// </summary>
  internal bool FUseHandler;
  /// <summary>
  /// Index part of the HANDLER READ clause; it is empty by default, which makes PrepareSQL read
  /// FIRST.
  /// </summary>
  internal string FHandlerIndex;
  /// <summary>
  /// Requires the owner to be inactive, forwards the value to the record set and clears the owner's
  /// SQL so that PrepareSQL switches between the SELECT and HANDLER forms.
  /// </summary>
  internal void SetUseHandler(bool Value) {
    if (FUseHandler != Value) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FUseHandler = Value;
      (FOwner as TCustomMyDataSet).FIRecordSet.SetProp(1029, Value);
      (FOwner as TCustomMyDataSet).SQL.Clear();
    }
  }
  /// <summary>
  /// The index is not sent to the record set. SQL is cleared, so it takes effect when the query is
  /// next rebuilt.
  /// </summary>
  internal void SetHandlerIndex(string Value) {
    // Null and empty compare equal, so switching between them does nothing.
    if ((FHandlerIndex ?? "") != (Value ?? "")) {
      (FOwner as TCustomMyDataSet).CheckInactive();
      FHandlerIndex = Value;
      (FOwner as TCustomMyDataSet).SQL.Clear();
    }
  }
  /// <summary>
  /// UseHandler is copied before HandlerIndex; both setters clear the destination owner's SQL when
  /// the value changes.
  /// </summary>
  protected override void AssignTo(System.MarshalByRefObject Dest) {
    base.AssignTo(Dest);
    if (Dest is TMyTableOptions) {
      (Dest as TMyTableOptions).UseHandler = UseHandler;
      (Dest as TMyTableOptions).HandlerIndex = HandlerIndex;
    }
  }
  #region Constructor
  public TMyTableOptions(JallaRel.Dac.TCustomDADataSet Owner) : base(Owner) {
    FUseHandler = false;
    FHandlerIndex = "";
  }
  #endregion
  [System.ComponentModel.DefaultValue((short) (0))]
  [System.ComponentModel.Browsable(true)]
  public bool UseHandler {
    get {
      return FUseHandler;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      SetUseHandler(value);
    }
  }
  /// <summary>
  /// Carries no DefaultValue attribute, unlike UseHandler.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  public string HandlerIndex {
    get {
      return FHandlerIndex;
    }
    [param: System.Runtime.InteropServices.In()]
    set {
      SetHandlerIndex(value);
    }
  }
  #region Class Constructor
  /// <summary>
  /// As in TMyDataSetOptions, runs the MyAccess unit's class constructor first.
  /// </summary>
  static TMyTableOptions() {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
  }
  #endregion
}
}
