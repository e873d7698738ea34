using System.Runtime.CompilerServices;

// The Visual Studio host (028) builds on this assembly's services and controls; the tests drive them.
[assembly: InternalsVisibleTo("JallaRel.DbTools.Vs")]
[assembly: InternalsVisibleTo("Hosts.Tests")]
// The Oracle package (024) derives its LOB edit items from this assembly's.
[assembly: InternalsVisibleTo("JallaRel.DbTools.Oracle")]
