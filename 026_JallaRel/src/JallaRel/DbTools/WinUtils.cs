/*
 * Static Windows Forms helpers: shared fonts, thin wrappers over Win32 calls (FPU reset, window
 * rectangle, screen DPI, key state, system menu), and mappings from a VisualStyle value to other
 * style settings. One of these is a recursive pass that applies DevExpress look-and-feel across a
 * whole container tree. Apart from the static fonts and the LOGPIXELSX field, no state is kept
 * between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using JallaRel.Common;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools
{
	public partial class WinUtils
	{
		/// <summary>The dialog font of the tools (Tahoma 8.25 pt) and its bold form.</summary>
		public static readonly Font FontTahoma = new Font("Tahoma", 8.25f);
		public static readonly Font FontTahomaBold = new Font("Tahoma", 8.25f, FontStyle.Bold);
		public static readonly Font FontCourier = new Font("Courier New", 9.75f);

		/// <summary>
		/// Resets the floating-point unit to the runtime's settings, which native components loaded
		/// into the process may have changed.
		/// </summary>
		public static void FixFPU()
		{
			UnsafeNativeMethods._fpreset();
		}

		/// <summary>The window's rectangle in screen coordinates.</summary>
		public static Rectangle GetWindowRect(IntPtr hWnd)
		{
			NativeMethods.RECT rect;
			UnsafeNativeMethods.GetWindowRect(hWnd, out rect);
			// The native call fills left, top, right and bottom edges, and FromLTRB turns them
			// into location plus size, so a window from (10,20) to (110,70) gives width 100 and
			// height 50.
			return Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom);
		}

		public static bool SystemHasLargeFonts
		{
			get
			{
				// The screen device context is released right after reading its pixels per logical
				// inch; 96 is the standard setting, so 120 reports true.
				IntPtr dc = UnsafeNativeMethods.GetDC(IntPtr.Zero);
				int caps = UnsafeNativeMethods.GetDeviceCaps(dc, LOGPIXELSX);
				UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, dc);
				return caps > 96;
			}
		}

		public static int GetDotNetMagicStyle(VisualStyle style)
		{
			// Office2003 and OfficeXP map to 2, and every other style maps to 0.
			if (style == VisualStyle.Office2003 || style == VisualStyle.OfficeXP)
				return 2;
			return 0;
		}

		public static string GetDevExpressStyle(VisualStyle style)
		{
			if (style == VisualStyle.Office2003)
				return "Office2003";
			else if (style == VisualStyle.OfficeXP)
				return "OfficeXP";
			// Any other style, Office2000 included, falls back to "Office2000".
			return "Office2000";
		}

		public static void SetDevExpressControlsStyle(Control container, VisualStyle style)
		{
			BaseControl de;
			Control ctrl;

			for (int i = 0; i < container.Controls.Count; i++)
			{
				ctrl = container.Controls[i];
				de = ctrl as BaseControl;
				if (de != null)
				{
					de.LookAndFeel.Style = LookAndFeelStyle.Style3D;
					de.LookAndFeel.UseDefaultLookAndFeel = false;
					// The Windows XP theme is turned off only for OfficeXP.
					de.LookAndFeel.UseWindowsXPTheme = style != VisualStyle.OfficeXP;
				}
				// Children are visited depth-first whether or not the parent is a DevExpress
				// control.
				if (ctrl.Controls.Count > 0)
					SetDevExpressControlsStyle(ctrl, style);
			}
		}

		public static void GetControlKeys(out bool shiftKey, out bool controlKey, out bool altKey)
		{
			// The high bit (32768) of GetKeyState is set while the key is down.
			shiftKey = (UnsafeNativeMethods.GetKeyState(0x10) & 32768) != 0;
			controlKey = (UnsafeNativeMethods.GetKeyState(17) & 32768) != 0;
			altKey = (UnsafeNativeMethods.GetKeyState(18) & 32768) != 0;
		}

		public static void EnableMenuItem(IntPtr handle, int menuItemId, bool enable)
		{
			IntPtr menu = UnsafeNativeMethods.GetSystemMenu(handle, false);
			// Passing false to GetSystemMenu gets the window's current system menu; enable picks
			// flag value 0 when true and 3 when false.
			UnsafeNativeMethods.EnableMenuItem(menu, menuItemId, enable ? 0 : 3);
		}
		private static int LOGPIXELSX = 88;
	}
}
