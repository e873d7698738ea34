/*
 * Fills the editor's type and member navigation dropdowns from a navigation bar. The bar is
 * created by the parser stored in the text buffer's user data. When the bar raises SynchRequired,
 * the handler moves onto the UI control's thread and replays the current caret position through
 * the language service. The base class then calls OnSynchronizeDropdowns, which synchronizes the
 * bar at the caret and rebuilds both lists: combo 0 holds types and combo 1 holds members. Passing
 * a null bar to SetDropdownBar disposes the navigation bar and drops every reference.
 */
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	internal class DropDownHelper : TypeAndMemberDropdownBars
	{
		public DropDownHelper(IVsTextView textView, LanguageService ls)
			: base(ls)
		{
			this.textView = textView;
			this.ls = ls;
			IVsTextLines lines;
			textView.GetBuffer(out lines);
			// The parser is optional. If the buffer holds no ICodeSyntaxParser, navigationBar
			// stays null, and the overrides below return E_FAIL, false or their default values.
			var parser = VsHelper.GetUserData(lines, VsConfigRes.GuidParser) as ICodeSyntaxParser;
			if (parser != null)
				this.navigationBar = parser.CreateNavigationBar();

			if (this.navigationBar != null)
				this.navigationBar.SynchRequired += new EventHandler(navigationBar_SynchRequired);
		}

		void navigationBar_SynchRequired(object sender, EventArgs e)
		{
			Control ctrl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			// SynchRequired may arrive on another thread. BeginInvoke reposts this same handler to
			// the control's thread and returns, so the caret work below runs only on that thread.
			if (ctrl.InvokeRequired)
			{
				ctrl.BeginInvoke(new EventHandler(navigationBar_SynchRequired), new object[] { sender, e });
				return;
			}

			int port, pos;
			// Re-sending the unchanged caret position through OnCaretMoved makes the base class
			// refresh the dropdowns, which ends in OnSynchronizeDropdowns. The null checks let the
			// handler do nothing once SetDropdownBar has cleared the view and the service.
			if (this.textView != null && this.ls != null && this.textView.GetCaretPos(out pos, out port) == VSConstants.S_OK)
			{
				CodeWindowManager manager = ls.GetCodeWindowManagerForView(this.textView);
				if (manager != null)
					this.ls.OnCaretMoved(manager, this.textView, pos, port);
			}
		}

		/// <summary>
		/// Clears and refills one combo's list from the navigation bar. The rectangle's Top and
		/// Bottom carry the start and end lines, and its Left and Right carry the start and end
		/// columns. Every entry is added with a plain font.
		/// </summary>
		private void UpdateMemberList(int comboIndex, ArrayList memList)
		{
			memList.Clear();
			int count = this.navigationBar.GetItemsNumber(comboIndex);
			for (int i = 0; i < count; i++)
			{
				string text = this.navigationBar.GetItemText(comboIndex, i);
				int imgIndex = this.navigationBar.GetItemImageIndex(comboIndex, i);
				Rectangle rect = this.navigationBar.GetItemTextSpan(comboIndex, i);
				TextSpan span = new TextSpan();
				span.iStartLine = rect.Top;
				span.iStartIndex = rect.Left;
				span.iEndLine = rect.Bottom;
				span.iEndIndex = rect.Right;

				memList.Add(new DropDownMember(text, span, imgIndex, DROPDOWNFONTATTR.FONTATTR_PLAIN));
			}

		}

		public override int GetComboAttributes(int combo, out uint entries, out uint entryType, out IntPtr iList)
		{
			entries = 0;
			entryType = 0;
			iList = IntPtr.Zero;
			if (this.navigationBar == null)
				return VSConstants.E_FAIL;

			entries = (uint)this.navigationBar.GetItemsNumber(combo);
			// Declaring text, image and attribute entries makes the base class ask for each entry
			// through GetEntryText, GetEntryImage and GetEntryAttributes. The handle of the bar's
			// image list supplies the glyphs.
			entryType = (uint)(DROPDOWNENTRYTYPE.ENTRY_TEXT | DROPDOWNENTRYTYPE.ENTRY_IMAGE | DROPDOWNENTRYTYPE.ENTRY_ATTR);
			iList = this.navigationBar.ImageList.Handle;
			return VSConstants.S_OK;
		}

		public override int GetEntryAttributes(int combo, int entry, out uint fontAttrs)
		{
			fontAttrs = 0;
			// If the entry is out of range, no member is found, fontAttrs stays 0 and the method
			// still reports S_OK. GetEntryImage and GetEntryText behave the same way, with -1 and
			// null.
			DropDownMember member = this.GetMember(combo, entry);
			if (member != null)
				fontAttrs = (uint)member.FontAttr;

			return VSConstants.S_OK;
		}

		public override int GetEntryImage(int combo, int entry, out int imgIndex)
		{
			imgIndex = -1;
			DropDownMember member = this.GetMember(combo, entry);
			if (member != null)
				imgIndex = member.Glyph;

			return VSConstants.S_OK;
		}

		public override int GetEntryText(int combo, int entry, out string text)
		{
			text = null;
			DropDownMember member = this.GetMember(combo, entry);
			if (member != null)
				text = member.Label;

			return VSConstants.S_OK;
		}

		public override bool OnSynchronizeDropdowns(LanguageService languageService, IVsTextView textView, int line, int col, ArrayList dropDownTypes, ArrayList dropDownMembers, ref int selectedType, ref int selectedMember)
		{
			if (this.navigationBar == null)
				return false;
			// Holding the parser's lock keeps Synchronize and the reads of both lists together, as
			// one step, against other code that locks the same object.
			lock (this.navigationBar.Parser)
			{
				// The point carries the column as X and the line as Y.
				this.navigationBar.Synchronize(new Point(col, line));
				this.UpdateMemberList(0, dropDownTypes);
				this.UpdateMemberList(1, dropDownMembers);
				selectedType = navigationBar.GetSelectedIndex(0);
				selectedMember = navigationBar.GetSelectedIndex(1);
			}
			return true;
		}

		public override int SetDropdownBar(IVsDropdownBar bar)
		{
			// A null bar means the dropdown bar is being removed. The navigation bar is disposed
			// and the view and service are cleared, so a later SynchRequired does nothing. Calling
			// this again finds navigationBar already null and skips the block.
			if (bar == null && this.navigationBar != null)
			{
				this.navigationBar.Dispose();
				this.navigationBar = null;
				this.textView = null;
				this.ls = null;
			}
			return base.SetDropdownBar(bar);
		}

		#region Fields

		ICodeNavigationBar navigationBar;
		IVsTextView textView;
		LanguageService ls;
		#endregion
	}
}
