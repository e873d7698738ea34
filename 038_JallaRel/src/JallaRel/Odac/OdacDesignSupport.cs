// What the Oracle design package (040) calls on the components that no file of this part declares: the class
// references of the design-time helpers under the names it spells, their design-create flags and the queue
// administration component. Written from those callers.
using System;
using System.ComponentModel;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    public partial class TOraErrorHandlerUtils
    {
        public class __nba36147874d976998cac9058 : ErrorHandlerSelf
        { public static __nba36147874d976998cac9058 __nb235c1e93c71e7796b98d39c = new __nba36147874d976998cac9058(); }
    }

    public partial class TOraAlerterUtils
    {
        public class __n607d090fb13702f10bb47e9e : AlerterSelf
        { public static __n607d090fb13702f10bb47e9e __nb235c1e93c71e7796b98d39c = new __n607d090fb13702f10bb47e9e(); }
    }

    public partial class TOraUtils
    {
        public class __n8ad6939661e3a87fe57797dc : MetaTOraUtils
        { public static __n8ad6939661e3a87fe57797dc __nb235c1e93c71e7796b98d39c = new __n8ad6939661e3a87fe57797dc(); }
    }

    public partial class TOraErrorHandler
    {
        /// <summary>The session whose errors the handler receives.</summary>
        public TOraSession Session { get; set; }
        /// <summary>The table of the handler's messages: ErrorCode, Constraint, Message (and SenderName, ErrorClass).</summary>
        public string TableName { get; set; } = "";
        /// <summary>True while the handler's messages are loaded from its table; set false, they are dropped.</summary>
        public bool Active
        {
            get => FMessages != null;
            set
            {
                if (value == Active) return;
                if (!value) { FMessages = null; return; }
                var Messages = new System.Collections.Generic.Dictionary<(int, string), string>();
                TOraQuery Query = new TOraQuery(null);
                try
                {
                    Query.Session = Session;
                    Query.SQL.Text = "SELECT ErrorCode, Constraint, Message FROM " + TableName;
                    Query.Open();
                    for (; !Query.Eof; Query.Next())
                        Messages[(Query.FieldByName("ErrorCode").AsInteger, Query.FieldByName("Constraint").AsString)] = Query.FieldByName("Message").AsString;
                }
                finally { Query.Free(); }
                FMessages = Messages;
            }
        }
        System.Collections.Generic.Dictionary<(int, string), string> FMessages;
    }

    public partial class TCustomOraPackage
    {
        internal bool FDesignCreate;
    }

    public partial class TOraPackageUtils
    {
        public class __n93392b14d945b94d960db699 : TOraPackageUtilsMeta
        { public static __n93392b14d945b94d960db699 __nb235c1e93c71e7796b98d39c = new __n93392b14d945b94d960db699(); }
        public static bool GetDesignCreate(TOraPackageUtilsMeta Self, TCustomOraPackage Obj) => Obj.FDesignCreate;
        public static void SetDesignCreate(TOraPackageUtilsMeta Self, TCustomOraPackage Obj, bool Value) => Obj.FDesignCreate = Value;
        /// <summary>The package's own session, else the default session.</summary>
        public static TCustomDAConnection UsedConnection(TOraPackageUtilsMeta Self, TCustomOraPackage Obj) =>
            Obj.Session ?? JallaRel.Odac.Units.Ora.DefSession;
    }

    /// <summary>The design-time helpers of the transaction component.</summary>
    [TUnitName("JallaRel.Odac.Ora")]
    public class TOraTransactionUtils
    {
        public class __nef9394d812890c5715580d00 : __na21253d601aa31a4612b438b
        {
            public static __nef9394d812890c5715580d00 __nb235c1e93c71e7796b98d39c = new __nef9394d812890c5715580d00();
            public __nef9394d812890c5715580d00() : base(typeof(TOraTransactionUtils)) { }
        }
        public static bool GetDesignCreate(__nef9394d812890c5715580d00 Self, TOraTransaction Obj) => Obj.DesignCreate;
        public static void SetDesignCreate(__nef9394d812890c5715580d00 Self, TOraTransaction Obj, bool Value) => Obj.DesignCreate = Value;
    }

    public partial class TOraTransaction
    {
        internal bool DesignCreate { get => FDesignCreate; set => FDesignCreate = value; }
    }

    public partial class TOraAQUtils
    {
        public class __n9bc786b0ece70f3cd593c61c : Meta
        { public static __n9bc786b0ece70f3cd593c61c __nb235c1e93c71e7796b98d39c = new __n9bc786b0ece70f3cd593c61c(); }
        public static bool GetDesignCreate(Meta Self, TOraQueue Obj) => Obj.FDesignCreate;
        public static void SetDesignCreate(Meta Self, TOraQueue Obj, bool Value) => Obj.FDesignCreate = Value;
        public static bool GetDesignCreate(Meta Self, TOraQueueTable Obj) => Obj.FDesignCreate;
        public static void SetDesignCreate(Meta Self, TOraQueueTable Obj, bool Value) => Obj.FDesignCreate = Value;
        public static bool GetDesignCreate(Meta Self, TOraQueueAdmin Obj) => Obj.FDesignCreate;
        public static void SetDesignCreate(Meta Self, TOraQueueAdmin Obj, bool Value) => Obj.FDesignCreate = Value;
    }

    /// <summary>
    /// Administers one advanced-queuing queue of a queue table: reads its properties from the catalog and creates it
    /// through DBMS_AQADM.
    /// </summary>
    [TUnitName("JallaRel.Odac.OraAQ")]
    public partial class TOraQueueAdmin : Component
    {
        internal bool FDesignCreate;
        public TOraSession Session { get; set; }
        public string QueueName { get; set; } = "";
        public string QueueTableName { get; set; } = "";
        public int MaxRetries { get; set; } = 5;
        public int RetryDelay { get; set; }
        public int RetentionTime { get; set; }
        public string Comment { get; set; } = "";

        public TOraQueueAdmin() { }
        public TOraQueueAdmin(Component AOwner) { }

        TOraSession UsedSession() => Session ?? JallaRel.Odac.Units.Ora.DefSession;

        // A name qualified with a schema ("scott.q") is split at the dot; else the owner is the session's user.
        void SplitName(out string Owner, out string Name)
        {
            int Position = QueueName.IndexOf('.');
            Owner = (Position >= 0 ? QueueName.Substring(0, Position) : UsedSession().Username).ToUpperInvariant();
            Name = (Position >= 0 ? QueueName.Substring(Position + 1) : QueueName).ToUpperInvariant();
        }

        /// <summary>Reads the queue's table, retries, retry delay, retention and comment from the catalog.</summary>
        public void ReadQueueProperties()
        {
            if (string.IsNullOrEmpty(QueueName)) throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SQueueNameNotDefined));
            SplitName(out string Owner, out string Name);
            TOraQuery Query = new TOraQuery(null);
            try
            {
                Query.Session = UsedSession();
                Query.SQL.Text = "SELECT queue_table, max_retries, retry_delay, retention, user_comment\r\n" +
                    "FROM sys.all_queues\r\nWHERE owner = :owner AND name = :name";
                Query.ParamByName("OWNER").AsString = Owner;
                Query.ParamByName("NAME").AsString = Name;
                Query.Open();
                if (Query.IsEmpty) throw new Exception("Queue " + Owner + "." + Name + " not found");
                QueueTableName = Query.FieldByName("QUEUE_TABLE").AsString;
                MaxRetries = Query.FieldByName("MAX_RETRIES").AsInteger;
                RetryDelay = Query.FieldByName("RETRY_DELAY").AsInteger;
                int.TryParse(Query.FieldByName("RETENTION").AsString.Trim(), out int Retention);
                RetentionTime = Retention;
                Comment = Query.FieldByName("USER_COMMENT").AsString;
            }
            finally { Query.Free(); }
        }

        /// <summary>Creates the queue in its queue table: an exception queue when ExceptionQueue is set.</summary>
        public void CreateQueue(bool ExceptionQueue)
        {
            if (string.IsNullOrEmpty(QueueName)) throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SQueueNameNotDefined));
            TOraSQL SQL = new TOraSQL(null);
            try
            {
                SQL.Session = UsedSession();
                SQL.SQL.Text = "BEGIN\r\n  dbms_aqadm.create_queue(:queue_name, :queue_table, " +
                    (ExceptionQueue ? "dbms_aqadm.exception_queue" : "dbms_aqadm.normal_queue") +
                    ", :max_retries, :retry_delay, :retention_time, FALSE, :comment);\r\nEND;";
                SQL.ParamByName("QUEUE_NAME").AsString = QueueName;
                SQL.ParamByName("QUEUE_TABLE").AsString = QueueTableName;
                SQL.ParamByName("MAX_RETRIES").AsInteger = MaxRetries;
                SQL.ParamByName("RETRY_DELAY").AsInteger = RetryDelay;
                SQL.ParamByName("RETENTION_TIME").AsInteger = RetentionTime;
                SQL.ParamByName("COMMENT").AsString = Comment;
                SQL.Execute();
            }
            finally { SQL.Free(); }
        }
    }
    public partial class TOraSession
    {
        // The session's class reference under the name the design package's connection list returns.
        public class MetaTOraSession : TCustomDAConnection.TCustomDAConnectionClass
        {
            public static new MetaTOraSession Instance = new MetaTOraSession();
            public MetaTOraSession() { FInstanceTypeHandle = typeof(TOraSession).TypeHandle; }
        }
    }

    public partial class TOraScript
    {
        /// <summary>The session the script runs on.</summary>
        public TOraSession Session { get => (TOraSession)Connection; set => Connection = value; }
    }

    public partial class TOCIRecordSet
    {
        // The Oracle options of the data set (numbers from 1000: AutoClose, FieldsAsString, CacheLobs, ...), kept the
        // way the command keeps its properties; the common ones go to the DAC record set.
        readonly System.Collections.Generic.Dictionary<int, object> FOraProps = new System.Collections.Generic.Dictionary<int, object>();

        public override bool SetProp(int Prop, object Value)
        {
            if (Prop < 1000) return base.SetProp(Prop, Value);
            FOraProps[Prop] = Value;
            return true;
        }

        public override bool GetProp(int Prop, ref object Value)
        {
            if (Prop < 1000) return base.GetProp(Prop, ref Value);
            if (!FOraProps.TryGetValue(Prop, out var v)) return false;
            Value = v;
            return true;
        }
    }

    public partial class TSmartQuery
    {
        // The smart query's class reference under the name the design package's converting verb passes.
        public class MetaTSmartQuery : __na21253d601aa31a4612b438b
        {
            public static MetaTSmartQuery Instance = new MetaTSmartQuery();
            public MetaTSmartQuery() : base(typeof(TSmartQuery)) { }
        }
    }

    public partial class TCustomOraQuery
    {
        public TRefreshMode RefreshMode { get => get_RefreshMode(); set => set_RefreshMode(value); }
    }

    public partial class TQueueTableList
    {
        /// <summary>The number of queue tables in the list.</summary>
        public int Count { get { var List = LockList(); try { return List.Count; } finally { UnlockList(); } } }
        public TOraQueueTable this[int Index] { get { var List = LockList(); try { return (TOraQueueTable)List[Index]; } finally { UnlockList(); } } }
    }
}

namespace JallaRel.Odac.Units
{
    public sealed partial class Ora
    {
        /// <summary>The default session: the one components without a session of their own use.</summary>
        public static TOraSession DefaultSession() => DefSession;
    }
}
