using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Borland.Studio.ToolsAPI;
using JallaRel.DbTools;

// Only the module creator (EmptySource, TextModuleCreator) is built: the Borland add-in's document window
// (Bds/BdsDocumentWindow) hands it to the IDE. The rest of the file repeats the older command-bar generation
// (CommandBarCollection2, CommandEntry), which stands on classes that stand nowhere.
#if GENERATOR_DOCUMENT_REPEATS
using DevExpress.XtraBars;
using DevExpress.Utils;
using DevExpress.LookAndFeel;

using JallaRel.Common;
using JallaRel.XUtils;
using JallaRel.XData;
using JallaRel.XEditors;
using JallaRel.XGrid;
using JallaRel.XPrinting;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Editors;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.TextEditor;
using JallaRel.DbTools.CommonRes;
#endif

/// <summary>
/// Empty source for a new text module: Source is null and Age is 0, so no initial content is
/// supplied.
/// </summary>
internal class EmptySource : SourceBase
{
	IDocument document;

	public EmptySource(IDocument document)
	{
		this.document = document;
	}

	#region SourceBase Members

	public string Source
	{
		get { return null; }
	}

	public long Age
	{
		get { return 0; }
	}
	#endregion
}

/// <summary>
/// Creator handed to the IDE for a plain text module: it is not existing and not unnamed, has no
/// form and no interface file, and only the source is shown.
/// </summary>
internal class TextModuleCreator : ICreatorBase, ISourceCreator
{
	IDocument document;
	string implFileName;

	public TextModuleCreator(IDocument document, string implFileName)
	{
		this.document = document;
		this.implFileName = implFileName;
	}

	public string CreatorType
	{
		get { return "Text"; }
	}

	public bool Existing
	{
		get { return false; }
	}

	public string FileSystem
	{
		// Uses the document service's file system ID, so the IDE reads the module through that
		// service.
		get { return ((DocumentService)ServiceManager.Documents).IDString; }
	}

	public void GetOwner(out DocumentModule moduleOwner)
	{
		moduleOwner = null;
	}

	public bool Unnamed
	{
		get { return false; }
	}

	public string AncestorName
	{
		get { return null; }
	}

	public string ImplFileName
	{
		get { return implFileName; }
	}

	public string IntfFileName
	{
		get { return null; }
	}

	public string FormName
	{
		get { return null; }
	}

	public bool MainForm
	{
		get { return false; }
	}

	public bool ShowForm
	{
		get { return false; }
	}

	public bool ShowSource
	{
		get { return true; }
	}

	public SourceBase NewFormFile(string formIdent, string ancestorIdent)
	{
		return null;
	}

	public SourceBase NewImplSource(string moduleIdent, string formIdent, string ancestorIdent)
	{
		return new EmptySource(document);
	}

	public SourceBase NewIntfSource(string moduleIdent, string formIdent, string ancestorIdent)
	{
		return null;
	}

	public void FormCreated(FormEditor FormEditor)
	{
	}
}


#if GENERATOR_DOCUMENT_REPEATS
/// <summary>
/// Base for command bar collections: owns the bar manager's context menu, the shortcut manager and
/// a low-level keyboard hook that is active only while a popup menu is showing.
/// </summary>
internal abstract class CommandBarCollection2 : CollectionBase, ICommandBarService
{
    #region Fields

    protected BarManager			ToolbarManager;
	protected PopupMenu				ContextMenu;

    protected IShortcutManager		Shortcuts;

    #endregion

    #region Fields (UI)
	
    protected UnsafeNativeMethods.Hook	KeyboardHook;

	ArrayList					    fChangedCommands = new ArrayList();

	#endregion
	
	#region Fields (control) 
	
    protected IntPtr			    moduleHandle = IntPtr.Zero;
    protected IntPtr			    hookHandle = IntPtr.Zero;

    protected EventHandler			CloseUpHandler;
	protected PopupMenu				ActivePopup;

	protected bool					PopupOpened;

	#endregion

	#region Constructors

    public CommandBarCollection2()
    {            
        // Needs the bar manager to be registered in Globals before construction, or the cast below
        // fails.
        ToolbarManager = (BarManager)ServiceManager.Globals[ConfigRes.BarManager];

        ToolTipController toolTipController = ToolbarManager.GetToolTipController();
        toolTipController.ToolTipType = ToolTipType.Standard;
        toolTipController.BeforeShow += new ToolTipControllerBeforeShowEventHandler(fBarItemLink_ShowToolTip);

		ContextMenu = new PopupMenu(this.ToolbarManager);
		ContextMenu.Popup += new EventHandler(OnPopupOpening);

        Shortcuts = new DefaultShortcutManager();

        // The delegate is kept in a field so it stays alive as long as the native hook may call
        // it.
        KeyboardHook = new UnsafeNativeMethods.Hook(KeyboardHookProc);

        string moduleName = System.Reflection.Assembly.GetExecutingAssembly().Location;
        IntPtr moduleNamePtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(moduleName);
        // Loads this assembly's own file to get a module handle for SetWindowsHookEx.
        moduleHandle = UnsafeNativeMethods.LoadLibraryW(moduleNamePtr);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(moduleNamePtr);

        CloseUpHandler = new EventHandler(Hide_Handler);

        // Static event, so every popup menu shown in the process reaches this instance.
        PopupMenu.Show += new EventHandler(OnShowPopupMenu);
    }

    #endregion

	 #region Properties

    public IShortcutManager ShortcutManager
    {
        get { return Shortcuts; }
    }

    #endregion

    #region Indexer
	
    public ICommandBar this[int index]
    {
        get { return (ICommandBar) InnerList[index]; }
    }

    public ICommandBar this[string name]
    {
        get
        {
            foreach (ICommandBar commandBar in InnerList)
            {
                if (commandBar.Name == name)
                    return commandBar;
            }
            return null;
        }
    }

	#endregion

	#region Methods

	#region public

	/// <summary>
	/// A null command means all commands are refreshed; otherwise only the controls mapped to this
	/// command are updated.
	/// </summary>
	public virtual void OnCommandStateChanged(ICommand command)
	{
		if (command == null)
		{
			UpdateCommands();
			return;
		}

		Hashtable controls = ((CommandEntry) command).Controls;
		foreach (object control in controls.Keys)
		{
			((ICommandBar)controls[control]).UpdateControlState(control, command);
		}
	}

    public virtual void Unload()
    {
        if (this.Shortcuts != null)
        {
            if (this.Shortcuts is IDisposable)
                ((IDisposable)this.Shortcuts).Dispose();
            this.Shortcuts = null;
        }
    }

    /// <summary>
    /// Walks only visible non-menu bars and collects each command once: the ObservedChange flag
    /// marks commands already collected, so a command on several bars is sent in one batch.
    /// </summary>
    public virtual void UpdateCommands()
	{
		// Returns without doing anything when the command service is not loaded yet.
		if (!ServiceManager.IsServiceLoaded(typeof(ICommandService)))
			return;

		fChangedCommands.Clear();
		for (int iBar = this.InnerList.Count - 1; iBar >= 0; iBar--)
		{
			ICommandBar bar = (ICommandBar) this.InnerList[iBar];
			if ((bar.Type != CommandBarType.Menu) && bar.Visible)
			{
				ICommandBarControlCollection controls = bar.Controls;
				for (int i = controls.Count - 1; i >= 0; i--)
				{
					CommandEntry cmd = (CommandEntry) controls[i].Command;
					if ((cmd != null) && ((cmd.GetState() & CommandFlags.ObservedChange) == 0))
					{
						fChangedCommands.Add(cmd);
						cmd.SetState(cmd.GetState() | CommandFlags.ObservedChange);
					}
				}
			}
		}

		ServiceManager.Commands.UpdateCommands(fChangedCommands);
	}

    /// <summary>
    /// Rebuilds the context menu from scratch on each call, so items from an earlier popup do not
    /// stay.
    /// </summary>
    public virtual void ShowDynamicPopup(Point position, IList items)
    {
        this.ContextMenu.ItemLinks.Clear();
        this.AddPopupItems(this.ContextMenu, null, items);

        this.ContextMenu.ShowPopup(position);
	}
	#endregion
	
	#region protected

	protected virtual void PopupMenuItem_Click(object sender, ItemClickEventArgs e)
	{
        try
        {
            // Unlocks the manager's selection state before the handler runs.
            e.Item.Manager.SelectionInfo.UnLockNullPressedChanging();

            ((ContextMenuItem)e.Item.Tag).PerformClick();
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, ex);
        }
	}

    /// <summary>
    /// Adds items recursively: an item with children becomes a submenu, and a leaf becomes a check
    /// item wired to the click handler. Null entries are skipped.
    /// </summary>
    void AddPopupItems(PopupMenu popupMenu, BarSubItem barItem, IList items)
	{
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ContextMenuItem item = (ContextMenuItem) items[i];
                if (item != null)
                {
                    BarItem newBarItem;

                    if (item.MenuItems.Count > 0)
                    {
                        newBarItem = new BarSubItem(popupMenu.Manager, item.Text);
                        (newBarItem as BarSubItem).Popup += new EventHandler(OnPopupOpening);
                    } else {
                        newBarItem = new BarCheckItem(popupMenu.Manager, item.Checked);
                        (newBarItem as BarCheckItem).Caption = item.Text;
                    }

                    newBarItem.Enabled = item.Enabled;

                    if (item.ImageIndex != -1)
                        newBarItem.Glyph = ServiceManager.ImageRepository.GetImage(item.ImageIndex);

                    // A zero shortcut means none, so no BarShortcut is created.
                    if ((int) item.Shortcut != 0)
                        newBarItem.ItemShortcut = new BarShortcut(item.Shortcut);

                    newBarItem.Tag = item;

                    if (barItem != null)
                        barItem.AddItem(newBarItem);
                    else
                        popupMenu.AddItem(newBarItem);

                    // Links[0] exists only after AddItem, which is why these lines come after
                    // adding.
                    newBarItem.Links[0].BeginGroup = item.BeginGroup;
                    newBarItem.Links[0].Visible = item.Visible;

                    if (item.MenuItems.Count > 0)
                    {
                        ContextMenuItem[] items2 = new ContextMenuItem[item.MenuItems.Count];
                        item.MenuItems.CopyTo(items2, 0);
                        this.AddPopupItems(popupMenu, newBarItem as BarSubItem, items2);
                    } else
                        newBarItem.ItemClick += new ItemClickEventHandler(PopupMenuItem_Click);
                }
            }
        }
	}

	/// <summary>
	/// Fills in shortcuts from the active scheme. The context table is checked before the global
	/// table, so context bindings win; without a scheme, shortcuts are cleared.
	/// </summary>
	protected void UpdateShortcuts(IList links)
	{
		if (links.Count == 0)
			return;

        IShortcutScheme activeScheme = ServiceManager.CommandBars.ShortcutManager.ActiveScheme;
        string contextName = ServiceManager.CommandBars.ShortcutManager.GetActiveContext().Name;

        IShortcutTable contextTable = null;
        if (contextName != "Global" && activeScheme != null)
            contextTable = activeScheme.ShortcutTables[contextName];

        IShortcutTable globalTable = activeScheme != null ? activeScheme.ShortcutTables["Global"] : null;

        IShortcutTableEntry shortcutEntry;

		foreach (BarItemLink link in links)
		{
            ICommandBarControl commandBarControl = null;

			// Tag may be a command, a command button entry or a bar control; for a bar control the
			// entry is stored on the control instead of on the item.
			ICommand command = link.Item.Tag as ICommand;
            if (command == null)
            {
                if (link.Item.Tag is CommandButtonEntry)
                {
                    command = ((CommandButtonEntry)link.Item.Tag).Command;
                } 
                else
                {
                    commandBarControl = link.Item.Tag as ICommandBarControl;
                    if (commandBarControl != null)
                        command = commandBarControl.Command;
                }
            }

			if (command != null)
			{
				shortcutEntry = null;
				if (contextTable != null)
					shortcutEntry = contextTable.FindEntry(command);
				if (shortcutEntry == null && globalTable != null)
					shortcutEntry = globalTable.FindEntry(command);

                if (commandBarControl == null)
                {
                    if (shortcutEntry != null)
                        link.Item.ItemShortcut = new BarShortcut((Keys)shortcutEntry.FirstKey, (Keys)shortcutEntry.SecondKey);
                    else
                        link.Item.ItemShortcut = null;
                }
                else
                {
                    commandBarControl.Shortcut = shortcutEntry;
                }
			}
		}

	}

    /// <summary>
    /// Same lookup order as UpdateShortcuts: the active context first, then "Global". Returns null
    /// for a null command.
    /// </summary>
    public static IShortcutTableEntry FindShortcutEntry(ICommand command)
    {
        if (command == null)
            return null;

        IShortcutManager shortcutManager = ServiceManager.CommandBars.ShortcutManager; 
        string contextName = shortcutManager.GetActiveContext().Name;

        IShortcutTable contextTable = null;
        if (contextName != "Global" && shortcutManager.ActiveScheme != null)
            contextTable = shortcutManager.ActiveScheme.ShortcutTables[contextName];

        IShortcutTableEntry shortcutEntry = null;
        if (contextTable != null)
            shortcutEntry = contextTable.FindEntry(command);

        if (shortcutEntry == null)
        {
            IShortcutScheme activeScheme = shortcutManager.ActiveScheme;
            if (activeScheme != null)
            {
                IShortcutTable globalTable = activeScheme.ShortcutTables["Global"];
                if (globalTable != null)
		            shortcutEntry = globalTable.FindEntry(command);
            }
        }

        return shortcutEntry;
	}

    /// <summary>
    /// Shortcuts are resolved when a popup opens, so they follow the context that is active at that
    /// moment.
    /// </summary>
    protected void OnPopupOpening(object sender, EventArgs e)
	{
        IList itemLinks = null;

        if (sender is PopupMenu)
            itemLinks = ((PopupMenu)sender).ItemLinks;
        else if (sender is PopupCommandBar)
            itemLinks = ((PopupCommandBar)sender).PopupMenu.ItemLinks;
        else if (sender is BarSubItem)
            itemLinks = ((BarSubItem)sender).ItemLinks;

        if (itemLinks != null)
            UpdateShortcuts(itemLinks);
	}
	
	void fBarItemLink_ShowToolTip(object sender, ToolTipControllerShowEventArgs e)
	{
        BarItemLink link = ToolbarManager.SelectionInfo.ToolTipLink;
        if (link == null)
			return;

		ICommandBarControl commandBarControl = link.Item.Tag as ICommandBarControl;
		if (commandBarControl != null && commandBarControl.Command != null)
		{
            ArrayList links = new ArrayList();
            links.Add(link);

			ServiceManager.Commands.UpdateCommand(commandBarControl.Command);
			// A tooltip is shown only for commands that have one; the command is updated first so
			// the text is current.
			e.Show = (commandBarControl.Command.ToolTip != null);

			if (e.Show)
			{
                UpdateShortcuts(links);
                e.ToolTip = link.DisplayHint;
			}		
		}
	}

    protected bool IsKeyDown(int vk)
    {
        int state = UnsafeNativeMethods.GetAsyncKeyState(vk);
        // The high bit of GetAsyncKeyState is set while the key is held down.
        return ((state & 0x8000) != 0);
    }

	private void Hide_Handler(object sender, EventArgs e)
	{
	    HidePopup();
	}

    protected virtual void SetupHooks()
    {
        // The hook is installed when a popup shows and removed in HidePopup, so it is never active
        // without a popup.
        hookHandle = UnsafeNativeMethods.SetWindowsHookEx(13 /* WH_KEYBOARD_LL */, KeyboardHook, (int)moduleHandle, 0);
    }

    protected virtual void HidePopup()
    {
        if (ActivePopup != null)
        {
            // Unsubscribes before hiding, so the CloseUp raised by HidePopup does not call back
            // into this method.
            ActivePopup.CloseUp -= CloseUpHandler;

            if (ActivePopup.Visible)
                ActivePopup.HidePopup();
            ActivePopup = null;
        }

        if (hookHandle != IntPtr.Zero)
        {
            UnsafeNativeMethods.UnhookWindowsHookEx(hookHandle);
            hookHandle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// While a popup is visible, keys are forwarded to it on the UI thread and then swallowed.
    /// Escape, Alt and F10 close the popup and are swallowed; Win and F1 close it and are passed
    /// on. Enter is forwarded and swallowed.
    /// </summary>
    private int KeyboardHookProc(int code, IntPtr wParam, IntPtr lParam)
    {
        if (code == 0)
        {
            if (ActivePopup != null && ActivePopup.Visible)
            {
                // lParam points to a low-level keyboard record: the virtual key at offset 0 and
                // the flags at offset 8; bit 0x80 set means key up.
                int vk = Marshal.ReadInt32(lParam, 0);
                UInt32 flags = (UInt32)Marshal.ReadInt32(lParam, 8);

                bool hidePopup = false;
                bool passIt = false;
                bool down     = ((flags & 0x80) == 0);

                switch ((Keys)vk)
                {
                    case Keys.Enter:
                        hidePopup = false;
                        passIt = false;
                        break;

                    case Keys.LWin:
                    case Keys.RWin:
                    case Keys.F1:
                        hidePopup = true;
                        passIt = true;
                        break;

                    case Keys.Escape:
                    case Keys.Menu:
                    case Keys.F10:

                    case Keys.LMenu:
                    case Keys.RMenu:
                        hidePopup = true;
                        passIt = false;
                        break;
                }

                if (!hidePopup)
                {
                    Control ghostWindow = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];

                    KeyHookCallback bridge = new KeyHookCallback(SendKeyboardKey);
                    // BeginInvoke queues the key to the UI thread, so the hook procedure returns
                    // at once.
                    ghostWindow.BeginInvoke(bridge, new object[] { (Keys) vk, down });
                }

                if (hidePopup)
                    HidePopup();

                // Returning nonzero stops the key from reaching other hooks and the target window.
                if (!passIt)
                    return -1;
            }
        }

        return UnsafeNativeMethods.CallNextHookEx(hookHandle, code, wParam, lParam);
    }

    protected delegate void KeyHookCallback(Keys key, bool down);

    /// <summary>
    /// Runs on the UI thread and checks again, because the popup may have closed since the key was
    /// queued.
    /// </summary>
    private void SendKeyboardKey(Keys key, bool down)
    {
        if (ActivePopup != null && ActivePopup.Visible)
        {
            KeyEventArgs args = new KeyEventArgs(key);

            if (down)
                ActivePopup.Manager.SelectionInfo.ActiveBarControl.ProcessKeyDown(args);
            else
                ActivePopup.Manager.SelectionInfo.ActiveBarControl.ProcessKeyUp(args); 
        }
    }

    protected virtual void OnShowPopupMenu(object sender, EventArgs e)
	{
        if (sender is PopupMenu)
        {
            // Records whether a mouse button was down when the popup opened.
            if (IsKeyDown(0x02) /* VK_RBUTTON */ || IsKeyDown(0x1) /* VK_LBUTTON */)
                PopupOpened = true;

            ActivePopup = sender as PopupMenu;
            ActivePopup.CloseUp += CloseUpHandler;

            SetupHooks();
        }
	}

    #endregion

	#endregion

    #region abstract methods

    public abstract ICommandBar Add(CommandBarType type, string name, string displayName);

    public abstract ICommandBar Add(CommandBarType type, string parentName, string name, string displayName, int position);

    public abstract ICommandBar Add(ICommand command, CommandBarType type, string parentName, int position);

    public abstract void Remove(ICommandBar commandBar);

    #endregion
}


/// <summary>
/// Command state: each setter changes ObservedChange to NeedsUpdate only when the value really
/// changes, so UpdateCommands picks the command up again.
/// </summary>
internal class CommandEntry : ICommand
{
	bool			    fChecked;
	bool			    fEnabled;
	bool			    fIsVisible;
	bool			    fInitialEnabled;
	bool			    fInitialVisible;
    int				    fImageId = -1;
	string			    fName, fText, fToolTip;
    string			    fGroup, fCategory;
    CommandFlags        fState;

	/// <summary>
	/// Maps each control to the bar that owns it; AddControl throws if the same control is added
	/// twice.
	/// </summary>
	protected Hashtable ControlMap = new Hashtable(); 

	public CommandEntry(string name, string group, string category, string text, string toolTip, int imageId, bool isVisible, bool enabled)
	{
		fName = name;

        fGroup = group;
        fCategory = category;
        
        fText = text;
        fToolTip = toolTip;

		fImageId = imageId;

		fInitialVisible = isVisible;
		fInitialEnabled = enabled;

		fIsVisible = isVisible;
		fEnabled = enabled;
	}

	public Hashtable Controls
	{
		get {return ControlMap;}
	}

	public bool InitialVisible()
	{
		return fInitialVisible;
	}

	public bool InitialEnabled()
	{
		return fInitialEnabled;
	}

	public CommandFlags GetState()
	{
		return fState;
	}

	public void SetState(CommandFlags value)
	{
		fState = value;
	}

    #region Methods

    public virtual void OnRemove()
    {
        foreach (object control in ControlMap.Keys)
        {
            ((ICommandBar)ControlMap[control]).RemoveControl(control);
        }
    }

	public void AddControl(ICommandBar bar, object item)
    {
        ControlMap.Add(item, bar);
    }

	public void RemoveControl2(object item)
	{
		ControlMap.Remove(item);
    }

    public override string ToString()
    {
        return this.Category + "." + this.Name;
    }

    #endregion

    #region ICommand Members

    public string Category
	{
        get { return fCategory; }
	}

	public bool Checked
	{
		get {return fChecked;}
		set 
		{
			if (fChecked != value)
			{
				fChecked = value;

                if (fState == CommandFlags.ObservedChange)
                    fState = CommandFlags.NeedsUpdate;
			}
		}
	}

	public bool Enabled
	{
		get {return fEnabled;}
		set
		{
			if (fEnabled != value)
			{
				fEnabled = value;
				if (!fEnabled)
				{
					// Disabling a command also unchecks it.
					fChecked = false;
				}

				if (fState == CommandFlags.ObservedChange)
				    fState = CommandFlags.NeedsUpdate;
			}
		}
	}

    public string Group
	{
        get { return fGroup; }
	}

	public int ImageId
	{
		get {return fImageId;}
	}

	public string Name
	{
		get { return fName; }
	}

	public string Text
	{
		get { return fText; }
		set
		{
			if (fText != value)
			{
				fText = value;

                if (fState == CommandFlags.ObservedChange)
                    fState = CommandFlags.NeedsUpdate;
			}
		}
	}

	public string ToolTip
	{
		get 
		{
			// An empty tooltip falls back to the text without '&', e.g. "&Open" gives "Open"; a
			// null tooltip stays null, so no tooltip is shown.
			if (fToolTip != null && fToolTip.Equals(string.Empty))
			{
                // return the text of the command without the accelerators
				return fText.Replace("&", "");
			}
			return fToolTip;
		}
		set
		{
			if (fToolTip != value)
			{
				fToolTip = value;

                if (fState == CommandFlags.ObservedChange)
                    fState = CommandFlags.NeedsUpdate;
            }
		}
	}

	public bool Visible
	{
		get { return fIsVisible; }
		set
		{
			if (fIsVisible != value)
			{
				fIsVisible = value;
                
                if (fState == CommandFlags.ObservedChange)
                    fState = CommandFlags.NeedsUpdate;
            }
		}
	}

    #endregion
}
#endif
