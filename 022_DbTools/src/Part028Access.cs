// ServicesRes (028's file, compiled here with its strings) is internal; the hosts' LOB viewer (028) and error list
// (009) read its texts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Vs")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Bds")]
