/*
 * A tree control with nestable redraw suspension and a scaling override. Nested BeginUpdate and
 * EndUpdate calls are counted: only the outermost pair sends WM_SETREDRAW off and on, and the
 * final EndUpdate refreshes the control.
 */
using System;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Controls
{
	public class CustomTreeView : TreeControl
	{
		public CustomTreeView()
		{
			InitializeComponent();
		}

		public void BeginUpdate()
		{
			if (m_cLock == 0)
				JallaRel.Common.UnsafeNativeMethods.SendMessage(Handle, Win32Constants.WM_SETREDRAW, 0, 0);

			m_cLock++;
		}

		public void EndUpdate()
		{
			// Extra EndUpdate calls past zero are ignored.
			if (m_cLock <= 0)
				return;

			m_cLock--;
			if (m_cLock == 0)
			{
				JallaRel.Common.UnsafeNativeMethods.SendMessage(Handle, Win32Constants.WM_SETREDRAW, 1, 0);
				Refresh();
			}
		}

		/// <summary>
		/// During ScaleCore, the new bounds are applied and then this throws; ScaleCore swallows
		/// the exception, so scaling stops after the first bounds change.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore (x, y, width, height, specified);
			if (m_inScaleCore)
				throw new NotSupportedException();
		}

		protected override void ScaleCore(float dx, float dy)
		{
			m_inScaleCore = true;
			try
			{
				base.ScaleCore (dx, dy);
			}
			catch (NotSupportedException)
			{
			}
			finally
			{
				m_inScaleCore = false;
			}
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			AutoEdit = false;
			AllowDrop = false;
			IgnoreEnsureDisplayedH = true;
			ImageIndex = -1;
			LabelEdit = false;
			Name = "CustomTreeView";
			SelectedImageIndex = -1;

			ResumeLayout(false);
		}

		bool m_inScaleCore;
		int m_cLock;
	}
}
