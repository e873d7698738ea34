/*
 * Wraps one SQL Server Service Broker message read from a query row: Fill copies the row's columns
 * into the fields and the message body into a byte array, and the properties expose them. The body
 * can be read as raw bytes, as text in the system default encoding, or as UTF-16 text. For
 * messages with XML validation, GetParams parses the body once into two parallel string lists of
 * names and values, which ParamValues shares. Dispose frees those two lists, and the class-level
 * helpers forward to TObjectHelper.
 */
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using TClass = Borland.Delphi.__na21253d601aa31a4612b438b;

namespace JallaRel.Sdac
{
    [TUnitName("JallaRel.Sdac.MSServiceBroker")]
    public partial class TMSMessage : System.IDisposable
    {
        private const string SourceFileName = "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas";

        /// <summary>
        /// Holds the raw message body that Fill copies out of the message_body blob; it is empty
        /// when the column is null.
        /// </summary>
        protected internal byte[] FBody;
        protected internal TMSConversation FConversation;
        /// <summary>
        /// FParams and FParamValues are parallel lists in which index i of each describes the same
        /// element or attribute; both stay null until GetParams parses an XML body.
        /// </summary>
        protected internal Borland.Vcl.TStringList FParams;
        protected internal Borland.Vcl.TStringList FParamValues;
        protected internal long FQueuingOrder;
        protected internal Guid FConversationGroupId;
        protected internal Guid FConversationHandle;
        protected internal long FMessageSequenceNumber;
        protected internal string FServiceContractName;
        protected internal string FMessageType;
        protected internal int FMessageTypeId;
        protected internal TMSMessageValidation FValidation;
        protected internal bool FIsEmpty;
        protected internal Guid FMessageId;

        /// <summary>
        /// Set by Dispose so that a second call does not free the parameter lists again.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// Forwards the message together with the file name and line number to the runtime's
        /// assertion handler; each assertion check in this class calls it.
        /// </summary>
        private static void AssertionFailed(string Message, string FileName, int LineNumber)
        {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Message, FileName, LineNumber);
        }

        protected internal string GetAsString()
        {
            // Decodes with the platform's default ANSI code page, so non-ASCII characters can come
            // out differently on machines with different regional settings.
            var result = System.Text.Encoding.Default.GetString(FBody);
            return result;
        }

        protected internal string GetAsWideString()
        {
            var result = System.Text.Encoding.Unicode.GetString(FBody);
            return result;
        }

        /// <summary>
        /// Copies one row of the receive query into this message, so the query must be positioned
        /// on the row before the call.
        /// </summary>
        protected internal void Fill(TMSQuery Source)
        {
            FQueuingOrder = ((TLargeintField) Source.FieldByName("queuing_order")).AsLargeInt;
            FConversationGroupId = ((TGuidField) Source.FieldByName("conversation_group_id")).AsGuid;
            FConversationHandle = ((TGuidField) Source.FieldByName("conversation_handle")).AsGuid;
            FMessageSequenceNumber = ((TLargeintField) Source.FieldByName("message_sequence_number")).AsLargeInt;
            FServiceContractName = ((TWideStringField) Source.FieldByName("service_contract_name")).AsString;
            FMessageType = ((TWideStringField) Source.FieldByName("message_type_name")).AsString;
            FMessageTypeId = Source.FieldByName("message_type_id").AsInteger;
            // The validation column is upper-cased first, so 'e', 'n' and 'x' map the same way as
            // 'E', 'N' and 'X'; any value that is not exactly one character raises an assertion
            // before s[0] is read.
            var s = SysUtils.UpperCase(Source.FieldByName("validation").AsString);
            if ((s?.Length ?? 0) != 1)
                AssertionFailed($"Length({s}) <> 1", SourceFileName, 384);
            var c = s[0];
            switch (c)
            {
                case 'E':
                    FValidation = TMSMessageValidation.mvEmpty;
                    break;
                case 'N':
                    FValidation = TMSMessageValidation.mvNone;
                    break;
                case 'X':
                    FValidation = TMSMessageValidation.mvXML;
                    break;
                default:
                    AssertionFailed("Assertion failure", SourceFileName, 393);
                    break;
            }
            // IsEmpty records whether the body column is null, while the body array is still
            // allocated below from the blob size.
            FIsEmpty = Source.FieldByName("message_body").IsNull;
            FMessageId = ((TGuidField) Source.FieldByName("message_id")).AsGuid;
            var blob = ((JallaRel.Dac.TMemDataSet) Source).GetBlob("message_body");
            // The body array is sized to the blob and then pinned so that the blob can write into
            // it through a fixed unmanaged address; the handle is released in the finally block
            // even if the read fails.
            FBody = new byte[blob.Size];
            var h = MemUtils.AllocGCHandle(FBody, true);
            try
            {
                blob.Read(0, 0, MemUtils.GetAddrOfPinnedObject(h));
            }
            finally
            {
                MemUtils.FreeGCHandle(h);
            }
        }

        /// <summary>
        /// Parses the body lazily, only on the first call and only when Validation is mvXML; for
        /// other validation kinds FParams stays null and the assertion below fires.
        /// </summary>
        protected internal TStringList GetParams()
        {
            if (FParams == null && Validation == TMSMessageValidation.mvXML)
            {
                FParams = new Borland.Vcl.TStringList();
                FParamValues = new Borland.Vcl.TStringList();
                StringReader sr = null;
                XmlTextReader xtr = null;
                try
                {
                    // Skips the first two bytes of the body and decodes the rest as UTF-16, so
                    // this code relies on the XML body being stored as UTF-16.
                    var s = Encoding.Unicode.GetString(FBody, 2, FBody.Length - 2);
                    sr = new StringReader(s);
                    xtr = new XmlTextReader(sr);
                    var prevNodeType = xtr.NodeType;
                    while (xtr.Read())
                    {
                        // Every element start adds its name with an empty value; if a text node
                        // follows it directly, the value is filled in. Example: <a><b>5</b></a>
                        // gives Params [a, b] and ParamValues ["", "5"], because the text follows
                        // the start of b but not the start of a.
                        if (xtr.NodeType == MemUtils.ntElement)
                        {
                            FParams.Add(xtr.Name);
                            FParamValues.Add("");
                        }
                        if (xtr.NodeType == MemUtils.ntText && prevNodeType == MemUtils.ntElement)
                        {
                            // The value is written to the last slot, which is only correct while
                            // both lists have the same length.
                            if (FParams.Count != FParamValues.Count)
                                AssertionFailed("Assertion failure", SourceFileName, 441);
                            FParamValues[FParamValues.Count - 1] = xtr.Value;
                        }
                        // Each attribute of the current node is added as its own name and value
                        // pair after the element's entry.
                        for (var i = 0; i <= xtr.AttributeCount - 1; i++)
                        {
                            xtr.MoveToAttribute(i);
                            FParams.Add(xtr.Name);
                            FParamValues.Add(xtr.Value);
                        }
                        prevNodeType = xtr.NodeType;
                    }
                }
                finally
                {
                    TObjectHelper.Free(xtr);
                    TObjectHelper.Free(sr);
                }
            }
            var result = FParams;
            if (result == null)
                AssertionFailed("Assertion failure", SourceFileName, 460);
            return result;
        }

        /// <summary>
        /// Calls GetParams first so that both lists are built together; it returns null, and
        /// asserts, in the same cases as GetParams.
        /// </summary>
        protected internal TStringList GetParamValues()
        {
            GetParams();
            var result = FParamValues;
            if (result == null)
                AssertionFailed("Assertion failure", SourceFileName, 467);
            return result;
        }

        protected internal TStringList Params
        {
            get
            {
                var result = GetParams();
                return result;
            }
        }

        protected internal TStringList ParamValues
        {
            get
            {
                var result = GetParamValues();
                return result;
            }
        }

        /// <summary>
        /// Frees both parameter lists once; it does not clear the body or the conversation
        /// reference.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                ((Borland.Vcl.TStrings) FParams).Free();
                ((Borland.Vcl.TStrings) FParamValues).Free();
                Disposed_ = true;
            }
        }

        #region Properties

        [Browsable(false)]
        public string AsString
        {
            get
            {
                var result = GetAsString();
                return result;
            }
        }

        [Browsable(false)]
        public string AsWideString
        {
            get
            {
                var result = GetAsWideString();
                return result;
            }
        }

        [Browsable(false)]
        public byte[] AsBytes
        {
            get
            {
                var result = FBody;
                return result;
            }
        }

        [Browsable(false)]
        public TMSConversation Conversation
        {
            get
            {
                var result = FConversation;
                return result;
            }
        }

        [Browsable(false)]
        public long QueuingOrder
        {
            get
            {
                var result = FQueuingOrder;
                return result;
            }
        }

        [Browsable(false)]
        public long MessageSequenceNumber
        {
            get
            {
                var result = FMessageSequenceNumber;
                return result;
            }
        }

        [Browsable(false)]
        public string MessageType
        {
            get
            {
                var result = FMessageType;
                return result;
            }
        }

        [Browsable(false)]
        public int MessageTypeId
        {
            get
            {
                var result = FMessageTypeId;
                return result;
            }
        }

        [Browsable(false)]
        public TMSMessageValidation Validation
        {
            get
            {
                var result = FValidation;
                return result;
            }
        }

        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                var result = FIsEmpty;
                return result;
            }
        }

        [Browsable(false)]
        public Guid MessageId
        {
            get
            {
                var result = FMessageId;
                return result;
            }
        }

        #endregion

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static String ClassName(bm Self)
        {
            return TObjectHelper.ClassName((TClass) Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(bm Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((TClass) Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(bm Self)
        {
            return TObjectHelper.ClassParent((TClass) Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(bm Self)
        {
            return TObjectHelper.ClassInfo((TClass) Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(bm Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom((TClass) Self, AClass);
        }

        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(bm Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((TClass) Self, AName);
        }

        [TMethod(4u)]
        public static String MethodName(bm Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName((TClass) Self, ACode);
        }

        public object FieldAddress([In] string AName)
        {
            var result = TObjectHelper.FieldAddress(this, AName);
            return result;
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
