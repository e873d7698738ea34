using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using Xunit;
using static Shell.Tests.ExplorerTests;
namespace Shell.Tests
{
    public class ScratchNewTableA : ObjectDocumentTests
    {
        [Fact]
        public void ScratchNewTable()
        {
            IDataConnection connection = ServiceManager.Connections.Cast<IDataConnection>().Last();
            IHierarchy tree = ((INode)connection).GetNestedHierarchy();
            INode tables = Children(tree, null).Single(f => f.Text == "Tables");
            ArrayList items = new ArrayList();
            tables.GetContextMenuItems(items);
            foreach (MenuItem m in items) Console.WriteLine("DBG item [" + m.Text + "]");
            try { items.Cast<MenuItem>().First().PerformClick(); } catch (Exception e) { Console.WriteLine("DBG " + e); }
            foreach (IDocument d in ServiceManager.Documents) Console.WriteLine("DBG doc " + d.Name + " new=" + d.IsNew + " mod=" + d.Modified + " " + d.GetType());
            IDbObjectDocument document = ServiceManager.Documents.Cast<IDocument>().OfType<IDbObjectDocument>().Single();
            DbTable t = (DbTable)((DbObjectEditor)document.Views["Design"].Control).LocalObject;
            Console.WriteLine("DBG " + t.FullName + " " + t.GetType());
            var c = new JallaRel.DbTools.DbObjects.MySql.MySqlColumn("id", t); c.DataType = "INT"; t.Columns.Add(c);
            try { ((IPersistFileFormat)document).Save(null, 0, false); } catch (Exception e) { Console.WriteLine("DBG " + e); }
            Console.WriteLine("DBG after mod=" + document.Modified + " new=" + document.IsNew);
            connection.ConnectionSupport.ExecuteNonQuery("DROP TABLE IF EXISTS " + t.FullName);
        }
    }
}
