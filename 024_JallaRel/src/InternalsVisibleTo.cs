// The tests of this part reach its internal classes (the SQL history of the editor).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("OraclePackage.Tests")]
