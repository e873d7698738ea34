// Namespaces that files of 019 and 027 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.DbTools.Props { }
namespace IdeAdapter { }
