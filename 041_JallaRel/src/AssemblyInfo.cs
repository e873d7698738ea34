using System.Runtime.CompilerServices;

// The tests reach the lexer, the parser and the TNS packet classes, which are internal.
[assembly: InternalsVisibleTo("Oracle.Tests")]
