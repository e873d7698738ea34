// Stand-in assembly attributes: the design parts override the editors' protected (Delphi "protected" = C# protected
// internal) methods, so they are friends of this assembly (by the AssemblyName of each part's project).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JallaRel.Dac")]
[assembly: InternalsVisibleTo("JallaRel.Dac.Design")]
[assembly: InternalsVisibleTo("JallaRel.Dac.DsManager")]
[assembly: InternalsVisibleTo("JallaRel.IbDac.Design")]
[assembly: InternalsVisibleTo("JallaRel.MyDac.Design")]
[assembly: InternalsVisibleTo("JallaRel.Odac.Design")]
[assembly: InternalsVisibleTo("JallaRel.Sdac")]
[assembly: InternalsVisibleTo("JallaRel.Sdac.Design")]
[assembly: InternalsVisibleTo("JallaRel.SecureBridge.Design")]
