/*
 * Gives ADO.NET providers their design-time support. A subclass sets assemblyName and
 * namespascePrefix; the runtime assembly is then found or loaded once, and its Connection and
 * DataAdapter types are created by reflection. EditSql opens a SQL document for a designer
 * component (a command, or an object with a ScriptText property) and records the
 * document–component pair in document2Component. Event handlers hooked in the constructor keep
 * both sides in step. Component edits reload the document's SQL, and a document save writes SQL
 * and parameters back into the component. Deleting a component closes its documents, closing a
 * designer offers to save them, and closing a document drops its pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using DAO=JallaRel.XData;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Subclasses must supply CreateProcCall, CreateParameter, assemblyName and namespascePrefix;
	/// Factory must be set before any method that looks up connections or creates objects.
	/// </summary>
	internal abstract class AdoNetProviderSupport : IAdoNetProviderSupport
	{
		protected AdoNetProviderSupport()
		{
			// These subscriptions are made once per instance and are never removed in the shown
			// code.
			ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
			ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(Documents_DocumentSaved);
			// Designer events are only hooked if the form designer service exists when the
			// instance is built; a later service would not be observed.
			if (ServiceManager.FormDesigner != null)
			{
				ServiceManager.FormDesigner.ComponentChanged += new System.ComponentModel.Design.ComponentChangedEventHandler(FormDesigner_ComponentChanged);
				ServiceManager.FormDesigner.ComponentDeleted += new System.ComponentModel.Design.ComponentEventHandler(FormDesigner_ComponentDeleted);
				ServiceManager.FormDesigner.DesignerClosing += new System.ComponentModel.Design.DesignerEventHandler(FormDesigner_DesignerClosing);			
			}
		}

		private IDatabaseProviderObjectFactory factory;
		public IDatabaseProviderObjectFactory Factory
		{
			get { return factory; }
			set { factory = value; }
		}

		public virtual String ConvertConnectionString(String connectionString)
		{
			return connectionString;
		}

		/// <summary>
		/// Once set, no second load is attempted, so a failed load leaves runtimeAssembly null for
		/// the rest of this instance's life.
		/// </summary>
		private bool bTriedToLoadAssembly = false;
		private Assembly runtimeAssembly = null;
		protected String assemblyName = "";
		/// <summary>
		/// Used as a type-name prefix: with prefix "Foo." the connection type is looked up as
		/// "Foo.Connection" and the adapter as "Foo.DataAdapter".
		/// </summary>
		protected String namespascePrefix = "";

		public String NamespascePrefix
		{
			get
			{
				return namespascePrefix;
			}
		}

		public abstract String CreateProcCall(IDbCommand command);

		/// <summary>
		/// Each element is a DictionaryEntry whose Key is the open IDocument (SqlDocument or
		/// DbObjectDocument) and whose Value is the designer component it edits; pairs are only
		/// added by EditSql.
		/// </summary>
		private ArrayList document2Component = new ArrayList();

		/// <summary>
		/// Names of component members whose change makes linked SQL documents reload; they are
		/// matched case-insensitively in FormDesigner_ComponentChanged.
		/// </summary>
		private static readonly String[] events = new String[]
			{
				"CommandText",
				"CommandType",
				"Connection",
				"Parameters",
				"ScriptText",
				"SelectCommand"
			};

		private Guid ddexProvider = Guid.Empty;
		public Guid DdexProvider
		{
			get { return ddexProvider; }
			set { ddexProvider = value; }
		}

		public bool CanCreateComponents
		{
			// Reading this property triggers the one-time assembly load attempt.
			get { return GetRuntimeAssembly() != null; }
		}


		#region Component Schema and Data Methods

		/// <summary>
		/// Copies every source parameter into a fresh provider parameter and adds it to the target.
		/// The target may be a parameter collection or a command; for any other object nothing is
		/// cleared or added. The provider type is matched by integer value: if the source type enum
		/// holds 8, the first public static field of the target enum whose value is 8 is used. If
		/// no field matches, the new parameter keeps its default type.
		/// </summary>
		private void FillParameterCollection(Object parameterCollection, Object targetCollection)
		{
			// Clear target parameters
			if (targetCollection is IDataParameterCollection)
				((IDataParameterCollection)targetCollection).Clear();
			else if (targetCollection is IDbCommand)
				((IDbCommand)targetCollection).Parameters.Clear();

			// Translate source parameters to target parameters
			foreach (IDbDataParameter sourceParam in (IEnumerable)parameterCollection)
			{
				// CreateParameter comes from the subclass, so the copies always belong to this
				// provider even when the source parameters do not.
				IDbDataParameter targetParam = CreateParameter();

				targetParam.Direction = sourceParam.Direction;
				targetParam.ParameterName = sourceParam.ParameterName;
				targetParam.Size = sourceParam.Size;
				targetParam.SourceColumn = sourceParam.SourceColumn;
				targetParam.SourceVersion = sourceParam.SourceVersion;

				PropertyDescriptor sourceTypePropDesc = GetDbTypeProperty(sourceParam);
				PropertyDescriptor targetTypePropDesc = GetDbTypeProperty(targetParam);
				int sourceDbType = (int)sourceTypePropDesc.GetValue(sourceParam);
				foreach (FieldInfo info in targetTypePropDesc.PropertyType.GetFields(BindingFlags.Static | BindingFlags.Public))
				{
					object value = info.GetValue(null);
					if ((int)value == sourceDbType)
					{
						targetTypePropDesc.SetValue(targetParam, value);
						break;
					}
				}

				// Value is copied last, after direction, size and type are in place on the new
				// parameter.
				targetParam.Value = sourceParam.Value;

				// Add copied parameter into target collection
				if (targetCollection is IDataParameterCollection)
					((IDataParameterCollection)targetCollection).Add(targetParam);
				else if (targetCollection is IDbCommand)
					((IDbCommand)targetCollection).Parameters.Add(targetParam);
			}
		}

		/// <summary>
		/// Picks the provider-specific type property: the first enum-typed property whose enum
		/// lives in the same assembly as the parameter's concrete class. This passes over the
		/// standard DbType enum from System.Data when the parameter comes from a provider assembly.
		/// Returns null when no property qualifies.
		/// </summary>
		private PropertyDescriptor GetDbTypeProperty(IDbDataParameter parameter)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(parameter);

			foreach (PropertyDescriptor property in properties)
				if (property.PropertyType.IsEnum && property.PropertyType.Assembly == parameter.GetType().Assembly)
					return property;
			return null;
		}

		/// <summary>
		/// Reuses an assembly already loaded in the AppDomain whose simple name equals
		/// assemblyName, and falls back to Assembly.Load. Load exceptions are only traced, so
		/// callers must handle a null result.
		/// </summary>
		protected Assembly GetRuntimeAssembly()
		{
			if (!bTriedToLoadAssembly)
				// Avoid later attempts to load the same assembly
			{
				bTriedToLoadAssembly = true;

				// Search for an already loaded assembly (using Fuslogvw helps a lot!)
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				foreach (Assembly asm in assemblies)
				{
					if (asm.GetName().Name == assemblyName)
					{
						runtimeAssembly = asm;
						break;
					}
				}

				if (runtimeAssembly == null)
				{
					try
					{
						runtimeAssembly = Assembly.Load(assemblyName);
					}
					catch (Exception ex)
					{
						Tracer.WriteException(ex);
					}
				}
			}
			return runtimeAssembly;
		}

		// Returns an IDataConnection object from the connection explorer, from the component it represents
		// if forceCreate = true, ask the user to create one if there is none matching
		protected IDataConnection GetDataConnection(IDbConnection dbConnection, bool forceCreate)
		{
			// With a component connection, the match needs the same provider and a
			// login-equivalent connection string. Without one, the first explorer connection of
			// this provider is returned. The result is null when nothing fits and no new
			// connection was made.
			IDataConnection dataConnection = null;
			bool savePassword = false;

			// Look for an equivalent connection
			if (dbConnection != null)
			{
				DbConnectionStringBuilder builder = (DbConnectionStringBuilder)Factory.CreateObject("ConnectionString");
				builder.ConnectionString = dbConnection.ConnectionString;
				// Remembers whether the component's connection string carries a non-empty
				// password, so a newly created explorer connection can be set to keep it.
				savePassword = ((string)builder["Password"]) != "";

				foreach (IDataConnection connection in ServiceManager.Connections)
				{
					if (connection.Provider == Factory.Guid &&
                        connection.ConnectionSupport.LoginEquivalentTo(dbConnection.ConnectionString))
					{
						dataConnection = connection;
						break;
					}
				}
			}

			if (dataConnection == null && dbConnection != null)
			{
				// A new explorer connection is only created when the caller allows it and the user
				// answers yes; it is saved to the connection store immediately.
				if (forceCreate && ServiceManager.Messages.AskQuestion(null, SR.NoSuitableConnection))
				{
					IDataConnectionSupport connectionSupport = (IDataConnectionSupport)Factory.CreateObject("DataConnectionSupport");
					connectionSupport.ConnectionString = dbConnection.ConnectionString;
					dataConnection = ServiceManager.Connections.AddConnection(connectionSupport);
					dataConnection.SavePassword = savePassword;
					ServiceManager.Connections.SaveConnections();
				}
			}
			else if (dataConnection == null)
			{
				// If there is no equivalent connection, return the first one in the explorer
				foreach (IDataConnection connection in ServiceManager.Connections)
                {
					if (connection.Provider == Factory.Guid)
					{
						dataConnection = connection;
						break;
					}
				}
			}
			return dataConnection;
		}

		/// <summary>
		/// Finds the first public property named exactly "Connection" by reflection; returns null
		/// when the component has no such property or its value is null.
		/// </summary>
		protected IDbConnection GetComponentConnection(IComponent component)
		{
			IDbConnection connection = null;
			PropertyInfo[] properties = component.GetType().GetProperties();
			for (int n = 0; n < properties.Length; n++)
			{
				if (properties[n].Name == "Connection")
				{
					connection = (IDbConnection)properties[n].GetValue(component, null);
					break;
				}
			}
			return connection;
		}

		/// <summary>
		/// Builds "Root.Component", e.g. root site "Form1" and component site "command1" give
		/// "Form1.command1"; an unsited component yields an empty string.
		/// </summary>
		private String GenerateComponentName(IComponent component)
		{
			ISite site = component.Site;
			if (site != null)
			{
				IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
				return designerHost.RootComponent.Site.Name + "." + site.Name;
			}
			return "";
		}

		#endregion

		#region Event Handlers
		/// <summary>
		/// A change to Name renames every document linked to the component. Other changes only
		/// count if the member is listed in events or the component is a connection. A linked
		/// SqlDocument then gets its SQL rebuilt with the same rules EditSql uses, and its
		/// connection is rebound.
		/// </summary>
		private void FormDesigner_ComponentChanged(Object sender, System.ComponentModel.Design.ComponentChangedEventArgs ce)
		{
			if (ce.Member != null)
			{
				if (ce.Member.Name == "Name")
				{
					foreach (DictionaryEntry entry in document2Component)
					{
						if (entry.Value == ce.Component)
						{
							((IDocument)entry.Key).Name = GenerateComponentName((IComponent)ce.Component);
						}
					}
				}
				else
				{
					bool relevant = false;
					foreach (string eventName in events)
					{
						if (String.Compare(ce.Member.Name, eventName, true) == 0)
						{
							relevant = true;
							break;
						}
					}

					if (relevant || ce.Component is IDbConnection)
					{
						foreach (DictionaryEntry entry in document2Component)
						{
							// An entry is affected when it holds the changed component itself, the
							// changed adapter's SelectCommand, or a command whose Connection is
							// the changed connection; all comparisons are by reference.
							if (entry.Value == ce.Component ||
								(ce.Component is IDbDataAdapter && ((IDbDataAdapter)ce.Component).SelectCommand == entry.Value) ||
								(ce.Component is IDbConnection && entry.Value is IDbCommand && ((IDbCommand)entry.Value).Connection == ce.Component))
							{
								if (entry.Key is SqlDocument)
								{
									// New sql statement
									Type compType = entry.Value.GetType();
									SqlDocument doc = entry.Key as SqlDocument;

									string sql;
									IDbCommand command = null;

									if (entry.Value is IDbCommand)
									{
										command = entry.Value as IDbCommand;
										// Text commands are used as written, TableDirect wraps the
										// table name (e.g. "Orders" becomes "SELECT * FROM
										// Orders"), and any other type is turned into a call by
										// the subclass.
										if (command.CommandType == CommandType.Text)
											sql = command.CommandText;
										else if (command.CommandType == CommandType.TableDirect)
											sql = "SELECT * FROM " + command.CommandText;
										else
											sql = CreateProcCall(command);
									}
									else
									{
										PropertyInfo pi = compType.GetProperty("ScriptText");
										if (pi == null)
										{
											ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_UnknownObject);
											// This break leaves the loop over document2Component,
											// so entries after this one are not refreshed for this
											// change.
											break;
										}
										sql = (String)pi.GetValue(entry.Value, null);
									}

									// Lookup runs with forceCreate false, so a component edit
									// never prompts the user; no match clears the document's
									// connection.
									IDataConnection dataConnection = GetDataConnection(GetComponentConnection((IComponent)entry.Value), false);
									if (dataConnection == null)
									{
										doc.ConnectionSupport = null;
									}
									else
									{
										doc.ConnectionSupport = dataConnection.ConnectionSupport;
									}

									if (doc.Sql != sql)
									{
										// Unmodified documents are overwritten silently; a
										// modified one only takes the new SQL if the user agrees,
										// otherwise its window is brought forward and its edits
										// are kept.
										if (!doc.Modified || ServiceManager.Messages.AskQuestion(null, SR.AskReloadSql, doc.Name))
										{
											doc.Sql = sql;
											doc.Modified = false;
										}
										else
											doc.Window.Activate();
									}
								}
								else if (entry.Key is DbObjectDocument)
								{
									if (entry.Key == ce.Component)
									{
										((DbObjectDocument)entry.Key).Name = GenerateComponentName((IComponent)ce.Component);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Documents for the deleted component, or for the deleted adapter's SelectCommand, are
		/// gathered first and closed after the loop without saving, so unsaved edits are discarded.
		/// </summary>
		private void FormDesigner_ComponentDeleted(Object sender, System.ComponentModel.Design.ComponentEventArgs ce)
		{
			ArrayList documents = new ArrayList();
			foreach (DictionaryEntry entry in document2Component)
			{
				if (entry.Value == ce.Component ||
					(ce.Component is IDbDataAdapter && ((IDbDataAdapter)ce.Component).SelectCommand == entry.Value))
				{
					documents.Add(entry.Key);
				}
			}
			ServiceManager.Documents.CloseDocuments(documents, SaveChanges.No);
		}

		/// <summary>
		/// Collects names of modified documents whose components belong to the closing designer and
		/// lists them in a save prompt. Cancel is disabled, so closing cannot be stopped.
		/// </summary>
		private void FormDesigner_DesignerClosing(Object sender, System.ComponentModel.Design.DesignerEventArgs e)
		{
			ArrayList documentsList = new ArrayList();
			foreach (DictionaryEntry entry in document2Component)
			{
				IDesignerHost designerHost = (IDesignerHost)((IComponent)entry.Value).Site.GetService(typeof(IDesignerHost));
				if (e.Designer == designerHost)
				{
					IDocument document = (IDocument)entry.Key;
					if (document.Modified)
					{
						documentsList.Add(document.Name);
					}
				}
			}
			if (documentsList.Count > 0)
			{
				SavePromptForm frm = new SavePromptForm();
				foreach (string name in documentsList)
				{
					frm.lbxDocuments.Items.Add(name);
				}
				frm.btCancel.Enabled = false;
				// On Yes, a modified document is saved when its name's position in documentsList
				// is selected. Items were added in that same order, so list indices match.
				// Documents not in the list give IndexOf -1 and are never saved here.
				if (frm.ShowDialog() == DialogResult.Yes)
				{
					foreach (IDocument document in ServiceManager.Documents)
					{
						if (document.Modified &&
							frm.lbxDocuments.SelectedIndices.Contains(documentsList.IndexOf(document.Name)))
						{
							ServiceManager.Documents.SaveDocument(document, false, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// After a linked document is saved, its SQL is written back into the component's
		/// CommandText (commands) or ScriptText (other components); nothing happens if neither
		/// property exists.
		/// </summary>
		private void Documents_DocumentSaved(Object sender, DocumentSavedEventArgs e)
		{
			foreach (DictionaryEntry entry in document2Component)
			{
				if (entry.Key == e.Document)
				{
					IComponentChangeService changeService = (IComponentChangeService)((IComponent)entry.Value).Site.GetService(typeof(IComponentChangeService));

					IDbCommand command = entry.Value as IDbCommand;
					PropertyInfo pi;
					if (command != null)
						pi = command.GetType().GetProperty("CommandText");
					else
						pi = entry.Value.GetType().GetProperty("ScriptText");
					if (pi != null)
					{
						if (e.Document is SqlDocument)
						{
							pi.SetValue(entry.Value, ((SqlDocument)e.Document).Sql, null);

							if (command != null)
							{
								// Save the parameters associated with the sql statement
								CommandType orgType = command.CommandType;
								// The saved text may replace a TableDirect name or a procedure
								// call with literal SQL, so the command is switched to Text before
								// its parameters are rebuilt from the document's executor.
								command.CommandType = CommandType.Text;
								FillParameterCollection(((SqlDocument)e.Document).SqlExecutor.Parameters, command);
								// Notifying the change service with old and new CommandType tells
								// the designer the component was modified.
								changeService.OnComponentChanged(command, TypeDescriptor.GetProperties(command)["CommandType"], orgType, CommandType.Text);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops the pairs whose document was closed, so later designer events no longer touch it.
		/// </summary>
		private void Documents_DocumentClosed(Object sender, DocumentEventArgs e)
		{
			for (int n = 0; n < document2Component.Count; n++)
			{
				if (((DictionaryEntry)document2Component[n]).Key == e.Document)
					document2Component.RemoveAt(n);
			}
		}
		#endregion

		#region IDataProvider Members
		public IDbConnection CreateConnection()
		{
			return CreateConnection("");
		}

		/// <summary>
		/// Two passes: the first counts this provider's connections to size the array exactly, the
		/// second fills it; with no matches an empty array is returned.
		/// </summary>
		public IDataConnection[] GetConnections()
		{
			int total = ServiceManager.Connections.Count;
			int count = 0;
			for (int n = 0; n < total; n++)
			{
				if (ServiceManager.Connections[n].Provider == Factory.Guid)
					count++;
			}

			IDataConnection[] connections = new IDataConnection[count];
			if (count > 0)
			{
				int provConn = 0;
				for (int n = 0; n < total; n++)
				{
					if (ServiceManager.Connections[n].Provider == Factory.Guid)
					{
						connections[provConn] = ServiceManager.Connections[n];
						provConn++;
					}
				}
			}
			return connections;
		}

		/// <summary>
		/// Creates the connection type with its parameterless constructor. A non-empty connection
		/// string first passes through ConvertConnectionString, which returns it unchanged unless a
		/// subclass overrides it. Returns null when the runtime assembly is unavailable.
		/// </summary>
		public IDbConnection CreateConnection(String connectionString)
		{
			Assembly runtimeAssembly = GetRuntimeAssembly();
			if (runtimeAssembly != null)
			{
				IDbConnection conn = (IDbConnection)Activator.CreateInstance(runtimeAssembly.GetType(namespascePrefix + "Connection"));

				if (!MiscUtils.IsEmpty(connectionString))
					conn.ConnectionString = ConvertConnectionString(connectionString);

				return conn;
			}
			return null;
		}

		public IDbDataAdapter CreateDataAdapter(String selectComandText)
		{
			return CreateDataAdapter(selectComandText, "");
		}

		/// <summary>
		/// Calls the adapter constructor that takes the select text and a connection; the
		/// connection is built here, so an empty connection string leaves it unset.
		/// </summary>
		public IDbDataAdapter CreateDataAdapter(String selectComandText, String connectionString)
		{
			Assembly runtimeAssembly = GetRuntimeAssembly();
			if (runtimeAssembly != null)
			{
				Type adapterType = runtimeAssembly.GetType(namespascePrefix + "DataAdapter");
				IDbDataAdapter adapter = (IDbDataAdapter)Activator.CreateInstance(adapterType,
					new Object[] { selectComandText, CreateConnection(connectionString) });
				return adapter;
			}
			return null;
		}
		#endregion

		#region IAdoProviderSupport Members
		/// <summary>
		/// The editor is returned even if no connection matches, in which case it has no SQL parser
		/// or completion attached.
		/// </summary>
		public Control CreateSqlEditor(IDbConnection connection)
		{
			ITextEditor editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
			editor.SetProperty(TextEditorProperty.DisplayLineNumbers, 0);
			SetSqlEditorConnection((Control)editor, connection);
			return (Control)editor;
		}

		/// <summary>
		/// Returns true only for an ITextEditor with a matching explorer connection; it then
		/// installs the provider's syntax parser and, when connection support exists, wires
		/// completion to that connection. It never prompts for a new connection.
		/// </summary>
		public bool SetSqlEditorConnection(Control editor, IDbConnection connection)
		{
			ITextEditor textEditor = editor as ITextEditor;
			if (textEditor != null)
			{
				IDataConnection dataConnection = GetDataConnection(connection, false);
				if (dataConnection != null)
				{
					SqlSyntaxParser parser = Factory.CreateObject("SyntaxParser") as SqlSyntaxParser;
					textEditor.Parser = parser;
					parser.DocumentMoniker = "InplaceSqlEditor";

					if (dataConnection.ConnectionSupport != null)
						((IntelliSense.SqlCompletionRepository)parser.CompletionRepository).CodeCompletionProvider =
							(dataConnection.ConnectionSupport as DataConnectionSupport).CompletionProvider;

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only sited commands that name a table, view, procedure or function open an object
		/// document. TableDirect is resolved among tables and views, other non-text types among
		/// procedures and functions. Text commands do nothing after the connection lookup, which
		/// may ask to create a connection.
		/// </summary>
		public virtual void EditDatabaseObject(IComponent component)
		{
			ISite site = component.Site;
			IDbCommand command = component as IDbCommand;

			if (command == null)
				return;

			if (MiscUtils.IsEmpty(command.CommandText))
			{
				ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_NoObjectName);
				return;
			}

			IDataConnection dataConnection = GetDataConnection(command.Connection, true);
			if (dataConnection == null)
			{
				ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
				return;
			}

			if (site != null)
			{
				if (command.CommandType != CommandType.Text)
				{
					DbObject dbObject;
					if (command.CommandType == CommandType.TableDirect)
					{
						dbObject = (DbObject)((DataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(command.CommandText, false, new String[] { "Table", "View" });
						if (dbObject == null)
						{
							ServiceManager.Messages.ShowWarning(null, SR.UnknownTable, command.CommandText);
							return;
						}
					}
					else
					{
						dbObject = (DbObject)((DataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(command.CommandText,
							false, new String[] { "Procedure", "Function" });
						if (dbObject == null)
						{
							ServiceManager.Messages.ShowWarning(null, SR.UnknownStoredProc, command.CommandText);
							return;
						}
					}

					DocumentUtils.OpenDocument(null, dbObject);
				}
			}
		}

		/// <summary>
		/// Needs a sited component and an explorer connection, which may be created after asking.
		/// If a SqlDocument is already linked to the component, that window is activated instead of
		/// opening a second one.
		/// </summary>
		public void EditSql(IComponent component, bool asQuery)
		{
			ISite site = component.Site;
			if (site != null)
			{
				Type t = component.GetType();

				IDataConnection dataConnection = GetDataConnection(GetComponentConnection(component), true);
				if (dataConnection == null)
				{
					ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
					return;
				}

				foreach (DictionaryEntry entry in document2Component)
				{
					if (entry.Value == component)
					{
						if (entry.Key is SqlDocument)
						{
							((SqlDocument)entry.Key).Window.Activate();
							return;
						}
					}
				}

				IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));

				// Registers the component's designer host with the form designer service before
				// the document is linked to the component.
				ServiceManager.FormDesigner.RegisterFormDesigner(designerHost);


				SqlDocument doc = null;

				String sql;
				bool sqlSelectFromTable = false;
				IDbCommand command = component as IDbCommand;
				if (command != null)
				{
					// An empty CommandText gives empty SQL whatever the CommandType, so no "SELECT
					// * FROM " without a table or call without a name is produced.
					if (command.CommandText == "")
						sql = "";
					else if (command.CommandType == CommandType.Text)
						sql = command.CommandText;
					else if (command.CommandType == CommandType.TableDirect)
						sql = "SELECT * FROM " + command.CommandText;
					else
						sql = CreateProcCall(command);

					// Stored procedures always open in the text view, even when a query view was
					// requested.
					sqlSelectFromTable = asQuery && (command.CommandType != CommandType.StoredProcedure);
				}
				else
				{
					PropertyInfo pi = t.GetProperty("ScriptText");
					if (pi == null)
					{
						ServiceManager.Messages.ShowWarning(null, SR.AdoNetProviderSupport_UnknownObject);
						return;
					}
					sql = (String)pi.GetValue(component, null);
				}

				if (sqlSelectFromTable)
				{
					doc = (SqlDocument)ServiceManager.Documents.CreateDocument(
						DocumentUtils.GenerateSqlMoniker(String.Empty, ConfigRes.Design),
						Factory.Guid,
						ConfigRes.Design,
						true, null, null);
				}
				else
				{
					doc = (SqlDocument)ServiceManager.Documents.CreateDocument(
						DocumentUtils.GenerateSqlMoniker(String.Empty, ConfigRes.Text),
						Factory.Guid,
						ConfigRes.Text,
						true, null, null);
				}

				doc.ConnectionSupport = dataConnection.ConnectionSupport;
				doc.Sql = sql;
				// The document is marked Virtual before its parameters are copied from the command
				// and before it is named and shown.
				doc.Virtual = true;

				if ((command != null) && (command.Parameters.Count > 0))
				{
					FillParameterCollection(command.Parameters, doc.SqlExecutor.Parameters);
				}

				doc.Name = GenerateComponentName(component);
				// The pair is recorded before the window opens, so designer and document events
				// can find it from then on.
				document2Component.Add(new DictionaryEntry(doc, component));

				// Finally show document window
				ServiceManager.Windows.CreateDocumentWindow(doc);
			}
		}


		/// <summary>
		/// Accepts either a connection component or one exposing a Connection property, finds or
		/// (after asking) creates the explorer connection, then selects, opens and expands it.
		/// Errors while opening are shown over the explorer window.
		/// </summary>
		public virtual void SynchronizeWithExplorer(IComponent component)
		{
			IDbConnection dbConnection = component as IDbConnection;
			if (dbConnection == null)
				dbConnection = GetComponentConnection(component);

			IDataConnection dataConnection = GetDataConnection(dbConnection, true);

			// Show the ConnectionExplorer window and locate the connection
			IToolWindow toolWindow = (IToolWindow)ServiceManager.Explorer.Window;
			try
			{
				if (dataConnection != null)
				{
					toolWindow.Activate();
					ServiceManager.Explorer.HierarchyWindow.SelectNode(dataConnection, true);
					dataConnection.Open();
					ServiceManager.Explorer.HierarchyWindow.ExpandNode(dataConnection);
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(toolWindow.HostedControl, ex);
			}
		}
		#endregion

		/// <summary>
		/// Must return a new, empty parameter of the provider's own type; FillParameterCollection
		/// fills it in.
		/// </summary>
		abstract protected IDbDataParameter CreateParameter();

	}

}
