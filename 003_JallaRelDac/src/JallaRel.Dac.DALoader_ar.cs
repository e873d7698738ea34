/*
 * Links a source dataset to the loader column index of each field.
 */
namespace JallaRel.Dac
{
  using Borland.Vcl;

  #region Structs
  internal struct ColumnMapping
  {
    #region Fields
    public TDataSet DataSet;
    public int[] ColNo;
    #endregion
  }
  #endregion
}
