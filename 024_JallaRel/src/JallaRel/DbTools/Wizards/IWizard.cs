using JallaRel.DbTools;
using JallaRel.XBars;

namespace JallaRel.DbTools.Wizards
{
}
