// The host tests drive the data view, which is internal; so do the shell's data-view commands (054).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Hosts.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("054_SytaTor")]
// The Oracle package's BLOB, CLOB and binary cell editors derive from the internal LobEdit.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Oracle")]
// The host example (VsParts.Tests) adds the MySQL provider to the package's provider list, as its registry entry does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VsParts.Tests")]
