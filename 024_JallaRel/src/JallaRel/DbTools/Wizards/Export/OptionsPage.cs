using System.Windows.Forms;
using JallaRel.XBars;
using JallaRel.XUtils;
using JallaRel.XUtils.Stats;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Base;
using JallaRel.XGrid;
namespace JallaRel.DbTools.Wizards.Export
{
}
