using System.ComponentModel.Design;
using System.Windows.Forms;
using JallaRel.Oracle;
using JallaRel.XBars;
using JallaRel.XUtils;
using JallaRel.DbTools;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.XGrid;
using JallaRel.DbTools.Base;

namespace JallaRel.DbTools.Wizards.Export
{
}
