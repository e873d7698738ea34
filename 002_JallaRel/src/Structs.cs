/*
 * Plain value types that pair native handles or buffer pointers (IntPtr) with integer sizes, flags
 * and types.
 */
using System;

internal struct HandleInfo
{
	public int Size;
	public IntPtr Handle;
}

internal struct BufferInfo
{
	public int Length;
	public IntPtr Buffer;
}

internal struct CryptProvider
{
	public IntPtr Handle;
	public int Flags;
	public int Type;
	public IntPtr Data;
}

internal struct ContextInfo
{
	public IntPtr Handle;
	public int Flags;
	public int Type;
	public IntPtr Data;
}

/// <summary>
/// Under the default sequential layout the fields take 1 + 1 + 2 + 4 = 8 bytes, in declaration
/// order, with no padding.
/// </summary>
internal struct PacketHeader
{
	public byte Flags;
	public byte Sequence;
	public short Reserved;
	public int Length;
}

internal struct StatementHandle
{
	public IntPtr Handle;
	public int Flags;
	public int Type;
	public IntPtr Data;
}

internal struct CursorInfo
{
	public int Handle;
	public int Position;
	public int Size;
	public int Flags;
	public IntPtr Data;
}

internal struct FileInfoHandle
{
	public int Size;
	public int Flags;
	public IntPtr Handle;
}

internal struct CryptKeyInfo
{
	public int Type;
	public int Flags;
	public IntPtr Handle;
}
