/*
 * Defines nested metaclasses for the IBC blob, transaction, connection, command, record set, table
 * info, SQLDA, SQLVAR accessor and parameter description types. Each one stores its type handle,
 * sets a singleton in its static constructor and runs the outer type's class constructor, and
 * exposes a factory. The record-set metaclass points table-info creation at TIBCTableInfo's
 * metaclass. That metaclass holds real logic for identifiers: deciding when a name must be quoted,
 * and splitting dotted names, quoting or uppercasing each part. So every name passing through
 * NormalizeName follows one set of case and quoting rules.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TIBCBlob : JallaRel.Dac.TCompressedBlob
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCBlob : JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663
        {
            public MetaTIBCBlob() 
            {
                FInstanceTypeHandle = typeof(TIBCBlob).TypeHandle;
                // Links to TCompressedBlob's metaclass through a static member of that metaclass,
                // so the parent chain runs blob, then compressed blob.
                FClassParent = JallaRel.Dac.TCompressedBlob.__nf03cf74ad280e595c901d663.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCBlob() 
            {
                Instance = new JallaRel.IbDac.TIBCBlob.MetaTIBCBlob();
                // Runs TIBCBlob's class constructor after Instance is assigned, so class-level
                // initialization cannot observe a null singleton.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCBlob).TypeHandle);
            }
            
            /// <summary>
            /// Creates a blob bound to the given database and transaction handles. No blob is
            /// opened here; the handles are just passed to the constructor.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(IntPtr DbHandle, IntPtr TrHandle)
            {
                return new TIBCBlob(DbHandle, TrHandle);
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TGDSTransaction : System.IDisposable
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTGDSTransaction : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public MetaTGDSTransaction() 
            {
                FInstanceTypeHandle = typeof(TGDSTransaction).TypeHandle;
            }

            static MetaTGDSTransaction() 
            {
                Instance = new JallaRel.IbDac.TGDSTransaction.MetaTGDSTransaction();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSTransaction).TypeHandle);
            }
            
            /// <summary>
            /// TGDSTransaction's metaclass has only this parameterless factory and no parent link.
            /// Every transaction built through it starts from the default constructor.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TGDSTransaction();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TGDSConnection : JallaRel.Dac.TCRConnection
    {
        
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTGDSConnection : JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2
        {
            public MetaTGDSConnection() 
            {
                FInstanceTypeHandle = typeof(TGDSConnection).TypeHandle;
                // The parent is the metaclass of TCRConnection, so FClassParent reflects the real
                // base class of TGDSConnection.
                FClassParent = JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTGDSConnection() 
            {
                Instance = new JallaRel.IbDac.TGDSConnection.MetaTGDSConnection();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSConnection).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the base connection factory, so generic code asking TCRConnection's
            /// metaclass hierarchy for a new connection gets a TGDSConnection when handed this
            /// singleton.
            /// </summary>
            public override object __n44d8890f883820620ec58307()
            {
                return new TGDSConnection();
            }
        }
    }
    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TGDSConnections : JallaRel.Dac.TDAList
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTGDSConnections : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
        {
            public MetaTGDSConnections() 
            {
                FInstanceTypeHandle = typeof(TGDSConnections).TypeHandle;
                FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTGDSConnections() 
            {
                Instance = new JallaRel.IbDac.TGDSConnections.MetaTGDSConnections();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSConnections).TypeHandle);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TGDSConnections();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TGDSCommand : JallaRel.Dac.TCRCommand
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTGDSCommand : JallaRel.Dac.TCRCommand.__ne24cc889a3b1db99dd7c14a1
        {
            public MetaTGDSCommand() 
            {
                FInstanceTypeHandle = typeof(TGDSCommand).TypeHandle;
                // The parent is looked up with MetaOf on the base type instead of a static field.
                // The result serves the same purpose: the metaclass of TCRCommand.
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRCommand));
            }

            static MetaTGDSCommand() 
            {
                Instance = new JallaRel.IbDac.TGDSCommand.MetaTGDSCommand();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSCommand).TypeHandle);
            }
            
            public override object __n44d8890f883820620ec58307()
            {
                return new TGDSCommand();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TGDSRecordSet : JallaRel.Dac.TCRRecordSet
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTGDSRecordSet : JallaRel.Dac.TCRRecordSet.TCRRecordSetClass
        {
            public MetaTGDSRecordSet() 
            {
                FInstanceTypeHandle = typeof(TGDSRecordSet).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRRecordSet));
            }

            static MetaTGDSRecordSet() 
            {
                Instance = new JallaRel.IbDac.TGDSRecordSet.MetaTGDSRecordSet();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSRecordSet).TypeHandle);
            }
            
            /// <summary>
            /// The TAliasType attribute ties the return to TCRTableInfo's class-reference type.
            /// </summary>
            [return: TAliasType(typeof(Dac.TCRTableInfo.TCRTableInfoClass))]
            protected internal virtual Dac.TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
            {
                return TIBCTableInfo.MetaTIBCTableInfo.Instance;
            }
            
            public override System.Object __n44d8890f883820620ec58307()
            {
                return new TGDSRecordSet();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TIBCTableInfo : JallaRel.Dac.TCRTableInfo
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCTableInfo : JallaRel.Dac.TCRTableInfo.TCRTableInfoClass
        {
            public MetaTIBCTableInfo() 
            {
                FInstanceTypeHandle = typeof(TIBCTableInfo).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRTableInfo));
            }

            static MetaTIBCTableInfo() 
            {
                Instance = new JallaRel.IbDac.TIBCTableInfo.MetaTIBCTableInfo();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTableInfo).TypeHandle);
            }
            
            /// <summary>
            /// Returns true when the unquoted name has a first character outside ASCII A-Z/a-z, or
            /// any later character other than an ASCII letter, digit, '$' or '_'. Examples:
            /// "ORDERS" and "my_tab$1" give false; "1ST", "_X" and "ORDER DATE" give true. Letters
            /// outside ASCII, such as accented ones, also give true.
            /// </summary>
            public override System.Boolean QuotesNeeded(System.String Value)
            {
                System.Boolean result = false;
                System.Char FirstChar = (System.Char)0;
                
                // Strips any existing quotes first, so a name that is already quoted is judged by
                // its bare text, not by its quote characters.
                Value = Dac.TCRTableInfo.UnQuote(this, Value);

                // The loop counter runs 1-based up to Length, and characters are read at I - 1. A
                // null or empty value skips the loop and returns false.
                for (int I = 1, stop = (Value?.Length ?? 0) + 1; I < stop; I++)
                {
                    if (I == 1)
                    {
                        // The first character has stricter rules: digits, '$' and '_' are all
                        // rejected there, though they are allowed later.
                        FirstChar = Value[0];
                        if (!(('A' <= FirstChar && 'Z' >= FirstChar) || ('a' <= FirstChar && 'z' >= FirstChar)))
                        {
                            result = true;
                            break;
                        }
                    }
                    else
                    {
                        var ch = Value[I - 1];
                        // '$' and the digits all sort below 'A', so they are accepted in this
                        // branch. Any other character below 'A', such as a space or '-', falls
                        // through to the letter test below and fails it.
                        if (ch < 'A')
                        {
                            if (ch == '$' || (ch >= '0' && ch <= '9'))
                                continue;
                        }

                        // Besides letters, only '_' is allowed here. '[', '\\', ']', '^' and '`'
                        // sit between 'Z' and 'a' and are caught by this test.
                        if (!(('A' <= ch && 'Z' >= ch) || ('_' == ch) || ('a' <= ch && 'z' >= ch)))
                        {
                            result = true;
                            break;
                        }
                    }
                }

                // Stops at the first character that fails, so the result is true as soon as one
                // character needs quoting.
                return result;
            }
            
            /// <summary>
            /// Normalizes a possibly dotted name part by part and joins the parts with ".". Each
            /// single part is quoted when QuoteNames is set or QuotesNeeded says so. A part that is
            /// not quoted afterwards is uppercased.
            /// </summary>
            public override System.String NormalizeName(System.String Value, [In] System.Char LeftQ, 
                [In] System.Char RightQ, [In] [DefaultParameterValue(false)] System.Boolean QuoteNames)
            {
                System.Int32 Dot = 0;
                
                string result;
                // Pos is 1-based and returns 0 when the text is absent. For a quoted value such as
                // "A"."B", searching for RightQ followed by "." gives 3: the position of the
                // closing quote, and the length of the left part with its quotes. For an unquoted
                // "SCHEMA.TAB", the dot is at 7 and subtracting 1 gives 6, again the length of the
                // left part.
                if (IsQuoted(Value))
                    Dot = Borland.Delphi.Units.System.Pos($@"{RightQ}.", Value);
                else
                    Dot = Borland.Delphi.Units.System.Pos(".", Value) - 1;
                // In both cases Dot is the length of the left part, and Dot + 2 is the first
                // position after the dot. Both parts are normalized recursively, so "A.B.C" splits
                // into "A" and "B.C", and the right side splits again. A value with no dot gives
                // -1, and one starting with a dot gives 0; both go to the single-part branch.
                if (Dot > 0)
                    result = NormalizeName(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Value, 1, Dot), LeftQ, RightQ, QuoteNames) + "." + 
                             NormalizeName(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Value, Dot + 2, Value.Length - Dot + 1), LeftQ, RightQ, QuoteNames);
                else
                {
                    // Forced quoting comes first: with QuoteNames true, even a plain name such as
                    // "ORDERS" is wrapped in LeftQ and RightQ.
                    if (QuoteNames || QuotesNeeded(Value))
                        result = Dac.TCRTableInfo.Quote(this, Value, LeftQ, RightQ);
                    else
                        result = Value;
                    // Only names left unquoted are uppercased with AnsiUpperCase, so "orders"
                    // becomes "ORDERS". A part that was quoted keeps its mixed case, because the
                    // quotes make its case significant.
                    if ((!(IsQuoted(result))))
                        result = Dac.Units.MemUtils.AnsiUpperCase(result);
                }
                return result;
            }
            
            /// <summary>
            /// Adds nothing to the base behavior: the two-argument form forwards to the inherited
            /// implementation with the same value and flag.
            /// </summary>
            public override System.String NormalizeName(System.String Value, [In] [DefaultParameterValue(false)] System.Boolean QuoteNames)
            {
                return base.NormalizeName(Value, QuoteNames);
            }
            
            /// <summary>
            /// Creates a table-info entry owned by the given TCRTablesInfo collection. This is the
            /// factory reached through GetTableInfoClass above.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(JallaRel.Dac.TCRTablesInfo Owner)
            {
                return new TIBCTableInfo(Owner);
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TSQLDA : System.IDisposable
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTSQLDA : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public MetaTSQLDA() 
            {
                FInstanceTypeHandle = typeof(TSQLDA).TypeHandle;
            }

            static MetaTSQLDA() 
            {
                Instance = new JallaRel.IbDac.TSQLDA.MetaTSQLDA();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSQLDA).TypeHandle);
            }
            
            /// <summary>
            /// The TXSQLVARType argument is passed straight to TSQLDA's constructor, which decides
            /// how the descriptor is laid out.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(TXSQLVARType SQLVARType)
            {
                return new TSQLDA(SQLVARType);
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TSQLVARAccessor
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTSQLVARAccessor : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public MetaTSQLVARAccessor() 
            {
                FInstanceTypeHandle = typeof(TSQLVARAccessor).TypeHandle;
            }
            
            static MetaTSQLVARAccessor() 
            {
                Instance = new JallaRel.IbDac.TSQLVARAccessor.MetaTSQLVARAccessor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSQLVARAccessor).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307()
            {
                return new TSQLVARAccessor();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TIBCParamDesc : JallaRel.Dac.TParamDesc
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCParamDesc : JallaRel.Dac.TParamDesc.TParamDescClass
        {
            public MetaTIBCParamDesc() 
            {
                FInstanceTypeHandle = typeof(TIBCParamDesc).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TParamDesc));
            }

            static MetaTIBCParamDesc() 
            {
                Instance = new JallaRel.IbDac.TIBCParamDesc.MetaTIBCParamDesc();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParamDesc).TypeHandle);
            }
            
            /// <summary>
            /// Overrides TParamDesc's factory, so parameter descriptions created through the base
            /// metaclass hierarchy come out as TIBCParamDesc.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCParamDesc();
            }
        }
    }
}
