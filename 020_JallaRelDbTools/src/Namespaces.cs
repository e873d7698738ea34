// Namespaces that files of 020 import but whose types, if any, they do not use.
namespace JallaRel.Common.Core { }
