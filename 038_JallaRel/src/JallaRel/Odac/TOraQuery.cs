/*
 * Re-exposes inherited query members for designers. Each property is redeclared with new and
 * Browsable(true), and each getter and setter only reads or writes the base member of the same
 * name. Members shaped as get_/set_/stored_ methods keep that shape here. Every event accessor is
 * marked Synchronized, so each read or write holds this instance's monitor. Nothing is stored,
 * converted or checked in this class, so values, defaults and validation all stay in the base
 * classes. A static constructor runs the Ora unit's class initialisation first.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraQuery : TCustomOraQuery
    {
        #region Properties
        /// <summary>
        /// Because these members use new rather than override, callers that hold the object through
        /// a TCustomOraQuery or TOraDataSet reference reach the base member directly. Both paths
        /// only forward, so they yield the same value, but logic added to an accessor here would be
        /// skipped for such callers.
        /// </summary>
        [Browsable(true)]
        public new string UpdatingTable
        {
            get
            {
                // Reading into a local before returning has the same effect as returning
                // base.UpdatingTable directly. Every forward below repeats this shape.
                var Result = base.UpdatingTable;
                return Result;
            }

            set { base.UpdatingTable = value; }
        }

        /// <summary>
        /// The field list is kept as the raw string the caller sets. Nothing here splits it, trims
        /// it or treats an empty string differently.
        /// </summary>
        [Browsable(true)]
        public new string KeyFields
        {
            get
            {
                var Result = base.KeyFields;
                return Result;
            }

            set { base.KeyFields = value; }
        }

        /// <summary>
        /// KeySequence and SequenceMode are forwarded separately, so setting one never changes the
        /// other at this level.
        /// </summary>
        [Browsable(true)]
        public new string KeySequence
        {
            get
            {
                var Result = base.KeySequence;
                return Result;
            }

            set { base.KeySequence = value; }
        }

        /// <summary>
        /// DefaultValue only tells designers and serializers which value counts as the default.
        /// Neither accessor applies it, so the real initial value comes from the base class.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)1)]
        public new TSequenceMode SequenceMode
        {
            get
            {
                var Result = base.SequenceMode;
                return Result;
            }

            set { base.SequenceMode = value; }
        }

        /// <summary>
        /// The setter hands the given TStrings object to the base setter unchanged, and whether
        /// that object is kept or its lines are copied is decided in the base.
        /// </summary>
        [Browsable(true)]
        public new Borland.Vcl.TStrings SQLInsert
        {
            get
            {
                var Result = base.SQLInsert;
                return Result;
            }

            set { base.SQLInsert = value; }
        }

        /// <summary>
        /// SQLDelete, SQLUpdate and SQLRefresh forward in the same way as SQLInsert. SQLLock
        /// differs because its base setter copies lines through Assign.
        /// </summary>
        [Browsable(true)]
        public new Borland.Vcl.TStrings SQLDelete
        {
            get
            {
                var Result = base.SQLDelete;
                return Result;
            }

            set { base.SQLDelete = value; }
        }

        [Browsable(true)]
        public new Borland.Vcl.TStrings SQLUpdate
        {
            get
            {
                var Result = base.SQLUpdate;
                return Result;
            }

            set { base.SQLUpdate = value; }
        }

        /// <summary>
        /// Forwards to TCustomOraQuery.SQLLock, so a read returns the update-SQL list at index 4. A
        /// write copies the given lines into that list rather than storing the passed object.
        /// </summary>
        [Browsable(true)]
        public new Borland.Vcl.TStrings SQLLock
        {
            get
            {
                var Result = base.SQLLock;
                return Result;
            }

            set { base.SQLLock = value; }
        }

        [Browsable(true)]
        public new Borland.Vcl.TStrings SQLRefresh
        {
            get
            {
                var Result = base.SQLRefresh;
                return Result;
            }

            set { base.SQLRefresh = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool LocalUpdate
        {
            get
            {
                var Result = base.LocalUpdate;
                return Result;
            }

            set { base.LocalUpdate = value; }
        }

        /// <summary>
        /// The getter returns base.Session with no cast, so the base value already has the
        /// TOraSession type. The Params methods below, by contrast, need an explicit cast.
        /// </summary>
        [Browsable(true)]
        public new TOraSession Session
        {
            get
            {
                var Result = base.Session;
                return Result;
            }

            set { base.Session = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)(-1))]
        public new bool ParamCheck
        {
            get
            {
                var Result = base.ParamCheck;
                return Result;
            }

            set { base.ParamCheck = value; }
        }

        [Browsable(true)]
        public new Borland.Vcl.TStrings SQL
        {
            get
            {
                var Result = base.SQL;
                return Result;
            }

            set { base.SQL = value; }
        }

        /// <summary>
        /// MasterSource, MasterFields and DetailFields are three independent forwards. Nothing here
        /// checks that they are set together or that the two field lists match in count.
        /// </summary>
        [Browsable(true)]
        public new Borland.Vcl.TDataSource MasterSource
        {
            get
            {
                var Result = base.MasterSource;
                return Result;
            }

            set { base.MasterSource = value; }
        }

        [Browsable(true)]
        public new string MasterFields
        {
            get
            {
                var Result = base.MasterFields;
                return Result;
            }

            set { base.MasterFields = value; }
        }

        [Browsable(true)]
        public new string DetailFields
        {
            get
            {
                var Result = base.DetailFields;
                return Result;
            }

            set { base.DetailFields = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool Debug
        {
            get
            {
                var Result = base.Debug;
                return Result;
            }

            set { base.Debug = value; }
        }

        /// <summary>
        /// Macros is exposed through explicit get_/set_ methods flagged SpecialName rather than
        /// through a C# property. Each method only reads or assigns the base Macros property.
        /// </summary>
        [SpecialName]
        public new TMacros get_Macros()
        {
            var Result = base.Macros;
            return Result;
        }

        [SpecialName]
        public new void set_Macros(TMacros Value) { base.Macros = Value; }

        /// <summary>
        /// Returns exactly what the base stored_Macros returns, with no condition added here.
        /// </summary>
        public new bool stored_Macros() { var Result = base.stored_Macros(); return Result; }

        [SpecialName]
        public new TOraParams get_Params()
        {
            // The cast throws InvalidCastException if the base Params holds an object that is not
            // a TOraParams. A null value passes the cast and is returned as null.
            var Result = (TOraParams)base.Params;
            return Result;
        }

        /// <summary>
        /// The parameter type is TOraParams, so any value set through this method will pass the
        /// cast in get_Params.
        /// </summary>
        [SpecialName]
        public new void set_Params(TOraParams Value) { base.Params = Value; }

        public new bool stored_Params() { var Result = base.stored_Params(); return Result; }

        /// <summary>
        /// The designer treats 25 as the unchanged value. Neither accessor checks the range, so
        /// zero or negative counts reach the base as given.
        /// </summary>
        [DefaultValue(25)]
        [Browsable(true)]
        public new int FetchRows
        {
            get
            {
                var Result = base.FetchRows;
                return Result;
            }

            set { base.FetchRows = value; }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public new bool FetchAll
        {
            get
            {
                var Result = base.FetchAll;
                return Result;
            }

            set { base.FetchAll = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool NonBlocking
        {
            get
            {
                var Result = base.NonBlocking;
                return Result;
            }

            set { base.NonBlocking = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool ReadOnly
        {
            get
            {
                var Result = base.ReadOnly;
                return Result;
            }

            set { base.ReadOnly = value; }
        }

        /// <summary>
        /// UniDirectional, CachedUpdates, ReadOnly and the other flags are each forwarded on their
        /// own. Combinations of them are neither rejected nor adjusted here.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool UniDirectional
        {
            get
            {
                var Result = base.UniDirectional;
                return Result;
            }

            set { base.UniDirectional = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool CachedUpdates
        {
            get
            {
                var Result = base.CachedUpdates;
                return Result;
            }

            set { base.CachedUpdates = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)(-1))]
        public new bool AutoCommit
        {
            get
            {
                var Result = base.AutoCommit;
                return Result;
            }

            set { base.AutoCommit = value; }
        }

        /// <summary>
        /// The filter text is passed through as a plain string, with no SQL parsing or validation
        /// at this level.
        /// </summary>
        [Browsable(true)]
        public new string FilterSQL
        {
            get
            {
                var Result = base.FilterSQL;
                return Result;
            }

            set { base.FilterSQL = value; }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public new TLockMode LockMode
        {
            get
            {
                var Result = base.LockMode;
                return Result;
            }

            set { base.LockMode = value; }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public new TRefreshOptions RefreshOptions
        {
            get
            {
                var Result = base.RefreshOptions;
                return Result;
            }

            set { base.RefreshOptions = value; }
        }

        [Browsable(true)]
        public new TOraDataSetOptions Options
        {
            get
            {
                var Result = base.Options;
                return Result;
            }

            set { base.Options = value; }
        }

        /// <summary>
        /// The notification object is only read from or handed to the base. These accessors neither
        /// subscribe to it nor release it.
        /// </summary>
        [Browsable(true)]
        public new TOraChangeNotification ChangeNotification
        {
            get
            {
                var Result = base.ChangeNotification;
                return Result;
            }

            set { base.ChangeNotification = value; }
        }

        /// <summary>
        /// ReturnParams, LocalConstraints, RefreshMode and OptionsDS follow the get_/set_/stored_
        /// pattern of Macros. They forward to the base's own accessor methods instead of a base
        /// property.
        /// </summary>
        [SpecialName]
        public new bool get_ReturnParams()
        {
            var Result = base.get_ReturnParams();
            return Result;
        }

        [SpecialName]
        public new void set_ReturnParams(bool Value) { base.set_ReturnParams(Value); }

        public new bool stored_ReturnParams() { var Result = base.stored_ReturnParams(); return Result; }

        [SpecialName]
        public new bool get_LocalConstraints()
        {
            var Result = base.get_LocalConstraints();
            return Result;
        }

        [SpecialName]
        public new void set_LocalConstraints(bool Value) { base.set_LocalConstraints(Value); }

        /// <summary>
        /// Returns the base answer unchanged; no extra condition is added.
        /// </summary>
        public new bool stored_LocalConstraints()
        {
            var Result = base.stored_LocalConstraints();
            return Result;
        }

        [SpecialName]
        public new TRefreshMode get_RefreshMode()
        {
            var Result = base.get_RefreshMode();
            return Result;
        }

        [SpecialName]
        public new void set_RefreshMode(TRefreshMode Value) { base.set_RefreshMode(Value); }

        public new bool stored_RefreshMode() { var Result = base.stored_RefreshMode(); return Result; }

        [SpecialName]
        public new TOraDataSetOptionsDS get_OptionsDS()
        {
            var Result = base.get_OptionsDS();
            return Result;
        }

        [SpecialName]
        public new void set_OptionsDS(TOraDataSetOptionsDS Value) { base.set_OptionsDS(Value); }

        public new bool stored_OptionsDS() { var Result = base.stored_OptionsDS(); return Result; }

        #region Events

        /// <summary>
        /// Synchronized makes each call hold a lock on this instance while it runs. Concurrent
        /// event reads and writes through these methods, and through any other Synchronized member
        /// of the object, are therefore serialised. Code that touches the backing field or base
        /// event directly takes no such lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TAfterExecuteEvent get_AfterExecute()
        {
            // The three execute-related events read and write the inherited backing fields
            // FAfterExecute, FBeforeUpdateExecute and FAfterUpdateExecute directly, so no base
            // accessor runs for them.
            var result = FAfterExecute;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterExecute(TAfterExecuteEvent Value)
        {
            FAfterExecute = Value;
        }

        /// <summary>
        /// Both update-execute events share the TUpdateExecuteEvent delegate type but have separate
        /// backing fields, so assigning one leaves the other as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TUpdateExecuteEvent get_BeforeUpdateExecute()
        {
            var result = FBeforeUpdateExecute;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeUpdateExecute(TUpdateExecuteEvent Value)
        {
            FBeforeUpdateExecute = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TUpdateExecuteEvent get_AfterUpdateExecute()
        {
            var result = FAfterUpdateExecute;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterUpdateExecute(TUpdateExecuteEvent Value)
        {
            FAfterUpdateExecute = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TUpdateErrorEvent get_OnUpdateError()
        {
            // From OnUpdateError onward, the events forward to the base member of the same name
            // instead of a field.
            var result = base.OnUpdateError;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnUpdateError(TUpdateErrorEvent Value)
        {
            base.OnUpdateError = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TUpdateRecordEvent get_OnUpdateRecord()
        {
            var result = base.OnUpdateRecord;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnUpdateRecord(TUpdateRecordEvent Value)
        {
            base.OnUpdateRecord = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TBeforeFetchEvent get_BeforeFetch()
        {
            var result = base.BeforeFetch;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeFetch(TBeforeFetchEvent Value)
        {
            base.BeforeFetch = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TAfterFetchEvent get_AfterFetch()
        {
            var result = base.AfterFetch;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterFetch(TAfterFetchEvent Value)
        {
            base.AfterFetch = Value;
        }

        #endregion

        /// <summary>
        /// The getter returns base.UpdateObject without a cast, so the base value already has the
        /// TOraUpdateSQL type.
        /// </summary>
        [Browsable(true)]
        public new TOraUpdateSQL UpdateObject
        {
            get
            {
                var Result = base.UpdateObject;
                return Result;
            }

            set { base.UpdateObject = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool Active
        {
            get
            {
                var Result = base.Active;
                return Result;
            }

            set { base.Active = value; }
        }

        [DefaultValue((short)(-1))]
        [Browsable(true)]
        public new bool AutoCalcFields
        {
            get
            {
                var Result = base.AutoCalcFields;
                return Result;
            }

            set { base.AutoCalcFields = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new bool Filtered
        {
            get
            {
                var Result = base.Filtered;
                return Result;
            }

            set { base.Filtered = value; }
        }

        /// <summary>
        /// Filter, Filtered and FilterOptions are separate forwards, and setting one does not touch
        /// the others at this level.
        /// </summary>
        [Browsable(true)]
        public new string Filter
        {
            get
            {
                var Result = base.Filter;
                return Result;
            }

            set { base.Filter = value; }
        }

        [Browsable(true)]
        [DefaultValue((short)0)]
        public new Borland.Vcl.TFilterOptions FilterOptions
        {
            get
            {
                var Result = base.FilterOptions;
                return Result;
            }

            set { base.FilterOptions = value; }
        }

        [Browsable(true)]
        public new string IndexFieldNames
        {
            get
            {
                var Result = base.IndexFieldNames;
                return Result;
            }

            set { base.IndexFieldNames = value; }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public new bool ObjectView
        {
            get
            {
                var Result = base.ObjectView;
                return Result;
            }

            set { base.ObjectView = value; }
        }

        #region Data Set Events

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeOpen()
        {
            // Follows the same Synchronized forwarding as the events above. A null handler is
            // passed to the base unchanged, like any other value.
            var result = base.BeforeOpen;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeOpen(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeOpen = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterOpen()
        {
            var result = base.AfterOpen;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterOpen(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterOpen = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeClose()
        {
            var result = base.BeforeClose;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeClose(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeClose = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterClose()
        {
            var result = base.AfterClose;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterClose(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterClose = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeInsert()
        {
            var result = base.BeforeInsert;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeInsert(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeInsert = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterInsert()
        {
            var result = base.AfterInsert;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterInsert(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterInsert = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeEdit()
        {
            var result = base.BeforeEdit;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeEdit(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeEdit = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterEdit()
        {
            var result = base.AfterEdit;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterEdit(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterEdit = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforePost()
        {
            var result = base.BeforePost;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforePost(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforePost = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterPost()
        {
            var result = base.AfterPost;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterPost(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterPost = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeCancel()
        {
            var result = base.BeforeCancel;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeCancel(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeCancel = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterCancel()
        {
            var result = base.AfterCancel;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterCancel(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterCancel = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeDelete()
        {
            var result = base.BeforeDelete;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeDelete(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeDelete = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterDelete()
        {
            var result = base.AfterDelete;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterDelete(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterDelete = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeScroll()
        {
            var result = base.BeforeScroll;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeScroll(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeScroll = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterScroll()
        {
            var result = base.AfterScroll;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterScroll(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterScroll = Value;
        }

        /// <summary>
        /// A plain forward: how this handler is used together with AutoCalcFields is decided
        /// entirely by the base dataset.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_OnCalcFields()
        {
            var result = base.OnCalcFields;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnCalcFields(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.OnCalcFields = Value;
        }

        /// <summary>
        /// The error events take TDataSetErrorEvent and OnFilterRecord takes TFilterRecordEvent.
        /// These accessors differ from the notify-event ones only in delegate type.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetErrorEvent get_OnDeleteError()
        {
            var result = base.OnDeleteError;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnDeleteError(Borland.Vcl.TDataSetErrorEvent Value)
        {
            base.OnDeleteError = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetErrorEvent get_OnEditError()
        {
            var result = base.OnEditError;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnEditError(Borland.Vcl.TDataSetErrorEvent Value)
        {
            base.OnEditError = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TFilterRecordEvent get_OnFilterRecord()
        {
            var result = base.OnFilterRecord;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnFilterRecord(Borland.Vcl.TFilterRecordEvent Value)
        {
            base.OnFilterRecord = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_OnNewRecord()
        {
            var result = base.OnNewRecord;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnNewRecord(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.OnNewRecord = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetErrorEvent get_OnPostError()
        {
            var result = base.OnPostError;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnPostError(Borland.Vcl.TDataSetErrorEvent Value)
        {
            base.OnPostError = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_AfterRefresh()
        {
            var result = base.AfterRefresh;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_AfterRefresh(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.AfterRefresh = Value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new Borland.Vcl.TDataSetNotifyEvent get_BeforeRefresh()
        {
            var result = base.BeforeRefresh;
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_BeforeRefresh(Borland.Vcl.TDataSetNotifyEvent Value)
        {
            base.BeforeRefresh = Value;
        }

        #endregion

        /// <summary>
        /// Fields has only a getter, so it cannot be assigned through this class. The collection
        /// returned is whatever object the base exposes.
        /// </summary>
        [Browsable(true)]
        public new Borland.Vcl.TFields Fields
        {
            get
            {
                var Result = base.Fields;
                return Result;
            }
        }

        #endregion

        /// <summary>
        /// The owner is passed to the base constructor and nothing else is set here, so every
        /// initial value comes from TCustomOraQuery and its ancestors.
        /// </summary>
        public TOraQuery(Component Owner)
            : base(Owner)
        {
        }

        static TOraQuery()
        {
            // Runs the Units.Ora class constructor before this type's static members are used. The
            // runtime runs a class constructor at most once, so the call has no further effect if
            // that unit is already initialised.
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }
    }
}
