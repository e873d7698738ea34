// Stand-in assembly attributes: the design parts override the editors' protected (Delphi "protected" = C# protected
// internal) methods, so they are friends of this assembly (by folder name and by folder-derived assembly name).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("003_JallaRelDac")]
[assembly: InternalsVisibleTo("004_JallaRelDacDesign")]
[assembly: InternalsVisibleTo("005_JallaRelDacDsManager")]
[assembly: InternalsVisibleTo("031_JallaRelIbDacDesign")]
[assembly: InternalsVisibleTo("034_JallaRelMyDacDesign")]
[assembly: InternalsVisibleTo("040_JallaRelOdac")]
[assembly: InternalsVisibleTo("044_JallaRelSdac")]
[assembly: InternalsVisibleTo("045_JallaRel")]
[assembly: InternalsVisibleTo("048_JallaRelSecureBridgeDesign")]
[assembly: InternalsVisibleTo("JallaRelDac")]
[assembly: InternalsVisibleTo("JallaRelDacDesign")]
[assembly: InternalsVisibleTo("JallaRelDacDsManager")]
[assembly: InternalsVisibleTo("JallaRelIbDacDesign")]
[assembly: InternalsVisibleTo("JallaRelMyDacDesign")]
[assembly: InternalsVisibleTo("JallaRelOdac")]
[assembly: InternalsVisibleTo("JallaRelSdac")]
[assembly: InternalsVisibleTo("JallaRel")]
[assembly: InternalsVisibleTo("JallaRelSecureBridgeDesign")]
