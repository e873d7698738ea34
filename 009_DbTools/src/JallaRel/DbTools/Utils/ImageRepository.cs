using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace JallaRel.DbTools.Utils {
	/// <summary>
	/// An image list filled from image strips (bitmaps of square images side by side) that
	/// assemblies embed. Image id = strip id * 100 + position in the strip (see ImageConsts); the
	/// list index of an id is handed out as its strip is added. Written from its callers: 009's
	/// ImageRepositoryFactory, 028's DocumentHostControl (the views' tab icons), the shell's (054)
	/// image strip loader and 023's Add New Item dialog (AddNewFileForm).
	/// </summary>
	public class ImageRepository : IImageRepository {
		private readonly ImageList imageList = new ImageList();
		private readonly Hashtable indexes = new Hashtable();

		public ImageRepository(Size imageSize) {
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = imageSize;
		}

		public ImageList Images {
			get { return imageList; }
		}

		public ImageList ImageList {
			get { return imageList; }
		}

		public Size ImageSize {
			get { return imageList.ImageSize; }
		}

		/// <summary>
		/// Adds the images of the strip resource of the assembly (a full or simple name); the
		/// transparent color is made transparent.
		/// </summary>
		public void AddImageStrip(string assemblyName, string resourceName, int stripId, Color transparentColor) {
			Assembly assembly = Assembly.Load(assemblyName);
			using (Bitmap strip = new Bitmap(assembly.GetManifestResourceStream(resourceName))) {
				int size = imageList.ImageSize.Width;
				for (int i = 0; i * size + size <= strip.Width; i++) {
					Bitmap image = strip.Clone(new Rectangle(i * size, 0, size, Math.Min(size, strip.Height)), strip.PixelFormat);
					image.MakeTransparent(transparentColor);
					indexes[stripId * 100 + i] = imageList.Images.Count;
					imageList.Images.Add(image);
				}
			}
		}

		public Image GetImage(int imageId) {
			int index = GetImageIndex(imageId);
			return index < 0 ? null : imageList.Images[index];
		}

		/// <summary>The list index of the id, or -1 when no strip holds it.</summary>
		public int GetImageIndex(int imageId) {
			object index = indexes[imageId];
			return index == null ? -1 : (int)index;
		}
	}
}
