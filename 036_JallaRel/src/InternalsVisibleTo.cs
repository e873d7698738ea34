// The tests of the query builder and the add-in pieces (tests/QueryBuilder.Tests) reach the internal classes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QueryBuilder.Tests")]
