// Namespaces that files of 022 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.Data { }
namespace JallaRel.DbTools.Design { }
namespace JallaRel.DbTools.Provider { }
namespace JallaRel.DbTools.Tools { }
namespace JallaRel.DbTools.Impl.Forms.Debugging { }
namespace JallaRel.XUtils.Collections { }
namespace JallaRel.XEditors { }
namespace JallaRel.Vs { }
namespace Borland.Studio.ToolsAPI { }
