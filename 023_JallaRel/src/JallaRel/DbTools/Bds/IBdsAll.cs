using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Bds
{
  /// <summary>
  /// A tool window docked in the IDE that hosts a Windows Forms control.
  /// </summary>
  [
  Guid("A0106024-DA57-4041-A27B-0AEC4E5440D9"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsDockableWindow
  {
    string Caption { get; set; }
    bool Visible { get; set; }
    bool AutoHides { get; set; }
    bool IsFloating { get; set; }
    bool IsActive { get; }

    /// <summary>
    /// Close and Activate notifications for this window are delivered through the given events
    /// sink.
    /// </summary>
    void RegisterEvents(IBdsWindowEvents bdsWindowEvents);

    /// <summary>
    /// The image is passed as a raw native handle.
    /// </summary>
    void SetIcon(IntPtr imageHandle);
    void HostControl(IWin32Window control);

    void Activate();
    void Close();
  }

  /// <summary>
  /// A document window in the IDE that hosts a Windows Forms control, with a modified flag and a
  /// stay-on-top setting.
  /// </summary>
  [
  Guid("1AF2ED26-43BF-4363-A7F1-7FC0358271B2"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)
  ]
  public interface IBdsDocumentWindow
  {
    bool Visible { get; set; }
    bool Modified { get; set; }
    bool StayOnTop { get; set; }

    void RegisterEvents(IBdsWindowEvents bdsWindowEvents);

    void HostControl(IWin32Window control);
    /// <summary>
    /// ReHostControl takes no control, so it works on the control already given to HostControl.
    /// </summary>
    void ReHostControl();

    void Activate();
    void Close();

    void DoResize();
  }

  [
  Guid("6385956D-6E2B-44AA-8195-4A360494C970"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)
  ]
  public interface IBdsHelpService
  {
    void ShowHelpByKeyword(string keyword);
    void ShowHelpByURL(string URL);
  }
  
  /// <summary>
  /// Represents the Borland Developer Studio Menu Bar service.
  /// </summary>
  [
Guid("E8CCAFB7-156E-4d11-A71B-814C9F82947A"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsMenuBarService
  {
    /// <summary>
    /// Removes a menu item from the Borland Developer Studio main menu.
    /// </summary>
    /// <param name="fullName">The full name of the menu item to remove. The full name must include the menu name, such as ` &quot;MainMenu1.File.Exit&quot; `.</param>
    void RemoveMenuItem(string fullName);

    /// <summary>
    /// Gets the menu item indicated by the full name.
    /// </summary>
    /// <param name="fullName">The full name of the menu item. The full name must include the menu name, such as ` &quot;MainMenu1.File.Exit&quot; `.</param>
    /// <returns>An Object representing the menu item.</returns>
    /// <remarks>The menu item returned through an IBdsMenuItem interface which must be released when your code no longer needs it.</remarks>
    IBdsMenuItem GetMenuItem(string fullName);

    /// <summary>
    /// Adds a menu item to the Borland Developer Studio main menu.
    /// </summary>
    /// <param name="referenceItemFullName">The full name of the reference menu item. 
    /// The full name must include the menu name, such as ` &quot;MainMenu1.File.Exit&quot; `. </param>
    /// <param name="itemLocation">Location for the new item relative to the reference item.</param>
    /// <param name="newName">The name of the new menu item.</param>
    /// <param name="newText">The text for the new menu item.</param>
    /// <param name="bitmapHandle">Handle of the bitmap to use for the menu item icon.</param>
    /// <returns>An object representing the new menu item. </returns>
    /// <remarks>The IBdsMenuItem must be released when your code no longer needs it.</remarks>
    IBdsMenuItem AddMenuItem(string referenceItemFullName,
      int itemLocation, string newName,
      string newText, IntPtr bitmapHandle);

    /// <summary>
    /// Inserts a menu item into a menu.
    /// </summary>
    /// <param name="parentItemFullName">Parent menu item to contain the  new menu item.</param>
    /// <param name="index">Insert position in the parent menu item's list of children.</param>
    /// <param name="newName">The name of the new menu item.</param>
    /// <param name="newText">The text for the new menu item.</param>
    /// <param name="bitmapHandle">Handle of the bitmap to use for the menu item icon.</param>
    /// <returns>An object representing the new menu item. </returns>
    /// <remarks>The IBdsMenuItem must be released when your code no longer needs it.</remarks>
    IBdsMenuItem InsertMenuItem(string parentItemFullName, int index,
      string newName, string newText, IntPtr bitmapHandle);

    /// <summary>
    /// Gets the first item in the menu.
    /// </summary>
    /// <returns>An object representing the menu item.</returns>
    /// <remarks>The IBdsMenuItem must be released when your code no longer needs it.</remarks>
    IBdsMenuItem GetFirstMenuItem();
  }

  /// <summary>
  /// A main menu item reached through IBdsMenuBarService, with links to its parent, sibling and
  /// child items.
  /// </summary>
  [
  Guid("DBC8B252-9572-49b1-8DCB-456CFC3C1DCD"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsMenuItem
  {
    bool BeginGroup { get; set; }
    string Caption { get; set; }
    bool Checked { get; set; }
    int ChildCount { get; }
    bool Enabled { get; set; }
    string Name { get; }
    IBdsMenuItem NextMenuItem { get; }
    IBdsMenuItem ParentMenuItem { get; }
    IBdsMenuItem PrevMenuItem { get; }
    int Shortcut { get; set; }
    bool Visible { get; set; }

    /// <summary>
    /// Menu items report their events through the same events interface as toolbar controls.
    /// </summary>
    void RegisterEvents(IBdsToolBarControlEvents bdsToolBarControlEvents);
    IBdsMenuItem ChildMenuItem(int index);
  }

  /// <summary>
  /// The entry point to the IDE services, passed to StartInitialize.
  /// </summary>
  [
  Guid("AB49F930-BA93-49F9-B86C-AF9D7AB4A8E2"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsServices
  {
    IBdsWindowsService BdsWindowsService { get; }
    IBdsToolBarService BdsToolBarService { get; }
    IBdsHelpService BdsHelpService { get; }
    IBdsMenuBarService BdsMenuBarService { get; }

    bool IsComponentRegistered(string componentName);

    /// <summary>
    /// Services without a typed property here are looked up by GUID, which is passed by reference
    /// as COM expects.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    object GetService(ref Guid sid);

    /// <summary>Whether the key is bound to one of the IDE's own shortcuts (the add-in's Connect asks it).</summary>
    bool IsShortcut(Keys key);
  }

  [
  Guid("C9758D40-3B10-4338-9B52-7822FF353577"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBar
  {
    string Name { get; set; }
    string Caption { get; set; }
    bool Visible { get; set; }

    int ControlCount { get; }

    void AddSeparator();
    /// <summary>
    /// The control kind is given as a plain integer.
    /// </summary>
    IBdsToolBarControl AddControl(int type);

    void RemoveControl(IBdsToolBarControl bdsToolBarControl);
    void Clear();
  }

  /// <summary>
  /// A toolbar button that can be held down and can show an image.
  /// </summary>
  [
  Guid("ECC87463-A2BE-4D60-B747-C83BCE98616B"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBarButton : IBdsToolBarControl
  {
    bool Down { get; set; }
    /// <summary>
    /// The image is passed as a raw native handle.
    /// </summary>
    void SetImage(IntPtr imageHandle);
  }

  [
  Guid("5DAE9182-47EB-486E-99E1-F27E7F780011"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBarComboBox : IBdsToolBarControl
  {
    bool CaptionVisible { get; set; }
    string Text { get; set; }
    int Width { get; set; }

    int ItemCount { get; }
    /// <summary>
    /// The selected item is an index into the combo box item list.
    /// </summary>
    int SelectedItem { get; set; }

    string GetItem(int index);
    void SetItem(int index, string newItem);
    int AddItem(string item);
    void RemoveItem(int index);
    void ClearItems();
  }

  [
  Guid("B4F06B0E-2707-4B91-9CC9-C1AF8CEA12CF"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBarControl
  {
    string Caption { get; set; }
    bool Enabled { get; set; }
    bool Visible { get; set; }
    string Name { get; set; }
    string ToolTip { get; set; }
    int ShortCut { get; set; }

    void RegisterEvents(IBdsToolBarControlEvents bdsToolBarControlEvents);
  }

  /// <summary>
  /// Callbacks for toolbar controls and menu items when they are executed, changed or asked to
  /// update their state.
  /// </summary>
  [
  Guid("FFF45488-2117-4933-BE66-66CE5C4BC7FF"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBarControlEvents
  {
    void OnExecute();
    void OnChange();
    void OnUpdate();
  }

  [
  Guid("904F1EFE-D8D6-4C1C-B90F-EAF41EC67133"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)
  ]
  public interface IBdsToolBarService
  {
    IBdsToolBar FindToolBar(string name);
    IBdsToolBar AddToolBar(string name, string title);
    void RemoveToolBar(IBdsToolBar bdsToolBar);
    void Clear();

    /// <summary>
    /// Restores the saved positions of the toolbars.
    /// </summary>
    void LoadToolBarsPositions();
  }

  [
  Guid("3E187226-54E3-47CE-A085-09DD43744F1A"),
  InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
  ComVisible(true)]
  public interface IBdsWindowEvents
  {
    void OnClose();
    void OnActivate();
  }
}
