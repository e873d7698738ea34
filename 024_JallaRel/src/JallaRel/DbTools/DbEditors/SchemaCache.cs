using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.DbEditors
{
}
