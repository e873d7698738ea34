using System;
using System.Windows.Forms;
using JallaRel.Common;

namespace JallaRel.DbTools
{
	public partial class WinUtils
	{
		/// <summary>
		/// Processes the waiting messages, letting through only those the filter returns non-zero for (the others
		/// are dropped). Returns true when the wait was interrupted: the user pressed Escape meanwhile.
		/// </summary>
		public static bool DoEvents(UnsafeNativeMethods.WndProc filter)
		{
			FilteringMessageFilter messageFilter = new FilteringMessageFilter(filter);
			Application.AddMessageFilter(messageFilter);
			try
			{
				Application.DoEvents();
			}
			finally
			{
				Application.RemoveMessageFilter(messageFilter);
			}
			return messageFilter.EscapePressed;
		}

		private sealed class FilteringMessageFilter : IMessageFilter
		{
			private const int WM_KEYDOWN = 0x0100;
			private readonly UnsafeNativeMethods.WndProc filter;
			public bool EscapePressed;

			public FilteringMessageFilter(UnsafeNativeMethods.WndProc filter)
			{
				this.filter = filter;
			}

			public bool PreFilterMessage(ref Message m)
			{
				if (m.Msg == WM_KEYDOWN && (Keys)(int)m.WParam == Keys.Escape)
					EscapePressed = true;
				return filter != null && filter(m.HWnd, m.Msg, m.WParam, m.LParam) == 0;
			}
		}
	}
}
