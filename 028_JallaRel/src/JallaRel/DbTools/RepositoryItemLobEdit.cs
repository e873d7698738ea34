/*
 * Supplies default LOB data from its editor class info, cast to LobEditorClassInfo.
 */
using DevExpress.XtraEditors.Registrator;

namespace JallaRel.DbTools
{
  internal class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
  {
    public override object DefaultLobData	{ get { return ((LobEditorClassInfo) EditorClassInfo).LobData; } }
	}
}
