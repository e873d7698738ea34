// Namespaces that files of 016 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.XGrid { }
namespace JallaRel.XUtils { }
namespace JallaRel.XEditors { }
namespace JallaRel.XData { }
namespace JallaRel.XBars { }
namespace JallaRel.XGrid.Configuration { }
