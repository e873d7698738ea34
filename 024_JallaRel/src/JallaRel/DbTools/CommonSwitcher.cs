using System.ComponentModel.Design;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Commands;
using JallaRel.DbTools.Base;
using JallaRel.XBars;

namespace JallaRel.DbTools
{
}
