// 009 is referenced under an alias (see the csproj), so its DocumentUtils does not clash with 023's.
extern alias Part009;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Binary content cannot be typed into the cell; it is edited only in the dialog.
  /// </summary>
  internal class RepositoryItemBlobEdit : Part009::JallaRel.DbTools.RepositoryItemLobEdit
  {
    public RepositoryItemBlobEdit()
    {
      // Typing into the cell is turned off, so binary values change only through the editor
      // dialog.
      TextEditStyle = TextEditStyles.DisableTextEditor;
    }

    public override string EditorTypeName
    {
      get
      {
        return "BlobEdit";
      }
    }

    /// <summary>
    /// Subclasses replace this to point the same editor at a different registration.
    /// </summary>
    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return LobEditInfo.BlobInfo;
      }
    }
  }
}
