using Microsoft.Win32;

namespace JallaRel.Common.Design
{
  internal enum VsVersion
  {
    /// <summary>
    /// Ordered by release, so later versions compare greater.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Visual Studio .NET 2002
    /// </summary>
    Vs2002 = 1,
    /// <summary>
    /// Visual Studio .NET 2003
    /// </summary>
    Vs2003 = 2,
    /// <summary>
    /// Visual Studio 2005
    /// </summary>
    Vs2005 = 3,
    /// <summary>
    /// Visual Studio 2008
    /// </summary>
    Vs2008 = 4,
  }
  internal enum IdeType
  {
    /// <summary>
    /// Unknown is zero, so a default value means the IDE was not detected.
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Borland Delphi or C++ Builder
    /// </summary>
    Bds = 1,
    /// <summary>
    /// MS Visual Studio
    /// </summary>
    VisualStudio = 2
  }
}
