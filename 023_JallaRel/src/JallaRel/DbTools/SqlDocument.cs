using System;
using System.Reflection;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using System.Xml;
using System.IO;

using VelneNo.Syntax;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Collections;
using JallaRel.DbTools.Parser;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.QueryBuilder;
using Microsoft.VisualStudio.OLE.Interop;

namespace JallaRel.DbTools
{
	internal class SqlDocument : ConnectedDocument, ISqlDocument
	{
		#region Static members

		private const string DummyText = "dummyText";

		#endregion

		#region Instance members

		private SqlHistory sqlHistory = new SqlHistory();

		private IDocumentView prevView;
		private bool virtualDocument = false;
		private UserControl designView;
		private object selectParser;
		private object sqlGenerator;
		private object selectStatement;
		private bool editWithQueryBuilder;
		private ExecutionPlanControl execPlanControl;
		private bool firstSqlTextEditorOpen;
		private bool runOnTextMode;

		#endregion
		#region Static Constructor

		public static void SetupUI(ICommandTarget commandTarget)
		{
			// Documents
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdExecute, ConfigRes.GroupDocument, new CommandHandler(ExecuteExec), new CommandHandler(SqlDocument.Execute_Update));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdStopExecution, ConfigRes.GroupDocument, new CommandHandler(StopExecutionExec), new CommandHandler(StopExecutionUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdParameters, ConfigRes.GroupDocument, new CommandHandler(ParametersExec), new CommandHandler(SqlDocument.Execute_Update));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdRedirectDataToOutput, ConfigRes.GroupDocument, new CommandHandler(RedirectDataToOutputExec), new CommandHandler(RedirectDataToOutputUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdPrev, ConfigRes.GroupDocument, new CommandHandler(PrevExec), new CommandHandler(PrevUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNext, ConfigRes.GroupDocument, new CommandHandler(NextExec), new CommandHandler(NextUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdHistory, ConfigRes.GroupDocument, new CommandHandler(HistoryExec), new CommandHandler(HistoryUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdExecPlan, ConfigRes.GroupDocument, new CommandHandler(ExecPlanExec), new CommandHandler(SqlDocument.Execute_Update));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdRefreshPlan, ConfigRes.GroupDocument, new CommandHandler(RefreshPlanExec), new CommandHandler(SqlDocument.Execute_Update));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdFirstStep, ConfigRes.GroupDocument, new CommandHandler(FirstStepExec), new CommandHandler(FirstStepUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNextStep, ConfigRes.GroupDocument, new CommandHandler(NextStepExec), new CommandHandler(NextStepUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdPreviousStep, ConfigRes.GroupDocument, new CommandHandler(PreviousStepExec), new CommandHandler(PreviousStepUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdProperties, ConfigRes.GroupDocument, new CommandHandler(PropertiesExec), new CommandHandler(PropertiesUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdDescription, ConfigRes.GroupDocument, new CommandHandler(DescriptionExec), new CommandHandler(DescriptionUpdate));
		}

		#endregion
		#region Constructors

		public SqlDocument(IDatabaseProviderObjectFactory factory, string fileName, string initialView,
			IHierarchy hierarchy, INode item) : base(factory, hierarchy, item, initialView)
		{
			this.factory = factory;
			this.fileName = fileName;
			Name = fileName;

			views.Add(new DocumentView(ConfigRes.Design, SR.Design, ServiceManager.Commands.Contexts[ConfigRes.QueryContext],
				String.Empty, 1301, 1401));
			views.Add(new DocumentView(ConfigRes.Text, GlossaryRes.Text, ServiceManager.Commands.Contexts[ConfigRes.SqlContext],
				String.Empty, 1300, 1400));
			views.Add(new DocumentView(ConfigRes.Data, GlossaryRes.Data, ServiceManager.Commands.Contexts[ConfigRes.DataContext],
				String.Empty, 1302, 1402));
			views.Add(new DocumentView(ConfigRes.Plan, SR.Plan, ServiceManager.Commands.Contexts[ConfigRes.PlanContext],
				String.Empty, 1303, 1403));

			// The initial view is built first. With Design, the text view is also built because
			// the designer syncs through the editor.
			if (initialView != String.Empty)
				CreateViewControl(views[initialView]);

			if ((bool)ServiceManager.Options.GetValue("ShowDataView") && initialView != ConfigRes.Data)
				CreateViewControl(views[ConfigRes.Data]);

			if (initialView == ConfigRes.Design)
				CreateViewControl(views[ConfigRes.Text]);

			// Checked against both null and empty, unlike the test above which checks only empty.
			if (initialView != String.Empty && initialView != null)
				prevView = views[initialView];

			// Connection
			IDataConnection conn = null;
			// A project connection is used only for a document that belongs to a project item;
			// otherwise the current connection is tried, then the first connection whose provider
			// matches this factory.
			if (hierarchy is IProject && item != null) {
				conn = ((IProject)hierarchy).Connection;
			}
			if (conn == null) {
				conn = ServiceManager.Connections.CurrentConnection;
			}

			if (conn != null && conn.Provider == factory.Guid) {
				ConnectionSupport = conn.ConnectionSupport;
			} else {
				// Search for first connection
				for (int i = 0; i < ServiceManager.Connections.Count; i++) {
					if (ServiceManager.Connections[i].Provider == factory.Guid) {
						ConnectionSupport = ServiceManager.Connections[i].ConnectionSupport;
						break;
					}
				}
			}

			textMode = (bool)ServiceManager.Options.GetValue("TextDataViewMode");

			if (initialView == ConfigRes.Data) {
				((views[ConfigRes.Data].Control) as IDataView).SqlExecutor = SqlExecutor;
			}
		}
		#endregion
		#region Private, protected and internal methods

		private void InitializeQueryBuilder()
		{
			QueryBuilderControl qbControl = new QueryBuilderControl();
			this.designView = qbControl;

			QueryBuilder.SelectStatement select = new QueryBuilder.SelectStatement();
			this.selectStatement = select;

			qbControl.Document = this;
			qbControl.SqlGenerator = (JallaRel.DbTools.QueryBuilder.SqlGenerator)SqlGenerator;
			qbControl.SelectStatement = select;
			qbControl.DataDiagram.DataConnectionSupport = ConnectionSupport;
			qbControl.DataDiagram.Hierarchy = ConnectionSupport != null ?
				ConnectionSupport.Hierarchy : null;

			// Content Changed
			qbControl.ContentChanged += new EventHandler(designer_ContentChanged);
		}

		/// <summary>
		/// Design and Plan controls are made here before the base call; the text editor comes from
		/// the base, and its parser is set afterwards.
		/// </summary>
		protected override void CreateViewControl(IDocumentView view)
		{
			if (view.Control == null) {
				if (view.Name == ConfigRes.Design) {
					InitializeQueryBuilder();
					((DocumentView)view).Control = designView;
				} else if (view.Name == ConfigRes.Plan) {
					execPlanControl = new ExecutionPlanControl();
					execPlanControl.Document = this;
					((DocumentView)view).Control = execPlanControl;
				}

				base.CreateViewControl(view);

				if (view.Name == ConfigRes.Text) {
#if SYNTAX_PARSER
					SqlSyntaxParser sqlParser = (SqlSyntaxParser)
						factory.CreateObject("SyntaxParser");

					if (Hierarchy is JallaRel.DbTools.Projects.ProjectHierarchy && Item != null) {
						// Integrated environment Document mode
						JallaRel.DbTools.Projects.ProjectHierarchy project =
							(Hierarchy as JallaRel.DbTools.Projects.ProjectHierarchy);
						sqlParser.CompletionRepository = (ICodeCompletionRepository)project.Repository;
					} else {
						// Standalone Document mode

						DataConnectionSupport ds = (DataConnectionSupport)ConnectionSupport;
						((IDbCompletionRepository)sqlParser.CompletionRepository).CodeCompletionProvider =
							(ds == null) ? (IDbCompletionProvider)null : ds.CompletionProvider;
					}
					sqlParser.DocumentMoniker = Moniker;
#endif

					// loading suppresses the change handling so putting the stored SQL into the
					// editor does not count as a user edit.
					loading = true;
					textEditor.Text = Sql;
					loading = false;
					// The parser is attached after the text is set, so the first parse sees the
					// full document.
#if SYNTAX_PARSER
					textEditor.Parser = sqlParser;
#endif
				}
			}
		}
		#endregion
		#region Public properties

		#region ISqlDocument Members

		public IAsyncSqlOperation AsyncSqlOperation {
			get { return SqlExecutor; }
		}
		#endregion

		#region IDocument Members

		public override int ImageId {
			get {
				if (initialView == ConfigRes.Design)
					return 508;
				else if (initialView == ConfigRes.Data)
					return 510;
				return 509;
			}
		}

		#endregion

		public object SelectParser {
			get {
				if (selectParser == null) {
					selectParser = factory.CreateObject("SelectParser");
				}
				return selectParser;
			}
		}

		public object SqlGenerator {
			get {
				if (sqlGenerator == null) {
					sqlGenerator = factory.CreateObject("SqlGenerator");
				}
				return sqlGenerator;
			}
		}

		public bool TextMode {
			get { return textMode; }
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Refreshes the designer from text set from outside while the design view was last active.
		/// If the text is still dirty afterwards (a failed parse), the user is sent back to the
		/// text view.
		/// </summary>
		private void UpdateSelectStatement(string sqlQuery)
		{
			QueryBuilderControl designer = (QueryBuilderControl)designView;
			designer.BeginUpdate();
			bool tempFlag;
			UpdateSelectStatement(sqlQuery, selectStatement, out tempFlag);
			designer.EndUpdate();
			if (textModifiedByUser) {
				Window.ActiveView = views[ConfigRes.Text];
			}
			designer.SynchronizeContent();
		}

		private string GenerateSqlFromQueryBuilder()
		{
			return ((JallaRel.DbTools.QueryBuilder.SqlGenerator)SqlGenerator).GenerateQuery((JallaRel.DbTools.QueryBuilder.SelectStatement)selectStatement);
		}

		public string Sql {
			get {
				// Query builder edits win over the text: the SQL is regenerated from the select
				// statement, and the flag is cleared so the next read uses the history again until
				// the designer changes.
				if (editWithQueryBuilder) {
					sqlHistory.EditingItem = GenerateSqlFromQueryBuilder();
				} else {
					// DummyText in EditingItem marks that the text editor holds unsaved typing;
					// the real text is pulled from the editor only when Sql is read, so typing
					// never copies the buffer on each keystroke.
					if (sqlHistory.EditingItem == DummyText) {
						sqlHistory.EditingItem = textEditor.Text;
					}
				}
				editWithQueryBuilder = false;
				return sqlHistory.Current.SqlStatement;
			}
			set {
				sqlHistory.EditingItem = value;
				if (textEditor != null) {
					Text = value;
				}
				textModifiedByUser = true;
				if (prevView != null && Window != null && prevView.Control == designView) {
					UpdateSelectStatement(value);
				}
			}
		}

		public override bool Virtual {
			get { return virtualDocument; }
			set {
				virtualDocument = value;
				if (virtualDocument) {
					// IsNew is cleared so the document is not discarded before it is run again.
					IsNew = false; // otherwise, it may be deleted before another execution
				}
			}
		}
		/// <summary>
		/// The designer's own flag is folded in so a diagram change cannot be cleared by setting
		/// Modified false alone.
		/// </summary>
		public override bool Modified {
			set {
				base.Modified = value || DiagramModified;
			}
		}

		/// <summary>
		/// Created once; the handlers are wired only the first time so execution events are never
		/// counted twice.
		/// </summary>
		public override SqlExecutor SqlExecutor {
			get {
				if (sqlExecutor == null) {
					sqlExecutor = base.SqlExecutor;
					sqlExecutor.SqlType = SqlType.Sql;
					sqlExecutor.Cancelled += new AsyncOperationEventHandler(sqlExecutor_Cancelled);
					sqlExecutor.Completed += new AsyncOperationEventHandler(sqlExecutor_Completed);
					sqlExecutor.Failed += new AsyncExceptionEventHandler(sqlExecutor_Failed);
				}
				return sqlExecutor;
			}
		}

		private bool QueryBuilderModified {
			get { return ((JallaRel.DbTools.QueryBuilder.QueryBuilderControl)designView).Modified; }
			set { ((JallaRel.DbTools.QueryBuilder.QueryBuilderControl)designView).Modified = value; }
		}

		/// <summary>
		/// Setting this resets the designer flag first, then the document flag, which reads the
		/// designer flag back through Modified.
		/// </summary>
		private bool DiagramModified {
			get { return designView != null && QueryBuilderModified; }
			set {
				if (designView != null) {
					QueryBuilderModified = value;
				}
				Modified = value;
			}
		}

		/// <summary>
		/// Returns the first enum property declared in the parameter's own provider assembly, which
		/// excludes the generic DbType and Direction enums. The result is null when there is none.
		/// </summary>
		private PropertyDescriptor GetEnumProperty(IDbDataParameter par)
		{
			foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(par)) {
				if (pd.PropertyType.IsEnum && pd.PropertyType.Assembly == par.GetType().Assembly) {
					return pd;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads the saved diagram. The select statement is parsed from the SQL first so the
		/// diagram matches it. The design view is hidden when the file was not saved in design mode
		/// or the text no longer matches the design data.
		/// </summary>
		private void ReadDataDiagram(ref XmlElement dataDiagramNode,
			ref XmlAttribute tmpAttr, ref XmlElement viewsNode)
		{
			QueryBuilderControl designer = ((QueryBuilderControl)designView);
			// Loading and BeginUpdate stop the designer raising ContentChanged, which would mark
			// the freshly loaded document modified.
			designer.Loading = true;
			designer.BeginUpdate();
			try {

				bool tempFlag;
				UpdateSelectStatement(Sql, selectStatement, out tempFlag);

				// A failed parse above leaves textModifiedByUser set; that is read here as the
				// text and diagram disagreeing.
				bool internalModf = textModifiedByUser;

				//Design is the view open at the moment of save
				if (viewsNode != null) {
					bool editSavedInDesignMode = false;
					foreach (XmlNode n in viewsNode.ChildNodes) {
						tmpAttr = n.Attributes["Name"];
						if (tmpAttr != null && tmpAttr.Value == ConfigRes.Design) {
							editSavedInDesignMode = true;
							if (internalModf) {
								// sqlText has been modified so the file 
								// contains inconsistent design data
								break;
							}
							initialView = ConfigRes.Design;
							break;
						}
					}

					if (!editSavedInDesignMode || internalModf)
						views[ConfigRes.Design].Visible = false;
				}

				designer.DataDiagram.LoadFromXml(dataDiagramNode);

			} finally {
				designer.EndUpdate();
				designer.Loading = false;
			}
		}

		#region IDocument Members

		/// <summary>
		/// Loads a structured .qry XML file or any other extension as plain text. Any exception is
		/// reported through HandleException and gives false; false also comes back when CanOpenText
		/// rejects the SQL.
		/// </summary>
		public override bool Load(string fileName)
		{
			try {
				this.fileName = fileName;
				name = Path.GetFileName(fileName);

				if (Path.GetExtension(fileName) == ".qry") {
					// Structured document
					XmlDocument doc = new XmlDocument();
					// No resolver, so loading never fetches external DTDs or entities.
					doc.XmlResolver = null;
					try {
                                            doc.Load(fileName);
					} catch (Exception x) {
						throw new DbToolsException(SR.SqlDocument_WrongFileFormat, x);
					}
					XmlElement docNode = doc.DocumentElement;

					// Check format
					XmlElement node = docNode["Sql"];
					if (node == null)
						throw new DbToolsException(SR.SqlDocument_WrongFileFormat);
					node = docNode["Properties"];
					if (node == null)
						throw new DbToolsException(SR.SqlDocument_WrongFileFormat);
					node = node["DatabaseProvider"];
					if (node == null)
						throw new DbToolsException(SR.SqlDocument_WrongFileFormat);

					// Check correct provider
					IDatabaseProvider provider = ServiceManager.Providers[node.InnerText];
					if (provider.Guid != Provider)
						throw new DbToolsException(String.Format(SR.SqlDocument_UnsupportedProvider, provider.DisplayName));

					// Get Connection
					string connectionName = null;
					string connectionString = "";
					XmlAttribute attr = null;
					node = docNode["Connection"];
					if (node != null) {
						attr = node.Attributes["Name"];
						if (attr != null) {
							connectionName = attr.InnerText;
						}
						node = node["ConnectionString"];
						if (node != null) {
							connectionString = node.InnerText;
						}
					}

					// Connection name and string are both optional; a missing string is passed as
					// "" and a missing name as null.
					ConnectionSupport = DataConnectionSupport.GetConnection(provider.Guid,
						connectionString, connectionName).ConnectionSupport;

					Sql = docNode["Sql"].InnerText;

					if (!CanOpenText(Sql)) {
						return false;
					}

					// Parameters
					node = docNode["Parameters"];
					if (node != null) {
						// The executor needs the SQL before parameters are looked up by name so it
						// can supply the ones it found in the text.
						SqlExecutor.Sql = Sql;

						string parName = "";
						// parName is declared outside the loop, so a Parameter element with no
						// Name attribute reuses the previous element's name.
						foreach (XmlNode parNode in node.ChildNodes) {
							IDbDataParameter par = null;

							attr = parNode.Attributes["Name"];
							if (attr != null) {
								parName = attr.InnerText;
								if (SqlExecutor.Parameters.Contains(parName))
									par = (IDbDataParameter)SqlExecutor.Parameters[parName];
							}

							// A parameter not in the executor's collection is created here and
							// added to it.
							if (par == null) {
								par = SqlExecutor.CreateParameter();
								par.ParameterName = parName;
								SqlExecutor.Parameters.Add(par);
							}

							attr = parNode.Attributes["Direction"];
							if (attr != null)
								par.Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), attr.InnerText);

							attr = parNode.Attributes["DbType"];
							if (attr != null) {
								// The provider-specific type enum is set by reflection, since
								// IDbDataParameter only offers the generic DbType.
								PropertyDescriptor prop = GetEnumProperty(par);
								prop.SetValue(par, Enum.Parse(prop.PropertyType, attr.InnerText));
							}
							// Values always come back as strings whatever their saved type.
							par.Value = parNode.InnerText;
						}
					}

					XmlElement viewsNode = docNode["Views"];

					// Text
					initialView = ConfigRes.Text;
					// The text view must exist before ReadDataDiagram, which may then pick Design
					// as the initial view.
					CreateViewControl(views[ConfigRes.Text]);

					// Design
					node = docNode["DataDiagram"];
					if (node != null) {
						CreateViewControl(views[ConfigRes.Design]);
					} else {
						views[ConfigRes.Design].Visible = false;
					}

					// Without a connection the diagram node is skipped, though the design view was
					// still created above.
					if (ConnectionSupport != null && node != null) {
						ReadDataDiagram(ref node, ref attr, ref viewsNode);
					}
				} else {
					// Plain Sql text.	
					initialView = ConfigRes.Text;
					// Encoding.Default is the system ANSI code page; OnSave writes plain files the
					// same way so they round-trip.
					StreamReader reader = new StreamReader(fileName, Encoding.Default);
					if (reader != null) {
						Sql = reader.ReadToEnd();
						reader.Close();
						if (!CanOpenText(Sql)) {
							return false;
						}
					}
					CreateViewControl(views[ConfigRes.Text]);
				}

				// Make opening a SqlDocument like an input of original SQL
				firstSqlTextEditorOpen = true;
				isNew = false;
				ReadOnly = File.Exists(fileName) &&
					((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0);
				// Clears both the base flag and the designer's own flag after the setters above
				// dirtied them.
				DiagramModified = false;
				return true;
			} catch (Exception x) {
				ServiceManager.HandleException(this, x);
				return false;
			}
		}

		private XmlNode CreateViewNode(XmlDocument doc, string viewName)
		{
			XmlElement viewNode = null;
			if (views[viewName] != null) {
				viewNode = (XmlElement)doc.CreateNode(XmlNodeType.Element, "View", "");
				viewNode.SetAttribute("Name", viewName);
			}
			return viewNode;
		}

		private void WriteDataDiagram(XmlDocument doc, XmlNode node)
		{
			((JallaRel.DbTools.QueryBuilder.QueryBuilderControl)this.designView).DataDiagram.SaveToXml(doc, node);
		}

		/// <summary>
		/// A virtual document with no file name is not written but is still marked unmodified. The
		/// history is cleared after every save.
		/// </summary>
		public override void OnSave(string fileName)
		{
			if (!virtualDocument || !MiscUtils.IsEmpty(fileName)) {
				// Read before any writing, since reading Sql may regenerate it from the designer.
				string sqlText = Sql;

				if (fileName == "" || fileName == null)
					fileName = this.fileName;

				if (Path.GetExtension(fileName) == ".qry") {
					// Structured document
					XmlDocument doc = new XmlDocument();
					// The root element must be SqlDocument with the children Load checks:
					// Properties/DatabaseProvider and Sql.
					doc.LoadXml("<?xml version = '1.0' encoding='utf-8' ?> <SqlDocument> </SqlDocument>");
					XmlElement docNode = doc.DocumentElement;

					// Properties
					XmlNode parentNode = docNode;
					XmlNode node = doc.CreateNode(XmlNodeType.Element, "Properties", "");
					parentNode.AppendChild(node);

					// Provider
					XmlNode subNode = doc.CreateNode(XmlNodeType.Element, "DatabaseProvider", "");
					subNode.InnerText = Provider.ToString();
					node.AppendChild(subNode);

					// Database
					subNode = doc.CreateNode(XmlNodeType.Element, "ProviderVersion", "");
					subNode.InnerText = this.GetType().Assembly.GetName().Version.ToString();
					node.AppendChild(subNode);

					// Schema version
					subNode = doc.CreateNode(XmlNodeType.Element, "SchemaVersion", "");
					subNode.InnerText = "1.0";
					node.AppendChild(subNode);

					if (ConnectionSupport != null) {
						// Connection
						XmlElement connNode = (XmlElement)doc.CreateNode(XmlNodeType.Element, "Connection", "");
						parentNode.AppendChild(connNode);

						IDataConnection conn = ConnectionSupport.DataConnection;
						connNode.SetAttribute("Name", conn.Name);
						subNode = doc.CreateNode(XmlNodeType.Element, "ConnectionString", "");
						// The display form of the connection string is written, and Load passes it
						// back to GetConnection.
						subNode.InnerText = conn.DisplayConnectionString;
						connNode.AppendChild(subNode);
					}

					// Text
					subNode = doc.CreateNode(XmlNodeType.Element, "Sql", "");
					subNode.InnerText = sqlText;
					parentNode.AppendChild(subNode);

					// Save the parameters
					if (SqlExecutor.Parameters != null && SqlExecutor.Parameters.Count > 0) {
						XmlNode parsNode = doc.CreateNode(XmlNodeType.Element, "Parameters", "");
						parentNode.AppendChild(parsNode);

						for (int i = 0; i < SqlExecutor.Parameters.Count; i++) {
							subNode = doc.CreateNode(XmlNodeType.Element, "Parameter", "");
							((XmlElement)subNode).SetAttribute("Name", ((IDbDataParameter)SqlExecutor.Parameters[i]).ParameterName);
							((XmlElement)subNode).SetAttribute("Direction", ((IDbDataParameter)SqlExecutor.Parameters[i]).Direction.ToString());
							// Uses the same reflection lookup as Load so the provider-specific
							// type enum round-trips by name.
							PropertyDescriptor prop = GetEnumProperty(((IDbDataParameter)SqlExecutor.Parameters[i]));
							((XmlElement)subNode).SetAttribute("DbType", prop.GetValue(((IDbDataParameter)SqlExecutor.Parameters[i])).ToString());
							// Value is written as text; Load reads it back as a string.
							subNode.InnerText = Convert.ToString(((IDbDataParameter)SqlExecutor.Parameters[i]).Value);
							parsNode.AppendChild(subNode);
						}
					}

					if (designView != null) {
						WriteDataDiagram(doc, parentNode);
					}

					subNode = doc.CreateNode(XmlNodeType.Element, "Views", "");
					parentNode.AppendChild(subNode);

					// CreateViewNode returns null for a view the document lacks, so only existing
					// views are listed.
					XmlNode viewNode = CreateViewNode(doc, ConfigRes.Design);
					if (viewNode != null)
						subNode.AppendChild(viewNode);

					viewNode = CreateViewNode(doc, ConfigRes.Text);
					if (viewNode != null)
						subNode.AppendChild(viewNode);

					// Save the XML document
					doc.Save(fileName);
				} else {
					// Plain .sql File
					StreamWriter writer = null;
					try {
						writer = new StreamWriter(fileName, false, Encoding.Default);
						writer.Write(sqlText);
						writer.Flush();
					} finally {
						if (writer != null)
							writer.Close();
					}
				}

				isNew = false;
				// A virtual document keeps its name and file name even when saved under another
				// name.
				if (fileName != this.fileName && !virtualDocument) {
					this.fileName = fileName;
					name = Path.GetFileName(fileName);
					if (!Modified && Window != null) {
						Window.OnDocumentStateChanged();
					}
				}
				if (!virtualDocument) {
					DiagramModified = false;
				}
			} else {
				DiagramModified = false;
			}
			sqlHistory.Clear();

			// Update parser document moniker (if it has one)
#if SYNTAX_PARSER
			if (textEditor != null && textEditor.Parser != null) {
				((SqlSyntaxParser)textEditor.Parser).DocumentMoniker = fileName;
			}
#endif
		}

		/// <summary>
		/// With restoreSelection false the designer is rebuilt from the current SQL; with true only
		/// its saved selection state is restored. A failed parse can set cancel, which stops the
		/// view change.
		/// </summary>
		private void switchToQueryBuilder(ref bool cancel, bool restoreSelection)
		{
			QueryBuilderControl designer = (QueryBuilderControl)designView;
			if (!restoreSelection) {
				designer.BeginUpdate();
				try {
					string sqlText = Sql.Trim();
					if (!MiscUtils.IsEmpty(sqlText)) {
						UpdateSelectStatement(Sql, selectStatement, out cancel);
					} else {
						designer.DataDiagram.SelectStatement.Clear();
					}
				} finally {
					designer.EndUpdate();
				}
			} else {
				designer.DataDiagram.RestoreSelectionState();
			}
		}

		/// <summary>
		/// Order matters: the text or designer is synced from the view being left (prevView) before
		/// prevView is updated, and the selection is restored only after that.
		/// </summary>
		public override void OnActiveViewChanging(IDocumentView view, ref bool cancel)
		{
			// Remove the edition mode if necessary
			if (Window.ActiveView != null && Window.ActiveView.Control == views[ConfigRes.Data].Control) {
				((IDataView)views[ConfigRes.Data].Control).EndEdit();
			}

			if (view.Control == textEditor) {
				textEditor.ShowNavigationBar = true;

				if (prevView != null && prevView.Control == designView) {
					// Pushes SQL generated by the designer into the editor only when the diagram
					// really changed.
					if (DiagramModified) {
						Text = Sql;
					}
				}
				if (firstTextViewOpen || firstSqlTextEditorOpen) {
					firstTextViewOpen = false;
					firstSqlTextEditorOpen = false;
				}
			} else if (view.Control == designView) {
				if (textModifiedByUser) {
					switchToQueryBuilder(ref cancel, false);
				}
			} else if (Window.ActiveView != null && Window.ActiveView == views[ConfigRes.Design] &&
				 view.Name == (ConfigRes.Data) && textEditor != null) {
				Text = Sql;
			}

			prevView = view;

			// Runs on every switch to the designer, after the rebuild above when one happened.
			if (view.Control == designView) {
				switchToQueryBuilder(ref cancel, true);
			}
		}

		public override void OnClose()
		{
#if SYNTAX_PARSER
			if (Modified && Hierarchy is JallaRel.DbTools.Projects.ProjectHierarchy) {
				// Need to refresh the intellisense
				((JallaRel.DbTools.Projects.ProjectHierarchy)Hierarchy).ReparseFile(Moniker);
			}
#endif

			base.OnClose();
		}

		/// <summary>
		/// Only typing in the text view marks the history item as stale; changes made while another
		/// view is active go through the Sql setter instead.
		/// </summary>
		protected override void OnUserTextChange()
		{
			if (prevView != null && prevView.Control == textEditor) {
				// Store the marker instead of the text; Sql, IsSqlEmpty, PrevExec and Executed all
				// test for this exact value.
				sqlHistory.EditingItem = DummyText;
			}
		}

		protected override bool CanShowData()
		{
			return !IsSqlEmpty;
		}

		public override void OpenView(IDocumentView view)
		{
			// Regenerate plan view for current sql in plan view
			base.OpenView(view);
			if (view.Name == ConfigRes.Plan && CanShowData()) {
				GenerateExecutionPlanAndSwitchView();
			}
		}

		/// <summary>
		/// Parses sqlText into the query builder's select statement. On any failure the previous
		/// statement is restored, so the designer never shows a half-parsed query. abort is true
		/// only for OperationAbortedException.
		/// </summary>
		private void UpdateSelectStatement(string sqlText, object statementObject, out bool abort)
		{
			QueryBuilder.SelectStatement statement = (QueryBuilder.SelectStatement)statementObject;
			abort = false;

			ServiceManager.ErrorList.RemoveErrors(this);

			// Empty text clears the statement and never needs a connection.
			if (sqlText == "") {
				statement.Clear();
				return;
			}

			if (ConnectionSupport != null) {
				ServiceManager.Wait.Start();

				// Snapshot taken before parsing; the parser writes straight into statement, so
				// this copy is the only way back on failure.
				QueryBuilder.SelectStatement oldSelectStatement = new QueryBuilder.SelectStatement();
				try {
					ConnectionSupport.Open();

					((SqlParser)SelectParser).ConnectionSupport = ConnectionSupport;
					((SqlParser)SelectParser).SelectStatement = statement;

					statement.CopyTo(oldSelectStatement);
					// Trailing whitespace and semicolons are removed before parsing, e.g. "SELECT
					// 1;\r\n" becomes "SELECT 1".
					sqlText = sqlText.TrimEnd(' ', '\t', '\r', '\n', ';');
					((JallaRel.DbTools.Parser.LL1Parser)(SqlParser)SelectParser).Parse(sqlText);
				} catch (Exception x) {
					abort = x is OperationAbortedException;

					// Restore last valid state
					oldSelectStatement.CopyTo((QueryBuilder.SelectStatement)selectStatement);

					ParserException pe = (x as ParserException);
					if (pe != null) {
						// Turns the parser's character offset into a 1-based row by counting
						// newlines in the editor text before it. For "a\nb\nc" with Position 3,
						// the loop finds '\n' at 1 and 3 and gives row 2. The text searched is the
						// editor's, not sqlText.
						int p = 0, row = 0;
						while (p > -1 && p < pe.Position && textEditor.Text.Length > p + 1) {
							p = textEditor.Text.IndexOf('\n', p + 1);
							row++;
						}
						// An error on the first line leaves the loop at zero, so it is raised to
						// the minimum row 1.
						if (row == 0) row = 1;

						AddError(ErrorCategory.Error, x.Message, Moniker, row, 1, 1);
						ServiceManager.ErrorList.Window.Activate();
					} else {
						ServiceManager.Messages.ShowError(null, x);
					}
					// Force the matrix to update in next change to query builder view
					textModifiedByUser = true;
					return;
				} finally {
					ServiceManager.Wait.Stop();
				}
			} else {
				ServiceManager.Messages.ShowError(null, SR.NoConnection);
				return;
			}

			// Cause only the sql statement is modified thru control
			textModifiedByUser = false;
		}

		private void designer_ContentChanged(object sender, EventArgs e)
		{
			DiagramModified = true;
			editWithQueryBuilder = true;
		}

		public override void StartExecution()
		{
			this.StartExecution(false);
		}

		/// <summary>
		/// Runs only when no execution is in progress. Execute runs synchronously through Invoke
		/// with text mode off, while commands start asynchronously with the document's text mode.
		/// </summary>
		public void StartExecution(bool inCurrentThread)
		{
			try {
				if (SqlExecutor.IsDone) {
					SqlExecutor.Name = this.Name;
					SqlExecutor.Moniker = this.Moniker;
					SqlExecutor.Sql = Sql;
					SqlExecutor.IsFragmentaryExecute = false;
					GetPaginalOptions();

					if (runOnTextMode) {
						sqlExecutor.TextMode = false; // To clear the options
						SqlExecutor.Invoke();
					} else {
						sqlExecutor.TextMode = textMode;
						SqlExecutor.Start(inCurrentThread);
					}
				}
			} catch (AlreadyRunningException x) {
				Tracer.WriteException(x);
			}
		}

        /// <summary>
        /// Rectangle.Empty means run the editor's current selection; any other range runs that
        /// region of the text.
        /// </summary>
        public void StartSelectionExecution(Rectangle range)
		{
			if (SqlExecutor.IsDone) {
				SqlExecutor.Name = this.Name;
				SqlExecutor.Moniker = this.Moniker;
				SqlExecutor.Sql = Sql;
				SqlExecutor.IsFragmentaryExecute = true;
				if (range == Rectangle.Empty) {
					SqlExecutor.FragmentRange = textEditor.Selection;
					SqlExecutor.FragmentText = textEditor.SelectedText;
				} else {
					SqlExecutor.FragmentRange = range;
					SqlExecutor.FragmentText = textEditor.GetText(range);
				}
				sqlExecutor.TextMode = textMode;
				GetPaginalOptions();
				SqlExecutor.Start();
			}
		}

		/// <summary>
		/// runOnTextMode holds only during this call, so StartExecution picks the synchronous path
		/// just here.
		/// </summary>
		public void Execute()
		{
			if (SqlExecutor.IsDone) {
				ServiceManager.Wait.Start();
				runOnTextMode = true;
				try {
					StartExecution();
				} finally {
					runOnTextMode = false;
					ServiceManager.Wait.Stop();
				}
			}
		}

		private void sqlExecutor_Cancelled(object sender, AsyncOperationEventArgs e)
		{
			Executed(true);
		}

		private void sqlExecutor_Completed(object sender, AsyncOperationEventArgs e)
		{
			Executed(true);
		}

        private void sqlExecutor_Failed(object sender, AsyncExceptionEventArgs e)
		{
			Executed(false);
		}

		/// <summary>
		/// Cancel and completion keep the text history; failure passes false so the flush can treat
		/// it differently.
		/// </summary>
		private void Executed(bool keepTextHistory)
		{
			if (Window != null) {
				// History is kept only for new or virtual documents; saved files never flush,
				// which matches the Prev, Next and History commands being disabled for them.
				if (IsNew || Virtual) {
					// Throw away old entries and add new one only if it succeeds
					if (!sqlExecutor.IsFragmentaryExecute && sqlHistory.EditingItem != DummyText) {
						sqlHistory.Flush(keepTextHistory, SqlExecutor.Parameters);
					}
				}
			}
		}

		public IExecutionPlan GetExecutionPlan()
		{
			ExecutionPlan plan = (ExecutionPlan)
				factory.CreateObject("ExecutionPlan");
			plan.PlanControl = execPlanControl;
			return plan;
		}

		/// <summary>
		/// On failure the plan is cleared and the text view shown before the exception goes on to
		/// the caller.
		/// </summary>
		private void GenerateExecutionPlanAndSwitchView()
		{
            ServiceManager.Wait.Start();
			try {
				execPlanControl.ShowPlan();
				Window.ActiveView = views[ConfigRes.Plan];
			} catch (Exception) {
				execPlanControl.Clear();
				Window.ActiveView = views[ConfigRes.Text];
				throw; // rethrow to gui normal handler
			} finally {
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Follows the same three sources as the Sql getter, in the same order, so the answer
		/// matches what Sql would return without generating SQL or touching the history.
		/// </summary>
		private bool IsSqlEmpty {
			get {
				if (editWithQueryBuilder) {
					return IsQueryBuilderEmpty;
				} else if (sqlHistory.EditingItem == DummyText) {
					return textEditor.IsEmpty;
				} else {
					return sqlHistory.Current.SqlStatement == String.Empty;
				}
			}
		}

		/// <summary>
		/// An empty FROM list counts as an empty query even if other clauses are set.
		/// </summary>
		private bool IsQueryBuilderEmpty {
			get {
				return ((QueryBuilder.SelectStatement)selectStatement).FromList.Count == 0;
			}
		}

		public override bool CanExecute()
		{
			return (ConnectionSupport != null && SqlExecutor.IsDone && !IsSqlEmpty);
		}

		public bool CanExecuteSelection()
		{
			bool result = CanExecute();
			if (result) {
				result = Window != null && Window.ActiveView == Views[ConfigRes.Text] &&
					textEditor != null && textEditor.SelectedText != String.Empty;
			}
			return result;
		}

		/// <summary>
		/// Cancel changes nothing. Replace loads the chosen statement and its parameters as clones,
		/// so edits do not alter the history. Any other result appends the statement to the current
		/// text.
		/// </summary>
		private void Heditor()
		{
			EditHistoryResult result = SqlHistoryForm.EditHistory(ref sqlHistory);
			if (result == EditHistoryResult.Cancel)
				return;

			if (Window != null) // Only when restore
				Window.ActiveView = views[ConfigRes.Text];
			if (result == EditHistoryResult.Replace) {
				Text = sqlHistory.Current.SqlStatement;
				if (sqlHistory.Current.Parameters != null) {
					// Restore History's parameters
					SqlExecutor.Parameters.Clear();
					for (int i = 0; i < sqlHistory.Current.Parameters.Count; i++) {
						SqlExecutor.Parameters.Add(
							((ICloneable)sqlHistory.Current.Parameters[i]).Clone());
					}
				}
			} else {
				Text = String.Format("{0} \n{1}", Text, sqlHistory.Current.SqlStatement);
			}
			textModifiedByUser = true;
			((IWindow)Window).Activate();
			Window.ActiveView = views[ConfigRes.Text];
		}
		#endregion

		#endregion
		#region Static Methods

		protected static SqlDocument CurrentInstance {
			get { return ServiceManager.Documents.ActiveDocument as SqlDocument; }
		}

		private static void ExecuteExec(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument doc = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
			if (doc != null)
				doc.StartExecution();
		}

		/// <summary>
		/// The Execute command on an object document is enabled only for saved stored procedures;
		/// every other command, and any other document, uses CanExecute.
		/// </summary>
		protected static void Execute_Update(ICommand command, ref CommandStatus status)
		{
			ConnectedDocument doc = ServiceManager.Documents.ActiveDocument as ConnectedDocument;
			if (doc is IDbObjectDocument && command.Name == ConfigRes.CmdExecute) {
				command.Enabled = !doc.IsNew && IsSPInstance((doc as IDbObjectDocument).DbObject);
			} else {
				command.Enabled = doc != null && doc.CanExecute();
			}
		}

		private static bool IsSPInstance(IDbObject dbObject)
		{
			return dbObject is JallaRel.DbTools.DbObjects.DbStoredProcedure;
		}

		private static void StopExecutionExec(ICommand command, ref CommandStatus status)
		{
			CurrentInstance.SqlExecutor.Cancel();
		}

		/// <summary>
		/// Stop is disabled while the debugger is stepping through this document, and the debugger
		/// check runs only when that service is loaded.
		/// </summary>
		private static void StopExecutionUpdate(ICommand command, ref CommandStatus status)
		{
			command.Enabled = (CurrentInstance != null &&
				!CurrentInstance.SqlExecutor.IsDone
					// Not debugging:
					&& (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
							!ServiceManager.Debugger.IsDocumentDebugging(CurrentInstance.Moniker)
					));
		}

		private static void HistoryExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null)
				doc.Heditor();
		}

		private static void HistoryUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			// History editing is offered only for new or virtual documents, the ones Executed
			// records.
			command.Enabled = doc != null && doc.SqlExecutor.IsDone
				&& (doc.IsNew || doc.Virtual) && !doc.sqlHistory.IsEmpty;
		}

		private static void ParametersExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			bool fatalError = false;
			IDbConnection conn = null;
			if (doc != null) {
				try {
					// The connection is locked for the dialog and always unlocked in finally,
					// marked as fatal when the error requires that.
					conn = doc.ConnectionSupport.LockIDbConnection();

					doc.SqlExecutor.Sql = doc.Sql;

					ParametersControl ctrl = (ParametersControl)doc.ConnectionSupport.Factory.CreateObject("ParametersEditor");

					ctrl.EditableCollection = true;
					ctrl.Connection = conn;

					ParametersForm params_Dlg = new ParametersForm(doc.SqlExecutor.Parameters, ctrl);
					if (params_Dlg.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK && ctrl.Modified) {
						// Parameter changes dirty the document so they are saved to .qry files.
						doc.DiagramModified = true;
					}

				} catch (Exception x) {
					fatalError = doc.ConnectionSupport.IsFatalError(x);
					ServiceManager.Messages.ShowError(null, x);
				} finally {
					if (doc.ConnectionSupport != null && conn != null) {
						doc.ConnectionSupport.UnlockIDbConnection(conn, fatalError);
					}
				}
			}
		}

		private static void RedirectDataToOutputExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc.sqlExecutor != null) {
				doc.textMode = ! doc.textMode;
			}
		}

		private static void RedirectDataToOutputUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = ! (doc == null);
			command.Checked = doc != null && doc.textMode;
		}

		private static void PrevExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;

			// Pending typing is saved into the editing item first so moving back does not lose it.
			if (doc.sqlHistory.EditingItem == DummyText) {
				doc.sqlHistory.EditingItem = doc.textEditor.Text;
			}

			if (doc != null && doc.sqlHistory.HasPrev) {
				doc.Text = doc.sqlHistory.MovePrev().SqlStatement;
				if (doc.sqlHistory.Current.Parameters != null) {
					// Restore History's parameters
					doc.SqlExecutor.Parameters.Clear();
					for (int i = 0; i < doc.sqlHistory.Current.Parameters.Count; i++) {
						doc.SqlExecutor.Parameters.Add(
							((ICloneable)doc.sqlHistory.Current.Parameters[i]).Clone());
					}
				}
				doc.textModifiedByUser = true;
				((IWindow)doc.Window).Activate();
				doc.Window.ActiveView = doc.views[ConfigRes.Text];
			}
		}

		private static void PrevUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = doc != null && doc.textEditor != null && doc.SqlExecutor.IsDone
				&& (doc.IsNew || doc.Virtual) && doc.sqlHistory.HasPrev;
		}

		private static void NextExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null && doc.sqlHistory.HasNext) {
				doc.Text = doc.sqlHistory.MoveNext().SqlStatement;
				if (doc.sqlHistory.Current.Parameters != null) {
					// Restore History's parameters
					doc.SqlExecutor.Parameters.Clear();
					for (int i = 0; i < doc.sqlHistory.Current.Parameters.Count; i++) {
						doc.SqlExecutor.Parameters.Add(
							((ICloneable)doc.sqlHistory.Current.Parameters[i]).Clone());
					}
				}
				doc.textModifiedByUser = true;
				((IWindow)doc.Window).Activate();
				doc.Window.ActiveView = doc.views[ConfigRes.Text];
			}
		}

		private static void NextUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = doc != null && doc.textEditor != null && doc.SqlExecutor.IsDone
				&& (doc.IsNew || doc.Virtual) && doc.sqlHistory.HasNext;
		}

		private static void ExecPlanExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			// The plan view is made on first use and announced to the window before the plan is
			// generated.
			if (doc.execPlanControl == null) {
				doc.CreateViewControl(doc.views[ConfigRes.Plan]);
				if (doc.Window != null)
					doc.Window.OnViewOpen(doc.views[ConfigRes.Plan]);
			}
			doc.GenerateExecutionPlanAndSwitchView();
		}

		private static void RefreshPlanExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc.execPlanControl == null) {
				doc.CreateViewControl(doc.views[ConfigRes.Plan]);
				if (doc.Window != null)
					doc.Window.OnViewOpen(doc.views[ConfigRes.Plan]);
			}
			doc.GenerateExecutionPlanAndSwitchView();
		}

		private static void FirstStepExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null)
				(doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).GotoFirstStep();
		}

		private static void FirstStepUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = (doc != null && doc.Views[ConfigRes.Plan] != null
				&& doc.Views[ConfigRes.Plan].Control != null
				&& (doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).CanGotoFirstStep());
			// Step commands also need the plan control to be visible.
			command.Enabled = command.Enabled && doc.Views[ConfigRes.Plan].Control.Visible;
		}

		private static void NextStepExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null)
				(doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).GotoNextStep();
		}

		private static void NextStepUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = (doc != null && doc.Views[ConfigRes.Plan] != null
				&& doc.Views[ConfigRes.Plan].Control != null
				&& (doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).CanGotoNextStep());
			command.Enabled = command.Enabled && doc.Views[ConfigRes.Plan].Control.Visible;
		}

		private static void PreviousStepExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null)
				(doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).GotoPreviousStep();
		}

		private static void PreviousStepUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = (doc != null && doc.Views[ConfigRes.Plan] != null
				&& doc.Views[ConfigRes.Plan].Control != null
				&& (doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).CanGotoPreviousStep());
			command.Enabled = command.Enabled && doc.Views[ConfigRes.Plan].Control.Visible;
		}

		private static void PropertiesExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			if (doc != null)
				(doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).ShowProperties();
		}

		private static void PropertiesUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			command.Enabled = (doc != null && doc.Views[ConfigRes.Plan] != null
				&& doc.Views[ConfigRes.Plan].Control != null
				&& (doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl).CanShowProperties());
			command.Enabled = command.Enabled && doc.Views[ConfigRes.Plan].Control.Visible;
		}

		private static void DescriptionExec(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			ExecutionPlanControl planCtrl = null;
			if (doc != null && doc.Views[ConfigRes.Plan] != null)
				planCtrl = doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl;
			if (planCtrl != null) {
				planCtrl.ShowDescription();
				command.Checked = planCtrl.IsDescriptionVisible();
			}
		}

		private static void DescriptionUpdate(ICommand command, ref CommandStatus status)
		{
			SqlDocument doc = CurrentInstance;
			ExecutionPlanControl planCtrl = null;
			if (doc != null && doc.Views[ConfigRes.Plan] != null)
				planCtrl = doc.Views[ConfigRes.Plan].Control as ExecutionPlanControl;
			command.Enabled = planCtrl != null && planCtrl.CanShowDescription();
			command.Checked = planCtrl != null && planCtrl.IsDescriptionVisible();
			command.Enabled = command.Enabled && doc.Views[ConfigRes.Plan].Control.Visible;
		}

		public override bool AllowChangeConnection
		{
			get { return true; }
		}

		public override IDataConnectionSupport ConnectionSupport
		{
			set { AssignConnectionSupport(value, false); }
		}

		private void ConfigureEditorConnection(IDataConnectionSupport support)
		{
			((QueryBuilderControl)designView).DataDiagram.DataConnectionSupport = support;
			((QueryBuilderControl)designView).DataDiagram.Hierarchy = support != null ?
				support.Hierarchy : null;
		}

		/// <summary>
		/// The connection cannot change while a query runs unless suppressChangeCheck is set. Every
		/// view, the executor and the parser are moved to the new connection; the base setter is
		/// always called last.
		/// </summary>
		public void AssignConnectionSupport(IDataConnectionSupport support, bool suppressChangeCheck)
		{
			if (!suppressChangeCheck && !SqlExecutor.IsDone) {
				throw new DbToolsException(SR.CannotChangeConnection);
			}

			// Compare without de-reference, because the connection support is stored
			// also in the IDbConnection of the Executor (avoid an extra call).
			if (ConnectionSupport != support) {
				if (views[ConfigRes.Data] != null && views[ConfigRes.Data].Control != null) {
					((views[ConfigRes.Data].Control) as IDataView).ConnectionSupport = support;
				}
				if (designView != null) {
					ConfigureEditorConnection(support);
				}
				if (sqlExecutor != null) {
					sqlExecutor.ConnectionSupport = support;
				}
#if SYNTAX_PARSER
				SqlSyntaxParser parser = textEditor != null ? textEditor.Parser as SqlSyntaxParser : null;
				if (parser != null) {
					SqlCompletionRepository sqlRepo = null;
					// A project document keeps the project's shared completion repository. Only a
					// standalone one gets its completion provider from the connection.
					if (Hierarchy is JallaRel.DbTools.Projects.ProjectHierarchy && Item != null) {
						sqlRepo = (Hierarchy as JallaRel.DbTools.Projects.ProjectHierarchy).Repository as SqlCompletionRepository;
					}
					if (sqlRepo == null) {
						(parser.CompletionRepository as SqlCompletionRepository)
							.CodeCompletionProvider = (support != null) ?
							(support as DataConnectionSupport).CompletionProvider : null;
					} else if (sqlRepo.CodeCompletionProvider != null &&
						(support as DataConnectionSupport).CompletionProvider != sqlRepo.CodeCompletionProvider) {
						// Avoid reset if the provider is the same (as the associated
						// project may contain several different sql files).
						parser.CompletionRepository = null;
						(parser.CompletionRepository as SqlCompletionRepository).CodeCompletionProvider =
							(support as DataConnectionSupport).CompletionProvider;
						parser.DocumentMoniker = Moniker;
						if (Window != null) {
							parser.ReparseText();
						}
					} else {
						parser.CompletionRepository = sqlRepo;
						parser.DocumentMoniker = Moniker;
						if (Window != null) {
							parser.ReparseText();
						}
					}
				}
#endif
			}

			base.ConnectionSupport = support;
		}

		public override bool CanLaunchDebug
		{
			get {
				return base.CanLaunchDebug && (sqlExecutor != null
					&& sqlExecutor.IsDone || sqlExecutor == null);
			}
		}

		public override bool Debuggable
		{
			get { return true; }
		}

		#endregion
	}
}
