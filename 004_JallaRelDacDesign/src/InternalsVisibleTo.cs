// The product design packages override the protected internal members of the DAC design classes as protected internal
// (their editors and frames derive from these), so they see this assembly's internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JallaRel.IbDac.Design")]
[assembly: InternalsVisibleTo("JallaRel.MyDac.Design")]
[assembly: InternalsVisibleTo("JallaRel.Sdac.Design")]
[assembly: InternalsVisibleTo("JallaRel.Odac.Design")]
