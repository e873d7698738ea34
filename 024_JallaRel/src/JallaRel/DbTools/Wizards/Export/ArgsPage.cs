using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.XBars;
namespace JallaRel.DbTools.Wizards.Export
{
}
