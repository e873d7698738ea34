/*
 * Provides the SSH thread wrapper, which records an exception from its thread as a new exception
 * object built from the original's message, and a metaclass object whose CreateInstance builds
 * such wrappers. It also declares the MAC algorithm and SSH protocol enumerations. Static
 * constructors chain: touching the metaclass creates its shared Instance, then initializes
 * TSSHThreadWrapper, which in turn initializes the ScSSHUtil unit type.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public partial class TSSHThreadWrapper : TCRThreadWrapper
    {
        /// <summary>
        /// Socket errors are tested before EScError; both known kinds are rebuilt and stored in
        /// FException, and every other type goes to the base handler.
        /// </summary>
        public override void DoException(Exception E)
        {
            // Debug.Fail only runs in DEBUG builds, where it asserts that no earlier exception is
            // stored; the branches below then replace the stored one.
            if (FException != null)
            {
                System.Diagnostics.Debug.Fail("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHUtil.pas, line 170");
            }

            if (E is SocketException)
            {
                // The new instance carries only the message and ErrorCode of E, not its stack
                // trace.
                FException = new SocketException(E.Message, (E as SocketException).ErrorCode, 0);
            }
            else if (E is EScError)
            {
                // Any subclass of EScError also lands here and is stored as a plain EScError with
                // the same message.
                FException = new EScError(E.Message);
            }
            else
            {
                base.DoException(E);
            }
        }

        static TSSHThreadWrapper()
        {
            // RunClassConstructor makes the ScSSHUtil unit's static constructor run before this
            // type is used, if it has not run already.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHUtil).TypeHandle);
        }

        public TSSHThreadWrapper(TCRThread.TCRThreadFactory ThreadClass, bool CreateSuspended) : base(ThreadClass, CreateSuspended)
        {
        }

        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public partial class ThreadWrapperMetaclass : TCRThreadWrapper.TCRThreadWrapperFactory
        {
            /// <summary>
            /// Factory hook that returns a new TSSHThreadWrapper with the given thread class and
            /// suspend flag.
            /// </summary>
            public virtual object CreateInstance(TCRThread.TCRThreadFactory ThreadClass, bool CreateSuspended)
            {
                return new TSSHThreadWrapper(ThreadClass, CreateSuspended);
            }

            public ThreadWrapperMetaclass() : base()
            {
                FInstanceTypeHandle = typeof(TSSHThreadWrapper).TypeHandle;
                // Links this metaclass to the base wrapper factory's shared instance as its
                // parent.
                FClassParent = TCRThreadWrapper.TCRThreadWrapperFactory.Instance;
            }

            public static ThreadWrapperMetaclass Instance;
            /// <summary>
            /// Creates the one shared Instance first, then makes sure TSSHThreadWrapper's static
            /// setup has run.
            /// </summary>
            static ThreadWrapperMetaclass()
            {
                TSSHThreadWrapper.ThreadWrapperMetaclass.Instance = new TSSHThreadWrapper.ThreadWrapperMetaclass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.TSSHThreadWrapper).TypeHandle);
            }

        }
    }

    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public enum MACAlgorithm : byte
    {
        HMACSHA1
    }

    [TUnitName("JallaRel.SecureBridge.ScSSHUtil")]
    public enum SSHProtocol : byte
    {
        pSSH1,
        pSSH2,
        sshUnknown,
        /// <summary>
        /// SSH1 and SSH2 are aliases holding the same values as pSSH1 (0) and pSSH2 (1); sshUnknown
        /// is 2.
        /// </summary>
        SSH1 = pSSH1,
        SSH2 = pSSH2
    }
}
