/*
 * Security manager for MySQL connections. Its new-object button creates users. User nodes get
 * security editors made by the provider's editor factory, cached per object type. Other nodes are
 * handled by DbSecurityManager. The current user is taken from the connection string, and that
 * user's host is looked up in mysql.user.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DevExpress.XtraBars;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security.MySql
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    internal class MySqlSecurityManager : DbSecurityManager
    {
        private IContainer? components;

        public MySqlSecurityManager()
        {
            InitializeComponent();

            btNewObject.Caption = SR.CreateNewUser;
            btNewObject.Hint = SR.CreateNewUser;
            btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1109);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override Guid Provider
        {
            get
            {
                // Identifies the provider by the GUID of the MySqlProviderModule singleton's type.
                return MySqlProviderModule.Instance.GetType().GUID;
            }
        }

        /// <summary>
        /// The first request for an object type creates the editor through the factory and wires
        /// its handlers. Later requests reuse the cached control from editors.
        /// </summary>
        protected override UserControl GetEditor(INode node)
        {
            if (node is MySqlUserNode)
            {
                string objectType = ((IDbObject)node.NodeObject).ObjectType;
                if (!editors.Contains(objectType))
                {
                    IDbObjectEditorFactory editorFactory = (IDbObjectEditorFactory)ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
                    editors.Add(objectType, editorFactory.CreateSecurityEditor(objectType, this));
                    SetEditorHandlers(objectType);
                }
                return (UserControl)editors[objectType];
            }
            else
            {
                return base.GetEditor(node);
            }
        }

        protected override void UpdateButtons()
        {
            base.UpdateButtons();
            // New users can be created only while a connection is attached.
            btNewObject.Enabled = ConnectionSupport != null;
        }

        /// <summary>
        /// Picks a host for the connection's user name, compared case-insensitively. Hosts are
        /// ranked '%' = 1, 'localhost' = 2 and any other = 3. Servers with ServerVersionNumber
        /// above 40021 get a grouped derived-table query; others get ordered rows. Only the first
        /// row is read, and if there is none the host stays empty.
        /// </summary>
        protected override DbUser GetDbUser()
        {
            string user = string.Empty;
            string host = string.Empty;
            user = new JallaRel.MySql.MySqlConnectionStringBuilder(ConnectionSupport.ConnectionString).UserId;
            string sql = ConnectionSupport.ServerVersionNumber > 40021 ?
                "SELECT host, MIN(host_type) FROM (SELECT user, host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type) AS hosts GROUP BY user"
                : "SELECT host, CASE host WHEN '%' THEN 1 WHEN 'localhost' THEN 2 ELSE 3 END AS host_type FROM mysql.user WHERE LOWER(user) = LOWER('{0}') ORDER BY host_type";
            // Backslashes are doubled before quotes are doubled, so the added quote escapes are
            // not altered. For example, O'Brien becomes O''Brien inside the literal.
            string escapedUser = user == null ? null : user.Replace("\\", "\\\\").Replace("'", "''");
            IDataReader reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format(sql, escapedUser));
            try
            {
                if (reader.Read())
                {
                    host = MySqlUserHelper.GetString(reader, 0, (bool)ConnectionSupport.GetProperty(ConfigRes.Unicode));
                }
            }
            finally
            {
                // The reader is closed even when reading the host fails.
                if (reader is not null)
                    reader.Close();
            }
            return new MySqlUser(user, host, ConnectionSupport);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ((ISupportInitialize)barManager).BeginInit();
            ((ISupportInitialize)pmNewObject).BeginInit();
            SuspendLayout();
            // 
            // btNewObject
            // 
            btNewObject.ButtonStyle = BarButtonStyle.Default;
            // 
            // MySqlSecurityManager
            // 
            ((ISupportInitialize)barManager).EndInit();
            ((ISupportInitialize)pmNewObject).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// The button always creates an object of type "User".
        /// </summary>
        protected override void btNewObject_ItemClick(object sender, ItemClickEventArgs e)
        {
            AddNewObject("User");
        }
    }
}
