// Namespaces that files of 011 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
