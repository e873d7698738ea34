/*
 * Declares the public option, mode and state enumerations of the Oracle client API, plus a
 * TypeConverter for OracleQueueAgent. Some enums give one value two names, so both names parse and
 * compare equal, while ToString for that value may return either name. In the [Flags] enums
 * several named values are unions of lower bits, so HasFlag tests also match those unions, and
 * only equality tells them apart. QueueAgentConverter lets design-time code serialization rebuild
 * an agent through a constructor, and it builds an agent from a string.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
namespace JallaRel.Oracle
{
    /// <summary>
    /// (OracleConnectMode)0 equals both Default and Normal, and Sysdba and SysDba are one value.
    /// </summary>
    public enum OracleConnectMode
    {
        Default = 0,
        SysDba = 2,
        SysOper = 4,
        // Names the Oracle model (021) gives the same modes.
        Normal = Default,
        Sysdba = SysDba,
    };

    public enum OracleDbType
    {
        Array = 1,
        BFile = 2,
        Blob = 3,
        Boolean = 4,
        Char = 5,
        Clob = 6,
        Cursor = 7,
        Date = 8,
        Double = 9,
        Float = 10,
        Integer = 11,
        IntervalDS = 12,
        IntervalYM = 13,
        Long = 14,
        LongRaw = 15,
        NChar = 16,
        NClob = 17,
        NVarChar = 18,
        Number = 19,
        Object = 20,
        Ref = 21,
        Raw = 22,
        RowId = 23,
        Table = 24,
        TimeStamp = 25,
        TimeStampLTZ = 26,
        TimeStampTZ = 27,
        VarChar = 28,
        Xml = 29,
        AnyData = 30,
        // Names the Oracle model (021) gives the same types, as the server spells them.
        Varchar2 = VarChar,
        NVarchar2 = NVarChar,
        /// <summary>
        /// Int32 equals Integer, so a switch cannot list both as cases, while Int16 (31) needs a
        /// case of its own.
        /// </summary>
        Int32 = Integer,
        Int16 = 31, // a type of its own, shown as NUMBER as Int32 is
        Rowid = RowId,
        RefCursor = Cursor,
        XmlType = Xml,
    };

    public enum OracleLobOpenMode
    {
        ReadOnly = 1,
        ReadWrite = 2,
    };

    /// <summary>
    /// The values are distinct powers of two, so a set such as Insert | Update (6) can be tested
    /// with bitwise AND; without [Flags], ToString of 6 prints the number.
    /// </summary>
    public enum OracleNotificationInfo
    {
        AllRows = 1,
        Insert = 2,
        Update = 4,
        Delete = 8,
        Alter = 16,
        Drop = 32,
        Unknown = 64,
    };

    public enum OracleNotificationType
    {
        None = 0,
        Startup = 1,
        Shutdown = 2,
        Shutdown_any = 3,
        DropDb = 4,
        End = 5,
        Change = 6,
        Error = 4096,
    }

    public enum OracleObjectType
    {
        Unknown = 0,
        ConsumerGroup = 1,
        EvaluationContext = 2,
        Function = 3,
        Index = 4,
        Library = 5,
        Lob = 6,
        Operator = 7,
        Package = 8,
        PackageBody = 9,
        Procedure = 10,
        Synonym = 11,
        Table = 12,
        Trigger = 13,
        Type = 14,
        TypeBody = 15,
        View = 16,
    };

    public enum OracleFailoverState
    {
        Abort = 0,
        Begin = 1,
        End = 2,
        Error = 3,
        Reauth = 4,
        Unknown = 5,
    };

    public enum OracleFailoverType
    {
        None = 0,
        Select = 1,
        Session = 2,
        Transaction = 3,
        Unknown = 4,
    };

    public enum OracleQueueCompatible
    {
        Default = 0,
        ver80 = 1,
        ver81 = 2,
        ver100 = 3,
    };

    /// <summary>
    /// PersistentOrBuffered.HasFlag(Persistent) and PersistentOrBuffered.HasFlag(Buffered) are both
    /// true.
    /// </summary>
    [Flags]
    public enum OracleQueueDeliveryMode
    {
        Persistent = 0x01,
        Buffered = 0x02,
        PersistentOrBuffered = 0x03,
    };

    /// <summary>
    /// Remove (0x3) equals Browse | Locked, so HasFlag(Browse) is also true for Remove.
    /// </summary>
    [Flags]
    public enum OracleQueueDequeueMode
    {
        Unknown = 0x0,
        Browse = 0x1,
        Locked = 0x2,
        Remove = 0x3,
        RemoveNoData = 0x4,
    }

    [Flags]
    public enum OracleQueueMessageGrouping
    {
        None = 0,
        Transactional = 0x01,
    }

    /// <summary>
    /// Expired (3) equals Waiting | Processed, and since Ready is 0, HasFlag(Ready) is true for any
    /// value.
    /// </summary>
    [Flags]
    public enum OracleQueueMessageState
    {
        Ready = 0,
        Waiting = 1,
        Processed = 2,
        Expired = 3,
    }

    /// <summary>
    /// NextMessage (0x3) equals FirstMessage | NextTransaction, and NextMessageMultiGroup (0x5)
    /// equals FirstMessage | FirstMessageMultiGroup, so HasFlag cannot tell these apart from their
    /// parts; compare by equality instead.
    /// </summary>
    [Flags]
    public enum OracleQueueNavigation
    {
        Unknown = 0x0,
        FirstMessage = 0x1,
        NextTransaction = 0x2,
        NextMessage = 0x3,
        FirstMessageMultiGroup = 0x4,
        NextMessageMultiGroup = 0x5,
    };

    /// <summary>
    /// All equals Enqueue | Dequeue.
    /// </summary>
    [Flags]
    public enum OracleQueuePrivilege
    {
        Unknown = 0x0,
        Enqueue = 0x1,
        Dequeue = 0x2,
        All = 0x3,
    }

    /// <summary>
    /// Top (0x3) includes Before's bit 0x2, so HasFlag(Before) is true for Top.
    /// </summary>
    [Flags]
    public enum OracleQueueSequenceDeviation
    {
        Unknown = 0x0,
        Before = 0x2,
        Top = 0x3,
    }

    public enum OracleQueueSortOrder
    {
        EnqueueTime = 0,
        Priority = 1,
        EnqueueTimePriority = 2,
        PriorityEnqueueTime = 3,
    };

    /// <summary>
    /// Each privilege is its own bit, and all three together make 0x7.
    /// </summary>
    [Flags]
    public enum OracleQueueSystemPrivilege
    {
        Unknown = 0x0,
        EnqueueAny = 0x1,
        DequeueAny = 0x2,
        ManageAny = 0x4,
    }

    public enum OracleQueueType
    {
        Normal = 0,
        Exception = 1,
        NonPersistentMultiConsumers = 2,
        NonPersistentSingleConsumers = 3,
    };

    [Flags]
    public enum OracleQueueVisibility
    {
        Immediate = 0x01,
        OnCommit = 0x02,
    }

    /// <summary>
    /// Each mode is its own bit; for example, AllCalls | AllExceptions is 0x5.
    /// </summary>
    [Flags]
    public enum PlSqlTraceMode
    {
        Unknown = 0,
        AllCalls = 0x00000001,
        EnabledCalls = 0x00000002,
        AllExceptions = 0x00000004,
        EnabledExceptions = 0x00000008,
        AllSql = 0x00000020,
        EnabledSql = 0x00000040,
        AllLines = 0x00000080,
        EnabledLines = 0x00000100,
    }

    public enum ReadLobMode
    {
        Value = 0,
        CachedDirect = 1,
        DefferedCachedDirect = 2,
        Direct = 3,
        Deferred = 4,
    };

    /// <summary>
    /// Unknown is 0, so default(SqlPlusStatementType) is Unknown.
    /// </summary>
    public enum SqlPlusStatementType
    {
        Unknown = 0,
        Accept = 1,
        Append = 2,
        Archive = 3,
        Attribute = 4,
        Break = 5,
        Btitle = 6,
        Change = 7,
        Clear = 8,
        Column = 9,
        Compute = 10,
        Connect = 11,
        Copy = 12,
        Define = 13,
        Del = 14,
        Describe = 15,
        Disconnect = 16,
        Edit = 17,
        Execute = 18,
        Get = 19,
        Help = 20,
        Host = 21,
        Input = 22,
        List = 23,
        Password = 24,
        Pause = 25,
        Print = 26,
        Prompt = 27,
        Quit = 28,
        Recover = 29,
        Remark = 30,
        Repfooter = 31,
        Repheader = 32,
        Run = 33,
        Save = 34,
        Set = 35,
        Show = 36,
        Shutdown = 37,
        Spool = 38,
        Start = 39,
        StartEx = 40,
        Startup = 41,
        Store = 42,
        Timing = 43,
        Ttitle = 44,
        Undefine = 45,
        Variable = 46,
        Whenever = 47,
    }

    /// <summary>
    /// Modes combine by OR; for example, BasicStatistics | BindVariables is 0x9.
    /// </summary>
    [Flags]
    public enum SqlTraceMode
    {
        Unknown = 0,
        BasicStatistics = 0x00000001,
        BindVariables = 0x00000008,
        WaitEvents = 0x00000010,
        TimedStatistics = 0x00000020,
        // The name OracleTrace gives no trace mode.
        None = Unknown,
    }

    /// <summary>
    /// Both traces running gives SqlTrace | PlSqlTrace = 3.
    /// </summary>
    [Flags]
    public enum TraceState
    {
        Unknown = 0,
        SqlTrace = 0x00000001,
        PlSqlTrace = 0x00000002,
        // The name OracleTrace gives no trace running.
        None = Unknown,
    }

    /// <summary>
    /// CanConvertTo and ConvertTo handle InstanceDescriptor, and CanConvertFrom and ConvertFrom
    /// handle string; every other type is left to the base TypeConverter.
    /// </summary>
    internal class QueueAgentConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Answering true here is what lets a designer serializer ask ConvertTo for a
            // constructor-call descriptor.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null destination type throws ArgumentException before any other check.
            if (destinationType == null)
            {
                throw new ArgumentException("Invalid destination type");
            }

            // For InstanceDescriptor a descriptor of the name and address constructor is returned;
            // any other value falls to the base converter.
            if (destinationType == typeof(InstanceDescriptor) && value is OracleQueueAgent)
            {
                OracleQueueAgent agent = (OracleQueueAgent)value;
                return new InstanceDescriptor(typeof(OracleQueueAgent).GetConstructor(new Type[] { typeof(string), typeof(string) }), new object[] { agent.Name, agent.Address });
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // The string is passed unchanged to the OracleQueueAgent(string) constructor.
                return new OracleQueueAgent((string)value);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

}
