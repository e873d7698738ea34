/*
 * Paints a CLOB cell like its base LOB painter, but hides the icon when the item, cast to
 * EmptyValueChecker, finds the edit value empty.
 */
using System.Drawing;
using JallaRel.XBars;



using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
namespace JallaRel.DbTools
{
	public class ClobEditPainter : LobEditPainter
	{
		public ClobEditPainter(Image img) : base(img) {}

		protected override bool NeedDrawIcon(BaseEditViewInfo vi)
		{
			return base.NeedDrawIcon(vi) && !((EmptyValueChecker)vi.Item).HasEmptyString(vi.EditValue);
		}
	}
}
