using JallaRel.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Commands;
using JallaRel.XUtils;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.Wizards
{
}
