/*
 * Bundles an image with its position in an image list and an overlay index; since this is a
 * struct, setting a property on a copy leaves the stored original unchanged.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal struct ImageData
	{
		private Image image;
		private int imageListIndex;
		private int overlayIndex;

		public ImageData(Image image, int imageListIndex, int overlayIndex)
		{
			this.image = image;
			this.imageListIndex = imageListIndex;
			this.overlayIndex = overlayIndex;
		}

		public Image Image
		{
			get { return image; }
			set { image = value; }
		}

		public int ImageListIndex
		{
			get { return imageListIndex; }
			set { imageListIndex = value; }
		}

		public int OverlayIndex
		{
			get { return overlayIndex; }
			set { overlayIndex = value; }
		}
	}
}
