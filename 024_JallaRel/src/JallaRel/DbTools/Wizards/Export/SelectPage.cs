using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.XBars;
using JallaRel.XGrid;
using JallaRel.XData;
using JallaRel.XUtils;
using JallaRel.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Base;
using JallaRel.DbTools.Base.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Export
{
}
