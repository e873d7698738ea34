using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.Oracle;
using JallaRel.XUtils;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Base;
namespace JallaRel.DbTools.Wizards.Export
{
}
