/*
 * Pairs a smart query with a DependEvents string and gives that pair Delphi TObject-style members.
 * Its instance and class methods each forward to TObjectHelper, passing either this instance or
 * the Self argument.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.Units;
using System.Runtime.InteropServices;
using System.Reflection;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
	internal partial class ap
	{
		public TCustomSmartQuery DataSet;
		public string DependEvents;
		/// <summary>
		/// Release goes through TObjectHelper.Free rather than through any code in this class.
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
		/// <summary>
		/// The class-level queries are static and receive the object as an explicit Self argument
		/// instead of using this.
		/// </summary>
		[TMethod(4u)]
        public static string ClassName(ap.ge Self)
		{
            return TObjectHelper.ClassName(Self);
		}
		[TMethod(4u)]
        public static bool ClassNameIs(ap.ge Self, [In] string Name)
		{
            return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public static __na21253d601aa31a4612b438b ClassParent(ap.ge Self)
		{
            return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4u)]
        public static Type ClassInfo(ap.ge Self)
		{
            return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4u)]
        public static bool InheritsFrom(ap.ge Self, __na21253d601aa31a4612b438b AClass)
		{
            return TObjectHelper.InheritsFrom(Self, AClass);
		}
		[TMethod(4u)]
        public static MemberInfo MethodAddress(ap.ge Self, [In] string AName)
		{
            return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4u)]
        public static string MethodName(ap.ge Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}
		public object FieldAddress([In] string AName)
		{
            return TObjectHelper.FieldAddress(this, AName);
		}
		/// <summary>
		/// Message is passed by ref, so any change TObjectHelper.Dispatch makes to it reaches the
		/// caller.
		/// </summary>
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		/// <summary>
		/// Runs the static constructor of OraSmart before this class is first used.
		/// </summary>
		static ap()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
		}
	}
}
