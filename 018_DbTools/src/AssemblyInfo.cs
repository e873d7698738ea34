using System.Runtime.CompilerServices;

// The tests open the editors, which are internal.
[assembly: InternalsVisibleTo("Oracle.Tests")]
[assembly: InternalsVisibleTo("OraclePackage.Tests")]
[assembly: InternalsVisibleTo("JallaRel.DbTools.Oracle")]
