/*
 * Lets code outside the blob class set a blob's modified flag by writing its FModified field
 * directly. The other members pass class identity, freeing and message dispatch on to the shared
 * object helper. The class constructor makes sure the unit's initialization has already run.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;

namespace JallaRel.Dac
{

	[TUnitName("JallaRel.Dac.MemData")]
	public partial class TBlobUtils
	{
	/// <summary>
	/// Static, with the metaclass as its first parameter, so it is called on the class rather than
	/// on an instance.
	/// </summary>
	[TMethod(4)]
	public static void SetModified(MetaClass Self, TBlob Blob, bool Value)
	{
		// Self is not consulted; only the given blob's field changes.
		Blob.FModified = Value;
	}

	public void Free()
	{
		TObjectHelper.Free(this);
	}

	[return: TAliasType(typeof(_TClass))]
	public _TClass ClassType()
	{
		return TObjectHelper.ClassType(this);
	}

	[TMethod(4)]
	public static string ClassName(MetaClass Self)
	{
		return TObjectHelper.ClassName((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool ClassNameIs(MetaClass Self, [In] string Name)
	{
		return TObjectHelper.ClassNameIs((_TClass)(Self), Name);
	}

	[TMethod(4)]
	[return: TAliasType(typeof(_TClass))]
	public static _TClass ClassParent(MetaClass Self)
	{
		return TObjectHelper.ClassParent((_TClass)(Self));
	}

	[TMethod(4)]
	public static System.Type ClassInfo(MetaClass Self)
	{
		return TObjectHelper.ClassInfo((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool InheritsFrom(MetaClass Self, _TClass AClass)
	{
		return TObjectHelper.InheritsFrom((_TClass)(Self), AClass);
	}

	[TMethod(4)]
	public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)
	{
		return TObjectHelper.MethodAddress((_TClass)(Self), AName);
	}

	[TMethod(4)]
	public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)
	{
		return TObjectHelper.MethodName((_TClass)(Self), ACode);
	}

	public object FieldAddress([In] string AName)
	{
		return TObjectHelper.FieldAddress(this, AName);
	}

	public void Dispatch(ref object Message)
	{
		TObjectHelper.Dispatch(this, ref Message);
	}

	static TBlobUtils()
	{
		// Forces the unit's class constructor to run before this type is first used.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
	}
}
}
