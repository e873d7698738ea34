// The host tests drive the data view, which is internal.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Hosts.Tests")]
