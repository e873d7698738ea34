/*
 * A button editor that opens a modal large-object editor on the ellipsis button or on F2. The
 * edited value is written back only when the dialog returns OK and the data reports a change.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using JallaRel.DbTools.Vs;

using JallaRel.DbTools;

internal class LobButtonEdit : DevExpress.XtraEditors.ButtonEdit
{
  #region Properties

  public LobEditRepositoryItem GetLobProperties()
  {
    return base.Properties as LobEditRepositoryItem;
  }

  #endregion
  #region Methods

  public void EditLobData()
  {
    // The data object comes from the repository item and is initialized with the current EditValue
    // before the dialog shows it.
    ILobData data = ( ILobData ) GetLobProperties().DefaultLobData;
    data.Initialize( EditValue );

    LobEditorDialog editor = new LobEditorDialog();
    if ( editor.ShowEditor( data ) == DialogResult.OK )
      if (data.Modified)
      {
        this.IsModified = true;
        this.EditValue = data.Value;
      }
    // The dialog is disposed whatever result it returned.
    editor.Dispose();
    GC.Collect();
  }

  #endregion

  #region Control events

  protected override void OnClickButton( DevExpress.XtraEditors.Drawing.EditorButtonObjectInfoArgs buttonInfo )
  {
    base.OnClickButton( buttonInfo );
    if ( buttonInfo.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis )
      EditLobData();
  }

  protected override void OnKeyDown( KeyEventArgs e )
  {
    // F2 is marked handled, but base.OnKeyDown still runs and receives the event with Handled set.
    if ( e.KeyCode == Keys.F2 )
    {
      EditLobData();
      e.Handled = true;
    }
    base.OnKeyDown( e );
  }

  #endregion

  #region Constructors/Destructors

  public LobButtonEdit()
            : base()
  {
  }

  #endregion
}
