/*
 * Bridges ADO.NET components on a form designer and the tool's SQL editor documents at design
 * time. LoadProviderAssembly loads the provider assembly once, from candidates that subclasses
 * register through AddAssemblyCandidate. Connections and data adapters are then built by
 * reflection from the stored type prefix. ResolveDataConnection maps a designer connection to an
 * entry in the connection repository. EditSql opens a document for a component and records the
 * document/component pair in _compEditorDocuments. The event handlers share that list: designer
 * changes refresh document SQL, document saves write SQL back to components, and deletion or
 * designer closing closes documents or prompts to save them.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;

using System.Collections.Generic;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel.Design;

using JallaRel.Common;
using JallaRel.Common.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;


//================================================================================
/// <summary>
/// Base support for an ADO.NET provider at design time
/// </summary>
//================================================================================
internal abstract class AdoNetProviderBase : IAdoNetProviderSupport
{
	#region "Members"
	/// <summary>
	/// Creates connection-string builders, connection supports and syntax parsers; its Guid marks
	/// which repository connections belong to this provider. It must be set before
	/// ResolveDataConnection, GetConnections, EditSql or SetSqlEditorConnection run, because they
	/// dereference it directly.
	/// </summary>
	IDatabaseProviderObjectFactory _providerFactory;
	/// <summary>
	/// Set on the first LoadProviderAssembly call, even when no candidate loads, so later calls
	/// return the cached _asm and ignore candidates added afterwards.
	/// </summary>
	bool _triedToLoadAssembly = false;
	Assembly _asm = null;
	/// <summary>
	/// Holds DictionaryEntry items with the SqlDocument or IDocument as Key and the designer
	/// component as Value. EditSql adds entries, Documents_DocumentClosed removes them, and every
	/// handler scans the list linearly.
	/// </summary>
	ArrayList _compEditorDocuments = new ArrayList();
	/// <summary>
	/// Each item is a string[2] of {assembly name, namespace part}, tried in the order added.
	/// </summary>
	ArrayList _assemblyCandidates = new ArrayList();
	/// <summary>
	/// Type-name prefix of the assembly that loaded. For example, prefix "Foo.Data.Foo" makes
	/// CreateConnectionFromString look up "Foo.Data.FooConnection" and CreateDataAdapterWithSelect
	/// look up "Foo.Data.FooDataAdapter".
	/// </summary>
	string _namespacePart = "";
	#endregion
    
	#region Constructors/Destructors

	//--------------------------------------------------------------------------------
	protected AdoNetProviderBase()
	{
		// Starts empty; the public setter lets the owner assign the real identifier later.
		ProviderId = Guid.Empty;
      
		// Document events keep the pairs in _compEditorDocuments consistent: saves push SQL into
		// components, and closes drop the pair.
		ServiceManager.Documents.DocumentClosed += new JallaRel.DbTools.DocumentEventHandler(this.Documents_DocumentClosed);
		ServiceManager.Documents.DocumentSaved += new JallaRel.DbTools.DocumentSavedEventHandler(this.Documents_DocumentSaved);  
      

		// Designer events are hooked only when a form designer service exists; without it,
		// renames, deletions and designer closing do not touch tracked documents.
		if (ServiceManager.FormDesigner != null)
		{
			ServiceManager.FormDesigner.ComponentChanged += new ComponentChangedEventHandler(this.FormDesignerHost_ComponentChanged);
			ServiceManager.FormDesigner.ComponentDeleted += new ComponentEventHandler(this.FormDesignerHost_ComponentDeleted);
			ServiceManager.FormDesigner.DesignerClosing += new DesignerEventHandler(this.FormDesignerHost_DesignerClosing);
		}

	}

	#endregion
        
	#region IDatabaseProviderSupport Members



	//--------------------------------------------------------------------------------
	public IDatabaseProviderObjectFactory ObjectFactory
	{
		get
		{
			return _providerFactory;
		}
		set
		{
			_providerFactory = value;
		}
	}

	//--------------------------------------------------------------------------------
	public virtual string ConvertConnectionString(string connectionString)
	{
		// Default is identity. Subclasses can translate the repository's connection-string format;
		// CreateConnectionFromString calls this only for non-empty strings.
		return connectionString;
	}

	//--------------------------------------------------------------------------------
	public string GetTypePrefix()
	{
		// Empty until LoadProviderAssembly finds a candidate.
		return _namespacePart;
	}

	//--------------------------------------------------------------------------------
	public Guid ProviderId
	{
		get;
		set;
	}

	//--------------------------------------------------------------------------------
	public bool HasAssembly()
	{
		// Runs the one-time candidate search if it has not happened yet.
		return LoadProviderAssembly() != null;
	}

	#endregion


	//--------------------------------------------------------------------------------
	protected void AddAssemblyCandidate(string assemblyName, string namespacePart)
	{
		// Candidates should be added before the first LoadProviderAssembly call; later additions
		// are never tried.
		_assemblyCandidates.Add(new string[] {assemblyName, namespacePart});
	}
        
	//--------------------------------------------------------------------------------
	void MoveDataParameters(object source, object target)
	{
		// clear target
		if (target is IDataParameterCollection)
		{
			((IDataParameterCollection)target).Clear();
		}
		else if (target is IDbCommand)
		{
			((IDbCommand)target).Parameters.Clear();
		}

		// move source parameters to target
		foreach (IDbDataParameter sourceParam in (System.Collections.IEnumerable)source)
		{
			// Created by the subclass, so the target parameter is the provider's own type even
			// when the source parameter came from another provider.
			IDbDataParameter targetParam = this.CreateParameter();              
			targetParam.Direction = sourceParam.Direction;
			targetParam.ParameterName = sourceParam.ParameterName;
			targetParam.Size = sourceParam.Size;
			targetParam.SourceColumn = sourceParam.SourceColumn;
			targetParam.SourceVersion = sourceParam.SourceVersion;

			// find enum dbtype property
			PropertyDescriptor srcProperty = this.FindDbTypeProperty(sourceParam);
			// Both parameters must expose a DbType-style enum property, because the value read
			// below goes through the source descriptor without a null check.
			PropertyDescriptor tgtPropiety = this.FindDbTypeProperty(targetParam);

			// move the value
			int dbTypeValue = (int)srcProperty.GetValue(sourceParam);
			// get the DbType enum corresponding higher element
			foreach (FieldInfo dbTypeField in tgtPropiety.PropertyType.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				// Enums are matched by integer value, not by name. A source value of 3 selects the
				// target enum field whose value is 3, so both enums must use the same numbering.
				// If nothing matches, the target keeps its default type.
				object dbTypeEnumValue = dbTypeField.GetValue(null);
				if ((int)dbTypeEnumValue == dbTypeValue)
				{
					tgtPropiety.SetValue(targetParam, dbTypeEnumValue);
					break;
				}
			}

			// copy the value
			targetParam.Value = sourceParam.Value;

			// add param to target
			if (target is IDataParameterCollection)
			{
				((IDataParameterCollection)target).Add(targetParam);
			}
			else if (target is IDbCommand)
			{
				((IDbCommand)target).Parameters.Add(targetParam);
			}
		}
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// Find the property of type DbType style enum in a parameter
	/// </summary>
	//--------------------------------------------------------------------------------
	PropertyDescriptor FindDbTypeProperty(IDbDataParameter param)
	{
		// Returns the first enum-typed property declared in the parameter class's own assembly.
		// This passes over enums from other assemblies, such as System.Data's ParameterDirection
		// and DbType, when the provider lives elsewhere, and leaves the provider-specific type
		// enum. Order follows TypeDescriptor.
		foreach (PropertyDescriptor p in System.ComponentModel.TypeDescriptor.GetProperties(param))
		{
			if (p.PropertyType.IsEnum && (p.PropertyType.Assembly == param.GetType().Assembly))
			{
				return p;
			}
		}

		// Null when the parameter has no such enum.
		return null;
	}
        
	//--------------------------------------------------------------------------------
	protected Assembly LoadProviderAssembly()
	{
		if (!_triedToLoadAssembly)
		{
			// Marked before searching so a failed search is not repeated on every call.
			_triedToLoadAssembly = true;

			// Already-loaded assemblies are checked first, so an assembly the process already
			// holds is reused instead of loaded again.
			Assembly[] loadedAsms = AppDomain.CurrentDomain.GetAssemblies();

			for (int i = 0; i < _assemblyCandidates.Count; i++)
			{
				string[] candidate = (string[])_assemblyCandidates[i];
				string asmString = candidate[0];

				// try with already loaded assemblies
				foreach (Assembly asm in loadedAsms)
				{
					// Compared by simple name only; version and culture are ignored.
					if (asm.GetName().Name == asmString)
					{
						_asm = asm;
						_namespacePart = candidate[1];
						// A loaded match ends the search immediately; later candidates are not
						// checked.
						return _asm;
					}
				}

				// try to load it
				if (_asm == null)
				{
					// Only these four load failures are traced and skipped to the next candidate;
					// any other exception propagates to the caller.
					try
					{
						_asm = Assembly.Load(asmString);
						_namespacePart = candidate[1];
					}
					catch (ArgumentException ex)
					{
						Tracer.WriteException(ex);
						continue;
					}
					catch (FileNotFoundException ex)
					{
						Tracer.WriteException(ex);
						continue;
					}
					catch (FileLoadException ex)
					{
						Tracer.WriteException(ex);
						continue;
					}
					catch (BadImageFormatException ex)
					{
						Tracer.WriteException(ex);
						continue;
					}

					// It worked, no more tries needed
					break;
				}
			}

		}

		// Null when every candidate failed; later calls return the same null without retrying.
		return _asm;
	}
        
	//--------------------------------------------------------------------------------
	protected JallaRel.DbTools.IDataConnection ResolveDataConnection(System.Data.IDbConnection connection, 
		bool allowRegisterConnection)
	{
		// search for the connection in DbEditors connection repository

		JallaRel.DbTools.IDataConnection conn = null;
		bool hasPassword = false;
		if (connection != null)
		{
			// The builder only parses the designer's connection string so the code can tell
			// whether it carries a password.
			System.Data.Common.DbConnectionStringBuilder csb = (JallaRel.Common.DbConnectionStringBuilder)_providerFactory.CreateObject("ConnectionString");
			csb.ConnectionString = connection.ConnectionString;

			// The indexer result is cast to string and compared with "". The resulting flag later
			// sets SavePassword on a newly registered connection.
			if (((string)csb["Password"]) != "")
			{
				hasPassword = true;;
			}

			// Only repository connections with this provider's Guid are considered, and the first
			// one LoginEquivalentTo accepts wins.
			foreach (JallaRel.DbTools.IDataConnection candidate in (System.Collections.IEnumerable)ServiceManager.Connections)
			{
				// try to find by connectionstring properties
				if (candidate.Provider == this._providerFactory.Guid)
				{
					if (candidate.ConnectionSupport.LoginEquivalentTo(connection.ConnectionString))
					{
						conn = candidate;
						break;
					}
				}
			}
		}

		// if not found and user is logging in create a new connection
		if (conn == null && connection != null)
		{
			// A new repository entry is created only when the caller allows it and the user
			// agrees; it is persisted at once through SaveConnections.
			if (allowRegisterConnection)
			{
				if (ServiceManager.Messages.AskQuestion(null, ResourceStrings2.RegisterConnectionQuestion()))
				{
					IDataConnectionSupport cs = (IDataConnectionSupport)_providerFactory.CreateObject("DataConnectionSupport");
					cs.ConnectionString = connection.ConnectionString;
					conn = ServiceManager.Connections.AddConnection(cs);
            
					conn.SavePassword = hasPassword;

					// Guardar todas las conexiones
					ServiceManager.Connections.SaveConnections();
				}
			}
		}
		else if (conn == null)
		{
			// connection == null
			// get first oracle conn
			foreach (JallaRel.DbTools.IDataConnection candidate in (System.Collections.IEnumerable)ServiceManager.Connections)
			{
				// With no designer connection at all, the first repository connection of this
				// provider is used. The result is null only if the provider has none.
				if (candidate.Provider == _providerFactory.Guid)
				{
					conn = candidate;
					break;
				}
			}
		}
      
		// Result is an equivalent existing connection, a newly registered one, the provider's
		// first connection when the input was null, or null.
		return conn;
	}
        
	//--------------------------------------------------------------------------------
	protected IDbConnection GetConnectionFromComponent(IComponent component)
	{
		IDbConnection conn = null;

		// Reflection finds a public property named exactly "Connection". The result is null when
		// the component has none or it is unset, and the cast throws if the value is not an
		// IDbConnection.
		PropertyInfo[] props = component.GetType().GetProperties();
		for (int i=0; i < props.Length; i++)
		{
			if (props[i].Name == "Connection")
			{
				conn = (IDbConnection)props[i].GetValue(component, null);
				break;
			}
		}

		return conn;
	}
       
	//--------------------------------------------------------------------------------
	string GetDesignerReference(IComponent component)
	{
		// Builds "RootName.ComponentName", for example "MainForm.command1", from the root
		// component's site name and the component's site name. Returns "" for an unsited
		// component.
		ISite site = component.Site;
		if (site != null)
		{
			// Assumes the site provides IDesignerHost; otherwise the next line throws.
			IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));

			return host.RootComponent.Site.Name + "." + site.Name;
		}

		return "";
	}


	/// <summary>
	/// Member names, compared case-insensitively, whose change can alter the SQL a tracked document
	/// shows; changes to other members are ignored unless the component is a connection.
	/// </summary>
	static readonly string[] _properties = new string[]
		{ 
			"CommandText", 
			"CommandType",
			"Connection", 
			"Parameters" ,
			"ScriptText",
			"SelectCommand"
		};

	//--------------------------------------------------------------------------------
	void FormDesignerHost_ComponentChanged(object sender, ComponentChangedEventArgs e)
	{
		// A null Member means an unspecified change, which is ignored.
		if (e.Member != null)
		{
			// On a rename, every document paired with the component is renamed through
			// GetDesignerReference so its title follows the designer.
			if (e.Member.Name == "Name")
			{
				// cambiaron el nombre de un componente,
				// actualizamos el documento asociado
				foreach (DictionaryEntry entry in _compEditorDocuments)
				{
					if (entry.Value == e.Component)
					{
						// updatear el nombre del documento
						((IDocument)entry.Key).Name = GetDesignerReference((IComponent)e.Component);
					}
				}   
			}
			else
			{
				// Comprobar si cambio una propiedad que afecte el sql
				bool cambioPropiedad = false;
				// Case-insensitive, so "commandtext" and "CommandText" both count.
				foreach (string propertyName in _properties)
				{
					if (string.Compare(e.Member.Name, propertyName, true) == 0)
					{
						cambioPropiedad = true;
						break;
					}
				}

				// Any change on a connection counts, because commands that use it may need new
				// ConnectionSupport and SQL.
				if (cambioPropiedad || (e.Component is IDbConnection))
				{
					// si, cambio una propiedad que afecte el sql
					foreach (DictionaryEntry entry in _compEditorDocuments)
					{
						// An entry is affected when its own component changed, when the changed
						// adapter's SelectCommand is the tracked component, or when the changed
						// connection is the tracked command's Connection.
						if ((entry.Value == e.Component) || 
							((e.Component is IDbDataAdapter) && 
							((object)((IDbDataAdapter)e.Component).SelectCommand == entry.Value)) ||
							((e.Component is IDbConnection) && (entry.Value is IDbCommand) && ((object)((IDbCommand)entry.Value).Connection == e.Component)))
						{
							// Only SqlDocument entries are refreshed; other document kinds are
							// left untouched.
							if (entry.Key is SqlDocument)
							{
								Type compType = entry.Value.GetType();
								SqlDocument doc = entry.Key as SqlDocument;
								string refSql;

								IDbCommand cmd = null;
								if (entry.Value is IDbCommand)
								{
									cmd = entry.Value as IDbCommand;
									// Text commands show their text as is. TableDirect turns
									// "Orders" into "SELECT * FROM Orders". Stored procedures show
									// the call text from CreateProcCall.
									if (cmd.CommandType == CommandType.Text)
									{
										refSql = cmd.CommandText;
									}
									else if (cmd.CommandType == CommandType.TableDirect)
									{
										refSql = "SELECT * FROM " + cmd.CommandText;
									}
									else
									{
										// CommandType.StoredProcedure
										refSql = this.CreateProcCall(cmd);
									}
								}
								else
								{
									// IDbDataAdapter
									PropertyInfo pi = compType.GetProperty("ScriptText");
									// A component without ScriptText triggers a warning and a
									// return, which also skips any remaining entries.
									if (pi == null)
									{
										// no soporta sql
										ServiceManager.Messages.ShowWarning(null, ResourceStrings2.ObjectDoesNotHaveScript());
										return;
									}

									refSql = (string)pi.GetValue(entry.Value, null);
								}

								// Registration is disallowed here, so a property change never
								// prompts the user; an unresolved connection leaves the document
								// without ConnectionSupport.
								JallaRel.DbTools.IDataConnection conn = ResolveDataConnection(GetConnectionFromComponent((IComponent)entry.Value), false);

								if (conn == null)
								{
									// no conn, sin connuser/construir lista de
									// campos
									doc.ConnectionSupport = null;
								}
								else
								{
									doc.ConnectionSupport = conn.ConnectionSupport;
								}

								// si cambio el sql, se actualiza
								if (doc.Sql != refSql)
								{
									// If the document has unsaved edits and the user declines to
									// overwrite, its window is activated and its text kept.
									// Otherwise the SQL is replaced and Modified cleared, because
									// the document now matches the component.
									if (doc.Modified && !ServiceManager.Messages.AskQuestion(null, ResourceStrings2.DocumentAlreadyModified(), doc.Name))
									{
										doc.Window.Activate();
									}
									else
									{
										doc.Sql = refSql;
										// Parameters are copied only when the command has some;
										// otherwise the document's existing parameter list stays
										// as it is.
										if ((cmd != null) && (cmd.Parameters.Count > 0))
										{
											MoveDataParameters(cmd, doc.SqlExecutor.Parameters);
										}
										doc.Modified = false;
									}
								}

							}
						}
					}   
				}
			}
		}
	}


	//--------------------------------------------------------------------------------
	void FormDesignerHost_ComponentDeleted(object sender, ComponentEventArgs e)
	{
		// Documents are gathered first and closed afterwards, because closing raises
		// DocumentClosed, which removes entries from the list being enumerated.
		ArrayList docsToClose = new ArrayList();
		foreach (DictionaryEntry entry in _compEditorDocuments)
		{
			// Deleting an adapter also closes the document opened on its SelectCommand.
			if ((entry.Value == e.Component) || 
				((e.Component is IDbDataAdapter) && 
				((object)((IDbDataAdapter)e.Component).SelectCommand == entry.Value)))
			{
				docsToClose.Add(entry.Key);
			}
		}

		// Prompt lets the user save each modified document before it closes.
		ServiceManager.Documents.CloseDocuments(docsToClose, JallaRel.DbTools.SaveChanges.Prompt);

	}

	//--------------------------------------------------------------------------------
	void FormDesignerHost_DesignerClosing(object sender, DesignerEventArgs e)
	{
		// cuando se cierra un form designer, se cierran todos
		// los documentos sql asociados.

		// todos los documentos modificados que tengan referencia
		// a este form designer se guardan en esta lista
		ArrayList modifiedDocs = new ArrayList();

		// buscar en todos los documentos
		foreach (DictionaryEntry entry in _compEditorDocuments)
		{
			// si el documento es de este form designer
			IDesignerHost fd = (IDesignerHost)((IComponent)entry.Value).Site.GetService(typeof(IDesignerHost));
			// Each tracked component's site must still be present here; the entry's designer host
			// is compared with the one that is closing.
			if (e.Designer == fd)
			{
				// si esta modificado agrergar a lista de
				// documentos modificados
				IDocument doc = (IDocument)entry.Key;
				if (doc.Modified)
				{
					// Names are added in the same order the list box receives them, so a name's
					// index in modifiedDocs equals its list-box index.
					modifiedDocs.Add(doc.Name);
				}
			}
		}

		if (modifiedDocs.Count > 0)
		{
			SavePromptForm spf = new SavePromptForm();
			foreach (string docName in modifiedDocs)
			{
				spf.lbxDocuments.Items.Add(docName);
			}
			// Cancel is disabled, so the designer close cannot be stopped here; the user only
			// picks which documents to save.
			spf.btCancel.Enabled = false;

			if (spf.ShowDialog() == DialogResult.Yes)
			{
				// All open documents are scanned. A modified document is saved when its name's
				// position in modifiedDocs is selected; names from other designers give IndexOf
				// -1, which is never a selected index. Two documents with the same name map to the
				// first index.
				foreach (IDocument doc in (System.Collections.IEnumerable)ServiceManager.Documents)
				{
					if (doc.Modified && (spf.lbxDocuments.SelectedIndices.Contains(
						modifiedDocs.IndexOf(doc.Name))))
					{
						ServiceManager.Documents.SaveDocument(doc, false, null);
					}
				}
			}
		}

	}

	//--------------------------------------------------------------------------------
	void Documents_DocumentSaved(object sender, JallaRel.DbTools.DocumentSavedEventArgs e)
	{
		// se actualizó un documento,
		// debemos actualizar la propiedad correspondiente en el
		// componente
		foreach (DictionaryEntry entry in _compEditorDocuments)
		{
			// Finds the component paired with the saved document; SQL flows back only for tracked
			// documents.
			if (entry.Key == e.Document)
			{
				IComponentChangeService cs = (IComponentChangeService)((IComponent)entry.Value).Site.GetService(
					typeof(IComponentChangeService));

				IDbCommand cmd = entry.Value as IDbCommand;
				PropertyInfo pi;
				// Commands receive the SQL in CommandText and other components in ScriptText; a
				// component with neither is left unchanged.
				if (cmd != null)
				{
					pi = cmd.GetType().GetProperty("CommandText");
				}
				else
				{
					pi = (entry.Value).GetType().GetProperty("ScriptText");
				}

				if (pi != null)
				{
					if (e.Document is SqlDocument)
					{
						// Wrapping the reflection write in OnComponentChanging and
						// OnComponentChanged, with old and new text, lets the designer record the
						// edit for undo, dirty state and serialization.
						PropertyDescriptor textProp = System.ComponentModel.TypeDescriptor.GetProperties(entry.Value)[pi.Name];
						object oldText = pi.GetValue(entry.Value, null);
						cs.OnComponentChanging(entry.Value, textProp);
						pi.SetValue(entry.Value, 
							((SqlDocument)e.Document).Sql, null);
						cs.OnComponentChanged(entry.Value, textProp, oldText, ((SqlDocument)e.Document).Sql);
                            
						// opcionalmente actualizar los parametros
						if (cmd != null)
						{
							// The saved document holds literal SQL, which may be a generated
							// procedure call or a SELECT, so the command is switched to Text and
							// the old type is reported as the previous value.
							CommandType oldCmdType = cmd.CommandType;
							cmd.CommandType = CommandType.Text;

							// The command's parameters are cleared and rebuilt from the document's
							// executor parameters.
							MoveDataParameters(((SqlDocument)e.Document).SqlExecutor.Parameters, cmd);

							// notificar del cambio de la propiedad
							// CommandType de cmd

							cs.OnComponentChanged(cmd, 
								System.ComponentModel.TypeDescriptor.GetProperties(cmd)["CommandType"],
								oldCmdType,
								CommandType.Text);

						}
					}
				}
			}
		}
	}

	//--------------------------------------------------------------------------------
	void Documents_DocumentClosed(object sender, JallaRel.DbTools.DocumentEventArgs e)
	{
		// un documento se cerró,
		// la entrada que referencia este documento
		// se elimina.
		for ( int i = 0; i < _compEditorDocuments.Count; i++ )
		{
			// Each document is created for one EditSql call and paired with one component, so at
			// most one entry matches.
			if (((DictionaryEntry)_compEditorDocuments[i]).Key == e.Document)
			{
				_compEditorDocuments.RemoveAt(i);
			}
		}
	}
    
	#region IAdoNetProviderSupport Members
        
	//--------------------------------------------------------------------------------
	/// <summary>
	/// Creates a new database connection instance for the default database
	/// </summary>
	/// <returns></returns>
	//--------------------------------------------------------------------------------
	public IDbConnection CreateConnection()
	{
		// An empty string yields a provider connection whose ConnectionString is never assigned.
		return CreateConnectionFromString("");
	}
        
	//--------------------------------------------------------------------------------
	public JallaRel.DbTools.IDataConnection[] GetConnections()
	{
		IDataConnectionService cs = ServiceManager.Connections;
		// Two passes, a count and then a fill, size the array exactly; order follows the
		// repository. For example, 5 connections with 2 for this provider give a 2-element array.
		int max = ((System.Collections.ICollection)cs).Count;
		int connCount = 0;
		int i;
		for ( i = 0; i < max; i++ )
		{
			if (cs[i].Provider == _providerFactory.Guid)
			{
				connCount++;
			}
		}

		JallaRel.DbTools.IDataConnection[] conns = new JallaRel.DbTools.IDataConnection[connCount];

		if (connCount > 0)
		{
			int safety = 0;
			for ( i = 0; i < max; i++ )
			{
				if (cs[i].Provider == _providerFactory.Guid)
				{
					conns[safety] = cs[i];
					safety++;
				}
			}
		}

		return conns;
	}
        
	//--------------------------------------------------------------------------------
	/// <summary>
	/// Creates a new database connection instance
	/// </summary>
	/// <returns></returns>
	//--------------------------------------------------------------------------------
	public IDbConnection CreateConnectionFromString(string connectionString)
	{
		Assembly asm = LoadProviderAssembly();
            
		if (asm != null)
		{
			// If the prefixed type is missing, GetType returns null and Activator.CreateInstance
			// throws.
			Type connType = asm.GetType(_namespacePart + "Connection");

			System.Data.IDbConnection conn = (System.Data.IDbConnection)Activator.CreateInstance(connType);
			if (!MiscUtils.IsEmpty(connectionString))
			{
				conn.ConnectionString = ConvertConnectionString(connectionString);
			}

			return conn;
		}
            
		// Null when no candidate assembly could be loaded.
		return null;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// Creates a new data adapter instance
	/// </summary>
	/// <returns></returns>
	//--------------------------------------------------------------------------------
	public IDbDataAdapter CreateDataAdapter(string selectComandText)
	{
		// An empty connection string gives the adapter a connection with no ConnectionString set.
		return CreateDataAdapterWithSelect(selectComandText, "");
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// Creates a new data adapter instance
	/// </summary>
	/// <param name="selectComandText">The text for the SQL select command</param>
	/// <param name="connectionString">The connection string</param>
	/// <returns></returns>
	//--------------------------------------------------------------------------------
	public IDbDataAdapter CreateDataAdapterWithSelect(string selectComandText, string connectionString)
	{
		Assembly asm = LoadProviderAssembly();

		if (asm != null)
		{
			// The adapter type must have a (string, connection) constructor; its SelectCommand is
			// then hidden from the designer.
			Type dataAdapterType = asm.GetType(_namespacePart + "DataAdapter");

			System.Data.IDbDataAdapter dataAdapter = (IDbDataAdapter)Activator.CreateInstance(
				dataAdapterType, new object[] {selectComandText, CreateConnectionFromString(connectionString)});

			// the select command is not visible at design time
			DesignUtils.SetDesignTimeVisible(dataAdapter.SelectCommand, false);

			return dataAdapter;
		}

		return null;
	}

	//--------------------------------------------------------------------------------
	public Control CreateSqlEditor(System.Data.IDbConnection connection)
	{
		// The editor is obtained by the "InplaceSqlEditor" moniker, and indentation guides are
		// switched off.
		ITextEditor textEd = (ITextEditor)JallaRel.DbTools.ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
		textEd.SetProperty(TextEditorProperty.ShowIndentationGuides, 0);
		this.SetSqlEditorConnection((Control)textEd, connection);
		return (Control)textEd;
	}

	//--------------------------------------------------------------------------------
	public bool SetSqlEditorConnection(Control editor, System.Data.IDbConnection connection)
	{    
		// Controls that are not ITextEditor are rejected with false.
		ITextEditor textEditor = editor as ITextEditor;
		if (textEditor != null)
		{
			// No registration prompt here; a null connection falls back to the provider's first
			// repository connection.
			JallaRel.DbTools.IDataConnection conn = ResolveDataConnection(connection, false);
        
			if (conn != null)
			{
				// The parser comes from the factory. Code completion is wired only when the
				// connection has ConnectionSupport, and the casts assume the concrete completion
				// and support types.
				SqlSyntaxParser parser = _providerFactory.CreateObject("SyntaxParser") as SqlSyntaxParser;
				textEditor.Parser = parser;
				parser.DocumentMoniker = "InplaceSqlEditor";
				if (conn.ConnectionSupport != null)
				{
					(parser.CompletionRepository as CompletionRepository2).CodeCompletionProvider = (conn.ConnectionSupport as DataConnectionSupport).CompletionProvider;
				}
          
				// True means a parser was attached; false leaves the editor as it was.
				return true;
			}
		}
        
		return false;
	}

	//--------------------------------------------------------------------------------
	public virtual void EditDatabaseObject(System.ComponentModel.IComponent component)
	{
		// Only IDbCommand components are handled. CommandText must be non-empty, and resolving the
		// connection may ask to register it. TableDirect commands are looked up among tables and
		// views, stored procedures among procedures and functions, and Text commands open nothing.
		ISite site = component.Site;
    
		IDbCommand command = component as IDbCommand;
		if (command == null)
		{
			return;
		}
		if (MiscUtils.IsEmpty(command.CommandText))
		{
			ServiceManager.Messages.ShowWarning(null, ResourceStrings2.CommandTextNeeded());
			return;
		}
		JallaRel.DbTools.IDataConnection conn = ResolveDataConnection(command.Connection, true);
		if (conn == null)
		{
                
			ServiceManager.Messages.ShowWarning(null, ResourceStrings2.ConnectionNeeded());
			return;
		}
			
		if (site != null)
		{
			if (command.CommandType != CommandType.Text)
			{
				JallaRel.DbTools.DbObjects.DbObject dbObject;
					
				if (command.CommandType == CommandType.TableDirect)
				{
					dbObject = (JallaRel.DbTools.DbObjects.DbObject)((DataConnectionSupport)conn.ConnectionSupport).DescribeDatabaseObject(command.CommandText, false, "Table", "View");
           
					if (dbObject == null)
					{
						// warning
						ServiceManager.Messages.ShowWarning(null, ResourceStrings2.TableOrViewNotFound(), command.CommandText);
						return;
					}
				}
				else
				{
					dbObject = (JallaRel.DbTools.DbObjects.DbObject)((DataConnectionSupport)conn.ConnectionSupport).DescribeDatabaseObject(command.CommandText, false, "Procedure", "Function");
           
					if (dbObject == null)
					{
						// warning
						ServiceManager.Messages.ShowWarning(null, ResourceStrings2.ProcedureOrFunctionNotFound(), command.CommandText);
						return;
					}                    
				}
         
				DocumentHelper.OpenDbObjectDocument(null, dbObject);
			}
		}
	}
	//--------------------------------------------------------------------------------
	public void EditSql(System.ComponentModel.IComponent component, bool asQuery)
	{
		// Unsited components are ignored. A sited one needs a resolvable connection (the user may
		// be asked to register it), and an existing document for the same component is reused
		// instead of opening a second.
		ISite site = component.Site;
		if (site != null)
		{
			Type componentType = component.GetType();
			JallaRel.DbTools.IDataConnection conn = ResolveDataConnection(GetConnectionFromComponent(component), true);
			if (conn == null)
			{
          
				ServiceManager.Messages.ShowWarning(null, ResourceStrings2.ConnectionNeeded());
				return;
			}
			foreach (DictionaryEntry entry in _compEditorDocuments)
			{
				if ((entry.Value == component) && (entry.Key is SqlDocument))
				{
					((SqlDocument)entry.Key).Window.Activate();
					return;
				}
			}
      
			// The host is registered with the form designer service so its closing reaches
			// FormDesignerHost_DesignerClosing.
			IDesignerHost fd = (IDesignerHost)site.GetService(typeof(IDesignerHost));

			// intercept form designer close
			ServiceManager.FormDesigner.RegisterFormDesigner(fd);


			SqlDocument doc = null;
			bool editAsQueryInDesignMode = false;
			string refSql;
			IDbCommand cmd = (component as IDbCommand);
			if (cmd != null)
			{
				// Empty CommandText gives empty SQL whatever the CommandType.
				if (cmd.CommandText == "")
				{
					refSql = "";
				}
				else if (cmd.CommandType == CommandType.Text)
				{
					refSql = cmd.CommandText;
				}
				else if  (cmd.CommandType == CommandType.TableDirect)
				{
					refSql = "SELECT * FROM " + cmd.CommandText;
				}
				else
				{
					refSql = this.CreateProcCall(cmd);
				}
				// The design view is used only when asQuery is set and the command is not a stored
				// procedure; ScriptText components always open in text mode.
				editAsQueryInDesignMode = asQuery && 
					(cmd.CommandType != CommandType.StoredProcedure);
			}
			else
			{
				PropertyInfo pi = componentType.GetProperty("ScriptText");
				if (pi == null)
				{
            
					ServiceManager.Messages.ShowWarning(null, ResourceStrings2.ObjectDoesNotHaveScript());
					return;

				}

				refSql = (string)pi.GetValue(component, null);
			}

			if (editAsQueryInDesignMode)
			{
				doc = (SqlDocument)ServiceManager.Documents.CreateDocument( 
					DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Design),
					_providerFactory.Guid, ConfigRes.Design, true, null, null);
			}
			else
			{
				doc = (SqlDocument)ServiceManager.Documents.CreateDocument( 
					DocumentHelper.BuildDocumentName(string.Empty, ConfigRes.Text),
					_providerFactory.Guid , ConfigRes.Text, true, null, null);
			}
      

			// The document shares the resolved connection's support object, so execution and
			// completion use that repository connection.
			doc.ConnectionSupport = conn.ConnectionSupport;
			doc.Sql = refSql;
				
			doc.Virtual = true;
				
			// also copy command parameters into the document
			if (cmd != null && cmd.Parameters.Count > 0)
			{
				MoveDataParameters(cmd, doc.SqlExecutor.Parameters);
			}
				
			// The name, for example "MainForm.command1", is kept current by the rename branch of
			// FormDesignerHost_ComponentChanged.
			doc.Name = this.GetDesignerReference(component);
				
			// This pairing is what all the event handlers look up; without it, saves would not
			// reach the component and deletions would not close the document.
			_compEditorDocuments.Add(new DictionaryEntry(doc, component));

			ServiceManager.Windows.CreateDocumentWindow(doc);
		}
	}

	//--------------------------------------------------------------------------------
	public virtual void SynchronizeWithExplorer(System.ComponentModel.IComponent component)
	{
		// Accepts a connection component directly or any component with a Connection property;
		// resolving may ask the user to register it.
		IDbConnection conn = component as IDbConnection;
		if (conn == null)
		{
			conn = GetConnectionFromComponent(component);
		}
		JallaRel.DbTools.IDataConnection dc = ResolveDataConnection(conn, true);
		JallaRel.DbTools.IToolWindow win = (JallaRel.DbTools.IToolWindow)ServiceManager.Explorer.Window;

		// Activation, node selection, opening and expansion share one try block, so any failure,
		// such as Open being refused, is shown as an error over the explorer window.
		try
		{
			if (dc != null)
			{
				win.Activate();
					
				ServiceManager.Explorer.HierarchyWindow.SelectNode((INode)dc, true);
				dc.Open();
				ServiceManager.Explorer.HierarchyWindow.ExpandNode((INode)dc);
			}
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(win.HostedControl, ex);
		}
	}

    #endregion

    #region Abstract methods

	/// <summary>
	/// Returns the SQL text that represents calling the stored procedure named by the command; it
	/// is used wherever a StoredProcedure command is shown as SQL.
	/// </summary>
	public abstract string CreateProcCall(IDbCommand command);
	/// <summary>
	/// Must return a parameter of the provider's own type that exposes a DbType-style enum
	/// property, as MoveDataParameters requires.
	/// </summary>
	protected abstract System.Data.IDbDataParameter CreateParameter();

	#endregion
}
