/*
 * Lays out and paints the filter panel of a grid: optional close and active-filter buttons, the
 * filter text, and an MRU drop-down button placed right after the text. CalcObjectBounds must run
 * before drawing. It fills in the bounds of each element in the info args, and DrawForeground
 * draws only the elements whose bounds are not empty. The panel frame is handed to a separate
 * panel painter, with UpdateInfo converting the args first. The skinned subclass swaps in a skin
 * element painter and skin element info and keeps the layout logic.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.Utils;
using DevExpress.Skins;
namespace DevExpress.XtraGrid.Drawing {
	public class GridFilterPanelPainter : StyleObjectPainter {
		private EditorButtonPainter closeButton, mruButton;
		private ObjectPainter panelPainter;
		public GridFilterPanelPainter(EditorButtonPainter buttonPainter, CheckObjectPainter activeButtonPainter) {
			this.closeButton = buttonPainter;
			// The close and MRU buttons share one button painter; they differ only through their
			// own info args.
			this.mruButton = buttonPainter;
			this.activeButton = activeButtonPainter;
			this.panelPainter = CreatePanelPainter();
		}
		protected virtual ObjectPainter CreatePanelPainter() {
			return new SimpleBorderPainter();
		}
		private const int Indent = 3;
		private const int MinButtonHeight = 12;
		public ObjectPainter PanelPainter { get { return panelPainter; } }
		public EditorButtonPainter CloseButton { get { return this.closeButton; } }
		public EditorButtonPainter MRUButton { get { return this.mruButton; } }
		private CheckObjectPainter activeButton;
		public CheckObjectPainter ActiveButton { get { return this.activeButton; } }
		public override Rectangle GetObjectClientRectangle(ObjectInfoArgs e) {
			// The client area comes from the panel painter, so the panel's borders reduce the
			// space left for the buttons and text.
			return PanelPainter.GetObjectClientRectangle(UpdateInfo(e));
		}
		public override Rectangle CalcObjectBounds(ObjectInfoArgs e) {
			GridFilterPanelInfoArgs info = e as GridFilterPanelInfoArgs;
			// Every element's bounds are cleared first, so an element that is now hidden, or that
			// no longer fits, is not drawn with bounds from an earlier layout.
			info.MRUButtonInfo.Bounds = info.TextBounds = info.ActiveButtonInfo.Bounds = info.CloseButtonInfo.Bounds = Rectangle.Empty;
			if(e.Bounds.IsEmpty) return e.Bounds;
			Rectangle clientRect = GetObjectClientRectangle(e), r;
			int x = clientRect.X + Indent;
			int max = MinButtonHeight;
			if(info.ShowCloseButton) {
				r = CalcObjectMinBounds(e.Graphics, CloseButton, info.CloseButtonInfo);
				max = Math.Max(max, r.Height);
				// Buttons are centered vertically: a 14 px button in a 20 px client area gets a Y
				// offset of 3.
				r.X = x; r.Y = clientRect.Y + (clientRect.Height - r.Height) / 2;
				info.CloseButtonInfo.Bounds = r;
				x = r.Right + Indent;
			}
			if(info.ShowActiveButton) {
				r = CalcObjectMinBounds(e.Graphics, ActiveButton, info.ActiveButtonInfo);
				max = Math.Max(max, r.Height);
				r.X = x; r.Y = clientRect.Y + (clientRect.Height - r.Height) / 2;
				info.ActiveButtonInfo.Bounds = r;
				x = r.Right + Indent;
				// A second pass lets the check painter lay out its own parts inside the bounds
				// just assigned.
				CalcObjectBounds(e.Graphics, ActiveButton, info.ActiveButtonInfo);
			}
			// The text and the MRU button are laid out only if the buttons left some horizontal
			// space.
			if(x < clientRect.Right) {
				AppearanceObject appearance = GetStyle(e);
				// The text is measured on one line without wrapping, and Indent is added to its
				// width.
				int size = (int)appearance.CalcTextSize(e.Graphics, appearance.GetStringFormat(TextOptions.DefaultOptionsNoWrapEx), info.DisplayText, 0).Width + Indent;
				r = new Rectangle(x, clientRect.Y, clientRect.Right - x - Indent, clientRect.Height);
				// The text rectangle covers the remaining width but is capped at the measured
				// size, so the MRU button follows right after the text.
				if(r.Width > size) r.Width = size;
				// Shrinks the text area by 1 px at the top and 1 px at the bottom.
				r.Inflate(0, - 1);
				info.TextBounds = r;
				if(info.AllowMRU) {
					Rectangle mruRectangle = CalcObjectMinBounds(e.Graphics, MRUButton, info.MRUButtonInfo);
					// The MRU button is stretched to the tallest button height, which is at least
					// MinButtonHeight.
					mruRectangle.Height = max = Math.Max(max, mruRectangle.Height);
					mruRectangle.Y = clientRect.Y + (clientRect.Height - mruRectangle.Height) / 2;
					mruRectangle.X = r.Right;
					// The MRU button is placed only if it ends before the client's right edge;
					// otherwise its bounds stay empty and it is not drawn.
					if(mruRectangle.Right < clientRect.Right) {
						info.MRUButtonInfo.Bounds = mruRectangle;
					}
				}
			}
			return PanelPainter.CalcObjectBounds(UpdateInfo(e));
		}
		public override Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e, Rectangle client) {
			return PanelPainter.CalcBoundsByClientRectangle(UpdateInfo(e), client);
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			GridFilterPanelInfoArgs info = e as GridFilterPanelInfoArgs;
			// Starts at MinButtonHeight. The close button's height then replaces it, and the MRU
			// and active buttons can only raise it.
			int height = MinButtonHeight;
			if(info.ShowCloseButton) {
				Rectangle r = CalcObjectMinBounds(info.Graphics, CloseButton, info.CloseButtonInfo);
				height = r.Height;
			}
			if(info.AllowMRU) height = Math.Max(height, CalcObjectMinBounds(info.Graphics, MRUButton, info.MRUButtonInfo).Height);
			if(info.ShowActiveButton) height = Math.Max(height, CalcObjectMinBounds(info.Graphics, ActiveButton, info.ActiveButtonInfo).Height);
			// Blank text is measured as "Wg", so an empty panel still gets the height of one line
			// of text; 4 px are added to the text height.
			height = Math.Max(Convert.ToInt32(GetStyle(e).CalcTextSize(e.Graphics, info.DisplayText.Trim() == "" ? "Wg" : info.DisplayText, 0).Height + 4), height);
			height += Indent;
			// The height is made odd: text 13 px high gives 17, adding Indent gives 20, and that
			// is raised to 21.
			if(height % 2 == 0) height++;
			// The client width is fixed at 100 px, and the panel painter adds its borders to get
			// the outer bounds.
			return CalcBoundsByClientRectangle(e, new Rectangle(0, 0, 100, height));
		}
		protected virtual ObjectInfoArgs UpdateInfo(ObjectInfoArgs e) {
			// The base painter passes the args on unchanged; an override can give the panel
			// painter a different args type.
			return e;
		}
		public virtual void DrawBackground(ObjectInfoArgs e) {
			PanelPainter.DrawObject(UpdateInfo(e));
			AppearanceObject appearance = GetStyle(e);
			// After the frame is drawn, the client area is filled with the panel's appearance.
			appearance.FillRectangle(e.Cache, GetObjectClientRectangle(e));
		}
		public override void DrawObject(ObjectInfoArgs e) {
			DrawBackground(e);
			DrawForeground(e);
		}
		public virtual void DrawForeground(ObjectInfoArgs e) {
			Rectangle r = GetObjectClientRectangle(e);
			AppearanceObject appearance = GetStyle(e);
			GridFilterPanelInfoArgs fInfo = e as GridFilterPanelInfoArgs;
			Font font;
			Rectangle bounds = fInfo.CloseButtonInfo.Bounds;
			if(!bounds.IsEmpty) {
				DevExpress.Utils.Drawing.ObjectPainter.DrawObject(e.Cache, CloseButton, fInfo.CloseButtonInfo);
			}
			bounds = fInfo.ActiveButtonInfo.Bounds;
			if(!bounds.IsEmpty) {
				// The check state is matched to the current filter state just before drawing.
				fInfo.ActiveButtonInfo.CheckState = fInfo.FilterActive ? CheckState.Checked : CheckState.Unchecked;
				DevExpress.Utils.Drawing.ObjectPainter.DrawObject(e.Cache, ActiveButton, fInfo.ActiveButtonInfo);
			}
			bounds = fInfo.TextBounds;
			if(!bounds.IsEmpty) {
				font = fInfo.Appearance.Font;
				// With MRU enabled, text in any state other than Normal is drawn underlined, using
				// a temporary font.
				if(fInfo.AllowMRU && fInfo.TextState != ObjectState.Normal) {
					font = new Font(font, FontStyle.Underline);
				}
				fInfo.Appearance.DrawString(fInfo.Cache, fInfo.DisplayText, fInfo.TextBounds, font, fInfo.Appearance.GetStringFormat(DevExpress.Utils.TextOptions.DefaultOptionsNoWrapEx));
				if(fInfo.AllowMRU && fInfo.TextState != ObjectState.Normal) {
					// Only the temporary underlined font is disposed; the appearance's own font is
					// left as it is.
					font.Dispose();
				}
			}
			if(!fInfo.MRUButtonInfo.Bounds.IsEmpty) {
				DevExpress.Utils.Drawing.ObjectPainter.DrawObject(e.Cache, MRUButton, fInfo.MRUButtonInfo);
			}
		}
	}
	public class SkinGridFilterPanelPainter : GridFilterPanelPainter {
		ISkinProvider provider;
		public SkinGridFilterPanelPainter(ISkinProvider provider) : base(new SkinEditorButtonPainter(provider), new SkinCheckObjectPainter(provider)) {
			this.provider = provider;
		}
		protected override ObjectPainter CreatePanelPainter() {
			return SkinElementPainter.Default;
		}
		protected override ObjectInfoArgs UpdateInfo(ObjectInfoArgs e) {
			// Replaces the args with the filter-panel skin element at the same bounds and with the
			// same cache, so the skin painter computes the client rectangle and borders.
			SkinElementInfo info = new SkinElementInfo(GridSkins.GetSkin(provider)[GridSkins.SkinGridFilterPanel], e.Bounds);
			info.Cache = e.Cache;
			return info;
		}
		public override void DrawBackground(ObjectInfoArgs e) {
			// Draws only the skin element; unlike the base painter, no appearance fill follows.
			DevExpress.Utils.Drawing.ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, UpdateInfo(e));
		}
	}
}
