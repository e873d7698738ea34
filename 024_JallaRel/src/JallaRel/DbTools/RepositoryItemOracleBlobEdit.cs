/*
 * Repository item for OracleBlobEdit. It inherits from RepositoryItemBlobEdit, whose constructor
 * disables the text editor, and overrides only the editor name and the class info,
 * OracleLobEditInfo.BlobInfo.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemOracleBlobEdit : RepositoryItemBlobEdit
  {
    public override string EditorTypeName
    {
      get
      {
        return "OracleBlobEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BlobInfo;
      }
    }
  }
}
