// Members the pool classes' class references and callers name but no file declares: the shared class references
// their metaclasses set in their static constructors, and the I/O handler a pooled connection is opened through.
namespace JallaRel.MyDac
{
  public partial class TMyConnectionPoolManager { public new partial class cb { public static cb ld; } }
  public partial class TMyLocalConnectionPool { public new partial class cc { public static cc le; } }
  public partial class TMyConnectionParameters
  {
    public new partial class cd { public static cd lf; }
    public TMyIOHandler IOHandler;
  }
}
