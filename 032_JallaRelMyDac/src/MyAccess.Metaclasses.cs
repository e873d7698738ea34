/*
 * Gives three connection and command component types a class-reference object each. Each object is
 * a nested class whose single instance is built in its static constructor. It records the outer
 * type's handle, links FClassParent to the object held for the base type, and answers
 * __n44d8890f883820620ec58307 by building an outer instance from an owner. The two abstract types
 * answer that method with null, while TMyCommand yields a new command. Each static constructor
 * stores its singleton before forcing the outer class's static constructor.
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
  [TUnitName ("JallaRel.MyDac.MyAccess")]
  public abstract partial class TCustomMyConnectionOptions : JallaRel.Dac.TDAConnectionOptions 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class ce : JallaRel.Dac.TDAConnectionOptions.__n6542bb9e5762b84dec936632 {static ce()
      {
        // Stored first, so the field is already set by the time the outer type's static
        // constructor is forced on the next line.
        lg = new ce();
        // RunClassConstructor runs TCustomMyConnectionOptions's static constructor if it has not
        // run yet and does nothing otherwise, so touching the nested class also sets up the outer
        // type.
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMyConnectionOptions).TypeHandle);
      }
      public ce() {

        FInstanceTypeHandle = typeof(TCustomMyConnectionOptions).TypeHandle;
        // Links to the object held for the base type TDAConnectionOptions, so following
        // FClassParent mirrors the outer class's inheritance.
        FClassParent = JallaRel.Dac.TDAConnectionOptions.__n6542bb9e5762b84dec936632.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public virtual object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDAConnection Owner)
      {
        object result;
        // The outer class is abstract, so no instance can be made: Owner is ignored and every
        // caller gets null.
        result = null;
        return result;
      }
    } // class TCustomMyConnectionOptions.ce
  } // class TCustomMyConnectionOptions
  [TUnitName ("JallaRel.MyDac.MyAccess")]
  public abstract partial class TCustomMyConnection : JallaRel.Dac.TCustomDAConnection 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cf : JallaRel.Dac.TCustomDAConnection.__nca2a4b6048112cb43c0bcb91 {static cf()
      {
        lh = new cf();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMyConnection).TypeHandle);
      }
      public cf() {

        FInstanceTypeHandle = typeof(TCustomMyConnection).TypeHandle;
        FClassParent = JallaRel.Dac.TCustomDAConnection.__nca2a4b6048112cb43c0bcb91.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
      {
        object result;
        // Also abstract, so the result is null for any Owner, including a valid one.
        result = null;
        return result;
      }
    } // class TCustomMyConnection.cf
  } // class TCustomMyConnection
  [TUnitName ("JallaRel.MyDac.MyAccess")]
  public partial class TMyCommand : JallaRel.Dac.TCustomDASQL 
  {
    [CLSCompliant(false), ComVisible(false)]
    public new partial class cg : JallaRel.Dac.TCustomDASQL.__n7ddd0d0dea864927315cdf14 {static cg()
      {
        li = new cg();
        RuntimeHelpers.RunClassConstructor(typeof(TMyCommand).TypeHandle);
      }
      public cg() {

        FInstanceTypeHandle = typeof(TMyCommand).TypeHandle;
        FClassParent = JallaRel.Dac.TCustomDASQL.__n7ddd0d0dea864927315cdf14.__nb235c1e93c71e7796b98d39c;
      } // constructor
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
      {
        object result;
        // Owner is forwarded unchanged to the TMyCommand constructor; unlike the two entries
        // above, this returns a live object.
        result = new TMyCommand(Owner);
        return result;
      }
    } // class TMyCommand.cg
  } // class TMyCommand
  
} // namespace JallaRel.MyDac
