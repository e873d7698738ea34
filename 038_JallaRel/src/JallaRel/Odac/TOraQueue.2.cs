/*
 * Drives an Oracle Advanced Queuing queue from a VCL-style component. The message-level Enqueue
 * and Dequeue, the array forms and the full Listen write an anonymous PL/SQL block around a
 * dbms_aq call into one shared TOraSQL. They then create its bind parameters by name and execute
 * it between BeginConnection and EndConnection. CheckOracleVersion refreshes FOracleVersion first,
 * and that number decides which lines and parameters are added. The payload type, its collection
 * type and its type descriptor are looked up lazily and cached until QueueName changes. Setting
 * AsyncNotification at run time registers an OCI subscription whose callback copies message
 * properties into a TQueueMessage and posts it to a hidden window.
 */
namespace JallaRel.Odac {
  using System;
  using System.Runtime.InteropServices;
  using Borland.Delphi;
  using Borland.Vcl;
  using JallaRel.Odac.Units;
  using JallaRel.Dac;
  using JallaRel.Dac.Units;
  
  
  [TUnitNameAttribute("JallaRel.Odac.OraAQ")]
  public partial class TOraQueue : System.ComponentModel.Component, IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e {
    /// <summary>
    /// Bit tested against the component state to tell design time from run time.
    /// SetAsyncNotification and Dispose skip all subscription work while it is set, and Init
    /// records it in FDesignCreate. For example, a state value of 17 has the bit set and a value of
    /// 1 does not.
    /// </summary>
    private const int DesigningStateBit = 16;
    
    /// <summary>
    /// Acts only when the session really changes. It drops the free notification on the old session
    /// and asks for one on the new session, so Notification can clear the reference if that session
    /// is destroyed. The shared SQL command is pointed at the same session. FOracleVersion is reset
    /// to 0 so no number from the previous server is kept; the operations read it again through
    /// CheckOracleVersion.
    /// </summary>
    internal void SetSession(TOraSession Value) {
      if ( !Object.Equals((Value), (FSession))) {
        if ( !Object.Equals(FSession, null)) {
          FSession.RemoveFreeNotification(this);
        }
        FSession = Value;
        if ( !Object.Equals(FSession, null)) {
          FSession.FreeNotification(this);
        }
        FSQL.Session = Value;
        FOracleVersion = 0;
      }
    }
    
    /// <summary>
    /// Returns the cached payload type name and queries the data dictionary only while the cache is
    /// empty. A queue table of type RAW caches the text RAW. An OBJECT queue table caches its
    /// object type name. Any other type, or no matching queue, raises an exception, and the cache
    /// stays empty so the next call queries again.
    /// </summary>
    internal string GetPayloadTypeName() {
      string result = default;
      TOraQuery Q = default;
      int P = 0;
      string O = "";
      string S = "";
      if (string.IsNullOrEmpty(FPayloadTypeName)) {
        // Pos is 1-based and returns 0 when there is no dot. For "scott.my_q", P is 6, so
        // Substring(0, P - 1) gives "scott" and Substring(P) gives "my_q", and both are
        // upper-cased to SCOTT and MY_Q. Only the first dot splits the name.
        P = Borland.Delphi.Units.System.Pos(".", FQueueName);
        if (P > 0) {
          S = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(FQueueName.Substring(0, P - 1));
          O = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(FQueueName.Substring(P));
        } else {
          // An unqualified queue name takes its owner from the schema of UsedConnection, which can
          // be the default session when no session is assigned.
          S = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(TOraUtils.GetCachedSchema(TOraUtils.ej.nq, UsedConnection()));
          O = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(FQueueName);
        }
        // A separate ownerless query does the lookup, so the parameters of the shared FSQL are not
        // disturbed. The finally block frees it even when the lookup raises.
        Q = new TOraQuery(null);
        try {
          Q.Session = FSession;
          // The inner select finds the queue table that holds the queue, and the outer select
          // reads that table's payload kind and object type. :owner appears twice in the text but
          // is bound once by name.
          Q.SQL.Text = "SELECT type, object_type FROM sys.all_queue_tables\r\nWHERE owner = :owner AND queue" +
              "_table = (\r\n  SELECT queue_table FROM sys.all_queues\r\n  WHERE owner = :owner" +
              " AND name = :queue_name)";
          Q.ParamByName("OWNER").AsString = S;
          Q.ParamByName("QUEUE_NAME").AsString = O;
          Q.Open();
          // No row means the owner and queue pair is not visible to the session. The message is
          // formatted with both upper-cased parts, so the user sees the names exactly as they were
          // searched.
          if (Q.IsEmpty()) {
            throw Borland.Vcl.ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.__nd4cd7ea24a2e75b168225417(typeof(Exception).TypeHandle), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SQueueNotFound"), new object[] {
                        S,
                        O});
          }
          string TypeStr = Q.FieldByName("TYPE").AsString;
          // The comparison is exact and case-sensitive against the dictionary value, and it only
          // distinguishes RAW and OBJECT.
          if (TypeStr == "RAW") {
            FPayloadTypeName = "RAW";
          } else if (TypeStr == "OBJECT") {
            FPayloadTypeName = Q.FieldByName("OBJECT_TYPE").AsString;
          } else {
            throw Borland.Vcl.ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.__nd4cd7ea24a2e75b168225417(typeof(Exception).TypeHandle), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SUnknownPayloadType"), new object[] {
                        TypeStr});
          }
        } finally {
          Q.Free();
        }
      }
      // When the cache was already filled, including through the PayloadTypeName setter, no query
      // runs and the stored text is returned unchanged.
      result = FPayloadTypeName;
      return result;
    }
    
    /// <summary>
    /// Changing the queue name clears the cached payload type name, array type name and type
    /// object, because all are looked up from the queue.
    /// </summary>
    internal void SetQueueName([In] string Value) {
      FQueueName = Value;
      FPayloadTypeName = "";
      FPayloadArrayTypeName = "";
      FPayloadOraType = null;
      // While notification is on, toggling the property off and on unregisters the subscription
      // for the old queue name and registers one for the new name. This works because
      // SetAsyncNotification acts only on a change of value. At design time both assignments only
      // flip the flag.
      if (FAsyncNotification) {
        this.AsyncNotification = false;
        this.AsyncNotification = true;
      }
    }
    
    /// <summary>
    /// Assign copies the values into the instance the component already owns. The field keeps
    /// pointing at its own object, and later changes to Value do not reach it. The two setters
    /// below follow the same rule.
    /// </summary>
    internal void SetEnqueueMessageProperties(TQueueMessageProperties Value) {
      FEnqueueMessageProperties.Assign(Value);
    }
    
    internal void SetEnqueueOptions(TEnqueueOptions Value) {
      FEnqueueOptions.Assign(Value);
    }
    
    internal void SetDequeueOptions(TDequeueOptions Value) {
      FDequeueOptions.Assign(Value);
    }
    
    /// <summary>
    /// At run time it acts only on a real transition: false to true registers, true to false
    /// unregisters, and repeating the same value does nothing. The flag is stored after the OCI
    /// work, so if RegisterSubscription raises, FAsyncNotification keeps its old value. At design
    /// time only the flag changes.
    /// </summary>
    internal void SetAsyncNotification(bool Value) {
      if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & DesigningStateBit) == 0) {
        if (!FAsyncNotification && Value) {
          RegisterSubscription();
        } else if (FAsyncNotification && !Value) {
          UnregisterSubscription();
        }
      }
      FAsyncNotification = Value;
    }
    
    /// <summary>
    /// Allocates one GC handle for this component on first use and returns the same value
    /// afterwards. RegisterSubscription hands it to OCI as the subscription context, and
    /// CallbackSubscription posts it as the first message parameter, so both refer to the same
    /// handle.
    /// </summary>
    internal IntPtr GetGCHandle() {
      IntPtr result = default;
      if (FGCHandle == IntPtr.Zero) {
        FGCHandle = MemUtils.AllocGCHandle(this, false);
      }
      result = FGCHandle;
      return result;
    }
    
    /// <summary>
    /// Creates the helpers every operation shares. A single TOraSQL is reused by replacing its text
    /// and parameters. Autocommit is on, and parameter checking is off because parameters are
    /// created by hand after each text is built rather than derived from the text. FDesignCreate
    /// records whether the component began in design state; Loaded clears it.
    /// </summary>
    protected internal void Init() {
      FSQL = new TOraSQL(this);
      FSQL.AutoCommit = true;
      FSQL.ParamCheck = false;
      FEnqueueMessageProperties = new TQueueMessageProperties(this);
      FEnqueueOptions = new TEnqueueOptions();
      FDequeueOptions = new TDequeueOptions();
      FDesignCreate = ((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & DesigningStateBit) != 0;
    }
    
    /// <summary>
    /// Copying to another TOraQueue goes through the target's public properties, so its setters
    /// run. Options are copied with Assign, the queue name clears the target's cached type data,
    /// and AsyncNotification may register a subscription on the target. Session is copied before
    /// QueueName and AsyncNotification, so such a registration uses the copied session. Any other
    /// destination falls back to the base persistent handling.
    /// </summary>
    protected internal virtual void AssignTo(System.MarshalByRefObject Dest) {
      if (Dest is TOraQueue) {
        (Dest as TOraQueue).Session = this.Session;
        (Dest as TOraQueue).QueueName = this.QueueName;
        (Dest as TOraQueue).EnqueueMessageProperties = this.EnqueueMessageProperties;
        (Dest as TOraQueue).EnqueueOptions = this.EnqueueOptions;
        (Dest as TOraQueue).DequeueOptions = this.DequeueOptions;
        (Dest as TOraQueue).AsyncNotification = this.AsyncNotification;
        (Dest as TOraQueue).set_OnMessage(this.get_OnMessage());
      } else {
        Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
      }
    }
    
    /// <summary>
    /// Interface entry point that forwards to the virtual method, so a subclass override is reached
    /// through the interface as well. The other explicit interface members below forward the same
    /// way.
    /// </summary>
    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest) {
      this.AssignTo(Dest);
    }
    
    /// <summary>
    /// Runs the base loading step, then clears FDesignCreate, which Init set when the component was
    /// created in design state.
    /// </summary>
    protected internal virtual void Loaded() {
      Borland.Vcl.TComponentHelper.Loaded(this);
      FDesignCreate = false;
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.Loaded() {
      this.Loaded();
    }
    
    /// <summary>
    /// When the session in use is being removed, the reference is cleared through the Session
    /// property. SetSession then drops the free notification and detaches the shared SQL command
    /// before the session object goes away. The base handling runs afterwards for every operation.
    /// </summary>
    protected internal virtual void Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation) {
      if ((Operation == Borland.Vcl.TOperation.opRemove) && Object.Equals(AComponent, Session)) {
        Session = null;
      }
      Borland.Vcl.TComponentHelper.Notification(this, AComponent, Operation);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.Notification(System.ComponentModel.Component AComponent, Borland.Vcl.TOperation Operation) {
      this.Notification(AComponent, Operation);
    }
    
    /// <summary>
    /// Resolves the session for an operation in this order: the assigned session, then the global
    /// default session when that option is enabled, otherwise null. BeginConnection turns the null
    /// case into an error before any database work starts.
    /// </summary>
    protected internal TOraSession UsedConnection() {
      TOraSession result = default;
      if ( !Object.Equals(Session, null)) {
        result = Session;
      } else if (JallaRel.Odac.Units.Ora.UseDefSession) {
        result = JallaRel.Odac.Units.Ora.DefSession;
      } else {
        result = null;
      }
      return result;
    }
    
    /// <summary>
    /// Raises a database error when no session resolves, and otherwise connects through the shared
    /// helper. Each caller here pairs it with EndConnection in a finally block, so every connect is
    /// balanced even when the operation raises.
    /// </summary>
    protected internal void BeginConnection() {
      if (Object.Equals(UsedConnection(), null)) {
        Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SSessionNotDefined"), null);
      }
      JallaRel.Dac.TDBAccessUtils.InternalConnect(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, UsedConnection());
    }
    
    protected internal void EndConnection() {
      JallaRel.Dac.TDBAccessUtils.InternalDisconnect(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, UsedConnection());
    }
    
    /// <summary>
    /// Converts the server version string of the resolved session into the number held in
    /// FOracleVersion. Later checks compare that number with the thresholds 9000, 10000 and 10200.
    /// It dereferences UsedConnection, so it must run after BeginConnection has ensured that a
    /// session exists.
    /// </summary>
    protected internal void CheckOracleVersion() {
      FOracleVersion = JallaRel.Odac.Units.OraCall.VersionStrToWord(UsedConnection().OracleVersion);
    }
    
    /// <summary>
    /// Builds the object type descriptor for object payloads once and keeps it in FPayloadOraType
    /// until the queue name changes. Reading PayloadTypeName may query the dictionary, and that
    /// also fills FPayloadTypeName, which Dequeue and DequeueArray then compare with RAW. For a RAW
    /// queue no descriptor is made and FPayloadOraType stays null.
    /// </summary>
    protected internal void CheckPayloadType() {
      if (Object.Equals(FPayloadOraType, null)) {
        string Value = PayloadTypeName;
        if (Value != "RAW") {
          if ( !Object.Equals(Units.OraObjects.ObjectTypes, null)) {
            // A type already held in the global type list for the same service context is reused,
            // and AddRef counts this component's use of it. A descriptor created below is not
            // AddRef'd here. Dispose frees the one held in FPayloadOraType.
            FPayloadOraType = Units.OraObjects.ObjectTypes.FindType(UsedConnection().OCISvcCtx, Value) as TOraType;
          }
          if (Object.Equals(FPayloadOraType, null)) {
            FPayloadOraType = new TOraType(UsedConnection().OCISvcCtx, Value);
          } else {
            FPayloadOraType.AddRef();
          }
        }
      }
    }
    
    /// <summary>
    /// Finds, once per queue name, a collection type whose element is the payload type, because the
    /// array forms of dbms_aq take their payloads as such a collection. The name is split like a
    /// queue name: SCOTT.MSG_T searches owner SCOTT and element MSG_T, and an unqualified name uses
    /// the connection's schema. The select has no ordering, so the first row returned is used when
    /// several types match.
    /// </summary>
    protected internal void CheckPayloadArrayType() {
      if (string.IsNullOrEmpty(FPayloadArrayTypeName)) {
        TOraQuery Q = default;
        int P = Borland.Delphi.Units.System.Pos(".", PayloadTypeName);
        string Owner = "";
        string TypeName = "";
        if (P > 0) {
          Owner = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(PayloadTypeName.Substring(0, P - 1));
          TypeName = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(PayloadTypeName.Substring(P));
        } else {
          Owner = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(TOraUtils.GetCachedSchema(TOraUtils.ej.nq, UsedConnection()));
          TypeName = JallaRel.Dac.Units.MemUtils.AnsiUpperCase(PayloadTypeName);
        }
        Q = new TOraQuery(null);
        try {
          Q.Session = FSession;
          Q.SQL.Text = "SELECT type_name, owner FROM all_coll_types\r\nWHERE elem_type_name = :elem_type_" +
              "name AND elem_type_owner = :owner";
          Q.ParamByName("OWNER").AsString = Owner;
          Q.ParamByName("ELEM_TYPE_NAME").AsString = TypeName;
          Q.Open();
          // No collection type over the payload type means the array operations cannot run. The
          // error names the owner and element type that were searched.
          if (Q.IsEmpty()) {
            throw Borland.Vcl.ExceptionHelper.CreateFmt(Borland.Delphi.Units.System.__nd4cd7ea24a2e75b168225417(typeof(Exception).TypeHandle), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SPayloadArrayTypeNotFound"), new object[] {
                        Owner,
                        TypeName});
          }
          // The result is stored quoted, for example "SCOTT"."MSG_ARR", so EnqueueArray and
          // DequeueArray can paste it directly into their PL/SQL declarations.
          FPayloadArrayTypeName = "\"" + Q.FieldByName("OWNER").AsString + "\".\"" + Q.FieldByName("TYPE_NAME").AsString + "\"";
        } finally {
          Q.Free();
        }
      }
    }
    
    /// <summary>
    /// Creates the hidden window that CallbackSubscription posts to, and only when none exists yet.
    /// The window class is reused when a class of that name is already registered with the same
    /// procedure. If the procedure differs, the class is unregistered and registered again from
    /// WndClass. The procedure pointer is then also set on the new window.
    /// </summary>
    protected internal void AllocWnd() {
      if (hWindow == 0) {
        Units.OraAQ.WndClass.hInstance = Borland.Vcl.Units.WinUtils.HInstance();
        Borland.Vcl.TWndClassInfo ClassInfo;
        bool WindowClass = (int)Borland.Vcl.Units.Windows.GetClassInfo(Borland.Vcl.Units.WinUtils.HInstance(), Units.OraAQ.WndClass.lpszClassName, out ClassInfo) != 0;
        // WndClass is marshalled into a temporary unmanaged buffer only to read the pointer-sized
        // value at byte offset 4, the window procedure as native code sees it. The buffer is freed
        // in the finally block.
        IntPtr P = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Borland.Vcl.tagWNDCLASS)));
        IntPtr WndProc;
        try {
          Marshal.StructureToPtr(Units.OraAQ.WndClass, P, false);
          WndProc = Marshal.ReadIntPtr(P, 4);
        } finally {
          Marshal.FreeHGlobal(P);
        }
        if ( !WindowClass || (ClassInfo.lpfnWndProc != WndProc)) {
          if (WindowClass) {
            Borland.Vcl.Units.Windows.UnregisterClass(Units.OraAQ.WndClass.lpszClassName, Borland.Vcl.Units.WinUtils.HInstance());
          }
          hWindow = Borland.Vcl.Units.Windows.RegisterClass(ref Units.OraAQ.WndClass);
        }
        hWindow = Borland.Vcl.Units.Windows.CreateWindowEx(128, Units.OraAQ.WndClass.lpszClassName, "", 2147483648u, 0, 0, 0, 0, 0, 0, Borland.Vcl.Units.WinUtils.HInstance(), IntPtr.Zero);
        if (hWindow <= 0) {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 2108);
        }
        Borland.Vcl.Units.Windows.SetWindowLong(hWindow, -4, WndProc.ToInt32());
      }
    }
    
    /// <summary>
    /// Registers an OCI subscription for QueueName. It refuses when the possible call styles are
    /// exactly OCI80. It also refuses when only one of FOracleVersion and OCIVersion is at least
    /// 10000: 10200 with 9200 fails, while 10200 with 11000 and 9200 with 9000 pass. The whole
    /// registration runs between BeginConnection and EndConnection.
    /// </summary>
    protected internal void RegisterSubscription() {
      BeginConnection();
      IntPtr SubscrHp = IntPtr.Zero;
      try {
        if (JallaRel.Odac.Units.OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80) {
          JallaRel.Odac.Units.OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SSubscriptionNotSupportedWithDirect"));
        }
        CheckOracleVersion();
        if (((FOracleVersion >= 10000) && (OraCall.OCIVersion < 10000)) || ((FOracleVersion < 10000) && (OraCall.OCIVersion >= 10000))) {
          JallaRel.Odac.Units.OraError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SSubscriptionOracleVersion"));
        }
        // The new handle receives the queue name, a namespace value, the callback pointer and this
        // component's GC handle as context. It is kept in hOCISubscription only after registration
        // succeeds. On any failure the catch frees it and rethrows, so no partly set up handle is
        // kept.
        Units.OraCall.Check(Units.OraCall.OCIHandleAlloc(Units.OraCall.hOCIEnv, ref SubscrHp, 13, 0, IntPtr.Zero), IntPtr.Zero);
        try {
          Units.OraCall.Check(Units.OraCall.OCIAttrSet3(SubscrHp, 13, QueueName, (uint)(QueueName?.Length ?? 0), 94, Units.OraCall.hOCIError), IntPtr.Zero);
          int SubscrNamespace = 1;
          Units.OraCall.Check(Units.OraCall.OCIAttrSet2(SubscrHp, 13, ref SubscrNamespace, 4, 98, Units.OraCall.hOCIError), IntPtr.Zero);
          Units.OraCall.Check(Units.OraCall.OCIAttrSet1(SubscrHp, 13, Units.OraAQ.OCICallbackSubscriptionPtr, 0, 95, Units.OraCall.hOCIError), IntPtr.Zero);
          Units.OraCall.Check(Units.OraCall.OCIAttrSet1(SubscrHp, 13, GCHandle, 0, 96, Units.OraCall.hOCIError), IntPtr.Zero);
          // The window is created before registering because the callback posts to hWindow and
          // needs a target.
          if (hWindow == 0) {
            AllocWnd();
          }
          Units.OraCall.Check(Units.OraCall.OCISubscriptionRegister(UsedConnection().OCISvcCtx, ref SubscrHp, 1, Units.OraCall.hOCIError, 0), IntPtr.Zero);
        } catch {
          Units.OraCall.OCIHandleFree(SubscrHp, 13);
          throw;
        }
        hOCISubscription = SubscrHp;
      } finally {
        EndConnection();
      }
    }
    
    /// <summary>
    /// Does nothing when no subscription handle is held, so a second call, or a call after a failed
    /// registration, has no effect. On success the handle is freed and zeroed. If unregistering
    /// raises, the handle is neither freed nor cleared.
    /// </summary>
    protected internal void UnregisterSubscription() {
      if (hOCISubscription != IntPtr.Zero) {
        BeginConnection();
        try {
          Units.OraCall.Check(Units.OraCall.OCISubscriptionUnRegister(UsedConnection().OCISvcCtx, hOCISubscription, Units.OraCall.hOCIError, 0), IntPtr.Zero);
          Units.OraCall.OCIHandleFree(hOCISubscription, 13);
          hOCISubscription = IntPtr.Zero;
        } finally {
          EndConnection();
        }
      }
    }
    
    /// <summary>
    /// Takes a notification descriptor and fills a new TQueueMessage from it. It reads the message
    /// id, then the message properties descriptor, then each property in turn, including the sender
    /// agent's descriptor. The payload arguments are not read here. When an OnMessage handler is
    /// set, the message is posted to the hidden window; without one it is not posted.
    /// </summary>
    protected internal unsafe int CallbackSubscription(IntPtr pCtx, IntPtr pSubscrHp, IntPtr pPayload, uint iPayloadLen, IntPtr pDescriptor, uint iMode) {
      int result = default;
      int Value = 0;
      TQueueMessage Msg = new TQueueMessage();
      int I = default;
      int L = default;
      // pVal is a four-byte cell that receives the length of each raw or text attribute. Value
      // receives either a number or, for raw and text attributes, a pointer held as an int.
      IntPtr pVal = Marshal.AllocHGlobal(4);
      try {
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pDescriptor, 64, ref Value, pVal, 71, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        Msg.FMessageId = "";
        // Copies L bytes, starting four bytes into the buffer that Value points at, as two hex
        // digits per byte. A 16-byte id gives 32 characters, and an L of 0 leaves the id empty.
        for (I = 4; I <= L + 3; I++) {
          Msg.FMessageId = Msg.FMessageId + Borland.Vcl.Units.SysUtils.IntToHex(Marshal.ReadByte((IntPtr)Value, I), 2);
        }
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pDescriptor, 64, ref Value, IntPtr.Zero, 72, Units.OraCall.hOCIError), IntPtr.Zero);
        IntPtr pProps = (IntPtr)Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 55, Units.OraCall.hOCIError), IntPtr.Zero);
        Msg.MessageProperties.Priority = Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 56, Units.OraCall.hOCIError), IntPtr.Zero);
        Msg.MessageProperties.Delay = Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 57, Units.OraCall.hOCIError), IntPtr.Zero);
        Msg.MessageProperties.Expiration = Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, pVal, 58, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        // Text attributes are copied only when their length is positive. An empty correlation
        // leaves the new message's default instead of creating an empty string from a pointer.
        if ((L > 0)) {
          Msg.MessageProperties.Correlation = Marshal.PtrToStringAnsi((IntPtr)Value, L);
        }
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 59, Units.OraCall.hOCIError), IntPtr.Zero);
        Msg.MessageProperties.FAttempts = Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, pVal, 61, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        if ((L > 0)) {
          Msg.MessageProperties.ExceptionQueue = Marshal.PtrToStringAnsi((IntPtr)Value, L);
        }
        // The OCIDate is read field by field at fixed byte offsets: a 16-bit year, then single
        // bytes for month, day, hour, minute and second. The unmanaged buffer is freed before the
        // values are used.
        IntPtr pDate = Marshal.AllocHGlobal(sizeof(OCIDate));
        short year;
        byte month, day, hour, min, sec;
        try {
          Units.OraCall.Check(Units.OraCall.OCIAttrGet1(pProps, 59, pDate, IntPtr.Zero, 62, Units.OraCall.hOCIError), IntPtr.Zero);
          year = Marshal.ReadInt16(pDate, 0);
          month = Marshal.ReadByte(pDate, 2);
          day = Marshal.ReadByte(pDate, 3);
          hour = Marshal.ReadByte(pDate, 4);
          min = Marshal.ReadByte(pDate, 5);
          sec = Marshal.ReadByte(pDate, 6);
        } finally {
          Marshal.FreeHGlobal(pDate);
        }
        Borland.Delphi.TDateTime D = Borland.Vcl.Units.SysUtils.EncodeDate((ushort)year, month, day);
        Borland.Delphi.TDateTime T = Borland.Vcl.Units.SysUtils.EncodeTime(hour, min, sec, 0);
        // TDateTime holds days in the whole part and the time of day as a fraction whose distance
        // from zero grows with the time. For days before its zero point the time is therefore
        // subtracted: day -2 at 06:00 gives -2.25, and day 3 at 06:00 gives 3.25.
        if (D < (Borland.Delphi.TDateTime)0) {
          Msg.MessageProperties.FEnqueueTime = (Borland.Delphi.TDateTime)(D - T);
        } else {
          Msg.MessageProperties.FEnqueueTime = (Borland.Delphi.TDateTime)(D + T);
        }
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 63, Units.OraCall.hOCIError), IntPtr.Zero);
        // The numbers 0 to 3 map to ready, waiting, processed and expired. Any other number leaves
        // FState unchanged here, whereas the dequeue paths call the assertion helper for it.
        switch (Value) {
          case 0:
          Msg.MessageProperties.FState = TQueueMessageState.qmsReady;
          break;
          case 1:
          Msg.MessageProperties.FState = TQueueMessageState.qmsWaiting;
          break;
          case 2:
          Msg.MessageProperties.FState = TQueueMessageState.qmsProcessed;
          break;
          case 3:
          Msg.MessageProperties.FState = TQueueMessageState.qmsExpired;
          break;
        }
        // The sender is a separate agent descriptor. Only its name and address are read, and the
        // protocol is set to 0.
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 68, Units.OraCall.hOCIError), IntPtr.Zero);
        IntPtr pAgent = (IntPtr)Value;
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pAgent, 60, ref Value, pVal, 64, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        if ((L > 0)) {
          Msg.MessageProperties.SenderId.Name = Marshal.PtrToStringAnsi((IntPtr)Value, L);
        }
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pAgent, 60, ref Value, pVal, 65, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        if ((L > 0)) {
          Msg.MessageProperties.SenderId.Address = Marshal.PtrToStringAnsi((IntPtr)Value, L);
        }
        Msg.MessageProperties.SenderId.Protocol = 0;
        // The original message id is rendered the same way as the message id above, L bytes from
        // offset 4 as hex pairs.
        Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, pVal, 69, Units.OraCall.hOCIError), IntPtr.Zero);
        L = Marshal.ReadInt32(pVal);
        Msg.MessageProperties.OriginalMessageId = "";
        for (I = 4; I <= L + 3; I++) {
          Msg.MessageProperties.OriginalMessageId = Msg.MessageProperties.OriginalMessageId + Borland.Vcl.Units.SysUtils.IntToHex(Marshal.ReadByte((IntPtr)Value, I), 2);
        }
        // The transaction group is read only when FOracleVersion is at least 10000, and the
        // delivery mode only from 10200. Below those values the message keeps its defaults, and a
        // delivery mode number other than 1 or 2 is ignored.
        if (FOracleVersion >= 10000) {
          Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, pVal, 365, Units.OraCall.hOCIError), IntPtr.Zero);
          L = Marshal.ReadInt32(pVal);
          if ((L > 0)) {
            Msg.MessageProperties.FTransactionGroup = Marshal.PtrToStringAnsi((IntPtr)Value, L);
          }
        }
        if (FOracleVersion >= 10200) {
          Units.OraCall.Check(Units.OraCall.OCIAttrGet2(pProps, 59, ref Value, IntPtr.Zero, 407, Units.OraCall.hOCIError), IntPtr.Zero);
          switch (Value) {
            case 1:
            Msg.MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
            break;
            case 2:
            Msg.MessageProperties.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
            break;
          }
        }
      } finally {
        Marshal.FreeHGlobal(pVal);
      }
      // The message is posted rather than handled inside the callback. The window receives this
      // component's GC handle and a fresh GC handle for the message.
      if ( !Object.Equals(FOnMessage, null)) {
        Borland.Vcl.Units.Windows.PostMessage(hWindow, 1030, GCHandle, MemUtils.AllocGCHandle(Msg, false));
      }
      result = -24200;
      return result;
    }
    
    /// <summary>
    /// Reading the property allocates the handle on first use through GetGCHandle.
    /// </summary>
    protected internal IntPtr GCHandle{
      get {
        IntPtr result = GetGCHandle();
        return result;
      }
      
    }
    
    /// <summary>
    /// Base component creation runs before Init, so the component state that Init reads for the
    /// designing bit has already been set up.
    /// </summary>
    public TOraQueue(System.ComponentModel.Component AOwner) {
      Borland.Vcl.TComponentHelper.Create(this, AOwner);
      Init();
    }
    
    /// <summary>
    /// Session is assigned before QueueName. A new component has AsyncNotification off, so neither
    /// setter registers a subscription at this point.
    /// </summary>
    public TOraQueue(System.ComponentModel.Component AOwner, TOraSession Session, [In] string QueueName) {
      Borland.Vcl.TComponentHelper.Create(this, AOwner);
      Init();
      this.Session = Session;
      this.QueueName = QueueName;
    }
    
    /// <summary>
    /// Guarded by Disposed_, so a second call does nothing. At run time an active subscription is
    /// unregistered first; then the hidden window is destroyed, and the owned option objects and
    /// payload type are freed before base disposal. If unregistering raises, the remaining cleanup
    /// is skipped and Disposed_ stays false.
    /// </summary>
    public virtual void Dispose() {
      if ( !Disposed_) {
        if ((((int)Borland.Vcl.TComponentHelper.get_ComponentState(this) & DesigningStateBit) == 0) && FAsyncNotification) {
          UnregisterSubscription();
        }
        if (hWindow != 0) {
          Borland.Vcl.Units.Windows.DestroyWindow(hWindow);
        }
        FEnqueueMessageProperties.Free();
        FEnqueueOptions.Free();
        FDequeueOptions.Free();
        (FPayloadOraType).Free();
        base.Dispose();
        Disposed_ = true;
      }
    }
    
    /// <summary>
    /// Wraps a string payload in a temporary TQueueMessage, using the component's
    /// EnqueueMessageProperties when none are passed. The wrapper is freed after the message-level
    /// Enqueue returns or raises. Null options are resolved by that overload.
    /// </summary>
    public string Enqueue([In] string Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TEnqueueOptions EnqueueOptions) {
      string result = default;
      if (Object.Equals(MessageProperties, null)) {
        MessageProperties = FEnqueueMessageProperties;
      }
      TQueueMessage Msg = new TQueueMessage(Payload, MessageProperties);
      try {
        result = Enqueue(Msg, EnqueueOptions);
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// Same wrapping as the string form, for a byte-array payload.
    /// </summary>
    public string Enqueue([In] byte[] Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TEnqueueOptions EnqueueOptions) {
      string result = default;
      if (Object.Equals(MessageProperties, null)) {
        MessageProperties = FEnqueueMessageProperties;
      }
      TQueueMessage Msg = new TQueueMessage(Payload, MessageProperties);
      try {
        result = Enqueue(Msg, EnqueueOptions);
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// Same wrapping for an object payload, which the message-level Enqueue binds as an ADT
    /// parameter.
    /// </summary>
    public string Enqueue(TOraObject Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TEnqueueOptions EnqueueOptions) {
      string result = default;
      if (Object.Equals(MessageProperties, null)) {
        MessageProperties = FEnqueueMessageProperties;
      }
      TQueueMessage Msg = new TQueueMessage(Payload, MessageProperties);
      try {
        result = Enqueue(Msg, EnqueueOptions);
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// Builds one PL/SQL block around dbms_aq.enqueue in the shared FSQL, creates the matching
    /// parameters by name, executes it and returns the :msgid output. The text and the parameter
    /// list follow the same tests: version thresholds, a non-empty sender id and the recipient
    /// count. That keeps every placeholder matched by exactly one parameter. Null options fall back
    /// to the component's EnqueueOptions.
    /// </summary>
    public string Enqueue(TQueueMessage Message, [DefaultParameterValue(null)] TEnqueueOptions EnqueueOptions) {
      string result = null;
      if (Object.Equals(EnqueueOptions, null)) {
        EnqueueOptions = FEnqueueOptions;
      }
      BeginConnection();
      try {
        CheckOracleVersion();
        FSQL.SQL.Text = "DECLARE\r\n  enqueue_options dbms_aq.enqueue_options_t;\r\n  message_prope" +
            "rties dbms_aq.message_properties_t;\r\n";
        // The recipient list variable is declared only when there are recipients, matching the
        // assignment to message_properties.recipient_list that is added further down under the
        // same test.
        if ((Message.MessageProperties.RecipientList.Count > 0)) {
          FSQL.SQL.Add("  recipient_list dbms_aq.aq$_recipient_list_t;");
        }
        FSQL.SQL.Add("BEGIN\r\n  enqueue_options.visibility         := :visibility;\r\n  enqueue_optio" +
            "ns.relative_msgid     := :relative_msgid;\r\n  enqueue_options.sequence_deviation :=" +
            " :sequence_deviation;");
        // The transformation option is written only for version 9000 and up, and delivery_mode
        // only for 10200 and up. The parameter creation below uses the same thresholds.
        if (FOracleVersion >= 9000) {
          FSQL.SQL.Add("  enqueue_options.transformation     := :transformation;");
        }
        if (FOracleVersion >= 10200) {
          FSQL.SQL.Add("  enqueue_options.delivery_mode      := :delivery_mode;");
        }
        // Recipients get placeholders numbered from 1. Two recipients produce :recipient_name1,
        // :recipient_address1, :recipient_name2 and :recipient_address2, which the later loop
        // binds in the same order.
        for (int i = 0; i < Message.MessageProperties.RecipientList.Count; i++) {
          FSQL.SQL.Add("  recipient_list(" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ") := sys.aq$_agent(:recipient_name" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ", :recipient_address" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ", 0);");
        }
        FSQL.SQL.Add("  message_properties.priority        := :priority;\r\n  message_properties.delay" +
            "           := :delay;\r\n  message_properties.expiration      := :expiration;\r\n " +
            " message_properties.correlation     := :correlation;\r\n  message_properties.excep" +
            "tion_queue := :exception_queue;\r\n  message_properties.original_msgid  := :origina" +
            "l_msgid;");
        if (FOracleVersion >= 10200) {
          FSQL.SQL.Add("  message_properties.delivery_mode   := :mes_delivery_mode;");
        }
        // sender_id is assigned only when the name or the address is non-empty, so an empty sender
        // leaves the PL/SQL default. The parameters are created under the identical test.
        if (!string.IsNullOrEmpty(Message.MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(Message.MessageProperties.SenderId.Address)) {
          FSQL.SQL.Add("  message_properties.sender_id       := sys.aq$_agent(:sender_id_name, :sen" +
              "der_id_address, 0);");
        }
        if ((Message.MessageProperties.RecipientList.Count > 0)) {
          FSQL.SQL.Add("  message_properties.recipient_list  := recipient_list;");
        }
        FSQL.SQL.Add("  dbms_aq.enqueue(:queue_name, enqueue_options, message_properties, :paylo" +
            "ad, :msgid);\r\nEND;");
        TOraParams Prm = FSQL.Params;
        // Params is cleared because FSQL is shared. Parameters from an earlier enqueue, dequeue or
        // listen would otherwise remain, since parameter checking is off and nothing rebuilds them
        // from the text.
        Prm.Clear();
        int Value;
        // Visibility becomes the number bound to :visibility: on-commit gives 2 and immediate
        // gives 1. Any other value goes to the assertion helper and the method returns with a null
        // result.
        switch (EnqueueOptions.Visibility) {
          case TQueueVisibility.qvOnCommit:
          Value = 2;
          break;
          case TQueueVisibility.qvImmediate:
          Value = 1;
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 956);
          return result;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "VISIBILITY", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RELATIVE_MSGID", Borland.Vcl.TParamType.ptInput).AsString = EnqueueOptions.RelativeMessageId;
        // For qsdNone no number is chosen here. Value still holds the visibility number, but it is
        // not used because the parameter is bound as NULL below.
        switch (EnqueueOptions.SequenceDeviation) {
          case TQueueSequenceDeviation.qsdBefore:
          Value = 2;
          break;
          case TQueueSequenceDeviation.qsdTop:
          Value = 3;
          break;
          case TQueueSequenceDeviation.qsdNone:
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 969);
          return result;
        }
        JallaRel.Dac.TDAParam SequenceParam = Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "SEQUENCE_DEVIATION", Borland.Vcl.TParamType.ptInput);
        if (EnqueueOptions.SequenceDeviation != TQueueSequenceDeviation.qsdNone) {
          SequenceParam.AsInteger = Value;
        } else {
          SequenceParam.Value = Borland.Vcl.Units.Variants.Null();
        }
        if (FOracleVersion >= 9000) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSFORMATION", Borland.Vcl.TParamType.ptInput).AsString = EnqueueOptions.Transformation;
        }
        if (FOracleVersion >= 10200) {
          // The enqueue option accepts only persistent (1) or buffered (2). Unlike dequeue,
          // persistent-or-buffered is routed to the assertion helper.
          switch (EnqueueOptions.DeliveryMode) {
            case TQueueDeliveryMode.qdmPersistent:
            Value = 1;
            break;
            case TQueueDeliveryMode.qdmBuffered:
            Value = 2;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 987);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "PRIORITY", Borland.Vcl.TParamType.ptInput).AsInteger = Message.MessageProperties.Priority;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELAY", Borland.Vcl.TParamType.ptInput).AsInteger = Message.MessageProperties.Delay;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "EXPIRATION", Borland.Vcl.TParamType.ptInput).AsInteger = Message.MessageProperties.Expiration;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION", Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.Correlation;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "EXCEPTION_QUEUE", Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.ExceptionQueue;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "ORIGINAL_MSGID", Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.OriginalMessageId;
        if (FOracleVersion >= 10200) {
          switch (Message.MessageProperties.DeliveryMode) {
            case TQueueDeliveryMode.qdmPersistent:
            Value = 1;
            break;
            case TQueueDeliveryMode.qdmBuffered:
            Value = 2;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1006);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "MES_DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        }
        if (!string.IsNullOrEmpty(Message.MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(Message.MessageProperties.SenderId.Address)) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_NAME", Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.SenderId.Name;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_ADDRESS", Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.SenderId.Address;
        }
        for (int i = 0; i < Message.MessageProperties.RecipientList.Count; i++) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RECIPIENT_NAME" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1), Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.RecipientList[i].Name;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RECIPIENT_ADDRESS" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1), Borland.Vcl.TParamType.ptInput).AsString = Message.MessageProperties.RecipientList[i].Address;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "QUEUE_NAME", Borland.Vcl.TParamType.ptInput).AsString = FQueueName;
        // An object payload is bound as an ADT; otherwise the string payload is bound as variable
        // bytes. The choice depends only on whether the message holds an object, not on the
        // queue's payload type.
        if ( !Object.Equals(Message.FObjectPayload, null)) {
          (Prm.CreateParam(Borland.Vcl.TFieldType.ftADT, "PAYLOAD", Borland.Vcl.TParamType.ptInput) as TOraParam).AsObject = Message.ObjectPayload;
        } else {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftVarBytes, "PAYLOAD", Borland.Vcl.TParamType.ptInput).AsString = Message.StringPayload;
        }
        // The message id comes back through this output parameter, and it becomes the method's
        // result after Execute.
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "MSGID", Borland.Vcl.TParamType.ptOutput);
        FSQL.Execute();
        result = FSQL.ParamByName("MSGID").AsString;
      } finally {
        EndConnection();
      }
      return result;
    }
    
    /// <summary>
    /// Dequeues into a temporary message and returns its string payload. Properties are copied into
    /// the caller's object only when one is given. The temporary message is freed whether or not
    /// the dequeue raises.
    /// </summary>
    public string Dequeue(out string Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TDequeueOptions DequeueOptions) {
      string result = default;
      TQueueMessage Msg = new TQueueMessage();
      try {
        result = Dequeue(Msg, DequeueOptions);
        Payload = Msg.StringPayload;
        if ( !Object.Equals(MessageProperties, null)) {
          MessageProperties.Assign(Msg.MessageProperties);
        }
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// Same as the string form, but it hands back the message's raw byte payload.
    /// </summary>
    public string Dequeue(out byte[] Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TDequeueOptions DequeueOptions) {
      string result = default;
      TQueueMessage Msg = new TQueueMessage();
      try {
        result = Dequeue(Msg, DequeueOptions);
        Payload = Msg.RawPayload;
        if ( !Object.Equals(MessageProperties, null)) {
          MessageProperties.Assign(Msg.MessageProperties);
        }
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// The caller's object is given to the message constructor, and no payload is returned
    /// separately. Only the id and, if requested, the properties come back.
    /// </summary>
    public string Dequeue(TOraObject Payload, [DefaultParameterValue(null)] TQueueMessageProperties MessageProperties, [DefaultParameterValue(null)] TDequeueOptions DequeueOptions) {
      string result = default;
      TQueueMessage Msg = new TQueueMessage(Payload, null);
      try {
        result = Dequeue(Msg, DequeueOptions);
        if ( !Object.Equals(MessageProperties, null)) {
          MessageProperties.Assign(Msg.MessageProperties);
        }
      } finally {
        Msg.Free();
      }
      return result;
    }
    
    /// <summary>
    /// Builds a block that sets the dequeue options, calls dbms_aq.dequeue and copies each message
    /// property into an output bind. After execution it writes the id, payload and properties back
    /// into Message. Null options fall back to the component's DequeueOptions. CheckPayloadType
    /// runs before the parameters are made, so FPayloadTypeName and FPayloadOraType are ready when
    /// the payload binding is chosen.
    /// </summary>
    public string Dequeue(TQueueMessage Message, [DefaultParameterValue(null)] TDequeueOptions DequeueOptions) {
      string result = null;
      if (Object.Equals(DequeueOptions, null)) {
        DequeueOptions = FDequeueOptions;
      }
      BeginConnection();
      try {
        CheckOracleVersion();
        FSQL.SQL.Text = "DECLARE\r\n  dequeue_options dbms_aq.dequeue_options_t;\r\n  message_proper" +
            "ties dbms_aq.message_properties_t;\r\nBEGIN\r\n  dequeue_options.consumer_name    " +
            "  := :consumer_name;\r\n  dequeue_options.dequeue_mode       := :dequeue_mode;\r\n " +
            " dequeue_options.navigation         := :navigation;\r\n  dequeue_options.visibility  " +
            "       := :visibility;\r\n  dequeue_options.wait               := :wait;\r\n  dequ" +
            "eue_options.msgid              := :opt_msgid;\r\n  dequeue_options.correlation    " +
            "    := :correlation;";
        // deq_condition and transformation are set only for version 9000 and up, and delivery_mode
        // only for 10200 and up. The input parameters below mirror these tests.
        if (FOracleVersion >= 9000) {
          FSQL.SQL.Add("  dequeue_options.deq_condition      := :deq_condition;\r\n  dequeue_option" +
              "s.transformation     := :transformation;");
        }
        if (FOracleVersion >= 10200) {
          FSQL.SQL.Add("  dequeue_options.delivery_mode      := :delivery_mode;");
        }
        FSQL.SQL.Add("  dbms_aq.dequeue(:queue_name, dequeue_options, message_properties, :paylo" +
            "ad, :msgid);\r\n  :priority          := message_properties.priority;\r\n  :delay   " +
            "          := message_properties.delay;\r\n  :expiration        := message_properties" +
            ".expiration;\r\n  :correlation       := message_properties.correlation;\r\n  :attemp" +
            "ts          := message_properties.attempts;\r\n  :exception_queue   := message_prop" +
            "erties.exception_queue;\r\n  :enqueue_time      := message_properties.enqueue_time;\r" +
            "\n  :state             := message_properties.state;\r\n  :sender_id_name    := messa" +
            "ge_properties.sender_id.name;\r\n  :sender_id_address := message_properties.sender_" +
            "id.address;\r\n  :original_msgid    := message_properties.original_msgid;");
        // The transaction group output exists only from 10000 and the message delivery mode only
        // from 10200. The same thresholds guard the output parameters and the read-back.
        if (FOracleVersion >= 10000) {
          FSQL.SQL.Add("  :transaction_group := message_properties.transaction_group;");
        }
        if (FOracleVersion >= 10200) {
          FSQL.SQL.Add("  :mes_delivery_mode := message_properties.delivery_mode;");
        }
        FSQL.SQL.Add("END;");
        CheckPayloadType();
        TOraParams Prm = FSQL.Params;
        Prm.Clear();
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CONSUMER_NAME", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.ConsumerName;
        int Value;
        // Mapping for the dequeue mode: browse 1, locked 2, remove 3, remove-no-data 4. Navigation
        // next message 3, next transaction 2, first message 1. The multi-group navigation values
        // are accepted only by DequeueArray; here they reach the assertion helper.
        switch (DequeueOptions.DequeueMode) {
          case TDequeueMode.dqmBrowse:
          Value = 1;
          break;
          case TDequeueMode.dqmLocked:
          Value = 2;
          break;
          case TDequeueMode.dqmRemove:
          Value = 3;
          break;
          case TDequeueMode.dqmRemoveNoData:
          Value = 4;
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1148);
          return result;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DEQUEUE_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        switch (DequeueOptions.Navigation) {
          case TQueueNavigation.qnNextMessage:
          Value = 3;
          break;
          case TQueueNavigation.qnNextTransaction:
          Value = 2;
          break;
          case TQueueNavigation.qnFirstMessage:
          Value = 1;
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1160);
          return result;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "NAVIGATION", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        switch (DequeueOptions.Visibility) {
          case TQueueVisibility.qvOnCommit:
          Value = 2;
          break;
          case TQueueVisibility.qvImmediate:
          Value = 1;
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1170);
          return result;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "VISIBILITY", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        // The wait timeout is bound unchanged as an integer.
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "WAIT", Borland.Vcl.TParamType.ptInput).AsInteger = DequeueOptions.WaitTimeout;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "OPT_MSGID", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.MessageId;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.Correlation;
        if (FOracleVersion >= 9000) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "DEQ_CONDITION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.DequeueCondition;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSFORMATION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.Transformation;
        }
        if (FOracleVersion >= 10200) {
          switch (DequeueOptions.DeliveryMode) {
            case TQueueDeliveryMode.qdmPersistent:
            Value = 1;
            break;
            case TQueueDeliveryMode.qdmBuffered:
            Value = 2;
            break;
            case TQueueDeliveryMode.qdmPersistentOrBuffered:
            Value = 3;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1190);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "QUEUE_NAME", Borland.Vcl.TParamType.ptInput).AsString = FQueueName;
        // A RAW queue binds a byte output. An object queue first gives the message's object the
        // cached type descriptor and then binds that object as the ADT output.
        if (FPayloadTypeName == "RAW") {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftVarBytes, "PAYLOAD", Borland.Vcl.TParamType.ptOutput);
        } else {
          Message.ObjectPayload.ObjectType = FPayloadOraType;
          (Prm.CreateParam(Borland.Vcl.TFieldType.ftADT, "PAYLOAD", Borland.Vcl.TParamType.ptOutput) as TOraParam).AsObject = Message.ObjectPayload;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "MSGID", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "PRIORITY", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELAY", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "EXPIRATION", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "ATTEMPTS", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "EXCEPTION_QUEUE", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftDateTime, "ENQUEUE_TIME", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "STATE", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "ORIGINAL_MSGID", Borland.Vcl.TParamType.ptOutput);
        if (FOracleVersion >= 10000) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSACTION_GROUP", Borland.Vcl.TParamType.ptOutput);
        }
        if (FOracleVersion >= 10200) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "MES_DELIVERY_MODE", Borland.Vcl.TParamType.ptOutput);
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_NAME", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_ADDRESS", Borland.Vcl.TParamType.ptOutput);
        FSQL.Execute();
        result = FSQL.ParamByName("MSGID").AsString;
        Message.FMessageId = result;
        // A RAW payload is copied back as a string. For an object payload, the parameter's object
        // link is cleared so that the shared FSQL no longer refers to the message's object when it
        // is next reused.
        if (FPayloadTypeName == "RAW") {
          Message.StringPayload = FSQL.ParamByName("PAYLOAD").AsString;
        } else {
          FSQL.ParamByName("PAYLOAD").AsObject = null;
        }
        TQueueMessageProperties TmpProps = Message.MessageProperties;
        // The recipient list is cleared because the block does not return recipients. A reused
        // message would otherwise keep the list from its enqueue.
        TmpProps.RecipientList.Clear();
        TmpProps.FAttempts = FSQL.ParamByName("ATTEMPTS").AsInteger;
        TmpProps.FEnqueueTime = ((Borland.Vcl.TParam)FSQL.ParamByName("ENQUEUE_TIME")).AsDateTime;
        // A state number outside 0 to 3 goes to the assertion helper and returns early. By then
        // the id is already stored in Message, and the finally block still ends the connection.
        switch (FSQL.ParamByName("STATE").AsInteger) {
          case 0:
          TmpProps.FState = TQueueMessageState.qmsReady;
          break;
          case 1:
          TmpProps.FState = TQueueMessageState.qmsWaiting;
          break;
          case 2:
          TmpProps.FState = TQueueMessageState.qmsProcessed;
          break;
          case 3:
          TmpProps.FState = TQueueMessageState.qmsExpired;
          break;
          default:
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1247);
          return result;
        }
        TmpProps.Priority = FSQL.ParamByName("PRIORITY").AsInteger;
        TmpProps.Delay = FSQL.ParamByName("DELAY").AsInteger;
        TmpProps.Expiration = FSQL.ParamByName("EXPIRATION").AsInteger;
        TmpProps.Correlation = FSQL.ParamByName("CORRELATION").AsString;
        TmpProps.ExceptionQueue = FSQL.ParamByName("EXCEPTION_QUEUE").AsString;
        TmpProps.SenderId.Name = FSQL.ParamByName("SENDER_ID_NAME").AsString;
        TmpProps.SenderId.Address = FSQL.ParamByName("SENDER_ID_ADDRESS").AsString;
        TmpProps.SenderId.Protocol = 0;
        TmpProps.OriginalMessageId = FSQL.ParamByName("ORIGINAL_MSGID").AsString;
        // Below 10000 the transaction group is set empty rather than left over from an earlier
        // use. Likewise, the delivery mode becomes persistent below 10200.
        if (FOracleVersion >= 10000) {
          TmpProps.FTransactionGroup = FSQL.ParamByName("TRANSACTION_GROUP").AsString;
        } else {
          TmpProps.FTransactionGroup = "";
        }
        if (FOracleVersion >= 10200) {
          switch (FSQL.ParamByName("MES_DELIVERY_MODE").AsInteger) {
            case 1:
            TmpProps.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
            break;
            case 2:
            TmpProps.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1270);
            return result;
          }
        } else {
          TmpProps.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
        }
      } finally {
        EndConnection();
      }
      return result;
    }
    
    /// <summary>
    /// Sends every message in one dbms_aq.enqueue_array call and returns their ids in order. A null
    /// or empty array returns null without touching the database. The property array and the
    /// payload collection are extended to the message count and filled per element from numbered
    /// placeholders, and each returned id is copied to its own output.
    /// </summary>
    public string[] EnqueueArray([In] TQueueMessage[] MessageArray, [DefaultParameterValue(null)] TEnqueueOptions EnqueueOptions) {
      string[] result = null;
      if (Object.Equals(EnqueueOptions, null)) {
        EnqueueOptions = FEnqueueOptions;
      }
      int MessageCount = (MessageArray != null) ? MessageArray.Length : 0;
      if (MessageCount != 0) {
        BeginConnection();
        try {
          CheckOracleVersion();
          // Versions below 10200 are rejected before any text is built, so the later 10200 checks
          // in this method always pass.
          if (FOracleVersion < 10200) {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SEnqueueArrayNotSupported"));
          }
          // Must run before the text is built, because FPayloadArrayTypeName is pasted into the
          // payload collection declaration.
          CheckPayloadArrayType();
          FSQL.SQL.Text = "DECLARE\r\n  enqueue_options dbms_aq.enqueue_options_t;\r\n  message_proper" +
              "ties dbms_aq.message_properties_array_t := dbms_aq.message_properties_array_t();" +
              "\r\n  payloads " + FPayloadArrayTypeName + " := " + FPayloadArrayTypeName + "();\r\n" +
              "  msgids dbms_aq.msgid_array_t;\r\n" +
              "BEGIN\r\n" +
              "  message_properties.extend(" + Borland.Vcl.Units.SysUtils.IntToStr(MessageCount) + ");\r\n" +
              "  payloads.extend(" + Borland.Vcl.Units.SysUtils.IntToStr(MessageCount) + ");\r\n" +
              "  enqueue_options.visibility         := :visibility;\r\n" +
              "  enqueue_options.relative_msgid     := :relative_msgid;\r\n" +
              "  enqueue_options.sequence_deviation := :sequence_deviation;\r\n" +
              "  enqueue_options.transformation     := :transformation;";
          if (FOracleVersion >= 10200) {
            FSQL.SQL.Add("  enqueue_options.delivery_mode      := :delivery_mode;");
          }
          // Placeholders carry the 1-based message number. Message 2 uses :priority2, :payload2
          // and so on. Recipient placeholders carry the recipient number and then the message
          // number, so the first recipient of message 3 is :recipient_name1_3.
          for (int i = 0; i < MessageCount; i++) {
            string s = Borland.Vcl.Units.SysUtils.IntToStr(i + 1);
            FSQL.SQL.Add("  message_properties(" + s + ").priority        := :priority" + s + ";\r\n" +
                "  message_properties(" + s + ").delay           := :delay" + s + ";\r\n" +
                "  message_properties(" + s + ").expiration      := :expiration" + s + ";\r\n" +
                "  message_properties(" + s + ").correlation     := :correlation" + s + ";\r\n" +
                "  message_properties(" + s + ").exception_queue := :exception_queue" + s + ";\r\n" +
                "  message_properties(" + s + ").original_msgid  := :original_msgid" + s + ";");
            if (FOracleVersion >= 10200) {
              FSQL.SQL.Add("  message_properties(" + s + ").delivery_mode   := :mes_delivery_mode" + s + ";");
            }
            if (!string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Address)) {
              FSQL.SQL.Add("  message_properties(" + s + ").sender_id       := sys.aq$_agent(:sender_id_name" + s + ", :sender_id_address" + s + ", 0);");
            }
            for (int j = 0; j < MessageArray[i].MessageProperties.RecipientList.Count; j++) {
              FSQL.SQL.Add("  message_properties(" + s + ").recipient_list(" + Borland.Vcl.Units.SysUtils.IntToStr(j + 1) + ") := sys.aq$_agent(:recipient_name" + Borland.Vcl.Units.SysUtils.IntToStr(j + 1) + "_" + s + ", :recipient_address" + Borland.Vcl.Units.SysUtils.IntToStr(j + 1) + "_" + s + ", 0);");
            }
            FSQL.SQL.Add("  payloads(" + s + ") := :payload" + s + ";");
          }
          // The count is written into the text as a literal, so the block text changes with the
          // number of messages. The function result is captured in :result.
          FSQL.SQL.Add("  :result := dbms_aq.enqueue_array(:queue_name, enqueue_options, " + Borland.Vcl.Units.SysUtils.IntToStr(MessageCount) + ", message_properties, payloads, msgids);");
          for (int i = 0; i < MessageCount; i++) {
            FSQL.SQL.Add("  :msgid" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + " := msgids(" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ");");
          }
          FSQL.SQL.Add("END;");
          TOraParams Prm = FSQL.Params;
          Prm.Clear();
          int Value;
          switch (EnqueueOptions.Visibility) {
            case TQueueVisibility.qvOnCommit:
            Value = 2;
            break;
            case TQueueVisibility.qvImmediate:
            Value = 1;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1363);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "VISIBILITY", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RELATIVE_MSGID", Borland.Vcl.TParamType.ptInput).AsString = EnqueueOptions.RelativeMessageId;
          switch (EnqueueOptions.SequenceDeviation) {
            case TQueueSequenceDeviation.qsdBefore:
            Value = 2;
            break;
            case TQueueSequenceDeviation.qsdTop:
            Value = 3;
            break;
            case TQueueSequenceDeviation.qsdNone:
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1376);
            return result;
          }
          JallaRel.Dac.TDAParam SequenceParam = Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "SEQUENCE_DEVIATION", Borland.Vcl.TParamType.ptInput);
          if (EnqueueOptions.SequenceDeviation != TQueueSequenceDeviation.qsdNone) {
            SequenceParam.AsInteger = Value;
          } else {
            SequenceParam.Value = Borland.Vcl.Units.Variants.Null();
          }
          // The transformation is bound without a version check because the text for this method
          // always includes it.
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSFORMATION", Borland.Vcl.TParamType.ptInput).AsString = EnqueueOptions.Transformation;
          if (FOracleVersion >= 10200) {
            switch (EnqueueOptions.DeliveryMode) {
              case TQueueDeliveryMode.qdmPersistent:
              Value = 1;
              break;
              case TQueueDeliveryMode.qdmBuffered:
              Value = 2;
              break;
              default:
              Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1393);
              return result;
            }
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          }
          for (int i = 0; i < MessageCount; i++) {
            string s = Borland.Vcl.Units.SysUtils.IntToStr(i + 1);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "PRIORITY" + s, Borland.Vcl.TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Priority;
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELAY" + s, Borland.Vcl.TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Delay;
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "EXPIRATION" + s, Borland.Vcl.TParamType.ptInput).AsInteger = MessageArray[i].MessageProperties.Expiration;
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.Correlation;
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "EXCEPTION_QUEUE" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.ExceptionQueue;
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "ORIGINAL_MSGID" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.OriginalMessageId;
            if (FOracleVersion >= 10200) {
              switch (MessageArray[i].MessageProperties.DeliveryMode) {
                case TQueueDeliveryMode.qdmPersistent:
                Value = 1;
                break;
                case TQueueDeliveryMode.qdmBuffered:
                Value = 2;
                break;
                default:
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1415);
                return result;
              }
              Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "MES_DELIVERY_MODE" + s, Borland.Vcl.TParamType.ptInput).AsInteger = Value;
            }
            if (!string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Name) || !string.IsNullOrEmpty(MessageArray[i].MessageProperties.SenderId.Address)) {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_NAME" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.SenderId.Name;
              Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_ADDRESS" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.SenderId.Address;
            }
            for (int j = 0; j < MessageArray[i].MessageProperties.RecipientList.Count; j++) {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RECIPIENT_NAME" + Borland.Vcl.Units.SysUtils.IntToStr(j + 1) + "_" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.RecipientList[j].Name;
              Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "RECIPIENT_ADDRESS" + Borland.Vcl.Units.SysUtils.IntToStr(j + 1) + "_" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].MessageProperties.RecipientList[j].Address;
            }
            // The payload binding is chosen per message. An object payload binds as ADT and any
            // other message binds its string payload as bytes, in the same way as the single
            // enqueue.
            if ( !Object.Equals(MessageArray[i].FObjectPayload, null)) {
              (Prm.CreateParam(Borland.Vcl.TFieldType.ftADT, "PAYLOAD" + s, Borland.Vcl.TParamType.ptInput) as TOraParam).AsObject = MessageArray[i].ObjectPayload;
            } else {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftVarBytes, "PAYLOAD" + s, Borland.Vcl.TParamType.ptInput).AsString = MessageArray[i].StringPayload;
            }
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "MSGID" + s, Borland.Vcl.TParamType.ptOutput);
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "QUEUE_NAME", Borland.Vcl.TParamType.ptInput).AsString = FQueueName;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "RESULT", Borland.Vcl.TParamType.ptOutput);
          FSQL.Execute();
          // A count different from MessageCount raises before any id is read, so a partial call
          // assigns no ids to the messages.
          if (FSQL.ParamByName("RESULT").AsInteger != MessageCount) {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SMessagesNotEnqueued"));
          }
          result = new string[MessageCount];
          for (int i = 0; i < MessageCount; i++) {
            result[i] = FSQL.ParamByName("MSGID" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1)).AsString;
            MessageArray[i].FMessageId = result[i];
          }
        } finally {
          EndConnection();
        }
      }
      return result;
    }
    
    /// <summary>
    /// Dequeues up to the array's length in one dbms_aq.dequeue_array call. DequeuedSize is 0
    /// unless the call executes; it then holds the count returned, and only that many leading
    /// messages are filled, in order. With 5 slots and 2 messages, slots 1 and 2 are filled and 2
    /// ids are returned. Options default to the component's DequeueOptions.
    /// </summary>
    public string[] DequeueArray([In] TQueueMessage[] MessageArray, out int DequeuedSize, [DefaultParameterValue(null)] TDequeueOptions DequeueOptions) {
      string[] result = null;
      DequeuedSize = 0;
      if (Object.Equals(DequeueOptions, null)) {
        DequeueOptions = FDequeueOptions;
      }
      int MessageCount = (MessageArray != null) ? MessageArray.Length : 0;
      if (MessageCount != 0) {
        BeginConnection();
        try {
          CheckOracleVersion();
          if (FOracleVersion < 10200) {
            throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Units.OraConsts), "JallaRel.Odac.OraConsts:SEnqueueArrayNotSupported"));
          }
          // The payload type drives the per-slot output binding, and the array type supplies the
          // payload collection declaration. Both are needed before the text and parameters are
          // built.
          CheckPayloadType();
          CheckPayloadArrayType();
          FSQL.SQL.Text = "DECLARE\r\n  dequeue_options dbms_aq.dequeue_options_t;\r\n  message_proper" +
              "ties dbms_aq.message_properties_array_t;\r\n  payloads " +
              FPayloadArrayTypeName + ";\r\n" +
              "  msgids dbms_aq.msgid_array_t;\r\n" +
              "BEGIN\r\n" +
              "  dequeue_options.consumer_name      := :consumer_name;\r\n" +
              "  dequeue_options.dequeue_mode       := :dequeue_mode;\r\n" +
              "  dequeue_options.navigation         := :navigation;\r\n" +
              "  dequeue_options.visibility         := :visibility;\r\n" +
              "  dequeue_options.wait               := :wait;\r\n" +
              "  dequeue_options.correlation        := :correlation;\r\n" +
              "  dequeue_options.deq_condition      := :deq_condition;\r\n" +
              "  dequeue_options.transformation     := :transformation;";
          if (FOracleVersion >= 10200) {
            FSQL.SQL.Add("  dequeue_options.delivery_mode      := :delivery_mode;");
          }
          FSQL.SQL.Add("  :result := dbms_aq.dequeue_array(:queue_name, dequeue_options, " + Borland.Vcl.Units.SysUtils.IntToStr(MessageCount) + ", message_properties, payloads, msgids);");
          for (int i = 0; i < MessageCount; i++) {
            string s = Borland.Vcl.Units.SysUtils.IntToStr(i + 1);
            // Each slot's outputs are assigned only when its number is within :result. For a later
            // slot the payload is set to NULL and the other outputs are left unassigned.
            FSQL.SQL.Add("  IF " + s + " <= :result THEN\r\n" +
                "  :priority" + s + "          := message_properties(" + s + ").priority;\r\n" +
                "  :delay" + s + "             := message_properties(" + s + ").delay;\r\n" +
                "  :expiration" + s + "        := message_properties(" + s + ").expiration;\r\n" +
                "  :correlation" + s + "       := message_properties(" + s + ").correlation;\r\n" +
                "  :attempts" + s + "          := message_properties(" + s + ").attempts;\r\n" +
                "  :exception_queue" + s + "   := message_properties(" + s + ").exception_queue;\r\n" +
                "  :enqueue_time" + s + "      := message_properties(" + s + ").enqueue_time;\r\n" +
                "  :state" + s + "             := message_properties(" + s + ").state;\r\n" +
                "  :sender_id_name" + s + "    := message_properties(" + s + ").sender_id.name;\r\n" +
                "  :sender_id_address" + s + " := message_properties(" + s + ").sender_id.address;\r\n" +
                "  :original_msgid" + s + "    := message_properties(" + s + ").original_msgid;");
            if (FOracleVersion >= 10000) {
              FSQL.SQL.Add("  :transaction_group" + s + " := message_properties(" + s + ").transaction_group;");
            }
            if (FOracleVersion >= 10200) {
              FSQL.SQL.Add("  :mes_delivery_mode" + s + " := message_properties(" + s + ").delivery_mode;");
            }
            FSQL.SQL.Add("  :payload" + s + " := payloads(" + s + ");\r\n" +
                "  :msgid" + s + " := msgids(" + s + ");\r\n" +
                "  ELSE\r\n" +
                "  :payload" + s + " := NULL;\r\n" +
                "  END IF;");
          }
          FSQL.SQL.Add("END;");
          TOraParams Prm = FSQL.Params;
          Prm.Clear();
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CONSUMER_NAME", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.ConsumerName;
          int Value;
          switch (DequeueOptions.DequeueMode) {
            case TDequeueMode.dqmBrowse:
            Value = 1;
            break;
            case TDequeueMode.dqmLocked:
            Value = 2;
            break;
            case TDequeueMode.dqmRemove:
            Value = 3;
            break;
            case TDequeueMode.dqmRemoveNoData:
            Value = 4;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1550);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DEQUEUE_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          // Unlike the single dequeue, this mapping also accepts the multi-group navigation
          // values: first message multi-group 4 and next message multi-group 5.
          switch (DequeueOptions.Navigation) {
            case TQueueNavigation.qnNextMessage:
            Value = 3;
            break;
            case TQueueNavigation.qnNextTransaction:
            Value = 2;
            break;
            case TQueueNavigation.qnFirstMessage:
            Value = 1;
            break;
            case TQueueNavigation.qnFirstMessageMultiGroup:
            Value = 4;
            break;
            case TQueueNavigation.qnNextMessageMultiGroup:
            Value = 5;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1566);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "NAVIGATION", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          switch (DequeueOptions.Visibility) {
            case TQueueVisibility.qvOnCommit:
            Value = 2;
            break;
            case TQueueVisibility.qvImmediate:
            Value = 1;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1576);
            return result;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "VISIBILITY", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "WAIT", Borland.Vcl.TParamType.ptInput).AsInteger = DequeueOptions.WaitTimeout;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.Correlation;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "DEQ_CONDITION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.DequeueCondition;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSFORMATION", Borland.Vcl.TParamType.ptInput).AsString = DequeueOptions.Transformation;
          if (FOracleVersion >= 10200) {
            switch (DequeueOptions.DeliveryMode) {
              case TQueueDeliveryMode.qdmPersistent:
              Value = 1;
              break;
              case TQueueDeliveryMode.qdmBuffered:
              Value = 2;
              break;
              case TQueueDeliveryMode.qdmPersistentOrBuffered:
              Value = 3;
              break;
              default:
              Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1593);
              return result;
            }
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "QUEUE_NAME", Borland.Vcl.TParamType.ptInput).AsString = FQueueName;
          for (int i = 0; i < MessageCount; i++) {
            string s = Borland.Vcl.Units.SysUtils.IntToStr(i + 1);
            // Output payloads are bound for every slot, including those the call may leave empty.
            // For object queues, each slot's object first receives the cached type descriptor.
            if (FPayloadTypeName == "RAW") {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftVarBytes, "PAYLOAD" + s, Borland.Vcl.TParamType.ptOutput);
            } else {
              MessageArray[i].ObjectPayload.ObjectType = FPayloadOraType;
              (Prm.CreateParam(Borland.Vcl.TFieldType.ftADT, "PAYLOAD" + s, Borland.Vcl.TParamType.ptOutput) as TOraParam).AsObject = MessageArray[i].ObjectPayload;
            }
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "MSGID" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "PRIORITY" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "DELAY" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "EXPIRATION" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "CORRELATION" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "ATTEMPTS" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "EXCEPTION_QUEUE" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftDateTime, "ENQUEUE_TIME" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "STATE" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "ORIGINAL_MSGID" + s, Borland.Vcl.TParamType.ptOutput);
            if (FOracleVersion >= 10000) {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "TRANSACTION_GROUP" + s, Borland.Vcl.TParamType.ptOutput);
            }
            if (FOracleVersion >= 10200) {
              Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "MES_DELIVERY_MODE" + s, Borland.Vcl.TParamType.ptOutput);
            }
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_NAME" + s, Borland.Vcl.TParamType.ptOutput);
            Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "SENDER_ID_ADDRESS" + s, Borland.Vcl.TParamType.ptOutput);
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "RESULT", Borland.Vcl.TParamType.ptOutput);
          FSQL.Execute();
          DequeuedSize = FSQL.ParamByName("RESULT").AsInteger;
          // A negative count yields an empty array, and the read-back loop then does not run.
          result = new string[(DequeuedSize > 0) ? DequeuedSize : 0];
          for (int i = 0; i < DequeuedSize; i++) {
            string s = Borland.Vcl.Units.SysUtils.IntToStr(i + 1);
            result[i] = FSQL.ParamByName("MSGID" + s).AsString;
            MessageArray[i].FMessageId = result[i];
            // A RAW payload is copied per slot. For objects, the parameter link is cleared in the
            // same way as in the single dequeue.
            if (FPayloadTypeName == "RAW") {
              MessageArray[i].StringPayload = FSQL.ParamByName("PAYLOAD" + s).AsString;
            } else {
              FSQL.ParamByName("PAYLOAD" + s).AsObject = null;
            }
            TQueueMessageProperties TmpProps = MessageArray[i].MessageProperties;
            TmpProps.RecipientList.Clear();
            TmpProps.FAttempts = FSQL.ParamByName("ATTEMPTS" + s).AsInteger;
            TmpProps.FEnqueueTime = ((Borland.Vcl.TParam)FSQL.ParamByName("ENQUEUE_TIME" + s)).AsDateTime;
            switch (FSQL.ParamByName("STATE" + s).AsInteger) {
              case 0:
              TmpProps.FState = TQueueMessageState.qmsReady;
              break;
              case 1:
              TmpProps.FState = TQueueMessageState.qmsWaiting;
              break;
              case 2:
              TmpProps.FState = TQueueMessageState.qmsProcessed;
              break;
              case 3:
              TmpProps.FState = TQueueMessageState.qmsExpired;
              break;
              default:
              Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1663);
              return result;
            }
            TmpProps.Priority = FSQL.ParamByName("PRIORITY" + s).AsInteger;
            TmpProps.Delay = FSQL.ParamByName("DELAY" + s).AsInteger;
            TmpProps.Expiration = FSQL.ParamByName("EXPIRATION" + s).AsInteger;
            TmpProps.Correlation = FSQL.ParamByName("CORRELATION" + s).AsString;
            TmpProps.ExceptionQueue = FSQL.ParamByName("EXCEPTION_QUEUE" + s).AsString;
            TmpProps.SenderId.Name = FSQL.ParamByName("SENDER_ID_NAME" + s).AsString;
            TmpProps.SenderId.Address = FSQL.ParamByName("SENDER_ID_ADDRESS" + s).AsString;
            TmpProps.SenderId.Protocol = 0;
            TmpProps.OriginalMessageId = FSQL.ParamByName("ORIGINAL_MSGID" + s).AsString;
            if (FOracleVersion >= 10000) {
              TmpProps.FTransactionGroup = FSQL.ParamByName("TRANSACTION_GROUP" + s).AsString;
            } else {
              TmpProps.FTransactionGroup = "";
            }
            if (FOracleVersion >= 10200) {
              switch (FSQL.ParamByName("MES_DELIVERY_MODE" + s).AsInteger) {
                case 1:
                TmpProps.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
                break;
                case 2:
                TmpProps.DeliveryMode = TQueueDeliveryMode.qdmBuffered;
                break;
                default:
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1686);
                return result;
              }
            } else {
              TmpProps.DeliveryMode = TQueueDeliveryMode.qdmPersistent;
            }
          }
        } finally {
          EndConnection();
        }
      }
      return result;
    }
    
    /// <summary>
    /// Listens with the persistent-or-buffered mode and discards the delivery mode of the message
    /// found. WaitTimeout is passed on unchanged.
    /// </summary>
    public void Listen(TQueueAgents Agents, TQueueAgent Agent, [DefaultParameterValue(-1)] int WaitTimeout) {
      TQueueDeliveryMode MsgMode = default;
      this.Listen(Agents, TQueueDeliveryMode.qdmPersistentOrBuffered, Agent, ref MsgMode, WaitTimeout);
    }
    
    /// <summary>
    /// Builds an agent list from Agents, calls dbms_aq.listen and writes the name and address of
    /// the agent that has a message into Agent, with the protocol set to 0. From 10200 the listen
    /// delivery mode is passed and the found message's mode is returned. Below that the mode
    /// argument is ignored and MessageDeliveryMode becomes persistent.
    /// </summary>
    public void Listen(TQueueAgents Agents, TQueueDeliveryMode ListDeliveryMode, TQueueAgent Agent, ref TQueueDeliveryMode MessageDeliveryMode, [DefaultParameterValue(-1)] int WaitTimeout) {
      BeginConnection();
      try {
        CheckOracleVersion();
        FSQL.SQL.Text = "DECLARE\r\n  agent_list dbms_aq.aq$_agent_list_t;\r\n  agent      sys.aq$_agent;" +
            "\r\nBEGIN";
        for (int i = 0; i < Agents.Count; i++) {
          // Input names carry a number, for example :agent_name1. That keeps them apart from the
          // unnumbered outputs :agent_name and :agent_address that receive the result.
          FSQL.SQL.Add("  agent_list(" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ") := sys.aq$_agent(:agent_name" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ", :agent_address" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1) + ", null);");
        }
        if (FOracleVersion >= 10200) {
          FSQL.SQL.Add("  dbms_aq.listen(agent_list, :wait, :listen_delivery_mode, agent, :messag" +
              "e_delivery_mode);");
        } else {
          FSQL.SQL.Add("  dbms_aq.listen(agent_list, :wait, agent);");
        }
        FSQL.SQL.Add("  :agent_name    := agent.name;\r\n  :agent_address := agent.address;\r" +
            "\nEND;");
        TOraParams Prm = FSQL.Params;
        Prm.Clear();
        for (int i = 0; i < Agents.Count; i++) {
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "AGENT_NAME" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1), Borland.Vcl.TParamType.ptInput).AsString = Agents[i].Name;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "AGENT_ADDRESS" + Borland.Vcl.Units.SysUtils.IntToStr(i + 1), Borland.Vcl.TParamType.ptInput).AsString = Agents[i].Address;
        }
        Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "WAIT", Borland.Vcl.TParamType.ptInput).AsInteger = WaitTimeout;
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "AGENT_NAME", Borland.Vcl.TParamType.ptOutput);
        Prm.CreateParam(Borland.Vcl.TFieldType.ftString, "AGENT_ADDRESS", Borland.Vcl.TParamType.ptOutput);
        if (FOracleVersion >= 10200) {
          int Value;
          switch (ListDeliveryMode) {
            case TQueueDeliveryMode.qdmPersistent:
            Value = 1;
            break;
            case TQueueDeliveryMode.qdmBuffered:
            Value = 2;
            break;
            case TQueueDeliveryMode.qdmPersistentOrBuffered:
            Value = 3;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1757);
            return;
          }
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "LISTEN_DELIVERY_MODE", Borland.Vcl.TParamType.ptInput).AsInteger = Value;
          Prm.CreateParam(Borland.Vcl.TFieldType.ftInteger, "MESSAGE_DELIVERY_MODE", Borland.Vcl.TParamType.ptOutput);
        }
        FSQL.Execute();
        Agent.Name = FSQL.ParamByName("AGENT_NAME").AsString;
        Agent.Address = FSQL.ParamByName("AGENT_ADDRESS").AsString;
        Agent.Protocol = 0;
        if (FOracleVersion >= 10200) {
          // A returned mode other than 1 or 2 goes to the assertion helper. By then Agent has
          // already been filled.
          switch (FSQL.ParamByName("MESSAGE_DELIVERY_MODE").AsInteger) {
            case 1:
            MessageDeliveryMode = TQueueDeliveryMode.qdmPersistent;
            break;
            case 2:
            MessageDeliveryMode = TQueueDeliveryMode.qdmBuffered;
            break;
            default:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraAQ.pas", 1778);
            return;
          }
        } else {
          MessageDeliveryMode = TQueueDeliveryMode.qdmPersistent;
        }
      } finally {
        EndConnection();
      }
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public string PayloadTypeName{
      // Reading may query the dictionary through GetPayloadTypeName. Setting stores the name
      // directly, and the lookup is then skipped, while the cached type descriptor and array type
      // name are left as they are.
      get {
        string result = GetPayloadTypeName();
        return result;
      }
      
      set {
        FPayloadTypeName = value;
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(false)]
    public string PayloadArrayTypeName{
      // Returns only the cached value, which stays empty until CheckPayloadArrayType has run or a
      // value is set. A non-empty value set here makes CheckPayloadArrayType skip its query, and
      // the text is pasted into the array PL/SQL unchanged.
      get {
        string result = FPayloadArrayTypeName;
        return result;
      }
      
      set {
        FPayloadArrayTypeName = value;
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    public TOraSession Session{
      get {
        TOraSession result = FSession;
        return result;
      }
      
      set {
        // Goes through SetSession, so free notifications move with the reference and the cached
        // version is reset.
        SetSession(value);
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    public string QueueName{
      get {
        string result = FQueueName;
        return result;
      }
      
      [param: In]
      set {
        // Goes through SetQueueName, which clears the cached payload data and, while notification
        // is on, moves the subscription to the new name.
        SetQueueName(value);
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    public TQueueMessageProperties EnqueueMessageProperties{
      // Returns the owned instance itself. Changing its fields changes the defaults used by the
      // Enqueue overloads, while assigning the property only copies values into it.
      get {
        TQueueMessageProperties result = FEnqueueMessageProperties;
        return result;
      }
      
      set {
        SetEnqueueMessageProperties(value);
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    public TEnqueueOptions EnqueueOptions{
      // Returns the owned instance that the enqueue methods fall back to when no options are
      // passed. Assigning copies values into it.
      get {
        TEnqueueOptions result = FEnqueueOptions;
        return result;
      }
      
      set {
        SetEnqueueOptions(value);
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    public TDequeueOptions DequeueOptions{
      // Returns the owned instance that the dequeue methods fall back to when no options are
      // passed. Assigning copies values into it.
      get {
        TDequeueOptions result = FDequeueOptions;
        return result;
      }
      
      set {
        SetDequeueOptions(value);
      }
      
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.DefaultValueAttribute((short)0)]
    public bool AsyncNotification{
      get {
        bool result = FAsyncNotification;
        return result;
      }
      
      // Goes through SetAsyncNotification, which registers or unregisters the subscription at run
      // time.
      set {
        SetAsyncNotification(value);
      }
      
    }
    
    /// <summary>
    /// The handler accessors are synchronized on this instance, so a read and a write of FOnMessage
    /// from different threads do not interleave.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TQueueMessageEvent get_OnMessage() {
      TQueueMessageEvent result = FOnMessage;
      return result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void set_OnMessage(TQueueMessageEvent Value) {
      FOnMessage = Value;
    }
    
    /// <summary>
    /// Holds a single handler. Adding replaces any earlier handler instead of combining them, and
    /// removing clears it only when the given delegate is the very object stored. An equal but
    /// separately created delegate leaves the handler in place.
    /// </summary>
    public event TQueueMessageEvent OnMessage{
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        set_OnMessage(value);
      }
      
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        if ((object)get_OnMessage() == (object)value) {
          set_OnMessage(null);
        }
      }
      
    }
    
    /// <summary>
    /// The name, tag and streaming members from here on hand this instance to the shared component
    /// helper and keep no state of their own in this class.
    /// </summary>
    [return: Borland.Vcl.TComponentName]
    protected internal string GetName() {
      return Borland.Vcl.TComponentHelper.GetName(this);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    [return: Borland.Vcl.TComponentName]
    public string get_Name() {
      string result = GetName();
      return result;
    }
    
    /// <summary>
    /// Virtual so a subclass can change renaming. The explicit interface member and set_Name both
    /// route through it.
    /// </summary>
    protected internal virtual void SetName([In] [Borland.Vcl.TComponentName] string NewName) {
      Borland.Vcl.TComponentHelper.SetName(this, NewName);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName) {
      this.SetName(NewName);
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Name([In] [Borland.Vcl.TComponentName] string NewName) {
      this.SetName(NewName);
    }
    
    public bool stored_Name() {
      bool result = Borland.Vcl.TComponentHelper.stored_Name(this);
      return result;
    }
    
    [return: Borland.Vcl.Variant]
    protected internal object GetTag() {
      return Borland.Vcl.TComponentHelper.GetTag(this);
    }
    
    [System.ComponentModel.BrowsableAttribute(true)]
    [Borland.Vcl.Variant]
    public object Tag{
      [return: Borland.Vcl.Variant]
      get {
        object result = GetTag();
        return result;
      }
      
      [param: Borland.Vcl.Variant]
      set {
        SetTag(value);
      }
      
    }
    
    protected internal void SetTag([Borland.Vcl.Variant] object Value) {
      Borland.Vcl.TComponentHelper.SetTag(this, Value);
    }
    
    protected internal void ChangeName([In] [Borland.Vcl.TComponentName] string NewName) {
      Borland.Vcl.TComponentHelper.ChangeName(this, NewName);
    }
    
    /// <summary>
    /// Virtual so a subclass can add its own streamed properties on top of the helper's.
    /// </summary>
    protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer) {
      Borland.Vcl.TComponentHelper.DefineProperties(this, Filer);
    }
    
    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer) {
      this.DefineProperties(Filer);
    }
    
    protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root) {
      Borland.Vcl.TComponentHelper.GetChildren(this, Proc, Root);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root) {
      this.GetChildren(Proc, Root);
    }
    
    protected internal virtual System.ComponentModel.Component GetChildOwner() {
      System.ComponentModel.Component result = Borland.Vcl.TComponentHelper.GetChildOwner(this);
      return result;
    }
    
    System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner() {
      System.ComponentModel.Component result = this.GetChildOwner();
      return result;
    }
    
    protected internal virtual System.ComponentModel.Component GetChildParent() {
      System.ComponentModel.Component result = Borland.Vcl.TComponentHelper.GetChildParent(this);
      return result;
    }
    
    System.ComponentModel.Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent() {
      System.ComponentModel.Component result = this.GetChildParent();
      return result;
    }
    
    protected internal virtual System.MarshalByRefObject GetOwner() {
      System.MarshalByRefObject result = Borland.Vcl.TComponentHelper.GetOwner(this);
      return result;
    }
    
    System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner() {
      System.MarshalByRefObject result = this.GetOwner();
      return result;
    }
    
    protected internal Borland.Vcl.TComponentSite GetSiteObject() {
      Borland.Vcl.TComponentSite result = Borland.Vcl.TComponentHelper.GetSiteObject(this);
      return result;
    }
    
    /// <summary>
    /// Hands disposal of a related component to the helper, passing the event sender and arguments
    /// through unchanged.
    /// </summary>
    protected internal void HandleDisposed(object Sender, System.EventArgs Args) {
      Borland.Vcl.TComponentHelper.HandleDisposed(this, Sender, Args);
    }
    
    protected internal virtual void PaletteCreated() {
      Borland.Vcl.TComponentHelper.PaletteCreated(this);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated() {
      this.PaletteCreated();
    }
    
    protected internal virtual void ReadState(Borland.Vcl.TReader Reader) {
      Borland.Vcl.TComponentHelper.ReadState(this, Reader);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.ReadState(Borland.Vcl.TReader Reader) {
      this.ReadState(Reader);
    }
    
    protected internal void SetAncestor(bool Value) {
      Borland.Vcl.TComponentHelper.SetAncestor(this, Value);
    }
    
    protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren) {
      Borland.Vcl.TComponentHelper.SetDesigning(this, Value, SetChildren);
    }
    
    protected internal void SetInline(bool Value) {
      Borland.Vcl.TComponentHelper.SetInline(this, Value);
    }
    
    protected internal void SetDesignInstance(bool Value) {
      Borland.Vcl.TComponentHelper.SetDesignInstance(this, Value);
    }
    
    protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order) {
      Borland.Vcl.TComponentHelper.SetChildOrder(this, Child, Order);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(System.ComponentModel.Component Child, int Order) {
      this.SetChildOrder(Child, Order);
    }
    
    protected internal virtual void Updating() {
      Borland.Vcl.TComponentHelper.Updating(this);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.Updating() {
      this.Updating();
    }
    
    protected internal virtual void Updated() {
      Borland.Vcl.TComponentHelper.Updated(this);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.Updated() {
      this.Updated();
    }
    
    protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [In] string CurName, [In] string NewName) {
      Borland.Vcl.TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName) {
      this.ValidateRename(AComponent, CurName, NewName);
    }
    
    protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.ValidateContainer(this, AComponent);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(System.ComponentModel.Component AComponent) {
      this.ValidateContainer(AComponent);
    }
    
    protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.ValidateInsert(this, AComponent);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(System.ComponentModel.Component AComponent) {
      this.ValidateInsert(AComponent);
    }
    
    protected internal virtual void WriteState(Borland.Vcl.TWriter Writer) {
      Borland.Vcl.TComponentHelper.WriteState(this, Writer);
    }
    
    void Borland.Vcl.__n540d45434920155a96117943.WriteState(Borland.Vcl.TWriter Writer) {
      this.WriteState(Writer);
    }
    
    public void DestroyComponents() {
      Borland.Vcl.TComponentHelper.DestroyComponents(this);
    }
    
    public void Destroying() {
      Borland.Vcl.TComponentHelper.Destroying(this);
    }
    
    public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action) {
      bool result = Borland.Vcl.TComponentHelper.ExecuteAction(this, Action);
      return result;
    }
    
    public System.ComponentModel.Component FindComponent([In] string AName) {
      System.ComponentModel.Component result = Borland.Vcl.TComponentHelper.FindComponent(this, AName);
      return result;
    }
    
    /// <summary>
    /// Lets another component ask to be told when this queue is freed. SetSession makes the same
    /// request of the session, which is how Notification learns that the session is going away.
    /// </summary>
    public void FreeNotification(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.FreeNotification(this, AComponent);
    }
    
    public void RemoveFreeNotification(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.RemoveFreeNotification(this, AComponent);
    }
    
    public Borland.Vcl.TComponentEnumerator GetEnumerator() {
      Borland.Vcl.TComponentEnumerator result = Borland.Vcl.TComponentHelper.GetEnumerator(this);
      return result;
    }
    
    public virtual System.ComponentModel.Component GetParentComponent() {
      System.ComponentModel.Component result = Borland.Vcl.TComponentHelper.GetParentComponent(this);
      return result;
    }
    
    public virtual string GetNamePath() {
      string result = Borland.Vcl.TComponentHelper.GetNamePath(this);
      return result;
    }
    
    public virtual bool HasParent() {
      bool result = Borland.Vcl.TComponentHelper.HasParent(this);
      return result;
    }
    
    public void InsertComponent(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.InsertComponent(this, AComponent);
    }
    
    public void RemoveComponent(System.ComponentModel.Component AComponent) {
      Borland.Vcl.TComponentHelper.RemoveComponent(this, AComponent);
    }
    
    public virtual void SetParentComponent(System.ComponentModel.Component Value) {
      Borland.Vcl.TComponentHelper.SetParentComponent(this, Value);
    }
    
    public void SetSubComponent(bool IsSubComponent) {
      Borland.Vcl.TComponentHelper.SetSubComponent(this, IsSubComponent);
    }
    
    public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action) {
      bool result = Borland.Vcl.TComponentHelper.UpdateAction(this, Action);
      return result;
    }
    
    public bool IsImplementorOf([In] [Borland.Delphi.IInterface] object I) {
      bool result = Borland.Vcl.TComponentHelper.IsImplementorOf(this, I);
      return result;
    }
    
    public bool ReferenceInterface([In] [Borland.Delphi.IInterface] object I, Borland.Vcl.TOperation Operation) {
      bool result = Borland.Vcl.TComponentHelper.ReferenceInterface(this, I, Operation);
      return result;
    }
    
    public static void ChangeComponentName(System.ComponentModel.Component Instance, [In] string NewName) {
      Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
    }
    
    public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent) {
      Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
    }
    
    /// <summary>
    /// Copying from a source goes through the persistent helper; copying to another queue is
    /// handled by AssignTo.
    /// </summary>
    public virtual void Assign(System.MarshalByRefObject Source) {
      Borland.Vcl.TPersistentHelper.Assign(this, Source);
    }
    
    public virtual Borland.Vcl.IDesignerNotify GetRootDesigner() {
      Borland.Vcl.IDesignerNotify result = Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
      return result;
    }
    
    /// <summary>
    /// Frees through the object helper.
    /// </summary>
    public void Free() {
      TObjectHelper.Free(this);
    }
    
    [return: TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
    public Borland.Delphi.__na21253d601aa31a4612b438b ClassType() {
      return TObjectHelper.ClassType(this);
    }
    
    /// <summary>
    /// Class-level methods take an fs instance, the nested type whose constructor records
    /// TOraQueue's type handle, and pass it to the object helper.
    /// </summary>
    [TMethodAttribute(4u)]
    public static string ClassName(fs Self) {
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethodAttribute(4u)]
    public static bool ClassNameIs(fs Self, [In] string Name) {
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethodAttribute(4u)]
    [return: TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
    public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(fs Self) {
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethodAttribute(4u)]
    public static Type ClassInfo(fs Self) {
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethodAttribute(4u)]
    public static bool InheritsFrom(fs Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass) {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethodAttribute(4u)]
    public static System.Reflection.MemberInfo MethodAddress(fs Self, [In] string AName) {
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethodAttribute(4u)]
    public static string MethodName(fs Self, System.Reflection.MemberInfo ACode) {
      return TObjectHelper.MethodName(Self, ACode);
    }
    
    public object FieldAddress([In] string AName) {
      return TObjectHelper.FieldAddress(this, AName);
    }
    
    public void Dispatch(ref object Message) {
      TObjectHelper.Dispatch(this, ref Message);
    }
    
    /// <summary>
    /// Runs the static constructor of the unit type that holds WndClass and the subscription
    /// callback pointer before TOraQueue is first used, so those statics are initialised by then.
    /// </summary>
    static TOraQueue() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraAQ).TypeHandle);
    }
    
    /// <summary>
    /// Parameterless constructor used by fs's parameterless factory method. It calls neither base
    /// component creation nor Init.
    /// </summary>
    public TOraQueue() {
    }
    
    [CLSCompliantAttribute(false)]
    [ComVisibleAttribute(false)]
    public partial class fs : Borland.Delphi.__na21253d601aa31a4612b438b {
      
      /// <summary>
      /// Records TOraQueue's type handle, so an fs instance refers to the queue type.
      /// </summary>
      public fs() {
        FInstanceTypeHandle = typeof(TOraQueue).TypeHandle;
      }
      
      /// <summary>
      /// Stores a new fs instance in oz, then runs TOraQueue's static constructor and through it
      /// the unit type's static constructor.
      /// </summary>
      static fs() {
        oz = new fs();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraQueue).TypeHandle);
      }
      
      /// <summary>
      /// Factory overloads that build a TOraQueue through the matching constructor: with an owner
      /// here, with an owner, session and queue name next, and with no arguments last.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner) {
        object result = new TOraQueue(AOwner);
        return result;
      }
      
      public virtual object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner, TOraSession Session, [In] string QueueName) {
        object result = new TOraQueue(AOwner, Session, QueueName);
        return result;
      }
      
      /// <summary>
      /// Forwards registry updates to the component helper, passing the register flag and both
      /// identifiers unchanged.
      /// </summary>
      protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID) {
        Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }
      
      public virtual object __n44d8890f883820620ec58307() {
        object result = new TOraQueue();
        return result;
      }
    }
  }
}
