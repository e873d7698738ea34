using System;

namespace JallaRel.Common.Vs
{
  /// <summary>
  /// The add-in as its Visual Studio event sinks see it: the host's services, and the first idle
  /// moment after the IDE has its DTE, when the add-in finishes starting.
  /// </summary>
  interface IVsPackageOwner : IServiceProvider
  {
    void OnIdle();
  }
}
