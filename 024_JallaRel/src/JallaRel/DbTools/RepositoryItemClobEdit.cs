// 009 is referenced under an alias (see the csproj), so its DocumentUtils does not clash with 023's.
extern alias Part009;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;
using JallaRel.XData;

namespace JallaRel.DbTools
{
  internal class RepositoryItemClobEdit : Part009::JallaRel.DbTools.RepositoryItemLobEdit
  {
    /// <summary>
    /// This name ties the item to the ClobEdit editor registration.
    /// </summary>
    public override string EditorTypeName
    {
      get
      {
        return "ClobEdit";
      }
    }

    public override DevExpress.XtraEditors.Controls.TextEditStyles TextEditStyle
    {
      get
      {
        // Typing is locked only when the owning editor's current value counts as a long string for
        // LobEditInfo.IsLongString. With no owner, or a short value, the base style applies, so
        // the style can change as EditValue changes.
        if (OwnerEdit != null && LobEditInfo.IsLongString(OwnerEdit.EditValue))
          return DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        else
          return base.TextEditStyle;
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return LobEditInfo.ClobInfo;
      }
    }
  }
}
