using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Wizards
{
}
