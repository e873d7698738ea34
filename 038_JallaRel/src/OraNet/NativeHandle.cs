/*
 * Base class for objects that are referred to through a GC handle. GetSelfHandle allocates that
 * handle on first request, the Handle property exposes it, and Dispose frees it once. The
 * attribute and parameter accessors are virtual defaults that return -2 for every request, so
 * subclasses such as ParamHandle override them and pass unknown codes back here. The remaining
 * members forward object-model queries (class name, ancestry, method and field lookup, message
 * dispatch) to TObjectHelper.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OraNet
{
    internal partial class NativeHandle : IDisposable
    {
        /// <summary>
        /// Set once by the constructor and may be null. Nothing here frees or disposes it.
        /// </summary>
        protected internal NativeHandle ParentHandle;
        
        protected internal IntPtr SelfHandle;
        
        protected internal bool Disposed_ = false;
        
        /// <summary>
        /// Creates the GC handle lazily and caches it in SelfHandle, so repeated calls return the
        /// same IntPtr until Dispose frees it.
        /// </summary>
        protected internal IntPtr GetSelfHandle()
        {
            if (SelfHandle == IntPtr.Zero) {
                SelfHandle = MemUtils.AllocGCHandle(this, false);
            }
            IntPtr RESULT = SelfHandle;
            return RESULT;
        }
        
        public NativeHandle(NativeHandle Parent)
        {
            ParentHandle = Parent;
        }
        
        /// <summary>
        /// Disposed_ makes repeated calls harmless, because the handle is freed at most once.
        /// SelfHandle is not reset, and a handle that was never requested is not allocated here.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_) {
                if (SelfHandle != IntPtr.Zero) {
                    MemUtils.FreeGCHandle(SelfHandle);
                }
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// This is the default for every attribute code, and -2 is also what subclasses return from
        /// their unmatched cases through their default branches.
        /// </summary>
        public virtual int GetAttr(IntPtr value, IntPtr sizePtr, uint attrType, IntPtr errorHandle)
        {
            int RESULT = -2;
            return RESULT;
        }
        
        public virtual int GetAttrInt(ref int value, IntPtr sizePtr, uint attrType, IntPtr errorHandle)
        {
            int RESULT = -2;
            return RESULT;
        }
        
        public virtual int SetAttr(IntPtr value, uint size, uint attrType, IntPtr errorHandle)
        {
            int RESULT = -2;
            return RESULT;
        }
        
        public virtual int SetAttrInt(ref int value, uint size, uint attrType, IntPtr errorHandle)
        {
            int RESULT = -2;
            return RESULT;
        }
        
        public virtual int GetParam(IntPtr errorHandle, ref IntPtr param, uint pos)
        {
            int RESULT = -2;
            return RESULT;
        }
        
        /// <summary>
        /// Hidden from design-time property browsing. Reading it allocates the GC handle on first
        /// access.
        /// </summary>
        [Browsable(false)]
        public IntPtr Handle {
            get {
                IntPtr RESULT = GetSelfHandle();
                return RESULT;
            }
        }
        
        /// <summary>
        /// Free and the class-level helpers below delegate to TObjectHelper, passing this or the
        /// Self argument unchanged.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static string ClassName(ay Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static bool ClassNameIs(ay Self, [In] string Name)
        {
            bool RESULT = TObjectHelper.ClassNameIs(Self, Name);
            return RESULT;
        }
        
        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        [TMethod(TMethodKind.mkClassProcedure)]
        public static __na21253d601aa31a4612b438b ClassParent(ay Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static Type ClassInfo(ay Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static bool InheritsFrom(ay Self, __na21253d601aa31a4612b438b AClass)
        {
            bool RESULT = TObjectHelper.InheritsFrom(Self, AClass);
            return RESULT;
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static MemberInfo MethodAddress(ay Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethod(TMethodKind.mkClassProcedure)]
        public static string MethodName(ay Self, MemberInfo ACode)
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
        /// <summary>
        /// Makes sure the static constructor of OraNet.Units.OraNet has run before any NativeHandle
        /// member is used. The subclasses repeat this.
        /// </summary>
        static NativeHandle()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraNet.Units.OraNet).TypeHandle);
        }
    }
}
