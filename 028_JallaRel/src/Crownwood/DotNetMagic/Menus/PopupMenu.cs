/*
 * Shows a menu as a borderless native popup window and runs its own modal message loop until an
 * item is chosen or the menu is dismissed. TrackPopup, or TrackFromControl when called from a
 * MenuControl, stores the anchor points and then calls InternalTrackPopup. InternalTrackPopup
 * builds the window through CreateAndShowWindow, which sizes items in GenerateDrawPositions and
 * places the window with CorrectPositionForScreen. The loop then routes mouse and key input to the
 * selection, submenu and expansion helpers. Submenus are further PopupMenu instances opened
 * through a posted message, each running a nested loop linked back by _parentMenu.
 */
namespace Crownwood.DotNetMagic.Menus;

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Derives from NativeWindow, so the window is created from hand-built CreateParams and its
/// messages arrive in WndProc without a Control. One instance can be tracked many times:
/// InternalTrackPopup resets the per-track state, ReleaseResources(false) drops the brushes and
/// theme after each track, and EnsureResources rebuilds them before the next one.
/// </summary>
[DefaultProperty("MenuCommands")]
[ToolboxItem(false)]
public class PopupMenu : NativeWindow, IDisposable {
    /// <summary>
    /// Layout numbers for each style: the row is (int)_style and every column feeds one spacing. By
    /// their use, columns 0 and 2 are the top and bottom margins, 1 and 3 the left and right
    /// margins, 4 and 6 pad the image vertically, 5 and 7 horizontally, 8 to 12 are the text and
    /// arrow gaps that PaintItem subtracts, 13 is a separator's height, 14 a column break's width,
    /// 15 the gap before shortcut text, 16 and 17 the shadow band at right and bottom, and 18 to 20
    /// the title strip padding.
    /// </summary>
    private static readonly int[,] _metrics = new int[, ]{
        {
            2,
            1,
            0,
            1,
            2,
            3,
            3,
            5,
            4,
            4,
            2,
            6,
            5,
            5,
            1,
            10,
            4,
            4,
            2,
            2,
            0,
            0
        },
        {
            1,
            0,
            1,
            2,
            2,
            1,
            3,
            4,
            3,
            3,
            2,
            8,
            5,
            5,
            5,
            10,
            0,
            0,
            2,
            2,
            2,
            5
        },
        {
            2,
            1,
            0,
            1,
            2,
            3,
            3,
            5,
            4,
            4,
            2,
            6,
            5,
            5,
            1,
            10,
            4,
            4,
            2,
            2,
            0,
            0
        },
        {
            2,
            1,
            0,
            1,
            2,
            3,
            3,
            5,
            4,
            4,
            2,
            6,
            5,
            5,
            1,
            10,
            4,
            4,
            2,
            2,
            0,
            0
        }
    };
    /// <summary>
    /// Milliseconds the timer waits after the highlight moves before OnTimerExpire opens, or
    /// closes, a submenu; it is also the timer's starting interval.
    /// </summary>
    private static int _selectionDelay = 400;
    /// <summary>
    /// Longer wait used instead when the mouse lands on an item whose m() is true, so
    /// ExpandInfrequent fires only after the pointer rests there for this long.
    /// </summary>
    private static int _expansionDelay = 1100;
    /// <summary>
    /// Image cell size, matching the 16 by 16 cells the static constructor cuts from the image
    /// strip; it feeds the strip width, row height and image centring.
    /// </summary>
    private static int _imageWidth = 16;
    private static int _imageHeight = 16;
    /// <summary>
    /// Edge length of the gradient corner pieces and of the cached corner bitmap in the shadow
    /// painters; a shadow run shorter than this gets no corner piece.
    /// </summary>
    private static int _shadowLength = 4;
    /// <summary>
    /// Number of alpha steps FadeIn takes from transparent to opaque.
    /// </summary>
    private static int _blendSteps = 6;
    /// <summary>
    /// Bitmap shared by all menus; GetShadowCache rebuilds it only when a different size is asked
    /// for, and the two fields below record the size it holds.
    /// </summary>
    private static Bitmap _shadowCache = null;
    private static int _shadowCacheWidth = 0;
    private static int _shadowCacheHeight = 0;
    /// <summary>
    /// Counter shared by all instances; each constructor takes the current value as its _instanceId
    /// and moves it on by one.
    /// </summary>
    private static int _nextInstanceId = 0;
    /// <summary>
    /// Stock image strip and layered-window support flag, both set once in the static constructor
    /// and shared by all menus.
    /// </summary>
    private static ImageList _menuImages = null;
    private static bool _supportsLayered = false;
    private Timer _timer;
    private Font _textFont;
    private int _instanceId;
    /// <summary>
    /// Index in _drawCommands of the item whose submenu is open, or -1; OnOpenSubMenu sets it for
    /// the length of the nested loop.
    /// </summary>
    private int _popupItem;
    /// <summary>
    /// Index in _drawCommands of the highlighted item, or -1 for none; every change goes through
    /// SwitchSelection so painting and Selected/Deselected stay in step.
    /// </summary>
    private int _trackItem;
    /// <summary>
    /// Length of the border stretch that DrawBackground paints over where the menu meets its
    /// MenuControl; 0 means the border is drawn whole.
    /// </summary>
    private int _borderGap;
    /// <summary>
    /// Set to -1 or 1 when the left or right key leaves a menu owned by a control, and handed back
    /// through the ref parameter so the owner can move to the next top-level item.
    /// </summary>
    private int _returnDir;
    private int _titleWidth;
    /// <summary>
    /// How far the window was slid left to stay on screen; DrawBackground shifts the border gap by
    /// this much so it still lines up with the owner.
    /// </summary>
    private int _leftOffset;
    private int _animateTime;
    /// <summary>
    /// True until the first submenu has opened in this track; it is passed as the child's animate
    /// flag, so only that first submenu animates.
    /// </summary>
    private bool _animateFirst;
    private bool _animateEnabled;
    private bool _layered;
    /// <summary>
    /// Ending condition of the modal loop; key handlers, mouse handlers, OnDismiss, OnActivateApp
    /// and OnOpenSubMenu all set it.
    /// </summary>
    private bool _exitLoop;
    private bool _mouseOver;
    private bool _popupDown;
    private bool _popupRight;
    /// <summary>
    /// True when the menu hangs below its anchor; CorrectPositionForScreen clears it when a control
    /// menu flips above, and the border gap and shadow code switch edges on it.
    /// </summary>
    private bool _excludeTop;
    private bool _showInfrequent;
    private bool _rememberExpansion;
    private bool _highlightInfrequent;
    private bool _allowLayered;
    private bool _lowColorDepth;
    private bool _defaultBackColor;
    private bool _defaultHighlightColor;
    /// <summary>
    /// Set when the pointer is already inside the menu as it opens, so the first button release
    /// over it is let through unhandled instead of picking an item.
    /// </summary>
    private bool _ignoreMouseUp;
    private Color _backColor;
    private Color _backColorLight;
    private Color _backColorDark;
    private Color _backColorDarkDark;
    private Color _backColorLightLight;
    private Color _textColor;
    private Color _highlightTextColor;
    private Color _highlightColor;
    private Color _highlightColorDark;
    private Color _highlightColorLight;
    private Color _highlightColorLightLight;
    private Color _menuBackColor;
    /// <summary>
    /// Window size and screen position as last laid out, shadow band included; the loop tests
    /// pointer hits against them minus metric columns 16 and 17.
    /// </summary>
    private Size _currentSize;
    private MenuStyle _style;
    /// <summary>
    /// Anchor for the menu: for a submenu the parent item's right edge, for a control menu the
    /// point below the control.
    /// </summary>
    private Point _screenPos;
    private Point _lastMousePos;
    private Point _currentPoint;
    /// <summary>
    /// Left edge of the parent item, used when a submenu has to open to the left.
    /// </summary>
    private Point _leftScreenPos;
    /// <summary>
    /// Point whose Y becomes the menu's bottom edge when it opens upward.
    /// </summary>
    private Point _aboveScreenPos;
    private MenuDirection _direction;
    /// <summary>
    /// Links of the submenu chain: _parentMenu is set only while this menu tracks as a child,
    /// _childMenu only while a child tracks.
    /// </summary>
    private PopupMenu _parentMenu;
    private PopupMenu _childMenu;
    private SolidBrush _controlBrush;
    private SolidBrush _controlLightBrush;
    private SolidBrush _menuBrush;
    private AnimateMode _animate;
    private AnimationKind _animateStyle;
    /// <summary>
    /// MenuItemLayout entries in layout order: items, separators, column breaks and the expand
    /// item; indexes into it are what _trackItem and _popupItem hold.
    /// </summary>
    private ArrayList _drawCommands;
    private MenuControl _parentControl;
    /// <summary>
    /// Chosen command, or null; a child's choice is copied up by OnOpenSubMenu.
    /// </summary>
    private MenuCommand _returnCommand;
    private MenuCommand _parentCommand;
    /// <summary>
    /// Commands shown; TrackFromControl and TrackFromParent swap in the caller's collection for one
    /// track and put the original back afterwards.
    /// </summary>
    private CommandCollection _menuCommands;
    private MenuItemEventArgs.MenuResultKind _resultKind;
    private MenuTheme _theme;
    private MenuCommandHandler _selectedHandler;
    private MenuCommandHandler _deselectedHandler;
    private EventHandler _trackingPopupHandler;
    /// <summary>
    /// Private message ids posted to the menu's own window and recognised first in WndProc; one
    /// leads to OnDismiss, the other to OnOpenSubMenu.
    /// </summary>
    private readonly int _dismissMessage = 0x0401;
    private readonly int _openSubMenuMessage = 0x0402;

    /// <summary>
    /// Raised by OnSelected only when no parent control is set; with no handler either, the
    /// selection goes up to the parent menu.
    /// </summary>
    public event MenuCommandHandler Selected {
        add {
            this._selectedHandler += value;
        }
        remove {
            this._selectedHandler -= value;
        }
    }

    public event MenuCommandHandler Deselected {
        add {
            _deselectedHandler += value;
        }
        remove {
            _deselectedHandler -= value;
        }
    }

    public event EventHandler TrackingPopup {
        add {
            _trackingPopupHandler += value;
        }
        remove {
            _trackingPopupHandler -= value;
        }
    }

    /// <summary>
    /// Tells DrawShadowHorizontal which ends of a run get special pieces: Leading only the left
    /// gradient corner, Trailing only the cached right corner, Full both.
    /// </summary>
    enum GradientSegment {
        Leading = 0,
        Trailing = 1,
        Full = 2
    }

    /// <summary>
    /// Loads the image strip once for all menus and decides whether layered windows may be used at
    /// all.
    /// </summary>
    static PopupMenu() {
        // Later code takes images 0 to 7 from this strip by index and disposes each one after
        // drawing.
        _menuImages = ResourceImageLoader.a(Type.GetType("Crownwood.DotNetMagic.Menus.PopupMenu"), "Crownwood.DotNetMagic.Resources.ImagesPopupMenu.bmp", new System.Drawing.Size(16, 16), new System.Drawing.Point(0, 0));
        _supportsLayered = System.Windows.Forms.OSFeature.Feature.GetVersionPresent(System.Windows.Forms.OSFeature.LayeredWindows) != null;
        if (_supportsLayered) {
            try {
                // A machine-wide registry value can switch layering off; when the key is missing
                // the operating system check stands.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Crownwood\\DotNetMagic");
                if (key != null) {
                    object value = key.GetValue("AllowLayered", true);
                    // bool.Parse throws on anything other than true or false text, and the empty
                    // catch then leaves _supportsLayered as the feature check set it.
                    _supportsLayered = bool.Parse(value.ToString());
                }
            } catch {
            }
        }
    }

    /// <summary>
    /// Puts every field in its start state; the colour derivations come last because both read
    /// _lowColorDepth, which is set above.
    /// </summary>
    public PopupMenu() {
        _drawCommands = new ArrayList();
        _menuCommands = new CommandCollection();
        _returnDir = 0;
        _titleWidth = 0;
        _popupItem = -1;
        _trackItem = -1;
        _childMenu = null;
        _exitLoop = false;
        _popupDown = true;
        _mouseOver = false;
        _excludeTop = true;
        _popupRight = true;
        _ignoreMouseUp = false;
        _parentMenu = null;
        _leftOffset = 0;
        _parentControl = null;
        _returnCommand = null;
        _controlBrush = null;
        _controlLightBrush = null;
        _menuBrush = null;
        _highlightInfrequent = false;
        _showInfrequent = false;
        _style = MenuStyle.b;
        _rememberExpansion = true;
        _allowLayered = true;
        // True when ColorHelper.a() returns 8; DefineBackColors and DefineHighlightColors then
        // choose plain system colours over blended ones.
        _lowColorDepth = ColorHelper.a() == 8;
        _lastMousePos = new System.Drawing.Point(-1, -1);
        _direction = MenuDirection.b;
        _textFont = SystemInformation.MenuFont;
        _theme = new MenuTheme();
        _animateTime = 100;
        _animate = AnimateMode.c;
        _animateStyle = AnimationKind.a;
        _animateFirst = true;
        _animateEnabled = true;
        _timer = new Timer();
        // A single timer drives both delayed submenu opening and delayed expansion;
        // SwitchSelection changes its interval before each start.
        _timer.Interval = _selectionDelay;
        _timer.Tick += new System.EventHandler(this.OnTimerExpire);
        _textColor = SystemColors.MenuText;
        _highlightTextColor = SystemColors.HighlightText;
        _defaultBackColor = true;
        _defaultHighlightColor = true;
        DefineHighlightColors(SystemColors.Highlight);
        DefineBackColors(SystemColors.Control);
        // Takes the shared counter and then advances it, so instances get 0, 1, 2 in creation
        // order.
        _instanceId = _nextInstanceId++;
    }

    /// <summary>
    /// Frees everything, including the font, command collection and timer that the
    /// ReleaseResources(false) call after each track keeps.
    /// </summary>
    public void Dispose() {
        ReleaseResources(true);
    }

    [DefaultValue(typeof (MenuStyle), "Office2003")]
    [Category("Appearance")]
    public MenuStyle Style {
        get {
            return _style;
        }

        // The theme is null between tracks because ReleaseResources disposes it; EnsureResources
        // then hands _style to the new theme, so the style is not lost.
        set {
            _style = value;
            if (_theme != null) {
                _theme.a(value);
            }
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor("Crownwood.DotNetMagic.Menus.MenuCollectionEditor", typeof (System.Drawing.Design.UITypeEditor))]
    [Category("Appearance")]
    public CommandCollection MenuCommands {
        get {
            return _menuCommands;
        }
    }

    [Category("Appearance")]
    public Font Font {
        get {
            return _textFont;
        }

        // Disposes the font it replaces, and Dispose frees the one it holds; OnOpenSubMenu passes
        // the parent's font to each child through this setter.
        set {
            if (_textFont != value) {
                _textFont.Dispose();
                _textFont = value;
            }
        }
    }

    [Category("Behavour")]
    [DefaultValue(false)]
    public bool ShowInfrequent {
        get {
            return _showInfrequent;
        }

        set {
            _showInfrequent = value;
        }
    }

    [Category("Behavour")]
    [DefaultValue(true)]
    public bool RememberExpansion {
        get {
            return _rememberExpansion;
        }

        set {
            _rememberExpansion = value;
        }
    }

    [Category("Behavour")]
    [DefaultValue(true)]
    public bool HighlightInfrequent {
        get {
            return _highlightInfrequent;
        }

        set {
            _highlightInfrequent = value;
        }
    }

    [Category("Behavour")]
    public Color BackColor {
        get {
            return _backColor;
        }

        // Rebuilds the brushes and shades from the new colour and marks it custom, so styles b and
        // c draw with _menuBrush and _controlBrush instead of theme colours.
        set {
            DefineBackColors(value);
            _defaultBackColor = false;
        }
    }

    /// <summary>
    /// Goes through the setter, which clears _defaultBackColor, then sets the flag back so theme
    /// colours return.
    /// </summary>
    public void ResetBackColor() {
        BackColor = SystemColors.Control;
        _defaultBackColor = true;
    }

    [Category("Behavour")]
    public Color TextColor {
        get {
            return _textColor;
        }

        set {
            _textColor = value;
        }
    }

    [Category("Behavour")]
    public Color HighlightTextColor {
        get {
            return _highlightTextColor;
        }

        set {
            _highlightTextColor = value;
        }
    }

    [Category("Behavour")]
    public Color HighlightColor {
        get {
            return _highlightColor;
        }

        // Derives the dark and light variants from the colour and marks it custom, so styles b and
        // c stop using the theme's highlight colours.
        set {
            DefineHighlightColors(value);
            _defaultHighlightColor = false;
        }
    }

    /// <summary>
    /// Same order as ResetBackColor: the setter clears the default flag and the line after restores
    /// it.
    /// </summary>
    public void ResetHighlightColor() {
        HighlightColor = SystemColors.Highlight;
        _defaultHighlightColor = true;
    }

    [Category("Animate")]
    [DefaultValue(typeof (AnimateMode), "System")]
    public AnimateMode Animate {
        get {
            return _animate;
        }

        set {
            _animate = value;
        }
    }

    [Category("AnimateTime")]
    public int AnimateTime {
        get {
            return _animateTime;
        }

        set {
            _animateTime = value;
        }
    }

    [Category("AnimateStyle")]
    public AnimationKind AnimateStyle {
        get {
            return _animateStyle;
        }

        set {
            _animateStyle = value;
        }
    }

    [Category("Appearance")]
    public bool AllowLayered {
        get {
            return _allowLayered;
        }

        set {
            _allowLayered = value;
        }
    }

    [DefaultValue(true)]
    [Category("Appearance")]
    public bool PopupRight {
        get {
            return _popupRight;
        }

        set {
            _popupRight = value;
        }
    }

    /// <summary>
    /// Closes this menu and, before it, any open submenu below it, depth first. Hiding happens at
    /// once; the posted message reaches OnDismiss through WndProc, which destroys the window.
    /// Outside tracking no handle exists and nothing happens.
    /// </summary>
    public void RequestClose() {
        if (Handle != IntPtr.Zero) {
            _timer.Stop();
            if (_childMenu != null) {
                _childMenu.RequestClose();
            }
            _exitLoop = true;
            HideWindow();
            NativeMethods.PostMessage(Handle, _dismissMessage, 0, 0);
        }
    }

    /// <summary>
    /// Opens with no item selected; keyboard callers use TrackPopupCore with selectFirst set.
    /// </summary>
    public MenuCommand TrackPopup(System.Drawing.Point screenPos) {
        return TrackPopupCore(screenPos, false);
    }

    /// <summary>
    /// Returns null without showing anything when _menuCommands.f() is false. Otherwise all three
    /// anchors are the given point, so the menu's top-left starts there and only the work-area
    /// checks in CorrectPositionForScreen move it.
    /// </summary>
    public MenuCommand TrackPopupCore(System.Drawing.Point screenPos, bool selectFirst) {
        EnsureResources();
        if (_trackingPopupHandler != null) {
            _trackingPopupHandler(this, EventArgs.Empty);
        }
        if (_menuCommands.f()) {
            _direction = MenuDirection.b;
            _screenPos = screenPos;
            _aboveScreenPos = screenPos;
            _leftScreenPos = screenPos;
            return InternalTrackPopup(selectFirst);
        }
        return null;
    }

    /// <summary>
    /// Entry used by a MenuControl; aboveScreenPos is where the bottom edge goes if the menu has to
    /// open upward. The caller's commands stand in only for this call, and the direction and result
    /// kind come back through the ref parameters.
    /// </summary>
    internal MenuCommand TrackFromControl(System.Drawing.Point screenPos, System.Drawing.Point aboveScreenPos, MenuDirection direction, MenuCommand parentCommand, CommandCollection commands, int borderGap, bool selectFirst, MenuControl parentControl, bool animate, ref int returnDir, ref MenuItemEventArgs.MenuResultKind resultKind) {
        EnsureResources();
        _direction = direction;
        _parentControl = parentControl;
        _parentCommand = parentCommand;
        _borderGap = borderGap;
        _animateEnabled = animate;
        CommandCollection savedCommands = _menuCommands;
        _menuCommands = commands;
        _screenPos = screenPos;
        _aboveScreenPos = aboveScreenPos;
        _leftScreenPos = screenPos;
        MenuCommand result = InternalTrackPopup(selectFirst);
        _menuCommands = savedCommands;
        _parentControl = null;
        _parentCommand = null;
        returnDir = _returnDir;
        resultKind = _resultKind;
        return result;
    }

    /// <summary>
    /// Called from the parent's OnOpenSubMenu with the parent item's right and left edges in screen
    /// terms. The parent's current popupRight and popupDown are inherited, so a chain that has
    /// already flipped keeps going the same way.
    /// </summary>
    private MenuCommand TrackFromParent(System.Drawing.Point screenPos, System.Drawing.Point leftScreenPos, CommandCollection commands, PopupMenu parentMenu, bool selectFirst, MenuControl parentControl, bool popupRight, bool popupDown, bool animate, ref int returnDir, ref MenuItemEventArgs.MenuResultKind resultKind) {
        EnsureResources();
        _direction = MenuDirection.b;
        _parentControl = parentControl;
        _parentMenu = parentMenu;
        _animateEnabled = animate;
        CommandCollection savedCommands = _menuCommands;
        _menuCommands = commands;
        _screenPos = screenPos;
        _aboveScreenPos = screenPos;
        _leftScreenPos = leftScreenPos;
        _popupRight = popupRight;
        _popupDown = popupDown;
        MenuCommand result = InternalTrackPopup(selectFirst);
        _menuCommands = savedCommands;
        _parentControl = null;
        _parentMenu = null;
        returnDir = _returnDir;
        resultKind = _resultKind;
        return result;
    }

    /// <summary>
    /// Runs one modal track: shows the window, pumps messages itself until _exitLoop, then tears
    /// the window down. It returns the chosen command, or null when nothing was picked or an
    /// exception ended tracking; submenus nest by calling this again from inside WndProc.
    /// </summary>
    private MenuCommand InternalTrackPopup(bool selectFirst) {
        bool failed = false;
        bool hideCaret = false;
        // Cleared before the try, so a failed track cannot return a command left over from an
        // earlier one.
        _returnCommand = null;
        try {
            _trackItem = -1;
            _exitLoop = false;
            _mouseOver = false;
            _returnDir = 0;
            bool leaveMsg = false;
            _animateFirst = true;
            CreateAndShowWindow();
            NativeMessage msg = default(NativeMessage);
            // Starting from _trackItem -1, SelectNextItem lands on the first selectable item.
            if (selectFirst) {
                SelectNextItem();
            }
            NativeMethods.SetCursor(NativeMethods.LoadCursor(IntPtr.Zero, 32512));
            // The return value records whether a caret was hidden, so ShowCaret runs on exit only
            // in that case.
            hideCaret = NativeMethods.HideCaret(IntPtr.Zero);
            // Hit tests use the window size minus the shadow band, so the shadow does not count as
            // part of the menu.
            int clientWidth = this._currentSize.Width - _metrics[(int) _style, 16];
            int clientHeight = this._currentSize.Height - _metrics[(int) _style, 17];
            System.Drawing.Point mousePos = Control.MousePosition;
            // When the menu opens under the pointer, the release of the click that opened it would
            // otherwise select whatever item sits there.
            if (mousePos.X >= _currentPoint.X && mousePos.X <= _currentPoint.X + clientWidth && mousePos.Y >= _currentPoint.Y && mousePos.Y <= _currentPoint.Y + clientHeight) {
                _ignoreMouseUp = true;
            }
            while (!_exitLoop) {
                // WaitMessage blocks until input arrives. PeekMessage with a last argument of 0
                // leaves each message queued, so it can be inspected first and then removed and
                // dropped, removed and dispatched, or left for the next reader.
                if (NativeMethods.WaitMessage()) {
                    while (!_exitLoop && NativeMethods.PeekMessage(ref msg, 0, 0, 0, 0)) {
                        bool eatMessage = false;
                        // Expanding the infrequent commands resizes the menu, so the bounds are taken anew.
                        clientWidth = this._currentSize.Width - _metrics[(int) _style, 16];
                        clientHeight = this._currentSize.Height - _metrics[(int) _style, 17];
                        // Release group handed to OnMouseUp; for the ids that GetMessagePoint
                        // lists, the coordinates are used as screen coordinates without
                        // conversion.
                        if (msg.b == 514 || msg.b == 520 || msg.b == 517 || msg.b == 524 || msg.b == 162 || msg.b == 168 || msg.b == 165 || msg.b == 172) {
                            ScreenPoint upPoint = GetMessagePoint(msg);
                            if (upPoint.a >= _currentPoint.X && upPoint.a <= _currentPoint.X + clientWidth && upPoint.b >= _currentPoint.Y && upPoint.b <= _currentPoint.Y + clientHeight) {
                                // The first release inside only clears the flag and is dispatched
                                // as usual, so the opening click picks nothing.
                                if (_ignoreMouseUp) {
                                    _ignoreMouseUp = false;
                                } else {
                                    OnMouseUp(upPoint.a, upPoint.b);
                                    eatMessage = true;
                                }
                            } else {
                                // A release over an ancestor menu goes to that menu's OnMouseUp,
                                // so an item can be picked in a parent while a submenu is open.
                                PopupMenu child = HitTestChild(upPoint, ref msg);
                                if (child != null) {
                                    child.OnMouseUp(upPoint.a, upPoint.b);
                                    eatMessage = true;
                                }
                            }
                        }
                        // Press group: inside this menu or an ancestor the press is swallowed;
                        // anywhere else it closes the menu.
                        if (msg.b == 513 || msg.b == 519 || msg.b == 516 || msg.b == 523 || msg.b == 161 || msg.b == 167 || msg.b == 164 || msg.b == 171) {
                            ScreenPoint downPoint = GetMessagePoint(msg);
                            if (downPoint.a >= _currentPoint.X && downPoint.a <= _currentPoint.X + clientWidth && downPoint.b >= _currentPoint.Y && downPoint.b <= _currentPoint.Y + clientHeight) {
                                _ignoreMouseUp = false;
                                eatMessage = true;
                            } else if (HitTestChild(downPoint, ref msg) == null) {
                                if (IsOverOwner(downPoint, ref msg)) {
                                    _parentControl.b(downPoint);
                                    eatMessage = true;
                                } else {
                                    // The press is left queued so the window under it still
                                    // receives it once the loop has ended; if it targets the
                                    // parent control's window, it is removed and dispatched right
                                    // away instead.
                                    _exitLoop = true;
                                    leaveMsg = true;
                                    if (_parentControl != null && msg.a == _parentControl.Handle) {
                                        leaveMsg = false;
                                    }
                                }
                            } else {
                                eatMessage = true;
                            }
                        }
                        // Moves inside go to OnMouseMove in screen coordinates; outside, the
                        // highlight is dropped and the move goes to an ancestor menu or the parent
                        // control. Moves are always swallowed.
                        if (msg.b == 512) {
                            ScreenPoint movePoint = GetMessagePoint(msg);
                            if (movePoint.a >= _currentPoint.X && movePoint.a <= _currentPoint.X + clientWidth && movePoint.b >= _currentPoint.Y && movePoint.b <= _currentPoint.Y + clientHeight) {
                                OnMouseMove(movePoint.a, movePoint.b);
                            } else {
                                if (_mouseOver) {
                                    OnMouseLeave();
                                }
                                PopupMenu child = HitTestChild(movePoint, ref msg);
                                if (child != null) {
                                    child.OnMouseMove(movePoint.a, movePoint.b);
                                } else if (IsOverOwner(movePoint, ref msg)) {
                                    _parentControl.a(movePoint);
                                }
                            }
                            eatMessage = true;
                        }
                        // Handled the same way WndProc handles it, and swallowed so the window
                        // under the pointer cannot change the cursor.
                        if (msg.b == 32) {
                            OnSetCursor();
                            eatMessage = true;
                        }
                        // With code 18 this message ends the loop; any other code is rewritten to
                        // the plain key message so the switch below handles both alike.
                        if (msg.b == 260) {
                            if ((int) msg.c == 18) {
                                _exitLoop = true;
                            } else {
                                msg.b = 256;
                            }
                        }
                        if (msg.b == 256) {
                            switch ((int) msg.c) {
                                // Up and down step through selectable items with wrap-around,
                                // skipping entries where h() is true.
                                case 38: {
                                    this.SelectPreviousItem();
                                    break;
                                }

                                case 40: {
                                    this.SelectNextItem();
                                    break;
                                }

                                case 37: {
                                    this.ProcessLeftKey();
                                    break;
                                }

                                case 39: {
                                    if (!ProcessRightKey()) {
                                        break;
                                    }
                                    leaveMsg = true;
                                    break;
                                }

                                // Enter acts on the highlighted item: it posts a submenu open when
                                // k() is true, expands hidden items when m() is true, and
                                // otherwise ends the loop with that command.
                                case 13: {
                                    if (_trackItem == -1) {
                                        break;
                                    }
                                    MenuItemLayout selected = _drawCommands[_trackItem] as MenuItemLayout;
                                    if (selected.k()) {
                                        PostOpenSubMenu(_trackItem, false);
                                        leaveMsg = true;
                                    } else if (selected.m()) {
                                        ExpandInfrequent();
                                    } else {
                                        // Records how the command was chosen, .b here and .c for a
                                        // mnemonic; it goes out through TrackFromControl's ref
                                        // parameter and into the MenuItemEventArgs built after the
                                        // loop.
                                        _resultKind = MenuItemEventArgs.MenuResultKind.b;
                                        _returnCommand = selected.b();
                                        _exitLoop = true;
                                    }
                                    break;
                                }

                                // Escape ends this menu's loop with no command and _returnDir 0,
                                // so a parent loop carries on.
                                case 27: {
                                    _exitLoop = true;
                                    break;
                                }

                                default: {
                                    // A matching mnemonic on an item without a submenu closes the
                                    // menu with that item; ProcessMnemonic has already highlighted
                                    // a submenu item and returned -1.
                                    int mnemonicIndex = ProcessMnemonic((char) (int) msg.c);
                                    if (mnemonicIndex != -1) {
                                        MenuItemLayout mnemonicItem = _drawCommands[mnemonicIndex] as MenuItemLayout;
                                        _resultKind = MenuItemEventArgs.MenuResultKind.c;
                                        _returnCommand = mnemonicItem.b();
                                        _exitLoop = true;
                                        leaveMsg = true;
                                    }
                                    break;
                                }
                            }
                        }
                        // All four key message ids are removed, so keystrokes never reach the
                        // focused window while the menu is open.
                        if (msg.b == 256 || msg.b == 257 || msg.b == 260 || msg.b == 261) {
                            eatMessage = true;
                        }
                        // Peek returned the front message and GetMessage without a filter removes
                        // that same one, so the swallowed message is the one just inspected.
                        if (eatMessage) {
                            NativeMessage eaten = default(NativeMessage);
                            NativeMethods.GetMessage(ref eaten, 0, 0, 0);
                        } else if (!leaveMsg) {
                            if (NativeMethods.GetMessage(ref msg, 0, 0, 0)) {
                                NativeMethods.TranslateMessage(ref msg);
                                NativeMethods.DispatchMessage(ref msg);
                            }
                        } else {
                            // The message stays queued; only the flag is reset.
                            leaveMsg = false;
                        }
                    }
                }
            }
            // Normal exit: restore the caret, drop the highlight so Deselected fires, then hide
            // and destroy the window.
            if (hideCaret) {
                NativeMethods.ShowCaret(IntPtr.Zero);
                hideCaret = false;
            }
            SwitchSelection(_trackItem, -1, false, false);
            HideWindow();
            DestroyHandle();
        } catch (System.Exception) {
            failed = true;
            _timer.Stop();
            if (hideCaret) {
                NativeMethods.ShowCaret(IntPtr.Zero);
            }
            if (Handle != IntPtr.Zero) {
                HideWindow();
                DestroyHandle();
            }
        }
        // Only a standalone menu, with neither a parent menu nor a parent control, calls b on the
        // chosen command; otherwise the command is only returned and the outermost caller acts on
        // it.
        if (!failed && _parentMenu == null && _returnCommand != null && _parentControl == null) {
            _returnCommand.b(new MenuItemEventArgs(_resultKind));
        }
        // Runs after every track, successful or not; EnsureResources rebuilds what it frees.
        ReleaseResources(false);
        if (!failed) {
            return _returnCommand;
        }
        return null;
    }

    private void HideWindow() {
        NativeMethods.ShowWindow(Handle, 0);
    }

    /// <summary>
    /// Pushes the content at alpha 0, shows the window, then raises alpha in _blendSteps steps and
    /// sleeps off what is left of each step's share. With 100 ms and 6 steps, each step gets 16 ms
    /// and alpha goes 95, 127, 159, 191, 223, 255, since 192 / 6 = 32.
    /// </summary>
    private void FadeIn(bool show) {
        UpdateLayered((byte) 0);
        NativeMethods.ShowWindow(Handle, 4);
        int stepTime = _animateTime / _blendSteps;
        for (int step = 0; step < _blendSteps; step++) {
            // Integer division comes first; with 6 steps the last value is 63 + 32 * 6 = 255, so
            // the window ends fully opaque.
            byte alpha = (byte) (63 + 192 / _blendSteps * (step + 1));
            System.DateTime before = System.DateTime.Now;
            UpdateLayered(alpha);
            System.DateTime after = System.DateTime.Now;
            System.TimeSpan elapsed = after.Subtract(before);
            if (_animateTime > 0 && elapsed.Milliseconds < stepTime) {
                System.Threading.Thread.Sleep(stepTime - elapsed.Milliseconds);
            }
        }
    }

    /// <summary>
    /// Decides per track whether the window is layered, lays out and places the window, creates it,
    /// then shows it either animated or at once.
    /// </summary>
    private void CreateAndShowWindow() {
        // Layering needs permission, enough colour depth, OS support and one of the styles that
        // draw a soft shadow.
        _layered = _allowLayered && !_lowColorDepth && _supportsLayered && (_style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b);
        System.Drawing.Size windowSize = GenerateDrawPositions();
        System.Drawing.Point windowPos = CorrectPositionForScreen(windowSize);
        // The position is worked out from the real size first; an empty command list then gets a
        // zero-sized window.
        if (_menuCommands.Count == 0) {
            windowSize = new System.Drawing.Size(0, 0);
        }
        CreateParams cp = new CreateParams();
        cp.Caption = "NativePopupMenu";
        cp.X = windowPos.X;
        cp.Y = windowPos.Y;
        cp.Height = windowSize.Height;
        cp.Width = windowSize.Width;
        cp.Parent = IntPtr.Zero;
        cp.Style = unchecked((int) 0x80000000);
        cp.ExStyle = 0x88;
        // The extra style bit is added only when layered; the style with value 0 gets another bit,
        // and GenerateDrawPositions reserves Border3DSize room for it.
        if (_layered) {
            cp.ExStyle += 0x80000;
        }
        if (_style == 0) {
            cp.Style += 0x400000;
        }
        CreateHandle(cp);
        // A layered window shows its shadow through per-pixel alpha; otherwise a region cuts the
        // shadow band's corners away.
        if (!_layered) {
            SetWindowRegion(windowSize);
        }
        _currentSize = windowSize;
        _currentPoint = windowPos;
        bool shown = false;
        if (_layered) {
            // A layered window has no content until UpdateLayeredWindow is called, so the image is
            // pushed before any showing or animation.
            UpdateLayeredOpaque();
            bool animateWindow = false;
            switch (_animate) {
                case AnimateMode.a: {
                    animateWindow = false;
                    break;
                }

                case AnimateMode.b: {
                    animateWindow = true;
                    break;
                }

                // Mode c follows a system setting read through SystemParametersInfo; mode a never
                // animates and b always does.
                case AnimateMode.c: {
                    int menuAnimation = 0;
                    NativeMethods.SystemParametersInfo(0x1002, 0, ref menuAnimation, 0);
                    animateWindow = menuAnimation != 0;
                    break;
                }
            }
            if (animateWindow && _animateEnabled) {
                // The AnimationKind value serves directly as the AnimateWindow flags; kind a
                // instead picks one of two flag sets from a second system setting.
                uint animateFlags = (uint) _animateStyle;
                if (_animateStyle == AnimationKind.a) {
                    int menuFade = 0;
                    NativeMethods.SystemParametersInfo(0x1012, 0, ref menuFade, 0);
                    if (menuFade != 0) {
                        animateFlags = 0x00080000;
                    } else {
                        animateFlags = 0x00040005;
                    }
                }
                // Flags containing this bit are done by FadeIn rather than AnimateWindow.
                if ((animateFlags & 0x00080000) != 0) {
                    FadeIn(true);
                } else {
                    NativeMethods.AnimateWindow(Handle, (uint) _animateTime, animateFlags);
                }
                shown = true;
            }
        }
        if (!shown) {
            NativeMethods.ShowWindow(Handle, 4);
        }
    }

    private void UpdateLayeredOpaque() {
        UpdateLayered(_currentPoint, _currentSize, 0xff);
    }

    private void UpdateLayered(byte alpha) {
        UpdateLayered(_currentPoint, _currentSize, alpha);
    }

    /// <summary>
    /// Renders the whole menu into a 32-bit ARGB bitmap, then UpdateLayeredWindow moves and resizes
    /// the window to screenPos and size and sets its content at the given overall alpha. The old
    /// bitmap is selected back into the memory DC before the HBITMAP is deleted, and then the DC is
    /// freed.
    /// </summary>
    private void UpdateLayered(System.Drawing.Point screenPos, System.Drawing.Size size, byte alpha) {
        Bitmap image = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
        using (Graphics g = Graphics.FromImage(image)) {
            Rectangle area = new Rectangle(0, 0, size.Width, size.Height);
            DrawBackground(g, area);
            DrawAllItems(g);
            IntPtr screenDC = NativeMethods.GetDC(IntPtr.Zero);
            IntPtr memDC = GdiNativeMethods.CreateCompatibleDC(screenDC);
            IntPtr hBitmap = image.GetHbitmap(Color.FromArgb(0));
            IntPtr oldBitmap = GdiNativeMethods.SelectObject(memDC, hBitmap);
            NativeSize ulwSize = default(NativeSize);
            ulwSize.a = size.Width;
            ulwSize.b = size.Height;
            ScreenPoint topPos = default(ScreenPoint);
            topPos.a = screenPos.X;
            topPos.b = screenPos.Y;
            ScreenPoint sourcePos = default(ScreenPoint);
            sourcePos.a = 0;
            sourcePos.b = 0;
            BlendFunction blend = default(BlendFunction);
            blend.a = 0;
            blend.b = 0;
            // Overall opacity goes in field c of the blend structure; FadeIn varies only this.
            blend.c = alpha;
            blend.d = 1;
            NativeMethods.UpdateLayeredWindow(Handle, screenDC, ref topPos, ref ulwSize, memDC, ref sourcePos, 0, ref blend, 2);
            GdiNativeMethods.SelectObject(memDC, oldBitmap);
            NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
            GdiNativeMethods.DeleteObject(hBitmap);
            GdiNativeMethods.DeleteDC(memDC);
        }
        image.Dispose();
    }

    /// <summary>
    /// Builds a corner bitmap whose alpha falls toward the right and bottom, and keeps it until
    /// another size is asked for. For 4 by 4, row 0 has rowAlpha 64 * 4 / 5 = 51, so its pixels run
    /// 40, 30, 20, 10; row 3 has 64 * 1 / 5 = 12, giving 9, 7, 4, 2.
    /// </summary>
    private static Bitmap GetShadowCache(int width, int height) {
        if (_shadowCacheWidth == width && _shadowCacheHeight == height && _shadowCache != null) {
            return _shadowCache;
        }
        if (_shadowCache != null) {
            _shadowCache.Dispose();
        }
        Bitmap image = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        unsafe {
            BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            uint* pixels = (uint*) (void*) data.Scan0;
            for (int y = 0; y < height; y++) {
                // Stride is in bytes and each pixel takes four, so dividing by 4 gives the row's
                // start in uint units.
                int offset = data.Stride * y / 4;
                int rowAlpha = 64 * (height - y) / (height + 1);
                for (int x = 0; x < width; x++) {
                    int alpha = rowAlpha * (width - x) / (width + 1);
                    // Only the alpha byte is set; colour stays black.
                    pixels[offset + x] = (uint) (alpha << 24);
                }
            }
            image.UnlockBits(data);
        }
        _shadowCache = image;
        _shadowCacheWidth = width;
        _shadowCacheHeight = height;
        return _shadowCache;
    }

    /// <summary>
    /// For the shadowed styles, starts from an infinite region and XORs out the shadow-sized square
    /// at the top right and, when _direction is not 0 or the menu hangs below, the one at the
    /// bottom left. This leaves the shadow band without square corners.
    /// </summary>
    private void SetWindowRegion(System.Drawing.Size size) {
        if (_style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b) {
            System.Drawing.Region region;
            region = new System.Drawing.Region();
            int shadowHeight = _metrics[(int) _style, 17];
            int shadowWidth = _metrics[(int) _style, 16];
            region.MakeInfinite();
            region.Xor(new System.Drawing.Rectangle(size.Width - shadowWidth, 0, shadowWidth, shadowHeight));
            if (_direction != 0 || _excludeTop) {
                region.Xor(new System.Drawing.Rectangle(0, size.Height - shadowHeight, shadowWidth, shadowHeight));
            }
            using (Graphics g = Graphics.FromHwnd(Handle)) {
                NativeMethods.SetWindowRgn(Handle, region.GetHrgn(g), false);
            }
        }
    }

    /// <summary>
    /// Column break items are added with height 0 because the final height is only known once every
    /// item is laid out; this stretches items where c() is true to maxHeight.
    /// </summary>
    private void SetVerticalSeparatorHeights(int height) {
        foreach(MenuItemLayout item in _drawCommands) {
            if (item.c()) {
                Rectangle itemRect = item.f();
                item.a(new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width, height));
            }
        }
    }

    /// <summary>
    /// Widens every item in a column to the widest one so highlight boxes and separators line up,
    /// then empties the list for the next column.
    /// </summary>
    private void ApplyColumnWidth(ArrayList columnItems, int width) {
        foreach(MenuItemLayout item in columnItems) {
            Rectangle itemRect = item.f();
            item.a(new Rectangle(itemRect.Left, itemRect.Top, width, itemRect.Height));
        }
        columnItems.Clear();
    }

    /// <summary>
    /// Moves the window so it fits the work area of the monitor holding _screenPos, flipping
    /// direction where the code allows and recording the flips in _popupDown, _popupRight,
    /// _excludeTop and _leftOffset. The shadow width is left out of the fit; the shadow is dropped
    /// from the width before any test.
    /// </summary>
    private Point CorrectPositionForScreen(System.Drawing.Size windowSize) {
        System.Drawing.Rectangle workArea = System.Windows.Forms.Screen.GetWorkingArea(_screenPos);
        System.Drawing.Point screenPos = _screenPos;
        int screenLeft = workArea.Left;
        int screenRight = workArea.Right;
        int screenBottom = workArea.Bottom;
        int screenTop = workArea.Top;
        _excludeTop = true;
        _leftOffset = 0;
        windowSize.Width -= _metrics[(int) _style, 16];
        if (_popupDown) {
            // Example: work area bottom 1000, Y 900, height 200 overflows. Under a control with
            // aboveScreenPos.Y 880, 880 - 200 = 680 is below the top, so the menu goes to 680 and
            // opens upward, and the control is told through k().
            if (screenPos.Y + windowSize.Height > screenBottom) {
                if (_parentControl != null && _parentMenu == null && _aboveScreenPos.Y - windowSize.Height > screenTop) {
                    screenPos.Y = _aboveScreenPos.Y - windowSize.Height;
                    _popupDown = false;
                    _excludeTop = false;
                    _parentControl.k();
                }
                if (screenPos.Y + windowSize.Height > screenBottom) {
                    // A submenu that still overflows opens upward from aboveScreenPos, or is
                    // pinned to the top when that does not fit either.
                    if (_parentMenu != null) {
                        _popupDown = false;
                        if (_aboveScreenPos.Y - windowSize.Height > screenTop) {
                            screenPos.Y = _aboveScreenPos.Y - windowSize.Height;
                        } else {
                            screenPos.Y = screenTop;
                        }
                    } else {
                        // Otherwise it is pinned one pixel above the bottom and pushed right by
                        // the parent command's text width, measured in the control's font, with
                        // the border gap turned off.
                        screenPos.Y = screenBottom - windowSize.Height - 1;
                        if (_parentCommand != null) {
                            using (Graphics g = _parentControl.CreateGraphics()) {
                                System.Drawing.SizeF textSize = g.MeasureString(_parentCommand.i(), _parentControl.Font);
                                screenPos.X += (int) textSize.Width;
                                _borderGap = 0;
                            }
                        }
                    }
                }
            }
        } else {
            // Opening upward without room above switches to downward, keeping screenPos unless the
            // bottom would overflow too.
            if (screenPos.Y - windowSize.Height < screenTop) {
                _popupDown = true;
                if (screenPos.Y + windowSize.Height > screenBottom) {
                    screenPos.Y = screenBottom - windowSize.Height - 1;
                }
            } else {
                // The bottom edge goes at the anchor's Y.
                screenPos.Y -= windowSize.Height;
            }
        }
        if (_popupRight) {
            if (screenPos.X + windowSize.Width > screenRight) {
                // A submenu that overflows the right edge opens to the left of the parent item and
                // is clamped at the screen's left edge.
                if (_parentMenu != null) {
                    _popupRight = false;
                    screenPos.X = _leftScreenPos.X - windowSize.Width;
                    if (screenPos.X < screenLeft) {
                        screenPos.X = screenLeft;
                    }
                } else {
                    // A top-level menu slides left instead. Example: right 1280, X 1200, width 150
                    // gives newX 1129, and _leftOffset 71 tells the painters how far the border
                    // gap moved.
                    int newX = screenRight - windowSize.Width - 1;
                    _leftOffset = screenPos.X - newX;
                    screenPos.X = newX;
                }
            }
        } else {
            // Opening left places the right edge at the parent item's left edge; if that leaves
            // the screen, it flips back right and clamps to the right edge when needed.
            screenPos.X = _leftScreenPos.X;
            if (screenPos.X - windowSize.Width < screenLeft) {
                _popupRight = true;
                if (_screenPos.X + windowSize.Width > screenRight) {
                    screenPos.X = screenRight - windowSize.Width - 1;
                } else {
                    screenPos.X = _screenPos.X;
                }
            } else {
                screenPos.X -= windowSize.Width;
            }
        }
        return screenPos;
    }

    /// <summary>
    /// Shows the hidden items in place: with _rememberExpansion the collection is told through
    /// a(true), then the layout and position are rebuilt and the window is moved and resized.
    /// Non-layered windows are repainted by invalidating, layered ones by pushing new content.
    /// </summary>
    private void ExpandInfrequent() {
        _drawCommands.Clear();
        _showInfrequent = true;
        if (_rememberExpansion) {
            _menuCommands.a(true);
        }
        System.Drawing.Size windowSize = GenerateDrawPositions();
        System.Drawing.Point windowPos = CorrectPositionForScreen(windowSize);
        _currentPoint = windowPos;
        _currentSize = windowSize;
        if (!_layered) {
            SetWindowRegion(windowSize);
            NativeMethods.MoveWindow(Handle, windowPos.X, windowPos.Y, windowSize.Width, windowSize.Height, true);
            NativeRect clientRect = default(NativeRect);
            clientRect.a = 0;
            clientRect.b = 0;
            clientRect.c = windowSize.Width;
            clientRect.d = windowSize.Height;
            NativeMethods.InvalidateRect(Handle, ref clientRect, true);
            return;
        }
        UpdateLayeredOpaque();
        RepaintAll();
    }

    /// <summary>
    /// Lays out every visible command into _drawCommands in columns and returns the window size
    /// including margins, shadow and, for style 0, the 3D border. A column ends at a command where
    /// b() is true or when the next item would reach the work-area height, and hidden infrequent
    /// commands are replaced by one expand item at the end.
    /// </summary>
    private System.Drawing.Size GenerateDrawPositions() {
        _drawCommands = new ArrayList();
        // For row 0 of _metrics the image row is 2 + 16 + 3 = 21 pixels, and the fixed part of
        // every item width is 3 + 16 + 5 + 4 + 4 + 2 + 6 + 5 = 45.
        int imageRowHeight = _metrics[(int) _style, 4] + _imageHeight + _metrics[(int) _style, 6];
        int baseWidth = _metrics[(int) _style, 5] + _imageWidth + _metrics[(int) _style, 7] + _metrics[(int) _style, 8] + _metrics[(int) _style, 9] + _metrics[(int) _style, 10] + _metrics[(int) _style, 11] + _metrics[(int) _style, 12];
        // A row is as tall as the font or the image row, whichever is larger.
        int rowHeight = _textFont.Height;
        if (rowHeight < imageRowHeight) {
            rowHeight = imageRowHeight;
        }
        // Column overflow is tested against the height of the work area at the menu's last
        // position.
        int screenHeight = System.Windows.Forms.Screen.GetWorkingArea(_currentPoint).Height;
        int xPos = _metrics[(int) _style, 1];
        int yStart = _metrics[(int) _style, 0];
        int yPos = yStart;
        int columnWidth = baseWidth;
        int totalWidth = 0;
        int maxHeight = 0;
        int row = 0;
        int column = 0;
        bool hasInfrequent = false;
        bool previousInfrequent = false;
        IntPtr hDC = NativeMethods.GetDC(IntPtr.Zero);
        ArrayList columnItems = new ArrayList();
        Graphics g = Graphics.FromHdc(hDC);
        try {
            // A title is drawn rotated, so its measured height becomes the strip width; every
            // column then starts that much further right.
            if (_menuCommands.d().Length > 0) {
                System.Drawing.SizeF titleSize = g.MeasureString(_menuCommands.d(), _menuCommands.i());
                int titleHeight = (int) titleSize.Height + 1;
                _titleWidth = titleHeight + _metrics[(int) _style, 20] + _metrics[(int) _style, 18] * 2;
                xPos += _titleWidth;
                totalWidth = _titleWidth;
            }
            foreach(MenuCommand command in _menuCommands) {
                // a is called on every command before it is measured, including commands that turn
                // out hidden.
                command.a(EventArgs.Empty);
                // A command is laid out only when l() is true and r() is empty or r().f() is true.
                if (command.l()) {
                    if (command.r().Count <= 0 || command.r().f()) {
                        // With _showInfrequent off, commands where c() is true are left out and
                        // only noted, so the expand item gets added.
                        if (command.c() && !_showInfrequent) {
                            hasInfrequent = true;
                        } else {
                            int itemWidth = 0;
                            int itemHeight = 0;
                            // Starting a new column: the finished column is given its widest
                            // width, a zero-height break item is placed after it, and rows restart
                            // at the top.
                            if (command.b()) {
                                row = 0;
                                column++;
                                ApplyColumnWidth(columnItems, columnWidth);
                                xPos += columnWidth;
                                int breakWidth = _metrics[(int) _style, 14];
                                MenuItemLayout breakItem = new MenuItemLayout(new System.Drawing.Rectangle(xPos, 0, breakWidth, 0), false);
                                _drawCommands.Add(breakItem);
                                xPos += breakWidth;
                                yPos = yStart;
                                totalWidth += columnWidth + breakWidth;
                                columnWidth = baseWidth;
                            }
                            // A caption of exactly "-" becomes a separator of fixed height at the
                            // base width.
                            if (command.i() == "-") {
                                itemWidth = baseWidth;
                                itemHeight = _metrics[(int) _style, 13];
                            } else {
                                itemHeight = rowHeight;
                                System.Drawing.SizeF textSize = g.MeasureString(command.i(), _textFont);
                                // The +1 makes up for the measured width being truncated to an
                                // int.
                                itemWidth = baseWidth + (int) textSize.Width + 1;
                                if (command.g() != 0) {
                                    textSize = g.MeasureString(GetShortcutText(command.g()), _textFont);
                                    itemWidth += _metrics[(int) _style, 15] + (int) textSize.Width + 1;
                                }
                            }
                            // Overflow works like a forced break, except the break item starts at
                            // yStart and is marked through a() with whether the run before it was
                            // infrequent.
                            if (yPos + itemHeight >= screenHeight) {
                                row = 0;
                                column++;
                                ApplyColumnWidth(columnItems, columnWidth);
                                xPos += columnWidth;
                                int overflowWidth = _metrics[(int) _style, 14];
                                MenuItemLayout overflowItem = new MenuItemLayout(new System.Drawing.Rectangle(xPos, yStart, overflowWidth, 0), false);
                                _drawCommands.Add(overflowItem);
                                xPos += overflowWidth;
                                yPos = yStart;
                                totalWidth += columnWidth + overflowWidth;
                                columnWidth = baseWidth;
                                overflowItem.a(previousInfrequent);
                            }
                            Rectangle itemRect = new Rectangle(xPos, yPos, itemWidth, itemHeight);
                            MenuItemLayout item = new MenuItemLayout(command, itemRect, row, column);
                            // Marks the borders between runs of infrequent and normal items: the
                            // first item of an infrequent run gets c(true), and when a run ends,
                            // the last entry where h() is false gets b(true).
                            if (previousInfrequent != command.c()) {
                                if (command.c()) {
                                    item.c(true);
                                } else if (_drawCommands.Count > 0) {
                                    for (int index = _drawCommands.Count - 1; index >= 0; index--) {
                                        if (!(_drawCommands[index] as MenuItemLayout).h()) {
                                            (_drawCommands[index] as MenuItemLayout).b(true);
                                            break;
                                        }
                                    }
                                }
                            }
                            // Entries where h() is true do not change the running state, so a
                            // separator does not split a run.
                            if (!item.h()) {
                                previousInfrequent = command.c();
                            }
                            _drawCommands.Add(item);
                            columnItems.Add(item);
                            if (itemWidth > columnWidth) {
                                columnWidth = itemWidth;
                            }
                            yPos += itemHeight;
                            if (yPos > maxHeight) {
                                maxHeight = yPos;
                            }
                            row++;
                        }
                    }
                }
            }
            if (hasInfrequent) {
                // The expand item sits under the last column at the base width; the closing
                // ApplyColumnWidth widens it with that column.
                Rectangle expandRect = new Rectangle(xPos, yPos, baseWidth, imageRowHeight);
                MenuItemLayout expandItem = new MenuItemLayout(expandRect, true);
                _drawCommands.Add(expandItem);
                columnItems.Add(expandItem);
                yPos += imageRowHeight;
                if (yPos > maxHeight) {
                    maxHeight = yPos;
                }
            }
            ApplyColumnWidth(columnItems, columnWidth);
        } finally {
            if (g != null) {
                ((System.IDisposable)g).Dispose();
            }
        }
        // The DC is released only after the Graphics made from it has been disposed.
        NativeMethods.ReleaseDC(IntPtr.Zero, hDC);
        // Width is the left margin, every finished column and break (totalWidth), the last column
        // and the right margin; height is both vertical margins around the tallest column.
        int windowWidth = _metrics[(int) _style, 1] + totalWidth + columnWidth + _metrics[(int) _style, 3];
        int windowHeight = _metrics[(int) _style, 0] + maxHeight + _metrics[(int) _style, 2];
        SetVerticalSeparatorHeights(maxHeight);
        // Room for the shadow band that DrawBackground paints outside its main rectangle.
        int extraWidth = _metrics[(int) _style, 17];
        int extraHeight = _metrics[(int) _style, 16];
        if (_style == 0) {
            extraWidth += System.Windows.Forms.SystemInformation.Border3DSize.Width * 2;
            extraHeight += System.Windows.Forms.SystemInformation.Border3DSize.Height * 2;
        }
        return new System.Drawing.Size(windowWidth + extraWidth, windowHeight + extraHeight);
    }

    /// <summary>
    /// For the system highlight colour the lighter shades are translucent copies of it at alpha 70
    /// and 20, or plain window colour at low colour depth; a custom colour uses ControlPaint.Dark
    /// for the border and itself at alpha 70 for the lightest shade.
    /// </summary>
    private void DefineHighlightColors(Color baseColor) {
        _highlightColor = baseColor;
        if (_highlightColor == SystemColors.Highlight) {
            if (_lowColorDepth) {
                _highlightColorDark = SystemColors.Highlight;
                _highlightColorLight = SystemColors.Window;
                _highlightColorLightLight = SystemColors.Window;
            } else {
                _highlightColorDark = SystemColors.Highlight;
                _highlightColorLight = Color.FromArgb(70, _highlightColorDark);
                _highlightColorLightLight = Color.FromArgb(20, _highlightColorDark);
            }
        } else {
            _highlightColorDark = System.Windows.Forms.ControlPaint.Dark(baseColor);
            _highlightColorLight = baseColor;
            _highlightColorLightLight = Color.FromArgb(70, baseColor);
        }
    }

    /// <summary>
    /// Called on every EnsureResources as well as from the setter, so it disposes the previous
    /// brushes before making new ones. The default control colour at low colour depth uses system
    /// colours as they are; otherwise the menu and strip brushes are blends of the base colour from
    /// ColorHelper.a.
    /// </summary>
    private void DefineBackColors(Color baseColor) {
        _backColor = baseColor;
        if (_controlBrush != null) {
            _controlBrush.Dispose();
        }
        if (_controlLightBrush != null) {
            _controlLightBrush.Dispose();
        }
        if (_menuBrush != null) {
            _menuBrush.Dispose();
        }
        if (_backColor == SystemColors.Control && _lowColorDepth) {
            _menuBackColor = SystemColors.Window;
            _controlBrush = new SolidBrush(SystemColors.Control);
            _controlLightBrush = new SolidBrush(SystemColors.ControlDark);
            _menuBrush = new SolidBrush(_menuBackColor);
            _backColorLight = SystemColors.ControlLight;
            _backColorDark = SystemColors.ControlDark;
            _backColorDarkDark = SystemColors.ControlDarkDark;
            _backColorLightLight = SystemColors.ControlLightLight;
        } else {
            _menuBackColor = ColorHelper.a(SystemColors.Window, _backColor, 220);
            _controlBrush = new SolidBrush(ColorHelper.a(_backColor, Color.White, 200));
            _controlLightBrush = new SolidBrush(ColorHelper.a(_backColor, Color.White, 150));
            _menuBrush = new SolidBrush(_menuBackColor);
            _backColorLight = System.Windows.Forms.ControlPaint.Light(_backColor);
            _backColorDark = System.Windows.Forms.ControlPaint.Dark(_backColor);
            _backColorDarkDark = System.Windows.Forms.ControlPaint.DarkDark(_backColor);
            _backColorLightLight = System.Windows.Forms.ControlPaint.LightLight(_backColor);
        }
    }

    /// <summary>
    /// Draws straight onto the window; the area comes from the window rectangle, so it covers the
    /// shadow band too.
    /// </summary>
    private void RepaintAll() {
        NativeRect windowRect = default(NativeRect);
        NativeMethods.GetWindowRect(Handle, ref windowRect);
        Rectangle area = new Rectangle(0, 0, windowRect.c - windowRect.a, windowRect.d - windowRect.b);
        using (Graphics g = Graphics.FromHwnd(Handle)) {
            DrawBackground(g, area);
            DrawAllItems(g);
        }
    }

    /// <summary>
    /// Paints the frame, the image strip of every column, the shadow and the title. main leaves out
    /// the shadow band and one more pixel, because DrawRectangle covers one pixel beyond the width
    /// and height it is given.
    /// </summary>
    private void DrawBackground(Graphics g, Rectangle rect) {
        Rectangle main = new Rectangle(0, 0, rect.Width - 1 - _metrics[(int) _style, 16], rect.Height - 1 - _metrics[(int) _style, 17]);
        MenuStyle currentStyle = _style;
        switch (currentStyle) {
        case MenuStyle.g:
        {
            int stripWidth = _metrics[(int) _style, 5] + _imageWidth + _metrics[(int) _style, 7];
            int stripLeft = _metrics[(int) _style, 1];
            int stripTop = _metrics[(int) _style, 0];
            int stripHeight = main.Height - stripTop - _metrics[(int) _style, 2] - 1;
            // Each strip fill below is white first and then the control brush, so any translucency
            // in that brush blends against white.
            g.FillRectangle(_menuBrush, main);
            using (Pen borderPen = new Pen(_backColorDark)) {
                g.DrawRectangle(borderPen, main);
                // Paints over part of the border where the menu joins its control, so menu and
                // control look joined; the edge used depends on _direction, whether the menu hangs
                // below, and _popupDown, and is shifted by _leftOffset.
                if (_borderGap > 0) {
                    if (_direction == MenuDirection.b) {
                        if (_excludeTop) {
                            g.FillRectangle(Brushes.White, main.Left + 1 + _leftOffset, main.Top, _borderGap - 1, 1);
                            g.FillRectangle(_controlBrush, main.Left + 1 + _leftOffset, main.Top, _borderGap - 1, 1);
                        } else {
                            g.FillRectangle(Brushes.White, main.Left + 1 + _leftOffset, main.Bottom, _borderGap - 1, 1);
                            g.FillRectangle(_controlBrush, main.Left + 1 + _leftOffset, main.Bottom, _borderGap - 1, 1);
                        }
                    } else {
                        if (_excludeTop) {
                            g.FillRectangle(Brushes.White, main.Left, main.Top + 1 + _leftOffset, 1, _borderGap - 1);
                            g.FillRectangle(_controlBrush, main.Left, main.Top + 1 + _leftOffset, 1, _borderGap - 1);
                        } else if (_popupDown) {
                            g.FillRectangle(Brushes.White, main.Left, main.Bottom - 1 - _leftOffset, 1, _borderGap - 1);
                            g.FillRectangle(_controlBrush, main.Left, main.Bottom - 1 - _leftOffset, 1, _borderGap - 1);
                        } else {
                            g.FillRectangle(Brushes.White, main.Left, main.Bottom - _borderGap + 1, 1, _borderGap - 1);
                            g.FillRectangle(_controlBrush, main.Left, main.Bottom - _borderGap + 1, 1, _borderGap - 1);
                        }
                    }
                }
            }
            Rectangle stripRect = new Rectangle(stripLeft, stripTop, stripWidth, stripHeight);
            g.FillRectangle(Brushes.White, stripRect);
            g.FillRectangle(_controlBrush, stripRect);
            // Each column break item where c() is true starts a new column, so the image strip is
            // repeated just right of it.
            foreach(MenuItemLayout item in _drawCommands) {
                if (item.h() && item.c()) {
                    Rectangle itemRect = item.f();
                    stripRect.X = itemRect.Right;
                    g.FillRectangle(Brushes.White, stripRect);
                    g.FillRectangle(_controlBrush, stripRect);
                }
            }
            int rightLeft = main.Right + 1;
            int rightTop = main.Top + _metrics[(int) _style, 17];
            int bottomTop = main.Bottom + 1;
            int leftLeft = main.Left + _metrics[(int) _style, 16];
            int gapStart = main.Left + _leftOffset;
            int gapEnd = main.Left + _leftOffset + _borderGap;
            // When a control menu opens upward, the joint is at the bottom, so the bottom shadow
            // is drawn in two runs either side of the gap.
            if (_borderGap > 0 && !_excludeTop && _direction == MenuDirection.b) {
                int fullWidth = rect.Width;
                if (gapStart >= leftLeft) {
                    DrawShadowHorizontal(g, leftLeft, bottomTop, gapStart - leftLeft, _metrics[(int) _style, 17], GradientSegment.Leading);
                }
                if (gapEnd <= fullWidth) {
                    DrawShadowHorizontal(g, gapEnd, bottomTop, fullWidth - gapEnd, _metrics[(int) _style, 17], GradientSegment.Trailing);
                }
            } else {
                // With _direction 0 and the menu opening upward, the bottom shadow starts at the
                // very left edge.
                if (_direction == 0 && !_excludeTop) {
                    leftLeft = 0;
                }
                DrawShadowHorizontal(g, leftLeft, bottomTop, rightLeft, _metrics[(int) _style, 17], GradientSegment.Full);
            }
            // The right shadow starts metric 17 below the top and ends one pixel above the bottom
            // shadow.
            DrawShadowVertical(g, rightLeft, rightTop, _metrics[(int) _style, 16], bottomTop - rightTop - 1);
            break;
        }

        // Styles b and c follow the same steps as g, except that with the default back colour they
        // take their fill, border and gradient strip from the theme.
        case MenuStyle.b:
        case MenuStyle.c:
        {
            int stripWidth = _metrics[(int) _style, 5] + _imageWidth + _metrics[(int) _style, 7];
            int stripLeft = _metrics[(int) _style, 1];
            int stripTop = _metrics[(int) _style, 0];
            int stripHeight = main.Height - stripTop - _metrics[(int) _style, 2] - 1;
            if (_defaultBackColor) {
                if (_style == MenuStyle.b || _style == MenuStyle.c) {
                    using (Brush backBrush = new SolidBrush(_theme.g())) {
                        g.FillRectangle(backBrush, main);
                    }
                    using (Pen borderPen = new Pen(_theme.al())) {
                        g.DrawRectangle(borderPen, main);
                    }
                } else {
                    g.FillRectangle(_menuBrush, main);
                    using (Pen borderPen = new Pen(_backColorDark)) {
                        g.DrawRectangle(borderPen, main);
                    }
                }
            } else {
                g.FillRectangle(_menuBrush, main);
                using (Pen borderPen = new Pen(_backColorDark)) {
                    g.DrawRectangle(borderPen, main);
                }
            }
            if (_borderGap > 0) {
                if (_direction == MenuDirection.b) {
                    if (_excludeTop) {
                        g.FillRectangle(Brushes.White, main.Left + 1 + _leftOffset, main.Top, _borderGap - 1, 1);
                        g.FillRectangle(_controlBrush, main.Left + 1 + _leftOffset, main.Top, _borderGap - 1, 1);
                    } else {
                        g.FillRectangle(Brushes.White, main.Left + 1 + _leftOffset, main.Bottom, _borderGap - 1, 1);
                        g.FillRectangle(_controlBrush, main.Left + 1 + _leftOffset, main.Bottom, _borderGap - 1, 1);
                    }
                } else {
                    if (_excludeTop) {
                        g.FillRectangle(Brushes.White, main.Left, main.Top + 1 + _leftOffset, 1, _borderGap - 1);
                        g.FillRectangle(_controlBrush, main.Left, main.Top + 1 + _leftOffset, 1, _borderGap - 1);
                    } else if (_popupDown) {
                        g.FillRectangle(Brushes.White, main.Left, main.Bottom - 1 - _leftOffset, 1, _borderGap - 1);
                        g.FillRectangle(_controlBrush, main.Left, main.Bottom - 1 - _leftOffset, 1, _borderGap - 1);
                    } else {
                        g.FillRectangle(Brushes.White, main.Left, main.Bottom - _borderGap + 1, 1, _borderGap - 1);
                        g.FillRectangle(_controlBrush, main.Left, main.Bottom - _borderGap + 1, 1, _borderGap - 1);
                    }
                }
            }
            Rectangle stripRect = new Rectangle(stripLeft, stripTop, stripWidth, stripHeight);
            if (_defaultBackColor) {
                if (_style == MenuStyle.b || _style == MenuStyle.c) {
                    DrawGradientStrip(stripRect, g);
                } else {
                    g.FillRectangle(Brushes.White, stripRect);
                    g.FillRectangle(_controlBrush, stripRect);
                }
            } else {
                g.FillRectangle(Brushes.White, stripRect);
                g.FillRectangle(_controlBrush, stripRect);
            }

            foreach(MenuItemLayout item in _drawCommands) {
                if (item.h() && item.c()) {
                    stripRect.X = item.f().Right;
                    if (_defaultBackColor) {
                        if (_style == MenuStyle.b || _style == MenuStyle.c) {
                            DrawGradientStrip(stripRect, g);
                        } else {
                            g.FillRectangle(Brushes.White, stripRect);
                            g.FillRectangle(_controlBrush, stripRect);
                        }
                    } else {
                        g.FillRectangle(Brushes.White, stripRect);
                        g.FillRectangle(_controlBrush, stripRect);
                    }
                }
            }
            int rightLeft = main.Right + 1;
            int rightTop = main.Top + _metrics[(int) _style, 17];
            int bottomTop = main.Bottom + 1;
            int leftLeft = main.Left + _metrics[(int) _style, 16];
            int gapStart = main.Left + _leftOffset;
            int gapEnd = main.Left + _leftOffset + _borderGap;
            if (_borderGap > 0 && !_excludeTop && _direction == MenuDirection.b) {
                int fullWidth = rect.Width;
                if (gapStart >= leftLeft) {
                    DrawShadowHorizontal(g, leftLeft, bottomTop, gapStart - leftLeft, _metrics[(int) _style, 17], GradientSegment.Leading);
                }
                if (gapEnd <= fullWidth) {
                    DrawShadowHorizontal(g, gapEnd, bottomTop, fullWidth - gapEnd, _metrics[(int) _style, 17], GradientSegment.Trailing);
                }
            } else {
                if (_direction == 0 && !_excludeTop) {
                    leftLeft = 0;
                }
                DrawShadowHorizontal(g, leftLeft, bottomTop, rightLeft, _metrics[(int) _style, 17], GradientSegment.Full);
            }
            DrawShadowVertical(g, rightLeft, rightTop, _metrics[(int) _style, 16], bottomTop - rightTop - 1);
            break;

            }

        // Style a fills the whole area, shadow band included, and draws no border, strip or
        // shadow.
        case MenuStyle.a:
        {
            using (Brush backBrush = new SolidBrush(_backColor)) {
                g.FillRectangle(backBrush, rect);
            }
            break;

            }
        }
        if (_menuCommands.d().Length > 0) {
            DrawTitle(g, main);
        }
    }

    /// <summary>
    /// Layered windows get a soft shadow: a diagonal gradient square at the top when the run is
    /// long enough, then a left-to-right fade from alpha 48 to 0. Without layering it is a solid
    /// dark strip, and the window region has already cut its corners.
    /// </summary>
    private void DrawShadowVertical(Graphics g, int left, int top, int width, int height) {
        if (_layered) {
            Color baseColor = Color.Black;
            if (_defaultBackColor) {
                if (_style == MenuStyle.b || _style == MenuStyle.c) {
                    baseColor = _theme.al();
                }
            }
            Color cornerColor = Color.FromArgb(64, baseColor);
            Color edgeColor = Color.FromArgb(48, baseColor);
            Color clearColor = Color.FromArgb(0, baseColor);
            if (height >= _shadowLength) {
                using (LinearGradientBrush cornerBrush = new LinearGradientBrush(new Point(left - _shadowLength, top + _shadowLength), new Point(left + _shadowLength, top), cornerColor, clearColor)) {
                    g.FillRectangle(cornerBrush, left, top, _shadowLength, _shadowLength);
                    top += _shadowLength;
                    height -= _shadowLength;
                }
            }
            using (LinearGradientBrush edgeBrush = new LinearGradientBrush(new Point(left, 0), new Point(left + width, 0), edgeColor, clearColor)) {
                g.FillRectangle(edgeBrush, left, top, width, height + 1);
            }
        } else {
            using (SolidBrush shadowBrush = new SolidBrush(_backColorDark)) {
                g.FillRectangle(shadowBrush, left, top, width, height + 1);
            }
        }
    }

    /// <summary>
    /// Both gradient points share an x of 9999, so the edge gradient runs purely top to bottom
    /// whatever the run's position. The left corner is a diagonal gradient and the right corner is
    /// the cached bitmap; each takes _shadowLength off the run.
    /// </summary>
    private void DrawShadowHorizontal(Graphics g, int left, int top, int width, int height, GradientSegment segment) {
        if (_layered) {
            Color baseColor = Color.Black;
            if (_defaultBackColor) {
                if (_style == MenuStyle.b || _style == MenuStyle.c) {
                    baseColor = _theme.al();
                }
            }
            Color cornerColor = Color.FromArgb(64, baseColor);
            Color edgeColor = Color.FromArgb(48, baseColor);
            Color clearColor = Color.FromArgb(0, baseColor);
            if (segment != GradientSegment.Trailing && width >= _shadowLength) {
                using (LinearGradientBrush cornerBrush = new LinearGradientBrush(new Point(left + _shadowLength, top - _shadowLength), new Point(left, top + height), cornerColor, clearColor)) {
                    g.FillRectangle(cornerBrush, left, top, _shadowLength, height);
                    left += _shadowLength;
                    width -= _shadowLength;
                }
            }
            if (segment != GradientSegment.Leading && width >= _shadowLength) {
                try {
                    // A failure while drawing the cached corner is swallowed; the width is still
                    // reduced, so the rest of the run is drawn the same either way.
                    g.DrawImageUnscaled(GetShadowCache(_shadowLength, height), left + width - _shadowLength, top);
                } catch {
                }
                width -= _shadowLength;
            }
            using (LinearGradientBrush edgeBrush = new LinearGradientBrush(new Point(9999, top), new Point(9999, top + height), edgeColor, clearColor)) {
                g.FillRectangle(edgeBrush, left, top, width, height);
            }
        } else {
            using (SolidBrush shadowBrush = new SolidBrush(_backColorDark)) {
                g.FillRectangle(shadowBrush, left, top, width, height);
            }
        }
    }

    /// <summary>
    /// Paints the rotated title strip at the left of the menu. Brushes supplied by the collection
    /// through a() and c() belong to it and are not disposed; the ones made here from e() and h()
    /// are.
    /// </summary>
    private void DrawTitle(Graphics g, Rectangle rect) {
        Rectangle titleRect = new Rectangle(rect.Left, rect.Top, _titleWidth - _metrics[(int) _style, 20], rect.Height);
        Brush backBrush = null;
        bool disposeBack = true;
        if (_menuCommands.a() != null) {
            backBrush = _menuCommands.a();
            disposeBack = false;
            titleRect.Width += 1;
        } else {
            backBrush = new SolidBrush(_menuCommands.e());
        }
        g.FillRectangle(backBrush, titleRect);
        if (disposeBack) {
            backBrush.Dispose();
        }
        // Metric columns 18 and 19 inset the text from the strip's sides and ends.
        titleRect.X += _metrics[(int) _style, 18];
        titleRect.Y += _metrics[(int) _style, 19];
        titleRect.Width -= _metrics[(int) _style, 18] * 2;
        titleRect.Height -= _metrics[(int) _style, 19] * 2;
        if (_style == 0) {
            titleRect.Height = titleRect.Height - System.Windows.Forms.SystemInformation.Border3DSize.Height * 2;
        }
        StringFormat format = new StringFormat();
        format.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
        format.Alignment = StringAlignment.Near;
        format.LineAlignment = StringAlignment.Center;
        Brush textBrush = null;
        bool disposeText = true;
        if (_menuCommands.c() != null) {
            textBrush = _menuCommands.c();
            disposeText = false;
        } else {
            textBrush = new SolidBrush(_menuCommands.h());
        }
        TextPainter.a(g, _menuCommands.d(), _menuCommands.i(), titleRect, textBrush, format);
        if (disposeText) {
            textBrush.Dispose();
        }
        format.Dispose();
    }

    /// <summary>
    /// Draws one entry in the state given. m() entries draw as a centred stock image, and h()
    /// entries as separators, vertical when c() is true. All other entries draw background,
    /// caption, shortcut, check box or image, and the arrow shown when k() is true.
    /// </summary>
    internal void PaintItem(Graphics g, MenuItemLayout item, bool highlighted) {
        Rectangle itemRect = item.f();
        MenuCommand command = item.b();
        int textGap = _metrics[(int) _style, 8];
        int imageGapLeft = _metrics[(int) _style, 5];
        int imageGapRight = _metrics[(int) _style, 7];
        int imageLeft = itemRect.Left + imageGapLeft;
        int stripWidth = imageGapLeft + _imageWidth + imageGapRight;
        // Positions are measured back from the right edge: with row 0 values the arrow starts 5 +
        // 6 = 11 pixels in, and the text ends 4 + 2 further left, at 17.
        int arrowLeft = itemRect.Right - _metrics[(int) _style, 12] - _metrics[(int) _style, 11];
        int textRight = arrowLeft - _metrics[(int) _style, 10] - _metrics[(int) _style, 9];
        if (item.m()) {
            Rectangle expandRect = itemRect;
            if (_style == MenuStyle.g || _style == MenuStyle.b || _style == MenuStyle.c) {
                expandRect.X += stripWidth;
                expandRect.Width -= stripWidth;
            }
            int expandLeft = expandRect.Left + (expandRect.Width - _imageHeight) / 2;
            int expandTop = expandRect.Top + (expandRect.Height - _imageHeight) / 2;
            if (highlighted) {
                switch (_style) {
                case MenuStyle.g:
                {
                    // Width - 3 and Height - 1 keep the box, plus the pixel DrawRectangle adds,
                    // inside the item and off its left edge.
                    Rectangle boxRect = new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 3, itemRect.Height - 1);
                    using (Pen boxPen = new Pen(_highlightColorDark)) {
                        using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                            g.FillRectangle(whiteBrush, boxRect);
                        }
                        using (SolidBrush highlightBrush = new SolidBrush(_highlightColorLight)) {
                            g.FillRectangle(highlightBrush, boxRect);
                            g.DrawRectangle(boxPen, boxRect);
                        }
                    }
                    break;
                }

                case MenuStyle.b:
                case MenuStyle.c:
                {
                    Rectangle boxRect = new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 3, itemRect.Height - 1);
                    if (_defaultHighlightColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                        using (SolidBrush themeBrush = new SolidBrush(_theme.e())) {
                            g.FillRectangle(themeBrush, boxRect);
                        }
                    } else {
                        using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                            g.FillRectangle(whiteBrush, boxRect);
                        }
                        using (SolidBrush highlightBrush = new SolidBrush(_highlightColorLight)) {
                            g.FillRectangle(highlightBrush, boxRect);
                        }
                    }
                    if (_defaultHighlightColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                        using (Pen themePen = new Pen(_theme.a())) {
                            g.DrawRectangle(themePen, boxRect);
                        }
                    } else {
                        using (Pen boxPen = new Pen(_highlightColorDark)) {
                            g.DrawRectangle(boxPen, boxRect);
                        }
                    }
                    break;
                }

                case MenuStyle.a:
                {
                    expandRect.Inflate(-2, -2);
                    using (Pen lightPen = new Pen(_backColorLightLight)) {
                        using (Pen darkPen = new Pen(_backColorDarkDark)) {
                            g.DrawLine(lightPen, expandRect.Right, expandRect.Top, expandRect.Left, expandRect.Top);
                            g.DrawLine(lightPen, expandRect.Left, expandRect.Top, expandRect.Left, expandRect.Bottom);
                            g.DrawLine(darkPen, expandRect.Left, expandRect.Bottom, expandRect.Right, expandRect.Bottom);
                            g.DrawLine(darkPen, expandRect.Right, expandRect.Bottom, expandRect.Right, expandRect.Top);
                        }
                    }
                    break;
                }
                }
            } else {
                switch (_style) {
                case MenuStyle.g:
                {
                    g.FillRectangle(_menuBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                    g.FillRectangle(Brushes.White, new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height));
                    g.FillRectangle(_controlBrush, new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height));
                    break;
                }

                case MenuStyle.b:
                case MenuStyle.c:
                {
                    Rectangle stripRect = new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height);
                    if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                        using (Brush themeBrush = new SolidBrush(_theme.g())) {
                            g.FillRectangle(themeBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                        }
                        DrawGradientStrip(stripRect, g);
                    } else {
                        g.FillRectangle(_menuBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                        g.FillRectangle(Brushes.White, stripRect);
                        g.FillRectangle(_controlBrush, stripRect);
                    }
                    break;
                }

                case MenuStyle.a:
                {
                    using (SolidBrush backBrush = new SolidBrush(_backColor)) {
                        g.FillRectangle(backBrush, new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width, itemRect.Height));
                    }
                    break;
                }
                }
            }
            // The ImageList indexer returns a new bitmap on each call, which is why every stock
            // image taken here is disposed after drawing.
            Image expandImage = _menuImages.Images[6];
            g.DrawImage(expandImage, expandLeft, expandTop);
            expandImage.Dispose();
            return;
        }
        // Separators are never highlighted, so highlighted is not read in this branch.
        if (item.h()) {
            if (item.c()) {
                switch (_style) {
                case MenuStyle.g:
                {
                    using (Pen separatorPen = new Pen(_backColorDark)) {
                        g.DrawLine(separatorPen, itemRect.Left, itemRect.Top, itemRect.Left, itemRect.Bottom);
                    }
                    break;
                }

                case MenuStyle.b:
                case MenuStyle.c:
                {
                    if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                        using (Pen themePen = new Pen(_theme.w())) {
                            g.DrawLine(themePen, itemRect.Left, itemRect.Top, itemRect.Left, itemRect.Bottom);
                        }
                    } else {
                        using (Pen separatorPen = new Pen(_backColorDark)) {
                            g.DrawLine(separatorPen, itemRect.Left, itemRect.Top, itemRect.Left, itemRect.Bottom);
                        }
                    }
                    break;
                }

                case MenuStyle.a:
                {
                    ButtonBorderStyle sideStyle = ButtonBorderStyle.Inset;
                    ButtonBorderStyle endStyle = ButtonBorderStyle.Inset;
                    Rectangle separatorRect = new Rectangle(itemRect.Left + 1, itemRect.Top, 2, itemRect.Height);
                    System.Windows.Forms.ControlPaint.DrawBorder(g, separatorRect, _backColor, 1, sideStyle, _backColor, 0, endStyle, _backColor, 1, sideStyle, _backColor, 0, endStyle);
                    break;
                }
                }
            } else {
                switch (_style) {
                case MenuStyle.g:
                {
                    Rectangle stripRect = new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height);
                    g.FillRectangle(Brushes.White, stripRect);
                    g.FillRectangle(_controlBrush, stripRect);
                    using (Pen separatorPen = new Pen(Color.FromArgb(75, _textColor))) {
                        g.DrawLine(separatorPen, itemRect.Left + stripWidth + textGap, itemRect.Top + 2, itemRect.Right, itemRect.Top + 2);
                    }
                    break;
                }

                case MenuStyle.b:
                case MenuStyle.c:
                {
                    Rectangle stripRect = new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height);
                    if (_defaultBackColor) {
                        if (_style == MenuStyle.b || _style == MenuStyle.c) {
                            DrawGradientStrip(stripRect, g);
                        } else {
                            g.FillRectangle(Brushes.White, stripRect);
                            g.FillRectangle(_controlBrush, stripRect);
                        }
                    } else {
                        g.FillRectangle(Brushes.White, stripRect);
                        g.FillRectangle(_controlBrush, stripRect);
                    }
                    if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                        using (Pen themePen = new Pen(_theme.w())) {
                            g.DrawLine(themePen, itemRect.Left + stripWidth + textGap, itemRect.Top + 2, itemRect.Right, itemRect.Top + 2);
                        }
                    } else {
                        using (Pen separatorPen = new Pen(Color.FromArgb(75, _textColor))) {
                            g.DrawLine(separatorPen, itemRect.Left + stripWidth + textGap, itemRect.Top + 2, itemRect.Right, itemRect.Top + 2);
                        }
                    }
                    break;
                }

                case MenuStyle.a:
                {
                    // Style a marks infrequent separators with a lighter background when
                    // HighlightInfrequent is on.
                    if (item.n() && _highlightInfrequent) {
                        using (SolidBrush infrequentBrush = new SolidBrush(_backColorLight)) {
                            g.FillRectangle(infrequentBrush, itemRect);
                        }
                    }
                    ButtonBorderStyle sideStyle = ButtonBorderStyle.Inset;
                    ButtonBorderStyle endStyle = ButtonBorderStyle.Inset;
                    Rectangle separatorRect = new Rectangle(itemRect.Left + 2, itemRect.Top + 2, itemRect.Width - 4, 2);
                    System.Windows.Forms.ControlPaint.DrawBorder(g, separatorRect, _backColor, 0, endStyle, _backColor, 1, sideStyle, _backColor, 0, endStyle, _backColor, 1, sideStyle);
                    break;
                }
                }
            }
            return;
        }
        // Text begins after the image strip and the gap from metric column 8.
        int textLeft = itemRect.Left + stripWidth + textGap;
        if (highlighted) {
            switch (_style) {
            case MenuStyle.g:
            {
                Rectangle boxRect = new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 3, itemRect.Height - 1);
                using (Pen boxPen = new Pen(_highlightColorDark)) {
                    using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                        g.FillRectangle(whiteBrush, boxRect);
                    }
                    using (SolidBrush highlightBrush = new SolidBrush(_highlightColorLight)) {
                        g.FillRectangle(highlightBrush, boxRect);
                        g.DrawRectangle(boxPen, boxRect);
                    }
                }
                break;
            }

            case MenuStyle.b:
            case MenuStyle.c:
            {
                Rectangle boxRect = new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 3, itemRect.Height - 1);
                if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                    using (SolidBrush themeBrush = new SolidBrush(_theme.e())) {
                        g.FillRectangle(themeBrush, boxRect);
                    }
                } else {
                    using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                        g.FillRectangle(whiteBrush, boxRect);
                    }
                    using (SolidBrush highlightBrush = new SolidBrush(_highlightColorLight)) {
                        g.FillRectangle(highlightBrush, boxRect);
                    }
                }
                if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                    using (Pen themePen = new Pen(_theme.a())) {
                        g.DrawRectangle(themePen, boxRect);
                    }
                } else {
                    using (Pen boxPen = new Pen(_highlightColorDark)) {
                        g.DrawRectangle(boxPen, boxRect);
                    }
                }
                break;
            }

            case MenuStyle.a:
            {
                using (SolidBrush highlightBrush = new SolidBrush(_highlightColorDark)) {
                    g.FillRectangle(highlightBrush, itemRect);
                }
                break;
            }
            }
        } else {
            switch (_style) {
            case MenuStyle.g:
            {
                g.FillRectangle(_menuBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                if (item.n() && _highlightInfrequent) {
                    // Infrequent items get the lighter brush behind their text area only, not
                    // behind the strip.
                    g.FillRectangle(Brushes.White, new Rectangle(textLeft, itemRect.Top, itemRect.Right - textLeft - textGap, itemRect.Height));
                    g.FillRectangle(_controlLightBrush, new Rectangle(textLeft, itemRect.Top, itemRect.Right - textLeft - textGap, itemRect.Height));
                }
                Rectangle stripRect = new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height);
                g.FillRectangle(Brushes.White, stripRect);
                g.FillRectangle(_controlBrush, stripRect);
                break;
            }

            case MenuStyle.b:
            case MenuStyle.c:
            {
                Rectangle stripRect = new Rectangle(itemRect.Left, itemRect.Top, stripWidth, itemRect.Height);
                if (_defaultBackColor && (_style == MenuStyle.b || _style == MenuStyle.c)) {
                    using (Brush themeBrush = new SolidBrush(_theme.g())) {
                        g.FillRectangle(themeBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                    }
                    DrawGradientStrip(stripRect, g);
                } else {
                    g.FillRectangle(_menuBrush, new Rectangle(itemRect.Left + 1, itemRect.Top, itemRect.Width - 1, itemRect.Height));
                    if (item.n() && _highlightInfrequent) {
                        g.FillRectangle(Brushes.White, new Rectangle(textLeft, itemRect.Top, itemRect.Right - textLeft - textGap, itemRect.Height));
                        g.FillRectangle(_controlLightBrush, new Rectangle(textLeft, itemRect.Top, itemRect.Right - textLeft - textGap, itemRect.Height));
                    }
                    g.FillRectangle(Brushes.White, stripRect);
                    g.FillRectangle(_controlBrush, stripRect);
                }
                break;
            }

            case MenuStyle.a:
            {
                if (item.n() && _highlightInfrequent) {
                    using (SolidBrush infrequentBrush = new SolidBrush(_backColorLight)) {
                        g.FillRectangle(infrequentBrush, new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width, itemRect.Height));
                    }
                } else {
                    using (SolidBrush backBrush = new SolidBrush(_backColor)) {
                        g.FillRectangle(backBrush, new Rectangle(itemRect.Left, itemRect.Top, itemRect.Width, itemRect.Height));
                    }
                }
                // In style a, d() and l() add a dark top line and a light bottom line, framing an
                // infrequent run when HighlightInfrequent is on.
                if (item.d() && _highlightInfrequent) {
                    using (Pen topPen = new Pen(_backColorDark)) {
                        g.DrawLine(topPen, itemRect.Left, itemRect.Top, itemRect.Right, itemRect.Top);
                    }
                }
                if (item.l() && _highlightInfrequent) {
                    using (Pen bottomPen = new Pen(_backColorLightLight)) {
                        g.DrawLine(bottomPen, itemRect.Left, itemRect.Bottom - 1, itemRect.Right, itemRect.Bottom - 1);
                    }
                }
                break;
            }
            }
        }
        Rectangle textRect = new Rectangle(textLeft, itemRect.Top, textRight - textLeft, itemRect.Height);
        StringFormat format = new StringFormat();
        format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
        format.Alignment = StringAlignment.Near;
        format.LineAlignment = StringAlignment.Center;
        format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
        Brush textBrush;
        // Enabled items use the highlight text colour only in styles other than g, b and c, whose
        // highlight boxes are light; disabled items use GrayText.
        if (command.j()) {
            if (!highlighted || _style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b) {
                textBrush = new SolidBrush(_textColor);
            } else {
                textBrush = new SolidBrush(_highlightTextColor);
            }
        } else {
            textBrush = new SolidBrush(SystemColors.GrayText);
        }
        Rectangle shadowRect = textRect;
        shadowRect.Offset(1, 1);
        // A disabled item in the style with value 0 gets a white copy of its text one pixel down
        // and right under the gray text.
        if (command.j() || _style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b) {
            g.DrawString(command.i(), _textFont, textBrush, textRect, format);
        } else {
            if (_style == 0) {
                using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                    g.DrawString(command.i(), _textFont, whiteBrush, shadowRect, format);
                }
            }
            g.DrawString(command.i(), _textFont, textBrush, textRect, format);
        }
        // The shortcut shares the text rectangle but is aligned to the far side.
        if (command.g() != 0) {
            format.Alignment = StringAlignment.Far;
            if (command.j() || _style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b) {
                g.DrawString(GetShortcutText(command.g()), _textFont, textBrush, textRect, format);
            } else {
                if (_style == 0) {
                    using (SolidBrush whiteBrush = new SolidBrush(Color.White)) {
                        g.DrawString(GetShortcutText(command.g()), _textFont, whiteBrush, shadowRect, format);
                    }
                }
                g.DrawString(GetShortcutText(command.g()), _textFont, textBrush, textRect, format);
            }
        }
        textBrush.Dispose();
        // Images and the arrow are centred vertically in the item.
        int imageTop = itemRect.Top + (itemRect.Height - _imageHeight) / 2;
        Image image = null;
        bool disposeImage = false;
        // When p() is true a framed box is drawn behind a stock image, chosen by a() and by the
        // highlighted state in style 0; the box colours come from the highlight shades or from the
        // theme.
        if (command.p()) {
            switch (_style) {
            case MenuStyle.g:
            {
                Pen boxPen;
                Brush boxBrush;
                if (command.j()) {
                    boxPen = new Pen(_highlightColorDark);
                    boxBrush = new SolidBrush(_highlightColorLightLight);
                } else {
                    boxPen = new Pen(SystemColors.GrayText);
                    boxBrush = new SolidBrush(Color.FromArgb(20, SystemColors.GrayText));
                }
                Rectangle boxRect = new Rectangle(imageLeft - 1, imageTop - 1, _imageHeight + 2, _imageWidth + 2);
                g.FillRectangle(boxBrush, boxRect);
                g.DrawRectangle(boxPen, boxRect);
                boxPen.Dispose();
                boxBrush.Dispose();
                break;
            }

            case MenuStyle.b:
            case MenuStyle.c:
            {
                using (Pen boxPen = new Pen(_theme.a())) {
                    Brush boxBrush;
                    if (highlighted) {
                        boxBrush = new SolidBrush(_theme.am());
                    } else {
                        boxBrush = new SolidBrush(_theme.r());
                    }
                    Rectangle boxRect = new Rectangle(imageLeft - 1, imageTop - 1, _imageHeight + 2, _imageWidth + 2);
                    g.FillRectangle(boxBrush, boxRect);
                    g.DrawRectangle(boxPen, boxRect);
                    boxBrush.Dispose();
                }
                break;
            }
            }
            if (command.a()) {
                if (highlighted && _style == 0) {
                    image = _menuImages.Images[4];
                } else {
                    image = _menuImages.Images[1];
                }
            } else {
                if (highlighted && _style == 0) {
                    image = _menuImages.Images[3];
                } else {
                    image = _menuImages.Images[0];
                }
            }
            disposeImage = true;
        } else {
            // An image from e() belongs to the command and is not disposed; one taken from the
            // list in q() at s() is a copy and is. Any failure falls back to stock image 7.
            try {
                if (command.e() != null) {
                    image = command.e();
                } else if (command.q() != null && command.s() >= 0) {
                    image = command.q().Images[command.s()];
                    disposeImage = true;
                }
            } catch (System.Exception) {
                image = _menuImages.Images[7];
                disposeImage = true;
            }
        }
        format.Dispose();
        if (image != null) {
            if (command.j()) {
                // Highlighted style g items get a raised look: every non-transparent pixel of a
                // copy turns flat gray, which is drawn one pixel down-right, with the real image
                // one pixel up-left.
                if (highlighted && !command.p() && _style == MenuStyle.g) {
                    Bitmap shadowImage = new Bitmap((Bitmap)image);
                    Color   shadowColor = Color.FromArgb(154, 156, 146);
                    Color   transparent = Color.FromArgb(0, 0, 0, 0);
                    for (int x = 0; x < image.Width; x++) {
                        for (int y = 0; y < image.Height; y++) {
                            if (shadowImage.GetPixel(x, y) != transparent) {
                                shadowImage.SetPixel(x, y, shadowColor);
                            }
                        }
                    }
                    g.DrawImage(shadowImage, imageLeft + 1, imageTop + 1);
                    g.DrawImage(image, imageLeft - 1, imageTop - 1);
                    shadowImage.Dispose();
                } else {
                    Bitmap fadedImage = new Bitmap(image);
                    Color   transparent = Color.FromArgb(0, 0, 0, 0);
                    for (int x = 0; x < image.Width; x++) {
                        for (int y = 0; y < image.Height; y++) {
                            Color pixel = fadedImage.GetPixel(x, y);
                            if (pixel != transparent) {
                                // Lightens each channel by a step that shrinks as the channel
                                // grows: 0 becomes 76, 100 becomes 138, and anything from 224 up
                                // is unchanged, so no result goes past 255.
                                Color faded = Color.FromArgb(pixel.R + 76 - (pixel.R + 32) / 64 * 19, pixel.G + 76 - (pixel.G + 32) / 64 * 19, pixel.B + 76 - (pixel.B + 32) / 64 * 19);
                                fadedImage.SetPixel(x, y, faded);
                            }
                        }
                    }
                    g.DrawImage(fadedImage, imageLeft, imageTop);
                    fadedImage.Dispose();
                }
            } else {
                // Disabled images are drawn by ControlPaint.DrawImageDisabled instead of the
                // copy-and-recolour paths.
                System.Windows.Forms.ControlPaint.DrawImageDisabled(g, image, imageLeft, imageTop, SystemColors.HighlightText);
            }
            if (disposeImage) {
                image.Dispose();
            }
        }
        if (item.k()) {
            if (command.j()) {
                int arrowIndex = 2;
                if (highlighted && _style == 0) {
                    arrowIndex = 5;
                }
                Image arrowImage = _menuImages.Images[arrowIndex];
                g.DrawImage(arrowImage, arrowLeft, imageTop);
                arrowImage.Dispose();
            } else {
                Image arrowImage = _menuImages.Images[2];
                System.Windows.Forms.ControlPaint.DrawImageDisabled(g, arrowImage, arrowLeft, imageTop, _highlightTextColor);
                arrowImage.Dispose();
            }
        }
    }

    private void DrawAllItems(Graphics g) {
        for (int index = 0; index < _drawCommands.Count; index++) {
            MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
            PaintItem(g, item, index == _trackItem);
        }
    }

    /// <summary>
    /// Digit keys are spelled out by hand from the modifier bits, in the fixed order Shift, Ctrl,
    /// Alt, so Ctrl+Shift+5 becomes "Shift+Ctrl+5". Every other shortcut is turned into text by the
    /// Keys type converter.
    /// </summary>
    private string GetShortcutText(Shortcut shortcut) {
        char key = (char) ((int) shortcut & 0xffff);
        if (key >= '0' && key <= '9') {
            string text = "";
            int modifiers = (int) ((int) shortcut & 0xffff0000);
            if ((modifiers & 0x00010000) != 0) {
                text += "Shift+";
            }
            if ((modifiers & 0x00020000) != 0) {
                text += "Ctrl+";
            }
            if ((modifiers & 0x00040000) != 0) {
                text += "Alt+";
            }
            text += key;
            return text;
        } else {
            return TypeDescriptor.GetConverter(typeof (Keys)).ConvertToString((Keys) shortcut);
        }
    }

    /// <summary>
    /// Walks backwards with wrap-around, stopping after one lap. From _trackItem 2 of 5 it tries 1,
    /// 0, 4, 3 and returns false on coming back to 2; from -1 it starts at the last entry and
    /// returns false on reaching -1 again. It returns true once it has moved the selection.
    /// </summary>
    private bool SelectPreviousItem() {
        int index = _trackItem;
        int start = index;
        for (int count = 0; count < _drawCommands.Count; count++) {
            index--;
            if (index == start) {
                return false;
            }
            if (index < 0) {
                index = _drawCommands.Count - 1;
            }
            MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
            if (!item.h() && item.o() && index != _trackItem) {
                SwitchSelection(_trackItem, index, false, false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks forward with wrap-around for at most Count steps; from -1 the first candidate is entry
    /// 0.
    /// </summary>
    private bool SelectNextItem() {
        int index = _trackItem;
        for (int count = 0; count < _drawCommands.Count; count++) {
            index++;
            if (index >= _drawCommands.Count) {
                index = 0;
            }
            MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
            if (!item.h() && item.o() && index != _trackItem) {
                SwitchSelection(_trackItem, index, false, false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves to the previous column, choosing the selectable entry with the highest row not below
    /// the current one. In the first column, or with nothing to move to, it leaves the menu. For a
    /// control menu, _returnDir -1 then lets the owner move to the item on the left.
    /// </summary>
    private void ProcessLeftKey() {
        bool hasOwner = _parentMenu != null || _parentControl != null;
        bool leave = false;
        if (_trackItem != -1) {
            MenuItemLayout current = _drawCommands[_trackItem] as MenuItemLayout;
            int column = current.a();
            int row = current.e();
            if (column > 0) {
                int newIndex = -1;
                int bestRow = -1;
                int targetColumn = column - 1;
                MenuItemLayout target = null;
                // Example: from row 3 of column 1, rows 0, 2 and 5 of column 0 give row 2.
                for (int index = 0; index < _drawCommands.Count; index++) {
                    MenuItemLayout candidate = _drawCommands[index] as MenuItemLayout;
                    if (candidate.a() == targetColumn && candidate.e() <= row && candidate.e() > bestRow && !candidate.h() && candidate.o()) {
                        bestRow = candidate.e();
                        target = candidate;
                        newIndex = index;
                    }
                }
                if (target != null) {
                    SwitchSelection(_trackItem, newIndex, false, false);
                } else {
                    leave = true;
                }
            } else {
                leave = true;
            }
        } else if (_parentMenu != null) {
            if (!SelectPreviousItem()) {
                leave = true;
            }
        } else {
            leave = true;
        }
        if (hasOwner) {
            if (leave) {
                _returnCommand = null;
                _timer.Stop();
                _exitLoop = true;
                if (_parentMenu == null) {
                    _returnDir = -1;
                }
            }
        }
    }

    /// <summary>
    /// Opens the highlighted submenu, or moves to the next column the same way ProcessLeftKey moves
    /// back. Only with a parent control does leaving end the loop, with _returnDir 1. The result
    /// tells the loop a submenu open was posted.
    /// </summary>
    private bool ProcessRightKey() {
        bool hasOwner = _parentControl != null;
        bool leave = false;
        bool openedSubMenu = false;
        if (_trackItem != -1) {
            MenuItemLayout current = _drawCommands[_trackItem] as MenuItemLayout;
            if (current.k()) {
                PostOpenSubMenu(_trackItem, true);
                openedSubMenu = true;
            } else {
                int column = current.a();
                int row = current.e();
                int newIndex = -1;
                int bestRow = -1;
                int targetColumn = column + 1;
                MenuItemLayout target = null;
                for (int index = 0; index < _drawCommands.Count; index++) {
                    MenuItemLayout candidate = _drawCommands[index] as MenuItemLayout;
                    if (candidate.a() == targetColumn && candidate.e() <= row && candidate.e() > bestRow && !candidate.h() && candidate.o()) {
                        bestRow = candidate.e();
                        target = candidate;
                        newIndex = index;
                    }
                }
                if (target != null) {
                    SwitchSelection(_trackItem, newIndex, false, false);
                } else {
                    leave = true;
                }
            }
        } else if (_parentMenu != null) {
            if (!SelectNextItem()) {
                leave = true;
            }
        } else {
            leave = true;
        }
        if (hasOwner) {
            if (leave) {
                _returnCommand = null;
                _timer.Stop();
                _exitLoop = true;
                _returnDir = 1;
            }
        }
        return openedSubMenu;
    }

    /// <summary>
    /// Finds the first selectable entry whose g() equals the key. A submenu entry is only
    /// highlighted, with mouseChange true so the timer opens it, and -1 is returned; any other
    /// entry's index is returned for the caller to pick.
    /// </summary>
    private int ProcessMnemonic(char key) {
        for (int index = 0; index < _drawCommands.Count; index++) {
            MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
            if (item.o() && key == item.g()) {
                if (item.k()) {
                    if (_trackItem != index) {
                        SwitchSelection(_trackItem, index, true, false);
                    }
                    return -1;
                } else {
                    return index;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// The low word of the lParam is x and the high word y, each sign-extended through short, so
    /// 0x00C80064 gives (100, 200) and 0xFFFF gives -1. Messages outside the listed ids are
    /// converted from client to screen coordinates.
    /// </summary>
    internal ScreenPoint GetMessagePoint(NativeMessage msg) {
        ScreenPoint point;
        point.a = (short)((int)msg.d & 0xffff);
        point.b = (short)(((int)msg.d & -65536) >> 16);
        if (msg.b != 162 && msg.b != 168 && msg.b != 165 && msg.b != 172 && msg.b != 161 && msg.b != 167 && msg.b != 164 && msg.b != 171) {
            NativeMethods.ClientToScreen(msg.a, ref point);
        }
        return point;
    }

    /// <summary>
    /// Reports the point as over the parent control only for mouse-move messages; any other id
    /// returns false.
    /// </summary>
    internal bool IsOverOwner(ScreenPoint point, ref NativeMessage msg) {
        if (msg.b == 512 && _parentControl != null) {
            NativeRect ownerRect = default(NativeRect);
            NativeMethods.GetWindowRect(_parentControl.Handle, ref ownerRect);
            if (point.a >= ownerRect.a && point.a <= ownerRect.c && point.b >= ownerRect.b && point.b <= ownerRect.d) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Searches this menu's ancestors, not its children, starting with the parent: a child's loop
    /// uses it to pass mouse input up the chain.
    /// </summary>
    internal PopupMenu HitTestChild(ScreenPoint point, ref NativeMessage msg) {
        if (_parentMenu != null) {
            return _parentMenu.HitTest(point);
        }
        return null;
    }

    /// <summary>
    /// Tests this window's screen rectangle, then walks up through each parent in turn, returning
    /// the first menu that contains the point.
    /// </summary>
    internal PopupMenu HitTest(ScreenPoint point) {
        NativeRect windowRect = default(NativeRect);
        NativeMethods.GetWindowRect(Handle, ref windowRect);
        if (point.a >= windowRect.a && point.a <= windowRect.c && point.b >= windowRect.b && point.b <= windowRect.d) {
            return this;
        }
        if (_parentMenu != null) {
            return _parentMenu.HitTest(point);
        }
        return null;
    }

    /// <summary>
    /// Moves the highlight, fires Deselected and Selected, and sets up the timer. Layered windows
    /// are redrawn once at the end, the rest item by item. An entry that cannot be selected leaves
    /// nothing highlighted. With a child open the timer restarts at the selection delay, so moving
    /// away closes the child; reverting skips both timer starts.
    /// </summary>
    private void SwitchSelection(int oldItem, int newItem, bool mouseChange, bool reverting) {
        bool updateLayered = false;
        using (Graphics g = Graphics.FromHwnd(Handle)) {
            if (oldItem != -1) {
                MenuItemLayout previous = _drawCommands[oldItem] as MenuItemLayout;
                if (_layered) {
                    updateLayered = true;
                } else {
                    PaintItem(g, _drawCommands[oldItem] as MenuItemLayout, false);
                }
                if (previous.b() != null) {
                    OnDeselected(previous.b());
                }
            }
            if (newItem != -1) {
                _timer.Stop();
                if (!reverting && _childMenu != null) {
                    _timer.Interval = _selectionDelay;
                    _timer.Start();
                }
                MenuItemLayout next = _drawCommands[newItem] as MenuItemLayout;
                if (!next.h() && next.o()) {
                    if (_layered) {
                        updateLayered = true;
                    } else {
                        PaintItem(g, next, true);
                    }
                    if (!reverting) {
                        if (mouseChange) {
                            // A mouse highlight starts the timer that opens a submenu or expands,
                            // with the longer delay for m() entries.
                            if (next.m()) {
                                _timer.Interval = _expansionDelay;
                            } else {
                                _timer.Interval = _selectionDelay;
                            }
                            _timer.Start();
                        }
                    }
                    if (next.b() != null) {
                        OnSelected(next.b());
                    }
                } else {
                    newItem = -1;
                }
            }
            _trackItem = newItem;
            if (_layered) {
                if (updateLayered) {
                    UpdateLayeredOpaque();
                }
            }
        }
    }

    /// <summary>
    /// One-shot. If a child is open on another entry it is told to close; if it is open on the
    /// entry still highlighted, nothing more happens. Otherwise the highlighted entry's submenu is
    /// opened or the hidden items are expanded.
    /// </summary>
    private void OnTimerExpire(object sender, EventArgs e) {
        _timer.Stop();
        bool proceed = true;
        if (_childMenu != null) {
            if (_popupItem != _trackItem) {
                NativeMethods.PostMessage(_childMenu.Handle, _dismissMessage, 0, 0);
            } else {
                proceed = false;
            }
        }
        if (proceed && _trackItem != -1) {
            MenuItemLayout item = _drawCommands[_trackItem] as MenuItemLayout;
            if (item.k()) {
                PostOpenSubMenu(_trackItem, false);
            } else if (item.m()) {
                ExpandInfrequent();
            }
        }
    }

    /// <summary>
    /// Posted instead of opened at once, so the nested loop starts from WndProc when the message is
    /// dispatched and not inside the current handler; wParam holds the entry index and lParam the
    /// selectFirst flag.
    /// </summary>
    private void PostOpenSubMenu(int itemIndex, bool selectFirst) {
        NativeMethods.PostMessage(Handle, _openSubMenuMessage, (uint)itemIndex, (uint)(selectFirst ? 1 : 0));
    }

    /// <summary>
    /// Creates the child menu, copies this menu's appearance to it, and runs its loop nested inside
    /// this call until it closes. The entry's corners are turned into screen points for the child's
    /// anchors. A choice made in the child, or a left/right exit, ends this loop as well, so
    /// closing cascades up the chain.
    /// </summary>
    private void OnOpenSubMenu(ref Message m) {
        int itemIndex = (int) m.WParam;
        bool selectFirst = m.LParam != IntPtr.Zero;
        _popupItem = itemIndex;
        _childMenu = new PopupMenu();
        MenuItemLayout item = _drawCommands[itemIndex] as MenuItemLayout;
        ScreenPoint rightPoint = default(ScreenPoint);
        ScreenPoint leftPoint = default(ScreenPoint);
        int returnDir;
        MenuCommand childCommand;
        Rectangle rightRect = item.f();
        rightPoint.a = rightRect.Right;
        Rectangle topRect = item.f();
        rightPoint.b = topRect.Top;
        NativeMethods.ClientToScreen(Handle, ref rightPoint);
        Rectangle leftRect = item.f();
        leftPoint.a = leftRect.Left;
        leftPoint.b = item.f().Top;
        NativeMethods.ClientToScreen(Handle, ref leftPoint);
        _childMenu.Style = Style;
        _childMenu.Font = Font;
        _childMenu.BackColor = BackColor;
        _childMenu.TextColor = TextColor;
        _childMenu.HighlightTextColor = HighlightTextColor;
        _childMenu.HighlightColor = HighlightColor;
        _childMenu.Animate = Animate;
        _childMenu.AnimateStyle = AnimateStyle;
        _childMenu.AnimateTime = AnimateTime;
        _childMenu.AllowLayered = AllowLayered;
        _childMenu._defaultBackColor = _defaultBackColor;
        _childMenu._defaultHighlightColor = _defaultHighlightColor;
        returnDir = 0;
        _childMenu.RememberExpansion = _rememberExpansion;
        // The child shows its hidden items from the start when the entry's r().g() is true.
        _childMenu._showInfrequent = item.b().r().g();
        _childMenu.HighlightInfrequent = _highlightInfrequent;
        item.b().n();
        childCommand = _childMenu.TrackFromParent(new Point(rightPoint.a, rightPoint.b), new Point(leftPoint.a, leftPoint.b), item.b().r(), this, selectFirst, _parentControl, _popupRight, _popupDown, _animateFirst, ref returnDir, ref _resultKind);
        // A command picked in this menu while the child was open is not overwritten by the child's
        // null.
        if (_returnCommand == null) {
            _returnCommand = childCommand;
        }
        item.b().h();
        _popupItem = -1;
        _childMenu = null;
        // Later submenus in this track open without animation.
        _animateFirst = false;
        if (_returnCommand != null || returnDir != 0) {
            _timer.Stop();
            _exitLoop = true;
            _returnDir = returnDir;
        }
    }

    /// <summary>
    /// The parent control wins over a Selected handler, and a parent menu is used only when there
    /// is neither, so a chain with no handler reports to its nearest ancestor that has one.
    /// </summary>
    public virtual void OnSelected(MenuCommand command) {
        if (_parentControl != null) {
            _parentControl.a(command);
        } else if (_selectedHandler != null) {
            _selectedHandler(command);
        } else if (_parentMenu != null) {
            _parentMenu.OnSelected(command);
        }
    }

    public virtual void OnDeselected(MenuCommand command) {
        if (_parentControl != null) {
            _parentControl.b(command);
        } else if (_deselectedHandler != null) {
            _deselectedHandler(command);
        } else if (_parentMenu != null) {
            _parentMenu.OnDeselected(command);
        }
    }

    /// <summary>
    /// Draws into an off-screen bitmap the size of the window and copies it across in one step, so
    /// the painting is not visible as it happens.
    /// </summary>
    private void OnPaint(ref Message m) {
        PaintStruct paintStruct = default(PaintStruct);
        IntPtr hDC = NativeMethods.BeginPaint(m.HWnd, ref paintStruct);
        NativeRect windowRect = default(NativeRect);
        NativeMethods.GetWindowRect(Handle, ref windowRect);
        Rectangle area = new Rectangle(0, 0, windowRect.c - windowRect.a, windowRect.d - windowRect.b);
        using (Graphics g = Graphics.FromHdc(hDC)) {
            Bitmap buffer = new Bitmap(area.Width, area.Height);
            using (Graphics bufferGraphics = Graphics.FromImage(buffer)) {
                DrawBackground(bufferGraphics, area);
                DrawAllItems(bufferGraphics);
            }
            g.DrawImageUnscaled(buffer, 0, 0);
        }
        NativeMethods.EndPaint(m.HWnd, ref paintStruct);
    }

    /// <summary>
    /// The application changing activation ends this menu's loop with no command.
    /// </summary>
    private void OnActivateApp(ref Message m) {
        _timer.Stop();
        _exitLoop = true;
    }

    /// <summary>
    /// Called up the chain when the pointer enters a child, so each ancestor highlights the entry
    /// whose child is open again, quietly and without starting the timer.
    /// </summary>
    private void RestoreSelection() {
        _timer.Stop();
        if (_popupItem != _trackItem) {
            SwitchSelection(_trackItem, _popupItem, false, true);
        }
        if (_parentMenu != null) {
            _parentMenu.RestoreSelection();
        }
    }

    /// <summary>
    /// Converts to window coordinates and highlights the entry under the pointer. Repeated events
    /// at the same spot are skipped through _lastMousePos, which stops the timer from being
    /// restarted while the pointer rests.
    /// </summary>
    private void OnMouseMove(int x, int y) {
        x -= _currentPoint.X;
        y -= _currentPoint.Y;
        if (_parentMenu != null) {
            _parentMenu.RestoreSelection();
        }
        _mouseOver = true;
        Point clientPos = new Point(x, y);
        if (_lastMousePos != clientPos) {
            for (int index = 0; index < _drawCommands.Count; index++) {
                MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
                if (item.f().Contains(clientPos) && _trackItem != index) {
                    SwitchSelection(_trackItem, index, true, false);
                }
            }
            _lastMousePos = clientPos;
        }
    }

    /// <summary>
    /// While a child is open the highlight stays on its entry; _lastMousePos is reset so the next
    /// move inside is treated as new.
    /// </summary>
    private void OnMouseLeave() {
        if (_trackItem != -1 && _childMenu == null) {
            SwitchSelection(_trackItem, -1, false, false);
        }
        _mouseOver = false;
        _lastMousePos = new Point(-1, -1);
    }

    /// <summary>
    /// Selects the entry under the pointer, then acts on it. A submenu entry not already open
    /// closes any other child and posts an open. m() entries expand. Any other entry closes an open
    /// child and ends the loop with its command.
    /// </summary>
    private void OnMouseUp(int x, int y) {
        x -= _currentPoint.X;
        y -= _currentPoint.Y;
        Point clientPos = new Point(x, y);
        for (int index = 0; index < _drawCommands.Count; index++) {
            MenuItemLayout item = _drawCommands[index] as MenuItemLayout;
            if (item.f().Contains(clientPos) && _trackItem != index) {
                SwitchSelection(_trackItem, index, false, false);
            }
        }
        if (_trackItem != -1) {
            MenuItemLayout selected = _drawCommands[_trackItem] as MenuItemLayout;
            if (selected.k()) {
                if (_popupItem != _trackItem) {
                    if (_childMenu != null) {
                        NativeMethods.PostMessage(_childMenu.Handle, _dismissMessage, 0, 0);
                    }
                    PostOpenSubMenu(_trackItem, false);
                }
            } else if (selected.m()) {
                ExpandInfrequent();
            } else {
                if (_childMenu != null) {
                    NativeMethods.PostMessage(_childMenu.Handle, _dismissMessage, 0, 0);
                }
                _returnCommand = selected.b();
                _timer.Stop();
                _exitLoop = true;
            }
        }
    }

    /// <summary>
    /// Sets a fixed result for this message so the window skips the default activation handling.
    /// </summary>
    private void OnMouseActivate(ref Message m) {
        m.Result = (IntPtr) 3;
    }

    private void OnSetCursor() {
        NativeMethods.SetCursor(NativeMethods.LoadCursor(IntPtr.Zero, 32512));
    }

    /// <summary>
    /// Closes any child first, then ends this loop with no command and destroys the window.
    /// </summary>
    private void OnDismiss() {
        if (_childMenu != null) {
            NativeMethods.PostMessage(_childMenu.Handle, _dismissMessage, 0, 0);
        }
        _returnCommand = null;
        _timer.Stop();
        _exitLoop = true;
        HideWindow();
        DestroyHandle();
    }

    /// <summary>
    /// lParam holds screen coordinates; for the shadowed styles a point right of or below the
    /// shadow band's inner edge gets result -1 and skips default handling.
    /// </summary>
    private bool OnHitTest(ref Message m) {
        ScreenPoint screenPoint = default(ScreenPoint);
        screenPoint.a = (short)((int)m.LParam & 0xffff);
        screenPoint.b = (short)(((int)m.LParam & -65536) >> 16);
        if (_style == MenuStyle.g || _style == MenuStyle.c || _style == MenuStyle.b) {
            ScreenPoint shadowPoint = default(ScreenPoint);
            shadowPoint.a = _currentSize.Width - _metrics[(int) _style, 16];
            shadowPoint.b = _currentSize.Height - _metrics[(int) _style, 17];
            NativeMethods.ClientToScreen(Handle, ref shadowPoint);
            if (screenPoint.a > shadowPoint.a || screenPoint.b > shadowPoint.b) {
                m.Result = (IntPtr) (-1);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The private ids are tested before the switch; other messages not handled here go to the
    /// default window procedure.
    /// </summary>
    protected override void WndProc(ref Message m) {
        if (m.Msg == _dismissMessage) {
            OnDismiss();
        } else if (m.Msg == _openSubMenuMessage) {
            OnOpenSubMenu(ref m);
        } else {
            switch (m.Msg) {
            case 0x000f: {
                OnPaint(ref m);
                break;
            }

            case 0x001c: {
                OnActivateApp(ref m);
                break;
            }

            case 0x0021: {
                OnMouseActivate(ref m);
                break;
            }

            case 0x0020: {
                OnSetCursor();
                break;
            }

            case 0x0084: {
                if (!OnHitTest(ref m)) {
                    base.WndProc(ref m);
                }
                break;
            }

            default: {
                base.WndProc(ref m);
                break;
            }
            }
        }
    }

    /// <summary>
    /// Angle 0 gives a left-to-right gradient between two theme colours; style c adds a blend that
    /// reaches half way at two thirds of the width and then jumps.
    /// </summary>
    private void DrawGradientStrip(Rectangle rect, Graphics g) {
        using (LinearGradientBrush stripBrush = new LinearGradientBrush(rect, _theme.j(), _theme.s(), 0f)) {
            if (_style == MenuStyle.c) {
                Blend blend = new Blend();
                blend.Factors = new float[]{0f, 0.5f, 0.55f, 1f};
                blend.Positions = new float[]{0f, 0.66f, 0.67f, 1f};
                stripBrush.Blend = blend;
            }
            g.FillRectangle(stripBrush, rect);
        }
    }

    /// <summary>
    /// Recreates whatever ReleaseResources or Dispose left null, then always rebuilds the brushes
    /// through DefineBackColors from the current BackColor.
    /// </summary>
    private void EnsureResources() {
        if (_textFont == null) {
            _textFont = SystemInformation.MenuFont;
            _textColor = SystemColors.MenuText;
        }
        if (_menuCommands == null) {
            _menuCommands = new CommandCollection();
        }
        if (_theme == null) {
            _theme = new MenuTheme();
            _theme.a(_style);
        }
        if (_timer == null) {
            _timer = new Timer();
            _timer.Interval = _selectionDelay;
            _timer.Tick += new System.EventHandler(this.OnTimerExpire);
        }
        DefineBackColors(BackColor);
    }

    /// <summary>
    /// With disposing false, only the brushes and theme are freed, as after each track; with true,
    /// the font, command collection and timer go as well and the menu cannot be tracked again.
    /// </summary>
    internal void ReleaseResources(bool disposing) {
        if (_controlBrush != null) {
            _controlBrush.Dispose();
            _controlBrush = null;
        }
        if (_controlLightBrush != null) {
            _controlLightBrush.Dispose();
            _controlLightBrush = null;
        }
        if (_menuBrush != null) {
            _menuBrush.Dispose();
            _menuBrush = null;
        }
        if (_theme != null) {
            _theme.Dispose();
            _theme = null;
        }
        if (disposing) {
            if (_textFont != null) {
                _textFont.Dispose();
                _textFont = null;
            }
            if (_menuCommands != null) {
                _menuCommands.Dispose();
                _menuCommands = null;
            }
            if (_timer != null) {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
