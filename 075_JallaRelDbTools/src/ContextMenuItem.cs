#region Using Directives
using System;
using System.Windows.Forms;

#endregion

namespace JallaRel.DbTools
{
	/// <summary>
	/// Derivation of Win Forms ContextMenuItem where the ImageList index can be set.
	/// </summary>
	public class ContextMenuItem : MenuItem
	{
		#region Members

		private bool beginGroup;
		/// <summary>
		/// A value of -1 means no image.
		/// </summary>
		private int imageIndex = -1;
		private System.Drawing.Image image;

		#endregion

		#region Construction

		public ContextMenuItem(
			string text, 
			int imageIndex,
			bool beginGroup,
			EventHandler onClick): base(text)
		{
			this.imageIndex = imageIndex;
			this.beginGroup = beginGroup;

			// A null handler is allowed, and no Click subscription is made for it.
			if (onClick != null)
				this.Click += onClick;
		}

		public ContextMenuItem(
			string text, 
			int imageIndex,
			EventHandler onClick): this (text, imageIndex, false, onClick)
		{
		}

		public ContextMenuItem(
			string text, 
			int imageIndex,
			bool beginGroup) : this (text, imageIndex, beginGroup, null)
		{
		}

		/// <summary>
		/// Without an index, the image index defaults to -1.
		/// </summary>
		public ContextMenuItem(
			string text, 
			EventHandler onClick): this (text, -1, onClick)
		{
		}

		public ContextMenuItem(
			string text) : this (text, null)
		{
		}

		public ContextMenuItem(
			string text, 
			bool beginGroup,
			EventHandler onClick): this (text, -1, beginGroup, onClick)
		{
		}

		/// <summary>
		/// With an image of the image repository instead of its index (the explorer nodes' menus).
		/// </summary>
		public ContextMenuItem(
			string text, 
			System.Drawing.Image image,
			bool beginGroup,
			EventHandler onClick): this (text, -1, beginGroup, onClick)
		{
			this.image = image;
		}

		public ContextMenuItem(
			string text, 
			System.Drawing.Image image,
			EventHandler onClick): this (text, image, false, onClick)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets bool to determine wether or not this item
		/// should be draw with a group separator line.
		/// </summary>
		public bool BeginGroup
		{
			get { return beginGroup; }
			set { beginGroup = value; }
		}

		/// <summary>
		/// Gets or sets the Index of the image for this item from the images win forms menu
		/// </summary>
		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; }
		}

		/// <summary>
		/// Gets or sets the image shown for this item when it has no image index.
		/// </summary>
		public System.Drawing.Image Image
		{
			get { return image; }
			set { image = value; }
		}

		#endregion
	}
}
