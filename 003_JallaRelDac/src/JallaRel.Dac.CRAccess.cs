/*
 * Provides the transaction layer for data-access connections. EFailOver carries why a connection
 * was lost, TCRConnections is a typed list of connections, and TCRTransaction holds a
 * transaction's active flag, isolation level, read-only flag and the connections it spans.
 * TMTSTransaction builds on it with a distributed transaction: StartTransaction gets a dispenser
 * through MTSCall, begins one transaction at the mapped isolation level and enlists each listed
 * connection. Commit or Rollback then completes that transaction and unenlists the connections.
 * Connections added or removed while the transaction is active are enlisted or unenlisted at once,
 * and the FActive flag guards every start and completion.
 */
namespace JallaRel.Dac
{
    using Borland.Delphi;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TUnitName("JallaRel.Dac.CRAccess")]
    public partial class EFailOver : Exception
    {
        /// <summary>
        /// Cause of the lost connection, passed in at construction; the exception message itself is
        /// always empty.
        /// </summary>
        public TConnLostCause FConnLostCause;

        public EFailOver(TConnLostCause ConnLostCause) : base("")
        {
            this.FConnLostCause = ConnLostCause;
        }

        /// <summary>
        /// This and the following static helpers take the metaclass as Self and only forward to
        /// ExceptionHelper or TObjectHelper, so they act at class level without an instance.
        /// </summary>
        [TMethod(4)]
        public static Exception CreateFmt(MetaClass Self, string Msg, params object[] Args)
        {
            return Borland.Vcl.ExceptionHelper.CreateFmt(Self, Msg, Args);
        }

        [TMethod(4)]
        public static Exception CreateFmtHelp(MetaClass Self, string Msg, object[] Args, int AHelpContext)
        {
            return Borland.Vcl.ExceptionHelper.CreateFmtHelp(Self, Msg, Args, AHelpContext);
        }

        [TMethod(4)]
        public static Exception CreateHelp(MetaClass Self, string Msg, int AHelpContext)
        {
            return Borland.Vcl.ExceptionHelper.CreateHelp(Self, Msg, AHelpContext);
        }

        [TMethod(4)]
        public static Exception CreateRes(MetaClass Self, string Msg)
        {
            return Borland.Vcl.ExceptionHelper.CreateRes(Self, Msg);
        }

        [TMethod(4)]
        public static Exception CreateResFmt(MetaClass Self, string Msg, params object[] Args)
        {
            return Borland.Vcl.ExceptionHelper.CreateResFmt(Self, Msg, Args);
        }

        [TMethod(4)]
        public static string ClassName(MetaClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4)]
        public static bool ClassNameIs(MetaClass Self, string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4)]
        public static __na21253d601aa31a4612b438b ClassParent(MetaClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4)]
        public static Type ClassInfo(MetaClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4)]
        public static bool InheritsFrom(MetaClass Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4)]
        public static MemberInfo MethodAddress(MetaClass Self, string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4)]
        public static string MethodName(MetaClass Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        /// <summary>
        /// The instance helpers below forward this object to TObjectHelper unchanged.
        /// </summary>
        public object FieldAddress(string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
    }

    [TUnitName("JallaRel.Dac.CRAccess")]
    public class TCRConnections : TDAList
    {
        /// <summary>
        /// The "as" cast returns null instead of throwing when the stored item is not a
        /// TCRConnection.
        /// </summary>
        internal TCRConnection GetItems(int Index)
        {
            return base[Index] as TCRConnection;
        }

        [IndexerName("Items")]
        [Browsable(false)]
        public TCRConnection this[int Index]
        {
            get
            {
                return this.GetItems(Index);
            }
        }
    }

    [TUnitName("JallaRel.Dac.CRAccess")]
    public partial class TCRTransaction : IDisposable
    {
        /// <summary>
        /// True between a successful start and its completion; GetInTransaction reads it, and
        /// CheckActive and CheckInactive depend on it.
        /// </summary>
        protected internal bool FActive;
        protected internal object FComponent;
        protected internal TCRErrorProc FOnError;
        /// <summary>
        /// Connections this transaction spans; created in the constructor and freed in Dispose, so
        /// this object owns the list but not the connections in it.
        /// </summary>
        protected internal TCRConnections FConnections;
        protected internal TCRIsolationLevel FIsolationLevel;
        protected internal bool FReadOnly;
        protected internal bool Disposed_;

        public TCRTransaction()
        {
            this.FConnections = new TCRConnections();
        }

        public virtual void Dispose()
        {
            // Disposed_ makes a repeated Dispose a no-op, so Destroy and the list's Free run at
            // most once.
            if (!this.Disposed_)
            {
                Destroy();
                this.FConnections.Free();
                this.Disposed_ = true;
            }
        }

        /// <summary>
        /// Guard for starting: raises the SInTransaction message from __n1ed976cf218efd4876055e6d
        /// when a transaction is already active.
        /// </summary>
        public void CheckInactive()
        {
            if (this.GetInTransaction())
            {
                throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SInTransaction"));
            }
        }

        /// <summary>
        /// Guard for completing: raises SNotInTransaction when no transaction is active, which
        /// makes Commit or Rollback on an idle transaction fail.
        /// </summary>
        public void CheckActive()
        {
            if (!this.GetInTransaction())
            {
                throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SNotInTransaction"));
            }
        }

        /// <summary>
        /// Returns false on a duplicate, so a connection appears in the list at most once;
        /// subclasses use the result to decide whether to enlist.
        /// </summary>
        public virtual bool AddConnection(TCRConnection Connection)
        {
            if (this.FConnections.IndexOf(Connection) == -1)
            {
                this.FConnections.Add(Connection);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the connection is not in the list, so callers only act on a real
        /// removal.
        /// </summary>
        public virtual bool RemoveConnection(TCRConnection Connection)
        {
            if (this.FConnections.IndexOf(Connection) >= 0)
            {
                this.FConnections.Remove(Connection);
                return true;
            }
            return false;
        }

        public virtual bool SetProp(int Prop, object Value)
        {
            // Property id 35 holds the isolation level and 37 the read-only flag; any other id is
            // passed as text to __na9e2653a6652c9751c5e0669 and yields false.
            switch (Prop)
            {
                case 35:
                    // The direct cast throws if Value is not a boxed TCRIsolationLevel, whereas id
                    // 37 goes through Convert.ToBoolean and accepts any convertible value.
                    this.FIsolationLevel = (TCRIsolationLevel)Value;
                    return true;
                case 37:
                    this.FReadOnly = Convert.ToBoolean(Value);
                    return true;
                default:
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2327);
                    return false;
            }
        }

        /// <summary>
        /// Mirror of SetProp: for ids 35 and 37 the current value is boxed into Value; any other id
        /// leaves Value unchanged and returns false.
        /// </summary>
        public virtual bool GetProp(int Prop, ref object Value)
        {
            switch (Prop)
            {
                case 35:
                    Value = this.FIsolationLevel;
                    return true;
                case 37:
                    Value = this.FReadOnly;
                    return true;
                default:
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2341);
                    return false;
            }
        }

        public virtual bool GetInTransaction()
        {
            return this.FActive;
        }

        /// <summary>
        /// The base ignores CanActivate and only reports the stored active flag.
        /// </summary>
        public virtual bool DetectInTransaction(bool CanActivate)
        {
            return this.GetInTransaction();
        }

        /// <summary>
        /// The base class has no transaction of its own; StartTransaction, Commit and Rollback here
        /// only call __na9e2653a6652c9751c5e0669, and subclasses override them.
        /// </summary>
        public virtual void StartTransaction()
        {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2348);
        }

        public virtual void Commit()
        {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2353);
        }

        public virtual void Rollback()
        {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2358);
        }

        /// <summary>
        /// Retaining commits and rollbacks and all savepoint operations raise
        /// SOperationNotSupported unless a subclass overrides them.
        /// </summary>
        public virtual void CommitRetaining()
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SOperationNotSupported"));
        }

        public virtual void RollbackRetaining()
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SOperationNotSupported"));
        }

        public virtual void Savepoint(string Name)
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SOperationNotSupported"));
        }

        public virtual void ReleaseSavepoint(string Name)
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SOperationNotSupported"));
        }

        public virtual void RollbackToSavepoint(string Name)
        {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SOperationNotSupported"));
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// The base reports that a transaction can never be restored after a failover.
        /// </summary>
        public virtual bool CanRestoreAfterFailover()
        {
            return false;
        }

        [TMethod(4)]
        public static string ClassName(MetaClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4)]
        public static bool ClassNameIs(MetaClass Self, string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4)]
        public static __na21253d601aa31a4612b438b ClassParent(MetaClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4)]
        public static Type ClassInfo(MetaClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4)]
        public static bool InheritsFrom(MetaClass Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4)]
        public static MemberInfo MethodAddress(MetaClass Self, string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4)]
        public static string MethodName(MetaClass Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress(string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [Browsable(false)]
        public object Component
        {
            get
            {
                return this.FComponent;
            }
            set
            {
                this.FComponent = value;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TCRErrorProc get_OnError()
        {
            return this.FOnError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnError(TCRErrorProc Value)
        {
            this.FOnError = Value;
        }

        /// <summary>
        /// Adding a handler goes through set_OnError and replaces any stored handler instead of
        /// combining with it, while remove subtracts the handler from the stored delegate.
        /// </summary>
        [Browsable(false)]
        public event TCRErrorProc OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.set_OnError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.FOnError -= value;
            }
        }
    }

    [TUnitName("JallaRel.Dac.CRAccess")]
    public class TMTSTransaction : TCRTransaction
    {
        /// <summary>
        /// Transaction dispenser, fetched once by StartMTSTransaction and reused for every later
        /// transaction until Dispose drops it.
        /// </summary>
        internal ICRTransactionDispenserSC FMTSGC;
        /// <summary>
        /// The distributed transaction in progress; null when none is active, because
        /// CompleteMTSTransaction clears it.
        /// </summary>
        internal ICRTransactionSC FMTSTrans;

        protected internal virtual void StartMTSTransaction()
        {
            MTSCall.InitMSDTC();
            if (this.FMTSGC == null)
            {
                // The interface id is copied into a 16-byte unmanaged buffer, byte by byte from
                // the GUID's ToByteArray, and the finally block frees that buffer whether or not
                // the call succeeds.
                IntPtr IID = Marshal.AllocHGlobal(16);
                try
                {
                    byte[] IIDBytes = SysUtils.StringToGUID(MTSCall.IID_ITransactionDispenser).ToByteArray();
                    for (int i = 0; i < 16; i++)
                    {
                        Marshal.WriteByte(IID, i, IIDBytes[i]);
                    }
                    // OleCheck turns a failing result from the dispenser lookup into an exception,
                    // leaving FMTSGC unset so the next start tries again.
                    ComObj.OleCheck(MTSCall.DtcGetTransactionManagerEx.Invoke(null, null, IID, 0, IntPtr.Zero, out this.FMTSGC));
                }
                finally
                {
                    Marshal.FreeHGlobal(IID);
                }
            }

            int IsoLevel;
            // Each supported isolation level maps to one flag value for BeginTransaction; any
            // other level, including the read-only case, raises SIsolationLevelNotSupportedWithMTS
            // before a transaction is begun.
            switch (this.FIsolationLevel)
            {
                case TCRIsolationLevel.ilReadUnCommitted:
                    IsoLevel = 0x100;
                    break;
                case TCRIsolationLevel.ilReadCommitted:
                    IsoLevel = 0x1000;
                    break;
                case TCRIsolationLevel.ilRepeatableRead:
                    IsoLevel = 0x10000;
                    break;
                case TCRIsolationLevel.ilIsolated:
                    IsoLevel = 0x100000;
                    break;
                default:
                    throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SIsolationLevelNotSupportedWithMTS"));
            }

            ICRTransactionOptions Options = null;
            ICRTransaction Transaction;
            this.FMTSGC.BeginTransaction(null, IsoLevel, 0, ref Options, out Transaction);
            // The "as" cast leaves FMTSTrans null if the returned transaction does not implement
            // ICRTransactionSC.
            this.FMTSTrans = Transaction as ICRTransactionSC;
        }

        protected internal virtual void CompleteMTSTransaction(bool Commit)
        {
            if (this.FMTSTrans == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2472);
            }
            // The flag is cleared before commit or abort, so a commit that throws still leaves
            // this object inactive.
            this.FActive = false;
            try
            {
                if (Commit)
                {
                    this.FMTSTrans.Commit(new LongBool(), 0, 0);
                }
                else
                {
                    this.FMTSTrans.Abort(IntPtr.Zero, new LongBool(), new LongBool());
                }
            }
            finally
            {
                // Cleared in finally, so a failed commit or abort never leaves a stale transaction
                // behind.
                this.FMTSTrans = null;
            }
            // Connections are unenlisted only after the commit or abort returns; if that call
            // throws, this loop is skipped.
            for (int i = 0; i < this.FConnections.Count; i++)
            {
                this.UnEnlistLink(this.FConnections[i]);
            }
        }

        protected internal virtual void EnlistLink(TCRConnection Connection)
        {
            Connection.Enlist(this);
        }

        protected internal virtual void UnEnlistLink(TCRConnection Connection)
        {
            Connection.UnEnlist(this);
        }

        public override void Dispose()
        {
            if (!this.Disposed_)
            {
                this.FMTSGC = null;
                base.Dispose();
                this.Disposed_ = true;
            }
        }

        public override bool AddConnection(TCRConnection Connection)
        {
            bool Result = base.AddConnection(Connection);
            // A connection added during an active transaction joins it at once; a duplicate
            // returns false and is not enlisted again.
            if (Result && this.FActive)
            {
                this.EnlistLink(Connection);
            }
            return Result;
        }

        public override bool RemoveConnection(TCRConnection Connection)
        {
            bool Result = base.RemoveConnection(Connection);
            // A removed connection leaves the active transaction; a connection not in the list is
            // left untouched.
            if (Result && this.FActive)
            {
                this.UnEnlistLink(Connection);
            }
            return Result;
        }

        public override void StartTransaction()
        {
            this.CheckInactive();
            // Every connection must already be connected; one closed connection aborts the start
            // before any distributed transaction begins.
            for (int i = 0; i < this.FConnections.Count; i++)
            {
                if (!this.FConnections[i].GetConnected())
                {
                    throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionInTransactionNotActive"));
                }
            }

            this.StartMTSTransaction();
            // The flag is set before enlisting because Rollback first calls CheckActive; if it
            // were set later, a failed enlistment could not be rolled back.
            this.FActive = true;
            try
            {
                for (int i = 0; i < this.FConnections.Count; i++)
                {
                    this.EnlistLink(this.FConnections[i]);
                }
            }
            catch
            {
                // A failed enlistment aborts the whole transaction and unenlists the connections,
                // then rethrows the original error.
                this.Rollback();
                throw;
            }
        }

        public override void Commit()
        {
            this.CheckActive();
            this.CompleteMTSTransaction(true);
        }

        public override void Rollback()
        {
            this.CheckActive();
            this.CompleteMTSTransaction(false);
        }

        /// <summary>
        /// Savepoint calls go to each connection's FInternalTransaction in list order without
        /// checking the active flag; an error on one connection stops the loop, leaving earlier
        /// connections changed.
        /// </summary>
        public override void Savepoint(string Name)
        {
            for (int i = 0; i < this.FConnections.Count; i++)
            {
                this.FConnections[i].FInternalTransaction.Savepoint(Name);
            }
        }

        public override void ReleaseSavepoint(string Name)
        {
            for (int i = 0; i < this.FConnections.Count; i++)
            {
                this.FConnections[i].FInternalTransaction.ReleaseSavepoint(Name);
            }
        }

        public override void RollbackToSavepoint(string Name)
        {
            for (int i = 0; i < this.FConnections.Count; i++)
            {
                this.FConnections[i].FInternalTransaction.RollbackToSavepoint(Name);
            }
        }

        [Browsable(false)]
        public ICRTransactionSC MTSTransaction
        {
            // Null whenever no distributed transaction is in progress.
            get
            {
                return this.FMTSTrans;
            }
        }
    }
}
