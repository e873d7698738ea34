/*
 * Base class for database-object nodes in the explorer tree. It holds the name, owner and
 * connection support, and builds the provider-quoted FullName used for display, document lookup
 * and drag data. The hooks subclasses override (Describe, CanCreate, Clone, Rename, GetScript,
 * GetDdl, the page factories) default to doing nothing, returning empty or null, or throwing.
 * OpenDocument first checks the object with EnsureCreated, then reuses an open document for the
 * same connection, type and name, or describes the object and opens a new one. The IsNotCreated
 * flag keeps the connection's list of unsaved objects in step with the node.
 */
#region using

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

#endregion

#pragma warning disable 1591

namespace JallaRel.DbTools.DbObjects
{
    internal abstract class DbObject : INode, ICloneable, IMetaDataObject, IDisposable, IComparable
    {
        /// <summary>
        /// The clipboard format is looked up once in the static constructor and used by
        /// CreateDataObject.
        /// </summary>
        private static DataFormats.Format s_dataFormat;

        protected string m_typeName;
        private string m_name;
        private string m_owner;
        private IDataConnectionSupport m_connectionSupport;
        private DbObjectCollection m_collection;
        private INodeSite m_nodeSite;
        /// <summary>
        /// Starts true. EnsureCreated can clear it, and nothing shown sets it back. While false,
        /// Icon returns the alternative image.
        /// </summary>
        private bool m_isValid;
        protected int m_imageIndex;
        private int m_overlayIndex;
        private string m_deleteQuestion;
        protected bool m_showDetails;
        protected bool m_showDependencies;
        private bool m_isNotCreated;
        /// <summary>
        /// Holds the last browse object from GetBrowseObject until Dispose clears it.
        /// </summary>
        private object m_browseObject;

        static DbObject()
        {
            s_dataFormat = DataFormats.GetFormat(ObjectTypes.DbObjectDataFormat);
        }

        protected static IWin32Window DbExplorerWindow
        {
            // The explorer's window must implement IToolWindow. Its hosted control is used as the
            // owner of message boxes.
            get { return ((IToolWindow) ServiceManager.Explorer.Window).HostedControl; }
        }

        /// <summary>
        /// The tree is expanded along the object's Path. Only when that reaches a
        /// DbObjectCollection is the object added, the collection re-sorted and refreshed, and the
        /// new child selected.
        /// </summary>
        public static void SelectInExplorer(DbObject dbObject)
        {
            string path = dbObject.Path;
            INodeSite site = ServiceManager.Explorer.ExpandPath(path);
            if (site != null && site.Node is DbObjectCollection)
            {
                DbObjectCollection collection = (DbObjectCollection) site.Node;
                collection.AddNewObject(dbObject);
                collection.SortObjects();
                ServiceManager.DbObjectEvents.OnChildrenInvalidated(site.Node);
                site.Expand();
                // The child is looked up again by Name after sorting, because SortObjects can move
                // it.
                collection.GetObject(collection.IndexOf(dbObject.Name)).NodeSite.Select();
            }
        }

        public DbObject(string name, string owner, IDataConnectionSupport connectionSupport)
        {
            m_typeName = string.Empty;
            m_isValid = true;
            m_imageIndex = 19;
            m_overlayIndex = -1;
            m_deleteQuestion = ResourceStrings.DeleteObjectQuestion();
            m_showDetails = false;
            m_showDependencies = false;
            m_name = name;
            m_owner = owner;
            m_connectionSupport = connectionSupport;
        }

        public virtual void Dispose()
        {
            m_browseObject = null;
        }

        [Browsable(false)]
        public DbObjectCollection Collection
        {
            get { return m_collection; }
            set { m_collection = value; }
        }

        [Browsable(false)]
        public IDataConnectionSupport ConnectionSupport
        {
            get { return m_connectionSupport; }
            set { m_connectionSupport = value; }
        }

        IDataConnectionSupport IMetaDataObject.ConnectionSupport
        {
            get { return m_connectionSupport; }
        }

        public virtual string Name
        {
            get { return m_name; }
            // null is stored as "", so FullName and comparisons never see a null name.
            set { m_name = value == null ? "" : value; }
        }

        [Browsable(false)]
        public string DisplayName
        {
            // For example, type name "Table" gives "Table : " followed by the quoted FullName.
            get { return m_typeName + " : " + FullName; }
        }

        [Browsable(false)]
        public string FullName
        {
            get
            {
                // A new quoter is created on every read. For example, owner "dbo" and name "T"
                // give Quote("dbo") + "." + Quote("T"). An empty owner gives only the quoted name.
                IdentifierQuoter2 quoter = (IdentifierQuoter2) m_connectionSupport.Factory.CreateObject(ObjectTypes.IdentifierQuoter);
                string prefix = "";
                if (Owner != null && Owner != "")
                {
                    prefix = quoter.Quote(Owner) + ".";
                }
                return prefix + quoter.Quote(Name);
            }
        }

        [Browsable(false)]
        public bool IsNotCreated
        {
            get { return m_isNotCreated; }
            set
            {
                // The unsaved-objects list changes only on a real transition, so setting the same
                // value twice never adds the object twice. The connection support must be a
                // DataConnectionSupport, or the cast throws.
                if (m_isNotCreated != value)
                {
                    m_isNotCreated = value;
                    if (value)
                        ((DataConnectionSupport) m_connectionSupport).UnsavedObjects.AddObject(this);
                    else
                        ((DataConnectionSupport) m_connectionSupport).UnsavedObjects.RemoveObject(this);
                }
            }
        }

        [ReadOnly(true)]
        public virtual string Owner
        {
            get { return m_owner; }
            set { m_owner = value == null ? "" : value; }
        }

        [Browsable(false)]
        public virtual string Path
        {
            get { return ""; }
            set { }
        }

        public void EnsureCreated()
        {
            // The check runs only while the object is still valid, so once invalid it stays
            // invalid. An unsaved object passes without calling CanCreate.
            if (m_isValid)
            {
                m_isValid = IsNotCreated || CanCreate();
            }

            if (!m_isValid)
            {
                if (m_nodeSite != null)
                {
                    // The node's UI is refreshed before throwing, so the tree shows the invalid
                    // icon.
                    m_nodeSite.UpdateUI();
                }
                throw new SystemException(string.Format(ResourceStrings.ObjectNotCreatable(), Text));
            }
        }

        public virtual void CopyTo2(DbObject target)
        {
            // Only the name, owner, connection and overlay index are copied. The type name, image,
            // collection and node site stay as they are on the target.
            target.Name = Name;
            target.Owner = Owner;
            target.ConnectionSupport = ConnectionSupport;
            target.m_overlayIndex = m_overlayIndex;
        }

        public virtual ChildFactory CreatePropertyPage()
        {
            return null;
        }

        public virtual ChildFactory CreateScriptPage()
        {
            return null;
        }

        public virtual ConstraintInserter GetDependencyChecker()
        {
            return null;
        }

        public virtual void Describe()
        {
        }

        public virtual bool CanCreate()
        {
            return true;
        }

        public virtual void OpenDocument()
        {
            // Errors are shown in a message box instead of being thrown, and the wait indicator is
            // always stopped.
            ServiceManager.Wait.Start();
            try
            {
                EnsureCreated();
                IDocument document = FindDocument();
                if (document == null)
                {
                    // An object not yet created in the database has nothing on the server to
                    // describe, so Describe is skipped.
                    if (!IsNotCreated)
                    {
                        Describe();
                    }
                    DbObjectDocument objectDocument = (DbObjectDocument) m_connectionSupport.Factory.CreateObject(ObjectTypes.DbObjectDocument);
                    objectDocument.BindDbObject(this);
                    document = objectDocument;
                    ServiceManager.Windows.CreateDocumentWindow(document);
                }
                ((IWindow) document.Window).Activate();
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }

        /// <summary>
        /// Scans every open document. A match needs the same connection-support instance, exactly
        /// the same runtime type, and full names equal according to the quoter's NamesEqual.
        /// </summary>
        public IDocument FindDocument()
        {
            IdentifierQuoter2 quoter = (IdentifierQuoter2) m_connectionSupport.Factory.CreateObject(ObjectTypes.IdentifierQuoter);
            int count = ((ICollection) ServiceManager.Documents).Count;
            for (int i = 0; i < count; i++)
            {
                DbObjectDocument document = ServiceManager.Documents[i] as DbObjectDocument;
                if (document != null
                    && document.GetDbObject().ConnectionSupport == ConnectionSupport
                    && document.GetDbObject().GetType() == GetType()
                    && quoter.NamesEqual(document.GetDbObject().FullName, FullName))
                {
                    return document;
                }
            }
            return null;
        }

        public virtual string GetScript(DbObject target)
        {
            return string.Empty;
        }

        public virtual string GetDdl()
        {
            return string.Empty;
        }

        protected SqlDocument FindConnectionWindow()
        {
            // SQL windows are matched by their title, built from the resource title and " : " plus
            // FullName, and by the same connection support.
            string title = ResourceStrings.SqlWindowTitle() + " : " + FullName;
            foreach (IDocument document in (IEnumerable) ServiceManager.Documents)
            {
                SqlDocument sqlDocument = document as SqlDocument;
                if (sqlDocument != null && sqlDocument.DataConnectionSupport == m_connectionSupport && sqlDocument.GetDocumentTitle() == title)
                {
                    return sqlDocument;
                }
            }
            return null;
        }

        protected virtual void LoadFromReader(IDataReader reader)
        {
        }

        public virtual void Rename(string newName)
        {
            throw new NotSupportedException(string.Format(ResourceStrings.RenameNotSupported(), m_name));
        }

        private void OnDetailsClicked(object sender, EventArgs e)
        {
            try
            {
                DetailsDialog dialog = (DetailsDialog) m_connectionSupport.Factory.CreateObject(ObjectTypes.DetailsDialog);
                dialog.SetNode(this);
                TaskRunner.ShowDialog((DialogBase) dialog);
            }
            catch (Exception ex)
            {
                ServiceManager.Messages.ShowError(null, ex);
            }
        }

        private void OnDependenciesClicked(object sender, EventArgs e)
        {
            DependencyViewer.Show(this);
        }

        public virtual DbObject CloneWithName(string owner, string name)
        {
            // This depends on a subclass override of Clone. The base Clone returns null, and the
            // Owner assignment below would then throw.
            DbObject clone = (DbObject) Clone();
            clone.Owner = owner;
            clone.Name = name;
            return clone;
        }

        public virtual object Clone()
        {
            return null;
        }

        [Browsable(false)]
        public Image Icon
        {
            get
            {
                if (m_isValid)
                {
                    return IconProvider.GetIcon(m_imageIndex);
                }
                return IconProvider.GetIcon(20);
            }
        }

        [Browsable(false)]
        public INodeSite NodeSite
        {
            get { return m_nodeSite; }
            set { m_nodeSite = value; }
        }

        [Browsable(false)]
        public int OverlayIndex
        {
            get { return m_overlayIndex; }
            set { m_overlayIndex = value; }
        }

        [Browsable(false)]
        public string Text
        {
            get { return Name; }
            // Assigning Text attempts a rename. The base Rename throws NotSupportedException,
            // which is shown to the user. The node UI is refreshed either way, so the label
            // reverts if the rename failed.
            set
            {
                try
                {
                    Rename(value);
                }
                catch (Exception ex)
                {
                    ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
                }
                finally
                {
                    if (NodeSite != null)
                    {
                        NodeSite.UpdateUI();
                    }
                }
            }
        }

        public virtual bool CanEditText()
        {
            return false;
        }

        public virtual bool CanDeleteNode()
        {
            return false;
        }

        public virtual bool ConfirmDeleteNode()
        {
            // FullName fills the placeholder in the delete question.
            return ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, m_deleteQuestion, new object[] { FullName });
        }

        public virtual INode[] CreateChildren()
        {
            return new INode[0];
        }

        public virtual IDataObject CreateDataObject()
        {
            // The object itself is stored under the custom format, and FullName is added as plain
            // text, so a text target receives the quoted name.
            IDataObject dataObject = new DataObject(s_dataFormat.Name, this);
            dataObject.SetData(DataFormats.Text, FullName);
            return dataObject;
        }

        public virtual object GetBrowseObject()
        {
            // A new browse object is created on each call and cached until Dispose.
            m_browseObject = BrowseObjectFactory.Create(m_typeName, this, FullName);
            return m_browseObject;
        }

        public virtual ContextMenuItem[] GetContextMenuItems()
        {
            // The menu has zero, one or two items, depending on m_showDetails and
            // m_showDependencies.
            ArrayList items = new ArrayList(2);
            if (m_showDetails)
            {
                items.Add(new ContextMenuItem(ResourceStrings.DetailsMenuText(), new EventHandler(this.OnDetailsClicked)));
            }
            if (m_showDependencies)
            {
                items.Add(new ContextMenuItem(ResourceStrings.DependenciesMenuText(), new EventHandler(this.OnDependenciesClicked)));
            }
            ContextMenuItem[] result = new ContextMenuItem[items.Count];
            items.CopyTo(result);
            return result;
        }

        public virtual bool HasDataObject()
        {
            return true;
        }

        public virtual bool IsAlwaysLeaf()
        {
            return true;
        }

        public virtual void OnDelete()
        {
            // The node is removed from its collection, then its object document and its SQL
            // window, if open, are closed without saving.
            if (m_collection != null)
            {
                m_collection.RemoveObject(this);
            }

            IDocument document = FindDocument();
            if (document != null)
            {
                ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
            }

            document = FindConnectionWindow();
            if (document != null)
            {
                ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
            }
        }

        public virtual void OnDoubleClick()
        {
            // NodeSite must be set before a double-click, since it is dereferenced without a
            // check.
            if (NodeSite.IsExpanded())
            {
                NodeSite.Collapse();
            }
            else
            {
                NodeSite.Expand();
            }
        }

        public virtual void Refresh()
        {
        }

        public virtual bool UIEquals(INode node)
        {
            // Nodes look the same when their texts are equal and their icons have the same hash
            // code.
            return Text == node.Text && Icon.GetHashCode() == node.Icon.GetHashCode();
        }

        public int CompareTo(object obj)
        {
            // Orders by ToString, which is Text and so the name, using string.Compare's
            // culture-sensitive comparison.
            return string.Compare(ToString(), obj.ToString());
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
