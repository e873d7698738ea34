/*
 * Repository item for OracleBinaryEdit. It inherits from RepositoryItemBlobEdit, whose constructor
 * disables the text editor, and overrides only the editor name and the class info,
 * OracleLobEditInfo.BinaryInfo.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemOracleBinaryEdit : RepositoryItemBlobEdit
  {
    public override string EditorTypeName
    {
      get
      {
        return "OracleBinaryEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BinaryInfo;
      }
    }
  }
}
