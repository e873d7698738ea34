/*
 * Defines BLOB and CLOB cell editors that differ by the editor class info they report. The CLOB
 * editor shows an empty box, not the base text, for values its provider counts as empty.
 */
using DevExpress.XtraEditors.Registrator;
using JallaRel.DbTools;

class BlobEditor : LobEditBase
{
  protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
  {
    get { return LobEditInfo.BlobInfo; }
  }
}

class ClobEditor : LobEditBase
{
  protected override DevExpress.XtraEditors.Registrator.EditorClassInfo EditorClassInfo
  {
    get { return LobEditInfo.ClobInfo; }
  }

  protected override void UpdateMaskBoxDisplayText()
  {
    if (((EmptyValueChecker)this.LobProvider).IsEmpty(EditValue))
    {
      MaskBox.SetEditValue(null, string.Empty, true);
    }
    else
    {
      base.UpdateMaskBoxDisplayText();
    }
  }
}
