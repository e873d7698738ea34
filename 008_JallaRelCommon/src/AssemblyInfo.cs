using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DataSetDesign.Tests")]
