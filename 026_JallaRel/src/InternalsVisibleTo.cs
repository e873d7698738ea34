// The common tools (009) use the find helper and the editors' base with the documents they open.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("009_DbTools")]
