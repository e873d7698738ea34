using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{

    /// <summary>
    /// Defines the LOB edit extended view info, that is returned by the LOB edit repository items, 
    /// and provides the API for different LOB edits.
    /// </summary>
    public class BlobEditViewInfo : ButtonEditViewInfo
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="BlobEditViewInfo"/> class using the specified LOB edit repository item.
        /// </summary>
        /// <param name="item">
        /// The <see cref="BlobEditViewInfo"/> item that is the repository for the BlobEdit.
        /// </param>
        public BlobEditViewInfo( RepositoryItem item ) : base( item ) 
		{
        }

        #region RepositoryItem[...]

        /// <summary>
        /// Calculates display text with the help of the associated RepositoryItem.GetDisplayText method.
        /// </summary>
        /// <returns>
        /// The display text. 
        /// </returns>
        protected override string GetDisplayText() 
		{
            // Display text always comes from the repository item, so the BLOB and CLOB rules in
            // GetDisplayText decide what the cell shows.
            return ( (RepositoryItem)Item ).GetDisplayText( EditValue );
        }

        #endregion

    }

    /// <summary>
    /// Defines the CLOB edit extended view info, that is returned by the CLOB edit repository items, 
    /// and provides the API for different CLOB edits.
    /// </summary>
    public class ClobEditViewInfo : ButtonEditViewInfo 
	{

        /// <summary>
        /// Initializes a new instance of the <see cref="ClobEditViewInfo"/> class using the specified CLOB edit repository item.
        /// </summary>
        /// <param name="item">
        /// The repository item <see cref="ClobEditViewInfo"/> that is the repository for the CLOB edit.
        /// </param>
        public ClobEditViewInfo( RepositoryItem item ) : base( item ) 
		{
        }

        #region RepositoryItem[...]

        /// <summary>
        /// Calculates display text with the help of the associated RepositoryItem.GetDisplayText method.
        /// </summary>
        /// <returns>
        /// The display text. 
        /// </returns>
        protected override string GetDisplayText() 
		{
            return ( (RepositoryItem)Item ).GetDisplayText( EditValue );
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value that indicates whether the edit text is with long string. 
        /// </summary>
        /// <value>
        /// <b>true</b> if the edit display string length is longer than 4000, 
        /// <b>false</b> otherwise.
        /// </value>
        public virtual bool HasLongText 
		{
            get 
			{
                // This measures the display text, not the raw value; a CLOB item returns an empty
                // string for long text when nulls are allowed, and that empty string does not
                // count as long.
                return LobEditInfo.IsLongString( ( (RepositoryItem)Item ).GetDisplayText( EditValue ) );
            }
        }

        #endregion
    }

    /// <summary>
    /// Defines the LOB edit information that provides the API to support different LOB edits.
    /// </summary>
    public class LobEditInfo 	
    {
		public const int MinClobLength = 200;

		/// <summary>
		/// One shared instance is built on first use of the type and holds both editor
		/// registrations, so every BLOB or CLOB editor shares the same painter and image.
		/// </summary>
		private static LobEditInfo global = new LobEditInfo();

        /// <summary>Gets an value that specifies a BLOB edit editor class registration information.</summary>
        /// <value>
        /// EditorClassInfo related to the BlobEdit editor. 
        /// </value>
        public static EditorClassInfo BlobInfo 
		{
            get 
			{
                return LobEditInfo.global.blobInfo;
            }
        }

        /// <summary>Gets an value that specifies a CLOB edit editor class registration information.</summary>
        /// <value>
        /// EditorClassInfo related to the ClobEdit editor. 
        /// </value>
        public static EditorClassInfo ClobInfo 
		{
            get
			{
                return LobEditInfo.global.clobInfo;
            }
        }

		/// <summary>
		/// Determines whether the edit text is a long string. 
		/// </summary>
		/// <param name="editValue">The edit value to be checked.</param>
		/// <returns>
		/// <b>true</b> if the edit display string length is longer than 4000, 
		/// <b>false</b> otherwise.
		/// </returns>
		public static bool IsLongString(object editValue) 
		{
			string text = editValue as string;
			if (text == null) {
				return false;
			}
			// Any value that is not a string, including null and DBNull, is never treated as long.
			return LobEditInfo.IsLongString(text.Length);
		}

		/// <summary>
		/// Determines whether the edit text is a long string. 
		/// </summary>
		/// <param name="length">The edit value length to be checked.</param>
		/// <returns>
		/// <b>true</b> if the edit display string length is longer than 4000, 
		/// <b>false</b> otherwise.
		/// </returns>
		public static bool IsLongString(int length) 
		{
			// The limit is strict: 4000 characters is not long, 4001 is.
			return length > 4000;
		}

		#region Private member

		/// <summary>
		/// Each read of this property returns a new repository item and not a shared one.
		/// </summary>
		internal static BlobRepositoryItem BlobEditItem
		{
			get { return new BlobRepositoryItem();}
		}

		internal static ClobRepositoryItem ClobEditItem
		{
			get { return new ClobRepositoryItem();}
		}
		private EditorClassInfo blobInfo, clobInfo;

		private LobEditInfo() 
		{
            // The BLOB and CLOB editors get different images from the image repository. Each image
            // is handed both to the painter and to the class info.
            Image image = ServiceManager.ImageRepository.GetImage( 1014 );
			blobInfo = new LobEditorClassInfo( "BlobEdit",
				typeof( BlobEditor ), typeof( BlobRepositoryItem ),
				typeof( BlobEditViewInfo ), new LobEditPainter( image ), false, image );
            image = ServiceManager.ImageRepository.GetImage( 1013 );
			this.clobInfo = new LobEditorClassInfo( "ClobEdit",
				typeof( ClobEditor ), typeof( ClobRepositoryItem ),
				typeof( ClobEditViewInfo ), new ClobEditPainter( image ), false, image );
		}


		#endregion
    }

    /// <summary>
    /// Defines the lob edit painter that provides the API to draw the lob edits.
    /// </summary>
    public class LobEditPainter : ButtonEditPainter 
	{
        protected Image image;

        /// <summary>Initializes a new instance of the LobEditPainter class using the specified box image.</summary>
        /// <param name="img">
        /// An Image that specifies the Bitmap shown if a BLOB edit or a CLOB edit has no value.
        /// </param>
        public LobEditPainter( Image img ) 
		{
            this.image = img;
        }

        /// <summary>
        /// Determines whether the box image needs to be shown or not.
        /// </summary>
        /// <param name="vi">
        /// An Object that specifies editor info.
        /// </param>
        /// <returns>
        /// <b>true</b> if the box image needs to be shown, <b>false</b> if the box image doesn't need to be shown.
        /// </returns>
        protected virtual bool NeedDrawIcon( BaseEditViewInfo vi ) 
		{
            // The icon is drawn only when the display text is empty; DrawLobIcon then also
            // requires a value that is not null and not DBNull.
            return MiscUtils.IsEmpty( vi.Item.GetDisplayText( vi.EditValue ) );
        }

        /// <summary>
        /// This method is called by the base.DrawObject method of the core Painter class to draw the editor content.
        /// Your code can override this method to customize the drawing of the edit content in a visual edit control.
        /// </summary>
        /// <param name="info">
        /// A ControlGraphicsInfoArgs object that specifies the edit's State, AppearanceObject, bounds, etc.
        /// </param>
        protected override void DrawContent( ControlGraphicsInfoArgs info ) 
		{
           // Base content is drawn first, so the icon is painted over the text area and not hidden
           // by it.
           base.DrawContent( info );
           BaseEditViewInfo vi = info.ViewInfo as BaseEditViewInfo;
            if ( NeedDrawIcon( vi ) ) 
			{
                DrawLobIcon( image, info );
            }
        }

        #region Public static members

        /// <summary>
        /// This method is called to draw the box image (that specifies that the BLOB or CLOB edit value is NULL).
        /// </summary>
        /// <param name="image">
        /// The box <see cref="Image"/>.
        /// </param>
        /// <param name="info">
        /// A <see cref="ControlGraphicsInfoArgs"/> object that specifies the edit's State, AppearanceObject, bounds, etc.
        /// </param>
        public static void DrawLobIcon( Image image, ControlGraphicsInfoArgs info ) 
		{
            BaseEditViewInfo vi = info.ViewInfo as BaseEditViewInfo;
            // Null and DBNull values, or a missing image, draw nothing. In that case the cell
            // keeps whatever the base painter drew, such as NullText.
            if ( vi.EditValue != null && vi.EditValue != DBNull.Value && image != null ) 
			{
                Rectangle r = vi.Bounds;
                int width = image.Width;
                int height = image.Height;
                // When printing, both the cell bounds and the image size are converted from pixels
                // to document units. This keeps the centring right on the page.
                if ( info.Paint is XPrintPaint ) 
				{
                    RectangleF rf = new RectangleF( r.X, r.Y, r.Width, r.Height );
                    rf = GraphicsUnitConverter.PixelToDoc( rf );
                    // Adding 0.5 before the int cast rounds to nearest for positive values; for
                    // example, 12.6 gives 13 and 12.4 gives 12.
                    r.X = (int)( rf.X + 0.5f );
                    r.Y = (int)( rf.Y + 0.5f );
                    r.Width = (int)( rf.Right - rf.Left + 0.5f );
                    r.Height = (int)( rf.Bottom - rf.Top + 0.5f );

                    rf.Location = PointF.Empty;
                    rf.Size = new SizeF( width, height );
                    rf = GraphicsUnitConverter.PixelToDoc( rf );

                    width = (int)( rf.Width + 0.5f );
                    height = (int)( rf.Height + 0.5f );
                }
                // Centre the image in the cell, as in x = 10 + (40 - 16) / 2 = 22. If the image is
                // wider than the cell, the offset goes negative and the image spills past the left
                // edge.
                int x = r.X + ( r.Width - width ) / 2;
                int y = r.Y + ( r.Height - height ) / 2;

                info.Graphics.DrawImageUnscaled( image, x, y );
            }
        }
		

        #endregion
    }

    /// <summary>
    /// Defines the CLOB edit painter that does not draw the box image for empty strings.
    /// </summary>
    public class ClobEditPainter : LobEditPainter
    {
        /// <summary>Initializes a new instance of the ClobEditPainter class using the specified box image.</summary>
        /// <param name="img">
        /// An Image that specifies the Bitmap shown if a CLOB edit has no value.
        /// </param>
        public ClobEditPainter( Image img ) : base( img )
        {
        }

        /// <summary>
        /// Determines whether the box image needs to be shown or not.
        /// </summary>
        /// <param name="vi">
        /// An Object that specifies editor info.
        /// </param>
        /// <returns>
        /// <b>true</b> if the box image needs to be shown, <b>false</b> if the box image doesn't need to be shown.
        /// </returns>
        protected override bool NeedDrawIcon( BaseEditViewInfo vi )
        {
            // A CLOB holding an empty string also has empty display text, but it is not given the
            // icon.
            return base.NeedDrawIcon( vi ) && !( (ClobRepositoryItem)vi.Item ).HasEmptyString( vi.EditValue );
        }
    }

	/// <summary>
	/// Defines a LOB edit painter used to render the Blob Editor for Datagrid control rows 
	/// in the XtraGrid ReadOnly mode.
	/// </summary>
	public class ReadOnlyLobEditPainter : TextEditPainter 
	{
		private Image image;

		/// <summary>Initializes a new instance of the ReadOnlyLobEditPainter class.</summary>
		/// <param name="img">ReadOnly Lob editor image.</param>
		public ReadOnlyLobEditPainter(Image img) 
		{
			image = img;
		}

		/// <summary>
		/// This method is called by the base.DrawObject method of the BaseEditPainter class 
		/// to draw the editor content.
		/// Your code can override this method to customize the drawing of the edit content in a 
		/// visual edit control.
		/// </summary>
		/// <param name="info">
		/// A <see cref="ControlGraphicsInfoArgs"/> object that specifies the edit's State, 
		/// AppearanceObject, bounds, etc.
		/// </param>
		protected override void DrawContent(ControlGraphicsInfoArgs info) 
		{
			base.DrawContent(info);
			// In read-only mode the icon does not depend on empty display text; DrawLobIcon draws
			// it for any value that is not null.
			LobEditPainter.DrawLobIcon(image, info);
		}

	}

    /// <summary>
    /// Provides EditorClassInfo for LobEdit control with LobData property.
    /// </summary>
    public class LobEditorClassInfo : EditorClassInfo 
	{
		private ILobData lobData;

        /// <summary>Initializes an instance of the LobEditorClassInfo class using the specified editor type, data, 
        /// information about the edit’s painter and some other specifications.</summary>
        /// <param name="name">
        /// A String that specifies the name of the LOB edit editor.
        /// </param>
        /// <param name="editorType">
        /// A Type that specifies the type of the LOB edit editor.
        /// </param>
        /// <param name="repositoryType">
        /// A Type that specifies the type of the LOB edit repository item.
        /// </param>
        /// <param name="viewInfoType">
        /// A Type that specifies the type of the LOB edit view info object.
        /// </param>
        /// <param name="painter">
        /// A BaseEditPainter that specifies the painter of the LOB edit editor.
        /// </param>
        /// <param name="designTimeVisible">
        /// A Boolean value that specifies whether the LOB edit editor can be shown at design time or not. 
        /// </param>
        /// <param name="image">
        /// The LOB edit image.
        /// </param>
        public LobEditorClassInfo( string name, Type editorType, Type repositoryType,
                    Type viewInfoType, BaseEditPainter painter,
                    bool designTimeVisible, Image image )
			: base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image) 
		{
			// The LOB data manager is chosen by editor type: BlobEditor gets the binary form and
			// every other type gets the text form.
			this.lobData = new LobValue(editorType == typeof(BlobEditor));
        }

        /// <summary>
        /// Gets or sets an ILobData object that specifies the manager for the LOB edit data.
        /// </summary>
		public ILobData LobData 
		{
			get { return this.lobData; }
			set { this.lobData = value; }
		}
    }
}
