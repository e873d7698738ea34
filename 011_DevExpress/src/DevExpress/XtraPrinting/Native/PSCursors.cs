/*
 * Supplies cursors for zooming and hand dragging. The static constructor loads four of them once
 * from embedded resources and read-only properties expose them, while the default and navigate
 * cursors come straight from the standard Cursors set.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
namespace DevExpress.XtraPrinting.Native {
	public class PSCursors {
		static Cursor zoomInCursor;
		static Cursor zoomOutCursor;
		static Cursor handCursor;
		static Cursor handDragCursor;
		public static Cursor ZoomInCursor { get { return zoomInCursor; } }
		public static Cursor ZoomOutCursor { get { return zoomOutCursor; } }
		public static Cursor HandCursor { get { return handCursor; } }
		public static Cursor HandDragCursor { get { return handDragCursor; } }
		public static Cursor DefaultCursor { get { return Cursors.Default; } }
		public static Cursor NavigateCursor { get { return Cursors.Hand; } }
		/// <summary>
		/// Each load falls back to the standard hand cursor, so every property has a cursor even
		/// when a resource is missing or unreadable.
		/// </summary>
		static PSCursors() {
			zoomInCursor = LoadFromResource("DevExpress.XtraPrinting.DevExpress.XtraPrinting.zoomin.cur", Cursors.Hand);
			zoomOutCursor = LoadFromResource("DevExpress.XtraPrinting.DevExpress.XtraPrinting.zoomout.cur", Cursors.Hand);
			handCursor = LoadFromResource("DevExpress.XtraPrinting.DevExpress.XtraPrinting.hand.cur", Cursors.Hand);
			handDragCursor = LoadFromResource("DevExpress.XtraPrinting.DevExpress.XtraPrinting.hand_drag.cur", Cursors.Hand);
		}
		static Cursor LoadFromResource(string resourceName, Cursor defaultCursor) {
			Stream stream = null;
			try {
				Assembly ass = typeof(PSCursors).Assembly;
				stream = ass.GetManifestResourceStream(resourceName);
				try {
					// Any exception while building the cursor is swallowed and the fallback cursor
					// is returned instead.
					return new Cursor(stream);
				} catch { return defaultCursor; }
			}
			finally {
				// The resource lookup returns null when no resource has that name, so only a
				// stream that was actually opened is closed.
				if(stream != null)
					stream.Close();
			}
		}
	}
}
