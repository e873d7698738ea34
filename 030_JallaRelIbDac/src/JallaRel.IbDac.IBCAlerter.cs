/*
 * Manages one group of up to 15 server event names for an alerter. That is the most names one
 * isc_event_block call takes. The constructor allocates unmanaged cells for the status vector, the
 * database handle and the event id. RegisterEvents then builds the event and result buffers, and
 * QueueEvents asks the server to signal them through the shared callback. CheckEvents turns the
 * counts into DoOnEvent calls on the owning alerter, and Dispose cancels the request and frees
 * every buffer.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
namespace JallaRel.IbDac
{
    /// <summary>
    /// Used internally by TIBCAlerter
    /// </summary>
    [TUnitName("JallaRel.IbDac.IBCAlerter")]
    public partial class TIBCEventGroup : IDisposable
    {
        /// <summary>
        /// Unmanaged array passed to every isc_* call. After isc_event_counts, its leading 32-bit
        /// slots hold the per-event counts that CheckEvents reads.
        /// </summary>
        internal IntPtr FStatusVector;

        /// <summary>
        /// Event parameter buffer allocated by isc_event_block. Its byte length is kept in
        /// FEventBufferLen, and both are zeroed again after freeing.
        /// </summary>
        internal IntPtr FEventBuffer;

        internal int FEventBufferLen;

        /// <summary>
        /// Result buffer allocated together with FEventBuffer; isc_event_counts compares the two
        /// buffers to work out how often each event fired.
        /// </summary>
        internal IntPtr FResultBuffer;

        /// <summary>
        /// Four-byte cell that isc_que_events fills with the request id; isc_cancel_events reads it
        /// to cancel that same request.
        /// </summary>
        internal IntPtr FEventIDPtr;

        /// <summary>
        /// Zero-based group index; it selects names FEventGroup*15 through FEventGroup*15+14 of the
        /// alerter's event list.
        /// </summary>
        internal int FEventGroup;

        internal int FEventCount;

        /// <summary>
        /// Set by RegisterEvents so that the first CheckEvents after registering only takes
        /// baseline counts and reports nothing.
        /// </summary>
        internal bool FFirstActivation;

        internal TGDSConnection FIConnection;

        /// <summary>
        /// Cell holding the connection handle, because the isc_* calls take a pointer to the handle
        /// rather than the handle itself.
        /// </summary>
        internal IntPtr FDatabaseHandle;

        /// <summary>
        /// GC handle to this object, passed to isc_que_events as the argument it hands back to the
        /// callback.
        /// </summary>
        internal IntPtr FGCHandle;

        protected internal bool Disposed_;

        /// <summary>
        /// EventBuffer and ResultBuffer must be initialized before calling QueueEvents
        /// </summary>
        internal void QueueEvents()
        {
            // The buffer length is narrowed to short because isc_que_events takes a 16-bit length.
            FIConnection.Check(IBCCall.isc_que_events.Invoke(FStatusVector, FDatabaseHandle, FEventIDPtr, (short)FEventBufferLen, FEventBuffer, IBCAlerter.ISCCallbackPtr, FGCHandle));
        }

        internal void RegisterEvents()
        {
            // The buffer fields are cleared first because isc_event_block allocates new buffers
            // into them through its ref arguments.
            FEventBuffer = IntPtr.Zero;
            FResultBuffer = IntPtr.Zero;
            FEventBufferLen = 0;
            FFirstActivation = true;
            // Names past this group's 15 belong to later groups. Example: with 40 names, group 2
            // gets 40 - 30 = 10, while group 0 gets 40, which is capped to 15 below.
            FEventCount = ((TStrings)FParent.FEvents).Count - FEventGroup*15;
            if (FEventCount > 15)
                FEventCount = 15;
            // All 15 name slots are passed every time. Slots past the list end get IntPtr.Zero
            // from GetEventName, and FEventCount tells the call how many to use. The returned
            // buffer length is kept for later calls.
            FEventBufferLen = IBCCall.isc_event_block.Invoke(ref FEventBuffer, ref FResultBuffer, (ushort)FEventCount, GetEventName(this, 1), GetEventName(this, 2), GetEventName(this, 3), GetEventName(this, 4), GetEventName(this, 5), GetEventName(this, 6), GetEventName(this, 7), GetEventName(this, 8), GetEventName(this, 9), GetEventName(this, 10), GetEventName(this, 11), GetEventName(this, 12), GetEventName(this, 13), GetEventName(this, 14), GetEventName(this, 15));
        }

        internal void UnRegisterEvents()
        {
            // The request is cancelled before freeing, so the server no longer refers to the
            // buffers once they are released.
            FIConnection.Check(IBCCall.isc_cancel_events.Invoke(FStatusVector, FDatabaseHandle, FEventIDPtr));
            IBCCall.isc_free.Invoke(FEventBuffer);
            FEventBuffer = IntPtr.Zero;
            IBCCall.isc_free.Invoke(FResultBuffer);
            FResultBuffer = IntPtr.Zero;
            FEventBufferLen = 0;
        }

        internal void UpdateResultBuffer(byte[] Updated)
        {
            // Updated.Length must not exceed FEventBufferLen, the size isc_event_block gave the
            // result buffer.
            Marshal.Copy(Updated, 0, FResultBuffer, Updated.Length);
        }

        internal void CheckEvents()
        {
            int I;
            int n;
            // isc_event_counts writes each event's change in count into the status vector, in the
            // same order as the registered names.
            IBCCall.isc_event_counts.Invoke(FStatusVector, (short)FEventBufferLen, FEventBuffer, FResultBuffer);
            if (!FFirstActivation)
            {
                for (n = 0; n <= FEventCount - 1; n++)
                {
                    // Slot n sits at byte offset n*4 (n << 2). A positive value means event
                    // FEventGroup*15+n fired that many times since the previous check.
                    I = Marshal.ReadInt32(FStatusVector, n << 2);
                    if (I > 0)
                        FParent.DoOnEvent(((TStrings)FParent.FEvents).get_Strings(FEventGroup*15 + n), I);
                }
            }
            else
                FFirstActivation = false;
        }

        public TIBCEventGroup(TIBCAlerter Owner, int EventGroup)
        {
            FParent = Owner;
            FEventGroup = EventGroup;
            FIConnection = TIBCUtils.GetIConnection(TIBCUtils.MetaTIBCUtils.Instance, FParent.FConnection);
            // The status vector holds 20 ISC_STATUS (pointer-sized) entries, room also for the 15 per-event counts
            // that CheckEvents reads.
            FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
            FDatabaseHandle = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FDatabaseHandle, FParent.FConnection.Handle);
            FEventIDPtr = Marshal.AllocHGlobal(4);
            FGCHandle = MemUtils.AllocGCHandle(this, false);
            // RegisterEvents must run before QueueEvents, which needs the buffers and their
            // length.
            RegisterEvents();
            QueueEvents();
        }

        public virtual void Dispose()
        {
            // Dispose runs only once. It cancels the events before freeing the memory the server
            // may still reference, under the lock the notification's work holds while it uses that memory.
            lock (this)
            if (!Disposed_)
            {
                UnRegisterEvents();
                MemUtils.FreeGCHandle(FGCHandle);
                Marshal.FreeHGlobal(FEventIDPtr);
                Marshal.FreeHGlobal(FDatabaseHandle);
                Marshal.FreeHGlobal(FStatusVector);
                Disposed_ = true;
            }
        }

        [Browsable(false)]
        public TIBCAlerter Alerter
        {
            get
            {
                TIBCAlerter Result;
                Result = FParent;
                return Result;
            }

            set
            {
                FParent = value;
            }
        }

        /// <summary>
        /// Free and the static class helpers below forward to TObjectHelper, passing this object or
        /// Self cast to TClass.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        [TMethod(4u)]
        public static string ClassName(_Class Self)
        {
            return TObjectHelper.ClassName((TClass)Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(_Class Self, [In]string Name)
        {
            return TObjectHelper.ClassNameIs((TClass)Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(_Class Self)
        {
            return TObjectHelper.ClassParent((TClass)Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(_Class Self)
        {
            return TObjectHelper.ClassInfo((TClass)Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(_Class Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom((TClass)Self, AClass);
        }

        [TMethod(4u)]
        public static MemberInfo MethodAddress(_Class Self, [In]string AName)
        {
            return TObjectHelper.MethodAddress((TClass)Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(_Class Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName((TClass)Self, ACode);
        }

        public object FieldAddress([In]string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// Index runs from 1 to 15 within the group and is mapped onto a 1-based position in the
        /// whole list. Example: group 1 with Index 3 gives 18. With 17 names that is past the end
        /// and yields IntPtr.Zero; otherwise name 17 (zero-based) is copied to unmanaged ANSI
        /// memory.
        /// </summary>
        private static IntPtr GetEventName([In]TIBCEventGroup Self, int Index)
        {
            IntPtr Result;
            Index = Index + Self.FEventGroup*15;
            if (Index > ((TStrings)Self.FParent.FEvents).Count)
                Result = IntPtr.Zero;
            else
                Result = Marshal.StringToHGlobalAnsi(((TStrings)Self.FParent.FEvents).get_Strings(Index - 1));
            return Result;
        }
    }

}
