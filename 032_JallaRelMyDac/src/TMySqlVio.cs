/*
 * Declares a nested metaclass for the abstract TMySqlVio that records TMySqlVio's type handle and
 * makes sure that type's static constructor has run.
 */
namespace JallaRel.MyDac
{

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
// Classes declaration
[TUnitNameAttribute(@"JallaRel.MyDac.MySqlVio")]
public abstract partial class TMySqlVio
{
  [ComVisible(false)]
  [CLSCompliant(false)]
  public partial class MetaTMySqlVio : __na21253d601aa31a4612b438b
  {
    /// <summary>
    /// Stores the handle of TMySqlVio itself, not of this nested class.
    /// </summary>
    public MetaTMySqlVio() {FInstanceTypeHandle = typeof(TMySqlVio).TypeHandle;}
    /// <summary>
    /// On first use, creates one shared instance, then runs TMySqlVio's static constructor.
    /// </summary>
    static MetaTMySqlVio() { kc=new TMySqlVio.MetaTMySqlVio(); RuntimeHelpers.RunClassConstructor(typeof(TMySqlVio).TypeHandle); }
    public virtual System.Object __n44d8890f883820620ec58307()
    {
      // Returns null here; the method is virtual, so subclasses may override it.
      return null;
    }
  }
}
} /* namespace JallaRel.MyDac */
