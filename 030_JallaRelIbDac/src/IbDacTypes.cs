using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.IbDac
{
	/// <summary>
	/// Bytes per character the connection assumes for its character set (0 = ask the server); stored and passed to the
	/// connection object as a byte (TIBCConnectionOptions.CharLength).
	/// </summary>
	[TUnitName("JallaRel.IbDac.IBC")]
	public enum TIBCCharLength : byte { }

	/// <summary>Pointer to a record block header: two 16-bit counts, then the previous and the next block.</summary>
	public struct PBlockHeader
	{
		readonly IntPtr p;
		PBlockHeader(IntPtr p) { this.p = p; }
		public static explicit operator PBlockHeader(IntPtr v) => new PBlockHeader(v);
		public static explicit operator IntPtr(PBlockHeader v) => v.p;
		public PBlockHeader Prev { get => new PBlockHeader(Marshal.ReadIntPtr(p, 4)); set => Marshal.WriteIntPtr(p, 4, value.p); }
		public PBlockHeader Next { get => new PBlockHeader(Marshal.ReadIntPtr(p, 4 + IntPtr.Size)); set => Marshal.WriteIntPtr(p, 4 + IntPtr.Size, value.p); }
	}

	public partial class TIBCTransactionUtils
	{
		public new partial class _Class { public static new _Class fContainer; }
	}
}
