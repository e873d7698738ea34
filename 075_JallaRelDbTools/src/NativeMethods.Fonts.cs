using System;
using System.Runtime.InteropServices;

namespace JallaRel.Common
{
	// The gdi32 font enumeration that the text editor's font page (009) calls.
	public static partial class UnsafeNativeMethods
	{
		public delegate int FONTENUMPROC(ref NativeMethods.ENUMLOGFONT font, IntPtr ntm, int fontType, IntPtr lParam);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		public static extern int EnumFontFamiliesEx(IntPtr hdc, ref NativeMethods.LogFont logFont, FONTENUMPROC proc, int lParam, int flags);
	}

	public static partial class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct LogFont
		{
			public int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
			public byte lfItalic, lfUnderline, lfStrikeOut, lfCharSet, lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string lfFaceName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct ENUMLOGFONT
		{
			public LogFont elfLogFont;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string elfFullName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string elfStyle;
		}
	}
}
