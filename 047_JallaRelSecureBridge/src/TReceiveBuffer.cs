/*
 * Moves bytes from a writer to a reader through a queue of unmanaged memory chunks, each
 * FChunkSize bytes from Marshal.AllocHGlobal. Write fills the chunk at the tail and appends a
 * fresh chunk when that one is full. Read consumes the chunk at the head and frees it once it is
 * used up and a later chunk exists. FLockRW guards the queue and both positions wherever the two
 * sides meet, while the byte copies run outside it because each side copies only within its own
 * region. Write and CloseBuffer set FevDataAvailable, and WaitDataHandle lets a reader wait on it
 * when too few bytes are buffered.
 */
namespace JallaRel.SecureBridge
{
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge.Units;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    [Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScReceiveBuffer")]
    public partial class TReceiveBuffer : IDisposable
    {
        /// <summary>
        /// Chunk pointers in FIFO order; the head is FReadBuffer and the tail is FWriteBuffer,
        /// which are the same pointer while only one chunk is queued.
        /// </summary>
        internal Queue FReceiveBuffer;
        internal IntPtr FReadBuffer;
        internal IntPtr FWriteBuffer;
        /// <summary>
        /// Offset of the next unread byte in FReadBuffer, from 0 up to FChunkSize.
        /// </summary>
        internal int FReadPos;
        /// <summary>
        /// Offset of the next free byte in FWriteBuffer; inside Write it briefly equals FChunkSize
        /// before a new chunk is queued and it drops back to 0.
        /// </summary>
        internal int FWritePos;
        internal int FChunkSize;
        /// <summary>
        /// Manual-reset, so it stays signalled across many Writes until WaitDataHandle resets it.
        /// </summary>
        internal ManualResetEvent FevDataAvailable;
        internal TCriticalSection FLockRW;
        protected internal bool Disposed_;

        internal int GetDataLength()
        {
            int result;

            ScUtils.Lock(FLockRW);
            try
            {
                if (FReceiveBuffer.Count == 0)
                    return 0;
                // Whole chunks between head and tail plus the partial tail, minus what was read
                // from the head; with FChunkSize 1024, three chunks, FWritePos 100 and FReadPos
                // 200 this gives 2*1024 + 100 - 200 = 1948, which is 824 + 1024 + 100.
                result = ((FReceiveBuffer.Count - 1) * FChunkSize) + FWritePos - FReadPos;
                return result;
            }
            finally
            {
                ScUtils.Unlock(FLockRW);
            }
        }

        /// <summary>
        /// Starts with one empty chunk that is both the read and the write chunk, so the queue is
        /// never empty before Dispose.
        /// </summary>
        public TReceiveBuffer(int Size, int ChunkSize)
        {
            FReadPos = 0;
            FWritePos = 0;
            FLockRW = new TCriticalSection();
            FReceiveBuffer = new Queue();
            FevDataAvailable = new ManualResetEvent(false);
            FChunkSize = ChunkSize;
            FWriteBuffer = Marshal.AllocHGlobal(ChunkSize);
            FReadBuffer = FWriteBuffer;
            FReceiveBuffer.Enqueue(FWriteBuffer);
        }

        /// <summary>
        /// Frees every queued chunk, including the current read and write chunks, then the queue,
        /// event and lock; Disposed_ turns a second call into a no-op.
        /// </summary>
        virtual public void Dispose()
        {
            if (!Disposed_)
            {
                while (FReceiveBuffer.Count > 0)
                {
                    IntPtr buf = (IntPtr)FReceiveBuffer.Dequeue();
                    Marshal.FreeHGlobal(buf);
                }
                TObjectHelper.Free(FReceiveBuffer);
                TObjectHelper.Free(FevDataAvailable);
                FLockRW.Free();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Signals the event without adding data, so a reader waiting on WaitDataHandle wakes and
        /// finds whatever is left, possibly nothing.
        /// </summary>
        public void CloseBuffer()
        {
            ScUtils.Lock(FLockRW);
            try
            {
                FevDataAvailable.Set();
            }
            finally
            {
                ScUtils.Unlock(FLockRW);
            }
        }

        /// <summary>
        /// Copies up to count bytes into data at offset and returns how many were copied; it never
        /// waits, so it returns fewer bytes, or 0, when the buffer runs dry.
        /// </summary>
        public int Read([In] byte[] data, int offset, int count)
        {
            int Result;
            int lenRead;
            int lenAll = count;
            if (count > 0)
            {
                do
                {
                    // With more than one chunk the head chunk is full and can be read to its end
                    // without the lock. With one chunk the writer may still be adding to it, so
                    // only FWritePos - FReadPos is readable, and the count is checked again under
                    // the lock because Write may have queued a chunk meanwhile.
                    if (FReceiveBuffer.Count == 1)
                    {
                        ScUtils.Lock(FLockRW);
                        try
                        {
                            if (FReceiveBuffer.Count == 1)
                                lenRead = Math.Min(FWritePos - FReadPos, count);
                            else
                                lenRead = Math.Min(FChunkSize - FReadPos, count);
                            // No unread byte: the loop ends and Read returns what it has copied so
                            // far.
                            if (lenRead <= 0)
                                break;
                        }
                        finally
                        {
                            ScUtils.Unlock(FLockRW);
                        }
                    }
                    else
                        lenRead = Math.Min(FChunkSize - FReadPos, count);
                    Marshal.Copy((IntPtr)(FReadBuffer.ToInt64() + FReadPos), data, offset, lenRead);
                    FReadPos = FReadPos + lenRead;
                    offset = offset + lenRead;
                    count = count - lenRead;
                    // Head chunk used up; whether a later chunk exists can change under the
                    // writer, so the check is made under the lock.
                    if (FReadPos >= FChunkSize)
                    {
                        ScUtils.Lock(FLockRW);
                        try
                        {
                            // Frees the head and continues in the next chunk at offset 0; with
                            // FChunkSize 1024 and FReadPos 0, a Read of 1100 copies 1024, switches
                            // chunks, then copies 76.
                            if (FReceiveBuffer.Count > 1)
                            {
                                IntPtr buf = (IntPtr)FReceiveBuffer.Dequeue();
                                Marshal.FreeHGlobal(buf);
                                FReadBuffer = (IntPtr)FReceiveBuffer.Peek();
                                FReadPos = 0;
                            }
                            else
                            {
                                // When FReadPos equals FWritePos the reader stays at the chunk
                                // end; once Write queues a chunk, a later Read computes lenRead 0,
                                // dequeues and moves on.
                                if (FReadPos != FWritePos)
                                    FReadPos = 0;
                                break;
                            }
                        }
                        finally
                        {
                            ScUtils.Unlock(FLockRW);
                        }
                    }
                } while (count > 0);
            }
            // Bytes actually copied: requested count minus what remained unread.
            Result = lenAll - count;
            return Result;
        }

        /// <summary>
        /// Appends count bytes from data at offset, allocating new chunks as needed; it does not
        /// wait for the reader and sets no upper bound on buffered bytes.
        /// </summary>
        public void Write([In] byte[] data, int offset, int count)
        {
            int lenWrite;
            if (count > 0)
            {
                do
                {
                    // Fills what is left of the tail chunk first; with FChunkSize 1024, FWritePos
                    // 1000 and count 50, the first pass writes 24 bytes and the second writes 26
                    // into a new chunk.
                    lenWrite = Math.Min(FChunkSize - FWritePos, count);
                    Marshal.Copy(data, offset, (IntPtr)(FWriteBuffer.ToInt64() + FWritePos), lenWrite);
                    ScUtils.Lock(FLockRW);
                    try
                    {
                        // Advanced only after the copy, so a reader that reads FWritePos under the
                        // lock never treats unwritten bytes as readable.
                        FWritePos = FWritePos + lenWrite;
                    }
                    finally
                    {
                        ScUtils.Unlock(FLockRW);
                    }
                    if (FWritePos >= FChunkSize)
                    {
                        // Allocated outside the lock; the full chunk stays queued for the reader,
                        // and only the tail pointer moves to the new one.
                        FWriteBuffer = Marshal.AllocHGlobal(FChunkSize);
                        ScUtils.Lock(FLockRW);
                        try
                        {
                            FReceiveBuffer.Enqueue(FWriteBuffer);
                            FWritePos = 0;
                        }
                        finally
                        {
                            ScUtils.Unlock(FLockRW);
                        }
                    }
                    offset = offset + lenWrite;
                    count = count - lenWrite;
                    // Set on every pass so a waiting reader wakes as soon as any bytes arrive.
                    FevDataAvailable.Set();
                } while (count > 0);
            }
        }

        public ManualResetEvent WaitDataHandle(int DataLen)
        {
            ManualResetEvent Result;
            // The event is reset before the length is read, so a Write or CloseBuffer that comes
            // after the check sets it again. Returns null when DataLen bytes are already
            // buffered; otherwise the event is returned.
            FevDataAvailable.Reset();
            if (DataLength >= DataLen)
                Result = null;
            else
            {
                Result = FevDataAvailable;
            }
            return Result;
        }

        [Browsable(false)]
        public int DataLength
        {
            get
            {
                // Recomputed under FLockRW on every get.
                return GetDataLength();
            }
        }

        /// <summary>
        /// This and the following members forward to TObjectHelper, passing this instance or the
        /// class reference Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(ReceiveBufferClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(ReceiveBufferClass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(ReceiveBufferClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(ReceiveBufferClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(ReceiveBufferClass Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(ReceiveBufferClass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(ReceiveBufferClass Self, MemberInfo ACode)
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

        static TReceiveBuffer()
        {
            // Forces the ScReceiveBuffer type initializer to run before this class is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScReceiveBuffer).TypeHandle);
        }
    }
}
