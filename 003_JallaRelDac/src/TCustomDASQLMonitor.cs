/*
 * Routes trace events from data-access components (SQL prepare, unprepare and execute, connect,
 * disconnect, transactions, savepoints, errors and custom messages) to up to three outputs: a
 * statement log (AddStatement), an external DB monitor object (FDBMonitor) and the single OnSQL
 * handler. Static entry points take a Meta and ask its GetMonitor for the live monitor. When there
 * is one, they call the matching Internal* method, which re-applies the streamed Active state,
 * checks Active and TraceFlags, and formats the text. The On* helpers then fill a TMonitorMessage
 * and send it. For paired before/after calls, the message id the DB monitor leaves on the before
 * call goes back through the ref parameter so the caller can pass it to the after call.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
namespace JallaRel.Dac
{
    #region Types

    
    public partial class TCustomDASQLMonitor
    {
        #region Type Meta

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class Meta : Borland.Delphi._TClass
        {

            /// <summary>
            /// Builds the one shared Instance and then forces the outer class's static constructor
            /// to run. That in turn initializes the DASQLMonitor unit, so its globals such as
            /// ShowDebugFormProc are set up before any Meta method is used.
            /// </summary>
            static Meta()
            {
                Instance = new TCustomDASQLMonitor.Meta();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomDASQLMonitor).TypeHandle);
            }

            public Meta() 
            {
                // Ties this metaclass to the concrete component type so the runtime can map the
                // Meta back to TCustomDASQLMonitor.
                FInstanceTypeHandle = typeof(TCustomDASQLMonitor).TypeHandle;
            }


            /// <summary>
            /// Returns the monitor component that should receive events, or null when none is
            /// active. Every static entry point and the TR* methods below test this result first. A
            /// null result turns tracing into a no-op, except for the debug-dialog fallback in
            /// SQLPrepare, SQLUnprepare and SQLExecute.
            /// </summary>
            protected internal virtual TCustomDASQLMonitor GetMonitor()
            {
                return null;
            }


            /// <summary>
            /// Entry point for a transaction start. The BeforeEvent flag picks tpBeforeEvent or
            /// tpAfterEvent. MessageID is passed by ref so that an id set during the before call
            /// can be reused by the caller for the after call.
            /// </summary>
            public virtual void TRStart(Component Component, ref uint MessageID, bool BeforeEvent)
            {
                TCustomDASQLMonitor monitor;
                monitor = GetMonitor();
                if (monitor != null)
                {
                    if (BeforeEvent)
                        monitor.InternalTRStart(Component, TTracePoint.tpBeforeEvent, ref  MessageID);
                    else
                        monitor.InternalTRStart(Component, TTracePoint.tpAfterEvent, ref  MessageID);
                }
            }

            /// <summary>
            /// Same routing as TRStart, but leads to InternalTRCommit. That method reports transact
            /// code 2, which becomes etCommit for the DB monitor.
            /// </summary>
            public virtual void TRCommit(Component Component, ref uint MessageID, bool BeforeEvent)
            {
                TCustomDASQLMonitor monitor;
                monitor = GetMonitor();
                if (monitor != null)
                {
                    if (BeforeEvent)
                        monitor.InternalTRCommit(Component, TTracePoint.tpBeforeEvent, ref  MessageID);
                    else
                        monitor.InternalTRCommit(Component, TTracePoint.tpAfterEvent, ref  MessageID);
                }
            }

            /// <summary>
            /// Same routing as TRStart, but leads to InternalTRRollback. That method reports
            /// transact code 3, which becomes etRollback for the DB monitor.
            /// </summary>
            public virtual void TRRollback(Component Component, ref uint MessageID, bool BeforeEvent)
            {
                TCustomDASQLMonitor monitor;
                monitor = GetMonitor();
                if (monitor != null)
                {
                    if (BeforeEvent)
                        monitor.InternalTRRollback(Component, TTracePoint.tpBeforeEvent, ref  MessageID);
                    else
                        monitor.InternalTRRollback(Component, TTracePoint.tpAfterEvent, ref  MessageID);
                }
            }


            /// <summary>
            /// Builds the type label shown for a parameter: the Db unit's name for its field type,
            /// plus a bracketed length for string-like types. The length is that of the current
            /// AsString value, not a declared size. For example, a string parameter holding "abcd"
            /// gets "[4]" appended, and an empty or null string gets "[0]".
            /// </summary>
            public virtual String GetParamDataType(TDAParam Param)
            {
                String result;
                result = Borland.Vcl.Units.Db.FieldTypeNames[(int)(Param.DataType)];
                // The range test depends on the enum order of TFieldType: every member from
                // ftFixedChar through ftWideString counts as a string type, and ftString is
                // checked on its own.
                if (((TFieldType)(Param.DataType) == TFieldType.ftString) || ((int)(Param.DataType) >= (int)(TFieldType.ftFixedChar) && (int)(Param.DataType) <= (int)(TFieldType.ftWideString)))
                    result = result + "[" + Borland.Vcl.Units.SysUtils.IntToStr(String.IsNullOrEmpty(Param.AsString) ? 0 : Param.AsString.Length) + "]";
                return result;
            }

            /// <summary>
            /// Maps the parameter direction to the short text used in trace output. Any direction
            /// not listed, such as an unknown one, yields an empty string, so the direction part of
            /// the label is left blank.
            /// </summary>
            public virtual String GetParamParamType(TDAParam Param)
            {
                String result;
                switch (Param.ParamType)
                {
                    case TParamType.ptInput:
                        result = "IN";
                        break;
                    case TParamType.ptOutput:
                        result = "OUT";
                        break;
                    case TParamType.ptInputOutput:
                        result = "IN/OUT";
                        break;
                    case TParamType.ptResult:
                        result = "RESULT";
                        break;
                    default:
                        result = "";
                        break;
                }
                return result;
            }

            /// <summary>
            /// Renders a parameter value for the trace. Null shows as &lt;NULL&gt;. Dates go
            /// through the SysUtils locale formatting. Large objects and byte arrays show only
            /// their size as &lt;BLOB:n&gt;. Cursors show as &lt;CURSOR&gt;. Strings are quoted,
            /// and every other type uses AsString unchanged.
            /// </summary>
            public virtual String GetParamValue(TDAParam Param)
            {
                String result;
                result = "";
                if (Param.IsNull)
                {
                    result = "<NULL>";
                }
                else
                {
                    switch (Param.DataType)
                    {
                        case TFieldType.ftDate:
                            result = Borland.Vcl.Units.SysUtils.DateToStr(Param.AsDate);
                            break;
                        case TFieldType.ftDateTime:
                            result = Borland.Vcl.Units.SysUtils.DateTimeToStr(Param.AsDateTime);
                            break;
                        case TFieldType.ftBlob:
                        case TFieldType.ftMemo:
                        case TFieldType.ftOraBlob:
                        case TFieldType.ftOraClob:
                        case TFieldType.ftWideMemo:
                            // Only the size of the blob reference is logged, never its content, so
                            // a 1 MB memo appears as <BLOB:1048576> rather than filling the trace.
                            result = "<BLOB:" + Borland.Vcl.Units.SysUtils.IntToStr((long)(Param.AsBlobRef.Size)) + ">";
                            break;
                        case TFieldType.ftCursor:
                            result = "<CURSOR>";
                            break;
                        case TFieldType.ftString:
                        case TFieldType.ftFixedChar:
                        case TFieldType.ftWideString:
                            result = "'" + Param.AsString + "'";
                            break;
                        case TFieldType.ftBytes:
                        case TFieldType.ftVarBytes:
                            // Byte parameters are read through AsBlob as a string, and its length
                            // stands for the byte count. An empty value reports <BLOB:0>.
                            result = "<BLOB:" + Borland.Vcl.Units.SysUtils.IntToStr(String.IsNullOrEmpty(Param.AsBlob) ? 0 : Param.AsBlob.Length) + ">";
                            break;
                        default:
                            result = Param.AsString;
                            break;
                    }
                }
                return result;
            }

            public virtual String GetCaption()
            {
                // Caption handed to the external DB monitor when SetActive attaches to it.
                // Subclasses can override it to label their own traffic.
                return "DataAccess";
            }

            /// <summary>
            /// Factory used by the metaclass to build a monitor for a given owner. It passes
            /// through the normal constructor, so the default options and activation rules apply.
            /// </summary>
            public virtual Object Create(Component AOwner)
            {
                return new TCustomDASQLMonitor(AOwner);
            }

            protected internal virtual void UpdateRegistry(bool Register, [In] String ClassID, [In] String ProgID)
            {
                // Delegates registry maintenance for this component class to the shared component
                // helper.
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }


        #endregion Meta

    }

    #endregion Types


    #region Main body

    [TUnitName("JallaRel.Dac.DASQLMonitor")]
    public partial class TCustomDASQLMonitor : Component, IDisposable, Borland.Vcl.IComponentProtected, Borland.Vcl.IPersistentProtected
    {
        #region Methods

        /// <summary>
        /// Setter behind Active. It always records the requested value in FStreamedActive. The
        /// change is applied only when the component is not being read from a stream and the value
        /// actually differs. During streaming, Loaded later calls CheckActive to apply the recorded
        /// value.
        /// </summary>
        internal void SetActive(bool Value)
        {
            FStreamedActive = Value;
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csReading) == 0 && Value != FActive)
            {
                FActive = Value;
                // The statement-log client is registered or unregistered only when moSQLMonitor is
                // in Options at the moment of the change.
                if ((Options & TMonitorOptions.moSQLMonitor) != 0)
                {
                    if (FActive)
                        RegisterClient();
                    else
                        UnRegisterClient();
                }
                // With moDBMonitor set, activation fetches the external DB monitor and gives it
                // this class's caption. If no DB monitor is available, FDBMonitor stays null and
                // all On* message senders below skip their work.
                if ((Options & TMonitorOptions.moDBMonitor) != 0)
                {
                    if (FActive)
                    {
                        FDBMonitor = JallaRel.Dac.Units.DBMonitorClient.GetDBMonitor();
                        if (FDBMonitor != null)
                            FDBMonitor.SetCaption((Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta).GetCaption());
                    }
                    else
                        FDBMonitor = null;
                }
            }
        }

        /// <summary>
        /// Stores the new options. While active, it re-syncs only the statement-log registration
        /// with the new moSQLMonitor bit. Adding or removing moDBMonitor here does not attach or
        /// drop FDBMonitor; that happens only on the next change of Active.
        /// </summary>
        internal void SetOptions(TMonitorOptions Value)
        {
            FOptions = Value;
            if (FActive)
            {
                if ((FOptions & TMonitorOptions.moSQLMonitor) != 0)
                    RegisterClient();
                else
                    UnRegisterClient();
            }
        }

        /// <summary>
        /// After the component finishes loading from a stream, applies the Active value recorded
        /// while reading, which SetActive could not act on at that time.
        /// </summary>
        protected internal virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
            CheckActive();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the virtual Loaded, so overrides in
        /// subclasses also run when the framework calls through the interface.
        /// </summary>
        void Borland.Vcl.IComponentProtected.Loaded()
        {
            this.Loaded();
        }

        /// <summary>
        /// Re-applies the last requested Active value. Every Internal* trace method calls this
        /// first. Because SetActive ignores a value equal to the current one, the repeated call
        /// costs little once the state is settled.
        /// </summary>
        protected internal void CheckActive()
        {
            Active = FStreamedActive;
        }

        /// <summary>
        /// Hook for subclasses that attach to a statement-log client. SetActive and SetOptions call
        /// it when moSQLMonitor is on and the monitor becomes or stays active.
        /// </summary>
        protected internal virtual void RegisterClient()
        {
        }

        /// <summary>
        /// Counterpart hook to RegisterClient, called on deactivation or when moSQLMonitor is
        /// removed while active.
        /// </summary>
        protected internal virtual void UnRegisterClient()
        {
        }

        protected internal void AddStatement([In] String St)
        {
        }

        /// <summary>
        /// Replaces the trace flags with a value sent by the client. Data is cut to its low 16 bits
        /// before the cast, so 0x10003 becomes 0x0003.
        /// </summary>
        protected internal void SMClientSignal(Object Sender, int Data)
        {
            FTraceFlags = (TDATraceFlags)(ushort)Data;
        }

        /// <summary>
        /// Sends a connect event to the DB monitor. The extra text carries the user and server on
        /// two lines. The owner fields are zeroed because a connection is reported without a
        /// parent.
        /// </summary>
        protected internal void OnConnect([In] String Username, [In] String Server, [In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            TMonitorMessage M;
            String S;
            if (FDBMonitor != null)
            {
                M.MessageID = AMessageID;
                M.EventType = (byte)(TEventType.etConnect);
                M.TracePoint = (byte)(ATracePoint);
                M.ObjectID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Component);
                M.OwnerID = 0;
                M.OwnerName = "";
                S = SysUtils.Format("Username=%s\r\nServer=%s", new System.Object[]{Username, Server});
                M.ObjectName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Component);
                M.Description = St;
                FDBMonitor.OnEvent(ref  M, S);
                // Only the before call hands the id back. The DB monitor may assign it while
                // handling the message, and the caller then passes it into the matching after call
                // so both halves share one id.
                if (ATracePoint == TTracePoint.tpBeforeEvent)
                    AMessageID = M.MessageID;
            }

        }

        /// <summary>
        /// Disconnect counterpart of OnConnect. It sends an empty extra-text argument, so user and
        /// server appear only inside the description St.
        /// </summary>
        protected internal void OnDisconnect([In] String Username, [In] String Server, [In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            TMonitorMessage M;
            if (FDBMonitor != null)
            {
                M.MessageID = AMessageID;
                M.EventType = (byte)(TEventType.etDisconnect);
                M.TracePoint = (byte)(ATracePoint);
                M.ObjectID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Component);
                M.OwnerID = 0;
                M.OwnerName = "";
                M.ObjectName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Component);
                M.Description = St;
                FDBMonitor.OnEvent(ref  M, "");
                if (ATracePoint == TTracePoint.tpBeforeEvent)
                    AMessageID = M.MessageID;
            }

        }

        /// <summary>
        /// Sends a transaction event once for each parent of the component. TransactEvent 2 maps to
        /// commit, 3 to rollback, and any other value (start uses 1) to a custom event.
        /// </summary>
        protected internal void OnTransact([In] String St, Component Component, int TransactEvent, TTracePoint ATracePoint, ref uint AMessageID)
        {
            Component Parent;
            // M starts zeroed so that fields left unset by this method go out as zero.
            TMonitorMessage M = default;
            int i, C;
            if (FDBMonitor != null)
            {
                M.MessageID = AMessageID;
                switch(TransactEvent)
                {
                    case 2:
                        M.EventType = (byte)(TEventType.etCommit);
                        break;
                    case 3:
                        M.EventType = (byte)(TEventType.etRollback);
                        break;
                    default:
                        M.EventType = (byte)(TEventType.etCustom);
                        break;
                }
                M.TracePoint = (byte)(ATracePoint);
                M.ObjectID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Component);
                M.ObjectName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Component);
                M.Description = St;
                C = 0;
                i = C;
                // For a TDATransaction the parents are its connections; for anything else there is
                // exactly one parent slot. A transaction with two connections produces two OnEvent
                // calls that differ only in OwnerID and OwnerName. A transaction with no
                // connections sends nothing.
                var loopMax = GetParentCount(Component) - 1;
                if (i <= loopMax)
                    do
                    {
                        Parent = GetParent(Component, i);
                        M.OwnerID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Parent);
                        if (Parent != null)
                            M.OwnerName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Parent);
                        else
                            M.OwnerName = "";
                        // M is passed by ref on each pass, so an id set by the first call is
                        // carried into the next ones. After the loop, M.MessageID holds the value
                        // left by the last call.
                        FDBMonitor.OnEvent(ref  M, "");
                        ++i;
                    }
                    while (!(i > loopMax));
                if (ATracePoint == TTracePoint.tpBeforeEvent)
                    AMessageID = M.MessageID;
            }

        }

        /// <summary>
        /// Prepare events go out through the shared prepare/execute builder with event type
        /// etPrepare.
        /// </summary>
        protected internal void OnPrepare([In] String SQL, ref TSQLParam[] Params, [In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            PrepareExecuteMessage(SQL, ref  Params, St, Component, ATracePoint, TEventType.etPrepare, ref  AMessageID);
        }

        /// <summary>
        /// Also sent as etPrepare. The DB monitor can tell this message from a prepare only by the
        /// "SQL Unprepare" text in St.
        /// </summary>
        protected internal void OnUnprepare([In] String SQL, ref TSQLParam[] Params, [In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            PrepareExecuteMessage(SQL, ref  Params, St, Component, ATracePoint, TEventType.etPrepare, ref  AMessageID);
        }

        /// <summary>
        /// Execute events go through the same builder as prepare, tagged etExecute.
        /// </summary>
        protected internal void OnExecute([In] String SQL, ref TSQLParam[] Params, [In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            PrepareExecuteMessage(SQL, ref  Params, St, Component, ATracePoint, TEventType.etExecute, ref  AMessageID);
        }

        /// <summary>
        /// Reports an error to the DB monitor as an after-event message. The message id, object and
        /// owner fields are left at their zero defaults, and the error text travels as the
        /// extra-text argument while Description stays empty.
        /// </summary>
        protected internal void OnError(String ErrorStr)
        {
            TMonitorMessage M = default;
            if (FDBMonitor != null)
            {
                M.TracePoint = (byte)(TTracePoint.tpAfterEvent);
                M.EventType = (byte)(TEventType.etError);
                M.Description = "";
                FDBMonitor.OnEvent(ref  M, ErrorStr);
            }
        }

        /// <summary>
        /// Sends a free-form message for a connection. It is tagged with the etConnect event type,
        /// and the id handling follows OnConnect.
        /// </summary>
        protected internal void OnCustomMessage([In] String St, Component Component, TTracePoint ATracePoint, ref uint AMessageID)
        {
            TMonitorMessage M;
            if (FDBMonitor != null)
            {
                M.MessageID = AMessageID;
                M.EventType = (byte)(TEventType.etConnect);
                M.TracePoint = (byte)(ATracePoint);
                M.ObjectID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Component);
                M.OwnerID = 0;
                M.OwnerName = "";
                M.ObjectName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Component);
                M.Description = St;
                FDBMonitor.OnEvent(ref  M, "");
                if (ATracePoint == TTracePoint.tpBeforeEvent)
                    AMessageID = M.MessageID;
            }

        }

        /// <summary>
        /// Shared builder for prepare, unprepare and execute messages. It adds the SQL text, the
        /// parameter snapshot and the affected row count, and uses the first parent (the
        /// connection) as owner. RowsAffected is 0 for components that are neither TCustomDASQL nor
        /// TCustomDADataSet, and the count is read at whichever trace point the call is made.
        /// </summary>
        protected internal void PrepareExecuteMessage([In] String SQL, ref TSQLParam[] Params, [In] String St, Component Component, TTracePoint ATracePoint, TEventType EventType, ref uint AMessageID)
        {
            Component Parent;
            int RowsAffected;
            TMonitorMessage M;
            if (FDBMonitor != null)
            {
                RowsAffected = 0;
                if (Component is TCustomDASQL)
                    RowsAffected = (Component as TCustomDASQL).RowsAffected;
                else if (Component is TCustomDADataSet)
                    RowsAffected = (Component as TCustomDADataSet).RowsAffected;
                Parent = GetParent(Component, 0);
                M.MessageID = AMessageID;
                M.EventType = (byte)(EventType);
                M.TracePoint = (byte)(ATracePoint);
                M.ObjectID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Component);
                M.OwnerID = JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Parent);
                M.ObjectName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Component);
                if (Parent != null)
                    M.OwnerName = JallaRel.Dac.Units.DASQLMonitor.GetComponentName(Parent);
                else
                    M.OwnerName = "";
                M.Description = St;
                // Passes the parameter array together with its length. A null array is sent with
                // count 0 rather than being dereferenced.
                FDBMonitor.OnExecute(ref  M, SQL, Params, Params != null ? Params.Length : 0, RowsAffected);
                if (ATracePoint == TTracePoint.tpBeforeEvent)
                    AMessageID = M.MessageID;
            }

        }

        /// <summary>
        /// Builds the optional component tag appended to trace lines when moHandled is set, using
        /// the component name and its id in 8 hex digits. For example, Query1 with id 0x1A2B on
        /// connection Conn1 with id 0x10 gives " [Query1$00001A2B; Conn1$00000010] ". Without
        /// moHandled the result is empty, so lines carry no tag.
        /// </summary>
        protected internal String GetCompHandle(Component Comp)
        {
            String result;
            TCustomDAConnection Connection;
            if ((Options & TMonitorOptions.moHandled) != 0)
            {
                result = " [" + TComponentHelper.get_Name(Comp) + "$" + Borland.Vcl.Units.SysUtils.IntToHex((long)JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Comp),  8);
                if (Comp is TCustomDADataSet)
                    Connection = (Comp as TCustomDADataSet).Connection;
                else if (Comp is TCustomDASQL)
                    Connection = (Comp as TCustomDASQL).Connection;
                else
                    Connection = null;
                if (Connection != null)
                    result = result + "; " + Connection.Name + "$" + Borland.Vcl.Units.SysUtils.IntToHex((long)JallaRel.Dac.Units.DASQLMonitor.GetComponentID(Connection),  8);
                result = result + "] ";
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Returns the parent at Index. For a transaction this is its Index-th connection; for SQL
        /// and dataset components it is their Connection, whatever the Index. All other components
        /// have no parent, and null is returned. It is used together with GetParentCount to walk
        /// owners.
        /// </summary>
        protected internal virtual Component GetParent(Component Component, int Index)
        {
            Component result;
            if (Component is TDATransaction)
                result = (Component as TDATransaction).get_Connections(Index);
            else if (Component is TCustomDASQL)
                result = (Component as TCustomDASQL).Connection;
            else if (Component is TCustomDADataSet)
                result = (Component as TCustomDADataSet).Connection;
            else
                result = null;
            return result;
        }

        /// <summary>
        /// Number of parent slots for GetParent. For a transaction it is its connection count; for
        /// everything else it is 1, even when GetParent will return null for that slot.
        /// </summary>
        protected internal virtual int GetParentCount(Component Component)
        {
            int result;
            if (Component is TDATransaction)
                result = (Component as TDATransaction).ConnectionsCount;
            else
                result = 1;
            return result;
        }

        /// <summary>
        /// Handles both halves of a prepare. The dialog and OnSQL handler fire only for the before
        /// half, and so does the statement log. The DB monitor gets both halves. The parameter text
        /// is built once and fills SQLParams for the DB monitor as a side effect.
        /// </summary>
        protected internal void InternalSQLPrepare(Component Component, [In] String SQL, TDAParams Params, TTracePoint ATracePoint, ref uint MessageID)
        {
            String SParams;
            TSQLParam[] SQLParams = default;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfQPrepare) != 0)
            {
                if ((Options & TMonitorOptions.moDialog) != 0)
                {
                    // The debug dialog shows either when moCustom is off and the monitor is not in
                    // design mode, or when the traced component has Debug set. The default options
                    // include moCustom, so by default only components with Debug true raise the
                    // dialog.
                    if (((Options & TMonitorOptions.moCustom) == 0 && (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) || (Component is TCustomDADataSet && (Component as TCustomDADataSet).Debug || Component is TCustomDASQL && (Component as TCustomDASQL).Debug))
                    {
                        if (ATracePoint == TTracePoint.tpBeforeEvent)
                            ShowDebug(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Component, SQL, Params, "Prepare");
                    }
                }
                // TrimRight removes the trailing " \r\n" that GetParams adds after each parameter
                // line. This leaves an empty string when there are no parameters, which the
                // following IsNullOrEmpty tests rely on.
                SParams = Borland.Vcl.Units.SysUtils.TrimRight(GetParams(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Params, ref  SQLParams));
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                {
                    AddStatement("SQL Prepare" + GetCompHandle(Component) + ": " + SQL);
                    // Parameter lines go to the statement log only when the tfParams flag is set.
                    // The DB monitor description just below always includes them.
                    if (!String.IsNullOrEmpty(SParams) && (TraceFlags & TDATraceFlags.tfParams) != 0)
                        AddStatement(SParams);
                }

                OnPrepare(SQL, ref  SQLParams, "SQL Prepare" + GetCompHandle(Component) + ": " + SQL + "\r\n" + SParams, Component, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                {
                    String S;
                    if (!String.IsNullOrEmpty(SParams))
                        S = SQL + "\r\n" + SParams;
                    else
                        S = SQL;
                    FOnSQLEvent(Component, "Prepare: " + S, TDATraceFlag.tfQPrepare);
                }
            }
        }

        /// <summary>
        /// Unprepare version of InternalSQLPrepare, gated by the same tfQPrepare flag. Unlike
        /// prepare, its statement-log branch has no before-event check, so both the before and
        /// after calls are logged.
        /// </summary>
        protected internal void InternalSQLUnprepare(Component Component, [In] String SQL, TDAParams Params, TTracePoint ATracePoint, ref uint MessageID)
        {
            String SParams;
            TSQLParam[] SQLParams = default;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfQPrepare) != 0)
            {
                if ((Options & TMonitorOptions.moDialog) != 0)
                {
                    if (((Options & TMonitorOptions.moCustom) == 0 && (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) || (Component is TCustomDADataSet && (Component as TCustomDADataSet).Debug || Component is TCustomDASQL && (Component as TCustomDASQL).Debug))
                    {
                        if (ATracePoint == TTracePoint.tpBeforeEvent)
                            ShowDebug(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Component, SQL, Params, "Unprepare");
                    }
                }
                SParams = Borland.Vcl.Units.SysUtils.TrimRight(GetParams(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Params, ref  SQLParams));
                if ((Options & TMonitorOptions.moSQLMonitor) != 0)
                {
                    AddStatement("SQL Unprepare" + GetCompHandle(Component) + ": " + SQL);
                    if (!String.IsNullOrEmpty(SParams) && (TraceFlags & TDATraceFlags.tfParams) != 0)
                        AddStatement(SParams);
                }

                OnUnprepare(SQL, ref  SQLParams, "SQL Unprepare" + GetCompHandle(Component) + ": " + SQL + "\r\n" + SParams, Component, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                {
                    String S;
                    if (!String.IsNullOrEmpty(SParams))
                        S = SQL + "\r\n" + SParams;
                    else
                        S = SQL;
                    FOnSQLEvent(Component, "Unprepare: " + S, TDATraceFlag.tfQPrepare);
                }
            }
        }

        /// <summary>
        /// Execute version of the prepare flow, gated by tfQExecute. A non-empty Caption replaces
        /// "Execute" as the dialog title and appears in brackets in the statement-log line. It is
        /// not included in the DB monitor description. The OnSQL text here has no "Execute: "
        /// prefix, unlike the prepare and unprepare texts.
        /// </summary>
        protected internal virtual void InternalSQLExecute(Component Component, [In] String SQL, TDAParams Params, [In] String Caption, TTracePoint ATracePoint, ref uint MessageID)
        {
            String SParams, S;
            TSQLParam[] SQLParams = default;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfQExecute) != 0)
            {
                if ((Options & TMonitorOptions.moDialog) != 0)
                {
                    if (((Options & TMonitorOptions.moCustom) == 0 && (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) || (Component is TCustomDADataSet && (Component as TCustomDADataSet).Debug || Component is TCustomDASQL && (Component as TCustomDASQL).Debug))
                    {
                        if (ATracePoint == TTracePoint.tpBeforeEvent)
                        {
                            if (String.IsNullOrEmpty(Caption))
                                S = "Execute";
                            else
                                S = Caption;
                            ShowDebug(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Component, SQL, Params, S);
                        }
                    }
                }
                SParams = Borland.Vcl.Units.SysUtils.TrimRight(GetParams(Borland.Delphi.Units.System.GetMetaFromObject(this) as TCustomDASQLMonitor.Meta, Params, ref  SQLParams));
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                {
                    S = "SQL Execute";
                    if (!String.IsNullOrEmpty(Caption))
                        S = S + " [" + Caption + "]";
                    AddStatement(S + GetCompHandle(Component) + ": " + SQL);
                    if (!String.IsNullOrEmpty(SParams) && (TraceFlags & TDATraceFlags.tfParams) != 0)
                        AddStatement(SParams);
                }

                OnExecute(SQL, ref  SQLParams, "SQL Execute" + GetCompHandle(Component) + ": " + SQL + "\r\n" + SParams, Component, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                {
                    if (!String.IsNullOrEmpty(SParams))
                        S = SQL + "\r\n" + SParams;
                    else
                        S = SQL;
                    FOnSQLEvent(Component, S, TDATraceFlag.tfQExecute);
                }
            }
        }

        /// <summary>
        /// Traces a connection being opened, formatted as "Connect: user@server" plus the optional
        /// handle tag. The log and OnSQL see only the before call, while the DB monitor sees both
        /// calls.
        /// </summary>
        protected internal void InternalDBConnect(TCustomDAConnection Connection, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfConnect) != 0)
            {
                S = "Connect: " + Connection.Username + "@" + Connection.Server + GetCompHandle(Connection);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnConnect(Connection.Username, Connection.Server, S, Connection, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Connection, S, TDATraceFlag.tfConnect);
            }
        }

        /// <summary>
        /// Disconnect counterpart of InternalDBConnect. It is gated by the same tfConnect flag and
        /// follows the same before/after split.
        /// </summary>
        protected internal void InternalDBDisconnect(TCustomDAConnection Connection, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfConnect) != 0)
            {
                S = "Disconnect: " + Connection.Username + "@" + Connection.Server + GetCompHandle(Connection);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnDisconnect(Connection.Username, Connection.Server, S, Connection, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Connection, S, TDATraceFlag.tfConnect);
            }
        }

        /// <summary>
        /// Traces a transaction start. When the component is a connection, its user@server is added
        /// to the text. OnTransact gets code 1, which the DB monitor records as a custom event.
        /// </summary>
        protected internal virtual void InternalTRStart(Component Component, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfTransact) != 0)
            {
                S = "Start: ";
                if (Component is TCustomDAConnection)
                    S = S + (Component as TCustomDAConnection).Username + "@" + (Component as TCustomDAConnection).Server;
                S = S + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnTransact(S, Component, 1, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Commit trace, built like InternalTRStart and sent to OnTransact with code 2 (etCommit).
        /// </summary>
        protected internal virtual void InternalTRCommit(Component Component, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfTransact) != 0)
            {
                S = "Commit: ";
                if (Component is TCustomDAConnection)
                    S = S + (Component as TCustomDAConnection).Username + "@" + (Component as TCustomDAConnection).Server;
                S = S + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnTransact(S, Component, 2, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Rollback trace, built like InternalTRStart and sent to OnTransact with code 3
        /// (etRollback).
        /// </summary>
        protected internal virtual void InternalTRRollback(Component Component, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfTransact) != 0)
            {
                S = "Rollback: ";
                if (Component is TCustomDAConnection)
                    S = S + (Component as TCustomDAConnection).Username + "@" + (Component as TCustomDAConnection).Server;
                S = S + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnTransact(S, Component, 3, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Savepoint trace with no DB monitor message and no before/after split. Only Active gates
        /// the whole method: tfTransact limits the statement log, but the OnSQL handler fires even
        /// when tfTransact is cleared.
        /// </summary>
        protected internal void InternalTRSavepoint(Component Component, String Savepoint)
        {
            String S;
            CheckActive();
            if (Active)
            {
                S = "Savepoint " + Savepoint + " " + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && (TraceFlags & TDATraceFlags.tfTransact) != 0)
                    AddStatement(S);
                if (FOnSQLEvent != null)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Same gating as InternalTRSavepoint, for rolling back to a named savepoint.
        /// </summary>
        protected internal void InternalTRRollbackToSavepoint(Component Component, String Savepoint)
        {
            String S;
            CheckActive();
            if (Active)
            {
                S = "Rollback to savepoint " + Savepoint + " " + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && (TraceFlags & TDATraceFlags.tfTransact) != 0)
                    AddStatement(S);
                if (FOnSQLEvent != null)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Same gating as InternalTRSavepoint, for releasing a named savepoint.
        /// </summary>
        protected internal void InternalTRReleaseSavepoint(Component Component, String Savepoint)
        {
            String S;
            CheckActive();
            if (Active)
            {
                S = "Release savepoint " + Savepoint + " " + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && (TraceFlags & TDATraceFlags.tfTransact) != 0)
                    AddStatement(S);
                if (FOnSQLEvent != null)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Commit-retaining is reported to the DB monitor as an ordinary commit (code 2).
        /// tfTransact gates only the statement log here, so OnTransact and OnSQL run whenever the
        /// monitor is active.
        /// </summary>
        protected internal void InternalTRCommitRetaining(Component Component, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active)
            {
                S = "CommitRetaining: " + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && (TraceFlags & TDATraceFlags.tfTransact) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnTransact(S, Component, 2, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Rollback-retaining is reported as an ordinary rollback (code 3), with the same flag
        /// handling as InternalTRCommitRetaining.
        /// </summary>
        protected internal void InternalTRRollbackRetaining(Component Component, TTracePoint ATracePoint, ref uint MessageID)
        {
            String S;
            CheckActive();
            if (Active)
            {
                S = "RollbackRetaining: " + GetCompHandle(Component);
                if ((Options & TMonitorOptions.moSQLMonitor) != 0 && (TraceFlags & TDATraceFlags.tfTransact) != 0 && ATracePoint != TTracePoint.tpAfterEvent)
                    AddStatement(S);
                OnTransact(S, Component, 3, ATracePoint, ref  MessageID);
                if (FOnSQLEvent != null && ATracePoint != TTracePoint.tpAfterEvent)
                    FOnSQLEvent(Component, S, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Traces a data-access error. The OnSQL handler receives the exception object itself as
        /// the sender, not a component, and the DB monitor gets only the message text.
        /// </summary>
        protected internal void InternalDBError(EDAError Exception)
        {
            String S;
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfError) != 0)
            {
                S = "Error: " + Exception.Message;
                if ((Options & TMonitorOptions.moSQLMonitor) != 0)
                    AddStatement(S);
                OnError(Exception.Message);
                if (FOnSQLEvent != null)
                    FOnSQLEvent(Exception, S, TDATraceFlag.tfError);
            }
        }

        /// <summary>
        /// Emits a custom message as an immediate before/after pair. Because AMessageID is passed
        /// by ref to both calls, an id set by the before message is carried into the after message.
        /// </summary>
        protected internal void InternalCustomMessage(TCustomDAConnection Connection, [In] String Msg, ref uint AMessageID)
        {
            CheckActive();
            if (Active && (TraceFlags & TDATraceFlags.tfMisc) != 0)
            {
                if ((Options & TMonitorOptions.moSQLMonitor) != 0)
                    AddStatement(Msg);
                OnCustomMessage(Msg, Connection, TTracePoint.tpBeforeEvent, ref  AMessageID);
                OnCustomMessage(Msg, Connection, TTracePoint.tpAfterEvent, ref  AMessageID);
                if (FOnSQLEvent != null)
                    FOnSQLEvent(Connection, Msg, TDATraceFlag.tfMisc);
            }
        }

        /// <summary>
        /// Static entry point for prepare. Trailing whitespace is trimmed from the SQL before
        /// tracing. Without a monitor, the before call still opens the debug dialog through
        /// ShowDebug; the Debug and moDialog checks of the Internal* path do not apply in that
        /// case.
        /// </summary>
        [TMethod(4u)]
        public static void SQLPrepare(TCustomDASQLMonitor.Meta Self, Component Component, [In] String SQL, TDAParams Params, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            if (Monitor != null)
            {
                if (BeforeEvent)
                    Monitor.InternalSQLPrepare(Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    Monitor.InternalSQLPrepare(Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, TTracePoint.tpAfterEvent, ref  MessageID);
            }
            else if (BeforeEvent)
                ShowDebug(Self, Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, "Prepare");
        }

        /// <summary>
        /// Static entry point for unprepare, with the same trimming and no-monitor dialog fallback
        /// as SQLPrepare.
        /// </summary>
        [TMethod(4u)]
        public static void SQLUnprepare(TCustomDASQLMonitor.Meta Self, Component Component, [In] String SQL, TDAParams Params, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            if (Monitor != null)
            {
                if (BeforeEvent)
                    Monitor.InternalSQLUnprepare(Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    Monitor.InternalSQLUnprepare(Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, TTracePoint.tpAfterEvent, ref  MessageID);
            }
            else if (BeforeEvent)
                ShowDebug(Self, Component, Borland.Vcl.Units.SysUtils.TrimRight(SQL), Params, "Unprepare");
        }

        /// <summary>
        /// Static entry point for execute. Unlike prepare and unprepare, it passes SQL on
        /// untrimmed. The no-monitor fallback shows the dialog titled with Caption, or "Execute"
        /// when Caption is empty.
        /// </summary>
        [TMethod(4u)]
        public static void SQLExecute(TCustomDASQLMonitor.Meta Self, Component Component, [In] String SQL, TDAParams Params, [In] String Caption, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor Monitor;
            String S;
            Monitor = Self.GetMonitor();
            if (Monitor != null)
            {
                if (BeforeEvent)
                    Monitor.InternalSQLExecute(Component, SQL, Params, Caption, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    Monitor.InternalSQLExecute(Component, SQL, Params, Caption, TTracePoint.tpAfterEvent, ref  MessageID);
            }
            else
            {
                if (String.IsNullOrEmpty(Caption))
                    S = "Execute";
                else
                    S = Caption;
                if (BeforeEvent)
                    ShowDebug(Self, Component, SQL, Params, S);
            }
        }

        /// <summary>
        /// Static entry point for connect. It does nothing at all when GetMonitor returns null.
        /// </summary>
        [TMethod(4u)]
        public static void DBConnect(TCustomDASQLMonitor.Meta Self, TCustomDAConnection Connection, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            if (Monitor != null)
            {
                if (BeforeEvent)
                    Monitor.InternalDBConnect(Connection, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    Monitor.InternalDBConnect(Connection, TTracePoint.tpAfterEvent, ref  MessageID);
            }
        }

        /// <summary>
        /// Static entry point for disconnect, routed like DBConnect.
        /// </summary>
        [TMethod(4u)]
        public static void DBDisconnect(TCustomDASQLMonitor.Meta Self, TCustomDAConnection Connection, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            if (Monitor != null)
            {
                if (BeforeEvent)
                    Monitor.InternalDBDisconnect(Connection, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    Monitor.InternalDBDisconnect(Connection, TTracePoint.tpAfterEvent, ref  MessageID);
            }
        }

        /// <summary>
        /// Static savepoint entry. The null-conditional call makes it a no-op without a monitor,
        /// and there is no before/after pairing for savepoints.
        /// </summary>
        [TMethod(4u)]
        public static void TRSavepoint(TCustomDASQLMonitor.Meta Self, Component Component, String Savepoint)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            Monitor?.InternalTRSavepoint(Component, Savepoint);
        }

        [TMethod(4u)]
        public static void TRRollbackToSavepoint(TCustomDASQLMonitor.Meta Self, Component Component, String Savepoint)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            Monitor?.InternalTRRollbackToSavepoint(Component, Savepoint);
        }

        [TMethod(4u)]
        public static void TRReleaseSavepoint(TCustomDASQLMonitor.Meta Self, Component Component, String Savepoint)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            Monitor?.InternalTRReleaseSavepoint(Component, Savepoint);
        }

        /// <summary>
        /// Static entry for commit-retaining, with the usual BeforeEvent mapping to a trace point.
        /// </summary>
        [TMethod(4u)]
        public static void TRCommitRetaining(TCustomDASQLMonitor.Meta Self, Component Component, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor monitor;
            monitor = Self.GetMonitor();
            if (monitor != null)
            {
                if (BeforeEvent)
                    monitor.InternalTRCommitRetaining(Component, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    monitor.InternalTRCommitRetaining(Component, TTracePoint.tpAfterEvent, ref  MessageID);
            }
        }

        /// <summary>
        /// Static entry for rollback-retaining, mirroring TRCommitRetaining.
        /// </summary>
        [TMethod(4u)]
        public static void TRRollbackRetaining(TCustomDASQLMonitor.Meta Self, Component Component, ref uint MessageID, bool BeforeEvent)
        {
            TCustomDASQLMonitor monitor;
            monitor = Self.GetMonitor();
            if (monitor != null)
            {
                if (BeforeEvent)
                    monitor.InternalTRRollbackRetaining(Component, TTracePoint.tpBeforeEvent, ref  MessageID);
                else
                    monitor.InternalTRRollbackRetaining(Component, TTracePoint.tpAfterEvent, ref  MessageID);
            }
        }

        /// <summary>
        /// Static error entry; it is silently ignored when no monitor is present.
        /// </summary>
        [TMethod(4u)]
        public static void DBError(TCustomDASQLMonitor.Meta Self, EDAError Exception)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            Monitor?.InternalDBError(Exception);
        }

        /// <summary>
        /// Static custom-message entry; the monitor sends the before and after messages itself.
        /// </summary>
        [TMethod(4u)]
        public static void CustomMessage(TCustomDASQLMonitor.Meta Self, TCustomDAConnection Connection, [In] String Msg, ref uint MessageID)
        {
            TCustomDASQLMonitor Monitor;
            Monitor = Self.GetMonitor();
            Monitor?.InternalCustomMessage(Connection, Msg, ref  MessageID);
        }

        /// <summary>
        /// Lets callers check whether any tracing target exists before doing costly formatting.
        /// </summary>
        [TMethod(4u)]
        public static bool HasMonitor(TCustomDASQLMonitor.Meta Self)
        {
            return Self.GetMonitor() != null;
        }

        /// <summary>
        /// Fills one TSQLParam record using the Meta's overridable formatters, and returns a
        /// readable line that starts with ":" and the parameter name. The type and direction are
        /// joined with "," inside parentheses, and the value is joined on with "=". Both joins go
        /// through ConcatWith.
        /// </summary>
        [TMethod(4u)]
        public static String GetParam(TCustomDASQLMonitor.Meta Self, TDAParam Param, ref TSQLParam SQLParam)
        {
            String result;
            SQLParam.Name = Param.Name;
            SQLParam.DataType = Self.GetParamDataType(Param);
            SQLParam.ParamType = Self.GetParamParamType(Param);
            SQLParam.Value = Self.GetParamValue(Param);
            result = ":" + Param.Name + "(" + JallaRel.Dac.Units.DASQLMonitor.ConcatWith(new String[]{SQLParam.DataType, SQLParam.ParamType}, ",") + JallaRel.Dac.Units.DASQLMonitor.ConcatWith(new String[]{")", SQLParam.Value}, "=");
            return result;
        }

        /// <summary>
        /// Builds the parameter text and resizes SQLParams to exactly Params.Count entries, each
        /// filled by GetParam. Each line ends with " \r\n", so two parameters give "p1 \r\np2
        /// \r\n". With null Params the result is empty and SQLParams is left as it was.
        /// </summary>
        [TMethod(4u)]
        public static String GetParams(TCustomDASQLMonitor.Meta Self, TDAParams Params, ref TSQLParam[] SQLParams)
        {
            String result = "";
            int i, C;
            if (Params != null)
            {
                Array.Resize(ref SQLParams, Params.Count);
                C = 0;
                i = C;
                var loopMax = Params.Count - 1;
                if (i <= loopMax)
                    do
                    {
                        result = result + GetParam(Self, Params[i] as TDAParam, ref  SQLParams[i]) + " \r\n";
                        ++i;
                    }
                    while (!(i > loopMax));
            }
            return result;
        }

        /// <summary>
        /// Convenience overload for callers that need only the text; the parameter records it
        /// builds are thrown away.
        /// </summary>
        [TMethod(4u)]
        public static String GetParams(TCustomDASQLMonitor.Meta Self, TDAParams Params)
        {
            String result;
            TSQLParam[] SQLParams = default;
            result = GetParams(Self, Params, ref  SQLParams);
            return result;
        }

        /// <summary>
        /// Opens the debug dialog only when the DASQLMonitor unit has a form procedure assigned;
        /// otherwise the call does nothing.
        /// </summary>
        [TMethod(4u)]
        public static void ShowDebug(TCustomDASQLMonitor.Meta Self, Component Component, [In] String SQL, TDAParams Params, [In] String Caption)
        {
            if (JallaRel.Dac.Units.DASQLMonitor.ShowDebugFormProc != null)
                JallaRel.Dac.Units.DASQLMonitor.ShowDebugFormProc(Self, Component, SQL, Params, Caption);
        }

        #endregion Methods

        /// <summary>
        /// Forces the DASQLMonitor unit's static initialization before this class is first used, so
        /// unit-level state read by ShowDebug and the component id and name helpers is ready.
        /// </summary>
        static TCustomDASQLMonitor()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DASQLMonitor).TypeHandle);
        }

        /// <summary>
        /// Creates the monitor with every option and every trace flag switched on. Activation is
        /// recorded as wanted through FStreamedActive. It is applied at once when designing, when
        /// there is no owner, or when the owner is not being read from a stream. Otherwise Loaded
        /// applies it after streaming ends.
        /// </summary>
        public TCustomDASQLMonitor(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            FActive = false;
            FOptions = TMonitorOptions.moDialog | TMonitorOptions.moSQLMonitor | TMonitorOptions.moDBMonitor | TMonitorOptions.moCustom;
            FTraceFlags = TDATraceFlags.tfQPrepare | TDATraceFlags.tfQExecute | TDATraceFlags.tfError | TDATraceFlags.tfConnect | TDATraceFlags.tfTransact | TDATraceFlags.tfMisc | TDATraceFlags.tfParams;
            FStreamedActive = true;
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0 || AOwner == null || (TComponentHelper.get_ComponentState(AOwner) & TComponentState.csReading) == 0)
                Active = true;
        }

        /// <summary>
        /// Runs teardown once, guarded by Disposed_. Setting Active to false after Destroy
        /// unregisters the statement-log client and drops the DB monitor, as long as the matching
        /// option bits are still set.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                Destroy();
                Active = false;
                base.Dispose();
                Disposed_ = true;
            }
        }

        #region Properties

        /// <summary>
        /// Setting Active goes through SetActive, which also records the value for use after
        /// streaming.
        /// </summary>
        [Browsable(false)]
        public bool Active
        {
            get
            {
                return FActive;
            }
            set
            {
                SetActive(value);
            }
        }

        /// <summary>
        /// Plain storage with no side effects. The Internal* methods read it on every call, so
        /// changes take effect on the next traced event.
        /// </summary>
        [Browsable(false)]
        public TDATraceFlags TraceFlags
        {
            get
            {
                return FTraceFlags;
            }
            set
            {
                FTraceFlags = value;
            }
        }

        /// <summary>
        /// Goes through SetOptions so the statement-log registration follows moSQLMonitor while
        /// active.
        /// </summary>
        [Browsable(false)]
        public TMonitorOptions Options
        {
            get
            {
                return FOptions;
            }
            set
            {
                SetOptions(value);
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Only one handler is kept. Adding a handler replaces any existing one, and removing
        /// clears it only if the given delegate equals the current one. Both accessors lock on the
        /// instance.
        /// </summary>
        [Browsable(false)]
        public event TOnSQLEvent OnSQL
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnSQL(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FOnSQLEvent == value)
                    set_OnSQL(null);
            }
        }
        /// <summary>
        /// Synchronized getter for the single OnSQL handler. The Internal* methods read FOnSQLEvent
        /// directly rather than calling this.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TOnSQLEvent get_OnSQL()
        {
            var result = FOnSQLEvent;
            return result;
        }

        /// <summary>
        /// Synchronized setter used by both event accessors. Passing null clears the handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnSQL(TOnSQLEvent Value)
        {
            FOnSQLEvent = Value;
        }

        #endregion Events

        #region InterfacesMethods

        #region TComponent

        /// <summary>
        /// The component-name members below all forward to the shared component helper, which holds
        /// the name state for this class.
        /// </summary>
        [return: TComponentName]
        protected internal string GetName()
        {
            return TComponentHelper.GetName(this);
        }

        [SpecialName]
        [return: TComponentName]
        public string get_Name()
        {
            return GetName();
        }

        protected internal virtual void SetName([In][TComponentName] string NewName)
        {
            TComponentHelper.SetName(this, NewName);
        }

        /// <summary>
        /// Explicit interface forwarders like this one route framework calls to the virtual
        /// methods, so that overrides in subclasses take effect.
        /// </summary>
        void Borland.Vcl.IComponentProtected.SetName(string NewName)
        {
            this.SetName(NewName);
        }

        [SpecialName]
        public void set_Name([In][TComponentName] string NewName)
        {
            SetName(NewName);
        }

        public bool stored_Name()
        {
            return TComponentHelper.stored_Name(this);
        }

        [return: Borland.Vcl.Variant]
        protected internal object GetTag()
        {
            return TComponentHelper.GetTag(this);
        }

        /// <summary>
        /// Variant-typed user tag stored by the component helper, not by a field of this class.
        /// </summary>
        [Browsable(true)]
        [Borland.Vcl.Variant]
        public object Tag
        {
            [return: Borland.Vcl.Variant]
            get
            {
                return GetTag();
            }
            [param: Borland.Vcl.Variant]
            set
            {
                SetTag(value);
            }
        }

        protected internal void SetTag([Borland.Vcl.Variant] object Value)
        {
            TComponentHelper.SetTag(this, Value);
        }

        protected internal void ChangeName([In][TComponentName] string NewName)
        {
            TComponentHelper.ChangeName(this, NewName);
        }

        /// <summary>
        /// Streaming, child-enumeration and ownership hooks from here on delegate to
        /// TComponentHelper, each with an interface forwarder to its virtual method.
        /// </summary>
        protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
        {
            TComponentHelper.DefineProperties(this, Filer);
        }

        void Borland.Vcl.IPersistentProtected.DefineProperties(Borland.Vcl.TFiler Filer)
        {
            this.DefineProperties(Filer);
        }

        protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, Component Root)
        {
            TComponentHelper.GetChildren(this, Proc, Root);
        }

        void Borland.Vcl.IComponentProtected.GetChildren(Borland.Vcl.TGetChildProc Proc, Component Root)
        {
            this.GetChildren(Proc, Root);
        }

        protected internal virtual Component GetChildOwner()
        {
            return TComponentHelper.GetChildOwner(this);
        }

        Component Borland.Vcl.IComponentProtected.GetChildOwner()
        {
            return this.GetChildOwner();
        }

        protected internal virtual Component GetChildParent()
        {
            return TComponentHelper.GetChildParent(this);
        }

        Component Borland.Vcl.IComponentProtected.GetChildParent()
        {
            return this.GetChildParent();
        }

        protected internal virtual MarshalByRefObject GetOwner()
        {
            return TComponentHelper.GetOwner(this);
        }

        System.MarshalByRefObject Borland.Vcl.IPersistentProtected.GetOwner()
        {
            return this.GetOwner();
        }

        protected internal TComponentSite GetSiteObject()
        {
            return TComponentHelper.GetSiteObject(this);
        }

        protected internal void HandleDisposed(Object Sender, EventArgs Args)
        {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }

        protected internal virtual void Notification(Component AComponent, Borland.Vcl.TOperation Operation)
        {
            TComponentHelper.Notification(this, AComponent, Operation);
        }

        void Borland.Vcl.IComponentProtected.Notification(Component AComponent, Borland.Vcl.TOperation Operation)
        {
            this.Notification(AComponent, Operation);
        }

        protected internal virtual void PaletteCreated()
        {
            TComponentHelper.PaletteCreated(this);
        }

        void Borland.Vcl.IComponentProtected.PaletteCreated()
        {
            this.PaletteCreated();
        }

        /// <summary>
        /// Reading state during streaming sets csReading. While that flag is set, SetActive only
        /// records the requested Active value.
        /// </summary>
        protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
        {
            TComponentHelper.ReadState(this, Reader);
        }

        void Borland.Vcl.IComponentProtected.ReadState(Borland.Vcl.TReader Reader)
        {
            this.ReadState(Reader);
        }

        /// <summary>
        /// Design-time and inline state setters; the designing state affects both the constructor's
        /// auto-activation and the dialog rule in the Internal* SQL methods.
        /// </summary>
        protected internal void SetAncestor(bool Value)
        {
            TComponentHelper.SetAncestor(this, Value);
        }

        protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
        {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }

        protected internal void SetInline(bool Value)
        {
            TComponentHelper.SetInline(this, Value);
        }

        protected internal void SetDesignInstance(bool Value)
        {
            TComponentHelper.SetDesignInstance(this, Value);
        }

        protected internal virtual void SetChildOrder(Component Child, int Order)
        {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }

        void Borland.Vcl.IComponentProtected.SetChildOrder(Component Child, int Order)
        {
            this.SetChildOrder(Child, Order);
        }

        protected internal virtual void Updating()
        {
            TComponentHelper.Updating(this);
        }

        void Borland.Vcl.IComponentProtected.Updating()
        {
            this.Updating();
        }

        protected internal virtual void Updated()
        {
            TComponentHelper.Updated(this);
        }

        void Borland.Vcl.IComponentProtected.Updated()
        {
            this.Updated();
        }

        /// <summary>
        /// Rename and insert validation are left entirely to the component helper.
        /// </summary>
        protected internal virtual void ValidateRename(Component AComponent, [In] String CurName, [In] String NewName)
        {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }

        void Borland.Vcl.IComponentProtected.ValidateRename(Component AComponent, string CurName, string NewName)
        {
            this.ValidateRename(AComponent, CurName, NewName);
        }

        protected internal virtual void ValidateContainer(Component AComponent)
        {
            TComponentHelper.ValidateContainer(this, AComponent);
        }

        void Borland.Vcl.IComponentProtected.ValidateContainer(Component AComponent)
        {
            this.ValidateContainer(AComponent);
        }

        protected internal virtual void ValidateInsert(Component AComponent)
        {
            TComponentHelper.ValidateInsert(this, AComponent);
        }

        void Borland.Vcl.IComponentProtected.ValidateInsert(Component AComponent)
        {
            this.ValidateInsert(AComponent);
        }

        protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
        {
            TComponentHelper.WriteState(this, Writer);
        }

        void Borland.Vcl.IComponentProtected.WriteState(Borland.Vcl.TWriter Writer)
        {
            this.WriteState(Writer);
        }

        /// <summary>
        /// Public component-tree operations such as owned-component destruction, lookup and free
        /// notification are passed straight to the helper.
        /// </summary>
        public void DestroyComponents()
        {
            TComponentHelper.DestroyComponents(this);
        }

        public void Destroying()
        {
            TComponentHelper.Destroying(this);
        }

        public virtual bool ExecuteAction(TBasicAction Action)
        {
            return TComponentHelper.ExecuteAction(this, Action);
        }

        public Component FindComponent([In] string AName)
        {
            return TComponentHelper.FindComponent(this, AName);
        }

        public void FreeNotification(Component AComponent)
        {
            TComponentHelper.FreeNotification(this, AComponent);
        }

        public void RemoveFreeNotification(Component AComponent)
        {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }

        public TComponentEnumerator GetEnumerator()
        {
            return TComponentHelper.GetEnumerator(this);
        }

        public virtual Component GetParentComponent()
        {
            return TComponentHelper.GetParentComponent(this);
        }

        public virtual string GetNamePath()
        {
            return TComponentHelper.GetNamePath(this);
        }

        public virtual bool HasParent()
        {
            return TComponentHelper.HasParent(this);
        }

        public void InsertComponent(Component AComponent)
        {
            TComponentHelper.InsertComponent(this, AComponent);
        }

        public void RemoveComponent(Component AComponent)
        {
            TComponentHelper.RemoveComponent(this, AComponent);
        }

        public virtual void SetParentComponent(Component Value)
        {
            TComponentHelper.SetParentComponent(this, Value);
        }

        public void SetSubComponent(bool IsSubComponent)
        {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }

        public virtual bool UpdateAction(TBasicAction Action)
        {
            return TComponentHelper.UpdateAction(this, Action);
        }

        /// <summary>
        /// Interface reference tracking is delegated to the helper, like the rest of the component
        /// plumbing.
        /// </summary>
        public bool IsImplementorOf([In][Borland.Delphi.IInterface] object I)
        {
            return TComponentHelper.IsImplementorOf(this, I);
        }

        public bool ReferenceInterface([In][Borland.Delphi.IInterface] object I, Borland.Vcl.TOperation Operation)
        {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }

        /// <summary>
        /// Static helpers that rename or reparent any component, not only monitors.
        /// </summary>
        public static void ChangeComponentName(Component Instance, [In] string NewName)
        {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }

        public static void SetComponentParent(Component Instance, Component Parent)
        {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }
        #endregion TComponent

        #region TPersistent

        /// <summary>
        /// Persistence copy operations are delegated to the persistent helper; this class adds no
        /// fields of its own to copy.
        /// </summary>
        protected internal virtual void AssignTo(MarshalByRefObject Dest)
        {
            TPersistentHelper.AssignTo(this, Dest);
        }

        void Borland.Vcl.IPersistentProtected.AssignTo(System.MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        public virtual void Assign(MarshalByRefObject Source)
        {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner(this);
        }
        #endregion TPersistent

        #region TObject

        /// <summary>
        /// Object-level services are delegated to the object helper. The class-level ones take the
        /// Meta as Self in place of a class reference.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasTypeAttribute(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// Class queries answer for the Meta passed in as Self, so a subclass Meta reports its own
        /// class name.
        /// </summary>
        [TMethod(4u)]
        public static String ClassName(TCustomDASQLMonitor.Meta Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(TCustomDASQLMonitor.Meta Self, [In] String Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasTypeAttribute(typeof(TClass))]
        public static TClass ClassParent(TCustomDASQLMonitor.Meta Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(TCustomDASQLMonitor.Meta Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(TCustomDASQLMonitor.Meta Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(TCustomDASQLMonitor.Meta Self, [In] String AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static String MethodName(TCustomDASQLMonitor.Meta Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        /// <summary>
        /// Field lookup and message dispatch by name, both delegated to the object helper.
        /// </summary>
        public Object FieldAddress([In] String AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref Object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        #endregion TObject

        #endregion InterfacesMethods
    }

    #endregion Main body

}
