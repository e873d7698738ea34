/*
 * Forwards object-lifetime and class-introspection calls to TObjectHelper, passing this for
 * instance members and the Self argument for the static ones. InternalUnPrepare lets callers reach
 * TOCIRecordSet's InternalUnPrepareOf through this class. The class holds no state of its own, and
 * its static constructor makes sure the OraClasses unit's type initializer has run first.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
    public partial class TOraClassesUtils
    {
        /// <summary>
        /// Ignores Self and simply delegates to the record set's InternalUnPrepareOf.
        /// </summary>
        [TMethod(4u)]
        public static void InternalUnPrepare(TOraClassesUtils.dg Self, TOCIRecordSet Obj)
        {
            Obj.InternalUnPrepareOf();
        }
        
        /// <summary>
        /// Release goes through TObjectHelper.Free rather than any cleanup in this class.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this); 
        }
        
        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this); 
        }
        
        [TMethod(4u)]
        public static string ClassName(TOraClassesUtils.dg Self)
        {
            return TObjectHelper.ClassName(Self); 
        }
        
        /// <summary>
        /// The name check and the other class queries below are answered entirely by TObjectHelper
        /// from Self.
        /// </summary>
        [TMethod(4u)]
        public static bool ClassNameIs(TOraClassesUtils.dg Self, [In]string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name); 
        }
        
        [TMethod(4u)]
        public static __na21253d601aa31a4612b438b ClassParent(TOraClassesUtils.dg Self)
        {
            return TObjectHelper.ClassParent(Self); 
        }
        
        [TMethod(4u)]
        public static Type ClassInfo(TOraClassesUtils.dg Self)
        {
            return TObjectHelper.ClassInfo(Self); 
        }
        
        [TMethod(4u)]
        public static bool InheritsFrom(TOraClassesUtils.dg Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass); 
        }
        
        [TMethod(4u)]
        public static MemberInfo MethodAddress(TOraClassesUtils.dg Self, [In]string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName); 
        }
        
        [TMethod(4u)]
        public static string MethodName(TOraClassesUtils.dg Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode); 
        }
        
        /// <summary>
        /// Field lookup by name is delegated with this as the target instance.
        /// </summary>
        public object FieldAddress([In]string AName)
        {
            return TObjectHelper.FieldAddress(this, AName); 
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message); 
        }
        
        /// <summary>
        /// Runs the OraClasses unit's type initializer before this class is first used.
        /// </summary>
        static TOraClassesUtils()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle); 
        }
        
        public TOraClassesUtils()
        {
        }
    }
}
