using JallaRel.DbTools;

namespace JallaRel.DbTools.Wizards
{
}
