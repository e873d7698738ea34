// The common tools (009) use the find helper and the editors' base with the documents they open.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Bds")]
// The MySQL package's VS project (023) keeps its icon and overlay pairs as ImageData.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.MySql")]
// The Visual Studio package's connection service (028) orders the saved connections by number.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.Vs")]
// The shell (054) sets up the text editor's bars and commands (TextEditorUI) as it starts.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("054_SytaTor")]
