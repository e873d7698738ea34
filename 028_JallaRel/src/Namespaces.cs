// Namespaces that files of this part import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.XBars { }
namespace JallaRel.XData { }
namespace JallaRel.XGrid { }
namespace JallaRel.XEditors { }
namespace JallaRel.XPrinting { }
namespace JallaRel.DbTools.Vs.Common { }
namespace JallaRel.DbTools.Designer { }
namespace JallaRel.DbTools.Collections { }
namespace JallaRel.DbTools.CustomForms { }
