/*
 * Wraps SQL Server Service Broker in a component that opens dialogs, receives queued messages and
 * tracks the conversations those messages belong to. Messages collect in the shared thread-safe
 * list FMsgs from one of two sources: a synchronous Receive that runs a generated RECEIVE
 * statement on FQuery, or a background listener thread that runs while AsyncNotification is on and
 * posts counts that become OnMessage calls. Receive exposes the head of that list as
 * CurrentMessage and binds it to a conversation. The next Receive discards that message and frees
 * its conversation if the message ended or failed the dialog. Connection is stored on FQuery,
 * BeginConnection and EndConnection bracket server work, and Start and Stop hold one connect for
 * the listener's whole lifetime.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac.Units;
using Borland.Vcl;
using JallaRel.Dac;
using Borland.Vcl.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
  [TUnitName("JallaRel.Sdac.MSServiceBroker")]
  public partial class TMSServiceBroker : Component, IDisposable, IComponentIDesignerNotify, IPersistentDesignerNotify
  {
    /// <summary>
    /// Bit masks tested against ComponentStateFlags. csReading defers AsyncNotification while
    /// properties stream in, and csDesigning and csUpdating let setters stop work instead of
    /// raising errors.
    /// </summary>
    private const int csReading = 2;
    private const int csDesigning = 16;
    private const int csUpdating = 64;

    /// <summary>
    /// Returns the component state as an integer bit set, so it can be tested with the masks above.
    /// </summary>
    private int ComponentStateFlags()
      {
        return (int)TComponentHelper.get_ComponentState(this);
      }

    /// <summary>
    /// Raises an internal consistency error that names a source line; each caller passes its own
    /// fixed number.
    /// </summary>
    private static void AssertionFailed(int Line)
      {
        throw new Exception("Assertion failure (MSServiceBroker.pas, line " + SysUtils.IntToStr(Line) + ")");
      }

    /// <summary>
    /// Casts entry Index of FConversations without a range check, so Index must be between 0 and
    /// ConversationCount-1.
    /// </summary>
    protected internal TMSConversation GetConversation(int Index)
      {
        TMSConversation _result = default(TMSConversation);
        _result = FConversations[Index] as TMSConversation;
        return _result;
      }

    protected internal int GetConversationCount()
      {
        int _result = 0;
        _result = FConversations.Count;
        return _result;
      }

    /// <summary>
    /// Compares GUIDs in a linear scan and returns the first matching index, or -1 when nothing
    /// matches. PerformMsg takes -1 as its cue to create a new conversation for the handle.
    /// </summary>
    protected internal int GetConversationIndexByHandle(Guid Handle)
      {
        int _result = -1;
        int i = 0;
        for (i = 0; i <= FConversations.Count - 1; i++)
          if (MemUtils.CompareGuid(this[i].Handle, Handle))
          {
            _result = i;
            break;
          }
        return  _result;
      }

    /// <summary>
    /// Walks from the last index down, which keeps the remaining indices valid even if freeing an
    /// entry removes it from the list. The Clear afterwards guarantees the list ends up empty.
    /// </summary>
    protected internal void EndConversations()
      {
        int i = 0;
        for (i = ConversationCount - 1; i >= 0; i--)
          this[i].Free();
        FConversations.Clear();
      }

    /// <summary>
    /// Peeks at the head of the shared message list under its lock without removing it, and returns
    /// null when the list is empty. The head is removed only by Epilogue on a later Receive.
    /// </summary>
    protected internal TMSMessage GetCurrentMessage()
      {
        TMSMessage _result = default(TMSMessage);
        TList List = FMsgs.LockList();
        try 
        {
          if (List.Count > 0)
          {
              _result = List[0] as TMSMessage;
          }
          else
            _result = null;
        }
        finally
        {
          FMsgs.UnlockList();
        }
        return _result;
      }

    /// <summary>
    /// Fills List with the first-column values of SQL, sorted when List is a TStringList. List is
    /// cleared first, so on a server whose primary version is 8 or lower it comes back empty. The
    /// finally block still frees the query and ends the connection in that case.
    /// </summary>
    protected internal void GetServiceBrockerObjNames(TStrings List, string SQL)
      {
        BeginConnection();
        List.Clear();
        TMSQuery q = null;
        try 
        {
          q = new TMSQuery(null);
          q.Connection = Connection;
          q.SQL.Text = SQL;
          if (TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, Connection).DBMSPrimaryVer <= 8)
            return;
          q.Open();
          TField fName = q.Fields[0];
          while (!q.Eof)
          {
            List.Add(fName.AsString);
            q.Next();
          }
          if (List is TStringList)
            ((TStringList)List).Sort();
        }
        finally
        {
          ((TDataSet)q).Free();
          EndConnection();
        }
      }

    /// <summary>
    /// Finds the queue bound to Service by joining sys.services to sys.service_queues, then caches
    /// the name in FQueue. SetService clears the cache. While the cached value is empty, every call
    /// queries the server again.
    /// </summary>
    protected internal string GetQueue()
    {
        string _result = "";
      if (string.IsNullOrEmpty(FQueue))
      {
        BeginConnection();
          try 
          {
            FQuery.SQL.Text = "SELECT q.name FROM sys.service_queues q, sys.services s " +
            "WHERE (s.service_queue_id = q.object_id) " +
            "AND (s.name = :ServiceName)";
            FQuery.ParamByName("ServiceName").AsString = Service;
            FQuery.Execute();
            FQueue = FQuery.Fields[0].AsString;
          }
          finally
          {
            EndConnection();
          }
      }
      _result = FQueue;
      return _result;
    }

    /// <summary>
    /// Connection is not kept in a field of its own; it is whatever connection FQuery holds. FQuery
    /// must therefore exist, and the constructor creates it.
    /// </summary>
    protected internal TMSConnection GetConnection()
    {
        TMSConnection _result = default(TMSConnection);
      if (FQuery == null)
        AssertionFailed(962);
      _result = FQuery.Connection as TMSConnection;
      return _result;
    }

    /// <summary>
    /// Switching connections first stops the listener and drops the conversations, because both are
    /// tied to the old session. The client registration then moves to the new connection, so
    /// ConnectChange is told when that connection connects or disconnects.
    /// </summary>
    protected internal void SetConnection([In] TMSConnection Value)
      {
        if (!object.Equals(Value, Connection))
          {
              Stop();
              EndConversations();
            if (Connection != default(TMSConnection))
              TDBAccessUtils.UnRegisterClient(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Connection, this);
            FQuery.Connection = Value;
            if (Value != default(TMSConnection))
              TDBAccessUtils.RegisterClient(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Value, this, new TConnectChangeEvent(this.ConnectChange));
          }
      }

    /// <summary>
    /// Compares ordinally and treats null as empty, so assigning the same name does nothing. A real
    /// change stops the listener. Open conversations are dropped at design or update time;
    /// otherwise they raise an error before FService changes.
    /// </summary>
    protected internal void SetService(string Value)
      {
        if (System.String.Compare(FService ?? "", Value ?? "", StringComparison.Ordinal) != 0)
          {
              Stop();
              if (FConversations.Count > 0)
              {
                if ((ComponentStateFlags() & (csDesigning | csUpdating)) != 0)
                  EndConversations();
                else
                  Db.DatabaseError("Cannot perform this operation with open conversations", this);
              }
            // Clearing FQueue and FReceiveSQL forces the queue lookup and the RECEIVE text to be
            // rebuilt for the new service on next use.
            FService = Value;
            FQueue = "";
            FReceiveSQL = "";
          }
      }

    /// <summary>
    /// Clearing FReceiveSQL makes the next synchronous Receive rebuild the statement with the new
    /// TOP value. A listener that is already running keeps the SQL it was started with.
    /// </summary>
    protected internal void SetFetchRows(int Value)
      {
        FFetchRows = Value;
        FReceiveSQL = "";
      }

    /// <summary>
    /// Resets the receive cache the same way SetFetchRows does. A value of -1 drops the WAITFOR
    /// wrapper in GenerateReceiveSQL.
    /// </summary>
    protected internal void SetWaitTimeout(int Value)
      {
        FWaitTimeout = Value;
        FReceiveSQL = "";
      }

    /// <summary>
    /// The handler cannot change while the listener runs. At design or update time, CheckInactive
    /// stops the listener first and then lets the change through.
    /// </summary>
    protected internal void SetOnMessage(TMSMessageEvent Value)
      {
        CheckInactive();
        FOnMessage = Value;
      }

    /// <summary>
    /// Callback registered in SetConnection. On disconnect it tears down the listener and the
    /// conversations, because neither can outlive the session.
    /// </summary>
    protected internal void ConnectChange(object Sender, bool Connecting)
      {
        if (!Connecting)
          {
            Stop();
              EndConversations();
          }
      }

    /// <summary>
    /// After streaming finishes, applies a deferred AsyncNotification=true recorded by
    /// SetAsyncNotification, so the listener starts only once Connection and Service have been
    /// loaded. At design time a failure goes to the application exception handler and is swallowed;
    /// at run time it propagates.
    /// </summary>
    protected internal virtual void Loaded()
    {
      TComponentHelper.Loaded(this);
      FDesignCreate = false;
        try 
        {
          if (FStreamedAsyncNotification)
          {
              AsyncNotification = true;
          }
        }
        catch
        {
          if ((ComponentStateFlags() & csDesigning) != 0)
          {
            Classes.ApplicationHandleException(this);
          }
          else
            throw;
        }
    }
    void IComponentIDesignerNotify.Loaded()
    {
      Loaded();
    }

    /// <summary>
    /// Copying to another broker transfers Connection, Service and the OnMessage handler only;
    /// FetchRows, WaitTimeout and AsyncNotification are not copied. Any other target falls back to
    /// the default persistent assignment.
    /// </summary>
    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      if (Dest is TMSServiceBroker)
      {
          ((TMSServiceBroker)Dest).Connection = Connection;
          ((TMSServiceBroker)Dest).Service = Service;
          ((TMSServiceBroker)Dest).set_OnMessage(get_OnMessage());
      }
      else
        TPersistentHelper.AssignTo(this, Dest);
    }
    void IPersistentDesignerNotify.AssignTo(MarshalByRefObject Dest)
    {
      AssignTo(Dest);
    }

    /// <summary>
    /// Guards settings that must not change while listening. At design or update time it stops the
    /// listener; otherwise it raises a database error.
    /// </summary>
    protected internal void CheckInactive()
      {
        if (AsyncNotification)
        {
          if ((ComponentStateFlags() & (csDesigning | csUpdating)) != 0)
            Stop();
          else
            Db.DatabaseError("Cannot perform this operation in AsyncNotification mode", this);
        }
      }

    /// <summary>
    /// Fails when no Connection is assigned, then takes an internal connect on it. Callers pair
    /// each call with EndConnection, usually in a finally block.
    /// </summary>
    protected internal void BeginConnection()
      {
        if (Connection == default(TMSConnection))
        {
          throw new Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
        }
        TDBAccessUtils.InternalConnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Connection);
      }

    protected internal void EndConnection()
      {
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Connection);
      }

    /// <summary>
    /// Builds the RECEIVE text. Example: FetchRows 10, queue Q, no conversation and TimeoutMSec
    /// 5000 give WAITFOR (RECEIVE TOP(10) message_id, ... FROM Q), TIMEOUT 5000, with Q normalized.
    /// FetchRows 0 leaves out TOP, and TimeoutMSec -1 leaves out WAITFOR. A conversation adds a
    /// WHERE clause on its handle.
    /// </summary>
    [TMethod(4u)]
    protected internal static string GenerateReceiveSQL(BrokerMetaclass Self, [In] string Queue, TMSConversation Conversation, [In] int FetchRows, [In] int TimeoutMSec)
    {
      string _result = default(string);
      if (FetchRows == 0)
        _result = "RECEIVE ";
      else
        _result = "RECEIVE TOP(" + SysUtils.IntToStr(FetchRows) + ") ";
      _result = (_result + "message_id, message_body, status, queuing_order, conversation_group_id, conversation_handle, message_sequence_number, service_contract_name, service_contract_id, message_type_name, message_type_id, validation FROM ") + OLEDBAccess.OLEDBTableInfo().NormalizeName(Queue, false);
      if (Conversation != default(TMSConversation))
        _result = ((_result + " WHERE conversation_handle = CONVERT(uniqueidentifier, '") + MSServiceBroker.GuidToUniqueidentifier(Conversation.Handle)) + "')";
      if (TimeoutMSec != -1)
        _result = (("WAITFOR (" + _result) + "), TIMEOUT " + SysUtils.IntToStr(TimeoutMSec));
      return _result;
    }

    /// <summary>
    /// Executes Query and appends one TMSMessage per row to Msgs under the list's lock, returning
    /// how many were added. If a row fails to fill, its message is freed and the error rethrown;
    /// messages added earlier stay in the list, and the finally block releases the lock. The query
    /// is closed only after all rows have been read.
    /// </summary>
    [TMethod(4u)]
    protected internal static int ReceiveFromServer(BrokerMetaclass Self, TMSQuery Query, TThreadList Msgs)
    {
      int _result = 0;
      TMSMessage Msg = default(TMSMessage);
      if (Query == null)
        AssertionFailed(1018);
      if (Query.Connection == null)
        AssertionFailed(1019);
      _result = 0;
      TDBAccessUtils.InternalConnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Query.Connection);
      Query.Execute();
      // The lock is held for the whole row loop, so a reader of CurrentMessage waits until the
      // batch is complete.
      TList List = Msgs.LockList();
      try 
      {
        while (!(Query.Eof))
        {
            Msg = new TMSMessage();
            try 
            {
                Msg.Fill(Query);
            }
            catch
            {
              Msg.Free();
              throw;
            }
          List.Add(Msg);
          _result = _result + 1;
          Query.Next();
        }
      }
      finally
      {
        Msgs.UnlockList();
      }
      Query.Close();
      return  _result;
    }

    /// <summary>
    /// Builds and runs BEGIN DIALOG from the optional parts. Example: target T, no database, no
    /// contract, encryption on and LifeTime 60 produce BEGIN DIALOG :ch FROM SERVICE :fs TO SERVICE
    /// :ts WITH ENCRYPTION = ON , LIFETIME = 60. The method requires a Service to be set.
    /// </summary>
    protected internal TMSConversation BeginDialogInternal([In] string TargetService, [In] string TargetDatabase, [In] string Contract, [In] int LifeTime, [In] bool UseEncryption, TMSConversation RelatedConversation, [In] Guid GroupId)
      {
        TMSConversation _result = default(TMSConversation);
        TMSParam p = default(TMSParam);
        if (string.IsNullOrEmpty(FService))
        {
          throw new Exception("Service not defined");
        }
        BeginConnection();
          try 
          {
              FQuery.SQL.Clear();
              FQuery.SQL.Append("BEGIN DIALOG :ch FROM SERVICE :fs TO SERVICE :ts");
            // ch is an output GUID parameter that receives the new dialog handle once Execute
            // runs.
            p = FQuery.ParamByName("ch");
            p.DataType = TFieldType.ftGuid;
            p.ParamType = TParamType.ptOutput;
            p = FQuery.ParamByName("fs");
            p.AsString = FService;
            p = FQuery.ParamByName("ts");
            p.AsString = TargetService;
            // The target database is optional; when given, it is appended after the target service
            // as a second, comma-separated argument.
            if (!string.IsNullOrEmpty(TargetDatabase))
            {
                FQuery.SQL.Append(", :bi");
              p = FQuery.ParamByName("bi");
              p.AsWideString = TargetDatabase;
            }
            if (!string.IsNullOrEmpty(Contract))
            {
                FQuery.SQL.Append(" ON CONTRACT :cn");
              p = FQuery.ParamByName("cn");
              p.AsString = Contract;
            }
            if (UseEncryption)
            {
                FQuery.SQL.Append(" WITH ENCRYPTION = ON ");
            }
            else
            {
                FQuery.SQL.Append(" WITH ENCRYPTION = OFF ");
            }
            // A related conversation takes precedence over GroupId. DB_NULLGUID means no group was
            // given, so neither clause is added.
            if (RelatedConversation != default(TMSConversation))
            {
                FQuery.SQL.Append(", RELATED_CONVERSATION = :rch ");
              p = FQuery.ParamByName("rch");
              p.AsString = SysUtils.GUIDToString(RelatedConversation.Handle);
            }
            else
              if (!( MemUtils.CompareGuid(GroupId, OLEDBC.DB_NULLGUID)))
            {
                FQuery.SQL.Append(", RELATED_CONVERSATION_GROUP = :rcg ");
              p = FQuery.ParamByName("rcg");
              p.AsString = SysUtils.GUIDToString(GroupId);
            }
            // LifeTime 0 leaves the lifetime clause out; any other value is inlined as text.
            if (LifeTime != 0)
            {
                FQuery.SQL.Append(", LIFETIME = " + SysUtils.IntToStr(LifeTime) + " ");
            }
              FQuery.Execute();
            p = FQuery.ParamByName("ch");
            // The handle comes back as text and is parsed into a GUID. The new TMSConversation is
            // created with the flag true and the target service name.
            _result = new TMSConversation(this, SysUtils.StringToGUID(p.AsString), true, TargetService);
          }
          catch
          {
            EndConnection();
            throw ;
          }
        return  _result;
      }

    /// <summary>
    /// Handles the listener's posted event. Event carries a count, and the handler runs that many
    /// times, so 3 gives three calls and 0 or less gives none. With no handler assigned, the count
    /// is dropped.
    /// </summary>
    protected internal void DoThreadMessage(object Sender, object Event)
      {
        int i = 0;
        if (FOnMessage != default(TMSMessageEvent))
        {
            i = (int)Event;
            while (i >= 1)
            {
                FOnMessage(this);
              i--;
            }
        }
      }

    /// <summary>
    /// Error hook for the listener thread. One specific OLE DB error code clears Fail so the
    /// listener keeps going. Other OLE DB errors go to the connection's error handling while it is
    /// still connected, which may clear Fail; if Fail is still set, the listener is stopped.
    /// Non-OLE DB exceptions leave Fail unchanged.
    /// </summary>
    protected internal void DoException(object Sender, Exception E, ref bool Fail)
      {
        if (E is EOLEDBError)
        {
          if (((EOLEDBError)E).ErrorCode == -2147217842)
            Fail = false;
          else
            if (Connection.Connected)
            TMSAccessUtils.DoError(TMSAccessUtils.ce.iu, Connection, E, ref Fail);
          if (Fail)
            Stop();
        }
      }

    /// <summary>
    /// Starts the background listener when it is not already running. The BeginConnection made here
    /// stays open until Stop. FListener must be null on entry. FAsyncNotification is set only after
    /// the thread has resumed, so a failed start leaves the component inactive.
    /// </summary>
    protected internal void Start()
      {
        if (!FAsyncNotification)
          {
            BeginConnection();
            TOLEDBThreadWrapper Created = null;
            try
            {
            if (string.IsNullOrEmpty(FService))
              Db.DatabaseError("Service not defined", this);
            if (FListener != null)
              AssertionFailed(1203);
            // The listener thread gets its own connection, copied from Connection with the login
            // prompt disabled. It can then block in WAITFOR RECEIVE without using FQuery.
            FListener = Created = new TOLEDBThreadWrapper(ThreadInstance.ThreadFactory.iq, true);
            ThreadInstance Thread = FListener.Thread as ThreadInstance;
            if (Thread.FConnection == null)
              AssertionFailed(1206);
            ((TCustomConnection)Thread.FConnection).Assign(Connection);
            Thread.FConnection.LoginPrompt = false;
            // An Int32.MaxValue timeout lets the listener's RECEIVE wait up to 2147483647 ms. With
            // no conversation filter, it takes messages for every dialog on the queue.
            Thread.FQuery.SQL.Text = GenerateReceiveSQL(ClassType() as BrokerMetaclass, Queue, null, FetchRows, Int32.MaxValue);
            // The thread shares the component's message list, so what it receives is what Receive
            // and CurrentMessage read.
            Thread.FMsgs = FMsgs;
            FListener.set_OnPostEvent(new TCRThreadEvent(DoThreadMessage));
            FListener.set_OnException(new TCRThreadExceptionEvent(DoException));
            FListener.Resume();
            }
            catch
            {
              if (Created != null)
              {
                // Only the listener made here is freed; not resumed yet, it is freed without Terminate.
                FListener.FreeOnTerminate = true;
                FListener.Free();
                FListener = null;
              }
              EndConnection();
              throw;
            }
            FAsyncNotification = true;
          }
      }

    /// <summary>
    /// Stops the listener and releases the connect taken by Start. FStopProcessing blocks re-entry
    /// while a stop is in progress. When no listener runs, the call does nothing.
    /// </summary>
    protected internal void Stop()
      {
        if (!FStopProcessing && FAsyncNotification)
          {
            FStopProcessing = true;
            try 
            {
              (FListener.Thread as ThreadInstance).FQuery.BreakExec();
              FListener.Free();
              FListener = null;
              FAsyncNotification = false;
            }
            finally
            {
              FStopProcessing = false;
              EndConnection();
            }
          }
      }

    /// <summary>
    /// While properties stream in, only a true value is recorded, to be applied in Loaded.
    /// Otherwise a change starts or stops the listener, and setting the current value does nothing.
    /// </summary>
    protected internal void SetAsyncNotification([In] bool Value)
      {
        if ((ComponentStateFlags() & csReading) != 0)
          {
            if (Value)
              FStreamedAsyncNotification = true;
          }
        else
          if (Value != FAsyncNotification)
            if (Value)
              Start();
            else
              Stop();
      }
    #region Components

    /// <summary>
    /// WaitTimeout starts at -1, so a synchronous RECEIVE has no WAITFOR by default. FQuery is
    /// read-only and also carries Connection. FDesignCreate records whether the component was
    /// created in the designer, and Loaded clears it.
    /// </summary>
    public TMSServiceBroker(Component AOwner)
      {
        TComponentHelper.Create(this, AOwner);
        FWaitTimeout = -1;
        FConversations = new TList();
        FQuery = new TMSQuery(null);
        FQuery.ReadOnly = true;
        FMsgs = new TThreadList();
        FDesignCreate = (ComponentStateFlags() & csDesigning) != 0;
      }
    /// <summary>
    /// Disposed_ makes repeat calls do nothing. The listener is stopped before the shared list and
    /// query it uses are freed. Clearing Connection removes the client registration. The list owns
    /// its queued messages, so each one is freed before the list itself.
    /// </summary>
    public virtual void Dispose()
    {
      if (!(this.Disposed_))
      {
        Stop();
        this.EndConversations();
        Connection = default(TMSConnection);
        if ((FMsgs != null))
        {
          int i = 0;
          TList List = FMsgs.LockList();
          try 
          {
            for (i = 0; i <= List.Count - 1; i++)
              TObjectHelper.Free((object)List[i]);
          }
          finally
          {
            FMsgs.UnlockList();
            FMsgs.Free();
          }
        }
        ((TDataSet)FQuery).Free();
        FConversations.Free();
        base.Dispose();
        this.Disposed_ = true;
      }
    }
      /// <summary>
      /// Opens a dialog, optionally related to an existing conversation; DB_NULLGUID is passed, so
      /// no conversation group is used.
      /// </summary>
      public TMSConversation BeginDialog([In] string TargetService, [In, DefaultParameterValue("")] string TargetDatabase, [In, DefaultParameterValue(true)] bool UseEncryption, [DefaultParameterValue(null)] TMSConversation RelatedConversation, [In, DefaultParameterValue(0)]  int LifeTime, [In, DefaultParameterValue("")] string Contract)
      {
        TMSConversation _result = default(TMSConversation);
        _result = BeginDialogInternal(TargetService, TargetDatabase, Contract, LifeTime, UseEncryption, RelatedConversation, OLEDBC.DB_NULLGUID);
        return _result;
    }
      /// <summary>
      /// Overload that relates the new dialog to a conversation group instead of a conversation.
      /// </summary>
      public TMSConversation BeginDialog([In] string TargetService, [In] string TargetDatabase, [In] bool UseEncryption, [In] Guid GroupId, [In, DefaultParameterValue(0)]  int LifeTime, [In, DefaultParameterValue("")] string Contract)
      {
        TMSConversation _result = default(TMSConversation);
        _result = BeginDialogInternal(TargetService, TargetDatabase, Contract, LifeTime, UseEncryption, null, GroupId);
        return _result;
    }

    [IndexerName("Conversations")]
    [Browsable(false)]
    public TMSConversation this[int Index]
    {
      get
      {
        TMSConversation _result = default(TMSConversation);
        _result = GetConversation(Index);
        return _result;
      }
    }
    [Browsable(false)]
    public int ConversationCount
    {
      get
      {
        int _result = default(int);
        _result = GetConversationCount();
        return _result;
      }
    }
    /// <summary>
    /// Holds the message handed out by the latest successful Receive. That message is freed by the
    /// next Receive, so references to it must not be kept past that call.
    /// </summary>
    [Browsable(false)]
    public TMSMessage CurrentMessage
    {
      get
      {
        TMSMessage _result = default(TMSMessage);
        _result = GetCurrentMessage();
        return _result;
      }
    }
    /// <summary>
    /// Returns true when a message is available and makes it the CurrentMessage. First it discards
    /// the message handed out last time. It then fetches from the server only when nothing is
    /// buffered and no listener runs. Finally it binds the new head message to its conversation.
    /// </summary>
    public bool Receive([DefaultParameterValue(null)] TMSConversation Conversation)
      {
        bool _result = false;
        // Filtering by conversation needs a synchronous RECEIVE, so it is refused while the
        // listener runs.
        if (Conversation != default(TMSConversation) && AsyncNotification)
        {
          throw new Exception("Cannot perform this operation in AsyncNotification mode");
        }
        ReceiveState State = default(ReceiveState);
        State.MsgList = FMsgs.LockList();
          try 
          {
            // FReceivePrev shows that the head was handed out by the previous successful call, so
            // it is consumed now, before looking for the next message.
            if (State.MsgList.Count > 0 && FReceivePrev)
                Epilogue(this, ref State);
            // In async mode the listener fills the list, so this call only drains it.
            if (State.MsgList.Count == 0 && !AsyncNotification)
            {
                // Plain receives reuse the cached text. A conversation-specific statement is built
                // fresh, and the cache is cleared afterwards so the next plain Receive rebuilds
                // the general form.
                if (string.IsNullOrEmpty(FReceiveSQL) || Conversation != default(TMSConversation))
                  FReceiveSQL = GenerateReceiveSQL(ClassType() as BrokerMetaclass, Queue, Conversation, FetchRows, WaitTimeout);
                FQuery.SQL.Text = FReceiveSQL;
                if (Conversation != default(TMSConversation))
                  FReceiveSQL = "";
                // Called while this thread still holds the list lock.
                ReceiveFromServer(ClassType() as BrokerMetaclass, FQuery, FMsgs);
            }
            _result = (State.MsgList.Count > 0);
            FReceivePrev = _result;
            if (_result)
                PerformMsg(this);
          }
          finally
          {
            FMsgs.UnlockList();
          }
        return _result;
    }

    /// <summary>
    /// Fills List with the queue names on the server, sorted for a TStringList; see
    /// GetServiceBrockerObjNames for the empty case.
    /// </summary>
    public void GetQueueNames(TStrings List)
      {
        GetServiceBrockerObjNames(List, "SELECT name FROM sys.service_queues");
      }

    /// <summary>
    /// Fills List with the service names on the server, following the same rules as GetQueueNames.
    /// </summary>
    public void GetServiceNames(TStrings List)
      {
        GetServiceBrockerObjNames(List, "SELECT name FROM sys.services");
    }

    /// <summary>
    /// Fills List with the contract names on the server, following the same rules as GetQueueNames.
    /// </summary>
    public void GetContractNames(TStrings List)
      {
        GetServiceBrockerObjNames(List, "SELECT name FROM sys.service_contracts");
    }

    /// <summary>
    /// Fills List with the message type names on the server, following the same rules as
    /// GetQueueNames.
    /// </summary>
    public void GetMessageTypeNames(TStrings List)
      {
        GetServiceBrockerObjNames(List, "SELECT name FROM sys.service_message_types");
      }

    /// <summary>
    /// Creates a queue named Service + _QUEUE and a service on it, each only if it does not exist
    /// yet, in one batch. Example: service Orders with the default contract gives queue
    /// Orders_QUEUE and a service created with ([DEFAULT]). Closing brackets in Contract are
    /// doubled so the name stays inside its brackets.
    /// </summary>
    public void CreateServerObjects([DefaultParameterValue("DEFAULT")] string Contract)
      {
        TMSConnection con = Connection;
        object[] Params = new object[] { Service + "_QUEUE", Service };
        ((TCustomMSConnection)con).ExecSQL(("IF NOT EXISTS (SELECT * FROM sys.service_queues WHERE name = :QueueName) CREATE QUEUE " + OLEDBAccess.OLEDBTableInfo().NormalizeName(Service + "_QUEUE", false) + "\r\nIF NOT EXISTS (SELECT * FROM sys.services WHERE name = :ServiceName) CREATE SERVICE " + OLEDBAccess.OLEDBTableInfo().NormalizeName(Service, false) + " ON QUEUE " + OLEDBAccess.OLEDBTableInfo().NormalizeName(Service + "_QUEUE", false) + "([" + (Contract ?? "").Replace("]", "]]") + "])"), Params);
      }

    /// <summary>
    /// Stops the listener, then drops the service before its queue, each only if present, because
    /// the service is bound to the queue. The queue name used here is Service + _Queue.
    /// </summary>
    public void DropServerObjects()
      {
        BeginConnection();
        try
        {
          Stop();
          TMSConnection con = Connection;
          object[] Params = new object[] { Service, Service + "_Queue" };
          ((TCustomMSConnection)con).ExecSQL(("IF EXISTS (SELECT * FROM sys.services WHERE name = :ServiceName) DROP SERVICE " + OLEDBAccess.OLEDBTableInfo().NormalizeName(Service, false) + "\r\nIF EXISTS (SELECT * FROM sys.service_queues WHERE name = :QueueName) DROP QUEUE " + OLEDBAccess.OLEDBTableInfo().NormalizeName(Service + "_Queue", false)), Params);
        }
        finally
        {
          EndConnection();
        }
      }
    /// <summary>
    /// Read-only; GetQueue resolves the name lazily and caches it.
    /// </summary>
    [Browsable(false)]
    public string Queue
    {
      get
      {
        string _result = "";
        _result = GetQueue();
        return _result;
      }
    }
    [Browsable(true)]
    public TMSConnection Connection
    {
      get
      {
        TMSConnection _result = default(TMSConnection);
        _result = GetConnection();
        return _result;
      }
      [param: In]
      set
      {
        SetConnection(value);
      }
    }
    [Browsable(true)]
    public string Service
    {
      get
      {
        string _result = "";
        _result = FService;
        return _result;
      }
      set
      {
        SetService(value);
      }
    }
    /// <summary>
    /// Setting this to true starts the background listener, and setting it to false stops it; see
    /// SetAsyncNotification for the streaming case.
    /// </summary>
    [DefaultValue((short)0)]
    [Browsable(true)]
    public bool AsyncNotification
    {
      get
      {
        bool _result = false;
        _result = FAsyncNotification;
        return _result;
      }
      [param: In]
      set
      {
        SetAsyncNotification(value);
      }
    }
    /// <summary>
    /// Maximum rows per RECEIVE; 0 means no TOP limit.
    /// </summary>
    [DefaultValue(0)]
    [Browsable(true)]
    public int FetchRows
    {
      get
      {
        int _result = 0;
        _result = FFetchRows;
        return _result;
      }
      set
      {
        SetFetchRows(value);
      }
    }
    /// <summary>
    /// Milliseconds that RECEIVE waits inside WAITFOR; -1 means no WAITFOR, so an empty queue
    /// returns at once.
    /// </summary>
    [DefaultValue(-1)]
    [Browsable(true)]
    public int WaitTimeout
    {
      get
      {
        int _result = 0;
        _result = FWaitTimeout;
        return _result;
      }
      set
      {
        SetWaitTimeout(value);
      }
    }
    /// <summary>
    /// The accessors are synchronized on the instance, like the event accessors below.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMSMessageEvent get_OnMessage()
    {
      TMSMessageEvent _result = default(TMSMessageEvent);
      _result = FOnMessage;
      return _result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnMessage(TMSMessageEvent Value)
    {
      SetOnMessage(Value);
    }
    /// <summary>
    /// Holds a single handler: add replaces any existing one, and remove clears it only when it
    /// matches the current handler. Both go through SetOnMessage, so the inactive check applies.
    /// </summary>
    public event TMSMessageEvent OnMessage
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
          this.set_OnMessage(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
          if (FOnMessage == value)
            this.set_OnMessage(null);
      }
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMSConversationBeginEvent get_OnBeginConversation()
    {
      TMSConversationBeginEvent _result = default(TMSConversationBeginEvent);
      _result = FOnBeginConversation;
      return _result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnBeginConversation(TMSConversationBeginEvent Value)
    {
      FOnBeginConversation = Value;
    }
    /// <summary>
    /// Uses the same single-handler rules as OnMessage, but without the inactive check.
    /// </summary>
    public event TMSConversationBeginEvent OnBeginConversation
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
          this.set_OnBeginConversation(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
          if (FOnBeginConversation == value)
            this.set_OnBeginConversation(null);
      }
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TMSConversationEndEvent get_OnEndConversation()
    {
      TMSConversationEndEvent _result = default(TMSConversationEndEvent);
      _result = FOnEndConversation;
      return _result;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnEndConversation(TMSConversationEndEvent Value)
    {
      FOnEndConversation = Value;
    }
    /// <summary>
    /// PerformMsg raises this for EndDialog messages (empty description, code 0) and for Error
    /// messages (description and code taken from the message).
    /// </summary>
    public event TMSConversationEndEvent OnEndConversation
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
          this.set_OnEndConversation(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
          if (FOnEndConversation == value)
            this.set_OnEndConversation(null);
      }
    }

      /// <summary>
      /// Naming, tagging and child handling all delegate to the shared component helper, with this
      /// instance as the target.
      /// </summary>
      [return: TComponentName]
      protected internal string GetName()
      {
          return TComponentHelper.GetName(this);
      }
      public string Name {
          [return: TComponentName]
          get
          {
              return GetName();
          }
          [param: In, TComponentName]
          set
          {
              SetName(value);
          }
      }

      protected internal virtual void SetName([In] [TComponentName] string NewName)
      {
          TComponentHelper.SetName(this, NewName);
      }
      void IComponentIDesignerNotify.SetName(string NewName)
      {
          SetName(NewName);
      }
      public bool stored_Name()
      {
          return TComponentHelper.stored_Name(this);
      }
      [return: Variant]
      protected internal object GetTag()
      {
          return TComponentHelper.GetTag(this);
      }
      [Variant]
      [Browsable(true)]
      public object Tag {
          [return: Variant]
          get
          {
              return GetTag();
          }
          
          [param: Variant]
          set
          {
              SetTag(value);
          }
      }
      protected internal void SetTag([Variant] object Value)
      {
          TComponentHelper.SetTag(this, Value);
      }
      protected internal void ChangeName([In] [TComponentName] string NewName)
      {
          TComponentHelper.ChangeName(this, NewName);
      }
      protected internal virtual void DefineProperties(TFiler Filer)
      {
          TComponentHelper.DefineProperties(this, Filer);
      }
      void IPersistentDesignerNotify.DefineProperties(TFiler Filer)
      {
          DefineProperties(Filer);
      }
      protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
      {
          TComponentHelper.GetChildren(this, Proc, Root);
      }
      void IComponentIDesignerNotify.GetChildren(TGetChildProc Proc, Component Root)
      {
          GetChildren(Proc, Root);
      }
      protected internal virtual Component GetChildOwner()
      {
          return TComponentHelper.GetChildOwner(this);
      }
      Component IComponentIDesignerNotify.GetChildOwner()
      {
          return GetChildOwner();
      }
      protected internal virtual Component GetChildParent()
      {
          return TComponentHelper.GetChildParent(this);
      }
      Component IComponentIDesignerNotify.GetChildParent()
      {
          return GetChildParent();
      }
      protected internal virtual MarshalByRefObject GetOwner()
      {
          return TComponentHelper.GetOwner(this);
      }
      MarshalByRefObject IPersistentDesignerNotify.GetOwner()
      {
          return GetOwner();
      }
      protected internal TComponentSite GetSiteObject()
      {
          return TComponentHelper.GetSiteObject(this);
      }
      protected internal void HandleDisposed(object Sender, EventArgs Args)
      {
          TComponentHelper.HandleDisposed(this, Sender, Args);
      }
      protected internal virtual void Notification(Component AComponent, TOperation Operation)
      {
          TComponentHelper.Notification(this, AComponent, Operation);
      }
      void IComponentIDesignerNotify.Notification(Component AComponent, TOperation Operation)
      {
          Notification(AComponent, Operation);
      }
      protected internal virtual void PaletteCreated()
      {
          TComponentHelper.PaletteCreated(this);
      }
      void IComponentIDesignerNotify.PaletteCreated()
      {
          PaletteCreated();
      }
      protected internal virtual void ReadState(TReader Reader)
      {
          TComponentHelper.ReadState(this, Reader);
      }
      void IComponentIDesignerNotify.ReadState(TReader Reader)
      {
          ReadState(Reader);
      }
      protected internal void SetAncestor(bool Value)
      {
          TComponentHelper.SetAncestor(this, Value);
      }
      protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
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
      void IComponentIDesignerNotify.SetChildOrder(Component Child, int Order)
      {
          SetChildOrder(Child, Order);
      }
      protected internal virtual void Updating()
      {
          TComponentHelper.Updating(this);
      }
      void IComponentIDesignerNotify.Updating()
      {
          Updating();
      }
      protected internal virtual void Updated()
      {
          TComponentHelper.Updated(this);
      }
      void IComponentIDesignerNotify.Updated()
      {
          Updated();
      }
      protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
      {
          TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
      }
      void IComponentIDesignerNotify.ValidateRename(Component AComponent, string CurName, string NewName)
      {
          ValidateRename(AComponent, CurName, NewName);
      }
      protected internal virtual void ValidateContainer(Component AComponent)
      {
          TComponentHelper.ValidateContainer(this, AComponent);
      }
      void IComponentIDesignerNotify.ValidateContainer(Component AComponent)
      {
          ValidateContainer(AComponent);
      }
      protected internal virtual void ValidateInsert(Component AComponent)
      {
          TComponentHelper.ValidateInsert(this, AComponent);
      }
      void IComponentIDesignerNotify.ValidateInsert(Component AComponent)
      {
          ValidateInsert(AComponent);
      }
      protected internal virtual void WriteState(TWriter Writer)
      {
          TComponentHelper.WriteState(this, Writer);
      }
      void IComponentIDesignerNotify.WriteState(TWriter Writer)
      {
          WriteState(Writer);
      }
      /// <summary>
      /// The public component and persistent API is delegated to the shared helpers with this
      /// instance.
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
      public Component FindComponent([In] string AName)
      {
          return TComponentHelper.FindComponent(this, AName);
      }
      public void FreeNotification(Component AComponent)
      {
          TComponentHelper.FreeNotification(this, AComponent);
      }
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
      public bool IsImplementorOf([In] [IInterface] object I)
      {
          return TComponentHelper.IsImplementorOf(this, I);
      }
      public bool ReferenceInterface([In] [IInterface] object I, TOperation Operation)
      {
          return TComponentHelper.ReferenceInterface(this, I, Operation);
      }
      public static void ChangeComponentName(Component Instance, [In] string NewName)
      {
          TComponentHelper.ChangeComponentName(Instance, NewName);
      }
      public static void SetComponentParent(Component Instance, Component Parent)
      {
          TComponentHelper.SetComponentParent(Instance, Parent);
      }
      public virtual void Assign(MarshalByRefObject Source)
      {
          TPersistentHelper.Assign(this, Source);
      }
      public virtual IDesignerNotify GetRootDesigner()
      {
          return TPersistentHelper.GetRootDesigner(this);
      }
      public void Free()
      {
          TObjectHelper.Free(this);
      }

      /// <summary>
      /// Class-level queries take the metaclass as Self and delegate to the object helper.
      /// </summary>
      [return: TAliasType(typeof(TClass))]
      public TClass ClassType()
      {
          return TObjectHelper.ClassType(this);
      }
      [TMethod(4u)]
      public static string ClassName(BrokerMetaclass Self)
      {
          return TObjectHelper.ClassName(Self);
      }
      [TMethod(4u)]
      public static bool ClassNameIs(BrokerMetaclass Self, [In] string Name)
      {
          return TObjectHelper.ClassNameIs(Self, Name);
      }
      [TMethod(4u)]
      [return: TAliasType(typeof(TClass))]
      public static TClass ClassParent(BrokerMetaclass Self)
      {
          return TObjectHelper.ClassParent(Self);
      }
      [TMethod(4u)]
      public static Type ClassInfo(BrokerMetaclass Self)
      {
          return TObjectHelper.ClassInfo(Self);
      }
      [TMethod(4u)]
      public static bool InheritsFrom(BrokerMetaclass Self, TClass AClass)
      {
          return TObjectHelper.InheritsFrom(Self, AClass);
      }
      [TMethod(4u)]
      public static System.Reflection.MemberInfo MethodAddress(BrokerMetaclass Self, [In] string AName)
      {
          return TObjectHelper.MethodAddress(Self, AName);
      }
      [TMethod(4u)]
      public static string MethodName(BrokerMetaclass Self, System.Reflection.MemberInfo ACode)
      {
          return TObjectHelper.MethodName(Self, ACode);
      }
      public object FieldAddress([In] string AName)
      {
          return TObjectHelper.FieldAddress(this, AName);
      }
      public void Dispatch(ref object Message)
      {
          TObjectHelper.Dispatch(this, ref Message);
      }
      /// <summary>
      /// Runs the class constructor of MSServiceBroker before this type is used.
      /// </summary>
      static TMSServiceBroker()
      {
          RuntimeHelpers.RunClassConstructor(typeof(MSServiceBroker).TypeHandle);
      }
      #endregion

    #region TMSServiceBroker_impl

    /// <summary>
    /// Discards the head message handed out by the previous Receive. For EndDialog and Error
    /// messages, the dialog is over, so its conversation is removed from FConversations and freed.
    /// The finally block frees the message and deletes slot 0 even if freeing the conversation
    /// throws.
    /// </summary>
    private static void Epilogue([In] TMSServiceBroker Self, [In] ref ReceiveState State)
      {
        TMSMessage Msg = default(TMSMessage);
        Msg = State.MsgList[0] as TMSMessage;
          try 
          {
            if (System.String.Compare(Msg.MessageType, "http://schemas.microsoft.com/SQL/ServiceBroker/EndDialog", StringComparison.Ordinal) == 0 || System.String.Compare(Msg.MessageType, "http://schemas.microsoft.com/SQL/ServiceBroker/Error", StringComparison.Ordinal) == 0)
            {
              Self.FConversations.Remove(Msg.Conversation);
              Msg.Conversation.Free();
            }
          }
          finally
          {
            Msg.Free();
            State.MsgList.Delete(0);
        }
      }

    /// <summary>
    /// Links the current message to a conversation, creating one for an unknown handle, and then
    /// raises OnEndConversation for dialog-ending message types. Receive calls it only when the
    /// list is non-empty, so Msg is never null here.
    /// </summary>
    private static void PerformMsg([In] TMSServiceBroker Self)
      {
        TMSMessage Msg = default(TMSMessage);
        Msg = Self.CurrentMessage;
        int ConIndex = Self.GetConversationIndexByHandle(Msg.FConversationHandle);
        // An unknown handle gets a new TMSConversation with the flag false and no target service
        // name.
        if (ConIndex < 0)
          Msg.FConversation = new TMSConversation(Self, Msg.FConversationHandle, false, "");
        else
          Msg.FConversation = Self[ConIndex];
        // The group id and contract name are refreshed from every message, including messages on
        // conversations that already exist.
        Msg.FConversation.FGroupId = Msg.FConversationGroupId;
        Msg.FConversation.FContractName = Msg.FServiceContractName;
        if (Self.FOnEndConversation != default(TMSConversationEndEvent))
        {
          if (System.String.Compare(Msg.MessageType, "http://schemas.microsoft.com/SQL/ServiceBroker/EndDialog", StringComparison.Ordinal) == 0)
            Self.FOnEndConversation(Self, Msg.Conversation, "", 0);
          else
            if (System.String.Compare(Msg.MessageType, "http://schemas.microsoft.com/SQL/ServiceBroker/Error", StringComparison.Ordinal) == 0)
          {
            // Error messages carry Description and Code parameters, and Code is parsed as an
            // integer. ConIndex is reused as scratch for both lookups and for the code.
            ConIndex = Msg.Params.IndexOf("Description");
            string ErrorDesc = ((TStrings)Msg.ParamValues)[ConIndex];
            ConIndex = Msg.Params.IndexOf("Code");
            ConIndex = SysUtils.StrToInt(((TStrings)Msg.ParamValues)[ConIndex]);
            Self.FOnEndConversation(Self, Msg.Conversation, ErrorDesc, ConIndex);
          }
        }
      }
    #endregion


    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class BrokerMetaclass : TClass
    {

      /// <summary>
      /// Each metaclass instance points at TMSServiceBroker's type handle.
      /// </summary>
      public BrokerMetaclass()
      {
          FInstanceTypeHandle = typeof(TMSServiceBroker).TypeHandle;
      }
        /// <summary>
        /// Creates the shared id instance and makes sure TMSServiceBroker's static constructor has
        /// run.
        /// </summary>
        static BrokerMetaclass()
        {
            id = new BrokerMetaclass();
            RuntimeHelpers.RunClassConstructor(typeof(TMSServiceBroker).TypeHandle);
      }
      /// <summary>
      /// Factory used through the metaclass to build a broker for the given owner.
      /// </summary>
      public virtual object CreateInstance(Component AOwner)
      {
        object _result = default(object);
          _result = new TMSServiceBroker(AOwner);
        return _result;
      }
      protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
      {
        TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }
    }
  }
}
