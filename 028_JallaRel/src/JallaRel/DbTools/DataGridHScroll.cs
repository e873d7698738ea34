/*
 * Horizontal grid scroll bar that can be blocked. Blocked disables the native window with
 * EnableWindow instead of changing Enabled, and OnPaint briefly sets Enabled to false so a blocked
 * bar is drawn disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Common;
using DevExpress.Utils;
using DevExpress.XtraGrid.Scrolling;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Класс для реализации горизонтального ползунка, использующийся в контроле DataGrid.
	/// </summary>
	public class DataGridHScroll : HCrkScrollBar
	{
        private AppearanceObject appearanceScrollBar;
        private AppearanceObject appearanceScrollBarBack;

        private bool blocked;

		/// <summary>
		/// Конструктор по-умолчанию.
		/// </summary>
		public DataGridHScroll() : base()
		{
            appearanceScrollBar = new AppearanceObject("ScrollBar");
            appearanceScrollBarBack = new AppearanceObject("ScrollBar Back");
            appearanceScrollBarBack.BackColor = SystemColors.WindowText;
		}

		/// <summary>
		/// Признак блокировки скроллбара.
		/// </summary>
		public bool Blocked
		{
			get
			{
				return blocked;
			}
			set
			{
				// Before the handle exists, or during disposal, the setter returns early, so the
				// assignment is lost and blocked keeps its old value.
				if(IsDisposed || Disposing ||
					!IsHandleCreated)
					return;

				UnsafeNativeMethods.EnableWindow(Handle, value ? 0 : 1);
                blocked = value;
                BeginUpdate();
                EndUpdate();
			}
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// Suppressed while blocked, which also keeps the Enabled toggling in OnPaint from
			// reaching the base handler.
			if(!Blocked)
				base.OnEnabledChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			bool enabled = Enabled;
			if(Blocked)
				Enabled = false;

			base.OnPaint(e);

			if(Blocked)
				Enabled = enabled;
		}
	}
}
