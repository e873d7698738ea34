/*
 * Wraps a Visual Studio tool window frame behind IToolWindow and caches its mode, captions and
 * visibility. The frame is found lazily: EnsureFrame scans the shell's tool window frames for one
 * whose persistence slot GUID equals the tool id, and when asked to show, has the shell
 * force-create it. Getters call RefreshInfo to reread the frame before answering. Setters write a
 * new frame mode or caption to the frame and then reread it, so the cached fields end up matching
 * what the frame reports. The hosted control is either passed in or created on first access
 * through a callback.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

/// <summary>
/// This class host all properties and methods of tool window at one place and suppor Visual Studio Tool Window (It's Visual Studio Host)!
/// </summary>
public partial class VsToolWindow : IToolWindow
{
    /// <summary>
    /// Values mirror the frame mode property read under FrameModePropertyId; RefreshInfo unboxes
    /// that property straight into this enum.
    /// </summary>
    internal enum ToolWindowState
    {
        Docked = 0,
        FloatingLinked = 1,
        Hidden = 2,
        FloatingUnlinked = 3,
        AutoHidden = 4
    }

    /// <summary>
    /// Internal so VsWindowCollection can read a frame's mode with the same id.
    /// </summary>
    internal const int FrameModePropertyId = -3008;
    private const int OwnerCaptionPropertyId = -3012;
    private const int CaptionPropertyId = -3004;
    private const int PersistenceSlotPropertyId = -5000;
    private const uint FrameCloseOptions = 0x10200;

    private string caption;
    private string fullCaption;
    private string toolId;
    private bool isVisible;
    /// <summary>
    /// Starting flags until a frame is attached; RefreshInfo overwrites them once a frame reports
    /// its mode.
    /// </summary>
    private bool isFloating = true;
    private bool isLinkable = true;
    private bool autoHides;
    /// <summary>
    /// Object bound to the frame through WindowFrameBinder; an IVsWindowFrame passed as the item
    /// also becomes this window's frame.
    /// </summary>
    private object item;
    private Control hostedControl;
    private ToolWindowState toolState;
    private DbToolsPackage hostPackage;
    private IVsWindowFrame windowFrame;
    /// <summary>
    /// Called from the HostedControl getter while no control exists yet.
    /// </summary>
    private ControlCreatorCallback controlCreator;

    public VsToolWindow(DbToolsPackage package, Control hostedControl, ControlCreatorCallback controlCreatorCallback, string caption, System.Drawing.Image icon, string guid)
    {
        if (null == package)
        {
            throw new ArgumentNullException("Can not initialize VsToolWindow via constructor with Null Package passing!");
        }
        hostPackage = package;
        // No frame exists yet, so SetCaption only stores the text and its RefreshInfo returns at
        // once.
        SetCaption(caption);
        SetShortCaption(caption);
        toolId = guid;
        this.hostedControl = hostedControl;
        controlCreator = controlCreatorCallback;
        // A passed control is set to fill its frame; a created one gets the same treatment in the
        // HostedControl getter.
        if (this.hostedControl != null)
        {
            this.hostedControl.Dock = DockStyle.Fill;
        }
        // With neither a control nor a creator, only an already existing frame with this GUID is
        // attached; nothing is created or shown. new Guid throws if the id is null or not a GUID
        // string.
        if (null == hostedControl && null == controlCreatorCallback)
        {
            EnsureFrame(false);
        }
    }

    internal bool IsHidden
    {
        get
        {
            // Rereads the frame first; with no frame, the last cached state is used.
            RefreshInfo();
            return toolState == ToolWindowState.Hidden;
        }
    }

    public void Dispose()
    {
        // The frame is closed, but the field keeps its reference.
        if (null != windowFrame)
        {
            windowFrame.CloseFrame(FrameCloseOptions);
        }
    }

    /// <summary>
    /// This method return target instance of DbToolsPackage object, which host Tool Window!
    /// </summary>
    public DbToolsPackage Package
    {
        get
        {
            return hostPackage;
        }
    }

    public IVsWindowFrame Frame
    {
        get
        {
            return windowFrame;
        }
    }

    /// <summary>
    /// This method attach to target Window Frame of tool control!
    /// </summary>
    public void AttachFrame(IVsWindowFrame frame)
    {
        // Cached state is reread from the new frame before the current item is bound to it.
        windowFrame = frame;
        RefreshInfo();
        WindowFrameBinder.Bind(windowFrame, item);
    }

    /// <summary>
    /// This method locate Guid (if not empty) to Window Frame using UiShell and Vs Service Provider
    /// </summary>
    /// <param name="bShow">Flag to force showing Window Frame, after it is located</param>
    /// <returns>HRESULT status code!</returns>
    private int EnsureFrame(bool bShow)
    {
        // Once a frame is attached, it returns 0 without checking it again.
        if (null == windowFrame)
        {
            Guid toolguid = new Guid(toolId);
            IVsUIShell pVsUiShell = hostPackage.GetService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;
            IEnumWindowFrames ppenum;
            // Walks the shell's tool window frames one at a time; at the end Next reports no
            // fetched frame, which ends the loop.
            pVsUiShell.GetToolWindowEnum(out ppenum);
            ppenum.Reset();
            uint pceltFetched;
            IVsWindowFrame[] rgelt = new IVsWindowFrame[1];
            Guid guidVal;
            ppenum.Next(1, rgelt, out pceltFetched);
            while (pceltFetched == 1)
            {
                // The persistence slot GUID identifies which tool window a frame belongs to; the
                // first match is attached.
                rgelt[0].GetGuidProperty(PersistenceSlotPropertyId, out guidVal);
                if (guidVal == toolguid)
                {
                    AttachFrame(rgelt[0]);
                    break;
                }
                ppenum.Next(1, rgelt, out pceltFetched);
            }

            if (null == Frame)
            {
                // Whatever FindToolWindow returns with FTW_fForceCreate is passed to AttachFrame,
                // and the null check below turns an empty result into E_FAIL.
                if (bShow)
                {
                    pVsUiShell.FindToolWindow(
                        (uint)__VSFINDTOOLWIN.FTW_fForceCreate,
                        ref toolguid,
                        out rgelt[0]);
                    AttachFrame(rgelt[0]);
                }
                if (null == Frame)
                    return VSConstants.E_FAIL;
            }
        }

        // 0 is S_OK; callers in this file ignore the result and test windowFrame instead.
        return 0;
    }

    /// <summary>
    /// This method check Visibillity, Dockable and DockStyle of Window Frame - Tool Window!
    /// </summary>
    private void RefreshInfo()
    {
        // Without a frame, every cached field keeps its value, including one a setter has just
        // changed.
        if (null == windowFrame)
        {
            return;
        }
        int hr;
        object var;

        // A failed GetProperty leaves the previous mode and flags untouched. Example: mode 1
        // unboxes to FloatingLinked, giving isFloating true, isLinkable true and autoHides false.
        hr = windowFrame.GetProperty(FrameModePropertyId, out var);
        if (hr == VSConstants.S_OK)
        {
            toolState = (ToolWindowState)var;
            switch (toolState)
            {
                case ToolWindowState.Docked:
                    isFloating = false;
                    isLinkable = false;
                    autoHides = false;
                    break;
                case ToolWindowState.Hidden:
                    isFloating = false;
                    autoHides = false;
                    isLinkable = false;
                    break;
                case ToolWindowState.FloatingLinked:
                    isFloating = true;
                    autoHides = false;
                    isLinkable = true;
                    break;
                case ToolWindowState.FloatingUnlinked:
                    isFloating = true;
                    autoHides = false;
                    isLinkable = false;
                    break;
                case ToolWindowState.AutoHidden:
                    autoHides = true;
                    isFloating = false;
                    isLinkable = true;
                    break;
            }
        }

        // OwnerCaptionPropertyId feeds Caption, and CaptionPropertyId feeds FullCaption.
        hr = windowFrame.GetProperty(OwnerCaptionPropertyId, out var);
        if (hr == VSConstants.S_OK)
        {
            caption = (string)var;
        }

        hr = windowFrame.GetProperty(CaptionPropertyId, out var);
        if (hr == VSConstants.S_OK)
        {
            fullCaption = (string)var;
        }

        // Visibility comes from the native window only once the control's handle exists; before
        // that the window counts as visible.
        if (hostedControl != null && hostedControl.Created)
        {
            isVisible = NativeMethods.IsWindowVisible(hostedControl.Handle) != 0;
        }
        else
        {
            isVisible = true;
        }
    }

    public void Activate()
    {
        // Showing may create the frame; if EnsureFrame still finds none, nothing is shown.
        if (null == windowFrame)
        {
            EnsureFrame(true);
        }
        if (null != windowFrame)
        {
            windowFrame.Show();
        }
    }

    /// <summary>
    /// Same frame lookup as Activate, but the frame is shown without taking focus.
    /// </summary>
    public void ShowNoActivate()
    {
        if (null == windowFrame)
        {
            EnsureFrame(true);
        }
        if (null != windowFrame)
        {
            windowFrame.ShowNoActivate();
        }
    }

    public void Close()
    {
        // Hides the frame without closing it, so Activate can show it again; without a frame
        // nothing happens.
        if (null != windowFrame)
        {
            windowFrame.Hide();
        }
    }

    public string Caption
    {
        get
        {
            RefreshInfo();
            return caption;
        }
    }

    public void SetCaption(string value)
    {
        // The text is written to the frame and then read back by RefreshInfo, so the cached
        // caption becomes whatever the frame reports.
        if (value != caption)
        {
            caption = value;
            if (null != windowFrame)
            {
                windowFrame.SetProperty(OwnerCaptionPropertyId, caption);
            }
            RefreshInfo();
        }
    }

    string IToolWindow.FullCaption
    {
        get
        {
            RefreshInfo();
            return fullCaption;
        }
        set
        {
            // Same write-then-reread pattern as SetCaption, through CaptionPropertyId.
            if (value != fullCaption)
            {
                fullCaption = value;
                if (null != windowFrame)
                {
                    windowFrame.SetProperty(CaptionPropertyId, fullCaption);
                }
                RefreshInfo();
            }
        }
    }

    public bool IsVisible
    {
        get
        {
            RefreshInfo();
            return isVisible;
        }
    }

    public void SetVisible(bool value)
    {
        // Compares against the cached flag without refreshing it first; the RefreshInfo afterwards
        // replaces the requested value with the frame's actual state.
        if (isVisible != value)
        {
            isVisible = value;
            if (isVisible)
            {
                Activate();
            }
            else
            {
                Close();
            }
            RefreshInfo();
        }
    }

    public object Item
    {
        get
        {
            return item;
        }
    }

    public void SetItem(object value)
    {
        // Reference comparison, so setting the same object again does nothing. A frame passed as
        // the item becomes this window's frame, and AttachFrame already binds it.
        if (value != item)
        {
            item = value;
            if (value is IVsWindowFrame)
            {
                AttachFrame(value as IVsWindowFrame);
                return;
            }
            // Otherwise an existing frame is looked up without creating one, and the item is bound
            // to whatever windowFrame holds, which can be null.
            EnsureFrame(false);
            WindowFrameBinder.Bind(windowFrame, item);
        }
    }

    bool IToolWindow.AutoHides
    {
        get
        {
            RefreshInfo();
            return autoHides;
        }
        set
        {
            // The field is set first, so with no frame the new value simply stays cached; with a
            // frame it is overwritten by the rereads.
            if (value != autoHides)
            {
                autoHides = value;
                if (null != windowFrame)
                {
                    RefreshInfo();
                    // Only Docked switches to AutoHidden, and only AutoHidden switches back to
                    // Docked; floating or hidden frames stay as they are.
                    if (value)
                    {
                        if (toolState == ToolWindowState.Docked)
                        {
                            windowFrame.SetProperty(FrameModePropertyId, (int)ToolWindowState.AutoHidden);
                        }
                    }
                    else
                    {
                        if (toolState == ToolWindowState.AutoHidden)
                        {
                            windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.Docked);
                        }
                    }
                    RefreshInfo();
                }
            }
        }
    }

    string IToolWindow.Id
    {
        get
        {
            return toolId;
        }
    }

    bool IToolWindow.IsFloating
    {
        get
        {
            RefreshInfo();
            return isFloating;
        }
        set
        {
            if (value != isFloating)
            {
                isFloating = value;
                if (null != windowFrame)
                {
                    RefreshInfo();
                    // Docked, Hidden and either floating mode become FloatingLinked or
                    // FloatingUnlinked, depending on isLinkable as just reread. Example: a Docked
                    // frame rereads isLinkable false, so it becomes FloatingUnlinked. AutoHidden
                    // frames are not moved.
                    if (value)
                    {
                        if (toolState == ToolWindowState.Docked || 
                            toolState == ToolWindowState.Hidden ||
                            toolState == ToolWindowState.FloatingLinked ||
                            toolState == ToolWindowState.FloatingUnlinked)
                        {
                            if (isLinkable)
                                windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.FloatingLinked);
                            else
                                windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.FloatingUnlinked);
                        }
                    }
                    else
                    {
                        // Only a floating frame is docked; other modes stay.
                        if (toolState == ToolWindowState.FloatingLinked ||
                            toolState == ToolWindowState.FloatingUnlinked)
                        {
                            windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.Docked);
                        }
                    }
                    RefreshInfo();
                }
            }
        }
    }

    bool IToolWindow.Linkable
    {
        get
        {
            RefreshInfo();
            return isLinkable;
        }
        set
        {
            if (value != isLinkable)
            {
                isLinkable = value;
                if (null != windowFrame)
                {
                    RefreshInfo();
                    // Setting it true docks any Hidden or floating frame; setting it false moves
                    // Docked, Hidden and FloatingLinked frames to FloatingUnlinked.
                    if (value)
                    {
                        if (toolState == ToolWindowState.Hidden ||
                            toolState == ToolWindowState.FloatingLinked ||
                            toolState == ToolWindowState.FloatingUnlinked)
                        {
                            windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.Docked);
                        }
                    }
                    else
                    {
                        if (toolState == ToolWindowState.Docked ||
                            toolState == ToolWindowState.Hidden ||
                            toolState == ToolWindowState.FloatingLinked)
                        {
                            windowFrame.SetProperty(FrameModePropertyId, ToolWindowState.FloatingUnlinked);
                        }
                    }
                    RefreshInfo();
                }
            }
        }
    }

    Control IToolWindow.HostedControl 
    {
        get 
        {
            // The control is created on first access and kept, so the callback runs only until it
            // has produced a control.
            if (hostedControl == null && controlCreator != null)
            {
                hostedControl = controlCreator();
                hostedControl.Dock = DockStyle.Fill;
            }
            return hostedControl; 
        } 
    }

    bool IToolWindow.IsControlCreated
    {
        get 
        {
            // True only when a control exists and its window handle has been created.
            return hostedControl != null && hostedControl.Created; 
        }
    }
}
