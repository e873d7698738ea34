/*
 * Presents the IDE's message view as a tool window with fixed property values: captions come from
 * the error list resource string, the id comes from ConfigRes, and every setter discards its
 * value. It hosts no control of its own, so IsControlCreated is false and HostedControl is null.
 * Activate asks IOTAMessageService to show the message view, and ShowNoActivate does the same but
 * gives keyboard focus back to whatever held it before.
 */
using System;
using JallaRel;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

internal class MessageToolWindow : IToolWindow
{
    public MessageToolWindow()
    {
    }

    public void Dispose()
    {
    }

    public string Caption
    {
        get { return ResourceStrings.ErrorListWindow; }
        set { }
    }

    public bool Visible
    {
        get { return true; }
        set { }          
    }

    public WindowVisibility DefaultVisibility
    {
        // Always reported as Active, whatever is assigned.
        get { return WindowVisibility.Active; }
        set { }
    }

    public object SelectedObject
    {
        get { return null; }
        set { }
    }

    public string HelpContext
    {
        get { return null; }
        set { }
    }

    public bool AutoHides
    {
        get { return false; }
        set { }
    }

    public string FullCaption
    {
        get { return ResourceStrings.ErrorListWindow; }
        set { }
    }

    public string Id
    {
        get { return ConfigRes.ErrorListWindowId; }
    }

    public bool IsControlCreated
    {
        get { return false; }
    }

    public bool IsFloating
    {
        get { return false; }
        set { }
    }

    public System.Windows.Forms.Control HostedControl
    {
        get { return null; }
    }

    public bool Linkable
    {
        get{return true;}
        set{}
    }

    public void Activate()
    {
        ((IOTAMessageService)BorlandIDE.GetService(typeof(IOTAMessageService))).ShowMessageView(null);
    }

    public void ShowNoActivate()
    {
        IntPtr oldFocus = UnsafeNativeMethods.GetFocus();
        Activate();
        UnsafeNativeMethods.SetFocus(oldFocus);
    }

    public void Close()
    {
    }
}
