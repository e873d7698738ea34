// The class references (Delphi metaclasses) that the part's classes take as the Self of their class methods, declared
// nowhere in the part: written from their callers, each holding its one shared instance.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
    public partial class TReceiveBuffer
    {
        [CLSCompliant(false)]
        [ComVisible(false)]
        public partial class ReceiveBufferClass : ClassReference
        {
            public static ReceiveBufferClass Instance;
            public ReceiveBufferClass() { this.FInstanceTypeHandle = typeof(TReceiveBuffer).TypeHandle; }
            static ReceiveBufferClass() { Instance = new ReceiveBufferClass(); RuntimeHelpers.RunClassConstructor(typeof(TReceiveBuffer).TypeHandle); }
        }
    }
}
