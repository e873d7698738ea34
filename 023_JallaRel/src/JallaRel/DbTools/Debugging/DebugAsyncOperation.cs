/*
 * Runs a caller-supplied debug delegate as the work of an AsyncOperation. Start stores the
 * delegate and then starts the base operation, whose DoWork calls it and does nothing when it is
 * null.
 */
using System.Net.Sockets;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging
{
  /// <summary>
  /// An async operation that runs a debug operation delegate.
  /// </summary>
  internal class DebugAsyncOperation : AsyncOperation
  {
    private DebugOperationDelegate operation;

    public DebugAsyncOperation() : base(null)
    {
    }

    public void Start(DebugOperationDelegate operation)
    {
      this.operation = operation;
      Start();
    }

    protected override void DoWork()
    {
      if (operation != null)
        operation();
    }
  }
}
