/*
 * Wraps Oracle Advanced Queuing in a component. It builds anonymous PL/SQL blocks around dbms_aq
 * calls in the shared TOraSQL held in FSQL, binds parameters it creates by hand, executes the
 * block and copies output parameters back into TQueueMessage objects. Every public operation
 * brackets its work with BeginConnection and EndConnection against UsedConnection, which is the
 * assigned Session or, failing that, the default session. Payload metadata (type name, array type
 * name, TOraType) is looked up from the data dictionary on first need and cached until QueueName
 * changes. The server version, read again at the start of each operation, decides which PL/SQL
 * lines and matching parameters are emitted, and an optional OCI subscription feeds
 * CallbackSubscription, which posts arriving message properties as a window message.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
  [TUnitNameAttribute("JallaRel.Odac.OraAQ")]
  public partial class TOraQueue : Component, IDisposable
  {
    /// <summary>
    /// Setter behind Session. It moves the free-notification link from the old session to the new
    /// one and points FSQL at the same session, so that later queue statements run on it.
    /// </summary>
    internal void SetSession(TOraSession Value)
    {
      // Assigning the same session again does nothing, so the notification link and the cached
      // version are kept.
      if (!Equals(Value, FSession))
      {
        // Unhooks from the previous session so that freeing it no longer calls back into this
        // component.
        if (FSession is not null)
          FSession.RemoveFreeNotification(this);
        FSession = Value;
        // Asks the new session to notify this component when it is freed; Notification then clears
        // Session so no dangling reference stays behind.
        if (FSession is not null)
          FSession.FreeNotification(this);
        // FSQL follows the component's own Session value; a null Value also clears it here, and
        // UsedConnection may still fall back to the default session.
        FSQL.Session = Value;
        // Zero forces nothing by itself, but each operation calls CheckOracleVersion before
        // branching on the version, so the new session's version is read on next use.
        FOracleVersion = 0;
      }
    }

    /// <summary>
    /// Returns the queue's payload type name, querying the dictionary only while FPayloadTypeName
    /// is empty. The result is either the literal RAW or the object type name of the queue table.
    /// </summary>
    internal string GetPayloadTypeName()
    {
      string Result;
      TOraQuery Cursor;
      int I;
      if (string.IsNullOrEmpty(FPayloadTypeName))
      {
        // Pos is 1-based, so the dot's position doubles as the schema length. For "SCOTT.ORDERS_Q"
        // Pos gives 6, Substring(0, 5) is "SCOTT" and Substring(6) is "ORDERS_Q".
        I = Borland.Delphi.Units.System.Pos(".", FQueueName);
        string Schema;
        string Table;
        if (I > 0)
        {
          Schema = MemUtils.AnsiUpperCase(FQueueName.Substring(0, I - 1));
          Table = MemUtils.AnsiUpperCase(FQueueName.Substring(I));
        }
        else
        {
          // Without a dot the queue is taken to live in the connection's cached current schema,
          // and both parts are upper-cased to match dictionary names.
          Schema = MemUtils.AnsiUpperCase(TOraUtils.GetCachedSchema(TOraUtils.MetaTOraUtils.ou, UsedConnection()));
          Table = MemUtils.AnsiUpperCase(FQueueName);
        }

        // A temporary query with no owner, freed in the finally block whether the lookup succeeds
        // or throws.
        Cursor = new TOraQuery(null);
        try
        {
          Cursor.Session = FSession;
          // Finds the queue table that backs the named queue and reads its payload kind and object
          // type from the data dictionary.
          Cursor.SQL.Text = "SELECT type, object_type FROM sys.all_queue_tables\r\nWHERE owner = :owner AND queue_table = (\r\n  SELECT queue_table FROM sys.all_queues\r\n  WHERE owner = :owner AND name = :queue_name)";
          Cursor.ParamByName("OWNER").AsString = Schema;
          Cursor.ParamByName("QUEUE_NAME").AsString = Table;
          Cursor.Open();
          // No row means the queue or its table is not visible to this schema; the message names
          // the upper-cased schema and queue that were searched.
          if (Cursor.IsEmpty)
            throw new System.Exception(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SQueueNotFound), new object[] { Schema, Table }));
          string payloadType;
          payloadType = Cursor.FieldByName("TYPE").AsString;
          // Only RAW and OBJECT payload kinds are handled. Because the cache is written only on
          // success, a throw leaves FPayloadTypeName empty and the next call queries again.
          if (payloadType == "RAW")
            FPayloadTypeName = "RAW";
          else if (payloadType == "OBJECT")
            FPayloadTypeName = Cursor.FieldByName("OBJECT_TYPE").AsString;
          else
            throw new System.Exception(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SUnknownPayloadType), new object[] { payloadType }));
        }
        finally
        {
          Cursor.Free();
        }
      }

      // Either the value just cached or one stored earlier, including a value put in directly
      // through the PayloadTypeName setter.
      Result = FPayloadTypeName;
      return Result;
    }

    /// <summary>
    /// Changing the queue name drops the cached payload type, array type and type object so they
    /// are looked up again for the new queue.
    /// </summary>
    internal void SetQueueName([System.Runtime.InteropServices.InAttribute()] string Value)
    {
      // Clearing all three caches makes PayloadTypeName, CheckPayloadType and
      // CheckPayloadArrayType query again for the new queue.
      FQueueName = Value;
      FPayloadTypeName = "";
      FPayloadArrayTypeName = "";
      FPayloadOraType = null;
      // Turning the flag off and back on goes through SetAsyncNotification, which unregisters the
      // current subscription and registers a new one, so notification follows the new queue name.
      if (FAsyncNotification)
      {
        AsyncNotification = false;
        AsyncNotification = true;
      }

    }

    /// <summary>
    /// Copies the given object's values into the component's own instance through Assign, so the
    /// caller keeps ownership of Value.
    /// </summary>
    internal void SetEnqueueMessageProperties(TQueueMessageProperties Value)
    {
      FEnqueueMessageProperties.Assign(Value);
    }

    /// <summary>
    /// Same copy-into-owned-instance pattern as for the message properties.
    /// </summary>
    internal void SetEnqueueOptions(TEnqueueOptions Value)
    {
      FEnqueueOptions.Assign(Value);
    }

    /// <summary>
    /// Same copy-into-owned-instance pattern; the owned object is what Dequeue uses when it gets no
    /// options.
    /// </summary>
    internal void SetDequeueOptions(TDequeueOptions Value)
    {
      FDequeueOptions.Assign(Value);
    }

    /// <summary>
    /// Setter behind AsyncNotification. It registers or unregisters the OCI subscription only on a
    /// real change and only outside design mode.
    /// </summary>
    internal void SetAsyncNotification(bool Value)
    {
      // In the designer only the flag is stored; no subscription is made until the component runs.
      if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0)
      {
        // Registers on a false-to-true change and unregisters on true-to-false; setting the same
        // value twice makes no call.
        if (!FAsyncNotification & Value)
          RegisterSubscription();
        else if (FAsyncNotification && !Value)
          UnregisterSubscription();
      }

      // Stored after the register or unregister call, so if that call throws the flag keeps its
      // previous value.
      FAsyncNotification = Value;
    }

    /// <summary>
    /// Allocates a GC handle for this component on first use and caches it in FGCHandle.
    /// CallbackSubscription passes it as the first word of every posted message.
    /// </summary>
    internal nint GetGCHandle()
    {
      nint Result;
      if (FGCHandle == System.IntPtr.Zero)
        FGCHandle = MemUtils.AllocGCHandle(this, false);
      Result = FGCHandle;
      return Result;
    }


    /// <summary>
    /// Shared setup for the constructors that take an owner; creates FSQL and the default option
    /// objects that the public operations fall back to.
    /// </summary>
    protected internal void Init()
    {
      FSQL = new TOraSQL(this);
      // Each queue statement is committed by FSQL itself unless the session settings override it.
      FSQL.AutoCommit = true;
      // With parameter checking off, FSQL does not build parameters from the SQL text; every
      // operation clears Params and creates each bind variable explicitly, so text and parameters
      // must be kept matching by hand.
      FSQL.ParamCheck = false;
      // The message-property defaults are owned by this component, which is passed as their owner.
      FEnqueueMessageProperties = new TQueueMessageProperties(this);
      FEnqueueOptions = new TEnqueueOptions();
      FDequeueOptions = new TDequeueOptions();
      // Records whether the component was created in design mode; Loaded clears it once streaming
      // finishes.
      FDesignCreate = (TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0;
    }

    /// <summary>
    /// Copies queue settings to another TOraQueue through its properties, so the target's setters
    /// run: session notification, cache reset on QueueName, Assign copies of the option objects and
    /// subscription changes on AsyncNotification. Other targets go to the persistent helper.
    /// </summary>
    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      if (Dest is TOraQueue)
      {
        (Dest as TOraQueue).Session = Session;
        (Dest as TOraQueue).QueueName = QueueName;
        (Dest as TOraQueue).EnqueueMessageProperties = EnqueueMessageProperties;
        (Dest as TOraQueue).EnqueueOptions = EnqueueOptions;
        (Dest as TOraQueue).DequeueOptions = DequeueOptions;
        (Dest as TOraQueue).AsyncNotification = AsyncNotification;
        (Dest as TOraQueue).set_OnMessage(get_OnMessage());
      }
      else
        TPersistentHelper.AssignTo(this, Dest);
    }

    /// <summary>
    /// After the component is loaded from a stream, the design-creation marker set in Init no
    /// longer applies.
    /// </summary>
    protected internal virtual void Loaded()
    {
      TComponentHelper.Loaded(this);
      FDesignCreate = false;
    }

    /// <summary>
    /// Reacts to the session being freed by clearing Session through its setter, which also drops
    /// the notification link, before the standard component handling runs.
    /// </summary>
    protected internal virtual void Notification(Component AComponent, TOperation Operation)
    {
      if (Operation == TOperation.opRemove && Equals(AComponent, Session))
        Session = null;
      TComponentHelper.Notification(this, AComponent, Operation);
    }

    /// <summary>
    /// Chooses the session for all database work: the assigned Session first, then the global
    /// default session when it is enabled, otherwise null.
    /// </summary>
    protected internal TOraSession UsedConnection()
    {
      TOraSession Result;
      if (FSession is not null)
        Result = FSession;
      else if (Ora.UseDefSession)
        Result = Ora.DefSession;
      else
        Result = null;
      return Result;
    }

    /// <summary>
    /// Opens the chosen session for the duration of one operation; every caller pairs it with
    /// EndConnection in a finally block.
    /// </summary>
    protected internal void BeginConnection()
    {
      // With no usable session it reports the missing-session error through Db.DatabaseError
      // before any connect attempt.
      if (UsedConnection() is null)
        Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SSessionNotDefined), null);
      TDBAccessUtils.InternalConnect(TDBAccessUtils.MetaClass.Instance, UsedConnection());
    }

    /// <summary>
    /// Counterpart of BeginConnection, called from finally blocks so the session is released even
    /// when the PL/SQL fails.
    /// </summary>
    protected internal void EndConnection()
    {
      TDBAccessUtils.InternalDisconnect(TDBAccessUtils.MetaClass.Instance, UsedConnection());
    }

    /// <summary>
    /// Turns the session's version string into the number that the operations compare with 9000,
    /// 10000 and 10200 to choose PL/SQL lines and parameters.
    /// </summary>
    protected internal void CheckOracleVersion()
    {
      FOracleVersion = OraCall.VersionStrToWord(UsedConnection().OracleVersion);
    }

    /// <summary>
    /// Makes sure FPayloadOraType describes the queue's object payload before a dequeue binds it.
    /// Reading PayloadTypeName here also fills FPayloadTypeName, which the callers test for "RAW"
    /// afterwards.
    /// </summary>
    protected internal void CheckPayloadType()
    {
      if (FPayloadOraType is null)
      {
        string payloadTypeName;
        payloadTypeName = PayloadTypeName;
        // RAW payloads need no type object, so FPayloadOraType stays null for them and this check
        // repeats on every call, with the name coming from the cache.
        if (payloadTypeName != "RAW")
        {
          // An already loaded type object is reused from the global type cache and gets an extra
          // reference; only when none is found is a new TOraType built for the service context.
          if (OraObjects.ObjectTypes is not null)
            FPayloadOraType = OraObjects.ObjectTypes.FindType(UsedConnection().OCISvcCtx, payloadTypeName) as TOraType;
          if (FPayloadOraType is null)
            FPayloadOraType = new TOraType(UsedConnection().OCISvcCtx, payloadTypeName);
          else
            FPayloadOraType.AddRef();
        }
      }
    }

    /// <summary>
    /// Finds a collection type whose element type is the payload type, as the array operations need
    /// one to declare their payload collection. The lookup runs only while FPayloadArrayTypeName is
    /// empty.
    /// </summary>
    protected internal void CheckPayloadArrayType()
    {
      if (String.IsNullOrEmpty(FPayloadArrayTypeName))
      {
        TOraQuery Cursor;
        // Same 1-based split as for the queue name: for "SCOTT.MSG_T", Pos gives 6, so the owner
        // is "SCOTT" and the element name is "MSG_T".
        int I = Borland.Delphi.Units.System.Pos(".", PayloadTypeName);
        string Schema;
        string Name;
        if (I > 0)
        {
          Schema = MemUtils.AnsiUpperCase(PayloadTypeName.Substring(0, I - 1));
          Name = MemUtils.AnsiUpperCase(PayloadTypeName.Substring(I));
        }
        else
        {
          Schema = MemUtils.AnsiUpperCase(TOraUtils.GetCachedSchema(TOraUtils.MetaTOraUtils.ou, UsedConnection()));
          Name = MemUtils.AnsiUpperCase(PayloadTypeName);
        }

        Cursor = new TOraQuery(null);
        try
        {
          Cursor.Session = FSession;
          // Matches on element type name and owner; if several collection types qualify, the first
          // row returned after Open is used.
          Cursor.SQL.Text = "SELECT type_name, owner FROM all_coll_types\r\nWHERE elem_type_name = :elem_type_name AND elem_type_owner = :owner";
          Cursor.ParamByName("OWNER").AsString = Schema;
          Cursor.ParamByName("ELEM_TYPE_NAME").AsString = Name;
          Cursor.Open();
          // No matching collection type means the array operations cannot declare their payload
          // variable, so they stop here with the schema and name in the message.
          if (Cursor.IsEmpty)
            throw new System.Exception(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SPayloadArrayTypeNotFound), new object[] { Schema, Name }));
          // Stores a fully quoted name, for example "SCOTT"."MSG_T_ARR", that is pasted straight
          // into the DECLARE section of the array PL/SQL.
          FPayloadArrayTypeName = "\"" + Cursor.FieldByName("OWNER").AsString + "\".\"" + Cursor.FieldByName("TYPE_NAME").AsString + "\"";
        }
        finally
        {
          Cursor.Free();
        }
      }

    }

    /// <summary>
    /// Removes the OCI subscription when one exists. It needs the connection open for the
    /// unregister call and releases it afterwards even if the call fails.
    /// </summary>
    protected internal void UnregisterSubscription()
    {
      if (!(hOCISubscription == System.IntPtr.Zero))
      {
        BeginConnection();
        try
        {
          // OraCall.Check turns a failing status into an exception, so the handle is freed and
          // zeroed only after a successful unregister.
          OraCall.Check(OraCall.OCISubscriptionUnRegister(UsedConnection().OCISvcCtx, hOCISubscription, OraCall.hOCIError, 0), System.IntPtr.Zero);
          OraCall.OCIHandleFree(hOCISubscription, 13);
          // Zeroing the handle makes a second call a no-op.
          hOCISubscription = System.IntPtr.Zero;
        }
        finally
        {
          EndConnection();
        }
      }

    }

    /// <summary>
    /// Runs when the subscription reports a message. It reads the message id and properties from
    /// the OCI descriptor into a new TQueueMessage and posts the message to the component's window
    /// when an OnMessage handler is assigned.
    /// </summary>
    protected internal unsafe int CallbackSubscription(nint pCtx, nint pSubscrHp, nint pPayload, uint iPayloadLen, nint pDescriptor, uint iMode)
    {
      int Result;
      var message = new TQueueMessage();
      nint buf;
      int itemLen;
      var N = default(int);
      int I;

      // Four-byte scratch buffer that receives the length of each variable-length attribute read
      // below; it is reused for every read and freed in the finally block.
      buf = Marshal.AllocHGlobal(4);
      try
      {
        // Reads the message id as a pointer in N plus a byte length in buf.
        OraCall.Check(OraCall.OCIAttrGet2(pDescriptor, 64, ref N, buf, 71, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        message.FMessageId = "";
        for (I = 4; I <= itemLen + 3; I++)
          message.FMessageId = message.FMessageId + SysUtils.IntToHex(Marshal.ReadByte((System.IntPtr)N, I), 2);

        // Fetches the message-properties handle from the descriptor; the following reads take
        // their values from that handle.
        OraCall.Check(OraCall.OCIAttrGet2(pDescriptor, 64, ref N, System.IntPtr.Zero, 72, OraCall.hOCIError), System.IntPtr.Zero);
        var aqOut = (System.IntPtr)N;
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 55, OraCall.hOCIError), System.IntPtr.Zero);
        message.MessageProperties.Priority = N;
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 56, OraCall.hOCIError), System.IntPtr.Zero);
        message.MessageProperties.Delay = N;
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 57, OraCall.hOCIError), System.IntPtr.Zero);
        message.MessageProperties.Expiration = N;
        // String attributes come back as pointer and length; a zero length leaves the property at
        // its default instead of reading an empty string.
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, buf, 58, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        if (itemLen > 0)
          message.MessageProperties.Correlation = Marshal.PtrToStringAnsi((System.IntPtr)N, itemLen);
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 59, OraCall.hOCIError), System.IntPtr.Zero);
        message.MessageProperties.FAttempts = N;
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, buf, 61, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        if (itemLen > 0)
          message.MessageProperties.ExceptionQueue = Marshal.PtrToStringAnsi((System.IntPtr)N, itemLen);
        // Unmanaged buffer sized for an OCIDate, filled by OCI and decoded field by field at fixed
        // offsets, then freed in the inner finally block.
        var oraDate = Marshal.AllocHGlobal(sizeof(OCIDate));
        try
        {
          OraCall.Check(OraCall.OCIAttrGet1(aqOut, 59, oraDate, System.IntPtr.Zero, 62, OraCall.hOCIError), System.IntPtr.Zero);
          TDateTime datePart, timePart;
          short year;
          byte month, day, hour, min, sec;
          // Year is a 16-bit value at offset 0, followed by one byte each for month, day, hour,
          // minute and second.
          year = Marshal.ReadInt16(oraDate, 0);
          month = Marshal.ReadByte(oraDate, 2);
          day = Marshal.ReadByte(oraDate, 3);
          hour = Marshal.ReadByte(oraDate, 4);
          min = Marshal.ReadByte(oraDate, 5);
          sec = Marshal.ReadByte(oraDate, 6);
          datePart = SysUtils.EncodeDate((ushort)year, month, day);
          timePart = SysUtils.EncodeTime(hour, min, sec, 0);
          // Delphi TDateTime keeps the time of day as an unsigned fraction even for dates before
          // its zero day, so for a negative date part the time is subtracted to move it further
          // from zero.
          if (datePart < (TDateTime)0)
            message.MessageProperties.FEnqueueTime = (TDateTime)(datePart - timePart);
          else
            message.MessageProperties.FEnqueueTime = (TDateTime)(datePart + timePart);
        }
        finally
        {
          Marshal.FreeHGlobal(oraDate);
        }

        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 63, OraCall.hOCIError), System.IntPtr.Zero);
        // Maps the numeric message state onto TQueueMessageState; a value outside 0 to 3 leaves
        // the state as created.
        switch (N)
        {
          case 0:
            {
              message.MessageProperties.FState = TQueueMessageState.qmsReady;
              break;
            }

          case 1:
            {
              message.MessageProperties.FState = TQueueMessageState.qmsWaiting;
              break;
            }

          case 2:
            {
              message.MessageProperties.FState = TQueueMessageState.qmsProcessed;
              break;
            }

          case 3:
            {
              message.MessageProperties.FState = TQueueMessageState.qmsExpired;
              break;
            }
        }

        // Reads the sender's agent handle, whose name and address are then read the same way as
        // the other string attributes.
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 68, OraCall.hOCIError), System.IntPtr.Zero);
        var aqAgent = (System.IntPtr)N;
        OraCall.Check(OraCall.OCIAttrGet2(aqAgent, 60, ref N, buf, 64, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        if (itemLen > 0)
          message.MessageProperties.SenderId.Name = Marshal.PtrToStringAnsi((System.IntPtr)N, itemLen);
        OraCall.Check(OraCall.OCIAttrGet2(aqAgent, 60, ref N, buf, 65, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        if (itemLen > 0)
          message.MessageProperties.SenderId.Address = Marshal.PtrToStringAnsi((System.IntPtr)N, itemLen);
        // The protocol is always reported as 0.
        message.MessageProperties.SenderId.Protocol = 0;
        OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, buf, 69, OraCall.hOCIError), System.IntPtr.Zero);
        itemLen = Marshal.ReadInt32(buf);
        // Original message id, hex-encoded byte by byte from offset 4 in the same way as the
        // message id.
        message.MessageProperties.OriginalMessageId = "";
        for (I = 4; I <= itemLen + 3; I++)
          message.MessageProperties.OriginalMessageId = message.MessageProperties.OriginalMessageId + SysUtils.IntToHex(Marshal.ReadByte((System.IntPtr)N, I), 2);

        // The transaction group is read only when the server version is at least 10000.
        if (FOracleVersion >= 10000)
        {
          OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, buf, 365, OraCall.hOCIError), System.IntPtr.Zero);
          itemLen = Marshal.ReadInt32(buf);
          if (itemLen > 0)
            message.MessageProperties.FTransactionGroup = Marshal.PtrToStringAnsi((System.IntPtr)N, itemLen);
        }

        // Delivery mode is read only at version 10200 or above; values other than 1 and 2 leave
        // DeliveryMode untouched.
        if (FOracleVersion >= 10200)
        {
          OraCall.Check(OraCall.OCIAttrGet2(aqOut, 59, ref N, System.IntPtr.Zero, 407, OraCall.hOCIError), System.IntPtr.Zero);
          switch (N)
          {
            case 1:
              {
                message.MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
                break;
              }

            case 2:
              {
                message.MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
                break;
              }
          }
        }
      }
      finally
      {
        // The scratch length buffer is released even if one of the checked attribute reads throws.
        Marshal.FreeHGlobal(buf);
      }

      // The message is not freed here: a new GC handle to it is posted along with this component's
      // handle, and nothing is posted when no OnMessage handler is set.
      if (FOnMessage is not null)
        Windows.PostMessage(hWindow, 1030, (System.IntPtr)GCHandle, (System.IntPtr)MemUtils.AllocGCHandle(message, false));
      // The same fixed value is returned for every notification.
      Result = -24200;
      return Result;
    }

    /// <summary>
    /// Runs the OraAQ unit's class constructor before this class is first used, so that unit's
    /// setup has already happened.
    /// </summary>
    static TOraQueue()
    {
      RuntimeHelpers.RunClassConstructor(typeof(OraAQ).TypeHandle);
    }

    /// <summary>
    /// Creates an instance without component setup or Init, so FSQL and the default option objects
    /// are not created by this constructor.
    /// </summary>
    public TOraQueue()
    {

    }

    /// <summary>
    /// Standard component construction with an owner, followed by Init to create FSQL and the
    /// default options.
    /// </summary>
    public TOraQueue(Component AOwner)
    {
      TComponentHelper.Create(this, AOwner);
      Init();
    }

    /// <summary>
    /// Session and QueueName are set through their properties, so the session notification and
    /// cache reset in their setters take effect.
    /// </summary>
    public TOraQueue(Component AOwner, TOraSession Session, [System.Runtime.InteropServices.InAttribute()] string QueueName)
    {
      TComponentHelper.Create(this, AOwner);
      Init();
      this.Session = Session;
      this.QueueName = QueueName;
    }

    /// <summary>
    /// Sends a string payload. A null MessageProperties falls back to the component's
    /// EnqueueMessageProperties; a null EnqueueOptions is passed on and replaced in the core
    /// overload. The temporary message is freed after the call.
    /// </summary>
    public string Enqueue([System.Runtime.InteropServices.InAttribute()] string Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TEnqueueOptions EnqueueOptions)
    {
      string Result;
      if (MessageProperties == null)
        MessageProperties = FEnqueueMessageProperties;
      // The string becomes the message's string payload, which the core Enqueue binds as raw
      // bytes.
      var message = new TQueueMessage(Payload, MessageProperties);
      try
      {
        Result = Enqueue(message, EnqueueOptions);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// Byte-array variant of the same wrapper; the temporary message holding the bytes is freed in
    /// the finally block.
    /// </summary>
    public string Enqueue([System.Runtime.InteropServices.InAttribute()] byte[] Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TEnqueueOptions EnqueueOptions)
    {
      string Result;
      if (MessageProperties == null)
        MessageProperties = FEnqueueMessageProperties;
      var message = new TQueueMessage(Payload, MessageProperties);
      try
      {
        Result = Enqueue(message, EnqueueOptions);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// Object-payload variant; the core Enqueue binds the object as an ADT parameter because
    /// FObjectPayload is set.
    /// </summary>
    public string Enqueue(TOraObject Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TEnqueueOptions EnqueueOptions)
    {
      string Result;
      if (MessageProperties == null)
        MessageProperties = FEnqueueMessageProperties;
      var message = new TQueueMessage(Payload, MessageProperties);
      try
      {
        Result = Enqueue(message, EnqueueOptions);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// Core enqueue. It builds a PL/SQL block calling dbms_aq.enqueue, binds options, properties,
    /// recipients and the payload, executes it and returns the message id from the :msgid output.
    /// </summary>
    public string Enqueue(TQueueMessage Message, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TEnqueueOptions EnqueueOptions)
    {
      string Result;
      int ParamValue;
      TOraParams Params;
      int i;
      // Falls back to the component's owned options, so callers may pass null.
      if (EnqueueOptions == null)
        EnqueueOptions = FEnqueueOptions;
      BeginConnection();
      try
      {
        // The version must be current before the text is built, because it decides which optional
        // lines and matching parameters appear.
        CheckOracleVersion();
        // Assigning Text replaces the previous operation's statement; each Add below appends a
        // line, and every version or data condition used here is repeated exactly when the
        // matching parameter is created.
        FSQL.SQL.Text = "DECLARE\r\n  enqueue_options dbms_aq.enqueue_options_t;\r\n  message_properties dbms_aq.message_properties_t;\r\n";
        // The recipient collection is declared only when the message has recipients, which keeps
        // the block valid for single-consumer queues.
        if (Message.MessageProperties.RecipientList.Count > 0)
          FSQL.SQL.Add("  recipient_list dbms_aq.aq$_recipient_list_t;");
        FSQL.SQL.Add("BEGIN\r\n  enqueue_options.visibility         := :visibility;\r\n  enqueue_options.relative_msgid     := :relative_msgid;\r\n  enqueue_options.sequence_deviation := :sequence_deviation;");
        if (FOracleVersion >= 9000)
          FSQL.SQL.Add("  enqueue_options.transformation     := :transformation;");
        if (FOracleVersion >= 10200)
          FSQL.SQL.Add("  enqueue_options.delivery_mode      := :delivery_mode;");
        // Recipients are numbered from 1: two recipients produce recipient_list(1) bound to
        // :recipient_name1 and :recipient_address1, and recipient_list(2) bound to
        // :recipient_name2 and :recipient_address2.
        for (i = 0; i <= Message.MessageProperties.RecipientList.Count - 1; i++)
          FSQL.SQL.Add("  recipient_list(" + SysUtils.IntToStr(i + 1) + ") := sys.aq$_agent(:recipient_name" + SysUtils.IntToStr(i + 1) + ", :recipient_address" + SysUtils.IntToStr(i + 1) + ", 0);");
        FSQL.SQL.Add("  message_properties.priority        := :priority;\r\n  message_properties.delay           := :delay;\r\n  message_properties.expiration      := :expiration;\r\n  message_properties.correlation     := :correlation;\r\n  message_properties.exception_queue := :exception_queue;\r\n  message_properties.original_msgid  := :original_msgid;");
        if (FOracleVersion >= 10200)
          FSQL.SQL.Add("  message_properties.delivery_mode   := :mes_delivery_mode;");
        // The sender agent line is added only when name or address is non-empty; the same test at
        // the sender parameters keeps binds and text in step.
        if (!string.IsNullOrEmpty(Message.MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(Message.MessageProperties.SenderId.Address))
          FSQL.SQL.Add("  message_properties.sender_id       := sys.aq$_agent(:sender_id_name, :sender_id_address, 0);");
        if (Message.MessageProperties.RecipientList.Count > 0)
          FSQL.SQL.Add("  message_properties.recipient_list  := recipient_list;");
        // The payload is an input and :msgid receives the id assigned by dbms_aq.enqueue.
        FSQL.SQL.Add("  dbms_aq.enqueue(:queue_name, enqueue_options, message_properties, :payload, :msgid);\r\nEND;");
        Params = FSQL.Params;
        // FSQL is shared by all operations, so the previous statement's parameters are cleared
        // before new ones are created.
        Params.Clear();
        // qvOnCommit maps to 2 and qvImmediate to 1; any other enum value throws EAssertionFailed
        // before the statement runs.
        switch (EnqueueOptions.Visibility)
        {
          case TQueueVisibility.qvOnCommit:
            {
              ParamValue = 2;
              break;
            }

          case TQueueVisibility.qvImmediate:
            {
              ParamValue = 1;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        Params.CreateParam(TFieldType.ftInteger, "VISIBILITY", TParamType.ptInput).AsInteger = ParamValue;
        Params.CreateParam(TFieldType.ftString, "RELATIVE_MSGID", TParamType.ptInput).AsString = EnqueueOptions.RelativeMessageId;
        // qsdBefore maps to 2 and qsdTop to 3; qsdNone sets no value here because the parameter
        // below is bound as null for it.
        switch (EnqueueOptions.SequenceDeviation)
        {
          case TQueueSequenceDeviation.qsdNone:
            break;
          case TQueueSequenceDeviation.qsdBefore:
            {
              ParamValue = 2;
              break;
            }

          case TQueueSequenceDeviation.qsdTop:
            {
              ParamValue = 3;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        // The parameter is always created so the :sequence_deviation bind in the text is
        // satisfied; only its value depends on the option.
        var param = Params.CreateParam(TFieldType.ftInteger, "SEQUENCE_DEVIATION", TParamType.ptInput);
        if (EnqueueOptions.SequenceDeviation != TQueueSequenceDeviation.qsdNone)
          param.AsInteger = ParamValue;
        else
          param.Value = Variants.Null();
        // Transformation is bound only at version 9000 or above, matching the line added to the
        // text.
        if (FOracleVersion >= 9000)
          Params.CreateParam(TFieldType.ftString, "TRANSFORMATION", TParamType.ptInput).AsString = EnqueueOptions.Transformation;
        if (FOracleVersion >= 10200)
        {
          // Enqueue delivery mode: qdmPersistent maps to 1 and qdmBuffered to 2;
          // qdmPersistentOrBuffered is not accepted here and throws.
          switch (EnqueueOptions.DeliveryMode)
          {
            case TQueueDeliveryMode.qdmPersistent:
              {
                ParamValue = 1;
                break;
              }

            case TQueueDeliveryMode.qdmBuffered:
              {
                ParamValue = 2;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
        }

        // Message properties are bound one to one with the message_properties assignments added to
        // the text above.
        Params.CreateParam(TFieldType.ftInteger, "PRIORITY", TParamType.ptInput).AsInteger = Message.MessageProperties.Priority;
        Params.CreateParam(TFieldType.ftInteger, "DELAY", TParamType.ptInput).AsInteger = Message.MessageProperties.Delay;
        Params.CreateParam(TFieldType.ftInteger, "EXPIRATION", TParamType.ptInput).AsInteger = Message.MessageProperties.Expiration;
        Params.CreateParam(TFieldType.ftString, "CORRELATION", TParamType.ptInput).AsString = Message.MessageProperties.Correlation;
        Params.CreateParam(TFieldType.ftString, "EXCEPTION_QUEUE", TParamType.ptInput).AsString = Message.MessageProperties.ExceptionQueue;
        Params.CreateParam(TFieldType.ftString, "ORIGINAL_MSGID", TParamType.ptInput).AsString = Message.MessageProperties.OriginalMessageId;
        // The message's own delivery mode is bound under a separate name from the option's, as
        // both appear in the block at version 10200 or above.
        if (FOracleVersion >= 10200)
        {
          switch (Message.MessageProperties.DeliveryMode)
          {
            case TQueueDeliveryMode.qdmPersistent:
              {
                ParamValue = 1;
                break;
              }

            case TQueueDeliveryMode.qdmBuffered:
              {
                ParamValue = 2;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "MES_DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
        }

        if (!string.IsNullOrEmpty(Message.MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(Message.MessageProperties.SenderId.Address))
        {
          Params.CreateParam(TFieldType.ftString, "SENDER_ID_NAME", TParamType.ptInput).AsString = Message.MessageProperties.SenderId.Name;
          Params.CreateParam(TFieldType.ftString, "SENDER_ID_ADDRESS", TParamType.ptInput).AsString = Message.MessageProperties.SenderId.Address;
        }

        // Binds recipient name and address in the same 1-based numbering used when the text was
        // built.
        for (i = 0; i <= Message.MessageProperties.RecipientList.Count - 1; i++)
        {
          Params.CreateParam(TFieldType.ftString, "RECIPIENT_NAME" + SysUtils.IntToStr(i + 1), TParamType.ptInput).AsString = Message.MessageProperties.RecipientList[i].Name;
          Params.CreateParam(TFieldType.ftString, "RECIPIENT_ADDRESS" + SysUtils.IntToStr(i + 1), TParamType.ptInput).AsString = Message.MessageProperties.RecipientList[i].Address;
        }

        // The queue name goes in exactly as set on the component, with any schema prefix.
        Params.CreateParam(TFieldType.ftString, "QUEUE_NAME", TParamType.ptInput).AsString = FQueueName;
        // An object payload is bound as an ADT; otherwise the string payload is bound as variable
        // bytes, which serves the string and byte-array overloads.
        if (Message.FObjectPayload != null)
          (Params.CreateParam(TFieldType.ftADT, "PAYLOAD", TParamType.ptInput) as TOraParam).AsObject = Message.ObjectPayload;
        else
          Params.CreateParam(TFieldType.ftVarBytes, "PAYLOAD", TParamType.ptInput).AsString = Message.StringPayload;
        // Output only; read back after Execute to give the caller the new message id.
        Params.CreateParam(TFieldType.ftString, "MSGID", TParamType.ptOutput);
        FSQL.Execute();
        Result = FSQL.ParamByName("MSGID").AsString;
      }
      finally
      {
        // The connection is released on success and on failure.
        EndConnection();
      }

      return Result;
    }

    /// <summary>
    /// Dequeues into a string. The payload comes from StringPayload, which the core Dequeue fills
    /// only for RAW queues; when MessageProperties is given, the received properties are copied
    /// into it.
    /// </summary>
    public string Dequeue(out string Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TDequeueOptions DequeueOptions)
    {
      string Result;
      var message = new TQueueMessage();
      try
      {
        Result = Dequeue(message, DequeueOptions);
        Payload = message.StringPayload;
        if (MessageProperties is not null)
          MessageProperties.Assign(message.MessageProperties);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// Same as the string variant but returns the payload through RawPayload; the temporary message
    /// is freed afterwards.
    /// </summary>
    public string Dequeue(out byte[] Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TDequeueOptions DequeueOptions)
    {
      string Result;
      var message = new TQueueMessage();
      try
      {
        Result = Dequeue(message, DequeueOptions);
        Payload = message.RawPayload;
        if (MessageProperties is not null)
          MessageProperties.Assign(message.MessageProperties);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// For object queues: the caller's object is placed in the temporary message, and the core
    /// Dequeue binds it as the output parameter, so it is filled in place and stays owned by the
    /// caller.
    /// </summary>
    public string Dequeue(TOraObject Payload, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TQueueMessageProperties MessageProperties, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TDequeueOptions DequeueOptions)
    {
      string Result;
      var message = new TQueueMessage(Payload, (TQueueMessageProperties)null);
      try
      {
        Result = Dequeue(message, DequeueOptions);
        if (MessageProperties is not null)
          MessageProperties.Assign(message.MessageProperties);
      }
      finally
      {
        message.Free();
      }

      return Result;
    }

    /// <summary>
    /// Core dequeue. It builds a block calling dbms_aq.dequeue, binds the options, returns all
    /// message properties through output parameters and fills Message with the id, payload and
    /// properties.
    /// </summary>
    public string Dequeue(TQueueMessage Message, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TDequeueOptions DequeueOptions)
    {
      string Result;
      int ParamValue;
      TOraParams Params;
      TQueueMessageProperties MessageProperties;
      if (DequeueOptions is null)
        DequeueOptions = FDequeueOptions;
      BeginConnection();
      try
      {
        CheckOracleVersion();
        // Options are assigned first, then the dequeue call; properties are copied into output
        // binds after the call.
        FSQL.SQL.Text = "DECLARE\r\n  dequeue_options dbms_aq.dequeue_options_t;\r\n  message_properties dbms_aq.message_properties_t;\r\nBEGIN\r\n  dequeue_options.consumer_name      := :consumer_name;\r\n  dequeue_options.dequeue_mode       := :dequeue_mode;\r\n  dequeue_options.navigation         := :navigation;\r\n  dequeue_options.visibility         := :visibility;\r\n  dequeue_options.wait               := :wait;\r\n  dequeue_options.msgid              := :opt_msgid;\r\n  dequeue_options.correlation        := :correlation;";
        // Dequeue condition and transformation lines appear only at version 9000 or above; the
        // parameters for them are created under the same test.
        if (FOracleVersion >= 9000)
          FSQL.SQL.Add("  dequeue_options.deq_condition      := :deq_condition;\r\n  dequeue_options.transformation     := :transformation;");
        if (FOracleVersion >= 10200)
          FSQL.SQL.Add("  dequeue_options.delivery_mode      := :delivery_mode;");
        FSQL.SQL.Add("  dbms_aq.dequeue(:queue_name, dequeue_options, message_properties, :payload, :msgid);\r\n  :priority          := message_properties.priority;\r\n  :delay             := message_properties.delay;\r\n  :expiration        := message_properties.expiration;\r\n  :correlation       := message_properties.correlation;\r\n  :attempts          := message_properties.attempts;\r\n  :exception_queue   := message_properties.exception_queue;\r\n  :enqueue_time      := message_properties.enqueue_time;\r\n  :state             := message_properties.state;\r\n  :sender_id_name    := message_properties.sender_id.name;\r\n  :sender_id_address := message_properties.sender_id.address;\r\n  :original_msgid    := message_properties.original_msgid;");
        if (FOracleVersion >= 10000)
          FSQL.SQL.Add("  :transaction_group := message_properties.transaction_group;");
        if (FOracleVersion >= 10200)
          FSQL.SQL.Add("  :mes_delivery_mode := message_properties.delivery_mode;");
        FSQL.SQL.Add("END;");
        // Must run before the payload parameter is created: it fills FPayloadTypeName and
        // FPayloadOraType, which decide RAW versus ADT binding below.
        CheckPayloadType();
        Params = FSQL.Params;
        Params.Clear();
        Params.CreateParam(TFieldType.ftString, "CONSUMER_NAME", TParamType.ptInput).AsString = DequeueOptions.ConsumerName;
        // Dequeue mode: browse 1, locked 2, remove 3, remove-no-data 4; other values throw.
        switch (DequeueOptions.DequeueMode)
        {
          case TDequeueMode.dqmBrowse:
            {
              ParamValue = 1;
              break;
            }

          case TDequeueMode.dqmLocked:
            {
              ParamValue = 2;
              break;
            }

          case TDequeueMode.dqmRemove:
            {
              ParamValue = 3;
              break;
            }

          case TDequeueMode.dqmRemoveNoData:
            {
              ParamValue = 4;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        Params.CreateParam(TFieldType.ftInteger, "DEQUEUE_MODE", TParamType.ptInput).AsInteger = ParamValue;
        // Navigation: first message 1, next transaction 2, next message 3; the multi-group values
        // accepted by DequeueArray are rejected here.
        switch (DequeueOptions.Navigation)
        {
          case TQueueNavigation.qnNextMessage:
            {
              ParamValue = 3;
              break;
            }

          case TQueueNavigation.qnNextTransaction:
            {
              ParamValue = 2;
              break;
            }

          case TQueueNavigation.qnFirstMessage:
            {
              ParamValue = 1;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        Params.CreateParam(TFieldType.ftInteger, "NAVIGATION", TParamType.ptInput).AsInteger = ParamValue;
        switch (DequeueOptions.Visibility)
        {
          case TQueueVisibility.qvOnCommit:
            {
              ParamValue = 2;
              break;
            }

          case TQueueVisibility.qvImmediate:
            {
              ParamValue = 1;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        Params.CreateParam(TFieldType.ftInteger, "VISIBILITY", TParamType.ptInput).AsInteger = ParamValue;
        // The wait timeout is passed to dbms_aq unchanged.
        Params.CreateParam(TFieldType.ftInteger, "WAIT", TParamType.ptInput).AsInteger = DequeueOptions.WaitTimeout;
        Params.CreateParam(TFieldType.ftString, "OPT_MSGID", TParamType.ptInput).AsString = DequeueOptions.MessageId;
        Params.CreateParam(TFieldType.ftString, "CORRELATION", TParamType.ptInput).AsString = DequeueOptions.Correlation;
        if (FOracleVersion >= 9000)
        {
          Params.CreateParam(TFieldType.ftString, "DEQ_CONDITION", TParamType.ptInput).AsString = DequeueOptions.DequeueCondition;
          Params.CreateParam(TFieldType.ftString, "TRANSFORMATION", TParamType.ptInput).AsString = DequeueOptions.Transformation;
        }

        // Dequeue delivery mode accepts all three values: persistent 1, buffered 2,
        // persistent-or-buffered 3.
        if (FOracleVersion >= 10200)
        {
          switch (DequeueOptions.DeliveryMode)
          {
            case TQueueDeliveryMode.qdmPersistent:
              {
                ParamValue = 1;
                break;
              }

            case TQueueDeliveryMode.qdmBuffered:
              {
                ParamValue = 2;
                break;
              }

            case TQueueDeliveryMode.qdmPersistentOrBuffered:
              {
                ParamValue = 3;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
        }

        Params.CreateParam(TFieldType.ftString, "QUEUE_NAME", TParamType.ptInput).AsString = FQueueName;
        // RAW queues bind an empty byte output; object queues bind the message's object with its
        // type set to the cached TOraType, so the server writes into that object.
        if (FPayloadTypeName == "RAW")
          Params.CreateParam(TFieldType.ftVarBytes, "PAYLOAD", TParamType.ptOutput);
        else
        {
          Message.ObjectPayload.ObjectType = FPayloadOraType;
          (Params.CreateParam(TFieldType.ftADT, "PAYLOAD", TParamType.ptOutput) as TOraParam).AsObject = Message.ObjectPayload;
        }

        // One output per :name assigned after dbms_aq.dequeue in the text; the version-gated ones
        // follow the same thresholds as the text.
        Params.CreateParam(TFieldType.ftString, "MSGID", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftInteger, "PRIORITY", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftInteger, "DELAY", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftInteger, "EXPIRATION", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "CORRELATION", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftInteger, "ATTEMPTS", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "EXCEPTION_QUEUE", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftDateTime, "ENQUEUE_TIME", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftInteger, "STATE", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "ORIGINAL_MSGID", TParamType.ptOutput);
        if (FOracleVersion >= 10000)
          Params.CreateParam(TFieldType.ftString, "TRANSACTION_GROUP", TParamType.ptOutput);
        if (FOracleVersion >= 10200)
          Params.CreateParam(TFieldType.ftInteger, "MES_DELIVERY_MODE", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "SENDER_ID_NAME", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "SENDER_ID_ADDRESS", TParamType.ptOutput);
        FSQL.Execute();
        Result = FSQL.ParamByName("MSGID").AsString;
        // The id is stored in the message as well as being returned.
        Message.FMessageId = Result;
        // Only RAW payloads are copied out; for objects the data is already in
        // Message.ObjectPayload, and the parameter's reference to it is cleared.
        if (FPayloadTypeName == "RAW")
          Message.StringPayload = FSQL.ParamByName("PAYLOAD").AsString;
        else
          FSQL.ParamByName("PAYLOAD").AsObject = null;
        MessageProperties = Message.MessageProperties;
        // Received messages carry no recipient list here, so any recipients left from an earlier
        // use of this message are removed.
        MessageProperties.RecipientList.Clear();
        MessageProperties.FAttempts = FSQL.ParamByName("ATTEMPTS").AsInteger;
        MessageProperties.FEnqueueTime = FSQL.ParamByName("ENQUEUE_TIME").AsDateTime;
        ParamValue = FSQL.ParamByName("STATE").AsInteger;
        // State 0 to 3 maps to ready, waiting, processed and expired; any other value throws,
        // unlike in CallbackSubscription.
        switch (ParamValue)
        {
          case 0:
            {
              MessageProperties.FState = TQueueMessageState.qmsReady;
              break;
            }

          case 1:
            {
              MessageProperties.FState = TQueueMessageState.qmsWaiting;
              break;
            }

          case 2:
            {
              MessageProperties.FState = TQueueMessageState.qmsProcessed;
              break;
            }

          case 3:
            {
              MessageProperties.FState = TQueueMessageState.qmsExpired;
              break;
            }

          default:
            throw new EAssertionFailed("Assertion failure");
        }

        MessageProperties.Priority = FSQL.ParamByName("PRIORITY").AsInteger;
        MessageProperties.Delay = FSQL.ParamByName("DELAY").AsInteger;
        MessageProperties.Expiration = FSQL.ParamByName("EXPIRATION").AsInteger;
        MessageProperties.Correlation = FSQL.ParamByName("CORRELATION").AsString;
        MessageProperties.ExceptionQueue = FSQL.ParamByName("EXCEPTION_QUEUE").AsString;
        MessageProperties.SenderId.Name = FSQL.ParamByName("SENDER_ID_NAME").AsString;
        MessageProperties.SenderId.Address = FSQL.ParamByName("SENDER_ID_ADDRESS").AsString;
        // Protocol is always 0 because only name and address are read back.
        MessageProperties.SenderId.Protocol = 0;
        MessageProperties.OriginalMessageId = FSQL.ParamByName("ORIGINAL_MSGID").AsString;
        // Older servers give no transaction group, so the field is cleared instead of keeping a
        // stale value.
        if (FOracleVersion >= 10000)
          MessageProperties.FTransactionGroup = FSQL.ParamByName("TRANSACTION_GROUP").AsString;
        else
          MessageProperties.FTransactionGroup = "";
        // At version 10200 or above only persistent 1 and buffered 2 are valid results; on older
        // servers the mode is reported as persistent.
        if (FOracleVersion >= 10200)
        {
          switch (FSQL.ParamByName("MES_DELIVERY_MODE").AsInteger)
          {
            case 1:
              {
                MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
                break;
              }

            case 2:
              {
                MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }
        }
        else
          MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
      }
      finally
      {
        EndConnection();
      }

      return Result;
    }

    /// <summary>
    /// Enqueues several messages with one dbms_aq.enqueue_array call. Each message's bind variables
    /// get a 1-based suffix; the new ids are returned in order and written into each message.
    /// </summary>
    public string[] EnqueueArray([System.Runtime.InteropServices.InAttribute()] TQueueMessage[] MessageArray, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TEnqueueOptions EnqueueOptions)
    {
      string[] Result = null;
      int ParamValue;
      TOraParams Params;
      int RecipientCount;
      int i;
      string Suffix;
      int j;
      if (EnqueueOptions is null)
        EnqueueOptions = FEnqueueOptions;
      // A null or empty array returns null without connecting.
      if (MessageArray != null && MessageArray.Length != 0)
      {
        BeginConnection();
        try
        {
          CheckOracleVersion();
          // Array enqueue is refused below version 10200, after the connection is opened, so the
          // finally still releases it.
          if (FOracleVersion < 10200)
            throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SEnqueueArrayNotSupported));
          // The payload collection type must be known, as its quoted name is pasted into the
          // DECLARE section.
          CheckPayloadArrayType();
          // Both collections are created empty and extended to the array length so that elements
          // 1..N can be assigned by index.
          FSQL.SQL.Text = "DECLARE\r\n  enqueue_options dbms_aq.enqueue_options_t;\r\n  message_properties dbms_aq.message_properties_array_t := dbms_aq.message_properties_array_t();\r\n  payloads " + FPayloadArrayTypeName + " := " + FPayloadArrayTypeName + "();\r\n" + "  msgids dbms_aq.msgid_array_t;\r\n" + "BEGIN\r\n" + "  message_properties.extend(" + SysUtils.IntToStr(MessageArray.Length) + ");\r\n" + "  payloads.extend(" + SysUtils.IntToStr(MessageArray.Length) + ");\r\n" + "  enqueue_options.visibility         := :visibility;\r\n" + "  enqueue_options.relative_msgid     := :relative_msgid;\r\n" + "  enqueue_options.sequence_deviation := :sequence_deviation;\r\n" + "  enqueue_options.transformation     := :transformation;";
          if (FOracleVersion >= 10200)
            FSQL.SQL.Add("  enqueue_options.delivery_mode      := :delivery_mode;");
          // For three messages the suffixes are 1, 2 and 3, giving binds such as :priority2 for
          // message_properties(2).priority.
          for (i = 0; i <= MessageArray.Length - 1; i++)
          {
            Suffix = SysUtils.IntToStr(i + 1);
            FSQL.SQL.Add("  message_properties(" + Suffix + ").priority        := :priority" + Suffix + ";\r\n" + "  message_properties(" + Suffix + ").delay           := :delay" + Suffix + ";\r\n" + "  message_properties(" + Suffix + ").expiration      := :expiration" + Suffix + ";\r\n" + "  message_properties(" + Suffix + ").correlation     := :correlation" + Suffix + ";\r\n" + "  message_properties(" + Suffix + ").exception_queue := :exception_queue" + Suffix + ";\r\n" + "  message_properties(" + Suffix + ").original_msgid  := :original_msgid" + Suffix + ";");
            if (FOracleVersion >= 10200)
              FSQL.SQL.Add("  message_properties(" + Suffix + ").delivery_mode   := :mes_delivery_mode" + Suffix + ";");
            if (!string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Address))
              FSQL.SQL.Add("  message_properties(" + Suffix + ").sender_id       := sys.aq$_agent(:sender_id_name" + Suffix + ", :sender_id_address" + Suffix + ", 0);");
            // Recipient binds carry the recipient number and then the message suffix: the second
            // recipient of message 3 uses :recipient_name2_3 and :recipient_address2_3.
            for (RecipientCount = 0; RecipientCount <= MessageArray[i].MessageProperties.RecipientList.Count - 1; RecipientCount++)
              FSQL.SQL.Add("  message_properties(" + Suffix + ").recipient_list(" + SysUtils.IntToStr(RecipientCount + 1) + ") := sys.aq$_agent(:recipient_name" + SysUtils.IntToStr(RecipientCount + 1) + "_" + Suffix + ", :recipient_address" + SysUtils.IntToStr(RecipientCount + 1) + "_" + Suffix + ", 0);");
            FSQL.SQL.Add("  payloads(" + Suffix + ") := :payload" + Suffix + ";");
          }

          // The message count is written into the call as a literal, and the returned count goes
          // to :result; each msgids element is then copied to its own :msgidN output.
          FSQL.SQL.Add("  :result := dbms_aq.enqueue_array(:queue_name, enqueue_options, " + SysUtils.IntToStr(MessageArray.Length) + ", message_properties, payloads, msgids);");
          for (i = 0; i <= MessageArray.Length - 1; i++)
            FSQL.SQL.Add("  :msgid" + SysUtils.IntToStr(i + 1) + " := msgids(" + SysUtils.IntToStr(i + 1) + ");");
          FSQL.SQL.Add("END;");
          Params = FSQL.Params;
          // Parameters from the previous statement are dropped before this call's parameters are
          // created.
          Params.Clear();
          switch (EnqueueOptions.Visibility)
          {
            case TQueueVisibility.qvOnCommit:
              {
                ParamValue = 2;
                break;
              }

            case TQueueVisibility.qvImmediate:
              {
                ParamValue = 1;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "VISIBILITY", TParamType.ptInput).AsInteger = ParamValue;
          Params.CreateParam(TFieldType.ftString, "RELATIVE_MSGID", TParamType.ptInput).AsString = EnqueueOptions.RelativeMessageId;
          switch (EnqueueOptions.SequenceDeviation)
          {
            case TQueueSequenceDeviation.qsdNone:
              {
                break;
              }

            case TQueueSequenceDeviation.qsdBefore:
              {
                ParamValue = 2;
                break;
              }

            case TQueueSequenceDeviation.qsdTop:
              {
                ParamValue = 3;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          // Created in every case to satisfy the :sequence_deviation bind; qsdNone binds null, as
          // in Enqueue.
          var param = Params.CreateParam(TFieldType.ftInteger, "SEQUENCE_DEVIATION", TParamType.ptInput);
          if (EnqueueOptions.SequenceDeviation != TQueueSequenceDeviation.qsdNone)
            param.AsInteger = ParamValue;
          else
            param.Value = Variants.Null();
          // Transformation is bound without a version test, matching the unconditional line in the
          // declaration text.
          Params.CreateParam(TFieldType.ftString, "TRANSFORMATION", TParamType.ptInput).AsString = EnqueueOptions.Transformation;
          if (FOracleVersion >= 10200)
          {
            switch (EnqueueOptions.DeliveryMode)
            {
              case TQueueDeliveryMode.qdmPersistent:
                {
                  ParamValue = 1;
                  break;
                }

              case TQueueDeliveryMode.qdmBuffered:
                {
                  ParamValue = 2;
                  break;
                }

              default:
                throw new EAssertionFailed("Assertion failure");
            }

            Params.CreateParam(TFieldType.ftInteger, "DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
          }

          // Per-message parameters use the same suffix and conditions as the text, so message i's
          // binds match the lines built for it.
          for (i = 0; i <= MessageArray.Length - 1; i++)
          {
            Suffix = SysUtils.IntToStr(i + 1);
            Params.CreateParam(TFieldType.ftInteger, "PRIORITY" + Suffix, TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Priority;
            Params.CreateParam(TFieldType.ftInteger, "DELAY" + Suffix, TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Delay;
            Params.CreateParam(TFieldType.ftInteger, "EXPIRATION" + Suffix, TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Expiration;
            Params.CreateParam(TFieldType.ftString, "CORRELATION" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.Correlation;
            Params.CreateParam(TFieldType.ftString, "EXCEPTION_QUEUE" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.ExceptionQueue;
            Params.CreateParam(TFieldType.ftString, "ORIGINAL_MSGID" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.OriginalMessageId;
            if (FOracleVersion >= 10200)
            {
              switch (MessageArray[i].MessageProperties.DeliveryMode)
              {
                case TQueueDeliveryMode.qdmPersistent:
                  {
                    ParamValue = 1;
                    break;
                  }

                case TQueueDeliveryMode.qdmBuffered:
                  {
                    ParamValue = 2;
                    break;
                  }

                default:
                  throw new EAssertionFailed("Assertion failure");
              }

              Params.CreateParam(TFieldType.ftInteger, "MES_DELIVERY_MODE" + Suffix, TParamType.ptInput).AsInteger = ParamValue;
            }

            if (!string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Address))
            {
              Params.CreateParam(TFieldType.ftString, "SENDER_ID_NAME" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.SenderId.Name;
              Params.CreateParam(TFieldType.ftString, "SENDER_ID_ADDRESS" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.SenderId.Address;
            }

            for (j = 0; j <= MessageArray[i].MessageProperties.RecipientList.Count - 1; j++)
            {
              Params.CreateParam(TFieldType.ftString, "RECIPIENT_NAME" + SysUtils.IntToStr(j + 1) + "_" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.RecipientList[j].Name;
              Params.CreateParam(TFieldType.ftString, "RECIPIENT_ADDRESS" + SysUtils.IntToStr(j + 1) + "_" + Suffix, TParamType.ptInput).AsString = MessageArray[i].MessageProperties.RecipientList[j].Address;
            }

            // Each message chooses its own binding: ADT when it holds an object payload, otherwise
            // its string payload as variable bytes.
            if (MessageArray[i].FObjectPayload != null)
              (Params.CreateParam(TFieldType.ftADT, "PAYLOAD" + Suffix, TParamType.ptInput) as TOraParam).AsObject = MessageArray[i].ObjectPayload;
            else
              Params.CreateParam(TFieldType.ftVarBytes, "PAYLOAD" + Suffix, TParamType.ptInput).AsString = MessageArray[i].StringPayload;
            Params.CreateParam(TFieldType.ftString, "MSGID" + Suffix, TParamType.ptOutput);
          }

          Params.CreateParam(TFieldType.ftString, "QUEUE_NAME", TParamType.ptInput).AsString = FQueueName;
          Params.CreateParam(TFieldType.ftInteger, "RESULT", TParamType.ptOutput);
          FSQL.Execute();
          // Anything other than a full count is treated as failure: for 3 messages a :result of 2
          // throws before any id is returned or stored.
          if (FSQL.ParamByName("RESULT").AsInteger != MessageArray.Length)
            throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SMessagesNotEnqueued));
          Result = new string[MessageArray.Length];
          for (i = 0; i <= MessageArray.Length - 1; i++)
          {
            Result[i] = FSQL.ParamByName("MSGID" + SysUtils.IntToStr(i + 1)).AsString;
            // Each message receives its id in the order the messages were passed.
            MessageArray[i].FMessageId = Result[i];
          }
        }
        finally
        {
          EndConnection();
        }
      }

      return Result;
    }

    /// <summary>
    /// Dequeues up to MessageArray.Length messages with one dbms_aq.dequeue_array call, filling the
    /// first DequeuedSize messages and returning their ids.
    /// </summary>
    public string[] DequeueArray([System.Runtime.InteropServices.InAttribute()] TQueueMessage[] MessageArray, out int DequeuedSize, [System.Runtime.InteropServices.DefaultParameterValueAttribute(null)] TDequeueOptions DequeueOptions)
    {
      string[] Result = null;
      int ParamValue;
      TOraParams Params;
      TQueueMessageProperties MessageProperties;
      string Suffix;
      // DequeuedSize is zero unless the call completes; a null or empty array returns null without
      // connecting.
      DequeuedSize = 0;
      if (DequeueOptions is null)
        DequeueOptions = FDequeueOptions;
      if (MessageArray != null && MessageArray.Length != 0)
      {
        BeginConnection();
        try
        {
          CheckOracleVersion();
          if (FOracleVersion < 10200)
            throw new System.Exception(Borland.Delphi.Units.System.LoadResString(typeof(OraConsts), OraConsts.SEnqueueArrayNotSupported));
          // Both payload checks are needed: the type object for binding object outputs and the
          // collection type for declaring the payloads variable.
          CheckPayloadType();
          CheckPayloadArrayType();
          FSQL.SQL.Text = "DECLARE\r\n  dequeue_options dbms_aq.dequeue_options_t;\r\n  message_properties dbms_aq.message_properties_array_t;\r\n  payloads " + FPayloadArrayTypeName + ";\r\n" + "  msgids dbms_aq.msgid_array_t;\r\n" + "BEGIN\r\n" + "  dequeue_options.consumer_name      := :consumer_name;\r\n" + "  dequeue_options.dequeue_mode       := :dequeue_mode;\r\n" + "  dequeue_options.navigation         := :navigation;\r\n" + "  dequeue_options.visibility         := :visibility;\r\n" + "  dequeue_options.wait               := :wait;\r\n" + "  dequeue_options.correlation        := :correlation;\r\n" + "  dequeue_options.deq_condition      := :deq_condition;\r\n" + "  dequeue_options.transformation     := :transformation;";
          if (FOracleVersion >= 10200)
            FSQL.SQL.Add("  dequeue_options.delivery_mode      := :delivery_mode;");
          // The array length is the maximum number to dequeue; the actual count lands in :result.
          FSQL.SQL.Add("  :result := dbms_aq.dequeue_array(:queue_name, dequeue_options, " + SysUtils.IntToStr(MessageArray.Length) + ", message_properties, payloads, msgids);");
          for (int i = 0; i <= MessageArray.Length - 1; i++)
          {
            Suffix = SysUtils.IntToStr(i + 1);
            // Each slot copies its outputs only if that many messages arrived; with 5 slots and 3
            // messages, slots 4 and 5 take the ELSE branch and set only their payload to NULL.
            FSQL.SQL.Add("  IF " + Suffix + " <= :result THEN\r\n" + "  :priority" + Suffix + "          := message_properties(" + Suffix + ").priority;\r\n" + "  :delay" + Suffix + "             := message_properties(" + Suffix + ").delay;\r\n" + "  :expiration" + Suffix + "        := message_properties(" + Suffix + ").expiration;\r\n" + "  :correlation" + Suffix + "       := message_properties(" + Suffix + ").correlation;\r\n" + "  :attempts" + Suffix + "          := message_properties(" + Suffix + ").attempts;\r\n" + "  :exception_queue" + Suffix + "   := message_properties(" + Suffix + ").exception_queue;\r\n" + "  :enqueue_time" + Suffix + "      := message_properties(" + Suffix + ").enqueue_time;\r\n" + "  :state" + Suffix + "             := message_properties(" + Suffix + ").state;\r\n" + "  :sender_id_name" + Suffix + "    := message_properties(" + Suffix + ").sender_id.name;\r\n" + "  :sender_id_address" + Suffix + " := message_properties(" + Suffix + ").sender_id.address;\r\n" + "  :original_msgid" + Suffix + "    := message_properties(" + Suffix + ").original_msgid;");
            if (FOracleVersion >= 10000)
              FSQL.SQL.Add("  :transaction_group" + Suffix + " := message_properties(" + Suffix + ").transaction_group;");
            if (FOracleVersion >= 10200)
              FSQL.SQL.Add("  :mes_delivery_mode" + Suffix + " := message_properties(" + Suffix + ").delivery_mode;");
            FSQL.SQL.Add("  :payload" + Suffix + " := payloads(" + Suffix + ");\r\n" + "  :msgid" + Suffix + " := msgids(" + Suffix + ");\r\n" + "  ELSE\r\n" + "  :payload" + Suffix + " := NULL;\r\n" + "  END IF;");
          }

          FSQL.SQL.Add("END;");
          Params = FSQL.Params;
          Params.Clear();
          Params.CreateParam(TFieldType.ftString, "CONSUMER_NAME", TParamType.ptInput).AsString = DequeueOptions.ConsumerName;
          switch (DequeueOptions.DequeueMode)
          {
            case TDequeueMode.dqmBrowse:
              {
                ParamValue = 1;
                break;
              }

            case TDequeueMode.dqmLocked:
              {
                ParamValue = 2;
                break;
              }

            case TDequeueMode.dqmRemove:
              {
                ParamValue = 3;
                break;
              }

            case TDequeueMode.dqmRemoveNoData:
              {
                ParamValue = 4;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "DEQUEUE_MODE", TParamType.ptInput).AsInteger = ParamValue;
          // Array dequeue also accepts the multi-group navigation values, mapped to 4 and 5.
          switch (DequeueOptions.Navigation)
          {
            case TQueueNavigation.qnNextMessage:
              {
                ParamValue = 3;
                break;
              }

            case TQueueNavigation.qnNextTransaction:
              {
                ParamValue = 2;
                break;
              }

            case TQueueNavigation.qnFirstMessage:
              {
                ParamValue = 1;
                break;
              }

            case TQueueNavigation.qnFirstMessageMultiGroup:
              {
                ParamValue = 4;
                break;
              }

            case TQueueNavigation.qnNextMessageMultiGroup:
              {
                ParamValue = 5;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "NAVIGATION", TParamType.ptInput).AsInteger = ParamValue;
          switch (DequeueOptions.Visibility)
          {
            case TQueueVisibility.qvOnCommit:
              {
                ParamValue = 2;
                break;
              }

            case TQueueVisibility.qvImmediate:
              {
                ParamValue = 1;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "VISIBILITY", TParamType.ptInput).AsInteger = ParamValue;
          Params.CreateParam(TFieldType.ftInteger, "WAIT", TParamType.ptInput).AsInteger = DequeueOptions.WaitTimeout;
          Params.CreateParam(TFieldType.ftString, "CORRELATION", TParamType.ptInput).AsString = DequeueOptions.Correlation;
          Params.CreateParam(TFieldType.ftString, "DEQ_CONDITION", TParamType.ptInput).AsString = DequeueOptions.DequeueCondition;
          Params.CreateParam(TFieldType.ftString, "TRANSFORMATION", TParamType.ptInput).AsString = DequeueOptions.Transformation;
          if (FOracleVersion >= 10200)
          {
            switch (DequeueOptions.DeliveryMode)
            {
              case TQueueDeliveryMode.qdmPersistent:
                {
                  ParamValue = 1;
                  break;
                }

              case TQueueDeliveryMode.qdmBuffered:
                {
                  ParamValue = 2;
                  break;
                }

              case TQueueDeliveryMode.qdmPersistentOrBuffered:
                {
                  ParamValue = 3;
                  break;
                }

              default:
                throw new EAssertionFailed("Assertion failure");
            }

            Params.CreateParam(TFieldType.ftInteger, "DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
          }

          Params.CreateParam(TFieldType.ftString, "QUEUE_NAME", TParamType.ptInput).AsString = FQueueName;
          // Every slot gets its own output set; for object queues each message's object is typed
          // and bound so the server fills it in place.
          for (int i = 0; i <= MessageArray.Length - 1; i++)
          {
            Suffix = SysUtils.IntToStr(i + 1);
            if (FPayloadTypeName == "RAW")
              Params.CreateParam(TFieldType.ftVarBytes, "PAYLOAD" + Suffix, TParamType.ptOutput);
            else
            {
              MessageArray[i].ObjectPayload.ObjectType = FPayloadOraType;
              (Params.CreateParam(TFieldType.ftADT, "PAYLOAD" + Suffix, TParamType.ptOutput) as TOraParam).AsObject = MessageArray[i].ObjectPayload;
            }

            Params.CreateParam(TFieldType.ftString, "MSGID" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftInteger, "PRIORITY" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftInteger, "DELAY" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftInteger, "EXPIRATION" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftString, "CORRELATION" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftInteger, "ATTEMPTS" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftString, "EXCEPTION_QUEUE" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftDateTime, "ENQUEUE_TIME" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftInteger, "STATE" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftString, "ORIGINAL_MSGID" + Suffix, TParamType.ptOutput);
            if (FOracleVersion >= 10000)
              Params.CreateParam(TFieldType.ftString, "TRANSACTION_GROUP" + Suffix, TParamType.ptOutput);
            if (FOracleVersion >= 10200)
              Params.CreateParam(TFieldType.ftInteger, "MES_DELIVERY_MODE" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftString, "SENDER_ID_NAME" + Suffix, TParamType.ptOutput);
            Params.CreateParam(TFieldType.ftString, "SENDER_ID_ADDRESS" + Suffix, TParamType.ptOutput);
          }

          Params.CreateParam(TFieldType.ftInteger, "RESULT", TParamType.ptOutput);
          FSQL.Execute();
          // With 5 slots and 3 messages dequeued, Result has 3 ids and only MessageArray[0..2] are
          // updated; the remaining messages keep their previous contents.
          DequeuedSize = FSQL.ParamByName("RESULT").AsInteger;
          // A negative count gives an empty array instead of an invalid length.
          Result = new string[DequeuedSize > 0 ? DequeuedSize : 0];
          for (int i = 0; i <= DequeuedSize - 1; i++)
          {
            Suffix = SysUtils.IntToStr(i + 1);
            Result[i] = FSQL.ParamByName("MSGID" + Suffix).AsString;
            MessageArray[i].FMessageId = Result[i];
            // RAW payloads are copied into the message; object payloads are already in place, and
            // the parameter's reference is cleared.
            if (FPayloadTypeName == "RAW")
              MessageArray[i].StringPayload = FSQL.ParamByName("PAYLOAD" + Suffix).AsString;
            else
              FSQL.ParamByName("PAYLOAD" + Suffix).AsObject = null;
            MessageProperties = MessageArray[i].MessageProperties;
            MessageProperties.RecipientList.Clear();
            MessageProperties.FAttempts = FSQL.ParamByName("ATTEMPTS" + Suffix).AsInteger;
            MessageProperties.FEnqueueTime = FSQL.ParamByName("ENQUEUE_TIME" + Suffix).AsDateTime;
            // Same state mapping as Dequeue: values outside 0 to 3 throw.
            ParamValue = FSQL.ParamByName("STATE" + Suffix).AsInteger;
            switch (ParamValue)
            {
              case 0:
                {
                  MessageProperties.FState = TQueueMessageState.qmsReady;
                  break;
                }

              case 1:
                {
                  MessageProperties.FState = TQueueMessageState.qmsWaiting;
                  break;
                }

              case 2:
                {
                  MessageProperties.FState = TQueueMessageState.qmsProcessed;
                  break;
                }

              case 3:
                {
                  MessageProperties.FState = TQueueMessageState.qmsExpired;
                  break;
                }

              default:
                throw new EAssertionFailed("Assertion failure");
            }

            MessageProperties.Priority = FSQL.ParamByName("PRIORITY" + Suffix).AsInteger;
            MessageProperties.Delay = FSQL.ParamByName("DELAY" + Suffix).AsInteger;
            MessageProperties.Expiration = FSQL.ParamByName("EXPIRATION" + Suffix).AsInteger;
            MessageProperties.Correlation = FSQL.ParamByName("CORRELATION" + Suffix).AsString;
            MessageProperties.ExceptionQueue = FSQL.ParamByName("EXCEPTION_QUEUE" + Suffix).AsString;
            MessageProperties.SenderId.Name = FSQL.ParamByName("SENDER_ID_NAME" + Suffix).AsString;
            MessageProperties.SenderId.Address = FSQL.ParamByName("SENDER_ID_ADDRESS" + Suffix).AsString;
            MessageProperties.SenderId.Protocol = 0;
            MessageProperties.OriginalMessageId = FSQL.ParamByName("ORIGINAL_MSGID" + Suffix).AsString;
            if (FOracleVersion >= 10000)
              MessageProperties.FTransactionGroup = FSQL.ParamByName("TRANSACTION_GROUP" + Suffix).AsString;
            else
              MessageProperties.FTransactionGroup = "";
            if (FOracleVersion >= 10200)
            {
              switch (FSQL.ParamByName("MES_DELIVERY_MODE" + Suffix).AsInteger)
              {
                case 1:
                  {
                    MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
                    break;
                  }

                case 2:
                  {
                    MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
                    break;
                  }

                default:
                  throw new EAssertionFailed("Assertion failure");
              }
            }
            else
              MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
          }
        }
        finally
        {
          EndConnection();
        }
      }

      return Result;
    }

    /// <summary>
    /// Listens on all agents for both delivery modes and discards the delivery mode of the message
    /// found.
    /// </summary>
    public void Listen(TQueueAgents Agents, TQueueAgent Agent, [System.Runtime.InteropServices.DefaultParameterValueAttribute(-1)] int WaitTimeout)
    {
      var MessageDeliveryMode = default(TQueueDeliveryMode);
      Listen(Agents, TQueueDeliveryMode.qdmPersistentOrBuffered, Agent, ref MessageDeliveryMode, WaitTimeout);
    }

    /// <summary>
    /// Waits up to WaitTimeout for a message for any agent in Agents and writes the agent that has
    /// one into Agent. From version 10200 it also passes ListDeliveryMode and returns the found
    /// message's mode.
    /// </summary>
    public void Listen(TQueueAgents Agents, TQueueDeliveryMode ListDeliveryMode, TQueueAgent Agent, ref TQueueDeliveryMode MessageDeliveryMode, [System.Runtime.InteropServices.DefaultParameterValueAttribute(-1)] int WaitTimeout)
    {
      TOraParams Params;
      int ParamValue;
      int i;
      BeginConnection();
      try
      {
        CheckOracleVersion();
        FSQL.SQL.Text = "DECLARE\r\n  agent_list dbms_aq.aq$_agent_list_t;\r\n  agent      sys.aq$_agent;\r\nBEGIN";
        // Agents are numbered from 1 as :agent_name1, :agent_address1 and so on, distinct from the
        // unnumbered :agent_name output that receives the result.
        for (i = 0; i <= Agents.Count - 1; i++)
          FSQL.SQL.Add("  agent_list(" + SysUtils.IntToStr(i + 1) + ") := sys.aq$_agent(:agent_name" + SysUtils.IntToStr(i + 1) + ", :agent_address" + SysUtils.IntToStr(i + 1) + ", null);");
        // The delivery-mode form of dbms_aq.listen is used only at version 10200 or above, and its
        // two parameters are created under the same test.
        if (FOracleVersion >= 10200)
          FSQL.SQL.Add("  dbms_aq.listen(agent_list, :wait, :listen_delivery_mode, agent, :message_delivery_mode);");
        else
          FSQL.SQL.Add("  dbms_aq.listen(agent_list, :wait, agent);");
        FSQL.SQL.Add("  :agent_name    := agent.name;\r\n  :agent_address := agent.address;\r\nEND;");
        Params = FSQL.Params;
        Params.Clear();
        for (i = 0; i <= Agents.Count - 1; i++)
        {
          Params.CreateParam(TFieldType.ftString, "AGENT_NAME" + SysUtils.IntToStr(i + 1), TParamType.ptInput).AsString = Agents[i].Name;
          Params.CreateParam(TFieldType.ftString, "AGENT_ADDRESS" + SysUtils.IntToStr(i + 1), TParamType.ptInput).AsString = Agents[i].Address;
        }

        // The wait timeout, -1 by default, is passed to dbms_aq unchanged.
        Params.CreateParam(TFieldType.ftInteger, "WAIT", TParamType.ptInput).AsInteger = WaitTimeout;
        Params.CreateParam(TFieldType.ftString, "AGENT_NAME", TParamType.ptOutput);
        Params.CreateParam(TFieldType.ftString, "AGENT_ADDRESS", TParamType.ptOutput);
        if (FOracleVersion >= 10200)
        {
          // Listen delivery mode: persistent 1, buffered 2, persistent-or-buffered 3; other values
          // throw.
          switch (ListDeliveryMode)
          {
            case TQueueDeliveryMode.qdmPersistent:
              {
                ParamValue = 1;
                break;
              }

            case TQueueDeliveryMode.qdmBuffered:
              {
                ParamValue = 2;
                break;
              }

            case TQueueDeliveryMode.qdmPersistentOrBuffered:
              {
                ParamValue = 3;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }

          Params.CreateParam(TFieldType.ftInteger, "LISTEN_DELIVERY_MODE", TParamType.ptInput).AsInteger = ParamValue;
          Params.CreateParam(TFieldType.ftInteger, "MESSAGE_DELIVERY_MODE", TParamType.ptOutput);
        }

        FSQL.Execute();
        // Agent is filled in place, so the caller supplies the object; protocol is always 0.
        Agent.Name = FSQL.ParamByName("AGENT_NAME").AsString;
        Agent.Address = FSQL.ParamByName("AGENT_ADDRESS").AsString;
        Agent.Protocol = 0;
        // Only 1 and 2 are accepted as the found message's mode; older servers always report
        // persistent.
        if (FOracleVersion >= 10200)
        {
          switch (FSQL.ParamByName("MESSAGE_DELIVERY_MODE").AsInteger)
          {
            case 1:
              {
                MessageDeliveryMode = TQueueDeliveryMode.qdmPersistent;
                break;
              }

            case 2:
              {
                MessageDeliveryMode = TQueueDeliveryMode.qdmBuffered;
                break;
              }

            default:
              throw new EAssertionFailed("Assertion failure");
          }
        }
        else
          MessageDeliveryMode = TQueueDeliveryMode.qdmPersistent;
      }
      finally
      {
        EndConnection();
      }
    }

    /// <summary>
    /// Reading triggers the dictionary lookup in GetPayloadTypeName on first use; writing stores
    /// the name as given, and a non-empty value skips the lookup until QueueName changes.
    /// </summary>
    [BrowsableAttribute(false)]
    public string PayloadTypeName
    {      get
      {
        string Result;
        Result = GetPayloadTypeName();
        return Result;
      }

      set
      {
        FPayloadTypeName = value;
      }

    }

    /// <summary>
    /// Only a cache: reading does not query. Setting a non-empty value makes the array operations
    /// use it without their dictionary lookup.
    /// </summary>
    [BrowsableAttribute(false)]
    public string PayloadArrayTypeName
    {      get
      {
        string Result;
        Result = FPayloadArrayTypeName;
        return Result;
      }

      set
      {
        FPayloadArrayTypeName = value;
      }

    }

    /// <summary>
    /// The session used for all queue work; writes go through SetSession for notification handling
    /// and cache reset.
    /// </summary>
    [BrowsableAttribute(true)]
    public TOraSession Session
    {      get
      {
        TOraSession Result;
        Result = FSession;
        return Result;
      }

      set
      {
        SetSession(value);
      }

    }

    /// <summary>
    /// Writes go through SetQueueName, which clears the payload caches and renews any subscription.
    /// </summary>
    [BrowsableAttribute(true)]
    public string QueueName
    {      get
      {
        string Result;
        Result = FQueueName;
        return Result;
      }

      [param: System.Runtime.InteropServices.InAttribute()]
      set
      {
        SetQueueName(value);
      }

    }

    /// <summary>
    /// Reading returns the owned instance; writing copies values into it, so later changes to the
    /// assigned object are not seen.
    /// </summary>
    [BrowsableAttribute(true)]
    public TQueueMessageProperties EnqueueMessageProperties
    {      get
      {
        TQueueMessageProperties Result;
        Result = FEnqueueMessageProperties;
        return Result;
      }

      set
      {
        SetEnqueueMessageProperties(value);
      }

    }

    /// <summary>
    /// Defaults used by Enqueue and EnqueueArray when no options are passed; assignment copies
    /// values in.
    /// </summary>
    [BrowsableAttribute(true)]
    public TEnqueueOptions EnqueueOptions
    {      get
      {
        TEnqueueOptions Result;
        Result = FEnqueueOptions;
        return Result;
      }

      set
      {
        SetEnqueueOptions(value);
      }

    }

    /// <summary>
    /// Defaults used by Dequeue and DequeueArray when no options are passed; assignment copies
    /// values in.
    /// </summary>
    [BrowsableAttribute(true)]
    public TDequeueOptions DequeueOptions
    {      get
      {
        TDequeueOptions Result;
        Result = FDequeueOptions;
        return Result;
      }

      set
      {
        SetDequeueOptions(value);
      }

    }

    /// <summary>
    /// Turning this on outside design mode registers the OCI subscription; turning it off removes
    /// it.
    /// </summary>
    [DefaultValueAttribute((short)0)]
    [BrowsableAttribute(true)]
    public bool AsyncNotification
    {      get
      {
        bool Result;
        Result = FAsyncNotification;
        return Result;
      }

      set
      {
        SetAsyncNotification(value);
      }

    }

    /// <summary>
    /// Holds one handler only: adding replaces any current handler, and removing clears it only
    /// when the same delegate is passed.
    /// </summary>
    public event TQueueMessageEvent OnMessage
    { 
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      add { set_OnMessage(value); }
      [MethodImplAttribute(MethodImplOptions.Synchronized)]
      remove { if (FOnMessage == value) set_OnMessage(null); }
    }
    /// <summary>
    /// Synchronized on the instance so reads and writes of the handler do not overlap.
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public TQueueMessageEvent get_OnMessage()
    {
      TQueueMessageEvent Result;
      Result = FOnMessage;
      return Result;
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public void set_OnMessage(TQueueMessageEvent Value)
    {
      FOnMessage = Value;
    }

    /// <summary>
    /// Handle to this component, created on first read and reused for every posted notification.
    /// </summary>
    protected internal nint GCHandle
    {
      get
      {
        nint Result;
        Result = GetGCHandle();
        return Result;
      }
    }

    /// <summary>
    /// The name, tag and streaming members from here on forward to TComponentHelper, supplying the
    /// component behaviour on this class.
    /// </summary>
    [return: TComponentNameAttribute()]
    protected internal string GetName()
    {
      return TComponentHelper.GetName(this);
    }

    [SpecialName]
    [return: TComponentNameAttribute()]
    public string get_Name()
    {
      string Result;
      Result = GetName();
      return Result;
    }

    protected internal virtual void SetName([System.Runtime.InteropServices.InAttribute(), TComponentNameAttribute()] string NewName)
    {
      TComponentHelper.SetName(this, NewName);
    }

    [SpecialName]
    public void set_Name([System.Runtime.InteropServices.InAttribute(), TComponentNameAttribute()] string NewName)
    {
      SetName( NewName);
    }

    public bool stored_Name()
    {
      return TComponentHelper.stored_Name(this);
    }

    [return: VariantAttribute()]
    protected internal object GetTag()
    {
      return TComponentHelper.GetTag(this);
    }
    [BrowsableAttribute(true)]
    [VariantAttribute()]
    public object Tag
    { 
      [param: VariantAttribute()]
      set { SetTag(value); }
      [return: VariantAttribute()]
      get{ return GetTag();}
    }
    /// <summary>
    /// Tag is held by the component helper, not by a field of this class.
    /// </summary>
    protected internal void SetTag([VariantAttribute()] object Value)
    {
      TComponentHelper.SetTag(this, Value);
    }

    protected internal void ChangeName([System.Runtime.InteropServices.InAttribute(), TComponentNameAttribute()] string NewName)
    {
      TComponentHelper.ChangeName(this, NewName);
    }

    /// <summary>
    /// Streaming of extra properties is left entirely to the standard component handling.
    /// </summary>
    protected internal virtual void DefineProperties(TFiler Filer)
    {
      TComponentHelper.DefineProperties(this, Filer);
    }

    protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
    {
      TComponentHelper.GetChildren(this, Proc, Root);
    }

    protected internal virtual Component GetChildOwner()
    {
      return TComponentHelper.GetChildOwner(this);
    }

    protected internal virtual Component GetChildParent()
    {
      return TComponentHelper.GetChildParent(this);
    }

    protected internal virtual MarshalByRefObject GetOwner()
    {
      return TComponentHelper.GetOwner(this);
    }

    protected internal TComponentSite GetSiteObject()
    {
      return TComponentHelper.GetSiteObject(this);
    }

    protected internal void HandleDisposed(object Sender, System.EventArgs Args)
    {
      TComponentHelper.HandleDisposed(this, Sender, Args);
    }

    protected internal virtual void PaletteCreated()
    {
      TComponentHelper.PaletteCreated(this);
    }

    /// <summary>
    /// Reading from a stream goes through the standard helper; Loaded then clears the
    /// design-creation marker.
    /// </summary>
    protected internal virtual void ReadState(TReader Reader)
    {
      TComponentHelper.ReadState(this, Reader);
    }

    protected internal void SetAncestor(bool Value)
    {
      TComponentHelper.SetAncestor(this, Value);
    }

    protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] bool SetChildren)
    {
      TComponentHelper.SetDesigning(this, Value, SetChildren);
    }

    protected internal void SetInline(bool Value)
    {
      TComponentHelper.SetInline(this, Value);
    }

    protected internal void SetDesignInstance(bool Value)
    {
      TComponentHelper.SetDesignInstance(this, Value);
    }

    protected internal virtual void SetChildOrder(Component Child, int Order)
    {
      TComponentHelper.SetChildOrder(this, Child, Order);
    }

    protected internal virtual void Updating()
    {
      TComponentHelper.Updating(this);
    }

    protected internal virtual void Updated()
    {
      TComponentHelper.Updated(this);
    }

    protected internal virtual void ValidateRename(Component AComponent, [System.Runtime.InteropServices.InAttribute()] string CurName, [System.Runtime.InteropServices.InAttribute()] string NewName)
    {
      TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }

    protected internal virtual void ValidateContainer(Component AComponent)
    {
      TComponentHelper.ValidateContainer(this, AComponent);
    }

    protected internal virtual void ValidateInsert(Component AComponent)
    {
      TComponentHelper.ValidateInsert(this, AComponent);
    }

    protected internal virtual void WriteState(TWriter Writer)
    {
      TComponentHelper.WriteState(this, Writer);
    }

    /// <summary>
    /// Frees owned components through the helper.
    /// </summary>
    public void DestroyComponents()
    {
      TComponentHelper.DestroyComponents(this);
    }

    public void Destroying()
    {
      TComponentHelper.Destroying(this);
    }

    public virtual bool ExecuteAction(TBasicAction Action)
    {
      return TComponentHelper.ExecuteAction(this, Action);
    }

    public Component FindComponent([System.Runtime.InteropServices.InAttribute()] string AName)
    {
      return TComponentHelper.FindComponent(this, AName);
    }

    /// <summary>
    /// Asks to be told when AComponent is freed; SetSession uses the session's own version of this
    /// call to hook Notification.
    /// </summary>
    public void FreeNotification(Component AComponent)
    {
      TComponentHelper.FreeNotification(this, AComponent);
    }

    /// <summary>
    /// Undoes FreeNotification for AComponent.
    /// </summary>
    public void RemoveFreeNotification(Component AComponent)
    {
      TComponentHelper.RemoveFreeNotification(this, AComponent);
    }

    public TComponentEnumerator GetEnumerator()
    {
      return TComponentHelper.GetEnumerator(this);
    }

    public virtual Component GetParentComponent()
    {
      return TComponentHelper.GetParentComponent(this);
    }

    public virtual string GetNamePath()
    {
      return TComponentHelper.GetNamePath(this);
    }

    public virtual bool HasParent()
    {
      return TComponentHelper.HasParent(this);
    }

    public void InsertComponent(Component AComponent)
    {
      TComponentHelper.InsertComponent(this, AComponent);
    }

    public void RemoveComponent(Component AComponent)
    {
      TComponentHelper.RemoveComponent(this, AComponent);
    }

    public virtual void SetParentComponent(Component Value)
    {
      TComponentHelper.SetParentComponent(this, Value);
    }

    public void SetSubComponent(bool IsSubComponent)
    {
      TComponentHelper.SetSubComponent(this, IsSubComponent);
    }

    public virtual bool UpdateAction(TBasicAction Action)
    {
      return TComponentHelper.UpdateAction(this, Action);
    }

    public bool IsImplementorOf([System.Runtime.InteropServices.InAttribute(), IInterfaceAttribute()] object I)
    {
      return TComponentHelper.IsImplementorOf(this, I);
    }

    public bool ReferenceInterface([System.Runtime.InteropServices.InAttribute(), IInterfaceAttribute()] object I, TOperation Operation)
    {
      return TComponentHelper.ReferenceInterface(this, I, Operation);
    }

    public static void ChangeComponentName(Component Instance, [System.Runtime.InteropServices.InAttribute()] string NewName)
    {
      TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
      TComponentHelper.SetComponentParent(Instance, Parent);
    }

    /// <summary>
    /// Assign from another object is handled by the persistent helper; AssignTo above defines what
    /// is copied into another TOraQueue.
    /// </summary>
    public virtual void Assign(MarshalByRefObject Source)
    {
      TPersistentHelper.Assign(this, Source);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
      return TPersistentHelper.GetRootDesigner(this);
    }

    /// <summary>
    /// Frees the component through the object helper; the Enqueue and Dequeue wrappers use Free on
    /// their temporary messages in the same way.
    /// </summary>
    public void Free()
    {
      TObjectHelper.Free(this);
    }

    [return: TAliasTypeAttribute(typeof(TClass))]
    public TClass ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    /// <summary>
    /// Class-level members take the MetaClass explicitly and forward to the object helper.
    /// </summary>
    [TMethodAttribute(4u)]
    public static string ClassName(MetaClass Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethodAttribute(4u)]
    public static bool ClassNameIs(MetaClass Self, [System.Runtime.InteropServices.InAttribute()] string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethodAttribute(4u)]
    [return: TAliasTypeAttribute(typeof(TClass))]
    public static TClass ClassParent(MetaClass Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethodAttribute(4u)]
    public static System.Type ClassInfo(MetaClass Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethodAttribute(4u)]
    public static bool InheritsFrom(MetaClass Self, TClass AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethodAttribute(4u)]
    public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [System.Runtime.InteropServices.InAttribute()] string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethodAttribute(4u)]
    public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }

    /// <summary>
    /// Field lookup by name is forwarded to the object helper.
    /// </summary>
    public object FieldAddress([System.Runtime.InteropServices.InAttribute()] string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }

    [CLSCompliant(false)]
    [ComVisibleAttribute(false)]
    public partial class MetaClass : TClass
    { public static MetaClass Instance;
      /// <summary>
      /// Records TOraQueue's type handle so this class reference stands for TOraQueue.
      /// </summary>
      public MetaClass()
      {
        FInstanceTypeHandle = typeof(TOraQueue).TypeHandle;
      }

      /// <summary>
      /// Creates the shared Instance and runs TOraQueue's static constructor, which in turn runs
      /// OraAQ's.
      /// </summary>
      static MetaClass()
      {
        Instance = new TOraQueue.MetaClass();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueue).TypeHandle);
      }

      /// <summary>
      /// Class-reference constructors mirror the instance constructors, so code holding only the
      /// MetaClass can create queues the same way.
      /// </summary>
      public virtual object Create(Component AOwner)
      {
        object Result;
        Result = new TOraQueue(AOwner);
        return Result;
      }

      /// <summary>
      /// Same as the three-argument constructor: session and queue name are applied through their
      /// setters.
      /// </summary>
      public virtual object Create(Component AOwner, TOraSession Session, [System.Runtime.InteropServices.InAttribute()] string QueueName)
      {
        object Result;
        Result = new TOraQueue(AOwner, Session, QueueName);
        return Result;
      }

      /// <summary>
      /// Registry update is forwarded to the component helper.
      /// </summary>
      protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.InAttribute()] string ClassID, [System.Runtime.InteropServices.InAttribute()] string ProgID)
      {
        TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }

      /// <summary>
      /// Uses the parameterless constructor, which does not run Init.
      /// </summary>
      public virtual object Create()
      {
        object Result;
        Result = new TOraQueue();
        return Result;
      }

    }
  }
}
