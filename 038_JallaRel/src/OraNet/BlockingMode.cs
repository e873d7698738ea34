/*
 * Gives BlockingMode a class-reference object. The static constructor creates the shared instance
 * lf and runs BlockingMode's static constructor, the instance constructor stores BlockingMode's
 * type handle, and the factory returns a new BlockingMode.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace OraNet {
    internal partial class BlockingMode : IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class bf : Borland.Delphi.__na21253d601aa31a4612b438b {
            static bf()
            {
                lf = new BlockingMode.bf();
                RuntimeHelpers.RunClassConstructor(typeof(BlockingMode).TypeHandle);
            }
            public bf()
            {
                FInstanceTypeHandle = typeof(BlockingMode).TypeHandle;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new BlockingMode();
                return result;
            }
        }
    }
}
