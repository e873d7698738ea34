/*
 * Implements a popup menu as a raw native window that runs its own modal message loop. ShowAt and
 * TrackAt (standalone), TrackSubmenu (driven by a MenuControl) and TrackChild (nested popups)
 * first call Initialize; InternalTrackPopup then has the window laid out by GenerateDrawPositions,
 * placed by CorrectPositionForScreen, created and shown, and pumps messages itself, routing mouse
 * and keyboard input to the selection, submenu and expand logic until exitLoop is set. Submenus
 * open by posting showSubmenuMessage to this window, so a child's loop runs nested inside this
 * loop's dispatch and its result flows back through OnShowSubmenu. Drawing goes through WM_PAINT
 * into an off-screen bitmap or, for layered windows, through PaintLayered, which repaints the
 * whole menu on every change. Brushes and theme are rebuilt by Initialize and freed by
 * ReleaseResources after every run, so one instance can be tracked repeatedly.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Menus {
	[DefaultProperty("MenuCommands")]
	[ToolboxItemAttribute(false)]
	public partial class PopupMenu : NativeWindow, IDisposable
	{
		/// <summary>
		/// Layout table indexed as [(int)style, column]; every size, inset and shadow extent in
		/// this class comes from it, so its rows must line up with the MenuStyle values. Columns 16
		/// and 17 are the right and bottom shadow bands that hit tests, the window region and the
		/// frame rectangle subtract.
		/// </summary>
		private static readonly int[,] s_metrics;
		/// <summary>
		/// Timer interval used after a selection change, both for opening a submenu and for
		/// checking whether an open child must be replaced.
		/// </summary>
		private static int s_selectionDelay;
		/// <summary>
		/// Timer interval used instead of s_selectionDelay when the pointer selects the entry for
		/// which layout.m() is true, before ExpandMenu runs.
		/// </summary>
		private static int s_expansionDelay;
		/// <summary>
		/// Size of the image cell; PaintItem centres icons, check glyphs and the expand glyph
		/// vertically with it, and GenerateDrawPositions adds it to the minimum row and cell sizes.
		/// </summary>
		private static int s_imageWidth;
		private static int s_imageHeight;
		/// <summary>
		/// Length of the gradient corner pieces at the ends of each drawn shadow; a shadow shorter
		/// than this gets no corner piece.
		/// </summary>
		private static int s_shadowLength;
		/// <summary>
		/// Number of opacity steps FadeIn uses; it also divides animateTime into the per-step wait.
		/// </summary>
		private static int s_blendSteps;
		/// <summary>
		/// Last corner bitmap built by GetShadowCorner, shared by every instance and returned again
		/// while the requested width and height match the two fields below.
		/// </summary>
		private static Bitmap s_shadowCache;
		private static int s_shadowCacheWidth;
		private static int s_shadowCacheHeight;
		private static int s_reservedMetric;
		/// <summary>
		/// Shared glyph list; PaintItem reads indices 0 to 7 for check glyphs, submenu arrows, the
		/// expand glyph and a fallback image.
		/// </summary>
		private static ImageList s_menuImages;
		/// <summary>
		/// Gate for layered rendering; when false no popup is created with the layered style.
		/// </summary>
		private static bool s_supportsLayered;
		/// <summary>
		/// Private message id that ends a menu's loop and destroys its window; WndProc tests it
		/// before its switch because a readonly field cannot be a case label.
		/// </summary>
		private readonly int dismissMessage;
		/// <summary>
		/// Posted by OperateSubMenu with the entry index in WParam and a select-first flag in
		/// LParam; handled by OnShowSubmenu.
		/// </summary>
		private readonly int showSubmenuMessage;
		/// <summary>
		/// Drives delayed submenu opening, child dismissal and expansion through OnTimerExpire;
		/// created lazily in Initialize.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		private Font font;
		private int lastIndex;
		/// <summary>
		/// Index in drawCommands of the entry whose child menu is currently open, reset to -1 when
		/// that child returns.
		/// </summary>
		private int popupIndex;
		/// <summary>
		/// Index in drawCommands of the highlighted entry, or -1 when none; SwitchSelection never
		/// leaves it on a separator or non-selectable entry.
		/// </summary>
		private int selectedIndex;
		/// <summary>
		/// Width of the opening left in the border where the popup meets the item that opened it; 0
		/// draws a closed border.
		/// </summary>
		private int borderGap;
		/// <summary>
		/// Set to -1 or 1 when the user leaves a control-owned menu with Left or Right, and copied
		/// out through TrackSubmenu and TrackChild so the caller can move to a neighbouring item; 0
		/// otherwise.
		/// </summary>
		private int returnDirection;
		/// <summary>
		/// Width of the vertical title band, computed only when the collection has title text;
		/// every column is shifted right by it.
		/// </summary>
		private int titleWidth;
		/// <summary>
		/// How far CorrectPositionForScreen pushed a top-level popup left to keep it on screen; the
		/// border gap is drawn that far in, so it still lines up with the parent item.
		/// </summary>
		private int gapOffset;
		private int animateTime;
		/// <summary>
		/// True until the first child of this run has been opened, so only that first submenu may
		/// animate.
		/// </summary>
		private bool animateNextPopup;
		/// <summary>
		/// Passed in by the parent; CreateAndShowWindow animates only when it is true.
		/// </summary>
		private bool animateAllowed;
		/// <summary>
		/// Whether the current window has the layered style; picks between full UpdateLayeredWindow
		/// repaints and region clipping with WM_PAINT drawing.
		/// </summary>
		private bool layered;
		/// <summary>
		/// Ends the loop in InternalTrackPopup; set by Escape, a chosen command, dismissal,
		/// application activation changes and Left/Right exits.
		/// </summary>
		private bool exitLoop;
		/// <summary>
		/// Set by the first pointer move inside the menu; until then a move outside does not call
		/// this.d().
		/// </summary>
		private bool mouseMoved;
		/// <summary>
		/// Placement directions; CorrectPositionForScreen flips them at screen edges and
		/// OnShowSubmenu passes them to children, so a cascade keeps its direction.
		/// </summary>
		private bool popupDown;
		private bool popupRight;
		/// <summary>
		/// True when the popup sits below its anchor with the border gap on its top edge; false
		/// after it was moved above a control.
		/// </summary>
		private bool gapOnTop;
		/// <summary>
		/// While false, commands whose f() is true are left out of the layout and an expand cell is
		/// appended instead.
		/// </summary>
		private bool showInfrequent;
		/// <summary>
		/// When true, ExpandMenu also calls menuCommands.a(true) on the collection.
		/// </summary>
		private bool rememberExpansion;
		private bool highlightInfrequent;
		private bool allowLayered;
		private bool highContrast;
		/// <summary>
		/// True while BackColor is the default; styles b and c then paint with theme colours
		/// instead of the derived brushes.
		/// </summary>
		private bool defaultBackColor;
		/// <summary>
		/// True while HighlightColor is the default; styles b and c then draw highlights with theme
		/// colours.
		/// </summary>
		private bool defaultHighlightColor;
		/// <summary>
		/// True when the pointer was already over the menu as it opened; the first button release
		/// inside is then ignored, so the click that opened the menu does not also pick an item.
		/// </summary>
		private bool mouseWasInside;
		private Color backColor;
		private Color lightColor;
		private Color darkColor;
		private Color darkDarkColor;
		private Color lightLightColor;
		private Color textColor;
		private Color highlightTextColor;
		private Color highlightColor;
		private Color highlightBorder;
		private Color highlightFill;
		private Color highlightCheckFill;
		private Color menuBackColor;
		private Size currentSize;
		private MenuStyle style;
		private Point screenPos;
		/// <summary>
		/// Last pointer position handled by ProcessMouseMove, in window coordinates, so repeated
		/// moves to the same point skip the hit test.
		/// </summary>
		private Point lastMousePos;
		/// <summary>
		/// Screen position of the window's top-left corner; the mouse handlers subtract it to get
		/// window coordinates.
		/// </summary>
		private Point windowPos;
		/// <summary>
		/// Anchor used when the popup opens to the left; for a child it is the left edge of the
		/// parent item.
		/// </summary>
		private Point leftScreenPos;
		/// <summary>
		/// Anchor used when there is no room below: the popup is moved to end just above this
		/// point.
		/// </summary>
		private Point aboveScreenPos;
		private MenuSide direction;
		/// <summary>
		/// Cascade links: parentMenu is set only while TrackChild runs, childMenu only while
		/// OnShowSubmenu is tracking a child.
		/// </summary>
		private PopupMenu parentMenu;
		private PopupMenu childMenu;
		private SolidBrush imageColumnBrush;
		private SolidBrush infrequentBrush;
		private SolidBrush backBrush;
		private AnimateMode animate;
		private AnimateFlags animateStyle;
		/// <summary>
		/// MenuItemLayout entries in display order, including column separators and the expand
		/// cell; selection indices, hit tests and painting all index into it.
		/// </summary>
		private ArrayList drawCommands;
		private MenuControl parentControl;
		/// <summary>
		/// Command chosen during this run; InternalTrackPopup returns it and, for a standalone
		/// top-level popup, calls b on it.
		/// </summary>
		private MenuCommand returnCommand;
		private MenuCommand parentCommand;
		private MenuCommandCollection menuCommands;
		private MenuEventArgs.TrackingAction trackingAction;
		private MenuTheme theme;
		private MenuEventHandler selected;
		private MenuEventHandler deselected;
		private EventHandler trackingPopup;
		[Category("Appearance")]
		[Editor("Crownwood.DotNetMagic.Menus.MenuCollectionEditor", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MenuCommandCollection MenuCommands
		{
			get { return menuCommands; }
		}
		[DefaultValue(typeof(MenuStyle), "Office2003")]
		[Category("Appearance")]
		public MenuStyle Style
		{
			get { return style; }
			// Keeps an existing theme in step with the style; a theme created later by Initialize
			// is given the style there.
			set {
				this.style = value;
				
				if (theme != null)
					theme.a(value);
			}
		}
		[Category("Appearance")]
		public Font Font
		{
			get { return this.font; }
			// The menu owns its font: a replaced font is disposed here and the current one by
			// ReleaseResources(true), so a font handed in must not be used elsewhere once it is
			// replaced or the menu is disposed.
			set {
				if (this.font != value) {
					this.font.Dispose();
					this.font = value;
				}
			}
		}
		[DefaultValue(false)]
		[Category("Behavour")]
		public bool ShowInfrequent
		{
			get { return this.showInfrequent; }
			set { this.showInfrequent = value; }
		}
		[Category("Behavour")]
		[DefaultValue(true)]
		public bool RememberExpansion
		{
			get { return this.rememberExpansion; }
			set { this.rememberExpansion = value; }
		}
		[Category("Behavour")]
		[DefaultValue(true)]
		public bool HighlightInfrequent
		{
			get { return this.highlightInfrequent; }
			set { this.highlightInfrequent = value; }
		}
		[Category("Behavour")]
		public Color BackColor
		{
			get { return this.backColor; }
			// Rebuilds the derived colours and brushes and marks the colour as custom, so styles b
			// and c stop using theme colours.
			set {
				this.DefineColors(value);
				this.defaultBackColor = false;
			}
		}
		/// <summary>
		/// The setter clears defaultBackColor, so the flag is restored only after the assignment;
		/// the reverse order would leave the menu in custom-colour mode.
		/// </summary>
		public void ResetBackColor()
		{
			BackColor = SystemColors.Control;
			this.defaultBackColor = true;
		}
		[Category("Behavour")]
		public Color TextColor
		{
			get { return this.textColor; }
			set { this.textColor = value; }
		}
		[Category("Behavour")]
		public Color HighlightTextColor
		{
			get { return this.highlightTextColor; }
			set { this.highlightTextColor = value; }
		}
		[Category("Behavour")]
		public Color HighlightColor
		{
			get { return this.highlightColor; }
			set {
				this.DefineHighlightColors(value);
				this.defaultHighlightColor = false;
			}
		}
		/// <summary>
		/// Same order as ResetBackColor: assign first, then restore the default flag that the
		/// setter cleared.
		/// </summary>
		public void ResetHighlightColor()
		{
			HighlightColor = SystemColors.Highlight;
			this.defaultHighlightColor = true;
		}
		[DefaultValue(typeof(AnimateMode), "System")]
		[Category("Animate")]
		public AnimateMode Animate
		{
			get { return this.animate; }
			set { this.animate = value; }
		}
		/// <summary>
		/// Total animation time in milliseconds, passed to AnimateWindow or split over s_blendSteps
		/// by FadeIn.
		/// </summary>
		[Category("AnimateTime")]
		public int AnimateTime
		{
			get { return this.animateTime; }
			set { this.animateTime = value; }
		}
		[Category("AnimateStyle")]
		public AnimateFlags AnimateStyle
		{
			get { return this.animateStyle; }
			set { this.animateStyle = value; }
		}
		/// <summary>
		/// Only a request; CreateAndShowWindow also needs s_supportsLayered, no high contrast and
		/// style g, b or c.
		/// </summary>
		[Category("Appearance")]
		public bool AllowLayered
		{
			get { return this.allowLayered; }
			set { this.allowLayered = value; }
		}
		/// <summary>
		/// TrackChild overwrites this with the parent's direction and CorrectPositionForScreen may
		/// flip it, so after tracking it holds the last placement.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool PopupRight
		{
			get { return this.popupRight; }
			set { this.popupRight = value; }
		}
		/// <summary>
		/// Closes this menu and every open child from outside the loop, and only while a window
		/// handle exists. Setting exitLoop alone would not wake a loop blocked in WaitMessage, so
		/// dismissMessage is posted as well; its handler destroys the handle.
		/// </summary>
		public void CloseMenu()
		{
			if (base.Handle != IntPtr.Zero) {
				this.timer.Stop();
				if (this.childMenu != null)
					this.childMenu.CloseMenu();
				this.exitLoop = true;
				this.HideWindow();
				NativeMethods.PostMessage(base.Handle, dismissMessage, 0, 0);
			}
		}
		/// <summary>
		/// Tracks without preselecting an entry; returns the chosen command or null.
		/// </summary>
		public MenuCommand ShowAt(Point screenPosition)
		{
			return TrackAt(screenPosition, false);
		}
		/// <summary>
		/// Entry point for a standalone popup. TrackingPopup handlers run after Initialize and
		/// before menuCommands.f() is tested, so they can still change the commands; when f() is
		/// false nothing is shown and null is returned. All three anchors are the same point, so
		/// any flip above or to the left happens around it.
		/// </summary>
		public MenuCommand TrackAt(Point screenPosition, bool selectFirst)
		{
			Initialize();
			
			if (this.trackingPopup != null) {
				this.trackingPopup(this, EventArgs.Empty);
			}
			
			if (menuCommands.f()) {
				this.direction = MenuSide.b;
				this.screenPos = screenPosition;
				this.aboveScreenPos = screenPosition;
				this.leftScreenPos = screenPosition;
				return InternalTrackPopup(selectFirst);
			}
			return null;
		}
		/// <summary>
		/// Used by a MenuControl to drop a menu from one of its items. The supplied collection
		/// stands in for menuCommands only while tracking and the instance's own collection is put
		/// back afterwards; returnDir and action report how tracking ended.
		/// </summary>
		internal MenuCommand TrackSubmenu(Point screenPosition, Point abovePosition, MenuSide side, MenuCommand command, MenuCommandCollection commands, int gap, bool selectFirst, MenuControl control, bool allowAnimate, ref int returnDir, ref MenuEventArgs.TrackingAction action)
		{
			Initialize();
			this.direction = side;
			this.parentControl = control;
			this.parentCommand = command;
			this.borderGap = gap;
			this.animateAllowed = allowAnimate;
			// Saved so the caller's collection is not left installed once tracking ends.
			MenuCommandCollection original = this.menuCommands;
			this.menuCommands = commands;
			this.screenPos = screenPosition;
			this.aboveScreenPos = abovePosition;
			this.leftScreenPos = screenPosition;
			MenuCommand result = InternalTrackPopup(selectFirst);
			this.menuCommands = original;
			this.parentControl = null;
			this.parentCommand = null;
			returnDir = this.returnDirection;
			action = this.trackingAction;
			return result;
		}
		/// <summary>
		/// Runs a nested popup for one entry of parent. screenPosition is the parent entry's
		/// top-right corner and leftPosition its top-left, so the child can open on either side;
		/// the inherited right and down flags keep a cascade going the same way until an edge
		/// forces a flip.
		/// </summary>
		private MenuCommand TrackChild(Point screenPosition, Point leftPosition, MenuCommandCollection commands, PopupMenu parent, bool selectFirst, MenuControl control, bool right, bool down, bool allowAnimate, ref int returnDir, ref MenuEventArgs.TrackingAction action)
		{
			Initialize();
			this.direction = MenuSide.b;
			this.parentControl = control;
			this.parentMenu = parent;
			this.animateAllowed = allowAnimate;
			MenuCommandCollection original = this.menuCommands;
			this.menuCommands = commands;
			this.screenPos = screenPosition;
			this.aboveScreenPos = screenPosition;
			this.leftScreenPos = leftPosition;
			this.popupRight = right;
			this.popupDown = down;
			MenuCommand result = InternalTrackPopup(selectFirst);
			this.menuCommands = original;
			this.parentControl = null;
			this.parentMenu = null;
			returnDir = this.returnDirection;
			action = this.trackingAction;
			return result;
		}
		/// <summary>
		/// The modal loop shared by every entry point. Messages are peeked, not removed, so each
		/// can be classified first; then it is either discarded (eatMessage), left queued for
		/// whatever runs after the menu (leaveMsg), or removed and dispatched normally, which is
		/// also how WM_PAINT and this window's private messages reach WndProc. Any exception ends
		/// tracking and returns null after the window is torn down.
		/// </summary>
		private MenuCommand InternalTrackPopup(bool selectFirst)
		{
			bool failed = false;
			bool hideCaret = false;
			this.returnCommand = null;
			try {
				// Per-run state is reset here because the same instance can be tracked again.
				this.selectedIndex = -1;
				this.exitLoop = false;
				this.mouseMoved = false;
				this.returnDirection = 0;
				bool leaveMsg = false;
				this.animateNextPopup = true;
				CreateAndShowWindow();
				NativeMessage msg = default(NativeMessage);
				// selectFirst reuses the Down-arrow search starting from selectedIndex -1, which
				// highlights the first selectable entry.
				if (selectFirst) {
					ProcessKeyDown();
				}
				// 32512 is the stock arrow cursor; the caret is hidden for the life of the menu
				// and shown again when tracking ends, also on a failure.
				NativeMethods.SetCursor(NativeMethods.LoadCursor(IntPtr.Zero, 32512));
				hideCaret = NativeMethods.HideCaret(IntPtr.Zero);
				
				// The hit area is the window minus the right and bottom shadow bands, so a click
				// on the shadow counts as outside the menu.
				int width = this.currentSize.Width - s_metrics[(int)this.style, 16];
				int height = this.currentSize.Height - s_metrics[(int)this.style, 17];
				Point mousePosition = Control.MousePosition;
				if (mousePosition.X >= this.windowPos.X && mousePosition.X <= this.windowPos.X + width && mousePosition.Y >= this.windowPos.Y && mousePosition.Y <= this.windowPos.Y + height)
				{
					this.mouseWasInside = true;
				}
								
				// WaitMessage blocks until input arrives; the inner loop then handles what
				// PeekMessage finds until the queue is empty or exitLoop is set.
				while (!this.exitLoop) {
					if (NativeMethods.WaitMessage()) {
						while (!this.exitLoop && NativeMethods.PeekMessage(ref msg, 0, 0, 0, 0)) {
							bool eatMessage = false;
							// Recomputed per message because ExpandMenu can resize the window
							// while the loop runs.
							width = this.currentSize.Width - s_metrics[(int)this.style, 16];
							height = this.currentSize.Height - s_metrics[(int)this.style, 17];
							
							// Mouse Up
							if (msg.b ==	/* WM_LBUTTONUP */ 0x0202 || 
							    msg.b ==	/* WM_MBUTTONUP */ 0x0208 || 
							    msg.b ==	/* WM_RBUTTONUP */ 0x0205 || 
							    msg.b ==	/* WM_XBUTTONUP */ 0x020C || 
							    msg.b ==	/* WM_NCLBUTTONUP */ 0x00A2 || 
							    msg.b ==	/* WM_NCMBUTTONUP */ 0x00A8 || 
							    msg.b ==	/* WM_NCRBUTTONUP */ 0x00A5 || 
							    msg.b ==	/* WM_NCXBUTTONUP */ 0x00AC) {
							    
								ScreenPoint upPoint = this.GetMouseLocation(msg);
								// A release inside this menu: the first one after opening with the
								// pointer inside is skipped, later ones select, open or choose the
								// entry under the pointer.
								if (upPoint.a >= this.windowPos.X && upPoint.a <= this.windowPos.X + width && upPoint.b >= this.windowPos.Y && upPoint.b <= this.windowPos.Y + height)
								{
									if (this.mouseWasInside) {
										this.mouseWasInside = false;
									} else {
										this.ProcessMouseClick(upPoint.a, upPoint.b);
										eatMessage = true;
									}
								}
								else
								{
									// Outside this menu, ForwardToChild searches this menu's
									// ancestors, starting at parentMenu, so a release over a
									// parent popup is handled by that parent while the child stays
									// open.
									PopupMenu target = this.ForwardToChild(upPoint, ref msg);
									if (target != null) {
										target.ProcessMouseClick(upPoint.a, upPoint.b);
										eatMessage = true;
									}
								}
							}
							// Mouse Down
							if (msg.b ==	/* WM_LBUTTONDOWN */ 0x0201 || 
							    msg.b ==	/* WM_MBUTTONDOWN */ 0x0207 || 
							    msg.b ==	/* WM_RBUTTONDOWN */ 0x0204 || 
							    msg.b ==	/* WM_XBUTTONDOWN */ 0x020B || 
							    msg.b ==	/* WM_NCLBUTTONDOWN */ 0x00A1 || 
							    msg.b ==	/* WM_NCMBUTTONDOWN*/ 0x00A7 || 
							    msg.b ==	/* WM_NCRBUTTONDOWN */ 0x00A4 || 
							    msg.b ==	/* WM_NCXBUTTONDOWN */ 0x00AB) {
							    
								ScreenPoint downPoint = this.GetMouseLocation(msg);
								// Presses inside the menu are only eaten; choosing happens on
								// release.
								if (downPoint.a >= this.windowPos.X && downPoint.a <= this.windowPos.X + width && downPoint.b >= this.windowPos.Y && downPoint.b <= this.windowPos.Y + height)
								{
									this.mouseWasInside = false;
									eatMessage = true;
								}
								else if (this.ForwardToChild(downPoint, ref msg) == null)
								{
									if (this.IsOverParentMenu(downPoint, ref msg)) 
									{
										parentControl.b(downPoint);
										eatMessage = true;
									}
									else
									{
										// A press outside every popup of the cascade ends
										// tracking. leaveMsg keeps the press queued so the window
										// under the pointer still receives it after the menu
										// closes; a press aimed at parentControl's own window is
										// instead removed and dispatched in this pass before the
										// loop ends.
										this.exitLoop = true;
										leaveMsg = true;
										if (this.parentControl != null && msg.a == this.parentControl.Handle) 
										{
											leaveMsg = false;
										}
									}
								}
								else
								{
									eatMessage = true;
								}
							}
							if (msg.b == /* WM_MOUSEMOVE */ 0x0200) 
							{
								ScreenPoint movePoint = this.GetMouseLocation(msg);
								// Moves inside update the hover highlight; moves outside are
								// offered to ancestor popups and then to the owning control. Moves
								// are always eaten.
								if (movePoint.a >= this.windowPos.X && movePoint.a <= this.windowPos.X + width && movePoint.b >= this.windowPos.Y && movePoint.b <= this.windowPos.Y + height)
								{
									this.ProcessMouseMove(movePoint.a, movePoint.b);
								} else {
									if (this.mouseMoved) {
										this.d();
									}
									PopupMenu target = this.ForwardToChild(movePoint, ref msg);
									if (target != null) 
									{
										target.ProcessMouseMove(movePoint.a, movePoint.b);
									} 
									else if (this.IsOverParentMenu(movePoint, ref msg)) 
									{
										parentControl.a(movePoint);
									}
								}
								eatMessage = true;
							}
							// The arrow cursor is forced whatever window the pointer is over.
							if (msg.b == /* WM_SETCURSOR */ 0x0020) {
								this.SetArrowCursor();
								eatMessage = true;
							}
							// Alt on its own closes the menu; any other system key is rewritten as
							// WM_KEYDOWN, so Alt plus a letter reaches the mnemonic handling
							// below.
							if (msg.b == /* WM_SYSKEYDOWN */ 0x0104) {
								if ((int)msg.c == /* VK_MENU */ 0x12) {
									this.exitLoop = true;
								} else {
									msg.b = 256;
								}
							}
							if (msg.b == /* WM_KEYDOWN */ 0x0100) 
							{
								switch ((int)msg.c)
								{
								case /* VK_UP */ 0x26:
									this.ProcessKeyUp();
									break;
								case /* VK_DOWN */ 0x28:
									this.ProcessKeyDown();
									break;
								case /* VK_LEFT */ 0x25:
									this.ProcessKeyLeft();
									break;
								// Right either opens a submenu, moves into the next column, or
								// closes a control-owned cascade so the control can move to its
								// next item.
								case /* VK_RIGHT */ 0x27:
									if (this.ProcessKeyRight())
										leaveMsg = true;
									break;
								// Return on an entry with k() opens its submenu through
								// OperateSubMenu, on the expand cell it expands the menu, and on
								// any other entry it chooses that command with tracking action b.
								case /* VK_RETURN */ 0x0D:
									if (this.selectedIndex != -1)
									{
										MenuItemLayout item = this.drawCommands[this.selectedIndex] as MenuItemLayout;
										if (item.k()) 
										{
											this.OperateSubMenu(this.selectedIndex, false);
											leaveMsg = true;
										}
										else if (item.m()) 
										{
											ExpandMenu();
										}
										else
										{
											this.trackingAction = MenuEventArgs.TrackingAction.b;
											this.returnCommand = item.b();
											this.exitLoop = true;
										}
									}
									break;
								case /* VK_ESCAPE */ 0x1B:
									this.exitLoop = true;
									break;
								// Any other key is tried as a mnemonic: a match on a plain entry
								// chooses it at once with tracking action c, while a match on an
								// entry with k() only selects it and leaves opening to the timer.
								default:
									// Character selection
									int mnemonicIndex = this.ProcessMnemonicKey((char)(int)msg.c);
									if (mnemonicIndex != -1)
									{
										MenuItemLayout mnemonicItem = this.drawCommands[mnemonicIndex] as MenuItemLayout;
										this.trackingAction = MenuEventArgs.TrackingAction.c;
										this.returnCommand = mnemonicItem.b();
										this.exitLoop = true;
										leaveMsg = true;
									}
									break;
								}
							}
							// Every key message is eaten, so the application sees no keystrokes
							// while a menu tracks.
							if (msg.b == /* WM_KEYDOWN */ 0x0100 || msg.b == /* WM_KEYUP */ 0x0101 || msg.b == /* WM_SYSKEYDOWN */ 0x0104 || msg.b == /* WM_SYSKEYUP */ 0x0105)
							{
								eatMessage = true;
							}
							// GetMessage removes the peeked message into a throwaway structure, so
							// it is discarded without being dispatched.
							if (eatMessage) 
							{
								NativeMessage removed = default(NativeMessage);
								NativeMethods.GetMessage(ref removed, 0, 0, 0);
							}
							else if (!leaveMsg)
							{
								// Normal removal and dispatch, the path by which paint, dismiss
								// and submenu messages reach WndProc.
								if (NativeMethods.GetMessage(ref msg, 0, 0, 0))
								{
									NativeMethods.TranslateMessage(ref msg);
									NativeMethods.DispatchMessage(ref msg);
								}
							}
							else
							{
								// The message stays queued for later; the flag is cleared so the
								// next message is judged on its own.
								leaveMsg = false;
							}
						}
					}
				}
					
				// The caret is restored only if this run hid it; then the last entry is
				// deselected, raising Deselected, before the window is hidden and destroyed.
				if (hideCaret) {
					NativeMethods.ShowCaret(IntPtr.Zero);
					hideCaret = false;
				}
				
				// Unselect any previous selection
				this.SwitchSelection(this.selectedIndex, -1, false, false);

				// Closedown the window
				this.HideWindow();
				DestroyHandle();
			} catch (System.Exception) {
				// Failure path: the timer, caret and window are cleaned up the same way, and null
				// is returned below.
				failed = true;
				this.timer.Stop();
				if (hideCaret) {
					NativeMethods.ShowCaret(IntPtr.Zero);
				}
				if (Handle != IntPtr.Zero) {
					this.HideWindow();
					DestroyHandle();
				}
			}

			// Was the item selected rather than just a sub section
			if (!failed && this.parentMenu == null && this.returnCommand != null && this.parentControl == null)
			{
				// Only a standalone top-level popup invokes the command itself; nested and
				// control-owned menus hand it back, so the outermost caller acts on it once.
				this.returnCommand.b(new MenuEventArgs(this.trackingAction));
			}
			// Frees brushes and theme but keeps font, commands and timer so the instance can be
			// tracked again; Initialize rebuilds what was freed.
			this.ReleaseResources(false);
			if (!failed)
			{
				return this.returnCommand;
			}
			return null;
		}
		private void HideWindow()
		{
			NativeMethods.ShowWindow(base.Handle, 0);
		}
		/// <summary>
		/// Shows the layered window fully transparent, then raises its opacity in s_blendSteps
		/// repaints, sleeping for whatever is left of each step. With 4 steps, 192 / 4 = 48, so
		/// alpha runs 111, 159, 207, 255, and an animateTime of 200 gives 50 ms per step.
		/// </summary>
		private void FadeIn(bool show)
		{
			this.UpdateLayeredAlpha(0);
			NativeMethods.ShowWindow(base.Handle, 4);
			int stepTime = this.animateTime / s_blendSteps;
			for (int i = 0; i < s_blendSteps; i++)
			{
				// The division happens first, so the last step reaches 255 only when s_blendSteps
				// divides 192; with 5 steps they are 38 apart and the last is 253.
				byte alpha = (byte)(63 + 192 / s_blendSteps * (i + 1));
				DateTime before = DateTime.Now;
				this.UpdateLayeredAlpha(alpha);
				DateTime after = DateTime.Now;
				TimeSpan elapsed = after.Subtract(before);
				if (this.animateTime > 0 && elapsed.Milliseconds < stepTime)
				{
					System.Threading.Thread.Sleep(stepTime - elapsed.Milliseconds);
				}
			}
		}
		/// <summary>
		/// Lays out the entries, places the window, creates the native popup and makes it visible.
		/// Layout runs first because placement needs the final size. Layered windows are painted
		/// once before they are shown or animated, because their content comes only from
		/// UpdateLayeredWindow.
		/// </summary>
		private void CreateAndShowWindow()
		{
			// Style a is never layered; it gets a dialog frame instead of drawn shadows.
			this.layered = (this.allowLayered && !this.highContrast && s_supportsLayered && (this.style == MenuStyle.g || this.style == MenuStyle.c || this.style == MenuStyle.b));
			Size windowSize = this.GenerateDrawPositions();
			Point windowPosition = this.CorrectPositionForScreen(windowSize);
			// An empty collection still gets a window, sized 0 by 0, so the loop and teardown run
			// unchanged; its position was computed from the laid-out size.
			if (this.menuCommands.Count == 0) {
				windowSize = new Size(0, 0);
			}
			CreateParams cp = new CreateParams();
			cp.Caption = "NativePopupMenu";
			cp.X = windowPosition.X;
			cp.Y = windowPosition.Y;
			cp.Height = windowSize.Height;
			cp.Width = windowSize.Width;
			cp.Parent = IntPtr.Zero;
			cp.Style = unchecked((int)0x80000000);	// WS_POPUP
			cp.ExStyle = 0x00000088;	// WS_EX_TOPMOST | WS_EX_TOOLWINDOW
			if (layered) {
				cp.ExStyle += 0x00080000;	// WS_EX_LAYERED
			}
			if (this.style == MenuStyle.a)
			{
				cp.Style += 0x00400000;	// WS_DLGFRAME
			}
			CreateHandle(cp);
			// Non-layered windows are clipped by a region so the empty shadow corners show what
			// lies beneath.
			if (!this.layered) {
				SetWindowRegion(windowSize);
			}
			this.currentSize = windowSize;
			this.windowPos = windowPosition;
			bool animated = false;
			if (layered)
			{
				this.UpdateLayered();
				bool doAnimate = false;
				// AnimateMode.a never animates, b always does, and c follows a
				// SystemParametersInfo query whose nonzero answer enables animation.
				switch (this.animate)
				{
				case AnimateMode.a:
					doAnimate = false;
					break;
				case AnimateMode.b:
					doAnimate = true;
					break;
				case AnimateMode.c:
					int enabled = 0;
					NativeMethods.SystemParametersInfo(4098, 0, ref enabled, 0);
					doAnimate = (enabled != 0);
					break;
				}
				// Animation needs both the mode and animateAllowed, which the parent clears for
				// all but its first child of a run.
				if (doAnimate && this.animateAllowed)
				{
					uint flags = (uint)this.animateStyle;
					// For AnimateFlags.a a second system query picks the effect: a nonzero answer
					// selects 524288, which goes to FadeIn, otherwise 262149 goes to
					// AnimateWindow.
					if (this.animateStyle == AnimateFlags.a) {
						int fade = 0;
						NativeMethods.SystemParametersInfo(4114, 0, ref fade, 0);
						if (fade != 0) {
							flags = 524288u;
						} else {
							flags = 262149u;
						}
					}
					if ((flags & 524288u) != 0u) {
						this.FadeIn(true);
					} else {
						NativeMethods.AnimateWindow(base.Handle, (uint)this.animateTime, flags);
					}
					animated = true;
				}
			}
			// Without animation the window is shown directly; both animated paths make it visible
			// themselves.
			if (!animated) {
				NativeMethods.ShowWindow(base.Handle, 4);
			}
		}
		private void UpdateLayered()
		{
			this.PaintLayered(this.windowPos, this.currentSize, byte.MaxValue);
		}
		private void UpdateLayeredAlpha(byte alpha)
		{
			this.PaintLayered(this.windowPos, this.currentSize, alpha);
		}
		/// <summary>
		/// Renders the complete menu into a 32-bit ARGB bitmap and hands it to UpdateLayeredWindow
		/// at the given position and size, with alpha placed in the blend structure; FadeIn passes
		/// rising values, everything else 255. A new bitmap and memory DC are made on every call,
		/// so each change in layered mode repaints the whole menu, and the GDI bitmap is deselected
		/// from the memory DC before it is deleted.
		/// </summary>
		private void PaintLayered(Point position, Size size, byte alpha)
		{
			Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				Rectangle rect = new Rectangle(0, 0, size.Width, size.Height);
				this.DrawBackground(graphics, rect);
				this.DrawAllCommands(graphics);
				
				IntPtr screenDC = NativeMethods.GetDC(IntPtr.Zero);
				IntPtr memDC = GdiMethods.CreateCompatibleDC(screenDC);
				IntPtr hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
				IntPtr oldBitmap = GdiMethods.SelectObject(memDC, hBitmap);
				
				NativeSize ulwSize;
				ulwSize.a = size.Width;
				ulwSize.b = size.Height;

				ScreenPoint topPos;
				topPos.a = position.X;
				topPos.b = position.Y;

				ScreenPoint pointSource;
				pointSource.a = 0;
				pointSource.b = 0;

				NativeBlendFunction blend = default(NativeBlendFunction);
				blend.a = 0;
				blend.b = 0;
				blend.c = alpha;
				blend.d = 1;

				NativeMethods.UpdateLayeredWindow(base.Handle, screenDC, ref topPos, ref ulwSize, memDC, ref pointSource, 0, ref blend, 2);
				
				GdiMethods.SelectObject(memDC, oldBitmap);
				NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
				GdiMethods.DeleteObject(hBitmap);
				GdiMethods.DeleteDC(memDC);
			}
			
			bitmap.Dispose();
		}
		/// <summary>
		/// Clips styles g, b and c only. An infinite region XOR a rectangle removes that rectangle,
		/// so the corner above the right shadow is cut out, and the corner beside the bottom shadow
		/// too unless direction is MenuSide.a with gapOnTop false, which is the case where
		/// DrawBackground starts the bottom shadow at 0.
		/// </summary>
		private void SetWindowRegion(Size size)
		{
			if (this.style == MenuStyle.g || this.style == MenuStyle.c || this.style == MenuStyle.b)
			{
				int shadowHeight = s_metrics[(int)this.style, 17];
				int shadowWidth = s_metrics[(int)this.style, 16];
				Region region = new Region();
				region.MakeInfinite();
				region.Xor(new Rectangle(size.Width - shadowWidth, 0, shadowWidth, shadowHeight));
				if (this.direction != MenuSide.a || this.gapOnTop)
				{
					region.Xor(new Rectangle(0, size.Height - shadowHeight, shadowWidth, shadowHeight));
				}
				using (Graphics graphics = Graphics.FromHwnd(base.Handle))
				{
					NativeMethods.SetWindowRgn(base.Handle, region.GetHrgn(graphics), false);
				}
			}
		}
		/// <summary>
		/// Turns screenPos into the window's top-left so the popup fits the working area of the
		/// monitor holding screenPos, flipping popupDown and popupRight as needed and recording
		/// gapOnTop and gapOffset for drawing; widths are compared without the right shadow band.
		/// Example with a work area 0 to 1000 high: a top-level menu of height 200 below a control
		/// at Y 900 would end at 1100, so with aboveScreenPos.Y 880 it moves to 680 and
		/// parentControl.k() is called.
		/// </summary>
		private Point CorrectPositionForScreen(Size size)
		{
			Rectangle workArea = System.Windows.Forms.Screen.GetWorkingArea(this.screenPos);
			Point position = this.screenPos;
			int screenLeft = workArea.Left;
			int screenRight = workArea.Right;
			int screenBottom = workArea.Bottom;
			int screenTop = workArea.Top;
			this.gapOnTop = true;
			this.gapOffset = 0;
			size.Width -= s_metrics[(int)this.style, 16];
			// popupDown false means the popup ends at screenPos and grows upward.
			if (this.popupDown)
			{
				if (position.Y + size.Height > screenBottom)
				{
					if (this.parentControl != null && this.parentMenu == null && this.aboveScreenPos.Y - size.Height > screenTop) 
					{
						position.Y = this.aboveScreenPos.Y - size.Height;
						this.popupDown = false;
						this.gapOnTop = false;
						this.parentControl.k();
					}
					if (position.Y + size.Height > screenBottom)
					{
						if (this.parentMenu != null)
						{
							this.popupDown = false;
							if (this.aboveScreenPos.Y - size.Height > screenTop) 
							{
								position.Y = this.aboveScreenPos.Y - size.Height;
							}
							else
							{
								position.Y = screenTop;
							}
						}
						else
						{
							// No parent menu and no room above: the popup is lifted to end one
							// pixel above the screen bottom and, when there is a parent command,
							// shifted right by the width of its text with no border gap, so it
							// sits beside that text.
							position.Y = screenBottom - size.Height - 1;
							if (this.parentCommand != null)
							{
								using (Graphics graphics = this.parentControl.CreateGraphics())
								{
									SizeF textSize = graphics.MeasureString(this.parentCommand.l(), this.parentControl.Font);
									position.X += (int)textSize.Width;
									this.borderGap = 0;
								}
							}
						}
					}
				}
			}
			else if (position.Y - size.Height < screenTop)
			{
				// Not enough room above, so the popup opens downward instead, lifted off the
				// bottom if it still does not fit.
				this.popupDown = true;
				if (position.Y + size.Height > screenBottom)
				{
					position.Y = screenBottom - size.Height - 1;
				}
			}
			else
			{
				// Enough room above: the popup ends at the anchor.
				position.Y -= size.Height;
			}
			if (this.popupRight)
			{
				// Right overflow: a child flips to the left of its parent entry, clamped to the
				// screen, while a top-level popup slides left and records the shift. Example:
				// right edge 1920, X 1850, width 150 gives newX 1769 and gapOffset 81.
				if (position.X + size.Width > screenRight)
				{
					if (this.parentMenu != null)
					{
						this.popupRight = false;
						position.X = this.leftScreenPos.X - size.Width;
						if (position.X < screenLeft)
						{
							position.X = screenLeft;
						}
					}
					else
					{
						int newX = screenRight - size.Width - 1;
						this.gapOffset = position.X - newX;
						position.X = newX;
					}
				}
			}
			else
			{
				// Leftward placement anchors on leftScreenPos and flips back to open right of
				// screenPos when the left edge would be crossed.
				position.X = this.leftScreenPos.X;
				if (position.X - size.Width < screenLeft)
				{
					this.popupRight = true;
					if (this.screenPos.X + size.Width > screenRight)
					{
						position.X = screenRight - size.Width - 1;
					}
					else
					{
						position.X = this.screenPos.X;
					}
				}
				else
				{
					position.X -= size.Width;
				}
			}
			return position;
		}
		/// <summary>
		/// Shows the commands hidden while showInfrequent was false. Layout and position are
		/// recomputed from scratch; a plain window is reclipped, moved and fully invalidated so
		/// WM_PAINT redraws it, while a layered window is pushed again through UpdateLayered.
		/// </summary>
		private void ExpandMenu()
		{
			this.drawCommands.Clear();
			this.showInfrequent = true;
			if (this.rememberExpansion)
			{
				menuCommands.a(true);
			}
			Size newSize = this.GenerateDrawPositions();
			Point newPos = this.CorrectPositionForScreen(newSize);
			this.windowPos = newPos;
			this.currentSize = newSize;
			if (!this.layered)
			{
				this.SetWindowRegion(newSize);
				NativeMethods.MoveWindow(base.Handle, newPos.X, newPos.Y, newSize.Width, newSize.Height, true);
				NativeRect rect = default(NativeRect);
				rect.a = 0;
				rect.b = 0;
				rect.c = newSize.Width;
				rect.d = newSize.Height;
				NativeMethods.InvalidateRect(base.Handle, ref rect, true);
				return;
			}
			this.UpdateLayered();
			this.RefreshAllCommands();
		}
		/// <summary>
		/// Builds drawCommands and returns the window size. Entries flow down a column; a new
		/// column starts when command.e() is true or when the next cell would reach the
		/// working-area height, and each break adds a separator entry whose height is set later by
		/// ApplyVerticalSeparatorHeight. Each command's a(EventArgs.Empty) is called before it is
		/// tested, and it is skipped when o() is false, when it has a non-empty sub-collection
		/// whose f() is false, or when f() is true while showInfrequent is false.
		/// </summary>
		private Size GenerateDrawPositions()
		{
			this.drawCommands = new ArrayList();
			// Minimum cell: image height plus vertical padding, and the full set of horizontal
			// column metrics; rows are never shorter than minHeight, whatever the font.
			int minHeight = s_metrics[(int)this.style, 4] + s_imageHeight + s_metrics[(int)this.style, 6];
			int minWidth = s_metrics[(int)this.style, 5] + s_imageWidth + s_metrics[(int)this.style, 7] + s_metrics[(int)this.style, 8] + s_metrics[(int)this.style, 9] + s_metrics[(int)this.style, 10] + s_metrics[(int)this.style, 11] + s_metrics[(int)this.style, 12];
			int rowHeight = this.font.Height;
			if (rowHeight < minHeight)
			{
				rowHeight = minHeight;
			}
			// Column height is limited by the working area at windowPos, which still holds the
			// previous placement at this point; on a first run that is (0,0).
			int screenHeight = System.Windows.Forms.Screen.GetWorkingArea(this.windowPos).Height;
			int xPos = s_metrics[(int)this.style, 1];
			int yStart = s_metrics[(int)this.style, 0];
			int yPos = yStart;
			int columnWidth = minWidth;
			int cumulativeWidth = 0;
			int maxHeight = 0;
			int row = 0;
			int column = 0;
			bool hasInfrequent = false;
			bool lastInfrequent = false;
			// A screen DC is used for measuring because the window may not exist yet; it is
			// released after the Graphics wrapping it is disposed.
			IntPtr hDC = NativeMethods.GetDC(IntPtr.Zero);
			ArrayList columnItems = new ArrayList();
			Graphics graphics = Graphics.FromHdc(hDC);
			
			try {
				// A title adds a band whose width is the title's measured line height plus
				// padding, because the text is drawn rotated.
				if (this.menuCommands.d().Length > 0)
				{
					SizeF titleSize = graphics.MeasureString(this.menuCommands.d(), this.menuCommands.i());
					int titleHeight = (int)titleSize.Height + 1;
					this.titleWidth = titleHeight + s_metrics[(int)this.style, 20] + s_metrics[(int)this.style, 18] * 2;
					xPos += this.titleWidth;
					cumulativeWidth = this.titleWidth;
				}
				foreach (MenuCommand command in this.menuCommands)
				{
					command.a(EventArgs.Empty);
					if (command.o())
					{
						if (command.u().Count <= 0 || command.u().f())
						{
							if (command.f() && !this.showInfrequent)
							{
								hasInfrequent = true;
							}
							else
							{
								int cellWidth = 0;
								int cellHeight = 0;
								if (command.e())
								{
									row = 0;
									column++;
									this.ApplyColumnWidth(columnItems, columnWidth);
									xPos += columnWidth;
									int separatorWidth = s_metrics[(int)this.style, 14];
									MenuItemLayout breakSeparator = new MenuItemLayout(new Rectangle(xPos, 0, separatorWidth, 0), false);
									this.drawCommands.Add(breakSeparator);
									xPos += separatorWidth;
									yPos = yStart;
									cumulativeWidth += columnWidth + separatorWidth;
									columnWidth = minWidth;
								}
								// A text of exactly "-" gets the minimum width and metric 13 as
								// its height instead of being measured.
								if (command.l() == "-")
								{
									cellWidth = minWidth;
									cellHeight = s_metrics[(int)this.style, 13];
								}
								else
								{
									cellHeight = rowHeight;
									SizeF textSize = graphics.MeasureString(command.l(), this.font);
									// Cell width is the fixed metrics plus the measured text, plus
									// a gap and the shortcut text when there is a shortcut.
									// Example: minWidth 60 and text 40.3 wide give 60 + 40 + 1 =
									// 101.
									cellWidth = minWidth + (int)textSize.Width + 1;
									if (command.j() != Shortcut.None)
									{
										textSize = graphics.MeasureString(this.a(command.j()), this.font);
										cellWidth += s_metrics[(int)this.style, 15] + (int)textSize.Width + 1;
									}
								}
								// Overflow: this cell would reach the screen height, so it starts
								// the next column.
								if (yPos + cellHeight >= screenHeight)
								{
									row = 0;
									column++;
									this.ApplyColumnWidth(columnItems, columnWidth);
									xPos += columnWidth;
									int separatorWidth = s_metrics[(int)this.style, 14];
									MenuItemLayout overflowSeparator = new MenuItemLayout(new Rectangle(xPos, yStart, separatorWidth, 0), false);
									this.drawCommands.Add(overflowSeparator);
									xPos += separatorWidth;
									yPos = yStart;
									cumulativeWidth += columnWidth + separatorWidth;
									columnWidth = minWidth;
									// The overflow separator is given lastInfrequent, the state of
									// the entry above the break.
									overflowSeparator.a(lastInfrequent);
								}
								Rectangle cellRect = new Rectangle(xPos, yPos, cellWidth, cellHeight);
								MenuItemLayout layout = new MenuItemLayout(command, cellRect, row, column);
								// Where command.f() changes between consecutive laid-out entries,
								// the first entry with f() true gets c(true) and, on the way back,
								// the last earlier entry whose h() is false gets b(true).
								if (lastInfrequent != command.f())
								{
									if (command.f())
									{
										layout.c(true);
									}
									else if (this.drawCommands.Count > 0)
									{
										for (int i = this.drawCommands.Count - 1; i >= 0; i--)
										{
											if (!(this.drawCommands[i] as MenuItemLayout).h())
											{
												(this.drawCommands[i] as MenuItemLayout).b(true);
												break;
											}
										}
									}
								}
								// Entries with h() true do not update lastInfrequent, so they do
								// not break a run.
								if (!layout.h())
								{
									lastInfrequent = command.f();
								}
								this.drawCommands.Add(layout);
								columnItems.Add(layout);
								if (cellWidth > columnWidth)
								{
									columnWidth = cellWidth;
								}
								yPos += cellHeight;
								if (yPos > maxHeight)
								{
									maxHeight = yPos;
								}
								row++;
							}
						}
					}
				}
				// Hidden commands were found, so an expand cell of minimum size is appended below
				// the last column.
				if (hasInfrequent)
				{
					Rectangle expandRect = new Rectangle(xPos, yPos, minWidth, minHeight);
					MenuItemLayout expandLayout = new MenuItemLayout(expandRect, true);
					this.drawCommands.Add(expandLayout);
					columnItems.Add(expandLayout);
					yPos += minHeight;
					if (yPos > maxHeight)
					{
						maxHeight = yPos;
					}
				}
				// Widens the last column, which no break has closed.
				this.ApplyColumnWidth(columnItems, columnWidth);
			}
			finally {
				if (graphics != null) {
					graphics.Dispose();
				}
			}
			
			NativeMethods.ReleaseDC(IntPtr.Zero, hDC);
			
			// Width adds the outer offsets to cumulativeWidth (title band, earlier columns and
			// their separators) and the last column; height adds the outer offsets to the tallest
			// column.
			int width = s_metrics[(int)this.style, 1] + cumulativeWidth + columnWidth + s_metrics[(int)this.style, 3];
			int height = s_metrics[(int)this.style, 0] + maxHeight + s_metrics[(int)this.style, 2];
			
			this.ApplyVerticalSeparatorHeight(maxHeight);

			// Room for the shadow bands is added, and for style a also the 3D border on both
			// sides.
			int extraWidth = s_metrics[(int)this.style, 17];
			int extraHeight = s_metrics[(int)this.style, 16];
			if (this.style == MenuStyle.a) {
				extraWidth += SystemInformation.Border3DSize.Width * 2;
				extraHeight += SystemInformation.Border3DSize.Height * 2;
			}
			return new Size(width + extraWidth, height + extraHeight);
		}
		/// <summary>
		/// Derives border, fill and check fill from the highlight colour. For the system highlight
		/// the fills are translucent versions of it with alpha 70 and 20, or in high contrast the
		/// plain window colour; a custom colour becomes the fill, with a darker border and a
		/// 70-alpha check fill.
		/// </summary>
		private void DefineHighlightColors(Color baseColor)
		{
			this.highlightColor = baseColor;
			if (this.highlightColor == SystemColors.Highlight)
			{
				if (this.highContrast)
				{
					this.highlightBorder = SystemColors.Highlight;
					this.highlightFill = SystemColors.Window;
					this.highlightCheckFill = SystemColors.Window;
					return;
				}
				this.highlightBorder = SystemColors.Highlight;
				this.highlightFill = Color.FromArgb(70, this.highlightBorder);
				this.highlightCheckFill = Color.FromArgb(20, this.highlightBorder);
				return;
			}
			else
			{
				this.highlightBorder = ControlPaint.Dark(baseColor);
				this.highlightFill = baseColor;
				this.highlightCheckFill = Color.FromArgb(70, baseColor);
			}
		}
		/// <summary>
		/// Rebuilds the three brushes and four shade colours from baseColor, disposing the old
		/// brushes first so repeated calls do not pile them up. The system control colour in high
		/// contrast maps straight to system colours; otherwise the menu and column colours come
		/// from ColorBlender.a with backColor, and the shades from ControlPaint.
		/// </summary>
		private void DefineColors(Color baseColor)
		{
			this.backColor = baseColor;
			
			if (this.imageColumnBrush != null)
				this.imageColumnBrush.Dispose();
			
			if (this.infrequentBrush != null)
				this.infrequentBrush.Dispose();

			if (this.backBrush != null)
				this.backBrush.Dispose();
			
			if (this.backColor == SystemColors.Control && this.highContrast)
			{
				this.menuBackColor = SystemColors.Window;
				this.imageColumnBrush = new SolidBrush(SystemColors.Control);
				this.infrequentBrush = new SolidBrush(SystemColors.ControlDark);
				this.backBrush = new SolidBrush(this.menuBackColor);
				this.lightColor = SystemColors.ControlLight;
				this.darkColor = SystemColors.ControlDark;
				this.darkDarkColor = SystemColors.ControlDarkDark;
				this.lightLightColor = SystemColors.ControlLightLight;
				return;
			}
			this.menuBackColor = ColorBlender.a(SystemColors.Window, this.backColor, 220);
			this.imageColumnBrush = new SolidBrush(ColorBlender.a(this.backColor, Color.White, 200));
			this.infrequentBrush = new SolidBrush(ColorBlender.a(this.backColor, Color.White, 150));
			this.backBrush = new SolidBrush(this.menuBackColor);
			this.lightColor = ControlPaint.Light(this.backColor);
			this.darkColor = ControlPaint.Dark(this.backColor);
			this.darkDarkColor = ControlPaint.DarkDark(this.backColor);
			this.lightLightColor = ControlPaint.LightLight(this.backColor);
		}
		/// <summary>
		/// Stretches every entry with c() true to the final column height, which is known only
		/// after all entries are placed.
		/// </summary>
		private void ApplyVerticalSeparatorHeight(int height)
		{
			foreach (MenuItemLayout layout in this.drawCommands)
			{
				if (layout.c())
				{
					Rectangle rect = layout.f();
					layout.a(new Rectangle(rect.Left, rect.Top, rect.Width, height));
				}
			}
		}
		/// <summary>
		/// Gives every cell of a finished column that column's width, then empties the list for the
		/// next column.
		/// </summary>
		private void ApplyColumnWidth(ArrayList columnItems, int columnWidth)
		{
			foreach (MenuItemLayout layout in columnItems)
			{
				Rectangle rect = layout.f();
				layout.a(new Rectangle(rect.Left, rect.Top, columnWidth, rect.Height));
			}
			columnItems.Clear();
		}
		/// <summary>
		/// Redraws straight onto the window, sized from its window rectangle.
		/// </summary>
		private void RefreshAllCommands()
		{
			NativeRect windowRect = default(NativeRect);
			NativeMethods.GetWindowRect(base.Handle, ref windowRect);
			Rectangle rect = new Rectangle(0, 0, windowRect.c - windowRect.a, windowRect.d - windowRect.b);
			using (Graphics graphics = Graphics.FromHwnd(base.Handle)) 
			{
				this.DrawBackground(graphics, rect);
				this.DrawAllCommands(graphics);
			}
		}
		/// <summary>
		/// Paints frame, image column, border gap, shadows and title for the whole window. rect is
		/// the window minus the shadow bands and one more pixel, because DrawRectangle includes its
		/// right and bottom edges. Styles b and c match g except that, while the default back
		/// colour is in use, fill, border and image column come from the theme.
		/// </summary>
		private void DrawBackground(Graphics g, Rectangle rectWin)
		{
			Rectangle rect = new Rectangle(0, 0, rectWin.Width - 1 - s_metrics[(int)this.style, 16], rectWin.Height - 1 - s_metrics[(int)this.style, 17]);
			switch (this.style)
			{
			case MenuStyle.g:
				{
					int width = s_metrics[(int)this.style, 5] + s_imageWidth + s_metrics[(int)this.style, 7];
					int left = s_metrics[(int)this.style, 1];
					int top = s_metrics[(int)this.style, 0];
					int height = rect.Height - top - s_metrics[(int)this.style, 2] - 1;
					g.FillRectangle(this.backBrush, rect);
					Pen pen = new Pen(this.darkColor);
					try {
						g.DrawRectangle(pen, rect);
						// The border segment where the popup meets its parent is painted over in
						// the image-column colour: for MenuSide.b as a horizontal run on the top
						// or bottom edge shifted by gapOffset, otherwise as a vertical run on the
						// left edge.
						if (this.borderGap > 0)
						{
							if (this.direction == MenuSide.b)
							{
								if (this.gapOnTop)
								{
									// White is laid down first so that a brush with partial alpha
									// ends up over white, also on the transparent layered bitmap.
									g.FillRectangle(Brushes.White, rect.Left + 1 + this.gapOffset, rect.Top, this.borderGap - 1, 1);
									g.FillRectangle(this.imageColumnBrush, rect.Left + 1 + this.gapOffset, rect.Top, this.borderGap - 1, 1);
								}
								else
								{
									g.FillRectangle(Brushes.White, rect.Left + 1 + this.gapOffset, rect.Bottom, this.borderGap - 1, 1);
									g.FillRectangle(this.imageColumnBrush, rect.Left + 1 + this.gapOffset, rect.Bottom, this.borderGap - 1, 1);
								}
							}
							else if (this.gapOnTop)
							{
								g.FillRectangle(Brushes.White, rect.Left, rect.Top + 1 + this.gapOffset, 1, this.borderGap - 1);
								g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Top + 1 + this.gapOffset, 1, this.borderGap - 1);
							}
							else if (this.popupDown)
							{
								g.FillRectangle(Brushes.White, rect.Left, rect.Bottom - 1 - this.gapOffset, 1, this.borderGap - 1);
								g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Bottom - 1 - this.gapOffset, 1, this.borderGap - 1);
							}
							else
							{
								g.FillRectangle(Brushes.White, rect.Left, rect.Bottom - this.borderGap + 1, 1, this.borderGap - 1);
								g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Bottom - this.borderGap + 1, 1, this.borderGap - 1);
							}
						}
					}
					finally {
						if (pen != null) {
							pen.Dispose();
						}
					}
					Rectangle imageRect = new Rectangle(left, top, width, height);
					g.FillRectangle(Brushes.White, imageRect);
					g.FillRectangle(this.imageColumnBrush, imageRect);
					// Each column separator starts another image column to its right, so every
					// column of a multi-column menu has one.
					foreach (MenuItemLayout current in this.drawCommands)
					{
						if (current.h() && current.c())
						{
							Rectangle separatorRect = current.f();
							imageRect.X = separatorRect.Right;
							g.FillRectangle(Brushes.White, imageRect);
							g.FillRectangle(this.imageColumnBrush, imageRect);
						}
					}
					int right = rect.Right + 1;
					int rightTop = rect.Top + s_metrics[(int)this.style, 17];
					int bottom = rect.Bottom + 1;
					int leftShadow = rect.Left + s_metrics[(int)this.style, 16];
					int gapLeft = rect.Left + this.gapOffset;
					int gapRight = rect.Left + this.gapOffset + this.borderGap;
					// With the gap on the bottom edge of a MenuSide.b popup, the bottom shadow is
					// drawn in two pieces around the gap, so none lies under the join with the
					// parent.
					if (this.borderGap > 0 && !this.gapOnTop && this.direction == MenuSide.b)
					{
						int winWidth = rectWin.Width;
						if (gapLeft >= leftShadow)
						{
							this.DrawShadowHorizontal(g, leftShadow, bottom, gapLeft - leftShadow, s_metrics[(int)this.style, 17], ShadeKind.Start);
						}
						if (gapRight <= winWidth)
						{
							this.DrawShadowHorizontal(g, gapRight, bottom, winWidth - gapRight, s_metrics[(int)this.style, 17], ShadeKind.End);
						}
					}
					else
					{
						// For MenuSide.a with the gap below, the shadow starts at 0, matching the
						// corner SetWindowRegion keeps in this case.
						if (this.direction == MenuSide.a && !this.gapOnTop)
						{
							leftShadow = 0;
						}
						this.DrawShadowHorizontal(g, leftShadow, bottom, right, s_metrics[(int)this.style, 17], ShadeKind.Full);
					}
					// The right shadow starts one shadow height below the top, leaving the
					// top-right corner empty.
					this.DrawShadowVertical(g, right, rightTop, s_metrics[(int)this.style, 16], bottom - rightTop - 1);
					break;
				}
			case MenuStyle.b:
			case MenuStyle.c:
				{
					int width = s_metrics[(int)this.style, 5] + s_imageWidth + s_metrics[(int)this.style, 7];
					int left = s_metrics[(int)this.style, 1];
					int top = s_metrics[(int)this.style, 0];
					int height = rect.Height - top - s_metrics[(int)this.style, 2] - 1;
					
					if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
					{
						SolidBrush themeBrush = new SolidBrush(this.theme.g());
						try {
							g.FillRectangle(themeBrush, rect);
						}
						finally {
							if (themeBrush != null) {
								themeBrush.Dispose();
							}
						}
						Pen themePen = new Pen(this.theme.al());
						try {
							g.DrawRectangle(themePen, rect);
						}
						finally {
							if (themePen != null) {
								themePen.Dispose();
							}
						}
					}
					else 
					{
						g.FillRectangle(this.backBrush, rect);
						Pen borderPen = new Pen(this.darkColor);
						try {
							g.DrawRectangle(borderPen, rect);
						}
						finally {
							if (borderPen != null) {
								borderPen.Dispose();
							}
						}
					}
					if (this.borderGap > 0)
					{
						if (this.direction == MenuSide.b)
						{
							if (this.gapOnTop)
							{
								g.FillRectangle(Brushes.White, rect.Left + 1 + this.gapOffset, rect.Top, this.borderGap - 1, 1);
								g.FillRectangle(this.imageColumnBrush, rect.Left + 1 + this.gapOffset, rect.Top, this.borderGap - 1, 1);
							}
							else
							{
								g.FillRectangle(Brushes.White, rect.Left + 1 + this.gapOffset, rect.Bottom, this.borderGap - 1, 1);
								g.FillRectangle(this.imageColumnBrush, rect.Left + 1 + this.gapOffset, rect.Bottom, this.borderGap - 1, 1);
							}
						}
						else if (this.gapOnTop)
						{
							g.FillRectangle(Brushes.White, rect.Left, rect.Top + 1 + this.gapOffset, 1, this.borderGap - 1);
							g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Top + 1 + this.gapOffset, 1, this.borderGap - 1);
						}
						else if (this.popupDown)
						{
							g.FillRectangle(Brushes.White, rect.Left, rect.Bottom - 1 - this.gapOffset, 1, this.borderGap - 1);
							g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Bottom - 1 - this.gapOffset, 1, this.borderGap - 1);
						}
						else
						{
							g.FillRectangle(Brushes.White, rect.Left, rect.Bottom - this.borderGap + 1, 1, this.borderGap - 1);
							g.FillRectangle(this.imageColumnBrush, rect.Left, rect.Bottom - this.borderGap + 1, 1, this.borderGap - 1);
						}
					}
					
					Rectangle imageRect = new Rectangle(left, top, width, height);
					
					if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
					{
						this.a(imageRect, g);
					}
					else
					{
						g.FillRectangle(Brushes.White, imageRect);
						g.FillRectangle(this.imageColumnBrush, imageRect);
					}

					foreach (MenuItemLayout current in this.drawCommands)
					{
						if (current.h() && current.c())
						{
							Rectangle separatorRect = current.f();
							imageRect.X = separatorRect.Right;

							if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
							{
								this.a(imageRect, g);
							}
							else
							{
								g.FillRectangle(Brushes.White, imageRect);
								g.FillRectangle(this.imageColumnBrush, imageRect);
							}
						}
					}
					int right = rect.Right + 1;
					int rightTop = rect.Top + s_metrics[(int)this.style, 17];
					int bottom = rect.Bottom + 1;
					int leftShadow = rect.Left + s_metrics[(int)this.style, 16];
					int gapLeft = rect.Left + this.gapOffset;
					int gapRight = rect.Left + this.gapOffset + this.borderGap;
					if (this.borderGap > 0 && !this.gapOnTop && this.direction == MenuSide.b)
					{
						int winWidth = rectWin.Width;
						if (gapLeft >= leftShadow)
						{
							this.DrawShadowHorizontal(g, leftShadow, bottom, gapLeft - leftShadow, s_metrics[(int)this.style, 17], ShadeKind.Start);
						}
						if (gapRight <= winWidth)
						{
							this.DrawShadowHorizontal(g, gapRight, bottom, winWidth - gapRight, s_metrics[(int)this.style, 17], ShadeKind.End);
						}
					}
					else
					{
						if (this.direction == MenuSide.a && !this.gapOnTop)
						{
							leftShadow = 0;
						}
						this.DrawShadowHorizontal(g, leftShadow, bottom, right, s_metrics[(int)this.style, 17], ShadeKind.Full);
					}
					this.DrawShadowVertical(g, right, rightTop, s_metrics[(int)this.style, 16], bottom - rightTop - 1);
					break;
				}
			// Style a paints the whole window flat; its raised border comes from the dialog frame
			// set in CreateAndShowWindow.
			case MenuStyle.a:
				{
					SolidBrush backgroundBrush = new SolidBrush(this.backColor);
					try {
						g.FillRectangle(backgroundBrush, rectWin);
					} finally {
						if (backgroundBrush != null) {
							backgroundBrush.Dispose();
						}
					}
					break;
				}
			}
			// The title band is drawn last, over the left part of the frame.
			if (this.menuCommands.d().Length > 0)
			{
				this.DrawTitle(g, rect);
			}
		}
		/// <summary>
		/// Layered windows get a gradient from alpha 48 at the menu edge to 0 outside, topped by a
		/// diagonal 64-to-0 corner piece when the band is at least s_shadowLength tall; plain
		/// windows get a solid darkColor band.
		/// </summary>
		private void DrawShadowVertical(Graphics g, int left, int top, int width, int height)
		{
			if (this.layered)
			{
				Color baseColor = Color.Black;
				if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
				{
					baseColor = this.theme.al();
				}
				Color cornerColor = Color.FromArgb(64, baseColor);
				Color edgeColor = Color.FromArgb(48, baseColor);
				Color clearColor = Color.FromArgb(0, baseColor);
				if (height >= s_shadowLength)
				{
					using (LinearGradientBrush cornerBrush = new LinearGradientBrush(new Point(left - s_shadowLength, top + s_shadowLength), new Point(left + s_shadowLength, top), cornerColor, clearColor)) {
						g.FillRectangle(cornerBrush, left, top, s_shadowLength, s_shadowLength);
						top += s_shadowLength;
						height -= s_shadowLength;
					}
				}
				using (LinearGradientBrush edgeBrush = new LinearGradientBrush(new Point(left, 0), new Point(left + width, 0), edgeColor, clearColor)) {
					g.FillRectangle(edgeBrush, left, top, width, height + 1);
				}
				return;
			}
			using (SolidBrush shadowBrush = new SolidBrush(this.darkColor)) {
				g.FillRectangle(shadowBrush, left, top, width, height + 1);
			}
		}
		/// <summary>
		/// Same scheme for the bottom band. kind selects the ends: Start draws only the leading
		/// corner, End only the trailing corner from the cached GetShadowCorner bitmap, Full both;
		/// each corner drawn shortens the plain stretch by s_shadowLength.
		/// </summary>
		private void DrawShadowHorizontal(Graphics g, int left, int top, int width, int height, ShadeKind kind)
		{
			if (this.layered)
			{
				Color baseColor = Color.Black;
				if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
				{
					baseColor = this.theme.al();
				}
				Color cornerColor = Color.FromArgb(64, baseColor);
				Color edgeColor = Color.FromArgb(48, baseColor);
				Color clearColor = Color.FromArgb(0, baseColor);
				if (kind != ShadeKind.End && width >= s_shadowLength)
				{
					using (LinearGradientBrush cornerBrush = new LinearGradientBrush(new Point(left + s_shadowLength, top - s_shadowLength), new Point(left, top + height), cornerColor, clearColor)) {
						g.FillRectangle(cornerBrush, left, top, s_shadowLength, height);
						left += s_shadowLength;
						width -= s_shadowLength;
					}
				}
				if (kind != ShadeKind.Start && width >= s_shadowLength)
				{
					// A failure drawing the cached corner is swallowed; the width is still
					// reduced, so that corner stays empty.
					try
					{
						g.DrawImageUnscaled(GetShadowCorner(s_shadowLength, height), left + width - s_shadowLength, top);
					}
					catch
					{
					}
					width -= s_shadowLength;
				}
				// Both gradient points share the same x, so the gradient runs only vertically,
				// from edge alpha at top to 0 at top + height.
				using (LinearGradientBrush edgeBrush = new LinearGradientBrush(new Point(9999, top), new Point(9999, top + height), edgeColor, clearColor)) {
					g.FillRectangle(edgeBrush, left, top, width, height);
				}
				return;
			}
			using (SolidBrush shadowBrush = new SolidBrush(this.darkColor)) {
				g.FillRectangle(shadowBrush, left, top, width, height);
			}
		}
		/// <summary>
		/// Fills the title band and draws menuCommands.d() rotated inside it. Brushes from
		/// menuCommands.a() and c() belong to the collection and are only borrowed, while the
		/// fallbacks built from e() and h() are created and disposed here; a borrowed background
		/// brush also covers one extra pixel of width.
		/// </summary>
		private void DrawTitle(Graphics g, Rectangle rect)
		{
			Rectangle titleRect = new Rectangle(rect.Left, rect.Top, this.titleWidth - s_metrics[(int)this.style, 20], rect.Height);
			Brush titleBack = null;
			bool disposeBack = true;
			if (this.menuCommands.a() != null)
			{
				titleBack = this.menuCommands.a();
				disposeBack = false;
				titleRect.Width++;
			}
			else
			{
				titleBack = new SolidBrush(this.menuCommands.e());
			}
			g.FillRectangle(titleBack, titleRect);
			if (disposeBack)
			{
				titleBack.Dispose();
			}
			// Inset by metric 18 horizontally and metric 19 vertically on both sides; style a also
			// loses the 3D border height.
			titleRect.X += s_metrics[(int)this.style, 18];
			titleRect.Y += s_metrics[(int)this.style, 19];
			titleRect.Width -= s_metrics[(int)this.style, 18] * 2;
			titleRect.Height -= s_metrics[(int)this.style, 19] * 2;
			if (this.style == MenuStyle.a) {
				titleRect.Height -= SystemInformation.Border3DSize.Height * 2;
			}
			StringFormat stringFormat = new StringFormat();
			stringFormat.FormatFlags = (StringFormatFlags.NoClip | StringFormatFlags.NoWrap | StringFormatFlags.DirectionVertical);
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			Brush titleText = null;
			bool disposeText = true;
			if (this.menuCommands.c() != null)
			{
				titleText = this.menuCommands.c();
				disposeText = false;
			}
			else
			{
				titleText = new SolidBrush(this.menuCommands.h());
			}
			MenuTextRenderer.a(g, this.menuCommands.d(), this.menuCommands.i(), titleRect, titleText, stringFormat);
			if (disposeText)
			{
				titleText.Dispose();
			}
			stringFormat.Dispose();
		}
		/// <summary>
		/// Draws one drawCommands entry, highlighted or not, in the current style; DrawAllCommands
		/// uses it for full repaints and SwitchSelection for single entries on plain windows. It
		/// has three paths: the expand cell (layout.m()), separator entries (layout.h(), vertical
		/// when layout.c() is set), and ordinary commands, which get background, text, shortcut,
		/// image or check glyph and, for layout.k(), a submenu arrow.
		/// </summary>
		internal void PaintItem(Graphics g, MenuItemLayout layout, bool highlight)
		{
			Rectangle rectangle = layout.f();
			MenuCommand menuCommand = layout.b();
			int textGapLeft = s_metrics[(int)this.style, 8];
			int imageGapLeft = s_metrics[(int)this.style, 5];
			int imageGapRight = s_metrics[(int)this.style, 7];
			int imageLeft = rectangle.Left + imageGapLeft;
			int imageColumnWidth = imageGapLeft + s_imageWidth + imageGapRight;
			// Right-hand positions are measured from the cell's right edge; the text ends before
			// the shortcut gaps. Example: Right 200 with metrics 11 and 12 of 12 and 4 gives
			// subMenuX 184.
			int subMenuX = rectangle.Right - s_metrics[(int)this.style, 12] - s_metrics[(int)this.style, 11];
			int textRight = subMenuX - s_metrics[(int)this.style, 10] - s_metrics[(int)this.style, 9];
			if (layout.m())
			{
				Rectangle expandRect = rectangle;
				// In the image-column styles the expand glyph is centred in the text area only.
				if (this.style == MenuStyle.g || this.style == MenuStyle.b || this.style == MenuStyle.c)
				{
					expandRect.X += imageColumnWidth;
					expandRect.Width -= imageColumnWidth;
				}
				int expandLeft = expandRect.Left + (expandRect.Width - s_imageHeight) / 2;
				int expandTop = expandRect.Top + (expandRect.Height - s_imageHeight) / 2;
				if (highlight)
				{
					switch (this.style)
					{
					case MenuStyle.g:
					{
						Rectangle selectRect = new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 3, rectangle.Height - 1);
						Pen pen = new Pen(this.highlightBorder);
						try {
							SolidBrush whiteBrush = new SolidBrush(Color.White);
							try {
								g.FillRectangle(whiteBrush, selectRect);
							}
							finally {
								if (whiteBrush != null) {
									whiteBrush.Dispose();
								}
							}
							SolidBrush fillBrush = new SolidBrush(this.highlightFill);
							try {
								g.FillRectangle(fillBrush, selectRect);
								g.DrawRectangle(pen, selectRect);
							}
							finally {
								if (fillBrush != null) {
									fillBrush.Dispose();
								}
							}
						}
						finally {
							if (pen != null) {
								pen.Dispose();
							}
						}
						break;
					}
					case MenuStyle.b:
					case MenuStyle.c:
					{
						Rectangle selectRect = new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 3, rectangle.Height - 1);
						
						if (this.defaultHighlightColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							SolidBrush themeBrush = new SolidBrush(this.theme.e());
							try {
								g.FillRectangle(themeBrush, selectRect);
							}
							finally {
								if (themeBrush != null) {
									themeBrush.Dispose();
								}
							}
						}
						else {
							SolidBrush whiteBrush = new SolidBrush(Color.White);
							try {
								g.FillRectangle(whiteBrush, selectRect);
							}
							finally {
								if (whiteBrush != null) {
									whiteBrush.Dispose();
								}
							}
							SolidBrush fillBrush = new SolidBrush(this.highlightFill);
							try {
								g.FillRectangle(fillBrush, selectRect);
							}
							finally {
								if (fillBrush != null) {
									fillBrush.Dispose();
								}
							}
						}
						
						if (this.defaultHighlightColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							Pen themePen = new Pen(this.theme.a());
							try {
								g.DrawRectangle(themePen, selectRect);
							}
							finally {
								if (themePen != null) {
									themePen.Dispose();
								}
							}
						}
						else 
						{
							Pen borderPen = new Pen(this.highlightBorder);
							try {
								g.DrawRectangle(borderPen, selectRect);
							}
							finally {
								if (borderPen != null) {
									borderPen.Dispose();
								}
							}
						}
						break;
					}
					case MenuStyle.a:
					{
						expandRect.Inflate(-2, -2);
						Pen lightPen = new Pen(this.lightLightColor);
						try {
							Pen darkPen = new Pen(this.darkDarkColor);
							try {
								g.DrawLine(lightPen, expandRect.Right, expandRect.Top, expandRect.Left, expandRect.Top);
								g.DrawLine(lightPen, expandRect.Left, expandRect.Top, expandRect.Left, expandRect.Bottom);
								g.DrawLine(darkPen, expandRect.Left, expandRect.Bottom, expandRect.Right, expandRect.Bottom);
								g.DrawLine(darkPen, expandRect.Right, expandRect.Bottom, expandRect.Right, expandRect.Top);
							}
							finally {
								if (darkPen != null) {
									darkPen.Dispose();
								}
							}
						}
						finally {
							if (lightPen != null) {
								lightPen.Dispose();
							}
						}
						break;
					}
					}
				}
				else
				{
					switch (this.style)
					{
					case MenuStyle.g:
						g.FillRectangle(this.backBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
						g.FillRectangle(Brushes.White, new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height));
						g.FillRectangle(this.imageColumnBrush, new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height));
						break;
					case MenuStyle.b:
					case MenuStyle.c:
					{
						Rectangle imageRect = new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height);
						if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							SolidBrush themeBrush = new SolidBrush(this.theme.g());
							try {
								g.FillRectangle(themeBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
							}
							finally {
								if (themeBrush != null) {
									themeBrush.Dispose();
								}
							}
							this.a(imageRect, g);
						}
						else {
							g.FillRectangle(this.backBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
							g.FillRectangle(Brushes.White, imageRect);
							g.FillRectangle(this.imageColumnBrush, imageRect);
						}
						break;
					}
					case MenuStyle.a:
					{
						SolidBrush backgroundBrush = new SolidBrush(this.backColor);
						try {
							g.FillRectangle(backgroundBrush, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height));
						}
						finally {
							if (backgroundBrush != null) {
								backgroundBrush.Dispose();
							}
						}
						break;
					}
					}
				}
				// ImageList returns a new Bitmap for each index read, so disposing it here leaves
				// the list intact.
				Image expandImage = s_menuImages.Images[6];
				g.DrawImage(expandImage, expandLeft, expandTop);
				expandImage.Dispose();
				return;
			}
			// Separator entries keep the background and draw a line: vertical when c() is set,
			// otherwise horizontal, starting after the image column in styles g, b and c.
			if (layout.h())
			{
				if (layout.c())
				{
					switch (this.style)
					{
					case MenuStyle.g:
					{
						Pen pen = new Pen(this.darkColor);
						try {
							g.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
						}
						finally {
							if (pen != null) {
								pen.Dispose();
							}
						}
						break;
					}
					case MenuStyle.b:
					case MenuStyle.c:
						if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							Pen themePen = new Pen(this.theme.w());
							try {
								g.DrawLine(themePen, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
							}
							finally {
								if (themePen != null) {
									themePen.Dispose();
								}
							}
						}
						else 
						{
							Pen pen = new Pen(this.darkColor);
							try {
								g.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Left, rectangle.Bottom);
							}
							finally {
								if (pen != null) {
									pen.Dispose();
								}
							}
						}
						break;
					case MenuStyle.a:
					{
						ButtonBorderStyle leftStyle = ButtonBorderStyle.Inset;
						ButtonBorderStyle rightStyle = ButtonBorderStyle.Inset;
						ControlPaint.DrawBorder(g, new Rectangle(rectangle.Left + 1, rectangle.Top, 2, rectangle.Height), this.backColor, 1, leftStyle, this.backColor, 0, rightStyle, this.backColor, 1, leftStyle, this.backColor, 0, rightStyle);
						break;
					}
					}
				}
				else
				{
					switch (this.style)
					{
					case MenuStyle.g:
					{
						Rectangle imageRect = new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height);
						g.FillRectangle(Brushes.White, imageRect);
						g.FillRectangle(this.imageColumnBrush, imageRect);
						Pen pen = new Pen(Color.FromArgb(75, this.textColor));
						try {
							g.DrawLine(pen, rectangle.Left + imageColumnWidth + textGapLeft, rectangle.Top + 2, rectangle.Right, rectangle.Top + 2);
						}
						finally {
							if (pen != null) {
								pen.Dispose();
							}
						}
						break;
					}
					case MenuStyle.b:
					case MenuStyle.c:
					{
						Rectangle imageRect = new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height);
						if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							this.a(imageRect, g);
						}
						else 
						{
							g.FillRectangle(Brushes.White, imageRect);
							g.FillRectangle(this.imageColumnBrush, imageRect);
						}
						
						if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
						{
							Pen themePen = new Pen(this.theme.w());
							try {
								g.DrawLine(themePen, rectangle.Left + imageColumnWidth + textGapLeft, rectangle.Top + 2, rectangle.Right, rectangle.Top + 2);
							}
							finally {
								if (themePen != null) {
									themePen.Dispose();
								}
							}
						} 
						else
						{
							Pen pen = new Pen(Color.FromArgb(75, this.textColor));
							try {
								g.DrawLine(pen, rectangle.Left + imageColumnWidth + textGapLeft, rectangle.Top + 2, rectangle.Right, rectangle.Top + 2);
							}
							finally {
								if (pen != null) {
									pen.Dispose();
								}
							}
						}
						break;
					}
					case MenuStyle.a:
					{
						// In style a, entries with n() true are shaded with lightColor when
						// highlightInfrequent is set, before the sunken line is drawn.
						if (layout.n() && this.highlightInfrequent)
						{
							SolidBrush infrequentBack = new SolidBrush(this.lightColor);
							try {
								g.FillRectangle(infrequentBack, rectangle);
							}
							finally {
								if (infrequentBack != null) {
									infrequentBack.Dispose();
								}
							}
						}
						ButtonBorderStyle bottomStyle = ButtonBorderStyle.Inset;
						ButtonBorderStyle rightStyle = ButtonBorderStyle.Inset;
						ControlPaint.DrawBorder(g, new Rectangle(rectangle.Left + 2, rectangle.Top + 2, rectangle.Width - 4, 2), this.backColor, 0, rightStyle, this.backColor, 1, bottomStyle, this.backColor, 0, rightStyle, this.backColor, 1, bottomStyle);
						break;
					}
					}
				}
				return;
			}
			// Text starts after the image column and the text gap.
			int textLeft = rectangle.Left + imageColumnWidth + textGapLeft;
			if (highlight)
			{
				switch (this.style)
				{
				case MenuStyle.g:
				{
					Rectangle selectRect = new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 3, rectangle.Height - 1);
					Pen pen = new Pen(this.highlightBorder);
					try {
						SolidBrush whiteBrush = new SolidBrush(Color.White);
						try {
							g.FillRectangle(whiteBrush, selectRect);
						}
						finally {
							if (whiteBrush != null) {
								whiteBrush.Dispose();
							}
						}
						SolidBrush fillBrush = new SolidBrush(this.highlightFill);
						try {
							g.FillRectangle(fillBrush, selectRect);
							g.DrawRectangle(pen, selectRect);
						}
						finally {
							if (fillBrush != null) {
								fillBrush.Dispose();
							}
						}
					}
					finally {
						if (pen != null) {
							pen.Dispose();
						}
					}
					break;
				}
				case MenuStyle.b:
				case MenuStyle.c:
				{
					Rectangle selectRect = new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 3, rectangle.Height - 1);
					
					if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
					{
						SolidBrush themeBrush = new SolidBrush(this.theme.e());
						try {
							g.FillRectangle(themeBrush, selectRect);
						}
						finally {
							if (themeBrush != null) {
								themeBrush.Dispose();
							}
						}
					} 
					else
					{
						SolidBrush whiteBrush = new SolidBrush(Color.White);
						try {
							g.FillRectangle(whiteBrush, selectRect);
						}
						finally {
							if (whiteBrush != null) {
								whiteBrush.Dispose();
							}
						}
						SolidBrush fillBrush = new SolidBrush(this.highlightFill);
						try {
							g.FillRectangle(fillBrush, selectRect);
						}
						finally {
							if (fillBrush != null) {
								fillBrush.Dispose();
							}
						}
					}
					
					if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
					{
						Pen themePen = new Pen(this.theme.a());
						try {
							g.DrawRectangle(themePen, selectRect);
						}
						finally {
							if (themePen != null) {
								themePen.Dispose();
							}
						}
					} 
					else
					{
						Pen borderPen = new Pen(this.highlightBorder);
						try {
							g.DrawRectangle(borderPen, selectRect);
						}
						finally {
							if (borderPen != null) {
								borderPen.Dispose();
							}
						}
					}
					break;
				}
				case MenuStyle.a:
				{
					SolidBrush selectBrush = new SolidBrush(this.highlightBorder);
					try {
						g.FillRectangle(selectBrush, rectangle);
					}
					finally {
						if (selectBrush != null) {
							selectBrush.Dispose();
						}
					}
					break;
				}
				}
			}
			else
			{
				switch (this.style)
				{
				case MenuStyle.g:
				{
					g.FillRectangle(this.backBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
					// Entries with n() true get their text area tinted with infrequentBrush when
					// highlightInfrequent is set.
					if (layout.n() && this.highlightInfrequent)
					{
						g.FillRectangle(Brushes.White, new Rectangle(textLeft, rectangle.Top, rectangle.Right - textLeft - textGapLeft, rectangle.Height));
						g.FillRectangle(this.infrequentBrush, new Rectangle(textLeft, rectangle.Top, rectangle.Right - textLeft - textGapLeft, rectangle.Height));
					}
					Rectangle imageRect = new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height);
					g.FillRectangle(Brushes.White, imageRect);
					g.FillRectangle(this.imageColumnBrush, imageRect);
					break;
				}
				case MenuStyle.b:
				case MenuStyle.c:
				{
					Rectangle imageRect = new Rectangle(rectangle.Left, rectangle.Top, imageColumnWidth, rectangle.Height);

					if (this.defaultBackColor && (this.style == MenuStyle.b || this.style == MenuStyle.c))
					{
						SolidBrush themeBrush = new SolidBrush(this.theme.g());
						try {
							g.FillRectangle(themeBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
						}
						finally {
							if (themeBrush != null) {
								themeBrush.Dispose();
							}
						}
						this.a(imageRect, g);
					}
					else {
						g.FillRectangle(this.backBrush, new Rectangle(rectangle.Left + 1, rectangle.Top, rectangle.Width - 1, rectangle.Height));
						if (layout.n() && this.highlightInfrequent)
						{
							g.FillRectangle(Brushes.White, new Rectangle(textLeft, rectangle.Top, rectangle.Right - textLeft - textGapLeft, rectangle.Height));
							g.FillRectangle(this.infrequentBrush, new Rectangle(textLeft, rectangle.Top, rectangle.Right - textLeft - textGapLeft, rectangle.Height));
						}
						g.FillRectangle(Brushes.White, imageRect);
						g.FillRectangle(this.imageColumnBrush, imageRect);
					}
					break;
				}
				case MenuStyle.a:
				{
					if (layout.n() && this.highlightInfrequent)
					{
						SolidBrush infrequentBack = new SolidBrush(this.lightColor);
						try {
							g.FillRectangle(infrequentBack, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height));
						}
						finally {
							if (infrequentBack != null) {
								infrequentBack.Dispose();
							}
						}
					}
					else 
					{
						SolidBrush backgroundBrush = new SolidBrush(this.backColor);
						try {
							g.FillRectangle(backgroundBrush, new Rectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height));
						}
						finally {
							if (backgroundBrush != null) {
								backgroundBrush.Dispose();
							}
						}
					}
					// Style a marks boundaries with lines instead: a dark line on top when d() is
					// set and a light line at the bottom when l() is set.
					if (layout.d() && this.highlightInfrequent)
					{
						Pen topPen = new Pen(this.darkColor);
						try {
							g.DrawLine(topPen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
						}
						finally {
							if (topPen != null) {
								topPen.Dispose();
							}
						}
					}
					if (layout.l() && this.highlightInfrequent)
					{
						Pen bottomPen = new Pen(this.lightLightColor);
						try {
							g.DrawLine(bottomPen, rectangle.Left, rectangle.Bottom - 1, rectangle.Right, rectangle.Bottom - 1);
						}
						finally {
							if (bottomPen != null) {
								bottomPen.Dispose();
							}
						}
					}
					break;
				}
				}
			}
			Rectangle textRect = new Rectangle(textLeft, rectangle.Top, textRight - textLeft, rectangle.Height);
			StringFormat stringFormat = new StringFormat();
			stringFormat.FormatFlags = StringFormatFlags.NoClip | StringFormatFlags.NoWrap;
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
			SolidBrush brush;
			if (menuCommand.m())
			{
				// HighlightTextColor is used only by style a; the image-column styles keep
				// textColor on their light highlight.
				if (highlight && this.style != MenuStyle.g && this.style != MenuStyle.c && this.style != MenuStyle.b)
				{
					brush = new SolidBrush(this.highlightTextColor);
				}
				else 
				{
					brush = new SolidBrush(this.textColor);
				}
			}
			else
			{
				brush = new SolidBrush(SystemColors.GrayText);
			}
			Rectangle layoutRectangle = textRect;
			layoutRectangle.Offset(1, 1);
			if (menuCommand.m() || this.style == MenuStyle.g || this.style == MenuStyle.c || this.style == MenuStyle.b)
			{
				g.DrawString(menuCommand.l(), this.font, brush, textRect, stringFormat);
			}
			else
			{
				// When menuCommand.m() is false in style a, the grey text is preceded by a white
				// copy one pixel down and right, giving an embossed look.
				if (this.style == MenuStyle.a)
				{
					using (SolidBrush embossBrush = new SolidBrush(Color.White)) {
						g.DrawString(menuCommand.l(), this.font, embossBrush, layoutRectangle, stringFormat);
					}
				}
				g.DrawString(menuCommand.l(), this.font, brush, textRect, stringFormat);
			}
			if (menuCommand.j() != Shortcut.None)
			{
				// The shortcut is drawn right-aligned in the same rectangle as the label.
				stringFormat.Alignment = StringAlignment.Far;
				if (menuCommand.m() || this.style == MenuStyle.g || this.style == MenuStyle.c || this.style == MenuStyle.b)
				{
					g.DrawString(this.a(menuCommand.j()), this.font, brush, textRect, stringFormat);
				}
				else
				{
					if (this.style == MenuStyle.a)
					{
						using (SolidBrush embossBrush = new SolidBrush(Color.White)) 
						{
							g.DrawString(this.a(menuCommand.j()), this.font, embossBrush, layoutRectangle, stringFormat);
						}
					}
					g.DrawString(this.a(menuCommand.j()), this.font, brush, textRect, stringFormat);
				}
			}
			brush.Dispose();
			int imageTop = rectangle.Top + (rectangle.Height - s_imageHeight) / 2;
			Image image = null;
			bool disposeImage = false;
			// When menuCommand.s() is true a framed box is drawn in the image cell and a glyph
			// replaces the command's image: index 1 or 0 depending on menuCommand.d(), or 4 or 3
			// for a highlighted style a entry.
			if (menuCommand.s())
			{
				switch (this.style)
				{
				case MenuStyle.g:
				{
					Pen boxPen;
					Brush boxBrush;
					if (menuCommand.m())
					{
						boxPen = new Pen(this.highlightBorder);
						boxBrush = new SolidBrush(this.highlightCheckFill);
					}
					else 
					{
						boxPen = new Pen(SystemColors.GrayText);
						boxBrush = new SolidBrush(Color.FromArgb(20, SystemColors.GrayText));
					}
					Rectangle boxRect = new Rectangle(imageLeft - 1, imageTop - 1, s_imageHeight + 2, s_imageWidth + 2);
					g.FillRectangle(boxBrush, boxRect);
					g.DrawRectangle(boxPen, boxRect);
					boxPen.Dispose();
					boxBrush.Dispose();
					break;
				}
				case MenuStyle.b:
				case MenuStyle.c:
				{
					Pen boxPen = new Pen(this.theme.a());
					try {
						Brush boxBrush;
						if (highlight)
						{
							boxBrush = new SolidBrush(this.theme.am());
						}
						else 
						{
							boxBrush = new SolidBrush(this.theme.r());
						}
						Rectangle boxRect = new Rectangle(imageLeft - 1, imageTop - 1, s_imageHeight + 2, s_imageWidth + 2);
						g.FillRectangle(boxBrush, boxRect);
						g.DrawRectangle(boxPen, boxRect);
						boxBrush.Dispose();
					}
					finally {
						if (boxPen != null) {
							boxPen.Dispose();
						}
					}
					break;
				}
				}
				if (menuCommand.d())
				{
					if (highlight && this.style == MenuStyle.a)
					{
						image = s_menuImages.Images[4];
					}
					else
					{
						image = s_menuImages.Images[1];
					}
				}
				else if (highlight && this.style == MenuStyle.a)
				{
					image = s_menuImages.Images[3];
				}
				else
				{
					image = s_menuImages.Images[0];
				}
				disposeImage = true;
			}
			else
			{
				// The command's own image from h() is borrowed and not disposed; an image read
				// from t() at index v() is a copy and is disposed. If either read throws, glyph 7
				// is shown instead.
				try
				{
					if (menuCommand.h() != null)
					{
						image = menuCommand.h();
					}
					else if (menuCommand.t() != null && menuCommand.v() >= 0)
					{
						image = menuCommand.t().Images[menuCommand.v()];
						disposeImage = true;
					}
				}
				catch (System.Exception)
				{
					image = s_menuImages.Images[7];
					disposeImage = true;
				}
			}
			stringFormat.Dispose();
			if (image != null)
			{
				if (menuCommand.m())
				{
					// Highlighted entries without s() in style g are drawn raised: a flat grey
					// silhouette one pixel down-right, then the image one pixel up-left.
					if (highlight && !menuCommand.s() && this.style == MenuStyle.g)
					{
						Bitmap shadowBitmap = new Bitmap(image);
						Color shadowColor = Color.FromArgb(154, 156, 146);
						Color transparent = Color.FromArgb(0, 0, 0, 0);
						for (int i = 0; i < image.Width; i++)
						{
							for (int j = 0; j < image.Height; j++)
							{
								// Only pixels equal to fully transparent black count as
								// background.
								if (shadowBitmap.GetPixel(i, j) != transparent)
								{
									shadowBitmap.SetPixel(i, j, shadowColor);
								}
							}
						}
						g.DrawImage(shadowBitmap, imageLeft + 1, imageTop + 1);
						g.DrawImage(image, imageLeft - 1, imageTop - 1);
						shadowBitmap.Dispose();
					}
					else
					{
						Bitmap lightBitmap = new Bitmap(image);
						Color transparent = Color.FromArgb(0, 0, 0, 0);
						for (int k = 0; k < image.Width; k++)
						{
							for (int l = 0; l < image.Height; l++)
							{
								Color pixel = lightBitmap.GetPixel(k, l);
								if (pixel != transparent)
								{
									// Each channel c becomes c + 76 - ((c + 32) / 64) * 19 with
									// integer division: 0 gives 76, 100 gives 138, 255 stays 255,
									// and no input exceeds 255, so FromArgb accepts every result.
									Color lighter = Color.FromArgb(pixel.R + 76 - (pixel.R + 32) / 64 * 19, pixel.G + 76 - (pixel.G + 32) / 64 * 19, pixel.B + 76 - (pixel.B + 32) / 64 * 19);
									lightBitmap.SetPixel(k, l, lighter);
								}
							}
						}
						g.DrawImage(lightBitmap, imageLeft, imageTop);
						lightBitmap.Dispose();
					}
				}
				else
				{
					// When menuCommand.m() is false the image gets the system disabled look.
					ControlPaint.DrawImageDisabled(g, image, imageLeft, imageTop, SystemColors.HighlightText);
				}
				if (disposeImage)
				{
					image.Dispose();
				}
			}
			// Entries with k() get the submenu arrow at subMenuX; index 5 replaces 2 for a
			// highlighted style a entry, and the disabled look is used when menuCommand.m() is
			// false.
			if (layout.k())
			{
				if (menuCommand.m())
				{
					int index = 2;
					if (highlight && this.style == MenuStyle.a)
					{
						index = 5;
					}
					image = s_menuImages.Images[index];
					g.DrawImage(image, subMenuX, imageTop);
					image.Dispose();
					return;
				}
				Image disabledArrow = s_menuImages.Images[2];
				ControlPaint.DrawImageDisabled(g, disabledArrow, subMenuX, imageTop, this.highlightTextColor);
				disabledArrow.Dispose();
			}
		}
		/// <summary>
		/// Paints every entry, highlighting the one at selectedIndex.
		/// </summary>
		private void DrawAllCommands(Graphics g)
		{
			for (int i = 0; i < this.drawCommands.Count; i++)
			{
				MenuItemLayout current = this.drawCommands[i] as MenuItemLayout;
				this.PaintItem(g, current, i == this.selectedIndex);
			}
		}
		/// <summary>
		/// Moves the highlight to the previous entry with h() false and o() true, wrapping from the
		/// first to the last, and returns false when no other entry qualifies. Example with four
		/// entries and 0 selected: it tries 3, 2 and 1, then stops on reaching 0 again.
		/// </summary>
		private bool ProcessKeyUp()
		{
			int index = this.selectedIndex;
			int start = index;
			for (int i = 0; i < this.drawCommands.Count; i++)
			{
				index--;
				if (index == start)
				{
					return false;
				}
				if (index < 0) {
					index = this.drawCommands.Count - 1;
				}
				MenuItemLayout layout = this.drawCommands[index] as MenuItemLayout;
				if (!layout.h() && layout.o() && index != this.selectedIndex)
				{
					this.SwitchSelection(this.selectedIndex, index, false, false);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Forward counterpart of ProcessKeyUp that tries each index at most once; from
		/// selectedIndex -1 it picks the first selectable entry, which is how selectFirst works.
		/// </summary>
		private bool ProcessKeyDown()
		{
			int index = this.selectedIndex;
			for (int i = 0; i < this.drawCommands.Count; i++)
			{
				index++;
				if (index >= this.drawCommands.Count) {
					index = 0;
				}
				MenuItemLayout layout = this.drawCommands[index] as MenuItemLayout;
				if (!layout.h() && layout.o() && index != this.selectedIndex)
				{
					this.SwitchSelection(this.selectedIndex, index, false, false);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Left moves into the previous column, to the entry with the largest row number not above
		/// the current row: from row 3 of column 1, with column 0 holding rows 0 and 1, row 1 is
		/// chosen. With nowhere to go the menu closes when it has a parent menu or control; a child
		/// just closes, handing control back to its parent's loop, and only a control's top menu
		/// reports -1.
		/// </summary>
		private void ProcessKeyLeft()
		{
			bool canSelectSibling = this.parentMenu != null || this.parentControl != null;
			bool moveToParent = false;
			if (this.selectedIndex != -1)
			{
				MenuItemLayout current = this.drawCommands[this.selectedIndex] as MenuItemLayout;
				int column = current.a();
				int row = current.e();
				if (column > 0)
				{
					int newIndex = -1;
					int newRow = -1;
					int newColumn = column - 1;
					MenuItemLayout target = null;
					for (int i = 0; i < this.drawCommands.Count; i++)
					{
						MenuItemLayout layout = this.drawCommands[i] as MenuItemLayout;
						if (layout.a() == newColumn && layout.e() <= row && layout.e() > newRow && !layout.h() && layout.o())
						{
							newRow = layout.e();
							target = layout;
							newIndex = i;
						}
					}
					if (target != null)
					{
						this.SwitchSelection(this.selectedIndex, newIndex, false, false);
					}
					else
					{
						moveToParent = true;
					}
				}
				else
				{
					moveToParent = true;
				}
			}
			else if (this.parentMenu != null)
			{
				// With nothing highlighted, a child menu treats Left like Up and closes only when
				// there is nothing to move to.
				if (!this.ProcessKeyUp())
				{
					moveToParent = true;
				}
			}
			else
			{
				moveToParent = true;
			}
			if (canSelectSibling && moveToParent)
			{
				this.returnCommand = null;
				this.timer.Stop();
				this.exitLoop = true;
				if (this.parentMenu == null) {
					this.returnDirection = -1;
				}
			}
		}
		/// <summary>
		/// Right opens the submenu of an entry with k() with its first entry selected and returns
		/// true; otherwise it moves into the next column the way ProcessKeyLeft does. Failing that,
		/// only a menu with an owning control closes, with returnDirection 1; each parent's
		/// OnShowSubmenu copies that direction and exits too, so the cascade closes and the control
		/// moves on.
		/// </summary>
		private bool ProcessKeyRight()
		{
			bool canSelectSibling = this.parentControl != null;
			bool moveToSibling = false;
			bool result = false;
			if (this.selectedIndex != -1)
			{
				MenuItemLayout current = this.drawCommands[this.selectedIndex] as MenuItemLayout;
				if (current.k())
				{
					this.OperateSubMenu(this.selectedIndex, true);
					result = true;
				}
				else 
				{
					int column = current.a();
					int row = current.e();
					int newIndex = -1;
					int newRow = -1;
					int newColumn = column + 1;
					MenuItemLayout target = null;
					for (int i = 0; i < this.drawCommands.Count; i++)
					{
						MenuItemLayout layout = this.drawCommands[i] as MenuItemLayout;
						if (layout.a() == newColumn && layout.e() <= row && layout.e() > newRow && !layout.h() && layout.o())
						{
							newRow = layout.e();
							target = layout;
							newIndex = i;
						}
					}
					if (target != null)
					{
						this.SwitchSelection(this.selectedIndex, newIndex, false, false);
					}
					else
					{
						moveToSibling = true;
					}
				}
			}
			else if (this.parentMenu != null)
			{
				if (!this.ProcessKeyDown())
				{
					moveToSibling = true;
				}
			}
			else
			{
				moveToSibling = true;
			}
			if (canSelectSibling && moveToSibling)
			{
				this.returnCommand = null;
				this.timer.Stop();
				this.exitLoop = true;
				this.returnDirection = 1;
			}
			return result;
		}
		/// <summary>
		/// Returns the index of the first entry with o() true whose g() equals the key, so the loop
		/// chooses it, or -1. An entry with k() is only selected, as a pointer change so the timer
		/// later opens its submenu, and -1 keeps the loop running.
		/// </summary>
		private int ProcessMnemonicKey(char key)
		{
			for (int i = 0; i < this.drawCommands.Count; i++)
			{
				MenuItemLayout layout = this.drawCommands[i] as MenuItemLayout;
				if (layout.o() && key == layout.g())
				{
					if (layout.k())
					{
						if (this.selectedIndex != i)
						{
							this.SwitchSelection(this.selectedIndex, i, true, false);
						}
						return -1;
					}
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Unpacks the point from msg.d: low 16 bits as x and high 16 bits as y, each cast to short
		/// so points left of or above the primary monitor stay negative. The listed values are the
		/// non-client button messages from the loop (0xA1 to 0xAC), whose points are already in
		/// screen coordinates; all others are converted from the client area of window msg.a.
		/// </summary>
		internal ScreenPoint GetMouseLocation(NativeMessage msg)
		{
			ScreenPoint result;
			result.a = (short)((int)msg.d & 65535);
			result.b = (short)(((int)msg.d & -65536) >> 16);
			if (msg.b != 162 &&
			    msg.b != 168 &&
			    msg.b != 165 &&
			    msg.b != 172 &&
			    msg.b != 161 &&
			    msg.b != 167 &&
			    msg.b != 164 &&
			    msg.b != 171) {
				NativeMethods.ClientToScreen(msg.a, ref result);
			}
			return result;
		}
		/// <summary>
		/// True only for WM_MOUSEMOVE with the point inside parentControl's window rectangle.
		/// </summary>
		internal bool IsOverParentMenu(ScreenPoint pt, ref NativeMessage msg)
		{
			if (msg.b == 512 &&  // WM_MOUSEMOVE
			    this.parentControl != null)
			{
				NativeRect rect = default(NativeRect);
				NativeMethods.GetWindowRect(this.parentControl.Handle, ref rect);
				if (pt.a >= rect.a && pt.a <= rect.c && pt.b >= rect.b && pt.b <= rect.d)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Searches upward, not downward: returns the nearest ancestor popup, starting at
		/// parentMenu, whose window contains the point, or null for a menu without a parent menu.
		/// </summary>
		internal PopupMenu ForwardToChild(ScreenPoint pt, ref NativeMessage msg)
		{
			if (this.parentMenu != null)
			{
				return this.parentMenu.FindMenuAt(pt);
			}
			return null;
		}
		/// <summary>
		/// Checks this window's rectangle, then recurses through parentMenu, so the search stops at
		/// the top of the cascade.
		/// </summary>
		internal PopupMenu FindMenuAt(ScreenPoint pt)
		{
			NativeRect rect = default(NativeRect);
			NativeMethods.GetWindowRect(base.Handle, ref rect);

			if (pt.a >= rect.a && pt.a <= rect.c && pt.b >= rect.b && pt.b <= rect.d)
			{
				return this;
			}
			if (this.parentMenu != null)
			{
				return this.parentMenu.FindMenuAt(pt);
			}
			return null;
		}
		/// <summary>
		/// Moves the highlight from oldIndex to newIndex, raising Deselected and Selected for
		/// entries with commands, and arms the timer that opens or replaces submenus. Plain windows
		/// repaint just the two entries; layered ones repaint everything once at the end. A target
		/// that is a separator or not selectable becomes -1. reverting restores a parent's
		/// highlight without arming the timer.
		/// </summary>
		private void SwitchSelection(int oldIndex, int newIndex, bool mouseChange, bool reverting)
		{
			bool redraw = false;
			using (Graphics graphics = Graphics.FromHwnd(base.Handle)) 
			{
				if (oldIndex != -1)
				{
					MenuItemLayout oldItem = this.drawCommands[oldIndex] as MenuItemLayout;
					if (this.layered)
					{
						redraw = true;
					}
					else
					{
						this.PaintItem(graphics, this.drawCommands[oldIndex] as MenuItemLayout, false);
					}
					if (oldItem.b() != null)
					{
						this.OnDeselected(oldItem.b());
					}
				}
				if (newIndex != -1)
				{
					// Any pending tick is cancelled; with a child open it restarts at
					// s_selectionDelay so OnTimerExpire can close that child if the highlight
					// stays elsewhere.
					this.timer.Stop();
					if (!reverting && this.childMenu != null)
					{
						this.timer.Interval = s_selectionDelay;
						this.timer.Start();
					}
					MenuItemLayout newItem = this.drawCommands[newIndex] as MenuItemLayout;
					if (!newItem.h() && newItem.o())
					{
						if (this.layered)
						{
							redraw = true;
						}
						else
						{
							this.PaintItem(graphics, newItem, true);
						}
						if (!reverting)
						{
							// Pointer selections act after a delay, s_expansionDelay for the
							// expand cell and s_selectionDelay otherwise; keyboard selections arm
							// no timer here.
							if (mouseChange)
							{
								if (newItem.m())
								{
									this.timer.Interval = s_expansionDelay;
								}
								else
								{
									this.timer.Interval = s_selectionDelay;
								}
								this.timer.Start();
							}
						}
						if (newItem.b() != null)
						{
							this.OnSelected(newItem.b());
						}
					}
					else
					{
						newIndex = -1;
					}
				}
				this.selectedIndex = newIndex;
				if (this.layered && redraw)
				{
					this.UpdateLayered();
				}
			}
		}
		/// <summary>
		/// Runs once per arming. A child open for another entry is dismissed by posting; since that
		/// dismiss is queued before any open request posted below, the child's nested loop ends
		/// first and this menu's loop then receives the request. The highlighted entry's submenu is
		/// then opened or, for the expand cell, the menu expanded.
		/// </summary>
		private void OnTimerExpire(object sender, EventArgs e)
		{
			this.timer.Stop();
			bool showPopup = true;
			if (this.childMenu != null) 
			{
				if (this.popupIndex != this.selectedIndex) 
				{
					NativeMethods.PostMessage(this.childMenu.Handle, this.dismissMessage, 0, 0);
				} 
				else
				{
					showPopup = false;
				}
			}
			// Open submenu
			if (showPopup && this.selectedIndex != -1) 
			{
				MenuItemLayout item = this.drawCommands[this.selectedIndex] as MenuItemLayout;
				if (item.k()) 
				{
					this.OperateSubMenu(this.selectedIndex, false);
					return;
				} 
				if (item.m())
				{
					ExpandMenu();
				}
			}
		}
		/// <summary>
		/// Opens the submenu by posting rather than calling, so the current input handler finishes
		/// first; the child's loop later runs inside WndProc when this menu's loop dispatches the
		/// message.
		/// </summary>
		private void OperateSubMenu(int popupItem, bool selectFirst)
		{
			NativeMethods.PostMessage(base.Handle, this.showSubmenuMessage, (uint)popupItem, (uint)(selectFirst ? 1 : 0));
		}
		/// <summary>
		/// Creates the child popup, copies this menu's appearance and behaviour to it, and tracks
		/// it from the entry's top-right corner, with the top-left as the other side, both in
		/// screen coordinates. The call blocks until the child closes. A command chosen below is
		/// adopted unless this menu already has one, and a command or nonzero direction also ends
		/// this menu's loop, so a choice deep in a cascade closes every level.
		/// </summary>
		private void OnShowSubmenu(ref Message m)
		{
			int popupItem = (int)m.WParam;
			
			bool selectFirst = (m.LParam != IntPtr.Zero);

			this.popupIndex = popupItem;
			
			// Create submenu structure
			this.childMenu = new PopupMenu();
			MenuItemLayout item = this.drawCommands[popupItem] as MenuItemLayout;
			ScreenPoint rightPos;
			rightPos.a = item.f().Right;
			rightPos.b = item.f().Top;
			NativeMethods.ClientToScreen(base.Handle, ref rightPos);

			ScreenPoint leftPos;
			leftPos.a = item.f().Left;
			leftPos.b = item.f().Top;
			NativeMethods.ClientToScreen(base.Handle, ref leftPos);
			this.childMenu.Style = this.Style;
			this.childMenu.Font = this.Font;
			this.childMenu.BackColor = this.BackColor;
			this.childMenu.TextColor = this.TextColor;
			this.childMenu.HighlightTextColor = this.HighlightTextColor;
			this.childMenu.HighlightColor = this.HighlightColor;
			this.childMenu.Animate = this.Animate;
			this.childMenu.AnimateStyle = this.AnimateStyle;
			this.childMenu.AnimateTime = this.AnimateTime;
			this.childMenu.AllowLayered = this.AllowLayered;
			// The default flags are copied directly because the colour setters above cleared them
			// on the child.
			this.childMenu.defaultBackColor = this.defaultBackColor;
			this.childMenu.defaultHighlightColor = this.defaultHighlightColor;
			int returnDir = 0;
			this.childMenu.RememberExpansion = this.rememberExpansion;
			// The child starts with showInfrequent taken from item.b().u().g().
			this.childMenu.showInfrequent = item.b().u().g();
			this.childMenu.HighlightInfrequent = this.highlightInfrequent;
			item.b().q();
			
			// trackingAction is passed by reference, so the child's action becomes this menu's.
			MenuCommand selectedCommand = this.childMenu.TrackChild(new Point(rightPos.a, rightPos.b), new Point(leftPos.a, leftPos.b), item.b().u(), this, selectFirst, this.parentControl, this.popupRight, this.popupDown, this.animateNextPopup, ref returnDir, ref this.trackingAction);
			if (this.returnCommand == null)
			{
				this.returnCommand = selectedCommand;
			}
			
			item.b().k();
			this.popupIndex = -1;
			this.childMenu = null;
			// Only the first child of each run may animate.
			this.animateNextPopup = false;
			
			// If something selected or we asked to close ourself
			if (this.returnCommand != null || returnDir != 0)
			{
				this.timer.Stop();
				this.exitLoop = true;
				this.returnDirection = returnDir;
			}
		}
			
		/// <summary>
		/// Routes selection notices to the owning control when there is one, else to this menu's
		/// Selected handlers, else up to the parent menu. Children created by OnShowSubmenu have no
		/// handlers and share the root's parentControl, so for a standalone root their notices
		/// reach the root's handlers.
		/// </summary>
		public virtual void OnSelected(MenuCommand mc)
		{
			// If we are currently a submenu then continue processing up the
			// chain
			if (this.parentControl != null)
			{
				this.parentControl.a(mc);
				return;
			}

			// If we are at the top of the menu tree
			if (this.selected != null)
			{
				this.selected(mc);
				return;
			}
			if (this.parentMenu != null)
				this.parentMenu.OnSelected(mc);
		}
		
		/// <summary>
		/// Mirrors OnSelected for Deselected.
		/// </summary>
		public virtual void OnDeselected(MenuCommand mc)
		{
			if (this.parentControl != null)
			{
				this.parentControl.b(mc);
				return;
			}
			if (this.deselected != null)
			{
				this.deselected(mc);
				return;
			}
			if (this.parentMenu != null)
				this.parentMenu.OnDeselected(mc);
		}
		/// <summary>
		/// Draws the whole menu into an off-screen bitmap sized from the window rectangle and
		/// copies it in one step, so entries are never seen half drawn; BeginPaint and EndPaint
		/// validate the area.
		/// </summary>
		private void OnPaintMessage(ref Message m)
		{
			NativePaintStruct paintStruct = default(NativePaintStruct);

			IntPtr hDC = NativeMethods.BeginPaint(m.HWnd, ref paintStruct);
			NativeRect rect = default(NativeRect);
			NativeMethods.GetWindowRect(base.Handle, ref rect);
			Rectangle clientRect = new Rectangle(0, 0, rect.c - rect.a, rect.d - rect.b);
			using (Graphics graphics = Graphics.FromHdc(hDC)) 
			{
				// Create memory graphics structure
				Bitmap bitmap = new Bitmap(clientRect.Width, clientRect.Height);
				using (Graphics memGraphics = Graphics.FromImage(bitmap)) 
				{
					this.DrawBackground(memGraphics, clientRect);
					this.DrawAllCommands(memGraphics);
				}
				
				// Copy memory instance to display
				graphics.DrawImageUnscaled(bitmap, 0, 0);
				bitmap.Dispose();
			}
			
			NativeMethods.EndPaint(m.HWnd, ref paintStruct);
		}
		/// <summary>
		/// Any WM_ACTIVATEAPP, activating or deactivating, ends tracking.
		/// </summary>
		private void OnActivateAppMessage(ref Message m)
		{
			this.timer.Stop();
			this.exitLoop = true;
		}
		/// <summary>
		/// Called while the pointer is over a child: each ancestor re-highlights the entry whose
		/// child is open, with reverting set so no timer starts, walking up the chain.
		/// </summary>
		private void RestorePopupSelection()
		{
			this.timer.Stop();
			if (this.popupIndex != this.selectedIndex)
			{
				this.SwitchSelection(this.selectedIndex, this.popupIndex, false, true);
			}
			if (this.parentMenu != null)
			{
				this.parentMenu.RestorePopupSelection();
			}
		}
		/// <summary>
		/// Takes screen coordinates, converts them to window coordinates and highlights the entry
		/// under the pointer; every ancestor first restores its own popup entry's highlight.
		/// </summary>
		private void ProcessMouseMove(int xPos, int yPos)
		{
			xPos -= this.windowPos.X;
			yPos -= this.windowPos.Y;
			if (this.parentMenu != null)
			{
				this.parentMenu.RestorePopupSelection();
			}
			this.mouseMoved = true;
			Point pos = new Point(xPos, yPos);
			if (this.lastMousePos != pos)
			{
				for (int i = 0; i < this.drawCommands.Count; i++)
				{
					MenuItemLayout layout = this.drawCommands[i] as MenuItemLayout;
					if (layout.f().Contains(pos) && this.selectedIndex != i)
					{
						this.SwitchSelection(this.selectedIndex, i, true, false);
					}
				}
				this.lastMousePos = pos;
			}
		}
		/// <summary>
		/// Selects the clicked entry, then acts on it: an entry with k() opens its submenu unless
		/// that child is already open, closing any other child first; the expand cell expands; any
		/// other entry closes the menu with its command. A click on a separator or non-selectable
		/// entry clears the selection, so nothing is chosen.
		/// </summary>
		private void ProcessMouseClick(int xPos, int yPos)
		{
			xPos -= this.windowPos.X;
			yPos -= this.windowPos.Y;
			Point pos = new Point(xPos, yPos);
			for (int i = 0; i < this.drawCommands.Count; i++)
			{
				MenuItemLayout layout = this.drawCommands[i] as MenuItemLayout;
				if (layout.f().Contains(pos) && this.selectedIndex != i)
				{
					this.SwitchSelection(this.selectedIndex, i, false, false);
				}
			}
			if (this.selectedIndex != -1)
			{
				MenuItemLayout current = this.drawCommands[this.selectedIndex] as MenuItemLayout;
				if (current.k())
				{
					if (this.popupIndex != this.selectedIndex)
					{
						if (this.childMenu != null)
						{
							NativeMethods.PostMessage(this.childMenu.Handle, this.dismissMessage, 0, 0);
						}
						this.OperateSubMenu(this.selectedIndex, false);
						return;
					}
				}
				else
				{
					if (current.m())
					{
						this.ExpandMenu();
						return;
					}
					if (this.childMenu != null)
					{
						NativeMethods.PostMessage(this.childMenu.Handle, this.dismissMessage, 0, 0);
					}
					this.returnCommand = current.b();
					this.timer.Stop();
					this.exitLoop = true;
				}
			}
		}
		private void OnMouseActivateMessage(ref Message m)
		{
			m.Result = (IntPtr)3;
		}
		private void SetArrowCursor()
		{
			NativeMethods.SetCursor(NativeMethods.LoadCursor(IntPtr.Zero, 32512));
		}
		/// <summary>
		/// Closes any child by posting to it, clears the result and tears down this window; the
		/// loop then sees exitLoop and ends.
		/// </summary>
		private void OnDismissMessage()
		{
			if (this.childMenu != null)
			{
				NativeMethods.PostMessage(this.childMenu.Handle, this.dismissMessage, 0, 0);
			}
			this.returnCommand = null;
			this.timer.Stop();
			this.exitLoop = true;
			this.HideWindow();
			DestroyHandle();
		}
		/// <summary>
		/// The point is unpacked the same way as in GetMouseLocation, and the shadow corner is
		/// converted from window to screen coordinates to be compared with it.
		/// </summary>
		private bool OnNcHitTest(ref Message m)
		{
			ScreenPoint pos;
			pos.a = (short)((int)m.LParam & 65535);
			pos.b = (short)(((int)m.LParam & -65536) >> 16);
			
			// If mouse has moved inside the shadow area (bottom right)
			// than drop the message
			if (this.style == MenuStyle.g || this.style == MenuStyle.c || this.style == MenuStyle.b) 
			{
				ScreenPoint shadowCorner;
				shadowCorner.a = this.currentSize.Width - s_metrics[(int)this.style, 16];
				shadowCorner.b = this.currentSize.Height - s_metrics[(int)this.style, 17];
				NativeMethods.ClientToScreen(base.Handle, ref shadowCorner);
				
				if (pos.a > shadowCorner.a || pos.b > shadowCorner.b)
				{
					// Drop message
					m.Result = (IntPtr)(-1);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// The private ids are tested first because they are runtime values; WM_SETCURSOR is
		/// answered without the default handler so the arrow cursor stays.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == this.dismissMessage)
			{
				this.OnDismissMessage();
				return;
			}
			if (m.Msg == this.showSubmenuMessage)
			{
				this.OnShowSubmenu(ref m);
				return;
			}
			switch (m.Msg)
			{
			case 15:	// WM_PAINT
				this.OnPaintMessage(ref m);
				return;
			case 28:	// WM_ACTIVATEAPP
				this.OnActivateAppMessage(ref m);
				return;
			case 33:	// WM_MOUSEACTIVATE
				this.OnMouseActivateMessage(ref m);
				return;
			case 32:	// WM_SETCURSOR
				this.SetArrowCursor();
				return;
			case 132:	// WM_NCHITTEST
				if (this.OnNcHitTest(ref m))
				{
					return;
				}
				base.WndProc(ref m);
				return;
			default:
				base.WndProc(ref m);
				return;
			}
		}
		/// <summary>
		/// Builds an all-black bitmap whose opacity falls off towards the bottom and right, capped
		/// at 64. Pixels are written through Scan0, with rows indexed by Stride / 4 because each
		/// pixel is one uint. Example for 4 by 4: row 0 has line alpha 64*4/5 = 51, so x 0 gets
		/// 51*4/5 = 40 and x 3 gets 10; row 3 has 12 and its last pixel 2. The result is cached and
		/// shared, so callers must not dispose it.
		/// </summary>
		private static unsafe Bitmap GetShadowCorner(int width, int height)
		{
			if (s_shadowCacheWidth == width && s_shadowCacheHeight == height && s_shadowCache != null)
			{
				return s_shadowCache;
			}
			if (s_shadowCache != null)
			{
				s_shadowCache.Dispose();
			}
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			uint* pixels = (uint*)(void*)bitmapData.Scan0;
			for (int y = 0; y < height; y++)
			{
				int lineOffset = bitmapData.Stride * y / 4;
				int lineAlpha = 64 * (height - y) / (height + 1);
				for (int x = 0; x < width; x++)
				{
					int alpha = lineAlpha * (width - x) / (width + 1);
					pixels[lineOffset + x] = (uint)(alpha << 24);
				}
			}
			bitmap.UnlockBits(bitmapData);
			s_shadowCache = bitmap;
			s_shadowCacheWidth = width;
			s_shadowCacheHeight = height;
			return s_shadowCache;
		}
		/// <summary>
		/// Creates what a run needs: the system menu font and text colour when no font is set, an
		/// empty collection, a theme set to the current style, and the timer. It runs before every
		/// track and rebuilds the brushes through DefineColors each time, because ReleaseResources
		/// frees them after every run.
		/// </summary>
		private void Initialize()
		{
			if (this.font == null)
			{
				this.font = SystemInformation.MenuFont;
				this.textColor = SystemColors.MenuText;
			}
			if (this.menuCommands == null)
			{
				this.menuCommands = new MenuCommandCollection();
			}
			if (this.theme == null)
			{
				this.theme = new MenuTheme();
				this.theme.a(this.style);
			}
			if (this.timer == null)
			{
				this.timer = new System.Windows.Forms.Timer();
				this.timer.Interval = s_selectionDelay;
				this.timer.Tick += new EventHandler(this.OnTimerExpire);
			}
			this.DefineColors(BackColor);
		}
		/// <summary>
		/// With false only the per-run drawing objects are freed; true also disposes the font, the
		/// collection and the timer.
		/// </summary>
		internal void ReleaseResources(bool disposing)
		{
			if (this.imageColumnBrush != null)
			{
				this.imageColumnBrush.Dispose();
				this.imageColumnBrush = null;
			}
			if (this.infrequentBrush != null)
			{
				this.infrequentBrush.Dispose();
				this.infrequentBrush = null;
			}
			if (this.backBrush != null)
			{
				this.backBrush.Dispose();
				this.backBrush = null;
			}
			if (this.theme != null)
			{
				this.theme.Dispose();
				this.theme = null;
			}

			if (disposing && this.font != null)
			{
				this.font.Dispose();
				this.font = null;
			}
			if (disposing && this.menuCommands != null)
			{
				this.menuCommands.Dispose();
				this.menuCommands = null;
			}
			if (disposing && this.timer != null)
			{
				this.timer.Dispose();
				this.timer = null;
			}
		}
		public event MenuEventHandler Selected
		{
			add { selected += value; }
			remove { selected -= value; }
		}
		public event MenuEventHandler Deselected
		{
			add {
				deselected += value;
			}
			remove {
				deselected -= value;
			}
		}
		/// <summary>
		/// Raised by TrackAt before the commands are checked and before the window is created.
		/// </summary>
		public event EventHandler TrackingPopup
		{
			add {
				trackingPopup += value;
			}
			remove {
				trackingPopup -= value;
			}
		}
		public void Dispose()
		{
			ReleaseResources(true);
		}
		private enum LayoutMetric
		{
			TopOffset,
			LeftOffset,
			BottomOffset,
			RightOffset,
			ItemTopPadding,
			ItemBottomPadding,
			ItemLeftPadding,
			ItemRightPadding,
			IconColumnWidth,
			TextColumnWidth,
			ShortcutColumnWidth,
			ArrowColumnWidth,
			SeparatorHeight,
			ItemHeight,
			ItemSpacing,
			BorderWidth,
			ImageMargin,
			ImageSpacing,
			ShadowInset,
			ShadowOffset,
			ExtraPadding,
			ExtraSpacing
		}
		/// <summary>
		/// Which ends of a horizontal shadow get corner pieces in DrawShadowHorizontal: Start the
		/// leading one, End the trailing one, Full both.
		/// </summary>
		private enum ShadeKind
		{
			Start,
			End,
			Full
		}
		private enum ImageState
		{
			Plain,
			Hot,
			Pressed,
			Disabled,
			Selected2,
			Checked,
			Indeterminate,
			Error
		}
	}
}
