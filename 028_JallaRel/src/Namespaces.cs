// Namespaces that files of this part import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Interfaces { }
namespace JallaRel.XBars { }
namespace JallaRel.XData { }
namespace JallaRel.XGrid { }
namespace JallaRel.XEditors { }
namespace JallaRel.XPrinting { }
namespace JallaRel.XUtils.Debug { }
namespace JallaRel.DbTools.Vs.Common { }
namespace JallaRel.DbTools.Vs.CodeEditor { }
namespace JallaRel.DbTools.Vs.Shell { }
namespace JallaRel.DbTools.Tools { }
namespace JallaRel.DbTools.CodeCompletion { }
namespace JallaRel.DbTools.Designer { }
namespace JallaRel.DbTools.Collections { }
namespace JallaRel.DbTools.CustomForms { }
namespace JallaRel.Ide { }
