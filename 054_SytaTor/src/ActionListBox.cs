/*
 * A ListBox that owner-draws each item as an optional icon followed by text and treats items as
 * clickable links. A left press stores the item under the pointer in trackedItemIndex. A release
 * over that same item, or Enter on the selection, reaches OnItemClicked. There itemClicked
 * handlers get the first chance; otherwise, with links enabled, the ActionItem's Key is opened as
 * a mail link, a help keyword or a web address. Each item is drawn into an off-screen bitmap after
 * ownerDraw handlers get a turn. WM_PAINT handling then paints the strip below the last item.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal class ActionListBox : ListBox
{
	public ActionListBox()
		: base()
	{
		// OwnerDrawFixed routes every item through OnDrawItem, with row height taken from the
		// ItemHeight override below.
		this.DrawMode = DrawMode.OwnerDrawFixed;

		WinUtils.FixFPU();

		// The size is in pixels, so it does not scale with screen DPI; systems with large fonts
		// get 11.5 px instead, and ItemHeight follows whichever font is set.
		this.Font = new Font("Arial", 11, FontStyle.Regular, GraphicsUnit.Pixel);
		if (WinUtils.SystemHasLargeFonts)
			this.Font = new Font("Arial", 11.5f, FontStyle.Regular, GraphicsUnit.Pixel);
	}

	#region Properties

	private const string mailToPrefix = "mailto:";
	private const string helpKeyPrefix = "helpkeyword:";

	/// <summary>
	/// Last vertical scroll state seen by Redraw; only its nPos is compared, to decide whether a
	/// full repaint is needed.
	/// </summary>
	private JallaRel.Common.NativeMethods.SCROLLINFO scrollInfo;

	private bool clickable = false;
	private bool showsStatusOnHover = false;
	private bool linksEnabled = false;

	private Color itemTextColor = Color.Black;

	private bool drawsFocusBackground = false;

	/// <summary>
	/// Item pressed with the left button, or -1. A click fires only when the release lands on this
	/// same item, and moving to another item or leaving the control cancels it.
	/// </summary>
	int trackedItemIndex = -1;

	/// <summary>
	/// Cursor saved when the hand cursor was applied; non-null means the hand is currently shown
	/// and this value must be restored.
	/// </summary>
	Cursor prevCursor = null;

	public bool IsClickable
	{
		get { return clickable; }
	}

	public void SetClickable(bool value)
	{
		clickable = value;
	}

	public bool ShowsStatusOnHover
	{
		get { return showsStatusOnHover; }
	}

	/// <summary>
	/// Turning status on forces clickable, because OnMouseMove returns before any hover or status
	/// work when not clickable; turning it off leaves clickable as it was.
	/// </summary>
	public void SetShowsStatusOnHover(bool value)
	{
		if (value)
			clickable = true;

		showsStatusOnHover = value;
	}

	public bool LinksEnabled
	{
		get { return linksEnabled; }
	}

	public void SetLinksEnabled(bool value)
	{
		linksEnabled = value;
	}

	/// <summary>
	/// Always the font height plus 4 pixels, whatever was set; PaintItem centring and
	/// WorkspaceControl's layout both rely on this value.
	/// </summary>
	public override int ItemHeight
	{
		get
		{
			return this.Font.Height + 4;
		}
		set
		{
			base.ItemHeight = value;
		}
	}

	public Color ItemTextColor
	{
		get { return itemTextColor; }
	}

	public void SetItemTextColor(Color value)
	{
		itemTextColor = value;
	}

	public bool DrawsFocusBackground
	{
		get { return drawsFocusBackground; }
	}

	public void SetDrawsFocusBackground(bool value)
	{
		drawsFocusBackground = value;
	}
	#endregion Properties

	#region Events
	protected override void OnGotFocus(EventArgs e)
	{
		// Selecting the first item when focus arrives gives Enter in OnKeyPress an item to fire.
		if (this.SelectedIndex < 0 && Items.Count > 0)
			this.SelectedIndex = 0;

		base.OnGotFocus(e);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);

		// While this list holds mouse capture, for example while dragging, the view may scroll, so
		// Redraw checks the scroll position.
		if (JallaRel.Common.UnsafeNativeMethods.GetCapture() == this.Handle)
			Redraw();

		int itemIndex = IndexFromPointCustom(e.X, e.Y);

		// Dragging off the pressed item cancels the pending click even if the pointer later
		// returns.
		if (trackedItemIndex > -1 && itemIndex != trackedItemIndex)
			trackedItemIndex = -1;

		if (!clickable)
			return;

		// The hand shows only over an item's text area as IndexFromPointCustom measures it; the
		// saved cursor returns once the pointer leaves that area.
		if (itemIndex >= 0)
		{
			if (prevCursor == null)
			{
				prevCursor = this.Cursor;
				this.Cursor = Cursors.Hand;
			}
		}
		else
		{
			if (prevCursor != null)
			{
				this.Cursor = prevCursor;
				prevCursor = null;
			}
		}

		// Also called with -1 when no item is under the pointer, so hover handlers can clear their
		// state.
		OnMouseMoveOverItem(itemIndex);
	}

	protected virtual void OnMouseMoveOverItem(int itemIndex)
	{
		if (itemHovered != null)
			itemHovered(itemIndex);

		if (showsStatusOnHover)
			OnStatusTextRequested(itemIndex);
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);

		trackedItemIndex = -1;

		if (showsStatusOnHover)
			OnStatusTextRequested(-1);
	}

	/// <summary>
	/// The handler may set statusText by ref. Indexes out of range, including the -1 sent on mouse
	/// leave, skip the handler, and the status bar is cleared to empty. With no handler attached
	/// the status bar is left untouched.
	/// </summary>
	protected virtual void OnStatusTextRequested(int index)
	{
		if (statusTextRequested != null)
		{
			string statusText = null;
			if (index >= 0 && index < Items.Count)
				statusTextRequested(index, ref statusText);

			if (statusText == null)
				ServiceManager.StatusBar.SetText(string.Empty);
			else
				ServiceManager.StatusBar.SetText(statusText);
		}
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);

		if (e.Button == MouseButtons.Left)
		{
			int itemIndex = IndexFromPointCustom(e.X, e.Y);
			// Press on item 1 and release on item 2 fires nothing; only a matching pair calls
			// OnItemClicked.
			if (itemIndex >= 0 && itemIndex == trackedItemIndex)
				OnItemClicked(itemIndex);

			trackedItemIndex = -1;
		}
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);

		if (e.Button == MouseButtons.Left)
		{
			trackedItemIndex = IndexFromPointCustom(e.X, e.Y);
			if (trackedItemIndex < 0 || trackedItemIndex >= Items.Count)
				trackedItemIndex = -1;
		}
	}

	protected virtual void OnItemClicked(int itemIndex)
	{
		// A handler returning true stops default link handling; with several handlers attached,
		// only the last one's return value counts.
		if (itemClicked != null && itemClicked(itemIndex))
			return;

		if (linksEnabled && Items[itemIndex] is ActionItem)
		{
			string hyperlink = ((ActionItem)Items[itemIndex]).Key;

			if (string.IsNullOrEmpty(hyperlink))
				return;

			// Prefixes are matched against the lowercased Key at position 0. For example,
			// "MailTo:x" is started through the shell, and "helpkeyword:abc" passes "abc" to help.
			if (hyperlink.ToLower().IndexOf(mailToPrefix) == 0)
			{
				Process process = new Process();

				process.StartInfo.FileName = hyperlink;
				process.StartInfo.UseShellExecute = true;
				process.Start();
			}
			else if (hyperlink.ToLower().IndexOf(helpKeyPrefix) == 0)
				MiscUtils.ShowHelpFromF1Keyword(hyperlink.Replace(helpKeyPrefix, string.Empty));
			else
			{
				// Any other Key goes to the registered web browser service, or to a new window if
				// none is registered.
				JallaRel.DbTools.IWebBrowserService webBrowser = (JallaRel.DbTools.IWebBrowserService)ServiceManager.GetService(typeof(JallaRel.DbTools.IWebBrowserService));

				if (webBrowser != null)
					webBrowser.Navigate(hyperlink);
				else
					MiscUtils.OpenLinkNewWindow(hyperlink);
			}
		}
	}

	/// <summary>
	/// IndexFromPoint reports a hit anywhere across the row, so this narrows hits to the measured
	/// text width, plus 20 pixels for items with an icon. Example: 80 px of text with an icon
	/// accepts x up to 100, and x = 101 gives -1.
	/// </summary>
	protected virtual int IndexFromPointCustom(int x, int y)
	{
		int index = IndexFromPoint(x, y);

		if (index >= 0)
		{
			using (Graphics graphics = this.CreateGraphics())
			{
				ActionItem li = Items[index] as ActionItem;
				
				SizeF szF = graphics.MeasureString(Items[index].ToString(), this.Font);
				int textWidth = (int)szF.Width;
					
				if (li != null && li.ImageIndex >= 0)
					textWidth += 20;
					
				if (x > textWidth)
					index = -1;
			}
		}

		return index;
	}

	#region ItemTracking
	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);

		// Carriage return fires the selected item, if any.
		if (e.KeyChar == (char)13 && SelectedIndex >= 0)
			OnItemClicked(SelectedIndex);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		// Arrow and page keys can scroll the list; Redraw repaints only if the position actually
		// moved.
		Redraw();
	}

	private void Redraw()
	{
		JallaRel.Common.NativeMethods.SCROLLINFO scrollInfo = new JallaRel.Common.NativeMethods.SCROLLINFO(false);
		scrollInfo.fMask = (int)(JallaRel.Common.NativeMethods.ScrollInfo.SIF_POS | JallaRel.Common.NativeMethods.ScrollInfo.SIF_RANGE | JallaRel.Common.NativeMethods.ScrollInfo.SIF_PAGE | JallaRel.Common.NativeMethods.ScrollInfo.SIF_TRACKPOS);
		JallaRel.Common.UnsafeNativeMethods.GetScrollInfo(this.Handle, (int)JallaRel.Common.NativeMethods.ScrollBarDirection.SB_VERT, ref scrollInfo);

		// Invalidating the whole control, rather than single rows, also repaints the stretched
		// last item and the tail area at their new positions.
		if (this.scrollInfo.nPos != scrollInfo.nPos)
		{
			this.scrollInfo = scrollInfo;
			this.Invalidate();
		}
	}
	#endregion ItemTracking
	#endregion Events

	#region Overrided methods
	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		// Index -1 arrives when the list is empty; base drawing handles it.
		if (e.Index == -1)
		{
			base.OnDrawItem(e);
			return;
		}
		Rectangle bounds = e.Bounds;

		// The last item is stretched to the bottom edge, so the space below it is painted with it.
		// Example: Height 120 and last Top 40 give bounds 80 tall.
		if (e.Index == Items.Count - 1)
			bounds = new Rectangle(e.Bounds.Location, new Size(e.Bounds.Width, this.Height - e.Bounds.Top));

		// Zero or negative when the last item lies at or below the bottom edge; a Bitmap cannot be
		// created with that size.
		if (bounds.Height < 1)
			return;

		Bitmap buffer = new Bitmap(bounds.Width, bounds.Height);
		Graphics bufferGraphics = Graphics.FromImage(buffer);
		// The translation lets drawing code use control coordinates while writing into a bitmap
		// that starts at the item's corner.
		bufferGraphics.TranslateTransform(-bounds.X, -bounds.Y);

		DrawItemEventArgs bufferArgs = new DrawItemEventArgs(bufferGraphics, e.Font, bounds, e.Index, e.State, e.ForeColor, e.BackColor);

		bool doNotDrawBackground = false;

		// A handler returning true takes over the whole item. It can instead set
		// doNotDrawBackground so that PaintItem draws the icon and text over the handler's own
		// background.
		if (ownerDraw == null || !ownerDraw(this, bufferArgs, ref doNotDrawBackground))
		{
			PaintItem(bufferArgs, doNotDrawBackground);
		}

		e.Graphics.DrawImage(buffer, bounds.X, bounds.Y, bounds.Width, bounds.Height);

		bufferGraphics.Dispose();
		buffer.Dispose();
	}

	protected virtual void PaintItem(DrawItemEventArgs e, bool doNotDrawBackground)
	{
		// The text is shifted right by the icon's width plus 4 pixels when an icon was drawn.
		int pad = 0;
		ActionItem li = Items[e.Index] as ActionItem;

		if (li != null && li.ImageIndex >= 0)
		{
			Image image = ServiceManager.Images.GetImage(li.ImageIndex);
			if (image != null)
			{
				// The icon is centred within ItemHeight, not the bounds, so a stretched last item
				// keeps it in the top row.
				e.Graphics.DrawImage(image, e.Bounds.X, e.Bounds.Y + (ItemHeight - image.Height)/2, image.Width, image.Height);
				pad = image.Width + 4;
			}
		}

		SizeF size = e.Graphics.MeasureString(Items[e.Index].ToString(), e.Font);

		if (!doNotDrawBackground)
			e.Graphics.FillRectangle(new SolidBrush(Color.White), e.Bounds);

		// The focus rectangle covers only the icon and text width and one row height; NoFocusRect
		// is cleared so DrawFocusRectangle actually draws it.
		if (e.Index == this.SelectedIndex && this.Focused)
		{
			DrawItemEventArgs be = new DrawItemEventArgs(e.Graphics, e.Font, new Rectangle(e.Bounds.X, e.Bounds.Y, Convert.ToInt32(size.Width) + pad, ItemHeight), e.Index, e.State & ~DrawItemState.NoFocusRect, e.ForeColor, e.BackColor);

			if (!doNotDrawBackground && drawsFocusBackground)
				be.DrawBackground();

			be.DrawFocusRectangle();
		}

		Point pos = new Point(e.Bounds.X + pad, e.Bounds.Y + (ItemHeight - e.Font.Height) / 2);
		e.Graphics.DrawString(Items[e.Index].ToString(), e.Font, new SolidBrush(itemTextColor), pos.X, pos.Y);
	}
    
	/// <summary>
	/// This is the space from the last item's bottom to the control's bottom. With no items, rLast
	/// is empty with Bottom 0, so the whole client area is returned.
	/// </summary>
	protected Rectangle GetRemainingArea()
	{
		Rectangle rLast = Rectangle.Empty;
		if (Items.Count > 0)
			rLast = GetItemRectangle(Items.Count - 1);

		return new Rectangle(0, rLast.Bottom, this.Width, this.Height - rLast.Bottom);
	}        

	protected virtual void PaintBackground(Graphics g, Rectangle bounds)
	{
		bool doNotDraw = false;

		if (ownerDraw != null)
		{
			// Handlers receive index -1 and a null font for this area; returning true skips the
			// fill, and setting doNotDraw also skips it.
			if (ownerDraw(this, new DrawItemEventArgs(g, null, bounds, -1, DrawItemState.None), ref doNotDraw))
				return;
		}

		if (!doNotDraw)
		{
			SolidBrush brBack = new SolidBrush(this.BackColor);

			g.FillRectangle(brBack, bounds);
			brBack.Dispose();
		}
	}

	protected override void WndProc(ref Message m)
	{
		// The tail bounds are taken before the base paints; the tail is then filled over whatever
		// the base drew there.
		if (m.Msg == 0x000F) //WM_PAINT
		{
			Rectangle tailBounds = GetRemainingArea();

			base.WndProc(ref m);

			Graphics g = Graphics.FromHwnd(m.HWnd);
			
			PaintBackground(g, tailBounds);

			g.Dispose();
		}
		else if (m.Msg == 0x0014)//WM_ERASEBKGND
		{
			// Background erase is reported as done without painting, so only item drawing and
			// PaintBackground fill the control.
			m.Result = new IntPtr(0);
			return;
		}
		else if (m.Msg == 0x115)//WM_VSCROLL
		{
			// Scrolling moves every row, so the whole control is invalidated.
			this.Invalidate();
		}

		base.WndProc(ref m);
	}
	#endregion Overrided methods

	/// <summary>
	/// Plain delegates are exposed through Add and Remove methods; multicast invocation returns the
	/// last handler's result.
	/// </summary>
	private IndexPredicate itemClicked;
	private IndexPredicate itemHovered;
	private ItemTextHandler statusTextRequested;
	private ItemDrawHandler ownerDraw;

	public void AddItemClicked(IndexPredicate handler)
	{
		itemClicked += handler;
	}

	public void RemoveItemClicked(IndexPredicate handler)
	{
		itemClicked -= handler;
	}

	public void AddItemHovered(IndexPredicate handler)
	{
		itemHovered += handler;
	}

	public void RemoveItemHovered(IndexPredicate handler)
	{
		itemHovered -= handler;
	}

	public void AddStatusTextRequested(ItemTextHandler handler)
	{
		statusTextRequested += handler;
	}

	public void RemoveStatusTextRequested(ItemTextHandler handler)
	{
		statusTextRequested -= handler;
	}

	public void AddOwnerDraw(ItemDrawHandler handler)
	{
		ownerDraw += handler;
	}

	public void RemoveOwnerDraw(ItemDrawHandler handler)
	{
		ownerDraw -= handler;
	}
}
