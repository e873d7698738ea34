// Namespaces that files of 017 import but whose types, if any, they do not use.
namespace JallaRel.DbTools.UI { }
namespace JallaRel.DbTools.DbTypes.MySql { }
namespace JallaRel.XGrid { }
namespace JallaRel.XEditors { }
namespace JallaRel.XUtils { }
namespace JallaRel.XData { }
namespace JallaRel.DbTools.DbObjects.MySql.Security { }
namespace JallaRel.DbTools.Utils.MySql { }
namespace JallaRel.DbTools.Editors { }
namespace JallaRel.DbTools.Controls.Grids { }
namespace JallaRel.DbTools.Grid { }
namespace JallaRel.DbTools.Utils.Drawing { }
namespace JallaRel.DbTools.Controls.Dialogs { }
namespace JallaRel.DbTools.DbEditors { }
