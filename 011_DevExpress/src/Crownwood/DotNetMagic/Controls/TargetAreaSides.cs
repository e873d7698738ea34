/*
 * Splits the host's screen rectangle into four overlapping edge strips, each tied to a drop target
 * that puts the dragged item at that side of the leaf. FindTarget is called with each mouse
 * position. When the mouse enters or leaves the rectangle, it creates or tears down four side
 * DropIndicators. While they are shown, it asks them which area the mouse is over and maps a
 * nonzero area code to one of the side targets. Quit removes any indicators still shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	public abstract class TargetArea
	{
		public abstract Target FindTarget(Point mousePos, Target target);
		public abstract void Quit();
	}

	public class TargetAreaSides : TargetArea
	{
		// Instance fields
		private bool _squares;
		/// <summary>
		/// Last area code reported by the prompts; 0 means none. It persists between FindTarget
		/// calls and picks the returned target.
		/// </summary>
		private int _lastTargetArea;
		private bool _showing;
		private Rectangle _backRect;
		private Target _leftTarget;
		private Target _rightTarget;
		private Target _topTarget;
		private Target _bottomTarget;
		private Common.DropIndicators _leftPrompt;
		private Common.DropIndicators _rightPrompt;
		private Common.DropIndicators _topPrompt;
		private Common.DropIndicators _bottomPrompt;
		private Common.VisualStyle _style;

		public TargetAreaSides(bool squares, TabbedGroups host, TabGroupLeaf leaf, Common.VisualStyle style)
		{
			_style = style;
			_squares = squares;
			_backRect = host.RectangleToScreen(host.ClientRectangle);

			// Integer thirds give the strip sizes. For a 300x200 rectangle, the left and right
			// strips are 100 wide and full height, and the top and bottom strips are 66 high and
			// full width, so the strips overlap at the corners.
			int xChunk = _backRect.Width / 3;
			int yChunk = _backRect.Height / 3;

			Rectangle leftRect = new Rectangle(_backRect.X, _backRect.Y, xChunk, _backRect.Height);
			Rectangle rightRect = new Rectangle(_backRect.Right - xChunk, _backRect.Y, xChunk, _backRect.Height);
			Rectangle topRect = new Rectangle(_backRect.X, _backRect.Y, _backRect.Width, yChunk);
			Rectangle bottomRect = new Rectangle(_backRect.X, _backRect.Bottom - yChunk, _backRect.Width, yChunk);

			// The same strip rectangle is passed for both rectangle arguments.
			_leftTarget = new Target(leftRect, leftRect, leaf, Target.TargetActions.ControlLeft);
			_rightTarget = new Target(rightRect, rightRect, leaf, Target.TargetActions.ControlRight);
			_topTarget = new Target(topRect, topRect, leaf, Target.TargetActions.ControlTop);
			_bottomTarget = new Target(bottomRect, bottomRect, leaf, Target.TargetActions.ControlBottom);

			_showing = false;
		}

		public override Target FindTarget(Point mousePos, Target target)
		{
			bool inside = _backRect.Contains(mousePos);

			// Prompts are created or destroyed only on a change of inside/outside, so moves that
			// stay inside do not recreate the indicator windows.
			if (inside != _showing)
			{
				if (inside)
				{
					_leftPrompt = new Common.DropIndicators(_squares, false, true, false, false, false, _style);
					_rightPrompt = new Common.DropIndicators(_squares, false, false, true, false, false, _style);
					_topPrompt = new Common.DropIndicators(_squares, false, false, false, true, false, _style);
					_bottomPrompt = new Common.DropIndicators(_squares, false, false, false, false, true, _style);
					_leftPrompt.ShowRelative(_backRect);
					_rightPrompt.ShowRelative(_backRect);
					_topPrompt.ShowRelative(_backRect);
					_bottomPrompt.ShowRelative(_backRect);
				}
				else
				{
					// KillPrompts runs before _showing is updated below, so it still sees true and
					// hides and disposes the prompts.
					_lastTargetArea = 0;
					KillPrompts();
				}

				_showing = inside;
			}

			if (_showing)
			{
				int area = 0;

				// Mouse over any external target?
				if (target == null)
				{
					// Check each prompt to see if the screen position falls within its rectangle
					area = _leftPrompt.ScreenMouseMove(mousePos);

					// The first prompt that reports a nonzero area wins, and the remaining prompts
					// are not asked.
					if (area == 0) area = _rightPrompt.ScreenMouseMove(mousePos);
					if (area == 0) area = _topPrompt.ScreenMouseMove(mousePos);
					if (area == 0) area = _bottomPrompt.ScreenMouseMove(mousePos);
				}

				// Highlights are reset only on the change to area 0, not on every move outside the
				// prompts.
				if (_lastTargetArea != area)
				{
					_lastTargetArea = area;

					// Is the mouse outside the whole set of external items?
					if (_lastTargetArea == 0)
					{
						// Turn off highlights from external items
						_leftPrompt.MouseReset();
						_rightPrompt.MouseReset();
						_topPrompt.MouseReset();
						_bottomPrompt.MouseReset();
					}
				}

				// Do we need to return a new external target?
				switch (_lastTargetArea)
				{
					case 1:
						target = _leftTarget;
						break;
					case 2:
						target = _rightTarget;
						break;
					case 3:
						target = _topTarget;
						break;
					case 4:
						target = _bottomTarget;
						break;
				}
			}

			return target;
		}

		public override void Quit()
		{
			// Does nothing if the prompts are not currently shown.
			KillPrompts();
		}

		private void KillPrompts()
		{
			// The guard stops prompts that were never created, or were already disposed, from
			// being hidden or disposed again.
			if (_showing)
			{
				_leftPrompt.Hide();
				_rightPrompt.Hide();
				_topPrompt.Hide();
				_bottomPrompt.Hide();
				_leftPrompt.Dispose();
				_rightPrompt.Dispose();
				_topPrompt.Dispose();
				_bottomPrompt.Dispose();
				_showing = false;
			}
		}
	}
}
