// Members the Oracle components' files use that no file of this part declares (see also OdacOciMembers.cs).
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    internal partial class ap
    {
        [System.CLSCompliant(false)]
        public class ge : __na21253d601aa31a4612b438b { }
    }

    /// <summary>A table of a query being described: its schema, name and database link, its synonym and the
    /// describe flags (bit 1: still to describe, bit 2: in the current pass).</summary>
    internal struct ah
    {
        public string Schema;
        public string TableName;
        public string DBLink;
        public string Synonym;
        public byte Flag;
    }

    /// <summary>A column of a SELECT list: its name and table, or the expression, and the alias.</summary>
    internal class ai
    {
        public string Name = "";
        public string Table = "";
        public string Expr = "";
        public string Alias = "";
    }

    public partial class TOCIChangeNotification
    {
        /// <summary>Frees the handle that pins the object for the OCI callback; the subscription itself is
        /// dropped by Unregister while its connection stands.</summary>
        public virtual void Dispose()
        {
            if (Disposed_) return;
            if (FGCHandle != IntPtr.Zero) JallaRel.Dac.Units.MemUtils.FreeGCHandle(FGCHandle);
            FGCHandle = IntPtr.Zero;
            Disposed_ = true;
        }
    }

    /// <summary>Base of the package component: the session and the name of the stored package it calls.</summary>
    public partial class TCustomOraPackage : System.ComponentModel.Component
    {
        TOraSession FSession;
        string FPackageName = "";

        public TCustomOraPackage(System.ComponentModel.Component AOwner) { }

        public TOraSession Session { get => FSession; set => FSession = value; }

        public string PackageName { get => FPackageName; set => FPackageName = value ?? ""; }

        [System.CLSCompliant(false)]
        public class PackageFactoryBase : __na21253d601aa31a4612b438b
        {
            public static PackageFactoryBase po = new PackageFactoryBase();
            public virtual object CreateInstance(System.ComponentModel.Component AOwner) => new TCustomOraPackage(AOwner);
        }
    }

    /// <summary>The error-handler component; the design-time flag is what its callers read.</summary>
    public partial class TOraErrorHandler : System.ComponentModel.Component
    {
        internal bool FDesignCreate;
    }

    /// <summary>Switches server-side tracing of its session on and off: SQL trace with the statistics the
    /// mode asks for, and PL/SQL trace through DBMS_TRACE.</summary>
    public partial class TOraTrace : System.ComponentModel.Component
    {
        internal bool FDesignCreate;
        TOraSession FSession;
        bool FEnabled;
        public TTraceState State = TTraceState.tsSqlTrace;
        public TSqlTraceMode SqlTraceMode = TSqlTraceMode.smBasicStatistics;
        public TPlSqlTraceMode PlSqlTraceMode = TPlSqlTraceMode.pmEnabledCalls;

        public TOraSession Session
        {
            get => FSession;
            set
            {
                if (FSession == value) return;
                if (FSession != null && FEnabled && FSession.Connected) StopTrace();
                FSession = value;
                if (FSession != null && FEnabled && FSession.Connected) StartTrace();
            }
        }

        public bool Enabled
        {
            get => FEnabled;
            set
            {
                if (FEnabled == value) return;
                FEnabled = value;
                if (FSession != null && FSession.Connected)
                    if (value) StartTrace(); else StopTrace();
            }
        }

        public void StartTrace()
        {
            if ((State & TTraceState.tsSqlTrace) != 0)
            {
                if ((SqlTraceMode & TSqlTraceMode.smTimedStatistics) != 0)
                    FSession.ExecSQL("ALTER SESSION SET TIMED_STATISTICS = TRUE", new object[0]);
                if ((SqlTraceMode & TSqlTraceMode.smAllStatistics) != 0)
                    FSession.ExecSQL("ALTER SESSION SET STATISTICS_LEVEL = ALL", new object[0]);
                else if ((SqlTraceMode & TSqlTraceMode.smTypicalStatistics) != 0)
                    FSession.ExecSQL("ALTER SESSION SET STATISTICS_LEVEL = TYPICAL", new object[0]);
                int Level = ((SqlTraceMode & TSqlTraceMode.smBindVariables) != 0 ? 4 : 0) | ((SqlTraceMode & TSqlTraceMode.smWaitEvents) != 0 ? 8 : 0);
                FSession.ExecSQL(Level == 0 ? "ALTER SESSION SET SQL_TRACE = TRUE"
                    : "ALTER SESSION SET EVENTS '10046 trace name context forever, level " + Level + "'", new object[0]);
            }
            // DBMS_TRACE keeps 16 for its trace_limit, so the SQL and line bits stand one place higher there.
            int PlSqlLevel = ((int)PlSqlTraceMode & 15) | (((int)PlSqlTraceMode & 0xF0) << 1);
            if ((State & TTraceState.tsPlSqlTrace) != 0)
                FSession.ExecSQL("BEGIN DBMS_TRACE.SET_PLSQL_TRACE(:Level); END;", new object[] { PlSqlLevel });
        }

        public void StopTrace()
        {
            if ((State & TTraceState.tsSqlTrace) != 0)
                FSession.ExecSQL("ALTER SESSION SET SQL_TRACE = FALSE", new object[0]);
            if ((State & TTraceState.tsPlSqlTrace) != 0)
                FSession.ExecSQL("BEGIN DBMS_TRACE.CLEAR_PLSQL_TRACE; END;", new object[0]);
        }
    }

    /// <summary>The frame PrepareExpandDataSet shares with its nested key-condition builder.</summary>
    internal struct ar
    {
        public TKeyAndDataFields KeyAndDataFields;
    }

    public partial class TOraSession
    {
        internal TOraTrace FTrace;
    }

    /// <summary>The fields of the queue component (TOraQueue.cs and its older copy use them; neither declares them).</summary>
    public partial class TOraQueue
    {
        internal TOraSession FSession;
        internal TOraSQL FSQL;
        internal ushort FOracleVersion;
        internal string FQueueName = "";
        internal string FPayloadTypeName = "";
        internal string FPayloadArrayTypeName = "";
        internal TOraType FPayloadOraType;
        internal TQueueMessageProperties FEnqueueMessageProperties;
        internal TEnqueueOptions FEnqueueOptions;
        internal TDequeueOptions FDequeueOptions;
        internal bool FAsyncNotification;
        internal TQueueMessageEvent FOnMessage;
        internal bool FDesignCreate;
        internal IntPtr FGCHandle;
        internal IntPtr hOCISubscription;
        internal IntPtr hWindow;
    }

    /// <summary>The fields of the queue-table component, which TOraQueueTable.cs uses but does not declare.</summary>
    public partial class TOraQueueTable
    {
        internal TOraSession FSession;
        internal TOraSQL FSQL;
        internal ushort FOracleVersion;
        internal string FQueueTableName = "";
        internal string FPayloadTypeName = "";
        internal string FStorageClause = "";
        internal string FComment = "";
        internal TQueueSortList FSortList;
        internal TQueueCompatible FCompatible;
        internal TQueueMessageGrouping FMessageGrouping;
        internal bool FMultipleConsumers;
        internal bool FSecure;
        internal int FPrimaryInstance;
        internal int FSecondaryInstance;
        internal bool FDesignCreate;
        protected internal bool Disposed_;
    }
}

namespace JallaRel.Odac.Units
{
    using JallaRel.Dac.Units;

    public delegate TClass TConnectDialogClassProc();

    /// <summary>The Ora unit: the default session, the list of open sessions and the SQL text helpers the
    /// datasets call, with the Oracle parser.</summary>
    public sealed partial class Ora
    {
        public static TOraSession DefSession;
        public static bool UseDefSession;
        public static TSessionList Sessions = new TSessionList();
        public static TConnectDialogClassProc DefConnectDialogClassProc;
        public static bool ShowRefId;
        public static bool OraQueryCompatibilityMode;
        static int FSubscriptionPort;

        public static int GetSubscriptionPort() => FSubscriptionPort;

        public static void SetSubscriptionPort(int Value) => FSubscriptionPort = Value;

        /// <summary>Closes every session that is open.</summary>
        public static void DisconnectSessions()
        {
            TList List = Sessions.LockList();
            try
            {
                for (int i = List.Count - 1; i >= 0; i--)
                    ((TOraSession)List[i]).Disconnect();
            }
            finally
            {
                Sessions.UnlockList();
            }
        }

        public static string AddWhere(string SQL, string Condition) => DBAccess._AddWhere(SQL, Condition, TOraParser.av.kv, false);

        public static string DeleteWhere(string SQL) => DBAccess._SetWhere(SQL, "", TOraParser.av.kv, false);

        public static string SetOrderBy(string SQL, string Fields) => DBAccess._SetOrderBy(SQL, Fields, TOraParser.av.kv);

        public static string GetOrderBy(string SQL) => DBAccess._GetOrderBy(SQL, TOraParser.av.kv);
    }
}
