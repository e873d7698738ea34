/*
 * Supplies the run-time class references for TOraParser, EOraError and CallConvCdeclAttribute.
 * Each follows one pattern: a static constructor assigns a shared instance (kv, kw or kx) and
 * forces the outer class's static constructor. The instance constructor then records the outer
 * type handle and, for the parser and error references, the parent reference. Factory methods
 * construct new outer objects and return them as object.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using OraNet;

namespace JallaRel.Odac {
    [TUnitName("JallaRel.Odac.OraParser")]
    public partial class TOraParser : TParser {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class av : TParser.__n73a5d83052b67db37e7d5dc5 {
            /// <summary>
            /// kv is assigned here. TOCICommand's reference returns it from GetParserClass.
            /// </summary>
            static av()
            {
                kv = new TOraParser.av();
                RuntimeHelpers.RunClassConstructor(typeof(TOraParser).TypeHandle);
            }
            public av()
            {
                FInstanceTypeHandle = typeof(TOraParser).TypeHandle;
                FClassParent = TParser.__n73a5d83052b67db37e7d5dc5.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// These two overrides let a caller holding the base TParser reference obtain a
            /// TOraParser from either source text or a TStream. The parameterless form below is a
            /// third way to create one.
            /// </summary>
            public override object __n44d8890f883820620ec58307 ([In] string Text)
            {
                object result = new TOraParser(Text);
                return result;
            }
            public override object __n44d8890f883820620ec58307 ([In] TStream Stream)
            {
                object result = new TOraParser(Stream);
                return result;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new TOraParser();
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraError")]
    public partial class EOraError : EDAError, IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class aw : EDAError.__n5e7429a445f403561d096c1b {
            static aw()
            {
                kw = new EOraError.aw();
                RuntimeHelpers.RunClassConstructor(typeof(EOraError).TypeHandle);
            }
            public aw()
            {
                FInstanceTypeHandle = typeof(EOraError).TypeHandle;
                // The parent is EDAError's shared reference, so the chain runs kw -> EDAError
                // reference.
                FClassParent = EDAError.__n5e7429a445f403561d096c1b.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// Forwards ErrorCode, Msg and Component unchanged to EOraError's constructor.
            /// Component may be null.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (int ErrorCode, string Msg, [DefaultParameterValue(null)] object Component)
            {
                object result = new EOraError(ErrorCode, Msg, Component);
                return result;
            }
        }
    }

    [Serializable]
    [TUnitName("JallaRel.Odac.OraCall")]
    [AttributeUsage(AttributeTargets.Delegate)]
    public partial class CallConvCdeclAttribute : Attribute {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ax : __na21253d601aa31a4612b438b {
            static ax()
            {
                kx = new CallConvCdeclAttribute.ax();
                RuntimeHelpers.RunClassConstructor(typeof(CallConvCdeclAttribute).TypeHandle);
            }
            /// <summary>
            /// This reference derives from the root reference type, so it stores only the
            /// attribute's type handle and no parent.
            /// </summary>
            public ax()
            {
                FInstanceTypeHandle = typeof(CallConvCdeclAttribute).TypeHandle;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new CallConvCdeclAttribute();
                return result;
            }
        }
    }
}
