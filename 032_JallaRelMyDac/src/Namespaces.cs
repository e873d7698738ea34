// Namespaces the part's files import with `using` without naming a type from them (an obfuscated one, and the DAC core's
// Utils, which holds nothing they use): each needs one type to exist.
namespace __a2f58edc52aa58eacca469e17 { internal static class NamespaceMarker { } }
namespace JallaRel.Dac.Utils { internal static class NamespaceMarker { } }
