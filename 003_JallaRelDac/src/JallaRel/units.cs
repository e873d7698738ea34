/*
 * Connects user-interface behaviour to hook fields in DBAccess, DASQLMonitor and MemData: the
 * DacVcl static constructor sets defaults and then calls RegisterProcs, which assigns its static
 * methods to those hooks. SetCursor keeps shared static state, a counter of outstanding -30
 * requests and a lazily created reset timer, and StartWait and StopWait reach it through the
 * values -17 and 0. ShowDebugForm builds a modal window that shows SQL text and its parameters,
 * and it keeps the window geometry in the registry between calls. ShowConnectForm picks a dialog
 * form class and runs it, and GetHelpFileName resolves a help file path from two registry lookups.
 * The remaining classes run empty initializer methods from their static constructors.
 */
using System;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
namespace JallaRel
{
    namespace Dac
    {
        namespace Units
        {
            public sealed class DacVcl
            {
                /// <summary>
                /// Assigned to Timer.Interval, which TTimer reads in milliseconds, so the default
                /// of 30 means 30 ms. It is read only when the timer is started, so a change takes
                /// effect on the next start.
                /// </summary>
                internal static uint SQLDelay;
                internal static TTimer Timer;
                /// <summary>
                /// Counts the -30 requests that a matching 0 request has not yet released; it is
                /// never decremented below 1 inside the branch that decrements it.
                /// </summary>
                internal static int SQLArrowCount;
                static DacVcl()
                {
                    // The DBAccess unit it uses is initialized first; its initialization clears the hooks set below.
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
                    SQLDelay = 30;
                    SQLArrowCount = 0;
                    // RegisterProcs runs last, so the hooks are assigned only after SQLDelay and
                    // the counter have their defaults.
                    RegisterProcs();
                }
                /// <summary>
                /// Does nothing unless DBAccess.ChangeCursor is set. Only the values -30, -17 and 0
                /// are acted on; any other value is ignored.
                /// </summary>
                public static void SetCursor(int Value)
                {
                    if (DBAccess.ChangeCursor)
                    {
                        // Each -30 call adds one to the counter, so nested requests stack: two
                        // calls leave the counter at 2 with the cursor at -30.
                        if (Value == -30)
                        {
                            SQLArrowCount++;
                            Forms.Screen.Cursor = unchecked((TCursor)(-30));
                        }
                        else if (Value == -17)
                        {
                            // The timer is created on the first -17 request and starts disabled,
                            // so the interval below is always set before it first runs.
                            if (Timer == null)
                            {
                                Timer = new TCursorResetTimer(null);
                                Timer.Enabled = false;
                            };
                            // The timer is restarted only if it is not already running. Repeated
                            // -17 calls therefore do not reset a running interval.
                            if (!Timer.Enabled)
                            {
                                Timer.Interval = (int)SQLDelay;
                                Timer.Enabled = true;
                            };
                            if (Forms.Screen.Cursor != unchecked((TCursor)(-17)))
                                Forms.Screen.Cursor = unchecked((TCursor)(-17));
                        }
                        else
                        {
                            // Releases one -30 level. Example: after two -30 calls, the first 0
                            // leaves the counter at 1 with the cursor at -30, and the second
                            // leaves it at 0 with the cursor at 0. If a -17 is on screen when 0
                            // arrives, the counter is kept and the cursor goes back to -30.
                            if (Value == 0)
                            {
                                if (SQLArrowCount > 0)
                                {
                                    if (Forms.Screen.Cursor != unchecked((TCursor)(-17)))
                                        SQLArrowCount--;
                                    if (SQLArrowCount > 0)
                                        Forms.Screen.Cursor = unchecked((TCursor)(-30));
                                    else
                                        Forms.Screen.Cursor = 0;
                                }
                                else
                                    Forms.Screen.Cursor = 0;
                            };
                        };
                    };
                }
                /// <summary>
                /// Builds an unowned modal form with a top panel holding a Close button and a
                /// label, a thin left panel, and a read-only memo filling the rest. It shows the
                /// form and then frees it. The registry object and the form are released in the
                /// finally block even if building the form or showing it throws.
                /// </summary>
                public static void ShowDebugForm(TCustomDASQLMonitor.Meta DASQLMonitorClass, System.ComponentModel.Component Component, string SQL, TDAParams Params, string Caption)
                {
                    TCloseOnKeyForm DebugForm = new TCloseOnKeyForm(null, 0, 0);
                    TRegistry Registry = new TRegistry();
                    try
                    {
                        // Example: with owner Form1, component Query1 and Caption "x", the title
                        // becomes the monitor caption followed by " Debug: Form1.Query1  [x]". A
                        // missing owner drops the "Form1." part, and an empty Caption drops the
                        // bracketed part.
                        string Buf = DASQLMonitorClass.GetCaption() + " Debug: ";
                        if (TComponentHelper.get_Owner(Component) != null)
                            Buf += TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)) + ".";
                        Buf += TComponentHelper.get_Name(Component);
                        if (!string.IsNullOrEmpty(Caption))
                            Buf += "  [" + Caption + "]";
                        DebugForm.Caption = Buf;
                        // Every control is created with DebugForm as its owner, so freeing the
                        // form in the finally block also frees the controls.
                        TPanel Panel = new TPanel(DebugForm);
                        Panel.Parent = DebugForm;
                        Panel.Align = TAlign.alTop;
                        Panel.Height = 24;
                        Panel.BevelInner = TBevelCut.bvNone;
                        Panel.BevelOuter = TBevelCut.bvNone;
                        TButton CloseButton = new TButton(DebugForm);
                        CloseButton.Parent = Panel;
                        CloseButton.Caption = "Close";
                        CloseButton.Font.Style = TFontStyles.fsBold;
                        CloseButton.Top = 1;
                        CloseButton.Left = 0;
                        CloseButton.Height = 22;
                        CloseButton.Width = 150;
                        CloseButton.OnClick = DebugForm.ButtonClick;
                        TLabel Label = new TLabel(DebugForm);
                        Label.Parent = Panel;
                        Label.Caption = "Before execution";
                        Label.Font.Style = TFontStyles.fsBold;
                        Label.Font.Color = Graphics.clNavy;
                        Label.Top = 5;
                        Label.Left = 175;
                        TPanel BuferPanel = new TPanel(DebugForm);
                        BuferPanel.Parent = DebugForm;
                        BuferPanel.Align = TAlign.alLeft;
                        BuferPanel.Width = 15;
                        BuferPanel.BevelInner = TBevelCut.bvLowered;
                        BuferPanel.BevelOuter = TBevelCut.bvNone;
                        TMemo SQLMemo = new TMemo(DebugForm);
                        SQLMemo.Parent = DebugForm;
                        SQLMemo.Align = TAlign.alClient;
                        SQLMemo.ReadOnly = true;
                        SQLMemo.Color = Graphics.clBtnFace;
                        SQLMemo.Font.Name = "Courier New";
                        SQLMemo.Font.Charset = Graphics.GetDefFontCharSet();
                        SQLMemo.ScrollBars = TScrollStyle.ssBoth;
                        SQLMemo.WordWrap = false;
                        DebugForm.ActiveControl = SQLMemo;
                        // The memo shows the SQL, then a blank line, then the parameter text
                        // produced by GetParams. SelStart 0 puts the caret at the start.
                        SQLMemo.Lines.Text = SQL + "\r\n\r\n" + TCustomDASQLMonitor.GetParams(DASQLMonitorClass, Params);
                        SQLMemo.SelStart = 0;
                        // The key is opened without creating it. Only stored values that exist are
                        // applied, so a partial set keeps the form's own values for the missing
                        // ones.
                        if (Registry.OpenKey("\\SOFTWARE\\JallaRel\\DBAccess\\Debug", false))
                        {
                            if (Registry.ValueExists("Left"))
                                DebugForm.Left = Registry.ReadInteger("Left");
                            if (Registry.ValueExists("Top"))
                                DebugForm.Top = Registry.ReadInteger("Top");
                            if (Registry.ValueExists("Width"))
                                DebugForm.Width = Registry.ReadInteger("Width");
                            if (Registry.ValueExists("Height"))
                                DebugForm.Height = Registry.ReadInteger("Height");
                            Registry.CloseKey();
                        }
                        else
                        {
                            // When no key exists, the form takes half the screen width and is
                            // centred. Example: a screen 1920 wide gives Width 960 and Left 480.
                            // Height keeps the form's own value.
                            DebugForm.Width = Forms.Screen.Width / 2;
                            DebugForm.Left = (Forms.Screen.Width - DebugForm.Width) / 2;
                            DebugForm.Top = (Forms.Screen.Height - DebugForm.Height) / 2;
                        };
                        DebugForm.ShowModal();
                        // Passing true creates the key if it is missing. This writes the geometry
                        // left after the user moved or resized the form, and the next call reads
                        // it back.
                        if (Registry.OpenKey("\\SOFTWARE\\JallaRel\\DBAccess\\Debug", true))
                        {
                            Registry.WriteInteger("Left", DebugForm.Left);
                            Registry.WriteInteger("Top", DebugForm.Top);
                            Registry.WriteInteger("Width", DebugForm.Width);
                            Registry.WriteInteger("Height", DebugForm.Height);
                            Registry.CloseKey();
                        };
                    }
                    finally
                    {
                        Registry.Free();
                        DebugForm.Free();
                    }
                }
                /// <summary>
                /// Shows the connect dialog modally and returns true only when the dialog returns 1
                /// and the connection is connected afterwards. The dialog has no owner and is freed
                /// in the finally block on every path, including the returns.
                /// </summary>
                public static bool ShowConnectForm(TCustomConnectDialog ConnectDialog)
                {
                    TFormClass DialogClass;
                    TForm Dialog;
                    // The default class from DefDialogClass is used when no class name is set or
                    // the component is in design state. Otherwise the class is looked up by its
                    // registered name.
                    if (string.IsNullOrEmpty(ConnectDialog.DialogClass) || (TComponentHelper.get_ComponentState(ConnectDialog) & TComponentState.csDesigning) != 0)
                        DialogClass = ConnectDialog.DefDialogClass() as TFormClass;
                    else
                        DialogClass = Classes.FindClass(ConnectDialog.DialogClass) as TFormClass;
                    Dialog = DialogClass.Create(null) as TForm;
                    try
                    {
                        // The component is assigned through run-time type information only if the
                        // chosen form class has a property named ConnectDialog. Forms without that
                        // property are still shown.
                        System.Reflection.MemberInfo PropInfo = TypInfo.GetPropInfo(TControl.ClassInfo(DialogClass), "ConnectDialog");
                        if (PropInfo != null)
                            TypInfo.SetObjectProp(Dialog, PropInfo, ConnectDialog, true);
                        if (Dialog.ShowModal() == 1 && ConnectDialog.Connection.Connected)
                            return true;
                        else
                            return false;
                    }
                    finally
                    {
                        Dialog.Free();
                    }
                }
                /// <summary>
                /// StartWait and StopWait send -17 and 0 to SetCursor, so they follow its
                /// ChangeCursor check and its counter rules.
                /// </summary>
                public static void StartWait()
                {
                    SetCursor(-17);
                }
                public static void StopWait()
                {
                    SetCursor(0);
                }
                public static string ApplicationTitle()
                {
                    return Forms.Application.Title;
                }
                /// <summary>
                /// Tries two registry sources in turn and falls back to the bare name ProjectName +
                /// ".hxs" whenever a lookup fails or finds no match.
                /// </summary>
                public static string GetHelpFileName(string ProjectName)
                {
                    TRegistry Registry;
                    TStringList Names;
                    string Filename = "";
                    int i;
                    string DelphiRootDir = "";
                    Registry = null;
                    Names = null;
                    try
                    {
                        Registry = new TRegistry();
                        Registry.RootKey = Windows.HKEY_LOCAL_MACHINE;
                        // The first source is a per-project key under HKEY_LOCAL_MACHINE. If it
                        // opens and the value D11 can be read, the result is that directory
                        // followed by Doc\ and the file name.
                        if (Registry.OpenKey("Software\\JallaRel\\" + ProjectName, false))
                            try
                            {
                                DelphiRootDir = Registry.ReadString("D11");
                                return SysUtils.IncludeTrailingPathDelimiter(DelphiRootDir) + "Doc\\" + ProjectName + ".hxs";
                            }
                            catch (Exception)
                            {
                                // If reading the value throws, the key is closed and the lookup
                                // falls through to the HKEY_CURRENT_USER search instead of
                                // failing.
                                Registry.CloseKey();
                            };
                        Registry.RootKey = Windows.HKEY_CURRENT_USER;
                        Names = new TStringList();
                        // The second source is the Known Assemblies key; if it cannot be opened,
                        // the bare file name is returned.
                        if (!Registry.OpenKey("Software\\Borland\\BDS\\5.0\\Known Assemblies", false))
                            return ProjectName + ".hxs";
                        // Value names here are assembly paths and the data are assembly names. The
                        // data is matched case-insensitively against
                        // "JallaRel.<ProjectName>.Design".
                        Registry.GetValueNames(Names);
                        string FindStr = SysUtils.UpperCase("JallaRel." + ProjectName + ".Design");
                        for (i = 0; i < Names.Count; i++)
                        {
                            TRegDataType RegDataType = Registry.GetDataType(Names.get_Strings(i));
                            // Only string and expandable-string values are read. Values of other
                            // types are skipped, because reading them as strings is not attempted.
                            if (RegDataType != TRegDataType.rdString && RegDataType != TRegDataType.rdExpandString)
                                continue;
                            if (SysUtils.UpperCase(Registry.ReadString(Names.get_Strings(i))) == FindStr)
                            {
                                Filename = Names.get_Strings(i);
                                break;
                            }
                        };
                        // The first matching value name wins. If nothing matched, the bare file
                        // name is returned.
                        if (string.IsNullOrEmpty(Filename))
                            return ProjectName + ".hxs";
                    }
                    finally
                    {
                        Names.Free();
                        Registry.Free();
                    }
                    // LastDelimiter returns the 1-based position of the last backslash, or 0 if
                    // there is none. Example: for C:\X\Bin\A.dll it gives 9, and the first cut
                    // keeps C:\X\Bin. The next call gives 5, and the second cut keeps C:\X\, which
                    // yields C:\X\Doc\<ProjectName>.hxs. Max stops a negative length when there is
                    // no backslash.
                    i = SysUtils.LastDelimiter("\\", Filename);
                    Filename = Filename.Substring(0, System.Math.Max(i - 1, 0));
                    i = SysUtils.LastDelimiter("\\", Filename);
                    Filename = Filename.Substring(0, i);
                    return Filename + "Doc\\" + ProjectName + ".hxs";
                }
                /// <summary>
                /// Frees the timer only if a -17 request ever created it.
                /// </summary>
                public static void Finalization()
                {
                    if (Timer != null)
                        Timer.Free();
                }
                /// <summary>
                /// Clears Timer, so SetCursor creates a timer again on the next -17 request. It
                /// then points the DBAccess, DASQLMonitor and MemData hooks at this class's static
                /// methods.
                /// </summary>
                public static void RegisterProcs()
                {
                    Timer = null;
                    DBAccess.SetCursorProc = SetCursor;
                    DBAccess.ShowConnectFormProc = ShowConnectForm;
                    DASQLMonitor.ShowDebugFormProc = ShowDebugForm;
                    MemData.StartWaitProc = StartWait;
                    MemData.StopWaitProc = StopWait;
                    MemData.ApplicationTitleProc = ApplicationTitle;
                }
            }
        }
    }
    namespace Dac
    {
        namespace Units
        {
            public sealed class DALoader
            {
                static DALoader()
                {
                    InitializeLoader();
                }
                /// <summary>
                /// Runs once from the static constructor and again on every explicit call, so any
                /// code added here must tolerate running more than once. The same holds for the
                /// other Initialize methods below.
                /// </summary>
                public static void InitializeLoader()
                {
                }
                private static class LoaderTypeRefs
                {
                    private static TDAColumnDataType TDAColumnDataType;
                    private static TDAColumn TDAColumn;
                    private static TGetColumnDataEvent TGetColumnDataEvent;
                    private static TLoaderProgressEvent TLoaderProgressEvent;
                    private static TDALoaderUtils TDALoaderUtils;
                }
            }
            public sealed class DAScript
            {
                public const byte ST_UNKNOWN = 0;
                public const byte ST_DELIMETER = 1;
                public const byte ST_COMMENT = 2;
                /// <summary>
                /// 32768 is 0x8000, the top bit of a 16-bit value. It needs the ushort type and
                /// lies far above the byte-valued constants 0 to 2.
                /// </summary>
                public const ushort ST_SPECIFIC_SQL = 32768;
                static DAScript()
                {
                    InitializeScript();
                }
                public static void InitializeScript()
                {
                }
                private static class ScriptTypeRefs
                {
                    private static TDAStatement TDAStatement;
                    private static TDelimiterState TDelimiterState;
                    private static TDAScriptProcessor TDAScriptProcessor;
                    private static TBeforeStatementExecuteEvent TBeforeStatementExecuteEvent;
                    private static TAfterStatementExecuteEvent TAfterStatementExecuteEvent;
                    private static TErrorAction TErrorAction;
                    private static TOnErrorEvent TOnErrorEvent;
                    private static TDAScriptUtils TDAScriptUtils;
                }
            }
            public sealed class DADump
            {
                static DADump()
                {
                    InitializeDump();
                }
                public static void InitializeDump()
                {
                }
                private static class DumpTypeRefs
                {
                    private static TDABackupProgressEvent TDABackupProgressEvent;
                    private static TDARestoreProgressEvent TDARestoreProgressEvent;
                    private static TDADumpUtils TDADumpUtils;
                }
            }
            public sealed class CRBatchMove
            {
                static CRBatchMove()
                {
                    InitializeBatchMove();
                }
                public static void InitializeBatchMove()
                {
                }
                private static class BatchMoveTypeRefs
                {
                    private static TCRBatchMode TCRBatchMode;
                    private static TCRBatchMoveProgressEvent TCRBatchMoveProgressEvent;
                    private static TDALocate TDALocate;
                    private static TCRFieldMappingMode TCRFieldMappingMode;
                }
            }
        }
    }
}
namespace Jallarel
{
    namespace Dac
    {
        namespace Units
        {
            public sealed class Win32Timer
            {
                static Win32Timer()
                {
                    InitializeTimer();
                }
                /// <summary>
                /// The static constructor runs this before the first use of Win32Timer, and public
                /// callers can run it again.
                /// </summary>
                public static void InitializeTimer()
                {
                }
                private static class TimerTypeRefs
                {
                    private static Borland.Vcl.TTimer TWin32Timer;
                }
            }
        }
    }
}
