/*
 * Holds the drawing state for a grid header cell and exposes it through an accessibility
 * interface, and provides a base grid painter that carries a grid elements painter. The explicit
 * interface members forward to protected virtual methods, so a subclass changes the accessible
 * name or default action by overriding those methods rather than the interface. The caption setter
 * never stores null, so text measuring and the accessible name can read it without a null check.
 */
using System.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing {
	public class HeaderObjectInfoArgs : StyleObjectInfoArgs, DevExpress.Accessibility.IAccessibleGridHeaderCell {
		#region IAccessibleGridHeaderCell
		/// <summary>
		/// Explicit implementation, reachable only through the interface; it returns the bounds
		/// inherited from the base info args.
		/// </summary>
		Rectangle DevExpress.Accessibility.IAccessibleGridHeaderCell.Bounds { get { return this.Bounds; } }
		string DevExpress.Accessibility.IAccessibleGridHeaderCell.GetDefaultAction() {
			return GetDefaultAccessibleAction();
		}
		void DevExpress.Accessibility.IAccessibleGridHeaderCell.DoDefaultAction() {
			DoDefaultAccessibleAction();
		}
		string DevExpress.Accessibility.IAccessibleGridHeaderCell.GetName() {
			return GetAccessibleName();
		}
		/// <summary>
		/// The reported state ignores whether the header is hot, pressed or selected; every header
		/// reports Default.
		/// </summary>
		System.Windows.Forms.AccessibleStates DevExpress.Accessibility.IAccessibleGridHeaderCell.GetState() {
			return System.Windows.Forms.AccessibleStates.Default;
		}
		/// <summary>
		/// The accessible name falls back to the caption, which the setter keeps non-null.
		/// </summary>
		protected virtual string GetAccessibleName() {
			return this.Caption;
		}
		protected virtual void DoDefaultAccessibleAction() {
		}
		/// <summary>
		/// Null means no default action, and DoDefaultAccessibleAction does nothing.
		/// </summary>
		protected virtual string GetDefaultAccessibleAction() {
			return null;
		}
		#endregion
		public HeaderObjectInfoArgs() {
			this.isTopMost = true;
			this.designTimeSelected = false;
			this.headerPosition = HeaderPositionKind.Center;
			this.innerElements = new DrawElementInfoCollection();
			this.caption = "";
			this.captionRect = Rectangle.Empty;
			this.topLeft = Point.Empty;
		}
		bool isTopMost, designTimeSelected;
		HeaderPositionKind headerPosition;
		DrawElementInfoCollection innerElements;
		string caption;
		Rectangle captionRect;
		Point topLeft;
		public bool IsTopMost { get { return isTopMost; } set { isTopMost = value; } }
		public virtual bool DesignTimeSelected { 
			get { return designTimeSelected; }
			set { designTimeSelected = value; }
		}
		public HeaderPositionKind HeaderPosition { 
			get { return headerPosition; }
			set { headerPosition = value; }
		}
		public DrawElementInfoCollection InnerElements { get { return innerElements; } }
		public virtual string Caption { 
			get { return caption; } 
			set { 
				// Null is turned into an empty string, so Caption never returns null.
				if(value == null) value = "";
				caption = value;
			}
		}
		public Rectangle CaptionRect { get { return captionRect; } set { captionRect = value; } }
		public Point TopLeft { get { return topLeft; } set { topLeft = value; } }
	}
}

namespace DevExpress.XtraGrid.Drawing {
	public class GridObjectPainter : DevExpress.Utils.Drawing.ObjectPainter  {
		/// <summary>
		/// Set only by the constructor and exposed read-only, so it stays the same for the
		/// painter's lifetime.
		/// </summary>
		private DevExpress.XtraGrid.Views.Grid.Drawing.GridElementsPainter elementsPainter;
		public GridObjectPainter(DevExpress.XtraGrid.Views.Grid.Drawing.GridElementsPainter elementsPainter) {
			this.elementsPainter = elementsPainter;
		}
		public DevExpress.XtraGrid.Views.Grid.Drawing.GridElementsPainter ElementsPainter { get { return this.elementsPainter; } }
	}
}
