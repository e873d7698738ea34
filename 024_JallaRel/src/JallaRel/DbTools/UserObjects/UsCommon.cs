using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.XBars;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.Oracle;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.UserObjects
{
}
