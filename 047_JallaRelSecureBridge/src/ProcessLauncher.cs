/*
 * Runs a command line as another Windows user, with its standard input, output and error
 * redirected through anonymous pipes, and lets the caller poll and move bytes through those pipes.
 * Open creates the pipes, fills a startup record from the terminal size, optionally switches the
 * current directory, and starts the process through CreateProcessWithLogonW. The pipe handles and
 * the process handle live in fields that every other method reads. So CommandLine, UserName,
 * Password and StartDir must be set before Open, and the read, write and poll methods are meant
 * for use after it. Dispose calls Close at most once.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;
namespace JallaRel.SecureBridge {
    partial class ProcessLauncher : IDisposable {
        /// <summary>
        /// Process handle stored as a number; zero means no process has been started, which
        /// IsActive relies on.
        /// </summary>
        uint FhProcess;
        IntPtr FhStdInRead;
        IntPtr FhStdInWrite;
        IntPtr FhStdOutRead;
        IntPtr FhStdOutWrite;
        IntPtr FhStdErrRead;
        IntPtr FhStdErrWrite;
        IntPtr FhToken;
        string FStartDir;
        string FOldDir;
        string FCommandLine;
        string FUserName;
        string FPassword;
        /// <summary>
        /// Set once Dispose has run, so a second Dispose does not call Close again.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// Each pipe is created with inheritable handles. The parent's end is then duplicated with
        /// inheritance off and the inheritable original is closed, so the child inherits only its
        /// own end: the write ends of stdout and stderr and the read end of stdin.
        /// </summary>
        void CreatePipes() {
            _SECURITY_ATTRIBUTES SA;
            IntPtr CpInput;
            SA.nLength = (uint)Marshal.SizeOf(new _SECURITY_ATTRIBUTES());
            SA.lpSecurityDescriptor = IntPtr.Zero;
            // -1 is a nonzero BOOL, so the handles CreatePipe returns are inheritable.
            SA.bInheritHandle = (LongBool)(-1);
            if (Windows.CreatePipe(out CpInput, out FhStdOutWrite, ref SA, 0) == (LongBool)0) {
                throw new Exception("Cannot create STDOUT pipe");
            }

            if (Windows.DuplicateHandle(Windows.GetCurrentProcess(), CpInput, Windows.GetCurrentProcess(), out FhStdOutRead, 0, (LongBool)0, Windows.DUPLICATE_SAME_ACCESS) == (LongBool)0) {
                throw new Exception("Cannot create STDOUT pipe");
            }

            // Closes the inheritable read end now that the non-inheritable copy in FhStdOutRead
            // exists.
            Windows.CloseHandle(CpInput);
            if (Windows.CreatePipe(out CpInput, out FhStdErrWrite, ref SA, 0) == (LongBool)0) {
                throw new Exception("Cannot create STDErr pipe");
            }

            if (Windows.DuplicateHandle(Windows.GetCurrentProcess(), CpInput, Windows.GetCurrentProcess(), out FhStdErrRead, 0, (LongBool)0, Windows.DUPLICATE_SAME_ACCESS) == (LongBool)0) {
                throw new Exception("Cannot create STDErr pipe");
            }

            Windows.CloseHandle(CpInput);
            // For stdin the roles swap: the child reads, so the write end is the one duplicated
            // for the parent.
            if (Windows.CreatePipe(out FhStdInRead, out CpInput, ref SA, 0) == (LongBool)0) {
                throw new Exception("Cannot create STDIN pipe");
            }

            if (Windows.DuplicateHandle(Windows.GetCurrentProcess(), CpInput, Windows.GetCurrentProcess(), out FhStdInWrite, 0, (LongBool)0, Windows.DUPLICATE_SAME_ACCESS) == (LongBool)0) {
                throw new Exception("Cannot create STDIN pipe");
            }

            Windows.CloseHandle(CpInput);
        }

        #region IDisposable Members

        public virtual void Dispose() {
            if (!Disposed_) {
                Close();
                Disposed_ = true;
            }
        }

        #endregion
        /// <summary>
        /// Does nothing if a process is still running. Otherwise it builds the pipes and the
        /// startup record, then starts the process and keeps its handle in FhProcess.
        /// </summary>
        public void Open(TScTerminalInfo TerminalInfo) {
            _STARTUPINFO SI = default(_STARTUPINFO);
            _PROCESS_INFORMATION PI = default(_PROCESS_INFORMATION);
            if (!IsActive()) {
                CreatePipes();
                SI.cb = (uint)Marshal.SizeOf(new _STARTUPINFO());
                SI.lpReserved = IntPtr.Zero;
                SI.lpDesktop = null;
                SI.lpTitle = null;
                SI.dwX = 0;
                SI.dwY = 0;
                SI.dwXCountChars = (uint)TerminalInfo.Cols;
                SI.dwYCountChars = (uint)TerminalInfo.Rows;
                SI.dwXSize = (uint)TerminalInfo.Width;
                SI.dwYSize = (uint)TerminalInfo.Height;
                SI.dwFillAttribute = 0;
                // A console size in characters is used when both Cols and Rows are set. With
                // 80×24, STARTF_USECOUNTCHARS is chosen; if Cols is 0, the pixel Width and Height
                // are used through STARTF_USESIZE instead.
                if ((SI.dwXCountChars == 0) || (SI.dwYCountChars == 0)) {
                    SI.dwFlags = Windows.STARTF_USESIZE;
                }
                else {
                    SI.dwFlags = Windows.STARTF_USECOUNTCHARS;
                }

                SI.dwFlags |= Windows.STARTF_USESHOWWINDOW | Windows.STARTF_USESTDHANDLES;
                // With STARTF_USESHOWWINDOW set, 0 (SW_HIDE) starts the new console window hidden.
                SI.wShowWindow = 0;
                SI.cbReserved2 = 0;
                SI.lpReserved2 = IntPtr.Zero;
                SI.hStdInput = FhStdInRead;
                SI.hStdOutput = FhStdOutWrite;
                SI.hStdError = FhStdErrWrite;
                // The current directory is passed as IntPtr.Zero below, so the child takes the
                // caller's current directory. Changing it here is how StartDir reaches the child,
                // and the previous directory is kept in FOldDir.
                if (!string.IsNullOrEmpty(FStartDir)) {
                    FOldDir = SysUtils.GetCurrentDir();
                    SysUtils.Win32Check((LongBool)(SysUtils.SetCurrentDir(FStartDir) ? -1 : 0));
                }
                else {
                    FOldDir = "";
                }

                FhToken = IntPtr.Zero;
                
                // The strings are copied to unmanaged UTF-16 memory for the W API. The finally
                // block frees the copies whether or not the call succeeds.
                IntPtr pUsername = Marshal.StringToHGlobalUni(UserName);
                IntPtr pPassword = Marshal.StringToHGlobalUni(Password);
                IntPtr pCommandLine = Marshal.StringToHGlobalUni(FCommandLine);
                try {
                    // Win32Check turns a false return into an exception. In that case FhProcess
                    // keeps its earlier value.
                    SysUtils.Win32Check((LongBool)(ScSSHChannel.CreateProcessWithLogonW(
                        pUsername,
                        IntPtr.Zero,
                        pPassword,
                        0,
                        IntPtr.Zero,
                        pCommandLine,
                        Windows.CREATE_UNICODE_ENVIRONMENT | Windows.NORMAL_PRIORITY_CLASS | Windows.CREATE_NEW_CONSOLE,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        ref SI,
                        ref PI
                        ) ? -1 : 0));
                }
                finally {
                    Marshal.FreeHGlobal(pUsername);
                    Marshal.FreeHGlobal(pPassword);
                    Marshal.FreeHGlobal(pCommandLine);
                }
                FhProcess = (uint)PI.hProcess.ToInt64();
            }
        }

        /// <summary>
        /// Returns false when no process handle is held, when GetExitCodeProcess fails, or when the
        /// exit code is anything other than STILL_ACTIVE.
        /// </summary>
        public bool IsActive() {
            bool result;
            uint DWExitCode;
            int TMP6;
            if ((FhProcess == 0) || ((Windows.GetExitCodeProcess((IntPtr)FhProcess, out DWExitCode) == (LongBool)0) || (DWExitCode != Windows.STILL_ACTIVE))) {
                TMP6 = 0;
            }
            else {
                TMP6 = 1;
            }
            result = TMP6 != 0;
            return result;
        }

        /// <summary>
        /// Takes the size GetFileSize reports on the stdout read handle as the byte count waiting.
        /// A result of 0, or 0xFFFFFFFF (the failure value), gives false.
        /// </summary>
        public bool HasPendingOutput() {
            bool result;
            uint DWTotalBytesAvail;
            int TMP7;
            DWTotalBytesAvail = (uint)Windows.GetFileSize(FhStdOutRead, IntPtr.Zero);
            if ((DWTotalBytesAvail == 0) || ((DWTotalBytesAvail >= unchecked((uint)(-1))))) {
                TMP7 = 0;
            }
            else {
                TMP7 = 1;
            }

            result = TMP7 != 0;
            return result;
        }

        public bool HasPendingErr() {
            bool result;
            uint DWTotalBytesAvail;
            int TMP8;
            DWTotalBytesAvail = (uint)Windows.GetFileSize(FhStdErrRead, IntPtr.Zero);
            if ((DWTotalBytesAvail == 0) || ((DWTotalBytesAvail >= unchecked((uint)(-1))))) {
                TMP8 = 0;
            }
            else {
                TMP8 = 1;
            }

            result = TMP8 != 0;
            return result;
        }

        /// <summary>
        /// Reads at most MaxCount bytes into Buffer and returns the count ReadFile reports. For
        /// example, if 300 bytes are reported and MaxCount is 256, 256 are requested. If 0 is
        /// reported, ReadFile is skipped and 0 is returned.
        /// </summary>
        public uint ReadOutput(ref byte[] Buffer, uint MaxCount) {
            uint result;
            uint DWTotalBytesAvail;
            uint DWBytesRead;
            DWTotalBytesAvail = (uint)Windows.GetFileSize(FhStdOutRead, IntPtr.Zero);
            DWTotalBytesAvail = (uint)Borland.Vcl.Units.Math.Min((long)DWTotalBytesAvail, (long)MaxCount);
            if (DWTotalBytesAvail > 0) {
                Windows.ReadFile(FhStdOutRead, Buffer, DWTotalBytesAvail, out DWBytesRead, IntPtr.Zero);
            }
            else {
                DWBytesRead = 0;
            }

            result = DWBytesRead;
            return result;
        }

        /// <summary>
        /// Same as ReadOutput, but drains the stderr pipe.
        /// </summary>
        public uint ReadErr(ref byte[] Buffer, uint MaxCount) {
            uint result;
            uint DWTotalBytesAvail;
            uint DWBytesRead;
            DWTotalBytesAvail = (uint)Windows.GetFileSize(FhStdErrRead, IntPtr.Zero);
            DWTotalBytesAvail = (uint)Borland.Vcl.Units.Math.Min((long)DWTotalBytesAvail, (long)MaxCount);
            if (DWTotalBytesAvail > 0) {
                Windows.ReadFile(FhStdErrRead, Buffer, DWTotalBytesAvail, out DWBytesRead, IntPtr.Zero);
            }
            else {
                DWBytesRead = 0;
            }

            result = DWBytesRead;
            return result;
        }

        /// <summary>
        /// Applies the same size test as HasPendingOutput, but to the parent's stdin write handle.
        /// </summary>
        public bool HasPendingInput() {
            bool result;
            uint DWTotalBytesAvail;
            int TMP9;
            DWTotalBytesAvail = (uint)Windows.GetFileSize(FhStdInWrite, IntPtr.Zero);
            if ((DWTotalBytesAvail == 0) || ((DWTotalBytesAvail >= unchecked((uint)(-1))))) {
                TMP9 = 0;
            }
            else {
                TMP9 = 1;
            }

            result = TMP9 != 0;
            return result;
        }

        /// <summary>
        /// Sends Count bytes from Buffer to the child's stdin and returns the number WriteFile
        /// reports as written.
        /// </summary>
        public uint Write([In] byte[] Buffer, int Count) {
            uint result;
            uint DWBytesWritten;
            Windows.WriteFile(FhStdInWrite, Buffer, (uint)Count, out DWBytesWritten, IntPtr.Zero);
            result = DWBytesWritten;
            return result;
        }

        /// <summary>
        /// Browsable(false) hides these properties from a designer's property grid. Each must be
        /// set before Open to take effect.
        /// </summary>
        [Browsable(false)]
        public string CommandLine {
            get {
                return FCommandLine;
            }

            set { FCommandLine = value; }
        }

        [Browsable(false)]
        public string UserName {
            get {
                return FUserName;
            }

            set { FUserName = value; }
        }

        [Browsable(false)]
        public string Password {
            get {
                return FPassword;
            }

            set { FPassword = value; }
        }

        [Browsable(false)]
        public string StartDir {
            get {
                return FStartDir;
            }

            set { FStartDir = value; }
        }

        /// <summary>
        /// The members from here on forward to TObjectHelper, giving this class the usual Delphi
        /// TObject methods.
        /// </summary>
        public void Free() {
            TObjectHelper.Free(this);
        }

        public ClassReference ClassType() {
            return TObjectHelper.ClassType(this);
        }

        public static string ClassName(ObjectRef Self) {
            return TObjectHelper.ClassName((ClassReference)Self);
        }

        public static bool ClassNameIs(ObjectRef Self, [In]string Name) {
            return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
        }

        public static ClassReference ClassParent(ObjectRef Self) {
            return TObjectHelper.ClassParent((ClassReference)Self);
        }

        public static Type ClassInfo(ObjectRef Self) {
            return TObjectHelper.ClassInfo((ClassReference)Self);
        }

        public static bool InheritsFrom(ObjectRef Self, ClassReference AClass) {
            return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
        }

        public static System.Reflection.MemberInfo MethodAddress(ObjectRef Self, [In]string AName) {
            return TObjectHelper.MethodAddress((ClassReference)Self, AName);
        }

        public static string MethodName(ObjectRef Self, System.Reflection.MemberInfo ACode) {
            return TObjectHelper.MethodName((ClassReference)Self, ACode);
        }

        public object FieldAddress([In]string AName) {
            return TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message) {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
