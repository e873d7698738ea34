// Namespaces that files of this part import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.XGrid { }
namespace JallaRel.XEditors { }
namespace JallaRel.XUtils { }
namespace JallaRel.XBars { }
namespace JallaRel.Data { }
