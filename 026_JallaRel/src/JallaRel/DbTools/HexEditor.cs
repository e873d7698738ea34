/*
 * Shows a value either as editable text, as rich text, or as a read-only hex dump of a byte array,
 * hosting one child control at a time: the EditorBase for text and hex, or a lazily created
 * TextBoxRTF. SetData(object) resets the caret, switches to hex mode and hands the bytes to a
 * HexFormatter, whose PageFormatDone and DataFormatDone events push the formatted text into the
 * editor. In hex mode the selection is used as a block caret: fCursor holds a byte offset, and the
 * caret methods convert between that offset and character positions in the formatted rows. Keys
 * and mouse clicks move this caret, while the clipboard methods pick whichever child is active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Utils;

using VelneNo.Common;
using VelneNo.Editor;

namespace JallaRel.DbTools
{
	public class HexEditor : Control, IHexEditor
	{
		private EditorBase fTextEditor;
		private TextBoxRTF fRtfTextBox;
		private bool fRtfMode;
		private bool fHexMode;
		private bool fPasteTextOnly;
		private bool fCheckSelection;
		private bool fReadonly;
		private Font fNormalFont;
		private Font fMonoFont;
		/// <summary>
		/// Caret state for hex mode. Because it is a struct held in a field, calls such as
		/// fCursor.Reset() change it in place; caretLength stays 0 until the first Reset in
		/// SetData(object).
		/// </summary>
		private CaretState fCursor;
		/// <summary>
		/// Byte count of the last data set; SetPos ignores offsets outside 0 to fDataCount - 1, so
		/// with no data the caret never moves.
		/// </summary>
		private int fDataCount;
		/// <summary>
		/// The writability the caller asked for, kept apart from fReadonly because hex mode forces
		/// the child read-only and leaving it restores this value.
		/// </summary>
		private bool fWriteable = true;
		private HexFormatter fFormatter = new HexFormatter();

		public HexEditor()
		{
			WinUtils.FixFPU();

			fMonoFont = new Font("courier", 10);

			Font = WinUtils.FontTahoma;
			fNormalFont = Font;

			fTextEditor = new EditorBase();
			fTextEditor.BorderStyle = EditBorderStyle.None;
			fTextEditor.Dock = DockStyle.Fill;
			Controls.Add(fTextEditor);

			// These setters go to fTextEditor because fRtfMode is still false here.
			AcceptTabs = true;
			WordWrap = false;

			// special settings for Hex-View
			fTextEditor.Selection.Options &= ~SelectionOptions.WordSelect;
			// Word selection is removed and stream selection used so a click selects single
			// characters that map to one nibble or ASCII cell.
			fTextEditor.Selection.AllowedSelectionMode = VelneNo.Editor.AllowedSelectionMode.Stream;
			fTextEditor.MouseUp += new MouseEventHandler(mouse_MouseUp);

			fTextEditor.KeyDown += new KeyEventHandler(editor_KeyDown);
			fTextEditor.SelectionChanged += new EventHandler(editor_SelectionChanged);
			fTextEditor.TextChanged += new EventHandler(tb_TextChanged);

			fFormatter.DataFormatDone += new EventHandler(fFormatter_DataFormatDone);
			fFormatter.PageFormatDone += new EventHandler(fFormatter_PageFormatDone);
		}

		public bool IsEmpty
		{
			get
			{
				if (fRtfMode)
					return ((fRtfTextBox == null) ||
						(fRtfTextBox.TextLength == 0));
				else if (fTextEditor != null)
					return ((fTextEditor.Lines.Count == 1 &&
						fTextEditor.Lines[0].Length == 0) ||
						fTextEditor.Lines.Count == 0);
				else
					return true;
			}
		}

		public bool Modified
		{
			get
			{
				if (fRtfMode)
					return fRtfTextBox.Modified;
				else
					return fTextEditor.Modified;
			}
			set
			{
				if (fRtfMode)
					fRtfTextBox.Modified = value;
				else
					fTextEditor.Modified = value;
			}
		}

		public bool ReadOnly
		{
			get { return !fWriteable; }

			set
			{
				fWriteable = !value;
				// In hex mode only the stored value changes; SetData(false) applies it when
				// leaving hex mode.
				if (!fHexMode)
					Readonly = value;
			}
		}

		public bool PasteTextOnly
		{
			get { return fPasteTextOnly; }
			set { fPasteTextOnly = value; }
		}

		// for code and plan
		public string Text
		{
			get { return InternalText; }
			set
			{
				// Leaves hex mode first (and stops any pending formatting) so the text is not
				// overwritten by formatter output.
				SetData(false);
				InternalText = value;
			}
		}

		// for Plan
		public string Rtf
		{
			get
			{
				if (fRtfTextBox == null) return String.Empty;
				// Trailing NUL characters are trimmed from the returned markup.
				return fRtfTextBox.Rtf.TrimEnd(new char[] { '\0' });
			}
			set { fRtfTextBox.Rtf = value; }
		}

		public bool HexMode
		{
			get { return fHexMode; }
			// Setting true clears the text without loading data; SetData(object) is the path that
			// also formats bytes.
			set { SetData(value);  }
		}

		public bool RtfMode
		{
			get { return fRtfMode; }
			set
			{
				if ((fRtfMode == false) && (value == true))
				{
					// The rich text box is built once and then kept, so switching back and forth
					// reuses it with its content.
					if (fRtfTextBox == null)
					{
						fRtfTextBox = new TextBoxRTF();
						fRtfTextBox.AcceptsTab = true;
						fRtfTextBox.Dock = DockStyle.Fill;
						fRtfTextBox.BorderStyle = BorderStyle.None;

						fRtfTextBox.MouseUp += new MouseEventHandler(mouse_MouseUp);
						fRtfTextBox.KeyDown += new KeyEventHandler(editor_KeyDown);

						fRtfTextBox.TextChanged += new System.EventHandler(this.fRtfTextBox_TextChanged);

						fRtfTextBox.ReadOnly = fReadonly;
					}
					Controls.Clear();
					Controls.Add(fRtfTextBox);
				}
				else if ((fRtfMode == true) && (value == false))
				{
					Controls.Clear();
					Controls.Add(fTextEditor);
				}
				fRtfMode = value;
			}
		}

		/// <summary>
		/// Position of cursor
		/// </summary>
		public Point Position
		{
			get
			{
				int line = 0, col = 0;
				if (!fRtfMode)
				{
					// Pixel coordinates: the vertical value is the bottom of the caret line ((row
					// + 1) times the font height), the horizontal value the screen X of the
					// selection start.
					line = (fTextEditor.Selection.SelectionRect.Top + 1) * fTextEditor.Font.Height;
					col = fTextEditor.TextToScreen(fTextEditor.Selection.SelectionRect.Left, fTextEditor.Selection.SelectionRect.Top).X;
				}
				else
				{
					line = (fRtfTextBox.GetLineFromCharIndex(fRtfTextBox.SelectionStart) + 1) * fRtfTextBox.Font.Height;
					col = fRtfTextBox.GetPositionFromCharIndex(fRtfTextBox.SelectionStart).X;
				}
				return new Point(col, line);
			}
		}

		/// <summary>
		/// Saves data to file
		/// </summary>
		public void SaveFile(string name)
		{
			if (fRtfMode)
				fRtfTextBox.SaveFile(name, RichTextBoxStreamType.RichText);
			else
				fTextEditor.SaveFile(name);
		}

		/// <summary>
		/// Sets binary or null data into attribute
		/// </summary>
		public void SetData(object data)
		{
			byte[] byteData = data as byte[];
			// The caret must be reset before formatting starts, because the format events may call
			// UpdateFocus, which places the caret at byte 0.
			fCursor.Reset();
			fDataCount = (byteData != null) ? byteData.Length : 0;
			SetData(true);
			fFormatter.Format(byteData);
		}

		public void UpdateFocus()
		{
			if (fRtfMode) fRtfTextBox.Focus();
			else
			{
				// In hex mode the caret is put on byte 0, which does nothing when fDataCount is 0.
				if (fHexMode)
					SetPos(0);
				else
					fTextEditor.Position = Point.Empty;
				fTextEditor.Focus();
			}
		}

		#region IHexEditor implementation

		private bool Readonly
		{
			get { return fReadonly; }
			set
			{
				if (fRtfMode) fRtfTextBox.ReadOnly = value;
				else fTextEditor.Readonly = value;
				fReadonly = value;
			}
		}

		private bool WordWrap
		{
			set
			{
				if (fRtfMode) fRtfTextBox.WordWrap = value;
				else fTextEditor.WordWrap = value;
			}
		}

		private bool AcceptTabs
		{
			set
			{
				if (fRtfMode) fRtfTextBox.AcceptsTab = value;
				else fTextEditor.AcceptTabs = value;
			}
		}

		private int SelectionLength
		{
			get
			{
				if (fRtfMode) return fRtfTextBox.SelectionLength;
				else return fTextEditor.Selection.SelectionLength;
			}
		}

		// WordSelect option
		private bool AutoWordSelection
		{
			get { return (fTextEditor.Selection.Options & SelectionOptions.WordSelect) == SelectionOptions.WordSelect; }
			set
			{
				if (value) fTextEditor.Selection.Options |= SelectionOptions.WordSelect;
				else fTextEditor.Selection.Options &= ~SelectionOptions.WordSelect;
			}
		}

		private int SelectionStart
		{
			get
			{
				if (fRtfMode) return fRtfTextBox.SelectionStart;
				else return fTextEditor.Selection.SelectionStart;
			}
			set
			{
				if (fRtfMode) fRtfTextBox.SelectionStart = value;
				else fTextEditor.Selection.SelectionStart = value;
			}
		}

		private string InternalText
		{
			get
			{
				if (fRtfMode) return fRtfTextBox.Text;
				else return fTextEditor.Text;
			}
			set
			{
				if (fRtfMode) fRtfTextBox.Text = value;
				else
				{
					fTextEditor.Text = value;
					if (value == String.Empty) fTextEditor.Position = new Point(0, 0);
				}
			}
		}

		public bool CanCopy
		{
			get { return SelectionLength > 0; }
		}

		public bool CanCut
		{
			get { return !Readonly && (SelectionLength > 0); }
		}

		public bool CanPaste
		{
			get
			{
				// Paste needs a writable editor and a readable clipboard; a clipboard exception
				// counts as no data, and with PasteTextOnly the data must offer a string.
				bool result = !Readonly;
				if (result)
				{
					IDataObject data = null;
					try
					{
						data = Clipboard.GetDataObject();
					}
					catch
					{
						data = null;
					}
					result = !fPasteTextOnly || ((data != null) && data.GetDataPresent(DataFormats.StringFormat));
					if (data == null) return false;
				}

				return result;
			}
		}

		public void Copy()
		{
			if (fRtfMode)
				fRtfTextBox.Copy();
			else
				fTextEditor.Selection.Copy();
		}

		public void Cut()
		{
			if (fRtfMode)
				fRtfTextBox.Cut();
			else
				fTextEditor.Selection.Cut();
		}

		public void Paste()
		{
			if (fRtfMode)
				fRtfTextBox.Paste();
			else
				fTextEditor.Selection.Paste();
		}
		#endregion
		#region .NET interaction

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removing new delegates works because delegates to the same method and target
				// compare equal.
				fFormatter.DataFormatDone -= new EventHandler(fFormatter_DataFormatDone);
				fFormatter.PageFormatDone -= new EventHandler(fFormatter_PageFormatDone);

				fFormatter.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion
		#region Implementation

		private void SetSelectionStart(int value)
		{
			if (fRtfMode)
				fRtfTextBox.Select(value, 0);
			else
			{
				fTextEditor.Selection.Clear();
				fTextEditor.Selection.SelectionStart = value;
				fTextEditor.Selection.SelectionLength = 0;
			}
		}

		// Uses current offset to calculate caret positions
		private void CalcInternalCursor()
		{
			byte width = fFormatter.RowWidth;
			// Converts a byte offset into caret columns. With, say, 16 bytes per row, 8 per column
			// group, an 8-wide address, 2 spaces after it, 1 between bytes and 2 between groups,
			// offset 18 gives row 1 and colPos 2, and hexStart becomes 10 + 3 + 3 = 16.
			fCursor.row = (int)Math.Floor(fCursor.offset / (double)fFormatter.RowBytesCount);

			int colPos = fCursor.offset % fFormatter.RowBytesCount;

			// compute hexStart
			fCursor.hexStart = fFormatter.AddressWidth + fFormatter.SpacesAfterAddress;
			byte curCol = 0;
			while (curCol < colPos)
			{
				fCursor.hexStart += 2 + fFormatter.SpacesBetweenBytes;
				// After each full column group the gap grows from SpacesBetweenBytes to
				// SpacesBetweenHexCols; for colPos 9 above, 10 + 8 * 3 + 1 + 3 gives 38.
				if (((++curCol) % fFormatter.ColumnBytesCount) == 0)
					fCursor.hexStart += fFormatter.SpacesBetweenHexCols - fFormatter.SpacesBetweenBytes;
			}

			// compute asciiStart
			fCursor.asciiStart = fFormatter.AddressWidth + fFormatter.SpacesAfterAddress + fFormatter.HexPartWidth + colPos;

			// compute actual sel begin and length
			fCursor.hexCaretX = width * fCursor.row + fCursor.hexStart + (fCursor.isHighNibble ? 0 : 1);
			fCursor.asciiCaretX = width * fCursor.row + fCursor.asciiStart;
		}

		// uses current selection to calculate cursor information
		private void CalcCursorFromSelection()
		{
			byte width = fFormatter.RowWidth;
			// Reverse of CalcInternalCursor: splits the selection start into a row and a position
			// inside it, then decides which part of the row the position falls in.
			fCursor.row = (int)Math.Floor(SelectionStart / (double)width);

			int pos = SelectionStart % width;
			// A click in the address prefix snaps to the first byte of the row, high nibble, with
			// inAsciiColumn set so SetPos uses the hex caret.
			if (pos < fFormatter.AddressWidth + fFormatter.SpacesAfterAddress)
			{
				fCursor.offset = fCursor.row * fFormatter.RowBytesCount;
				fCursor.inAsciiColumn = true;
				fCursor.isHighNibble = true;
			}
			else if (pos < (width - fFormatter.TxtPartWidth))
			{
				fCursor.offset = fCursor.row * fFormatter.RowBytesCount;
				byte check = (byte)(fFormatter.AddressWidth + fFormatter.SpacesAfterAddress);

				byte curCol = 0;
				int byteCount = -1;

				// Walks one character at a time from the start of the hex part up to pos.
				// byteCount cycles through the two digits and the following spaces of a byte, so
				// with one space between bytes pos 10 gives the high nibble of byte 0, pos 11 and
				// 12 its low nibble, and pos 13 byte 1.
				while (check <= pos)
				{
					if ((++byteCount) == (2 + fFormatter.SpacesBetweenBytes))
					{
						++curCol;
						byteCount = 0;
					}

					fCursor.isHighNibble = (byteCount == 0);

					// At the end of a column group the step is the extra group gap instead of one
					// character, and the bytes counted so far move into the offset.
					if (curCol == fFormatter.ColumnBytesCount)
					{
						check += (byte)(fFormatter.SpacesBetweenHexCols - fFormatter.SpacesBetweenBytes);
						fCursor.offset += curCol;
						curCol = 0;
						byteCount = -1;
					}
					else
						++check;
				}
				fCursor.offset += curCol;
				fCursor.inAsciiColumn = true;
			}
			else
			{
				// In the text part the offset is the row start plus the column after removing the
				// address, its spaces and the whole hex part.
				fCursor.offset = fCursor.row * fFormatter.RowBytesCount + pos;
				fCursor.offset -= (fFormatter.AddressWidth + fFormatter.SpacesAfterAddress + fFormatter.HexPartWidth);
				fCursor.inAsciiColumn = false;
			}
		}

		private void SetPos(int position)
		{
			if ((position < 0) || (position >= fDataCount)) return;
			fCursor.offset = position;
			CalcInternalCursor();
			fTextEditor.Select();
			fTextEditor.Selection.Clear();
			// When inAsciiColumn is set the caret goes to hexCaretX, otherwise to asciiCaretX;
			// caretLength characters are selected to draw the block caret.
			fTextEditor.Selection.SelectionStart = (fCursor.inAsciiColumn) ? fCursor.hexCaretX : fCursor.asciiCaretX;
			fTextEditor.Selection.SelectionLength = fCursor.caretLength;
		}

		#endregion
		#region Event handlers

		private void mouse_MouseUp(object sender, MouseEventArgs e)
		{
			// Only a plain click, not a drag selection, is snapped to the byte cell under it.
			if (fHexMode && (fTextEditor.Selection.SelectionLength == 0))
			{
				CalcCursorFromSelection();
				SetPos(fCursor.offset);
			}
			OnMouseUp(e);
		}

		protected void editor_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// HEX-View
			if (fHexMode)
			{
				// All hex-mode navigation is handled here; keys that fall to default are passed on
				// to the clipboard handling below.
				e.Handled = true;
				switch (e.KeyData)
				{
					case Keys.Up :
						SetPos(fCursor.offset - fFormatter.RowBytesCount);
						break;
					case Keys.Down :
						SetPos(fCursor.offset + fFormatter.RowBytesCount);
						break;
					case Keys.Left :
						if (fCursor.inAsciiColumn && !e.Control)
						{
							// In the hex part Left steps nibbles: from the low nibble to the high
							// one of the same byte, or from a high nibble to the low nibble of the
							// previous byte. Ctrl moves a whole byte.
							fCursor.isHighNibble = !fCursor.isHighNibble;
							SetPos(fCursor.offset - ((fCursor.isHighNibble) ? 0 : 1));
						}
						else
						{
							if (fCursor.inAsciiColumn)
								fCursor.isHighNibble = true;
							SetPos(fCursor.offset - 1);
						}
						break;
					case Keys.Right :
						if (fCursor.inAsciiColumn && !e.Control)
						{
							fCursor.isHighNibble = !fCursor.isHighNibble;
							SetPos(fCursor.offset + ((fCursor.isHighNibble) ? 1 : 0));
						}
						else
						{
							if (fCursor.inAsciiColumn)
								fCursor.isHighNibble = true;
							SetPos(fCursor.offset + 1);
						}
						break;
					case Keys.Tab :
						// Tab moves the caret between the hex and text parts of the same byte.
						fCursor.inAsciiColumn = !fCursor.inAsciiColumn;
						SetPos(fCursor.offset);
						break;
					case Keys.Home :
						fCursor.offset -= fCursor.offset % fFormatter.RowBytesCount;
						SetPos(fCursor.offset);
						break;
					case Keys.End :
						// Moves to the last byte of the row; on a short last row the offset is
						// past fDataCount and SetPos does not move the caret.
						fCursor.offset += (fFormatter.RowBytesCount - (fCursor.offset % fFormatter.RowBytesCount) - 1);
						SetPos(fCursor.offset);
						break;
					case Keys.Prior :
					case Keys.Next :
						// no handling of Next/Prior -> clear selection to act like Page Up/Down
						SetSelectionStart((fCursor.inAsciiColumn) ? fCursor.hexCaretX : fCursor.asciiCaretX);
						fCheckSelection = true;
						e.Handled = false;
						break;
					default : e.Handled = false;
						break;
				}
			}

			if (e.Handled) return;

			e.Handled = true;
			switch (e.KeyData)
			{
				case Keys.X | Keys.Control :
					if (CanCut) Cut();
					break;
				case Keys.C | Keys.Control :
				case Keys.Insert | Keys.Control :
					if (CanCopy) Copy();
					break;
				case Keys.V | Keys.Control :
				case Keys.Insert | Keys.Shift :
					if (CanPaste) Paste();
					break;
				default :
					e.Handled = false;
					break;
			}
			// Keys handled by neither switch go on to the control's own KeyDown.
			if (!e.Handled) base.OnKeyDown(e);
		}

		protected void editor_SelectionChanged(object sender, EventArgs e)
		{
			if (fCheckSelection)
			{
				fCheckSelection = false;

				bool inAsciiColumn = fCursor.inAsciiColumn;
				// A selection at the very end of the text lies past the last cell, so it is
				// stepped back one character before conversion; the column part is kept from
				// before the page move.
				if ((SelectionStart == InternalText.Length) && (SelectionStart > 0))
					--SelectionStart;
				CalcCursorFromSelection();
				fCursor.inAsciiColumn = inAsciiColumn;
				SetPos(fCursor.offset);
			}
		}

		// sets attribute data into memo and freezes it
		private void SetData(bool hexMode)
		{
			// Formatting is stopped on every call, even when the mode does not change, so a new
			// Text or data always cancels the previous run.
			fFormatter.StopFormatting();

			// With no mode change the text is not cleared here.
			if (fHexMode == hexMode) return;

			if (hexMode)
			{
				Controls.Clear();
				Controls.Add(fTextEditor);
				// Hex mode always uses the text editor, so rich text mode is dropped.
				fRtfMode = false;
			}

			SuspendLayout();
			InternalText = String.Empty;
			try
			{
				fHexMode = hexMode;
				if (fHexMode)
				{
					// Hex output is always read-only; leaving hex mode restores the writability
					// stored by ReadOnly.
					Readonly = true;
					AutoWordSelection = false;
					fTextEditor.Font = fMonoFont;
				}
				else
				{
					fTextEditor.Font = fNormalFont;
					Readonly = !fWriteable;
					AutoWordSelection = true;
				}
			}
			finally
			{
				ResumeLayout();
			}
		}

		private void fFormatter_DataFormatDone(object sender, EventArgs e)
		{
			// Runs only when formatting finished while still in hex mode; if the editor had focus,
			// UpdateFocus puts the caret back on byte 0.
			if (fHexMode && fFormatter.FormatDone)
			{
				InternalText = fFormatter.FormattedText;
				// update focus when text is shown
				if ((fRtfTextBox != null && fRtfTextBox.Focused)
					|| (fTextEditor != null && fTextEditor.Focused))
					UpdateFocus();
			}
		}

		private void fFormatter_PageFormatDone(object sender, EventArgs e)
		{
			// Shows partial output after each page so text appears before formatting is done.
			if (fHexMode) InternalText = fFormatter.FormattedText;
		}

		private void fRtfTextBox_TextChanged(object sender, System.EventArgs e)
		{
			OnTextChanged(null);
		}

		private void tb_TextChanged(object sender, System.EventArgs e)
		{
			OnTextChanged(null);
		}

		#endregion

		protected internal struct CaretState
		{
			public int offset;
			public int row;
			public int hexStart;
			public int asciiStart;
			public int hexCaretX;
			public int asciiCaretX;
			public int caretLength;
			public bool isHighNibble;
			public bool inAsciiColumn;

			public void Reset()
			{
				offset = 0;
				row = 0;
				hexStart = 0;
				asciiStart = 0;
				hexCaretX = 0;
				asciiCaretX = 0;
				// A one-character selection is used as the caret; the caret starts on the high
				// nibble with inAsciiColumn set, which SetPos maps to the hex part.
				caretLength = 1;
				isHighNibble = true;
				inAsciiColumn = true;
			}
		}
	}
}
