/*
 * Renders a byte array as hex dump text on a worker thread. Each row holds a hex offset, the row's
 * bytes in hex split into column groups, and then those bytes as printable characters. Format
 * starts Formatter, which publishes partial text once through PageFormatDone and the full text
 * through DataFormatDone. Both events are marshalled to the thread of a control taken from
 * ServiceManager. The caller and the worker share src, th, stopped and formattedText, and a later
 * Format or StopFormatting call makes an earlier worker leave its loop.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;
	using JallaRel.DbTools.Utils;

	public class HexFormatter : IDisposable
	{
		private int addressWidth;

		private byte spacesAfterAddress = 2;

		private byte spacesBetweenHexCols = 2;

		private byte spacesBeforeText = 2;

		private byte spacesBetweenBytes = 1;

		private byte rowBytesCount = 16;

		private byte colBytesCount = 8;

		private byte pageLinesCount = 100;

		private char substitutionChar = '.';

		private byte[] src;

		private string formattedText = string.Empty;

		private volatile Thread th;

		private bool formatDone;

		private bool stopped;

		private EventHandler pageFormatDone;

		private EventHandler dataFormatDone;

		private Control m_control;

		/// <summary>
		/// Each spacing setter keeps the old value when the new one is outside 1 to 4.
		/// </summary>
		public byte SpacesAfterAddress
		{
			get { return this.spacesAfterAddress; }
			set
			{
				if (value > 0 && value < 5)
				{
					this.spacesAfterAddress = value;
				}
			}
		}

		public byte SpacesBetweenHexCols
		{
			get { return this.spacesBetweenHexCols; }
			set
			{
				if (value > 0 && value < 5)
				{
					this.spacesBetweenHexCols = value;
				}
			}
		}

		public byte SpacesBeforeText
		{
			get { return this.spacesBeforeText; }
			set
			{
				if (value > 0 && value < 5)
				{
					this.spacesBeforeText = value;
				}
			}
		}

		public byte SpacesBetweenBytes
		{
			get { return this.spacesBetweenBytes; }
			set
			{
				if (value > 0 && value < 3)
				{
					this.spacesBetweenBytes = value;
				}
			}
		}
		
		/// <summary>
		/// Accepts only multiples of 8, and ColumnBytesCount is not rechecked when this value
		/// changes.
		/// </summary>
		public byte RowBytesCount
		{
			get { return this.rowBytesCount; }
			set
			{
				if (value % 8 == 0)
				{
					this.rowBytesCount = value;
				}
			}
		}

		/// <summary>
		/// The value must divide the current RowBytesCount, so set the row size first: with 16
		/// bytes per row, 8 is accepted and 6 is ignored.
		/// </summary>
		public byte ColumnBytesCount
		{
			get { return this.colBytesCount; }
			set
			{
				if ((value > 0) && (this.rowBytesCount % value == 0))
				{
					this.colBytesCount = value;
				}
			}
		}

		public char SubstitutionChar
		{
			get { return this.substitutionChar; }
			set { this.substitutionChar = value; }
		}

		public int AddressWidth
		{
			get { return this.addressWidth; }
		}

		public byte ColumnsCount
		{
			get { return (byte)(RowBytesCount / ColumnBytesCount); }
		}

		public byte HexPartWidth
		{
			get 
			{
				// With the defaults this is 16*2 + 2 + 1*(8-1)*2 + 2 = 50, matching a full row of
				// 16 three-char byte cells, one extra column-gap char and one char before the
				// text.
				return (byte)(RowBytesCount * 2/*two chars in hex presentation*/ 
					+ SpacesBetweenHexCols
					+ SpacesBetweenBytes * (ColumnBytesCount - 1) * ColumnsCount
					+ SpacesBeforeText);
			}
		}

		public byte TxtPartWidth
		{
			get { return (byte)(RowBytesCount + Environment.NewLine.Length); }
		}

		public byte RowWidth
		{
			get { return (byte)(AddressWidth + SpacesAfterAddress + HexPartWidth + TxtPartWidth); }
		}

		public byte PageLinesCount
		{
			get { return this.pageLinesCount; }
			set
			{
				if (value > 0)
				{
					this.pageLinesCount = value;
				}
			}
		}

		public string FormattedText { get { return formattedText; } }

		/// <summary>
		/// Reads true only while DataFormatDone handlers run, because OnDataFormatted clears
		/// formatDone afterwards.
		/// </summary>
		public bool FormatDone { get { return formatDone && !stopped; } }

		
		public HexFormatter()
		{
            m_control = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
		}

		public void Dispose()
		{
			StopFormatting();
		}

		public void Format(byte[] data)
		{
			StopFormatting();
			formatDone = false;
			formattedText = string.Empty;

			// Null or empty input finishes on the caller's thread, with FormattedText empty and no
			// worker started.
			if ((data == null) || (data.Length == 0))
			{
				formatDone = true;
				OnDataFormatted(EventArgs.Empty);
				return;
			}

			this.src = data;
			th = new Thread(new ThreadStart(Formatter));
			th.Name = "HexFormatter";
            th.CurrentCulture = ServiceManager.CultureInfo;
			th.Start();
		}

		public void StopFormatting()
		{
			// The worker checks this flag on every byte and throws its text away when it sees it
			// set; the flag is cleared again before returning.
			stopped = true;
			if (th != null)
			{
				while (th.ThreadState == ThreadState.Running) ;
			}
			th = null;
			stopped = false;
		}

		private void Formatter()
		{
			try
			{
				int srcLen = this.src.Length;
				addressWidth = GetAddrWidth(srcLen);
				int txtSize = RowWidth * (int)(Math.Ceiling((double)srcLen / RowBytesCount));

				// For example, address width 4 plus 2 spaces gives {0,-6:X4}. The gap formats
				// subtract SpacesBetweenBytes because each byte cell already ends with that many
				// spaces.
				string addrFormat = string.Format("{{0,-{0}:X{1}}}", addressWidth + SpacesAfterAddress, addressWidth);
				string spacesBetBytesFormat = string.Format("{{0,-{0}}}", Math.Max(0, SpacesBetweenHexCols - SpacesBetweenBytes));
				string spacesBeforeTxt = string.Format("{{0,-{0}}}", Math.Max(0, SpacesBeforeText - SpacesBetweenBytes));
				string byteFormat = string.Format("{{0,-{0}:X2}}", SpacesBetweenBytes + 2/*two chears in hex presentaion*/);

				StringBuilder txtSb = new StringBuilder(txtSize);
				StringBuilder hexSb = new StringBuilder(HexPartWidth);
				StringBuilder rowTxtSb = new StringBuilder(TxtPartWidth);

				int i = -1;
				byte count = 0;
				byte colCount = 0;
				int page = 0;
				// The thread check stops a worker that a newer Format call has replaced, and the
				// return below leaves the shared state to the new run.
				while (++i < srcLen && !stopped && th == Thread.CurrentThread)
				{
					hexSb.AppendFormat(byteFormat, src[i]);

					char c = Encoding.ASCII.GetChars(src, i, 1)[0];
					rowTxtSb.Append(GetPrintableChar(c));

					colCount++;
					if (++count == RowBytesCount)
					{
						// This is the offset of the row's first byte: with 16 bytes per row and i
						// = 31, it is 0x10.
						txtSb.AppendFormat(addrFormat, i - RowBytesCount + 1);
						hexSb.AppendFormat(spacesBeforeTxt, "");
						txtSb.Append(hexSb.ToString());
						hexSb.Remove(0, hexSb.Length);

						rowTxtSb.Append(Environment.NewLine);
						txtSb.Append(rowTxtSb.ToString());
						rowTxtSb.Remove(0, rowTxtSb.Length);

						page++;

						// page is never reset, so partial text goes out only when exactly
						// PageLinesCount full rows are done, and shorter data never raises this
						// event.
						if (page == this.pageLinesCount)
						{
							formattedText = txtSb.ToString();
							OnPageFormatted(EventArgs.Empty);
						}

						//new row
						count = 0;
						colCount = 0;
					}
					else if (colCount == ColumnBytesCount)
					{
						hexSb.AppendFormat(spacesBetBytesFormat, "");
				    colCount = 0;
					}
				}

				if (th != Thread.CurrentThread)
				{
					return;
				}

				if (stopped)
				{
					formattedText = string.Empty;
					return;
				}

				//last chars
				if (hexSb.Length > 0)
				{
					// rowTxtSb holds one char per leftover byte, so 20 bytes give offset 16. The
					// hex part is padded up to the builder's capacity, which started at
					// HexPartWidth, so the text lines up with full rows. No line break follows
					// this row.
					txtSb.AppendFormat(addrFormat, srcLen - rowTxtSb.Length);
					string tmp = string.Format("{{0,-{0}}}", hexSb.Capacity - hexSb.Length);
					hexSb.AppendFormat(tmp, "");

					txtSb.Append(hexSb.ToString());
					hexSb.Remove(0, hexSb.Length);

					txtSb.Append(rowTxtSb.ToString());
					rowTxtSb.Remove(0, rowTxtSb.Length);
				}

				formatDone = true;
				formattedText = txtSb.ToString();
				OnDataFormatted(EventArgs.Empty);
			}
			catch (OutOfMemoryException oome)
			{
				throw new DbToolsException(ErrorsRes.OutOfMemoryMessage, oome);
			}
		}

		public event EventHandler PageFormatDone
		{
			add { this.pageFormatDone += value; }
			remove { this.pageFormatDone -= value; }
		}

		public event EventHandler DataFormatDone
		{
			add { this.dataFormatDone += value; }
			remove { this.dataFormatDone -= value; }
		}

		protected virtual void OnPageFormatted(EventArgs e)
		{
			if (!this.stopped)
			{
				if (this.pageFormatDone != null)
				{
					if (this.m_control.InvokeRequired)
					{
						// Invoke waits for the handler, so the worker pauses until the control's
						// thread has handled the page.
						m_control.Invoke(this.pageFormatDone, new object[] { this, e });
					}
					else
					{
						this.pageFormatDone(this, e);
					}
				}
			}
		}

		protected virtual void OnDataFormatted(EventArgs e)
		{
			if ((! this.stopped) && (this.dataFormatDone != null))
			{
				if (this.m_control.InvokeRequired)
				{
					m_control.Invoke(this.dataFormatDone, new object[] { this, e });
				}
				else
				{
					this.dataFormatDone(this, e);
				}
			}

			formatDone = false;
		}

		private byte GetAddrWidth(int dataLen)
		{
			// The width follows the data length: up to 255 bytes gives 2 digits, up to 65535 gives
			// 4, and anything longer gives 8.
			if (dataLen <= byte.MaxValue)
			{
				return 2;
			}

			if (dataLen <= ushort.MaxValue)
			{
				return 4;
			}

			return 8;
		}

		private char GetPrintableChar(char ch)
		{
			Encoding encoding = Encoding.ASCII;
			// The char is encoded back to ASCII, and codes below 32 or above 127 become
			// SubstitutionChar.
			byte b = encoding.GetBytes(new char[] { ch })[0];
			if ((b < 32) || (b > 127))
			{
				return SubstitutionChar;
			}

			return ch;
		}
	}
}
