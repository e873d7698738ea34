// Namespaces that files of this part import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.DbTools.Localization { }
namespace JallaRel.XGrid { }
namespace JallaRel.XUtils { }
namespace JallaRel.DbTools.Vs { }
namespace JallaRel.XBars { }
namespace JallaRel.DbTools.Vs.Common { }
