using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (the Oracle cell editors and their repository items): the editor registrations
	/// of the BFILE and XMLType cells, shown as text; those of the BLOB, CLOB and binary (RAW) cells on 028's LobEdit,
	/// with its painter and the LOB images, made on first use (the images come from the shell's repository).
	/// </summary>
	internal static class OracleLobEditInfo
	{
		static EditorClassInfo binaryInfo, blobInfo, clobInfo;

		public static EditorClassInfo BinaryInfo
		{
			get { return binaryInfo ?? (binaryInfo = LobInfo("OracleBinaryEdit", typeof(OracleBinaryEdit),
				typeof(RepositoryItemOracleBinaryEdit), typeof(ClobEditViewInfo), 1014, true)); }
		}

		public static EditorClassInfo BlobInfo
		{
			get { return blobInfo ?? (blobInfo = LobInfo("OracleBlobEdit", typeof(OracleBlobEdit),
				typeof(RepositoryItemOracleBlobEdit), typeof(BlobEditViewInfo), 1014, true)); }
		}

		public static EditorClassInfo ClobInfo
		{
			get { return clobInfo ?? (clobInfo = LobInfo("OracleClobEdit", typeof(OracleClobEdit),
				typeof(RepositoryItemOracleClobEdit), typeof(ClobEditViewInfo), 1013, false)); }
		}

		static EditorClassInfo LobInfo(string name, System.Type editor, System.Type item, System.Type viewInfo, int imageIndex, bool binary)
		{
			System.Drawing.Image image = ServiceManager.ImageRepository.GetImage(imageIndex);
			LobEditorClassInfo info = new LobEditorClassInfo(name, editor, item, viewInfo, new LobEditPainter(image), false, image);
			info.LobData = new LobValue(binary);
			return info;
		}

		public static readonly EditorClassInfo BFileInfo = new EditorClassInfo("OracleBFileEdit", typeof(OracleBFileEdit),
			typeof(RepositoryItemOracleBFileEdit), typeof(TextEditViewInfo), new TextEditPainter(), false);

		public static readonly EditorClassInfo XmlInfo = new EditorClassInfo("OracleXmlEdit", typeof(OracleXmlEdit),
			typeof(RepositoryItemOracleXmlEdit), typeof(TextEditViewInfo), new TextEditPainter(), false);
	}

	/// <summary>Written from its callers: the registration of the SQL text cell editor (a memo of three lines).</summary>
	internal static class SqlEditInfo
	{
		public static readonly EditorClassInfo ClassInfo = new EditorClassInfo("SqlEdit", typeof(SqlEdit),
			typeof(RepositoryItemSqlEdit), typeof(MemoEditViewInfo), new MemoEditPainter(), false);
	}
}
