/*
 * Specializes DADataAdapter: it refuses location on array, ADT and reference fields, reports wide
 * memo fields as String, and passes all other field handling to the base class. Loading the class
 * first runs the JallaRel.IbDac.Units.DataAdapter unit initializer.
 */
using System;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
  [TUnitName("JallaRel.IbDac.DataAdapter")]
  public partial class IBCDataAdapter : DADataAdapter
  {

    static IBCDataAdapter() {
      // Running that unit's class constructor here means the units it depends on are set up before
      // any adapter is built.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.DataAdapter).TypeHandle);
    }

    public IBCDataAdapter(Component AOwner) : base(AOwner) {
    }

    public IBCDataAdapter() {
    }

    #region IDataAdapter members

    protected override bool CanLocateField(TField Field) {
        // Array, ADT and reference fields return false without asking the base; every other type
        // falls through to base.CanLocateField.
        switch (Field.DataType) {
          case TFieldType.ftArray:
          case TFieldType.ftADT:
          case TFieldType.ftReference:
            return false;
        }
        return base.CanLocateField(Field);
    }
    
    protected override Type GetItemType(TField Field) {
        switch (Field.DataType) {
          // Wide memo fields map to String; every other type keeps the base mapping.
          case TFieldType.ftWideMemo:
            return typeof(String);
          default:
            return base.GetItemType(Field);
        }
    }
    
    protected override object GetItemValue(TField Field) {
        return base.GetItemValue(Field);
    }

    protected override void SetItemValue(TField Field, object Value) {
        base.SetItemValue(Field, Value);
    }

    [return: Variant()]
    protected override object ItemToVariant(TField Field, object Value) {
        return base.ItemToVariant(Field, Value);
    }
    #endregion

    /// <summary>
    /// Redeclared with new so the property carries Browsable(true); both accessors go straight to
    /// the base DataSet.
    /// </summary>
    [Browsable(true)]
    public new TDataSet DataSet
    {
      get
      {
        return base.DataSet;
      }
      set
      {
        base.DataSet = value;
      }
    }
  }
}
