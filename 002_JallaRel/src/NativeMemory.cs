/*
 * Thin static wrappers over Marshal for unmanaged memory: allocating and freeing HGlobal blocks,
 * copying strings into them as ANSI or UTF-16, reading them back as ANSI, and reading or writing
 * pointer-sized values at a byte offset. Blocks from Allocate or the string-to-pointer methods are
 * released with Free.
 */
using System;
using System.Runtime.InteropServices;

internal sealed class NativeMemory
{
	public static IntPtr Allocate(int size)
	{
		return Marshal.AllocHGlobal(size);
	}
	
	public static void Free(IntPtr pointer)
	{
		Marshal.FreeHGlobal(pointer);
	}
	
	public static IntPtr StringToAnsiPointer(string value)
	{
		return Marshal.StringToHGlobalAnsi(value);
	}
	
	public static string PointerToAnsi(IntPtr pointer)
	{
		return Marshal.PtrToStringAnsi(pointer);
	}
	
	public static IntPtr StringToUniPointer(string value)
	{
		return Marshal.StringToHGlobalUni(value);
	}
	
	public static string PointerToString(IntPtr pointer)
	{
		return Marshal.PtrToStringAnsi(pointer);
	}
	
	public static IntPtr ReadPointer(IntPtr pointer, int offset)
	{
		return Marshal.ReadIntPtr(pointer, offset);
	}
	
	public static void WritePointer(IntPtr pointer, int offset, IntPtr value)
	{
		Marshal.WriteIntPtr(pointer, offset, value);
	}
}
