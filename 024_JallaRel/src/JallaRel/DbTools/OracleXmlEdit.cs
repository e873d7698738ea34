/*
 * A TextEdit rather than a LobEdit, so it has no LOB dialog; its class info is
 * OracleLobEditInfo.XmlInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class OracleXmlEdit : DevExpress.XtraEditors.TextEdit
  {
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.XmlInfo;
      }
    }
  }
}
