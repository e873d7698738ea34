/*
 * Wraps one SSH channel stream as a component that reads from and writes to it. Incoming bytes sit
 * in a receive buffer owned by the stream's event receiver. Outgoing bytes go straight to
 * Transmit, or in non-blocking mode into an async write buffer served by a reader and a writer
 * thread wrapper. SetConnected drives connect and disconnect, holding back a connect requested
 * while properties are being read until Loaded. FLockStream is taken by both reads and the release
 * of FStream, so a read never overlaps the stream being freed; the rest forwards component and
 * class-reference calls to shared helpers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.SecureBridge.Units;
using SysUtils = Borland.Vcl.Units.SysUtils;
using Windows = Borland.Vcl.Units.Windows;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSHChannel")]
	public partial class TScSSHCustomChannel : Component, ISequentialStream, IDisposable, IVclComponent, IPersistent
	{
		/// <summary>
		/// Bit in the component state that is set while properties are being read; SetConnected
		/// tests it to defer a connect request.
		/// </summary>
		private const int ComponentStateReading = 2;

		/// <summary>
		/// Bit in the component state for design time; Loaded tests it to show a failed connect
		/// instead of rethrowing it.
		/// </summary>
		private const int ComponentStateDesigning = 16;

		/// <summary>
		/// Changing the client unregisters from the old one, disconnects, then registers with the
		/// new one; assigning the same client does nothing.
		/// </summary>
		internal void SetClient(TScSSHClient Value)
		{
			if (!Equals(Value, FClient))
			{
				if (FClient != null)
				{
					TScClientUtils.UnRegisterClient(TScClientUtils.ClientClass.Instance, FClient, this);
				}
				SetConnected(false);
				FClient = Value;
				if (FClient != null)
				{
					TScClientUtils.RegisterClient(TScClientUtils.ClientClass.Instance, Value, this, null);
				}
			}
		}

		/// <summary>
		/// FTimeout is in seconds, while the stream timeout is in milliseconds; with no stream,
		/// only the field changes.
		/// </summary>
		internal void SetTimeout(int Value)
		{
			if (Value != FTimeout)
			{
				FTimeout = Value;
				if (FStream != null)
				{
					// The product is computed in long to catch overflow, e.g. 3000000 s gives
					// 3000000000 ms, which exceeds int.MaxValue, so the stream gets int.MaxValue
					// instead of a wrapped negative value.
					if ((long)Value * 1000L > 2147483647L)
					{
						FStream.Timeout = int.MaxValue;
					}
					else
					{
						FStream.Timeout = Value * 1000;
					}
				}
			}
		}

		/// <summary>
		/// The mode is never switched under an open connection; a real change disconnects first.
		/// </summary>
		internal void SetNonBlocking(bool Value)
		{
			if (Value != FNonBlocking)
			{
				SetConnected(false);
				FNonBlocking = Value;
			}
		}

		/// <summary>
		/// Returns true once at least DataLen bytes are buffered, waiting up to
		/// MillisecondsTimeout; returns false with no stream, after a disconnect, or with a timeout
		/// of zero or less when data is short.
		/// </summary>
		protected internal bool Readable(int DataLen, int MillisecondsTimeout = int.MaxValue)
		{
			bool result = false;
			if (FStream != null)
			{
				if (FStream.EventReceiver == null)
				{
					Borland.Delphi.Units.System.AssertFailure("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSHChannel.pas", 546);
				}
				// A null handle means the buffer already holds DataLen bytes, so no wait is
				// needed.
				ManualResetEvent manualResetEvent = FStream.EventReceiver.Buffer.WaitDataHandle(DataLen);
				if (manualResetEvent == null)
				{
					result = true;
				}
				else if (!FStream.EventReceiver.Disconnected && MillisecondsTimeout > 0)
				{
					// Elapsed time is measured with unsigned subtraction, which stays correct when
					// the tick counter wraps around.
					uint tickCount = Windows.GetTickCount();
					// Each signal rechecks the count, e.g. DataLen 10 with 4 buffered: a signal
					// after 6 more arrive gives 10 >= 10 and returns true. Otherwise the event is
					// reset and the loop waits again, until a wait times out or the stream closes.
					while (manualResetEvent.WaitOne(MillisecondsTimeout, false) && !FStream.IsClosed)
					{
						result = GetInCount() >= DataLen;
						if (Windows.GetTickCount() - tickCount > (uint)MillisecondsTimeout || result)
						{
							return result;
						}
						manualResetEvent.Reset();
					}
					// Final check after the loop ends, so bytes that arrived before the wait gave
					// up still count.
					result = GetInCount() >= DataLen;
				}
			}
			return result;
		}

		/// <summary>
		/// Sends bytes at once; returns 0 without sending when there is no stream or its receiver
		/// is not Ready. The OnDataToClient hook sees the bytes before Transmit.
		/// </summary>
		protected internal int DirectWrite(byte[] Buffer, int Offset, int Count)
		{
			if (Buffer == null)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
			}
			int result = 0;
			if (FStream != null && FStream.EventReceiver.Ready)
			{
				if (FStream.get_OnDataToClient() != null)
				{
					FStream.get_OnDataToClient()(this, FStream.ChannelInfo, Buffer, Offset, Count);
				}
				result = FStream.Transmit(Buffer, Offset, Count);
			}
			return result;
		}

		/// <summary>
		/// Reads whatever is buffered into Buffer from index 0, capped at the buffer length; a null
		/// buffer yields a count of 0.
		/// </summary>
		protected internal virtual int ReadAllBuffer(ref byte[] Buffer)
		{
			int result = 0;
			ScUtils.Lock(FLockStream);
			try
			{
				if (FStream == null)
				{
					return 0;
				}
				// Readable(1) uses the default int.MaxValue timeout, so with an empty buffer this
				// waits until a byte arrives, a wait times out or the stream closes.
				if (!Readable(1) && GetInCount() == 0)
				{
					result = 0;
				}
				else
				{
					result = FStream.EventReceiver.Buffer.Read(Buffer, 0, Math.Min(GetInCount(), Buffer != null ? Buffer.Length : 0));
					if (FStream.get_OnDataFromClient() != null)
					{
						FStream.get_OnDataFromClient()(this, FStream.ChannelInfo, Buffer, 0, result);
					}
				}
			}
			finally
			{
				ScUtils.Unlock(FLockStream);
			}
			return result;
		}

		/// <summary>
		/// For another channel, this copies the timeout field directly, which skips the target's
		/// stream timeout update. It assigns Connected through the target's setter, so the target
		/// connects or disconnects. Any other destination falls back to the default persistence
		/// behaviour.
		/// </summary>
		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			if (ScUtils.IsClass(Dest, ChannelClass.Instance))
			{
				((TScSSHCustomChannel)Dest).FTimeout = FTimeout;
				((TScSSHCustomChannel)Dest).Connected = Connected;
			}
			else
			{
				TPersistentHelper.AssignTo(this, Dest);
			}
		}

		void IPersistent.AssignTo(MarshalByRefObject Dest)
		{
			AssignTo(Dest);
		}

		/// <summary>
		/// Runs after streaming ends and replays a connect that SetConnected deferred while
		/// reading.
		/// </summary>
		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
			try
			{
				if (FStreamedConnected)
				{
					SetConnected(true);
				}
			}
			catch (Exception ex)
			{
				// At design time a failed connect is shown rather than thrown, so loading the form
				// does not fail.
				if (((int)TComponentHelper.get_ComponentState(this) & ComponentStateDesigning) != 0)
				{
					SysUtils.ShowException(ex, IntPtr.Zero);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				// Cleared in finally, so the deferred connect is tried at most once per load.
				FStreamedConnected = false;
			}
		}

		void IVclComponent.Loaded()
		{
			Loaded();
		}

		/// <summary>
		/// OnConnect fires before the client check, so a handler can still assign Client. Without a
		/// client this throws; otherwise it connects the client.
		/// </summary>
		protected internal virtual void DoConnect()
		{
			if (get_OnConnect() != null)
			{
				get_OnConnect()(this);
			}
			if (Client == null)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SClientNotDefined"));
			}
			Client.Connected = true;
		}

		/// <summary>
		/// Stops the async threads before closing the stream. Only a socket exception on close is
		/// ignored; any other exception propagates and leaves FStream in place.
		/// </summary>
		protected internal virtual void DoDisconnect()
		{
			StopNonBlocking();
			if (FStream != null)
			{
				try
				{
					FStream.Close();
				}
				catch (Exception ex)
				{
					if (string.Compare(TObjectHelper.ClassName(TObjectHelper.ClassType(ex)), "SocketException") != 0)
					{
						throw;
					}
				}
				// FStream is freed and set to null under the read lock, so ReadBuffer and
				// ReadAllBuffer never use a freed stream mid-read.
				ScUtils.Lock(FLockStream);
				try
				{
					object o = FStream;
					SysUtils.FreeAndNil(ref o);
					FStream = o as TSshChannel;
				}
				finally
				{
					ScUtils.Unlock(FLockStream);
				}
			}
		}

		/// <summary>
		/// The base version always reports false, so here SetConnected(true) always calls DoConnect
		/// and SetConnected(false) never calls DoDisconnect.
		/// </summary>
		protected internal virtual bool GetConnected()
		{
			return default(bool);
		}

		protected internal virtual void SetConnected(bool Value)
		{
			// While reading properties, a true request is only recorded for Loaded; a false
			// request goes through the normal path.
			if (((int)TComponentHelper.get_ComponentState(this) & ComponentStateReading) != 0 && Value)
			{
				FStreamedConnected = true;
			}
			else if (Value != GetConnected())
			{
				if (Value)
				{
					DoConnect();
				}
				else
				{
					DoDisconnect();
				}
			}
		}

		/// <summary>
		/// The Sender argument is ignored; handlers always receive this channel.
		/// </summary>
		protected internal void DoAfterChannelDisconnect(object Sender)
		{
			if (FOnDisconnect != null)
			{
				FOnDisconnect(this);
			}
		}

		/// <summary>
		/// Does nothing in blocking mode. Both threads are resumed only after their channel field
		/// and handlers are set, so neither runs half wired.
		/// </summary>
		protected internal void StartNonBlocking()
		{
			if (NonBlocking)
			{
				FReader = new TSSHThreadWrapper(OwnerThread.OwnerThreadFactory.Instance, true);
				((OwnerThread)FReader.Thread).FChannel = this;
				FReader.set_OnSendEvent(DoAsyncReceive);
				FReader.set_OnException(DoAsyncError);
				FWriter = new TSSHThreadWrapper(PollingThread.PollingThreadFactory.Instance, true);
				((PollingThread)FWriter.Thread).FChannel = this;
				FWriter.set_OnException(DoAsyncError);
				FReader.Resume();
				FWriter.Resume();
			}
		}

		/// <summary>
		/// Closes the stream and the async write buffer, then frees both wrappers and sets them to
		/// null; FReader being null makes a second call a no-op.
		/// </summary>
		protected internal void StopNonBlocking()
		{
			if (NonBlocking && FReader != null)
			{
				if (FStream != null)
				{
					FStream.Close();
				}
				AsyncWriteBuffer.CloseBuffer();
				object o = FReader;
				SysUtils.FreeAndNil(ref o);
				FReader = o as TSSHThreadWrapper;
				object o2 = FWriter;
				SysUtils.FreeAndNil(ref o2);
				FWriter = o2 as TSSHThreadWrapper;
			}
		}

		/// <summary>
		/// Returns 0 when there is no stream.
		/// </summary>
		protected internal virtual int GetInCount()
		{
			int result = 0;
			if (FStream != null)
			{
				result = FStream.EventReceiver.Buffer.DataLength;
			}
			return result;
		}

		/// <summary>
		/// Reads the async write buffer, which exists from construction, so this works in either
		/// mode.
		/// </summary>
		protected internal virtual int GetOutCount()
		{
			return AsyncWriteBuffer.DataLength;
		}

		protected internal void DoAsyncReceive(object Sender, object Event)
		{
			if (FOnAsyncReceive != null)
			{
				FOnAsyncReceive(this);
			}
		}

		/// <summary>
		/// Always clears Fail before calling OnAsyncError, then passes the exception on with this
		/// channel as sender.
		/// </summary>
		protected internal void DoAsyncError(object Sender, Exception E, ref bool Fail)
		{
			Fail = false;
			if (FOnAsyncError != null)
			{
				FOnAsyncError(this, E);
			}
		}

		protected internal TReceiveBuffer AsyncWriteBuffer
		{
			get
			{
				return FAsyncWriteBuffer;
			}
		}

		/// <summary>
		/// FTimeout starts at 1 second; the write buffer and lock made here are freed in Dispose.
		/// </summary>
		public TScSSHCustomChannel(Component AOwner)
		{
			TComponentHelper.Create(this, AOwner);
			FTimeout = 1;
			FAsyncWriteBuffer = new TReceiveBuffer(0, 65536);
			FLockStream = new TCriticalSection();
		}

		/// <summary>
		/// Forces the class constructor of ScSSHChannel to run before this type is used.
		/// </summary>
		static TScSSHCustomChannel()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScSSHChannel).TypeHandle);
		}

		/// <summary>
		/// DoDisconnect runs before the lock and buffer are freed, because it takes the lock.
		/// Disposed_ is set last, so an exception leaves the object still undisposed.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				DoDisconnect();
				if (Client != null)
				{
					TScClientUtils.UnRegisterClient(TScClientUtils.ClientClass.Instance, Client, this);
				}
				FAsyncWriteBuffer.Free();
				FLockStream.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public virtual void Connect()
		{
			SetConnected(true);
		}

		public virtual void Disconnect()
		{
			SetConnected(false);
		}

		/// <summary>
		/// Waits up to the stream timeout for Count bytes. If fewer arrive but some are buffered,
		/// it reads those instead of returning 0. For example, Count 100 with 40 buffered when time
		/// runs out still reads from the 40; it returns 0 only when nothing is buffered.
		/// </summary>
		public virtual int ReadBuffer(ref byte[] Buffer, int Offset, int Count)
		{
			if (Buffer == null)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs"));
			}
			int result = 0;
			ScUtils.Lock(FLockStream);
			try
			{
				if (FStream == null)
				{
					return 0;
				}
				if (!Readable(Count, FStream.Timeout) && GetInCount() == 0)
				{
					result = 0;
				}
				else
				{
					result = FStream.EventReceiver.Buffer.Read(Buffer, Offset, Count);
					if (FStream.get_OnDataFromClient() != null)
					{
						FStream.get_OnDataFromClient()(this, FStream.ChannelInfo, Buffer, Offset, result);
					}
				}
			}
			finally
			{
				ScUtils.Unlock(FLockStream);
			}
			return result;
		}

		/// <summary>
		/// In non-blocking mode bytes are queued and Count is reported as written at once. In
		/// blocking mode DirectWrite may return 0 when the stream is not ready.
		/// </summary>
		public virtual int WriteBuffer(byte[] Buffer, int Offset, int Count)
		{
			if (!NonBlocking)
			{
				return DirectWrite(Buffer, Offset, Count);
			}
			AsyncWriteBuffer.Write(Buffer, Offset, Count);
			return Count;
		}

		/// <summary>
		/// Returns "" at once without waiting when nothing is buffered. The array is sized to the
		/// count at that moment, so later bytes wait for the next call. ASCII decoding turns bytes
		/// above 127 into '?'.
		/// </summary>
		public string ReadString()
		{
			if (GetInCount() == 0)
			{
				return "";
			}
			byte[] bytes = new byte[GetInCount()];
			int bytesCount = ReadBuffer(ref bytes, 0, bytes.Length);
			return Encoding.ASCII.GetString(bytes, 0, bytesCount);
		}

		/// <summary>
		/// Throws when fewer bytes than encoded are written, which in non-blocking mode never
		/// happens because WriteBuffer returns Count.
		/// </summary>
		public void WriteString(string Buffer)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(Buffer);
			int Written = WriteBuffer(bytes, 0, bytes.Length);
			if (Written != bytes.Length)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SCannotSendData"));
			}
		}

		/// <summary>
		/// COM stream read: returns 0 on success and 1 on any exception. All cb bytes are copied to
		/// pv; past the read count they are zeros from the new array, and the real count goes to
		/// pcbRead when it is given.
		/// </summary>
		[return: HRESULT]
		[PreserveSig]
		public int Read(IntPtr pv, int cb, IntPtr pcbRead)
		{
			try
			{
				byte[] Data = new byte[cb];
				int bytesCount = ReadBuffer(ref Data, 0, cb);
				Marshal.Copy(Data, 0, pv, cb);
				if (pcbRead != IntPtr.Zero)
				{
					Marshal.WriteInt32(pcbRead, bytesCount);
				}
				return 0;
			}
			catch (Exception)
			{
				return 1;
			}
		}

		/// <summary>
		/// COM stream write: copies cb bytes from pv and reports the written count through
		/// pcbWritten when it is given; returns 1 on any exception.
		/// </summary>
		[PreserveSig]
		[return: HRESULT]
		public int Write(IntPtr pv, int cb, IntPtr pcbWritten)
		{
			try
			{
				byte[] Data = new byte[cb];
				Marshal.Copy(pv, Data, 0, cb);
				int Written = WriteBuffer(Data, 0, cb);
				if (pcbWritten != IntPtr.Zero)
				{
					Marshal.WriteInt32(pcbWritten, Written);
				}
				return 0;
			}
			catch (Exception)
			{
				return 1;
			}
		}

		[Browsable(false)]
		public int InCount => GetInCount();

		[Browsable(false)]
		public int OutCount => GetOutCount();

		/// <summary>
		/// Goes through GetConnected and SetConnected, so setting it connects or disconnects.
		/// </summary>
		[Browsable(false)]
		public bool Connected
		{
			get
			{
				return GetConnected();
			}
			set
			{
				SetConnected(value);
			}
		}

		/// <summary>
		/// Seconds; the setter converts to milliseconds for the stream.
		/// </summary>
		[Browsable(false)]
		public int Timeout
		{
			get
			{
				return FTimeout;
			}
			set
			{
				SetTimeout(value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnConnect()
		{
			return FOnConnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnConnect(TNotifyEvent Value)
		{
			FOnConnect = Value;
		}

		/// <summary>
		/// Holds a single handler: add replaces the current handler and remove clears it whatever
		/// delegate is passed; the same holds for the other events below.
		/// </summary>
		[Browsable(false)]
		public event TNotifyEvent OnConnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnConnect(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				set_OnConnect(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnDisconnect()
		{
			return FOnDisconnect;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnDisconnect(TNotifyEvent Value)
		{
			FOnDisconnect = Value;
		}

		[Browsable(false)]
		public event TNotifyEvent OnDisconnect
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnDisconnect(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				set_OnDisconnect(null);
			}
		}

		[Browsable(true)]
		public TScSSHClient Client
		{
			get
			{
				return FClient;
			}
			set
			{
				SetClient(value);
			}
		}

		/// <summary>
		/// The short default 0 means false, i.e. blocking mode.
		/// </summary>
		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool NonBlocking
		{
			get
			{
				return FNonBlocking;
			}
			set
			{
				SetNonBlocking(value);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAsyncReceive get_OnAsyncReceive()
		{
			return FOnAsyncReceive;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnAsyncReceive(TScAsyncReceive Value)
		{
			FOnAsyncReceive = Value;
		}

		/// <summary>
		/// Fired from the reader thread wrapper's send event through DoAsyncReceive.
		/// </summary>
		public event TScAsyncReceive OnAsyncReceive
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnAsyncReceive(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				set_OnAsyncReceive(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScAsyncError get_OnAsyncError()
		{
			return FOnAsyncError;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnAsyncError(TScAsyncError Value)
		{
			FOnAsyncError = Value;
		}

		/// <summary>
		/// Fired by both thread wrappers through DoAsyncError.
		/// </summary>
		public event TScAsyncError OnAsyncError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnAsyncError(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				set_OnAsyncError(null);
			}
		}

		protected internal string GetName()
		{
			return TComponentHelper.GetName(this);
		}

		/// <summary>
		/// Name access goes through the virtual SetName, so subclasses can hook renames.
		/// </summary>
		public string get_Name()
		{
			return GetName();
		}

		protected internal virtual void SetName([In] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}

		void IVclComponent.SetName(string NewName)
		{
			SetName(NewName);
		}

		public void set_Name([In] string NewName)
		{
			SetName(NewName);
		}

		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}

		protected internal object GetTag()
		{
			return TComponentHelper.GetTag(this);
		}

		/// <summary>
		/// Tag storage lives in the component helper, not in a field of this class.
		/// </summary>
		[Browsable(true)]
		public object Tag
		{
			get
			{
				return GetTag();
			}
			set
			{
				SetTag(value);
			}
		}

		protected internal void SetTag(object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([In] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}

		void IPersistent.DefineProperties(TFiler Filer)
		{
			DefineProperties(Filer);
		}

		protected internal virtual void GetChildren([In] TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void IVclComponent.GetChildren(TGetChildProc Proc, Component Root)
		{
			GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}

		Component IVclComponent.GetChildOwner()
		{
			return GetChildOwner();
		}

		protected internal virtual Component GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}

		Component IVclComponent.GetChildParent()
		{
			return GetChildParent();
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistent.GetOwner()
		{
			return GetOwner();
		}

		protected internal TComponentSite GetSiteObject()
		{
			return TComponentHelper.GetSiteObject(this);
		}

		/// <summary>
		/// Forwarded to the component helper with this instance as owner.
		/// </summary>
		protected internal void HandleDisposed(object Sender, EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
		}

		void IVclComponent.Notification(Component AComponent, TOperation Operation)
		{
			Notification(AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		void IVclComponent.PaletteCreated()
		{
			PaletteCreated();
		}

		protected internal virtual void ReadState([In] TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		void IVclComponent.ReadState(TReader Reader)
		{
			ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}

		protected internal void SetDesigning(bool Value, bool SetChildren = true)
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

		void IVclComponent.SetChildOrder(Component Child, int Order)
		{
			SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		void IVclComponent.Updating()
		{
			Updating();
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		void IVclComponent.Updated()
		{
			Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void IVclComponent.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void IVclComponent.ValidateContainer(Component AComponent)
		{
			ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void IVclComponent.ValidateInsert(Component AComponent)
		{
			ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState([In] TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		void IVclComponent.WriteState(TWriter Writer)
		{
			WriteState(Writer);
		}

		/// <summary>
		/// The public methods from here on only forward to the shared component, persistence or
		/// object helpers.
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

		public bool IsImplementorOf([In][IInterface] object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}

		public bool ReferenceInterface([In][IInterface] object I, TOperation Operation)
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

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class-level methods take a ChannelClass reference as Self in place of an instance.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(ChannelClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(ChannelClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(ChannelClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static Type ClassInfo(ChannelClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(ChannelClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static MemberInfo MethodAddress(ChannelClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(ChannelClass Self, MemberInfo ACode)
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

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ChannelClass : ClassReference
		{
			/// <summary>
			/// Class reference for this component type, holding its type handle; AssignTo checks
			/// destinations against its Instance.
			/// </summary>
			public ChannelClass()
			{
				FInstanceTypeHandle = typeof(TScSSHCustomChannel).TypeHandle;
			}

			/// <summary>
			/// Instance is created first, then this static constructor runs the outer type's class
			/// constructor, so Instance is set before the outer type's static setup.
			/// </summary>
			static ChannelClass()
			{
				Instance = new ChannelClass();
				RuntimeHelpers.RunClassConstructor(typeof(TScSSHCustomChannel).TypeHandle);
			}

			/// <summary>
			/// Creates a new channel for the given owner, the same as calling the constructor
			/// directly.
			/// </summary>
			public virtual object CreateInstance(Component AOwner)
			{
				return new TScSSHCustomChannel(AOwner);
			}

			protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
			{
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}
	}
}
