using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using VelneNo.Common;
using VelneNo.Syntax;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbUtils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Документ объекта БД.
	/// </summary>
	internal class DbObjectDocument : ConnectedDocument, IDbObjectDocument
	{
		public DbObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView)
			: base(factory, hierarchy, item, initialView)
		{
			if (initialView == null || initialView == "")
				initialView = ConfigRes.Design;

			myDbObjectNodeEventHandler = new NodeEventHandler(myDbObjectChangedHandler);
			myDbObjectDeletedEventHandler = new NodeEventHandler(myDbObjectDeletedHandler);
			myDbObjectRenamedEventHandler = new DbObjectRenamedEventHandler(myDbObjectRenamedHandler);
		}
		/// <summary>
		/// Освобождает используемые ресурсы.
		/// </summary>
		public override void Dispose()
		{
			myDbObject = null;
			if (myDbObjectHierarchy != null)
			{
				myDbObjectHierarchy.NodeChanged -= myDbObjectNodeEventHandler;
				myDbObjectHierarchy.NodeDeleted -= myDbObjectDeletedEventHandler;
			}
			if (myDbObjectManager != null)
				myDbObjectManager.DbObjectRenamed -= myDbObjectRenamedEventHandler;

			base.Dispose();
		}
		/// <summary>
		/// Иерархия объектов БД, к которой привязан документ.
		/// </summary>
		public IHierarchy DbObjectHierarchy
		{
			get { return myDbObjectHierarchy; }
		}
		/// <summary>
		/// Уникальный идентификатор документа.
		/// </summary>
		public override string Moniker
		{
			get
			{
				return monikerObjectPath;
			}
		}
		/// <summary>
		/// Индикатор невалидности объекта редактирования.
		/// </summary>
		public bool Invalid
		{
			get { return myInvalid; }
			set { myInvalid = value; }
		}
		/// <summary>
		/// Менеджер выполнения SQL запросов для документа SQL.
		/// </summary>
		public override SqlExecutor SqlExecutor
		{
			get
			{
				if (sqlExecutor == null)
				{
					base.SqlExecutor.ErrorProvider = null;
					sqlExecutor.SqlType = SqlType.None;
				}
				return base.SqlExecutor;
			}
		}

		private bool IsPinnedByDefault
		{
			get
			{
				bool pin = (bool)ServiceManager.Options.GetValue("PinDocumentByDefault");
				if (myDbObject is DbSourceObject)
					return pin || (bool)ServiceManager.Options.GetValue("PinDocumentDbSourceObject");

				return pin;
			}
		}
		/// <summary>
		/// Инициализация документа.
		/// </summary>
		/// <param name="dbObjectHierarchy">Иерархия объектов БД, к которой привязан документ.</param>
		/// <param name="dbObject">Объект БД, описываемый документом.</param>
		public virtual void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject)
		{
			// A second call on the same document counts as a reload, because the object id is only
			// set once a first initialization has run.
			IsReloading = myObjectId != null;
			try
			{
				firstTextViewOpen = true;

				// Если был закрыт редактор объекта, а документ не сохранен, то спросить про сохранение
				if (IsReloading && Modified)
				{
					int res = 0;
					if (ServiceManager.Debugger.IsDocumentDebugging(Moniker))
						res = ServiceManager.Messages.ShowCustomMessage(null, string.Format(SR.ObjectModification, Name), ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton }, 0, 1, MessageBoxIcon.Question);
					else
						res = ServiceManager.Messages.ShowCustomMessage(null, string.Format(SR.ObjectModification, Name), ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton }, 0, 2, MessageBoxIcon.Question);
					// Button index 0 is Yes and 2 is Cancel; -1 arrives when the dialog is
					// dismissed. With No (1) the edits are dropped and the reload goes on.
					switch (res)
					{
						case 0:
							// If saving fails, a debugged document keeps reloading, since its
							// dialog had no Cancel; any other document stops here and keeps its
							// edits.
							if (ServiceManager.Documents.SaveDocument(this, false, null))
								break;
							if (!ServiceManager.Debugger.IsDocumentDebugging(Moniker))
								return;
							break;
						case -1:
						case 2:
							return;
					}
				}

				// A new or invalid object has nothing in the database to describe. When the text
				// view is active the full description is loaded at once; otherwise only the
				// General part is fetched and the full one waits until the text view is first
				// opened.
				if (!myInvalid && !((DbObject)dbObject).IsNotCreated)
				{
					if (myActiveView != null && myActiveView.Control == textEditor)
					{
						dbObject.Describe(false);
						firstTextViewOpen = false;
					}
					else
						((DbObject)dbObject).PartialDescribe(false, new string[] { "General" });
				}

				Modified = false;

				// Handlers are removed from the previous hierarchy before the new one is attached,
				// so a reload never subscribes twice or keeps a stale source alive.
				if (myDbObjectHierarchy != null)
				{
					myDbObjectHierarchy.NodeChanged -= myDbObjectNodeEventHandler;
					myDbObjectHierarchy.NodeDeleted -= myDbObjectDeletedEventHandler;
				}

				myDbObjectHierarchy = (HierarchyBase)dbObjectHierarchy;
				dbObjectHierarchy.NodeChanged += myDbObjectNodeEventHandler;
				dbObjectHierarchy.NodeDeleted += myDbObjectDeletedEventHandler;

				myDbObject = dbObject as DbObject;
				DataConnectionSupport connectionSupport = (DataConnectionSupport)dbObject.ConnectionSupport;
				ConnectionSupport = connectionSupport;

				// The rename subscription is swapped the same way, because the connection and its
				// object manager can differ between reloads.
				if (myDbObjectManager != null)
					myDbObjectManager.DbObjectRenamed -= myDbObjectRenamedEventHandler;

				myDbObjectManager = (DbObjectManager)connectionSupport.DbObjectManager;
				myDbObjectManager.DbObjectRenamed += myDbObjectRenamedEventHandler;

				// The id is built from the object's type, full name and owner type. Rename, change and delete
				// events are matched against it, so it must be refreshed whenever the name
				// changes.
				myObjectId = myDbObjectManager.GetObjectId(dbObject.GetType(), dbObject.FullName,
					dbObject.OwnerObject != null ? dbObject.OwnerObject.GetType() : null);
				UpdateDocumentProperties(dbObject as DbObject);
				OnReload();

				IsNew = ((DbObject)dbObject).IsNotCreated;

				// пин и картинка существенны только для открытого в обычном режиме документа
				if (!IsReloading)
				{
					IsPinned = IsPinnedByDefault;

					DbObjectNodeFactory nodeFactory = ((DataConnectionSupport)dbObject.ConnectionSupport).DbObjectNodeFactory;
					if (((DbObject)dbObject).IsNotCreated)
					{
						ImageId = nodeFactory.GetNodeImageIndex(dbObject.ObjectType);
					}
					else
					{
						INode node = nodeFactory.CreateNode(dbObject);
						ImageId = node.IconIndex;
					}
				}

				// The editor is created once and reused on reload. Only its change handler is
				// detached here; it is attached again below, so exactly one subscription stays.
				if (objectEditor == null)
				{
					IDbObjectEditorFactory objectEditorFactory = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
					objectEditor = (DbObjectEditor)objectEditorFactory.CreateEditor(dbObject.ObjectType);
				}
				else
					objectEditor.DbObjectChanged -= new EventHandler(myObjectEditor_Modified);

				DocumentView viewDesign = null;
				if (objectEditor != null)
				{
					if (!IsReloading)
					{
						viewDesign = new DocumentView(ConfigRes.Design, SR.Design, ServiceManager.Commands.Contexts[objectEditor.ContextName], string.Empty, 1304, 1404);
						viewDesign.Control = objectEditor;
						viewDesign.Visible = true;
					}

					// An invalid object is not loaded into the editor, but the change handler is
					// still wired.
					if (!myInvalid)
						objectEditor.Initialize(dbObject, this);

					objectEditor.DbObjectChanged += new EventHandler(myObjectEditor_Modified);
				}

				// страница текста объекта
				DocumentView viewText;
				// On reload the views already exist in the collection and are looked up by name
				// instead of being created again.
				if (IsReloading)
				{
					viewText = (DocumentView)views[ConfigRes.Text];
				}
				else
				{
					viewText = new DocumentView(ConfigRes.Text, GlossaryRes.Text, null, string.Empty, 1300, 1400);
				}

				// создаем рабочий контрол для страницы, что бы все было во вкладках сразу
				CreateViewControl(viewText);

				// если это таблица, то открываем вкладку данных
				DocumentView viewData = null;
				// The data view is created only when the option is on or the document was opened
				// on it. When it is hidden, no control is made and no query runs.
				if (DbObject is IDbTable && allowDataViewForTable)
				{
					if (IsReloading)
					{
						viewData = (DocumentView)views[ConfigRes.Data];
					}
					else
					{
						viewData = new DocumentView(ConfigRes.Data, GlossaryRes.Data, ServiceManager.Commands.Contexts[ConfigRes.DataContext], string.Empty, 1302, 1402);
						viewData.Visible = (bool)ServiceManager.Options.GetValue("ShowTableDataView") || initialView == ConfigRes.Data;
						if (viewData.Visible)
						{
							CreateViewControl(viewData);
							needReloadData = true;
						}
					}
				}

				// добавить вкладку кода, если объект - исходный код
#if SYNTAX_PARSER
				((SqlSyntaxParser)textEditor.Parser).DocumentMoniker = Moniker;
#endif
				// For source objects the text view comes first and is editable. Other objects show
				// a read-only DDL text after the design view.
				if (dbObject is DbSourceObject)
				{
					// нужно показывать Source
					textModifiedByUser = Modified;
					ShowSource(dbObject, false);

					// добавляем View
					if (!IsReloading)
						views.Add(viewText);

					if (viewDesign != null)
						views.Add(viewDesign);
				}
				else
				{
#if SYNTAX_PARSER
					((SqlSyntaxParser)textEditor.Parser).Options &= ~SyntaxOptions.AllowProcedure;
#endif
					textEditor.ReadOnly = true;

					if (!IsReloading)
					{
						// добавляем View
						views.Add(viewDesign);
						views.Add(viewText);
						if (viewData != null)
							views.Add(viewData);
					}
					else
					{
						// On reload the visible text is refreshed only when it is on screen; the
						// data view is cleared or requeried through ReloadData.
						if ((DocumentView)this.myActiveView == viewText)
							ShowSource(dbObject, false);

						ReloadData(dbObject as DbObject);
					}
				}
			}
			finally
			{
				// Reset in finally so that an early return from the save prompt, or an exception,
				// does not leave the document flagged as reloading.
				IsReloading = false;
			}

			// после того, как все вкладки созданы, устанавливаем
			//  им активные кнопочки из контекстов
			if (dbObject is DbSourceObject)
			{
				((DocumentView)views[ConfigRes.Text]).CommandBarContext = ServiceManager.Commands.Contexts[ConfigRes.CodeContext];
			}
			else if (dbObject is DbTrigger)
			{
				((DocumentView)views[ConfigRes.Text]).CommandBarContext = ServiceManager.Commands.Contexts[ConfigRes.CodeObjectContext];
			}
		}

		public override void OnActivate()
		{
			base.OnActivate();

			// перерисовываем закладку дизайн при активации, если она была кэширована
			if (objectEditor != null && !myInvalid)
				((Control)objectEditor).Visible = true;
		}

		/// <summary>
		/// Leaving the text view for the designer requires the edited source to be pushed back or
		/// discarded first, because the designer works on the object, not on the text.
		/// </summary>
		public override void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
			if (view.Control == objectEditor)
			{
				// изменен текст
				if (textModifiedByUser)
				{
					int result;
					// Dialog indexes: 0 saves, 1 discards the text edits and reloads the designer,
					// and 2 or a dismissed dialog cancels the switch. When the document is
					// unmodified, discard is chosen without asking.
					if (Modified)
						result = ServiceManager.Messages.ShowCustomMessage(null, SR.ObjectTextModified, ServiceManager.Messages.DefaultCaption, new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton, SR.CancelButton }, 0, 2, MessageBoxIcon.Question);
					else
						result = 1;

					// сохраняем текст обратно в объект
					if (result == 0)
					{
						// The switch is cancelled when the save fails, so the user stays on the
						// text with the errors.
						cancel = !ServiceManager.Documents.SaveDocument(this, false, null);
					}
					else if (result == 1)
					{
						bool textEditorModified = textEditor.Modified;
						// при закрытии закладки текст может быть причесан, 
						// сохраняем его без изменений
						ShowSource(DbObject, true);

						// загружаем текст в макет
						objectEditor.Reload(myDbObject);
						Modified = false;

						// The text editor's own modified flag is put back, because ShowSource
						// replaced the text and the document flag has just been cleared.
						if (textEditorModified)
							textEditor.Modified = true;
					}
					else
					{
						cancel = true;
					}
				}
			}
			else
			{
				if (!myInvalid && !this.IsNew)
				{
					// The full description is loaded only once, on the first visit to the text
					// view of an existing object.
					if (objectEditor != null && view.Control == textEditor && firstTextViewOpen)
					{
						objectEditor.FullDescribeObject();
						firstTextViewOpen = false;
					}
				}
			}
		}

		public override void OnActiveViewChanged(IDocumentView view)
		{
			myActiveView = view;

			// для невалидного объекта ничего не делаем
			if (myInvalid)
				return;

			//Если закладка с конструктором объекта
			//если выбрана закладка с DDL, показываем 
			// DDL получаем из редактора объекта для синхронизации
			if (view.Control == objectEditor)
			{
				objectEditor.UpdateSelectedObject();
				return;
			}

			if (objectEditor != null)
			{
				// The loading flag makes hierarchy change notifications caused by this refresh be
				// ignored by myDbObjectChangedHandler.
				this.loading = true;
				try
				{
					if (view.Name == ConfigRes.Text)
					{
						string ddl = objectEditor.GetCurrentDdlText();
#if SYNTAX_PARSER
						if (sqlFormatter != null)
							ddl = sqlFormatter.FormatText(ddl);
#endif

						if (objectEditor.LocalObject is DbSourceObject)
						{
							// Source text is replaced only when it differs from the editor's copy,
							// so an unchanged buffer keeps its undo history and caret.
							if (!textEditor.ReadOnly && ((DbSourceObject)objectEditor.LocalObject).SourceText != textEditor.Text)
								textEditor.ReplaceText(new Point(0, 0), new Point(ddl.Length, ddl.Length), ddl);
						}
						else
							Text = ddl;
					}
					else if (view.Name == ConfigRes.Data)
					{
						// The data grid control is created lazily on first activation, and it
						// queries only if an earlier reload left it stale.
						CreateViewControl(view);
						if (needReloadData)
							ReloadData(myDbObject);
					}
				}
				finally
				{
					this.loading = false;
				}
			}
		}

		public override void OnSave(string fileName)
		{
			if (Modified)
			{
				// Saving while the hierarchy refreshes could race with the refresh's own object
				// updates, so the save is refused.
				if (ConnectionSupport.Hierarchy.IsRefreshing)
					throw new DbToolsException(SR.OperationsConflict);

				ServiceManager.ErrorList.RemoveErrors(this);
				saving = true;
				try
				{
					bool updateInstance = true;

					// сохранить старое имя объекта, что бы переименовать документ
					// в DbObjectManager, если он изменится
					DbObject currentObject = (DbObject)this.DbObject;
					string oldName = currentObject.FullName;
					string oldPartialScemeFullName = currentObject.Name;

					// When a source object is saved from the text view, the text itself is
					// executed as DDL. Otherwise the designer applies its changes.
					bool anonymousCodeBlock = currentObject is DbSourceObject && Window.ActiveView.Control == textEditor;
					if (anonymousCodeBlock)
					{
						// сохраняем с новой схемой по имени
						DbSourceObject obj = (DbSourceObject)currentObject.Clone();
						// A clone is saved so that a failed execution leaves the shared object
						// untouched. Results are copied back only after success.
						if (!currentObject.IsNotCreated)
							obj.Describe(true);

						obj.SourceText = Text;

						SqlExecutor queryExecutor = (SqlExecutor)factory.CreateObject("SqlExecutor");
						queryExecutor.ActivateOutput = false;
						queryExecutor.SqlType = SqlType.None;
						queryExecutor.ErrorProvider = this;
						queryExecutor.Name = obj.ObjectType + " : " + obj.FullName;
						queryExecutor.Moniker = Moniker;
						queryExecutor.ConnectionSupport = ConnectionSupport;

						// заполняем поле SQL, для того что бы ошибки были показаны правильно
						MiscUtils.AddSqlToOutput(obj, String.Empty, false);

						ServiceManager.Wait.Start();
						try
						{
							// A null second argument marks a create; an existing object is passed
							// so that it is altered or replaced.
							queryExecutor.SaveSourceObject(obj.GetDdlText(null), obj.IsNotCreated ? null : currentObject);
						}
						finally
						{
							ServiceManager.Wait.Stop();

							MiscUtils.AddSqlToOutput(null, String.Format(StringsRes.DbObjectDocument_SavingObjectDone, obj.FullName), false);

						}

						// собираем информацию об объекте после сохранения (CREATED и тп)
						obj.OnSave();
						obj.CopyTo(currentObject);

						ShowSource(currentObject, true, oldPartialScemeFullName);
					}
					else
					{
						// When the user declines the designer's confirmation, the save is
						// abandoned and Modified stays true.
						if (objectEditor.ConfirmApplyChanges())
						{
							updateInstance = objectEditor.ApplyChanges();
							ShowSource(currentObject, updateInstance, oldPartialScemeFullName);
						}
						else
							return;
					}

					// A newly created object replaces any placeholder registered under the old id
					// in the manager. It is shown in the tree only when the connection uses
					// schemas or the owner matches the connection's database.
					if (currentObject.IsNotCreated)
					{
						currentObject.IsNotCreated = false;
						if (objectEditor != null)
							objectEditor.LocalObject.IsNotCreated = false;

						IDbObject obj = myDbObjectManager.GetObject(myObjectId);
						if (obj != null)
							myDbObjectManager.RemoveObject(obj);

						myDbObjectManager.AddObject(currentObject);
						if (currentObject.ConnectionSupport.SchemaType != SchemaType.None || (currentObject.Owner == ((DataConnectionSupport)currentObject.ConnectionSupport).Database))
						{
							// добавляем на страницу гриднузла узел и делаем его выделенным
							INode node = myDbObjectHierarchy.AddObject(currentObject);
							ServiceManager.Explorer.HierarchyWindow.SelectNode(node, true);
						}
					}
					else
					{
						if (updateInstance)
						{
							// The manager is renamed before the hierarchy is modified, so that the
							// renamed event updates myObjectId in time for change notifications to
							// match.
							if (oldName != currentObject.FullName)
							{
								myDbObjectManager.RenameObject(currentObject, currentObject.FullName);
							}

							// Suppresses this document's own change handler, which would otherwise
							// ask to reload the object just saved.
							loading = true;
							try
							{
								// изменения прошли без ошибок, синхронизируем данные
								myDbObjectHierarchy.ModifyObject(currentObject);
							}
							finally
							{
								loading = false;
							}
						}
					}

					IsNew = false;

					if (updateInstance)
					{
						// синхронизируем данные редактора объекта для закладки DDL
						ShowSource(currentObject);
						createErrorMarkers = true;
						if (!anonymousCodeBlock)
							ShowSource(currentObject, false);

						ReloadData(currentObject);

						// The id is recomputed after the save because the name, and so the id, may
						// have changed.
						myObjectId = myDbObjectManager.GetObjectId(currentObject.GetType(), currentObject.FullName,
							currentObject.OwnerObject != null ? currentObject.OwnerObject.GetType() : null);
						UpdateDocumentProperties(currentObject);
						OnReload();
					}

					// сбрасываем признак модифицированности
					Modified = false;
				}
				finally
				{
					saving = false;
				}
			}
		}

		public override bool CanUndo
		{
			get
			{
				// В дизайне возможен откат изменений при помощи Reset()
				if (Window.ActiveView.Name == ConfigRes.Design)
					return Modified;

				return base.CanUndo;
			}
		}
		/// <summary>
		/// Отменяет последние изменения в документе.
		/// </summary>
		public override void Undo()
		{
			Undo(false);
		}
		/// <summary>
		/// With force set, the database reload is done whatever view is active. This is used when
		/// the object changed outside the document.
		/// </summary>
		private void Undo(bool force)
		{
			// блокируем изменение заголовка документа
			LockWindowUpdate = true;
			// The title update is locked so the reload's property changes raise a single state
			// change when the lock is released.
			try
			{
				// если это режим проектирования, то нужно перезагрузить объект из базы
				if (Window != null && Window.ActiveView != null && (Window.ActiveView.Name == ConfigRes.Design || force))
				{
					IDbObject dbObject = DbObject;

					// сначала перегружаем редактор объекта
					ShowSource(dbObject);

					// после чего пробуем описать полным описанием
					ShowSource(dbObject, true);
					Modified = false;
					OnReload();
				}
				else
				{
					base.Undo();
				}
			}
			catch (Exception x)
			{
				ServiceManager.HandleException(this, x);
			}
			finally
			{
				LockWindowUpdate = false;
			}
		}
		/// <summary>
		/// Перегружает объект и данные в редакторе.
		/// </summary>
		public void Reload()
		{
			DbObject dbObject = (DbObject)DbObject;
			if (objectEditor != null)
			{
				// A null local object means the editor was never initialized, for example because
				// the object was invalid. It is hidden until it is loaded and shown again in
				// finally.
				bool hiddenEditor = objectEditor.LocalObject == null;
				try
				{
					objectEditor.Initialize(dbObject, this);
					if (hiddenEditor)
						ShowSource(dbObject);

					// только если объект существует
					if (!this.IsNew && myActiveView != null && myActiveView.Control == textEditor)
						objectEditor.FullDescribeObject();

					needReloadData = true;
					OnActiveViewChanged(myActiveView);
				}
				finally
				{
					if (hiddenEditor)
						((Control)objectEditor).Visible = true;
				}
			}
			else
				ShowSource(dbObject, true);

			Modified = false;
			OnReload();
		}
		private void ReloadData(DbObject dbObject)
		{
			// со вкладки данных убираем данные и выполняем запрос для активной ->
			IDocumentView viewData = views[ConfigRes.Data];
			// A query runs only when the data view is the active, visible, created page of an
			// existing object. In every other case the grid is cleared and the query is postponed
			// through needReloadData.
			if (!dbObject.IsNotCreated && viewData != null && viewData.Visible
				&& viewData.Control != null && Window.ActiveView == viewData)
			{
				((IDataView)viewData.Control).Clear();
				needReloadData = false;
				StartExecution();
			}
			else
			{
				needReloadData = true;
				if (viewData != null && viewData.Control != null)
					((IDataView)viewData.Control).Clear();
			}
		}
		private void ShowSource(IDbObject dbObject)
		{
			// обновляем объект в редакторе объекта
			if (objectEditor != null)
			{
				objectEditor.Loading = true;
				objectEditor.Reload(dbObject);
				objectEditor.Loading = false;
			}
		}
		protected override bool CanShowData()
		{
			// Throws when the document has not been initialized, because myDbObject is null.
			return !myDbObject.IsNotCreated;
		}
		/// <summary>
		/// Создает элемент управления для вкладки документа.
		/// </summary>
		protected override void CreateViewControl(IDocumentView view)
		{
			base.CreateViewControl(view);

#if SYNTAX_PARSER
			if (textEditor != null && view.Control == textEditor)
			{
				// схема для объектов
				SqlSyntaxParser parser = textEditor.Parser as SqlSyntaxParser;
				// A parser of another type is replaced by a SQL parser, so completion can be
				// attached to this connection's provider.
				if (parser == null)
					parser = (SqlSyntaxParser)factory.CreateObject("SyntaxParser");

				((IDbCompletionRepository)parser.CompletionRepository).CodeCompletionProvider = ((DataConnectionSupport)this.ConnectionSupport).CompletionProvider;
				textEditor.Parser = parser;
			}
#endif
		}
		/// <summary>
		/// Only a partial General description is loaded; oldPartialScemeFullName is not read.
		/// </summary>
		private void ShowSource(IDbObject dbObject, bool loadObject, string oldPartialScemeFullName)
		{
			// для объектов перегружаем DDL
			if (loadObject)
			{
				((DbObject)dbObject).PartialDescribe(true, new string[] { "General" });
			}
		}
		/// <summary>
		/// The id is rebuilt from the node's object, including the owner's type. A node without a
		/// DbObject never matches.
		/// </summary>
		private bool CheckObjectPath(INode NodeObject)
		{
			// проверяем соответствует ли объект документу
			DbObject nodeObject = NodeObject.NodeObject as DbObject;
			if (nodeObject != null)
			{
				Type ownerClass = null;
				if (nodeObject.OwnerObject != null)
					ownerClass = nodeObject.OwnerObject.GetType();

				string newObjectId = myDbObjectManager.GetObjectId(nodeObject.GetType(), nodeObject.FullName, ownerClass);
				return newObjectId == myObjectId;
			}
			return false;
		}
		private void ShowSource(IDbObject dbObject, bool loadObject)
		{
			DbSourceObject source = dbObject as DbSourceObject;

			this.loading = true;
			try
			{
				// A new object is not described, because it does not exist in the database yet.
				if (loadObject && !((DbObject)dbObject).IsNotCreated)
					dbObject.Describe(false);

				string text;
				// если это исходный код, используем его
				if (source != null)
					text = source.SourceText;
				else // иначе - получаем его из БД
					text = dbObject.GetDdlText(null);

#if SYNTAX_PARSER
				if (sqlFormatter != null)
					text = sqlFormatter.FormatText(text);
#endif

				Text = text;
			}
			finally
			{
				this.loading = false;
			}
		}

		public override void StartExecution()
		{
			if (myInvalid)
				return;

			DbStoredProcedure storedProcedure = myDbObject as DbStoredProcedure;
			if (storedProcedure == null)
			{
				try
				{
					// A new select is started only when the previous execution has finished;
					// otherwise the request is ignored. Failures are only traced.
					if (this.SqlExecutor.IsDone)
					{
						this.SqlExecutor.Name = Name;
						SqlExecutor.Moniker = Moniker;

						this.SqlExecutor.Sql = string.Format(ConfigRes.SelectAllFrom, myDbObject.FullName);
						this.SqlExecutor.IsFragmentaryExecute = false;

						GetPaginalOptions();

						this.SqlExecutor.Invoke();
					}
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}
			else if (!storedProcedure.IsNotCreated)
			{
				// Index 0 saves before running, 1 runs the stored version, and 2 aborts. When a
				// dialog is dismissed it returns -1, and that case runs without saving.
				if (Modified)
				{
					int result = ServiceManager.Messages.ShowCustomMessage(null, SR.ExecuteSaveSuggestion, Application.SafeTopLevelCaptionFormat, 
						new string[] { SR.SaveButton, GlossaryRes.NoButton, JallaRel.DbTools.SR.CancelButton }, 0, 2, MessageBoxIcon.Asterisk);

					if (result == 0)
					{
						if (!ServiceManager.Documents.SaveDocument(this, false, null))
							throw new OperationAbortedException();
					}
					else if (result == 2)
						throw new OperationAbortedException();
				}

				this.SqlExecutor.ExecuteStoredProcedure(storedProcedure);
			}
		}
		/// <summary>
		/// Обновить документ при загрузке и переименовании объекта.
		/// </summary>
		/// <param name="dbObject"></param>
		protected virtual void UpdateDocumentProperties(DbObject dbObject)
		{
			Name = dbObject.ObjectType + " : " + dbObject.FullName;
			string oldMoniker = monikerObjectPath;
			monikerObjectPath = DocumentUtils.GenerateObjectMoniker(dbObject);
			// Window listeners are notified only when the moniker really changes and no bulk
			// update holds the lock.
			if (oldMoniker != monikerObjectPath && !LockWindowUpdate && Window != null)
				Window.OnDocumentStateChanged();
		}
		protected virtual void OnReload() { }
		protected virtual bool IsNeedReload()
		{
			// Changes raised by this document's own save never trigger a reload prompt. Unsaved
			// edits are overwritten only if the user agrees.
			if (saving)
				return false;

			if (Modified)
				return ServiceManager.Messages.AskQuestionFormatted(null, SR.OutsideObjectModification, Name);

			return true;
		}

		private void myObjectEditor_Modified(object sender, EventArgs e)
		{
			Modified = true;
		}
		private void myDbObjectChangedHandler(object sender, NodeEventArgs e)
		{
			// если это загрузка объекта или удаление, то ничего не делаем
			if (loading)
				return;
			// проверяем соответствует ли объект документу
			if (CheckObjectPath(e.Node))
			{
				if (IsNeedReload())
					Undo(true);
			}
		}
		private void myDbObjectDeletedHandler(object sender, NodeEventArgs e)
		{
			if (CheckObjectPath(e.Node))
			{
				// выполняем суровые действия
				if (ServiceManager.Messages.AskQuestionFormatted(null, SR.AskCloseOnDelete, Name))
				{
					// удаляем документ с формы, документ отработает модификации и не спрашивает
					ServiceManager.Documents.CloseDocument(this, SaveChanges.Yes);
				}
				else
				{
					// другой вариант - создаем новый объект
					IsNew = true;
					// When the user keeps a deleted object, the document turns it into a new
					// object carrying the editor's state, so the next save creates it again.
					myDbObject = e.Node.NodeObject as DbObject;
					myDbObject.IsNotCreated = true;
					if (objectEditor != null)
					{
						objectEditor.LocalObject.IsNotCreated = true;
						objectEditor.LocalObject.CopyTo(myDbObject);
					}
					// перегружаем, что бы все изменения правильно отработали
					Reload();
					// и помечаем как измененный, что бы при сохранении сработало альтер
					Modified = true;
					Window.OnDocumentStateChanged();
				}
			}
		}
		private void myDbObjectRenamedHandler(object sender, DbObjectRenamedEventArgs e)
		{
			// Only renames of this document's object are followed. The new id is adopted before
			// the title is refreshed.
			if (myObjectId == e.OldId as string)
			{
				// отслеживаем переименование объектов пространства имен
				myObjectId = (string)e.NewId;
				// обновить заголовок документа
				UpdateDocumentProperties((DbObject)e.DbObject);
			}
		}
		private void queryExecutor_Done(object sender, AsyncOperationEventArgs e)
		{
			if (Window != null)
				Window.OnDocumentStateChanged();
		}
		/// <summary>
		/// Возвращает значение, показывающее, что объект можно отлаживать.
		/// </summary>
		public override bool Debuggable
		{
			get
			{
				return ((myDbObject is DbStoredProcedure) || (DbObject is DbTrigger));
			}
		}
		/// <summary>
		/// Возвращает значение, показывающее, что можно запустить отладку.
		/// </summary>
		public override bool CanLaunchDebug
		{
			get
			{
				return (myDbObject is DbStoredProcedure);
			}
		}
		/// <summary>
		/// Prefers the instance held by the object manager, which stays current after refreshes.
		/// New objects, and ids the manager does not know, fall back to the document's own copy.
		/// </summary>
		public IDbObject DbObject
		{
			get
			{
				DbObject dbObject = null;
				if (!myDbObject.IsNotCreated)
					dbObject = (DbObject)myDbObjectManager.GetObject(myObjectId);

				if (dbObject == null)
					dbObject = myDbObject;

				return dbObject;
			}
		}
		public bool IsPinned
		{
			get
			{
				return myIsPinned;
			}
			set
			{
				myIsPinned = value;
			}
		}
		public bool IsReloading
		{
			get { return myIsReloading; }
			set { myIsReloading = value; }
		}

		#region Поля
		private DbObjectManager myDbObjectManager;
		private string myObjectId;
		private string monikerObjectPath;
		private DbObject myDbObject;
		private IDocumentView myActiveView;
		private DbObjectEditor objectEditor;
		protected bool saving;
		private NodeEventHandler myDbObjectNodeEventHandler;
		private NodeEventHandler myDbObjectDeletedEventHandler;
		private DbObjectRenamedEventHandler myDbObjectRenamedEventHandler;
		private HierarchyBase myDbObjectHierarchy;
		private bool myInvalid;
		private bool myIsPinned;
		private bool myIsReloading;
		private bool needReloadData;
#if SYNTAX_PARSER
		protected SqlFormatter sqlFormatter;
#endif
		protected bool allowDataViewForTable = true;
		#endregion
	}
}
