/*
 * Serializes two layers of message framing into bytes. A handshake message is one type byte, a
 * three-byte big-endian body length, then the body. A record is a content-type byte, major and
 * minor version bytes, a two-byte big-endian length, then the fragment. Both constructors keep a
 * reference to the caller's array, and ToBytes copies it behind a newly built header. The
 * remaining members pass object-model queries to TObjectHelper, and each static constructor first
 * runs the ScSSLMessages class constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Classes;
using Borland.Delphi.Math;
using Borland.Delphi.SysUtils;
using Borland.Delphi.System;
using Borland.Delphi.Variants;
using Borland.Vcl;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScSSLMessages")]
	public partial class THandshakeMessage
	{
		public byte HandshakeType;

		public byte[] Fragment;

		public THandshakeMessage([In] [THandshakeType] byte HandshakeType, [In]byte[] Bytes)
		{
			this.HandshakeType = HandshakeType;
			// The array is stored by reference, so later changes by the caller appear in ToBytes
			// output.
			Fragment = Bytes;
		}

		public byte[] ToBytes()
		{
			int count;
			byte[] result = null;
			// A null Fragment counts as empty, which yields a four-byte header with length zero.
			count = Fragment != null ? Fragment.Length : 0;
			result = new byte[count + 4];
			result[0] = HandshakeType;
			// The length is written big-endian in three bytes: a count of 74565 (0x012345) becomes
			// 0x01, 0x23, 0x45. Bits above the low 24 are not written.
			result[1] = (byte)(count >> 16);
			result[2] = (byte)((count & 0xffff) >> 8);
			result[3] = (byte)(count & 0xff);
			// The copy is skipped for an empty body, so a null Fragment is never read.
			if (count > 0)
				Buffer.BlockCopy(Fragment, 0, result, 4, count);
			return result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4U)]
		public static string ClassName(THandshakeMessage.HandshakeMessageSelf Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4U)]
		public static bool ClassNameIs(THandshakeMessage.HandshakeMessageSelf Self, [In]string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4U)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(THandshakeMessage.HandshakeMessageSelf Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4U)]
		public static System.Type ClassInfo(THandshakeMessage.HandshakeMessageSelf Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4U)]
		public static bool InheritsFrom(THandshakeMessage.HandshakeMessageSelf Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4U)]
		public static System.Reflection.MemberInfo MethodAddress(THandshakeMessage.HandshakeMessageSelf Self, [In]string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4U)]
		public static string MethodName(THandshakeMessage.HandshakeMessageSelf Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In]string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		static THandshakeMessage()
		{
			// Forces the ScSSLMessages unit's static initialization to run before this type is
			// first used.
			RuntimeHelpers.RunClassConstructor(typeof(ScSSLMessages).TypeHandle);
		}
	}

	[TUnitName("JallaRel.SecureBridge.ScSSLMessages")]
	public partial class TRecordMessage
	{
		public TMessageType MessageType;

		public byte ContentType;

		public TProtocolVersion Version;

		public byte[] Fragment;

		/// <summary>
		/// Fixed once in the constructor; ToBytes sizes and copies by this value, not by
		/// Fragment.Length, so both must change together.
		/// </summary>
		public int Length;

		public TRecordMessage([In] TMessageType MessageType, [In] [TContentType] byte ContentType, [In] TProtocolVersion Version, [In] byte[] Bytes)
		{
			this.MessageType = MessageType;
			this.ContentType = ContentType;
			this.Version = Version;
			Fragment = Bytes;
			// A null array gives Length 0, and ToBytes then emits only the five header bytes.
			Length = Bytes != null ? Bytes.Length : 0;
		}

		public byte[] ToBytes()
		{
			byte[] result = null;
			// The result has five header bytes before the fragment.
			result = new byte[Length + 5];
			result[0] = ContentType;
			result[1] = Version.Major;
			result[2] = Version.Minor;
			// The length is written big-endian in two bytes: Length 300 (0x012C) becomes 0x01,
			// 0x2C. Bits above the low 16 are not written.
			result[3] = (byte)(Length >> 8);
			result[4] = (byte)(Length & 0xff);
			// With Length 0 the fragment is not touched, which covers a null array.
			if (Length > 0)
				Buffer.BlockCopy(Fragment, 0, result, 5, Length);
			return result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4U)]
		public static string ClassName(TRecordMessage.RecordMessageSelf Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4U)]
		public static bool ClassNameIs(TRecordMessage.RecordMessageSelf Self, [In]string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4U)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(TRecordMessage.RecordMessageSelf Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4U)]
		public static System.Type ClassInfo(TRecordMessage.RecordMessageSelf Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4U)]
		public static bool InheritsFrom(TRecordMessage.RecordMessageSelf Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4U)]
		public static System.Reflection.MemberInfo MethodAddress(TRecordMessage.RecordMessageSelf Self, [In]string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4U)]
		public static string MethodName(TRecordMessage.RecordMessageSelf Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress([In]string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		static TRecordMessage()
		{
			// Like the handshake type, this runs the ScSSLMessages unit's static initialization
			// before the record type is used.
			RuntimeHelpers.RunClassConstructor(typeof(ScSSLMessages).TypeHandle);
		}
	}
}
