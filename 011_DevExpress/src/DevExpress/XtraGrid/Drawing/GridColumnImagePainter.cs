/*
 * Describes and paints a column header image taken from an image list by index. The info args
 * decide whether there is an image at all through ImageSize. The painter uses that size to measure
 * the element with padding, and it skips drawing when the size is empty.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraGrid.Drawing {
	public class GridColumnImageInfoArgs : StyleObjectInfoArgs {
		public GridColumnImageInfoArgs(GraphicsCache cache, Rectangle bounds, ImageList images, int imageIndex, AppearanceObject appearance, DevExpress.Utils.Drawing.ObjectState state) : base(cache, bounds, appearance, state) {
			this.imageIndex = imageIndex;
			this.images = images;
		}

		int imageIndex;
		ImageList images;
		public int ImageIndex { get { return imageIndex; } set { imageIndex = value; } }
		public ImageList Images { get { return images; } set { images = value; } }
		public virtual Size ImageSize {
			get {
				// An empty size means no image: there is no list, the index is -1, or the index is
				// at or past the end of the list.
				if(Images == null || Images.Images.Count <= ImageIndex || ImageIndex == -1) return Size.Empty;
				return Images.ImageSize;
			}
		}
	}

	public class GridColumnImagePainter : ObjectPainter {
		public GridColumnImagePainter() {
		}

		public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
			return e.Bounds;
		}
		public override Rectangle CalcObjectBounds(ObjectInfoArgs e) {
			return e.Bounds;
		}
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			return client;
		}
		/// <summary>
		/// Resets e.Bounds first, so a column without an image ends up with empty bounds, which
		/// DrawObject then skips. Padding adds 4 px to the width and 2 px to the height: a 16x16
		/// image gives 20x18 bounds at the origin.
		/// </summary>
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			e.Bounds = Rectangle.Empty;
			GridColumnImageInfoArgs info = e as GridColumnImageInfoArgs;
			Size size = info.ImageSize;
			if(size.IsEmpty) return e.Bounds;
			size.Width += 4;
			size.Height += 2;
			e.Bounds = new Rectangle(Point.Empty, size);
			return e.Bounds;
		}

		public override void DrawObject(ObjectInfoArgs e) {
			GridColumnImageInfoArgs info = e as GridColumnImageInfoArgs;
			Graphics g = e.Graphics;
			Rectangle r = e.Bounds;
			if(r.IsEmpty) return;
			if(info.ImageSize.IsEmpty) return;
			r = e.CalcRectangle(r);
			// The offsets of 2 and 1 place the image inside the padding added in
			// CalcObjectMinBounds.
			info.Images.Draw(g, r.X + 2, r.Y + 1, info.ImageIndex);
		}
	}
}
