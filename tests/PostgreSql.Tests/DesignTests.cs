using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using JallaRel.PostgreSql;
using JallaRel.PostgreSql.Design;
using Xunit;

namespace PostgreSql.Tests
{
    public class DesignTests
    {
        [Fact]
        public void CommandDesignerExecutesTheCommandOnTheDesignSurface()
        {
            // The surface holds a form, as a designer does; it is not disposed (Mono's designers stop there).
            DesignSurface surface = new DesignSurface();
            surface.BeginLoad(typeof(System.Windows.Forms.Form));
            using (PgSqlConnection connection = Server.Open())
            {
                Server.Run(connection, "drop table if exists ds_hits");
                Server.Run(connection, "create table ds_hits (id int)");
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                PgSqlCommand command = (PgSqlCommand)host.CreateComponent(typeof(PgSqlCommand));
                command.Connection = connection;
                command.CommandText = "insert into ds_hits values (1)";
                PgSqlCommandDesigner designer = Assert.IsType<PgSqlCommandDesigner>(host.GetDesigner(command));
                Assert.Equal(3, designer.Verbs.Count);
                designer.Verbs[2].Invoke();
                Assert.Equal(1L, new PgSqlCommand("select count(*) from ds_hits", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void CommandDesignerTakesAClearedCommandText()
        {
            DesignSurface surface = new DesignSurface();
            surface.BeginLoad(typeof(System.Windows.Forms.Form));
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            PgSqlCommand command = (PgSqlCommand)host.CreateComponent(typeof(PgSqlCommand));
            Assert.IsType<PgSqlCommandDesigner>(host.GetDesigner(command));
            PropertyDescriptor text = TypeDescriptor.GetProperties(command)["CommandText"];
            text.SetValue(command, "select 1");
            text.SetValue(command, null);
            Assert.Equal("", command.CommandText);
        }

        [Fact]
        public void ConnectionPickerListsTheConnectionsBesideTheComponent()
        {
            DesignSurface surface = new DesignSurface();
            surface.BeginLoad(typeof(System.Windows.Forms.Form));
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            host.CreateComponent(typeof(PgSqlConnection), "conn1");
            PgSqlCommand command = (PgSqlCommand)host.CreateComponent(typeof(PgSqlCommand));
            using (JallaRel.Common.Design.ConnectionPickerForm picker = new JallaRel.Common.Design.ConnectionPickerForm())
            {
                picker.Component = command;
                Assert.Equal(new object[] { "conn1" }, picker.lbxConnectionList.Items.Cast<object>().ToArray());
            }
        }
    }
}
