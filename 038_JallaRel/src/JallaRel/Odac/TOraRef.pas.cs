/*
 * Wraps an OCI object reference whose handle sits in a pointer-sized unmanaged cell, allocated and
 * zeroed by the constructor and freed by Destroy. Every read or write of FOCIRef goes through that
 * cell, and OCIRefPtr exposes its address so native calls can fill the handle in place. The
 * reference counts as null when the handle is zero, when OCI reports it null, or when a pin has
 * failed. Pin dereferences the handle into an instance and then fetches its indicator, and Assign
 * copies another reference through OCIRefAssign.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.OraObjects")]
    public partial class TOraRef : TOraObject
    {
        /// <summary>
        /// These values are passed to OCIObjectPin: pin the latest copy, keep it for the session,
        /// and take no lock.
        /// </summary>
        private const int OCI_PIN_LATEST = 3;
        private const int OCI_DURATION_SESSION = 10;
        private const int OCI_LOCK_NONE = 1;

        /// <summary>
        /// Set when OCIObjectPin fails; GetIsNull then reports true until SetOCIRef stores a
        /// different handle or Clear runs.
        /// </summary>
        internal bool InvalidObject = false;

        #region FOCIRef

        protected internal IntPtr FpOCIRef;

        internal IntPtr GethOCIRef()
        {
            return Marshal.ReadIntPtr(FpOCIRef);
        }

        internal void SethOCIRef(IntPtr Value)
        {
            Marshal.WriteIntPtr(FpOCIRef, Value);
        }

        internal void SetOCIRef(IntPtr Value)
        {
            // Storing the handle already held is ignored, so the FreeObject call is skipped for
            // it.
            if (Value != FOCIRef)
            {
                FreeObject(true);
                FOCIRef = Value;
                InvalidObject = false;
            }
        }

        internal IntPtr GetOCIRefPtr()
        {
            return FpOCIRef;
        }

        #endregion

        protected internal override bool GetIsNull()
        {
            if (FOCIRef != IntPtr.Zero)
            {
                // OCIRefIsNull is only called once the handle is known to be nonzero.
                return RefIsNull() || InvalidObject;
            }
            else
                return true;
        }

        protected internal override void SetIsNull(bool Value)
        {
            // Only true has an effect; false leaves the reference unchanged.
            if (Value)
            {
                Clear();
            }
        }

        protected internal string GetAsHex()
        {
            string Result = default;
            if (FOCIRef != IntPtr.Zero)
            {
                // Len goes in as the buffer capacity and comes back as the written length, so if
                // OCI writes 40 characters only those 40 are read.
                uint Len = 1000;
                IntPtr pStr = MemUtils.AllocString(ref Result, (int)Len);
                try
                {
                    OraCall.Check(OraCall.OCIRefToHex.Invoke(FOCIEnv, FOCIError, FOCIRef, pStr, ref Len),
                        IntPtr.Zero);
                    Result = Marshal.PtrToStringAnsi(pStr, (int)Len);
                }
                finally
                {
                    // The buffer is freed even when the call fails.
                    MemUtils.FreeString(pStr);
                }
            }
            else
                Result = "";

            return Result;
        }

        #region Properties

        protected internal IntPtr FOCIRef
        {
            get { return GethOCIRef(); }
            set { SethOCIRef(value); }
        }

        #endregion

        public TOraRef(TOraType ObjectType) : base(ObjectType)
        {
            // The cell starts at zero, so a new reference reads as null.
            FpOCIRef = Marshal.AllocHGlobal(IntPtr.Size);
            Marshal.WriteIntPtr(FpOCIRef, IntPtr.Zero);
        }

        public override void Destroy()
        {
            // The Disposed_ flag makes a second Destroy do nothing, so the cell is freed once.
            if (!Disposed_)
            {
                Marshal.FreeHGlobal(FpOCIRef);
                base.Destroy();
                Disposed_ = true;
            }
        }

        public override void Pin()
        {
            Debug.Assert(FInstance == IntPtr.Zero);

            // A null or invalid reference is rejected before any pin is tried.
            if (IsNull)
                OraError.RaiseError("OCIRef is not assigned");

            if (FInstance == IntPtr.Zero)
            {
                int res = OraCall.OCIObjectPin.Invoke(FOCIEnv, FOCIError, FOCIRef, IntPtr.Zero, OCI_PIN_LATEST, OCI_DURATION_SESSION,
                    OCI_LOCK_NONE, FInstancePtr);
                // A failed pin does not raise; it marks the object invalid and skips the indicator
                // fetch, so IsNull turns true.
                if (res != 0)
                {
                    InvalidObject = true;
                    return;
                }
            }
            // The indicator is fetched only when none is held yet.
            if (FIndicator == IntPtr.Zero)
            {
                OraCall.Check(OraCall.OCIObjectGetInd.Invoke(FOCIEnv, FOCIError, FInstance, FIndicatorPtr), IntPtr.Zero);
            }
        }

        public override void Unpin()
        {
            base.Unpin();
            FreeObject(true);
        }

        public bool RefIsNull()
        {
            // OCIRefIsNull returns 1 for a null reference.
            bool Result = (OraCall.OCIRefIsNull.Invoke(FOCIEnv, FOCIRef)) == 1;
            return Result;
        }

        public void Clear()
        {
            if (FOCIRef != IntPtr.Zero)
            {
                OraCall.Check(OraCall.OCIRefClear.Invoke(FOCIEnv, FOCIRef), IntPtr.Zero);
                // Zeroing the handle makes a second Clear do nothing and makes GetIsNull report
                // true.
                FOCIRef = IntPtr.Zero;
                InvalidObject = false;
            }
        }

        public override void Assign(TOraObject Source)
        {
            if (Source is TOraRef)
            {
                // A null source clears this reference instead of copying it.
                if ((Source as TOraRef).RefIsNull())
                    Clear();
                else
                {
                    // OCIRefAssign receives a zero target, which makes it allocate a new
                    // reference; the result is then stored through SetOCIRef, which releases any
                    // pinned instance first.
                    IntPtr Ref = IntPtr.Zero;
                    OraCall.Check(OraCall.OCIRefAssign.Invoke(FOCIEnv, FOCIError,
                        (Source as TOraRef).OCIRef, ref Ref), IntPtr.Zero);
                    SetOCIRef(Ref);
                }
            }
            else
                base.Assign(Source);
        }

        #region Properties

        [Browsable(false)]
        public IntPtr OCIRef
        {
            get { return GethOCIRef(); }
            // Unlike FOCIRef, this setter goes through SetOCIRef, which also calls FreeObject and
            // resets InvalidObject.
            set { SetOCIRef(value); }
        }

        [Browsable(false)]
        public IntPtr OCIRefPtr
        {
            get { return GetOCIRefPtr(); }
        }

        [Browsable(false)]
        public string AsHex
        {
            get { return GetAsHex(); }
        }

        #endregion
    }
}
