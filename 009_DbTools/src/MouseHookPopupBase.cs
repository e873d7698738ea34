/*
 * Closes the active popup when a mouse click lands outside every opened popup. Setting up hooks
 * installs a Windows hook whose callback checks each button-down or button-up code against the
 * bounds of the manager's opened popups, and hiding removes it. The PopupOpened flag lets the
 * first button-up after opening pass without closing.
 */
using System;
using System.Drawing;
using JallaRel.Common;

/// <summary>
/// This class installs a mouse hook to close the popup when the user clicks 
/// outside of the opened popups.
/// </summary>
internal abstract class MouseHookPopupBase : CommandBarCollection2
{
	#region Private members
	/// <summary>
	/// Kept in a field so the delegate stays reachable while native code may call it.
	/// </summary>
	UnsafeNativeMethods.Hook hook;
	IntPtr formHook = IntPtr.Zero;
	#endregion

	public MouseHookPopupBase() : base()
	{
		hook = new UnsafeNativeMethods.Hook(FormHookCallback);
	}

	protected override void SetupHooks()
	{
		formHook = UnsafeNativeMethods.SetWindowsHookEx(14, hook, (int)moduleHandle, 0);
		base.SetupHooks();
	}

	protected override void HidePopup()
	{
		base.HidePopup();
		// Zeroing the handle keeps a repeated HidePopup from unhooking twice.
		if (formHook != IntPtr.Zero)
		{
			UnsafeNativeMethods.UnhookWindowsHookEx(formHook);
			formHook = IntPtr.Zero;
		}
		PopupOpened = false;
	}

	private int FormHookCallback(int nCode, IntPtr wParam, IntPtr lParam)
	{
		if (nCode == 0 && ActivePopup != null && ActivePopup.Visible)
		{
			bool clickMouseDown = (int)wParam == 513 || (int)wParam == 516;
			bool clickMouseUp = (int)wParam == 514 || (int)wParam == 517;

			if (clickMouseUp && PopupOpened)
			{
				PopupOpened = false;
			}
			else if (clickMouseDown || clickMouseUp)
			{
				Point p = Point.Empty;
				UnsafeNativeMethods.GetCursorPos(ref p);

				DevExpress.XtraBars.ViewInfo.BarPopupCollection popups = ActivePopup.Manager.SelectionInfo.OpenedPopups;
				bool match = false;

				if (popups != null)
				{
					for (int i = 0; i < popups.Count; i++)
					{
						Rectangle rect = popups[i].Bounds;
						// Right and Bottom edges count as outside.
						if (p.X >= rect.Left && p.X < rect.Right && p.Y >= rect.Top && p.Y < rect.Bottom)
						{
							match = true;
							break;
						}
					}
				}
				if (!match) 
				{
					HidePopup();
				} 
			}
		}
		return UnsafeNativeMethods.CallNextHookEx(formHook, nCode, wParam, lParam);
	}
}
