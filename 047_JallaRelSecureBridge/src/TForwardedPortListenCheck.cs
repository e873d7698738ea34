/*
 * Holds a port number, a flag telling whether a forwarded port could be listened on, and a
 * manual-reset event that lets threads wait for that answer. The event is created in the
 * constructor with the caller's initial state. Dispose frees the event once and then marks the
 * object disposed. The fields are protected internal and have no accessors here, so code in the
 * same assembly reads and writes them directly. The other members forward to TObjectHelper, and
 * the static constructor makes sure Units.ScClient is initialized first.
 */
using Borland.Delphi;
using JallaRel.SecureBridge.Units;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace JallaRel.SecureBridge
{
    internal partial class TForwardedPortListenCheck : IDisposable
    {
        #region Section variables
        /// <summary>
        /// The port whose listen check this object tracks; it is set outside the constructor.
        /// </summary>
        protected internal int FPort;

        /// <summary>
        /// The result of the check, only meaningful once the result has been stored and waiters are
        /// released through FEvent.
        /// </summary>
        protected internal bool FCanListenForwardedPort;

        /// <summary>
        /// A manual-reset event stays signaled after Set until it is reset, so every thread waiting
        /// on it is released, not just one.
        /// </summary>
        protected internal ManualResetEvent FEvent;

        protected internal bool Disposed_;
        #endregion

        #region Section methods
        /// <summary>
        /// Passing true creates the event already signaled, so waits return at once; false makes
        /// waiters block until it is set.
        /// </summary>
        public TForwardedPortListenCheck(bool InitialState)
        {
            FEvent = new ManualResetEvent(InitialState);
        }

        public virtual void Dispose()
        {
            // This guard makes repeated Dispose calls harmless, so the event is freed only once.
            if (!Disposed_)
            {
                TObjectHelper.Free(FEvent);
                // The flag is set only after the free succeeds, so if Free throws, a later Dispose
                // will try again.
                Disposed_ = true;
            };
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// Class-level helpers take the factory object as Self and hand it to TObjectHelper.
        /// </summary>
        [TMethod(4U)]
        public static string ClassName(EventGateFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4U)]
        public static bool ClassNameIs(EventGateFactory Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4U)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(EventGateFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4U)]
        public static Type ClassInfo(EventGateFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4U)]
        public static bool InheritsFrom(EventGateFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4U)]
        public static System.Reflection.MemberInfo MethodAddress(EventGateFactory Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4U)]
        public static string MethodName(EventGateFactory Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        #endregion

        #region Section class constructor
        /// <summary>
        /// Runs the Units.ScClient type initializer before this class is first used.
        /// </summary>
        static TForwardedPortListenCheck()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScClient).TypeHandle);
        }
        #endregion
    }
}
