/*
 * Repository item for OracleXmlEdit. It inherits from RepositoryItemBlobEdit, whose constructor
 * disables the text editor, and overrides only the editor name and the class info,
 * OracleLobEditInfo.XmlInfo.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemOracleXmlEdit : RepositoryItemBlobEdit
  {
    public override string EditorTypeName
    {
      get
      {
        return "OracleXmlEdit";
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.XmlInfo;
      }
    }
  }
}
