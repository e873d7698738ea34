/*
 * A LobEdit reporting LobEditInfo.ClobInfo, which also supplies the LobData that ShowEditorForm
 * edits.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class ClobEdit : LobEdit
  {
    protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
    {
      get
      {
        return LobEditInfo.ClobInfo;
      }
    }
  }
}
