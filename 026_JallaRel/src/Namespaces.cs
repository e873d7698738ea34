// Namespaces that files of 026 import but whose types, if any, they do not use.
namespace JallaRel.Interfaces { internal sealed class NamespaceMarker { } }
