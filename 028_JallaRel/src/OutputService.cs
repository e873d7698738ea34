/*
 * Writes text to named panes of the Visual Studio Output window, creating each pane on first use.
 * Callers may register a caption and a no-timestamp flag with AddPane before a pane is first used.
 * GetOutputPane then creates the pane and caches it by name in panes. OutputString adds a
 * timestamp when the options ask for it, except for lines inside a block that runs from a "------
 * " line to a "-------" line, tracked per pane in blockStates.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal class OutputService : IOutputService
{
    /// <summary>
    /// Per pane name, whether the last line written left that pane inside a dashed block; access is
    /// guarded by a lock on this table.
    /// </summary>
    private Hashtable blockStates = new Hashtable();
    private IVsOutputWindow outputWindow = null;
    private OutputToolWindow window;
    private Hashtable panes = null;
    private System.Collections.Hashtable paneCaptions = null;
    private System.Collections.ArrayList panesWithoutTime = null;
    private JallaRel.DbTools.Vs.DbToolsPackage package = null;

    public OutputService(JallaRel.DbTools.Vs.DbToolsPackage package)
    {
        if (package == null)
        {
            throw new ArgumentNullException("package");
        }
        this.package = package;
        this.EnsureOutputWindow();
        this.window = ServiceManager.Windows.CreateToolWindow(null, null, null, ConfigRes.OutputWindowId) as OutputToolWindow;
        this.panes = new Hashtable();
        this.paneCaptions = new Hashtable();
        this.panesWithoutTime = new System.Collections.ArrayList();
    }

    private bool IsInBlock(string paneName)
    {
        lock (blockStates)
        {
            // A pane that was never written to has no entry, which counts as not in a block.
            object obj2 = this.blockStates[paneName];
            if (obj2 == null)
            {
                return false;
            }
            return (bool) obj2;
        }
    }

    private void SetInBlock(string paneName, bool inBlock)
    {
        lock (blockStates)
        {
            this.blockStates[paneName] = inBlock;
        }
    }

    private void EnsureOutputWindow()
    {
        if (this.outputWindow == null)
        {
            this.outputWindow = (IVsOutputWindow) this.package.GetVsService(typeof(SVsOutputWindow), typeof(IVsOutputWindow));
            if (this.outputWindow != null)
            {
                // The package is kept only until the output window service is obtained; if the
                // lookup fails, it stays so a later call can try again.
                this.package = null;
            }
        }
    }

    private IVsOutputWindowPane GetOutputPane(string paneName)
    {
        if (this.panes == null)
        {
            return null;
        }
        // A cached pane is reused; otherwise the pane is found or created and then cached under
        // paneName.
        IVsOutputWindowPane pane = this.panes[paneName] as IVsOutputWindowPane;
        if (pane == null)
        {
            Guid empty = Guid.Empty;
            string strMsg = paneName;
            if (this.paneCaptions.ContainsKey(paneName))
            {
                strMsg = (string) this.paneCaptions[paneName];
            }
            // The registered caption is consumed here; once the pane is cached, paneCaptions is no
            // longer read for that name.
            this.paneCaptions.Remove(paneName);
            strMsg = ButtonCaptions.k7() + strMsg;
            // Only the "Debug" pane uses a fixed GUID, so it can attach to an existing pane. Every
            // other name gets a fresh GUID, so GetPane normally finds nothing and CreatePane runs.
            if (paneName == "Debug")
            {
                empty = VsConfigRes.PaneGuidDebug;
            }
            else
            {
                CoCreateGuid(ref empty);
            }
            this.EnsureOutputWindow();
            this.outputWindow.GetPane(ref empty, out pane);
            if (pane == null)
            {
                // Creates the pane initially visible and not cleared with the solution, then
                // fetches it by the same GUID.
                this.outputWindow.CreatePane(ref empty, strMsg, 1, 0);
                this.outputWindow.GetPane(ref empty, out pane);
            }
            this.panes.Add(paneName, pane);
        }
        return pane;
    }

    [DllImport("ole32.dll", EntryPoint = "CoCreateGuid")]
    public static extern int CoCreateGuid(ref Guid guid);

    public string ActivePane
    {
        get
        {
            // Always an empty string; the setter creates the named pane if needed and activates
            // it.
            return string.Empty;
        }
        set
        {
            IVsOutputWindowPane pane = this.GetOutputPane(value);
            if (pane != null)
            {
                pane.Activate();
            }
        }
    }

    public JallaRel.DbTools.IWindow Window
    {
        get
        {
            return this.window;
        }
    }

    private bool IsBlockStart(string text)
    {
        // TrimStart with an empty array trims leading white space. A start line has six dashes and
        // then a space, so a seven-dash end line never counts as a start.
        return (text.TrimStart(new char[0]).IndexOf("------ ") == 0);
    }

    private bool IsBlockEnd(string text)
    {
        return (text.TrimStart(new char[0]).IndexOf("-------") == 0);
    }

    public void OutputErrorString(string paneName, string text, JallaRel.DbTools.IError error)
    {
        // The error object is not used; the text goes out like any other line.
        this.OutputString(paneName, text);
    }

    public void OutputString(string paneName, string text)
    {
        this.OutputString(paneName, text, true);
    }

    public void OutputString(string paneName, string text, bool activatePane)
    {
        IVsOutputWindowPane pane = this.GetOutputPane(paneName);
        if (pane != null)
        {
            string strMsg = "";
            // A timestamp needs ShowEventTime switched on and a pane that was not registered
            // without time.
            bool flag = !this.panesWithoutTime.Contains(paneName) && ((CodeFormattingOptions) ServiceManager.Options).ShowEventTime;
            if (flag)
            {
                // Example with timestamps on: "------ Build started" is outside a block, so it
                // gets the time header and opens a block. "Compiling" then gets no header.
                // "------- Done" gets none either and closes the block, so the next line gets a
                // header again.
                if (this.IsInBlock(paneName))
                {
                    this.SetInBlock(paneName, !this.IsBlockEnd(text));
                }
                else
                {
                    strMsg = strMsg + "\n- " + DateTime.Now.ToLongTimeString() + " -\n";
                    this.SetInBlock(paneName, this.IsBlockStart(text));
                }
            }
            else if (!this.IsInBlock(paneName))
            {
                // Block state is tracked even without timestamps, so it stays correct if
                // ShowEventTime is switched on between lines.
                this.SetInBlock(paneName, this.IsBlockStart(text));
            }
            else
            {
                this.SetInBlock(paneName, !this.IsBlockEnd(text));
            }
            strMsg = strMsg + text + "\n";
            pane.OutputStringThreadSafe(strMsg);
            if (activatePane)
            {
                pane.Activate();
            }
        }
    }

    public void AddPane(string paneName, string caption, int iconIndex, bool showTime)
    {
        // The first registration of a name wins while its caption is still pending; iconIndex is
        // not used.
        if (this.paneCaptions[paneName] == null)
        {
            this.paneCaptions.Add(paneName, caption);
            if (!showTime)
            {
                this.panesWithoutTime.Add(paneName);
            }
        }
    }

    public object GetPane(string paneName)
    {
        // Always null; panes are not handed out.
        return null;
    }

    public void Clear(string paneName)
    {
        IVsOutputWindowPane pane = this.GetOutputPane(paneName);
        if (pane != null)
        {
            pane.Clear();
        }
    }

    public void Unload()
    {
        if (this.panes != null)
        {
            // With panes null, GetOutputPane returns null, so later writes, clears and activations
            // are skipped without error.
            this.panes.Clear();
            this.panes = null;
        }
    }
}
