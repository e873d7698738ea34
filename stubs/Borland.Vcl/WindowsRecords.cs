// Stands in for the records of the VCL for .NET Windows unit that the parts' own Windows-unit copies and their callers
// name in the Borland.Vcl namespace (system and file times, time zone, security attributes, process start-up,
// OS version), the StdCtrls owner-draw state, and the message-method attribute of VCL controls.
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace Borland.Vcl
{
    [StructLayout(LayoutKind.Sequential)] public struct _SYSTEMTIME { public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; }
    [StructLayout(LayoutKind.Sequential)] public struct _FILETIME { public uint dwLowDateTime, dwHighDateTime; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct _TIME_ZONE_INFORMATION
    {
        public int Bias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string StandardName;
        public _SYSTEMTIME StandardDate;
        public int StandardBias;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string DaylightName;
        public _SYSTEMTIME DaylightDate;
        public int DaylightBias;
    }
    [StructLayout(LayoutKind.Sequential)] public struct _SECURITY_ATTRIBUTES { public uint nLength; public IntPtr lpSecurityDescriptor; public LongBool bInheritHandle; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct _STARTUPINFO
    {
        public uint cb; public IntPtr lpReserved; public string lpDesktop, lpTitle;
        public uint dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
        public ushort wShowWindow, cbReserved2; public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
    }
    [StructLayout(LayoutKind.Sequential)] public struct _PROCESS_INFORMATION { public IntPtr hProcess, hThread; public uint dwProcessId, dwThreadId; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct _OSVERSIONINFO
    {
        public uint dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)] public string szCSDVersion;
    }

    /// <summary>The StdCtrls owner-draw state set.</summary>
    [Flags] public enum TOwnerDrawState { odSelected = 1, odGrayed = 2, odDisabled = 4, odChecked = 8, odFocused = 16, odDefault = 32, odHotLight = 64, odInactive = 128, odNoAccel = 256, odNoFocusRect = 512, odReserved1 = 1024, odReserved2 = 2048, odComboBoxEdit = 4096 }

    /// <summary>Marks a control method as the handler of one window message.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MessageMethodAttribute : Attribute
    {
        public MessageMethodAttribute(int AMessage) { Message = AMessage; }
        public MessageMethodAttribute(uint AMessage) : this((int)AMessage) { }
        public int Message { get; }
    }
}
