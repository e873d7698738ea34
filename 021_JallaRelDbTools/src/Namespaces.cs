// Namespaces that files of 021 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.DbTools.Common { }
namespace JallaRel.DbTools.Data.Oracle { }
