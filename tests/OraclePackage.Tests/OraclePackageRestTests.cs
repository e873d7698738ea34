using System;
using System.Collections;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JallaRel.Common.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.Oracle;
using Microsoft.Win32;
using Moq;
using Xunit;

namespace OraclePackage.Tests
{
    // The explorer's Oracle node factory: an object gets the node of its type, a dependency the node of the kind it
    // refers to, and a kind the factory does not know an unknown-object node.
    public class OraclePackageRestTests
    {
        [Fact]
        public void NodeFactoryPicksTheNodeOfTheObjectOrOfTheKindADependencyRefersTo()
        {
            MockServices();
            var support = new Mock<IDataConnectionSupport> { DefaultValue = DefaultValue.Mock }.Object;
            var factory = new OracleObjectNodeFactory(null);

            Assert.IsType<OracleSequenceNode>(factory.CreateNode(new OracleSequence("SEQ", "HR", support)));
            Assert.IsType<OracleSynonymNode>(factory.CreateNode(new OracleDependency("SYN", "HR", "Synonym", 1, support, null)));
            Assert.IsType<UnknownDbObjectNode>(factory.CreateNode(new OracleDependency("Q", "HR", "Queue", 2, support, null)));
        }

        // Every IDE service is a bare mock.
        internal static void MockServices()
        {
            foreach (var service in typeof(ServiceManager).GetProperties().Select(p => p.PropertyType).Where(t => t.IsInterface).Distinct())
            {
                ServiceManager.RemoveService(service);
                ServiceManager.AddService(service, ((Mock)System.Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
            }
        }
    }

    // The Oracle security manager's tree: an account that may not read the security dictionary (ORA-00942) gets
    // the readable "no privileges" error instead of the server's.
    public class OracleSecurityTreeTests
    {
        private class Tree : OracleSecurityHierarchy
        {
            public Tree(IDataConnectionSupport support) : base(support) { }
            public IList Children() { return CreateChildren(null, false, null); }
        }

        [Fact]
        public void TableOrViewDoesNotExistBecomesTheNoPrivilegesError()
        {
            OraclePackageRestTests.MockServices();
            Mock.Get(ServiceManager.Providers).Setup(p => p[It.IsAny<object>()]).Returns(new Mock<IDatabaseProvider>().Object);
            var support = new Mock<DataConnectionSupport>(Guid.Empty) { DefaultValue = DefaultValue.Mock };
            var ora942 = (OracleException)Activator.CreateInstance(typeof(OracleException), BindingFlags.NonPublic | BindingFlags.Instance,
                null, new object[] { 942, "ORA-00942: table or view does not exist" }, null);
            support.Setup(s => s.CreateIDbConnection()).Throws(ora942);

            var error = Assert.Throws<DbToolsException>(() => new Tree(support.Object).Children());

            Assert.Same(ora942, error.InnerException);
        }
    }

    // The older connection support's pool: a borrowed connection is not lent twice, a returned one is lent again,
    // and a closed pool refuses to start a transaction.
    public class MultiConnectionTests
    {
        [Fact]
        public void PoolLendsEachConnectionOnceUntilItIsReturned()
        {
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.CreateIDbConnection()).Returns(() => new SqlConnection());
            var pool = new MultiConnection(support.Object);

            var first = pool.AcquireConnection();
            Assert.NotSame(first, pool.AcquireConnection());
            pool.ReleaseConnection(first, false);
            Assert.Same(first, pool.AcquireConnection());
            Assert.Throws<InvalidOperationException>(() => pool.StartTransaction());
        }

        // A transaction taken on a pooled connection that was dropped opens it again; returning a connection borrowed
        // before the transaction frees that one, not the transaction's.
        [Fact]
        public void TransactionReopensADroppedConnectionAndReturnsFreeTheirOwnSlot()
        {
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.CreateIDbConnection()).Returns(() => new PooledConnection());
            var pool = new MultiConnection(support.Object);
            pool.OpenConnections();
            var before = pool.AcquireConnection();
            var dropped = pool.AcquireConnection();
            pool.ReleaseConnection(dropped, false);
            dropped.Close();

            pool.StartTransaction();
            var owner = pool.AcquireConnection();
            Assert.Same(dropped, owner);
            Assert.Equal(System.Data.ConnectionState.Open, owner.State);
            pool.ReleaseConnection(before, false);
            pool.ReleaseConnection(owner, false);
            pool.CommitTransaction();
            Assert.Same(before, pool.AcquireConnection());
        }

        // An error reported while the pool opens closes the connections it opened.
        [Fact]
        public void ConnectErrorClosesTheOpenedConnections()
        {
            var opened = new System.Collections.Generic.List<PooledConnection>();
            var support = new Mock<IDataConnectionSupport>();
            support.Setup(s => s.CreateIDbConnection()).Returns(() => { var c = new PooledConnection(); opened.Add(c); return c; });
            var pool = new MultiConnection(support.Object);
            pool.ConnectError = new ApplicationException("refused");

            Assert.Throws<ApplicationException>(() => pool.OpenConnections());
            Assert.Equal(System.Data.ConnectionState.Closed, opened.Single().State);
        }

        private class PooledConnection : System.Data.Common.DbConnection
        {
            private System.Data.ConnectionState state;
            public override string ConnectionString { get; set; }
            public override string Database { get { return ""; } }
            public override string DataSource { get { return ""; } }
            public override string ServerVersion { get { return ""; } }
            public override System.Data.ConnectionState State { get { return state; } }
            public override void ChangeDatabase(string databaseName) { }
            public override void Open() { SetState(System.Data.ConnectionState.Open); }
            public override void Close() { SetState(System.Data.ConnectionState.Closed); }
            protected override System.Data.Common.DbCommand CreateDbCommand() { throw new NotSupportedException(); }
            protected override System.Data.Common.DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel)
            {
                if (state != System.Data.ConnectionState.Open)
                    throw new InvalidOperationException("Connection is closed.");
                return new Mock<System.Data.Common.DbTransaction>().Object;
            }
            private void SetState(System.Data.ConnectionState value)
            {
                System.Data.ConnectionState old = state;
                state = value;
                if (old != value)
                    OnStateChange(new System.Data.StateChangeEventArgs(old, value));
            }
        }
    }

    // A dialog keeps its bounds in the registry: a saved position comes back, and one whose caption would lie off the
    // screen is moved to the screen's corner.
    public class FormStateTests
    {
        [Fact]
        public void FormBoundsComeBackAndAnOffScreenFormMovesToTheCorner()
        {
            const string key = @"Software\OraclePackage.Tests\FormState";
            try
            {
                using (var saved = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(10, 20, 300, 200) })
                using (var restored = new Form { StartPosition = FormStartPosition.Manual })
                {
                    DesignUtils.FormStateToRegistry(Registry.CurrentUser, key, saved);
                    DesignUtils.FormStateFromRegistry(Registry.CurrentUser, key, restored);
                    Assert.Equal(new Rectangle(10, 20, 300, 200), restored.Bounds);

                    saved.Location = new Point(Screen.PrimaryScreen.Bounds.Right + 100, 20);
                    DesignUtils.FormStateToRegistry(Registry.CurrentUser, key, saved);
                    DesignUtils.FormStateFromRegistry(Registry.CurrentUser, key, restored);
                    Assert.Equal(Point.Empty, restored.Location);
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\OraclePackage.Tests", false);
            }
        }
    }

    // The package's data object lists its formats through EnumFORMATETC: a call that asks for more formats than are
    // left still tells how many it filled in.
    public class EnumFormatEtcTests
    {
        [Fact]
        public void NextPastTheLastFormatTellsHowManyWereFetched()
        {
            var format = new Microsoft.VisualStudio.OLE.Interop.FORMATETC { cfFormat = 13 };
            var entries = new ArrayList { new Microsoft.VisualStudio.Package.DataCacheEntry(format, IntPtr.Zero, Microsoft.VisualStudio.OLE.Interop.DATADIR.DATADIR_GET) };
            Microsoft.VisualStudio.OLE.Interop.IEnumFORMATETC formats = new Microsoft.VisualStudio.Package.EnumFORMATETC(Microsoft.VisualStudio.OLE.Interop.DATADIR.DATADIR_GET, entries);
            var fetchedFormats = new Microsoft.VisualStudio.OLE.Interop.FORMATETC[2];
            var fetched = new uint[] { 99 };

            Assert.Equal(1, formats.Next(2, fetchedFormats, fetched)); // S_FALSE: fewer than asked for
            Assert.Equal(1u, fetched[0]);
            Assert.Equal(13, fetchedFormats[0].cfFormat);
        }
    }
}
