using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.XBars;
using JallaRel.XGrid;
using JallaRel.XEditors;
using JallaRel.XUtils;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    public partial class TableMaintenanceObjectPage
    {
    }
}
