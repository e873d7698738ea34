/*
 * Defines LOB editor repository items. The editor class info owns a default LOB data object, and
 * the repository items read it through their EditorClassInfo.
 */
namespace JallaRel.DbTools
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using DevExpress.XtraEditors.Drawing;
  using DevExpress.XtraEditors.Registrator;

  internal class RepositoryItemLobEdit : RepositoryItemBaseLobEdit
  {
    public RepositoryItemLobEdit()
    {
    }

    public override object DefaultLobData
    {
      get
      {
        // The cast requires this item's editor class info to be a LobEditorClassInfo.
        return ((LobEditorClassInfo)this.EditorClassInfo).LobData;
      }
    }
  }

  public class LobEditorClassInfo : EditorClassInfo
  {
    ILobData lobData;
    public LobEditorClassInfo(string name, Type editorType, Type repositoryType
      , Type viewInfoType, BaseEditPainter painter, bool designTimeVisible,
      Image image)
      : base(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible, image)
    {
      // The Lob gets true only when the registered editor type is BlobEdit.
      this.lobData = new Lob(editorType == typeof(BlobEdit));
    }

    public ILobData LobData
    {
      get { return this.lobData; }
      set { this.lobData = value; }
    }
  }

  internal class RepositoryItemBlobEdit : RepositoryItemLobEdit
  {
    public RepositoryItemBlobEdit()
    {
      // The BLOB item hides the text editor part and takes its class info from
      // LobEditInfo.BlobInfo.
      TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
    }

    public override string EditorTypeName
    {
      get
      {
        return "BlobEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return LobEditInfo.BlobInfo;
      }
    }
  }
}
