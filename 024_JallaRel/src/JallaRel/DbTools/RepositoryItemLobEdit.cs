/*
 * Supplies the LobData of its editor class info as the default LOB data; that class info must be a
 * LobEditorClassInfo or the cast throws.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
  {
    public override object DefaultLobData
    {
      get
      {
        return ((LobEditorClassInfo)EditorClassInfo).LobData;
      }
    }
  }
}
