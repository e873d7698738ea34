using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JallaRel.DbTools.Utils
{
	/// <summary>
	/// Saves a window's place, size and state under a key of the current user's registry and
	/// restores them. Sizes are kept unscaled (divided by the form's font scaling), so they fit
	/// again at another DPI.
	/// </summary>
	public static class RegUtils
	{
		/// <summary>Reads or writes what a window keeps besides its layout, in the same key.</summary>
		public delegate void RegistryInfoHandler(RegistryKey key);

		public static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo layoutInfo)
		{
			LoadRegistryWindowInfo(keyPath, form, layoutInfo, null);
		}

		public static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo layoutInfo, RegistryInfoHandler handler)
		{
			SizeF scale = GetScale(form);
			LoadRegistryWindowInfo(keyPath, form, layoutInfo, scale.Width, scale.Height, handler);
		}

		/// <summary>Restores the size multiplied by the scaling the size was saved divided by.</summary>
		public static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo layoutInfo,
			float scaleX, float scaleY, RegistryInfoHandler handler)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
			{
				// Nothing saved yet: the form keeps its designed layout.
				if (key == null)
					return;
				if ((layoutInfo & LayoutInfo.Position) != 0 && key.GetValue("Left") is int && key.GetValue("Top") is int)
				{
					form.StartPosition = FormStartPosition.Manual;
					form.Location = new Point((int)key.GetValue("Left"), (int)key.GetValue("Top"));
				}
				if ((layoutInfo & LayoutInfo.Size) != 0 && key.GetValue("Width") is int && key.GetValue("Height") is int)
					form.Size = new Size((int)Math.Round((int)key.GetValue("Width") * scaleX), (int)Math.Round((int)key.GetValue("Height") * scaleY));
				if ((layoutInfo & LayoutInfo.WindowState) != 0 && 1.Equals(key.GetValue("Maximized")))
					form.WindowState = FormWindowState.Maximized;
				if (handler != null)
					handler(key);
			}
		}

		public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo layoutInfo)
		{
			SizeF scale = GetScale(form);
			SaveRegistryWindowInfo(keyPath, form, layoutInfo, scale.Width, scale.Height, null);
		}

		public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo layoutInfo,
			float scaleX, float scaleY, RegistryInfoHandler handler)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
			{
				// A maximized or minimized window keeps the bounds it will return to.
				Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
				if ((layoutInfo & LayoutInfo.Position) != 0)
				{
					key.SetValue("Left", bounds.Left);
					key.SetValue("Top", bounds.Top);
				}
				if ((layoutInfo & LayoutInfo.Size) != 0)
				{
					key.SetValue("Width", (int)Math.Round(bounds.Width / scaleX));
					key.SetValue("Height", (int)Math.Round(bounds.Height / scaleY));
				}
				if ((layoutInfo & LayoutInfo.WindowState) != 0)
					key.SetValue("Maximized", form.WindowState == FormWindowState.Maximized ? 1 : 0);
				if (handler != null)
					handler(key);
			}
		}

		private static SizeF GetScale(Form form)
		{
			SizeF designed = form.AutoScaleDimensions;
			SizeF current = form.CurrentAutoScaleDimensions;
			if (designed.Width == 0 || designed.Height == 0 || current.Width == 0 || current.Height == 0)
				return new SizeF(1, 1);
			return new SizeF(current.Width / designed.Width, current.Height / designed.Height);
		}
	}
}
