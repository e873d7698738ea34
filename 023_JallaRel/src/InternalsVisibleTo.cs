// The Oracle package (024) builds its explorer nodes and wizards on this module's node bases and wizard types.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Oracle")]
// The tools' library (009, which references this module) builds its code templates on CodeTemplate and FolderItem.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Bds")]
// The shell tests drive the wizards (DdlWizard, the DDL generator) as the module creates them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Shell.Tests")]
// The Oracle package tests reach DesignUtils (linked here from 024) as the package uses it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("OraclePackage.Tests")]
