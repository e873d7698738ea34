using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac.Units
{
	/// <summary>
	/// The MemUtils unit: GC handles for objects kept in record buffers, copies and C strings in unmanaged
	/// memory, text comparison without case, class tests and the small conversions the DAC units call.
	/// </summary>
	public sealed class MemUtils
	{
		static MemUtils()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
		}

		public static IntPtr AllocGCHandle(object Obj, bool Pinned) =>
			GCHandle.ToIntPtr(GCHandle.Alloc(Obj, Pinned ? GCHandleType.Pinned : GCHandleType.Normal));
		public static void FreeGCHandle(IntPtr Handle) { if (Handle != IntPtr.Zero) GCHandle.FromIntPtr(Handle).Free(); }
		public static object GetGCHandleTarget(IntPtr Handle) => Handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(Handle).Target;
		public static IntPtr GetAddrOfPinnedObject(IntPtr Handle) => GCHandle.FromIntPtr(Handle).AddrOfPinnedObject();

		/// <summary>Copies Count bytes; the areas may overlap.</summary>
		/// <summary>Decodes UTF-8 bytes of Source into UTF-16 bytes of Dest (at most DestLen bytes); stops at a zero byte when
		/// ZeroTerminated. Returns the number of bytes written.</summary>
		public static uint Utf8ToWs(byte[] Dest, uint DestIdx, uint DestLen, byte[] Source, uint SourceIdx, uint SourceLen, bool ZeroTerminated)
		{
			int n = (int)Math.Min(SourceLen, (uint)Math.Max(0, Source.Length - (int)SourceIdx));
			if (ZeroTerminated) { int z = Array.IndexOf(Source, (byte)0, (int)SourceIdx, n); if (z >= 0) n = z - (int)SourceIdx; }
			var w = System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.UTF8.GetString(Source, (int)SourceIdx, n));
			int c = (int)Math.Min((uint)w.Length, Math.Min(DestLen, (uint)(Dest.Length - DestIdx)));
			Array.Copy(w, 0, Dest, (int)DestIdx, c);
			return (uint)c;
		}
		/// <summary>Writes Count characters of Source as ANSI bytes to Dest.</summary>
		public static void CopyBufferAnsi(string Source, IntPtr Dest, uint Count)
		{
			var b = System.Text.Encoding.Default.GetBytes(Source ?? "");
			System.Runtime.InteropServices.Marshal.Copy(b, 0, Dest, (int)Math.Min(Count, (uint)b.Length));
		}
		public static void CopyBuffer(IntPtr Source, IntPtr Dest, long Count)
		{
			if (Count <= 0) return;
			var b = new byte[Count];
			Marshal.Copy(Source, b, 0, (int)Count);
			Marshal.Copy(b, 0, Dest, (int)Count);
		}
		/// <summary>Makes S Count copies of C (FillChar on a string).</summary>
		public static void FillStr(ref string S, int Count, char C) => S = new string(C, Count);

		public static void FillChar(IntPtr Dest, int Count, byte Value)
		{
			for (int i = 0; i < Count; i++) Marshal.WriteByte(Dest, i, Value);
		}

		/// <summary>A long kept in unmanaged memory, so it can be passed where a buffer is expected.</summary>
		public static IntPtr OrdinalToPtr(ref long Ordinal)
		{
			IntPtr p = Marshal.AllocHGlobal(8);
			Marshal.WriteInt64(p, Ordinal);
			return p;
		}
		/// <summary>Reads the long back and frees the memory.</summary>
		public static void PtrToOrdinal(IntPtr P, ref long Ordinal) { Ordinal = Marshal.ReadInt64(P); FreeOrdinal(P); }
		public static void FreeOrdinal(IntPtr P) => Marshal.FreeHGlobal(P);
		// The same for the smaller ordinals and pointers.
		public static IntPtr OrdinalToPtr(ref byte Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteByte(p, Ordinal); return p; }
		public static IntPtr OrdinalToPtr(ref short Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteInt16(p, Ordinal); return p; }
		public static IntPtr OrdinalToPtr(ref ushort Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteInt16(p, (short)Ordinal); return p; }
		public static IntPtr OrdinalToPtr(ref int Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteInt32(p, Ordinal); return p; }
		public static IntPtr OrdinalToPtr(ref uint Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteInt32(p, (int)Ordinal); return p; }
		public static IntPtr OrdinalToPtr(ref IntPtr Ordinal) { IntPtr p = Marshal.AllocHGlobal(8); Marshal.WriteIntPtr(p, Ordinal); return p; }
		public static void PtrToOrdinal(IntPtr P, ref byte Ordinal) { Ordinal = Marshal.ReadByte(P); FreeOrdinal(P); }
		public static void PtrToOrdinal(IntPtr P, ref short Ordinal) { Ordinal = Marshal.ReadInt16(P); FreeOrdinal(P); }
		public static void PtrToOrdinal(IntPtr P, ref ushort Ordinal) { Ordinal = (ushort)Marshal.ReadInt16(P); FreeOrdinal(P); }
		public static void PtrToOrdinal(IntPtr P, ref int Ordinal) { Ordinal = Marshal.ReadInt32(P); FreeOrdinal(P); }
		public static void PtrToOrdinal(IntPtr P, ref uint Ordinal) { Ordinal = (uint)Marshal.ReadInt32(P); FreeOrdinal(P); }
		public static void PtrToOrdinal(IntPtr P, ref IntPtr Ordinal) { Ordinal = Marshal.ReadIntPtr(P); FreeOrdinal(P); }
		/// <summary>A zeroed unmanaged buffer for a string of Size bytes and its terminator (Value is not copied).</summary>
		public static IntPtr AllocString(ref string Value, int Size)
		{
			IntPtr p = Marshal.AllocHGlobal(Size + 2);
			FillChar(p, Size + 2, 0);
			return p;
		}
		public static void FreeString(IntPtr P) => Marshal.FreeHGlobal(P);

		/// <summary>OLE variants in unmanaged memory (16 bytes, 24 on 64-bit).</summary>
		public static void SetOleVariant(IntPtr Dest, object Value) => Marshal.GetNativeVariantForObject(Value, Dest);
		public static object GetOleVariant(IntPtr Src) => Marshal.GetObjectForNativeVariant(Src);
		public static void OleVarClear(IntPtr P) => FillChar(P, IntPtr.Size == 8 ? 24 : 16, 0);
		public const System.Xml.XmlNodeType ntElement = System.Xml.XmlNodeType.Element;
		public const System.Xml.XmlNodeType ntText = System.Xml.XmlNodeType.Text;
		public static bool CompareGuid(Guid a, Guid b) => a == b;

		public static int StrLen(IntPtr Str) { int n = 0; while (Marshal.ReadByte(Str, n) != 0) n++; return n; }
		public static int StrLenW(IntPtr Str) { int n = 0; while (Marshal.ReadInt16(Str, n * 2) != 0) n++; return n; }
		public static void StrCopy(IntPtr Dest, IntPtr Source) => CopyBuffer(Source, Dest, StrLen(Source) + 1);
		public static void StrCopyW(IntPtr Dest, IntPtr Source) => CopyBuffer(Source, Dest, (StrLenW(Source) + 1) * 2);
		/// <summary>Copies at most MaxLen characters and ends the copy with a zero.</summary>
		public static void StrLCopy(IntPtr Dest, IntPtr Source, long MaxLen)
		{
			int i = 0;
			for (byte c; i < MaxLen && (c = Marshal.ReadByte(Source, i)) != 0; i++) Marshal.WriteByte(Dest, i, c);
			Marshal.WriteByte(Dest, i, 0);
		}
		public static void StrLCopyW(IntPtr Dest, IntPtr Source, long MaxLen)
		{
			int i = 0;
			for (short c; i < MaxLen && (c = Marshal.ReadInt16(Source, i * 2)) != 0; i++) Marshal.WriteInt16(Dest, i * 2, c);
			Marshal.WriteInt16(Dest, i * 2, 0);
		}
		/// <summary>Cuts the trailing blanks of the zero-ended string (Len below 0: up to its zero); returns its new length.</summary>
		public static int StrTrim(IntPtr Str, int Len)
		{
			if (Len < 0) Len = StrLen(Str);
			while (Len > 0 && Marshal.ReadByte(Str, Len - 1) == (byte)' ') Len--;
			Marshal.WriteByte(Str, Len, 0);
			return Len;
		}
		public static int StrTrimW(IntPtr Str, int Len)
		{
			if (Len < 0) Len = StrLenW(Str);
			while (Len > 0 && Marshal.ReadInt16(Str, (Len - 1) * 2) == (short)' ') Len--;
			Marshal.WriteInt16(Str, Len * 2, 0);
			return Len;
		}

		public static int AnsiCompareText(string S1, string S2) => string.Compare(S1, S2, StringComparison.CurrentCultureIgnoreCase);
		/// <summary>As AnsiCompareText, for sorting: ordinal after case folding, so equal-looking names sort next to each other.</summary>
		public static int AnsiCompareTextS(string S1, string S2) => string.CompareOrdinal(S1?.ToUpperInvariant(), S2?.ToUpperInvariant());
		public static bool AnsiSameText(string S1, string S2) => AnsiCompareText(S1, S2) == 0;
		public static string AnsiUpperCase(string S) => S?.ToUpper();

		/// <summary>True when Obj is an instance of the class (or a descendant) the class reference stands for.</summary>
		public static bool IsClass(object Obj, TClass AClass) => Obj != null && AClass?.InstanceType() != null && AClass.InstanceType().IsInstanceOfType(Obj);

		public static int Reverse4(int Value) => (int)(((uint)Value >> 24) | (((uint)Value >> 8) & 0xFF00) | (((uint)Value << 8) & 0xFF0000) | ((uint)Value << 24));

		public static TDateTime TimeStampToDateTime(Borland.Vcl.Units.TTimeStamp TimeStamp) => Borland.Vcl.Units.SysUtils.TimeStampToDateTime(TimeStamp);

		/// <summary>Compares two variants: both null or both equal.</summary>
		public static bool VarEqual(object V1, object V2)
		{
			bool n1 = V1 == null || V1 is DBNull, n2 = V2 == null || V2 is DBNull;
			if (n1 || n2) return n1 && n2;
			try { return V1.Equals(V2) || Convert.ToString(V1) == Convert.ToString(V2) && Convert.ChangeType(V2, V1.GetType()).Equals(V1); }
			catch (Exception) { return false; }
		}
	}
}
