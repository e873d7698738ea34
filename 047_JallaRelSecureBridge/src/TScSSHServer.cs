/*
 * Provides an SSH server component: properties hold the port, cipher and host key algorithm sets,
 * authentication kinds, options, timeout, key names and a key storage, and each configuration
 * setter that changes a value first stops the server. Activation goes through SetActive, which
 * holds back a streamed true value until Loaded and otherwise starts or tears down the listen
 * thread wrapper. Whether that wrapper exists and is not terminated defines GetActive. Password
 * and key checks require Storage and hand the decision to storage utilities, while the Do* relays
 * pass connection, channel, shell and data events to single handlers. Standard component and
 * object behavior is forwarded to shared helper classes.
 */
using Borland.Vcl;

using Borland.Delphi;

using System;

using System.Reflection;

using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;

using System.ComponentModel;

using Borland.Delphi.Units;

using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge {
    [TUnitName("JallaRel.SecureBridge.ScSSHServer")]
    public partial class TScSSHServer : Component, IDisposable, Borland.Vcl.IVclComponent, IPersistent {

        /// <summary>
        /// Running the unit type's class constructor here makes sure its static setup has finished
        /// before any server member that relies on it executes; the nested metaclass's static
        /// constructor in turn forces this one to run.
        /// </summary>
        static TScSSHServer() {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSHServer).TypeHandle);
        }

        /// <summary>
        /// Computed on every call rather than cached, and always for the SSH-2 protocol from the
        /// shared utility factory, so no per-instance setting changes the result.
        /// </summary>
        internal string GetServerVersion() {
            return TSshUtil.ServerVersionString(TSshUtil.SshUtilFactory.SharedInstance, SSHProtocol.pSSH2);
        }

        /// <summary>
        /// The configuration setters share one pattern: an unchanged value does nothing, while a
        /// different one first forces the server inactive and then stores it. A caller that changes
        /// Port on a running server from 22 to 2222 finds Active false afterwards and must set it
        /// true again for the new port to be used.
        /// </summary>
        internal void SetPort(int Value) {
            if (Value != FPort) {
                SetActive(false);
                FPort = Value;
            }
        }

        /// <summary>
        /// The static Object.Equals compares the two values, so assigning the same flag combination
        /// again leaves a running server alone.
        /// </summary>
        internal void SetCiphers(TScSymmetricAlgorithms Value) {
            if (!Object.Equals(Value, FCiphers)) {
                SetActive(false);
                FCiphers = Value;
            }
        }

        internal void SetHostKeyAlgorithms(TScAsymmetricAlgorithms Value) {
            if (!Object.Equals(Value, FHostKeyAlgorithms)) {
                SetActive(false);
                FHostKeyAlgorithms = Value;
            }
        }

        /// <summary>
        /// Changing the allowed authentication kinds also stops the listener; neither CheckUserPass
        /// nor CheckUserKey reads this set.
        /// </summary>
        internal void SetAuthentications(TScSSHAuthentications Value) {
            if (!Object.Equals(Value, FAuthentications)) {
                SetActive(false);
                FAuthentications = Value;
            }
        }

        /// <summary>
        /// Unlike the other setters this does not replace FOptions: it hands Value to the existing
        /// object's Assign, so FOptions stays the instance the constructor created and Dispose
        /// frees. Passing the very object already held is skipped by the Object.Equals check.
        /// </summary>
        internal void SetOptions(TScSSHServerOptions Value) {
            if (!Object.Equals(Value, FOptions)) {
                SetActive(false);
                FOptions.Assign(Value);
            }
        }

        /// <summary>
        /// Builds a comma-separated list of SSH-2 names for the selected host key algorithms. It
        /// walks every ordinal of the algorithm enumeration from the minimum to the maximum
        /// reported by its type data and tests the matching bit in HostKeyAlgorithms.
        /// </summary>
        internal string GetHostKeyAlgorithms() {
            int TC_;
            System.Type TC_TScAsymmetricAlgorithm = typeof(TScAsymmetricAlgorithm);
            int TC_TScAsymmetricAlgorithmLow = (int)TypInfo.GetTypeData(TC_TScAsymmetricAlgorithm).MinValue();
            int TC_TScAsymmetricAlgorithmHigh = (int)TypInfo.GetTypeData(TC_TScAsymmetricAlgorithm).MaxValue();
            string result = "";
            TC_ = TC_TScAsymmetricAlgorithmLow;
            if (TC_TScAsymmetricAlgorithmHigh >= TC_) {
                // Raising the upper bound by one makes the do-while's inequality test an inclusive
                // walk: for a range of 0 to 3 the bound becomes 4, and the loop visits 0, 1, 2 and
                // 3 before stopping. The surrounding check skips the loop when the range is empty.
                TC_TScAsymmetricAlgorithmHigh++;
                do {
                    TScAsymmetricAlgorithm H_TScAsymmetricAlgorithm = (TScAsymmetricAlgorithm)(byte)TC_;
                    // The set is held in eight bits, so only ordinals below 8 can be members; an
                    // ordinal of 8 or more counts as absent instead of shifting past the set's
                    // width. For ordinal 1 the mask is 1 << 1 = 2, and the algorithm is listed
                    // when that bit is set.
                    if (((byte)H_TScAsymmetricAlgorithm < 8U ? HostKeyAlgorithms & (TScAsymmetricAlgorithms)(1 << (byte)H_TScAsymmetricAlgorithm) : 0) != 0)
                        result = result + CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.SharedInstance, (TScAsymmetricAlgorithm)(byte)TC_) + ",";
                    TC_++;
                } while (TC_ != TC_TScAsymmetricAlgorithmHigh);
            }
            // Every appended name ends with a comma, so copying all but the last character removes
            // the trailing one: two selected algorithms give name1,name2, before this step and
            // name1,name2 after it. With nothing selected the length is 0, the count passed is -1
            // and the result stays empty.
            result = Borland.Delphi.Units.System.Copy(result, 1, (result?.Length ?? 0) - 1);
            return result;
        }

        /// <summary>
        /// Key names are compared with CompareStrings; only a real difference stops the server and
        /// replaces the stored name.
        /// </summary>
        internal void SetKeyNameRSA(string Value) {
            if (Borland.Delphi.Units.System.CompareStrings(Value, FKeyNameRSA) != 0) {
                SetActive(false);
                FKeyNameRSA = Value;
            }
        }

        internal void SetKeyNameDSA(string Value) {
            if (Borland.Delphi.Units.System.CompareStrings(Value, FKeyNameDSA) != 0) {
                SetActive(false);
                FKeyNameDSA = Value;
            }
        }

        /// <summary>
        /// Keeps free-notification registration in step with the reference. The old storage is told
        /// to stop notifying this server and the new one to start, so Notification can clear
        /// Storage when that component is destroyed. The server is stopped between the two steps,
        /// even when Value is null.
        /// </summary>
        internal void SetStorage(TScStorage Value) {
            if (!Object.Equals(FStorage, Value)) {
                if (FStorage != null)
                    FStorage.RemoveFreeNotification(this);
                SetActive(false);
                FStorage = Value;
                if (Value != null)
                    Value.FreeNotification(this);
            }
        }

        /// <summary>
        /// Changing the timeout also stops the server. The constructor's default is 15, and no
        /// range check is applied to the new value.
        /// </summary>
        internal void SetTimeout(int Value) {
            if (Value != FTimeout) {
                SetActive(false);
                FTimeout = Value;
            }
        }

        /// <summary>
        /// Each Do* relay ignores its Sender argument and passes this server as the sender to the
        /// one stored handler. It does nothing when no handler is assigned.
        /// </summary>
        internal void DoError(object Sender, Exception E) {
            if (FOnError != null)
                FOnError(this, E);
        }

        internal void DoAfterClientConnect(object Sender, TScSSHClientInfo ClientInfo) {
            if (FAfterClientConnect != null)
                FAfterClientConnect(this, ClientInfo);
        }

        internal void DoAfterClientDisconnect(object Sender, TScSSHClientInfo ClientInfo) {
            if (FAfterClientDisconnect != null)
                FAfterClientDisconnect(this, ClientInfo);
        }

        internal void DoClientError(object Sender, TScSSHClientInfo ClientInfo, Exception E) {
            if (FOnClientError != null)
                FOnClientError(this, ClientInfo, E);
        }

        /// <summary>
        /// Direct is passed by reference, so a handler can change it and the caller sees the new
        /// value; with no handler it keeps whatever the caller supplied.
        /// </summary>
        internal void DoBeforeChannelConnect(object Sender, TScSSHChannelInfo ChannelInfo, ref bool Direct) {
            if (FBeforeChannelConnect != null)
                FBeforeChannelConnect(this, ChannelInfo, ref Direct);
        }

        internal void DoAfterChannelDisconnect(object Sender, TScSSHChannelInfo ChannelInfo) {
            if (FAfterChannelDisconnect != null)
                FAfterChannelDisconnect(this, ChannelInfo);
        }

        internal void DoChannelError(object Sender, TScSSHChannelInfo ChannelInfo, Exception E) {
            if (FOnChannelError != null)
                FOnChannelError(this, ChannelInfo, E);
        }

        /// <summary>
        /// The handler receives the caller's own buffer, with Offset and Count marking the data;
        /// the relay neither copies the bytes nor checks the range.
        /// </summary>
        internal void DoDataFromClient(object Sender, TScSSHChannelInfo ChannelInfo, byte[] Buffer, int Offset, int Count) {
            if (FOnDataFromClient != null)
                FOnDataFromClient(this, ChannelInfo, Buffer, Offset, Count);
        }

        internal void DoDataToClient(object Sender, TScSSHChannelInfo ChannelInfo, byte[] Buffer, int Offset, int Count) {
            if (FOnDataToClient != null)
                FOnDataToClient(this, ChannelInfo, Buffer, Offset, Count);
        }

        internal void DoBeforeShellConnect(object Sender, TScSSHClientInfo ClientInfo) {
            if (FBeforeShellConnect != null)
                FBeforeShellConnect(this, ClientInfo);
        }

        internal void DoAfterShellDisconnect(object Sender, TScSSHClientInfo ClientInfo) {
            if (FAfterShellDisconnect != null)
                FAfterShellDisconnect(this, ClientInfo);
        }

        /// <summary>
        /// When the component being removed is the attached storage, assigning null through the
        /// Storage property runs SetStorage, which stops the server and unregisters the
        /// notification before the reference is dropped. The base handling then runs for every
        /// notification.
        /// </summary>
        protected internal virtual void Notification(Component Component, TOperation Operation) {
            if (Object.Equals(Component, FStorage) && Operation == TOperation.opRemove)
                Storage = null;
            TComponentHelper.Notification(this, Component, Operation);
        }

        /// <summary>
        /// Explicit interface members like this one route framework calls to the protected virtual
        /// methods, so an override in a subclass is reached even when the framework calls through
        /// the interface.
        /// </summary>
        void Borland.Vcl.IVclComponent.Notification(Component Component, TOperation Operation) {
            this.Notification(Component, Operation);
        }

        /// <summary>
        /// The server counts as active only while a listen thread wrapper exists and has not been
        /// flagged as terminated; after DoDisconnect the field is null, which reads as inactive.
        /// </summary>
        protected internal bool GetActive() {
            int Temp_ResultInt1 = (FThListen == null || FThListen.Terminated) ? 0 : 1;
            return Temp_ResultInt1 != 0;
        }

        /// <summary>
        /// While the component is being read from a stream, a true value is only remembered in
        /// FStreamedActive, and the listener starts in Loaded once the other properties are in
        /// place. A false value during reading, and any value at other times, goes straight to the
        /// comparison below. DoConnect or DoDisconnect runs only when the requested state differs
        /// from GetActive, so repeated assignments are no-ops.
        /// </summary>
        protected internal void SetActive(bool Value) {
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csReading) != 0 && Value)
                FStreamedActive = Value;
            else {
                if (Value != GetActive()) {
                    if (Value)
                        DoConnect();
                    else
                        DoDisconnect();
                }
            }
        }

        /// <summary>
        /// Base loading runs first so the component state is settled before the deferred
        /// activation. The finally block clears FStreamedActive whether activation succeeded or
        /// failed, so a later Loaded does not try again.
        /// </summary>
        protected internal virtual void Loaded() {
            TComponentHelper.Loaded(this);
            try {
                try {
                    if (FStreamedActive)
                        SetActive(FStreamedActive);
                } catch (Exception ex) {
                    // The caught exception is recorded as the runtime's LastException while it is
                    // being handled.
                    Borland.Delphi.Units.System.LastException = ex;
                    Exception E = ex;
                    // At design time a failed start is shown through ShowException and then
                    // swallowed; at run time the exception is rethrown to the code that loaded the
                    // component.
                    if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
                        SysUtils.ShowException(E, IntPtr.Zero);
                    else
                        throw;
                    // This reset follows the rethrow, so it runs only in the design-time branch
                    // that swallowed the exception.
                    Borland.Delphi.Units.System.LastException = null;
                }
            } finally {
                FStreamedActive = false;
            }
        }

        void Borland.Vcl.IVclComponent.Loaded() {
            this.Loaded();
        }

        /// <summary>
        /// Asks the listen thread to prepare for closing before the wrapper is freed. FreeAndNil
        /// needs an object-typed variable, so the field goes through a temporary and is then
        /// reassigned, leaving FThListen null. With no listener the first step is skipped and
        /// FreeAndNil receives null.
        /// </summary>
        protected internal virtual void DoDisconnect() {
            if (FThListen != null)
                ((WrapperThread)(object)FThListen.Thread).PrepareClose();
            object Temp_LF4 = FThListen;
            SysUtils.FreeAndNil(ref Temp_LF4);
            FThListen = Temp_LF4 as TSSHThreadWrapper;
        }

        /// <summary>
        /// Throws when no storage is attached, then sets Accept before the storage utility sees it.
        /// A password equal to the empty string starts as rejected unless
        /// Options.AllowEmptyPassword is set, and any other password starts as accepted. With
        /// AllowEmptyPassword false and an empty password, for example, the utility is called with
        /// Accept false; whatever it leaves in Accept is what the caller gets.
        /// </summary>
        protected internal void CheckUserPass(TScSSHClientInfo ClientInfo, string Password, ref bool Accept) {
            if (Storage == null)
                throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
            if (!Options.AllowEmptyPassword && Borland.Delphi.Units.System.CompareStrings(Password, "") == 0)
                Accept = false;
            else
                Accept = true;
            TScStorageUtils.CheckUserPass(TScStorageUtils.StorageRef.SharedInstance, Storage, ClientInfo, Password, ref Accept);
        }

        /// <summary>
        /// Key authentication has no local pre-check: Accept starts true and the storage utility
        /// alone decides, with the same error as CheckUserPass when Storage is null.
        /// </summary>
        protected internal void CheckUserKey(TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept) {
            if (Storage == null)
                throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
            Accept = true;
            TScStorageUtils.CheckUserKey(TScStorageUtils.StorageRef.SharedInstance, Storage, ClientInfo, Key, ref Accept);
        }

        /// <summary>
        /// The base component setup runs before any field is touched. FOptions is created here and
        /// freed in Dispose. The remaining assignments set the defaults: four ciphers, RSA host
        /// keys, public-key and password authentication, port 22 and timeout 15.
        /// </summary>
        public TScSSHServer(Component AOwner) {
            TComponentHelper.Create(this, AOwner);
            FOptions = new TScSSHServerOptions();
            FCiphers = TScSymmetricAlgorithms.saTripleDES | TScSymmetricAlgorithms.saBlowfish | TScSymmetricAlgorithms.saAES128 | TScSymmetricAlgorithms.saCast128;
            FHostKeyAlgorithms = TScAsymmetricAlgorithms.aaRSA;
            FAuthentications = TScSSHAuthentications.atPublicKey | TScSSHAuthentications.atPassword;
            FPort = 22;
            FTimeout = 15;
        }

        /// <summary>
        /// Disposed_ makes a second call do nothing. The listener is stopped before the options are
        /// freed, and the flag is set only after base disposal returns.
        /// </summary>
        public virtual void Dispose() {
            if (!Disposed_) {
                DoDisconnect();
                FOptions.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Writes a slice of Buffer to the channel behind ChannelInfo. A null ChannelInfo, and one
        /// whose stream is not a custom SSH channel, both raise the same channel-not-defined error
        /// before anything is written.
        /// </summary>
        public void SendToClient(TScSSHChannelInfo ChannelInfo, byte[] Buffer, int Offset, int Count) {
            if (ChannelInfo == null)
                throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SChannelNotDefined"));
            TScSSHCustomChannel ChStream = TScSSHChannelInfoUtils.GetStream(TScSSHChannelInfoUtils.ChannelInfoRef.SharedInstance, ChannelInfo) as TScSSHCustomChannel;
            if (ChStream == null)
                throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SChannelNotDefined"));
            ChStream.WriteBuffer(Buffer, Offset, Count);
        }

        /// <summary>
        /// Browsable(false) hides this from the property inspector; every read recomputes the
        /// string.
        /// </summary>
        [Browsable(false)]
        public string ServerVersion {
            get {
                return GetServerVersion();
            }
        }

        /// <summary>
        /// Reading Active reports the live listener rather than a stored flag. Writing it goes
        /// through SetActive, so a value streamed in at load time takes effect only in Loaded.
        /// </summary>
        [DefaultValue((short)0)]
        [Browsable(true)]
        public bool Active {
            get {
                return GetActive();
            }
            set {
                SetActive(value);
            }
        }

        /// <summary>
        /// The DefaultValue attributes mark defaults for designers and serializers but assign
        /// nothing; the fields get their starting values only in the constructor.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(22)]
        public int Port {
            get {
                return FPort;
            }
            set {
                SetPort(value);
            }
        }

        [Browsable(true)]
        public string KeyNameRSA {
            get {
                return FKeyNameRSA;
            }
            set {
                SetKeyNameRSA(value);
            }
        }

        [Browsable(true)]
        public string KeyNameDSA {
            get {
                return FKeyNameDSA;
            }
            set {
                SetKeyNameDSA(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)15)]
        public TScSymmetricAlgorithms Ciphers {
            get {
                return FCiphers;
            }
            set {
                SetCiphers(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)2)]
        public TScAsymmetricAlgorithms HostKeyAlgorithms {
            get {
                return FHostKeyAlgorithms;
            }
            set {
                SetHostKeyAlgorithms(value);
            }
        }

        [Browsable(true)]
        [DefaultValue((short)3)]
        public TScSSHAuthentications Authentications {
            get {
                return FAuthentications;
            }
            set {
                SetAuthentications(value);
            }
        }

        /// <summary>
        /// Setting Options copies into the existing object through SetOptions, so the getter keeps
        /// returning the same instance.
        /// </summary>
        [Browsable(true)]
        public TScSSHServerOptions Options {
            get {
                return FOptions;
            }
            set {
                SetOptions(value);
            }
        }

        [Browsable(true), DefaultValue(15)]
        public int Timeout {
            get {
                return FTimeout;
            }
            set {
                SetTimeout(value);
            }
        }

        /// <summary>
        /// Assigning Storage maintains free notifications and stops the server, as SetStorage does.
        /// </summary>
        [Browsable(true)]
        public TScStorage Storage {
            get {
                return FStorage;
            }
            set {
                SetStorage(value);
            }
        }

        /// <summary>
        /// Synchronized locks on this server instance, so reading or writing a handler field cannot
        /// interleave with another synchronized member of the same server.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScError get_OnError() {
            return FOnError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnError(TScError Value) {
            FOnError = Value;
        }

        /// <summary>
        /// Each event holds only one handler: add replaces whatever was assigned before, and remove
        /// clears the field whichever delegate is passed. Subscribing two handlers leaves only the
        /// second, and removing the first then clears the second as well.
        /// </summary>
        public event TScError OnError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_OnError(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScClientEvent get_AfterClientConnect() {
            return FAfterClientConnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterClientConnect(TScClientEvent Value) {
            FAfterClientConnect = Value;
        }

        public event TScClientEvent AfterClientConnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_AfterClientConnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_AfterClientConnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScClientEvent get_AfterClientDisconnect() {
            return FAfterClientDisconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterClientDisconnect(TScClientEvent Value) {
            FAfterClientDisconnect = Value;
        }

        public event TScClientEvent AfterClientDisconnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_AfterClientDisconnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_AfterClientDisconnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScClientError get_OnClientError() {
            return FOnClientError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnClientError(TScClientError Value) {
            FOnClientError = Value;
        }

        public event TScClientError OnClientError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnClientError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_OnClientError(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScBeforeChannelConnect get_BeforeChannelConnect() {
            return FBeforeChannelConnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_BeforeChannelConnect(TScBeforeChannelConnect Value) {
            FBeforeChannelConnect = Value;
        }

        /// <summary>
        /// Handlers of this event receive Direct by reference through DoBeforeChannelConnect and
        /// may change it.
        /// </summary>
        public event TScBeforeChannelConnect BeforeChannelConnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_BeforeChannelConnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_BeforeChannelConnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScAfterChannelDisconnect get_AfterChannelDisconnect() {
            return FAfterChannelDisconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterChannelDisconnect(TScAfterChannelDisconnect Value) {
            FAfterChannelDisconnect = Value;
        }

        public event TScAfterChannelDisconnect AfterChannelDisconnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_AfterChannelDisconnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_AfterChannelDisconnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScChannelError get_OnChannelError() {
            return FOnChannelError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnChannelError(TScChannelError Value) {
            FOnChannelError = Value;
        }

        public event TScChannelError OnChannelError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnChannelError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_OnChannelError(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScBeforeShellConnect get_BeforeShellConnect() {
            return FBeforeShellConnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_BeforeShellConnect(TScBeforeShellConnect Value) {
            FBeforeShellConnect = Value;
        }

        public event TScBeforeShellConnect BeforeShellConnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_BeforeShellConnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_BeforeShellConnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScAfterShellDisconnect get_AfterShellDisconnect() {
            return FAfterShellDisconnect;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterShellDisconnect(TScAfterShellDisconnect Value) {
            FAfterShellDisconnect = Value;
        }

        public event TScAfterShellDisconnect AfterShellDisconnect {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_AfterShellDisconnect(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_AfterShellDisconnect(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScData get_OnDataFromClient() {
            return FOnDataFromClient;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnDataFromClient(TScData Value) {
            FOnDataFromClient = Value;
        }

        /// <summary>
        /// OnDataFromClient and OnDataToClient share the TScData signature, so one method can serve
        /// both directions.
        /// </summary>
        public event TScData OnDataFromClient {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnDataFromClient(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_OnDataFromClient(null);
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TScData get_OnDataToClient() {
            return FOnDataToClient;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnDataToClient(TScData Value) {
            FOnDataToClient = Value;
        }

        public event TScData OnDataToClient {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                set_OnDataToClient(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                set_OnDataToClient(null);
            }
        }

        /// <summary>
        /// Name and Tag handling is forwarded to the shared component helper, with this server
        /// passed as the subject.
        /// </summary>
        [return: TComponentName]
        protected internal string GetName() {
            return TComponentHelper.GetName(this);
        }

        [SpecialName]
        [return: TComponentName]
        public string get_Name() {
            return GetName();
        }

        protected internal virtual void SetName([In, TComponentName] string NewName) {
            TComponentHelper.SetName(this, NewName);
        }

        void Borland.Vcl.IVclComponent.SetName(string NewName) {
            this.SetName(NewName);
        }

        [SpecialName]
        public void set_Name([In, TComponentName] string NewName) {
            SetName(NewName);
        }

        /// <summary>
        /// Whether Name is written when streaming is left to the helper.
        /// </summary>
        public bool stored_Name() {
            return TComponentHelper.stored_Name(this);
        }

        [return: Borland.Vcl.Variant]
        protected internal object GetTag() {
            return TComponentHelper.GetTag(this);
        }

        /// <summary>
        /// Marked as a Variant so the framework treats it as one; the getter and setter only
        /// forward to the helper.
        /// </summary>
        [Browsable(true)]
        [Borland.Vcl.Variant]
        public object Tag {
            [return: Borland.Vcl.Variant]
            get {
                return GetTag();
            }
            [param: Borland.Vcl.Variant]
            set {
                SetTag(value);
            }
        }

        protected internal void SetTag([Borland.Vcl.Variant] object Value) {
            TComponentHelper.SetTag(this, Value);
        }

        protected internal void ChangeName([In, TComponentName] string NewName) {
            TComponentHelper.ChangeName(this, NewName);
        }

        /// <summary>
        /// The streaming hooks DefineProperties, ReadState and WriteState only forward to the
        /// helper and add no server-specific data of their own.
        /// </summary>
        protected internal virtual void DefineProperties(TFiler Filer) {
            TComponentHelper.DefineProperties(this, Filer);
        }

        void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer) {
            this.DefineProperties(Filer);
        }

        protected internal virtual void GetChildren(TGetChildProc Proc, Component Root) {
            TComponentHelper.GetChildren(this, Proc, Root);
        }

        void Borland.Vcl.IVclComponent.GetChildren(TGetChildProc Proc, Component Root) {
            this.GetChildren(Proc, Root);
        }

        protected internal virtual Component GetChildOwner() {
            return TComponentHelper.GetChildOwner(this);
        }

        Component Borland.Vcl.IVclComponent.GetChildOwner() {
            return this.GetChildOwner();
        }

        protected internal virtual Component GetChildParent() {
            return TComponentHelper.GetChildParent(this);
        }

        Component Borland.Vcl.IVclComponent.GetChildParent() {
            return this.GetChildParent();
        }

        protected internal virtual MarshalByRefObject GetOwner() {
            return TComponentHelper.GetOwner(this);
        }

        MarshalByRefObject IPersistent.GetOwner() {
            return this.GetOwner();
        }

        protected internal TComponentSite GetSiteObject() {
            return TComponentHelper.GetSiteObject(this);
        }

        protected internal void HandleDisposed(object Sender, EventArgs Args) {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }

        protected internal virtual void PaletteCreated() {
            TComponentHelper.PaletteCreated(this);
        }

        void Borland.Vcl.IVclComponent.PaletteCreated() {
            this.PaletteCreated();
        }

        protected internal virtual void ReadState(TReader Reader) {
            TComponentHelper.ReadState(this, Reader);
        }

        void Borland.Vcl.IVclComponent.ReadState(TReader Reader) {
            this.ReadState(Reader);
        }

        protected internal void SetAncestor(bool Value) {
            TComponentHelper.SetAncestor(this, Value);
        }

        protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren) {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }

        protected internal void SetInline(bool Value) {
            TComponentHelper.SetInline(this, Value);
        }

        protected internal void SetDesignInstance(bool Value) {
            TComponentHelper.SetDesignInstance(this, Value);
        }

        protected internal virtual void SetChildOrder(Component Child, int Order) {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }

        void Borland.Vcl.IVclComponent.SetChildOrder(Component Child, int Order) {
            this.SetChildOrder(Child, Order);
        }

        protected internal virtual void Updating() {
            TComponentHelper.Updating(this);
        }

        void Borland.Vcl.IVclComponent.Updating() {
            this.Updating();
        }

        protected internal virtual void Updated() {
            TComponentHelper.Updated(this);
        }

        void Borland.Vcl.IVclComponent.Updated() {
            this.Updated();
        }

        protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName) {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }

        void Borland.Vcl.IVclComponent.ValidateRename(Component AComponent, string CurName, string NewName) {
            this.ValidateRename(AComponent, CurName, NewName);
        }

        protected internal virtual void ValidateContainer(Component AComponent) {
            TComponentHelper.ValidateContainer(this, AComponent);
        }

        void Borland.Vcl.IVclComponent.ValidateContainer(Component AComponent) {
            this.ValidateContainer(AComponent);
        }

        protected internal virtual void ValidateInsert(Component AComponent) {
            TComponentHelper.ValidateInsert(this, AComponent);
        }

        void Borland.Vcl.IVclComponent.ValidateInsert(Component AComponent) {
            this.ValidateInsert(AComponent);
        }

        protected internal virtual void WriteState(TWriter Writer) {
            TComponentHelper.WriteState(this, Writer);
        }

        void Borland.Vcl.IVclComponent.WriteState(TWriter Writer) {
            this.WriteState(Writer);
        }

        /// <summary>
        /// The public component operations from here on forward to the component helper, with this
        /// server as the first argument.
        /// </summary>
        public void DestroyComponents() {
            TComponentHelper.DestroyComponents(this);
        }

        public void Destroying() {
            TComponentHelper.Destroying(this);
        }

        public virtual bool ExecuteAction(TBasicAction Action) {
            return TComponentHelper.ExecuteAction(this, Action);
        }

        public Component FindComponent([In] string AName) {
            return TComponentHelper.FindComponent(this, AName);
        }

        /// <summary>
        /// Registers AComponent to be told when this server goes away, the mirror of the call
        /// SetStorage makes on the storage.
        /// </summary>
        public void FreeNotification(Component AComponent) {
            TComponentHelper.FreeNotification(this, AComponent);
        }

        public void RemoveFreeNotification(Component AComponent) {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }

        public TComponentEnumerator GetEnumerator() {
            return TComponentHelper.GetEnumerator(this);
        }

        public virtual Component GetParentComponent() {
            return TComponentHelper.GetParentComponent(this);
        }

        public virtual string GetNamePath() {
            return TComponentHelper.GetNamePath(this);
        }

        public virtual bool HasParent() {
            return TComponentHelper.HasParent(this);
        }

        public void InsertComponent(Component AComponent) {
            TComponentHelper.InsertComponent(this, AComponent);
        }

        public void RemoveComponent(Component AComponent) {
            TComponentHelper.RemoveComponent(this, AComponent);
        }

        public virtual void SetParentComponent(Component Value) {
            TComponentHelper.SetParentComponent(this, Value);
        }

        public void SetSubComponent(bool IsSubComponent) {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }

        public virtual bool UpdateAction(TBasicAction Action) {
            return TComponentHelper.UpdateAction(this, Action);
        }

        public bool IsImplementorOf([In, IInterface] object I) {
            return TComponentHelper.IsImplementorOf(this, I);
        }

        public bool ReferenceInterface([In, IInterface] object I, TOperation Operation) {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }

        public static void ChangeComponentName(Component Instance, [In] string NewName) {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }

        public static void SetComponentParent(Component Instance, Component Parent) {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }

        /// <summary>
        /// Assigning to or from another object only forwards to the persistent helper; no server
        /// field is copied in this class.
        /// </summary>
        protected internal virtual void AssignTo(MarshalByRefObject Dest) {
            TPersistentHelper.AssignTo(this, Dest);
        }

        void IPersistent.AssignTo(MarshalByRefObject Dest) {
            this.AssignTo(Dest);
        }

        public virtual void Assign(MarshalByRefObject Source) {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual IDesignerNotify GetRootDesigner() {
            return TPersistentHelper.GetRootDesigner(this);
        }

        /// <summary>
        /// Free is forwarded to the object helper; Dispose is the member that stops the listener
        /// and frees the options.
        /// </summary>
        public void Free() {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType() {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// Class-level queries take the metaclass instance as Self and forward to the object
        /// helper.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(ServerMetaclass Self) {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(ServerMetaclass Self, [In] string Name) {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(ServerMetaclass Self) {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(ServerMetaclass Self) {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(ServerMetaclass Self, ClassReference AClass) {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(ServerMetaclass Self, [In] string AName) {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(ServerMetaclass Self, MemberInfo ACode) {
            return TObjectHelper.MethodName(Self, ACode);
        }

        /// <summary>
        /// FieldAddress and Dispatch forward to the object helper with this instance.
        /// </summary>
        public object FieldAddress([In] string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Rebuilds Dest from the Ciphers set. Dest is cleared first, then one cipher item is added
        /// per selected algorithm, using the same inclusive ordinal walk and eight-bit guard as
        /// GetHostKeyAlgorithms. With saAES128 and saBlowfish selected, Dest ends with exactly two
        /// items, in ascending ordinal order.
        /// </summary>
        private static void FillCiphers([In] TScSSHServer Self, TScSSHCiphers Dest) {
            Dest.Clear();
            int TC_;
            System.Type TC_TScSymmetricAlgorithm = typeof(TScSymmetricAlgorithm);
            int TC_TScSymmetricAlgorithmLow = (int)TypInfo.GetTypeData(TC_TScSymmetricAlgorithm).MinValue();
            int TC_TScSymmetricAlgorithmHigh = (int)TypInfo.GetTypeData(TC_TScSymmetricAlgorithm).MaxValue();
            TC_ = TC_TScSymmetricAlgorithmLow;
            if (TC_TScSymmetricAlgorithmHigh >= TC_) {
                TC_TScSymmetricAlgorithmHigh++;
                do {
                    TScSymmetricAlgorithm H_TScSymmetricAlgorithm = (TScSymmetricAlgorithm)(byte)TC_;
                    if (((byte)H_TScSymmetricAlgorithm < 8U ? Self.Ciphers & (TScSymmetricAlgorithms)(1 << (byte)H_TScSymmetricAlgorithm) : 0) != 0)
                        (Dest.Add() as TScSSHCipherItem).Algorithm = (TScSymmetricAlgorithm)(byte)TC_;
                    TC_++;
                } while (TC_ != TC_TScSymmetricAlgorithmHigh);
            }
        }

        [CLSCompliant(false), ComVisible(false)]
        public partial class ServerMetaclass : ClassReference {

            /// <summary>
            /// Creates the shared metaclass instance and then makes sure the server type's own
            /// static constructor, and through it the unit's, has run.
            /// </summary>
            static ServerMetaclass() {
                SharedInstance = new TScSSHServer.ServerMetaclass();
                RuntimeHelpers.RunClassConstructor(typeof(TScSSHServer).TypeHandle);
            }

            /// <summary>
            /// Records the server's type handle, which ties this metaclass to TScSSHServer.
            /// </summary>
            public ServerMetaclass() {
                FInstanceTypeHandle = typeof(TScSSHServer).TypeHandle;
            }

            /// <summary>
            /// Each call builds a new server owned by AOwner, with the constructor's defaults.
            /// </summary>
            public virtual object CreateComponent(Component AOwner) {
                object Result = null;
                Result = new TScSSHServer(AOwner);
                return Result;
            }

            /// <summary>
            /// Registry updates are forwarded to the component helper with this metaclass as the
            /// subject.
            /// </summary>
            protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID) {
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }
    }
}
