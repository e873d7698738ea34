/*
 * Memo view info for SQL text that reports its own row height through IHeightAdaptable. The line
 * count sets a cap, and with no scroll bar the measured text height is used when it is smaller.
 */
using System.Drawing;


using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors;
namespace JallaRel.DbTools
{
	public class SqlEditViewInfo : MemoEditViewInfo, IHeightAdaptable
	{
		public SqlEditViewInfo(RepositoryItem item) : base(item)
		{
		}

		// Need to recalc row height because of smaller font size.
		int IHeightAdaptable.CalcHeight(GraphicsCache cache, int width)
		{
			// Each line is font height plus 2, so FontHeight 13 and LinesCount 3 give a cap of 45;
			// a LinesCount of zero or less leaves a one-line cap of 15.
			int shortHeight = this.PaintAppearance.FontHeight + 2;
			if (this.Item.LinesCount > 0) {
				shortHeight *= this.Item.LinesCount;
			}
			if (this.Item.ShowScrollBar == ShowScrollBar.Never)
			{
				Size contentSize = base.CalcTextSizeCore(
					cache.Graphics, this.DisplayText, 
					this.ContentRect.Width);

				// Text measuring 20 high gives 22, which is under the 45 cap, so 22 is returned.
				int usedHeight = contentSize.Height + 2;
				return usedHeight < shortHeight ? usedHeight : shortHeight;
			}
			else
			{
				return shortHeight;
			}
		}
	}
}
