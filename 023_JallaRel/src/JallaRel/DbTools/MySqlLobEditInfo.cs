/*
 * Describes the MySQL binary, BLOB and CLOB cell editors to DevExpress. A static constructor
 * builds one EditorClassInfo for each kind, pairing an editor name and editor type with a
 * repository item type, a view-info type, a painter and an icon from ImageRepository. Each
 * repository item class returns the same name as its EditorTypeName and points its EditorClassInfo
 * back at the matching static instance, so the name strings must stay identical on both sides. The
 * factory properties hand out a new repository item on every read.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using System.Drawing;

namespace JallaRel.DbTools
{
    // MySqlLobEditInfo (refer DevExpress.XtraEditors.Registrator.EditorClassRegistrator.RegisterDevExpressEditor)
    public class MySqlLobEditInfo
    {
        static MySqlBinaryEditorClassInfo binaryInfo;
        static MySqlLobEditorClassInfo    blobInfo;
        static MySqlLobEditorClassInfo    clobInfo;

        // Constructror
        static MySqlLobEditInfo()
        {
            // One image is shared by the binary and BLOB editors, both for their painters and
            // their icons; it is then reassigned before the CLOB editor is built.
            Image image;
            image = ServiceManager.ImageRepository.GetImage(1014);
            // The binary editor pairs ClobEditViewInfo with the generic LobEditPainter, while the
            // BLOB editor below uses BlobEditViewInfo with MySqlLobEditPainter.
            binaryInfo = new MySqlBinaryEditorClassInfo(
                "MySqlBinaryEdit", 
                typeof(MySqlBinaryEdit), 
                typeof(RepositoryItemMySqlBinaryEdit), 
                typeof(ClobEditViewInfo), 
                new LobEditPainter(image), 
                false, 
                image);

            blobInfo = new MySqlLobEditorClassInfo(
                "MySqlBlobEdit", 
                typeof(MySqlBlobEdit), 
                typeof(RepositoryItemMySqlBlobEdit), 
                typeof(BlobEditViewInfo), 
                new MySqlLobEditPainter(image), 
                false, 
                image);

            image = ServiceManager.ImageRepository.GetImage(1013);
            clobInfo = new MySqlLobEditorClassInfo(
                "MySqlClobEdit", 
                typeof(MySqlClobEdit), 
                typeof(RepositoryItemMySqlClobEdit), 
                typeof(ClobEditViewInfo), 
                new LobEditPainter(image),
                false, 
                image);
        }


        // Members
        public static EditorClassInfo BinaryInfo
        {
            get { return binaryInfo; }
        }

        public static EditorClassInfo BlobInfo
        {
            get { return blobInfo; }
        }

        public static EditorClassInfo ClobInfo
        {
            get { return clobInfo; }
        }


        // Functions
        internal static RepositoryItemMySqlBinaryEdit BinaryEditItem
        {
            // Not cached: each read constructs a separate repository item, so changes to one do
            // not reach others.
            get { return new RepositoryItemMySqlBinaryEdit(); }
        }

        internal static RepositoryItemMySqlBlobEdit BlobEditItem
        {
            get { return new RepositoryItemMySqlBlobEdit(); }
        }

        internal static RepositoryItemMySqlClobEdit ClobEditItem
        {
            get { return new RepositoryItemMySqlClobEdit(); }
        }
    }

    // RepositoryItemMySqlClobEdit
    internal class RepositoryItemMySqlClobEdit : RepositoryItemClobEdit
    {
        /// <summary>
        /// Must equal the "MySqlClobEdit" name passed when ClobInfo was built in the static
        /// constructor.
        /// </summary>
        public override string EditorTypeName
        {
            get { return "MySqlClobEdit"; }
        }

        protected override EditorClassInfo EditorClassInfo
        {
            get { return MySqlLobEditInfo.ClobInfo; }
        }

        /// <summary>
        /// Always reports HideTextEditor, so the editor's text box is hidden whatever style is
        /// assigned.
        /// </summary>
        public override TextEditStyles TextEditStyle
        {
            get { return TextEditStyles.HideTextEditor; }
        }
    }

    // RepositoryItemMySqlBinaryEdit
    internal class RepositoryItemMySqlBinaryEdit : RepositoryItemBlobEdit
    {
        /// <summary>
        /// Derives from the BLOB repository item but links to BinaryInfo, which was registered with
        /// ClobEditViewInfo.
        /// </summary>
        public override string EditorTypeName
        {
            get { return "MySqlBinaryEdit"; }
        }

        protected override EditorClassInfo EditorClassInfo
        {
            get { return MySqlLobEditInfo.BinaryInfo; }
        }
    }
}
