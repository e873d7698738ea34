using System;
using System.Net.Sockets;
namespace JallaRel.SecureBridge
{
    /// <summary>
    /// TPlainSocket represents a non-encrypted TCP connection.
    /// It's a wrapper over System.Net.Sockets.Socket.
    /// </summary>
    public class TPlainSocket : TAbstractSSHSocket
    {
        internal System.Net.Sockets.Socket FSocket;

        internal byte[] FBuffer;

        protected internal override bool GetDataAvailable() {
            return FSocket.Available > 0;
        }

        protected internal void RepeatCallback(IAsyncResult Result)
        {
            int NumRead;
            int NeedMore;
            Exception E;
            try
            {
                // EndReceive returns 0 when the peer has shut down its side; that case falls
                // through to Close below.
                NumRead = FSocket.EndReceive(Result);
                if (NumRead > 0)
                {
                    // OnData returns how many more bytes it needs before it can proceed; zero or
                    // less means the buffered data was enough.
                    NeedMore = FHandler.OnData(FBuffer, 0, NumRead);
                    if (NeedMore > 0)
                    {
                        do
                        {
                            // Blocking read of exactly the amount asked for, up to the buffer
                            // size, so a partly received message is completed before the next
                            // asynchronous read is posted.
                            NumRead = FSocket.Receive(FBuffer, 0, Math.Min(NeedMore, FBuffer.Length), SocketFlags.None);
                            if (NumRead == 0)
                            {
                                this.Close();
                                return;
                            }
                            NeedMore = FHandler.OnData(FBuffer, 0, NumRead);
                        } while (!(NeedMore <= 0));
                    }
                    // The handler may have closed the connection while processing; posting another
                    // receive on a closed socket would throw.
                    if (Closed)
                    {
                        this.Close();
                        return;
                    }
                    // Re-arms the asynchronous read so data keeps flowing; each callback posts at
                    // most one follow-up receive.
                    FSocket.BeginReceive(FBuffer, 0, FBuffer == null ? 0 : FBuffer.Length, SocketFlags.None, new AsyncCallback(RepeatCallback), null);
                }
                else if (NumRead < 0)
                {
                    FSocket.BeginReceive(FBuffer, 0, FBuffer == null ? 0 : FBuffer.Length, SocketFlags.None, new AsyncCallback(RepeatCallback), null);
                }
                else
                {
                    this.Close();
                }
            }
            catch (Exception E_)
            {
                E = E_;
                // Error code 995 is the Windows "operation aborted" code; while open, the read is
                // re-posted instead of being reported as a failure.
                if (!FClosed && E is SocketException && (E as SocketException).ErrorCode == 995)
                {
                    FSocket.BeginReceive(FBuffer, 0, FBuffer == null ? 0 : FBuffer.Length, SocketFlags.None, new AsyncCallback(RepeatCallback), null);
                }
                else
                {
                    try
                    {
                        // Errors raised after an intentional Close are not reported to OnError.
                        if (!FClosed) DoError(this, E);
                    }
                    finally
                    {
                        this.Close();
                    }
                }
            }
        }

        protected internal override bool GetClosed() {
            return !FSocket.Connected;
        }

        /// <summary>
        /// Creates a new TPlainSocket object which wraps a given System.Net.Sockets.Socket TCP connection.
        /// </summary>
        public TPlainSocket(System.Net.Sockets.Socket s, IByteArrayHandler h) : base (h) {
            FSocket = s;
            // Every asynchronous read fills this 64 KB buffer, so a single OnData call sees at
            // most 65536 bytes.
            FBuffer = new byte[65536];
        }

        /// <summary>
        /// Releases all the resources occupied by TPlainSocket.
        /// </summary>
        public override void Dispose() {
            if (!Disposed_ ) {
                Close();
                // An empty buffer rather than null, so later BeginReceive calls compute a length
                // of 0.
                FBuffer = new byte[0];
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Writes length bytes from data starting from offset position to this TPlainSocket.
        /// </summary>
        /// <param name="data"> A buffer that contains data to write. </param>
        /// <param name="offset"> Numeric offset in data to write from. </param>
        /// <param name="length"> Number of bytes to write. </param>
        public override void Write(byte[] data, int offset, int length) {
            int N;
            // A send that accepts 0 bytes is retried up to 3 times, 10 ms apart, before
            // SCannotWriteData is thrown; any progress resets the counter.
            int NumTry = 3;
            int SleepTime = 10;
            int tryCounter = 0;
            while (length > 0) {
                N = FSocket.Send(data, offset, length, SocketFlags.None);
                if (N == 0) {
                    tryCounter++;
                    if (tryCounter == NumTry)
                        throw new SocketException(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), JallaRel.SecureBridge.Units.ScConsts.SCannotWriteData));
                    Borland.Vcl.Units.SysUtils.Sleep((uint)SleepTime);
                }
                else {
                    // Send may accept only part of the data; the loop keeps going until all length
                    // bytes are written.
                    offset += N;
                    length -= N;
                    tryCounter = 0;
                }
            }
        }

        /// <summary>
        /// Writes one byte to this TPlainSocket.
        /// </summary>
        /// <param name="Data"> A value of byte to write. </param>
        public override void WriteByte(byte Data) {
            byte[] TempBuf;
            TempBuf = new byte[1];
            TempBuf[0] = Data;
            Write(TempBuf, 0, 1);
        }

        /// <summary>
        /// Only for internal use.
        /// </summary>
        public override void Flush() {}

        /// <summary>
        /// Disconnects from the remote server.
        /// </summary>
        public override void Close() {
            // FClosed makes Close idempotent, so shutdown and the close notifications run only
            // once even when Close is reached from both the callback and Dispose.
            if (!FClosed) {
                FClosed = true;
                FSocket.Shutdown(SocketShutdown.Both);
                FSocket.Close();
                FHandler.OnClosed();
                FOnClosed?.Invoke(this);
            }
        }

        public void RepeatAsyncRead() {
            FSocket.BeginReceive(FBuffer, 0, FBuffer == null ? 0 : FBuffer.Length, SocketFlags.None, new AsyncCallback(RepeatCallback), null);
        }

        public void DoError(object Sender, Exception E) {
            FOnError?.Invoke(Sender, E);
        }

        /// <summary>
        /// Only for internal use.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Net.Sockets.Socket Socket {
            get {
                return FSocket;
            }
        }

    }
}
