/*
 * Record with sequential layout for exchange with native code. Fields are laid out in declaration
 * order, each with the fixed width its MarshalAs attribute or type gives: 64-bit, 32-bit and
 * 16-bit integers and single bytes.
 */
using System.Runtime.InteropServices;

#region Native structures

[StructLayout(LayoutKind.Sequential)]
public class NativeRecord
{
	public const int StructSize = 72;
	/// <summary>
	/// LPWStr passes Text as a pointer to a null-terminated UTF-16 string, not inline characters.
	/// </summary>
	[MarshalAs(UnmanagedType.LPWStr)]
	public string Text;
	public int Code;
	[MarshalAs(UnmanagedType.I8)]
	public long Start;
	[MarshalAs(UnmanagedType.I8)]
	public long End;
	[MarshalAs(UnmanagedType.I8)]
	public long Low;
	[MarshalAs(UnmanagedType.I8)]
	public long High;
	[MarshalAs(UnmanagedType.I4)]
	public int Kind;
	[MarshalAs(UnmanagedType.I4)]
	public int Style;
	public int Position;
	[MarshalAs(UnmanagedType.I2)]
	public short Rank;
	[MarshalAs(UnmanagedType.I2)]
	public short Group;
	/// <summary>
	/// The eight one-byte flags sit back to back in declaration order.
	/// </summary>
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag1;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag2;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag3;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag4;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag5;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag6;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag7;
	[MarshalAs(UnmanagedType.U1)]
	public byte Flag8;
	[MarshalAs(UnmanagedType.I4)]
	public int Mode;
	[MarshalAs(UnmanagedType.I4)]
	public int Result;
}
#endregion
