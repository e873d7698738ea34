using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.CodeFormatting;
using JallaRel.Oracle;
using JallaRel.XUtils;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.Wizards
{
}
