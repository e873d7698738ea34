/*
 * Gives static access to a TDADump's FDesignCreate flag, plus object members that forward to
 * TObjectHelper. The static constructor makes sure the DADump unit's class constructor has run
 * before this class is used.
 */
namespace JallaRel.Dac
{
	using System;
	using System.Runtime.InteropServices;
	
	using JallaRel;
	using JallaRel.Dac;
	
	using Borland.Delphi;
	using Borland.Vcl;
	
	[TUnitName("JallaRel.Dac.DADump")]
	public partial class TDADumpUtils
	{
		// Class "published, public" methods, fields and properties
		[TMethod(4u)]
		public static void SetDesignCreate(eq Self, [In] TDADump Obj, bool Value)
		{
			// Writes the flag straight into the dump's field; the Self argument is not used.
			Obj.FDesignCreate = Value;
		}
		
		[TMethod(4u)]
		public static bool GetDesignCreate(eq Self, [In] TDADump Obj)
		{
			// Reads back the same field that SetDesignCreate writes.
			bool Result = Obj.FDesignCreate;
			
			return Result;
		}
		// Published, public fields and methods
		public void Free()
		{
			// Free and the class-inspection members below all delegate to TObjectHelper, passing
			// this instance or Self.
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		[TMethod(4u)]
		public static string ClassName(eq Self)
		{
			return TObjectHelper.ClassName(Self);
		}
		[TMethod(4u)]
		public static bool ClassNameIs(eq Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(eq Self)
		{
			return TObjectHelper.ClassParent(Self);
		}
		[TMethod(4u)]
		public static System.Type ClassInfo(eq Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}
		[TMethod(4u)]
		public static bool InheritsFrom(eq Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(eq Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}
		[TMethod(4u)]
		public static string MethodName(eq Self, System.Reflection.MemberInfo ACode)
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
		static TDADumpUtils()
		{
			// Running the DADump unit's class constructor here means its initialisation happens
			// before any member of this class runs.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DADump).TypeHandle);
		}
	}
}
