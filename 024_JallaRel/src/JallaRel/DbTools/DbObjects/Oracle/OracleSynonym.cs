/*
 * Represents an Oracle synonym as a tree node. One catalogue row is read into the target owner,
 * target name, database link and status, and GetDdl rebuilds a CREATE SYNONYM statement from those
 * values; GetScript returns that same text. Whether the synonym is public is derived from the
 * owner being PUBLIC. That flag decides both how the name is written in the DDL and which DROP
 * statement OnDelete issues. The setters that turn null into an empty string let the DDL test the
 * link safely against "".
 */
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Oracle;
using System;
using System.ComponentModel;
using System.Data;
using System.Text;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    internal class OracleSynonym : DbObject
    {
        private string objectName;
        private string objectOwner;
        private string dbLink;
        private string status;
        private DateTime created;
        private DateTime modified;
        private bool isPublic;

        public OracleSynonym(string name, string owner, IDataConnectionSupport conn) : base(name, owner, conn)
        {
            this.objectName = "";
            this.objectOwner = "";
            this.dbLink = "";
            this.status = "VALID";
            this.duq = "Synonym";
            this.dux = UiStrings.ei();
            this.duv = 0x11;
            this.duy = true;
        }

        public OracleSynonym(IDataReader reader, IDataConnectionSupport conn) : this("", "", conn)
        {
            this.LoadFromReader(reader);
        }

        /// <summary>
        /// ReadOnly(true) makes property-grid editors show these values without letting the user
        /// edit them.
        /// </summary>
        [ReadOnly(true)]
        public DateTime Created
        {
            get
            {
                return this.created;
            }
            set
            {
                this.created = value;
            }
        }

        [ReadOnly(true)]
        public string DbLink
        {
            get
            {
                return this.dbLink;
            }
            set
            {
                // Null is stored as an empty string, which GetDdl relies on when it compares the
                // link with "".
                if (value == null)
                {
                    this.dbLink = "";
                }
                else
                {
                    this.dbLink = value;
                }
            }
        }

        [ReadOnly(true)]
        public DateTime Modified
        {
            get
            {
                // Equal timestamps are reported as DateTime.MinValue, so an unchanged synonym
                // shows no modification time.
                if (DateTime.Compare(this.modified, this.created) == 0)
                {
                    return DateTime.MinValue;
                }
                return this.modified;
            }
            set
            {
                this.modified = value;
            }
        }

        public override string Path
        {
            get
            {
                // Joins the connection node's text, the owner and a UI string with backslashes to
                // place the node in the tree.
                return string.Format("{0}\\{1}\\{2}", ((INode) ServiceManager.Connections.GetConnection(base.ConnectionSupport)).Text, this.Owner, UiStrings.j());
            }
        }

        [ReadOnly(true)]
        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        [ReadOnly(true)]
        public string ObjectName
        {
            get
            {
                return this.objectName;
            }
            set
            {
                this.objectName = value;
            }
        }

        [ReadOnly(true)]
        public string ObjectOwner
        {
            get
            {
                return this.objectOwner;
            }
            set
            {
                // Null becomes an empty string here as well, so the FOR clause always has text to
                // quote.
                if (value == null)
                {
                    this.objectOwner = "";
                }
                else
                {
                    this.objectOwner = value;
                }
            }
        }

        /// <summary>
        /// Hidden from property grids; LoadFromReader derives the value from the owner.
        /// </summary>
        [Browsable(false)]
        public bool Public
        {
            get
            {
                return this.isPublic;
            }
            set
            {
                this.isPublic = value;
            }
        }

        public override object Clone()
        {
            // Builds the copy from name, owner and connection, then copies the remaining fields
            // with CopyTo2.
            OracleSynonym instance = new OracleSynonym(this.Name, this.Owner, base.ConnectionSupport);
            this.CopyTo2(instance);
            return instance;
        }

        public override void CopyTo2(DbObject target)
        {
            base.CopyTo2(target);
            // The cast throws InvalidCastException if the target is not an OracleSynonym.
            OracleSynonym synonym = (OracleSynonym) target;
            synonym.created = this.created;
            synonym.dbLink = this.dbLink;
            synonym.modified = this.modified;
            synonym.objectName = this.objectName;
            synonym.objectOwner = this.objectOwner;
            synonym.status = this.status;
            synonym.Public = this.Public;
        }

        public override ChildFactory CreateScriptPage()
        {
            return new abq();
        }

        public override void Describe()
        {
        }

        /// <summary>
        /// Returns true when sys.all_objects holds at least one SYNONYM for this owner whose
        /// lower-cased name matches. Single quotes are doubled, and a null owner becomes an empty
        /// string.
        /// </summary>
        public override bool CanCreate()
        {
            IDataReader dataReader = null;
            bool flag = false;
            try
            {
                dataReader = base.ConnectionSupport.ExecuteReader(string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", (this.Owner ?? "").Replace("'", "''"), "SYNONYM", this.Name.ToLower().Replace("'", "''")));
                while (dataReader.Read())
                {
                    flag = true;
                }
            }
            finally
            {
                // The reader is closed in finally, even when the query or Read throws.
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return flag;
        }

        /// <summary>
        /// Expects columns in this order: 0 name, 1 status, 2 created, 3 modified, 4 target owner,
        /// 5 target name, 6 link, 7 owner.
        /// </summary>
        protected override void LoadFromReader(IDataReader reader)
        {
            base.Name = reader.GetString(0);
            this.Owner = reader.GetString(7);
            this.Status = reader.GetString(1);
            // Only the exact status "INVALID" gets overlay 130; any other status clears it with
            // -1.
            if (this.Status == "INVALID")
            {
                base.OverlayIndex = 130;
            }
            else
            {
                base.OverlayIndex = -1;
            }
            object obj2 = reader.GetValue(2);
            // The date columns must be non-null, because unboxing DBNull to DateTime throws.
            this.Created = (DateTime) obj2;
            obj2 = reader.GetValue(3);
            this.Modified = (DateTime) obj2;
            this.ObjectOwner = reader.GetString(4);
            this.ObjectName = reader.GetString(5);
            this.DbLink = reader.GetString(6);
            // A synonym counts as public only when its owner is exactly "PUBLIC".
            this.Public = this.Owner == "PUBLIC";
        }

        public override string GetScript(DbObject newObject)
        {
            // Changes are scripted with the same CREATE statement, which for an existing synonym
            // on a new enough server includes OR REPLACE.
            return this.GetDdl();
        }

        public override string GetDdl()
        {
            StringBuilder builder = new StringBuilder(0x100);
            builder.Append("CREATE ");
            // OR REPLACE is added only for a synonym that already exists and only when the server
            // version number is at least 90000.
            if ((!base.IsNotCreated) && (((OracleDataConnectionSupport) base.ConnectionSupport).ServerVersionNumber >= 90000))
            {
                builder.Append("OR REPLACE ");
            }
            if (this.isPublic)
            {
                builder.Append("PUBLIC ");
            }
            builder.Append("SYNONYM ");
            // A public synonym is written with its bare name, because in Oracle it belongs to no
            // schema.
            if (this.isPublic)
            {
                builder.Append(this.Name);
            }
            else
            {
                builder.Append(this.FullName);
            }
            builder.AppendFormat("{0}  FOR \"{1}\".\"{2}\"", Environment.NewLine, this.objectOwner, this.objectName);
            if (this.dbLink != "")
            {
                builder.AppendFormat("@{0}", this.dbLink);
            }
            return builder.ToString();
        }

        private void OnOpenClick(object sender, EventArgs e)
        {
            this.OpenDocument();
        }

        public override string QualifiedName()
        {
            if (((OracleDataConnectionSupport) base.ConnectionSupport).SchemaType == SchemaType.AllObjects)
            {
                return (this.Owner + "." + base.Name);
            }
            return base.Name;
        }

        public override bool CanDeleteNode()
        {
            return true;
        }

        public override ContextMenuItem[] GetContextMenuItems()
        {
            // Puts the open command first and shifts the inherited items down by one; unlike the
            // sequence menu, no group separator is set.
            ContextMenuItem[] items = base.GetContextMenuItems();
            ContextMenuItem[] destinationArray = new ContextMenuItem[items.Length + 1];
            items.CopyTo(destinationArray, 1);
            destinationArray[0] = new ContextMenuItem(UiStrings.aj(), new EventHandler(this.OnOpenClick));
            return destinationArray;
        }

        public override void OnDelete()
        {
            ServiceManager.Wait.Start();
            try
            {
                // Builds the DROP the same way GetDdl names the synonym: a public synonym uses its
                // bare name, a private one its full name.
                string str = "DROP ";
                if (this.Public)
                {
                    str = str + "PUBLIC SYNONYM " + this.Name;
                }
                else
                {
                    str = str + "SYNONYM " + this.FullName;
                }
                base.ConnectionSupport.ExecuteNonQuery(str);
                base.OnDelete();
                ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
                ServiceManager.Output.OutputString(string.Format(ResourceStrings.f6(), this.FullName));
            }
            finally
            {
                // The wait indicator stops even if DROP throws. In that case the node stays, and
                // no event or message is produced.
                ServiceManager.Wait.Stop();
            }
        }

        public override void OnDoubleClick()
        {
            this.OpenDocument();
        }
    }
}
