/*
 * Paints DevExpress button and text editors that hold large-object values, and tells each editor
 * class which LOB data handler to use. LobEditPainter draws the normal content first. Then, only
 * when the value's display text is empty, it draws an icon centered in the editor bounds through
 * the shared DrawLobIcon. ReadOnlyLobEditPainter calls the same helper without that check.
 * DrawLobIcon converts pixel sizes to document units when painting for print output, and the three
 * class-info types differ only in the LobData object they install after the base constructor runs.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    public class LobEditPainter : ButtonEditPainter
    {
        protected Image image;

        public LobEditPainter(Image img)
        {
            image = img;
        }

        /// <summary>
        /// Virtual, so a subclass can change when the icon appears. By default it appears only when
        /// the item's text for the current value is empty per MiscUtils.IsEmpty, so a value with
        /// visible text is not covered.
        /// </summary>
        protected virtual bool NeedDrawIcon(BaseEditViewInfo vi)
        {
            return MiscUtils.IsEmpty(vi.Item.GetDisplayText(vi.EditValue));
        }

        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            // The base content is drawn first so the icon ends up on top of it.
            base.DrawContent(info);
            BaseEditViewInfo viewInfo = info.ViewInfo as BaseEditViewInfo;
            if (NeedDrawIcon(viewInfo))
                DrawLobIcon(image, info);
        }

        public static void DrawLobIcon(Image image, ControlGraphicsInfoArgs info)
        {
            BaseEditViewInfo viewInfo = info.ViewInfo as BaseEditViewInfo;
            // Draws nothing for a null or DBNull value, or when no image was supplied.
            if (viewInfo.EditValue != null && viewInfo.EditValue != DBNull.Value && image != null)
            {
                Rectangle bounds = viewInfo.Bounds;
                int width = image.Width;
                int height = image.Height;
                RectangleF rect;
                // For print output, both the editor bounds and the image size are converted from
                // pixels to document units, so the centering below works in one unit.
                if (info.Paint is XPrintPaint)
                {
                    rect = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    rect = GraphicsUnitConverter.PixelToDoc(rect);
                    // Adding 0.5 before the int cast rounds non-negative values to the nearest
                    // integer, e.g. 12.5 becomes 13 and 12.4 becomes 12.
                    bounds.X = (int)(rect.X + 0.5f);
                    bounds.Y = (int)(rect.Y + 0.5f);
                    bounds.Width = (int)(rect.Right - rect.Left + 0.5f);
                    bounds.Height = (int)(rect.Bottom - rect.Top + 0.5f);
                    // The rectangle is reused for the image size placed at the origin, so
                    // PixelToDoc converts only its width and height.
                    rect.Location = PointF.Empty;
                    rect.Size = new SizeF(width, height);
                    rect = GraphicsUnitConverter.PixelToDoc(rect);
                    width = (int)(rect.Width + 0.5f);
                    height = (int)(rect.Height + 0.5f);
                }
                // Centers the image: bounds at X 10 with width 100 and a 16-pixel image give x =
                // 10 + 42 = 52. An image wider than the bounds gives a negative offset and starts
                // left of them.
                int x = bounds.X + (bounds.Width - width) / 2;
                int y = bounds.Y + (bounds.Height - height) / 2;
                info.Graphics.DrawImageUnscaled(image, x, y);
            }
        }
    }

    public class OracleLobEditPainter : LobEditPainter
    {
        public OracleLobEditPainter(Image img)
            : base(img)
        {
        }
    }

    public class OracleBinaryEditorClassInfo : LobEditorClassInfo
    {
        public OracleBinaryEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
            : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
        {
            LobData = new global::BinaryLobData();
        }
    }

    public class OracleLobEditorClassInfo : LobEditorClassInfo
    {
        public OracleLobEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
            : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
        {
            // The ClobLobData flag is true only when the editor type is exactly ClobEditor2.
            LobData = new global::ClobLobData(editorType == typeof(global::ClobEditor2));
        }
    }

    public class OracleXmlEditorClassInfo : LobEditorClassInfo
    {
        public OracleXmlEditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
            : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
        {
            LobData = new global::XmlLobData();
        }
    }

    public class BlobEditViewInfo : ButtonEditViewInfo
    {
        public BlobEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        protected override string GetDisplayText()
        {
            // The text comes from the repository item formatting the current EditValue, the same
            // call that NeedDrawIcon tests for emptiness.
            return ((RepositoryItem)Item).GetDisplayText(EditValue);
        }
    }

    public class ReadOnlyLobEditPainter : TextEditPainter
    {
        private Image image;

        public ReadOnlyLobEditPainter(Image img)
        {
            image = img;
        }

        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            base.DrawContent(info);
            // There is no emptiness check here, so the icon is drawn over any text whenever the
            // value is non-null and an image exists.
            LobEditPainter.DrawLobIcon(image, info);
        }
    }
}
