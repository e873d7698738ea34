/*
 * Repository item for the large-object editor. It exposes the editor class's LobData as the
 * default data, holds flags for whether empty and null values are allowed, and counts SQL nullable
 * values as null.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using System.Data.SqlTypes;
using JallaRel.DbTools;

internal class LobEditRepositoryItem : JallaRel.DbTools.RepositoryItemBaseLobEdit
{
  #region Fields

  /// <summary>
  /// Defaults: empty values are not allowed, while null values are allowed (see IsNullAllowed
  /// below).
  /// </summary>
  protected bool IsEmptyAllowed = false;

  #endregion
  #region Properties

  public override object DefaultLobData
  {
    get
    {
      return ( ( LobEditorClassInfo ) EditorClassInfo ).LobData;
    }
  }

  public bool GetIsEmptyAllowed()
  {
    return IsEmptyAllowed;
  }

  public void SetIsEmptyAllowed( bool value )
  {
    IsEmptyAllowed = value;
  }

  public bool GetIsNullAllowed()
  {
    return IsNullAllowed;
  }

  public void SetIsNullAllowed( bool value )
  {
    IsNullAllowed = value;
  }

  #endregion
  #region Methods

  /// <summary>
  /// Adds SQL null handling to the base test: for example, SqlBinary.Null is not a null reference
  /// but implements INullable with IsNull true, so it counts as null.
  /// </summary>
  protected override bool IsNullValue(object editValue)
  {
    INullable inull = editValue as INullable;
    return base.IsNullValue( editValue ) || ( inull != null && inull.IsNull );
  }

  #endregion
  #region Fields

  protected bool IsNullAllowed = true;
  #endregion
}
