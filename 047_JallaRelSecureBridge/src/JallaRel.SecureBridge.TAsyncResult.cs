/*
 * Implements IAsyncResult for an operation whose completion is signalled by calling Notify. The
 * object starts incomplete, holding a callback, the caller's state and an optional critical
 * section. Notify records the exception and marks completion once, then runs the callback and sets
 * the wait handle if one exists. AsyncWaitHandle creates the handle lazily, so a waiter that asks
 * after completion gets a handle that is already signalled, and Dispose frees it. Notify unlocks
 * the owner before the callback and locks it again afterwards, so it relies on its caller holding
 * that lock.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace JallaRel.SecureBridge
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScAsyncResult")]
    public partial class TAsyncResult : System.IAsyncResult, IDisposable
    {
        /// <summary>
        /// Set once by Notify and never cleared; both IsCompleted and the lazily created wait
        /// handle read it.
        /// </summary>
        internal bool FCompleted;

        internal Object FStateObject;

        /// <summary>
        /// An optional lock that Notify releases while the callback runs; when it is null, the
        /// callback runs with no unlock and lock step.
        /// </summary>
        internal Borland.Vcl.TCriticalSection FOwner;

        /// <summary>
        /// Stays null until AsyncWaitHandle is first read, and Dispose sets it back to null.
        /// </summary>
        internal System.Threading.ManualResetEvent FWaitHandle;

        /// <summary>
        /// Holds the exception supplied through Notify or the AsyncException setter, and stays null
        /// when none was given.
        /// </summary>
        internal Exception FAsyncException;

        internal AsyncCallback FCallback;

        /// <summary>
        /// Guards Dispose so that the wait handle is freed at most once.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// No wait handle is created here; one exists only if a caller reads AsyncWaitHandle.
        /// </summary>
        public TAsyncResult(System.AsyncCallback Callback, object StateObject, Borland.Vcl.TCriticalSection Owner)
        {
            FStateObject = StateObject;
            FCompleted = false;
            FOwner = Owner;
            FAsyncException = null;
            FCallback = Callback;
        }

        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                Borland.Delphi.TObjectHelper.Free(FWaitHandle);
                FWaitHandle = null;
                Disposed_ = true;
            }
        }

        public object AsyncState
        {
            get
            {
                return FStateObject;
            }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                // The event is created with FCompleted as its initial state, so a handle made
                // after Notify is already signalled.
                if (FWaitHandle == null)
                {
                    FWaitHandle = new System.Threading.ManualResetEvent(FCompleted);
                }
                if (FCompleted)
                {
                    FWaitHandle.Set();
                }
                return FWaitHandle;
            }
        }

        public bool CompletedSynchronously
        {
            get
            {
                // Reported as false in every case, whatever thread Notify runs on.
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return FCompleted;
            }
        }

        public void Notify(Exception e)
        {
            // A second Notify does nothing, so the exception, callback and signal are each
            // delivered once. For example, Notify(e1) followed by Notify(e2) keeps e1.
            if (!FCompleted)
            {
                FAsyncException = e;
                // Completion is flagged before the callback runs, so a callback that reads
                // IsCompleted sees true.
                FCompleted = true;
                if (FCallback != null)
                {
                    // The owner lock is released for the callback and taken again in the finally
                    // block, so it is held on return even if the callback throws.
                    if (FOwner != null)
                    {
                        Units.ScUtils.Unlock(FOwner);
                    }
                    try
                    {
                        Callback(this);
                    }
                    finally
                    {
                        if (FOwner != null)
                        {
                            Units.ScUtils.Lock(FOwner);
                        }
                    }
                }
                // The handle is set only after the callback returns, so a waiter wakes after the
                // callback has finished.
                if (FWaitHandle != null)
                {
                    FWaitHandle.Set();
                }
            }
        }

        public void Notify()
        {
            // Completes with whatever exception was stored earlier through AsyncException, or with
            // null if none was stored.
            Notify(FAsyncException);
        }

        [System.ComponentModel.Browsable(false)]
        public Exception AsyncException
        {
            get
            {
                return FAsyncException;
            }
            set
            {
                FAsyncException = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public AsyncCallback Callback
        {
            // This getter locks on this instance while it runs.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return FCallback;
            }
        }

        public void Free()
        {
            Borland.Delphi.TObjectHelper.Free(this);
        }

        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public Borland.Delphi.ClassReference ClassType()
        {
            return Borland.Delphi.TObjectHelper.ClassType(this);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string ClassName(TAsyncResult.AsyncResultClassRef Self)
        {
            return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool ClassNameIs(TAsyncResult.AsyncResultClassRef Self, [System.Runtime.InteropServices.In] string Name)
        {
            return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.ClassReference)Self, Name);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public static Borland.Delphi.ClassReference ClassParent(TAsyncResult.AsyncResultClassRef Self)
        {
            return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Type ClassInfo(TAsyncResult.AsyncResultClassRef Self)
        {
            return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool InheritsFrom(TAsyncResult.AsyncResultClassRef Self, Borland.Delphi.ClassReference AClass)
        {
            return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.ClassReference)Self, AClass);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TAsyncResult.AsyncResultClassRef Self, [System.Runtime.InteropServices.In] string AName)
        {
            return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.ClassReference)Self, AName);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string MethodName(TAsyncResult.AsyncResultClassRef Self, System.Reflection.MemberInfo ACode)
        {
            return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.ClassReference)Self, ACode);
        }

        public object FieldAddress([System.Runtime.InteropServices.In] string AName)
        {
            return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
        }

        static TAsyncResult()
        {
            // Runs the ScAsyncResult type initializer before any TAsyncResult member is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScAsyncResult).TypeHandle);
        }

    }
}
