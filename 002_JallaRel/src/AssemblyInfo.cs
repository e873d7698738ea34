using System.Reflection;

[assembly: AssemblyVersion("2.80.0.2500")]
