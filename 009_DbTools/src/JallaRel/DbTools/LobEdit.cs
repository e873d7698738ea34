using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Localization;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Summary description for LobEdit.
  /// </summary>
  internal class LobEdit : ButtonEdit
  {
    public RepositoryItemLobEdit Properties
    {
      get { return base.Properties as RepositoryItemLobEdit; }
    }

    public void ShowEditorForm()
    {
      // The editor class info decides whether the data is handled as binary or text.
      ILobData lobData = ((LobEditorClassInfo)EditorClassInfo).LobData;

      // The LOB data is reloaded from the current cell value on every open.
      lobData.Initialize(EditValue);
      LobEditorForm editForm = new LobEditorForm();
      if (editForm.ShowLob(lobData) == DialogResult.OK)
      {
        // EditValue is written back only when the dialog is confirmed and the data changed, so
        // Cancel or no change leaves the cell untouched.
        if (lobData.Modified)
        {
          IsModified = true;
          EditValue = lobData.Value;
        }
      }
      // Disposed whether or not the dialog was confirmed.
      editForm.Dispose();

      // LobEditorForm.ShowLob slows down the work of the GridView.
      // SqlDataReader also does not work properly after opening the LobEditorForm (after scrolling the editor it displays incorrect data).

      // These problems make the following behaviour: 
      //   1) select a cell with BLOB using any navigation keys (arrows, Page Up, Page Down, Ctrl+Home, Ctrl+End).
      //   2) scroll the grid to the left using the horizontal scrollbar or the mouse wheel.
      //   3) Error message:
      // "Message: Invalid attempt to read when no data is P:resent.
      //  Source:  System.Data.SqlClient
      //  StackTrace:
      //  at System.Data.SqlClient.SqlDataReader.SetTimeout(Int64 timeout)
      //  at System.Data.SqlClient.SqlDataReader.ReadColumn(Int32 i, Boolean setTimeout)
      //  at System.Data.SqlClient.SqlDataReader.GetInt32(Int32 i)
      //  at System.Data.SqlClient.SqlDataReader.System.Data.IDataRecord.GetInt32(Int32 i)"

      GC.Collect();
    }

    protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
    {
      base.OnClickButton(buttonInfo);
      
      // Only the ellipsis button opens the editor; other buttons keep base behaviour.
      if (buttonInfo.Button.Kind == ButtonPredefines.Ellipsis)
      {
        ShowEditorForm();
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.F2)
      {
        ShowEditorForm();
        // F2 opens the editor and marks the key handled before the base handler runs.
        e.Handled = true;
      }
      base.OnKeyDown(e);
    }
  }

  internal class BlobEdit : LobEdit
  {
    /// <summary>
    /// Each subclass supplies the editor class info that ShowEditorForm casts to
    /// LobEditorClassInfo.
    /// </summary>
    protected override EditorClassInfo EditorClassInfo
    {
      get { return LobEditInfo.BlobInfo; }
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
