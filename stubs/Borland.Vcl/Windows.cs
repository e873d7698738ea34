// Stands in for the VCL for .NET Windows, Messages, Types, ActiveX, ComObj, ShellAPI, WinUtils, Registry, SyncObjs,
// Contnrs and TypInfo units (Borland.Vcl.dll). Parts that carry their own Windows, ActiveX or ShellAPI unit class (034,
// 040, 044, 047, 061: the unit linked into their package, internal there) use that one, which wins inside the part
// (warning CS0436); this one stays public for the many parts that call it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Borland.Delphi;

namespace Borland.Vcl
{
    [StructLayout(LayoutKind.Sequential)] public partial struct TPoint { public int X, Y; public TPoint(int x, int y) { X = x; Y = y; } }
    [StructLayout(LayoutKind.Sequential)] public struct TRect { public int Left, Top, Right, Bottom; public TRect(int l, int t, int r, int b) { Left = l; Top = t; Right = r; Bottom = b; } public TPoint TopLeft => new TPoint(Left, Top); }
    [StructLayout(LayoutKind.Sequential)] public struct tagMSG { public IntPtr hwnd; public uint message; public IntPtr wParam, lParam; public uint time; public TPoint pt; }
    [StructLayout(LayoutKind.Sequential)] public struct TMessage { public uint Msg; public IntPtr WParam, LParam, Result; }
    [StructLayout(LayoutKind.Sequential)] public struct _RTL_CRITICAL_SECTION { public IntPtr DebugInfo; public int LockCount, RecursionCount; public IntPtr OwningThread, LockSemaphore, SpinCount; }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct tagWNDCLASS { public uint style; public TFNWndProc lpfnWndProc; public int cbClsExtra, cbWndExtra; public IntPtr hInstance, hIcon, hCursor, hbrBackground; public string lpszMenuName, lpszClassName; }
    /// <summary>A registered window class as GetClassInfo reads it back.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct TWndClassInfo { public uint style; public IntPtr lpfnWndProc; public int cbClsExtra, cbWndExtra; public IntPtr hInstance, hIcon, hCursor, hbrBackground; public string lpszMenuName, lpszClassName; }
    public delegate void TWndMethod(ref TMessage Message);
    public delegate IntPtr TFNWndProc(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
    public delegate void TFNTimerProc(IntPtr hwnd, uint uMsg, IntPtr idEvent, uint dwTime);

    // ---- SyncObjs ----
    public enum TWaitResult { wrSignaled, wrTimeout, wrAbandoned, wrError }
    public class TSynchroObject : TPersistent { public virtual void Acquire() { } public virtual void Release() { } }
    /// <summary>A re-entrant lock.</summary>
    public class TCriticalSection : TSynchroObject
    {
        readonly object l = new object();
        public override void Acquire() => Monitor.Enter(l);
        public override void Release() => Monitor.Exit(l);
        public void Enter() => Acquire();
        public void Leave() => Release();
        public bool TryEnter() => Monitor.TryEnter(l);
    }
    /// <summary>An event object: manual or automatic reset.</summary>
    public class TEvent : TSynchroObject
    {
        readonly EventWaitHandle h;
        public TEvent(IntPtr EventAttributes, bool ManualReset, bool InitialState, string Name, bool UseCOMWait = false)
        { h = new EventWaitHandle(InitialState, ManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset); }
        public TEvent() : this(IntPtr.Zero, true, false, "") { }
        public void SetEvent() => h.Set();
        public void ResetEvent() => h.Reset();
        public TWaitResult WaitFor(uint Timeout) => h.WaitOne(Timeout == uint.MaxValue ? -1 : (int)Math.Min(Timeout, int.MaxValue)) ? TWaitResult.wrSignaled : TWaitResult.wrTimeout;
        public WaitHandle Handle => h;
        public override void Destroy() => h.Close();
    }
    public class TSimpleEvent : TEvent { }

    // ---- Contnrs ----
    /// <summary>A list that frees its objects when they leave it (when OwnsObjects).</summary>
    public class TObjectList : TList
    {
        public TObjectList() { }
        public TObjectList(bool AOwnsObjects) { OwnsObjects = AOwnsObjects; }
        public bool OwnsObjects { get; set; } = true;
        protected internal override void Notify(object Ptr, TListNotification Action) { if (OwnsObjects && Action == TListNotification.lnDeleted) (Ptr as IDisposable)?.Dispose(); }
        public int FindInstanceOf(Type AClass, bool AExact = true, int AStartAt = 0)
        {
            for (int i = AStartAt; i < Count; i++) { var o = get_Items(i); if (o != null && (AExact ? o.GetType() == AClass : AClass.IsInstanceOfType(o))) return i; }
            return -1;
        }
    }
    /// <summary>A list of components that drops a component when it is freed.</summary>
    public class TComponentList : TObjectList
    {
        readonly Nexus nexus;
        public TComponentList() { nexus = new Nexus(this); }
        public TComponentList(bool AOwnsObjects) : base(AOwnsObjects) { nexus = new Nexus(this); }
        public new Component get_Items(int Index) => (Component)base.get_Items(Index);
        protected internal override void Notify(object Ptr, TListNotification Action)
        {
            if (Ptr is Component c) { if (Action == TListNotification.lnAdded) TComponentHelper.FreeNotification(nexus, c); else TComponentHelper.RemoveFreeNotification(nexus, c); }
            base.Notify(Ptr, Action);
        }
        sealed class Nexus : TComponent
        {
            readonly TComponentList list;
            public Nexus(TComponentList l) { list = l; }
            protected internal override void Notification(Component AComponent, TOperation Operation)
            {
                if (Operation == TOperation.opRemove) { var own = list.OwnsObjects; list.OwnsObjects = false; try { list.Remove(AComponent); } finally { list.OwnsObjects = own; } }
            }
        }
    }

    // ---- Registry ----
    /// <summary>Registry access (current key, open/create, typed reads and writes).</summary>
    public class TRegistry : TPersistent
    {
        RegistryKey root = Microsoft.Win32.Registry.CurrentUser, current; string currentPath = "";
        public TRegistry() { }
        public TRegistry(uint AAccess) { Access = AAccess; }
        public uint Access { get; set; }
        public bool LazyWrite { get; set; } = true;
        public IntPtr RootKey
        {
            get => rootHandle;
            set { rootHandle = value; CloseKey(); root = RootOf(value); }
        }
        IntPtr rootHandle = Units.Windows.HKEY_CURRENT_USER;
        static RegistryKey RootOf(IntPtr h)
        {
            long v = h.ToInt64() & 0xFFFFFFFFL;
            switch (v)
            {
                case 0x80000000L: return Microsoft.Win32.Registry.ClassesRoot; case 0x80000002L: return Microsoft.Win32.Registry.LocalMachine; case 0x80000003L: return Microsoft.Win32.Registry.Users;
                default: return Microsoft.Win32.Registry.CurrentUser;
            }
        }
        public string CurrentPath => currentPath;
        public RegistryKey CurrentKey => current;
        public bool OpenKey(string Key, bool CanCreate)
        {
            var path = Key.StartsWith("\\") ? Key.TrimStart('\\') : (currentPath.Length > 0 ? currentPath + "\\" + Key : Key);
            var k = root.OpenSubKey(path, true) ?? (CanCreate ? root.CreateSubKey(path) : null);
            if (k == null) return false;
            CloseKey(); current = k; currentPath = path; return true;
        }
        public bool OpenKeyReadOnly(string Key)
        {
            var path = Key.TrimStart('\\'); var k = root.OpenSubKey(path, false);
            if (k == null) return false;
            CloseKey(); current = k; currentPath = path; return true;
        }
        public bool CreateKey(string Key) { using (var k = root.CreateSubKey(Key.TrimStart('\\'))) return k != null; }
        public bool DeleteKey(string Key) { try { root.DeleteSubKeyTree(Key.TrimStart('\\')); return true; } catch (ArgumentException) { return false; } }
        /// <summary>Copies a key with its values and subkeys to a new name; Delete removes the old one.</summary>
        public void MoveKey(string OldName, string NewName, bool Delete)
        {
            using (var src = root.OpenSubKey(Abs(OldName))) { if (src == null) return; using (var dst = root.CreateSubKey(Abs(NewName))) Copy(src, dst); }
            if (Delete) root.DeleteSubKeyTree(Abs(OldName), false);
        }
        string Abs(string Key) => Key.StartsWith("\\") ? Key.TrimStart('\\') : (currentPath.Length > 0 ? currentPath + "\\" + Key : Key);
        static void Copy(RegistryKey src, RegistryKey dst)
        {
            foreach (var n in src.GetValueNames()) dst.SetValue(n, src.GetValue(n), src.GetValueKind(n));
            foreach (var k in src.GetSubKeyNames()) using (var s = src.OpenSubKey(k)) using (var d = dst.CreateSubKey(k)) Copy(s, d);
        }
        public bool KeyExists(string Key) { using (var k = root.OpenSubKey(Key.TrimStart('\\'))) return k != null; }
        public void CloseKey() { current?.Close(); current = null; currentPath = ""; }
        RegistryKey Cur => current ?? throw new ERegistryException("Registry key not open");
        public bool ValueExists(string Name) => current != null && current.GetValue(Name) != null;
        public bool DeleteValue(string Name) { if (!ValueExists(Name)) return false; current.DeleteValue(Name); return true; }
        public string ReadString(string Name) => Convert.ToString(current?.GetValue(Name) ?? "");
        public int ReadInteger(string Name) => Cur.GetValue(Name) is int i ? i : throw new ERegistryException($"Invalid data type for '{Name}'");
        public bool ReadBool(string Name) => ReadInteger(Name) != 0;
        public void WriteString(string Name, string Value) => Cur.SetValue(Name, Value ?? "", RegistryValueKind.String);
        public void WriteExpandString(string Name, string Value) => Cur.SetValue(Name, Value ?? "", RegistryValueKind.ExpandString);
        public void WriteInteger(string Name, int Value) => Cur.SetValue(Name, Value, RegistryValueKind.DWord);
        public void WriteBool(string Name, bool Value) => WriteInteger(Name, Value ? 1 : 0);
        public int GetDataSize(string ValueName) => Cur.GetValue(ValueName) is byte[] b ? b.Length : -1;
        public int ReadBinaryData(string Name, byte[] Buffer, int BufSize) { var b = (byte[])Cur.GetValue(Name); int n = Math.Min(b.Length, BufSize); Array.Copy(b, Buffer, n); return n; }
        public void WriteBinaryData(string Name, byte[] Buffer, int BufSize) { var b = new byte[BufSize]; Array.Copy(Buffer, b, BufSize); Cur.SetValue(Name, b, RegistryValueKind.Binary); }
        public void RenameValue(string OldName, string NewName) { var v = Cur.GetValue(OldName); if (v == null) return; Cur.SetValue(NewName, v, Cur.GetValueKind(OldName)); Cur.DeleteValue(OldName); }
        public void GetValueNames(TStrings Strings) { Strings.Clear(); if (current != null) foreach (var n in current.GetValueNames()) Strings.Add(n); }
        public void GetKeyNames(TStrings Strings) { Strings.Clear(); if (current != null) foreach (var n in current.GetSubKeyNames()) Strings.Add(n); }
        public TRegDataType GetDataType(string ValueName)
        {
            if (!ValueExists(ValueName)) return TRegDataType.rdUnknown;
            switch (current.GetValueKind(ValueName))
            {
                case RegistryValueKind.String: return TRegDataType.rdString; case RegistryValueKind.ExpandString: return TRegDataType.rdExpandString;
                case RegistryValueKind.DWord: return TRegDataType.rdInteger; case RegistryValueKind.Binary: return TRegDataType.rdBinary; default: return TRegDataType.rdUnknown;
            }
        }
        public override void Destroy() => CloseKey();
    }
    public enum TRegDataType { rdUnknown, rdString, rdExpandString, rdInteger, rdBinary }
    public class ERegistryException : Exception { public ERegistryException(string m) : base(m) { } }
    /// <summary>INI-style access to a registry key: sections are subkeys.</summary>
    public class TRegIniFile : TRegistry
    {
        readonly string file;
        public TRegIniFile(string FileName) { file = FileName ?? ""; OpenKey(file, true); }
        public string FileName => file;
        string Path(string Section) => file.Length > 0 ? file + "\\" + Section : Section;
        T InSection<T>(string Section, Func<RegistryKey, T> f) { using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Path(Section))) return f(k); }
        public string ReadString(string Section, string Ident, string Default) => InSection(Section, k => Convert.ToString(k.GetValue(Ident) ?? Default));
        public int ReadInteger(string Section, string Ident, int Default) => InSection(Section, k => k.GetValue(Ident) is int i ? i : Default);
        public bool ReadBool(string Section, string Ident, bool Default) => ReadInteger(Section, Ident, Default ? 1 : 0) != 0;
        public void WriteString(string Section, string Ident, string Value) => InSection(Section, k => { k.SetValue(Ident, Value ?? ""); return 0; });
        public void WriteInteger(string Section, string Ident, int Value) => InSection(Section, k => { k.SetValue(Ident, Value, RegistryValueKind.DWord); return 0; });
        public void WriteBool(string Section, string Ident, bool Value) => WriteInteger(Section, Ident, Value ? 1 : 0);
    }

    /// <summary>Runtime type information over reflection (TypInfo records).</summary>
    public static class TPropInfoHelper { public static string get_Name(MemberInfo P) => P.Name; public static Type get_PropType(MemberInfo P) => (P as PropertyInfo)?.PropertyType; public static Type PropType(MemberInfo P) => get_PropType(P); }
    /// <summary>Conversions of window/registry handles.</summary>
    public static class THandleHelper { public static IntPtr op_Implicit(uint Value) => (IntPtr)(long)Value; public static IntPtr op_Implicit(int Value) => (IntPtr)Value; }
    public static class TTypeInfoHelper { public static string get_Name(Type T) => T.Name; public static TTypeKind Kind(Type T) => TTypeKindsHelper.FirstKind(Units.TypInfo.KindOf(T)); }
    [Flags] public enum TTypeKinds { tkUnknown = 1, tkInteger = 2, tkChar = 4, tkEnumeration = 8, tkFloat = 16, tkString = 32, tkSet = 64, tkClass = 128, tkMethod = 256, tkWChar = 512, tkLString = 1024, tkWString = 2048, tkVariant = 4096, tkInt64 = 8192 }
}

namespace Borland.Vcl.Units
{
    /// <summary>Windows API pieces the parts use: managed where it can be, else the Win32 call.</summary>
    public static partial class Windows
    {
        public static readonly IntPtr HKEY_CLASSES_ROOT = unchecked((IntPtr)(int)0x80000000), HKEY_CURRENT_USER = unchecked((IntPtr)(int)0x80000001), HKEY_LOCAL_MACHINE = unchecked((IntPtr)(int)0x80000002);
        public const uint KEY_ALL_ACCESS = 0xF003F, KEY_READ = 0x20019, PM_REMOVE = 1, WM_QUIT = 0x12, INFINITE = 0xFFFFFFFF, WAIT_OBJECT_0 = 0, WAIT_TIMEOUT = 0x102;
        public const int SW_SHOW = 5, SW_HIDE = 0, SW_SHOWNORMAL = 1;
        public const uint DUPLICATE_SAME_ACCESS = 2, STILL_ACTIVE = 0x103, NORMAL_PRIORITY_CLASS = 0x20, CREATE_NEW_CONSOLE = 0x10, CREATE_UNICODE_ENVIRONMENT = 0x400,
            STARTF_USESHOWWINDOW = 1, STARTF_USESIZE = 2, STARTF_USECOUNTCHARS = 8, STARTF_USESTDHANDLES = 0x100, LOCALE_USER_DEFAULT = 0x400;
        [StructLayout(LayoutKind.Sequential)] public struct _SYSTEMTIME { public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; }
        public static uint GetTickCount() => (uint)Environment.TickCount;
        /// <summary>The thread's locale (its culture) and the one locale item callers read, the time format (LOCALE_STIMEFORMAT).</summary>
        public static uint GetThreadLocale() => (uint)System.Globalization.CultureInfo.CurrentCulture.LCID;
        public static bool SetThreadLocale(uint Locale) { if (Locale != LOCALE_USER_DEFAULT) Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo((int)Locale); return true; }
        public static int GetLocaleInfo(uint Locale, uint LCType, System.Text.StringBuilder lpLCData, int cchData)
        {
            if (LCType != 0x1003) return 0;
            var Culture = Locale == LOCALE_USER_DEFAULT ? System.Globalization.CultureInfo.CurrentCulture : new System.Globalization.CultureInfo((int)Locale);
            lpLCData.Clear().Append(Culture.DateTimeFormat.LongTimePattern);
            return lpLCData.Length + 1;
        }
        public static uint GetLastError() => (uint)Marshal.GetLastWin32Error();
        public static uint GetCurrentThreadId() => (uint)Thread.CurrentThread.ManagedThreadId;
        static readonly Dictionary<string, ushort> atoms = new Dictionary<string, ushort>(StringComparer.OrdinalIgnoreCase);
        /// <summary>A process-local atom table (the parts use atoms as named flags).</summary>
        public static ushort GlobalAddAtom(string lpString) { lock (atoms) { if (!atoms.TryGetValue(lpString, out var a)) atoms[lpString] = a = (ushort)(0xC000 + atoms.Count); return a; } }
        public static ushort GlobalFindAtom(string lpString) { lock (atoms) return atoms.TryGetValue(lpString, out var a) ? a : (ushort)0; }
        public static ushort GlobalDeleteAtom(ushort nAtom) { lock (atoms) { foreach (var k in atoms) if (k.Value == nAtom) { atoms.Remove(k.Key); break; } } return 0; }
        public static void InitializeCriticalSection(out _RTL_CRITICAL_SECTION cs) { cs = default; }
        public static void DeleteCriticalSection(ref _RTL_CRITICAL_SECTION cs) { }
        /// <summary>All critical sections share one process lock here (the structure holds no lock of its own).</summary>
        public static void EnterCriticalSection(ref _RTL_CRITICAL_SECTION cs) => Monitor.Enter(csLock);
        public static void LeaveCriticalSection(ref _RTL_CRITICAL_SECTION cs) => Monitor.Exit(csLock);
        static readonly object csLock = new object();
        [DllImport("kernel32.dll", SetLastError = true)] public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true, CharSet = CharSet.Auto)] static extern IntPtr Win32LoadLibrary(string lpLibFileName);
        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)] static extern bool Win32FreeLibrary(IntPtr hLibModule);
        static bool OnWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;
        public static IntPtr LoadLibrary(string lpLibFileName) => OnWindows ? Win32LoadLibrary(lpLibFileName) : UnixLibrary.Load(lpLibFileName);
        public static bool FreeLibrary(IntPtr hLibModule) => OnWindows ? Win32FreeLibrary(hLibModule) : UnixLibrary.Free(hLibModule);
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi)] public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);
        public static int GetModuleFileName(IntPtr hModule, System.Text.StringBuilder lpFilename, int nSize)
        { var p = Assembly.GetEntryAssembly()?.Location ?? ""; lpFilename.Clear().Append(p.Length > nSize ? p.Substring(0, nSize) : p); return lpFilename.Length; }
        [DllImport("user32.dll")] public static extern bool PeekMessage(out tagMSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);
        [DllImport("user32.dll")] public static extern bool TranslateMessage(ref tagMSG lpMsg);
        [DllImport("user32.dll")] public static extern IntPtr DispatchMessage(ref tagMSG lpMsg);
        public static IntPtr DefWindowProc(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam) => WinTimers.DefWindowProc(hWnd, Msg, wParam, lParam);
        /// <summary>Queues the message for the VCL control behind the window: its [MessageMethod] handler runs on the UI thread.</summary>
        public static bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam)
        {
            var c = System.Windows.Forms.Control.FromHandle(hWnd);
            if (c == null || !TControl.Owners.TryGetValue(c, out var owner)) return false;
            if (Msg == 0x10 && owner is TCustomForm form) { c.BeginInvoke((Action)form.Close); return true; }   // WM_CLOSE
            foreach (var m in owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetCustomAttribute<MessageMethodAttribute>()?.Message == (int)Msg)
                {
                    var args = new object[] { new TMessage { Msg = Msg, WParam = wParam, LParam = lParam } };
                    c.BeginInvoke((Action)(() => m.Invoke(owner, args)));
                    break;
                }
            return true;
        }
        public static bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam) => PostMessage(hWnd, Msg, (IntPtr)wParam, (IntPtr)lParam);
        public static IntPtr SetTimer(IntPtr hWnd, IntPtr nIDEvent, uint uElapse, IntPtr lpTimerFunc) => WinTimers.SetTimer(hWnd, nIDEvent, uElapse);
        public static bool KillTimer(IntPtr hWnd, IntPtr uIDEvent) => WinTimers.KillTimer(hWnd, uIDEvent);
        [DllImport("user32.dll")] public static extern short GetKeyState(int nVirtKey);
        [DllImport("user32.dll")] public static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern ushort RegisterClass(ref tagWNDCLASS lpWndClass);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern bool UnregisterClass(string lpClassName, IntPtr hInstance);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int GetClassInfo(IntPtr hInstance, string lpClassName, out TWndClassInfo lpWndClass);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern IntPtr CreateWindowEx(uint dwExStyle, string lpClassName, string lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);
        [DllImport("user32.dll")] public static extern bool DestroyWindow(IntPtr hWnd);
        /// <summary>A process-local named mutex object (the handle indexes a table here).</summary>
        public static IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName)
        {
            var m = new Mutex(bInitialOwner);
            lock (mutexes) { mutexes.Add(m); return (IntPtr)mutexes.Count; }
        }
        public static bool ReleaseMutex(IntPtr hMutex) { Mutex m; lock (mutexes) { int i = (int)hMutex - 1; if (i < 0 || i >= mutexes.Count) return false; m = mutexes[i]; } try { m.ReleaseMutex(); return true; } catch (ApplicationException) { return false; } }
        static readonly List<Mutex> mutexes = new List<Mutex>();
        [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int GetClassName(IntPtr hWnd, System.Text.StringBuilder lpClassName, int nMaxCount);
        /// <summary>A stock icon (the standard ones by id); instance icons are not kept here.</summary>
        public static IntPtr LoadIcon(IntPtr hInstance, int lpIconName)
        {
            var i = lpIconName == 32513 ? System.Drawing.SystemIcons.Hand : lpIconName == 32514 ? System.Drawing.SystemIcons.Question : lpIconName == 32515 ? System.Drawing.SystemIcons.Exclamation : lpIconName == 32516 ? System.Drawing.SystemIcons.Asterisk : System.Drawing.SystemIcons.Application;
            return i.Handle;
        }
        public static IntPtr GetModuleHandle(string lpModuleName) => Marshal.GetHINSTANCE(typeof(Windows).Module);
    }
    public static class Messages { public const uint WM_ACTIVATE = 6, WM_WININICHANGE = 0x1A, WM_USER = 0x400, WM_TIMER = 0x113; }
    public static class Types { }
    /// <summary>COM activation (ActiveX and ComObj units).</summary>
    public static class ActiveX
    {
        public const int COINIT_MULTITHREADED = 0, COINIT_APARTMENTTHREADED = 2;
        public static bool Succeeded(int Res) => Res >= 0;
        public static int CoInitialize(IntPtr pvReserved) => 0;
        public static int CoInitializeEx(IntPtr pvReserved, int coInit) => 0;
        public static void CoUninitialize() { }
        public static int CoCreateInstance(ref Guid clsid, object unkOuter, int dwClsContext, ref Guid iid, out object pv)
        {
            pv = null;
            var t = Type.GetTypeFromCLSID(clsid, false);
            if (t == null) return unchecked((int)0x80040154);
            try { pv = Activator.CreateInstance(t); return 0; } catch (COMException e) { return e.ErrorCode; }
        }
    }
    public static class ComObj
    {
        public static void OleCheck(int Result) { if (Result < 0) throw new EOleSysError($"OLE error {Result:X8}", Result); }
        public static object CreateComObject(Guid ClassID) => Activator.CreateInstance(Type.GetTypeFromCLSID(ClassID, true));
    }
    public class EOleSysError : Exception { public EOleSysError(string m, int code) : base(m) { HResult = code; } }
    public static class ShellAPI
    {
        public const int SW_SHOW = 5;
        /// <summary>Opens a file or program with the system's handler.</summary>
        public static IntPtr ShellExecute(IntPtr hWnd, string Operation, string FileName, string Parameters, string Directory, int ShowCmd)
        {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FileName, Parameters ?? "") { UseShellExecute = true, WorkingDirectory = Directory ?? "" }); return (IntPtr)33; }
            catch (Exception) { return (IntPtr)2; }
        }
    }
    /// <summary>Window handles for message-only windows (WinUtils): a hidden Windows Forms window that calls the method.</summary>
    public static class WinUtils
    {
        public static IntPtr HInstance() => Marshal.GetHINSTANCE(typeof(WinUtils).Module);
        static readonly Dictionary<IntPtr, MsgWindow> windows = new Dictionary<IntPtr, MsgWindow>();
        public static IntPtr AllocateHWnd(TWndMethod Method) { var w = new MsgWindow(Method); lock (windows) windows[w.Handle] = w; return w.Handle; }
        /// <summary>Runs the method of a window made by AllocateHWnd with the message (on the calling thread); false for other handles.</summary>
        public static bool Perform(IntPtr Wnd, uint Msg, IntPtr WParam, IntPtr LParam) { MsgWindow w; lock (windows) windows.TryGetValue(Wnd, out w); if (w == null) return false; w.Perform(Msg, WParam, LParam); return true; }
        public static void DeallocateHWnd(IntPtr Wnd) { MsgWindow w; lock (windows) { if (!windows.TryGetValue(Wnd, out w)) return; windows.Remove(Wnd); } try { w.DestroyHandle(); } catch (InvalidCastException) { w.ReleaseHandle(); } }  // Mono's X11 driver takes every window it destroys for a control's
        sealed class MsgWindow : System.Windows.Forms.NativeWindow
        {
            readonly TWndMethod method;
            public MsgWindow(TWndMethod m) { method = m; CreateHandle(new System.Windows.Forms.CreateParams { Caption = "" }); }
            public void Perform(uint Msg, IntPtr WParam, IntPtr LParam) { var msg = new TMessage { Msg = Msg, WParam = WParam, LParam = LParam }; method(ref msg); }
            protected override void WndProc(ref System.Windows.Forms.Message m)
            {
                var msg = new TMessage { Msg = (uint)m.Msg, WParam = m.WParam, LParam = m.LParam };
                method(ref msg); m.Result = msg.Result;
            }
        }
    }
    /// <summary>The TypInfo unit over reflection (a property's info is its PropertyInfo).</summary>
    public static partial class TypInfo
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
        public static PropertyInfo GetPropInfo(object Instance, string PropName) => GetPropInfo(Instance?.GetType(), PropName);
        public static PropertyInfo GetPropInfo(Type T, string PropName) => T?.GetProperty(PropName, All);
        public static PropertyInfo[] GetPropList(object Instance) => Instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
        public static Type GetTypeData(Type T) => T;
        public static object GetPropValue(object Instance, string PropName, bool PreferStrings = true) => GetPropInfo(Instance, PropName)?.GetValue(Instance);
        public static void SetPropValue(object Instance, string PropName, object Value)
        {
            var p = GetPropInfo(Instance, PropName) ?? throw new EPropertyError($"Property {PropName} does not exist");
            var t = p.PropertyType; p.SetValue(Instance, Value == null || t.IsInstanceOfType(Value) ? Value : t.IsEnum ? Enum.Parse(t, Convert.ToString(Value), true) : Convert.ChangeType(Value, t));
        }
        public static object GetObjectProp(object Instance, string PropName, TClass MinClass = null) => GetPropValue(Instance, PropName);
        public static object GetObjectProp(object Instance, MemberInfo PropInfo, TClass MinClass = null) => (PropInfo as PropertyInfo)?.GetValue(Instance);
        public static void SetObjectProp(object Instance, string PropName, object Value) => SetPropValue(Instance, PropName, Value);
        public static void SetObjectProp(object Instance, MemberInfo PropInfo, object Value, bool ValidateClass = true) => ((PropertyInfo)PropInfo).SetValue(Instance, Value);
        public static string GetStrProp(object Instance, string PropName) => Convert.ToString(GetPropValue(Instance, PropName));
        public static string GetStrProp(object Instance, MemberInfo PropInfo) => Convert.ToString(((PropertyInfo)PropInfo).GetValue(Instance));
        public static long GetOrdProp(object Instance, string PropName) => Convert.ToInt64(GetPropValue(Instance, PropName));
        public static long GetOrdProp(object Instance, MemberInfo PropInfo) => Convert.ToInt64(((PropertyInfo)PropInfo).GetValue(Instance));
        public static void SetOrdProp(object Instance, string PropName, long Value) { var p = GetPropInfo(Instance, PropName); p.SetValue(Instance, p.PropertyType.IsEnum ? Enum.ToObject(p.PropertyType, Value) : Convert.ChangeType(Value, p.PropertyType)); }
        public static Delegate GetMethodProp(object Instance, string PropName) => GetPropValue(Instance, PropName) as Delegate ?? Instance.GetType().GetField(PropName, All)?.GetValue(Instance) as Delegate;
        public static void SetMethodProp(object Instance, string PropName, Delegate Value)
        { var p = GetPropInfo(Instance, PropName); if (p != null) p.SetValue(Instance, Value); else Instance.GetType().GetField(PropName, All)?.SetValue(Instance, Value); }
        public static bool IsStoredProp(object Instance, string PropName) => GetPropInfo(Instance, PropName) != null;
        public static string GetEnumName(Type TypeInfo, int Value) => Enum.GetName(TypeInfo, Enum.ToObject(TypeInfo, Value)) ?? Value.ToString();
        public static int GetEnumValue(Type TypeInfo, string Name) { try { return Convert.ToInt32(Enum.Parse(TypeInfo, Name, true)); } catch (ArgumentException) { return -1; } }
    }
    public class EPropertyError : Exception { public EPropertyError(string m) : base(m) { } }
}

namespace Borland.Vcl
{
    /// <summary>The process atom table of Units.Windows under a name the parts with their own Windows unit class reach.</summary>
    public static class GlobalAtoms
    {
        public static ushort Add(string lpString) => Units.Windows.GlobalAddAtom(lpString);
        public static ushort Find(string lpString) => Units.Windows.GlobalFindAtom(lpString);
        public static ushort Delete(ushort nAtom) => Units.Windows.GlobalDeleteAtom(nAtom);
    }
}
