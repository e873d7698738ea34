/*
 * Provides static support for queue notifications: option constants, a shared queue table list,
 * and the native glue that routes callbacks back to managed TOraQueue objects. The static
 * constructor builds a window class record around WndProc and stores a 44-byte table. It then
 * forces dependent units to initialize, registers Finalization and calls Initialize. Initialize
 * copies the table into unmanaged memory and writes into it the native pointer of a delegate for
 * OCICallbackSubscription, which forwards to the TOraQueue named by its context handle. WndProc
 * delivers queued messages to a queue's FOnMessage, and Finalization releases the list, both GC
 * handles and the unmanaged block.
 */
namespace JallaRel.Odac.Units
{
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Dac.Units;
    public sealed class OraAQ
    {
        /// <summary>
        /// Several constants share a value across groups (AQ_NEVER, AQ_FOREVER, AQ_INFINITE and
        /// AQ_NOT_DEFINED are all -1; AQ_NO_DELAY and AQ_NO_WAIT are 0; many others equal 1, 2 or
        /// 3), so a raw number alone does not tell which name was meant.
        /// </summary>
        public const byte AQ_NO_DELAY = 0;
        public const sbyte AQ_NEVER = -1;
        public const sbyte AQ_FOREVER = -1;
        public const byte AQ_NO_WAIT = 0;
        public const byte AQ_PERSISTENT = 1;
        public const byte AQ_BUFFERED = 2;
        public const byte AQ_PERSISTENT_OR_BUFFERED = 3;
        public const byte AQ_IMMEDIATE = 1;
        public const byte AQ_ON_COMMIT = 2;
        public const byte AQ_BEFORE = 2;
        public const byte AQ_TOP = 3;
        public const byte AQ_BROWSE = 1;
        public const byte AQ_LOCKED = 2;
        public const byte AQ_REMOVE = 3;
        public const byte AQ_REMOVE_NODATA = 4;
        public const byte AQ_FIRST_MESSAGE = 1;
        public const byte AQ_NEXT_TRANSACTION = 2;
        public const byte AQ_NEXT_MESSAGE = 3;
        public const byte AQ_FIRST_MESSAGE_MULTI_GROUP = 4;
        public const byte AQ_NEXT_MESSAGE_MULTI_GROUP = 5;
        public const byte AQ_READY = 0;
        public const byte AQ_WAITING = 1;
        public const byte AQ_PROCESSED = 2;
        public const byte AQ_EXPIRED = 3;
        public const byte AQ_NONE = 0;
        public const byte AQ_TRANSACTIONAL = 1;
        public const byte AQ_NORMAL_QUEUE = 0;
        public const byte AQ_EXCEPTION_QUEUE = 1;
        public const sbyte AQ_INFINITE = -1;
        public const sbyte AQ_NOT_DEFINED = -1;
        /// <summary>
        /// Shared by every caller; Initialize sets it to null and Finalization calls Free on it.
        /// </summary>
        public static TQueueTableList QueueTableList;
        /// <summary>
        /// Unmanaged block holding the copied 44-byte table, with a delegate's native pointer
        /// written at offset 29; Finalization releases it.
        /// </summary>
        internal static IntPtr OCICallbackSubscriptionPtr;
        /// <summary>
        /// Keeps the OCICallbackSubscription delegate reachable, so the native pointer written into
        /// OCICallbackSubscriptionPtr stays usable until Finalization frees the handle.
        /// </summary>
        internal static System.Runtime.InteropServices.GCHandle HOCICallbackSubscription;
        /// <summary>
        /// Keeps the WndProc delegate stored in WndClass reachable, for the same reason.
        /// </summary>
        internal static System.Runtime.InteropServices.GCHandle HWndProc;
        internal static tagWNDCLASS WndClass;
        internal static byte[] OCISubscriptionNotifyCode;

        static OraAQ()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraAQ).TypeHandle);
            // The record uses WndProc as its window procedure; until Initialize takes a GC handle
            // on that delegate, only this record refers to it.
            tagWNDCLASS LocalWndClass = new tagWNDCLASS{
                style = 0,
                lpfnWndProc = new TFNWndProc(WndProc),
                cbClsExtra = 0,
                cbWndExtra = 0,
                hInstance = IntPtr.Zero,
                hIcon = IntPtr.Zero,
                hCursor = IntPtr.Zero,
                hbrBackground = IntPtr.Zero,
                lpszMenuName = "",
                lpszClassName = "ODACUtilWndAQ",
            };
            WndClass = LocalWndClass;
            // Initialize copies this array byte for byte, so its length must stay 44 to match the
            // sizes used there.
            OCISubscriptionNotifyCode = new byte[] { 85, 139, 236, 81, 139, 69, 28, 80, 139, 69, 24, 80, 139, 69, 20, 80, 139, 69, 16, 80, 139, 69, 12, 80, 139, 69, 8, 80, 184, 0, 0, 0, 0, 255, 208, 137, 69, 252, 139, 69, 252, 89, 93, 195 };
            // Runs the static constructors of the dependent units, so their state exists before
            // Initialize sets OraCall.OCIEventsVersion.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraObjects).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Messages).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraError).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
            // Passes Finalization, wrapped in a _FinalizeHandler, to Borland.Delphi.Units.System,
            // and only then calls Initialize.
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(Finalization));
            Initialize();
        }

        /// <summary>
        /// For message 1030, wParam must be a GC handle to a TOraQueue and lParam a GC handle to a
        /// TQueueMessage. The message handle is freed here, but the queue handle is left alone.
        /// Message 1 returns zero, and every other message goes to DefWindowProc.
        /// </summary>
        [return: THandle]
        internal static IntPtr WndProc([THandle] IntPtr hWindow, uint Msg, [THandle] IntPtr wParam, [THandle] IntPtr lParam)
        {
            IntPtr result = IntPtr.Zero;
            switch (Msg)
            {
                case 1:
                    result = IntPtr.Zero;
                    break;
                case 1030:
                    TOraQueue Queue = MemUtils.GetGCHandleTarget(wParam) as TOraQueue;
                    TQueueMessage QueueMessage = MemUtils.GetGCHandleTarget(lParam) as TQueueMessage;
                    // The handle can be freed before the handler runs because QueueMessage already
                    // holds the object. The finally block then frees the message even if
                    // FOnMessage throws.
                    MemUtils.FreeGCHandle(lParam);
                    try
                    {
                        Queue.FOnMessage(Queue, QueueMessage.MessageId, QueueMessage.MessageProperties);
                    }
                    finally
                    {
                        QueueMessage.Free();
                    }
                    break;
                default:
                    result = Borland.Vcl.Units.Windows.DefWindowProc(hWindow, Msg, wParam, lParam);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Target of the delegate whose pointer Initialize writes into OCICallbackSubscriptionPtr.
        /// pCtx must be a GC handle to a TOraQueue; every argument, pCtx included, is passed to
        /// that queue's CallbackSubscription, and its int result is returned unchanged.
        /// </summary>
        internal static int OCICallbackSubscription(IntPtr pCtx, IntPtr pSubscrHp, IntPtr pPayload, uint iPayloadLen, IntPtr pDescriptor, uint iMode)
        {
            int result = (MemUtils.GetGCHandleTarget(pCtx) as TOraQueue).CallbackSubscription(pCtx, pSubscrHp, pPayload, iPayloadLen, pDescriptor, iMode);
            return result;
        }

        /// <summary>
        /// After this runs, the delegate behind the pointer at offset 29 is no longer kept alive,
        /// so no native notification may arrive afterwards.
        /// </summary>
        public static void Finalization()
        {
            QueueTableList.Free();
            HOCICallbackSubscription.Free();
            HWndProc.Free();
            System.Runtime.InteropServices.Marshal.FreeHGlobal(OCICallbackSubscriptionPtr);
        }

        /// <summary>
        /// Each call allocates a new unmanaged block and new GC handles; Finalization releases only
        /// the ones stored most recently.
        /// </summary>
        public static void Initialize()
        {
            QueueTableList = null;
            OraCall.OCIEventsVersion = 9000;
            // 44 bytes is the exact length of OCISubscriptionNotifyCode, so the whole table is
            // copied.
            OCICallbackSubscriptionPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(44);
            System.Runtime.InteropServices.Marshal.Copy(OCISubscriptionNotifyCode, 0, OCICallbackSubscriptionPtr, 44);
            CallbackRecord LocalMethod;
            // Scratch buffer for marshalling CallbackRecord: StructureToPtr turns its delegate
            // field into a native function pointer, which ReadIntPtr then reads back from offset
            // 0.
            IntPtr ProcPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(20);
            try
            {
                LocalMethod = new CallbackRecord{
                    Ptr = new TOCISubscriptionNotify(OCICallbackSubscription)
                };
                HOCICallbackSubscription = System.Runtime.InteropServices.GCHandle.Alloc(LocalMethod.Ptr as object, System.Runtime.InteropServices.GCHandleType.Normal);
                System.Runtime.InteropServices.Marshal.StructureToPtr(LocalMethod, ProcPointer, false);
                // The copied table holds zero bytes starting at index 29; this write replaces them
                // with the delegate's native pointer.
                System.Runtime.InteropServices.Marshal.WriteIntPtr(OCICallbackSubscriptionPtr, 29, System.Runtime.InteropServices.Marshal.ReadIntPtr(ProcPointer));
                HWndProc = System.Runtime.InteropServices.GCHandle.Alloc(WndClass.lpfnWndProc as object, System.Runtime.InteropServices.GCHandleType.Normal);
            }
            finally
            {
                // Once the pointer has been copied, the scratch buffer is no longer needed; the
                // delegate itself stays alive through HOCICallbackSubscription.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ProcPointer);
            }
        }
    }
}
