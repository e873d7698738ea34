/*
 * Frames, encrypts, authenticates and parses SSH binary packets, and checks the peer's protocol
 * version line during connection setup. An outgoing packet is built by FromPlainPayload,
 * optionally given a MAC by CalcHash, then encrypted and sent by WriteTo, all working in one
 * shared FPacketBuf. Incoming packets come from FromPlainStream when the data is unencrypted, or
 * from FromDecryptedHead, which decrypts the rest of the packet, checks its MAC and copies out the
 * payload. TProtocolNegotiationHandler parses the version line and reports the outcome through the
 * ready, error and closed states of TSynchronizedHandlerBase, whose event lets another thread wait
 * for it.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.ComponentModel;
using System.Reflection;
using System.Security;
using System.IO.Compression;
using System.Security.Cryptography;
using Borland.Delphi;
using Borland.Vcl;
using System.Runtime.InteropServices;
using Borland.Vcl.Units;
using Borland.Delphi.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2Packet")]
    public partial class TSsh2Packet : System.Object
    {
        /// <summary>
        /// Number of bytes after the 4-byte length field: the padding-length byte, the payload and
        /// the padding.
        /// </summary>
        internal int FPacketLength;
        /// <summary>
        /// Outgoing layout: bytes 0-3 hold the sequence number for the MAC, 4-7 the packet length,
        /// 8 the padding length, 9 onward the payload and padding, and the MAC fills the tail.
        /// </summary>
        internal byte[] FPacketBuf;
        /// <summary>
        /// Only the parsing factories set this, so it stays null for packets built by
        /// FromPlainPayload.
        /// </summary>
        internal byte[] FPayload;
        internal byte[] FPadding;
        /// <summary>
        /// Null when no MAC was computed; WriteTo then sends no MAC bytes.
        /// </summary>
        internal byte[] FMac;

        public TSsh2Packet()
        {
            FPacketLength = 0;
            FPayload = null;
            FPadding = null;
            FMac = null;
        }

        /// <summary>
        /// Returns a new array of NewLength bytes, or an empty one if NewLength is negative,
        /// copying as much of Source as fits. A null Source gives an all-zero array.
        /// </summary>
        private static byte[] ResizeBytes(byte[] Source, int NewLength)
        {
            byte[] result = new byte[(NewLength < 0) ? 0 : NewLength];
            if ((NewLength > 0) && (Source != null))
            {
                int count = Source.Length;
                if (count > NewLength)
                {
                    count = NewLength;
                }
                if (count > 0)
                {
                    Array.Copy(Source, result, count);
                }
            }
            return result;
        }

        /// <summary>
        /// Writes Sequence into the reserved first four bytes and computes the MAC over them plus
        /// the length field and packet, i.e. 8 + FPacketLength bytes. Call it before WriteTo,
        /// because WriteTo encrypts the buffer in place.
        /// </summary>
        public void CalcHash(HashTransform Mac, int Sequence)
        {
            TSshUtil.Int2ByteArray(TSshUtil.SshUtilFactory.Instance, ref FPacketBuf, 0, Sequence);
            FMac = Mac.Calc(FPacketBuf, 0, (8 + FPacketLength));
        }

        public void WriteTo(TAbstractSSHSocket Strm, ICryptoTransform Cipher)
        {
            // Encrypts the length field and packet in place, starting after the sequence bytes;
            // the MAC bytes are not encrypted.
            if ((Cipher != null))
            {
                Cipher.TransformBlock(FPacketBuf, 4, (4 + FPacketLength), ref FPacketBuf, 4);
            }
            if ((FMac != null))
            {
                // The MAC goes directly after the packet, into the MACHashSize bytes reserved by
                // FromPlainPayload.
                Buffer.BlockCopy(FMac, 0, FPacketBuf, (8 + FPacketLength), ((FMac != null) ? FMac.Length : 0));
            }
            // Skips the 4 sequence bytes, so the bytes sent are the length field, the packet and
            // any MAC slot.
            Strm.Write(FPacketBuf, 4, (((FPacketBuf != null) ? FPacketBuf.Length : 0) - 4));
            Strm.Flush();
        }

        [TMethodAttribute(4u)]
        public static TSsh2Packet FromPlainPayload(TSsh2Packet.PacketClassRef Self, [In] byte[] Payload, [In] int Offset, [In] int Length, [In] int CipherBlockSize, [In] int MACHashSize, TScRandom rnd)
        {
            int PaddLen;
            TSsh2Packet Packet = new TSsh2Packet();
            object PacketObj;
            try
            {
                // CipherBlockSize must be positive. Padding makes 4 + 1 + Length + PaddLen a
                // multiple of the block size. Example: Length 20, block 16 gives 11 - 4 = 7, total
                // 32. Length 30 gives 11 - 14 = -3, raised by 16 to 13, total 48.
                PaddLen = (11 - (Length % CipherBlockSize));
                if ((PaddLen < 4))
                {
                    // Adds whole blocks until the padding reaches the 4-byte minimum, which keeps
                    // block alignment.
                    do
                    {
                        PaddLen = (PaddLen + CipherBlockSize);
                    }
                    while (!(PaddLen >= 4));
                }
                Packet.FPacketLength = (1 + Length + PaddLen);
                // The source buffer is still null here, so this only allocates a zeroed buffer
                // sized for sequence, length, packet and MAC.
                Packet.FPacketBuf = ResizeBytes(Packet.FPacketBuf, ((8 + Packet.FPacketLength) + MACHashSize));
                TSshUtil.Int2ByteArray(TSshUtil.SshUtilFactory.Instance, ref Packet.FPacketBuf, 4, Packet.FPacketLength);
                Packet.FPacketBuf[8] = ((byte)(PaddLen));
                Buffer.BlockCopy(Payload, Offset, Packet.FPacketBuf, 9, Length);
                // Fills the padding with random bytes from rnd.
                rnd.Random(ref Packet.FPacketBuf, (9 + Length), PaddLen);
            }
            catch (Exception e)
            {
                // On any failure the half-built packet is freed, the exception is recorded as the
                // Delphi last exception, and the original exception is rethrown.
                object x = e is global::System.Runtime.CompilerServices.RuntimeWrappedException ? (e as global::System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException : e;
                Borland.Delphi.Units.System.LastException = x;
                PacketObj = Packet;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref PacketObj);
                Packet = ((PacketObj) as TSsh2Packet);
                throw;
            }
            return Packet;
        }

        /// <summary>
        /// Parses an unencrypted packet. pLength is the already-read packet length, and Buf[Offset]
        /// must be the padding-length byte.
        /// </summary>
        [TMethodAttribute(4u)]
        public static TSsh2Packet FromPlainStream(TSsh2Packet.PacketClassRef Self, [In] byte[] Buf, int Offset, int pLength)
        {
            byte padLength;
            TSsh2Packet Packet = new TSsh2Packet();
            object PacketObj;
            try
            {
                Packet.FPacketLength = pLength;
                object[] SizeArgs;
                // Rejects a zero, negative or too-large length before any copying; the limit is
                // below 524288 bytes.
                if (((Packet.FPacketLength <= 0) || (Packet.FPacketLength >= 524288)))
                {
                    string SizeMsg = Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidPacketSize");
                    SizeArgs = new object[]{Packet.FPacketLength};
                    throw new EScError(Borland.Vcl.Units.SysUtils.Format(SizeMsg, SizeArgs));
                }
                padLength = Buf[Offset];
                Offset = (Offset + 1);
                object[] PaddArgs;
                if ((padLength < 4))
                {
                    string PaddMsg = Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SIinvalidPaddLength");
                    PaddArgs = new object[]{padLength};
                    throw new EScError(Borland.Vcl.Units.SysUtils.Format(PaddMsg, PaddArgs));
                }
                // The payload size is the packet length minus the padding-length byte and the
                // padding, e.g. pLength 28 with padding 7 gives 20 bytes. If padding exceeds
                // pLength - 1, the size is negative and ResizeBytes yields an empty payload.
                Packet.FPayload = ResizeBytes(Packet.FPayload, ((Packet.FPacketLength - 1) - padLength));
                Buffer.BlockCopy(Buf, Offset, Packet.FPayload, 0, ((Packet.FPayload != null) ? Packet.FPayload.Length : 0));
            }
            catch (Exception e)
            {
                object x = e is global::System.Runtime.CompilerServices.RuntimeWrappedException ? (e as global::System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException : e;
                Borland.Delphi.Units.System.LastException = x;
                PacketObj = Packet;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref PacketObj);
                Packet = ((PacketObj) as TSsh2Packet);
                throw;
            }
            return Packet;
        }

        /// <summary>
        /// Head holds the already-decrypted first cipher block, starting with the length field. The
        /// rest of the packet is decrypted in place in DBuffer from Offset, followed there by the
        /// received MAC.
        /// </summary>
        [TMethodAttribute(4u)]
        public static TSsh2Packet FromDecryptedHead(TSsh2Packet.PacketClassRef Self, [In] byte[] Head, ref byte[] DBuffer, int Offset, ICryptoTransform Cipher, int Sequence, HashTransform Mac)
        {
            TSSH2DataStream MS;
            int Count;
            int padLength;
            TSsh2Packet Packet = new TSsh2Packet();
            object PacketObj;
            try
            {
                Packet.FPacketLength = TSshUtil.ReadInt32(TSshUtil.SshUtilFactory.Instance, Head, 0);
                if (((Packet.FPacketLength <= 0) || (Packet.FPacketLength >= 524288)))
                {
                    string SizeMsg = Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvalidPacketSize");
                    object[] SizeArgs = new object[]{Packet.FPacketLength};
                    throw new EScError(Borland.Vcl.Units.SysUtils.Format(SizeMsg, SizeArgs));
                }
                MS = new TSSH2DataStream();
                try
                {
                    // MS gets the sequence number followed by the plaintext packet, which is the
                    // input the MAC is computed over.
                    MS.Write(Sequence);
                    MS.Write(Head);
                    // Counts the packet bytes not already in Head. Head holds the 4-byte length
                    // field plus OutputBlockSize - 4 packet bytes. Example: block 16, length 28
                    // leaves 28 - 12 = 16 bytes to decrypt.
                    Count = (Packet.FPacketLength - (Cipher.OutputBlockSize - 4));
                    if ((Count > 0))
                    {
                        // Decrypts in place, so the caller's DBuffer holds plaintext afterwards.
                        Cipher.TransformBlock(DBuffer, Offset, Count, ref DBuffer, Offset);
                        MS.Write(DBuffer, Offset, Count);
                        // Advances Offset past the decrypted bytes so it points at the received
                        // MAC.
                        Offset = (Offset + Count);
                    }
                    // Index 8 follows the sequence number and the length field, so it is the
                    // padding-length byte.
                    padLength = MS.Data[8];
                    if ((padLength < 4))
                    {
                        throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SIinvalidPaddLength"));
                    }
                    // Payload size is the stream length minus the 9 header bytes and the padding.
                    Packet.FPayload = ResizeBytes(Packet.FPayload, ((MS.DataLength - 9) - padLength));
                    Buffer.BlockCopy(MS.Data, 9, Packet.FPayload, 0, ((Packet.FPayload != null) ? Packet.FPayload.Length : 0));
                    if ((Mac != null))
                    {
                        Packet.FMac = Mac.Calc(MS.Data, 0, MS.DataLength);
                        // Compares Mac.Size bytes of the computed MAC with the MAC read from
                        // DBuffer; any difference raises an error and the packet is freed.
                        if ((ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, Packet.FMac, 0, DBuffer, Offset, Mac.Size) != 0))
                        {
                            throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SMACError"));
                        }
                    }
                }
                finally
                {
                    // Frees the stream on both success and failure.
                    MS.Free();
                }
            }
            catch (Exception e)
            {
                object x = e is global::System.Runtime.CompilerServices.RuntimeWrappedException ? (e as global::System.Runtime.CompilerServices.RuntimeWrappedException).WrappedException : e;
                Borland.Delphi.Units.System.LastException = x;
                PacketObj = Packet;
                Borland.Vcl.Units.SysUtils.FreeAndNil(ref PacketObj);
                Packet = ((PacketObj) as TSsh2Packet);
                throw;
            }
            return Packet;
        }

        [System.ComponentModel.Browsable(false)]
        public byte[] Data { get { byte[] r = FPayload; return r; } }
        /// <summary>
        /// Free and the class-reference members below forward to the Delphi object helper for this
        /// class.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        [TMethodAttribute(4u)]
        public static string ClassName(TSsh2Packet.PacketClassRef Self)
        {
            return TObjectHelper.ClassName((ClassReference)Self);
        }
        [TMethodAttribute(4u)]
        public static bool ClassNameIs(TSsh2Packet.PacketClassRef Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }
        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(TSsh2Packet.PacketClassRef Self)
        {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }
        [TMethodAttribute(4u)]
        public static Type ClassInfo(TSsh2Packet.PacketClassRef Self)
        {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }
        [TMethodAttribute(4u)]
        public static bool InheritsFrom(TSsh2Packet.PacketClassRef Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }
        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(TSsh2Packet.PacketClassRef Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }
        [TMethodAttribute(4u)]
        public static string MethodName(TSsh2Packet.PacketClassRef Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            object result = default(object);
            result = TObjectHelper.FieldAddress(this, AName);
            return result;
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }

    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2Packet")]
    public partial class TProtocolNegotiationHandler : TSynchronizedHandlerBase, IByteArrayHandler, IHandlerBase
    {
        internal string FVersion;
        internal string FEndOfLine;
        /// <summary>
        /// Kept from the constructor; nothing else shown here reads it.
        /// </summary>
        internal Socket FSocket;

        /// <summary>
        /// Parses a line such as SSH-2.0-name using 1-based Pos and CopyString. For that line p0 =
        /// 4, pf = 8, the slice from p0 is -2.0 with the dot at 3, so Major is 2 and Minor is 0.
        /// For SSH-1.99-name the slice is -1.99, giving 1 and 99.
        /// </summary>
        protected internal void VerifyVersion([In] string Vers)
        {
            int p0;
            int pf;
            int pl;
            int Minor;
            int Major;
            FVersion = Borland.Vcl.Units.SysUtils.Trim(Vers);
            // The line ending is taken from the untrimmed input, because Trim has already removed
            // it from FVersion.
            if ((Borland.Delphi.Units.System.CompareString(Borland.Vcl.Units.StrUtils.RightStr(Vers, 2), "\r\n") == 0))
            {
                FEndOfLine = "\r\n";
            }
            else
            {
                FEndOfLine = "\n";
            }
            p0 = Borland.Delphi.Units.System.Pos("-", FVersion);
            // The line needs at least two dashes and a dot between them, or it is rejected as
            // invalid.
            if ((p0 == 0))
            {
                throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSVInvalid"));
            }
            pf = Borland.Vcl.Units.StrUtils.PosEx("-", FVersion, (p0 + 1));
            if ((pf == 0))
            {
                throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSVInvalid"));
            }
            pl = Borland.Delphi.Units.System.Pos(".", Borland.Delphi.Units.System.CopyString(FVersion, p0, (pf - p0)));
            if ((pl == 0))
            {
                throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSVInvalid"));
            }
            // StrToInt raises on non-numeric text, which OnData turns into an error state like any
            // other failure.
            Major = Borland.Vcl.Units.SysUtils.StrToInt(Borland.Delphi.Units.System.CopyString(FVersion, (p0 + 1), (pl - 2)));
            Minor = Borland.Vcl.Units.SysUtils.StrToInt(Borland.Delphi.Units.System.CopyString(FVersion, (p0 + pl), ((pf - p0) - pl)));
            // SSH1 accepts any 1.x version. Otherwise only major 2 or exactly 1.99 pass, and 1.5
            // or 3.0 are rejected.
            if (FParam.Protocol == SSHProtocol.pSSH1)
            {
                if ((Major != 1))
                {
                    throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSVNotCompatible"), new object[]{(byte)1});
                }
            }
            else
            {
                if ((((Major >= 3) || (Major <= 0)) || ((Major == 1) && (Minor != 99))))
                {
                    throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSVNotCompatible"), new object[]{(byte)2});
                }
            }
        }
        public TProtocolNegotiationHandler(TSshConnectionParameter Param, Socket Sock)
        {
            // Takes its own copy of the parameters, which Dispose frees, so the caller keeps
            // ownership of Param.
            FParam = new TSshConnectionParameter();
            FParam.Assign(Param);
            // Default message, used when the received data is not a complete version line.
            FErrorMessage = Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSSHServerNotResponding");
            FEndOfLine = "";
            FSocket = Sock;
        }
        public override void Dispose()
        {
            // Guards against a second call freeing the parameters twice; the base call frees the
            // event.
            if (!Disposed_)
            {
                FParam.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// Handles one received chunk that must be the whole version line. Success signals ready,
        /// and any exception becomes an error state instead of propagating. The return value is
        /// always 0.
        /// </summary>
        public virtual int OnData([In] byte[] buf, int offset, int length)
        {
            Exception e;
            int Result = 0;
            try
            {
                // Needs more than two bytes ending in a newline byte; anything else counts as no
                // response from the server.
                if (((length <= 2) || buf[((offset + length) - 1)] != Convert.ToByte('\n')))
                {
                    throw new EScError(ErrorMessage);
                }
                VerifyVersion(Encoding.ASCII.GetString(buf, offset, length));
                SetReady();
            }
            catch (Exception Err)
            {
                Borland.Delphi.Units.System.LastException = Err;
                e = Err;
                OnError(e, e.Message);
                // Clears the recorded exception once it has been reported.
                Borland.Delphi.Units.System.LastException = null;
            }
            return Result;
        }
        public override void OnError(Exception Error, [In] string msg)
        {
            SetError(msg);
        }
        public override void OnClosed()
        {
            SetClosed();
        }
        /// <summary>
        /// Empty, because no SSH packets are expected before the version exchange finishes.
        /// </summary>
        public override void OnPacket(TSsh2Packet Packet)
        {
        }

        [System.ComponentModel.Browsable(false)]
        public string Version { get { string r = FVersion; return r; } }
        [System.ComponentModel.Browsable(false)]
        public string EOL { get { string r = FEndOfLine; return r; } }
    }

    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2Packet")]
    public abstract class TSynchronizedHandlerBase : TSsh2PacketHandler, System.IDisposable
    {
        /// <summary>
        /// Starts closed; the Set methods change it and signal FevSynch so a waiting thread can
        /// read the outcome.
        /// </summary>
        internal ReceiverState FState;
        internal string FErrorMessage;
        /// <summary>
        /// Manual-reset event that stays signalled until Wait resets it.
        /// </summary>
        protected internal ManualResetEvent FevSynch;
        protected internal bool Disposed_;

        public TSynchronizedHandlerBase()
        {
            FState = ReceiverState.rsClosed;
            FevSynch = new ManualResetEvent(false);
            FErrorMessage = "";
        }
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                TObjectHelper.Free(FevSynch);
                Disposed_ = true;
            }
        }
        public virtual void SetClosed()
        {
            FState = ReceiverState.rsClosed;
            FevSynch.Set();
        }
        public virtual void SetError([In] string msg)
        {
            FErrorMessage = msg;
            FState = ReceiverState.rsError;
            FevSynch.Set();
        }
        public virtual void SetReady()
        {
            FState = ReceiverState.rsReady;
            FevSynch.Set();
        }
        /// <summary>
        /// Blocks up to Time milliseconds and then resets the event, so a later Wait blocks until
        /// the next state change. It does not report a timeout; callers check State, which is
        /// unchanged if nothing signalled.
        /// </summary>
        public void Wait(int Time)
        {
            FevSynch.WaitOne(Time, false);
            FevSynch.Reset();
        }

        [System.ComponentModel.Browsable(false)]
        public ReceiverState State { get { ReceiverState r = FState; return r; } }
        [System.ComponentModel.Browsable(false)]
        public string ErrorMessage { get { string r = FErrorMessage; return r; } }
    }
}
