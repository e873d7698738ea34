// Stands in for Indy for .NET's I/O handler (unit IdIOHandler) and the pieces of IdComponent, IdBuffer and IdIntercept its
// descendants use: a handler keeps its destination, timeouts and an input buffer; descendants fill the buffer from their
// source (ReadFromSource) and write out through WriteDirect. Written from the callers in the parts.
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace IdComponent
{
    public enum TIdStatus { hsResolving, hsConnecting, hsConnected, hsDisconnecting, hsDisconnected, hsStatusText }
    public enum TWorkMode { wmRead, wmWrite }
    public delegate void TIdStatusEvent(object ASender, TIdStatus AStatus, string AStatusText);
    public delegate void TWorkEvent(object ASender, TWorkMode AWorkMode, long AWorkCount);
    namespace Units { public sealed class IdComponent { } }
}

namespace IdBuffer
{
    /// <summary>A growing byte queue: written at the end, extracted from the front.</summary>
    public class TIdBuffer
    {
        readonly System.Collections.Generic.List<byte> FBytes = new System.Collections.Generic.List<byte>();
        public int Size => FBytes.Count;
        /// <summary>Appends ABytes (the first AByteCount of them; -1 for all).</summary>
        public void Write(byte[] ABytes, int AByteCount = -1)
        {
            if (ABytes == null) return;
            int n = AByteCount < 0 || AByteCount > ABytes.Length ? ABytes.Length : AByteCount;
            for (int i = 0; i < n; i++) FBytes.Add(ABytes[i]);
        }
        /// <summary>Takes up to AByteCount bytes (-1 for all) from the front.</summary>
        public byte[] ExtractToBytes(int AByteCount = -1)
        {
            int n = AByteCount < 0 || AByteCount > FBytes.Count ? FBytes.Count : AByteCount;
            byte[] r = FBytes.GetRange(0, n).ToArray();
            FBytes.RemoveRange(0, n);
            return r;
        }
        public void Clear() => FBytes.Clear();
    }
    namespace Units { public sealed class IdBuffer { } }
}

namespace IdIntercept
{
    /// <summary>Sees every block a connection receives and may replace it.</summary>
    public class TIdConnectionIntercept : TComponent
    {
        public event Action<TIdConnectionIntercept, byte[]> OnReceive;
        public virtual void Receive(ref byte[] ABuffer) { OnReceive?.Invoke(this, ABuffer); }
    }
    namespace Units { public sealed class IdIntercept { } }
}

namespace IdGlobal.Units { public sealed class IdGlobal { } }
namespace IdResourceStringsCore.Units { public sealed class IdResourceStringsCore { public const string RSConnectionClosedGracefully = "Connection Closed Gracefully."; } }
namespace IdExceptionCore
{
    /// <summary>Raised when the peer has closed the connection.</summary>
    public class EIdConnClosedGracefully : Exception { public EIdConnClosedGracefully(string Msg) : base(Msg) { } }
    namespace Units { public sealed class IdExceptionCore { } }
}

namespace IdIOHandler
{
    using IdComponent;

    namespace Units { public sealed class IdIOHandler { } }

    public abstract class TIdIOHandler : TComponent
    {
        /// <summary>Class reference of TIdIOHandler; its virtual constructors take no owner or an owner.</summary>
        public class __nc49fb8a179d133e2db82ade7 : __na21253d601aa31a4612b438b
        {
            static readonly __nc49fb8a179d133e2db82ade7 FInstance = new __nc49fb8a179d133e2db82ade7();
            public static __nc49fb8a179d133e2db82ade7 __nb235c1e93c71e7796b98d39c => FInstance;
            public __nc49fb8a179d133e2db82ade7() { FInstanceTypeHandle = typeof(TIdIOHandler).TypeHandle; }
            public virtual object __n44d8890f883820620ec58307() => Activator.CreateInstance(InstanceType());
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
        }

        protected internal bool Disposed_;
        protected internal bool FClosedGracefully;
        protected internal IdBuffer.TIdBuffer FInputBuffer;
        bool FOpened;

        protected TIdIOHandler() : this(null) { }
        protected TIdIOHandler(Component AOwner) : base(AOwner) { }

        public string Host { get; set; }
        public int Port { get; set; }
        /// <summary>Milliseconds; -1 waits for ever.</summary>
        public int ReadTimeout { get; set; } = -1;
        public int ConnectTimeout { get; set; }
        public string Destination { get => GetDestination(); set => SetDestination(value); }
        public IdIntercept.TIdConnectionIntercept Intercept { get; set; }
        public IdBuffer.TIdBuffer InputBuffer => FInputBuffer;
        public bool ClosedGracefully => FClosedGracefully;
        public TIdStatusEvent OnStatus;
        public TWorkEvent OnWork;

        protected internal virtual string GetDestination() => Host;
        protected internal virtual void SetDestination(string AValue) => Host = AValue;

        /// <summary>Moves what the source has into InputBuffer; the count read.</summary>
        protected internal abstract int ReadFromSource(bool ARaiseExceptionIfDisconnected = true, int ATimeout = -1, bool ARaiseExceptionOnTimeout = true);
        public abstract bool Readable(int AMSec = -1);
        public abstract void CheckForDataOnSource(int ATimeout = 0);
        public abstract void CheckForDisconnect(bool ARaiseExceptionIfDisconnected = true, bool AIgnoreBuffer = false);

        public virtual void Open()
        {
            FOpened = true;
            FClosedGracefully = false;
            FInputBuffer ??= new IdBuffer.TIdBuffer();
        }
        public virtual void Close() { FOpened = false; }
        public virtual bool Connected() => FOpened && FInputBuffer != null;
        /// <summary>Sends the buffer; descendants write it to their transport after calling this.</summary>
        public virtual void WriteDirect(ref byte[] aBuffer) { }
        /// <summary>Reads up to AByteCount bytes (-1: what is there), pulling from the source until that many wait.</summary>
        public virtual byte[] ReadBytes(int AByteCount = -1)
        {
            while (AByteCount > 0 && FInputBuffer.Size < AByteCount && ReadFromSource(true, ReadTimeout, true) > 0) { }
            return FInputBuffer.ExtractToBytes(AByteCount);
        }
        public void Write(byte[] ABuffer) { WriteDirect(ref ABuffer); }

        protected internal void DoStatus(TIdStatus AStatus, params object[] AArgs) =>
            OnStatus?.Invoke(this, AStatus, AStatus + (AArgs != null && AArgs.Length > 0 ? " " + string.Join(" ", AArgs) : ""));
        protected internal void DoWork(TWorkMode AWorkMode, long ACount) => OnWork?.Invoke(this, AWorkMode, ACount);
        protected internal void RaiseConnClosedGracefully() =>
            throw new IdExceptionCore.EIdConnClosedGracefully(IdResourceStringsCore.Units.IdResourceStringsCore.RSConnectionClosedGracefully);

        public override void Destroy() { Close(); base.Destroy(); }
    }
}
