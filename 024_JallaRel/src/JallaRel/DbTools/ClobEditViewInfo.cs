/*
 * Button-edit view info for CLOB values. The shown text comes straight from the repository item's
 * GetDisplayText, and HasLongText runs LobEditInfo.IsLongString on that same text, so the length
 * test matches what is displayed.
 */
using System;

using DevExpress.Utils;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Handler;
namespace JallaRel.DbTools
{
	public class ClobEditViewInfo : ButtonEditViewInfo
	{
		public ClobEditViewInfo(RepositoryItem item) : base(item) {}

		protected override String GetDisplayText()
		{
			return Item.GetDisplayText(this.EditValue);
		}

		public virtual bool HasLongText
		{
			get
			{
				return LobEditInfo.IsLongString(Item.GetDisplayText(this.EditValue));
			}
		}
	}
}
