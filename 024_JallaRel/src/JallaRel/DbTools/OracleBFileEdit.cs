/*
 * A TextEdit rather than a LobEdit, so it has no LOB dialog; its class info is
 * OracleLobEditInfo.BFileInfo.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class OracleBFileEdit : DevExpress.XtraEditors.TextEdit
  {
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get
      {
        return OracleLobEditInfo.BFileInfo;
      }
    }
  }
}
