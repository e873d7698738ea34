using System.Runtime.CompilerServices;

// The tests start behind PgSqlConnection.Open's licence check (see tests/PostgreSql.Tests/Server.cs).
[assembly: InternalsVisibleTo("PostgreSql.Tests")]
// The design-time package (043) uses the provider's helpers.
[assembly: InternalsVisibleTo("JallaRel.PostgreSql.Design")]
