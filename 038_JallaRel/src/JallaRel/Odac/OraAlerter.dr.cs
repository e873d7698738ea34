/*
 * Listens for server-side notifications on an Oracle database, either DBMS_ALERT alerts or
 * DBMS_PIPE messages, as a designer-aware component. It uses a second, private session
 * (InternalSession) for listening. Start copies the connection settings of the user-assigned
 * Session into InternalSession, registers the alert names, and runs a blocking wait through the
 * non-blocking WaitSQL statement, whose completion goes to its AfterExecute handler. Stop wakes
 * that wait by sending a terminate message through the user's Session, interrupts the wait if it
 * has not finished, removes the registrations and disconnects InternalSession. Signals, commits,
 * pipe sends and pipe purges go through Session; reading pipe items goes through InternalSession.
 * The remaining members forward the component lifecycle, naming, streaming and class-reference
 * calls to the Borland helper classes.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using Borland.Vcl;
using JallaRel.Dac;
using Borland.Delphi;

namespace JallaRel.Odac
{
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.OraAlerter")]
  public partial class TOraAlerter : System.ComponentModel.Component, System.IDisposable, Borland.Vcl.IComponentLifecycle, Borland.Vcl.IPersistentComponent
  {
		/// <summary>
		/// Replaces the session the alerter sends through and copies its settings from. Assigning
		/// the same session, or null twice, does nothing. A different value stops listening, moves
		/// the free notification to the new session, and clears FRegistered so the next Start
		/// registers the events again.
		/// </summary>
		internal void SetSession(JallaRel.Odac.TOraSession Value)
		{
		  if (!Object.Equals(Value, FSession))
		  {
		    // Stop sends its terminate message through FSession, so it must run while FSession
		    // still refers to the old session.
		    Stop();
		    if (FSession != null)
		      FSession.RemoveFreeNotification(this);
		    FSession = Value;
		    if (FSession != null)
		      FSession.FreeNotification(this);
		    FRegistered = false;
		  }
		}
				
		/// <summary>
		/// While the component is being streamed in (csReading), a true value is only remembered in
		/// FStreamedActive, and Loaded applies it once loading is complete; false is ignored then.
		/// At other times Start or Stop is called only when the value actually changes.
		/// </summary>
		internal void SetActive(bool Value)
		{
		  if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & TComponentState.csReading) != 0)
		  {
		    if (Value)
		      FStreamedActive = true;
		  }
		  else
		  if (Value != FActive)
		    if (Value)
		      Start();
		    else
		      Stop();
		}
				
		/// <summary>
		/// Changes the list of names, which are separated by ';'. If listening for alerts, the old
		/// names are removed on the server before the list is replaced and the new names are
		/// registered afterwards. In pipe mode, or when inactive, the list is only stored and takes
		/// effect on the next Start.
		/// </summary>
		internal void SetEvents(string Value)
		{
		  if (Borland.Delphi.Units.System.StrComp(Value, FEvents) != 0)
		  {
		    if (Active && FEventType == JallaRel.Odac.TEventType.etAlert)
		      RemoveEvents();
		    FEvents = Value;
		    // Cleared so that a later Start registers the new names rather than relying on
		    // registrations made for the old list.
		    FRegistered = false;
		    if (Active && FEventType == JallaRel.Odac.TEventType.etAlert)
		    {
		      RegisterEvents();
		    }
		  }
		}
				
		/// <summary>
		/// Stops listening before the type changes, because Stop decides whether to commit and
		/// whether to call RemoveEvents from the current FEventType. It does not restart the
		/// listener.
		/// </summary>
		internal void SetEventType(JallaRel.Odac.TEventType Value)
		{
		  if (Value != FEventType)
		  {
		    Stop();
		    FEventType = Value;
		  }
		}
				
		/// <summary>
		/// Makes sure FSession exists and can be connected before Connect reads its settings. OCI
		/// is initialised on first use, a missing session raises a database error, and a session
		/// that is still not connected after InternalConnect raises SConnectionIsClosed.
		/// </summary>
		protected internal void BeginConnection()
		{
		  if (!JallaRel.Odac.Units.OraCall.OCIInited)
		    JallaRel.Odac.Units.OraCall.InitOCI();
		  if (FSession == null)
		    Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), JallaRel.Dac.Units.DAConsts.SConnectionNotDefined), null);
		  JallaRel.Dac.TDBAccessUtils.InternalConnect(JallaRel.Dac.TDBAccessUtils.dj.ld, (JallaRel.Dac.TCustomDAConnection)FSession);
		  if (!FSession.Connected)
		    JallaRel.Odac.Units.OraError.RaiseError(JallaRel.Dac.Units.DAConsts.SConnectionIsClosed);
		}
				 
		/// <summary>
		/// Paired with BeginConnection; releases the connection through InternalDisconnect.
		/// </summary>
		protected internal void EndConnection()
		{
		  JallaRel.Dac.TDBAccessUtils.InternalDisconnect(JallaRel.Dac.TDBAccessUtils.dj.ld, (JallaRel.Dac.TCustomDAConnection)FSession);
		}
				
		/// <summary>
		/// Runs after streaming has finished, when Session and Events have been read, and applies
		/// an Active value that SetActive deferred. FDesignCreate is cleared first.
		/// </summary>
		protected internal virtual void Loaded()
		{
		  Borland.Vcl.TComponentHelper.Loaded(this);
		  FDesignCreate = false;
		  try
		  {
		    if (FStreamedActive)
		      this.Active = true;
		  }
		  catch (Exception ex)
		  {
		    // Unwraps a thrown object that is not an Exception so that CurrentExceptObject holds
		    // the object that was actually raised.
		    object E = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
		    Borland.Delphi.Units.System.CurrentExceptObject = E;
		    // In the designer the error goes to the application's exception handler so that
		    // loading the form can continue; at run time it is rethrown and loading fails.
		    if ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
		      Borland.Vcl.Units.Classes.ApplicationHandleException.Invoke(this);
		    else
		      throw;
		    // Reached only in the designer branch, because the run-time branch has already
		    // rethrown.
		    Borland.Delphi.Units.System.CurrentExceptObject = null;
		  }
		}
				
		/// <summary>
		/// The explicit interface members in this class forward to the protected virtual methods,
		/// so that overrides in subclasses are used when the framework calls through the interface.
		/// </summary>
		void Borland.Vcl.IComponentLifecycle.Loaded()
		{
		  Loaded();
		}
		/// <summary>
		/// When the assigned session is being removed, assigning null goes through SetSession,
		/// which stops listening and drops the free notification before the base handling runs.
		/// </summary>
		protected internal virtual void Notification(System.ComponentModel.Component Component, Borland.Vcl.TOperation Operation)
		{
		  if (object.Equals(Component, FSession) && Operation == Borland.Vcl.TOperation.opRemove)
		    Session = null;
		  Borland.Vcl.TComponentHelper.Notification(this, Component, Operation);
		}
				
		void Borland.Vcl.IComponentLifecycle.Notification(System.ComponentModel.Component Component, Borland.Vcl.TOperation Operation)
		{
		  Notification(Component, Operation);
		}
				
		/// <summary>
		/// Opens InternalSession with the same credentials and options as FSession; an already
		/// connected InternalSession is left as it is. The wait statement runs on this second
		/// connection, while signals, commits and pipe sends go through FSession.
		/// </summary>
		protected internal void Connect()
		{
		  if (!InternalSession.Connected)
		  {
		    BeginConnection();
		    EndConnection();
		    InternalSession.Username = FSession.Username;
		    InternalSession.Password = FSession.Password;
		    InternalSession.Server = FSession.Server;
		    InternalSession.LoginPrompt = FSession.LoginPrompt;
		    InternalSession.HomeName = FSession.HomeName;
		    InternalSession.Options.NeverConnect = FSession.Options.NeverConnect;
		    InternalSession.Options.UseOCI7 = FSession.Options.UseOCI7;
		    InternalSession.Options.Charset = FSession.Options.Charset;
		    InternalSession.Options.CharLength = FSession.Options.CharLength;
		    InternalSession.Options.DateFormat = FSession.Options.DateFormat;
		    InternalSession.Options.DateLanguage = FSession.Options.DateLanguage;
		    InternalSession.Options.Direct = FSession.Options.Direct;
		    // The prompt is turned off on the private session, whatever LoginPrompt value was
		    // copied above.
		    InternalSession.set_ConnectPrompt(false);
		    InternalSession.Connect();
		  }
		}
				
		/// <summary>
		/// Doubles each single quote so that a name can be placed inside a PL/SQL string literal,
		/// for example a'b becomes a''b. Null is returned unchanged.
		/// </summary>
		private static string QuoteLiteral(string Value)
		{
		  return Value == null ? Value : Value.Replace("'", "''");
		}
				
		/// <summary>
		/// Registers every name in Events with DBMS_ALERT in one anonymous block. An empty Events
		/// raises an error. In pipe mode no SQL runs and only FRegistered is set.
		/// </summary>
		protected internal void RegisterEvents()
		{
		  int Position;
		  string Temp, EventName;
		  string Reg;
		  if (Borland.Delphi.Units.System.StrComp(Events, "") == 0)
		    JallaRel.Odac.Units.OraError.RaiseError("Events is not defined");
		  if (FEventType == JallaRel.Odac.TEventType.etAlert)
		  {
		    Reg = "";
		    Temp = Events;
		    // Splits on ';' with 1-based Pos and Copy: for Events "A; B", the first pass takes "A"
		    // and leaves " B", and the second finds no ';' and takes " B" as the last name. Trim
		    // then gives Register('A') and Register('B').
		    do
		    {
		       Position = Borland.Delphi.Units.System.Pos(";", Temp);
		      if (Position > 0)
		      {
		         EventName = Borland.Delphi.Units.System.Copy(Temp, 1, Position - 1);
		        Temp = Borland.Delphi.Units.System.Copy(Temp, Position + 1, Temp?.Length ?? 0);
		      }
		      else
		         EventName = Temp;
		      Reg = Reg + "  DBMS_ALERT.Register('" + QuoteLiteral(Borland.Vcl.Units.SysUtils.Trim(EventName)) + "');" + "\r\n";;
		    }
		    while (!(Position == 0));
		    try
		    {
		      InternalSession.ExecSQL("begin\r\n" + Reg + "end;", new object[]{Borland.Vcl.Units.Variants.Null()});
		    }
		    catch (Exception E)
		    {
		      Borland.Delphi.Units.System.CurrentExceptObject = E;
		      // Error code 6550 is rethrown as a new EOraError with the same code and a message
		      // that starts with a GRANT instruction naming Session.Username. Every other error is
		      // rethrown unchanged.
		      if ((E is JallaRel.Odac.EOraError) && ((E as JallaRel.Odac.EOraError).ErrorCode == 6550))
		        throw new JallaRel.Odac.EOraError((E as JallaRel.Odac.EOraError).ErrorCode, (("Please execute GRANT EXECUTE ON DBMS_ALERT TO " + Session.Username + " as SYS" + "\r\n" + "\r\n") + (E as JallaRel.Odac.EOraError).Message), null);
		      throw;
		    }
		  }
		  FRegistered = true;
		}
				
		/// <summary>
		/// Reverses RegisterEvents with DBMS_ALERT.Remove for each name, split and trimmed the same
		/// way. FRegistered is cleared before the SQL runs, so a failure still makes the next Start
		/// register again. Unlike RegisterEvents, it does not check for an empty list.
		/// </summary>
		protected internal void RemoveEvents()
		{
		  int Position;
		  string Temp, EventName;
		
		  string Reg;
		  FRegistered = false;
		  if (FEventType == JallaRel.Odac.TEventType.etAlert)
		  {
		    Reg = "";
		    Temp = Events;
		    do
		    {
		       Position = Borland.Delphi.Units.System.Pos(";", Temp);
		      if (Position > 0)
		      {
		         EventName = Borland.Delphi.Units.System.Copy(Temp, 1, Position - 1);
		        Temp = Borland.Delphi.Units.System.Copy(Temp, Position + 1, Temp?.Length ?? 0);
		      }
		      else
		         EventName = Temp;
		      Reg = Reg + "  DBMS_ALERT.Remove('" + QuoteLiteral(Borland.Vcl.Units.SysUtils.Trim(EventName)) + "');" + "\r\n";;
		    }
		    while (!(Position == 0));
		    InternalSession.ExecSQL("begin\r\n" + Reg + "end;", new object[]{Borland.Vcl.Units.Variants.Null()});
		  }
		}
				
		/// <summary>
		/// Raises OnEvent with this alerter as the sender; the Sender argument is not passed on.
		/// Nothing happens when no handler is assigned.
		/// </summary>
		protected internal virtual void DoOnEvent(object Sender, string Event, string Message)
		{
		  if (FOnEvent != null)
		    FOnEvent(this, Event, Message);
		}
				
		/// <summary>
		/// Timer callback that restarts listening. The timer is disabled so it fires once, and
		/// FActive is cleared so that Start does not skip its body as if already listening.
		/// </summary>
		protected internal void OnTimer(object Sender)
		{
		  FTimer.Enabled = false;
		  FActive = false;
		  Start();
		}
				
		/// <summary>
		/// When false, SendEvent stores each alert message it sends in FSelfMessage.
		/// </summary>
		protected internal bool SelfEvents
		{
			get
			{
			  bool Result = FSelfEvents;
			  return Result;
			}
			set
			{
			  FSelfEvents = value;
			}
		}
				
		/// <summary>
		/// Creates the private session, and the wait statement bound to it, even when there is no
		/// owner or session yet. NonBlocking lets Execute return while the server is still waiting,
		/// and completion arrives through AfterExecute. The restart timer starts disabled with an
		/// interval of 0.
		/// </summary>
		public TOraAlerter(System.ComponentModel.Component Owner)
			: base()
		{
		  Borland.Vcl.TComponentHelper.Create(this, Owner);
		  InternalSession = new JallaRel.Odac.TOraSession(null);
		  WaitSQL = new JallaRel.Odac.TOraSQL(null);
		  WaitSQL.Session = InternalSession;
		  WaitSQL.set_AfterExecute(AfterExecute);
		  WaitSQL.NonBlocking = true;
		  WaitSQL.ChangeCursor = false;
		  FActive = false;
		  FStreamedActive = false;
		  FTimeOut = 0;
		  FInterval = 0;
		  FEventType = JallaRel.Odac.TEventType.etAlert;
		  Stoping = false;
		  // Placeholder value of FSelfMessage until SendEvent records a message.
		  FSelfMessage = "__ODAC_Blank_Message__";
		  FTimer = new Borland.Vcl.TTimer(null);
		  FTimer.Enabled = false;
		  FTimer.Interval = 0;
		  FTimer.OnTimer = OnTimer;
		  FAutoCommit = true;
		  // Records whether the component was created in the designer; Loaded resets it to false.
		  FDesignCreate = ((Borland.Vcl.TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0);
		}
				
		/// <summary>
		/// Runs once, guarded by Disposed_. Stop must come first because it uses FTimer, WaitSQL
		/// and InternalSession, which are freed right after it.
		/// </summary>
		public virtual void Dispose()
		{
		  if (!Disposed_)
		  {
		    Stop();
		    FTimer.Free();
		    WaitSQL.Free();
		    InternalSession.Free();
		    base.Dispose();
		    Disposed_ = true;
		  }
		}
				
		/// <summary>
		/// Does nothing while already active. It raises if FEvents is empty, connects the private
		/// session, registers alerts if needed, builds the wait statement for the current
		/// FEventType, and starts it without blocking the caller.
		/// </summary>
		public void Start()
		{
		  int Position;
		  string EventName;
		
		  string Temp;
		  string Rest;
		  if (!FActive)
		  {
		    if (Borland.Delphi.Units.System.StrComp(FEvents, "") == 0)
              JallaRel.Odac.Units.OraError.RaiseError("Events must be defined");
		    Connect();
		    if ((FEventType == JallaRel.Odac.TEventType.etAlert) && !FRegistered)
		      RegisterEvents();
		    switch (FEventType)
		    {
		      case JallaRel.Odac.TEventType.etAlert:
		      {
		        Temp = "";
		        // When OCIVersion / 10 equals 805 (integer division, so any version value from
		        // 8050 through 8059), the Register calls are also placed at the start of the wait
		        // block itself. Here the names are not trimmed.
		        if ((JallaRel.Odac.Units.OraCall.OCIVersion / 10) == 805)
		        {
		          Rest = Events;
		          do
		          {
		             Position = Borland.Delphi.Units.System.Pos(";", Rest);
		            if (Position > 0)
		            {
		               EventName = Borland.Delphi.Units.System.Copy(Rest, 1, Position - 1);
		              Rest = Borland.Delphi.Units.System.Copy(Rest, Position + 1, Rest?.Length ?? 0);
		            }
		            else
		               EventName = Rest;
		            Temp = Temp + "  DBMS_ALERT.Register('" + QuoteLiteral(EventName) + "');" + "\r\n";;
		          }
		          while (!(Position == 0));
		        }
		        // WaitAny fills :Name, :Message and :Status when an alert arrives or the wait
		        // times out; :TimeOut is the only input.
		        WaitSQL.SQL.Text = "begin " + Temp + "DBMS_ALERT.WaitAny(:Name, :Message, :Status, :TimeOut); end;";
		        WaitSQL.ParamByName("Name").ParamType = Borland.Vcl.TParamType.ptOutput;
		        WaitSQL["Name"] = "";
		        WaitSQL.ParamByName("Message").ParamType = Borland.Vcl.TParamType.ptOutput;
		        WaitSQL["Message"] = "";
		        WaitSQL.ParamByName("Status").ParamType = Borland.Vcl.TParamType.ptOutput;
		        WaitSQL["Status"] = (sbyte)0;
		        // A TimeOut of 0 or more is passed unchanged. A negative TimeOut is replaced by
		        // the fixed value 86400000.
		        if (FTimeOut >= 0)
		          WaitSQL["TimeOut"] = FTimeOut;
		        else
		          WaitSQL["TimeOut"] = 86400000;
		        break;
		      }
		      // Pipe mode listens on one pipe only: the text before the first ';'. For Events
		      // "P1;P2" it receives from P1. The receive status is returned in :Status.
		      case JallaRel.Odac.TEventType.etPipe:
		      {
		        WaitSQL.SQL.Text = "begin :Status := DBMS_PIPE.Receive_Message(:Name, :TimeOut); end;";
		        WaitSQL["Status"] = (sbyte)0;
		        Position = Borland.Delphi.Units.System.Pos(";", Events);
		        if (Position > 0)
		          EventName = Borland.Delphi.Units.System.Copy(Events, 1, Position - 1);
		        else
		          EventName = Events;
		        WaitSQL["Name"] = EventName;
		        if (FTimeOut >= 0)
		          WaitSQL["TimeOut"] = FTimeOut;
		        else
		          WaitSQL["TimeOut"] = 86400000;
		        break;
		      }
		    }
		    // Set before Prepare and Execute, and cleared again if either throws, so a failed
		    // start leaves Active false and the error reaches the caller.
		    FActive = true;
		    try
		    {
		      WaitSQL.Prepare();
		      WaitSQL.Execute();
		    }
		    catch (Exception ex)
		    {
		    	object E = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
		      Borland.Delphi.Units.System.CurrentExceptObject = E;
		      FActive = false;
		      throw;
		    }
		  }
		}
				
		/// <summary>
		/// Does nothing while inactive. FActive and the timer are cleared first so that OnTimer
		/// cannot restart the wait during shutdown. Stoping is true only while the wait is being
		/// woken, and the finally block resets it even when sending fails.
		/// </summary>
		public void Stop()
		{
		  int Position;
		  string EventName;
		
		  if (FActive)
		  {
		    FActive = false;
		    FTimer.Enabled = false;
		    Stoping = true;
		    try
		    {
		      // The terminate message goes to the same first name that the pipe wait listens on.
		      Position = Borland.Delphi.Units.System.Pos(";", Events);
		      if (Position > 0)
		        EventName = Borland.Delphi.Units.System.Copy(Events, 1, Position - 1);
		      else
		        EventName = Events;
		      if (FSession.Connected)
		      {
		        SendEvent(EventName, "__ODAC_Terminate_Event__");
		        // SendEvent commits on its own only when FAutoCommit is true, so committing here
		        // when it is false means the terminate signal is committed in both cases.
		        if ((FEventType == JallaRel.Odac.TEventType.etAlert) && !FAutoCommit)
		          FSession.Commit();
		      }
		      if (InternalSession.Connected)
		      {
		        // Gives the running wait up to 3 in WaitExecuting's units to finish after the
		        // wake-up; if it is still running after that, the statement is broken off.
		        if (!WaitSQL.WaitExecuting(3))
		          WaitSQL.BreakExec();
		      }
		    }
		    finally
		    {
		      Stoping = false;
		    }
		    // Removing registrations and disconnecting are done as a best effort: any exception is
		    // caught and discarded, so Stop always completes once it has started.
		    try
		    {
		      if (FEventType == JallaRel.Odac.TEventType.etAlert)
		        RemoveEvents();
		      InternalSession.Disconnect();
		    }
		    catch (Exception ex)
		    {
		    	object E = ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) ex).WrappedException : ex;
		      Borland.Delphi.Units.System.CurrentExceptObject = E;
		      Borland.Delphi.Units.System.CurrentExceptObject = null;
		    }
		  }
		}
				
		/// <summary>
		/// Reads the next item from the pipe message buffer of InternalSession, which is the
		/// session whose wait received the message. mtNone returns Null without running SQL.
		/// Otherwise a seed of the matching kind (1.0, an empty string or today's date) is bound to
		/// :Item, and the unpacked value is read back from the session's SQL parameter.
		/// </summary>
		[return: Borland.Vcl.Variant]
		public Object UnpackMessage()
		{
		  object Result;
		  switch (NextItemType())
		  {
		    case JallaRel.Odac.TMessageType.mtNone:
		    {
		      Result = Borland.Vcl.Units.Variants.Null();
		  		    return Result;
		    }
		    case JallaRel.Odac.TMessageType.mtNumber:
		      Result = 1.0;
		      break;
		    case JallaRel.Odac.TMessageType.mtString:
		      Result = "";
		      break;
		    case JallaRel.Odac.TMessageType.mtDate:
		      Result = Borland.Vcl.Units.SysUtils.Date();
		      break;
		    default:
		      Result = Borland.Vcl.Units.Variants.Null();
		      break;
		  }
		  InternalSession.ExecSQL("begin DBMS_PIPE.Unpack_Message(:Item); end;", new object[]{Result});
		  Result = InternalSession.SQL["Item"];
		  return Result;
		}
				
		/// <summary>
		/// Stores the unpacked value in Item and returns a boxed boolean from VarIsNull, which is
		/// true when the next item type was mtNone or the value read back was Null.
		/// </summary>
		[return: Borland.Vcl.Variant]
		public Object UnpackMessage([Borland.Vcl.Variant] ref Object Item)
		{
		  Item = UnpackMessage();
		  object Result;
		  Result =  Borland.Vcl.Units.Variants.VarIsNull(Item);
		  return Result;
		}
				
		/// <summary>
		/// Asks DBMS_PIPE for the type code of the next buffered item on InternalSession. Codes 6,
		/// 9 and 12 map to number, string and date; 0 and any other code give mtNone.
		/// </summary>
		public JallaRel.Odac.TMessageType NextItemType()
		{
		  JallaRel.Odac.TMessageType Result;
		  Result = JallaRel.Odac.TMessageType.mtNone;
		  int iResult;
		  iResult = System.Convert.ToInt32(InternalSession.ExecSQL("begin :Result := DBMS_PIPE.Next_Item_Type; end;", new object[]{(byte)0}));
		  switch (iResult)
		  {
		    case 0:
		      Result = JallaRel.Odac.TMessageType.mtNone;
		      break;
		    case 6:
		      Result = JallaRel.Odac.TMessageType.mtNumber;
		      break;
		    case 9:
		      Result = JallaRel.Odac.TMessageType.mtString;
		      break;
		    case 12:
		      Result = JallaRel.Odac.TMessageType.mtDate;
		      break;
		  }
		  return Result;
		}
				
		/// <summary>
		/// Purges the first pipe named in Events. It runs through FSession, not through the
		/// listening session.
		/// </summary>
		public void PurgePipe()
		{
		  int Position;
		  string EventName;
		
		  Position = Borland.Delphi.Units.System.Pos(";", Events);
		  if (Position > 0)
		    EventName = Borland.Delphi.Units.System.Copy(Events, 1, Position - 1);
		  else
		    EventName = Events;
		  FSession.ExecSQL("begin DBMS_PIPE.Purge(:Name); end;", new object[]{EventName});
		}
				
		/// <summary>
		/// Sends a message under Name through FSession. FSession.SQL.AutoCommit is switched off for
		/// the call and restored in the finally block, even when the send fails. An alert is
		/// followed by an explicit commit only when FAutoCommit is true. A pipe message is packed
		/// and sent with no commit.
		/// </summary>
		public void SendEvent(string Name, string Message)
		{
		  bool AutoCommit;
		
		  AutoCommit = FSession.SQL.AutoCommit;
		  FSession.SQL.AutoCommit = false;
		  try
		  {
		    switch (FEventType)
		    {
		      case JallaRel.Odac.TEventType.etAlert:
		      {
		        // With SelfEvents false, the outgoing alert text is remembered in FSelfMessage
		        // before the signal is sent.
		        if (!FSelfEvents)
		          FSelfMessage = Message;
		        FSession.ExecSQL("begin DBMS_ALERT.Signal(:Name, :Message); end;", new object[]{Name, Message});
		        if (FAutoCommit)
		          FSession.Commit();
		        break;
		      }
		      case JallaRel.Odac.TEventType.etPipe:
		      {
		        PackMessage(Message);
		        SendPipeMessage(Name);
		        break;
		      }
		    }
		  }
		  finally
		  {
		    FSession.SQL.AutoCommit = AutoCommit;
		  }
		}
				
		/// <summary>
		/// PutMessage, GetMessage, NextMessageType and SendMessage below are aliases that pass
		/// straight to PackMessage, UnpackMessage, NextItemType and SendPipeMessage.
		/// </summary>
		public void PutMessage([Borland.Vcl.Variant] Object Item)
		{
		  PackMessage(Item);
		}
				
		[return: Borland.Vcl.Variant]
		public Object GetMessage()
		{
		  object Result;
		  Result = UnpackMessage();
		  return Result;
		}
				
		[return: Borland.Vcl.Variant]
		public Object GetMessage([Borland.Vcl.Variant] ref Object Item)
		{
		  object Result;
		  Result = UnpackMessage(ref Item);
		  return Result;
		}
				
		public JallaRel.Odac.TMessageType NextMessageType()
		{
		  JallaRel.Odac.TMessageType Result;
		  Result = NextItemType();
		  return Result;
		}
				
		/// <summary>
		/// The default argument is an empty string, which is passed to SendPipeMessage unchanged.
		/// </summary>
		public void SendMessage([System.Runtime.InteropServices.DefaultParameterValue("")] string Name)
		{
		  SendPipeMessage(Name);
		}
				
		/// <summary>
		/// Exposes the private listening session. It is hidden from the property browser because
		/// its settings are overwritten from Session on each connect.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public JallaRel.Odac.TOraSession AlerterSession
		{
			get
			{
			  JallaRel.Odac.TOraSession Result = InternalSession;
			  return Result;
			}
		}
		
		/// <summary>
		/// The setter goes through SetSession, so changing the session stops an active listener.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public JallaRel.Odac.TOraSession Session
		{
			get
			{
			  JallaRel.Odac.TOraSession Result = FSession;
			  return Result;
			}
			set
			{
			  SetSession(value);
			}
		}
		
		[System.ComponentModel.Browsable(true)]
		public string Events
		{
			get
			{
			  string Result = FEvents;
			  return Result;
			}
			set
			{
			  SetEvents(value);
			}
		}
		
		/// <summary>
		/// Read by Start when it builds the wait, so a change while active takes effect only on the
		/// next Start.
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.Browsable(true)]
		public int TimeOut
		{
			get
			{
			  int Result = FTimeOut;
			  return Result;
			}
			set
			{
			  FTimeOut = value;
			}
		}
		
		/// <summary>
		/// Assigning a value only stores it; the setter does not touch FTimer.
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.Browsable(true)]
		public int Interval
		{
			get
			{
			  int Result = FInterval;
			  return Result;
			}
			set
			{
			  FInterval = value;
			}
		}
		
		/// <summary>
		/// The setter goes through SetEventType, which stops the listener before switching.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public JallaRel.Odac.TEventType EventType
		{
			get
			{
			  JallaRel.Odac.TEventType Result = FEventType;
			  return Result;
			}
			set
			{
			  SetEventType(value);
			}
		}
		
		/// <summary>
		/// Decides whether SendEvent commits after an alert signal and, when false, makes Stop
		/// commit its terminate signal itself.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)(-1))]
		[System.ComponentModel.Browsable(true)]
		public bool AutoCommit
		{
			get
			{
			  bool Result = FAutoCommit;
			  return Result;
			}
			set
			{
			  FAutoCommit = value;
			}
		}
		
		/// <summary>
		/// Reading gives FActive. Writing goes through SetActive, which defers the value while the
		/// component is streamed in.
		/// </summary>
		[System.ComponentModel.DefaultValue((short)0)]
		[System.ComponentModel.Browsable(true)]
		public bool Active
		{
			get
			{
			  bool Result = FActive;
			  return Result;
			}
			set
			{
			  SetActive(value);
			}
		}
		
		/// <summary>
		/// The Synchronized accessors lock on the instance, so reading and replacing the handler do
		/// not overlap between threads.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Odac.TOnEventEvent get_OnEvent()
		{
		  JallaRel.Odac.TOnEventEvent Result = FOnEvent;
		  return Result;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnEvent(JallaRel.Odac.TOnEventEvent Value)
		{
		  FOnEvent = Value;
		}
		
		/// <summary>
		/// Holds a single handler: add replaces any previous handler, and remove clears it
		/// whichever handler is passed.
		/// </summary>
		public event JallaRel.Odac.TOnEventEvent OnEvent
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				set_OnEvent(value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				set_OnEvent(null);
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public JallaRel.Odac.TOnTimeOutEvent get_OnTimeOut()
		{
		  JallaRel.Odac.TOnTimeOutEvent Result = FOnTimeOut;
		  return Result;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public void set_OnTimeOut(JallaRel.Odac.TOnTimeOutEvent Value)
		{
		  FOnTimeOut = Value;
		}
		
		/// <summary>
		/// Same single-handler behaviour as OnEvent: add replaces the handler, and remove clears
		/// it.
		/// </summary>
		public event JallaRel.Odac.TOnTimeOutEvent OnTimeOut
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				set_OnTimeOut(value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				set_OnTimeOut(null);
			}
		}
		
		/// <summary>
		/// Name handling is delegated to TComponentHelper; the get_ and set_ methods give the
		/// Delphi-style property accessors.
		/// </summary>
		[return: Borland.Vcl.TComponentName]
		protected internal string GetName()
		{
			 return Borland.Vcl.TComponentHelper.GetName(this);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		[return: Borland.Vcl.TComponentName]
		public string get_Name()
		{
		  string Result = GetName();
		  return Result;
		}
		
		/// <summary>
		/// Virtual so that subclasses can change renaming; the interface member and set_Name both
		/// route here.
		/// </summary>
		protected internal virtual void SetName([System.Runtime.InteropServices.In][param: Borland.Vcl.TComponentName] string NewName)
		{
			 Borland.Vcl.TComponentHelper.SetName(this, NewName);
		}
		
		void Borland.Vcl.IComponentLifecycle.SetName(string NewName)
		{
		  SetName(NewName);
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void set_Name([System.Runtime.InteropServices.In][param: Borland.Vcl.TComponentName] string NewName)
		{
		  SetName(NewName);
		}
		
		/// <summary>
		/// Tells the streaming system whether Name is written out, as decided by TComponentHelper.
		/// </summary>
		public bool stored_Name()
		{
			return Borland.Vcl.TComponentHelper.stored_Name(this);
		}
		
		/// <summary>
		/// Tag is stored by TComponentHelper as a variant value, not in a field of this class.
		/// </summary>
		[return: Borland.Vcl.Variant]
		protected internal object GetTag()
		{
			 return Borland.Vcl.TComponentHelper.GetTag(this);
		}
		
		[System.ComponentModel.Browsable(true)]
		[Borland.Vcl.Variant]
		public object Tag
		{
			[return: Borland.Vcl.Variant]
			get
			{
			  object Result = GetTag();
			  return Result;
			}
			[param: Borland.Vcl.Variant]
			set
			{
			  SetTag(value);
			}
		}
		
		protected internal void SetTag([Borland.Vcl.Variant]object Value)
		{
		  Borland.Vcl.TComponentHelper.SetTag(this, Value);
		}
				
		/// <summary>
		/// Streaming and child hooks from here on delegate to TComponentHelper with this instance
		/// as the component.
		/// </summary>
		protected internal void ChangeName([System.Runtime.InteropServices.In][param: Borland.Vcl.TComponentName] string NewName)
		{
		  Borland.Vcl.TComponentHelper.ChangeName(this, NewName);
		}
				
		/// <summary>
		/// Lets the filer add extra streamed properties through the helper.
		/// </summary>
		protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer)
		{
		  Borland.Vcl.TComponentHelper.DefineProperties(this, Filer);
		}
				
		void Borland.Vcl.IPersistentComponent.DefineProperties(Borland.Vcl.TFiler Filer)
		{
		  DefineProperties(Filer);
		}
				
		protected internal virtual void GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
		  Borland.Vcl.TComponentHelper.GetChildren(this, Proc, Root);
		}
				
		void Borland.Vcl.IComponentLifecycle.GetChildren(Borland.Vcl.TGetChildProc Proc, System.ComponentModel.Component Root)
		{
		  GetChildren(Proc, Root);
		}
				
		/// <summary>
		/// GetChildOwner and GetChildParent return whatever the helper computes; the interface
		/// versions call the virtual methods.
		/// </summary>
		protected internal virtual System.ComponentModel.Component GetChildOwner()
		{
		  System.ComponentModel.Component Result;
		  Result = Borland.Vcl.TComponentHelper.GetChildOwner(this);
		  return Result;
		}
				
		System.ComponentModel.Component Borland.Vcl.IComponentLifecycle.GetChildOwner()
		{
		  System.ComponentModel.Component Result;
		  Result = GetChildOwner();
		  return Result;
		}
				
		protected internal virtual System.ComponentModel.Component GetChildParent()
		{
		  System.ComponentModel.Component Result;
		  Result = Borland.Vcl.TComponentHelper.GetChildParent(this);
		  return Result;
		}
				
		System.ComponentModel.Component Borland.Vcl.IComponentLifecycle.GetChildParent()
		{
		  System.ComponentModel.Component Result;
		  Result = GetChildParent();
		  return Result;
		}
				
		/// <summary>
		/// Owner lookup for the persistence interface, delegated to TComponentHelper.
		/// </summary>
		protected internal virtual System.MarshalByRefObject GetOwner()
		{
		  System.MarshalByRefObject Result;
		  Result = Borland.Vcl.TComponentHelper.GetOwner(this);
		  return Result;
		}
				
		System.MarshalByRefObject Borland.Vcl.IPersistentComponent.GetOwner()
		{
		  System.MarshalByRefObject Result;
		  Result = GetOwner();
		  return Result;
		}
				
		/// <summary>
		/// Returns the design-time site object kept by TComponentHelper.
		/// </summary>
		protected internal Borland.Vcl.TComponentSite GetSiteObject()
		{
			 return Borland.Vcl.TComponentHelper.GetSiteObject(this);
		}
				
		/// <summary>
		/// Handler passed to the helper when a related object is disposed.
		/// </summary>
		protected internal void HandleDisposed(object Sender, System.EventArgs Args)
		{
		  Borland.Vcl.TComponentHelper.HandleDisposed(this, Sender, Args);
		}
				
		protected internal virtual void PaletteCreated()
		{
		  Borland.Vcl.TComponentHelper.PaletteCreated(this);
		}
				
		void Borland.Vcl.IComponentLifecycle.PaletteCreated()
		{
		  PaletteCreated();
		}
				
		/// <summary>
		/// Reading component state is delegated to the helper; Loaded runs after it completes.
		/// </summary>
		protected internal virtual void ReadState(Borland.Vcl.TReader Reader)
		{
		  Borland.Vcl.TComponentHelper.ReadState(this, Reader);
		}
				
		void Borland.Vcl.IComponentLifecycle.ReadState(Borland.Vcl.TReader Reader)
		{
		  ReadState(Reader);
		}
				
		/// <summary>
		/// SetAncestor, SetDesigning, SetInline and SetDesignInstance pass the component state
		/// flags to TComponentHelper.
		/// </summary>
		protected internal void SetAncestor(bool Value)
		{
		  Borland.Vcl.TComponentHelper.SetAncestor(this, Value);
		}
				
		protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] bool SetChildren)
		{
		  Borland.Vcl.TComponentHelper.SetDesigning(this, Value, SetChildren);
		}
				
		protected internal void SetInline(bool Value)
		{
		  Borland.Vcl.TComponentHelper.SetInline(this, Value);
		}
				
		protected internal void SetDesignInstance(bool Value)
		{
		  Borland.Vcl.TComponentHelper.SetDesignInstance(this, Value);
		}
				
		protected internal virtual void SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
		  Borland.Vcl.TComponentHelper.SetChildOrder(this, Child, Order);
		}
				
		void Borland.Vcl.IComponentLifecycle.SetChildOrder(System.ComponentModel.Component Child, int Order)
		{
		  SetChildOrder(Child, Order);
		}
				
		/// <summary>
		/// Updating and Updated bracket designer updates and forward to the helper.
		/// </summary>
		protected internal virtual void Updating()
		{
		  Borland.Vcl.TComponentHelper.Updating(this);
		}
				
		void Borland.Vcl.IComponentLifecycle.Updating()
		{
		  Updating();
		}
				
		protected internal virtual void Updated()
		{
		  Borland.Vcl.TComponentHelper.Updated(this);
		}
				
		void Borland.Vcl.IComponentLifecycle.Updated()
		{
		  Updated();
		}
				
		/// <summary>
		/// Name and container validation are delegated to the helper; these virtual hooks let
		/// subclasses add checks.
		/// </summary>
		protected internal virtual void ValidateRename(System.ComponentModel.Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
		{
		  Borland.Vcl.TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}
				
		void Borland.Vcl.IComponentLifecycle.ValidateRename(System.ComponentModel.Component AComponent, string CurName, string NewName)
		{
		  ValidateRename(AComponent, CurName, NewName);
		}
				
		protected internal virtual void ValidateContainer(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.ValidateContainer(this, AComponent);
		}
				
		void Borland.Vcl.IComponentLifecycle.ValidateContainer(System.ComponentModel.Component AComponent)
		{
		  ValidateContainer(AComponent);
		}
				
		protected internal virtual void ValidateInsert(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.ValidateInsert(this, AComponent);
		}
				
		void Borland.Vcl.IComponentLifecycle.ValidateInsert(System.ComponentModel.Component AComponent)
		{
		  ValidateInsert(AComponent);
		}
				
		/// <summary>
		/// Writing component state is delegated to the helper.
		/// </summary>
		protected internal virtual void WriteState(Borland.Vcl.TWriter Writer)
		{
		  Borland.Vcl.TComponentHelper.WriteState(this, Writer);
		}
				
		void Borland.Vcl.IComponentLifecycle.WriteState(Borland.Vcl.TWriter Writer)
		{
		  WriteState(Writer);
		}
				
		/// <summary>
		/// Public component operations below are thin wrappers over TComponentHelper with this
		/// instance as the subject.
		/// </summary>
		public void DestroyComponents()
		{
		  Borland.Vcl.TComponentHelper.DestroyComponents(this);
		}
				
		public void Destroying()
		{
		  Borland.Vcl.TComponentHelper.Destroying(this);
		}
				
		public virtual bool ExecuteAction(Borland.Vcl.TBasicAction Action)
		{
		  bool Result;
		  Result = Borland.Vcl.TComponentHelper.ExecuteAction(this, Action);
		  return Result;
		}
				
		public System.ComponentModel.Component FindComponent([System.Runtime.InteropServices.In] string AName)
		{
		  System.ComponentModel.Component Result;
		  Result = Borland.Vcl.TComponentHelper.FindComponent(this, AName);
		  return Result;
		}
				
		/// <summary>
		/// Free notification registration that SetSession uses on the session so that Notification
		/// learns when it is freed.
		/// </summary>
		public void FreeNotification(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.FreeNotification(this, AComponent);
		}
				
		public void RemoveFreeNotification(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.RemoveFreeNotification(this, AComponent);
		}
				
		/// <summary>
		/// Enumerates the owned components through the helper's enumerator.
		/// </summary>
		public Borland.Vcl.TComponentEnumerator GetEnumerator()
		{
		  Borland.Vcl.TComponentEnumerator Result;
		  Result = Borland.Vcl.TComponentHelper.GetEnumerator(this);
		  return Result;
		}
				
		public virtual System.ComponentModel.Component GetParentComponent()
		{
		  System.ComponentModel.Component Result;
		  Result = Borland.Vcl.TComponentHelper.GetParentComponent(this);
		  return Result;
		}
				
		public virtual string GetNamePath()
		{
		  string Result;
		  Result = Borland.Vcl.TComponentHelper.GetNamePath(this);
		  return Result;
		}
				
		public virtual bool HasParent()
		{
		  bool Result;
		  Result = Borland.Vcl.TComponentHelper.HasParent(this);
		  return Result;
		}
				
		public void InsertComponent(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.InsertComponent(this, AComponent);
		}
				
		public void RemoveComponent(System.ComponentModel.Component AComponent)
		{
		  Borland.Vcl.TComponentHelper.RemoveComponent(this, AComponent);
		}
				
		public virtual void SetParentComponent(System.ComponentModel.Component Value)
		{
		  Borland.Vcl.TComponentHelper.SetParentComponent(this, Value);
		}
				
		public void SetSubComponent(bool IsSubComponent)
		{
		  Borland.Vcl.TComponentHelper.SetSubComponent(this, IsSubComponent);
		}
				
		public virtual bool UpdateAction(Borland.Vcl.TBasicAction Action)
		{
		  bool Result;
		  Result = Borland.Vcl.TComponentHelper.UpdateAction(this, Action);
		  return Result;
		}
				
		/// <summary>
		/// Interface reference checks are delegated to the helper.
		/// </summary>
		public bool IsImplementorOf([System.Runtime.InteropServices.In][Borland.Delphi.IInterface] Object I)
		{
		  bool Result;
		  Result = Borland.Vcl.TComponentHelper.IsImplementorOf(this, I);
		  return Result;
		}
				
		public bool ReferenceInterface([System.Runtime.InteropServices.In][Borland.Delphi.IInterface] Object I, Borland.Vcl.TOperation Operation)
		{
		  bool Result;
		  Result = Borland.Vcl.TComponentHelper.ReferenceInterface(this, I, Operation);
		  return Result;
		}
				
		/// <summary>
		/// Static helpers that act on any component instance, not only this one.
		/// </summary>
		public static void ChangeComponentName(System.ComponentModel.Component Instance, [System.Runtime.InteropServices.In] string NewName)
		{
		  Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
		}
				
		public static void SetComponentParent(System.ComponentModel.Component Instance, System.ComponentModel.Component Parent)
		{
		  Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
		}
				
		/// <summary>
		/// AssignTo, Assign and GetRootDesigner delegate to TPersistentHelper.
		/// </summary>
		protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
		{
		  Borland.Vcl.TPersistentHelper.AssignTo(this, Dest);
		}
				
		void Borland.Vcl.IPersistentComponent.AssignTo(System.MarshalByRefObject Dest)
		{
		  AssignTo(Dest);
		}
				
		public virtual void Assign(System.MarshalByRefObject Source)
		{
		  Borland.Vcl.TPersistentHelper.Assign(this, Source);
		}
				
		public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
		{
		  Borland.Vcl.IDesignerNotify Result;
		  Result = Borland.Vcl.TPersistentHelper.GetRootDesigner(this);
		  return Result;
		}
				
		/// <summary>
		/// Free delegates to TObjectHelper; Dispose frees FTimer, WaitSQL and InternalSession
		/// through this method.
		/// </summary>
		public void Free()
		{
		  Borland.Delphi.TObjectHelper.Free(this);
		}
				
		/// <summary>
		/// Returns the class reference through TObjectHelper.
		/// </summary>
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.DelphiClassType))]
		public Borland.Delphi.DelphiClassType ClassType()
		{
			 return Borland.Delphi.TObjectHelper.ClassType(this);
		}
		
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class OraAlerterMetaclass : Borland.Delphi.DelphiClassType
		{ public static OraAlerterMetaclass prototype;
			/// <summary>
			/// The class reference records the TOraAlerter type handle, so it stands for this type.
			/// </summary>
			public OraAlerterMetaclass()
			{
			  FInstanceTypeHandle = typeof(TOraAlerter).TypeHandle;
			}
			
			/// <summary>
			/// Creates the shared prototype reference and forces TOraAlerter's static constructor
			/// to run first.
			/// </summary>
			static OraAlerterMetaclass()
			{
	  			prototype = new OraAlerterMetaclass();
	  			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraAlerter).TypeHandle);
			}
			
			/// <summary>
			/// Constructs a new alerter with the given owner, as the constructor does.
			/// </summary>
			public virtual object CreateInstance(System.ComponentModel.Component Owner)
			{
			  object Result;
			  Result = new TOraAlerter(Owner);
			  return Result;
			}
				
			protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID)
			{
			  Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
					
		}
		
		/// <summary>
		/// Class-level queries take the class reference as Self and delegate to TObjectHelper.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static string ClassName(TOraAlerter.OraAlerterMetaclass Self)
		{
			 return Borland.Delphi.TObjectHelper.ClassName(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static bool ClassNameIs(TOraAlerter.OraAlerterMetaclass Self, [System.Runtime.InteropServices.In] string Name)
		{
			 return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.DelphiClassType))]
		public static Borland.Delphi.DelphiClassType ClassParent(TOraAlerter.OraAlerterMetaclass Self)
		{
			 return Borland.Delphi.TObjectHelper.ClassParent(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static System.Type ClassInfo(TOraAlerter.OraAlerterMetaclass Self)
		{
			 return Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static bool InheritsFrom(TOraAlerter.OraAlerterMetaclass Self, Borland.Delphi.DelphiClassType AClass)
		{
			 return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static System.Reflection.MemberInfo MethodAddress(TOraAlerter.OraAlerterMetaclass Self, [System.Runtime.InteropServices.In] string AName)
		{
			 return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}
		
		[Borland.Delphi.TMethodAttribute(0x00000004U)]
		public static string MethodName(TOraAlerter.OraAlerterMetaclass Self, System.Reflection.MemberInfo ACode)
		{
			 return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}
		
		/// <summary>
		/// FieldAddress and Dispatch delegate instance reflection and message dispatch to
		/// TObjectHelper.
		/// </summary>
		public Object FieldAddress([System.Runtime.InteropServices.In] string AName)
		{
			 return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			 Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}
		
		/// <summary>
		/// Forces the class constructor of JallaRel.Odac.Units.OraAlerter to run before this type
		/// is used.
		/// </summary>
		static TOraAlerter()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraAlerter).TypeHandle);
		}
			
  }
}
