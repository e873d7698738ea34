using Borland.Vcl;

namespace JallaRel.MyDac.Units
{
  /// <summary>
  /// Unit MyConnectionPool: the shared pool manager of the MySQL connections, created on first use under a lock.
  /// Written from its callers (TMyConnectionPoolManager, TMyLocalConnectionPool).
  /// </summary>
  public sealed class MyConnectionPool
  {
    internal static TMyConnectionPoolManager ConnectionPoolManager;
    internal static TCriticalSection LockPoolManagerCreate = new TCriticalSection();
  }
}
