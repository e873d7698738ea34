/*
 * Adds a global low-level mouse hook to the command bar service while a popup menu is shown, so
 * that a left or right click outside every open popup closes it. SetupHooks installs the hook, and
 * HidePopup removes it and resets ignoreMouseKeyUp. MouseHookHandler checks each click against the
 * bounds of all opened popups.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.ViewInfo;
using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal abstract class IdeCommandBarService : CommandBarService
	{
		private const int WH_MOUSE_LL = 14;

		private UnsafeNativeMethods.Hook nextHookHandler;
		private IntPtr mouseHook = IntPtr.Zero;

		public IdeCommandBarService()
		{
			// Held in a field so the delegate handed to native code stays reachable as long as
			// this service lives.
			nextHookHandler = new UnsafeNativeMethods.Hook(MouseHookHandler);
		}

		protected override void SetupHooks()
		{
			mouseHook = UnsafeNativeMethods.SetWindowsHookEx(WH_MOUSE_LL, nextHookHandler, (int)pThisModule, 0);
			base.SetupHooks();
		}

		protected override void HidePopup()
		{
			base.HidePopup();
			if (mouseHook != IntPtr.Zero)
			{
				UnsafeNativeMethods.UnhookWindowsHookEx(mouseHook);
				mouseHook = IntPtr.Zero;
			}
			ignoreMouseKeyUp = false;
		}

		private int MouseHookHandler(int nCode, IntPtr wParam, IntPtr lParam)
		{
			bool mouseDown;
			bool mouseUp;
			if (nCode == 0 && curPopupMenu != null && curPopupMenu.Visible)
			{
				// Only left and right button events count; moves, the wheel and the middle button
				// pass through untouched.
				mouseDown = (int)wParam == UnsafeNativeMethods.WM_LBUTTONDOWN || (int)wParam == UnsafeNativeMethods.WM_RBUTTONDOWN;
				mouseUp = (int)wParam == UnsafeNativeMethods.WM_LBUTTONUP || (int)wParam == UnsafeNativeMethods.WM_RBUTTONUP;

                // The first button-up after ignoreMouseKeyUp is set only clears the flag and does
                // not close the popup.
                if (mouseUp && ignoreMouseKeyUp)
                    ignoreMouseKeyUp = false;
                else if (mouseDown || mouseUp)
				{
					// Determine if mouse is inside one of the opened popups
					Point mousePoint = Point.Empty;
					UnsafeNativeMethods.GetCursorPos(ref mousePoint);
					BarPopupCollection popups = curPopupMenu.Manager.SelectionInfo.OpenedPopups;
					bool mouseIsOverAnyPopup = false;
					if (popups != null)
					{
						for (int i = 0; i < popups.Count; i++)
						{
							Rectangle popupBounds = popups[i].Bounds;
							// Right and Bottom are exclusive, so a cursor at X equal to Right
							// counts as outside.
							if (mousePoint.X >= popupBounds.Left && mousePoint.X < popupBounds.Right &&
								mousePoint.Y >= popupBounds.Top && mousePoint.Y < popupBounds.Bottom)
							{
								mouseIsOverAnyPopup = true;
								break;
							}
						}
					}
					if (!mouseIsOverAnyPopup)
						HidePopup();
				}
			}
			// Every event is passed on to the next hook, whether or not it closed the popup.
			return UnsafeNativeMethods.CallNextHookEx(mouseHook, nCode, wParam, lParam);
		}
	}
}
