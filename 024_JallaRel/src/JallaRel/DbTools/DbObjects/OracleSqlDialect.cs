using JallaRel.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.CodeFormatting;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.QueryBuilder.Base;

namespace JallaRel.DbTools.DbObjects
{
}
