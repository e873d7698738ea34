// Namespaces that files of this part import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Interfaces { }
