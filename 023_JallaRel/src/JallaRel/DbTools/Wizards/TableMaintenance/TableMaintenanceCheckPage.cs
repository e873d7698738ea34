using System.Windows.Forms;

namespace JallaRel.DbTools.Wizards.TableMaintenance
{
    public partial class TableMaintenanceCheckPage 
    {
    }
}
