/*
 * Hosts one database object in a multi-view document: a design view backed by an object editor, a
 * text view of its source or DDL and, for tables, an optional data view. Initialize binds the
 * document to the object, subscribes to the hierarchy's change and delete events and the manager's
 * rename event, and builds the views or reuses them; a call made after objId is set counts as a
 * reload. Saving runs edited source text as SQL or goes through the editor's ApplyChanges, then
 * updates the manager and hierarchy. objId is the shared key for matching hierarchy events and
 * looking up the current object, and isApplyingParserData keeps the document's own changes from
 * triggering reloads.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs.Common;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;

using VelneNo.Syntax;
using Microsoft.VisualStudio.Shell;
using System.ComponentModel;


internal class DbObjectDocument : CommandHandlers, IDbObjectDocument
{
  private DbObjectManager manager;
  /// <summary>
  /// Manager key for the bound object. It is null until the first Initialize, which is how later
  /// calls are recognized as reloads, and it is compared against hierarchy nodes and rename events.
  /// </summary>
  private string objId;
  /// <summary>
  /// Recomputed from the object in UpdateDocumentProperties; a change raises the window's
  /// document-state notification.
  /// </summary>
  private string moniker;
  
  /// <summary>
  /// Local reference to the bound object; the DbObject property prefers the manager's instance
  /// unless this one is not yet created.
  /// </summary>
  private DbObject object_;
  /// <summary>
  /// Set in OnActiveViewChanged; Initialize and ReloadObject check it to decide whether the text
  /// view needs a full describe.
  /// </summary>
  private IDocumentView currentView;
  private DbObjectEditor editor;
  /// <summary>
  /// True while OnSave runs, so IsNeedReload refuses reloads raised by the save's own hierarchy
  /// updates.
  /// </summary>
  protected bool isSaving;
  private NodeEventHandler onObjectChanged;
  private NodeEventHandler onObjectDeleted;
  private DbObjectRenamedEventHandler onObjectRenamed;
  private HierarchyBase hierarchy;
  /// <summary>
  /// When set, the editor is neither initialized nor shown, the object is not described from the
  /// database, and StartExecution does nothing.
  /// </summary>
  private bool isLocked;
  private bool isPinned;
  private bool isReloading;
  /// <summary>
  /// Marks the data grid as stale; set when the query cannot run now and consumed when the data
  /// view is next activated.
  /// </summary>
  private bool refreshData;
  /// <summary>
  /// Optional transform applied to generated DDL or source text before it is placed in the text
  /// view.
  /// </summary>
  protected TextTransformer textFilter;

  public DbObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy window, INode node, string moniker)
    : base(factory, window, node, moniker)
  {
    if (moniker == null || moniker == "")
      moniker = JallaRel.DbTools.Utils.ConfigRes.Design;
    // The handlers are wrapped once and stored so that Initialize and Dispose unsubscribe the same
    // delegate instances they subscribed.
    onObjectChanged = new NodeEventHandler(OnObjectChanged);
    onObjectDeleted = new NodeEventHandler(OnObjectDeleted);
    onObjectRenamed = new DbObjectRenamedEventHandler(OnObjectDbObjectRenamed);
  }

  /// <summary>
  /// Lets derived documents suppress the data view for tables; only read during Initialize.
  /// </summary>
  protected bool showDataView = true;

  /// <summary>
  /// Detaches from the hierarchy and manager events before base disposal so those longer-lived
  /// sources stop calling into this document.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    object_ = null;
    if (hierarchy != null)
    {
      hierarchy.NodeChanged -= onObjectChanged;
      hierarchy.NodeDeleted -= onObjectDeleted;
      hierarchy = null;
    }
    if (manager != null)
    {
      manager.DbObjectRenamed -= onObjectRenamed;
      manager = null;
    }
    base.Dispose(disposing);
  }
  
  public IHierarchy DbObjectHierarchy
  {
    get { return hierarchy; }
  }

  public override string Moniker
  {
    get { return moniker; }
  }

  public bool IsLocked()
  {
    return isLocked;
  }

  public void SetLocked(bool value)
  {
    isLocked = value;
  }
  
  public override SqlExecutor SqlExecutor
  {
    get
    {
      // Extra setup runs only while the base field is still null, so the first use gets an
      // executor with no error provider and SQL type None.
      if (base.sqlExecutor == null)
      {
        base.SqlExecutor.ErrorProvider = null;
        base.sqlExecutor.SetSqlType(SqlType.None);
      }
      return base.SqlExecutor;
    }
  }

  private bool NeedPinDocument()
  {
    // Pins when the global option is on; source objects can also be pinned by a second option.
    bool needPin = (bool)ServiceManager.Options.GetValue("PinDocumentByDefault");

    if (this.object_ is DbSourceObject)
      return needPin || (bool)ServiceManager.Options.GetValue("PinDocumentDbSourceObject");
    else
      return needPin;
  }

  public virtual void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject)
  {
    // A non-null objId means Initialize already ran, so views are reused instead of created.
    this.SetReloading(this.objId != null);

    try
    {
      // Assume the editor still needs a full describe; cleared only once the object has been fully
      // described for the text view.
      isMultipleModification = true;
      // Reloading over unsaved edits asks whether to save first. While the document is being
      // debugged the prompt has no Cancel button, and a failed save does not stop the reload.
      if (IsReloading && Modified)
      {
        int res = 0;
        if (ServiceManager.Debugger.IsDocumentDebugging(moniker))
        {
          res = ServiceManager.Messages.ShowCustomMessage(null, 
            String.Format(ResourceStrings2.DbObjectDocument_QuestionSaveChanges(), Name), ServiceManager.Messages.DefaultCaption, 
            new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton },
            0, 1, MessageBoxIcon.Question);
        }
        else
        {
          res = ServiceManager.Messages.ShowCustomMessage(null, 
            String.Format(ResourceStrings2.DbObjectDocument_QuestionSaveChanges(), Name), ServiceManager.Messages.DefaultCaption,
            new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.CancelButton() }, 
            0, 2, MessageBoxIcon.Question);
        }
        // 0 saves; 1 (No) falls through and discards the edits; -1 or 2 abandon the reload, and
        // the finally block still clears the reloading flag.
        switch (res)
        {
          case 0:
            if (!ServiceManager.Documents.SaveDocument(this, false, null))
            {
              if(!ServiceManager.Debugger.IsDocumentDebugging(moniker))
                return;
            }
            break;
          case -1: //closed
          case 2: //Cancel
            return;
        }
      }
      // If the text view is active the object is fully described; otherwise only the General
      // section is, leaving isMultipleModification set so the first switch to the text view asks
      // the editor for the rest.
      if (!isLocked && !(dbObject as DbObject).IsNotCreated)
      {
        if (currentView != null && currentView.Control == sourceTextView)
        {
          dbObject.Describe(false);
          isMultipleModification = false;
        }
        else
          (dbObject as DbObject).PartialDescribe(false, "General");
      }

      Modified = false;
      // Subscriptions move from the previous hierarchy to the new one so repeated Initialize calls
      // never stack handlers.
      if (hierarchy != null)
      {
        hierarchy.NodeChanged -= onObjectChanged;
        hierarchy.NodeDeleted -= onObjectDeleted;
      }
      hierarchy = (HierarchyBase)dbObjectHierarchy;
      dbObjectHierarchy.NodeChanged += onObjectChanged;
      dbObjectHierarchy.NodeDeleted += onObjectDeleted;
      object_ = dbObject as DbObject;

      DataConnectionSupport connectionSupport = (DataConnectionSupport)dbObject.ConnectionSupport;
      ConnectionSupport = connectionSupport;
      if (manager != null)
        manager.DbObjectRenamed -= onObjectRenamed;
      manager = (DbObjectManager)connectionSupport.DbObjectManager;
      manager.DbObjectRenamed += onObjectRenamed;
      // The id combines object type, full name and owner type; IsPassedObjectId rebuilds it the
      // same way for hierarchy nodes.
      objId = manager.GetObjectId(dbObject.GetType(), dbObject.FullName,
        object_.OwnerObject != null ? object_.OwnerObject.GetType() : null);

      UpdateDocumentProperties(dbObject as DbObject);

      OnReload();

      SetNotCreated((dbObject as DbObject).IsNotCreated);

      // Pinning and the tab icon are set only on first initialization; a not-created object takes
      // its type's generic icon because no node exists for it yet.
      if (!IsReloading)
      {
        this.IsPinned = NeedPinDocument();

        DbObjectNodeFactory nodeFactory = ((DataConnectionSupport)dbObject.ConnectionSupport).DbObjectNodeFactory;
        if (((DbObject)dbObject).IsNotCreated)
          ImageId = nodeFactory.GetNodeImageIndex(dbObject.ObjectType);
        else
        {
          INode node = nodeFactory.CreateNode(dbObject);
          ImageId = node.IconIndex;
        }
      }

      // The editor is created once per document from the connection's editor factory; on reload
      // its change handler is detached here and reattached below so it fires once per change.
      if (editor == null)
      {
        IDbObjectEditorFactory oef = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
        editor = (DbObjectEditor)oef.CreateEditor(dbObject.ObjectType);
      }
      else
        editor.DbObjectChanged -= DbObjectChangedHandler;

      CommandContext designView = null;
      if (editor != null)
      {
        if (!IsReloading)
        {
          designView = new CommandContext(JallaRel.DbTools.Utils.ConfigRes.Design,
            ResourceStrings2.DesignCaption(), ServiceManager.Commands.Contexts[editor.ContextName], string.Empty, 1304, 1404);
          designView.Control = editor;
          designView.Visible = true;
        }
        // A locked document leaves the editor uninitialized, though its change handler is still
        // attached.
        if (!isLocked)
          editor.Initialize(dbObject, this);
        editor.DbObjectChanged += DbObjectChangedHandler;
      }

      CommandContext sourceView;
      // On reload the existing text view is fetched by name instead of being recreated.
      if (IsReloading)
        sourceView = (CommandContext)Views[JallaRel.DbTools.Utils.ConfigRes.Text];
      else
        sourceView = new CommandContext(JallaRel.DbTools.Utils.ConfigRes.Text, GlossaryRes.Text, null, string.Empty, 1300, 1400);

      CreateViewControl(sourceView);

      CommandContext dataView = null;
      // Only tables get a data view. It is visible when the option asks for it or the document was
      // opened on the data view, and its control is built and marked stale only when visible.
      if (DbObject is IDbTable && showDataView)
      {
        if (IsReloading)
          dataView = (CommandContext)Views[JallaRel.DbTools.Utils.ConfigRes.Data];
        else
        {
          dataView = new CommandContext(JallaRel.DbTools.Utils.ConfigRes.Data, GlossaryRes.Data, ServiceManager.Commands.Contexts[JallaRel.DbTools.Utils.ConfigRes.DataContext], string.Empty, 1302, 1402);
          dataView.Visible = (bool)ServiceManager.Options.GetValue("ShowTableDataView") || viewName == JallaRel.DbTools.Utils.ConfigRes.Data;
          if (dataView.Visible)
          {
            CreateViewControl(dataView);
            refreshData = true;
          }
        }
      }

      (sourceTextView.Parser as SqlSyntaxParser).DocumentMoniker = Moniker;
    
      // Source objects show the editable text view first and design second; other objects open on
      // design with a read-only DDL text view that has code completion turned off.
      if (dbObject is DbSourceObject)
      {
        isModifiedCached = Modified;
        Describe(dbObject, false);
        // On reload the views are already in multiView, so they are added only on first
        // initialization.
        if (!IsReloading)
          multiView.Add(sourceView);
        if (designView != null)
          multiView.Add(designView);
      }
      else
      {
        (sourceTextView.Parser as SqlSyntaxParser).Options &= ~SyntaxOptions.CodeCompletion;
        sourceTextView.ReadOnly = true;
        if (!IsReloading)
        {
          multiView.Add(designView);
          multiView.Add(sourceView);
          if (dataView != null)
            multiView.Add(dataView);
        }
        else
        {
          // On reload of a non-source object the DDL is regenerated only when the text view is
          // current, and the data grid is re-queried or cleared.
          if (currentView == sourceView)
            Describe(dbObject, false);
          DisableData(object_);
        }
      }
    }
    finally
    {
      this.SetReloading(false);
    }
    // Runs after the finally block, so the text view gains the code context for source objects or
    // the code-object context for triggers once the document is set up.
    if (dbObject is DbSourceObject)
    {
      (multiView[JallaRel.DbTools.Utils.ConfigRes.Text] as CommandContext).SupportCommandContext(ServiceManager.Commands.Contexts[JallaRel.DbTools.Utils.ConfigRes.CodeContext]);
    }
    else if (dbObject is DbTrigger)
      (multiView[JallaRel.DbTools.Utils.ConfigRes.Text] as CommandContext).SupportCommandContext(
        ServiceManager.Commands.Contexts[JallaRel.DbTools.Utils.ConfigRes.CodeObjectContext]);
  }

  /// <summary>
  /// Reactivation shows the design editor again unless the document is locked.
  /// </summary>
  public override void OnActivate()
  {
    base.OnActivate();
    if (editor != null && !isLocked)
    {
      editor.Visible = true;
    }
  }

  /// <summary>
  /// Switching to the design view after source edits must reconcile text and editor: Yes saves and
  /// cancels the switch if the save fails; No re-describes from the database and reloads the
  /// editor, dropping the edits; Cancel stays. With nothing modified the No path runs without
  /// asking.
  /// </summary>
  public override void OnActiveViewChanging(IDocumentView view, ref bool cancel)
  {
    if (view.Control == editor)
    {
      if (isModifiedCached)
      {
        int result;
        if (!Modified)
          result = 1;
        else
          result = ServiceManager.Messages.ShowCustomMessage(null,
            ResourceStrings2.DbObjectDocument_QuestionApplyChangesToDatabase(),ServiceManager.Messages.DefaultCaption,
            new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, ResourceStrings2.CancelButton() },
            0, 2, MessageBoxIcon.Question);

        if (result == 0)
          cancel = !ServiceManager.Documents.SaveDocument(this, false, null);
        else if (result == 1)
        {
          // The text view's own modified flag is restored after the reload so its pending edits
          // still show.
          bool isModified = sourceTextView.Modified;

          Describe(DbObject, true);
          editor.Reload(object_);
          Modified = false;

          if (isModified)
            sourceTextView.Modified = true;
        }
        else
          cancel = true;
      }
    }
    else if (!isLocked && !IsNew &&
             editor != null && view.Control == sourceTextView && isMultipleModification)
    {
      // The first switch to the text view of an existing object asks the editor for a full
      // describe, once per initialization.
      editor.FullDescribeObject();
      isMultipleModification = false;
    }
  }

  /// <summary>
  /// Pushes editor state into the newly active view. isApplyingParserData brackets the text
  /// assignment so OnObjectChanged ignores hierarchy changes raised meanwhile.
  /// </summary>
  public override void OnActiveViewChanged(IDocumentView view)
  {
    currentView = view;

    if (!isLocked)
    {
      if (view.Control == editor)
        editor.UpdateSelectedObject();
      else if (editor != null)
      {
        isApplyingParserData = true;
        try
        {
          if (view.Name == JallaRel.DbTools.Utils.ConfigRes.Text)
          {
            string text = editor.GetCurrentDdlText();
            if (textFilter != null)
            {
              text = textFilter.TransformText(text);
            }
            if (editor.LocalObject is DbSourceObject)
            {
              // For source objects the text view is replaced only when it is editable and differs
              // from the object's stored source; other objects just get the regenerated DDL.
              if (!sourceTextView.ReadOnly && ((DbSourceObject)editor.LocalObject).SourceText != sourceTextView.Text)
                sourceTextView.ReplaceText(new Point(0, 0), new Point(text.Length, text.Length), text);
            }
            else
              Text = text;
          }
          else if (view.Name == JallaRel.DbTools.Utils.ConfigRes.Data)
          {
            // The grid control is built on first activation and re-queried only when marked stale.
            CreateViewControl(view);
            if (refreshData)
            {
              DisableData(object_);
            }
          }
        }
        finally
        {
          isApplyingParserData = false;
        }
      }
    }
  }

  public override void OnSave(string fileName)
  {
    if (Modified)
    {
      // Saving is refused while the connection's hierarchy is refreshing. Old errors for this
      // document are cleared because the executor below reports new ones back through this
      // document.
      if (ConnectionSupport.Hierarchy.IsRefreshing)
      {
        throw new DbToolsException(ResourceStrings2.DbObjectDocument_ObjectManagerIsBusy());
      }
      ServiceManager.ErrorList.RemoveErrors(this);

      isSaving = true;
      try
      {
        bool isModified = true;

        DbObject object_ = (DbObject)DbObject;
        string oldFullName = object_.FullName;
        string oldName = object_.Name;

        // The SQL path is taken only for source objects whose text view is active; everything else
        // is saved by the design editor.
        bool isSourceObject = object_ is DbSourceObject && Window.ActiveView.Control == sourceTextView;
        if (isSourceObject)
        {
          // Edits go to the Clone result; CopyTo writes them into the bound object only after
          // SaveSourceObject returns without throwing.
          DbSourceObject modObj = (DbSourceObject)object_.Clone();

          if(!object_.IsNotCreated)
            modObj.Describe(true);

          modObj.SourceText = this.Text;
          // A separate executor is used so output activation and error reporting differ from the
          // document's data executor.
          SqlExecutor execSql = (SqlExecutor)Factory.CreateObject("SqlExecutor");
          execSql.ActivateOutput = false;
          execSql.SetSqlType(SqlType.None);
          execSql.ErrorProvider = this;
          execSql.Name = modObj.ObjectType + " : " + modObj.FullName;
          execSql.Moniker = Moniker;
          execSql.ConnectionSupport = ConnectionSupport;
          MiscUtils.AddSqlToOutput(modObj, String.Empty, false);
          ServiceManager.Wait.Start();
          try
          {
            // New objects pass null as the existing object; otherwise the bound object goes along
            // with the DDL.
            execSql.SaveSourceObject(modObj.GetDdlText(null), modObj.IsNotCreated ? null : object_);
          }
          finally
          {
            ServiceManager.Wait.Stop();
            MiscUtils.AddSqlToOutput(null, String.Format(JallaRel.DbTools.StringsRes.DbObjectDocument_SavingObjectDone, modObj.FullName), false);
          }
          modObj.OnSave();
          modObj.CopyTo(object_);

          Describe(object_, true, oldName);
        }
        else
        {
          // If the editor declines, returning here skips the manager and hierarchy updates and
          // leaves the document modified.
          if (editor.ConfirmApplyChanges())
          {
            isModified = editor.ApplyChanges();
            Describe(object_, isModified, oldName);
          }
          else
            return;
        }
        // A newly created object replaces any entry stored under the old id and gets a hierarchy
        // node only when the connection uses schemas or its owner is the connection's database.
        if (object_.IsNotCreated)
        {
          object_.IsNotCreated = false;
          if (editor != null)
            editor.LocalObject.IsNotCreated = false;
          IDbObject mainObj = manager.GetObject(objId);
          if (mainObj != null)
            manager.RemoveObject(mainObj);
          manager.AddObject(object_);
          if ((object_.ConnectionSupport.SchemaType != SchemaType.None) || (object_.Owner == ((DataConnectionSupport)object_.ConnectionSupport).Database))
          {
            INode node = hierarchy.AddObject(object_);
            ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
          }
        }
        else if (isModified)
        {
          // The manager rename happens before ModifyObject, and isApplyingParserData stops the
          // resulting NodeChanged from reloading this document.
          if (oldFullName != object_.FullName)
            manager.RenameObject(object_, object_.FullName);

          isApplyingParserData = true;
          try
          {
            hierarchy.ModifyObject(object_);
          }
          finally
          {
            isApplyingParserData = false;
          }
        }
        SetNotCreated(false);
        // After a real change the editor and text are regenerated, the grid is refreshed, and the
        // id and moniker are recomputed because the full name may have changed.
        if (isModified)
        {
          GenerateTextSource(object_);
          setSourceText = true;
          if (!isSourceObject)
            Describe(object_, false);
          DisableData(object_);
          objId = manager.GetObjectId(object_.GetType(), object_.FullName,
            object_.OwnerObject != null ? object_.OwnerObject.GetType() : null);
          UpdateDocumentProperties(object_);
          OnReload();
        }
        Modified = false;
      }
      finally
      {
        isSaving = false;
      }
    }
  }
  
  public override bool CanUndo
  {
    get
    {
      // In the design view undo means reverting to the database state, so it is available whenever
      // the document is modified.
      if (Window.ActiveView.Name == JallaRel.DbTools.Utils.ConfigRes.Design)
        return Modified;
      else
        return base.CanUndo;
    }
  }
  
  public override void Undo()
  {
    UndoInternal(false);
  }

  /// <summary>
  /// Reverts in the design view, or whenever interrupt is set by an external change, by reloading
  /// the editor and re-describing from the database; other views use the text undo. Exceptions are
  /// reported, not thrown, and isReverting brackets the work.
  /// </summary>
  private void UndoInternal(bool interrupt)
  {
    isReverting = true;
    try
    {
      try
      {
        if (Window != null && Window.ActiveView != null)
        {
          if (Window.ActiveView.Name == JallaRel.DbTools.Utils.ConfigRes.Design || interrupt)
          {
            IDbObject dboImpl = DbObject;
            GenerateTextSource(dboImpl);
            Describe(dboImpl, true);
            Modified = false;
            OnReload();
            return;
          }
        }
        base.Undo();
      }
      catch (Exception ex)
      {
        ServiceManager.HandleException(this, ex);
      }
    }
    finally
    {
      isReverting = false;
    }
  }

  /// <summary>
  /// Re-initializes the editor from the current object. If the editor had no local object, its text
  /// is regenerated and it is made visible even if initialization throws; rerunning
  /// OnActiveViewChanged with refreshData on refreshes the active view.
  /// </summary>
  public void ReloadObject()
  {
    DbObject objeto = (DbObject)DbObject;
    if (editor != null)
    {
      bool returnvalue = (editor.LocalObject == null);
      try
      {
        editor.Initialize(objeto, this);
        if (returnvalue)
          GenerateTextSource(objeto);
        if (!IsNew && currentView != null && currentView.Control == sourceTextView)
        {
          editor.FullDescribeObject();
        }
        refreshData = true;
        OnActiveViewChanged(currentView);
      }
      finally
      {
        if (returnvalue)
          editor.Visible = true;
      }
    }
    else
    {
      Describe(objeto, true);
    }
    Modified = false;
    OnReload();
  }

  /// <summary>
  /// Runs the query immediately only when the object exists and the data view is visible, built and
  /// active; otherwise the grid is cleared and marked stale for the next activation.
  /// </summary>
  private void DisableData(DbObject mObject)
  {
    IDocumentView dView = multiView[JallaRel.DbTools.Utils.ConfigRes.Data];
    if (!mObject.IsNotCreated && dView != null && dView.Visible && dView.Control != null &&
      Window.ActiveView == dView)
    {
      ((IDataView)dView.Control).Clear();
      refreshData = false;
      StartExecution();
    }
    else
    {
      refreshData = true;
      if (dView != null && dView.Control != null)
        ((IDataView)dView.Control).Clear();
    }
  }

  private void GenerateTextSource(IDbObject dbObject)
  {
    if (editor != null)
    {
      // Loading is raised while the editor reloads from the object.
      editor.Loading = true;
      editor.Reload(dbObject);
      editor.Loading = false;
    }
  }

  protected override bool CanShowData()
  {
    return !object_.IsNotCreated;
  }

  /// <summary>
  /// After the base builds the control, the text view's SQL parser (reused if present, else
  /// created) gets the connection's completion provider.
  /// </summary>
  protected override void CreateViewControl(IDocumentView view)
  {
    base.CreateViewControl(view);
    if (sourceTextView != null && view.Control == sourceTextView)
    { 
      SqlSyntaxParser prsr = sourceTextView.Parser as SqlSyntaxParser;
      if (prsr == null)
      {
        prsr = (SqlSyntaxParser)Factory.CreateObject("SyntaxParser");
      }
      (prsr.CompletionRepository as IDbCompletionRepository).CodeCompletionProvider = (ConnectionSupport as DataConnectionSupport).CompletionProvider;
      sourceTextView.Parser = prsr;
    }
  }    

  /// <summary>
  /// Used after saves: re-reads the General section only when cached is true.
  /// </summary>
  private void Describe(DbObject dbObject, bool cached, string oldName)
  {
    if (cached)
    {
      dbObject.PartialDescribe(true, "General");
    }
  }

  /// <summary>
  /// Matches a hierarchy node to this document by rebuilding the manager id from its object; nodes
  /// without a DbObject never match.
  /// </summary>
  private bool IsPassedObjectId(INode node)
  {
    DbObject dbo = node.NodeObject as DbObject;
    if (dbo != null)
    {
      Type ownerType = null;
      if (dbo.OwnerObject != null)
        ownerType = dbo.OwnerObject.GetType();
      string id = manager.GetObjectId(dbo.GetType(), dbo.FullName, ownerType);
      return id == objId;
    }
    return false;
  }

  /// <summary>
  /// Fills the text view with source text for source objects or generated DDL otherwise, after a
  /// database describe when flush is set and the object exists.
  /// </summary>
  private void Describe(IDbObject dbObject, bool flush)
  {
    DbSourceObject obj = dbObject as DbSourceObject;
    isApplyingParserData = true;
    try
    {
      if (flush && !((dbObject as DbObject).IsNotCreated))
      {
        dbObject.Describe(false);
      }
      string text;
      if (obj != null)
        text = obj.SourceText;
      else
        text = dbObject.GetDdlText(null);

      if (textFilter != null)
      {
        text = textFilter.TransformText(text);
      }

      Text = text;
    }
    finally
    {
      isApplyingParserData = false;
    }
  }
  
  /// <summary>
  /// Non-procedure objects run a select-all query in the data view when the executor is idle,
  /// logging failures. An existing stored procedure first offers to save unsaved changes; Cancel
  /// throws OperationAbortedException and a failed save skips execution.
  /// </summary>
  public override void StartExecution()
  {
    if (isLocked)
      return;

    DbStoredProcedure proc = object_ as DbStoredProcedure;
    if (proc == null)
    {
      try
      {
        if (SqlExecutor.IsDone)
        {
          SqlExecutor.Name = Name;
          SqlExecutor.Moniker = Moniker;
          SqlExecutor.Sql = String.Format(JallaRel.DbTools.Utils.ConfigRes.SelectAllFrom, object_.FullName);
          SqlExecutor.IsFragmentaryExecute = false;
          PrepareDataView();
          SqlExecutor.Invoke();
        }
      }
      catch (Exception exception)
      {
        Tracer.WriteException(exception);
      }
    }
    else
    {
      if (!proc.IsNotCreated)
      {
        if (Modified)
        {
          int retok = ServiceManager.Messages.ShowCustomMessage(null, 
            ResourceStrings2.PromptSaveQuestion(), Application.SafeTopLevelCaptionFormat,
            new string[] { ResourceStrings2.YesButton(), GlossaryRes.NoButton, ResourceStrings2.CancelButton() },
            0, 2, MessageBoxIcon.Asterisk);
          if (retok == 0)
          {
            if (!ServiceManager.Documents.SaveDocument(this, false, null))
              return;
          }
          else  if (retok == 2)
          {
            throw new OperationAbortedException();
          }
        }
        SqlExecutor.ExecuteStoredProcedure(proc);
      }
    }
  }

  protected virtual void UpdateDocumentProperties(DbObject dbObject)
  {
    // Name is type, " : ", full name; an object of type Table named dbo.Orders gives "Table :
    // dbo.Orders".
    Name = dbObject.ObjectType + " : " + dbObject.FullName;

    string old = moniker;
    moniker = DocumentHelper.DescribeDbObject(dbObject);

    // The window is notified only when the moniker changed, no reload grace period is active and a
    // window exists.
    if (old != moniker && !IsReloadingGracePeriod && Window != null)
    {
      Window.OnDocumentStateChanged();
    }
  }

  /// <summary>
  /// Extension point called after the document is loaded, saved, reverted or reloaded.
  /// </summary>
  protected virtual void OnReload()
  {
  }

  /// <summary>
  /// Reloads are refused during a save; with unsaved changes the user decides, otherwise they are
  /// accepted.
  /// </summary>
  protected virtual bool IsNeedReload()
  {
    if (!isSaving)
    {
      if (Modified)
        return ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.DbObjectDocument_QuestionConfirmReload(), Name);
      return true;
    }
    return false;
  }

  #region Event Handling

  private void DbObjectChangedHandler(object sender, EventArgs e)
  {
    Modified = true;
  }

  /// <summary>
  /// Changes to this object in the hierarchy revert the document to the database state, unless they
  /// came from this document or the user declines.
  /// </summary>
  private void OnObjectChanged(object sender, NodeEventArgs e)
  {
    if (!isApplyingParserData && IsPassedObjectId(e.Node) && IsNeedReload())
    {
      this.UndoInternal(true);
    }
  }

  /// <summary>
  /// If the user keeps the document after its object is deleted, it becomes an unsaved not-created
  /// object rebuilt from the editor's local state, so saving recreates it.
  /// </summary>
  private void OnObjectDeleted(object sender, NodeEventArgs e)
  {
    if (IsPassedObjectId(e.Node))
    {
      bool res = ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.DbObjectDocument_QuestionConfirmObjectDeleted(), Name);
      if (res)
        ServiceManager.Documents.CloseDocument(this, SaveChanges.No);
      else
      {
        SetNotCreated(true);
        object_ = e.Node.NodeObject as DbObject;
        object_.IsNotCreated = true;
        if(editor != null) 
        {
          editor.LocalObject.IsNotCreated = true;
          editor.LocalObject.CopyTo(object_);
        }
        ReloadObject();
        this.Modified = true;

        this.Window.OnDocumentStateChanged();
      }
    }
  }

  private void OnObjectDbObjectRenamed(object sender, DbObjectRenamedEventArgs e)
  {
    // Follows renames by matching the old id and adopting the new one, then refreshes name and
    // moniker.
    if (objId == (string)e.OldId)
    {
      objId = (string)e.NewId;
      UpdateDocumentProperties((DbObject)e.DbObject);
    }
  }

  #endregion

  #region Implementation of IDbObjectDocument

  public override bool Debuggable
  {
    get
    {
      // Procedures and triggers count as debuggable, but CanLaunchDebug allows launching only for
      // procedures.
      return (object_ is DbStoredProcedure) || (this.DbObject is DbTrigger);
    }
  }

  public override bool CanLaunchDebug
  {
    get
    {
      if (object_ is DbStoredProcedure)
      {
        return true;
      }
      return false;
    }
  }

  public IDbObject DbObject
  {
    get
    {
      // Created objects are read from the manager so updates made elsewhere are seen; the local
      // object is used when it is not created or the manager has no entry for objId.
      DbObject result = null;
      if (object_ == null || !object_.IsNotCreated)
      {
        result = (DbObject)manager.GetObject(objId);
      }
      if (result == null)
      {
        result = object_;
      }
      return result;
    }
  }

  public bool IsPinned
  {
    get { return isPinned; }
    set { isPinned = value; }
  }

  public bool IsReloading
  {
    get { return isReloading; }
  }

  /// <summary>
  /// Set at the start of Initialize and cleared in its finally block.
  /// </summary>
  public void SetReloading(bool value)
  {
    isReloading = value;
  }

  #endregion
}
