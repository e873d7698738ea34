/*
 * Keeps a list of transaction links, at most one per connection, and the list owns the links it
 * holds. AddConnection looks the connection up through IndexOfConnection and creates a link only
 * when none exists, using the link class supplied by the list's metaclass. RemoveConnection and
 * Clear free each link before removing it from the list. The typed indexer casts stored items back
 * to links.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Dac
{

	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TCRTransactionLinks : TDAList
	{
	internal TCRTransactionLink GetItems(int Index)
	{
		// `as` returns null instead of throwing when the slot holds something other than a link.
		return base[Index] as TCRTransactionLink;
	}

	public
		TCRTransactionLinks() : base()
	{}

	public override void Clear()
	{
		// Each link is freed before the base list drops it, because the list owns its links.
		for (int i = 0, __end_0 = Count - 1; i <= __end_0; i++)
		{
			this[i].Free();
		}
		base.Clear();
	}

	public int IndexOfConnection(TCRConnection Connection)
	{
		int result;
		for (int i = 0, __end_0 = Count - 1; i <= __end_0; i++)
		{
			// The static object.Equals is used, so a null argument matches the first link whose
			// connection is also null.
			if (Equals(this[i].Connection, Connection))
			{
				result = i;
				return result;
			}
		}
		result = -1;
		return result;
	}

	public int AddConnection(TCRConnection Connection)
	{
		int result = IndexOfConnection(Connection);
		if (result == -1)
		{
			// The link type comes from GetTransactionLinkClass on this instance's metaclass, so a
			// derived list can produce its own link subclass. With links for A and B,
			// AddConnection(B) returns 1 and adds nothing, while AddConnection(C) appends a new
			// link and returns whatever Add gives.
			TCRTransactionLink Link = (Borland.Delphi.Units.System.GetMetaFromObject(this) as TCRTransactionLinks.MetaClass).GetTransactionLinkClass().CreateInstance() as TCRTransactionLink;
			Link.Connection = Connection;
			result = Add(Link);
		}
		return result;
	}

	public bool RemoveConnection(TCRConnection Connection)
	{
		bool result;
		// When the connection has no link, the method returns false and the list is not changed.
		int idx = IndexOfConnection(Connection);
		if (idx >= 0)
		{
			this[idx].Free();
			Delete(idx);
			result = true;
		}
		else
			result = false;
		return result;
	}

	[System.Runtime.CompilerServices.IndexerName("Items")]
	[Browsable(false)]
	public TCRTransactionLink this[int Index]
	{
		get
		{
			TCRTransactionLink result = GetItems(Index);
			return result;
		}
	}

	static TCRTransactionLinks()
	{
		// Forces the unit's class constructor to run before this type is first used.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
	}
}

	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TCRTransactionLink
	{
	/// <summary>
	/// AddConnection sets this right after creating the link, and IndexOfConnection matches links
	/// on it.
	/// </summary>
	public TCRConnection Connection;

	public
		TCRTransactionLink() : base()
	{}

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

	static TCRTransactionLink()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
	}
}
}
