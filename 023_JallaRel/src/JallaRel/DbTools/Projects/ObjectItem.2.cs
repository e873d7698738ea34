/*
 * Describes one database object by type, owner and name as a leaf node under a ConnectionNode. Its
 * qualified name is rebuilt on demand through the provider's SchemaObjectNameConverter, using the
 * provider of the owning CodeDocument. The data connection is taken from the parent
 * ConnectionNode. Locate, open-definition, delete confirmation and drag data all work from that
 * qualified name and the object type.
 */
namespace JallaRel.DbTools.Projects
{
    using JallaRel.DbTools.DbObjects;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal class ObjectItem : ContainerNodeBase
    {
        private string objectType;
        private string owner;
        private string name;

        /// <summary>
        /// The item passes itself to SetConnection, so its own tag is the item rather than a
        /// connection.
        /// </summary>
        public ObjectItem(string type, string owner, string name) : base(null)
        {
            this.objectType = type;
            this.owner = owner;
            this.name = name;
            this.SetConnection(this);
            this.bpr = 0xd8;
        }

        public string Type
        {
            get
            {
                return this.objectType;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Owner
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// Each call gets a fresh converter for the CodeDocument's provider and validates owner and
        /// name with the same options. The owner plus "." is prepended only when the owner is not
        /// null or empty. Example: owner "HR" and name "EMP" give the converted "HR", then ".",
        /// then the converted "EMP"; with no owner, only the converted name is returned.
        /// </summary>
        [Browsable(false)]
        public string FullName
        {
            get
            {
                Guid provider = (this.y() as CodeDocument).q().Provider;
                SchemaObjectNameConverter converter = (SchemaObjectNameConverter) ServiceManager.Providers[provider].CreateObject("SchemaObjectNameConverter");
                string prefix = "";
                if ((this.Owner != null) && (this.Owner != ""))
                {
                    prefix = converter.Validate(this.Owner, ValidateOptions.MakeNameInternallyConsistent | ValidateOptions.TruncateUnquotedName) + ".";
                }
                return (prefix + converter.Validate(this.name, ValidateOptions.MakeNameInternallyConsistent | ValidateOptions.TruncateUnquotedName));
            }
        }

        /// <summary>
        /// Returns null when there is no parent; otherwise returns the parent ConnectionNode's z()
        /// cast to IDataConnection.
        /// </summary>
        [Browsable(false)]
        public IDataConnection DataConnection
        {
            get
            {
                if (this.ac() == null)
                {
                    return null;
                }
                return (this.ac() as ConnectionNode).z() as IDataConnection;
            }
        }

        /// <summary>
        /// Owner is compared ignoring case, name is compared case-sensitively, and the object type
        /// is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (((obj is ObjectItem) && (string.Compare(((ObjectItem) obj).owner, this.owner, true) == 0)) && (string.Compare(((ObjectItem) obj).name, this.name) == 0));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies the name fields, the type, bpr, and the y() and ac() references onto target.
        /// </summary>
        public virtual void CopyTo(ObjectItem target)
        {
            target.name = this.name;
            target.owner = this.owner;
            target.objectType = this.objectType;
            target.bpr = this.bpr;
            target.a(this.y());
            target.a(this.ac());
        }

        public override string GetDisplayName()
        {
            return this.FullName;
        }

        /// <summary>
        /// Shows the wait indicator for the whole lookup and stops it in finally. The steps are:
        /// require a valid connection, open it, look up the object by full name limited to its
        /// type, check it is valid, expand its path in the connection hierarchy, then select it and
        /// activate the explorer. Any failure, including a path that does not expand, is shown as
        /// an error.
        /// </summary>
        private void OnLocateObject(object sender, EventArgs e)
        {
            ServiceManager.Wait.Start();
            try
            {
                if ((this.DataConnection == null) || !this.DataConnection.IsValid)
                {
                    throw new Exception(string.Format(UiStrings.si(), this.FullName));
                }
                DataConnectionSupport connectionSupport = this.DataConnection.ConnectionSupport as DataConnectionSupport;
                connectionSupport.Open();
                DbObject dbObject = connectionSupport.a(this.FullName, false, true, new string[] { this.objectType }) as DbObject;
                dbObject.CheckObjectValid();
                INode parentNode = ((HierarchyAdapter) connectionSupport.Hierarchy).ExpandPath(dbObject.Path, false);
                if (parentNode == null)
                {
                    throw new Exception(string.Format(UiStrings.ok(), this.FullName));
                }
                parentNode.ParentHierarchy.HierarchyWindow.SelectNode(parentNode, true);
                ServiceManager.Explorer.Window.Activate();
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(null, exception);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        private void OnOpen(object sender, EventArgs e)
        {
            this.OnDoubleClick();
        }

        public override bool IsEditable()
        {
            return !(this.y() as CodeDocument).y();
        }

        public override bool HasChildren()
        {
            return false;
        }

        public override bool CanBrowse()
        {
            return true;
        }

        /// <summary>
        /// A fixed fallback image is used when the connection or its support is missing; otherwise
        /// the node factory chooses the image by object type.
        /// </summary>
        public override int GetImageIndex()
        {
            
            if ((this.DataConnection == null) || (this.DataConnection.ConnectionSupport == null))
            {
                return 0x13;
            }

            var connectionSupport = (DataConnectionSupport)this.DataConnection.ConnectionSupport;

            return connectionSupport.DbObjectNodeFactory.a(this.objectType);
        }

        public override void AddContextMenuItems(IList items)
        {
            items.Add(new ContextMenuItem(UiStrings.vh(), ImageLibrary.a().Images[ImageLibrary.a(0x6d)], false, new EventHandler(this.OnLocateObject)));
            items.Add(new ContextMenuItem(UiStrings.m6(), new EventHandler(this.OnOpen)));
        }

        public override bool ConfirmDelete()
        {
            return ServiceManager.Messages.AskQuestionFormatted(null, UiStrings.air(), new object[] { this.FullName, (this.y() as CodeDocument).af() });
        }

        /// <summary>
        /// Only the five listed type strings, matched exactly and case-sensitively, attach this
        /// item to the data object under CommandIds.up.
        /// </summary>
        public override IDataObject BuildDataObject()
        {
            IDataObject dataObject = base.CreateDataObject();
            if ((((this.objectType == "Table") || (this.objectType == "View")) || ((this.objectType == "Materialized View") || (this.objectType == "Object Table"))) || (this.objectType == "Xml Table"))
            {
                dataObject.SetData(CommandIds.up, this);
            }
            return dataObject;
        }

        public override object GetBrowseObject()
        {
            return aey.a("ObjectItem", this, this.Name);
        }

        /// <summary>
        /// Errors are shown to the user rather than thrown, and the method returns true in every
        /// case.
        /// </summary>
        public override bool OpenDefinition()
        {
            try
            {
                if ((this.DataConnection == null) || !this.DataConnection.IsValid)
                {
                    throw new ApplicationException(string.Format(UiStrings.si(), this.FullName));
                }
                DataConnectionSupport connectionSupport = (DataConnectionSupport) this.DataConnection.ConnectionSupport;
                DocumentTitleFormatter.a(null, connectionSupport.a(this.FullName, true, new string[] { this.objectType }));
            }
            catch (Exception exception)
            {
                ServiceManager.Messages.ShowError(null, exception);
            }
            return true;
        }
    }
}
