/*
 * Language service built on BaseLanguageService whose only addition is a fixed display name; the
 * Guid attribute gives the class its COM identity.
 */
using System;
using Microsoft.VisualStudio.Package;
using JallaRel.DbTools;
using JallaRel.DbTools.CommonRes;
namespace JallaRel.DbTools.Vs
{
  [System.Runtime.InteropServices.Guid("BB06776F-62A1-44a6-A969-F2C8E1B84207")]
  public class VsLanguageService : BaseLanguageService
  {
    public VsLanguageService(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp)
      : base(sp)
    {
    }

    public override string Name
    {
      get { return "SQL (JallaRel)"; }
    }
  }
}
