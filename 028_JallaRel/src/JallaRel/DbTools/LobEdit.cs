/*
 * Grid cell editors for large-object values: LobEdit opens a modal dialog from its glyph button or
 * F2. BlobEdit and ClobEdit only choose which class info, and so which LOB data handler, backs the
 * editor. The handler is loaded with the current EditValue, shown in the dialog, and read back
 * only when the user confirms and the data reports a change.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils.Drawing;

namespace JallaRel.DbTools
{
	internal class LobEdit : ButtonEdit
	{
    public new RepositoryItemLobEdit Properties
    {
      get { return base.Properties as RepositoryItemLobEdit; }
    }

    public void ShowEditorForm()
    {
      ILobData lobData = ((LobEditorClassInfo) EditorClassInfo).LobData;
      lobData.Initialize(EditValue);

      LobEditorDialog form = new LobEditorDialog();
      // Cancel, or OK with unchanged data, leaves EditValue and IsModified as they were.
      if (form.ShowEditor(lobData) == DialogResult.OK)
      {
        if (lobData.Modified)
        {
          IsModified = true;

          EditValue = lobData.Value;
        }
      }
      form.Dispose();

      GC.Collect();
    }

    protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
    {
      base.OnClickButton(buttonInfo);
      if (buttonInfo.Button.Kind == ButtonPredefines.Glyph)
      {
        ShowEditorForm();
      }
    }
    
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.F2)
      {
        ShowEditorForm();
        // Handled is set before the base call runs, so base processing sees F2 as already handled.
        e.Handled = true;
      }

      base.OnKeyDown(e);
    }
  }

  internal class BlobEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get { return LobEditInfo.BlobInfo;  }
    }
  }

  internal class ClobEdit : LobEdit
  {
    protected override EditorClassInfo EditorClassInfo
    {
      get { return LobEditInfo.ClobInfo; }
    }
  }
}
