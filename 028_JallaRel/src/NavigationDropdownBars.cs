/*
 * Feeds the editor's type and member dropdowns from a navigation bar object that the buffer's code
 * parser creates. Combo 0 holds types and combo 1 holds members. OnSynchronizeDropdowns copies
 * both lists and their selections out of the bar, and the entry overrides read from those copies
 * through GetMember. When the bar raises SynchRequired, the handler moves to the UI thread and
 * replays a caret move at the current caret position, so the dropdowns are refreshed as on a real
 * caret move. Passing a null dropdown bar disposes the navigation bar and drops the view and
 * service references.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using JallaRel.DbTools.Vs;

internal class NavigationDropdownBars : TypeAndMemberDropdownBars
{
	public NavigationDropdownBars(IVsTextView v, LanguageService serv)
		: base(serv)
	{
		this.view = v;
		this.serv = serv;

		IVsTextLines buf;
		v.GetBuffer(out buf);

		ICodeSyntaxParser syntax = VsHelper.GetUserData(buf, VsConfigRes.GuidParser) as ICodeSyntaxParser;
		if(syntax != null)
			bar = syntax.CreateNavigationBar();

		// Without a bar, GetComboAttributes fails and OnSynchronizeDropdowns returns false.
		if(bar != null)
			bar.SynchRequired += new EventHandler(bar_SynchRequired);
	}

	public override int GetComboAttributes(int combo, out uint entries, out uint entryType, out IntPtr iList)
	{
		entries = 0;
		entryType = 0;
		iList = IntPtr.Zero;
		if(bar == null)
			return VSConstants.E_FAIL;
		entries = (uint)bar.GetItemsNumber(combo);
		entryType = (uint)(DROPDOWNENTRYTYPE.ENTRY_TEXT | DROPDOWNENTRYTYPE.ENTRY_ATTR | DROPDOWNENTRYTYPE.ENTRY_IMAGE);
		// All entries share the bar's image list; only its handle is passed on.
		iList = bar.ImageList.Handle;
		return 0;
	}

	public override int GetEntryAttributes(int combo, int entry, out uint fontAttrs)
	{
		fontAttrs = 0;
		DropDownMember member = GetMember(combo, entry);
		if(member != null)
			fontAttrs = (uint)member.FontAttr;
		return 0;
	}

	public override int GetEntryImage(int combo, int entry, out int imgIndex)
	{
		imgIndex = -1;
		DropDownMember member = GetMember(combo, entry);
		if(member != null)
			imgIndex = member.Glyph;
		return 0;
	}

	public override int GetEntryText(int combo, int entry, out string text)
	{
		text = null;
		DropDownMember member = GetMember(combo, entry);
		if(member != null)
			text = member.Label;
		return 0;
	}

	// called when the caret position changed
	public override bool OnSynchronizeDropdowns(LanguageService languageService, IVsTextView textView, int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
	{
		if(bar == null)
			return false;

		// Locking the bar's parser keeps the bar from changing while both lists and both
		// selections are copied.
		lock(bar.Parser)
		{
			bar.Synchronize(new Point(col, line));
			GetItem(0, dropDownTypes);
			GetItem(1, dropDownMembers);
			selectedType = bar.GetSelectedIndex(0);
			selectedMember = bar.GetSelectedIndex(1);
		}

		// The refilled lists are always reported as changed.
		return true;
	}

	public override int SetDropdownBar(IVsDropdownBar bar)
	{
		if(bar == null && this.bar != null)
		{
			((IDisposable)this.bar).Dispose();
			this.bar = null;
			this.view = null;
			this.serv = null;
		}
		return base.SetDropdownBar(bar);
	}

	private void GetItem(int combo, ArrayList list)
	{
		list.Clear();
		int count = this.bar.GetItemsNumber(combo);
		for(int i = 0; i < count; i++)
		{
			string text = this.bar.GetItemText(combo, i);
			int imageIndex = this.bar.GetItemImageIndex(combo, i);
			Rectangle itemTextSpan = this.bar.GetItemTextSpan(combo, i);
			TextSpan pos = new TextSpan();
			// The bar encodes text positions in rectangles: Top and Bottom are lines, Left and
			// Right are columns.
			pos.iStartLine = itemTextSpan.Top;
			pos.iStartIndex = itemTextSpan.Left;
			pos.iEndLine = itemTextSpan.Bottom;
			pos.iEndIndex = itemTextSpan.Right;
			list.Add(new DropDownMember(text, pos, imageIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN));
		}
	}

	private void bar_SynchRequired(object sender, EventArgs e)
	{
		// The control stored under MarshalControl supplies the UI thread. A call from another
		// thread is posted to that thread, and the current call returns at once.
		Control ctrl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
		if(ctrl.InvokeRequired)
		{
			ctrl.BeginInvoke(new EventHandler(bar_SynchRequired), new object[] { sender, e });
			return;
		}

		int line, col;
		// Once SetDropdownBar(null) has cleared view and serv, late events do nothing.
		if(this.view != null && this.serv != null &&
			this.view.GetCaretPos(out line, out col) == VSConstants.S_OK)
		{
			CodeWindowManager manager = this.serv.GetCodeWindowManagerForView(this.view);
			if(manager != null)
				this.serv.OnCaretMoved(manager, this.view, line, col);
		}
	}

	private IVsTextView view;
	private ICodeNavigationBar bar;
	private LanguageService serv;
}
