// ServicesRes (028's file, compiled here with its strings) is internal; 028's LOB viewer reads its texts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("028_JallaRel")]
