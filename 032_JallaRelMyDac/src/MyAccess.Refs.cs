// The shared class references of the MyAccess components, which their metaclasses set in their static constructors
// but no file declares.
namespace JallaRel.MyDac
{
  public partial class TCustomMyConnectionOptions { public new partial class ce { public static ce lg; } }
  public partial class TCustomMyConnection { public new partial class cf { public static cf lh; } }
  public partial class TMyCommand { public new partial class cg { public static cg li; } }
}
