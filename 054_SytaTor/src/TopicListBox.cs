/*
 * Start-page section that lists documentation topics read from an XML resource in the entry
 * assembly, shown as owner-drawn, variable-height list items. Each item shows a bold title above
 * wrapped detail text in a normal font; a title too wide for the list is shortened and followed by
 * SR.Points. Item heights come from MeasureItemSize, which OnMeasureItem and the WM_SIZE handler
 * in WndProc both use, so wrapping follows width changes. IndexFromPointCustom limits clicks to
 * the title area. Item and empty-area backgrounds are painted by Frame, which must be set before
 * painting.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.Common;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

internal sealed class TopicListBox : ActionListBox, IStartPageSection
{
	/// <summary>
	/// Win32 message ids: the resize notification and the list-box request to set one item's
	/// height, both used in WndProc.
	/// </summary>
	private const int WM_SIZE = 0x0005;
	private const int LB_SETITEMHEIGHT = 0x01A0;

	private IBackgroundPainter frame;
	/// <summary>
	/// Width of SR.Points in the bold font, measured once in the constructor and reserved wherever
	/// a title is shortened.
	/// </summary>
	private float pointsWidth = 0;
	private readonly Font boldFont = null;
	private readonly Font normalFont = null;
	private readonly SolidBrush boldBrush = null;
	private readonly SolidBrush normalBrush = null;

	public TopicListBox()
	{
		// Setup under constructor
		this.BackColor = System.Drawing.Color.White;
		this.BorderStyle = BorderStyle.None;
		// With OwnerDrawVariable, the list box asks OnMeasureItem for each item's height.
		this.DrawMode = DrawMode.OwnerDrawVariable;
		this.SetClickable(true);

		// Make resources
		this.boldFont = WinUtils.FontTahomaBold;
		this.normalFont = WinUtils.FontTahoma;

		this.boldBrush = new SolidBrush(System.Drawing.Color.FromArgb(82, 127, 189));
		this.normalBrush = new SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0));

		// set appearance
		this.Size = new System.Drawing.Size(250, 300);
		this.SetLinksEnabled(true);

		// calculate width of Points string
		using (Graphics g = this.CreateGraphics())
		{
			this.pointsWidth = g.MeasureString(SR.Points, this.boldFont).Width;
		}
	}

	public System.Drawing.Size MinimalSize
	{
		get
		{
			return new System.Drawing.Size(250, 300);
		}
	}

	public IBackgroundPainter Frame
	{
		get { return this.frame; }
		set { this.frame = value; }
	}

	/// <summary>
	/// Loads topics only while the list is empty; later calls keep the existing items.
	/// </summary>
	public void Fill()
	{
		if (this.Items.Count == 0)
			this.FillItems();
	}

	protected override void OnMeasureItem(MeasureItemEventArgs e)
	{
		// Skips measuring when there is no Graphics or the index is outside Items.
		if (e.Graphics != null && e.Index >= 0 && e.Index < this.Items.Count)
		{
			Size size = this.MeasureItemSize(e.Index, this.Width);

			e.ItemHeight = size.Height;
			e.ItemWidth = size.Width;
		}

		base.OnMeasureItem(e);
	}

	protected override void PaintItem(DrawItemEventArgs e, bool doNotDrawBackground)
	{
		Graphics g = e.Graphics;

		Rectangle rect = e.Bounds;

		// Repaints the item rectangle with the frame painter before text is drawn; Frame must not
		// be null here.
		this.frame.DrawBackground(this, g, rect, Point.Empty);
		
		ActionItem item = (ActionItem)this.Items[e.Index];

		// actual width of description
		int descriptionWidth = 
			this.Width - SystemInformation.VerticalScrollBarWidth;

		bool addPointsString;
		SizeF sizeF = 
			this.GetItemDescriptionSize(g, item.Text, descriptionWidth, out addPointsString); 
		SizeF detailsSize = g.MeasureString(item.Tag, this.normalFont, descriptionWidth);

		// description
		RectangleF rectF = new RectangleF();
		rectF.X = rect.Left;
		rectF.Y = rect.Top;
		rectF.Width = sizeF.Width;
		rectF.Height = sizeF.Height;

		g.DrawString(item.Text, this.boldFont, this.boldBrush, rectF);
		if (addPointsString)
		{
			// A shortened title gets the suffix drawn right after its reduced width.
			rectF.X = rectF.Right;
			rectF.Width = this.pointsWidth;
			g.DrawString(SR.Points, this.boldFont, this.boldBrush, rectF);
		}

		// details
		rectF.X = rect.Left;
		rectF.Y = rect.Top + sizeF.Height;
		rectF.Width = rect.Width;
		rectF.Height = detailsSize.Height;

		// The pixel offset mode is saved and restored around the details text, so other drawing on
		// this Graphics is unaffected.
		System.Drawing.Drawing2D.PixelOffsetMode pixelMode = g.PixelOffsetMode;
		g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

		g.DrawString(item.Tag, this.normalFont, this.normalBrush, rectF);

		g.PixelOffsetMode = pixelMode;

		// The focus rectangle spans from the item top to the bottom of the details, leaving out
		// the 10 pixels of spacing that MeasureItemSize adds.
		if (e.Index == this.SelectedIndex && this.Focused)
		{
			DrawItemEventArgs newArg = new DrawItemEventArgs(g, e.Font, new Rectangle(
				rect.Location, new Size(rect.Width, (int)rectF.Bottom - rect.Top)), 
				e.Index, e.State & ~DrawItemState.NoFocusRect, e.ForeColor, e.BackColor);
			
			newArg.DrawFocusRectangle();
		}
	}

	protected override void PaintBackground(Graphics g, Rectangle bounds)
	{
		this.frame.DrawBackground(this, g, bounds, Point.Empty);
	}

	/// <summary>
	/// Returns an item index only when the point lies over that item's title; a point right of the
	/// title width, or above or below the title, gives -1.
	/// </summary>
	protected override int IndexFromPointCustom(int x, int y)
	{
		// if there is item at this coordinates determine whether x 
		// value of the point is in description	 
		int indexFromPoint = this.IndexFromPoint(x, y);
		if (indexFromPoint >= 0)
		{
			Graphics g = this.CreateGraphics();

			try
			{
				bool addPointsString;
				// The UInt16.MaxValue limit measures the title at its full width instead of the
				// shortened one.
				SizeF descriptionSize = this.GetItemDescriptionSize(
					g, ((ActionItem)this.Items[indexFromPoint]).Text, 
					UInt16.MaxValue, out addPointsString);

				if (addPointsString)
					descriptionSize.Width += this.pointsWidth;

				if ((int)descriptionSize.Width < x)
					indexFromPoint = -1;
				else
				{
					int itemOffset = 0;
					// Sums the heights of visible items above the hit one to get its top, e.g.
					// TopIndex 2 and hit item 4 with heights 40 and 50 give a top of 90.
					for(int i = this.TopIndex; i < indexFromPoint; i++)
						itemOffset += this.GetItemHeight(i);

					if (y < itemOffset || y > itemOffset + (int) descriptionSize.Height)
						indexFromPoint = -1;
				}
			}
			finally
			{
				if (g != null)
				{
					g.Dispose();
				}
			}
		}

		return indexFromPoint;
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case WM_SIZE:
				// The low 16 bits of LParam hold the new client width; every item is re-measured
				// at that width before the base handler runs.
				int width = m.LParam.ToInt32() & 0x0000ffff;

				for (int n = 0; n < this.Items.Count; n++)
					UnsafeNativeMethods.SendMessage(this.Handle, LB_SETITEMHEIGHT, (uint)n, (uint)this.MeasureItemSize(n, width).Height);
				break;
		}

		base.WndProc(ref m);
	}
	
	protected override void OnSizeChanged(EventArgs e)
	{
		this.Invalidate();
		base.OnSizeChanged(e);
	}

	/// <summary>
	/// Measures the title unwrapped in the bold font. If it is wider than widthLimit, the width
	/// becomes widthLimit minus pointsWidth, e.g. 300 with limit 230 and suffix 12 gives diff 70
	/// and width 218, and 218+12 fits 230.
	/// </summary>
	private SizeF GetItemDescriptionSize(Graphics g, string description, int widthLimit, out bool addPoints)
	{
		addPoints = false;
		SizeF descriptionSize = g.MeasureString(description, this.boldFont);
		float diff = descriptionSize.Width - widthLimit;
		if (diff > 0)
		{
			descriptionSize.Width -= diff + this.pointsWidth; // because it's size in bold
			addPoints = true;
		}

		return descriptionSize;
	}

	private Size MeasureItemSize(int itemIndex, int width)
	{
		Size size = new Size();

		ActionItem item = (ActionItem)this.Items[itemIndex];

		Graphics g = this.CreateGraphics();
		try
		{
			// description size
			bool addPoints;
			SizeF descriptionSize = this.GetItemDescriptionSize(g, item.Text, width, out addPoints);
			if (addPoints)
				descriptionSize.Width += this.pointsWidth; // we need it for measurements

			// details size
			SizeF detailsSize = g.MeasureString(item.Tag, this.normalFont, width);

			// The height is the title plus the wrapped details plus 10 pixels of spacing; the
			// width is the wider of the two.
			size.Height = (int)(descriptionSize.Height + detailsSize.Height + 10);
			size.Width = (int)Math.Max(descriptionSize.Width, detailsSize.Width);

		}
		finally
		{
			if (g != null)
			{
				g.Dispose();
			}
		}

		return size;
	}

	/// <summary>
	/// Reads one Topic by a fixed sequence of Read calls, taking the value reached after each group
	/// as title, details and URL. It throws unless the node after them is an end element, so it
	/// depends on the exact node layout of the resource.
	/// </summary>
	private ActionItem CreateItemFromXml(XmlReader xmlReader)
	{
		// Move past Title attribute
		xmlReader.Read();
		xmlReader.Read();
		string title = xmlReader.Value;

		// Move past Index attribute
		xmlReader.Read();
		xmlReader.Read();
		xmlReader.Read();
		string details = xmlReader.Value;

		// Move past Link attribute
		xmlReader.Read();
		xmlReader.Read();
		xmlReader.Read();
		string url = xmlReader.Value;

		xmlReader.Read();
		if (xmlReader.NodeType != XmlNodeType.EndElement)
			throw new ArgumentException("EndElement expected but not found");

		return new ActionItem(title, details, url, -1);
	}

	private void FillItems()
	{
		// Try to load content file from resource
		string contentFile;
		contentFile = "DocumentationTopicsExpress.xml";

		Stream contentFileSteam = null;
		if (!String.IsNullOrEmpty(contentFile))
			contentFileSteam = Assembly.GetEntryAssembly().GetManifestResourceStream(contentFile);
		if (contentFileSteam == null)
		{
			// A missing resource yields one placeholder item instead of topics.
			Items.Add(new ActionItem("error", ServiceManager.Shell.ProductInfo.WebAddress, "No topics found.", -1));
			return;
		}

		// Read XML from file
		try
		{
			XmlTextReader XmlReader = new XmlTextReader(contentFileSteam);
			XmlReader.XmlResolver = null;
			// Whitespace nodes are dropped so they cannot shift the fixed Read sequence in
			// CreateItemFromXml.
			XmlReader.WhitespaceHandling = WhitespaceHandling.None;
			XmlReader.MoveToContent();

			if (XmlReader.Name != "DocumentationTopics")
				throw new ArgumentException("First Root element must be 'DocumentationTopics'");

			// Stops at the closing root tag or at any node not named Topic; each Topic is parsed,
			// then one more Read moves past its closing node.
			do
			{
				if (!XmlReader.Read())
					throw new ArgumentException("An element was expected but could not be read in");

				if ((XmlReader.NodeType == XmlNodeType.EndElement) && 
					(XmlReader.Name == "DocumentationTopics"))
					break;

				if (XmlReader.Name != "Topic")
					break;

				// parse the item
				this.Items.Add(CreateItemFromXml(XmlReader));

				XmlReader.Read();   // Element      
			}
			while (!XmlReader.EOF);
		}
		catch (Exception ex)
		{
            // Parse errors are only traced; items added before the error stay in the list.
            ServiceManager.TraceException(null, ex);
		}
		finally
		{
			if (contentFileSteam != null)
				contentFileSteam.Close();
		}
	}
}
