// The instances of the MyClasses unit's class references (MyClasses.cs sets them in their static constructors).
namespace JallaRel.MyDac
{
  public partial class EMyError { public new partial class br { public static br kx; } }
  public partial class TMySQLConnection { public new partial class bs { public static bs ky; } }
  public partial class TMySQLCommand { public new partial class bv { public static bv kz; } }
  public partial class TMySQLRecordset { public new partial class bw { public static bw la; } }
  public partial class TMyTableInfo { public new partial class bx { public static bx lb; } }
  public partial class TMySQLFieldDesc { public new partial class bz { public static bz lc; } }
}

namespace JallaRel.MyDac
{
  // The record set asks its command's class for the table info class: MySQL commands describe their tables with
  // TMyTableInfo (backtick quoting), as the record set's own class reference says.
  public partial class TMySQLCommand
  {
    public new partial class bv
    {
      public override JallaRel.Dac.TCRTableInfo.TCRTableInfoClass GetTableInfoClass() => TMyTableInfo.bx.lb;
    }
  }
}
