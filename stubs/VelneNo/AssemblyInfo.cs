// Stand-in for the VelneNo library's assembly attributes: the text-editor part (026) overrides its
// protected internal members, as the library's own code beside it did.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("JallaRel.DbTools.TextEditor")]
