// The Oracle package (024) builds its explorer nodes and wizards on this module's node bases and wizard types.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Oracle")]
