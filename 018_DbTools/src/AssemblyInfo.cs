using System.Runtime.CompilerServices;

// The tests open the editors, which are internal.
[assembly: InternalsVisibleTo("Oracle.Tests")]
