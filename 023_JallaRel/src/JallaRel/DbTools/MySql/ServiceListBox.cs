/*
 * List box that draws each MySqlServiceInfo item with a status icon before its text, and selects
 * all items on Ctrl+A in multi-select modes. Images is indexed as running 0, stopped 1, paused 2,
 * and 3 for any other status or when the status cannot be read. Setting Images grows ItemHeight to
 * fit the first image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.MySql
{

	internal class ServiceListBox : ListBox
	{
		Image[] images;

		public Image[] Images
		{
			get { return images; }
			set
			{
				images = value;
				// The array must be non-null and non-empty, and the 2 leaves one pixel above and
				// below the icon.
				if (ItemHeight < images[0].Height + 2)
					ItemHeight = images[0].Height + 2;
			}
		}

		public void SelectAll()
		{
			this.SuspendLayout();
			for (int i = 0; i < Items.Count; i++)
			{
				SetSelected(i, true);
			}
			this.ResumeLayout(false);
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index == -1 || images == null)
			{
				base.OnDrawItem(e);
				return;
			}
			MySqlServiceInfo si = (MySqlServiceInfo)Items[e.Index];
			e.DrawBackground();
			// The fallback icon, used for other statuses and after a failed status read.
			Image img = images[3];

			if (!si.SkipGettingStatus)
			{
				try
				{
					switch (si.GetStatus())
					{
						case System.ServiceProcess.ServiceControllerStatus.Stopped:
							img = images[1];
							break;
						case System.ServiceProcess.ServiceControllerStatus.Running:
							img = images[0];
							break;
						case System.ServiceProcess.ServiceControllerStatus.Paused:
							img = images[2];
							break;
					}
				}
				catch (InvalidOperationException)
				{
					// The item is marked so later repaints stop querying a service whose status
					// cannot be read.
					si.SkipGettingStatus = true;
				}
			}
			// The icon area is painted with the window colour, and the text starts one pixel past
			// the cleared strip.
			e.Graphics.FillRectangle(new SolidBrush(SystemColors.Window), e.Bounds.X, e.Bounds.Y, img.Width + 4, img.Height + 2);
			e.Graphics.DrawImageUnscaled(img, e.Bounds.X + 1, e.Bounds.Y + 1);
			e.Graphics.DrawString(si.ToString(), e.Font, new SolidBrush(e.ForeColor), e.Bounds.X + img.Width + 5, e.Bounds.Y + 1);
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
			{
				// The focus rectangle covers only the text part, starting where the icon strip
				// ends.
				e = new DrawItemEventArgs(e.Graphics, e.Font, new Rectangle(e.Bounds.X + img.Width + 4, e.Bounds.Y, e.Bounds.Width - (img.Width + 4), e.Bounds.Height), e.Index, e.State);
				e.DrawFocusRectangle();
			}
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (SelectionMode == SelectionMode.MultiExtended || SelectionMode == SelectionMode.MultiSimple)
			{
				if (e.KeyData == (Keys.A | Keys.Control))
				{
					e.Handled = true;
					SelectAll();
				}
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (SelectionMode == SelectionMode.MultiExtended || SelectionMode == SelectionMode.MultiSimple)
			{
				// Ctrl+A also arrives as character 1, and marking it handled stops the list box
				// from treating it as typed input after OnKeyDown has already selected all.
				if (e.KeyChar == 1 && Control.ModifierKeys == Keys.Control)
				{
					e.Handled = true;
				}
			}
			base.OnKeyPress(e);
		}
	}

}
