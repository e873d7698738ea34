/*
 * A button editor that opens a modal LobEditorForm for its value, from the ellipsis button or F2.
 * The LobData comes from the EditorClassInfo a subclass supplies and is initialized from
 * EditValue. It is written back only when the dialog returns OK and reports a modification.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using JallaRel.XData;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
  internal class LobEdit : DevExpress.XtraEditors.ButtonEdit
  {
    /// <summary>
    /// Gets a <see cref="RepositoryItem"/> that represents properties of a LobEdit.
    /// </summary>
    public new RepositoryItemLobEdit Properties
    {
      get
      {
        // Returns null when the repository item is not a RepositoryItemLobEdit.
        return base.Properties as RepositoryItemLobEdit;
      }
    }

    public void ShowEditorForm()
    {
      // EditorClassInfo must be a LobEditorClassInfo, otherwise this cast throws.
      ILobData lobData = ((LobEditorClassInfo)EditorClassInfo).LobData;
      lobData.Initialize(this.EditValue);    
      LobEditorForm form = new LobEditorForm();
      if(form.ShowLob(lobData) == DialogResult.OK && lobData.Modified)
      {
        IsModified = true;
        this.EditValue = lobData.Value;
      }
      form.Dispose();
      GC.Collect();
    }



    protected override void OnClickButton(DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo)
    {
      base.OnClickButton(buttonInfo);

      if (buttonInfo.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
        ShowEditorForm();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if(e.KeyCode == Keys.F2)
      {
        ShowEditorForm();
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }

  }
}
