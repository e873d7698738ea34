/*
 * Repository item for OracleBFileEdit. It inherits from RepositoryItemBlobEdit, whose constructor
 * disables the text editor, and overrides only the editor name and the class info,
 * OracleLobEditInfo.BFileInfo.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemOracleBFileEdit : RepositoryItemBlobEdit
  {
    public override string EditorTypeName
    {
      get
      {
        return "OracleBFileEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BFileInfo;
      }
    }
  }
}
