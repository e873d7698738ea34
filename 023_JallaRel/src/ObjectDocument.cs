/*
 * Hosts one database object in a tabbed document with an object editor tab, a DDL or source-text
 * tab and, for tables, a data tab. Initialize binds the document to an object and a hierarchy,
 * loads its description, subscribes to node and rename events, and builds the views on the first
 * call while reusing them on later calls, which count as reloads. Save either runs edited source
 * text on a clone through a fresh SQL executor or applies the editor's changes. It then registers
 * or renames the object in the object manager and refreshes completion, the hierarchy node, the
 * data view and the document key. myDbObjectId links the document to the manager's registry, and
 * the node, delete and rename handlers match against it. myIgnoreChanges and myIsSaving keep the
 * document's own text updates and saves from being handled as outside changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using VelneNo.Syntax;

internal class ObjectDocument : DbDocumentBase, IDbObjectDocument
{
   #region Constructors and Destructor
   
   /// <summary>
   /// The three handler delegates are created once here and kept in fields, so every later += and
   /// -= in Initialize and Detach uses the same instances and unsubscription actually removes them.
   /// </summary>
   public ObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode node, 
      string name)
      : base(factory, hierarchy, node, name)
   {
      myNodeChangedHandler = new NodeEventHandler(HierarchyNodeChanged);
      myNodeDeletedHandler= new NodeEventHandler(HierarchyNodeDeleted);
      myObjectRenamedHandler = new DbObjectRenamedEventHandler(DbObjectRenamed);
   }

   /// <summary>
   /// Drops the object reference, then unsubscribes from the hierarchy and the object manager using
   /// the stored delegates. The base Detach runs last, after this document's own subscriptions are
   /// gone.
   /// </summary>
   public override void Detach()
   {
      myDbObject = null;
      
      // Both sources are only set by Initialize, so a document that was never initialized skips
      // unsubscribing.
      if (myHierarchy != null)
      {
         myHierarchy.NodeChanged -= myNodeChangedHandler;
         myHierarchy.NodeDeleted -= myNodeDeletedHandler;
      }

      if (myDbObjectManager != null)
      {
         myDbObjectManager.DbObjectRenamed -= myObjectRenamedHandler;
      }

      base.Detach();
   }
   
   #endregion

   #region Public & Internal Properties

   public IHierarchy GetHierarchy()
   {
      return myHierarchy;
   }

   public override string GetDocumentKey()
   {
      return myDocumentKey;
   }

   public bool IsLocked()
   {
      return myIsLocked;
   }

   /// <summary>
   /// While locked, Initialize skips describing the object and initializing the editor,
   /// ActivateView skips its view refresh, and Execute does nothing.
   /// </summary>
   public void SetLocked(bool value)
   {
      myIsLocked = value;
   }
   
   /// <summary>
   /// If myScriptRunner is still null, the runner returned by the base gets its error provider set
   /// to null before it is returned; otherwise the base runner is returned unchanged.
   /// </summary>
   public override SqlScriptRunner GetExecutor()
   {
      if (myScriptRunner == null)
      {
         base.GetExecutor().SetErrorProvider(null);
      }
      return base.GetExecutor();
   }

   #endregion

   #region Private Methods

   /// <summary>
   /// Determines wether source text edited in the document editor window is promoted to the 
   /// objects source definition after a certain period of inactivity in the document editor 
   /// window.
   /// </summary>
   private bool ShouldPinDocument()
   {
      // Example: with PinDocumentByDefault false and PinDocumentDbSourceObject true, only source
      // objects such as procedures get pinned; with the first option true, every object is pinned.
      bool pinDocument = (bool)ServiceManager.Options.GetValue("PinDocumentByDefault");
      if (myDbObject is DbSourceObject)
      {
         return pinDocument || (bool)ServiceManager.Options.GetValue("PinDocumentDbSourceObject");
      }
      return pinDocument;
   }

   #endregion

   #region IDbObjectDocument Members

   /// <summary>
   /// Binds the document to dbObject and runs both the first load and every reload. Any early
   /// return still passes through the finally, which clears the reloading flag.
   /// </summary>
   public virtual void Initialize(IHierarchy hierarchy, IDbObject dbObject)
   {
      // The first call finds myDbObjectId null and counts as a first load; once the id is set
      // below, every later call counts as a reload that reuses the existing views.
      SetReloading(myDbObjectId != null);
      try
      {
         myDescribePending = true;
         int ret;

         if (myIsReloading && IsModified())
         {
            // While debugging, the prompt offers only Yes and No, so the reload cannot be
            // cancelled.
            if (ServiceManager.Debugger.IsDocumentDebugging(myDocumentKey))
            {
               ret = ServiceManager.Messages.ShowCustomMessage(null,
                  string.Format(UiStrings.PromptReloadModified(), FormatName()), 
                  ServiceManager.Messages.DefaultCaption, 
                  new string[] {UiStrings.Yes(), UiStrings.No()}, 
                  0, 1, MessageBoxIcon.Question);
            }
            else
            {
               ret = ServiceManager.Messages.ShowCustomMessage(null,
                  string.Format(UiStrings.PromptReloadModified(), FormatName()), 
                  ServiceManager.Messages.DefaultCaption, 
                  new string[] {UiStrings.Yes(), UiStrings.No(), UiStrings.Cancel()}, 
                  0, 2, MessageBoxIcon.Question);
            }

            switch (ret)
            {
               // A failed save stops the reload, except while debugging, where the reload goes
               // ahead anyway.
               case 0: // Yes
                  if (!ServiceManager.Documents.SaveDocument(this, false, null) && 
                     !ServiceManager.Debugger.IsDocumentDebugging(myDocumentKey))
                     return;
                  break;
               case 1: // No
                  break;
               // -1 is handled like Cancel and leaves the document untouched; the DDL context
               // change after the finally is skipped too, because return leaves the method.
               case -1:
               case 2: // Cancel
                  return;
            }
         }
         
         // Locked documents and objects not yet in the database are not described. A full describe
         // is done only when the DDL tab is active; otherwise only the General part is loaded, and
         // myDescribePending stays true so ConfirmViewClose can finish the describe later.
         if (!myIsLocked && !(dbObject as DbObject).IsNotCreated)
         {
            if (myActiveView != null && myActiveView.Control == myDdlViewer)
            {
               dbObject.Describe(false);
               myDescribePending = false;
            }
            else
            {
               (dbObject as DbObject).PartialDescribe(false, "General");
            }
         }
         
         SetModified(false);

         // The old subscriptions are removed before new ones are added, so a reload does not
         // attach the handlers twice and fire each event twice.
         if (myHierarchy!=null)
         {
            myHierarchy.NodeChanged -= myNodeChangedHandler;
            myHierarchy.NodeDeleted -= myNodeDeletedHandler;
         }
         myHierarchy = (HierarchyAdapter)hierarchy;
         hierarchy.NodeChanged += myNodeChangedHandler;
         hierarchy.NodeDeleted += myNodeDeletedHandler;

         myDbObject = dbObject as DbObject;

         DataConnectionSupport support;
         support = (DataConnectionSupport)dbObject.ConnectionSupport;
         this.ConnectionSupport = support;

         // Same rule as for the hierarchy: the rename handler is moved from the old manager to the
         // new one.
         if (myDbObjectManager != null)
         {
            myDbObjectManager.DbObjectRenamed -= myObjectRenamedHandler;
         }

         myDbObjectManager = (DbObjectManager)support.DbObjectManager;
         myDbObjectManager.DbObjectRenamed += myObjectRenamedHandler;
         
         // The id is computed with a null owner type. It becomes the key for GetObject, for node
         // matching and for rename events.
         myDbObjectId = myDbObjectManager.GetObjectId(dbObject.GetType(), 
            dbObject.FullName, null);

         UpdateDocumentKey(dbObject as DbObject);
         OnObjectLoaded();
         
         SetIsNew((dbObject as DbObject).IsNotCreated);

         // Pinning and the icon are set only on the first load, so a reload keeps any pin state
         // the user has changed.
         if (!myIsReloading)
         {
            SetPinned(ShouldPinDocument());
            SetIcon((Image)IconCatalog.GetIcon(((DataConnectionSupport)dbObject.ConnectionSupport).
               DbObjectNodeFactory.GetImageIndex(dbObject.ObjectType)));
         }
#region Initialize, Create & Run commands
         
         // The editor is created once per document. On reload only its handler is detached here
         // and attached again below; delegates built from the same target and method compare
         // equal, so removing with a new EventHandler works.
         if(myExecutor == null)
         {
            ObjectEditorFactory editorFactory = (ObjectEditorFactory)dbObject.ConnectionSupport.Factory.
               CreateObject("ObjectEditorFactory");
            myExecutor = (ObjectEditor)editorFactory.CreateEditor(dbObject);
         }
         else
         {
            myExecutor.RemovePropertiesChangedHandler(new EventHandler(DocumentPropertiesChanged));
         }
         
         CommandDocumentView editCmd = null;
         if (myExecutor != null)
         {
            // The editor tab command is built only on the first load, so editCmd stays null on
            // reloads and is not added again.
            if (!myIsReloading)
            {
               editCmd = new CommandDocumentView(CommandIds.EditorView, 
                  UiStrings.EditorTabCaption(),
                  ServiceManager.Commands.Contexts[myExecutor.GetContextName()],
                  string.Empty, 
                  IconCatalog.GetIcon(1304), 
                  IconCatalog.GetIcon(1404));
               
               editCmd.SetControl((Control)myExecutor);
               editCmd.SetVisible(true);
            }

            if (!myIsLocked)
               myExecutor.Initialize(dbObject, this);
            myExecutor.AddPropertiesChangedHandler(new EventHandler(DocumentPropertiesChanged));
         }
#endregion

         // DDL or textual source.
         CommandDocumentView viewerCmd;
         // On reload the existing DDL view is looked up in the view collection instead of being
         // created again.
         if (myIsReloading)
         {
            viewerCmd = (CommandDocumentView)GetViews()[CommandIds.DdlView];
         }
         else
         {
            viewerCmd = new CommandDocumentView(CommandIds.DdlView, 
               UiStrings.DdlTabCaption(), 
               null, 
               string.Empty, 
               IconCatalog.GetIcon(1300), 
               IconCatalog.GetIcon(1400));
         }

         ConfigureView(viewerCmd);

         // Data command.
         CommandDocumentView dataCmd = null;
         if (GetDbObject() is IDbTable )
         {
            if (myIsReloading)
            {
               dataCmd = (CommandDocumentView)GetViews()[CommandIds.DataView];
            }
            else
            {
               dataCmd = new CommandDocumentView(CommandIds.DataView, 
                  UiStrings.DataTabCaption(), 
                  ServiceManager.Commands.Contexts[CommandIds.DataContext], 
                  string.Empty, 
                  IconCatalog.GetIcon(1302), 
                  IconCatalog.GetIcon(1402));
               // The data tab starts visible if the option says so or if it was the last active
               // view. Its data is not loaded here; myDataViewPending defers loading to the first
               // activation.
               dataCmd.SetVisible((bool)ServiceManager.Options.GetValue("ShowTableDataView") ||
                  myActiveViewName == CommandIds.DataView);
               if (dataCmd.IsVisible())
               {
                  ConfigureView(dataCmd);
                  myDataViewPending = true;
               }
            }
         }

         (myDdlViewer.Parser as SyntaxParser).SetOwnerName(GetDocumentKey());
         // Source objects show their editable source first and the editor second. myAllowCancelTab
         // records whether the document had unsaved changes at this point.
         if (dbObject is DbSourceObject)
         {
            myAllowCancelTab = IsModified();
            
            ApplyDbObject(dbObject, false);
            if (!myIsReloading)
            {
               myViews.Add(viewerCmd);
            }
            if (editCmd != null)
            {
               myViews.Add(editCmd);
            }
         }
         else
         {
            (myDdlViewer.Parser as SyntaxParser).Options &= ~SyntaxOptions.CodeCompletion;
            // Other objects show generated DDL that cannot be edited, so code completion is
            // switched off for it.
            myDdlViewer.ReadOnly = true;
            
            if (!myIsReloading)
            {
               myViews.Add(editCmd);
               myViews.Add(viewerCmd);
               if (dataCmd != null)
               {
                  myViews.Add(dataCmd);
               }
            }
            else
            {
               // On reload the DDL text is refreshed only if that tab is active; the data view is
               // refreshed or marked pending.
               if (myActiveView == viewerCmd)
                  ApplyDbObject(dbObject, false);
               RefreshDataView(dbObject as DbObject);
            }
         }
      }
      finally
      {
         SetReloading(false);
      }

      // Runs only when Initialize was not cancelled and gives the source tab of source objects the
      // empty command context.
      if (dbObject is DbSourceObject)
      {
         (myViews.Find(CommandIds.DdlView) as CommandDocumentView).SetContext(
            ServiceManager.Commands.Contexts[CommandIds.NoContext]);
      }
   }

   public override void ShowEditor()
   {
      base.ShowEditor();
      // The editor control is shown only when unlocked, matching Initialize, which skips editor
      // initialization for locked documents.
      if (myExecutor != null && !myIsLocked)
      {
         myExecutor.Visible = true;
      }
   }
   
   /// <summary>
   /// Leaving the editor tab may prompt to save or discard when myAllowCancelTab is set. Leaving
   /// the DDL tab completes a pending full describe for the editor's object.
   /// </summary>
   public override void ConfirmViewClose(IDocumentView cmdView, ref bool cancel)
   {
      if (cmdView.Control == myExecutor)
      {
         // Should we really handle (auto-save) changes to the 
         // description by selecting the executor cmdView?
         if(myAllowCancelTab)
         {
            int ret;
            if (!IsModified())
            {
               // An unmodified document skips the prompt and follows the No path.
               ret = 1;
            }
            else
            {
               ret = ServiceManager.Messages.ShowCustomMessage(null,
                  UiStrings.PromptSaveChanges(),
                  ServiceManager.Messages.DefaultCaption,
                  new string[] {UiStrings.Yes(), UiStrings.No(), UiStrings.Cancel()},
                  0, 2, MessageBoxIcon.Question);
            }
            
            switch (ret)
            {
               case 0:
                  cancel = !ServiceManager.Documents.SaveDocument(this, false, null);
                  break;
               case 1:
                  // No discards the editor changes by describing and re-showing the stored object
                  // and resetting the editor. The DDL viewer's own Modified flag is read first and
                  // set again afterwards so that the reset does not lose edits made in the source
                  // tab.
                  bool ddlModified = myDdlViewer.Modified;
                  ApplyDbObject(GetDbObject(), true);
                  myExecutor.ResetObject(myDbObject);
                  SetModified(false);
                  if (ddlModified)
                  {
                     myDdlViewer.Modified = true;
                  }
                  break;
               // Cancel and -1 both keep the user on the tab.
               default:
                  cancel = true;
                  break;
            }
         }
      }
      else
      {
         // Apply changes to the DDL tab to the object's description.
         if (!myIsLocked && !IsNew() && myExecutor != null && cmdView.Control == myDdlViewer && myDescribePending)
         {
            DescribeEditorObject();
            myDescribePending = false;
         }
      }
   }

   /// <summary>
   /// Gives the edited object the document object's name just for the Describe call, then restores
   /// the edited name. Example: stored name A, edited name B: Describe runs under A, then the name
   /// goes back to B, so a pending rename survives.
   /// </summary>
   public void DescribeEditorObject()
   {
      string svd = myExecutor.GetEditedObject().Name;
      myExecutor.GetEditedObject().Name = myDbObject.Name;
      myExecutor.GetEditedObject().Describe(false);
      myExecutor.GetEditedObject().Name = svd;
   }

   /// <summary>
   /// Records the active view and refreshes its content from the editor before selecting it.
   /// myIgnoreChanges is set during the text updates so the change notifications they raise are
   /// ignored, and the finally resets it even if an update throws.
   /// </summary>
   public override void ActivateView(IDocumentView cmdView)
   {
      myActiveView = cmdView;

      if (!myIsLocked)
      {
         if (cmdView.Control == myExecutor)
         {
            myExecutor.OnActivated();
         }
         else if (myExecutor != null)
         {
            myIgnoreChanges = true;
            try
            {
               if (cmdView.Name == CommandIds.DdlView)
               {
                  string ddl = myExecutor.GetDdlText();
                  if (myExecutor.GetEditedObject() is DbSourceObject)
                  {
                     // Editable source text is replaced only when the editor's source differs from
                     // the viewer's, so unchanged text keeps its undo history and caret.
                     if (!myDdlViewer.ReadOnly && 
                        ((DbSourceObject)myExecutor.GetEditedObject()).SourceText != myDdlViewer.Text)
                     {
                        myDdlViewer.ReplaceText(new Point(0, 0), new Point(ddl.Length, ddl.Length), ddl);
                     }
                  }
                  else
                  {
                     SetText(ddl);
                  }
               }
               else if (cmdView.Name == CommandIds.DataView)
               {
                  ConfigureView(cmdView);
                  // Data is fetched only if an earlier refresh was deferred by RefreshDataView or
                  // Initialize.
                  if (myDataViewPending)
                  {
                     RefreshDataView(myDbObject);
                  }
               }
            }
            finally
            {
               myIgnoreChanges = false;
            }
         }
      }
      SelectView(cmdView);
   }

   /// <summary>
   /// Persists the document: source text through a DDL run on a clone, or other changes through the
   /// editor. It then registers or renames the object and refreshes dependent state. myIsSaving is
   /// set for the whole run, so ConfirmDiscard refuses to discard while this document saves.
   /// </summary>
   public override void Save(string sqlText)
   {
      if (!IsModified())
         return;

      // Saving while the hierarchy refreshes is refused with an exception before any state
      // changes.
      if(ConnectionSupport.Hierarchy.IsRefreshing)
      {
         throw new ApplicationException(UiStrings.SaveWhileRefreshingError());
      }
      
      ServiceManager.ErrorList.RemoveErrors(this);
      myIsSaving = true;

      try
      {
         bool okToRename = true;
         DbObject clonedSourceObject = (DbObject)GetDbObject();
         string svdFullName = clonedSourceObject.FullName;
         string svdName = clonedSourceObject.Name;
         // The source path is used only for source objects whose DDL tab is active at save time.
         bool sourceChanged = clonedSourceObject is DbSourceObject && 
            GetViewManager().ActiveView.Control == myDdlViewer;

         if (sourceChanged) // Source code?
         {
            // The clone is described and given the edited text, and the DDL runs against it. The
            // document's own object is overwritten by CopyTo only after RunWithLog returns, so a
            // failing run leaves that object unchanged.
            DbSourceObject clone = (DbSourceObject)clonedSourceObject.Clone();
            if(!clonedSourceObject.IsNotCreated)
            {
               clone.Describe(true);
            }
            clone.SourceText = GetText();

            SqlScriptRunner conn = (SqlScriptRunner)myFactory.CreateObject("SqlExecutor");
            conn.SetShowResults(false);

            conn.SetErrorProvider(this);

            conn.SetCaption(string.Concat(clone.ObjectType, " : ", clone.FullName));
            conn.SetDocumentKey(GetDocumentKey());

            conn.SetConnectionSupport(ConnectionSupport);

            LogSql(clone, string.Empty, false);
            
            ServiceManager.Wait.Start();
            try
            {
               // New objects pass null as the existing object; existing ones pass the object being
               // replaced.
               conn.RunWithLog(clone.GetDdlText(), 
                  clone.IsNotCreated ? null : clonedSourceObject);
            }
            finally
            {
               // The wait indicator stops and the finished line is logged even if execution
               // throws.
               ServiceManager.Wait.Stop();
               LogSql(null, string.Format(UiStrings.ExecutionFinishedFormat(), clone.FullName), false);
            }
            
            clone.OnSave();

            clone.CopyTo(clonedSourceObject);

            UpdateCompletion(clonedSourceObject, true, svdName);
         }
         else if (myExecutor.IsModified())
         {
            // ApplyChanges returning false means no rename and no refresh of the completion,
            // editor, data view or key below. The modified flag is still cleared at the end.
            okToRename = myExecutor.ApplyChanges();

            UpdateCompletion(clonedSourceObject, okToRename, svdName);
         }
         else
         {
            // Nothing changed in either the source or the editor, so the save ends here; the
            // finally still clears myIsSaving.
            return;
         }

         // A newly created object replaces whatever was registered under the old id. Its hierarchy
         // node is selected only when the connection has a schema type or the owner is the
         // connection's database.
         if (clonedSourceObject.IsNotCreated)
         {
            clonedSourceObject.IsNotCreated = false;
            if (myExecutor != null)
            {
               myExecutor.GetEditedObject().IsNotCreated = false;
            }

            IDbObject oldObject = myDbObjectManager.GetObject(myDbObjectId);
            if(oldObject != null)
            {
               myDbObjectManager.RemoveObject(oldObject);
            }
            
            myDbObjectManager.AddObject(clonedSourceObject);
            if(clonedSourceObject.ConnectionSupport.SchemaType != SchemaType.None || 
               clonedSourceObject.Owner == ((DataConnectionSupport)clonedSourceObject.ConnectionSupport).Database)
            {
               INode node = myHierarchy.FindNode(clonedSourceObject);
               ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
            }
         }
         else if (okToRename)
         {
            // RenameObject raises DbObjectRenamed, whose handler moves myDbObjectId to the new id.
            // myIgnoreChanges keeps the node refresh from reaching HierarchyNodeChanged as an
            // outside change.
            if (svdFullName != clonedSourceObject.FullName)
            {
               myDbObjectManager.RenameObject(clonedSourceObject, clonedSourceObject.FullName);
            }
            myIgnoreChanges = true;
            try
            {
               myHierarchy.RefreshNode(clonedSourceObject);
            }
            finally
            {
               myIgnoreChanges = false;
            }
         }
         
         SetIsNew(false);
         
         if (okToRename)
         {
            ResetEditorObject(clonedSourceObject);
            // On the source path the DDL viewer already holds the saved text, so it is not
            // overwritten.
            if (!sourceChanged)
            {
               ApplyDbObject(clonedSourceObject, false);
            }
            
            RefreshDataView(clonedSourceObject);
            // The id and key are recomputed because the full name may have changed in this save.
            myDbObjectId = myDbObjectManager.GetObjectId(clonedSourceObject.GetType(), clonedSourceObject.FullName, null);
            UpdateDocumentKey(clonedSourceObject);
            OnObjectLoaded();
         }

         SetModified(false);
      }
      finally
      {
         myIsSaving = false;
      }
   }

   /// <summary>
   /// Writes to the SQL Log pane. With an object, the start header is written as its own entry
   /// before the trimmed SQL; without one, the header and the SQL go out together. hideStart only
   /// adds a leading newline. Example: LogSql(null, "done", false) writes just "done".
   /// </summary>
   public static void LogSql(IDbObject dbObject, string sql, bool hideStart)
   {
      string header = hideStart ? Environment.NewLine : string.Empty;
      if(dbObject != null)
      {
         header += string.Format(UiStrings.ExecutionStartFormat(), dbObject.FullName);

         ServiceManager.Output.OutputString("SQL Log", header, false);
         sql = sql.Trim();
      }
      else
      {
         sql = header + sql.Trim();
      }
      
      ServiceManager.Output.OutputString("SQL Log", sql, false);
   }
   #endregion

   #region Undo/Redo Notifications

   public void UndoEdit()
   {
      Undo();
   }

   #endregion

   #region Save & Reload

   /// <summary>
   /// On the editor tab saving depends only on the modified flag; other tabs use the base rule.
   /// </summary>
   public override bool CanSaveDocument()
   {
      if(GetViewManager().ActiveView.Name == CommandIds.EditorView)
      {
         return IsModified();
      }
      return base.CanSaveDocument();
   }

   /// <summary>
   /// On the editor tab, reload re-describes the object, resets the editor and reapplies the text
   /// without prompting; other tabs use the base reload. Exceptions go to HandleException instead
   /// of the caller, and update suspension is lifted in the finally.
   /// </summary>
   public override void Reload()
   {
      SetUpdateSuspended(true);
      try
      {
         try
         {
            if(GetViewManager().ActiveView.Name == CommandIds.EditorView)
            {
               IDbObject dbObject = GetDbObject();
               ResetEditorObject(dbObject);
               ApplyDbObject(dbObject, true);
               SetModified(false);
               OnObjectLoaded();
            }
            else
            {
               base.Reload();
            }
         }
         catch(Exception ex)
         {
            ServiceManager.HandleException(this, ex);
         }
      }
      finally
      {
         SetUpdateSuspended(false);
      }
   }

   /// <summary>
   /// Rebuilds the editor from the current object. A first load is detected by the editor having no
   /// edited object; only then is the object reset and the control made visible, in the finally
   /// even on failure. OnActiveViewChanged refreshes the visible tab, and the data view is marked
   /// pending so it reloads on activation.
   /// </summary>
   public void RefreshEditors()
   {
      DbObject dbObject = (DbObject)GetDbObject();
      if (myExecutor != null)
      {
         bool firstLoad = myExecutor.GetEditedObject() == null;
         try
         {
            myExecutor.Initialize(dbObject, this);
            if (firstLoad)
            {
               ResetEditorObject(dbObject);
            }
            if (!IsNew() && myActiveView != null && myActiveView.Control == myDdlViewer)
            {
               DescribeEditorObject();
            }
            myDataViewPending = true;
            OnActiveViewChanged(myActiveView);
         }
         finally
         {
            if (firstLoad)
            {
               myExecutor.Visible = true;
            }
         }
      }
      else
      {
         ApplyDbObject(dbObject, true);
      }
      SetModified(false);
      OnObjectLoaded();
   }

   #endregion

   #region Private Methods

   /// <summary>
   /// Queries data right away only for an existing object whose data tab is visible, has a control
   /// and is active. Otherwise it clears any grid and sets myDataViewPending so ActivateView
   /// fetches the data later.
   /// </summary>
   private void RefreshDataView(DbObject dbObject)
   {
      IDocumentView dataView = myViews.Find(CommandIds.DataView);
      if (!dbObject.IsNotCreated && dataView != null && dataView.Visible && dataView.Control != null && 
         GetViewManager().ActiveView == dataView)
      {
         ((IDataView)dataView.Control).Clear();
         myDataViewPending = false;
         Execute();
         return;
      }
      myDataViewPending = true;
      if (dataView != null && dataView.Control != null)
      {
         ((IDataView)dataView.Control).Clear();
      }
   }

   /// <summary>
   /// SetUpdating brackets the reset so the editor can hold back its own notifications during the
   /// reset.
   /// </summary>
   private void ResetEditorObject(IDbObject dbObject)
   {
      if (myExecutor != null)
      {
         myExecutor.SetUpdating(true);
         myExecutor.ResetObject(dbObject);
         myExecutor.SetUpdating(false);
      }
   }

   protected override bool IsCreated()
   {
      return !myDbObject.IsNotCreated;
   }

   /// <summary>
   /// Does nothing when partialDescribe is false. Otherwise it reloads the General part and updates
   /// the connection's completion entries incrementally. A case-insensitive name comparison decides
   /// between refresh and remove-plus-add: for example, Orders renamed to ORDERS is only refreshed.
   /// </summary>
   private void UpdateCompletion(DbObject dbObject, bool partialDescribe, string svdName)
   {
      if (partialDescribe)
      {
         dbObject.PartialDescribe(true, "General");

         CompletionProviderBase provider = ((DataConnectionSupport)dbObject.ConnectionSupport).CompletionProvider;
         if (provider == null)
         {
            return;
         }

         // Don't rebuild all info...
         if (dbObject.IsNotCreated)
         {
            // Save calls this before clearing IsNotCreated, so a newly created object is added
            // here.
            provider.AddObject(dbObject.Name, dbObject.Owner, dbObject.ObjectType);
         }
         else if (string.Compare(dbObject.Name, svdName, true) != 0)
         {
            provider.RemoveObject(svdName, dbObject.Owner, dbObject.ObjectType);
            provider.AddObject(dbObject.Name, dbObject.Owner, dbObject.ObjectType);
         }
         else
         {
            provider.RefreshObject(dbObject.Name, dbObject.Owner, dbObject.ObjectType);
         }
      }
   }

   /// <summary>
   /// Matches a node to this document by computing its object id, including the owner object's type
   /// when there is one, and comparing it with myDbObjectId. Nodes that do not hold a DbObject
   /// never match.
   /// </summary>
   private bool GetDocumentIsNode(INode node)
   {
      DbObject dbObject = node.NodeObject as DbObject;
      if (dbObject != null)
      {
         System.Type type = null;
         if (dbObject.OwnerObject != null)
         {
            type = dbObject.OwnerObject.GetType();
         }
         
         string nodeId = myDbObjectManager.GetObjectId(dbObject.GetType(), dbObject.FullName, type);
         return nodeId == myDbObjectId;
      }
      return false;
   }

   /// <summary>
   /// Shows source text for source objects and generated DDL for others, describing first only when
   /// asked and only for existing objects. myIgnoreChanges suppresses change handling while the
   /// text is set.
   /// </summary>
   private void ApplyDbObject(IDbObject dbObject, bool describe)
   {
      DbSourceObject sourceObject = dbObject as DbSourceObject;
      myIgnoreChanges = true;
      try
      {
         if (describe && !(dbObject as DbObject).IsNotCreated)
         {
            dbObject.Describe(false);
         }
         if (sourceObject != null)
         {
            SetText(sourceObject.SourceText);
         }
         else
         {
            SetText(dbObject.GetDdlText());
         }
      }
      finally
      {
         myIgnoreChanges = false;
      }
   }

   #endregion

   #region Execution

   /// <summary>
   /// Objects other than procedures run through the document's SQL executor; any exception is
   /// written to the error log instead of being thrown. Stored procedures that exist run by full
   /// name after an optional save prompt; procedures not yet created do nothing.
   /// </summary>
   public override void Execute()
   {
      if (myIsLocked)
      {
         return;
      }

      DbStoredProcedure procedure = myDbObject as DbStoredProcedure;
      if (procedure == null)
      {
         try
         {
            if (GetExecutor().CanExecute())
            {
               GetExecutor().SetCaption(FormatName());
               GetExecutor().SetDocumentKey(GetDocumentKey());
               GetExecutor().SetDescription(string.Format(CommandIds.ExecuteObjectFormat, myDbObject.FullName));
               GetExecutor().SetStopOnError(false);
               CommitPendingEdits();
               GetExecutor().Invoke();
            }
         }
         catch (Exception ex)
         {
            ErrorLog.Write(ex);
         }
      }
      else if (!procedure.IsNotCreated)
      {
         if (IsModified())
         {
            int ret = ServiceManager.Messages.ShowCustomMessage(null,
               UiStrings.PromptSaveBeforeExecute(),
               Application.SafeTopLevelCaptionFormat,
               new string[] {UiStrings.SaveAndExecute(), UiStrings.No(), UiStrings.Cancel()},
               0, 2, MessageBoxIcon.Asterisk);
            // Only answers 0 and 2 save or abort; any other answer, including No, goes straight to
            // execution with the stored procedure as it is in the database.
            if (ret == 0)
            {
               if (!ServiceManager.Documents.SaveDocument(this, false, null))
               {
                  throw new OperationAbortedException();
               }
            }
            else if (ret == 2)
            {
               throw new OperationAbortedException();
            }
         }
         GetExecutor().ExecuteStoredProcedure(procedure.FullName);
      }
   }

   #endregion

   #region Document Key

   /// <summary>
   /// Sets the display name, for example TABLE : dbo.Orders for a table named dbo.Orders, and
   /// recomputes the document key. The view manager is notified only if the key changed, updates
   /// are not suspended and a manager exists.
   /// </summary>
   protected virtual void UpdateDocumentKey(DbObject dbObject)
   {
      SetFullName(string.Concat(dbObject.ObjectType, " : ", dbObject.FullName));
      string svd = myDocumentKey;
      myDocumentKey = DocumentTitleFormatter.GetDdlDocumentName(dbObject);
      if (svd != myDocumentKey && !IsUpdateSuspended() && GetViewManager() != null)
      {
         GetViewManager().OnDocumentStateChanged();
      }
   }

   /// <summary>
   /// Empty hook called after each load, save, reload and editor refresh.
   /// </summary>
   protected virtual void OnObjectLoaded()
   {
   }

   /// <summary>
   /// While this document saves, it returns false so the node changes caused by its own save never
   /// trigger UndoEdit. Otherwise an unmodified document can be discarded without asking.
   /// </summary>
   protected virtual bool ConfirmDiscard()
   {
      if (!myIsSaving)
      {
         if (IsModified())
         {
            return ServiceManager.Messages.AskQuestionFormatted(null,
               UiStrings.PromptReloadChangedObject(), FormatName());
         }
         return true;
      }
      return false;
   }

   #endregion

   #region TabControl Methods

   /// <summary>
   /// For the DDL viewer the existing parser is reused, or one is created through the factory, and
   /// it is always given the current connection's completion provider.
   /// </summary>
   protected override void ConfigureView(IDocumentView view)
   {
      base.ConfigureView(view);
      if(myDdlViewer != null && view.Control == myDdlViewer)
      {
         SyntaxParser svdParser = myDdlViewer.Parser as SyntaxParser;
         if (svdParser == null)
         {
            svdParser = (SyntaxParser)myFactory.CreateObject(
               "SyntaxParser");
         }
         
         (svdParser.CompletionRepository as IDbCompletionRepository).
            CodeCompletionProvider = (IDbCompletionProvider)
                              (ConnectionSupport as DataConnectionSupport).CompletionProvider;
         myDdlViewer.Parser = svdParser;
      }
   }

   #endregion

   #region Event Handlers

   /// <summary>
   /// Any property change reported by the editor marks the whole document modified.
   /// </summary>
   private void DocumentPropertiesChanged(object sender, EventArgs e)
   {
      SetModified(true);
   }

   private void HierarchyNodeChanged(object sender, NodeEventArgs e)
   {
      // A change to this document's node from outside, once discarding is confirmed, is passed to
      // the base Undo.
      if(!myIgnoreChanges && GetDocumentIsNode(e.Node) && ConfirmDiscard())
      {
         UndoEdit();
      }
   }

   /// <summary>
   /// When this object's node is deleted, the user either closes the document without saving or
   /// keeps it as an unsaved new object. In the second case the editor's edited state is copied
   /// into the node's object so pending edits survive, and the modified flag is set after
   /// RefreshEditors has cleared it, so the next save recreates the object.
   /// </summary>
   private void HierarchyNodeDeleted(object sender, NodeEventArgs e)
   {
      if (GetDocumentIsNode(e.Node))
      {
         if(ServiceManager.Messages.AskQuestionFormatted(null,
            UiStrings.PromptObjectDropped(), FormatName()))
         {
            ServiceManager.Documents.CloseDocument(this, SaveChanges.No);
         }
         else
         {
            SetIsNew(true);
            myDbObject = e.Node.NodeObject as DbObject;
            myDbObject.IsNotCreated = true;
            if(myExecutor != null)
            {
               myExecutor.GetEditedObject().IsNotCreated = true;
               myExecutor.GetEditedObject().CopyTo(myDbObject);
            }
            RefreshEditors();

            SetModified(true);
            GetViewManager().OnDocumentStateChanged();
         }
      }
   }

   /// <summary>
   /// Rename events for other objects are ignored; the ids are compared as strings.
   /// </summary>
   private void DbObjectRenamed(object sender, DbObjectRenamedEventArgs e)
   {
      if (myDbObjectId == (string)e.OldId)
      {
         myDbObjectId = (string)e.NewId;
         UpdateDocumentKey((DbObject)e.DbObject);
      }
   }

   /// <summary>
   /// Each step checks for a view manager, then reselects the active view and reports a state
   /// change.
   /// </summary>
   private void CommandVirtualInitialized(object sender, AsyncOperationEventArgs e)
   {
      if (GetViewManager() != null)
      {
         SelectView(GetViewManager().ActiveView);
      }
      
      if (GetViewManager() != null)
      {
         GetViewManager().OnDocumentStateChanged();
      }
   }
   
   #endregion

   #region Properties

   public override bool IsStoredProcedure()
   {
      return myDbObject is DbStoredProcedure;
   }

   public override bool IsProcedureObject()
   {
      return myDbObject is DbStoredProcedure;
   }

   /// <summary>
   /// Existing objects are read from the manager under myDbObjectId so the document sees the
   /// registered instance. New objects, or ids the manager cannot find, fall back to the document's
   /// own object.
   /// </summary>
   IDbObject IDbObjectDocument.DbObject
   {
      get
      {
         DbObject dbObject = null;
         if (!myDbObject.IsNotCreated)
         {
            dbObject = (DbObject)myDbObjectManager.GetObject(myDbObjectId);
         }
         if (dbObject == null)
         {
            dbObject = myDbObject;
         }
         return dbObject;
      }
   }

   bool IDbObjectDocument.IsPinned
   {
      get { return myIsPinned; }
      set { myIsPinned = value; }
   }

   bool IDbObjectDocument.IsReloading
   {
      get { return myIsReloading; }
   }

   public void SetReloading(bool value)
   {
      myIsReloading = value;
   }

   #endregion

   #region Private Fields

   /// <summary>
   /// Registry holding this object; it must be the same manager whose rename event is subscribed.
   /// </summary>
   private DbObjectManager myDbObjectManager;
   /// <summary>
   /// Key into the manager; set by Initialize, Save and DbObjectRenamed, and null until the first
   /// Initialize.
   /// </summary>
   private string myDbObjectId;
   private string myDocumentKey;
   private DbObject myDbObject;
   private IDocumentView myActiveView;
   /// <summary>
   /// Object editor shown on the editor tab; created once in Initialize and reused across reloads.
   /// </summary>
   private ObjectEditor myExecutor;
   /// <summary>
   /// True only during Save; read by ConfirmDiscard.
   /// </summary>
   private bool myIsSaving;
   private NodeEventHandler myNodeChangedHandler;
   private DbObjectRenamedEventHandler myObjectRenamedHandler;
   private HierarchyAdapter myHierarchy;
   private bool myIsLocked;
   private bool myIsPinned;
   private bool myIsReloading;
   /// <summary>
   /// Set when data loading was deferred; the next activation of the data tab runs the query.
   /// </summary>
   private bool myDataViewPending;
   private NodeEventHandler myNodeDeletedHandler;
   
   #endregion
}
