/*
 * Implements a database connection component that owns a low-level connection object
 * (FIConnection), a list of linked transactions with an internal default one, and the SQL commands
 * and datasets that register with it as clients. Connecting runs through SetConnected. It either
 * shows a login dialog or calls PerformConnect, which calls DoConnect to create the low-level
 * connection and hand it the username, password and server. Whenever FIConnection is replaced,
 * SetIConnection rebinds the commands and record sets of the registered clients. Errors from the
 * low-level connection come back through DoError. DoError reads a stack of pending operations to
 * decide whether to reconnect, re-execute or disconnect. FConnectCount counts nested connect
 * requests so that DisconnectedMode can drop the physical link when the last user releases it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
    /// <summary>
    /// <para>The TCustomDAConnection is a base class for the connection components that connect applications to database servers.</para>
    /// </summary>
    /// <remarks>
    /// 	<para>Connection component is a link between application and database server. It stores information on the server, username and password and provides methods for working with client session: connect, disconnect, control the transaction.</para>
    /// 	<para>One application can use multiple Connection components to access to different databases. Each connection establishes separate physical connection that can be used by multiple DataSets simultaneously. Components that can be connected to the database should contain Connection property with descendent of Connection class as value.</para>
    /// 	<para>The following basic classes are usually used to work with connection:</para>
    /// 	<list type="bullet">
    /// 		<item><description>TCustomDADataSet</description></item>
    /// 		<item><description>TCustomDAConnection</description></item>
    /// 		<item><description>TCustomDASQL</description></item>
    /// 	</list>
    /// </remarks>
    [Borland.Delphi.TUnitName("JallaRel.Dac.DBAccess")]
    public partial class TCustomDAConnection : Borland.Vcl.TCustomConnection
    {
        #region field

        /// <summary>
        /// Transactions linked to this connection through DoAddTransaction. Disconnecting,
        /// resetting after a fatal error, restoring after failover and detecting an open
        /// transaction all walk this list in index order.
        /// </summary>
        internal JallaRel.Dac.TDATransactions FTransactions;
        internal string FUsername;
        internal bool FAutoCommit;
        /// <summary>
        /// Set only while DoError is disconnecting after a fatal error. A nested DoError raised
        /// during that Disconnect sees the flag and does not start a second disconnect.
        /// </summary>
        internal bool FInProcessError;
        internal bool FDebug;
        internal JallaRel.Dac.TDAConnectionErrorEvent FOnError;
        internal bool FConvertEOL;
        internal bool FPooling;
        internal JallaRel.Dac.TConnectionLostEvent FOnConnectionLost;
        /// <summary>
        /// Serializes RegisterClient and UnRegisterClient, so the base client lists and FSQLs are
        /// updated together under one lock.
        /// </summary>
        internal Borland.Vcl.TCriticalSection hRegisterClient;

        /// <summary>
        /// Nesting count of connect requests. InternalConnect raises it and InternalDisconnect
        /// lowers it, clamped at zero. An explicit disconnect through SetConnected(false) resets it
        /// to zero. When it reaches zero while DisconnectedMode is on and no transaction is open,
        /// the physical connection is closed.
        /// </summary>
        protected internal int FConnectCount = 0;
        /// <summary>
        /// Registered TCustomDASQL clients, kept apart from the dataset list so their commands can
        /// be rebound in SetIConnection and checked in DoError.
        /// </summary>
        protected internal JallaRel.Dac.TDAList FSQLs = null;
        /// <summary>
        /// Low-level connection. It is null until CreateIConnection or SetIConnection assigns one,
        /// and GetConnected reports false while it is null.
        /// </summary>
        protected internal JallaRel.Dac.TCRConnection FIConnection = null;
        /// <summary>
        /// Records a connect request made while the component is being read. Loaded performs that
        /// connect once reading is finished and then clears the flag.
        /// </summary>
        protected internal bool FStreamedConnected;
        protected internal string FServer;
        protected internal string FPassword;
        /// <summary>
        /// InternalConnect ANDs LoginPrompt with this flag, so implicit connects only prompt when
        /// it is set. It is true after construction and after an explicit disconnect, and false
        /// once a connect leaves the component connected.
        /// </summary>
        protected internal bool FShouldShowPrompt;
        /// <summary>
        /// Stack of pending operations used for failover decisions. FOperationsStackLen counts the
        /// used slots, and the array grows in steps of 50 entries.
        /// </summary>
        protected internal JallaRel.Dac.TFailOverOperation[] FOperationsStack;
        protected internal int FOperationsStackLen;
        /// <summary>
        /// When true, NeedPrompt returns false whatever LoginPrompt says.
        /// </summary>
        protected internal bool FLockLoginPrompt;

        #endregion

        #region internal

        /// <summary>
        /// Detaches every client by setting its Connection to null. Each loop re-reads element 0,
        /// so it depends on that assignment removing the client from FSQLs or from the dataset
        /// list.
        /// </summary>
        internal void ClearRefs()
        {
            while (FSQLs.Count > 0)
                (FSQLs[0] as JallaRel.Dac.TCustomDASQL).Connection = null;
            while (DataSetCount > 0)
            {
                if (get_DataSets(0) is JallaRel.Dac.TCustomDADataSet)
                    (get_DataSets(0) as JallaRel.Dac.TCustomDADataSet).Connection = null;
                else if (get_DataSets(0) is JallaRel.Dac.TDAMetaData)
                    (get_DataSets(0) as JallaRel.Dac.TDAMetaData).Connection = null;
            }
        }

        /// <summary>
        /// Passing the internal default transaction stores null, because GetDefaultTransaction
        /// falls back to the internal one anyway. The old explicit transaction is unlinked and
        /// loses its free-notification before the new one is linked, so Notification can clear the
        /// field if the new one is destroyed.
        /// </summary>
        internal void SetDefaultTransaction(JallaRel.Dac.TDATransaction Value)
        {
            if (object.Equals(Value, FInternalDefTransaction))
                Value = null;

            if (!object.Equals(FDefaultTransaction, Value))
            {
                if (FDefaultTransaction != null)
                {
                    FDefaultTransaction.RemoveFreeNotification(this);
                    DoRemoveTransaction(FDefaultTransaction);
                }
                if (Value != null)
                {
                    DoAddTransaction(Value);
                    Value.FreeNotification(this);
                }
                FDefaultTransaction = Value;
            }
        }

        /// <summary>
        /// An explicitly set transaction wins. Otherwise the internal transaction created in the
        /// constructor is returned, so the result is non-null for as long as that internal
        /// transaction exists.
        /// </summary>
        internal JallaRel.Dac.TDATransaction GetDefaultTransaction()
        {
            JallaRel.Dac.TDATransaction Result = FDefaultTransaction;
            if (Result == null)
                Result = FInternalDefTransaction;
            return Result;
        }

        internal JallaRel.Dac.TDATransaction GetTransaction(int Index)
        {
            return FTransactions[Index];
        }

        internal int GetTransactionsCount()
        {
            return FTransactions.Count;
        }

        /// <summary>
        /// Null and empty compare equal here, so changing "" to null does nothing. A real change
        /// such as "a" to "b" disconnects first, so a live session never runs under credentials
        /// that differ from the stored ones.
        /// </summary>
        internal void SetUsername([In] string Value)
        {
            if ((Value ?? "") != (FUsername ?? ""))
            {
                Disconnect();
                FUsername = Value;
            }
        }

        internal void SetPassword([In] string Value)
        {
            // Same rule as SetUsername: null equals empty, and any other change disconnects before
            // the new password is stored.
            if ((Value ?? "") != (FPassword ?? ""))
            {
                Disconnect();
                FPassword = Value;
            }
        }

        /// <summary>
        /// The flag is stored first. It is pushed to the low-level connection through SetProp only
        /// if one exists; otherwise only the field changes.
        /// </summary>
        internal void SetAutoCommit(bool Value)
        {
            FAutoCommit = Value;
            if (FIConnection != null)
                FIConnection.SetProp(5, FAutoCommit);
        }

        /// <summary>
        /// Keeps a two-way link with the dialog. The old dialog's back reference is cleared only if
        /// it still points at this connection, and the new dialog gets a free-notification so
        /// Notification can drop it on removal.
        /// </summary>
        internal void SetConnectDialog(JallaRel.Dac.TCustomConnectDialog Value)
        {
            if (!object.Equals(Value, FConnectDialog))
            {
                if (FConnectDialog != null)
                {
                    RemoveFreeNotification(FConnectDialog);
                    if (object.Equals(FConnectDialog.FConnection, this))
                        FConnectDialog.FConnection = null;
                }
                FConnectDialog = Value;
                if (FConnectDialog != null)
                {
                    FreeNotification(FConnectDialog);
                    FConnectDialog.FConnection = this;
                }
            }
        }

        /// <summary>
        /// A change of mode disconnects and releases the low-level connection first, so the next
        /// connect creates or fetches one that matches the new mode. Setting the same value only
        /// reassigns the field.
        /// </summary>
        internal void SetPooling(bool Value)
        {
            if (FPooling != Value)
            {
                SetConnected(false);
                FreeIConnection();
            }
            FPooling = Value;
        }

        /// <summary>
        /// FCommand exists only after CheckCommand, which copies Debug itself when it creates the
        /// command. The command therefore needs updating here only when it already exists.
        /// </summary>
        internal void SetDebug(bool Value)
        {
            FDebug = Value;
            if (FCommand != null)
                FCommand.Debug = Value;
        }

        /// <summary>
        /// SetIConnection installs this as the reconnect-success callback of the low-level
        /// connection, so AfterConnect fires after automatic reconnects as well as after
        /// PerformConnect.
        /// </summary>
        internal void DoAfterConnect()
        {
            if (AfterConnect != null)
                AfterConnect(this);
        }

        #endregion

        #region protected internal

        /// <summary>
        /// On removal of the connect dialog or the default transaction, the matching reference is
        /// dropped. The transaction is cleared through the DefaultTransaction setter, so it is also
        /// unlinked from FTransactions.
        /// </summary>
        protected internal override void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == Borland.Vcl.TOperation.opRemove && object.Equals(FConnectDialog, AComponent))
                FConnectDialog = null;
            if (Operation == Borland.Vcl.TOperation.opRemove && object.Equals(AComponent, FDefaultTransaction))
                DefaultTransaction = null;
        }

        /// <summary>
        /// Descendants override these factory hooks to supply their own classes. The base versions
        /// assert and then return the generic base classes.
        /// </summary>
        protected internal virtual JallaRel.Dac.TCRConnectionClass GetIConnectionClass()
        {
            Borland.Delphi.Units.System._Assert("Must be overrided", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2807);
            JallaRel.Dac.TCRConnectionClass Result = typeof(JallaRel.Dac.TCRConnection);
            return Result;
        }

        protected internal virtual JallaRel.Dac.TCRCommandClass GetICommandClass()
        {
            Borland.Delphi.Units.System._Assert("Must be overrided", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2813);
            JallaRel.Dac.TCRCommandClass Result = typeof(JallaRel.Dac.TCRCommand);
            return Result;
        }

        protected internal virtual JallaRel.Dac.TCRRecordSetClass GetIRecordSetClass()
        {
            Borland.Delphi.Units.System._Assert("Must be overrided", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2819);
            JallaRel.Dac.TCRRecordSetClass Result = typeof(JallaRel.Dac.TCRRecordSet);
            return Result;
        }

        protected internal virtual JallaRel.Dac.TCRMetaData.MetaClass GetIMetaDataClass()
        {
            Borland.Delphi.Units.System._Assert("Must be overrided", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 2825);
            JallaRel.Dac.TCRMetaData.MetaClass Result = JallaRel.Dac.TCRMetaData.MetaClass.Instance;
            return Result;
        }

        /// <summary>
        /// The base reports single-transaction behaviour. UsedTransaction and ApplyUpdates branch
        /// on this value.
        /// </summary>
        protected internal virtual bool IsMultipleTransactionsSupported()
        {
            return false;
        }

        /// <summary>
        /// The base creates nothing and resets FIConnection to null through SetIConnection.
        /// DoConnect uses FIConnection right after calling this, so descendants must assign a real
        /// connection here.
        /// </summary>
        protected internal virtual void CreateIConnection()
        {
            SetIConnection(null);
        }

        /// <summary>
        /// The command comes from GetICommandClass and starts unbound. The record set in
        /// CreateIRecordSet is bound to the current FIConnection, which may still be null.
        /// </summary>
        protected internal JallaRel.Dac.TCRCommand CreateICommand()
        {
            JallaRel.Dac.TCRCommand Result = GetICommandClass().Create() as JallaRel.Dac.TCRCommand;
            Result.SetConnection(null);
            return Result;
        }

        protected internal JallaRel.Dac.TCRRecordSet CreateIRecordSet()
        {
            JallaRel.Dac.TCRRecordSet Result = GetIRecordSetClass().Create() as JallaRel.Dac.TCRRecordSet;
            Result.SetConnection(FIConnection);
            return Result;
        }

        /// <summary>
        /// Transaction references are cleared while the connection object still exists. The
        /// connection is then returned to its pool if it came from one, or freed otherwise. Finally
        /// SetIConnection(null) unbinds the clients and nulls the field.
        /// </summary>
        protected internal void FreeIConnection()
        {
            if (FIConnection != null)
            {
                ClearTransactionRefs();
                if (FIConnection.Pool != null)
                    FIConnection.ReturnToPool();
                else
                    FIConnection.Free();
                SetIConnection(null);
            }
        }

        /// <summary>
        /// For a new connection, installs three callbacks: errors go to DoError, reconnect failure
        /// goes to Disconnect, and reconnect success goes to DoAfterConnect. It then binds every
        /// existing command and record set to the new connection. For null, clients are unbound
        /// only when a connection was set and the component is not being destroyed.
        /// </summary>
        protected internal virtual void SetIConnection(JallaRel.Dac.TCRConnection Value)
        {
            if (Value != null)
            {
                FIConnection = Value;
                FIConnection.set_OnError(new JallaRel.Dac.TErrorProc(DoError));
                FIConnection.set_OnReconnectError(new JallaRel.Dac.TReconnectProc(Disconnect));
                FIConnection.set_OnReconnectSuccess(new JallaRel.Dac.TReconnectProc(DoAfterConnect));
                FIConnection.Component = this;
                // Index-based do/while loop guarded by i <= iend, so an empty FSQLs runs no
                // iteration. Commands that have not been created yet are skipped.
                int i = 0;
                int iend = FSQLs.Count - 1;
                if (i <= iend)
                    do
                    {
                        if ((FSQLs[i] as JallaRel.Dac.TCustomDASQL).FICommand != null)
                            (FSQLs[i] as JallaRel.Dac.TCustomDASQL).FICommand.SetConnection(FIConnection);
                        i++;
                    } while (i != iend + 1);
                int ii = 0;
                int iiend = DataSetCount - 1;
                if (ii <= iiend)
                    do
                    {
                        // Only TCustomDADataSet clients that already hold a record set are
                        // rebound. Other dataset types, such as TDAMetaData, are left alone.
                        if ((get_DataSets(ii) is JallaRel.Dac.TCustomDADataSet) && (get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet).FIRecordSet != null)
                            ((get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet).FIRecordSet as JallaRel.Dac.TCRRecordSet).SetConnection(FIConnection);
                        ii++;
                    } while (ii != iiend + 1);
            }
            else
            {
                if ((FIConnection != null) && ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDestroying) == 0))
                {
                    int i = 0;
                    int iend = FSQLs.Count - 1;
                    if (i <= iend)
                        do
                        {
                            if ((FSQLs[i] as JallaRel.Dac.TCustomDASQL).FICommand != null)
                                (FSQLs[i] as JallaRel.Dac.TCustomDASQL).FICommand.SetConnection(Value);
                            i++;
                        } while (i != iend + 1);
                    int ii = 0;
                    int iiend = DataSetCount - 1;
                    if (ii <= iiend)
                        do
                        {
                            if ((get_DataSets(ii) is JallaRel.Dac.TCustomDADataSet) && (get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet).FIRecordSet != null)
                                ((get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet).FIRecordSet as JallaRel.Dac.TCRRecordSet).SetConnection(Value);
                            ii++;
                        } while (ii != iiend + 1);
                }
                FIConnection = Value;
            }
        }

        /// <summary>
        /// Transactions marked FShareTransaction, as the internal default one is, free their
        /// low-level transaction. The others keep it and only remove this connection from it.
        /// Entries without a low-level transaction are skipped.
        /// </summary>
        protected internal void ClearTransactionRefs()
        {
            int i = 0;
            int iend = FTransactions.Count - 1;
            if (i <= iend)
                do
                {
                    if (FTransactions[i].FITransaction != null)
                        if (FTransactions[i].FShareTransaction)
                            FTransactions[i].FreeITransaction();
                        else
                            FTransactions[i].FITransaction.RemoveConnection(FIConnection);
                    i++;
                } while (i != iend + 1);
        }

        /// <summary>
        /// Applies a connect requested while the component was being read. At design time a failure
        /// is shown rather than raised, so loading still completes; at run time it propagates. The
        /// streamed flag is cleared in every case.
        /// </summary>
        protected internal override void Loaded()
        {
            base.Loaded();
            try
            {
                if (FStreamedConnected)
                    SetConnected(true);
            }
            catch (System.Exception E)
            {
                if ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0)
                    Borland.Vcl.Units.SysUtils.ShowException(E, System.IntPtr.Zero);
                else
                    throw;
            }
            finally
            {
                FStreamedConnected = false;
            }
        }

        /// <summary>
        /// Base registration and the FSQLs add happen under one lock, so a TCustomDASQL client
        /// appears in both lists or in neither.
        /// </summary>
        protected internal override void RegisterClient(object Client, [DefaultParameterValue(null)] TConnectChangeEvent Event)
        {
            hRegisterClient.Enter();
            try
            {
                base.RegisterClient(Client, Event);
                if (Client is JallaRel.Dac.TCustomDASQL)
                    FSQLs.Add(Client);
            }
            finally
            {
                hRegisterClient.Leave();
            }
        }

        /// <summary>
        /// Mirror of RegisterClient: under the same lock, the client is removed from the base lists
        /// and, if it is a TCustomDASQL, from FSQLs.
        /// </summary>
        protected internal override void UnRegisterClient(object Client)
        {
            hRegisterClient.Enter();
            try
            {
                base.UnRegisterClient(Client);
                if (Client is JallaRel.Dac.TCustomDASQL)
                    FSQLs.Remove(Client);
            }
            finally
            {
                hRegisterClient.Leave();
            }
        }

        /// <summary>
        /// Hook for descendants to supply the monitor class. DoConnect, DoDisconnect, DoError and
        /// MonitorMessage all route their calls through it.
        /// </summary>
        protected internal virtual JallaRel.Dac.TCustomDASQLMonitorClass SQLMonitorClass()
        {
            return typeof(JallaRel.Dac.TCustomDASQLMonitor);
        }

        /// <summary>
        /// Hook for descendants to supply the login dialog class. SetConnected creates a temporary
        /// dialog from it when no ConnectDialog is assigned.
        /// </summary>
        protected internal virtual JallaRel.Dac.TCustomConnectDialogClass ConnectDialogClass()
        {
            return typeof(JallaRel.Dac.TCustomConnectDialog);
        }

        /// <summary>
        /// The monitor is told before (true) and after (false) the connect, and both calls share
        /// Socket. PushOperation records clConnect so that a loss during connect is classified as
        /// clConnect by DetectConnLostCause. StopWait and PopOperation sit in finally so they
        /// balance even when Connect throws. The second monitor call runs only on success.
        /// </summary>
        protected internal override void DoConnect()
        {
            uint Socket = 0;
            JallaRel.Dac.TCustomDASQLMonitor.DBConnect((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, ref Socket, true);
            CreateIConnection();
            PushOperation(JallaRel.Dac.TConnLostCause.clConnect, true);
            JallaRel.Dac.Units.MemData.StartWait();
            try
            {
                // The internal default transaction is checked before the low-level connection
                // opens. The credentials and the server from InternalGetServer are then copied in.
                FInternalDefTransaction.CheckITransaction();
                FIConnection.SetUsername(FUsername);
                FIConnection.SetPassword(FPassword);
                FIConnection.SetServer(InternalGetServer());
                FIConnection.Connect("");
            }
            finally
            {
                JallaRel.Dac.Units.MemData.StopWait();
                PopOperation();
            }
            JallaRel.Dac.TCustomDASQLMonitor.DBConnect((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, ref Socket, false);
        }

        /// <summary>
        /// Transactions are closed first. The inner finally still performs the physical disconnect
        /// if closing them throws. A valid pooled connection goes back to the pool and is unbound;
        /// any other connection is disconnected but kept for reuse.
        /// </summary>
        protected internal override void DoDisconnect()
        {
            uint Socket = 0;
            try
            {
                try
                {
                    DisconnectTransaction();
                }
                finally
                {
                    if (Connected)
                    {
                        JallaRel.Dac.TCustomDASQLMonitor.DBDisconnect((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, ref Socket, true);
                        if ((FIConnection.Pool != null) && FIConnection.IsValid)
                        {
                            FIConnection.ReturnToPool();
                            SetIConnection(null);
                        }
                        else
                            FIConnection.Disconnect();
                        JallaRel.Dac.TCustomDASQLMonitor.DBDisconnect((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, ref Socket, false);
                    }
                }
            }
            catch (JallaRel.Dac.EDAError E)
            {
                // An EDAError is swallowed only when the component is being destroyed and the
                // error is fatal. Every other EDAError is rethrown.
                if (((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDestroying) == 0) || !E.IsFatalError())
                    throw;
            }
        }

        /// <summary>
        /// Closes each linked transaction in list order with CloseTransaction(true), then clears
        /// the low-level transaction references through ClearTransactionRefs.
        /// </summary>
        protected internal virtual void DisconnectTransaction()
        {
            int i = 0;
            int iend = FTransactions.Count - 1;
            if (i <= iend)
                do
                {
                    FTransactions[i].CloseTransaction(true);
                    i++;
                } while (i != iend + 1);
            ClearTransactionRefs();
        }

        /// <summary>
        /// Entry point for connecting on demand. It bumps the count, suppresses the prompt unless
        /// FShouldShowPrompt is set, and connects. The finally restores the count saved here,
        /// discarding the increments made inside. Example: with the count at 0, it becomes 1 and
        /// ConnCount is 1; SetConnected raises it to 2, PerformConnect raises it to 3, and
        /// SetConnected's own restore brings it back to 2. This finally then sets it back to 1.
        /// </summary>
        protected internal virtual void InternalConnect()
        {
            FConnectCount++;
            int ConnCount = FConnectCount;
            bool Prompt = LoginPrompt;
            LoginPrompt = LoginPrompt && FShouldShowPrompt;
            try
            {
                Connect();
            }
            catch (JallaRel.Dac.EFailOver)
            {
            }
            catch (System.Exception)
            {
                if (!Connected)
                    ConnCount--;
                throw;
            }
            finally
            {
                FConnectCount = ConnCount;
                LoginPrompt = Prompt;
                FShouldShowPrompt = !Connected;
            }
        }

        /// <summary>
        /// Lowers the nesting count, never below zero. Only at zero, with DisconnectedMode on and
        /// no open transaction, is the physical link closed. The prompt is disabled for the next
        /// implicit connect either way.
        /// </summary>
        protected internal virtual void InternalDisconnect()
        {
            FConnectCount--;
            if (FConnectCount < 0)
                FConnectCount = 0;
            if ((FConnectCount == 0) && Options.DisconnectedMode && !InTransaction)
                Disconnect();
            FShouldShowPrompt = false;
        }

        protected internal virtual string InternalGetServer()
        {
            return FServer;
        }

        /// <summary>
        /// In DisconnectedMode the connected state is not persisted, because the link is opened on
        /// demand anyway.
        /// </summary>
        protected internal virtual bool IsConnectedStored()
        {
            return Connected && !(Options.DisconnectedMode);
        }

        /// <summary>
        /// Prompts when not locked and either LoginPrompt is set, or it is design time with both
        /// Username and Password empty. It never prompts at design time while the component is
        /// being read or while a streamed connect is pending.
        /// </summary>
        protected internal virtual bool NeedPrompt()
        {
            bool Result = !FLockLoginPrompt
                && (LoginPrompt || (((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0) && string.IsNullOrEmpty(Username) && string.IsNullOrEmpty(Password)))
                && !(((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0) && (((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csReading) != 0) || FStreamedConnected));
            return Result;
        }

        /// <summary>
        /// Records nothing unless LocalFailover is on; in that case it returns 0. When the array is
        /// full it grows by 50. Example: with a null array and length 0, it resizes to 50, fills
        /// slot 0, returns 0, and the length becomes 1.
        /// </summary>
        protected internal virtual int PushOperation(JallaRel.Dac.TConnLostCause Operation, [DefaultParameterValue(true)] bool AllowFailOver)
        {
            int Result = 0;
            if (Options.LocalFailover)
            {
                if ((FOperationsStackLen == ((FOperationsStack != null) ? FOperationsStack.Length : 0)))
                    System.Array.Resize(ref FOperationsStack, FOperationsStackLen + 50);
                Result = FOperationsStackLen;
                JallaRel.Dac.TFailOverOperation FailOverOperation = new JallaRel.Dac.TFailOverOperation();
                FailOverOperation.Operation = Operation;
                FailOverOperation.AllowFailOver = AllowFailOver;
                FOperationsStack[Result] = FailOverOperation;
                FOperationsStackLen++;
            }
            return Result;
        }

        /// <summary>
        /// Pops and returns the top operation when LocalFailover is on, and returns clUnknown
        /// otherwise. Calls must pair with PushOperation under the same LocalFailover setting.
        /// </summary>
        protected internal virtual JallaRel.Dac.TConnLostCause PopOperation()
        {
            JallaRel.Dac.TConnLostCause Result = JallaRel.Dac.TConnLostCause.clUnknown;
            if (Options.LocalFailover)
            {
                FOperationsStackLen--;
                Result = FOperationsStack[FOperationsStackLen].Operation;
            }
            return Result;
        }

        /// <summary>
        /// Resets every linked transaction. DoError calls this on the first attempt after a fatal
        /// error.
        /// </summary>
        protected internal virtual void ResetOnFatalError()
        {
            int i = 0;
            int iend = FTransactions.Count - 1;
            if (i <= iend)
                do
                {
                    FTransactions[i].Reset();
                    i++;
                } while (i != iend + 1);
        }

        /// <summary>
        /// Restores every linked transaction. ApplyUpdates calls this after an EFailOver before it
        /// retries the whole apply.
        /// </summary>
        protected internal virtual void RestoreAfterFailOver()
        {
            int i = 0;
            int iend = FTransactions.Count - 1;
            if (i <= iend)
                do
                {
                    FTransactions[i].Restore();
                    i++;
                } while (i != iend + 1);
        }

        /// <summary>
        /// Returns false as soon as one transaction has a low-level transaction that is in progress
        /// and cannot be restored after failover. It returns true for an empty list and for
        /// transactions that are idle.
        /// </summary>
        protected internal virtual bool IsFailOverAllowed()
        {
            bool Result = true;
            JallaRel.Dac.TCRTransaction ITrans;
            int Index = 0;
            int iend = FTransactions.Count - 1;
            if (Index <= iend)
            {
                do
                {
                    ITrans = FTransactions[Index].FITransaction;
                    if ((ITrans != null) && ITrans.GetInTransaction() && !(ITrans.CanRestoreAfterFailover()))
                    {
                        Result = false;
                        break;
                    }
                } while (++Index != iend + 1);
            }
            return Result;
        }

        /// <summary>
        /// Walks the operation stack from top to bottom. It keeps the greatest cause by enum order
        /// together with that entry's AllowFailOver flag. Reaching clConnect stops the walk, and
        /// the cause turns into clUnknown if the error's component, read as a connection, still has
        /// FShouldShowPrompt set.
        /// </summary>
        protected internal virtual JallaRel.Dac.TConnLostCause DetectConnLostCause(object Component)
        {
            int i;
            JallaRel.Dac.TConnLostCause ConnLostCause = JallaRel.Dac.TConnLostCause.clUnknown;
            bool AllowFailover = true;
            i = FOperationsStackLen - 1;
            if (i >= 0)
                do
                {
                    if (ConnLostCause < FOperationsStack[i].Operation)
                    {
                        ConnLostCause = FOperationsStack[i].Operation;
                        AllowFailover = FOperationsStack[i].AllowFailOver;
                    }
                    if (ConnLostCause == JallaRel.Dac.TConnLostCause.clConnect)
                    {
                        if ((Component as JallaRel.Dac.TCustomDAConnection).FShouldShowPrompt)
                            ConnLostCause = JallaRel.Dac.TConnLostCause.clUnknown;
                        break;
                    }
                    // While the cause is clDataSet or clScript, each visited entry adds one to
                    // FConnectCount when the error came from a non-query TCustomDADataSet or from
                    // a TCustomDASQL.
                    if (ConnLostCause == JallaRel.Dac.TConnLostCause.clDataSet || ConnLostCause == JallaRel.Dac.TConnLostCause.clScript)
                    {
                        if (((Component is JallaRel.Dac.TCustomDADataSet) && !(Component as JallaRel.Dac.TCustomDADataSet).IsQuery) || (Component is JallaRel.Dac.TCustomDASQL))
                            FConnectCount++;
                    }
                } while (--i != -1);
            // An entry that disallowed failover turns the result into clUnknown. Dataset, script,
            // refresh and update causes also need IsFailOverAllowed, so an open transaction that
            // cannot be restored cancels them.
            if (!AllowFailover)
                ConnLostCause = JallaRel.Dac.TConnLostCause.clUnknown;
            if (ConnLostCause == JallaRel.Dac.TConnLostCause.clDataSet || ConnLostCause == JallaRel.Dac.TConnLostCause.clScript || ConnLostCause == JallaRel.Dac.TConnLostCause.clRefresh || ConnLostCause == JallaRel.Dac.TConnLostCause.clUpdate)
            {
                if (!IsFailOverAllowed())
                    ConnLostCause = JallaRel.Dac.TConnLostCause.clUnknown;
            }
            return ConnLostCause;
        }

        /// <summary>
        /// Error callback installed on the low-level connection. It sets ConnLostCause, Reconnect,
        /// Reexecute and Fail for the caller. E is treated as an EDAError throughout.
        /// </summary>
        protected internal virtual void DoError(System.Exception E, ref bool Fail, ref bool Reconnect, ref bool Reexecute, int ReconnectAttempt, ref JallaRel.Dac.TConnLostCause ConnLostCause)
        {
            ConnLostCause = JallaRel.Dac.TConnLostCause.clUnknown;
            JallaRel.Dac.TCustomDASQLMonitor.DBError((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, E as JallaRel.Dac.EDAError);
            bool FatalError = (E as JallaRel.Dac.EDAError).IsFatalError();
            if (FatalError)
            {
                JallaRel.Dac.EDAError Error = E as JallaRel.Dac.EDAError;
                ConnLostCause = DetectConnLostCause(Error.Component);
                // Reconnect is refused in two cases. The first is when disconnected, with either
                // no earlier reconnect attempt or LocalFailover off, and with either a cause other
                // than clConnect or DisconnectedMode off. The second is when failover is
                // disallowed and the cause is not clConnectionApply. Example: connected and
                // IsFailOverAllowed true gives Reconnect true.
                Reconnect = !((!Connected && (ReconnectAttempt <= 0 || !Options.LocalFailover) && (ConnLostCause != JallaRel.Dac.TConnLostCause.clConnect || !Options.DisconnectedMode)) || (!IsFailOverAllowed() && ConnLostCause != JallaRel.Dac.TConnLostCause.clConnectionApply));
                if (Reconnect)
                {
                    int ii = 0;
                    int iiend = DataSetCount - 1;
                    if (ii <= iiend)
                        do
                        {
                            // A reconnect is also refused while any dataset is prepared, or is
                            // active with rows still unfetched and FetchAll off. The exception is
                            // the dataset that itself raised the error during a refresh.
                            if (get_DataSets(ii) is JallaRel.Dac.TCustomDADataSet)
                                if (((get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet)).Prepared || (get_DataSets(ii).Active && !((get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet)).FetchAll && !((get_DataSets(ii) as JallaRel.Dac.TCustomDADataSet)).Fetched() && ((ConnLostCause != JallaRel.Dac.TConnLostCause.clRefresh) || !object.Equals(get_DataSets(ii), Error.Component))))
                                {
                                    Reconnect = false;
                                    break;
                                }
                            ii++;
                        } while (ii != iiend + 1);
                }
                if (Reconnect)
                {
                    int ii = 0;
                    int iiend = FSQLs.Count - 1;
                    if (ii <= iiend)
                        do
                        {
                            if (!(FSQLs[ii] is JallaRel.Dac.TCustomDASQL))
                                Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 3789);
                            // A prepared SQL component that is not executing at this moment also
                            // blocks the reconnect. A component that is executing does not block
                            // it.
                            if ((FSQLs[ii] as JallaRel.Dac.TCustomDASQL).Prepared && !(((FSQLs[ii] as JallaRel.Dac.TCustomDASQL)).Executing()))
                            {
                                Reconnect = false;
                                break;
                            }
                            ii++;
                        } while (ii != iiend + 1);
                }
            }
            // With LocalFailover, a default retry mode is chosen: rmRaise for unknown and execute
            // causes, rmReconnectExecute otherwise. The OnConnectionLost handler may change it.
            // rmRaise clears Reconnect. Re-execution needs a known cause with a mode beyond
            // rmReconnect, or clConnect with at least rmReconnect. Fail is always the opposite of
            // Reexecute.
            if (Reconnect && Options.LocalFailover)
            {
                JallaRel.Dac.TRetryMode RetryMode;
                if (ConnLostCause == JallaRel.Dac.TConnLostCause.clUnknown || ConnLostCause == JallaRel.Dac.TConnLostCause.clExecute)
                    RetryMode = JallaRel.Dac.TRetryMode.rmRaise;
                else
                    RetryMode = JallaRel.Dac.TRetryMode.rmReconnectExecute;
                if (FOnConnectionLost != null)
                    FOnConnectionLost(this, (E as JallaRel.Dac.EDAError).Component as System.ComponentModel.Component, ConnLostCause, ref RetryMode);
                Reconnect = RetryMode != JallaRel.Dac.TRetryMode.rmRaise;
                Reexecute = (RetryMode > JallaRel.Dac.TRetryMode.rmReconnect && ConnLostCause != JallaRel.Dac.TConnLostCause.clUnknown) || (ConnLostCause == JallaRel.Dac.TConnLostCause.clConnect && RetryMode >= JallaRel.Dac.TRetryMode.rmReconnect);
                Fail = !Reexecute;
            }
            // OnError is raised only when the operation will not be re-executed. The handler may
            // change Fail.
            if (!Reexecute)
                if (FOnError != null)
                    FOnError(this, E as JallaRel.Dac.EDAError, ref Fail);
            // A fatal error marks the connection invalid and invalidates its pool. As a result
            // DoDisconnect disconnects it instead of returning it to the pool.
            if (FatalError && (FIConnection != null))
            {
                FIConnection.IsValid = false;
                if (FIConnection.Pool != null)
                    (FIConnection.Pool as JallaRel.Dac.TCRConnectionPool).Invalidate();
            }
            if (FatalError && (ReconnectAttempt == 0))
                ResetOnFatalError();
            // On the first attempt at a fatal error with no reconnect planned, the component
            // disconnects. FInProcessError blocks re-entry, and any exception from the disconnect
            // is swallowed.
            if (!FInProcessError && !Reconnect)
                if (FatalError && (ReconnectAttempt == 0))
                {
                    FInProcessError = true;
                    try
                    {
                        Disconnect();
                    }
                    catch (System.Exception)
                    {
                    }
                    FInProcessError = false;
                }
        }

        /// <summary>
        /// Copies settings and event handlers onto another connection. Username, Password and
        /// Server go through their setters, so the destination disconnects if any of them differ.
        /// Options and pooling options are copied into the destination's own objects. Transactions,
        /// clients and the low-level connection are not copied.
        /// </summary>
        protected internal override void AssignTo(System.MarshalByRefObject Dest)
        {
            if (Dest is JallaRel.Dac.TCustomDAConnection)
            {
                (Dest as JallaRel.Dac.TCustomDAConnection).Username = Username;
                (Dest as JallaRel.Dac.TCustomDAConnection).Password = Password;
                (Dest as JallaRel.Dac.TCustomDAConnection).Server = Server;
                (Dest as JallaRel.Dac.TCustomDAConnection).LoginPrompt = LoginPrompt;
                PoolingOptions.AssignTo((Dest as JallaRel.Dac.TCustomDAConnection).PoolingOptions);
                (Dest as JallaRel.Dac.TCustomDAConnection).Pooling = Pooling;
                (Dest as JallaRel.Dac.TCustomDAConnection).ConnectDialog = ConnectDialog;
                (Dest as JallaRel.Dac.TCustomDAConnection).set_OnError(get_OnError());
                (Dest as JallaRel.Dac.TCustomDAConnection).ConvertEOL = ConvertEOL;
                Options.AssignTo((Dest as JallaRel.Dac.TCustomDAConnection).Options);
                (Dest as JallaRel.Dac.TCustomDAConnection).AutoCommit = AutoCommit;
                (Dest as JallaRel.Dac.TCustomDAConnection).AfterConnect = AfterConnect;
                (Dest as JallaRel.Dac.TCustomDAConnection).BeforeConnect = BeforeConnect;
                (Dest as JallaRel.Dac.TCustomDAConnection).AfterDisconnect = AfterDisconnect;
                (Dest as JallaRel.Dac.TCustomDAConnection).BeforeDisconnect = BeforeDisconnect;
                (Dest as JallaRel.Dac.TCustomDAConnection).OnLogin = OnLogin;
            }
            else
                base.AssignTo(Dest);
        }

        /// <summary>
        /// Connected only when a low-level connection exists and reports itself connected.
        /// </summary>
        protected internal override bool GetConnected()
        {
            return (FIConnection != null) && FIConnection.GetConnected();
        }

        /// <summary>
        /// Central connect and disconnect path. The outer finally puts back BeforeDisconnect if it
        /// was cleared below, even when an exception escapes.
        /// </summary>
        protected internal override void SetConnected(bool Value)
        {
            Borland.Vcl.TNotifyEvent OldBeforeDisconnect = null;
            try
            {
                // Nothing happens when the requested state already matches the current one.
                if (Value != GetConnected())
                {
                    try
                    {
                        // Disconnect path: the count is reset, the prompt is re-enabled and
                        // BeforeDisconnect fires. Clients are then notified, retrying while
                        // notification raises fatal EDAErrors; a non-fatal error is rethrown. The
                        // connect path instead raises the count unless a streamed connect is
                        // pending.
                        if (!Value)
                        {
                            FConnectCount = 0;
                            FShouldShowPrompt = true;
                            if (BeforeDisconnect != null)
                                BeforeDisconnect(this);
                            bool BreakFlag = false;
                            while (!BreakFlag)
                            {
                                try
                                {
                                    SendConnectEvent(false);
                                    BreakFlag = true;
                                }
                                catch (JallaRel.Dac.EDAError E)
                                {
                                    if (!E.IsFatalError())
                                        throw;
                                }
                            }
                        }
                        else
                            if (!FStreamedConnected)
                                FConnectCount++;
                    }
                    finally
                    {
                        // While the component is being read, the requested state is only recorded,
                        // and only if KeepDesignConnected is set or it is design time.
                        if ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csReading) != 0)
                        {
                            if (FOptions.KeepDesignConnected || ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0))
                                FStreamedConnected = Value;
                        }
                        else
                        {
                            if (!Value)
                            {
                                // BeforeDisconnect already fired above, so it is cleared before
                                // the base disconnect to stop it firing twice. The outer finally
                                // restores it.
                                OldBeforeDisconnect = BeforeDisconnect;
                                if (BeforeDisconnect != null)
                                    BeforeDisconnect = null;
                                base.SetConnected(false);
                            }
                        }
                    }
                    // The actual connect runs only outside reading: through a login dialog when
                    // NeedPrompt allows and a dialog class exists, or otherwise through
                    // PerformConnect.
                    if (!((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csReading) != 0) && Value)
                    {
                        int SavedCount;
                        if (NeedPrompt() && ConnectDialogClass() != null)
                        {
                            bool Success;
                            JallaRel.Dac.TCustomConnectDialog Dialog;
                            // A dialog is created from ConnectDialogClass when none is assigned
                            // and freed afterwards. An assigned dialog is reused and kept.
                            if (FConnectDialog == null)
                                Dialog = ConnectDialogClass().Create(null) as JallaRel.Dac.TCustomConnectDialog;
                            else
                                Dialog = FConnectDialog;
                            SavedCount = FConnectCount;
                            Success = false;
                            try
                            {
                                Dialog.FConnection = this;
                                Success = Dialog.Execute();
                            }
                            finally
                            {
                                // A failed dialog undoes its count increment. After that, a
                                // failure at design time or with a streamed connect pending raises
                                // SCannotConnect as a DatabaseError, while a run-time failure
                                // calls the silent Abort.
                                if (!Success)
                                    SavedCount--;
                                FConnectCount = SavedCount;
                                if (FConnectDialog == null)
                                    Dialog.Free();
                            }
                            if (!Success)
                                if (FStreamedConnected || ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csDesigning) != 0))
                                    Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConnect"), null);
                                else
                                    Borland.Vcl.Units.SysUtils.Abort();
                        }
                        else
                        {
                            // Saves the count around PerformConnect so its extra increment is
                            // discarded. If PerformConnect throws while still disconnected, the
                            // count also drops by one before the exception is rethrown.
                            SavedCount = FConnectCount;
                            try
                            {
                                PerformConnect(false);
                            }
                            catch (System.Exception)
                            {
                                if (!Connected)
                                    SavedCount--;
                                throw;
                            }
                            finally
                            {
                                FConnectCount = SavedCount;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (OldBeforeDisconnect != null)
                    BeforeDisconnect = OldBeforeDisconnect;
            }
        }

        /// <summary>
        /// Base connections have no connect string: the getter returns empty, the setter ignores
        /// the value, and stored_ConnectString reports it as not stored.
        /// </summary>
        protected internal virtual string GetConnectString()
        {
            return "";
        }

        protected internal virtual void SetConnectString(string Value)
        {
        }

        /// <summary>
        /// Same rule as SetUsername: null equals empty, and any other change disconnects before the
        /// new server is stored.
        /// </summary>
        protected internal virtual void SetServer([In] string Value)
        {
            if ((Value ?? "") != (FServer ?? ""))
            {
                Disconnect();
                FServer = Value;
            }
        }

        /// <summary>
        /// Turns auto-commit off on the low-level connection without touching FAutoCommit.
        /// RestoreAutoCommit pushes the stored flag back. Both need FIConnection to be non-null.
        /// </summary>
        protected internal void SuppressAutoCommit()
        {
            bool AutoCommit = false;
            FIConnection.SetProp(5, AutoCommit);
        }

        protected internal void RestoreAutoCommit()
        {
            FIConnection.SetProp(5, FAutoCommit);
        }

        /// <summary>
        /// Returns true at the first transaction that detects an open transaction. CanActivate is
        /// passed only to the internal default transaction; every other transaction gets false.
        /// </summary>
        protected internal virtual bool DetectInTransaction([DefaultParameterValue(false)] bool CanActivate)
        {
            bool Result = false;
            int i = 0;
            int iend = FTransactions.Count - 1;
            if (i <= iend)
                do
                {
                    Result = FTransactions[i].DetectInTransaction(CanActivate && object.Equals(FTransactions[i], FInternalDefTransaction));
                    if (Result)
                        break;
                    i++;
                } while (i != iend + 1);
            return Result;
        }

        protected internal virtual bool GetInTransaction()
        {
            return DetectInTransaction(false);
        }

        /// <summary>
        /// For single-transaction connections, returns the first active linked transaction. It
        /// falls back to DefaultTransaction when none is active or when multiple transactions are
        /// supported.
        /// </summary>
        protected internal virtual JallaRel.Dac.TDATransaction UsedTransaction()
        {
            JallaRel.Dac.TDATransaction Result = null;
            if (!(IsMultipleTransactionsSupported()))
            {
                int i = 0;
                int iend = FTransactions.Count - 1;
                if (i <= iend)
                    do
                    {
                        if (FTransactions[i].Active)
                        {
                            Result = FTransactions[i];
                            break;
                        }
                        i++;
                    } while (i != iend + 1);
            }
            if (Result == null)
                Result = DefaultTransaction;
            return Result;
        }

        /// <summary>
        /// The flag is stored first and pushed to the low-level connection through SetProp only
        /// when one exists.
        /// </summary>
        protected internal void SetConvertEOL(bool Value)
        {
            FConvertEOL = Value;
            if (FIConnection != null)
                FIConnection.SetProp(28, Value);
        }

        /// <summary>
        /// Creates the internal command on first use and copies the current Debug flag into it. The
        /// Exec methods call this first; ParamByName does not.
        /// </summary>
        protected internal virtual void CheckCommand()
        {
            if (FCommand == null)
            {
                FCommand = CreateSQL();
                FCommand.Debug = Debug;
            }
        }

        protected internal virtual JallaRel.Dac.TDAConnectionOptions CreateOptions()
        {
            return new JallaRel.Dac.TDAConnectionOptions(this);
        }

        /// <summary>
        /// Copies into the existing options object, so references already handed out stay valid.
        /// </summary>
        protected internal void SetOptions(JallaRel.Dac.TDAConnectionOptions Value)
        {
            FOptions.Assign(Value);
        }

        protected internal virtual JallaRel.Dac.TPoolingOptions CreatePoolingOptions()
        {
            return new JallaRel.Dac.TPoolingOptions(this);
        }

        /// <summary>
        /// Copies into the existing pooling options object, so references already handed out stay
        /// valid.
        /// </summary>
        protected internal void SetPoolingOptions(JallaRel.Dac.TPoolingOptions Value)
        {
            FPoolingOptions.Assign(Value);
        }

        /// <summary>
        /// Safe against duplicates: an already linked transaction returns its existing index
        /// instead of being added twice.
        /// </summary>
        protected internal int InternalAddTransaction(JallaRel.Dac.TDATransaction TR)
        {
            int Result = FTransactions.IndexOf(TR);
            if (Result == -1)
                Result = FTransactions.Add(TR);
            return Result;
        }

        /// <summary>
        /// Besides unlinking, clears the explicit default if it pointed at this transaction, so
        /// GetDefaultTransaction falls back to the internal one.
        /// </summary>
        protected internal void InternalRemoveTransaction(JallaRel.Dac.TDATransaction TR)
        {
            FTransactions.Remove(TR);
            if (object.Equals(TR, FDefaultTransaction))
                FDefaultTransaction = null;
        }

        /// <summary>
        /// Links both sides: the transaction is added to FTransactions, then the transaction
        /// records this connection.
        /// </summary>
        protected internal virtual int DoAddTransaction(JallaRel.Dac.TDATransaction TR)
        {
            int Result = InternalAddTransaction(TR);
            if (TR != null)
                TR.InternalAddConnection(this);
            return Result;
        }

        /// <summary>
        /// Unlinks in the opposite order to DoAddTransaction: the transaction drops this connection
        /// first, then the local list drops the transaction.
        /// </summary>
        protected internal virtual void DoRemoveTransaction(JallaRel.Dac.TDATransaction TR)
        {
            if (TR != null)
                TR.InternalRemoveConnection(this);
            InternalRemoveTransaction(TR);
        }

        /// <summary>
        /// These savepoint and retaining operations all delegate to DefaultTransaction, which
        /// resolves to the internal transaction when none is set explicitly.
        /// </summary>
        protected internal virtual void DoCommitRetaining()
        {
            if (DefaultTransaction != null)
                DefaultTransaction.DoCommitRetaining();
        }

        protected internal virtual void DoRollbackRetaining()
        {
            if (DefaultTransaction != null)
                DefaultTransaction.DoRollbackRetaining();
        }

        protected internal virtual void DoSavepoint([In] string Name)
        {
            if (DefaultTransaction != null)
                DefaultTransaction.DoSavepoint(Name);
        }

        protected internal virtual void DoRollbackToSavepoint([In] string Name)
        {
            if (DefaultTransaction != null)
                DefaultTransaction.DoRollbackToSavepoint(Name);
        }

        protected internal virtual void DoReleaseSavepoint([In] string Name)
        {
            if (DefaultTransaction != null)
                DefaultTransaction.DoReleaseSavepoint(Name);
        }

        #endregion

        #region property

        protected internal JallaRel.Dac.TDATransaction DefaultTransaction
        {
            get
            {
                return GetDefaultTransaction();
            }
            set
            {
                SetDefaultTransaction(value);
            }
        }

        protected internal int TransactionCount
        {
            get
            {
                return GetTransactionsCount();
            }
        }

        /// <summary>
        /// Read-only indexer exposed under the name Transactions. It passes the index straight to
        /// FTransactions with no range check of its own.
        /// </summary>
        [IndexerName("Transactions")]
        protected internal JallaRel.Dac.TDATransaction this[int Index]
        {
            get
            {
                JallaRel.Dac.TDATransaction Result = GetTransaction(Index);
                return Result;
            }
        }

        protected internal bool AutoCommit
        {
            get
            {
                return FAutoCommit;
            }
            set
            {
                SetAutoCommit(value);
            }
        }

        protected internal string ConnectString
        {
            get
            {
                return GetConnectString();
            }
            set
            {
                SetConnectString(value);
            }
        }

        protected internal bool stored_ConnectString()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// The transaction list is created before the internal default transaction. That
        /// transaction is inserted as an owned subcomponent and named "tr" plus Name when a name
        /// exists. It is marked shared, so ClearTransactionRefs frees its low-level transaction.
        /// AutoCommit, LoginPrompt and FShouldShowPrompt start true.
        /// </summary>
        public TCustomDAConnection(System.ComponentModel.Component Owner) : base(Owner)
        {
            FTransactions = new JallaRel.Dac.TDATransactions();
            FInternalDefTransaction = CreateTransaction();
            InsertComponent(FInternalDefTransaction);
            FInternalDefTransaction.SetSubComponent(true);
            if (!string.IsNullOrEmpty(Name))
                FInternalDefTransaction.Name = "tr" + Name;
            FInternalDefTransaction.DefaultConnection = this;
            FInternalDefTransaction.FShareTransaction = true;
            FSQLs = new JallaRel.Dac.TDAList();
            FAutoCommit = true;
            LoginPrompt = true;
            FOptions = CreateOptions();
            FPoolingOptions = CreatePoolingOptions();
            FShouldShowPrompt = true;
            hRegisterClient = new Borland.Vcl.TCriticalSection();
        }

        /// <remarks>
        /// <para>Destroy closes all added to connection TCustomDADataSet objects, disconnects TCustomDAConnection and frees TCustomDAConnection.</para>
        /// </remarks>
        public override void Destroy()
        {
            // Disposed_ makes a second call do nothing. Cleanup runs in finally, so it happens
            // even if Disconnect throws.
            if (!(Disposed_))
            {
                try
                {
                    Disconnect();
                }
                finally
                {
                    // Clients are detached, the command and the internal transaction are freed,
                    // and the remaining transactions are unlinked from last to first, because each
                    // removal shrinks FTransactions. The base class is destroyed before the lists,
                    // the low-level connection, the options and the lock are released.
                    ClearRefs();
                    FCommand?.Free();
                    FInternalDefTransaction.Free();
                    FInternalDefTransaction = null;
                    int i = FTransactions.Count - 1;
                    if (i >= 0)
                        do
                        {
                            DoRemoveTransaction(FTransactions[i]);
                            i--;
                        } while (i != -1);
                    base.Destroy();
                    FSQLs.Free();
                    FreeIConnection();
                    FTransactions.Free();
                    FPoolingOptions.Free();
                    FOptions.Free();
                    ((Borland.Vcl.TSynchroObject)hRegisterClient).Free();
                }
                Disposed_ = true;
            }
        }

        /// <remarks>
        /// <para>Connect establishes connection with username, password and server, specified in Username, Password and Server properties respectively.</para>
        /// <para>The following properties should be specified for performing connection:</para>
        /// <list type="bullet">
        /// 	<item><description>TCustomDAConnection.Username - Specifies the name of the user at the database server.</description></item>
        /// 	<item><description>TCustomDAConnection.Password - Specifies the password for the user at the database server.</description></item>
        /// 	<item><description>TCustomDAConnection.Server - Specifies the database server to be used for connecting.</description></item>
        /// </list>
        /// </remarks>
        public void Connect()
        {
            SetConnected(true);
        }

        /// <remarks>
        /// <para>Disconnect kills connection with database server by calling TCustomDAConnection.</para>
        /// </remarks>
        public void Disconnect()
        {
            SetConnected(false);
        }

        /// <remarks>
        /// <para>PerformConnect establishes connection with username, password and server, specified in Username, Password and Server properties respectively.</para>
        /// </remarks>
        ///
        public void PerformConnect([DefaultParameterValue(false)] bool Retry)
        {
            // While the component is being read, only the request is recorded. An already
            // connected component does nothing. Retry skips BeforeConnect. Otherwise the order is
            // DoConnect, count increment, client notification, then AfterConnect.
            if ((TComponentHelper.get_ComponentState(this) & Borland.Vcl.TComponentState.csReading) != 0)
                FStreamedConnected = true;
            else
                if (!(GetConnected()))
                {
                    if (!Retry)
                    {
                        if (BeforeConnect != null)
                            BeforeConnect(this);
                    }
                    DoConnect();
                    FConnectCount++;
                    SendConnectEvent(true);
                    if (AfterConnect != null)
                        AfterConnect(this);
                }
        }

        /// <remarks>
        /// <para>ParamByName finds TDAParam object by its name.</para>
        /// </remarks>
        ///
        public JallaRel.Dac.TDAParam ParamByName(string Name)
        {
            // Uses FCommand directly without CheckCommand, so one of the Exec methods must have
            // run first.
            return FCommand.ParamByName(Name);
        }

        [return: Variant]
        public virtual object ExecSQL(string Text, [In] params object[] Params)
        {
            // Replaces the command text, then assigns Params positionally. Extra values are
            // ignored and parameters beyond the supplied values are not assigned. Example: Params
            // {1, "x"} against three parameters assigns parameters 0 and 1 and leaves parameter 2
            // alone.
            CheckCommand();
            FCommand.SQL.Text = "";
            FCommand.SQL.Text = Text;
            int i = 0;
            int iend = FCommand.ParamCount - 1;
            if (i <= iend)
                do
                {
                    if (i <= (Params != null ? Params.Length : 0) - 1)
                        FCommand.Params[i].Value = Params[i];
                    i++;
                } while (i != iend + 1);
            // A result parameter of unknown type is forced to ftString before execution. The
            // result parameter's value is returned, or Null when the statement has none.
            Borland.Vcl.TParam ResParam = FCommand.FindResultParam();
            if ((ResParam != null) && ResParam.DataType == Borland.Vcl.TFieldType.ftUnknown)
                ResParam.DataType = Borland.Vcl.TFieldType.ftString;
            FCommand.Execute();
            object Result;
            if (ResParam != null)
                Result = ResParam.Value;
            else
                Result = Borland.Vcl.Units.Variants.Null();
            return Result;
        }

        [return: Variant]
        public virtual object ExecSQLEx(string Text, [In] params object[] Params)
        {
            // Params are name/value pairs. An even, non-zero count is accepted. Any other count,
            // including zero, calls ParamsError, except a single null value, which means no
            // parameters. Example: four values set two named parameters; {null} skips the loop
            // because iend is -1.
            CheckCommand();
            FCommand.SQL.Text = "";
            FCommand.SQL.Text = Text;
            if ((((Params != null ? Params.Length : 0) - 1) % 2 != 1))
            {
                if (((Params != null ? Params.Length : 0) - 1) != 0 || !(Borland.Vcl.Units.Variants.VarIsNull(Params[0])))
                    JallaRel.Dac.Units.DBAccess.ParamsError();
            }
            int i = 0;
            int iend = ((Params != null ? Params.Length : 0) - 1 + 1) / 2 - 1;
            if (i <= iend)
            {
                string Name = null;
                do
                {
                    // Each name slot must have VarType 8 or 22, otherwise ParamsError is called.
                    // Unlike ExecSQL, the result without a result parameter is Unassigned rather
                    // than Null.
                    if ((Borland.Vcl.Units.Variants.VarType(Params[i << 1]) == 8) || (Borland.Vcl.Units.Variants.VarType(Params[i << 1]) == 22))
                        Name = System.Convert.ToString(Params[i << 1]);
                    else
                        JallaRel.Dac.Units.DBAccess.ParamsError();
                    FCommand.ParamByName(Name).Value = Params[(i << 1) + 1];
                } while (++i != iend + 1);
            }
            Borland.Vcl.TParam ResParam = FCommand.FindResultParam();
            if ((ResParam != null) && ResParam.DataType == Borland.Vcl.TFieldType.ftUnknown)
                ResParam.DataType = Borland.Vcl.TFieldType.ftString;
            FCommand.Execute();
            object Result;
            if (ResParam != null)
                Result = ResParam.Value;
            else
                Result = Borland.Vcl.Units.Variants.Unassigned();
            return Result;
        }

        /// <summary>
        /// Builds a procedure call and assigns values positionally, skipping the result parameter's
        /// index. Example: parameters [RESULT, a, b] with Params {5} skips index 0, sets a to 5,
        /// stops at index 2 and unbinds b if it is an input parameter.
        /// </summary>
        [return: Variant]
        public virtual object ExecProc(string Name, [In] params object[] Params)
        {
            CheckCommand();
            FCommand.SQL.Text = "";
            FCommand.InternalCreateProcCall(Name, true, false);
            int i;
            Borland.Vcl.TParam ResParam = FCommand.FindResultParam();
            int j = 0;
            int FirstUnassigned = FCommand.ParamCount;
            i = 0;
            int iend = FCommand.ParamCount - 1;
            if (i <= iend)
                do
                {
                    if (j > (Params != null ? Params.Length : 0) - 1)
                    {
                        FirstUnassigned = i;
                        break;
                    }
                    if ((object.Equals(ResParam, null) || i != ResParam.Index))
                    {
                        FCommand.Params[i].Value = Params[j];
                        j++;
                    }
                    i++;
                } while (i != iend + 1);
            // Input parameters from the first unassigned index onward are unbound. When every
            // parameter received a value, FirstUnassigned equals ParamCount and nothing is
            // unbound.
            int ii = FirstUnassigned;
            int iiend = FCommand.ParamCount - 1;
            if (ii <= iiend)
                do
                {
                    if ((FCommand.Params[ii].ParamType == Borland.Vcl.TParamType.ptInput))
                        FCommand.Params[ii].Bound = false;
                    ii++;
                } while (ii != iiend + 1);
            FCommand.Execute();
            object Result;
            if (!(object.Equals(ResParam, null)))
                Result = ResParam.Value;
            else
                Result = Borland.Vcl.Units.Variants.Unassigned();
            return Result;
        }

        /// <summary>
        /// Like ExecSQLEx, but an empty Params array passes, because 0 % 2 is 0. An odd count other
        /// than a single null calls ParamsError. Every input parameter is unbound first, then the
        /// named ones are assigned.
        /// </summary>
        [return: Variant]
        public virtual object ExecProcEx(string Name, [In] params object[] Params)
        {
            CheckCommand();
            FCommand.SQL.Text = "";
            FCommand.InternalCreateProcCall(Name, true, false);
            if ((((Params != null ? Params.Length : 0) - 1 + 1) % 2 != 0))
            {
                if ((((Params != null ? Params.Length : 0) - 1) != 0) || !(Borland.Vcl.Units.Variants.VarIsNull(Params[0])))
                    JallaRel.Dac.Units.DBAccess.ParamsError();
            }
            int i = 0;
            int iend = FCommand.ParamCount - 1;
            if (i <= iend)
                do
                {
                    if ((FCommand.Params[i].ParamType == Borland.Vcl.TParamType.ptInput))
                        FCommand.Params[i].Bound = false;
                    i++;
                } while (i != iend + 1);
            i = 0;
            int iend_1 = ((Params != null ? Params.Length : 0) - 1 + 1) / 2 - 1;
            if (i <= iend_1)
            {
                string ParamName = null;
                do
                {
                    if ((Borland.Vcl.Units.Variants.VarType(Params[i << 1]) == 8) || (Borland.Vcl.Units.Variants.VarType(Params[i << 1]) == 22))
                        ParamName = System.Convert.ToString(Params[i << 1]);
                    else
                        JallaRel.Dac.Units.DBAccess.ParamsError();
                    FCommand.ParamByName(ParamName).Value = Params[(i << 1) + 1];
                } while (++i != iend_1 + 1);
            }
            FCommand.Execute();
            // The result parameter is looked up after execution. Unassigned is returned when the
            // procedure has none.
            Borland.Vcl.TParam ResParam = FCommand.FindResultParam();
            object Result;
            if (ResParam != null)
                Result = ResParam.Value;
            else
                Result = Borland.Vcl.Units.Variants.Unassigned();
            return Result;
        }

        /// <remarks>
        /// <para>GetTableNames reads the list of the tables names on the server into List.</para>
        /// </remarks>
        ///
        public virtual void GetTableNames(Borland.Vcl.TStrings List, [DefaultParameterValue(false)] bool AllTables)
        {
            // The metadata dataset is owned here and freed in finally. The list is cleared only
            // after Open succeeds, so a failed open leaves the caller's list untouched.
            JallaRel.Dac.TDAMetaData MetaData = CreateMetaData();
            try
            {
                MetaData.MetaDataKind = "tables";
                // Without AllTables the query is restricted with SCOPE=LOCAL and names stay bare.
                // With it, non-empty schema and catalog are prefixed. Example: catalog sales,
                // schema dbo and table T give "sales.dbo.T".
                if (!(AllTables))
                    MetaData.Restrictions.Add("SCOPE=LOCAL");
                MetaData.Open();
                List.Clear();
                while (!(MetaData.Eof))
                {
                    string Temp = MetaData.FieldByName("TABLE_NAME").AsString;
                    if (AllTables)
                    {
                        string TempValue = MetaData.FieldByName("TABLE_SCHEMA").AsString;
                        if (!string.IsNullOrEmpty(TempValue))
                            Temp = TempValue + "." + Temp;
                        TempValue = MetaData.FieldByName("TABLE_CATALOG").AsString;
                        if (!string.IsNullOrEmpty(TempValue))
                            Temp = TempValue + "." + Temp;
                    }
                    List.Add(Temp);
                    MetaData.Next();
                }
            }
            finally
            {
                MetaData.Free();
            }
        }

        /// <summary>
        /// Fills List with the DATABASE_NAME column of the Databases metadata. The list is cleared
        /// only after Open succeeds, and the metadata dataset is freed in finally.
        /// </summary>
        public virtual void GetDatabaseNames(Borland.Vcl.TStrings List)
        {
            JallaRel.Dac.TDAMetaData Dataset = CreateMetaData();
            try
            {
                Dataset.MetaDataKind = "Databases";
                Dataset.Open();
                List.Clear();
                while (!(Dataset.Eof))
                {
                    string Temp = Dataset.FieldByName("DATABASE_NAME").AsString;
                    List.Add(Temp);
                    Dataset.Next();
                }
            }
            finally
            {
                Dataset.Free();
            }
        }

        /// <remarks>
        /// <para>GetStoredProcNames reads the list of the stored procedures names on the server into List.</para>
        /// </remarks>
        ///
        public virtual void GetStoredProcNames(Borland.Vcl.TStrings List, [DefaultParameterValue(false)] bool AllProcs)
        {
            JallaRel.Dac.TDAMetaData MetaData = CreateMetaData();
            try
            {
                MetaData.MetaDataKind = "procedures";
                if (!(AllProcs))
                    MetaData.Restrictions.Add("SCOPE=LOCAL");
                MetaData.Open();
                // The package column may not exist, so FindField is used and a null result is
                // tolerated. A non-empty package is prefixed even without AllProcs. Example:
                // package P and procedure X give "P.X", which becomes "S.P.X" with schema S when
                // AllProcs is set.
                Borland.Vcl.TField PackageField = MetaData.FindField("PROCEDURE_PACKAGE");
                List.Clear();
                while (!(MetaData.Eof))
                {
                    string Temp;
                    string TempValue;
                    Temp = MetaData.FieldByName("PROCEDURE_NAME").AsString;
                    if (PackageField != null)
                    {
                        TempValue = PackageField.AsString;
                        if (!string.IsNullOrEmpty(TempValue))
                            Temp = TempValue + "." + Temp;
                    }
                    if (AllProcs)
                    {
                        TempValue = MetaData.FieldByName("PROCEDURE_SCHEMA").AsString;
                        if (!string.IsNullOrEmpty(TempValue))
                            Temp = TempValue + "." + Temp;
                        TempValue = MetaData.FieldByName("PROCEDURE_CATALOG").AsString;
                        if (!string.IsNullOrEmpty(TempValue))
                            Temp = TempValue + "." + Temp;
                    }
                    List.Add(Temp);
                    MetaData.Next();
                }
            }
            finally
            {
                MetaData.Free();
            }
        }

        /// <summary>
        /// Starting, committing and rolling back all act on DefaultTransaction, which is the
        /// internal transaction unless another one has been set.
        /// </summary>
        public virtual void StartTransaction()
        {
            if (DefaultTransaction != null)
                DefaultTransaction.StartTransaction();
        }

        public virtual void Commit()
        {
            if (DefaultTransaction != null)
                DefaultTransaction.Commit();
        }

        public virtual void Rollback()
        {
            if (DefaultTransaction != null)
                DefaultTransaction.Rollback();
        }

        /// <remarks>
        /// <para>Call ApplyUpdates to post cached updates of all opened working with this connection TCustomDADataSet components to the server.</para>
        /// <para>TCustomDADataSet components must be active and have the CachedUpdates property set to true.</para>
        /// <para>If AutoCommit property is true the transaction is committing. In case of error the transaction is rolling back.</para>
        /// </remarks>
        ///
        public virtual void ApplyUpdates()
        {
            // Collects the TCustomDADataSet clients into an array sized to DataSetCount. It then
            // trims the array to the number found and applies them all.
            int i;
            JallaRel.Dac.TCustomDADataSet[] Datasets;
            Datasets = new JallaRel.Dac.TCustomDADataSet[DataSetCount];
            int iend_loopvar_0;
            int n = 0;
            iend_loopvar_0 = DataSetCount - 1;
            i = 0;
            if (i <= iend_loopvar_0)
                do
                {
                    if (get_DataSets(i) is JallaRel.Dac.TCustomDADataSet)
                        Datasets[n++] = get_DataSets(i) as JallaRel.Dac.TCustomDADataSet;
                }
                while (++i != iend_loopvar_0 + 1);
            System.Array.Resize(ref Datasets, n);
            ApplyUpdates(Datasets);
        }

        /// <remarks>
        /// <para>Call ApplyUpdates to post cached updates from Datasets to the server.</para>
        /// <para>DataSets must be active and have the CachedUpdates property set to true.</para>
        /// </remarks>
        ///
        public virtual void ApplyUpdates(params JallaRel.Dac.TCustomDADataSet[] DataSets)
        {
            // Works on a copy of the array. Every dataset must belong to this connection,
            // otherwise DatabaseError is raised. Only active datasets with cached updates are
            // applied, and each must have an update transaction. Each distinct transaction is
            // recorded once.
            if (DataSets != null)
                DataSets = (JallaRel.Dac.TCustomDADataSet[])DataSets.Clone();
            JallaRel.Dac.TDATransactions Transactions = new JallaRel.Dac.TDATransactions();
            int TrCount;
            bool StartedImplicit;
            bool[] TrStarted = null;
            JallaRel.Dac.TDATransaction TR;
            JallaRel.Dac.TCustomDADataSet[] UpdateDataSets = null;
            try
            {
                Transactions.Capacity = TransactionCount;
                UpdateDataSets = new JallaRel.Dac.TCustomDADataSet[DataSetCount];
                TrCount = 0;
                int i;
                JallaRel.Dac.TCustomDADataSet DataSet;
                int k = 0;
                int iend_loopvar_0;
                iend_loopvar_0 = ((DataSets != null ? DataSets.Length : 0)) - 1;
                i = 0;
                if (i <= iend_loopvar_0)
                    do
                    {
                        DataSet = DataSets[i];
                        if (!object.Equals(DataSet.Connection, this))
                            Borland.Vcl.Units.Db.DatabaseError(Borland.Vcl.Units.SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SUpdateWrongDB"), new object[] { DataSet.Name, Name }), null);
                        if (DataSet.Active && DataSet.CachedUpdates)
                        {
                            TR = DataSet.UsedUpdateTransaction();
                            if (object.Equals(TR, null))
                                throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STransactionNotAssigned"));
                            if ((Transactions.IndexOf(TR) == -1))
                            {
                                Transactions.Add(TR);
                                TrCount++;
                            }
                            UpdateDataSets[k] = DataSet;
                            k++;
                        }
                    } while (++i != iend_loopvar_0 + 1);
                TrStarted = new bool[TrCount];
                StartedImplicit = false;
                // Pushes clConnectionApply with a failover permission taken from IsFailOverAllowed
                // at this moment, so DetectConnLostCause sees the apply if the connection drops.
                PushOperation(JallaRel.Dac.TConnLostCause.clConnectionApply, IsFailOverAllowed());
                try
                {
                    // The loop repeats only after an EFailOver. TrStarted records which
                    // transactions this call started, and only on the first pass, so a retry keeps
                    // the original ownership.
                    do
                    {
                        try
                        {
                            int ii = 0;
                            int iiend = TrCount - 1;
                            if (ii <= iiend)
                                do
                                {
                                    if (!(Transactions[ii].Active))
                                    {
                                        if (!(StartedImplicit))
                                            TrStarted[ii] = true;
                                        Transactions[ii].StartTransaction();
                                    }
                                    else
                                        if (!(StartedImplicit))
                                            TrStarted[ii] = false;
                                } while (++ii != iiend + 1);
                            StartedImplicit = false;
                            int j = 0;
                            int jend = k - 1;
                            if (j <= jend)
                                do
                                {
                                    DataSet = UpdateDataSets[j];
                                    // Each dataset applies with its own AutoCommit turned off and
                                    // restored afterwards. This leaves committing to the loop
                                    // below.
                                    bool SavedAutoCommit = DataSet.AutoCommit;
                                    DataSet.AutoCommit = false;
                                    try
                                    {
                                        DataSet.ApplyUpdates();
                                    }
                                    finally
                                    {
                                        DataSet.AutoCommit = SavedAutoCommit;
                                    }
                                } while (++j != jend + 1);
                            if (AutoCommit)
                            {
                                int t = 0;
                                int tend = TrCount - 1;
                                if (t <= tend)
                                    do
                                    {
                                        // Transactions this call started are committed; so is
                                        // every transaction when multiple transactions are not
                                        // supported. A transaction that was already active on a
                                        // multi-transaction connection gets commit-retaining
                                        // instead.
                                        if ((!IsMultipleTransactionsSupported() || TrStarted[t]))
                                            Transactions[t].Commit();
                                        else
                                            Transactions[t].DoCommitRetaining();
                                    } while (++t != tend + 1);
                            }
                        }
                        catch (JallaRel.Dac.EFailOver)
                        {
                            // After a failover the transactions are restored and the whole apply
                            // is retried.
                            RestoreAfterFailOver();
                            StartedImplicit = true;
                        }
                        catch (System.Exception)
                        {
                            // On any other error the still-active transactions are rolled back,
                            // using retaining rollback under the same rule as the commit, and the
                            // error is rethrown.
                            int ii = 0;
                            int iiend = TrCount - 1;
                            if (ii <= iiend)
                                do
                                {
                                    if (Transactions[ii].Active)
                                        if ((!IsMultipleTransactionsSupported() || TrStarted[ii]))
                                            Transactions[ii].Rollback();
                                        else
                                            Transactions[ii].DoRollbackRetaining();
                                } while (++ii != iiend + 1);
                            throw;
                        }
                    } while (StartedImplicit);
                }
                finally
                {
                    PopOperation();
                }
                // CommitUpdates runs for each applied dataset only after the apply loop finished
                // without an exception.
                int u = 0;
                int uend = k - 1;
                if (u <= uend)
                    do
                    {
                        DataSet = UpdateDataSets[u];
                        DataSet.CommitUpdates();
                    } while (++u != uend + 1);
            }
            finally
            {
                Transactions.Free();
            }
        }

        /// <remarks>
        /// <para>CreateTransaction creates instance of TDATransaction descendant class that corresponds to the used TCustomDAConnection class.</para>
        /// </remarks>
        ///
        public virtual JallaRel.Dac.TDATransaction CreateTransaction()
        {
            // These factories create an object with no owner and bind it to this connection, so
            // the caller must free it. GetTableNames shows the pattern.
            JallaRel.Dac.TDATransaction Result = new JallaRel.Dac.TDATransaction(null);
            Result.DefaultConnection = this;
            return Result;
        }

        /// <remarks>
        /// <para>CreateDataSet creates instance of TCustomDADataSet descendant class that corresponds to the used TCustomDAConnection class.</para>
        /// </remarks>
        public virtual JallaRel.Dac.TCustomDADataSet CreateDataSet()
        {
            JallaRel.Dac.TCustomDADataSet Result = new JallaRel.Dac.TCustomDADataSet(null);
            Result.Connection = this;
            return Result;
        }

        /// <remarks>
        /// <para>CreateSQL creates instance of TCustomDASQL descendant class that corresponds to the used TCustomDAConnection class.</para>
        /// </remarks>
        public virtual JallaRel.Dac.TCustomDASQL CreateSQL()
        {
            JallaRel.Dac.TCustomDASQL Result = new JallaRel.Dac.TCustomDASQL(null);
            Result.Connection = this;
            return Result;
        }

        /// <remarks>
        /// <para>CreateMetaData creates instance of TDAMetaData descendant class that corresponds to the used TCustomDAConnection class.</para>
        /// </remarks>
        public virtual JallaRel.Dac.TDAMetaData CreateMetaData()
        {
            JallaRel.Dac.TDAMetaData Result = new JallaRel.Dac.TDAMetaData(null);
            Result.Connection = this;
            return Result;
        }

        /// <summary>
        /// Marking the connection invalid makes DoDisconnect disconnect it instead of returning it
        /// to the pool.
        /// </summary>
        public void RemoveFromPool()
        {
            if (FIConnection != null)
                FIConnection.IsValid = false;
        }

        public void MonitorMessage([In] string Msg)
        {
            uint Socket = 0;
            // Sends Msg to the monitor class from SQLMonitorClass, using a fresh Socket value of
            // 0.
            JallaRel.Dac.TCustomDASQLMonitor.CustomMessage((object)SQLMonitorClass() as JallaRel.Dac.TCustomDASQLMonitor.Meta, this, Msg, ref Socket);
        }

        /// <remarks>
        /// <para>Login name that is used for connecting to database server.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public string Username
        {
            get
            {
                return FUsername;
            }
            [param: In]
            set
            {
                SetUsername(value);
            }
        }

        /// <remarks>
        /// <para>Login password that is used for connecting to database server.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public string Password
        {
            get
            {
                return FPassword;
            }
            [param: In]
            set
            {
                SetPassword(value);
            }
        }

        /// <summary>
        /// <para>Database server that is used for connecting to database server.</para>
        /// </summary>
        /// <remarks>
        /// <para>Specifies the database server, which will be used by TCustomDAConnection.Connect to establish connection.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public string Server
        {
            get
            {
                return FServer;
            }
            [param: In]
            set
            {
                SetServer(value);
            }
        }

        [Browsable(false)]
        public bool InTransaction
        {
            get
            {
                return GetInTransaction();
            }
        }

        /// <remarks>
        /// <para>ConnectDialog specifies which model dialog window to use for establishing connection.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public JallaRel.Dac.TCustomConnectDialog ConnectDialog
        {
            get
            {
                return FConnectDialog;
            }
            set
            {
                SetConnectDialog(value);
            }
        }

        /// <summary>
        /// The synchronized accessors hold a single handler. Adding a handler replaces the current
        /// one instead of combining them, and removing clears it only when the given handler is the
        /// current one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public JallaRel.Dac.TDAConnectionErrorEvent get_OnError()
        {
            return FOnError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnError(JallaRel.Dac.TDAConnectionErrorEvent Value)
        {
            FOnError = Value;
        }

        /// <summary>
        /// <para>Occurs when an exception has been encountered in a component activity.</para>
        /// </summary>
        ///
        [Browsable(false)]
        public event JallaRel.Dac.TDAConnectionErrorEvent OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (object.Equals(FOnError, value))
                    set_OnError(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public JallaRel.Dac.TConnectionLostEvent get_OnConnectionLost()
        {
            return FOnConnectionLost;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnConnectionLost(JallaRel.Dac.TConnectionLostEvent Value)
        {
            FOnConnectionLost = Value;
        }

        /// <summary>
        /// OnConnectionLost follows the same single-handler rule as OnError. DoError consults this
        /// handler only when LocalFailover is on.
        /// </summary>
        [Browsable(false)]
        public event JallaRel.Dac.TConnectionLostEvent OnConnectionLost
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnConnectionLost(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (object.Equals(FOnConnectionLost, value))
                    set_OnConnectionLost(null);
            }
        }

        /// <summary>
        /// Passes through to the base property. InternalConnect temporarily overrides this value
        /// while it connects.
        /// </summary>
        [Browsable(false)]
        public bool LoginPrompt
        {
            get
            {
                return base.LoginPrompt;
            }
            set
            {
                base.LoginPrompt = value;
            }
        }

        /// <remarks>
        /// <para>If this property is true, End-of-Lines will be converted to CR+LF pairs.</para>
        /// </remarks>
        [Browsable(false)]
        public bool ConvertEOL
        {
            get
            {
                return FConvertEOL;
            }
            set
            {
                SetConvertEOL(value);
            }
        }

        /// <summary>
        /// <para>Used to control monitoring of the operations with TCustomDAConnection.</para>
        /// </summary>
        [Browsable(false)]
        public bool Debug
        {
            get
            {
                return FDebug;
            }
            set
            {
                SetDebug(value);
            }
        }

        /// <remarks>
        /// <para>Use Options to define some specific options of the TCustomDAConnection.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public JallaRel.Dac.TDAConnectionOptions Options
        {
            get
            {
                return FOptions;
            }
            // Assigning copies the values into the existing options object rather than replacing
            // it.
            set
            {
                SetOptions(value);
            }
        }

        /// <remarks>
        /// <para>Use PoolingOptions to define some specific connection pooling options of the TCustomDAConnection.</para>
        /// </remarks>
        ///
        [Browsable(false)]
        public JallaRel.Dac.TPoolingOptions PoolingOptions
        {
            get
            {
                return FPoolingOptions;
            }
            set
            {
                SetPoolingOptions(value);
            }
        }

        /// <summary>
        /// <para>Determines whether to use connection pooling.</para>
        /// </summary>
        ///
        [Browsable(false)]
        public bool Pooling
        {
            get
            {
                return FPooling;
            }
            // Changing the value disconnects and releases the current low-level connection before
            // the new mode takes effect.
            set
            {
                SetPooling(value);
            }
        }
    }
}
