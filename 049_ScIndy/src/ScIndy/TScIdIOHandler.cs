/*
 * Indy I/O handler that carries its traffic through a direct SSH channel of a SecureBridge client
 * instead of a plain socket. Open connects the assigned client and opens a channel to Host and
 * Port. ReadFromSource moves whatever the channel holds into the Indy input buffer, passing it
 * through Intercept first if one is set. WriteDirect pushes a buffer through the channel until
 * every byte is sent. CheckForDisconnect treats a missing or dropped channel as a graceful close,
 * and Close and Destroy disconnect and free the channel. The client reference is kept valid
 * through component free notifications.
 */
using Borland.Delphi;
using Borland.Vcl;
using System;
using Borland.Vcl.Units;
using Math = System.Math;
using System.ComponentModel;
using System.Runtime.InteropServices;
using IdIOHandler = IdIOHandler.TIdIOHandler;
using JallaRel.SecureBridge;

namespace ScIndy
{
    [TUnitName("ScIndy")]
    public partial class TScIdIOHandler : IdIOHandler
    {
        /// <summary>
        /// Set only through SetClient, which registers a free notification so the field is cleared
        /// if that client component is removed.
        /// </summary>
        protected internal TScSSHClient FClient;

        /// <summary>
        /// Created on the first ConnectClient with no owner and reused by later connects; Destroy
        /// frees it.
        /// </summary>
        protected internal TScSSHChannel FSSHChannel;

        static TScIdIOHandler()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ScIndy.Units.ScIndy).TypeHandle);
        }

        public TScIdIOHandler()
        {
        }

        public TScIdIOHandler(Component AOwner) : base(AOwner)
        {
        }

        [Browsable(true)]
        public TScSSHClient Client
        {
            get
            {
                TScSSHClient Result = default(TScSSHClient);
                Result = FClient;
                return Result;
            }
            set
            {
                SetClient(value);
            }
        }
        [DefaultValue(-1)]
        [Browsable(true)]
        public new int ReadTimeout
        {
            get
            {
                int Result = default(int);
                Result = base.ReadTimeout;
                return Result;
            }
            set
            {
                base.ReadTimeout = value;
            }
        }
        /// <summary>
        /// Does nothing when the same client is assigned again. Otherwise it unregisters from the
        /// old client and closes the current connection before storing the new one, so the channel
        /// is never left bound to a client the handler no longer tracks.
        /// </summary>
        protected internal void SetClient(TScSSHClient Value)
        {
            if (!object.Equals(Value, FClient))
            {
                if (FClient != default(TScSSHClient))
                {
                    FClient.RemoveFreeNotification(this);
                }
                Close();
                FClient = Value;
                if (Value != default(TScSSHClient))
                {
                    FClient.FreeNotification(this);
                }
            }
        }

        /// <summary>
        /// Assigning through the Client property goes through SetClient, which also closes any
        /// connection that was running on the removed client.
        /// </summary>
        protected internal override void Notification(Component AComponent, TOperation Operation)
        {
            if (Operation == TOperation.opRemove && object.Equals(AComponent, FClient))
            {
                Client = default(TScSSHClient);
            }
            base.Notification(AComponent, Operation);
        }
        /// <summary>
        /// With Host "srv" and Port 2222 the result is "srv:2222"; when Port is 0 or below, only
        /// Host is returned.
        /// </summary>
        protected internal override String GetDestination()
        {
            String Result = default(String);
            Result = Host;
            if (Port > 0)
            {
                Result = Host + ":" + SysUtils.IntToStr(Port);
            }
            return Result;
        }

        /// <summary>
        /// LastDelimiter gives the 1-based index of the last colon, or 0 when there is none. For
        /// "srv:2222", Pos is 4: the part before it becomes Host and the trimmed part after it
        /// becomes Port, with 0 if it is not an integer. Without a colon, the whole value becomes
        /// Host and Port is left unchanged.
        /// </summary>
        protected internal override void SetDestination([In] String AValue)
        {
            int Pos = default(int);
            Pos = SysUtils.LastDelimiter(":", AValue);
            if (Pos > 0)
            {
                Host = Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(AValue, 1, Pos - 1);
                Port = SysUtils.StrToIntDef(SysUtils.Trim(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(AValue, Pos + 1, 255)), 0);
            }
            else
            {
                Host = AValue;
            }
        }
        /// <summary>
        /// Raises EScError when no client is assigned. Otherwise it connects the SSH client and
        /// then opens a direct-forwarding channel through it to Host and Port, reusing the channel
        /// object from earlier connects.
        /// </summary>
        protected internal void ConnectClient()
        {
            if (Client == default(TScSSHClient))
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SClientNotDefined"));
            }
            if (OnStatus != null)
            {
                DoStatus(global::IdComponent.TIdStatus.hsConnecting, new object[] { Host });
            }
            if (ConnectTimeout > 0)
            {
                // ConnectTimeout is in milliseconds and the client timeout is set in whole
                // seconds: 15000 gives 15, and 500 gives 0 through integer division.
                Client.Timeout = ConnectTimeout / 1000;
            }
            Client.Connected = true;
            if (FSSHChannel == default(TScSSHChannel))
            {
                FSSHChannel = new TScSSHChannel(default(Component));
            }
            // A negative ReadTimeout, such as the default -1, makes the channel wait as long as
            // Int32 allows.
            if (ReadTimeout < 0)
            {
                FSSHChannel.Timeout = Int32.MaxValue;
            }
            else
            {
                FSSHChannel.Timeout = ReadTimeout;
            }
            FSSHChannel.Client = Client;
            FSSHChannel.Direct = true;
            FSSHChannel.DestHost = Host;
            FSSHChannel.DestPort = Port;
            FSSHChannel.Connect();
        }
        /// <summary>
        /// Returns the number of bytes added to the input buffer, or 0 when nothing became readable
        /// in time. An ATimeout of -1 means "use ReadTimeout". A ReadTimeout of -1 or 0 turns it
        /// into -2, which Readable treats as waiting Int32.MaxValue, while for example 5000 is
        /// passed on as 5000. The disconnect check runs first, so a dropped channel is reported
        /// before any wait.
        /// </summary>
        protected internal override int ReadFromSource([DefaultParameterValue(true)] bool ARaiseExceptionIfDisconnected, [DefaultParameterValue(-1)] int ATimeout, [DefaultParameterValue(true)] bool ARaiseExceptionOnTimeout)
        {
            int Result = default(int);
            if (ATimeout == -1)
            {
                if (ReadTimeout == -1 || ReadTimeout == 0)
                {
                    ATimeout = -2;
                }
                else
                {
                    ATimeout = ReadTimeout;
                }
            }
            CheckForDisconnect(ARaiseExceptionIfDisconnected, false);
            if (Readable(ATimeout))
            {
                Byte[] LBuf = default(Byte[]);
                // The buffer is sized to the bytes the channel currently holds; Math.Max keeps a
                // negative count from making an invalid array size.
                LBuf = new Byte[Math.Max(FSSHChannel.InCount, 0)];
                try
                {
                    Result = FSSHChannel.ReadBuffer(ref LBuf, 0, (LBuf != null ? LBuf.Length : 0));
                    if (Result > 0)
                    {
                        if (Intercept != null)
                        {
                            Intercept.Receive(ref LBuf);
                            // An intercept may change the data's length, so the result is
                            // recounted from the buffer it returns.
                            Result = (LBuf != null ? LBuf.Length : 0);
                        }
                        InputBuffer.Write(LBuf, -1);
                    }
                }
                finally
                {
                    LBuf = null;
                }
            }
            else
            {
                Result = 0;
            }
            return Result;
        }

        /// <summary>
        /// The Disposed_ flag makes repeat calls do nothing. The channel is passed to FreeAndNil
        /// through an object local because that call takes an object by reference, and the result
        /// is copied back into the field.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                object LChannel = FSSHChannel;
                SysUtils.FreeAndNil(ref LChannel);
                FSSHChannel = LChannel as TScSSHChannel;
                base.Destroy();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// The channel is only disconnected here, not freed, so a later Open can reuse it.
        /// </summary>
        public override void Close()
        {
            base.Close();
            if (FSSHChannel != default(TScSSHChannel))
            {
                FSSHChannel.Disconnect();
            }
        }
        /// <summary>
        /// Connects only when Host is non-empty and Port is positive; otherwise only the base open
        /// runs.
        /// </summary>
        public override void Open()
        {
            base.Open();
            if (!String.IsNullOrEmpty(Host) && Port > 0)
            {
                ConnectClient();
            }
        }
        public override void CheckForDataOnSource([DefaultParameterValue(0)] int ATimeout)
        {
            if (Connected())
            {
                // Passes raise flags of false, so polling for data never throws on a disconnect or
                // a timeout.
                ReadFromSource(false, ATimeout, false);
            }
        }
        /// <summary>
        /// The handler counts as closed gracefully whenever no channel exists or the channel is not
        /// connected; it then closes and reports hsDisconnected. It raises only when asked to and
        /// when the input buffer exists and is empty, or when AIgnoreBuffer is set. This lets data
        /// that is already buffered still be read after the peer has gone.
        /// </summary>
        public override void CheckForDisconnect([DefaultParameterValue(true)] bool ARaiseExceptionIfDisconnected, [DefaultParameterValue(false)] bool AIgnoreBuffer)
        {
            FClosedGracefully = ((FSSHChannel != default(TScSSHChannel)) && FSSHChannel.Connected) ? false : true;
            if (ClosedGracefully)
            {
                Close();
                DoStatus(global::IdComponent.TIdStatus.hsDisconnected);
                if ((FInputBuffer != null && FInputBuffer.Size == 0) || AIgnoreBuffer)
                {
                    if (ARaiseExceptionIfDisconnected)
                    {
                        RaiseConnClosedGracefully();
                    }
                }
            }
        }
        /// <summary>
        /// Returns false when no channel has been created yet. A wait of -2 becomes Int32.MaxValue
        /// before the channel is polled.
        /// </summary>
        public override bool Readable([DefaultParameterValue(-1)] int AMSec)
        {
            bool Result = default(bool);
            Result = FSSHChannel != default(TScSSHChannel);
            if (Result)
            {
                if (AMSec == -2)
                {
                    AMSec = Int32.MaxValue;
                }
                Result = TScSSHChannelUtils.Readable(TScSSHChannelUtils.__nf39bacc9a3874cb05ec7607a.__nb235c1e93c71e7796b98d39c, FSSHChannel, 1, AMSec);
            }
            return Result;
        }

        /// <summary>
        /// After the base call, which may replace aBuffer, the bytes are written in a loop starting
        /// at offset LI until all are sent. For 10 bytes, a first write of 6 moves LI to 6 and a
        /// second write sends the remaining 4. Each pass raises at once if the channel has dropped,
        /// ignoring buffered input, and reports the bytes written as write work. An empty buffer
        /// still runs the loop once with a length of 0.
        /// </summary>
        public override void WriteDirect(ref Byte[] aBuffer)
        {
            int LI = default(int);
            int LByteCount = default(int);
            Byte[] LLBuffer = default(Byte[]);
            base.WriteDirect(ref aBuffer);
            if (FSSHChannel != default(TScSSHChannel))
            {
                LLBuffer = aBuffer;
                LByteCount = (LLBuffer != null ? LLBuffer.Length : 0);
                LI = 0;
                do
                {
                    int LWritten = default(int);
                    LWritten = FSSHChannel.WriteBuffer(aBuffer, LI, LByteCount - LI);
                    CheckForDisconnect(true, true);
                    DoWork(global::IdComponent.TWorkMode.wmWrite, LWritten);
                    LI = LI + LWritten;
                }
                while (LI < LByteCount);
            }
        }
    }
}
