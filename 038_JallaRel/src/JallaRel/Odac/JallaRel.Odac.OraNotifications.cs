/*
 * Pairs each class in this file with a nested class-reference object that stands for the class
 * itself at run time. Each nested type keeps one shared instance in a static field. Its static
 * constructor creates that instance first and then forces the outer class's own static constructor
 * to run. The instance constructor records the outer type's handle and, where one is set, links
 * FClassParent to the parent class's shared reference, so the chain of references follows
 * inheritance. Factory methods build new outer objects from their forwarded arguments, and
 * TOCICommand's reference also returns the references for its table-info and parser classes.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac {
    internal partial class TMethodThread : TThread {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ca : TThread.__n91075248e8f09c5a3bfe1d5a { public static ca lz;
            /// <summary>
            /// Creates the shared reference lz, then forces TMethodThread's static constructor, so
            /// touching TMethodThread.ca also leaves TMethodThread's statics initialized.
            /// RunClassConstructor does nothing if that constructor has already run.
            /// </summary>
            static ca()
            {
                lz = new TMethodThread.ca();
                RuntimeHelpers.RunClassConstructor(typeof(TMethodThread).TypeHandle);
            }
            /// <summary>
            /// The base TThread reference constructor runs before this body. The body then replaces
            /// FInstanceTypeHandle with TMethodThread's handle and points FClassParent at the base
            /// class's shared reference, giving the chain ca.lz -&gt; TThread reference.
            /// </summary>
            public ca()
            {
                FInstanceTypeHandle = typeof(TMethodThread).TypeHandle;
                FClassParent = TThread.__n91075248e8f09c5a3bfe1d5a.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// Builds a new TMethodThread, passing MethodDesc and CreateSuspended through
            /// unchanged. The result is typed object, so callers must cast it back.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (TMethodDesc MethodDesc, bool CreateSuspended)
            {
                object result = new TMethodThread(MethodDesc, CreateSuspended);
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TMethodDesc {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cb : Borland.Delphi.__na21253d601aa31a4612b438b { public static cb ma;
            /// <summary>
            /// TMethodDesc's reference derives straight from the root reference type, so it sets no
            /// FClassParent. The shared instance ma is created first, and then TMethodDesc's static
            /// constructor is forced to run.
            /// </summary>
            static cb()
            {
                ma = new TMethodDesc.cb();
                RuntimeHelpers.RunClassConstructor(typeof(TMethodDesc).TypeHandle);
            }
            public cb()
            {
                FInstanceTypeHandle = typeof(TMethodDesc).TypeHandle;
            }
            /// <summary>
            /// Takes no arguments and returns a new TMethodDesc as object.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new TMethodDesc();
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOCIRecordSet : TCRRecordSet {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cc : TCRRecordSet.__na904367952fb923b78345f4c { public static cc mb;
            static cc()
            {
                mb = new TOCIRecordSet.cc();
                RuntimeHelpers.RunClassConstructor(typeof(TOCIRecordSet).TypeHandle);
            }
            public cc()
            {
                // Overwrites the handle that the base TCRRecordSet reference constructor stored,
                // so type lookups made through mb resolve to TOCIRecordSet.
                FInstanceTypeHandle = typeof(TOCIRecordSet).TypeHandle;
                FClassParent = TCRRecordSet.__na904367952fb923b78345f4c.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// Overrides the base record-set factory. Code that holds a TCRRecordSet reference
            /// which is actually cc.mb therefore gets a TOCIRecordSet rather than a TCRRecordSet.
            /// </summary>
            public override object __n44d8890f883820620ec58307 ()
            {
                object result = new TOCIRecordSet();
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOraCursor : TCRCursor {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cd : TCRCursor.__n4290605cc93990f0e44c19d0 { public static cd mc;
            static cd()
            {
                mc = new TOraCursor.cd();
                RuntimeHelpers.RunClassConstructor(typeof(TOraCursor).TypeHandle);
            }
            public cd()
            {
                // Same two steps as the record-set reference: the handle becomes TOraCursor's, and
                // FClassParent becomes TCRCursor's shared reference.
                FInstanceTypeHandle = typeof(TOraCursor).TypeHandle;
                FClassParent = TCRCursor.__n4290605cc93990f0e44c19d0.__nb235c1e93c71e7796b98d39c;
            }
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new TOraCursor();
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOCICommand : TCRCommand {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ce : TCRCommand.__ne24cc889a3b1db99dd7c14a1 { public static ce md;
            static ce()
            {
                md = new TOCICommand.ce();
                RuntimeHelpers.RunClassConstructor(typeof(TOCICommand).TypeHandle);
            }
            public ce()
            {
                FInstanceTypeHandle = typeof(TOCICommand).TypeHandle;
                FClassParent = new TCRCommand.__ne24cc889a3b1db99dd7c14a1();
            }
            /// <summary>
            /// Overrides the base command factory, so a caller holding ce as a TCRCommand reference
            /// builds a TOCICommand.
            /// </summary>
            public override object __n44d8890f883820620ec58307 ()
            {
                object result = new TOCICommand();
                return result;
            }
            /// <summary>
            /// Returns TOCITableInfo's shared reference cf.me. Reading that field runs cf's static
            /// constructor on first use. Calling the returned reference's factory with an owner
            /// then yields a TOCITableInfo.
            /// </summary>
            [return: TAliasType(typeof(TCRTableInfo.__n70839da1c91b10f6441df297))]
            public override TCRTableInfo.TCRTableInfoClass GetTableInfoClass ()
            {
                TCRTableInfo.__n70839da1c91b10f6441df297 result = TOCITableInfo.cf.me;
                return result;
            }
            /// <summary>
            /// Returns TOraParser.av.kv, so a caller asking this command reference for its parser
            /// class gets TOraParser's reference. That reference's factories accept a string, a
            /// TStream or no argument.
            /// </summary>
            [return: TAliasType(typeof(TParser.__n73a5d83052b67db37e7d5dc5))]
            public override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass ()
            {
                TParser.__n73a5d83052b67db37e7d5dc5 result = TOraParser.av.kv;
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOCITableInfo : TCRTableInfo {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cf : TCRTableInfo.__n70839da1c91b10f6441df297 { public static cf me;
            static cf()
            {
                me = new TOCITableInfo.cf();
                RuntimeHelpers.RunClassConstructor(typeof(TOCITableInfo).TypeHandle);
            }
            public cf()
            {
                FInstanceTypeHandle = typeof(TOCITableInfo).TypeHandle;
                FClassParent = TCRTableInfo.__n70839da1c91b10f6441df297.__nb235c1e93c71e7796b98d39c;
            }
            /// <summary>
            /// Reads the quote characters from LeftQuote() and RightQuote() and hands them, with
            /// Value and QuoteNames, to the four-argument overload below.
            /// </summary>
            public override string NormalizeName (string Value, [In] [DefaultParameterValue(false)] bool QuoteNames)
            {
                string result = NormalizeName(Value, LeftQuote(), RightQuote(), QuoteNames);
                return result;
            }
            /// <summary>
            /// Both overloads end in the static TOCITableInfo.NormalizeName. This overload passes
            /// the reference itself as the first argument and a fixed false as the last.
            /// </summary>
            public override string NormalizeName (string Value, [In] char LeftQ, [In] char RightQ, [In] [DefaultParameterValue(false)] bool QuoteNames)
            {
                string result = TOCITableInfo.NormalizeName(this, Value, LeftQ, RightQ, QuoteNames, false);
                return result;
            }
            /// <summary>
            /// This factory needs a TCRTablesInfo owner, which it forwards to the TOCITableInfo
            /// constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307 (TCRTablesInfo Owner)
            {
                object result = new TOCITableInfo(Owner);
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TOCIChangeNotification : IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cg : Borland.Delphi.__na21253d601aa31a4612b438b { public static cg mf;
            static cg()
            {
                mf = new TOCIChangeNotification.cg();
                RuntimeHelpers.RunClassConstructor(typeof(TOCIChangeNotification).TypeHandle);
            }
            /// <summary>
            /// No parent link is set here, because this reference derives from the root reference
            /// type directly.
            /// </summary>
            public cg()
            {
                FInstanceTypeHandle = typeof(TOCIChangeNotification).TypeHandle;
            }
            /// <summary>
            /// Returns a new TOCIChangeNotification built with its parameterless constructor.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 ()
            {
                object result = new TOCIChangeNotification();
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TNotifyTableChanges : TCustomNotifyChanges {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ch : TCustomNotifyChanges.ci { public static ch mg;
            static ch()
            {
                mg = new TNotifyTableChanges.ch();
                RuntimeHelpers.RunClassConstructor(typeof(TNotifyTableChanges).TypeHandle);
            }
            public ch()
            {
                FInstanceTypeHandle = typeof(TNotifyTableChanges).TypeHandle;
                // Links to mh, the shared reference of TCustomNotifyChanges. Reading mh first runs
                // ci's static constructor, which assigns it.
                FClassParent = TCustomNotifyChanges.ci.mh;
            }
            /// <summary>
            /// OCIColl is an unmanaged handle passed straight to TNotifyTableChanges. The factory
            /// does not inspect it.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (IntPtr OCIColl)
            {
                object result = new TNotifyTableChanges(OCIColl);
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public abstract partial class TCustomNotifyChanges : IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ci : Borland.Delphi.__na21253d601aa31a4612b438b { public static ci mh;
            static ci()
            {
                mh = new TCustomNotifyChanges.ci();
                RuntimeHelpers.RunClassConstructor(typeof(TCustomNotifyChanges).TypeHandle);
            }
            /// <summary>
            /// ci sets only the instance handle. Both ch and ck point their FClassParent at its
            /// shared instance mh.
            /// </summary>
            public ci()
            {
                FInstanceTypeHandle = typeof(TCustomNotifyChanges).TypeHandle;
            }
            public virtual object __n44d8890f883820620ec58307 (IntPtr OCIColl)
            {
                object result = Activator.CreateInstance(typeof(TCustomNotifyChanges), OCIColl);
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TNotifyTableChange : IDisposable {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class cj : Borland.Delphi.__na21253d601aa31a4612b438b { public static cj mi;
            static cj()
            {
                mi = new TNotifyTableChange.cj();
                RuntimeHelpers.RunClassConstructor(typeof(TNotifyTableChange).TypeHandle);
            }
            public cj()
            {
                FInstanceTypeHandle = typeof(TNotifyTableChange).TypeHandle;
            }
            /// <summary>
            /// Wraps the single ChangeDescriptor handle in a new TNotifyTableChange.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (IntPtr ChangeDescriptor)
            {
                object result = new TNotifyTableChange(ChangeDescriptor);
                return result;
            }
        }
    }

    [TUnitName("JallaRel.Odac.OraClasses")]
    public partial class TNotifyRowChanges : TCustomNotifyChanges {
        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class ck : TCustomNotifyChanges.ci { public static ck mj;
            static ck()
            {
                mj = new TNotifyRowChanges.ck();
                RuntimeHelpers.RunClassConstructor(typeof(TNotifyRowChanges).TypeHandle);
            }
            public ck()
            {
                FInstanceTypeHandle = typeof(TNotifyRowChanges).TypeHandle;
                // Same parent as the table-changes reference ch, so the two notify-changes
                // references are siblings under ci.mh.
                FClassParent = TCustomNotifyChanges.ci.mh;
            }
            /// <summary>
            /// Builds a TNotifyRowChanges from the OCIColl handle, in the same way as ch's factory.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307 (IntPtr OCIColl)
            {
                object result = new TNotifyRowChanges(OCIColl);
                return result;
            }
        }
    }

    // TNotifyRowChange.cl stands once, in OraClasses.ClassReferences.cs.
}
