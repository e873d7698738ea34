/*
 * Holds the descriptive fields of a parameter (name, type code, size, precision, scale, null flag,
 * buffers, strides and callbacks) and answers integer attribute queries from them. GetAttrInt maps
 * each handled attribute code to a field and returns 0. SetAttrInt accepts only code 31, for the
 * charset. Both fall back to NativeHandle, which returns -2. Querying the name allocates an
 * unmanaged ANSI copy that the object owns until the next name query or Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace OraNet
{
    internal class ParamHandle : NativeHandle
    {
        internal string Name;
        internal ushort DataType;
        internal ushort DataSize;
        internal short Precision;
        internal sbyte Scale;
        internal short Attr16;
        internal byte IsNull;
        internal IntPtr ValuePtr;
        internal int ValueSize;
        internal IntPtr IndicatorPtr;
        internal IntPtr LengthPtr;
        internal uint ValueSkip;
        internal uint IndicatorSkip;
        internal uint LengthSkip;
        internal IntPtr InputContext;
        internal MulticastDelegate InputCallback;
        internal IntPtr OutputContext;
        internal MulticastDelegate OutputCallback;
        internal uint MaxArrayLength;
        internal IntPtr CurrentArrayLengthPtr;
        internal ushort CharsetId;
        internal IntPtr NameBuffer;
        
        /// <summary>
        /// Frees the name buffer before the base frees the GC handle. The Disposed_ check prevents
        /// a second FreeHGlobal on the same pointer.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_) {
                if (NameBuffer != IntPtr.Zero) {
                    Marshal.FreeHGlobal(NameBuffer);
                }
                base.Dispose();
                Disposed_ = true;
            }
        }
        
        public override int GetAttrInt(ref int value, IntPtr sizePtr, uint attrType, IntPtr errorHandle)
        {
            int RESULT = 0;
            switch (attrType) {
                case 4:
                    // Each name query releases the previous copy, so a pointer returned by an
                    // earlier call is no longer valid after this one.
                    if (NameBuffer != IntPtr.Zero) {
                        Marshal.FreeHGlobal(NameBuffer);
                    }
                    NameBuffer = Marshal.StringToHGlobalAnsi(Name);
                    value = (int) NameBuffer;
                    IntPtr tmp0_ = sizePtr;
                    string tmp1_ = Name;
                    // Writes the length in characters, or 0 when Name is null; for example, Name
                    // "ABC" gives 3.
                    Marshal.WriteInt32(tmp0_, ((tmp1_ != null ? tmp1_.Length : 0)));
                    break;
                case 2:
                    value = DataType;
                    break;
                case 1:
                case 286:
                    value = DataSize;
                    break;
                case 5:
                    value = Precision;
                    break;
                case 6:
                    // Sign-extended, so a Scale of -2 is returned as -2.
                    value = Scale;
                    break;
                case 16:
                    value = Attr16;
                    break;
                case 7:
                    value = IsNull;
                    break;
                default:
                    RESULT = base.GetAttrInt(ref value, sizePtr, attrType, errorHandle);
                    break;
            }
            return RESULT;
        }
        
        public override int SetAttrInt(ref int value, uint size, uint attrType, IntPtr errorHandle)
        {
            int RESULT = 0;
            if (attrType == 31) {
                // Keeps only the low 16 bits; for example, 65537 becomes 1.
                CharsetId = (ushort) value;
            } else {
                RESULT = base.SetAttrInt(ref value, size, attrType, errorHandle);
            }
            return RESULT;
        }
        
        public ParamHandle(NativeHandle Parent) : 
                base(Parent)
        {
        }
        static ParamHandle()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraNet.Units.OraNet).TypeHandle);
        }
    }
}
