using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (the Oracle cell editors and their repository items): the editor registrations
	/// of the BFILE and XMLType cells, shown as text. (The BLOB, CLOB and binary editors derive from 028's LobEdit,
	/// which this part cannot see, and are not built.)
	/// </summary>
	internal static class OracleLobEditInfo
	{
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
