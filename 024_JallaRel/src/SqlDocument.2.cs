/*
 * Edits one SQL text through four registered views: a QueryDesignerView, a SourceEditor, a data
 * grid and an ExplainView. All four share the current entry of sqlHistory, and the dirty flags
 * decide when text is re-parsed or regenerated as the user switches views. RegisterCommands wires
 * static commands whose click and update handlers act on whatever SqlDocument is active. Documents
 * load and save either as an XML file holding connection, parameters, designer state and view
 * choice, or as plain SQL text. A run is prepared on the calling thread and then executed inline
 * or on a worker thread, which posts status, results and errors back through delegates on a global
 * control; its finally block always invokes FinishExecution, which clears isExecuting and releases
 * the connection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using JallaRel.DbTools;
using Microsoft.Win32;

internal partial class SqlDocument : DocumentBase, IConnectedDocument
{
	/// <summary>
	/// Builds the shared command bars and contexts once. The single executeCommand instance is
	/// added to the editing context's bars and also to the designer and explain contexts, so one
	/// Ctrl+R shortcut and one enabled check serve every view. Run, parameters, explain and refresh
	/// all use UpdateRunEnabled.
	/// </summary>
	public static void RegisterCommands()
	{
		ICommandBar mainBar = ServiceManager.CommandBars.Add(CommandBarType.MainBar, CommandBarNames.k(), ResourceStrings.c0());
		ICommandBar toolBar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, CommandBarNames.j(), ResourceStrings.cj());
		ICommandBar explainMenu = ServiceManager.CommandBars.Add(CommandBarType.MainBar, CommandBarNames.d(), ResourceStrings.e5());
		ICommandBar explainToolBar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, CommandBarNames.c(), ResourceStrings.e4());
		ICommandBar explainContextMenu = ServiceManager.CommandBars.Add(CommandBarType.ContextMenu, CommandBarNames.b(), "");
		explainContextMenu.Id = ObjectTypes.a6;
		IContext context = ServiceManager.Commands.Contexts[CommandBarNames.q()];
		context.Id = ObjectTypes.ay;
		context.CommandBars.Add(mainBar);
		context.ToolsBarsLayout.Add(mainBar);
		context.CommandBars.Add(toolBar);
		ICommand executeCommand = context.Commands.Add(ObjectTypes.cj, ResourceStrings.ks(), ResourceStrings.kr(), IconProvider.a(404), ExecuteClick, UpdateRunEnabled);
		executeCommand.Shortcut = Shortcut.CtrlR;
		mainBar.AddControl(executeCommand);
		toolBar.AddControl(executeCommand);
		IContext explainContext = ServiceManager.Commands.Contexts[CommandBarNames.s()];
		explainContext.Id = ObjectTypes.az;
		IContext auxiliaryContext = ServiceManager.Commands.Contexts[CommandBarNames.t()];
		auxiliaryContext.Id = ObjectTypes.a0;
		IContext designerContext = ServiceManager.Commands.Contexts[CommandBarNames.r()];
		designerContext.Id = ObjectTypes.a1;
		ICommandCollection auxiliaryCommands = auxiliaryContext.Commands;
		ICommandCollection designerCommands = designerContext.Commands;
		designerCommands.Add(executeCommand);
		explainContext.Commands.Add(executeCommand);
		ICommand command = context.Commands.Add(ObjectTypes.cm, ResourceStrings.ba(), ResourceStrings.a9(), IconProvider.a(405), CancelClick, UpdateCancelEnabled);
		mainBar.AddControl(command);
		toolBar.AddControl(command);
		command = context.Commands.Add(ObjectTypes.cn, ResourceStrings.fc(), ResourceStrings.fb(), IconProvider.a(413), EditParametersClick, UpdateRunEnabled);
		command.Shortcut = Shortcut.CtrlShiftP;
		mainBar.AddControl(command);
		toolBar.AddControl(command);
		designerCommands.Add(command);
		command = context.Commands.Add(ObjectTypes.co, ResourceStrings.e3(), ResourceStrings.e2(), IconProvider.a(411), PreviousClick, UpdatePreviousEnabled);
		// The key combination is built from Keys flags and cast to Shortcut; Next below does the
		// same with the Down arrow.
		command.Shortcut = (Shortcut)(Keys.Control | Keys.Shift | Keys.Up);
		mainBar.AddControl(command, true);
		toolBar.AddControl(command, true);
		designerCommands.Add(command);
		explainContext.Commands.Add(command);
		command = context.Commands.Add(ObjectTypes.cp, ResourceStrings.gl(), ResourceStrings.gk(), IconProvider.a(410), NextClick, UpdateNextEnabled);
		command.Shortcut = (Shortcut)(Keys.Control | Keys.Shift | Keys.Down);
		mainBar.AddControl(command);
		toolBar.AddControl(command);
		designerCommands.Add(command);
		explainContext.Commands.Add(command);
		command = context.Commands.Add(ObjectTypes.cq, ResourceStrings.im(), ResourceStrings.il(), IconProvider.a(412), HistoryClick, UpdateHistoryEnabled);
		command.Shortcut = (Shortcut)(Keys.Control | Keys.Alt | Keys.H);
		mainBar.AddControl(command);
		toolBar.AddControl(command);
		auxiliaryCommands.Add(command);
		designerCommands.Add(command);
		explainContext.Commands.Add(command);
		command = context.Commands.Add(ObjectTypes.cs, ResourceStrings.ku(), ResourceStrings.kt(), IconProvider.a(422), ExplainClick, UpdateRunEnabled);
		mainBar.AddControl(command, true);
		toolBar.AddControl(command, true);
		auxiliaryCommands.Add(command);
		designerCommands.Add(command);
		// context is reassigned here to the same context that designerContext already refers to,
		// and it gets its own main and tool bars carrying executeCommand before
		// QueryDesignerView.a receives them.
		context = ServiceManager.Commands.Contexts[CommandBarNames.r()];
		context.Id = ObjectTypes.a1;
		mainBar = ServiceManager.CommandBars.Add(CommandBarType.MainBar, CommandBarNames.i(), ResourceStrings.eg());
		toolBar = ServiceManager.CommandBars.Add(CommandBarType.ToolBar, CommandBarNames.h(), ResourceStrings.ed());
		mainBar.AddControl(executeCommand);
		toolBar.AddControl(executeCommand);
		QueryDesignerView.a(mainBar, toolBar);
		explainContext.CommandBars.Add(explainMenu);
		explainContext.ToolsBarsLayout.Add(explainMenu);
		explainContext.CommandBars.Add(explainToolBar);
		explainContext.CommandBars.Add(explainContextMenu);
		command = explainContext.Commands.Add(ObjectTypes.ct, ResourceStrings.d5(), ResourceStrings.d4(), IconProvider.a(207), RefreshExplainClick, UpdateRunEnabled);
		explainMenu.AddControl(command);
		explainToolBar.AddControl(command);
		explainContextMenu.AddControl(command);
		command = explainContext.Commands.Add(ObjectTypes.cu, ResourceStrings.jd(), ResourceStrings.jc(), IconProvider.a(423), ExplainActionOneClick, UpdateExplainActionOne);
		explainMenu.AddControl(command);
		explainToolBar.AddControl(command);
		explainContextMenu.AddControl(command);
		command = explainContext.Commands.Add(ObjectTypes.cw, ResourceStrings.gh(), ResourceStrings.gg(), IconProvider.a(424), ExplainActionTwoClick, UpdateExplainActionTwo);
		explainMenu.AddControl(command);
		explainToolBar.AddControl(command);
		explainContextMenu.AddControl(command);
		command = explainContext.Commands.Add(ObjectTypes.cv, ResourceStrings.e1(), ResourceStrings.e0(), IconProvider.a(425), ExplainActionThreeClick, UpdateExplainActionThree);
		explainMenu.AddControl(command);
		explainToolBar.AddControl(command);
		explainContextMenu.AddControl(command);
		command = explainContext.Commands.Add(ObjectTypes.cy, ResourceStrings.ej(), ResourceStrings.ei(), IconProvider.a(210), ExplainActionFourClick, UpdateExplainActionFour);
		explainMenu.AddControl(command);
		explainToolBar.AddControl(command);
		explainContextMenu.AddControl(command);
		// The toggle starts checked; ExplainToggleClick flips Checked itself before calling into
		// the ExplainView.
		command = explainContext.Commands.Add(ObjectTypes.cx, ResourceStrings.lx(), ResourceStrings.lw(), IconProvider.a(426), ExplainToggleClick, UpdateExplainToggle);
		command.Checked = true;
		explainMenu.AddControl(command, true);
		explainToolBar.AddControl(command, true);
		explainContextMenu.AddControl(command, true);
	}

	/// <summary>
	/// Registers the four views but creates controls only for the requested kind. It also creates
	/// the data grid when the ShowDataView option is on, and the SourceEditor when the kind is
	/// ObjectTypes.b7. It then hands cj the connection support of a connection whose provider
	/// matches the factory: the current connection if it matches, else the first match in list
	/// order. If nothing matches, connectionSupport stays null and CanRunQuery returns false.
	/// </summary>
	public SqlDocument(IDatabaseProviderObjectFactory factory, QueryExecutor executor, ConnectionOwner owner, string kind)
	{
		editorView = null;
		sqlHistory = new SqlHistory();
		queryDesignerView = null;
		explainView = null;
		connectionSupport = null;
		command = null;
		statementBuffer = null;
		executionState = new ExecutionState();
		providerFactory = factory;
		queryExecutor = executor;
		connectionOwner = owner;
		documentKind = kind;
		cax.a(new DocumentView(ObjectTypes.b7, ResourceStrings.lv(), ServiceManager.Commands.Contexts[CommandBarNames.r()], IconProvider.a(1301), IconProvider.a(1401)));
		cax.a(new DocumentView(ObjectTypes.b8, ResourceStrings.ax(), ServiceManager.Commands.Contexts[CommandBarNames.q()], IconProvider.a(1300), IconProvider.a(1400)));
		cax.a(new DocumentView(ObjectTypes.b9, ResourceStrings.@or(), ServiceManager.Commands.Contexts[ObjectTypes.cb], IconProvider.a(1302), IconProvider.a(1402)));
		cax.a(new DocumentView(ObjectTypes.ca, ResourceStrings.e5(), ServiceManager.Commands.Contexts[CommandBarNames.s()], IconProvider.a(1303), IconProvider.a(1403)));
		if (kind != "")
		{
			CreateViewControl(cax.a(kind));
		}
		// The grid is skipped here when it is already the primary kind created just above.
		if ((bool)ServiceManager.Options.GetValue("ShowDataView") && kind != ObjectTypes.b9)
		{
			CreateViewControl(cax.a(ObjectTypes.b9));
		}
		InitFileName(true);
		// Documents of kind ObjectTypes.b7 also get the SourceEditor control, which history
		// navigation and editor-view switches rely on.
		if (kind == ObjectTypes.b7)
		{
			CreateViewControl(cax.a(ObjectTypes.b8));
		}
		if (kind != "" && kind != null)
		{
			activeView = cax.a(kind);
		}
		IDataConnection currentConnection = ServiceManager.Connections.CurrentConnection;
		if (currentConnection != null && currentConnection.Provider == factory.Guid)
		{
			cj(currentConnection.ConnectionSupport);
		}
		else
		{
			for (int i = 0; i < ServiceManager.Connections.Count; i++)
			{
				if (ServiceManager.Connections[i].Provider == factory.Guid)
				{
					cj(ServiceManager.Connections[i].ConnectionSupport);
					break;
				}
			}
		}
		// Both flags are refreshed by OnOptionsChanged for as long as the subscription below
		// lasts; ReleaseResources removes it.
		redirectToDataWindow = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
		activateDataWindow = (bool)ServiceManager.Options.GetValue("ActivateDataWindow");
		ServiceManager.Options.OptionsChanged += OnOptionsChanged;
		// Created once so ExecuteStatements can pass them to Control.BeginInvoke and Invoke from
		// the worker thread.
		displayResultsDelegate = new DisplayResultsDelegate(DisplayResults);
		updateStatusDelegate = new UpdateStatusDelegate(WriteOutput);
		reportErrorDelegate = new ReportErrorDelegate(HandleExecutionError);
		finishExecutionDelegate = new FinishExecutionDelegate(FinishExecution);
	}

	public override void ReleaseResources()
	{
		ServiceManager.Options.OptionsChanged -= OnOptionsChanged;
		((DocumentBase)this).Dispose();
	}

	/// <summary>
	/// Builds a view's control only the first time; a view that already has a control is just made
	/// visible. The view name picks the branch, and each new control is hooked back to the
	/// document. Designer changes set sourceDirty, editor text changes feed the history, the grid
	/// gets the current connection, and ExplainView receives this document.
	/// </summary>
	protected virtual void CreateViewControl(IDocumentView view)
	{
		if (view.Control == null)
		{
			if (view.Name == ObjectTypes.b7)
			{
				queryDesignerView = new QueryDesignerView();
				queryDesignerView.a(connectionOwner);
				// pendingSource is the designer's statement buffer. GetSqlText passes it to
				// connectionOwner.h when sourceDirty is set, and ParseSql fills it from text.
				pendingSource = new SqlStatementBuffer();
				queryDesignerView.a(pendingSource);
				queryDesignerView.d().a(l());
				queryDesignerView.a(OnDesignerChanged);
				((DocumentView)view).a(queryDesignerView);
			}
			else if (view.Name == ObjectTypes.b8)
			{
				editorView = new SourceEditor();
				// IntelliSense and factory are set only if a connection is already bound;
				// otherwise the ConnectionSupport setter supplies them when one is assigned.
				if (connectionSupport != null)
				{
					editorView.a((IntelliSenseProvider)(l() as DataConnectionSupport).IntelliSenseProvider);
					editorView.a(l().Factory);
				}
				editorView.Enter += OnEditorEnter;
				editorView.TextChanged += OnEditorTextChanged;
				((DocumentView)view).a(editorView);
			}
			else if (view.Name == ObjectTypes.b9)
			{
				dataView = ServiceManager.DataView.CreateDataView();
				dataView.ToolBarVisible = false;
				dataView.Connection = ServiceManager.Connections.GetConnection(connectionSupport);
				((DocumentView)view).a((Control)dataView);
			}
			else if (view.Name == ObjectTypes.ca)
			{
				explainView = new ExplainView();
				explainView.a(this);
				((DocumentView)view).a(explainView);
			}
		}
		view.Visible = true;
	}

	/// <summary>
	/// ObjectTypes.b7 and b9 kinds get their own icons; every other kind, including ObjectTypes.b8
	/// set by LoadDocument, gets icon 509.
	/// </summary>
	public override Image GetIcon()
	{
		if (documentKind == ObjectTypes.b7)
		{
			return IconProvider.a(508);
		}
		if (documentKind == ObjectTypes.b9)
		{
			return IconProvider.a(510);
		}
		return IconProvider.a(509);
	}

	public string GetDocumentKind()
	{
		return documentKind;
	}

	public IDbCommand GetCommand()
	{
		return command;
	}

	public override bool CanEditText()
	{
		// Window is tested first, so a document without a window returns false without touching
		// ActiveView.
		return Window != null && Window.ActiveView.Name == ObjectTypes.b8 && editorView.z();
	}

	public override string GetDocumentTitle()
	{
		return base.GetDocumentTitle();
	}

	/// <summary>
	/// Does nothing when the title is unchanged. A data document rebuilds only its default path
	/// from the new title; setName false keeps the displayed name.
	/// </summary>
	public override void SetDocumentTitle(string title)
	{
		if (base.GetDocumentTitle() != title)
		{
			base.SetDocumentTitle(title);
			if (documentKind == ObjectTypes.b9)
			{
				InitFileName(false);
			}
		}
	}

	/// <summary>
	/// The current history entry is the one place the SQL text lives. Designer edits only set
	/// sourceDirty, so the designer buffer is converted and pushed into history here, and only
	/// while the designer is the active view. Edits still pending after switching away stay flagged
	/// until a call made while the designer is active.
	/// </summary>
	public string GetSqlText()
	{
		if (sourceDirty && activeView != null && activeView.Control == queryDesignerView)
		{
			sqlHistory.a(connectionOwner.h(pendingSource));
			sourceDirty = false;
		}
		return sqlHistory.j().c();
	}

	/// <summary>
	/// Stores the text as a new history entry, sets textDirty, and syncs whichever view is active.
	/// For the designer, the text is parsed into pendingSource between p() and l(). ParseSql leaves
	/// textDirty true when parsing fails, and then the ObjectTypes.b8 view is activated so the text
	/// that failed to parse stays visible.
	/// </summary>
	public void SetSqlText(string sql)
	{
		sqlHistory.a(sql);
		textDirty = true;
		if (activeView != null && Window != null)
		{
			if (activeView.Control == editorView)
			{
				editorView.Text = sql;
			}
			else if (activeView.Control == queryDesignerView)
			{
				queryDesignerView.p();
				ParseSql(sql, pendingSource, out var _);
				queryDesignerView.l();
				if (textDirty)
				{
					Window.ActiveView = cax.a(ObjectTypes.b8);
				}
				queryDesignerView.e();
			}
		}
	}

	public override bool IsReadOnly()
	{
		return readOnly;
	}

	public override void SetReadOnly(bool value)
	{
		readOnly = value;
		if (readOnly)
		{
			SetIsNew(false);
		}
	}

	/// <summary>
	/// Uses reflection to find the first enum-typed property whose type is declared in the same
	/// assembly as the parameter's class, in TypeDescriptor's order. Returns null if there is none;
	/// LoadDocument and SaveDocument use the result directly.
	/// </summary>
	private PropertyDescriptor GetDbTypeProperty(IDbDataParameter parameter)
	{
		foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(parameter))
		{
			if (property.PropertyType.IsEnum && property.PropertyType.Assembly == parameter.GetType().Assembly)
			{
				return property;
			}
		}
		return null;
	}

	/// <summary>
	/// The extension chooses the format. The XML format must have Sql and
	/// Properties/DatabaseProvider elements and a provider whose Guid equals n(), otherwise it
	/// throws and the catch shows the error and returns false. The SQL text is set before
	/// parameters are read. Any exception makes the result false, and state changed before the
	/// failure stays as it is.
	/// </summary>
	public override bool LoadDocument(string path)
	{
		try
		{
			if (Path.GetExtension(path) == ResourceStrings.ef())
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With XmlResolver null, Load does not fetch external DTDs or entities referenced
				// by the file.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(path);
				XmlElement documentElement = xmlDocument.DocumentElement;
				if (documentElement["Sql"] == null)
				{
					throw new SystemException(ResourceStrings.cm());
				}
				documentElement = documentElement["Properties"];
				if (documentElement == null)
				{
					throw new SystemException(ResourceStrings.cm());
				}
				documentElement = documentElement["DatabaseProvider"];
				if (documentElement == null)
				{
					throw new SystemException(ResourceStrings.cm());
				}
				// The provider is looked up by the stored text; a Guid other than n() fails the
				// load with a message naming that provider.
				IDatabaseProvider databaseProvider = ServiceManager.Providers[documentElement.InnerText];
				if (databaseProvider.Guid != n())
				{
					throw new SystemException(string.Format(ResourceStrings.cn(), databaseProvider.DisplayName));
				}
				string connectionName = null;
				string connectionString = null;
				documentElement = xmlDocument.DocumentElement["Connection"];
				if (documentElement != null)
				{
					XmlAttribute xmlAttribute = documentElement.Attributes["Name"];
					if (xmlAttribute != null)
					{
						connectionName = xmlAttribute.InnerText;
					}
					documentElement = documentElement["ConnectionString"];
					if (documentElement != null)
					{
						connectionString = documentElement.InnerText;
					}
				}
				// A missing Connection element or Name attribute leaves the values null, and they
				// are passed to DataConnectionSupport.a as null.
				cj(DataConnectionSupport.a(databaseProvider.Guid, connectionString, connectionName).ConnectionSupport);
				SetSqlText(xmlDocument.DocumentElement["Sql"].InnerText);
				// Declining the long-line prompt returns false after the SQL text has already been
				// set.
				if (!ConfirmLongLines(GetSqlText()))
				{
					return false;
				}
				documentElement = xmlDocument.DocumentElement["Parameters"];
				if (documentElement != null)
				{
					command.CommandText = GetSqlText();
					// Declared outside the loop, so a Parameter node without a Name attribute
					// reuses the previous node's name, or the empty string for the first node. A
					// parameter that already exists under that name is updated rather than added
					// again.
					string parameterName = "";
					foreach (XmlNode childNode in documentElement.ChildNodes)
					{
						IDbDataParameter parameter = null;
						XmlAttribute xmlAttribute = childNode.Attributes["Name"];
						if (xmlAttribute != null)
						{
							parameterName = xmlAttribute.InnerText;
							if (command.Parameters.Contains(parameterName))
								parameter = (IDbDataParameter)command.Parameters[parameterName];
						}
						if (parameter == null)
						{
							parameter = command.CreateParameter();
							parameter.ParameterName = parameterName;
							command.Parameters.Add(parameter);
						}
						xmlAttribute = childNode.Attributes["Direction"];
						if (xmlAttribute != null)
						{
							// The text must match a ParameterDirection name such as "Input" or
							// "InputOutput", which is what SaveDocument writes via ToString(); any
							// other text makes Enum.Parse throw and fails the load.
							parameter.Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), xmlAttribute.InnerText);
						}
						xmlAttribute = childNode.Attributes["DbType"];
						if (xmlAttribute != null)
						{
							PropertyDescriptor propertyDescriptor = GetDbTypeProperty(parameter);
							propertyDescriptor.SetValue(parameter, Enum.Parse(propertyDescriptor.PropertyType, xmlAttribute.InnerText));
						}
						// Values come back as strings, because SaveDocument writes them with
						// Convert.ToString and no type is stored.
						parameter.Value = childNode.InnerText;
					}
				}
				XmlElement viewsElement = xmlDocument.DocumentElement["Views"];
				// XML documents always start as kind ObjectTypes.b8 with the SourceEditor control.
				// The kind switches to ObjectTypes.b7 only if the Views section marks that view
				// active and the SQL parsed.
				documentKind = ObjectTypes.b8;
				CreateViewControl(cax.a(ObjectTypes.b8));
				documentElement = xmlDocument.DocumentElement["DataDiagram"];
				if (documentElement != null)
				{
					CreateViewControl(cax.a(ObjectTypes.b7));
				}
				else
				{
					cax.a(ObjectTypes.b7).Visible = false;
				}
				// documentElement now holds DataDiagram. Designer state is restored only when both
				// it and a connection exist, and textDirty after ParseSql tells whether parsing
				// failed.
				if (connectionSupport != null && documentElement != null)
				{
					queryDesignerView.p();
					ParseSql(GetSqlText(), pendingSource, out var _);
					bool parseFailed = textDirty;
					if (viewsElement != null)
					{
						bool designerViewFound = false;
						// Only the first View named ObjectTypes.b7 is examined. If there is no
						// such view, or parsing failed, that view is hidden.
						foreach (XmlNode viewNode in viewsElement.ChildNodes)
						{
							XmlAttribute xmlAttribute = viewNode.Attributes["Name"];
							if (xmlAttribute == null || xmlAttribute.Value != ObjectTypes.b7)
							{
								continue;
							}
							designerViewFound = true;
							if (!parseFailed)
							{
								xmlAttribute = viewNode.Attributes["Active"];
								// The comparison ignores case, so "True" or "TRUE" also mark the
								// view active.
								if (xmlAttribute != null && string.Compare(xmlAttribute.Value, "true", ignoreCase: true) == 0)
								{
									documentKind = ObjectTypes.b7;
								}
							}
							break;
						}
						if (!designerViewFound || parseFailed)
						{
							cax.a(ObjectTypes.b7).Visible = false;
						}
					}
					queryDesignerView.d().a(documentElement);
					queryDesignerView.l();
				}
			}
			else
			{
				// Any other extension is read whole as plain SQL into an ObjectTypes.b8 document.
				documentKind = ObjectTypes.b8;
				CreateViewControl(cax.a(ObjectTypes.b8));
				StreamReader streamReader = new StreamReader(path);
				if (streamReader != null)
				{
					SetSqlText(streamReader.ReadToEnd());
					streamReader.Close();
					if (!ConfirmLongLines(GetSqlText()))
					{
						return false;
					}
				}
			}
			if (l() != null)
			{
				((DataConnectionSupport)l()).ae();
			}
			editorView.az().b().a();
			// isLoaded makes the next switch to the SourceEditor view repeat the
			// editorView.az().b().a() call and then clear the flag.
			isLoaded = true;
			textEdited = false;
			filePath = path;
			documentName = Path.GetFileName(path);
			// d receives true only when the file exists and carries the ReadOnly attribute.
			d(File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0);
			SetModified(false);
			return true;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
			return false;
		}
	}

	/// <summary>
	/// Scans lines split on "\n" and stops at the first line of 5000 or more characters; only then
	/// does it ask the user and return the answer. Empty text returns true. For example, "ab\ncd"
	/// checks two lines of length 2 and returns true without a prompt.
	/// </summary>
	private bool ConfirmLongLines(string text)
	{
		int start = 0;
		bool hasLongLine = false;
		while (start < text.Length)
		{
			int end = text.IndexOf("\n", start);
			if (end == -1)
			{
				end = text.Length;
			}
			// end - start excludes the newline but includes any "\r" before it, so a line of
			// exactly 5000 characters already triggers the prompt.
			if (end - start >= 5000)
			{
				hasLongLine = true;
				break;
			}
			start = end + 1;
		}
		if (!hasLongLine)
		{
			return true;
		}
		return ServiceManager.Messages.AskQuestion(null, ResourceStrings.cz());
	}

	/// <summary>
	/// Returns null when cax.a(viewName) is null, and SaveDocument then skips the node. Active is
	/// "true" only for the view named like documentKind, which LoadDocument reads back for
	/// ObjectTypes.b7.
	/// </summary>
	private XmlNode CreateViewNode(XmlDocument xmlDocument, string viewName)
	{
		XmlElement xmlElement = null;
		if (cax.a(viewName) != null)
		{
			xmlElement = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "View", "");
			xmlElement.SetAttribute("Name", viewName);
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("Active");
			if (documentKind == viewName)
			{
				xmlAttribute.Value = "true";
			}
			else
			{
				xmlAttribute.Value = "false";
			}
			xmlElement.SetAttributeNode(xmlAttribute);
		}
		return xmlElement;
	}

	/// <summary>
	/// A read-only document saved to a path for which StringUtil.b is true is only marked
	/// unmodified. An empty or null path falls back to filePath. GetSqlText runs first so pending
	/// designer edits reach the history before anything is written. The XML branch writes
	/// Properties, Connection, Sql, optional Parameters, the designer's elements and a Views list;
	/// any other extension gets the raw SQL.
	/// </summary>
	public override void SaveDocument(string path)
	{
		if (readOnly && StringUtil.b(path))
		{
			SetModified(false);
			return;
		}
		string sql = GetSqlText();
		if (path == "" || path == null)
		{
			path = filePath;
		}
		if (Path.GetExtension(path) == ResourceStrings.ef())
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml("<?xml version = '1.0' encoding='utf-8' ?> <SqlDocument> </SqlDocument>");
			XmlElement documentElement = xmlDocument.DocumentElement;
			XmlElement rootElement = documentElement;
			XmlElement propertiesElement = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Properties", "");
			rootElement.AppendChild(propertiesElement);
			XmlElement element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "DatabaseProvider", "");
			// Provider, connection name and connection string all come from l(), so this branch
			// needs it to be non-null.
			element.InnerText = l().Provider.ToString();
			propertiesElement.AppendChild(element);
			element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "ProviderVersion", "");
			// LoadDocument reads neither ProviderVersion nor SchemaVersion back.
			element.InnerText = GetType().Assembly.GetName().Version.ToString();
			propertiesElement.AppendChild(element);
			element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "SchemaVersion", "");
			element.InnerText = "1.0";
			propertiesElement.AppendChild(element);
			XmlElement connectionElement = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Connection", "");
			rootElement.AppendChild(connectionElement);
			connectionElement.SetAttribute("Name", ServiceManager.Connections.GetConnection(l()).Name);
			element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "ConnectionString", "");
			element.InnerText = l().ConnectionString;
			connectionElement.AppendChild(element);
			element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Sql", "");
			element.InnerText = sql;
			rootElement.AppendChild(element);
			// Each parameter is written with its name, its direction, the value of the property
			// GetDbTypeProperty finds, and its value as text.
			if (command.Parameters.Count > 0)
			{
				XmlElement parametersElement = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Parameters", "");
				rootElement.AppendChild(parametersElement);
				for (int i = 0; i < command.Parameters.Count; i++)
				{
					element = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Parameter", "");
					element.SetAttribute("Name", ((IDbDataParameter)command.Parameters[i]).ParameterName);
					element.SetAttribute("Direction", ((IDbDataParameter)command.Parameters[i]).Direction.ToString());
					PropertyDescriptor propertyDescriptor = GetDbTypeProperty((IDbDataParameter)command.Parameters[i]);
					element.SetAttribute("DbType", propertyDescriptor.GetValue(command.Parameters[i]).ToString());
					element.InnerText = Convert.ToString(((IDbDataParameter)command.Parameters[i]).Value);
					parametersElement.AppendChild(element);
				}
			}
			if (queryDesignerView != null)
			{
				// The designer adds its own elements only when its control exists; LoadDocument
				// restores designer state only when a DataDiagram element is present.
				queryDesignerView.d().a(xmlDocument, rootElement);
			}
			XmlElement viewsElement = (XmlElement)xmlDocument.CreateNode(XmlNodeType.Element, "Views", "");
			rootElement.AppendChild(viewsElement);
			XmlNode viewNode = CreateViewNode(xmlDocument, ObjectTypes.b7);
			if (viewNode != null)
			{
				viewsElement.AppendChild(viewNode);
			}
			viewNode = CreateViewNode(xmlDocument, ObjectTypes.b8);
			if (viewNode != null)
			{
				viewsElement.AppendChild(viewNode);
			}
			xmlDocument.Save(path);
		}
		else
		{
			// Encoding.UTF8 writes a byte order mark, and the finally block closes the file even
			// when Write throws.
			StreamWriter streamWriter = new StreamWriter(path, append: false, Encoding.UTF8);
			try
			{
				streamWriter.Write(sql);
				streamWriter.Flush();
			}
			finally
			{
				streamWriter.Close();
			}
		}
		textEdited = false;
		// A read-only document never takes the new path. Otherwise path and name follow the save
		// target, and window state is refreshed only when aa() is false.
		if (path != filePath && !readOnly)
		{
			filePath = path;
			documentName = Path.GetFileName(path);
			if (!aa() && Window != null)
			{
				Window.OnDocumentStateChanged();
			}
		}
		if (!readOnly)
		{
			SetModified(false);
		}
	}

	/// <summary>
	/// For a null error, only editor.b(0) is called, and only when the source view holds a
	/// SourceEditor. Otherwise the ObjectTypes.b8 view is activated, and a positive column is
	/// reduced by one before being passed on; for example 5 becomes 4, while 0 or a negative value
	/// passes unchanged. A negative Line calls editor.b(0) instead.
	/// </summary>
	public static void ShowErrorLocation(IDocument document, IError error)
	{
		IDocumentView sourceView = document.Views[ObjectTypes.b8];
		if (error == null)
		{
			if (sourceView.Control is SourceEditor editor)
			{
				editor.b(0);
			}
		}
		else
		{
			if (document.Window.ActiveView != sourceView)
			{
				document.Window.ActiveView = sourceView;
			}
			document.Window.Activate();
			SourceEditor editor = sourceView.Control as SourceEditor;
			if (error.Line > -1)
			{
				editor.j().e().c();
				editor.j().g().b((error.Column > 0) ? (error.Column - 1) : error.Column);
				editor.b(error.Line);
			}
			else
			{
				editor.b(0);
			}
		}
	}

	public override void ReportError(IError error)
	{
		ShowErrorLocation(this, error);
	}

	public override bool CanExecuteEditor()
	{
		// Only the ObjectTypes.b8 view asks editorView.ao(); with any other view, or with no
		// window, the answer is false.
		if (Window != null && Window.ActiveView.Name == ObjectTypes.b8)
		{
			return editorView.ao();
		}
		return false;
	}

	public override void RunEditorCommand()
	{
		// Unlike CanExecuteEditor, this reads Window without a null check, so it needs a window.
		if (Window.ActiveView.Name == ObjectTypes.b8)
		{
			editorView.b();
		}
	}

	public override void ResetEditor()
	{
		editorView.a();
		SetModified(true);
	}

	public override void OnActivated()
	{
		OnActivate();
		UpdateStatusBar(Window.ActiveView);
	}

	/// <summary>
	/// Runs before the active view changes to view, after committing pending grid edits. Entering
	/// the editor reloads it from GetSqlText. Entering the designer re-parses only when textDirty
	/// is set, and ParseSql writes the abort result into cancel. Entering the grid runs the query
	/// once if OnViewOpening flagged it. activeView changes only at the end, so GetSqlText still
	/// sees the view being left and can convert its pending designer edits.
	/// </summary>
	public override void OnViewChanging(IDocumentView view, ref bool cancel)
	{
		if (Window.ActiveView != null && Window.ActiveView.Control == dataView)
		{
			dataView.EndEdit();
		}
		if (view.Control == editorView)
		{
			editorView.Text = GetSqlText();
			// OnViewOpening sets editorNeedsRefresh for a new editor control, and LoadDocument
			// sets isLoaded. Either one triggers the call chain once, and both flags are then
			// cleared.
			if (editorNeedsRefresh || isLoaded)
			{
				editorNeedsRefresh = false;
				isLoaded = false;
				editorView.az().b().a();
			}
		}
		else if (view.Control == queryDesignerView)
		{
			if (textDirty)
			{
				queryDesignerView.p();
				string sql = GetSqlText().Trim();
				if (!StringUtil.b(sql))
				{
					// Blank text, as judged by StringUtil.b on the trimmed SQL, skips parsing and
					// calls r().d() on the designer instead.
					ParseSql(GetSqlText(), pendingSource, out cancel);
				}
				else
				{
					queryDesignerView.d().r().d();
				}
				queryDesignerView.l();
			}
		}
		else if (view.Control == dataView)
		{
			// RunQuery here is synchronous. When a run is already in progress it is skipped, but
			// both flags are still cleared.
			if (showDataOnOpen)
			{
				if (!isExecuting)
				{
					RunQuery();
				}
				showDataOnOpen = false;
				dataViewStale = false;
			}
			if (editorView != null)
			{
				editorView.Text = GetSqlText();
			}
		}
		// During a run, the status bar keeps the execution text set by PrepareExecution.
		if (!isExecuting)
		{
			UpdateStatusBar(view);
		}
		activeView = view;
		if (view.Control == queryDesignerView)
		{
			queryDesignerView.d().h();
		}
	}

	public override void NotifyViewClosed(IDocumentView view)
	{
		if (ViewEventHub.crg != null)
		{
			ViewEventHub.crg.a(view);
		}
	}

	/// <summary>
	/// closing is set first, so HandleExecutionError writes errors from the cancelled run to output
	/// rather than the error list. If a run is active the user is asked: refusing resets closing
	/// and throws OperationAbortedException, and agreeing requests cancellation before OnClose.
	/// </summary>
	public override void OnClosing()
	{
		closing = true;
		if (isExecuting)
		{
			if (!ServiceManager.Messages.AskQuestion(null, ResourceStrings.cy()))
			{
				closing = false;
				throw new OperationAbortedException();
			}
			CancelQuery();
		}
		OnClose();
	}

	/// <summary>
	/// The status text is chosen in this order. With no connection it is ResourceStrings.gd() plus
	/// the title. During a run it is ResourceStrings.cw(). When executionState.n() is set it is a
	/// fixed summary for multi-statement runs unless executionState.i() holds, else
	/// executionState.e(). Otherwise it is the connection name plus the title. Line and column data
	/// are shown only for the ObjectTypes.b8 view.
	/// </summary>
	private void UpdateStatusBar(IDocumentView view)
	{
		ServiceManager.StatusBar.Clear();
		if (view.Name == ObjectTypes.b8)
		{
			ServiceManager.StatusBar.SetLineColumnChar(editorView.o(), editorView.r(), editorView.aa());
		}
		string status;
		if (connectionSupport == null)
		{
			status = ResourceStrings.gd() + " - " + GetDocumentTitle();
		}
		else if (isExecuting)
		{
			status = ResourceStrings.cw();
		}
		else if (executionState.n() != null)
		{
			if (!executionState.i() && statementBuffer.g().Count > 1)
			{
				status = ResourceStrings.cr();
			}
			else
			{
				status = executionState.e();
			}
		}
		else
		{
			status = ServiceManager.Connections.GetConnection(connectionSupport).Name + " - " + GetDocumentTitle();
		}
		ServiceManager.StatusBar.Text = status;
	}

	/// <summary>
	/// Creates a missing control and flags a new editor for its refresh chain and a new grid as
	/// stale; a stale grid makes LoadPagingSettings fall back to option defaults. A grid opened
	/// while the editor or designer is visible and the SQL is non-empty is flagged to run on first
	/// activation. Opening the explain view with SQL shows the plan at once.
	/// </summary>
	public override void OnViewOpening(IDocumentView view)
	{
		if (view.Control == null)
		{
			CreateViewControl(view);
			if (view.Control == editorView)
			{
				editorNeedsRefresh = true;
			}
			if (view.Control == dataView)
			{
				dataViewStale = true;
			}
		}
		((DocumentBase)this).OpenView(view);
		if (view.Control == dataView && (cax.a(ObjectTypes.b8).Visible || cax.a(ObjectTypes.b7).Visible) && GetSqlText() != "")
		{
			showDataOnOpen = true;
		}
		else if (view.Control == explainView && GetSqlText().Length > 0)
		{
			ShowExplainPlan();
		}
	}

	/// <summary>
	/// The outcome is recorded in textDirty. It is false on success, on empty text (after
	/// buffer.d()), or when there is no connection, and true on any exception. aborted is true only
	/// for OperationAbortedException. Errors of type SqlPositionException go to the error list with
	/// a line number, other SystemExceptions open a message box, and any other exception only sets
	/// textDirty.
	/// </summary>
	private void ParseSql(string sql, SqlStatementBuffer buffer, out bool aborted)
	{
		aborted = false;
		ServiceManager.ErrorList.Clear(this);
		if (sql == "")
		{
			buffer.d();
			textDirty = false;
		}
		else if (connectionSupport != null)
		{
			ServiceManager.Wait.Start();
			SqlStatementBuffer backup = new SqlStatementBuffer();
			try
			{
				connectionSupport.Open();
				queryExecutor.a(l());
				queryExecutor.a(buffer);
				buffer.a(backup);
				((SqlCommandRunner)queryExecutor).a(sql);
			}
			catch (Exception ex)
			{
				aborted = ex is OperationAbortedException;
				backup.a(pendingSource);
				if (ex is SqlPositionException positionException)
				{
					int position = 0;
					int line = 0;
					while (position > -1 && position < positionException.a() && editorView.Text.Length > position + 1)
					{
						position = editorView.Text.IndexOf('\n', position + 1);
						line++;
					}
					if (line == 0)
					{
						line = 1;
					}
					ServiceManager.ErrorList.Add(ErrorCategory.Error, ex.Message, this, line);
					ServiceManager.ErrorList.Window.Activate();
				}
				else if (ex is SystemException)
				{
					ServiceManager.Messages.ShowError(null, ex);
				}
				textDirty = true;
				return;
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
			textDirty = false;
		}
		else
		{
			textDirty = false;
		}
	}

	/// <summary>
	/// Builds a default path in the folder named by the registry value, or in the Personal folder
	/// when that value is missing or empty. A data document with a title takes its name from the
	/// title and skips the uniqueness check. ObjectTypes.b7 and other kinds put counter into the
	/// name, starting at 1, and the loop raises the counter while an open document has exactly that
	/// FileName.
	/// </summary>
	private void InitFileName(bool setName)
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Globals[ObjectTypes.ab] + ObjectTypes.bo);
		string folder = "";
		if (registryKey != null)
		{
			folder = Convert.ToString(registryKey.GetValue(ObjectTypes.bl, ""));
			registryKey.Close();
		}
		if (folder == "")
		{
			folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}
		int counter = 1;
		bool nameTaken;
		bool fixedName = false;
		string fileName;
		string path;
		do
		{
			nameTaken = false;
			if (documentKind == ObjectTypes.b9)
			{
				if (GetDocumentTitle() != "")
				{
					fileName = GetDocumentTitle();
					string prefix = ResourceStrings.@or() + " : ";
					// The prefix is stripped only when the title is longer than it, so a title
					// equal to the prefix keeps it.
					if (fileName.Length > prefix.Length && fileName.Substring(0, prefix.Length) == prefix)
					{
						fileName = fileName.Remove(0, prefix.Length);
					}
					fileName = fileName.Replace('.', '_');
					fileName = fileName.Replace("\"", "");
					fileName = DataTableHelper.a(fileName);
					fixedName = true;
				}
				else
				{
					fileName = ResourceStrings.c0();
				}
				fileName = $"{fileName}{ResourceStrings.cl()}";
			}
			else if (documentKind == ObjectTypes.b7)
			{
				fileName = $"{ResourceStrings.eg()}{counter}{ResourceStrings.ef()}";
			}
			else
			{
				fileName = $"{ResourceStrings.c0()}{counter}{ResourceStrings.cl()}";
			}
			path = Path.Combine(folder, fileName);
			if (fixedName)
			{
				break;
			}
			foreach (IDocument document in ServiceManager.Documents)
			{
				if (document.FileName != "" && document.FileName == path)
				{
					nameTaken = true;
					counter++;
					break;
				}
			}
		}
		while (nameTaken);
		// SetDocumentTitle passes false, which updates filePath but keeps the displayed name.
		if (setName)
		{
			documentName = fileName;
		}
		filePath = path;
	}

	private void OnDesignerChanged(object sender, EventArgs e)
	{
		SetModified(true);
		sourceDirty = true;
	}

	private void OnEditorEnter(object sender, EventArgs e)
	{
		if (Window != null)
		{
			Window.SelectedObject = null;
		}
	}

	/// <summary>
	/// Each change made while the editor is active becomes the current history entry. Window state
	/// is refreshed when the new text is empty, when the entry before this update was empty (both
	/// change what CanRunQuery returns), or when textEdited and sqlHistory.g() are both true.
	/// </summary>
	private void OnEditorTextChanged(object sender, EventArgs e)
	{
		SetModified(true);
		if (activeView != null && activeView.Control == editorView)
		{
			string text = editorView.Text;
			bool stateChanged = textEdited && sqlHistory.g();
			stateChanged = stateChanged || text == "" || sqlHistory.j().c() == string.Empty;
			sqlHistory.a(text);
			if (stateChanged)
			{
				Window.OnDocumentStateChanged();
			}
		}
		// Set even when another view is active, so the designer re-parses on its next activation.
		textDirty = true;
	}

	private void OnOptionsChanged(object sender, EventArgs e)
	{
		redirectToDataWindow = (bool)ServiceManager.Options.GetValue("RedirectToDataWindow");
		activateDataWindow = (bool)ServiceManager.Options.GetValue("ActivateDataWindow");
	}

	/// <summary>
	/// Page settings come from this document's grid when it exists and is not stale. When results
	/// are redirected and this document has no grid, they come from the shared default data view.
	/// In every other case they come from the option defaults.
	/// </summary>
	private void LoadPagingSettings()
	{
		if (dataView != null && !dataViewStale)
		{
			pageLength = dataView.PageLength;
			pagingEnabled = dataView.PaginalMode;
		}
		else if (redirectToDataWindow && dataView == null)
		{
			pageLength = ServiceManager.DataView.DefaultDataView.PageLength;
			pagingEnabled = ServiceManager.DataView.DefaultDataView.PaginalMode;
		}
		else
		{
			pageLength = (int)ServiceManager.Options.GetValue("DefaultPageLength");
			pagingEnabled = (bool)ServiceManager.Options.GetValue("DefaultPaginalMode");
		}
	}

	/// <summary>
	/// When paging is requested and enabled with a positive pageLength, ExecutePageReader is called
	/// with 0 and pageLength. If that call throws InvalidOperationException, the exception is
	/// logged and a plain ExecuteReader is used instead. executionState.m() and f(false) bracket
	/// whichever call runs. The reader's column count and RecordsAffected are then stored in
	/// executionState.
	/// </summary>
	protected virtual IDataReader ExecuteReader2(IDbCommandWrapper commandWrapper, bool usePaging)
	{
		IDataReader dataReader = null;
		if (usePaging && pagingEnabled && pageLength > 0)
		{
			try
			{
				executionState.m();
				dataReader = commandWrapper.ExecutePageReader(CommandBehavior.Default, 0, pageLength);
				executionState.f(false);
			}
			catch (InvalidOperationException ex)
			{
				ErrorLogger.a(ex);
			}
		}
		if (dataReader == null)
		{
			executionState.m();
			dataReader = commandWrapper.ExecuteReader();
			executionState.f(false);
		}
		executionState.b(dataReader.FieldCount > 0);
		executionState.a(dataReader.RecordsAffected);
		return dataReader;
	}

	/// <summary>
	/// Runs all statements on the calling thread between wait-cursor Start and Stop. It returns
	/// early when a run is in progress or preparation fails.
	/// </summary>
	public void RunQuery()
	{
		if (!isExecuting)
		{
			ServiceManager.Wait.Start();
			if (PrepareExecution())
			{
				ExecuteStatements();
			}
			ServiceManager.Wait.Stop();
		}
	}

	/// <summary>
	/// PrepareExecution sets isExecuting on the calling thread before the worker starts, so a
	/// second click while running does nothing. The worker copies the caller's culture so its
	/// messages and number formats match.
	/// </summary>
	public void RunQueryAsync()
	{
		if (!isExecuting && PrepareExecution())
		{
			if (editorView != null)
			{
				editorView.b(0);
			}
			executerThread = new Thread(ExecuteStatements);
			executerThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			executerThread.Name = "Executer";
			executerThread.Start();
		}
	}

	/// <summary>
	/// Only the first request in a run gets through. The flag is set before OnQueryCancelled, so
	/// the worker's check at the start of each statement throws OperationAbortedException. If the
	/// hook throws, the flag is reset so cancel can be tried again, and the error goes to output.
	/// </summary>
	public void CancelQuery()
	{
		if (!isExecuting || cancelRequested)
		{
			return;
		}
		try
		{
			cancelRequested = true;
			OnQueryCancelled();
		}
		catch (Exception ex)
		{
			cancelRequested = false;
			string message = ResourceStrings.co() + ex.Message;
			WriteOutput(message, false);
		}
	}

	/// <summary>
	/// Empty hook for subclasses; in this class a run stops only between statements, through
	/// cancelRequested.
	/// </summary>
	protected virtual void OnQueryCancelled()
	{
	}

	/// <summary>
	/// Opening can throw OperationAbortedException, which returns false quietly, or a
	/// SystemException, which is reported through HandleExecutionError; in both cases isExecuting
	/// stays false. On success the command gets a connection from AcquireIDbConnection, which
	/// FinishExecution hands back.
	/// </summary>
	private bool PrepareExecution()
	{
		ServiceManager.ErrorList.Clear(this);
		try
		{
			l().Open();
		}
		catch (OperationAbortedException)
		{
			return false;
		}
		catch (SystemException ex)
		{
			HandleExecutionError(ex);
			return false;
		}
		command.Connection = l().AcquireIDbConnection();
		isExecuting = true;
		cancelRequested = false;
		if (Window != null)
		{
			UpdateStatusBar(Window.ActiveView);
		}
		LoadPagingSettings();
		return true;
	}

	/// <summary>
	/// The text to run is loaded into statementBuffer. It is the editor's al() when the
	/// ObjectTypes.b8 view is active and al() is non-empty, with editorView.ab() stored in
	/// executionState; otherwise it is the whole SQL text. Each statement runs in turn, result sets
	/// fill one DataSet, and UI work goes through the global control. The finally block restores
	/// ParameterCheck and the parameters, records the run in history, and invokes FinishExecution.
	/// </summary>
	private void ExecuteStatements()
	{
		Control control = (Control)ServiceManager.Globals[ObjectTypes.ae];
		IDbCommandWrapper originalCommand = null;
		IDataReader dataReader = null;
		int statementCount = 0;
		int tableCount = 0;
		bool succeeded = true;
		bool fatalError = false;
		try
		{
			abortExecution = false;
			command.CommandText = GetSqlText();
			// The clone keeps the user's parameters, because a statement that turns off parameter
			// checking clears the live collection.
			originalCommand = (IDbCommandWrapper)((ICloneable)command).Clone();
			DataSet dataSet = new DataSet();
			IDbDataAdapterWrapper dataAdapter = null;
			executionState.a(Point.Empty);
			if (Window != null && Window.ActiveView == Views[ObjectTypes.b8] && editorView != null && editorView.al().Length > 0)
			{
				statementBuffer.a(editorView.al());
				executionState.a(editorView.ab());
			}
			else
			{
				statementBuffer.a(GetSqlText());
			}
			bool singleStatement = statementBuffer.g().Count <= 1;
			executionState.e(singleStatement);
			if (!singleStatement)
			{
				control.BeginInvoke(updateStatusDelegate, string.Format(ResourceStrings.cv(), documentName), false);
			}
			statementCount = statementBuffer.g().Count;
			for (int i = 0; i < statementCount; i++)
			{
				executionState.a(statementBuffer.g().a(i));
				if (cancelRequested)
				{
					throw new OperationAbortedException();
				}
				string statementText = executionState.n().c();
				executionState.b(statementText);
				// For ParameterCheckMode.e the statement runs with no parameters. Otherwise each
				// live parameter is replaced by a clone of the original with the same name, so
				// values changed by an earlier statement do not carry over.
				command.ParameterCheck = executionState.b() != ParameterCheckMode.e;
				if (!command.ParameterCheck)
				{
					command.Parameters.Clear();
				}
				command.CommandText = statementText;
				for (int j = 0; j < command.Parameters.Count; j++)
				{
					int index = originalCommand.Parameters.IndexOf(((IDbDataParameter)command.Parameters[j]).ParameterName);
					if (index > -1)
					{
						command.Parameters[j] = ((ICloneable)originalCommand.Parameters[index]).Clone();
					}
				}
				// Paging is requested only when there is a single statement.
				dataReader = ExecuteReader2(command, singleStatement);
				succeeded = true;
				if (abortExecution || dataReader == null)
				{
					continue;
				}
				if (executionState.g())
				{
					tableCount++;
					dataAdapter = l().CreateDataAdapter();
					// The adapter gets a copy of the command with its connection set to null, and
					// DisplayResults passes the adapter to SetUpdateInfo.
					dataAdapter.SelectCommand = (IDbCommand)(IDbCommandWrapper)((ICloneable)command).Clone();
					dataAdapter.SelectCommand.Connection = null;
					string tableName = "Table";
					// The first result set is named Table. When a second arrives, the first is
					// renamed Table1 and the new one becomes Table2. For example, three
					// result-producing statements yield Table1, Table2 and Table3.
					if (dataSet.Tables.Count > 0)
					{
						dataSet.Tables[0].TableName = tableName + 1;
						tableName += tableCount;
					}
					// The schema is read before Fill consumes the reader, then passed to
					// DataTableHelper.a together with the filled table.
					DataTable schemaTable = dataReader.GetSchemaTable();
					executionState.m();
					dataAdapter.Fill(dataSet, tableName, dataReader);
					executionState.f(true);
					executionState.a(dataSet.Tables[tableName].Rows.Count);
					DataTableHelper.a(dataSet.Tables[tableName], schemaTable);
				}
				dataReader.Close();
				// True only for the first statement, and only when it returned no result set or
				// results are not redirected; the flag decides whether the output window is
				// activated for the message.
				firstResult = i == 0 && (!executionState.g() || !redirectToDataWindow);
				string message = executionState.j();
				if (singleStatement)
				{
					message = GetDocumentTitle() + ": " + message;
				}
				control.BeginInvoke(updateStatusDelegate, message, firstResult);
			}
			if (!abortExecution && tableCount > 0)
			{
				// The adapter is passed only for a single statement or exactly one table;
				// otherwise null is passed.
				control.BeginInvoke(displayResultsDelegate, dataSet, (singleStatement || tableCount == 1) ? dataAdapter : null);
			}
		}
		catch (Exception ex)
		{
			// For history, a failed run counts as successful only when it was cancelled. Invoke
			// waits for the UI thread because its bool result, the fatal flag, is passed on to
			// FinishExecution.
			succeeded = cancelRequested;
			executionState.d(true);
			executionState.a(cancelRequested);
			// Once the window is gone there is no place to report the error, so reporting is
			// skipped.
			if (Window != null)
			{
				fatalError = (bool)control.Invoke(reportErrorDelegate, ex);
			}
			// An exception from closing the reader is ignored, so the finally block still runs
			// with the original failure handled.
			try
			{
				if (dataReader != null && !dataReader.IsClosed)
				{
					dataReader.Close();
				}
			}
			catch
			{
			}
		}
		finally
		{
			command.ParameterCheck = true;
			if (originalCommand != null)
			{
				// After a multi-statement run, the live parameters are rebuilt from clones of the
				// originals; a single-statement run keeps what its statement left in them.
				if (statementCount > 1)
				{
					command.Parameters.Clear();
					for (int k = 0; k < originalCommand.Parameters.Count; k++)
					{
						command.Parameters.Add(((ICloneable)originalCommand.Parameters[k]).Clone());
					}
				}
				sqlHistory.a(succeeded, command);
			}
			// Invoke blocks until FinishExecution has run on the UI thread, so isExecuting is
			// clear before the worker ends.
			control.Invoke(finishExecutionDelegate, fatalError);
		}
	}

	protected void WriteOutput(string message, bool activate)
	{
		if (activate)
		{
			ServiceManager.Output.Window.Activate();
		}
		ServiceManager.Output.OutputString(message);
	}

	/// <summary>
	/// Results go to this document's grid when that view is visible, the document kind is
	/// ObjectTypes.b9, or redirection is off. Otherwise they go to the shared default data view,
	/// whose window is activated; focus then returns to this document unless ActivateDataWindow is
	/// set.
	/// </summary>
	private void DisplayResults(DataSet dataSet, IDbDataAdapterWrapper dataAdapter)
	{
		if (cax.a(ObjectTypes.b9).Visible || documentKind == ObjectTypes.b9 || !redirectToDataWindow)
		{
			if (Window != null)
			{
				Window.ActiveView = cax.a(ObjectTypes.b9);
			}
			dataView.ViewData(dataSet);
			dataView.Connection = ServiceManager.Connections.GetConnection(l());
			dataView.SetUpdateInfo(dataAdapter);
		}
		else
		{
			IDataView defaultDataView = ServiceManager.DataView.DefaultDataView;
			defaultDataView.ViewData(dataSet);
			defaultDataView.Connection = ServiceManager.Connections.GetConnection(l());
			defaultDataView.SetUpdateInfo(dataAdapter);
			ServiceManager.DataView.Window.Activate();
			if (!activateDataWindow)
			{
				Window.Activate();
			}
		}
	}

	/// <summary>
	/// A cancelled run turns any exception into a warning with a fixed text. When the document is
	/// not closing, the error goes to the error list with a position and is shown. When it is
	/// closing, the message only goes to output. Returns the connection's IsFatalError verdict.
	/// </summary>
	private bool HandleExecutionError(Exception exception)
	{
		string message;
		ErrorCategory category;
		if (cancelRequested)
		{
			message = ResourceStrings.cu();
			category = ErrorCategory.Warning;
		}
		else
		{
			message = exception.Message.TrimEnd();
			category = ErrorCategory.Error;
		}
		if (!closing)
		{
			int line = -1;
			int column = -1;
			if (executionState.n() != null)
			{
				// Converts the statement-relative position into document coordinates. For example,
				// with n().d() = 2, position (4,1) and h() = (0,0): line = 2 + 1 = 3, then + 0 + 1
				// = 4. The column stays 4, because g() is added only when Y is 0 and h().X only
				// when the line is 0, and it ends as 4 + 1 = 5.
				Point position = GetErrorPosition(executionState.d(), exception);
				line = executionState.n().d() + position.Y;
				column = position.X;
				if (position.Y == 0)
				{
					column += executionState.n().g();
				}
				if (line == 0)
				{
					column += executionState.h().X;
				}
				line += executionState.h().Y + 1;
				column = ((column >= 0) ? (column + 1) : 0);
			}
			string output;
			output = ((line <= 0) ? string.Format(ResourceStrings.k1(), message) : string.Format(ResourceStrings.kx(), line, column, message));
			if (statementBuffer.g().Count == 1)
			{
				output = GetDocumentTitle() + ": " + output;
			}
			IError error = ServiceManager.Output.OutputErrorString(output, category, message, this, line);
			error.Character = column;
			error.Column = column;
			ShowError(error);
			ServiceManager.ErrorList.Window.Activate();
			// Clearing firstResult stops the multi-statement summary in FinishExecution from
			// activating the output window over the error list.
			firstResult = false;
		}
		else
		{
			WriteOutput(message, true);
		}
		return (l() as DataConnectionSupport).IsFatalError(exception);
	}

	/// <summary>
	/// The base returns (0,0); subclasses can override it. HandleExecutionError treats X as a
	/// column and Y as a line within the statement.
	/// </summary>
	protected virtual Point GetErrorPosition(string statement, Exception exception)
	{
		return new Point(0, 0);
	}

	/// <summary>
	/// Runs on the UI thread at the end of every run started by ExecuteStatements. The status bar
	/// is updated while executionState still holds the last statement, so it shows the run's result
	/// text before the statement and plan are cleared.
	/// </summary>
	private void FinishExecution(bool fatalError)
	{
		isExecuting = false;
		l().ReleaseIDbConnection(command.Connection, fatalError);
		if (statementBuffer.g().Count > 1)
		{
			WriteOutput(string.Format(ResourceStrings.cx(), GetDocumentTitle()), firstResult);
		}
		if (Window != null)
		{
			UpdateStatusBar(Window.ActiveView);
		}
		executionState.b("");
		executionState.a((ExplainPlanResult)null);
		if (Window != null)
		{
			Window.OnDocumentStateChanged();
		}
	}

	public virtual DataSourceBase GetDesignData()
	{
		return null;
	}

	/// <summary>
	/// If explainView.o() throws, explainView.m() is called and the ObjectTypes.b8 view is
	/// activated; the exception itself is not shown.
	/// </summary>
	private void ShowExplainPlan()
	{
		ServiceManager.Wait.Start();
		try
		{
			explainView.o();
			Window.ActiveView = cax.a(ObjectTypes.ca);
		}
		catch (Exception)
		{
			explainView.m();
			Window.ActiveView = cax.a(ObjectTypes.b8);
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	/// <summary>
	/// Requires a connection and no run in progress. With pending designer edits, pendingSource.c()
	/// must hold at least one item; otherwise the current history text must be non-empty. For
	/// example, a new document with empty text disables Run, Parameters and Explain.
	/// </summary>
	public bool CanRunQuery()
	{
		bool canRun = connectionSupport != null && !isExecuting;
		if (canRun)
		{
			canRun = ((!sourceDirty) ? (sqlHistory.j().c() != string.Empty) : (pendingSource.c().Count > 0));
		}
		return canRun;
	}

	private void NavigateHistory()
	{
		// HistoryNavigator.a may replace sqlHistory through ref. On true, the editor shows the
		// current entry, and clones of that entry's parameters replace the command's.
		if (HistoryNavigator.a(ref sqlHistory))
		{
			if (Window != null)
			{
				Window.ActiveView = cax.a(ObjectTypes.b8);
			}
			editorView.Text = sqlHistory.j().c();
			if (sqlHistory.j().d() != null)
			{
				command.Parameters.Clear();
				for (int i = 0; i < sqlHistory.j().d().Count; i++)
				{
					command.Parameters.Add(((ICloneable)((IList)sqlHistory.j().d())[i]).Clone());
				}
			}
			textDirty = true;
			Window.Activate();
			Window.ActiveView = cax.a(ObjectTypes.b8);
		}
	}

	/// <summary>
	/// Returns null when the active document is not a SqlDocument.
	/// </summary>
	protected static SqlDocument GetActiveDocument()
	{
		return ServiceManager.Documents.ActiveDocument as SqlDocument;
	}

	private static void ExecuteClick(object sender, EventArgs e)
	{
		GetActiveDocument().RunQueryAsync();
	}

	protected static void UpdateRunEnabled(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		bool enabled = document != null && document.CanRunQuery();
		((ICommand)sender).Enabled = enabled;
	}

	private static void CancelClick(object sender, EventArgs e)
	{
		GetActiveDocument().CancelQuery();
	}

	/// <summary>
	/// Mirrors the guard at the top of CancelQuery.
	/// </summary>
	private static void UpdateCancelEnabled(object sender, EventArgs e)
	{
		((ICommand)sender).Enabled = GetActiveDocument() != null && GetActiveDocument().isExecuting && !GetActiveDocument().cancelRequested;
	}

	private static void HistoryClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			document.NavigateHistory();
		}
	}

	/// <summary>
	/// History, Previous and Next all need an idle document for which y() is true or which is
	/// read-only.
	/// </summary>
	private static void UpdateHistoryEnabled(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && !document.isExecuting && (document.y() || document.IsReadOnly()) && !document.sqlHistory.f();
	}

	/// <summary>
	/// Command text and statement buffer are refreshed from the current SQL before the dialog
	/// opens. The document is marked modified only when the dialog returns OK and editorObject.l()
	/// is true. Any exception is shown as a message.
	/// </summary>
	private static void EditParametersClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			try
			{
				document.command.CommandText = document.GetSqlText();
				document.statementBuffer.a(document.GetSqlText());
				ParameterEditorObject editorObject = (ParameterEditorObject)document.l().Factory.CreateObject(ObjectTypes.fm);
				ParameterEditorDialog dialog = new ParameterEditorDialog(document.command, editorObject);
				if (dialog.ShowDialog() == DialogResult.OK && editorObject.l())
				{
					document.SetModified(true);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
	}

	/// <summary>
	/// Enabled by sqlHistory.e(). Parameters are cloned from the entry that sqlHistory.j() returns
	/// after d() has supplied the text, and textDirty makes the designer re-parse on its next
	/// activation.
	/// </summary>
	private static void PreviousClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null && document.sqlHistory.e())
		{
			document.editorView.Text = document.sqlHistory.d().c();
			if (document.sqlHistory.j().d() != null)
			{
				document.command.Parameters.Clear();
				for (int i = 0; i < document.sqlHistory.j().d().Count; i++)
				{
					document.command.Parameters.Add(((ICloneable)((IList)document.sqlHistory.j().d())[i]).Clone());
				}
			}
			document.textDirty = true;
			document.Window.Activate();
			document.Window.ActiveView = document.cax.a(ObjectTypes.b8);
		}
	}

	private static void UpdatePreviousEnabled(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && !document.isExecuting && (document.y() || document.IsReadOnly()) && document.sqlHistory.e();
	}

	/// <summary>
	/// Same steps as PreviousClick, using g() as the guard and b() for the text.
	/// </summary>
	private static void NextClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null && document.sqlHistory.g())
		{
			document.editorView.Text = document.sqlHistory.b().c();
			if (document.sqlHistory.j().d() != null)
			{
				document.command.Parameters.Clear();
				for (int i = 0; i < document.sqlHistory.j().d().Count; i++)
				{
					document.command.Parameters.Add(((ICloneable)((IList)document.sqlHistory.j().d())[i]).Clone());
				}
			}
			document.textDirty = true;
			document.Window.Activate();
			document.Window.ActiveView = document.cax.a(ObjectTypes.b8);
		}
	}

	private static void UpdateNextEnabled(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && !document.isExecuting && (document.y() || document.IsReadOnly()) && document.sqlHistory.g();
	}

	/// <summary>
	/// Unlike the other explain handlers, this uses the active document without a null check. The
	/// explain view is created and opened on first use, then the plan is shown.
	/// </summary>
	private static void ExplainClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document.explainView == null)
		{
			document.CreateViewControl(document.cax.a(ObjectTypes.ca));
			if (document.Window != null)
			{
				document.Window.OnViewOpen(document.cax.a(ObjectTypes.ca));
			}
		}
		document.ShowExplainPlan();
	}

	private static void RefreshExplainClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document.explainView != null)
		{
			document.ShowExplainPlan();
		}
	}

	private static void ExplainActionOneClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			((ExplainView)document.Views[ObjectTypes.ca].Control).i();
		}
	}

	/// <summary>
	/// Each explain command is enabled only when the active document has the explain view, its
	/// control exists, and the ExplainView's own check agrees.
	/// </summary>
	private static void UpdateExplainActionOne(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && document.Views[ObjectTypes.ca] != null && document.Views[ObjectTypes.ca].Control != null && ((ExplainView)document.Views[ObjectTypes.ca].Control).g();
	}

	private static void ExplainActionTwoClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			((ExplainView)document.Views[ObjectTypes.ca].Control).e();
		}
	}

	private static void UpdateExplainActionTwo(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && document.Views[ObjectTypes.ca] != null && document.Views[ObjectTypes.ca].Control != null && ((ExplainView)document.Views[ObjectTypes.ca].Control).k();
	}

	private static void ExplainActionThreeClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			((ExplainView)document.Views[ObjectTypes.ca].Control).j();
		}
	}

	private static void UpdateExplainActionThree(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && document.Views[ObjectTypes.ca] != null && document.Views[ObjectTypes.ca].Control != null && ((ExplainView)document.Views[ObjectTypes.ca].Control).p();
	}

	private static void ExplainActionFourClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			((ExplainView)document.Views[ObjectTypes.ca].Control).l();
		}
	}

	private static void UpdateExplainActionFour(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && document.Views[ObjectTypes.ca] != null && document.Views[ObjectTypes.ca].Control != null && ((ExplainView)document.Views[ObjectTypes.ca].Control).d();
	}

	private static void ExplainToggleClick(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		if (document != null)
		{
			((ICommand)sender).Checked = !((ICommand)sender).Checked;
			((ExplainView)document.Views[ObjectTypes.ca].Control).h();
		}
	}

	private static void UpdateExplainToggle(object sender, EventArgs e)
	{
		SqlDocument document = GetActiveDocument();
		((ICommand)sender).Enabled = document != null && document.Views[ObjectTypes.ca] != null && document.Views[ObjectTypes.ca].Control != null && ((ExplainView)document.Views[ObjectTypes.ca].Control).n();
	}

	bool IConnectedDocument.AllowChangeConnection
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Rebinds everything tied to the connection, and only when the value actually changes. Null
	/// detaches the command, statement buffer and IntelliSense. A new value reuses the command and
	/// buffer when their types match the new connection's, copying only connection and timeout, or
	/// the buffer's inner state, so parameters survive the switch. If the types differ, new objects
	/// replace them. connectionSupport is assigned after the dependent views are updated.
	/// </summary>
	IDataConnectionSupport IConnectedDocument.ConnectionSupport
	{
		get
		{
			return connectionSupport;
		}
		set
		{
			if (connectionSupport != value)
			{
				IDataConnectionSupport support = value;
				if (value == null)
				{
					if (command != null)
					{
						command.Connection = null;
					}
					if (statementBuffer != null)
					{
						statementBuffer.a((IDbConnection)null);
					}
					if (editorView != null)
					{
						editorView.a((IntelliSenseProvider)null);
					}
				}
				else
				{
					IDbCommandWrapper newCommand = support.CreateCommand("");
					if (command == null || command.GetType() != newCommand.GetType())
					{
						command = newCommand;
					}
					else
					{
						command.Connection = newCommand.Connection;
						command.CommandTimeout = newCommand.CommandTimeout;
					}
					StatementSet statements = (support as DataConnectionSupport).d("");
					if (statementBuffer == null || statementBuffer.GetType() != statements.GetType())
					{
						statementBuffer = statements;
					}
					else
					{
						statementBuffer.a(statements.a());
					}
					if (editorView != null)
					{
						editorView.a((IntelliSenseProvider)(support as DataConnectionSupport).IntelliSenseProvider);
						editorView.a(support.Factory);
					}
				}
				if (dataView != null)
				{
					dataView.Connection = ServiceManager.Connections.GetConnection(value);
				}
				if (queryDesignerView != null)
				{
					queryDesignerView.d().a(support);
				}
				connectionSupport = support;
				if (Window != null)
				{
					UpdateStatusBar(Window.ActiveView);
				}
			}
		}
	}

	Guid IConnectedDocument.Provider
	{
		get
		{
			return providerFactory.Guid;
		}
	}
}
