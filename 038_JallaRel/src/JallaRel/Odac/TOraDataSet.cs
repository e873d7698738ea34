/*
 * Specializes the generic data-access dataset for the session and command types of this namespace.
 * It attaches a TOCIRecordSet and its TOCICommand, copies option values into them as numbered
 * properties, and passes key-sequence, sequence-mode and lock settings to a TOraDataSetService.
 * Setters keep each value in a field and forward it only when the record set, command or service
 * already exists. SetIRecordSet and SetDataSetService replay the stored values when those objects
 * are attached later, so settings made before opening take effect. Errors from execute and open
 * are rethrown as new EOraError objects, and typed accessors such as GetLob and GetNumber resolve
 * a handle kept in the active record buffer into its managed value object.
 */
using System;
using System.Text;
using Borland.Vcl;
using Borland.Delphi;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    [TUnitNameAttribute("JallaRel.Odac.Ora")]
    public partial class TOraDataSet : TCustomDADataSet
    {
        /// <summary>
        /// Its only effect in this class is in SetCheckMode, where it decides whether the updater's
        /// CheckOnLock flag is on.
        /// </summary>
        internal TCheckMode FCheckMode;
        internal TSequenceMode FSequenceMode;
        /// <summary>
        /// Holds the trimmed sequence name. SetDataSetService passes it to a newly attached service
        /// as property 0x65, so a value set before the service exists is not lost.
        /// </summary>
        internal string FKeySequence;
        /// <summary>
        /// Set only through SetIRecordSet. It is null whenever the attached record set is not a
        /// TOCIRecordSet.
        /// </summary>
        protected internal TOCIRecordSet FIRecordSet;
        /// <summary>
        /// Taken from FIRecordSet in SetIRecordSet and reset to null along with it. Most members
        /// check it for null because it exists only once a record set is attached.
        /// </summary>
        protected internal TOCICommand FICommand;
        /// <summary>
        /// Refers to the same object as the base data set service, but with the derived type. It
        /// stays null until SetDataSetService receives a TOraDataSetService.
        /// </summary>
        protected internal TOraDataSetService FDataSetService;

        /// <summary>
        /// Returns null when Connection is unset or is some other connection type.
        /// </summary>
        internal TOraSession GetSession()
        {
            TOraSession result = this.Connection as TOraSession;
            return result;
        }

        /// <summary>
        /// An attached change notification is moved to the new session too, so the dataset and its
        /// notification always share a connection.
        /// </summary>
        internal void SetSession(TOraSession Value)
        {
            this.Connection = Value;
            if (this.FChangeNotification != null)
            {
                this.FChangeNotification.Session = Value;
            }
        }

        internal TOraParams GetParams()
        {
            TParams result = base.Params;
            return result as TOraParams;
        }

        internal void SetParams(TOraParams Value)
        {
            base.Params = Value;
        }

        /// <summary>
        /// The flag is stored even when there is no command yet. SetIRecordSet later copies
        /// FNonBlocking into the new command as property 0x3e9.
        /// </summary>
        internal void SetNonBlocking(bool Value)
        {
            this.FNonBlocking = Value;
            if (this.FICommand != null)
            {
                this.FICommand.SetProp(0x3e9, Value);
            }
        }

        /// <summary>
        /// Reads command property 13 and converts it to int. With no command the result is 0 rather
        /// than an error.
        /// </summary>
        internal int GetRowsProcessed()
        {
            int result;
            object Value = null;
            if (this.FICommand != null)
            {
                this.FICommand.GetProp(13, ref Value);
                result = Convert.ToInt32(Value);
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// CheckPrepared runs first so that FICommand should exist; if it is still null, the
        /// assertion helper below is called with this location. The result is true only when the
        /// command's SQL type equals 34.
        /// </summary>
        internal bool GetIsPLSQL()
        {
            this.CheckPrepared();
            if ((this.FICommand == null))
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Ora.pas", 0x1be4);
            }
            bool result = this.FICommand.GetSQLType() == 34;
            return result;
        }

        /// <summary>
        /// Unlike GetIsPLSQL, this does not prepare the statement first, so before preparation it
        /// can return 0.
        /// </summary>
        internal int GetSQLType()
        {
            int result;
            if ((this.FICommand != null))
            {
                result = this.FICommand.GetSQLType();
            }
            else
            {
                result = 0;
            }
            return result;
        }

        internal TOraCursor GetCursor()
        {
            TOraCursor result = base.Cursor as TOraCursor;
            return result;
        }

        internal TOraDataSetOptions GetOptions()
        {
            TOraDataSetOptions result = base.Options as TOraDataSetOptions;
            return result;
        }

        internal void SetCursor(TOraCursor Value)
        {
            base.Cursor = Value;
        }

        /// <summary>
        /// Assign copies the values into the options object the dataset already owns; the object
        /// passed in is not stored.
        /// </summary>
        internal void SetOptions(TOraDataSetOptions Value)
        {
            this.Options.Assign(Value);
        }

        /// <summary>
        /// The field keeps the trimmed text. A service that is already attached is updated at once;
        /// otherwise SetDataSetService sends FKeySequence when the service arrives.
        /// </summary>
        internal void SetKeySequence(string Value)
        {
            this.FKeySequence = Borland.Vcl.Units.SysUtils.Trim(Value);
            if ((this.FDataSetService != null))
            {
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x65, Value);
            }
        }

        /// <summary>
        /// The field is always updated. The service, if present, receives it as property 0x66, and
        /// SetDataSetService replays it for a service attached later.
        /// </summary>
        internal void SetSequenceMode(TSequenceMode Value)
        {
            this.FSequenceMode = Value;
            if ((this.FDataSetService != null))
            {
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x66, this.FSequenceMode);
            }
        }

        /// <summary>
        /// Only cmException turns CheckOnLock on; cmNone and any other mode turn it off. If no
        /// service or updater exists yet, only the field changes.
        /// </summary>
        internal void SetCheckMode(TCheckMode Value)
        {
            this.FCheckMode = Value;
            if (((this.FDataSetService != null) && (this.FDataSetService.Updater != null)))
            {
                this.FDataSetService.Updater.CheckOnLock = (Value == TCheckMode.cmException);
            }
        }

        /// <summary>
        /// The cast converts between this namespace's TLockMode and the base library's by numeric
        /// value, so the two enums must keep matching values.
        /// </summary>
        internal TLockMode GetLockMode()
        {
            TLockMode result = (TLockMode)base.LockMode;
            return result;
        }

        internal void SetLockMode(TLockMode Value)
        {
            base.LockMode = (JallaRel.Dac.TLockMode)Value;
        }

        /// <summary>
        /// The dataset is first removed from the old notification's FDatasets so it is never
        /// registered twice. The new notification is then wired to the command, session and dataset
        /// list. A null value detaches the command from any notification.
        /// </summary>
        internal void SetChangeNotification(TOraChangeNotification Value)
        {
            if ((this.FChangeNotification != null))
            {
                this.FChangeNotification.FDatasets.Remove(this);
            }
            this.FChangeNotification = Value;
            if ((this.FChangeNotification != null))
            {
                if ((this.FICommand != null))
                {
                    this.FICommand.ChangeNotification = this.FChangeNotification.FIChangeNotification;
                }
                this.FChangeNotification.Session = this.Session;
                this.FChangeNotification.FDatasets.Add(this);
            }
            else
            {
                if ((this.FICommand != null))
                {
                    this.FICommand.ChangeNotification = null;
                }
            }
        }

        internal bool GetStrictUpdate()
        {
            bool result = this.Options.StrictUpdate;
            return result;
        }

        internal void SetStrictUpdate(bool Value)
        {
            this.Options.StrictUpdate = Value;
        }

        internal bool GetReturnParams()
        {
            bool result = this.Options.ReturnParams;
            return result;
        }

        internal void SetReturnParams(bool Value)
        {
            this.Options.ReturnParams = Value;
        }

        /// <summary>
        /// Bit 1 of RefreshOptions marks refresh after insert and bit 2 marks refresh after update.
        /// Both bits give rmAlways, only bit 2 gives rmAfterUpdate, only bit 1 gives rmAfterInsert,
        /// and neither gives rmNone.
        /// </summary>
        internal TRefreshMode GetRefreshMode()
        {
            TRefreshMode result = TRefreshMode.rmNone;
            if ((((int) this.RefreshOptions) & 2) != 0)
            {
                if ((((int) this.RefreshOptions) & 1) != 0)
                {
                    result = TRefreshMode.rmAlways;
                }
                else
                {
                    result = TRefreshMode.rmAfterUpdate;
                }
            }
            else
            {
                if ((((int) this.RefreshOptions) & 1) != 0)
                {
                    result = TRefreshMode.rmAfterInsert;
                }
            }
            return result;
        }

        /// <summary>
        /// Only bits 1 and 2 are changed, and all other RefreshOptions bits are kept. For example,
        /// rmAfterInsert sets bit 1 through the first test. Bit 2 is set only when the mode's
        /// ordinal is 2 or 3.
        /// </summary>
        internal void SetRefreshMode(TRefreshMode Value)
        {
            TRefreshOptions rRefreshOptions = this.RefreshOptions;
            if (((Value == TRefreshMode.rmAfterInsert) || (Value == TRefreshMode.rmAlways)))
            {
                rRefreshOptions = ((TRefreshOptions) (((int) rRefreshOptions) | 1));
            }
            else
            {
                // The mask -2 clears bit 1 and keeps every other bit. The mask -3 used below
                // clears bit 2 in the same way.
                rRefreshOptions = ((TRefreshOptions) (((int) rRefreshOptions) & -2));
            }
            if (((((byte) Value) >= 2) && (((byte) Value) < 4)))
            {
                rRefreshOptions = ((TRefreshOptions) (((int) rRefreshOptions) | 2));
            }
            else
            {
                rRefreshOptions = ((TRefreshOptions) (((int) rRefreshOptions) & -3));
            }
            this.RefreshOptions = rRefreshOptions;
        }

        /// <summary>
        /// Options and OptionsDS return the same object; only its static type differs.
        /// </summary>
        internal TOraDataSetOptionsDS GetOptionsDS()
        {
            TOraDataSetOptionsDS result = this.GetOptions();
            return result;
        }

        internal void SetOptionsDS(TOraDataSetOptionsDS Value)
        {
            this.GetOptions().Assign(Value);
        }

        /// <summary>
        /// Always returns true and leaves PSKeyFields as passed in.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        protected override bool PreventPSKeyFields([MarshalAs(UnmanagedType.LPWStr)] ref string PSKeyFields)
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// Up to three sources are used in turn. If KeyFields is not set, the base ordering is
        /// used. Otherwise the record set's index fields are used when IndexFieldNames is set, and
        /// failing that the ORDER BY clause of the final SQL.
        /// </summary>
        protected internal override TIndexDef PSGetDefaultOrder()
        {
            TIndexDef result;
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(this.KeyFields, "") == 0)
            {
                result = base.PSGetDefaultOrder();
            }
            else
            {
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.SysUtils.Trim(this.IndexFieldNames), "") != 0)
                {
                    // This path can open the dataset as a side effect, because
                    // GetIndexDefFromIndexFields activates an inactive dataset.
                    result = GetIndexDefFromIndexFields(this);
                }
                else
                {
                    // An empty field list from the ORDER BY gives null rather than a TIndexDef
                    // with no fields.
                    string OrderFields = Borland.Vcl.Units.DBCommon.GetIndexForOrderBy(this.GetFinalSQL(), this); result = OrderFields == "" ? null : new TIndexDef(null) { Fields = OrderFields };
                }
            }
            return result;
        }

        protected internal override void CheckInactive()
        {
            base.CheckInactive();
        }

        /// <summary>
        /// The base may already have attached a record set through SetIRecordSet. A new
        /// TOCIRecordSet is created only when FIRecordSet is still null afterwards.
        /// </summary>
        protected override void CreateIRecordSet()
        {
            base.CreateIRecordSet();
            if ((this.FIRecordSet == null))
            {
                this.SetIRecordSet(new TOCIRecordSet());
            }
        }

        /// <summary>
        /// The base is updated first, then the typed references are cached. Every option is pushed
        /// into the new record set and command so they match the dataset's current settings,
        /// whatever happened before they existed.
        /// </summary>
        protected override void SetIRecordSet(TData Value)
        {
            base.SetIRecordSet(Value);
            this.FIRecordSet = Value as TOCIRecordSet;
            if ((this.FIRecordSet != null))
            {
                this.FICommand = this.FIRecordSet.GetCommand() as TOCICommand;
                if ((this.Options != null))
                {
                    // Each option is written as a numbered property, some on the record set and
                    // some on the command. A property written to the wrong object would not take
                    // effect.
                    this.FIRecordSet.SetProp(0x3eb, this.Options.get_AutoClose());
                    this.FICommand.SetProp(0x3ed, this.Options.get_FieldsAsString());
                    this.FIRecordSet.SetProp(0x3ef, this.Options.get_DeferredLobRead());
                    this.FICommand.SetProp(0x3f2, this.Options.get_CacheLobs());
                    this.FICommand.SetProp(0x3f5, this.Options.get_ScrollableCursor());
                    this.FICommand.SetProp(0x3fb, this.Options.get_RawAsString());
                    this.FICommand.SetProp(0x402, this.Options.TemporaryLobUpdate);
                    this.FICommand.SetProp(0x409, this.Options.StatementCache);
                    this.FICommand.SetProp(0x40f, this.Options.PrefetchRows);
                }
                // This runs even when Options is null, so a NonBlocking value set before the
                // record set existed is applied here.
                this.FICommand.SetProp(0x3e9, this.FNonBlocking);
                if (this.FChangeNotification != null)
                {
                    this.FICommand.ChangeNotification = this.FChangeNotification.FIChangeNotification;
                }
            }
            else
            {
                // Any other record set type leaves both typed references null. Members that test
                // FICommand then fall back to stored fields or return 0.
                this.FICommand = null;
            }
        }

        /// <summary>
        /// Returns the metaclass the base uses to create the service, so the service it builds is a
        /// TOraDataSetService that SetDataSetService can type.
        /// </summary>
        [return: TAliasTypeAttribute(typeof(TDataSetService.__nb1bae6f414680d3797488ffc))]
        protected override TDataSetService.__nb1bae6f414680d3797488ffc GetDataSetServiceClass()
        {
            TDataSetService.__nb1bae6f414680d3797488ffc result = TOraDataSetService.MetaTOraDataSetService.of;
            return result;
        }

        /// <summary>
        /// Repeats the setters' forwarding for a freshly attached service: key sequence, sequence
        /// mode, temporary LOB update, extended field info and scrollable cursor are all sent as
        /// numbered properties.
        /// </summary>
        protected override void SetDataSetService(TDataSetService Value)
        {
            base.SetDataSetService(Value);
            this.FDataSetService = Value as TOraDataSetService;
            if ((this.FDataSetService != null))
            {
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x65, this.FKeySequence);
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x66, this.FSequenceMode);
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x402, this.Options.TemporaryLobUpdate);
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x67, this.Options.ExtendedFieldsInfo);
                ((TCustomOraDataSetService) this.FDataSetService).SetProp(0x3f5, this.Options.get_ScrollableCursor());
            }
        }

        /// <summary>
        /// Every dataset gets a TOraSQL command bound to itself through SetCommand.
        /// </summary>
        protected override void CreateCommand()
        {
            TOraSQL OraSQL = new TOraSQL(this);
            this.SetCommand(OraSQL);
        }

        protected override TDADataSetOptions CreateOptions()
        {
            TDADataSetOptions result = new TOraDataSetOptions(this);
            return result;
        }

        /// <summary>
        /// The explicit Connection wins. Otherwise Ora.DefSession is used only when
        /// Ora.UseDefSession is set, and the result is null if neither applies.
        /// </summary>
        protected override TCustomDAConnection UsedConnection()
        {
            TCustomDAConnection result;
            if ((this.Connection != null))
            {
                result = this.Connection;
            }
            else
            {
                if (Ora.UseDefSession)
                {
                    result = Ora.DefSession;
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        protected override void OpenCursor(bool InfoQuery)
        {
            base.OpenCursor(InfoQuery);
        }

        /// <summary>
        /// Marking FieldDefs as not updated makes the next open read field definitions again
        /// instead of reusing the ones from this cursor.
        /// </summary>
        protected internal override void CloseCursor()
        {
            base.CloseCursor();
            this.FieldDefs.Updated = false;
        }

        /// <summary>
        /// An EOraError is replaced by a new EOraError with the same code and component. Any other
        /// exception is recorded and then rethrown unchanged.
        /// </summary>
        protected override void InternalExecute()
        {
            try
            {
                base.InternalExecute();
            }
            catch (EOraError e)
            {
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e;
                EOraError OraError = e;
                // Only error code 24344 gets a different message: the text of the session's
                // GetCompilationError for FinalSQL. This requires UsedConnection to be a
                // TOraSession.
                if ((OraError.ErrorCode == 24344))
                {
                    throw new EOraError(OraError.ErrorCode, (this.UsedConnection() as TOraSession).GetCompilationError(this.FinalSQL), OraError.Component);
                }
                else
                {
                    throw new EOraError(OraError.ErrorCode, OraError.Message, OraError.Component);
                }
            }
            catch (Exception e)
            {
                // The exception object, unwrapped from RuntimeWrappedException when needed, is
                // assigned to a static field of the System unit. It is then rethrown with throw,
                // so the original stack trace is kept.
                object ExceptObject = e;
                if (e is System.Runtime.CompilerServices.RuntimeWrappedException)
                    ExceptObject = ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException;
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptObject;
                throw;
            }
        }

        /// <summary>
        /// If either the field or its definition has a type code of 100 to 101 or 103 to 108, the
        /// two types must match exactly. Otherwise the base check decides. For example, a field of
        /// type 104 bound to a definition of type 105 raises the mismatch error.
        /// </summary>
        protected internal override void CheckFieldCompatibility(TField Field, TFieldDef FieldDef)
        {
            bool IsOraType = false;
            int FieldType = (int) Field.DataType;
            if (((FieldType >= 100) && (FieldType <= 101)) || ((FieldType >= 103) && (FieldType <= 108)))
            {
                IsOraType = true;
            }
            int FieldDefType = (int) FieldDef.DataType;
            if (((FieldDefType >= 100) && (FieldDefType <= 101)) || ((FieldDefType >= 103) && (FieldDefType <= 108)))
            {
                IsOraType = true;
            }
            if (IsOraType)
            {
                if ((Field.DataType != FieldDef.DataType))
                {
                    // The message arguments are the field's display name followed by the field
                    // classes for the field's type and for the definition's type.
                    string Msg = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Borland.Vcl.Units.DBConsts), "Borland.Vcl.DBConsts:SFieldTypeMismatch");
                    object[] Args = new object[3];
                    Args[0] = Field.DisplayName;
                    Args[1] = TField.ClassName(Ora.GetODACFieldClass(Field.DataType));
                    Args[2] = TField.ClassName(Ora.GetODACFieldClass(FieldDef.DataType));
                    Borland.Vcl.Units.Db.DatabaseErrorFmt(Msg, Args, this);
                }
            }
            else
            {
                base.CheckFieldCompatibility(Field, FieldDef);
            }
        }

        /// <summary>
        /// A parent-scroll DataEvent is raised on each nested dataset that is active.
        /// </summary>
        protected internal override void DoAfterOpen()
        {
            base.DoAfterOpen();
            int First = 0;
            // Last is raised by one so that the do-while stops after index Count minus one. With
            // no nested datasets, Last is -1 and the loop is skipped.
            int Last = this.NestedDataSets.Count - 1;
            int i = First;
            if ((Last >= i))
            {
                Last += 1;
                do
                {
                    TDataSet Dataset = this.NestedDataSets[i] as TDataSet;
                    if (Dataset.Active)
                    {
                        Dataset.DataEvent(TDataEvent.deParentScroll, null);
                    }
                    i += 1;
                } while ((i != Last));
            }
        }

        /// <summary>
        /// After a canceled fetch, the buffers are resynchronized unless the AutoClose option is
        /// on. The flag is cleared before base.DoAfterScroll runs, so scroll handlers no longer see
        /// it set.
        /// </summary>
        protected internal override void DoAfterScroll()
        {
            if (this.FFetchCanceled)
            {
                if ((!this.Options.FAutoClose))
                {
                    this.Resync(default(TResyncMode));
                }
                this.FFetchCanceled = false;
            }
            base.DoAfterScroll();
        }

        /// <summary>
        /// Old values of timestamp fields and of type codes 103 to 107 are passed explicitly as
        /// Field.OldValue. A memo whose field description has SubDataType 1 is bound as a plain
        /// string. All other cases use the base assignment.
        /// </summary>
        protected override void AssignFieldValue(TDAParam Param, TField Field, [MarshalAs(UnmanagedType.U1)] bool Old)
        {
            if ((Old && ((Field.DataType == TFieldType.ftTimeStamp) || ((int) Field.DataType == 105) || ((int) Field.DataType == 106) || ((int) Field.DataType == 103) || ((int) Field.DataType == 104) || ((int) Field.DataType == 107))))
            {
                Param.AssignFieldValue(Field, Field.OldValue);
            }
            else
            {
                if ((Field.DataType == TFieldType.ftMemo))
                {
                    TFieldDesc FieldDesc = (Field.DataSet as TCustomDADataSet).GetFieldDesc(Field);
                    if (((FieldDesc != null) && (FieldDesc.SubDataType == 1)))
                    {
                        Param.DataType = TFieldType.ftString;
                        Param.AsString = Field.AsString;
                    }
                    else
                    {
                        base.AssignFieldValue(Param, Field, Old);
                    }
                }
                else
                {
                    base.AssignFieldValue(Param, Field, Old);
                }
            }
        }

        /// <summary>
        /// After the base copy, NonBlocking and CheckMode are copied only when Dest is also a
        /// TOraDataSet.
        /// </summary>
        protected override void AssignTo(MarshalByRefObject Dest)
        {
            base.AssignTo(Dest);
            if ((Dest is TOraDataSet))
            {
                (Dest as TOraDataSet).NonBlocking = this.NonBlocking;
                (Dest as TOraDataSet).CheckMode = this.CheckMode;
            }
        }

        /// <summary>
        /// For parameter types 0x67 to 0x6b, compares the parameter's value object with the master
        /// field value and copies that value into the parameter. It returns true when they differ.
        /// For example, a non-null parameter against a null field returns true, and the parameter
        /// becomes null.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        protected override bool NeedDetailRefresh(TDAParam Param, TSharedObject FieldValue)
        {
            bool result;
            int ParamType = (int) Param.DataType;
            if ((ParamType >= 0x67) && (ParamType <= 0x68))
            {
                TOraInterval Interval = (Param as TOraParam).ParamObject as TOraInterval;
                if ((FieldValue == null))
                {
                    result = !Interval.IsNull;
                    Interval.IsNull = true;
                }
                else
                {
                    TOraInterval OraInterval = FieldValue as TOraInterval;
                    // Exactly one side being null means the value changed. Compare is called only
                    // when both sides are non-null, and any nonzero result means a refresh is
                    // needed.
                    result = (Interval.IsNull ^ OraInterval.IsNull);
                    if ((((!result && !Interval.IsNull) && !OraInterval.IsNull)))
                    {
                        result = (Interval.Compare(OraInterval) != 0);
                    }
                    // The field value is copied into the parameter whatever the result, so the
                    // next call compares against this master value.
                    OraInterval.AssignTo(Interval);
                }
            }
            else
            {
                if ((ParamType >= 0x69) && (ParamType <= 0x6a))
                {
                    TOraTimeStamp TimeStamp = (Param as TOraParam).ParamObject as TOraTimeStamp;
                    if ((FieldValue == null))
                    {
                        result = !TimeStamp.IsNull;
                        TimeStamp.IsNull = true;
                    }
                    else
                    {
                        TOraTimeStamp OraTS = FieldValue as TOraTimeStamp;
                        result = (TimeStamp.IsNull ^ OraTS.IsNull);
                        if ((((!result && !TimeStamp.IsNull) && !OraTS.IsNull)))
                        {
                            result = (TimeStamp.Compare(OraTS) != 0);
                        }
                        OraTS.AssignTo(TimeStamp);
                    }
                }
                else
                {
                    if ((ParamType == 0x6b))
                    {
                        TOraNumber Number = (Param as TOraParam).ParamObject as TOraNumber;
                        if ((FieldValue == null))
                        {
                            result = !Number.IsNull;
                            Number.IsNull = true;
                        }
                        else
                        {
                            TOraNumber OraNum = FieldValue as TOraNumber;
                            result = (Number.IsNull ^ OraNum.IsNull);
                            if ((((!result && !Number.IsNull) && !OraNum.IsNull)))
                            {
                                result = (OraNum.Compare(Number) != 0);
                            }
                            OraNum.AssignTo(Number);
                        }
                    }
                    else
                    {
                        result = base.NeedDetailRefresh(Param, FieldValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a variant into a newly allocated unmanaged buffer for type codes 0x6d to 0x6f,
        /// 0x70 to 0x71 and 0x73, and sets ValueType to the form actually written. Other codes go
        /// to the base. Variant types 0 and 1 (empty and null) give IntPtr.Zero and allocate
        /// nothing, and unlisted variant types raise EConvertError.
        /// </summary>
        protected override void CopyFieldValue([In] object Value, out IntPtr ValuePtr, out int ValueType, TFieldDesc FieldDesc, [MarshalAs(UnmanagedType.U1)] bool UseFieldType)
        {
            ValueType = FieldDesc.DataType;
            int DataType = ValueType;
            if ((DataType >= 0x6d) && (DataType <= 0x6f))
            {
                int VariantType = Borland.Vcl.Units.Variants.VarType(Value);
                if ((VariantType < 2))
                {
                    ValuePtr = IntPtr.Zero;
                }
                else if ((VariantType == 7))
                {
                    // A date variant is stored as an 8-byte double. A DateTime is first turned
                    // into an OLE automation date with ToOADate.
                    ValuePtr = Marshal.AllocHGlobal(8);
                    Marshal.WriteInt64(ValuePtr, BitConverter.DoubleToInt64Bits(Value is DateTime ? ((DateTime) Value).ToOADate() : Convert.ToDouble(Value)));
                    ValueType = 8;
                }
                else if (((VariantType == 8) || (VariantType == 0x16)))
                {
                    // Strings are encoded with the system default code page and end with a zero
                    // byte. For example, "abc" takes 3 bytes plus the terminator, so 4 bytes are
                    // allocated, and ValueType becomes 1.
                    byte[] ByteArray = Encoding.Default.GetBytes(Value.ToString());
                    ValuePtr = Marshal.AllocHGlobal(ByteArray.Length + 1);
                    Marshal.Copy(ByteArray, 0, ValuePtr, ByteArray.Length);
                    Marshal.WriteByte(ValuePtr, ByteArray.Length, 0);
                    ValueType = 1;
                }
                else
                {
                    throw new EConvertError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
                }
            }
            else
            {
                if ((DataType >= 0x70) && (DataType <= 0x71))
                {
                    int VariantType = Borland.Vcl.Units.Variants.VarType(Value);
                    if ((VariantType < 2))
                    {
                        ValuePtr = IntPtr.Zero;
                    }
                    else if (((VariantType == 8) || (VariantType == 0x16)))
                    {
                        byte[] ByteArray = Encoding.Default.GetBytes(Value.ToString());
                        ValuePtr = Marshal.AllocHGlobal(ByteArray.Length + 1);
                        Marshal.Copy(ByteArray, 0, ValuePtr, ByteArray.Length);
                        Marshal.WriteByte(ValuePtr, ByteArray.Length, 0);
                        ValueType = 1;
                    }
                    else
                    {
                        throw new EConvertError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
                    }
                }
                else
                {
                    if ((DataType == 0x73))
                    {
                        int VariantType = Borland.Vcl.Units.Variants.VarType(Value);
                        switch (VariantType)
                        {
                            case 0:
                            case 1:
                                ValuePtr = IntPtr.Zero;
                                break;
                            case 2:
                            case 3:
                            case 17:
                            case 18:
                                // Integer variant types are written as 4 bytes with ValueType 4.
                                // Floating types below are written as 8-byte doubles with
                                // ValueType 5.
                                ValuePtr = Marshal.AllocHGlobal(4);
                                Marshal.WriteInt32(ValuePtr, Convert.ToInt32(Value));
                                ValueType = 4;
                                break;
                            case 4:
                            case 5:
                            case 6:
                                ValuePtr = Marshal.AllocHGlobal(8);
                                Marshal.WriteInt64(ValuePtr, BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value)));
                                ValueType = 5;
                                break;
                            case 8:
                            case 0x16:
                                byte[] ByteArray = Encoding.Default.GetBytes(Value.ToString());
                                ValuePtr = Marshal.AllocHGlobal(ByteArray.Length + 1);
                                Marshal.Copy(ByteArray, 0, ValuePtr, ByteArray.Length);
                                Marshal.WriteByte(ValuePtr, ByteArray.Length, 0);
                                ValueType = 1;
                                break;
                            default:
                                throw new EConvertError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
                        }
                    }
                    else
                    {
                        base.CopyFieldValue(Value, out ValuePtr, out ValueType, FieldDesc, UseFieldType);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same error handling as InternalExecute, except that no error code gets a
        /// replacement message.
        /// </summary>
        protected override void InternalOpen()
        {
            try
            {
                base.InternalOpen();
            }
            catch (EOraError e)
            {
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e;
                EOraError OraError = e;
                throw new EOraError(OraError.ErrorCode, OraError.Message, OraError.Component);
            }
            catch (Exception e)
            {
                object ExceptObject = e;
                if (e is System.Runtime.CompilerServices.RuntimeWrappedException)
                    ExceptObject = ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException;
                Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptObject;
                throw;
            }
        }

        public override string SQLAddWhere(string SQLText, string Condition)
        {
            // The four SQL text helpers delegate to the matching Ora functions. They take the text
            // as a parameter and do not read this dataset's SQL.
            string result = Ora.AddWhere(SQLText, Condition);
            return result;
        }

        protected override string SQLDeleteWhere(string SQLText)
        {
            string result = Ora.DeleteWhere(SQLText);
            return result;
        }

        protected override string SQLSetOrderBy(string SQLText, string Fields)
        {
            string result = Ora.SetOrderBy(SQLText, Fields);
            return result;
        }

        protected override string SQLGetOrderBy(string SQLText)
        {
            string result = Ora.GetOrderBy(SQLText);
            return result;
        }

        /// <summary>
        /// Writes the inherited FModified field directly, without any other processing.
        /// </summary>
        protected internal new void SetModified([MarshalAs(UnmanagedType.U1)] bool Value)
        {
            FModified = Value;
        }

        /// <summary>
        /// Returns true only when the base returns a non-zero record buffer. The GetLob-style
        /// accessors depend on this to tell whether there is an active record.
        /// </summary>
        protected internal new bool GetActiveRecBuf(ref IntPtr RecBuf)
        {
            RecBuf = base.GetActiveRecBuf(); bool result = RecBuf != IntPtr.Zero;
            return result;
        }

        protected internal new TData GetData()
        {
            TData result = this.Data;
            return result;
        }

        /// <summary>
        /// Writes the XML attributes that describe a column's type. Length is 50 for codes 0x6d to
        /// 0x71. For 0x73 it is FieldDesc.Length plus one when Scale is nonzero; for example,
        /// length 10 with scale 2 gives 11. Unhandled codes return right after the base call, so
        /// the maybenull attribute is written only for the types handled here.
        /// </summary>
        protected override void WriteFieldXMLDataType(TField Field, TFieldDesc FieldDesc, [MarshalAs(UnmanagedType.LPWStr)][In] string FieldAlias, XmlTextWriter XMLWriter)
        {
            int Length;
            int DataType = (int) FieldDesc.DataType;
            if ((DataType >= 0x6d) && (DataType <= 0x71))
            {
                Length = 0x32;
            }
            else
            {
                if ((DataType == 0x73))
                {
                    Length = FieldDesc.Length;
                    if ((FieldDesc.Scale != 0))
                    {
                        Length += 1;
                    }
                }
                else
                {
                    Length = 0;
                }
            }
            if (((DataType == 0x66) || (DataType == 0x68)))
            {
                XMLWriter.WriteAttributeString("dt:type", "bin.hex");
                XMLWriter.WriteAttributeString("dt:maxLength", "2147483647");
                XMLWriter.WriteAttributeString("rs:long", "true");
            }
            else
            {
                if (((DataType == 0x67) || ((DataType == 0x69) || ((DataType == 0x74) || (DataType == 0x7b)))))
                {
                    XMLWriter.WriteAttributeString("dt:type", "string");
                    XMLWriter.WriteAttributeString("dt:maxLength", "2147483647");
                    // The str database type is added only when the session is not using Unicode.
                    // This needs UsedConnection to be a TOraSession.
                    if (!(this.UsedConnection() as TOraSession).Options.UseUnicode)
                    {
                        XMLWriter.WriteAttributeString("rs:dbtype", "str");
                    }
                    XMLWriter.WriteAttributeString("rs:long", "true");
                }
                else
                {
                    if (((DataType >= 0x6d) && (DataType <= 0x71)) || (DataType == 0x73))
                    {
                        XMLWriter.WriteAttributeString("dt:type", "string");
                        XMLWriter.WriteAttributeString("dt:maxLength", Length.ToString());
                        XMLWriter.WriteAttributeString("rs:dbtype", "str");
                    }
                    else
                    {
                        base.WriteFieldXMLDataType(Field, FieldDesc, FieldAlias, XMLWriter);
                        return;
                    }
                }
            }
            // Only fields that are required and not read-only are marked as not nullable.
            if ((Field.Required && (Field.ReadOnly == false)))
            {
                XMLWriter.WriteAttributeString("rs:maybenull", "false");
            }
        }

        protected internal TOraUpdateSQL GetUpdateObject()
        {
            TOraUpdateSQL result = base.UpdateObject as TOraUpdateSQL;
            return result;
        }

        protected internal void SetUpdateObject(TOraUpdateSQL Value)
        {
            base.UpdateObject = Value;
        }

        /// <summary>
        /// The defaults are no lock checking and smPost for sequences. Nested tables are created
        /// from TOraNestedTable.
        /// </summary>
        public TOraDataSet(Component Owner) : base(Owner)
        {
            this.FCheckMode = TCheckMode.cmNone;
            this.FSequenceMode = TSequenceMode.smPost;
            this.NestedDataSetClass = TOraNestedTable.MetaTOraNestedTable.oj;
        }

        /// <summary>
        /// Disposed_ makes repeated calls do nothing. The dataset leaves its notification's list
        /// before base teardown, so the notification does not keep a reference to a destroyed
        /// dataset.
        /// </summary>
        public override void Destroy()
        {
            if ((this.Disposed_ == false))
            {
                if ((this.FChangeNotification != null))
                {
                    this.FChangeNotification.FDatasets.Remove(this);
                }
                base.Destroy();
                this.Disposed_ = true;
            }
        }

        /// <summary>
        /// Does nothing when no record set is attached.
        /// </summary>
        public void BreakExec()
        {
            if ((this.FIRecordSet != null))
            {
                this.FIRecordSet.BreakExec();
            }
        }

        /// <summary>
        /// Reports fetched only when no execution is in progress and the base also reports all rows
        /// fetched.
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool Fetched()
        {
            int IsFetched;
            if (((this.Executing() == false) && base.Fetched()))
            {
                IsFetched = 1;
            }
            else
            {
                IsFetched = 0;
            }
            bool result = IsFetched != 0;
            return result;
        }

        /// <summary>
        /// Reads command property 0x3ec. Without a command the offset is 0, and GetErrorPos then
        /// reports row 0 and column 0.
        /// </summary>
        public int ErrorOffset()
        {
            int result;
            object Value = null;
            if ((this.FICommand != null))
            {
                this.FICommand.GetProp(0x3ec, ref Value);
                result = Convert.ToInt32(Value);
            }
            else
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// Converts ErrorOffset into a 1-based row and column in FinalSQL. CR LF counts as one line
        /// break. The walk stops at the offset, the end of the text or a zero character. For
        /// example, with "SELECT\r\nX" and offset 8, the walk passes "SELECT", skips CR LF to reach
        /// i = 9 with Row = 2, and gives Col = 1.
        /// </summary>
        public void GetErrorPos(ref int Row, ref int Col)
        {
            int i, s, Offset;
            string TempSQL = this.FinalSQL;

            i = 1;
            s = i;
            Offset = this.ErrorOffset();
            if ((Offset > 0))
            {
                Row = 1;
                while (((i - 1 < TempSQL.Length) && (TempSQL[i - 1] != Convert.ToChar(0)) && (i - 1 < Offset)))
                {
                    if (((TempSQL[i - 1] == 13) || (TempSQL[i - 1] == 10)))
                    {
                        // The check i < Length makes sure the character after a CR exists before
                        // testing it for LF.
                        if (((TempSQL[i - 1] == 13) && (i < TempSQL.Length) && (TempSQL[i+1 - 1] == 10)))
                        {
                            i += 2;
                        }
                        else
                        {
                            i += 1;
                        }
                        Row += 1;
                        s = i;
                    }
                    else
                    {
                        i += 1;
                    }
                }
                Col = (i - s) + 1;
            }
            else
            {
                Row = 0;
                Col = 0;
            }
        }

        /// <summary>
        /// The overload number is added after a colon; for example, Name "P" with the default
        /// overload becomes "P:0". InternalCreateProcCall is called with true and then false.
        /// </summary>
        public void CreateProcCall([MarshalAs(UnmanagedType.LPWStr)][In] string Name, [Optional] [DefaultParameterValue(0)] [In] int Overload)
        {
            this.InternalCreateProcCall(((Name + ":") + Borland.Vcl.Units.SysUtils.IntToStr(Overload)), true, false);
        }

        /// <summary>
        /// Fills List with one entry per primary or unique constraint of the table, each entry
        /// being that constraint's column names joined by semicolons, and returns List[0] or null
        /// when the list is empty. Entries are appended to a caller-supplied list. A temporary list
        /// is created and freed when List is null.
        /// </summary>
        public string GetKeyList([MarshalAs(UnmanagedType.LPWStr)][In] string TableName, TStrings List)
        {
            string result = null;

            this.BeginConnection(true);
            bool OwnList = (List == null);
            if (OwnList)
            {
                List = new TStringList();
            }
            TOCIRecordSet RecordSet = new TOCIRecordSet();
            try
            {
                TOCIConnection IConnection = TOraUtils.GetIConnection(TOraUtils.MetaTOraUtils.ou, this.UsedConnection() as TOraSession);
                object UseUnicode = null;
                // This connection property decides below whether column text in the fetch buffer
                // is read as UTF-16 or as ANSI.
                IConnection.GetProp(0x3ff, ref UseUnicode);
                RecordSet.SetConnection(IConnection);
                RecordSet.Component = this.FIRecordSet.Component;
                RecordSet.SetSQL("SELECT\r\n  Column_Name Col, Con.Constraint_Name Con\r\nFROM\r\n  All_Constraints Con, All_Cons_Columns Col\r\nWHERE\r\n  Con.Owner = :Owner and\r\n  Col.Owner = :Owner and\r\n  Con.Table_Name = :Name and\r\n  Col.Table_Name = :Name and\r\n  Con.Constraint_Type in ('P', 'U') and\r\n  Con.Constraint_Name = Col.Constraint_Name\r\nORDER BY\r\n  Con.Constraint_Name,Col.Position");
                // "schema.table" is split at the first dot. Without a dot, the schema is the
                // connection's user name in upper case, and the table name is used as given.
                int p = Borland.Delphi.Units.System.Pos(".", TableName);
                string SchemaName;
                if ((p == 0))
                {
                    SchemaName = MemUtils.AnsiUpperCase(this.UsedConnection().Username);
                }
                else
                {
                    SchemaName = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(TableName, 1, p - 1);
                    TableName = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(TableName, p + 1, TableName.Length);
                }
                TCRCommand Command = RecordSet.GetCommand();
                TOraParamDesc ParamDesc = Command.AddParam() as TOraParamDesc;
                ParamDesc.SetName("Name");
                ParamDesc.SetDataType(1);
                ParamDesc.SetParamType(TParamDirection.pdInput);
                int NameLength = TableName == null ? 0 : TableName.Length;
                ParamDesc.SetSize(NameLength);
                ParamDesc.SetItemAsString(1, TableName);
                ParamDesc = Command.AddParam() as TOraParamDesc;
                ParamDesc.SetName("Owner");
                ParamDesc.SetDataType(1);
                ParamDesc.SetParamType(TParamDirection.pdInput);
                int OwnerLength = SchemaName == null ? 0 : SchemaName.Length;
                ParamDesc.SetSize(OwnerLength);
                ParamDesc.SetItemAsString(1, SchemaName);
                RecordSet.Open();
                string PrevCon, CurKey;
                bool Flag = false;
                IntPtr RecBuf = IntPtr.Zero;
                IntPtr FieldBuf;
                RecordSet.AllocRecBuf(ref RecBuf);
                // The fixed 4000-byte field buffer and the record buffer are both freed in the
                // inner finally, before the record set is closed.
                FieldBuf = Marshal.AllocHGlobal(4000);
                CurKey = (PrevCon = "");
                try
                {
                    while (true)
                    {
                        RecordSet.GetNextRecord(RecBuf);
                        if (RecordSet.Eof)
                        {
                            break;
                        }
                        string ColName;
                        string Con;
                        RecordSet.GetField(1, RecBuf, FieldBuf, ref Flag);
                        // Rows whose column name or constraint name comes back null are skipped
                        // and add nothing to CurKey.
                        if ((Flag == false))
                        {
                            if (Convert.ToBoolean(UseUnicode))
                            {
                                ColName = Marshal.PtrToStringUni(FieldBuf);
                            }
                            else
                            {
                                ColName = Marshal.PtrToStringAnsi(FieldBuf);
                            }
                            RecordSet.GetField(2, RecBuf, FieldBuf, ref Flag);
                            if ((Flag == false))
                            {
                                if (Convert.ToBoolean(UseUnicode))
                                {
                                    Con = Marshal.PtrToStringUni(FieldBuf);
                                }
                                else
                                {
                                    Con = Marshal.PtrToStringAnsi(FieldBuf);
                                }
                                // The query orders rows by constraint name and then column
                                // position, so each constraint's columns arrive together. CurKey
                                // is added to List when the next constraint starts, and once more
                                // after the last row.
                                if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Con, PrevCon) != 0))
                                {
                                    PrevCon = Con;
                                    if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(CurKey, "") != 0))
                                    {
                                        List.Add(CurKey);
                                        CurKey = "";
                                    }
                                }
                                if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(CurKey, "") != 0))
                                {
                                    CurKey += ";";
                                }
                                CurKey += ColName;
                            }
                        }
                    }
                    if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(CurKey, "") != 0))
                    {
                        List.Add(CurKey);
                    }
                    if (List.Count > 0)
                    {
                        result = List[0];
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(RecBuf);
                    Marshal.FreeHGlobal(FieldBuf);
                    RecordSet.Close();
                }
            }
            finally
            {
                // The record set and any temporary list are freed even if the query fails.
                // EndConnection balances the BeginConnection call at the start.
                RecordSet.Free();
                if (OwnList)
                {
                    List.Free();
                }
                this.EndConnection();
            }
            return result;
        }

        public TOraParam FindParam([MarshalAs(UnmanagedType.LPWStr)][In] string Value)
        {
            TOraParam result = this.GetParams().FindParam(Value);
            return result;
        }

        public TOraParam ParamByName([MarshalAs(UnmanagedType.LPWStr)][In] string Value)
        {
            TOraParam result = this.GetParams().ParamByName(Value);
            return result;
        }

        public override TStream CreateBlobStream(TField Field, TBlobStreamMode Mode)
        {
            TStream result;
            // Fields of type code 100 get a TBFileStream; all others use the base blob stream.
            if (((int) Field.DataType == 100))
            {
                result = new TBFileStream((TBlobField) Field, Mode);
            }
            else
            {
                result = base.CreateBlobStream(Field, Mode);
            }
            return result;
        }

        /// <summary>
        /// Returns the value object of the named field in the active record, or null when there is
        /// no active record. The field's cell holds a GC handle, which is read from a pointer-sized
        /// unmanaged buffer and resolved. Types other than 0x66 to 0x69 and 0x7b raise the
        /// SNeedLobType database error.
        /// </summary>
        public TOraLob GetLob([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraLob result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            // The cell is zeroed first, so if GetField writes nothing a zero handle is read back.
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    int DataType = (int) FieldDesc.DataType;
                    if ((DataType < 0x66) || ((DataType >= 0x6a) && (DataType != 0x7b)))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedLobType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraLob;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// Uses the same handle lookup as GetLob, but accepts only type codes 0x68 and 0x69. Other
        /// types raise SNeedFileType.
        /// </summary>
        public TOraFile GetFile([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraFile result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    int DataType = (int) FieldDesc.DataType;
                    if ((DataType < 0x68) || (DataType >= 0x6a))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedFileType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraFile;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// Uses the same handle lookup as GetLob, but accepts type codes 0x0f to 0x12. Other types
        /// raise SNeedObjectType, and GetRef, GetArray and GetTable are built on it.
        /// </summary>
        public TOraObject GetObject([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraObject result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    int DataType = (int) FieldDesc.DataType;
                    if ((DataType < 0x0f) || (DataType >= 0x13))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedObjectType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraObject;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// The cast gives null when the object found is not a TOraRef. GetArray and GetTable behave
        /// the same way for their own types.
        /// </summary>
        public TOraRef GetRef([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraRef result = this.GetObject(FieldName) as TOraRef;
            return result;
        }

        public TOraArray GetArray([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraArray result = this.GetObject(FieldName) as TOraArray;
            return result;
        }

        public TOraNestTable GetTable([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraNestTable result = this.GetObject(FieldName) as TOraNestTable;
            return result;
        }

        /// <summary>
        /// Uses the same handle lookup as GetLob, but accepts type codes 0x6d to 0x6f. Other types
        /// raise SNeedTimeStampType.
        /// </summary>
        public TOraTimeStamp GetTimeStamp([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraTimeStamp result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    int DataType = (int) FieldDesc.DataType;
                    if ((DataType < 0x6d) || (DataType >= 0x70))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedTimeStampType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraTimeStamp;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// Uses the same handle lookup as GetLob, but accepts type codes 0x70 and 0x71. Other types
        /// raise SNeedIntervalType.
        /// </summary>
        public TOraInterval GetInterval([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraInterval result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    int DataType = (int) FieldDesc.DataType;
                    if ((DataType < 0x70) || (DataType >= 0x72))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedIntervalType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraInterval;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// Uses the same handle lookup as GetLob, but accepts only type code 0x73. Other types
        /// raise SNeedNumberType.
        /// </summary>
        public TOraNumber GetNumber([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraNumber result;
            TFieldDesc FieldDesc;
            bool Flag = false;
            IntPtr Ptr = IntPtr.Zero;
            IntPtr FieldBuf = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FieldBuf, IntPtr.Zero);
            try
            {
                if (this.GetActiveRecBuf(ref Ptr))
                {
                    FieldDesc = this.Data.FieldByName(FieldName);
                    if ((FieldDesc.DataType != 0x73))
                    {
                        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SNeedNumberType"), null);
                    }
                    this.Data.GetField(FieldDesc.FieldNo, Ptr, FieldBuf, ref Flag);
                    result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(FieldBuf)) as TOraNumber;
                }
                else
                {
                    result = null;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(FieldBuf);
            }
            return result;
        }

        /// <summary>
        /// Returns exactly what GetLob returns for the same field.
        /// </summary>
        public TOraLob GetLobLocator([MarshalAs(UnmanagedType.LPWStr)][In] string FieldName)
        {
            TOraLob result = this.GetLob(FieldName);
            return result;
        }


        // Properties
        [Browsable(false)]
        public TOraSession Session
        {
            get
            {
                TOraSession result = this.GetSession();
                return result;
            }
            set
            {
                this.SetSession(value);
            }
        }

        public TOraParams get_Params()
        {
            TOraParams result = this.GetParams();
            return result;
        }

        public void set_Params(TOraParams Value)
        {
            this.SetParams(Value);
        }

        /// <summary>
        /// Always returns false, like every other stored_ method in this class.
        /// </summary>
        public bool stored_Params()
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Reading returns the stored flag even when no command exists. Writing goes through
        /// SetNonBlocking, which forwards the value to the command.
        /// </summary>
        [Browsable(false)]
        public bool NonBlocking
        {
            get
            {
                bool result = this.FNonBlocking;
                return result;
            }
            set
            {
                this.SetNonBlocking(value);
            }
        }

        /// <summary>
        /// Returns 0 until a command is attached.
        /// </summary>
        [Browsable(false)]
        public int RowsProcessed
        {
            get
            {
                int result = this.GetRowsProcessed();
                return result;
            }
        }

        [Browsable(false)]
        public bool IsQuery
        {
            get
            {
                bool result = this.GetIsQuery();
                return result;
            }
        }

        [Browsable(false)]
        public bool IsPLSQL
        {
            get
            {
                bool result = this.GetIsPLSQL();
                return result;
            }
        }

        [Browsable(false)]
        public int SQLType
        {
            get
            {
                int result = this.GetSQLType();
                return result;
            }
        }

        [Browsable(false)]
        public TOraCursor Cursor
        {
            get
            {
                TOraCursor result = this.GetCursor();
                return result;
            }
            set
            {
                this.SetCursor(value);
            }
        }

        [Browsable(false)]
        public TLockMode LockMode
        {
            get
            {
                TLockMode result = this.GetLockMode();
                return result;
            }
            set
            {
                this.SetLockMode(value);
            }
        }

        [Browsable(false)]
        public TCheckMode CheckMode
        {
            get
            {
                TCheckMode result = this.FCheckMode;
                return result;
            }
            set
            {
                this.SetCheckMode(value);
            }
        }

        [Browsable(false)]
        public TOraDataSetOptions Options
        {
            get
            {
                TOraDataSetOptions result = this.GetOptions();
                return result;
            }
            set
            {
                this.SetOptions(value);
            }
        }

        [Browsable(false)]
        public string KeySequence
        {
            get
            {
                string result = this.FKeySequence;
                return result;
            }
            set
            {
                this.SetKeySequence(value);
            }
        }

        [Browsable(false)]
        public TSequenceMode SequenceMode
        {
            get
            {
                TSequenceMode result = this.FSequenceMode;
                return result;
            }
            set
            {
                this.SetSequenceMode(value);
            }
        }

        [Browsable(false)]
        public TOraChangeNotification ChangeNotification
        {
            get
            {
                TOraChangeNotification result = this.FChangeNotification;
                return result;
            }
            set
            {
                this.SetChangeNotification(value);
            }
        }

        public TRefreshMode get_RefreshMode()
        {
            TRefreshMode result = this.GetRefreshMode();
            return result;
        }

        public void set_RefreshMode(TRefreshMode Value)
        {
            this.SetRefreshMode(Value);
        }

        public bool stored_RefreshMode()
        {
            bool result = false;
            return result;
        }

        public bool get_StrictUpdate()
        {
            bool result = this.GetStrictUpdate();
            return result;
        }

        public void set_StrictUpdate([MarshalAs(UnmanagedType.U1)] bool Value)
        {
            this.SetStrictUpdate(Value);
        }

        public bool stored_StrictUpdate()
        {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Reads and writes the inherited field directly, with nothing forwarded to the record set.
        /// </summary>
        public bool get_LocalConstraints()
        {
            bool result = FLocalConstraints;
            return result;
        }

        public void set_LocalConstraints([MarshalAs(UnmanagedType.U1)] bool Value)
        {
            FLocalConstraints = Value;
        }

        public bool stored_LocalConstraints()
        {
            bool result = false;
            return result;
        }

        public bool get_ReturnParams()
        {
            bool result = this.GetReturnParams();
            return result;
        }

        public void set_ReturnParams([MarshalAs(UnmanagedType.U1)] bool Value)
        {
            this.SetReturnParams(Value);
        }

        public bool stored_ReturnParams()
        {
            bool result = false;
            return result;
        }

        public TOraDataSetOptionsDS get_OptionsDS()
        {
            TOraDataSetOptionsDS result = this.GetOptionsDS();
            return result;
        }

        public void set_OptionsDS(TOraDataSetOptionsDS Value)
        {
            this.SetOptionsDS(Value);
        }

        public bool stored_OptionsDS()
        {
            bool result = false;
            return result;
        }

        [Browsable(false)]
        public TOraUpdateSQL UpdateObject
        {
            get
            {
                TOraUpdateSQL result = this.GetUpdateObject();
                return result;
            }
            set
            {
                this.SetUpdateObject(value);
            }
        }

        /// <summary>
        /// AutoCommit, FetchAll, KeyFields and DMLRefresh each pass straight through to the
        /// inherited property of the same name.
        /// </summary>
        [Browsable(false)]
        public bool AutoCommit
        {
            get
            {
                bool result = base.AutoCommit;
                return result;
            }
            set
            {
                base.AutoCommit = value;
            }
        }

        [Browsable(false)]
        public bool FetchAll
        {
            get
            {
                bool result = base.FetchAll;
                return result;
            }
            set
            {
                base.FetchAll = value;
            }
        }

        [Browsable(false)]
        public string KeyFields
        {
            get
            {
                string result = base.KeyFields;
                return result;
            }
            set
            {
                base.KeyFields = value;
            }
        }

        [Browsable(false)]
        public bool DMLRefresh
        {
            get
            {
                bool result = base.DMLRefresh;
                return result;
            }
            set
            {
                base.DMLRefresh = value;
            }
        }

        /// <summary>
        /// Upper-cases the normalized name and adds the session's cached schema when no dot is
        /// present. For example, if NormalizeName yields "emp", the result is the cached schema
        /// followed by ".EMP". This requires UsedConnection to be a TOraSession.
        /// </summary>
        private static string GetFullTableName([In] TOraDataSet Self, [MarshalAs(UnmanagedType.LPWStr)][In] string Name)
        {
            string result = Borland.Vcl.Units.SysUtils.UpperCase(Self.TablesInfo.TableInfoClass.NormalizeName(Name, false));
            if ((Borland.Delphi.Units.System.Pos(".", result) == 0))
            {
                result = (Self.UsedConnection() as TOraSession).GetCachedSchema() + "." + result;
            }
            return result;
        }

        /// <summary>
        /// Opens the dataset if needed, then builds a TIndexDef from the record set's index fields.
        /// All field names go into Fields and descending ones also into DescFields, both joined by
        /// semicolons. The result is null when there are no index fields or Fields ends up empty.
        /// </summary>
        private static TIndexDef GetIndexDefFromIndexFields([In] TOraDataSet Self)
        {
            int i;
            TIndexDef result = null;
            if ((Self.Active == false))
            {
                Self.Active = true;
            }
            Self.Data.InitFields();
            if ((((TOCIRecordSet)Self.Data).GetIndexFields().Count > 0))
            {
                result = new TIndexDef(null);
                string FldName;
                string DescFields = "";
                string Fields = "";
                int First = 0;
                int Last = ((TOCIRecordSet)Self.Data).GetIndexFields().Count - 1;
                i = First;
                if ((Last >= i))
                {
                    Last += 1;
                    do
                    {
                        FldName = ((TOCIRecordSet)Self.Data).GetIndexFields()[i].FieldDesc.Name;
                        if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Fields, "") != 0))
                        {
                            Fields = Fields + ";" + FldName;
                        }
                        else
                        {
                            Fields = FldName;
                        }
                        if (((TOCIRecordSet)Self.Data).GetIndexFields()[i].DescendingOrder)
                        {
                            if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(DescFields, "") != 0))
                            {
                                DescFields = DescFields + ";" + FldName;
                            }
                            else
                            {
                                DescFields = FldName;
                            }
                        }
                        i += 1;
                    }
                    while ((i != Last));
                }
                result.Fields = Fields;
                result.DescFields = DescFields;
                if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(result.Fields, "") == 0))
                {
                    result.Free();
                    result = (null);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the Ora class constructor first, so its static members such as DefSession and
        /// UseDefSession are initialized before this class reads them.
        /// </summary>
        static TOraDataSet()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
        }
    }
}
