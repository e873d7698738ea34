// Stand-in for the namespaces of the VelneNo library that the callers import without naming a type of them.
namespace VelneNo.Syntax.Controls { internal sealed class NamespaceMarker { } }
namespace VelneNo.Syntax.Sql { internal sealed class NamespaceMarker { } }
namespace VelneNo.Language { internal sealed class NamespaceMarker { } }
namespace VelneNo.LanguageService { internal sealed class NamespaceMarker { } }
namespace VelneNo.Text { internal sealed class NamespaceMarker { } }
namespace VelneNo.Web { internal sealed class NamespaceMarker { } }
