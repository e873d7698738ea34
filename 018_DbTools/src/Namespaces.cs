// Namespaces that files of 018 import but whose types, if any, they do not use.
namespace JallaRel.Data { }
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.DbEditors { }
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.DbTools.ConnectionSupport { }
namespace JallaRel.DbTools.Oracle.OracleData { }
namespace JallaRel.XBars { }
namespace JallaRel.XEditors { }
namespace JallaRel.XGrid { }
namespace JallaRel.XUtils { }
namespace JallaRel.DbTools.Data.Oracle { }
