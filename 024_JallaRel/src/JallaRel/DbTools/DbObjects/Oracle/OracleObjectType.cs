/*
 * Represents an Oracle object type as an explorer node. Its header fields come from a catalog row,
 * and its source text is fetched on Describe. Its context menu opens the specification, opens or
 * creates the type body, opens the source, or drops the body. The Status setter also sets the node
 * image. A separate body object is built lazily from BodyName and cached in typeBody; dropping the
 * body clears both the name and the cache. LoadFromReader and DisplayName add the owner only when
 * the connection's schema mode is AllObjects.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    internal partial class OracleObjectType : DbSchemaObject
    {
        private string typeCode;
        private string status;
        private DateTime created;
        private DateTime modified;
        private OracleSchema schema;
        private OracleTypeBody typeBody;
        private string bodyName;
        private string bodyStatus;

        public OracleObjectType(IDataReader r, OracleSchema s, IDataConnectionSupport ds)
            : this("", s, ds)
        {
            LoadFromReader(r);
        }

        [ReadOnly(true)]
        public DateTime Created
        {
            get { return created; }	
            set { created = value; }
        }

        [ReadOnly(true)]
        public DateTime Modified
        {
            get
            {
                // An object that has not changed since it was created reports MinValue, so no
                // modification time is shown. The setter and CopyTo keep the raw value.
                if (DateTime.Compare(modified, created) == 0)
                {
                    return DateTime.MinValue;
                }
                return modified;
            }	
            set { modified = value; }
        }

        public override string Path
        {
            get
            {
                // Joins the connection node's text, the owner and two UI path segments with
                // backslashes.
                string path = "{0}\\{1}\\{2}\\{3}";
                return string.Format(path, ((INode)ServiceManager.Connections.GetConnection(ConnectionSupport)).Text,
                                     Owner, UiStrings.TypesPath(), UiStrings.ObjectTypesPath());
            }
        }

        [Browsable(false)]
        public SchemaType SchemaType
        {
            get { return ((OracleDataConnectionSupport) ConnectionSupport).SchemaType; }
        }

        [ReadOnly(true)]
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                // Any status other than exactly VALID gets image index 130; VALID clears it with
                // -1.
                ImageIndex = (status == "VALID" ? -1 : 130);
            }
        }

        [ReadOnly(false)]
        public string TypeCode
        {
            get { return typeCode; }	
            set { typeCode = value; }
        }

        [ReadOnly(true)]
        public string BodyName
        {
            get { return bodyName; }	
            set { bodyName = value; }
        }

        [ReadOnly(true)]
        public string BodyStatus
        {
            get { return bodyStatus; }	
            set { bodyStatus = value; }
        }

        /// <summary>
        /// Reloads the source text first, so that listeners to the change and invalidation events
        /// see the new definition. Wait is stopped even if loading fails.
        /// </summary>
        public override void Describe()
        {
            ServiceManager.Wait.Start();
            try
            {
                RefreshDefinition();
                ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
                ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The name match ignores case, because both sides are lowered; the owner must match
        /// exactly. Example: Name "Point" is compared as 'point' against LOWER(object_name). Any
        /// returned row makes the result true.
        /// </summary>
        public override bool ExistsInDatabase()
        {
            IDataReader dr = null;
            bool ret = false;
            try
            {
                const string sqlTest = "SELECT object_name FROM sys.all_objects o " +
                                       "WHERE o.owner = '{0}' AND o.object_type = '{1}' " +
                                       "AND LOWER(o.object_name) = '{2}'";
                dr = ConnectionSupport.ExecuteReader(string.Format(sqlTest, EscapeLiteral(Owner), "TYPE",
                                                                   EscapeLiteral(Name.ToLower())));
                while (dr.Read())
                {
                    ret = true;
                }
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Columns are read by position: 0 name, 1 status, 2 created, 3 modified, 4 type code, 5
        /// body name, 6 body status. Column 7, the owner, is read only in AllObjects mode. A DBNull
        /// date makes the DateTime cast throw.
        /// </summary>
        protected override void LoadFromReader(IDataReader r)
        {
            Name = r.GetString(0);
            if (SchemaType == SchemaType.AllObjects)
            {
                Owner = r.GetString(7);
            }
            // Set through the property so that the image index follows the status.
            Status = r.GetString(1);
            object o = r.GetValue(2);
            Created = (DateTime) o;
            o = r.GetValue(3);
            Modified = (DateTime) o;
            typeCode = r.GetString(4);
            BodyName = r.GetString(5);
            BodyStatus = r.GetString(6);
        }

        public override string GetCreateScript()
        {
            return "CREATE OR REPLACE " + GetTypeDefinition();
        }

        protected override string GetTypeDefinition()
        {
            // With no loaded source, returns a skeleton of "TYPE", then FullName, "AS OBJECT (",
            // two newlines and ");". GetCreateScript puts CREATE OR REPLACE in front of either
            // result.
            if (queryText != "")
            {
                return queryText;
            }
            else
            {
                return "TYPE " + FullName + " AS OBJECT (" + Environment.NewLine + Environment.NewLine + ");";
            }
        }

        private void RefreshDefinition()
        {
            // The source is fetched from the schema, then DbScriptHelper.SetCurrentSchema adjusts
            // it for the owner according to scriptOptions.
            queryText = schema.GetSourceText(GetObjectTypeName(), Name, Owner);
            queryText = DbScriptHelper.SetCurrentSchema(queryText, Owner, scriptOptions);
        }

        private void DescribeItemClick(object m, EventArgs e)
        {
            OpenDocument();
        }

        private void TypeBodyItemClick(object m, EventArgs e)
        {
            ShowBodyEditor();
        }

        /// <summary>
        /// A body is built only when BodyName is non-empty and none is cached. Otherwise the cached
        /// value is returned, which is null when the type has no body.
        /// </summary>
        public OracleTypeBody GetOrCreateBody()
        {
            if (!StringUtil.IsNullOrEmpty(BodyName) && typeBody == null)
            {
                typeBody = new OracleTypeBody(BodyName, schema, ConnectionSupport);
                typeBody.SetObjectType(this);
            }
            return typeBody;
        }

        public void ShowBodyEditor()
        {
            // If the type has no body, a new body named after the type is made and marked
            // IsNotCreated, so the editor opens for creating it.
            typeBody = GetOrCreateBody();
            if (typeBody == null)
            {
                typeBody = new OracleTypeBody(Name, schema, ConnectionSupport);
                typeBody.SetObjectType(this);
                typeBody.IsNotCreated = true;
            }
            if (typeBody != null)
            {
                typeBody.OpenDocument();
            }
        }

        public override void CopyTo(DbObject dst)
        {
            base.CopyTo(dst);
            // dst must be an OracleObjectType. The cached body and the schema are not copied here;
            // Clone passes the schema through the constructor.
            var o = (OracleObjectType) dst;
            o.created = created;
            o.modified = modified;
            o.status = status;
            o.typeCode = typeCode;
            o.queryText = queryText;
            o.BodyName = BodyName;
            o.BodyStatus = BodyStatus;
            o.allColumnsNotBrowsable = allColumnsNotBrowsable;
        }

        public override object Clone()
        {
            var o = new OracleObjectType(Name, schema, ConnectionSupport);
            CopyTo2(o);
            return o;
        }

        public override void RefreshObject()
        {
            ServiceManager.Wait.Start();
            try
            {
                // EnsureCreated runs before Describe, so the source lookup refers to an existing
                // type.
                EnsureCreated();
                Describe();
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void OnDbDataSourceExplorerOpenObjectClick(object sender, EventArgs e)
        {
            DbScriptHelper.OpenObject(this, GetObjectTypeName());
        }

        private void DropTypeBodyItemClick(object sender, EventArgs e)
        {
            IMessageService m = ServiceManager.Messages;
            // Asks for confirmation using the body name. The active window is reactivated whatever
            // the answer.
            bool b = m.
	            AskQuestionFormatted((Control)ServiceManager.Explorer,
	            UiStrings.TypeBodyDeleteQuestionFormat(),
	            new object[] { BodyName });
            ServiceManager.Windows.ActiveWindow.Activate();
            if (b)
            {
                ServiceManager.Wait.Start();
                try
                {
                    // The name is kept before the fields are cleared, so that the output message
                    // can still report it.
                    string droppedBodyName = BodyName;
                    // An Oracle type body shares its type's name, so the type's FullName
                    // identifies the body.
                    ConnectionSupport.ExecuteNonQuery("DROP TYPE BODY " + FullName);
                    // Clearing these makes the menu show the create-body item again and lets
                    // GetOrCreateBody start afresh.
                    BodyName = "";
                    BodyStatus = "";
                    typeBody = null;
                    ServiceManager.DbObjectEvents.OnDbObjectChanged(this);

                    ServiceManager.Output.OutputString(
                        string.Format(ResourceStrings.DbObjectDeletedFormat(), droppedBodyName));
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }
        }

        public override string DisplayName
        {
            get
            {
                if (SchemaType == SchemaType.AllObjects)
                {
                    return Owner + "." + base.Name;
                }
                else
                {
                    return base.Name;
                }
            }
        }

        public override bool CanDeleteNode()
        {
            return true;
        }

        /// <summary>
        /// Object type nodes have no children; an empty array is returned whether or not the type
        /// exists.
        /// </summary>
        public override INode[] GetChildNodes()
        {
            if (IsNotCreated)
            {
                return new INode[0];
            }
            INode[] nodes = new INode[0];
            return nodes;
        }

        public override ContextMenuItem[] GetContextMenuItems()
        {
            ContextMenuItem[] baseItems = base.GetContextMenuItems();
            // The five fixed items come first, and the base items are shifted to index 5 onward.
            // Index 5, the first base item, starts a new group. The describe-body and drop-body
            // items show only when BodyName is non-empty, and create-body only when it is empty.
            // Both body items lead to ShowBodyEditor.
            var items = new ContextMenuItem[baseItems.Length + 5];

            baseItems.CopyTo(items, 5);
            items[0] = new ContextMenuItem(UiStrings.PackageDescribeMenuItemText(),
                                           DescribeItemClick);
            items[0].DefaultItem = true;
            items[1] = new ContextMenuItem(UiStrings.TypeBodyDescribeMenuItemText(),
                                           TypeBodyItemClick);
            items[1].Visible = (BodyName != null && BodyName != String.Empty);
            items[2] = new ContextMenuItem(UiStrings.TypeBodyCreateMenuItemText(),
                                           TypeBodyItemClick);
            items[2].Visible = (BodyName == null || BodyName == String.Empty);
            items[3] = new ContextMenuItem(UiStrings.SourceCodeRewriteOpenMenuItemText(),
                                           OnDbDataSourceExplorerOpenObjectClick);
            items[4] = new ContextMenuItem(UiStrings.TypeBodyDeleteMenuItemText(),
                                           DropTypeBodyItemClick);
            items[4].Visible = (BodyName != null && BodyName != String.Empty);
            items[5].BeginGroup = true;
            return items;
        }

        public override bool IsEditable()
        {
            return true;
        }

        public override bool IsDraggable()
        {
            return true;
        }

        public override void OnDelete()
        {
            ServiceManager.Wait.Start();
            try
            {
                // After a successful drop, IsNotCreated is set before base.OnDelete and the change
                // event run. If the drop throws, only the wait indicator is reset.
                ConnectionSupport.ExecuteNonQuery("DROP TYPE " + FullName);
                IsNotCreated = true;
                base.OnDelete();
                ServiceManager.DbObjectEvents.OnDbObjectChanged(this);

                ServiceManager.Output.OutputString(
                    string.Format(ResourceStrings.DbObjectDeletedFormat(), FullName));
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        public override void OnDoubleClick()
        {
            OpenDocument();
        }
    }
}
