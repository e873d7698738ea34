/*
 * Wraps one SQL Server Service Broker conversation endpoint, identified by its conversation
 * handle, and runs T-SQL for it through the owning TMSServiceBroker's shared FQuery. The
 * constructor registers the object in the broker's FConversations list and raises
 * FOnBeginConversation. EndConversation and EndConversationWithError raise FOnEndConversation,
 * unregister the object, issue END CONVERSATION, then call the broker's EndConnection and free the
 * object. FarService, GroupId and ContractName are read lazily from catalog views and cached in
 * fields. Every statement overwrites FQuery's SQL text, so results must be read right after
 * Execute, before the next call reuses the query.
 */
using Borland.Delphi;
namespace JallaRel.Sdac
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Text;
    using JallaRel.Dac;
    using static JallaRel.Sdac.Units.MSServiceBroker;
    using static JallaRel.Sdac.Units.OLEDBC;
    using static Borland.Vcl.Units.SysUtils;
    [Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSServiceBroker")]
    public partial class TMSConversation
    {
        /// <summary>
        /// Conversation handle fixed at construction. Most statements below splice it into the SQL
        /// text as a literal, converted by GuidToUniqueidentifier.
        /// </summary>
        protected internal Guid FHandle;
        [Browsable(false)]
        public Guid Handle
        {
            get
            {
                return FHandle;
            }
        }

        /// <summary>
        /// Cache for the conversation group. While it matches DB_NULLGUID it counts as not yet
        /// loaded, and GetGroupId queries the server for it.
        /// </summary>
        protected internal Guid FGroupId;
        protected internal string FFarService;
        protected internal string GetFarService()
        {
            // Queries the server only when the call on FFarService and "" returns 0. The first
            // column of the result is then cached, so later reads skip the round trip.
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FFarService, "") == 0)
            {
                FServiceBroker.FQuery.SQL.Text = "SELECT far_service FROM sys.conversation_endpoints WHERE conversation_handle = CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "')";
                FServiceBroker.FQuery.Execute();
                FFarService = FServiceBroker.FQuery.Fields.get_Fields(0).AsString;
            }
            return FFarService;
        }
        [Browsable(false)]
        public string FarService
        {
            get
            {
                return GetFarService();
            }
        }

        /// <summary>
        /// Taken as passed to the constructor and never queried from the server.
        /// </summary>
        protected internal bool FIsInitiator;
        [Browsable(false)]
        public bool IsInitiator
        {
            get
            {
                return FIsInitiator;
            }
        }

        /// <summary>
        /// Filled together with FGroupId by GetGroupId; it has no query of its own.
        /// </summary>
        protected internal string FContractName;
        protected internal Guid GetGroupId()
        {
            Guid result=default(Guid);
            // One join of conversation_endpoints with service_contracts returns the group id, the
            // contract id and the contract name. Columns 0 and 2 are stored; column 1 serves only
            // as the join key.
            if (JallaRel.Dac.Units.MemUtils.CompareGuid(FGroupId, DB_NULLGUID))
            {
                // Calls carrying the "Assertion failure" text guard the broker and its query
                // before they are used.
                if (FServiceBroker == null)
                {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 564);
                }
                if (FServiceBroker.FQuery == null)
                {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 565);
                }
                FServiceBroker.FQuery.SQL.Text = "SELECT e.conversation_group_id, e.service_contract_id, c.name FROM sys.conversation_endpoints e, sys.service_contracts c WHERE (e.conversation_handle = CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "')) AND (e.service_contract_id = c.service_contract_id)";
                FServiceBroker.FQuery.Execute();
                // StringToGUID parses the text form of the group id column.
                FGroupId = StringToGUID(FServiceBroker.FQuery.Fields.get_Fields(0).AsString);
                FContractName = FServiceBroker.FQuery.Fields.get_Fields(2).AsString;
            }
            result = FGroupId;
            return result;
        }
        protected internal void SetGroupId([In] Guid Value)
        {
            if (FServiceBroker == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 599);
            }
            if (FServiceBroker.Connection == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 600);
            }
            // MOVE CONVERSATION is built over two SQL lines: the handle, then TO the target group.
            // The cache is updated only after Execute returns, so a failed move leaves the old
            // FGroupId in place.
            FServiceBroker.FQuery.SQL.Text = "MOVE CONVERSATION CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "')";
            FServiceBroker.FQuery.SQL.Add("TO CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Value) + "')");
            FServiceBroker.FQuery.Execute();
            FGroupId = Value;
        }
        [Browsable(false)]
        public Guid GroupId
        {
            get
            {
                return GetGroupId();
            }
            [param: In]
            set
            {
                SetGroupId(value);
            }
        }

        [Browsable(false)]
        public TMSServiceBroker ServiceBroker
        {
            get
            {
                return FServiceBroker;
            }
        }

        [Browsable(false)]
        public string ContractName
        {
            get
            {
                return GetContractName();
            }
        }

        protected internal string GetContractName()
        {
            string result;
            // Nothing is cached yet, so GetGroupId runs; it loads the contract name as a side
            // effect of loading the group.
            if (JallaRel.Dac.Units.MemUtils.CompareGuid(FGroupId, DB_NULLGUID))
            {
                GetGroupId();
            }
            result = FContractName;
            return result;
        }
        /// <summary>
        /// Shared by the three public send methods. The SEND text gets an optional MESSAGE TYPE
        /// line and an optional body line, and the parameters are then filled by position.
        /// ParamIndex must therefore follow the order in which the placeholders were added. For
        /// example, MessageType "T" with a body puts :MessageType at index 0 and :MessageBody at
        /// index 1. An empty MessageType puts the body at index 0.
        /// </summary>
        protected internal void InternalSend([In] Byte[] MessageBody, [In, DefaultParameterValue(""), Optional] String MessageType, [In, DefaultParameterValue(false), Optional] Boolean IsEmpty)
        {
            if (FServiceBroker == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 632);
            }
            if (FServiceBroker.Connection == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 633);
            }
            Int32 ParamIndex = 0;
            // BeginUpdate and EndUpdate group the text changes into one change notification. The
            // finally block makes EndUpdate run even if building the text throws.
            FServiceBroker.FQuery.SQL.BeginUpdate();
            try
            {
                FServiceBroker.FQuery.SQL.Text = "SEND ON CONVERSATION CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "')";
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(MessageType, "") != 0)
                {
                    FServiceBroker.FQuery.SQL.Add("MESSAGE TYPE :MessageType\r\n");
                }
                if (!IsEmpty)
                {
                    FServiceBroker.FQuery.SQL.Add("(:MessageBody);");
                }
            }
            finally
            {
                FServiceBroker.FQuery.SQL.EndUpdate();
            }
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(MessageType, "") != 0)
            {
                // The message type is bound as a wide-string input parameter.
                FServiceBroker.FQuery.Params[ParamIndex].DataType = Borland.Vcl.TFieldType.ftWideString;
                FServiceBroker.FQuery.Params[ParamIndex].Value = MessageType;
                FServiceBroker.FQuery.Params[ParamIndex].ParamType = Borland.Vcl.TParamType.ptInput;
                ParamIndex++;
            }
            if (!IsEmpty)
            {
                // The body is bound as raw bytes; this parameter exists only when IsEmpty is
                // false.
                FServiceBroker.FQuery.Params[ParamIndex].DataType = Borland.Vcl.TFieldType.ftBytes;
                FServiceBroker.FQuery.Params[ParamIndex].Value = MessageBody;
                FServiceBroker.FQuery.Params[ParamIndex].ParamType = Borland.Vcl.TParamType.ptInput;
            }
            FServiceBroker.FQuery.Execute();
        }
        /// <summary>
        /// FarService may be left empty; GetFarService then fetches it on first read. The object
        /// joins FConversations before FOnBeginConversation is raised, so the handler already finds
        /// it listed.
        /// </summary>
        public TMSConversation(TMSServiceBroker ServiceBroker, [In] Guid Handle, [In] Boolean IsInitiator, [In, DefaultParameterValue(""), Optional] string FarService)
        {
            if (ServiceBroker == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 475);
            }
            FServiceBroker = ServiceBroker;
            FHandle = Handle;
            FFarService = FarService;
            FIsInitiator = IsInitiator;
            FServiceBroker.FConversations.Add(this);
            if (FServiceBroker.FOnBeginConversation != null)
            {
                FServiceBroker.FOnBeginConversation((object)FServiceBroker, this);
            }
            return;
        }
        /// <summary>
        /// Passes "" and 0, which never produce an error clause.
        /// </summary>
        public void EndConversation([In, DefaultParameterValue(false), Optional] Boolean Cleanup)
        {
            EndConversationWithError("", 0, Cleanup);
        }
        public void EndConversationWithError([In] string ErrorMessage, [In] Int32 ErrorCode, [In, DefaultParameterValue(false), Optional] Boolean Cleanup)
        {
            if (FServiceBroker == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 496);
            }
            if (FServiceBroker.Connection == null)
            {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSServiceBroker.pas", 497);
            }
            string ErrorClause = "";
            string CleanupClause = "";
            try
            {
                // The handler runs before the object leaves FConversations and before the server
                // is told, so it still sees a live conversation. If the handler throws, the SQL is
                // skipped but the finally block still runs.
                if (FServiceBroker.FOnEndConversation != null)
                {
                    FServiceBroker.FOnEndConversation((object)FServiceBroker, this, ErrorMessage, ErrorCode);
                }
                FServiceBroker.FConversations.Remove(this);
                // Both parts are needed for the error clause. For example, ("timeout", 0) or ("",
                // 5) both end the conversation with no error clause.
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(ErrorMessage, "") != 0 && ErrorCode != 0)
                {
                    ErrorClause = " WITH ERROR = :ErrorCode DESCRIPTION = :ErrorMessage";
                }
                if (Cleanup)
                {
                    CleanupClause = " WITH CLEANUP";
                }
                FServiceBroker.FQuery.SQL.Text = "END CONVERSATION :Handle " + ErrorClause + CleanupClause;
                // Unlike the other statements, the handle here is a bound ftGuid parameter, set
                // from its GUIDToString text.
                FServiceBroker.FQuery.ParamByName("Handle").DataType = Borland.Vcl.TFieldType.ftGuid;
                FServiceBroker.FQuery.ParamByName("Handle").AsString = GUIDToString(Handle);
                // More than one parameter means the error clause was added, since the base text
                // holds only :Handle.
                if (FServiceBroker.FQuery.Params.Count > 1)
                {
                    FServiceBroker.FQuery.ParamByName("ErrorCode").AsInteger = ErrorCode;
                    FServiceBroker.FQuery.ParamByName("ErrorMessage").AsString = ErrorMessage;
                }
                FServiceBroker.FQuery.Execute();
            }
            finally
            {
                // Runs even when the handler or Execute throws. The broker's EndConnection is
                // called and the object is freed, so the instance must not be used after this
                // method, whether or not it succeeded.
                FServiceBroker.EndConnection();
                this.Free();
            }
        }
        public void Send([In] Byte[] MessageBody, [In, DefaultParameterValue(""), Optional] string MessageType)
        {
            InternalSend(MessageBody, MessageType, false);
        }
        public void Send([In] string MessageBody, [In, DefaultParameterValue(""), Optional] string MessageType)
        {
            // The text becomes bytes through Encoding.Default, so the receiver must decode with
            // the same encoding to read it back.
            Byte[] MessageBodyBlob = Encoding.Default.GetBytes(MessageBody);
            InternalSend(MessageBodyBlob, MessageType, false);
        }
        public void SendEmpty([In, DefaultParameterValue(""), Optional] string MessageType)
        {
            // No body: null is passed, and IsEmpty suppresses both the body line and its
            // parameter. With an empty MessageType too, the bare SEND statement runs with no
            // parameters.
            InternalSend(null, MessageType, true);
        }
        public void BeginTimer([In] Int32 Timeout)
        {
            // The timeout is appended as decimal text after TIMEOUT =. Unlike the end and send
            // methods, this method has no assertion guards before using FQuery.
            FServiceBroker.FQuery.SQL.Text = "BEGIN CONVERSATION TIMER (CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "')) TIMEOUT = " + IntToStr(Timeout);
            FServiceBroker.FQuery.Execute();
        }
        public string GetTransmissionStatus()
        {
            // Returns the first column of the result as a string, read right after Execute before
            // anything else reuses FQuery.
            FServiceBroker.FQuery.SQL.Text = "SELECT GET_TRANSMISSION_STATUS(CONVERT(uniqueidentifier, '" + GuidToUniqueidentifier(Handle) + "'))";
            FServiceBroker.FQuery.Execute();
            return FServiceBroker.FQuery.Fields.get_Fields(0).AsString;
        }

        #region Generated wrappers
        /// <summary>
        /// Free and the class-level helpers below forward to TObjectHelper; the static ones cast
        /// their Self argument before forwarding.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static string ClassName(bn Self)
        {
            return TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static bool ClassNameIs(bn Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b)Self, Name);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(bn Self)
        {
            return TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static System.Type ClassInfo(bn Self)
        {
            return TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static bool InheritsFrom(bn Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AClass);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static System.Reflection.MemberInfo MethodAddress(bn Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AName);
        }

        [Borland.Delphi.TMethodAttribute(0x4u)]
        public static string MethodName(bn Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b)Self, ACode);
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

        /// <summary>
        /// Forces the MSServiceBroker unit's class constructor to run before this type is first
        /// used, so that unit's static initialization is complete.
        /// </summary>
        static TMSConversation()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSServiceBroker).TypeHandle);
        }
    }
}
