/*
 * Wraps a database object, or a dependency that points to one, as a node in the explorer tree and
 * supplies that node's tree behaviour. Nearly every member goes through GetCurrentObject, which
 * unwraps a DbDependency to its DbObject, so a dependency node renames, deletes, copies and edits
 * the object it points to. Renaming runs through the EditText setter: validate, confirm, rename,
 * refresh the node status, then log. Deletion is split: DeleteObject drops the object and
 * re-describes its owner, and OnDelete closes open documents afterwards. The menu flags set by
 * subclasses decide which context menu entries GetContextMenuItems adds.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

/// <summary>
/// JallaRel.DbTools.Node implementation
/// </summary>
internal class DbObjectNode : Node, JallaRel.DbTools.IDbObjectNode 
{
  	/// <summary>
  	/// A_0 becomes the node object, which the members below expect to be a DbObject or a
  	/// DbDependency.
  	/// </summary>
  	public DbObjectNode(Object A_0) : 
	    base(A_0)
	{
		// confirmDropText later serves as the format text for the question in ConfirmDeleteNode.
		this.confirmDropText = ResourceStrings2.abc();
		this.defaultText = ResourceStrings2.ms();
  	}

    /// <summary>
    /// Used as the owner window for error messages raised from the explorer tree.
    /// </summary>
    protected static IWin32Window ExplorerWindow()
    {
        return ((IToolWindow)ServiceManager.Explorer.Window).HostedControl;
    }
    
    /// <summary>
    /// Renaming in place is allowed only when the wrapped object reports CanRename.
    /// </summary>
    public override bool CanEditText
    {
        get
        {
            return (this.NodeObject as DbObject).CanRename;
        }
    }
    
    public override bool HasReferences
    {
        get
        {
            return this.NodeObject is DbDependency;
        }
    }
    /// <summary>
    /// A node counts as invalid once its object's state is Absent.
    /// </summary>
    protected override bool IsValid
    {
        get
        {
            return (this.NodeObject as DbObject).ObjectState != DbObjectState.Absent;
        }
    }

    /// <summary>
    /// A DbObjectHierarchy parent decides the schema type for all of its nodes; only when the
    /// parent is another kind of hierarchy does the object's own schema type apply.
    /// </summary>
    protected SchemaType GetSchemaType()
    {
        if (this.ParentHierarchy is DbObjectHierarchy)
        {
            return ((DbObjectHierarchy)this.ParentHierarchy).SchemaType;
        }
        return this.GetCurrentObject().SchemaType;
    }

    /// <summary>
    /// Unwraps a dependency so callers always get the referenced object. Any other node object is
    /// cast directly, so anything that is not a DbObject throws InvalidCastException.
    /// </summary>
    protected DbObject GetDbObject()
    {
        if (this.NodeObject is DbDependency)
        {
            return (this.NodeObject as DbDependency).DbObject;
        }
        return (DbObject)this.NodeObject;
    }

    private DbObject GetCurrentObject()
    {
        return this.GetDbObject();
    }

    /// <summary>
    /// The full name always goes on the clipboard as plain text. The object itself is also attached
    /// under the registered object format, unless a subclass clears includeObjectData.
    /// </summary>
    public override IDataObject CreateDataObject()
    {
        IDataObject dataObject = new DataObject(DataFormats.Text, this.GetCurrentObject().FullName);
        if (this.includeObjectData)
        {
            dataObject.SetData(DbObjectNode.ObjectDataFormat.Name, this.GetCurrentObject());
        }
        return dataObject;
    }
	public override String EditText
	{
		set
		{
            // A value equal to the current name, compared ordinally and case-sensitively before
            // validation, skips the whole rename.
            String A_0 = value;
            String name = this.GetCurrentObject().Name;
            if (name != A_0)
            {
                try
                {
                    // The name converter comes from the connection's factory, so naming rules
                    // follow the connection's database.
                    SchemaObjectNameConverter converter = (SchemaObjectNameConverter)this.GetCurrentObject().ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			        // The result is the new name checked without prefix or schema, with its length
			        // verified. This check runs before the user is asked anything.
			        A_0 = converter.Validate(A_0, ValidateOptions.NoPrefix | ValidateOptions.NoSchema | ValidateOptions.VerifyLength); 
			        // The prompt is built from the old and new names; if the user declines,
			        // nothing is renamed.
			        if (ServiceManager.Messages.AskQuestion(null, String.Format(ResourceStrings2.ia(), name, A_0)))
                    {
                        // Quotes are stripped after the user has confirmed, so the prompt shows
                        // the name as entered, while Rename receives the unquoted form.
                        if (converter.IsQuoted(A_0))
                        {
                            A_0 = converter.ClearQuotes(A_0);
                        }
                        this.GetCurrentObject().GetRenameText(A_0);
                        this.GetCurrentObject().Rename(A_0);
                        // The hierarchy refreshes this node only after Rename has returned, so a
                        // failed rename leaves the node unchanged.
                        this.ParentHierarchy.UpdateNodeStatus(this);
                        // The rename is written to the "General" output; the last argument is true
                        // only when the active pane is not "SQL Log".
                        JallaRel.DbTools.ServiceManager.Output.OutputString("General", String.Format(ResourceStrings2.mk(), name, A_0), JallaRel.DbTools.ServiceManager.Output.ActivePane != "SQL Log");
                    }
                }
                catch (Exception exception1)
                {
                    // Failures during validation or renaming are logged to the SQL log and then
                    // rethrown, so the caller of the setter still sees the error.
                    JallaRel.DbTools.Utils.QueryHelper.OutputTextToSqlLog(JallaRel.DbTools.Utils.SqlType.NoData, String.Format(ErrorsRes.ErrorGeneral, exception1.Message));
                    throw;
                }
            }
		}
        get
        {
            SchemaObjectNameConverter converter = (SchemaObjectNameConverter)this.GetCurrentObject().ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            // The getter validates the displayed text without VerifyLength, so an over-long name
            // only fails when it is set.
            return converter.Validate(base.EditText, JallaRel.DbTools.Utils.ValidateOptions.NoPrefix | JallaRel.DbTools.Utils.ValidateOptions.NoSchema);
        }
    }
	public override void OnDelete()
	{
		// The base deletion runs first; then the owner, if there is one, is reported as modified
		// to the hierarchy so its node can reflect the removed child.
		base.OnDelete();
		if (this.GetCurrentObject().OwnerObject != null)
		{
			((HierarchyBase)this.ParentHierarchy).ModifyObject(this.GetCurrentObject().OwnerObject);
		}
		// Up to two open documents are closed without saving: the describe document found by its
		// description, and the object's own editor document.
		IDocument item = JallaRel.DbTools.ServiceManager.Documents.FindDocument(DocumentHelper.DescribeDbObject(this.GetCurrentObject()));
		if (item != null)
		{
			JallaRel.DbTools.ServiceManager.Documents.CloseDocument(item, SaveChanges.No);
		}
        item = DocumentHelper.FindObjectDocument(this.GetCurrentObject(), null);
        if (item != null)
        {
			JallaRel.DbTools.ServiceManager.Documents.CloseDocument(item, SaveChanges.No);
        }
    }

    public virtual void EditObject()
    {
        DocumentHelper.OpenDbObjectDocument(this, this.GetCurrentObject());
    }
    protected void DeleteObject()
    {
        // The object is dropped first; its owner is then re-described with reload set and only the
        // "General" part loaded, so its cached data no longer includes the dropped child.
        this.GetCurrentObject().Delete();
        if (this.GetCurrentObject().OwnerObject != null)
        {
            DbObject ownerObject = this.GetCurrentObject().OwnerObject;
            bool reload = true;
			String[] initialLoadOnly = new String[] { "General" };
			ownerObject.PartialDescribe(reload, initialLoadOnly);
		}
	}

    public override bool ConfirmDeleteNode()
	{
        // The full name is passed as the format argument for confirmDropText, and the question is
        // shown over the hierarchy's window.
        return JallaRel.DbTools.ServiceManager.Messages.AskQuestionFormatted(this.ParentHierarchy.HierarchyWindow as IWin32Window, this.confirmDropText, new object[] { this.GetCurrentObject().FullName });
    }

    /// <summary>
    /// DataFormats.GetFormat registers the named clipboard format if it is not yet known, so every
    /// node shares one format id for object data.
    /// </summary>
    protected static DataFormats.Format ObjectDataFormat = DataFormats.GetFormat(JallaRel.DbTools.Utils.ConfigRes.MetaDataObjectFormat);
	protected static DataFormats.Format TableDataFormat = DataFormats.GetFormat(JallaRel.DbTools.Utils.ConfigRes.MetaDataTableFormat);

    /// <summary>
    /// The browse component is chosen by the object's type, which means a dependency node shows the
    /// referenced object's properties.
    /// </summary>
    public override object GetBrowseObject()
    {
        DbObject nodeObject = this.GetDbObject();
        return BrowseComponentBuilder.GetBrowseComponent(nodeObject.ObjectType, nodeObject, nodeObject.FullName); 
    }
    /// <summary>
    /// Subclasses can override this; OnDuplicateClick calls it when the duplicate menu entry is
    /// used.
    /// </summary>
    protected virtual void Duplicate()
    {
        dr.a(this.GetCurrentObject());
    }
	public override void GetContextMenuItems(System.Collections.IList menuItems)
	{
		ContextMenuItem item = null;
		// The project entry is added only when hasProjectMenu is set and at least one project
		// exists.
		if (this.hasProjectMenu && (ServiceManager.ProjectManager.Projects != null) && (ServiceManager.ProjectManager.Projects.Length > 0))
		{
			item = new ContextMenuItem(ResourceStrings2.ahg());
            ArrayList list = new ArrayList();
			
			foreach (IProject project in ServiceManager.ProjectManager.Projects)
			{
				// A project qualifies when it has no connection or uses the same data connection
				// as this object.
				if ((project.Connection == null) || (project.Connection == this.GetCurrentObject().ConnectionSupport.DataConnection))
				{
                    list.Add(project);
                }
            }
			
			// With one qualifying project, the item itself handles the click and its caption gets
			// the project name, shortened to 40 characters. Otherwise each project becomes a
			// submenu entry carrying its name, which OnAddToProjectClick matches later.
			if (list.Count == 1)
			{
                ((MenuItem)item).Click += new EventHandler(this.OnAddToProjectClick);
                ((MenuItem)item).Text = ((MenuItem)item).Text + string.Format(" '{0}'", FileUtils.GetShortPath(((IProject)list[0]).Name, 40));
            }
			else
			{
				foreach (IProject project2 in list)
				{
                    ((Menu)item).MenuItems.Add(new ContextMenuItem(project2.Name, new EventHandler(this.OnAddToProjectClick)));
                }
			}
			((MenuItem)item).Enabled = list.Count > 0;
			// With no qualifying project, the entry is still added but disabled and empty.
			menuItems.Add(item);
		}

		// Go to object is offered only for dependency nodes whose referenced object has a
		// non-empty path.
		if ((this.NodeObject is DbDependency) && !MiscUtils.IsEmpty(this.GetDbObject().GetPath()))
		{
			menuItems.Add(new ContextMenuItem(ResourceStrings2.st(), 109, false, new EventHandler(this.OnGoToObjectClick)));
        }
        if (this.hasWizardMenu)
		{
			menuItems.Add(new ContextMenuItem(ResourceStrings2.zx(), false, new EventHandler(this.OpenDdlWizard)));
		}
		if (this.hasDuplicateMenu)
		{
			menuItems.Add(new ContextMenuItem(ResourceStrings2.xp(), false, new EventHandler(this.OnDuplicateClick)));
		}
		// Whatever item ends the list, even one added by the caller before this call, starts a new
		// menu group.
		if (menuItems.Count > 0)
		{
			((ContextMenuItem)menuItems[menuItems.Count - 1]).BeginGroup = true;
		}
	}

	/// <summary>
	/// The three menu flags default to false; subclasses turn on the entries they support.
	/// </summary>
	protected bool hasWizardMenu;
	protected bool hasDuplicateMenu;
	protected bool hasProjectMenu;
	/// <summary>
	/// Defaults to true, so clipboard data carries the object unless a subclass opts out.
	/// </summary>
	protected bool includeObjectData = true;
	protected bool allowEdit;
	protected string defaultText;

    public void CheckObjectValid()
    {
        // The state is taken before the check so that any change can be detected afterwards.
        DbObjectState objectState = this.GetCurrentObject().ObjectState;
        try
        {
            this.GetCurrentObject().CheckObjectValid();
        }
        finally
        {
            // The change is checked in finally, so the node status refreshes even when
            // CheckObjectValid throws, for example when the object was found to be absent.
            if (objectState != this.GetCurrentObject().ObjectState)
            {
                this.ParentHierarchy.UpdateNodeStatus(this);
            }
        }
    }

	protected void OpenDdlWizard(object A_0, EventArgs A_1)
	{
		try
		{
			// The wizard is created through the connection's factory and given the connection
			// support and this node before it runs.
			DdlWizard wizard = (DdlWizard)this.GetCurrentObject().ConnectionSupport.Factory.CreateObject("DdlWizard");
			wizard.a(this.GetCurrentObject().ConnectionSupport);
			wizard.a(this);
			JallaRel.DbTools.Wizards.WizardForm.Execute(wizard);
		}
		catch (Exception exception1)
		{
			// Errors are shown to the user and not rethrown, because this runs as a menu click
			// handler.
			JallaRel.DbTools.ServiceManager.Messages.ShowError(null, exception1);
		}
    }

    private void OnDuplicateClick(object A_0, EventArgs A_1)
    {
        this.Duplicate();
    }

    private void OnAddToProjectClick(object A_0, EventArgs A_1)
    {
        IProject project = null;
        foreach (IProject project2 in JallaRel.DbTools.ServiceManager.ProjectManager.Projects)
        {
            // Submenu items carry the project name; the single-item case carries the menu caption
            // instead, so no name matches and the first project matching this connection is used.
            if (project2.Name == ((ContextMenuItem)A_0).Text)
            {
                project = project2;
                break;
            }
        }
        // The fallback applies the same connection filter used when the menu was built.
        if ((project == null) && (JallaRel.DbTools.ServiceManager.ProjectManager.Projects.Length > 0))
        {
            foreach (IProject project3 in JallaRel.DbTools.ServiceManager.ProjectManager.Projects)
            {
                if ((project3.Connection == null) || (project3.Connection == this.GetCurrentObject().ConnectionSupport.DataConnection))
                {
                    project = project3;
                    break;
                }
            }
        }
        // When no project qualifies, the click does nothing.
        if (project != null)
        {
            try
            {
                project.AddDbObjectLink(this.GetCurrentObject());
            }
            catch (Exception exception1)
            {
                // A failure to add the link is shown over the explorer window rather than passed
                // on to the menu.
                JallaRel.DbTools.ServiceManager.Messages.ShowError(DbObjectNode.ExplorerWindow(), exception1);
            }
        }
    }
    
    private void OnGoToObjectClick(object A_0, EventArgs A_1)
	{
		// The path is expanded in the hierarchy of the object's connection, which may differ from
		// the hierarchy holding this dependency node.
		INode node = ((HierarchyBase)this.GetCurrentObject().ConnectionSupport.Hierarchy).ExpandPath(this.GetCurrentObject().GetPath(), false, true);
		if (node == null)
		{
			// A path that no longer leads to a node is reported as the object not existing, using
			// its full name.
			throw new NotExistedException(this.GetCurrentObject().FullName);
		}
		// The found node is selected in its own hierarchy's window, and the explorer is brought to
		// the front afterwards.
		node.ParentHierarchy.HierarchyWindow.SelectNode(node, true);
        JallaRel.DbTools.ServiceManager.Explorer.Window.Activate();
    }
}
