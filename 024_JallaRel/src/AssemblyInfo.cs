using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("JallaRel.DbTools.Oracle")]
[assembly: AssemblyDescription("Visual DbTools for Oracle")]
[assembly: AssemblyConfiguration("release")]
[assembly: AssemblyProduct("Visual DbTools")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: AssemblyVersion("2.60.176.0")]

[assembly: ComVisible(false)]
[assembly: AssemblyDelaySign(false)]
[assembly: NeutralResourcesLanguage("en-US")]
[assembly: InternalsVisibleTo("JallaRel.DbTools.Oracle.Install")]
