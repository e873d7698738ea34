/*
 * Configures a database connection component and its options object, and passes their settings to
 * the underlying connection object. TMyConnectionOptions holds the compress, protocol, embedded
 * and direct flags. Each setter checks that the owner connection is inactive, and forwards a
 * changed value to the live connection through SetProp or SetAPI when one exists. TMyConnection
 * adds port, SSL options and an IO handler. FillConnectionParameters and FillConnectionProps copy
 * all of these into a new connection before it opens. Most of the remaining members republish base
 * properties and events to the designer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using DelphiSystem = Borland.Delphi.Units.System;


namespace JallaRel.MyDac {

	/// <summary>
	/// Options owned by a TMyConnection. Every setter casts FOwner to TCustomMyConnection, so the
	/// owner must be of that type.
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public class TMyConnectionOptions : TCustomMyConnectionOptions {
		protected internal bool FCompress;
		protected internal TMyProtocol FProtocol;
		protected internal bool FEmbedded;
		protected internal bool FDirect;

		/// <summary>
		/// Runs the base copy first, then copies Compress and Protocol through the destination's
		/// setters. A changed value therefore runs the destination's CheckInactive.
		/// </summary>
		protected override void AssignTo(MarshalByRefObject Dest) {
			base.AssignTo(Dest);
			if (Dest is TMyConnectionOptions) {
				(Dest as TMyConnectionOptions).Compress = Compress;
				(Dest as TMyConnectionOptions).Protocol = Protocol;
			}
		}

		/// <summary>
		/// Does nothing when the value is unchanged, so setting the same value on an active
		/// connection raises nothing. Otherwise it calls CheckInactive before the field changes. It
		/// pushes the value under code 1007, which is the same code FillConnectionProps uses.
		/// </summary>
		protected internal void SetCompress([In] bool Value) {
			if (FCompress != Value) {
				(FOwner as TCustomMyConnection).CheckInactive();
				FCompress = Value;
				if ((FOwner as TCustomMyConnection).IConnection() != null)
					(FOwner as TCustomMyConnection).IConnection().SetProp(1007, Value);
			}
		}

		/// <summary>
		/// Same pattern as SetCompress: the protocol is pushed as its integer value under code
		/// 1011, matching FillConnectionProps.
		/// </summary>
		protected internal void SetProtocol([In] TMyProtocol Value) {
			if (FProtocol != Value) {
				(FOwner as TCustomMyConnection).CheckInactive();
				FProtocol = Value;
				if ((FOwner as TCustomMyConnection).IConnection() != null)
					(FOwner as TCustomMyConnection).IConnection().SetProp(1011, (int)Value);
			}
		}

		/// <summary>
		/// Chooses the API for the live connection in priority order: embedded first, then direct,
		/// then client. For example, Embedded=true with Direct=true (the default) selects the
		/// embedded API. Nothing happens if no connection object exists yet, because
		/// FillConnectionProps makes the same choice later.
		/// </summary>
		protected internal override void SetAPI() {
			if ((FOwner as TCustomMyConnection).IConnection() != null) {
				if (FEmbedded)
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, (FOwner as TCustomMyConnection).IConnection(), MySqlApi.MyAPIEmbedded);
				else if (FDirect)
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, (FOwner as TCustomMyConnection).IConnection(), MySqlApiDirect.MyAPIDirect);
				else
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, (FOwner as TCustomMyConnection).IConnection(), MySqlApi.MyAPIClient);
			}
		}

		/// <summary>
		/// Re-runs SetAPI after the flag changes, so the live connection's API always follows the
		/// current flag combination.
		/// </summary>
		protected internal void SetEmbedded([In] bool Value) {
			if (FEmbedded != Value) {
				(FOwner as TCustomMyConnection).CheckInactive();
				FEmbedded = Value;
				SetAPI();
			}
		}

		protected internal void SetDirect([In] bool Value) {
			if (FDirect != Value) {
				(FOwner as TCustomMyConnection).CheckInactive();
				FDirect = Value;
				SetAPI();
			}
		}

		/// <summary>
		/// Direct starts true, so a new options object selects the direct API unless Embedded is
		/// set.
		/// </summary>
		public TMyConnectionOptions(TMyConnection Owner)
			: base(Owner) {
			FDirect = true;
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool Compress {
			get {
				return FCompress;
			}
			[param: In]
			set {
				SetCompress(value);
			}
		}

		/// <summary>
		/// These `new` properties republish inherited options to the designer, with their own
		/// attributes, and forward to the base unchanged.
		/// </summary>
		[Browsable(true)]
		[DefaultValue((short)0)]
		public new bool UseUnicode {
			get {
				return base.UseUnicode;
			}
			[param: In]
			set {
				base.UseUnicode = value;
			}
		}

		[Browsable(true)]
		public new string Charset {
			get {
				return base.Charset;
			}
			[param: In]
			set {
				base.Charset = value;
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public TMyProtocol Protocol {
			get {
				return FProtocol;
			}
			[param: In]
			set {
				SetProtocol(value);
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool Embedded {
			get {
				return FEmbedded;
			}
			[param: In]
			set {
				SetEmbedded(value);
			}
		}

		[Browsable(true)]
		[DefaultValue((short)(-1))]
		public bool Direct {
			get {
				return FDirect;
			}
			[param: In]
			set {
				SetDirect(value);
			}
		}

		[DefaultValue((short)(-1))]
		[Browsable(true)]
		public new bool KeepDesignConnected {
			get {
				return base.KeepDesignConnected;
			}
			set {
				base.KeepDesignConnected = value;
			}
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public new TDANumericType NumericType
		{
			get
			{
				return base.NumericType;
			}
			set
			{
				base.NumericType = value;
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public new bool DisconnectedMode {
			get {
				return base.DisconnectedMode;
			}
			set {
				base.DisconnectedMode = value;
			}
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public new bool LocalFailover {
			get {
				return base.LocalFailover;
			}
			set {
				base.LocalFailover = value;
			}
		}

	    /// <summary>
	    /// Forces the MyAccess type's static constructor to run before this type is first used.
	    /// </summary>
	    static TMyConnectionOptions() {
	        RuntimeHelpers.RunClassConstructor(typeof(MyAccess).TypeHandle);
	    }
	}

	/// <summary>
	/// Connection component that adds port, SSL options and an optional IO handler to
	/// TCustomMyConnection.
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public class TMyConnection : TCustomMyConnection {
		protected internal int FPort;
		protected internal TMyIOHandler FIOHandler;
		protected internal TMyConnectionSSLOptions FSSLOptions;

		/// <summary>
		/// Copies Port and SSL options before the base copy runs.
		/// </summary>
		protected override void AssignTo(MarshalByRefObject Dest) {
			if (Dest is TMyConnection) {
				(Dest as TMyConnection).Port = Port;
				SSLOptions.AssignTo((Dest as TMyConnection).SSLOptions);
			}
			base.AssignTo(Dest);
		}

		protected internal TMyConnectionOptions GetOptions() {
			return (TMyConnectionOptions)FOptions;
		}

		/// <summary>
		/// Copies the values into the existing options object instead of replacing the reference,
		/// so the owner link stays intact.
		/// </summary>
		protected internal void SetOptions([In] TMyConnectionOptions Value) {
			FOptions.Assign(Value);
		}

		protected internal void SetSSLOptions([In] TMyConnectionSSLOptions Value) {
			FSSLOptions.Assign(Value);
		}

		/// <summary>
		/// A changed port first disconnects, then updates the live connection under code 1002.
		/// Setting the same port again keeps the connection open.
		/// </summary>
		protected internal void SetPort([In] int Value) {
			if (FPort != Value) {
                Disconnect();
				FPort = Value;
				if (FIConnection != null)
					IConnection().SetProp(1002, Value);
			}
		}

		/// <summary>
		/// When FOptions is null, it calls a helper with an "Assertion failure" message before
		/// reading Options.Embedded.
		/// </summary>
		protected internal bool GetEmbedded() {
			if (FOptions == null)
				DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 1909);
			return Options.Embedded;
		}

		protected internal void SetEmbedded([In] bool Value) {
			if (FOptions == null)
				DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 1915);
			Options.Embedded = Value;
		}

		/// <summary>
		/// Swapping handlers unregisters this connection from the old handler and drops its free
		/// notification, then disconnects. It then registers with the new handler and asks to be
		/// notified when the new handler is freed, so Notification can clear the reference. Passing
		/// null just detaches.
		/// </summary>
		protected internal void SetIOHandler(TMyIOHandler Value) {
			if (!Equals(FIOHandler, Value)) {
				if (FIOHandler != null) {
					TMyIOHandlerUtils.UnRegisterClient(TMyIOHandlerUtils.az.kf, FIOHandler, this);
					FIOHandler.RemoveFreeNotification(this);
				}
				Disconnect();
				FIOHandler = Value;
				if (Value != null) {
					TMyIOHandlerUtils.RegisterClient(TMyIOHandlerUtils.az.kf, Value, this);
					FIOHandler.FreeNotification(this);
				}
                // Only a connection object that already exists needs the new handler; a new one
                // receives it in FillConnectionProps.
                if (FIConnection != null)
                    IConnection().IOHandler = FIOHandler;
			}
		}

		/// <summary>
		/// Three cases. Direct without embedded returns a fixed string without touching any
		/// library. A connected instance asks its live connection. Otherwise a temporary connection
		/// is built with the embedded or client API, read, and freed.
		/// </summary>
		protected internal override string GetClientVersion() {
			TMySQLConnection ClientConnection;
			string R;
			// Direct together with Embedded fails this test and reaches the later branches, where
			// Embedded selects the embedded API.
			if (Options.Direct && !Options.Embedded)
				R = "4.1.3 Direct";
			else if (Connected) {
				if (FIConnection == null)
					DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 1889);
				R = IConnection().ClientVer;
			}
			else {
				ClientConnection = new TMySQLConnection();
                // The finally block frees the temporary connection even if reading ClientVer
                // throws.
                try
				{
					if (Embedded)
						TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, ClientConnection, MySqlApi.MyAPIEmbedded);
					else
						TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, ClientConnection, MySqlApi.MyAPIClient);
					R = ClientConnection.ClientVer;
				}
				finally
				{
					ClientConnection.Free();
				}
			}
			return R;
		}

		protected override TDAConnectionOptions CreateOptions() {
			return new TMyConnectionOptions(this);
		}

        /// <summary>
        /// The base fills the common fields first, and this override adds the fields this class
        /// owns.
        /// </summary>
        protected internal override void FillConnectionParameters(ref TMyConnectionParameters ConnectionParameters)
        {
            base.FillConnectionParameters(ref ConnectionParameters);

        	ConnectionParameters.Port = Port;
        	ConnectionParameters.Compress = Options.Compress;
        	ConnectionParameters.Protocol = Options.Protocol;
        	ConnectionParameters.Embedded = Options.Embedded;
        	ConnectionParameters.Direct = Options.Direct;
        }

		/// <summary>
		/// Pushes the IO handler and port unconditionally. API selection, compress, protocol and
		/// SSL settings are pushed only when FOptions exists. The API precedence is the same as in
		/// SetAPI.
		/// </summary>
		protected internal override void FillConnectionProps(TMySQLConnection MySQLConnection) {
			base.FillConnectionProps(MySQLConnection);
			MySQLConnection.IOHandler = FIOHandler;
			MySQLConnection.SetProp(1002, FPort);
			if (FOptions != null) {
				if (Options.Embedded)
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, MySQLConnection, MySqlApi.MyAPIEmbedded);
				else if (Options.Direct)
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, MySQLConnection, MySqlApiDirect.MyAPIDirect);
				else
					TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, MySQLConnection, MySqlApi.MyAPIClient);
				// Reads the option fields directly, bypassing the property getters.
				MySQLConnection.SetProp(1007, Options.FCompress);
				MySQLConnection.SetProp(1011, (int)Options.FProtocol);
				MySQLConnection.SetProp(1020, SSLOptions.ChipherList);
				MySQLConnection.SetProp(1021, SSLOptions.CACert);
				MySQLConnection.SetProp(1022, SSLOptions.Key);
				MySQLConnection.SetProp(1023, SSLOptions.Cert);
			}
		}

		/// <summary>
		/// When the attached handler component is being removed, clearing it through the property
		/// runs SetIOHandler. That unregisters this connection and disconnects before the base
		/// notification runs.
		/// </summary>
		protected override void Notification(Component Component, TOperation Operation) {
			if (Equals(Component, FIOHandler) && (Operation == TOperation.opRemove))
				IOHandler = null;
			base.Notification(Component, Operation);
		}

		/// <summary>
		/// Assigning Port goes through SetPort; FPort starts at zero, so 3306 counts as a change.
		/// FSSLOptions is created after this assignment.
		/// </summary>
		public TMyConnection(Component Owner)
			: base(Owner) {
			Port = 3306;
			FSSLOptions = new TMyConnectionSSLOptions(this);
		}

		/// <summary>
		/// Disposed_ guards against a second call repeating the cleanup. SSL options are freed and
		/// the handler registration removed before base.Destroy runs.
		/// </summary>
		public override void Destroy() {
			if (!Disposed_) {
				SSLOptions.Free();
				if (FIOHandler != null)
					TMyIOHandlerUtils.UnRegisterClient(TMyIOHandlerUtils.az.kf, FIOHandler, this);
				base.Destroy();
                Disposed_ = true;
			}
		}

		/// <summary>
		/// Like the options class, these `new` properties republish base members for the designer
		/// and forward to the base.
		/// </summary>
		[Browsable(true)]
		public new string Database {
			get {
				return base.Database;
			}
			set {
				base.Database = value;
			}
		}

		[DefaultValue(3306)]
		[Browsable(true)]
		public new int Port {
			get {
				return FPort;
			}
			set {
				SetPort(value);
			}
		}

		[DefaultValue(15)]
		[Browsable(true)]
		public new int ConnectionTimeout {
			get {
				return base.ConnectionTimeout;
			}
			[param: In]
			set {
				base.ConnectionTimeout = value;
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public TMyIsolationLevel IsolationLevel {
			get {
				return base.IsolationLevel;
			}
			[param: In]
			set {
				base.IsolationLevel = value;
			}
		}

		[Browsable(true)]
		public TMyConnectionOptions Options {
			get {
				return GetOptions();
			}
			set {
				SetOptions(value);
			}
		}

		[Browsable(true)]
		public TMyConnectionSSLOptions SSLOptions {
			get {
				return FSSLOptions;
			}
			set {
				SetSSLOptions(value);
			}
		}

		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool Embedded {
			get {
				return GetEmbedded();
			}
			set {
				SetEmbedded(value);
			}
		}

		[Browsable(true)]
		public new TPoolingOptions PoolingOptions
		{
			get
			{
				return base.PoolingOptions;
			}
			set
			{
				base.PoolingOptions = value;
			}
		}

		[DefaultValue((short)0)]
		[Browsable(true)]
		public new bool Pooling {
			get {
				return base.Pooling;
			}
			set {
				base.Pooling = value;
			}
		}

		[Browsable(true)]
		public new string Username {
			get {
				return base.Username;
			}
			[param: In]
			set {
				base.Username = value;
			}
		}

		[Browsable(true)]
		public new string Password {
			get {
				return base.Password;
			}
			[param: In]
			set {
				base.Password = value;
			}
		}

		[Browsable(true)]
		public new string Server {
			get {
				return base.Server;
			}
			[param: In]
			set {
				base.Server = value;
			}
		}

		/// <summary>
		/// Explicit accessor methods forward to the base members. stored_Connected reports whether
		/// Connected should be persisted, using IsConnectedStored.
		/// </summary>
		public new bool get_Connected() {
			return base.Connected;
		}

		public new void set_Connected(bool Value) {
			base.Connected = Value;
		}

		public new bool stored_Connected() {
			return IsConnectedStored();
		}

		/// <summary>
		/// Synchronized instance methods lock on this object, so the event accessors below are
		/// serialized per connection.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TNotifyEvent get_AfterConnect() {
			return base.get_AfterConnect();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_AfterConnect(TNotifyEvent Value) {
			base.set_AfterConnect(Value);
		}

		public new event TNotifyEvent AfterConnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.AfterConnect += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.AfterConnect -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TNotifyEvent get_BeforeConnect() {
			return base.get_BeforeConnect();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_BeforeConnect(TNotifyEvent Value) {
			base.set_BeforeConnect(Value);
		}

		public new event TNotifyEvent BeforeConnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.BeforeConnect += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.BeforeConnect -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TNotifyEvent get_AfterDisconnect() {
			return base.get_AfterDisconnect();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_AfterDisconnect(TNotifyEvent Value) {
			base.set_AfterDisconnect(Value);
		}

		public new event TNotifyEvent AfterDisconnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.AfterDisconnect += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.AfterDisconnect -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TNotifyEvent get_BeforeDisconnect() {
			return base.get_BeforeDisconnect();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_BeforeDisconnect(TNotifyEvent Value) {
			base.set_BeforeDisconnect(Value);
		}

		public new event TNotifyEvent BeforeDisconnect {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.BeforeDisconnect += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.BeforeDisconnect -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TLoginEvent get_OnLogin() {
			return base.get_OnLogin();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnLogin(TLoginEvent Value) {
			base.set_OnLogin(Value);
		}

		public new event TLoginEvent OnLogin {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.OnLogin += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.OnLogin -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TDAConnectionErrorEvent get_OnError() {
			return base.get_OnError();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnError(TDAConnectionErrorEvent Value) {
			base.set_OnError(Value);
		}

		public new event TDAConnectionErrorEvent OnError {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				base.OnError += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				base.OnError -= value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new TConnectionLostEvent get_OnConnectionLost() {
			return base.get_OnConnectionLost();
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public new void set_OnConnectionLost(TConnectionLostEvent Value) {
			base.set_OnConnectionLost(Value);
		}

		[Browsable(true)]
		public new TCustomConnectDialog ConnectDialog {
			get {
				return base.ConnectDialog;
			}
			set {
				base.ConnectDialog = value;
			}
		}

		[DefaultValue((short)(-1))]
		[Browsable(true)]
		public new bool LoginPrompt {
			get {
				return base.LoginPrompt;
			}
			set {
				base.LoginPrompt = value;
			}
		}

		/// <summary>
		/// Setting this property runs SetIOHandler, which handles registration, free notification
		/// and disconnecting.
		/// </summary>
		[Browsable(true)]
		public TMyIOHandler IOHandler {
			get {
				return FIOHandler;
			}
			set {
				SetIOHandler(value);
			}
		}

		/// <summary>
		/// Forces the MyAccess static constructor to run before TMyConnection is first used, as in
		/// the options class.
		/// </summary>
		static TMyConnection()
		{
			RuntimeHelpers.RunClassConstructor(typeof(MyAccess).TypeHandle);
		}
	}
}
