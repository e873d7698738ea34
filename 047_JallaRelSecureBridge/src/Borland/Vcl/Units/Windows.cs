/*
 * Gathers the Win32 calls the ported Delphi units need into one static class: registry, logon,
 * files, pipes, processes, handles, time and timers. Most members are P/Invoke declarations into
 * kernel32 and advapi32, each with SetLastError so a failure code survives the marshalling. A few
 * are managed replacements that route to .NET wait handles, the managed thread id, GlobalAtoms and
 * WinTimers instead. The static constructor runs the System and Types units' type initializers
 * first, so callers need no setup of their own.
 */
namespace Borland.Vcl.Units
{
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Acts as a Delphi unit and holds only constants and static members, reached as Windows.Name.
    /// </summary>
    internal sealed class Windows
    {
        /// <summary>
        /// Registry access mask passed as samDesired to RegCreateKeyEx or RegOpenKeyEx; it asks for
        /// read, write and key-management rights together.
        /// </summary>
        internal const uint KEY_ALL_ACCESS = 0xF003F;
        // Process start and handle flags of the Win32 API, for the SSH server's shell sessions.
        internal const uint DUPLICATE_SAME_ACCESS = 0x2;
        /// <summary>
        /// STARTF_ values are OR-ed into STARTUPINFO.dwFlags; with USESTDHANDLES the child uses the
        /// standard handles set there, so those handles must be inheritable.
        /// </summary>
        internal const uint STARTF_USESHOWWINDOW = 0x1;
        internal const uint STARTF_USESIZE = 0x2;
        internal const uint STARTF_USECOUNTCHARS = 0x8;
        internal const uint STARTF_USESTDHANDLES = 0x100;
        /// <summary>
        /// These values combine into CreateProcess's creation flags; CREATE_UNICODE_ENVIRONMENT is
        /// required whenever the environment block passed is UTF-16.
        /// </summary>
        internal const uint CREATE_NEW_CONSOLE = 0x10;
        internal const uint NORMAL_PRIORITY_CLASS = 0x20;
        internal const uint CREATE_UNICODE_ENVIRONMENT = 0x400;
        /// <summary>
        /// GetExitCodeProcess reports this code (259) while the process still runs, so a child that
        /// really exits with 259 looks alive.
        /// </summary>
        internal const uint STILL_ACTIVE = 0x103;

        /// <summary>The wait on an event the Borland runtime stand-in holds as a managed wait handle.</summary>
        internal static uint WaitForSingleObject(global::System.Threading.WaitHandle hHandle, uint dwMilliseconds)
        {
            // Win32 INFINITE (uint.MaxValue) maps to -1, WaitOne's infinite timeout; any other
            // value must not exceed int.MaxValue, since a larger one casts to a negative int that
            // WaitOne rejects. The result mimics the native call: 0 (WAIT_OBJECT_0) when
            // signalled, 0x102 (WAIT_TIMEOUT) otherwise, so a 500 ms wait on an unset event
            // returns 0x102.
            return hHandle.WaitOne(dwMilliseconds == uint.MaxValue ? -1 : (int)dwMilliseconds) ? 0u : 0x102u;
        }
        /// <summary>
        /// On success the token in phToken belongs to the caller, who must release it with
        /// CloseHandle; on failure the result is false and GetLastError holds the reason.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint="LogonUser", SetLastError=true, CharSet=CharSet.Auto), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, uint dwLogonType, uint dwLogonProvider, [THandle] out nint phToken);
        /// <summary>
        /// The registry functions return their Win32 error code directly, 0 on success, rather than
        /// through GetLastError.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("advapi32.dll", EntryPoint="RegCloseKey", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern int RegCloseKey([THandle] nint hKey);
        /// <summary>
        /// lpdwDisposition tells whether the key was newly created or an existing one opened; in
        /// both cases phkResult must be closed with RegCloseKey.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint="RegCreateKeyEx", SetLastError=true, CharSet=CharSet.Auto), SuppressUnmanagedCodeSecurity]
        internal static extern int RegCreateKeyEx([THandle] nint hKey, string lpSubKey, uint Reserved, nint lpClass, uint dwOptions, uint samDesired, nint lpSecurityAttributes, [THandle] out nint phkResult, out uint lpdwDisposition);
        [SuppressUnmanagedCodeSecurity, DllImport("advapi32.dll", EntryPoint="RegOpenKeyEx", SetLastError=true, CharSet=CharSet.Auto)]
        internal static extern int RegOpenKeyEx([THandle] nint hKey, string lpSubKey, uint ulOptions, uint samDesired, [THandle] out nint phkResult);
        [DllImport("kernel32.dll", EntryPoint="CloseHandle", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool CloseHandle([THandle] nint hObject);
        /// <summary>
        /// Failure comes back as INVALID_HANDLE_VALUE (-1), not zero, so callers must compare
        /// against -1.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="CreateFile", SetLastError=true, CharSet=CharSet.Auto)]
        [return: THandle]
        internal static extern nint CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, nint lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, [THandle] nint hTemplateFile);
        /// <summary>
        /// The bInheritHandle field of lpPipeAttributes decides whether the ends can be handed to a
        /// child process; nSize 0 picks the system default buffer size.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="CreatePipe", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool CreatePipe([THandle] out nint hReadPipe, [THandle] out nint hWritePipe, [In] ref _SECURITY_ATTRIBUTES lpPipeAttributes, uint nSize);
        /// <summary>
        /// With DUPLICATE_SAME_ACCESS in dwOptions, dwDesiredAccess is ignored and the copy keeps
        /// the source handle's rights.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="DuplicateHandle", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool DuplicateHandle([THandle] nint hSourceProcessHandle, [THandle] nint hSourceHandle, [THandle] nint hTargetProcessHandle, [THandle] out nint lpTargetHandle, uint dwDesiredAccess, LongBool bInheritHandle, uint dwOptions);
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="FileTimeToSystemTime", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool FileTimeToSystemTime([In] ref _FILETIME lpFileTime, out _SYSTEMTIME lpSystemTime);
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="FlushFileBuffers", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool FlushFileBuffers([THandle] nint hFile);
        /// <summary>
        /// Both interlocked calls return the resulting value, so incrementing 4 returns 5 and
        /// decrementing 1 returns 0.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="InterlockedDecrement", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern int InterlockedDecrement(ref int Addend);
        [DllImport("kernel32.dll", EntryPoint="InterlockedIncrement", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern int InterlockedIncrement(ref int Addend);
        /// <summary>
        /// Returns a pseudo-handle (-1) for the current process, valid only inside this process and
        /// never needing CloseHandle.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="GetCurrentProcess", SetLastError=true, CharSet=CharSet.Ansi)]
        [return: THandle]
        internal static extern nint GetCurrentProcess();
        /// <summary>The calling thread's id (the managed id: kernel32 can't be had off Windows).</summary>
        internal static uint GetCurrentThreadId() => (uint)global::System.Threading.Thread.CurrentThread.ManagedThreadId;
        [DllImport("kernel32.dll", EntryPoint="GetExitCodeProcess", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool GetExitCodeProcess([THandle] nint hProcess, out uint lpExitCode);
        /// <summary>
        /// With zero for lpFileSizeHigh the upper 32 bits are dropped, so sizes of 4 GiB or more
        /// come back truncated; 0xFFFFFFFF signals failure.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="GetFileSize", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern uint GetFileSize([THandle] nint hFile, nint lpFileSizeHigh);
        /// <summary>
        /// Milliseconds since boot as a uint that wraps to 0 after about 49.7 days, so elapsed
        /// times must be taken by unsigned subtraction.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="GetTickCount", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern uint GetTickCount();
        [DllImport("kernel32.dll", EntryPoint="GetTimeZoneInformation", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern uint GetTimeZoneInformation(out _TIME_ZONE_INFORMATION lpTimeZoneInformation);
        /// <summary>
        /// Looks the string up in the managed GlobalAtoms table, not the system atom table.
        /// </summary>
        internal static ushort GlobalFindAtom(string lpString) => global::Borland.Vcl.GlobalAtoms.Find(lpString);
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="QueryPerformanceCounter", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool QueryPerformanceCounter(out long lpPerformanceCount);
        /// <summary>
        /// Zero for lpOverlapped makes the read synchronous; a true result with lpNumberOfBytesRead
        /// 0 marks end of file.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="ReadFile", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool ReadFile([THandle] nint hFile, [Out] byte[] Buffer, uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, nint lpOverlapped);
        [DllImport("kernel32.dll", EntryPoint="SetEnvironmentVariable", SetLastError=true, CharSet=CharSet.Auto), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool SetEnvironmentVariable(string lpName, string lpValue);
        [DllImport("kernel32.dll", EntryPoint="SetFilePointer", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern uint SetFilePointer([THandle] nint hFile, int lDistanceToMove, nint lpDistanceToMoveHigh, uint dwMoveMethod);
        /// <summary>
        /// Turns a UTC SYSTEMTIME, such as one from FileTimeToSystemTime, into local time using the
        /// zone rules GetTimeZoneInformation fills in.
        /// </summary>
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="SystemTimeToTzSpecificLocalTime", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool SystemTimeToTzSpecificLocalTime([In] ref _TIME_ZONE_INFORMATION lpTimeZoneInformation, [In] ref _SYSTEMTIME lpUniversalTime, out _SYSTEMTIME lpLocalTime);
        [DllImport("kernel32.dll", EntryPoint="TerminateProcess", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern LongBool TerminateProcess([THandle] nint hProcess, uint uExitCode);
        /// <summary>
        /// Native overload for real kernel handles; the compiler chooses between it and the
        /// WaitHandle overload by the argument's type.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="WaitForSingleObject", SetLastError=true, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
        internal static extern uint WaitForSingleObject([THandle] nint hHandle, uint dwMilliseconds);
        [SuppressUnmanagedCodeSecurity, DllImport("kernel32.dll", EntryPoint="WriteFile", SetLastError=true, CharSet=CharSet.Ansi)]
        internal static extern LongBool WriteFile([THandle] nint hFile, [In] byte[] Buffer, uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, nint lpOverlapped);
        // The user32 window timers and default procedure are the runtime stand-in's managed ones (WinTimers), so they run under Mono.
        [return: THandle]
        internal static nint DefWindowProc([THandle] nint hWnd, uint Msg, [THandle] nint wParam, [THandle] nint lParam) => WinTimers.DefWindowProc(hWnd, Msg, wParam, lParam);
        /// <summary>
        /// Maps WinTimers' bool onto the LongBool convention: true becomes -1 (all bits set), false
        /// 0.
        /// </summary>
        internal static LongBool KillTimer([THandle] nint hWnd, [THandle] nint uIDEvent) => (LongBool)(WinTimers.KillTimer(hWnd, uIDEvent) ? -1 : 0);
        /// <summary>
        /// Returns whatever WinTimers.SetTimer gives for this window, id and interval.
        /// </summary>
        [return: THandle]
        internal static IntPtr SetTimer([THandle] nint hWnd, [THandle] nint nIDEvent, uint uElapse, TFNTimerProc lpTimerFunc) => WinTimers.SetTimer(hWnd, nIDEvent, uElapse);

        /// <summary>
        /// Forces the type initializers of the units this one depends on to run before any member
        /// of Windows is used; the CLR runs each type initializer at most once, so later calls for
        /// the same type return at once.
        /// </summary>
        static Windows()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            EnsureInitialized();
        }

        /// <summary>
        /// Reads the last error from the Delphi System unit and reinterprets it as uint, so a
        /// negative int such as -1 becomes 0xFFFFFFFF.
        /// </summary>
        internal static uint GetLastError()
        {
            uint num = (uint) Borland.Delphi.Units.System.GetLastError();
            return num;
        }

        /// <summary>
        /// Does nothing itself, but calling it from another unit triggers this class's static
        /// constructor and so the initialization chain above.
        /// </summary>
        internal static void EnsureInitialized()
        {
        }
    }
}
