/*
 * Extends the table-info base with a 64-bit maximum timestamp, stored in a field that is readable
 * and writable through a property hidden from designers.
 */
#pragma warning disable 1591

using System.ComponentModel;
using System.Runtime.CompilerServices;

using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
  [TUnitName("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBTableInfo : TCRTableInfo
  {
    protected internal long FMaxTimestamp;

    [Browsable(false)]
    public long MaxTimestamp
    {
      get { return FMaxTimestamp; }
      set { FMaxTimestamp = value; }
    }
    static TOLEDBTableInfo()
    {
      // Runs the OLEDBAccess unit's static constructor first, so its initialization has happened
      // before this type is used.
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.OLEDBAccess).TypeHandle);
    }
    public TOLEDBTableInfo(TCRTablesInfo Owner):base(Owner)
    {
    }
  }
}
