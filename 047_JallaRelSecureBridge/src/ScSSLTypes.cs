/*
 * Declares small value types and marker classes for the SSL code: byte- and int-sized alias
 * markers, a two-byte protocol version with helpers that turn it into a number or a dotted string,
 * status structs that pair a TSslStatus with byte buffers, and the argument object a verification
 * handler uses to accept or reject. The class-level helpers on both classes take the MetaClass
 * reference as Self, and the instance helpers take the object itself; both kinds forward to
 * TObjectHelper.
 */
using JallaRel.SecureBridge.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
	/// <summary>
	/// Marker type: the TAlias attribute and GetImplType both name Int32 as the representation
	/// behind TSecurityFlags, so values of this kind travel as plain integers.
	/// </summary>
	[Borland.Delphi.TAlias(typeof(Int32))]
	public class TSecurityFlags : TUniqueTypeModifier
	{
		public static Type GetImplType()
		{
			return typeof(Int32);
		}
	}

	/// <summary>
	/// Same marker pattern, backed by a single Byte; TAlertLevel, THandshakeType and
	/// TAlertDescription follow it too.
	/// </summary>
	[Borland.Delphi.TAlias(typeof(Byte))]
	public class TContentType : TUniqueTypeModifier
	{
		public static Type GetImplType()
		{
			return typeof(Byte);
		}
	}

	[Borland.Delphi.TAlias(typeof(Byte))]
	public class TAlertLevel : TUniqueTypeModifier
	{
		public static Type GetImplType()
		{
			return typeof(Byte);
		}
	}

	[Borland.Delphi.TAlias(typeof(Byte))]
	public class THandshakeType : TUniqueTypeModifier
	{
		public static Type GetImplType()
		{
			return typeof(Byte);
		}
	}

	[Borland.Delphi.TAlias(typeof(Byte))]
	public class TAlertDescription : TUniqueTypeModifier
	{
		public static Type GetImplType()
		{
			return typeof(Byte);
		}
	}

	/// <summary>
	/// Auto layout lets the runtime arrange the two fields, so this struct's memory image is not a
	/// fixed two-byte record.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
	[StructLayout(LayoutKind.Auto)]
	public struct TProtocolVersion
	{
		public Byte Major;

		public Byte Minor;
	}
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
	public class TProtocolVersionClass
	{
		public class MetaClass : ClassReference
		{
		}

		/// <summary>
		/// Packs the version into one integer as Major * 10 + Minor, e.g. 3.1 gives 31 and 3.3
		/// gives 33; distinct versions map to distinct, ordered numbers only while Minor stays
		/// below 10.
		/// </summary>
		[TMethod(4u)]
		public static int GetVersionInt(MetaClass Self, [In] TProtocolVersion pv)
		{
			return pv.Major * 10 + pv.Minor;
		}

		/// <summary>
		/// Joins the decimal parts with a dot, so Major 3 and Minor 1 become "3.1".
		/// </summary>
		[TMethod(4u)]
		public static string ToString(MetaClass Self, [In] TProtocolVersion pv)
		{
			return SysUtils.IntToStr(pv.Major) + "." + SysUtils.IntToStr(pv.Minor);
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4u)]
		public static string ClassName(MetaClass Self)  { return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(MetaClass Self, [In] string Name)  { return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(MetaClass Self)  { return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static Type ClassInfo(MetaClass Self)  { return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(MetaClass Self, ClassReference AClass)  { return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)  { return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)  { return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] String AName) { return TObjectHelper.FieldAddress(this, AName); }
		public void Dispatch(ref System.Object Message) { TObjectHelper.Dispatch(this, ref Message); }
	}

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
	[StructLayout(LayoutKind.Auto)]
	public struct TSslHandshakeStatus
	{
		/// <summary>
		/// Outcome of one handshake step; as a struct with no constructor, Message starts null
		/// until something assigns it.
		/// </summary>
		public TSslStatus Status;

		public Byte[] Message;
	}

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
	[StructLayout(LayoutKind.Auto)]
	public struct TSslRecordStatus
	{
		/// <summary>
		/// Status of one record plus two separate arrays, Buffer and Decrypted, both null until
		/// assigned.
		/// </summary>
		public TSslStatus Status;

		public Byte[] Buffer;

		public Byte[] Decrypted;
	}

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSLTypes")]
	public class TVerifyEventArgs
	{
		public class MetaClass : ClassReference
		{
		}

		/// <summary>
		/// Backing field for Valid; internal, so code in the same assembly can set it without going
		/// through the property.
		/// </summary>
		internal bool FValid;

		/// <summary>
		/// Valid defaults to true, so args created without an argument count as valid until a
		/// handler sets Valid to false.
		/// </summary>
		public TVerifyEventArgs([DefaultParameterValue(true)] bool Valid)
		{
			this.FValid = Valid;
		}

		/// <summary>
		/// Hidden from designer property grids; the accessors only read and write FValid.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public bool Valid
		{
			get
			{
				return FValid;
			}
			set
			{
				 FValid = value;
			}
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4u)]
		public static string ClassName(MetaClass Self)  { return TObjectHelper.ClassName(Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(MetaClass Self, [In] string Name)  { return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4u)]
		[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(MetaClass Self)  { return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4u)]
		public static Type ClassInfo(MetaClass Self)  { return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(MetaClass Self, ClassReference AClass)  { return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)  { return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)  { return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In] String AName) { return TObjectHelper.FieldAddress(this, AName); }
		public void Dispatch(ref System.Object Message) { TObjectHelper.Dispatch(this, ref Message); }
	}
}
