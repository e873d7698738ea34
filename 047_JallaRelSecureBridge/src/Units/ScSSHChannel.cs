/*
 * Exposes three Win32 functions through P/Invoke: one starts a process under another account's
 * credentials, and two build and free an environment block for a token. Every string and pointer
 * argument is a raw IntPtr, so callers allocate and release the Unicode buffers themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.SecureBridge.Units
{
    public sealed class ScSSHChannel
    {
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report the cause after a false return.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        [DllImport("advapi32.dll", EntryPoint = "CreateProcessWithLogonW", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool CreateProcessWithLogonW(IntPtr lpUsername, IntPtr lpDomain, IntPtr lpPassword, uint dwLogonFlags, IntPtr lpApplicationName, IntPtr lpCommandLine, uint dwCreationFlags, IntPtr lpEnvironment, IntPtr lpCurrentDirectory, [In] ref _STARTUPINFO lpStartupInfo, ref _PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// On success lpEnvironment receives a new block, which is released by passing it to
        /// DestroyEnvironmentBlock.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        [DllImport("userenv.dll", EntryPoint = "CreateEnvironmentBlock", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CreateEnvironmentBlock(ref IntPtr lpEnvironment, [THandle] IntPtr hToken, bool bInherit);

        [SuppressUnmanagedCodeSecurity]
        [DllImport("userenv.dll", EntryPoint = "DestroyEnvironmentBlock", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool DestroyEnvironmentBlock(IntPtr lpEnvironment);
    }
}
