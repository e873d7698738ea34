/*
 * Defines the base for connection pools and the background thread that sweeps them. A pool keeps
 * its own copy of the connection parameters, passes returned connections through the manager's
 * InternalCheckConnection before the subclass's InternalPutConnection, and reports its size
 * through TotalConnectionsCount. TValidateThread wakes about every 30 seconds, holds the manager's
 * FLockList for a full sweep, validates each pool, and under FLockGet removes any pool whose count
 * is zero, then frees it. Terminate sets the thread's event so a waiting sweep stops at once.
 */
namespace JallaRel.Dac
{
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    using System;
    using System.ComponentModel;
    using System.Reflection;

    [TUnitName("JallaRel.Dac.CRConnectionPool")]
    public abstract partial class TCRConnectionPool : IDisposable
    {
        internal TCRConnectionPoolManager FManager;
        protected internal int FTakenConnectionsCount;
        protected internal bool Disposed_;

        public TCRConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
        {
            // Creates a fresh object of the caller's runtime parameter type and fills it by
            // Assign, so later changes by the caller do not reach the pool; the type needs a
            // public parameterless constructor.
            this.FConnectionParameters = Activator.CreateInstance(ConnectionParameters.GetType()) as TCRConnectionParameters;
            this.FConnectionParameters.Assign(ConnectionParameters);
            this.FManager = Manager;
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

        public virtual void Dispose()
        {
            if (!this.Disposed_)
            {
                Destroy();
                this.FConnectionParameters.Free();
                this.Disposed_ = true;
            }
        }

        public void PutConnection(TCRConnection CRConnection)
        {
            // Each returned connection is first passed to the manager's InternalCheckConnection,
            // and whatever that returns is what the subclass stores.
            this.InternalPutConnection(this.FManager.InternalCheckConnection(CRConnection));
        }

        protected internal virtual void Validate()
        {
        }

        public virtual void Invalidate()
        {
        }

        public abstract TCRConnection GetConnection();

        protected internal virtual void Clear()
        {
        }

        protected internal virtual void AsyncClear()
        {
        }

        /// <summary>
        /// By default only taken connections count; subclasses that keep idle connections add them,
        /// and the validation thread drops a pool once this reaches zero.
        /// </summary>
        protected internal virtual int GetTotalConnectionsCount()
        {
            return this.FTakenConnectionsCount;
        }

        [Browsable(false)]
        public int TotalConnectionsCount
        {
            get
            {
                return this.GetTotalConnectionsCount();
            }
        }

        protected internal TCRConnectionParameters ConnectionParameters
        {
            get
            {
                return this.FConnectionParameters;
            }
        }

        protected internal abstract void InternalPutConnection(TCRConnection CRConnection);
    }

    [TUnitName("JallaRel.Dac.CRConnectionPool")]
    public partial class TValidateThread : TThread
    {
        internal TCRConnectionPoolManager FManager;
        internal TEvent FEvent;

        public TValidateThread(TCRConnectionPoolManager Manager) : base(true)
        {
            this.FManager = Manager;
            // The event is later set by Terminate to wake the thread's wait early.
            this.FEvent = new TEvent(IntPtr.Zero, true, false, "", false);
            // The thread is created suspended, marked as a background thread so it does not keep
            // the process alive, and then resumed.
            this.Handle.IsBackground = true;
            this.Resume();
        }

        public override void Destroy()
        {
            if (!this.Disposed_)
            {
                // Terminate comes first so a pending wait wakes, and the event is freed only after
                // base.Destroy.
                this.Terminate();
                base.Destroy();
                this.FEvent.Free();
                this.Disposed_ = true;
            }
        }

        protected internal override void Execute()
        {
            uint Elapsed = 0;
            while (true)
            {
                // The next sweep starts 30000 ms after the previous one began: a sweep that took
                // 4000 ms leaves a 26000 ms wait, and one of 30000 ms or more skips the wait. A
                // set event ends the loop.
                if (this.Terminated || (Elapsed < 30000 && this.FEvent.WaitFor(30000 - Elapsed) == TWaitResult.wrSignaled))
                {
                    break;
                }

                uint StartTime = Windows.GetTickCount();
                this.FManager.FLockList.Enter();
                try
                {
                    // The loop walks backwards so that Delete(i) shifts only items already
                    // visited.
                    for (int i = this.FManager.FPools.Count - 1; i >= 0; i--)
                    {
                        // Checked once per pool so that termination does not wait for a full
                        // sweep.
                        if (this.Terminated)
                        {
                            return;
                        }

                        TCRConnectionPool Pool = this.FManager.FPools[i] as TCRConnectionPool;
                        Pool.Validate();

                        int Count;
                        // FLockGet is held only for the count check and removal, so a pool cannot
                        // be removed between reading its count and deleting it.
                        this.FManager.FLockGet.Enter();
                        try
                        {
                            Count = Pool.TotalConnectionsCount;
                            if (Count == 0)
                            {
                                this.FManager.FPools.Delete(i);
                            }
                        }
                        finally
                        {
                            this.FManager.FLockGet.Leave();
                        }

                        if (Count == 0)
                        {
                            // The pool is freed outside FLockGet, after it has left the list, and
                            // still under FLockList.
                            Pool.Free();
                        }
                    }
                }
                finally
                {
                    this.FManager.FLockList.Leave();
                }
                // Unsigned subtraction keeps the elapsed time correct even if the tick counter
                // wraps around between the two readings.
                Elapsed = Windows.GetTickCount() - StartTime;
            }
        }

        public void Terminate()
        {
            base.Terminate();
            this.FEvent.SetEvent();
        }
    }
}
