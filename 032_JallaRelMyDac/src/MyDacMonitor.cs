/*
 * Sets up class-reference objects for the SQL monitor component, the custom dataset and the
 * dataset options type. The monitor's object adds two class-level answers. GetMonitor returns the
 * monitor held in MyDacMonitor.MyMonitor, and GetCaption returns a fixed caption. Each object is a
 * singleton built in its nested class's static constructor, which then forces the outer class's
 * static constructor. The factory methods build components from an owner component, or options
 * from the dataset that owns them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using __a2f58edc52aa58eacca469e17;

namespace JallaRel.MyDac
{
  [TUnitName ("JallaRel.MyDac.MyDacMonitor")]
  public partial class TCustomMySQLMonitor : JallaRel.Dac.TCustomDASQLMonitor 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class ch : JallaRel.Dac.TCustomDASQLMonitor.__n9dce901959942ea2cc607288 {static ch()
      {
        // Assigned before the outer static constructor is forced, so lj is already set while that
        // constructor runs.
        lj = new ch();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMySQLMonitor).TypeHandle);
      }
      protected override 
        JallaRel.Dac.TCustomDASQLMonitor GetMonitor()
      {
        JallaRel.Dac.TCustomDASQLMonitor result;
        // Reads the static field on each call rather than keeping a copy, so a later change to
        // MyMonitor is seen here.
        result = JallaRel.MyDac.Units.MyDacMonitor.MyMonitor;
        return result;
      }
      public ch() {

        FInstanceTypeHandle = typeof(TCustomMySQLMonitor).TypeHandle;
        FClassParent = JallaRel.Dac.TCustomDASQLMonitor.__n9dce901959942ea2cc607288.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
      {
        object result;
        result = new TCustomMySQLMonitor(AOwner);
        // AOwner goes unchanged to the TCustomMySQLMonitor constructor.
        return result;
      }
      public override 
        string GetCaption()
      {
        string result;
        // The same constant caption is returned for every call, because it is answered by the
        // class-reference object rather than by a monitor instance.
        result = "MyDAC";
        return result;
      }
    } // class TCustomMySQLMonitor.ch
  } // class TCustomMySQLMonitor
  [TUnitName ("JallaRel.MyDac.MyAccess")]
  public partial class TCustomMyDataSet : JallaRel.Dac.TCustomDADataSet 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class ci : JallaRel.Dac.TCustomDADataSet.__n4af6c788baceba2201b1ceba {static ci()
      {
        lk = new ci();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMyDataSet).TypeHandle);
      }
      public ci() {

        FInstanceTypeHandle = typeof(TCustomMyDataSet).TypeHandle;
        FClassParent = JallaRel.Dac.TCustomDADataSet.__n4af6c788baceba2201b1ceba.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
      {
        object result;
        // TCustomMyDataSet is not abstract, so unlike the abstract connection types this factory
        // returns a real object.
        result = new TCustomMyDataSet(Owner);
        return result;
      }
    } // class TCustomMyDataSet.ci
  } // class TCustomMyDataSet
  [TUnitName ("JallaRel.MyDac.MyAccess")]
  public partial class TMyDataSetOptions : JallaRel.Dac.TDADataSetOptions 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cj : JallaRel.Dac.TDADataSetOptions.__n89efcca105ee98282c5ff515 {static cj()
      {
        ll = new cj();
        RuntimeHelpers.RunClassConstructor(typeof(TMyDataSetOptions).TypeHandle);
      }
      public cj() {

        FInstanceTypeHandle = typeof(TMyDataSetOptions).TypeHandle;
        FClassParent = JallaRel.Dac.TDADataSetOptions.__n89efcca105ee98282c5ff515.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public virtual object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDADataSet Owner)
      {
        object result;
        // The owner here is a dataset rather than a general component, so each options object is
        // created for one specific dataset.
        result = new TMyDataSetOptions(Owner);
        return result;
      }
    } // class TMyDataSetOptions.cj
  } // class TMyDataSetOptions
  
} // namespace JallaRel.MyDac
