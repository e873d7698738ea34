namespace JallaRel.MyDac.Units
{
  /// <summary>Unit MyDacMonitor: the shared monitor, the first TCustomMySQLMonitor made. Written from its callers.</summary>
  public sealed class MyDacMonitor
  {
    public static TCustomMySQLMonitor MyMonitor;
  }
}
