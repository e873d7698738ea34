// The obfuscated namespace the part's files import with `using` without naming a type from it: it needs one type to exist.
namespace __a2f58edc52aa58eacca469e17 { internal static class NamespaceMarker { } }
