/*
 * Helpers that name, find and open the IDE's documents for database objects and SQL text, and
 * parse the object monikers those documents carry. OpenSqlDocument looks for an existing data
 * document through FindDataDocument. If there is none, it creates one under a name from
 * CreateUniqueDocumentName, then runs a SELECT through the data view's executor.
 * OpenObjectDocument does the same for object documents keyed by FormatObjectMoniker, whose
 * "type:name(connection)" form SplitMoniker and IsValidMoniker read back. The static prevSource
 * field is shared by every caller and turns a nested OpenSqlDocument call for the same object into
 * a null result.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

using JallaRel.DbTools;

internal class DocumentHelper {
	/// <summary>
	/// Passes IsCaseSensitive of both names as String.Compare's ignoreCase flag. Case is therefore
	/// ignored only when neither name ends with ")"; if either does, as in "Table:T(Conn)", the
	/// comparison is exact.
	/// </summary>
	public static bool AreNamesEqual(string c1, string c2) {
    return (String.Compare(c1,c2,IsCaseSensitive(c1) && IsCaseSensitive(c2))==0);
	}

	/// <summary>
	/// Builds a name plus extension for a new document: .sql for data and plain text editors, .qry
	/// for the query builder. Counted names get a number and are tried against the open documents
	/// until one is free. A data document with a given name is never counted, so it comes back with
	/// no number and no such check.
	/// </summary>
	public static string CreateUniqueDocumentName( string sqlDataName, string editorType ) {
		int i=1;
		bool countNames = true;
		string name=null;
		string ext=null;
		string nameFormat=null;
		string result=null;
		string preName;
		if ( editorType == ConfigRes.Data ) {
			#region SQL
			if ( ! MiscUtils.IsEmpty( sqlDataName ) ) {
				name = sqlDataName;
				preName = GlossaryRes.Data + " : ";
				// Strips a leading "<Data> : " prefix such as the one OpenSqlDocument builds; the
				// length test leaves a name equal to the bare prefix unchanged.
				if ( name.Length > preName.Length && name.Substring( 0, preName.Length ) == preName ) {
					name = name.Remove( 0, preName.Length );
				}

				name = FileUtils.ValidateDocumentName( name ).TrimStart();
        
				// With counting off the loop below returns this name on its first pass, so the
				// same input always gives the same name, which FindDataDocument compares open
				// documents against.
				countNames = false;
			} else {
				name = GlossaryRes.Sql;
			}
			ext = ".sql";
			#endregion
		} else if ( editorType == ConfigRes.Design ) {
			#region BUILDER BASED QUERY
			if ( MiscUtils.IsEmpty( sqlDataName ) ) {
				name = GlossaryRes.Query;
			} else {
				name = FileUtils.ValidateDocumentName( sqlDataName );
			}
			ext = ".qry";
			#endregion
		} else {
			#region TEXT FILE
			if ( MiscUtils.IsEmpty( sqlDataName ) ) {
				name = GlossaryRes.Sql;
			} else {
				name = FileUtils.ValidateDocumentName( sqlDataName );
			}
			ext = ".sql";
			#endregion
		}

		// A trailing digit gets the counter in parentheses so the two numbers stay apart: "Table2"
		// gives "Table2 (1).sql", while "Query" gives "Query1.qry".
		char lastChar = name[name.Length - 1];
		if (lastChar>='0' && lastChar<= '9') {
			nameFormat = " ({0})";
		} else {
			nameFormat = "{0}";
		}

		while ( true ) {
			string suffix = String.Empty;
			// The counter is left out only for an uncounted name; a counted name always carries
			// one, starting at 1.
			if ( countNames || i > 1 ) {
				suffix = String.Format( nameFormat, i );
			}
			result = String.Format( "{0}{1}{2}", name, suffix, ext );
			// Stops at the first name no open document has, so with "Query1.qry" open the result
			// is "Query2.qry"; an uncounted name stops at once whatever is found.
			if ( ServiceManager.Documents.FindDocument( result ) == null || ( ! countNames ) ) {
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Returns sqlDataName plus the lowest counter from 1 not used as a file name by any open
	/// document, then, when a project is given, keeps counting until the project has no file with
	/// that moniker. For "Query" and ".sql" with Query1.sql open, the result is Query2.sql.
	/// </summary>
	public static string GetUniqueFileName( IProject project, string sqlDataName, string ext ) {
		int i = 1;
		string name = null;
		bool exists;
		do {
			exists = false;
			name = sqlDataName + i.ToString() + ext;
			foreach ( IDocument doc in ServiceManager.Documents ) {
				if ( (doc.FileName != "" ) && ( doc.FileName == name) ) {
					exists = true;
					i++;
					break;
				}
			}
		} while ( exists );

		if ( project != null ) {
			INode node = null;
			// node is null on the first pass, so the name found above is tested as is before any
			// further increment.
			do {
				if ( node != null ) {
					i++;
					name = sqlDataName + i.ToString() + ext;
				}
				node = project.GetFileByMoniker( name, true );
			} while ( node != null );
		}

		return name;

	}

  /// <summary>
  /// A string ending in ")", such as a moniker from FormatObjectMoniker, yields false; any other
  /// string, null included, yields true.
  /// </summary>
  public static bool IsCaseSensitive(string c1) {
    if (( c1!=null) && ( c1.EndsWith(")") )) {
      return false;
    } else {
      return true;
    }
  }

	/// <summary>
	/// A moniker without a trailing ")" counts as valid; one with it must split into three
	/// non-empty parts. SplitMoniker's ArgumentException, thrown also for null, is traced and
	/// turned into false.
	/// </summary>
	public static bool IsValidMoniker( string moniker, char quoteChar ) {
		try {
			string [] ret = SplitMoniker( moniker, quoteChar );
			if ( ret == null ) {
				return ( moniker != null );
			} else {
				foreach ( string dataElem in ret ) {
					if ( ( dataElem == null ) || ( dataElem == string.Empty ) ) {
						return false;
					}
				}
			}
		} catch (Exception ex) {
			ServiceManager.TraceException(null,ex);
			return false;
		}
		return true;
	}

	//opens a local document with the supplied content
	public static IDocument OpenDocument( string name, Guid factoryId, bool isProject, IHierarchy host, INode parentNode ) {
		IDocument doc = null;
		// A file whose extension the project manager supports is opened as a project, and null is
		// returned since no document is created.
		if (isProject && ServiceManager.ProjectManager.IsProjectTypeSupported(Path.GetExtension(name))) {
			ServiceManager.ProjectManager.OpenProject(name);
		} else {
			doc = ServiceManager.Documents.CreateDocument( name , factoryId, ConfigRes.Text, false, host, parentNode);

			// Create DocumentWindow
			if ( doc != null ) {
				IWindow docWin = doc.Window;
				// Reuses the document's window when it has one, otherwise creates it, and brings
				// it to the front either way.
				if ( docWin == null ) {
					docWin = ServiceManager.Windows.CreateDocumentWindow( doc );
				}

				// Active window
				if ( docWin != null ) {
					docWin.Activate();
				}
			}      
		}
		return doc;
	}

  /// <summary>
  /// Shows the whole object: no extra SQL, offset 0, and forceOpen set so an unmodified document
  /// re-runs its query.
  /// </summary>
  public static ISqlDocument OpenSqlDocument(IDbObject dbObject, INode parentNode) {      
    return OpenSqlDocument(dbObject, parentNode, "", 0, true);
  }

	public static ISqlDocument OpenSqlDocument(IDbObject dbObject, INode parentNode, string sqlSentence, int offset, bool forceOpen ) {      
		return OpenSqlDocument(dbObject, parentNode, null, sqlSentence, offset, forceOpen );
	}

  /// <summary>
  /// Uses the object's own name for the document and discards the error message, reporting database
  /// errors as a top-level call would.
  /// </summary>
  private static ISqlDocument OpenSqlDocument(IDbObject dbObject, INode parentNode, string containerNode, string sqlSentence, int offset, bool forceOpen ) {      
		string foo=string.Empty;
		return OpenSqlDocument(dbObject, parentNode, containerNode, sqlSentence, offset, forceOpen, ref foo, false);
	}

  /// <summary>
  /// Finds or creates the data document for dbObject, or for containerNode when set, runs its query
  /// when needed and shows its window. Database and constraint errors return null with their text
  /// in errorMessage and are shown to the user unless isRecursion is set; other exceptions
  /// propagate.
  /// </summary>
  public static ISqlDocument OpenSqlDocument(IDbObject dbObject, INode parentNode, string containerNode, string sqlSentence, int offset, bool forceOpen, ref string errorMessage, bool isRecursion) {      
		ISqlDocument doc = null;
		
		// A nested call for the object already being opened returns null instead of repeating the
		// work; the finally block below clears the guard.
		if (dbObject==prevSource && dbObject!=null) {
			return null;
		}

		prevSource = dbObject;
		try {
			doc = (ISqlDocument) FindDataDocument(dbObject,containerNode);
			string moniker= GlossaryRes.Data+" : " + ((containerNode!=null)?containerNode:dbObject.FullName);
			string nfile = FileUtils.ValidateDocumentName( moniker );

			// An existing document is reused unless a container is named and the document's name
			// differs from the one derived for it.
			bool needsInit = ((doc == null) || ((containerNode!=null) && (doc.Name != nfile) ));
			if (needsInit) {
				IHierarchy h= null;
				INode nod= null;
				// The new document goes under the current project when there is one, else under
				// parentNode's hierarchy and node; with neither it has no host.
				if ( ServiceManager.ProjectManager.CurrentProject != null ) {
					h = ServiceManager.ProjectManager.CurrentProject;
				} else if (parentNode!=null) {
					h=parentNode.ParentHierarchy;
					nod = parentNode;
				}
				doc = (ISqlDocument) ServiceManager.Documents.CreateDocument( CreateUniqueDocumentName( moniker , ConfigRes.Data ),
					dbObject.ConnectionSupport.Factory.Guid, ConfigRes.Data, true, h, nod );
				doc.Name = nfile;
				doc.ConnectionSupport = dbObject.ConnectionSupport;
			}

			// Without a container the query reads the whole object with sqlSentence appended as a
			// trailing clause; with a container sqlSentence is the entire query.
			string szSql = ( containerNode == null )
				? "SELECT * FROM " + dbObject.FullName + " " + sqlSentence
				: sqlSentence;

			IDataView dataView = (IDataView) doc.Views[ConfigRes.Data].Control;
			IAsyncSqlOperation sqlConstructor = dataView.SqlExecutor;
			// Re-runs for a new document, for an unmodified one when forceOpen is set, for changed
			// SQL, or in paged mode for an offset outside the loaded page. With PageOffset 100 and
			// PageLength 50, offsets 100 to 149 keep the page and 160 reloads.
			if (needsInit || (!doc.Modified && forceOpen !=false) || (doc.Sql != szSql) || (dataView.PaginalMode && ((offset < sqlConstructor.PageOffset) || (offset >= sqlConstructor.PageOffset + dataView.PageLength)))) {
				doc.Sql = szSql;
				sqlConstructor.Sql =  doc.Sql;
				sqlConstructor.IsFragmentaryExecute = false;
				if (dataView.PaginalMode) {
					sqlConstructor.PageLength = dataView.PageLength;
					// Offsets inside the first page load from 0: with PageLength 50, offset 30
					// gives 0 and offset 160 gives 160.
					sqlConstructor.PageOffset = (offset >= dataView.PageLength) ? offset: 0;
				} else {
					sqlConstructor.PageLength = 0;
					sqlConstructor.PageOffset = 0;
				}
				sqlConstructor.TextMode = false;
				// The executor's moniker is blank while the query runs and is restored to the
				// document's moniker even if Invoke throws.
				sqlConstructor.Moniker = "";
				try {
					sqlConstructor.Invoke();
				} finally {
					sqlConstructor.Moniker = doc.Moniker;
				}
			}
			if (needsInit) {
				ServiceManager.Windows.CreateDocumentWindow( doc );
			} else {
				doc.Window.Activate();
			}
		} catch (Exception ex) {
			#region Error message
			if ((ex is DbException) || (ex is InvalidConstraintException)) {            
				if (ex is InvalidConstraintException) {
					// The wrapper keeps the constraint exception as its inner exception for the
					// report and the returned message.
					ex = new DbToolsException(ex.Message, ex);
				}
				if (!isRecursion) {
					ServiceManager.HandleException(null, ex);
				}
				doc = null;
				errorMessage = ex.Message;
			} else {
				throw;
			}
			#endregion
		} finally {
			// Cleared on every exit, so only calls nested inside this one are refused.
			prevSource = null;
		}
		return doc;
  }

  /// <summary>
  /// Case is ignored unless input ends with ")"; referenceValue plays no part in that choice.
  /// </summary>
  public static bool NamesMatch(string input, string referenceValue) {
    return (String.Compare(referenceValue , input , IsCaseSensitive(input))==0);
  }

  /// <summary>
  /// Splits a moniker into its object type, object name and connection name.
	/// </summary>
	/// <param name="moniker"></param>
	/// <param name="quoteChar"></param>
	/// <returns>an array of three strings (object type, object name and connection name), or null when the moniker does not end with ")"</returns>
  /// <remarks>throws an ArgumentException when the moniker is not properly formatted.</remarks>
  public static string[] SplitMoniker(string moniker, char quoteChar) {
    int posin;
    string fact;
    int owner;
    bool quoted;
    string[] ret;
    try {
      moniker = moniker.Trim();
      if ( ! moniker.EndsWith(")" )) {
        ret = null;
      } else {
        // For "Table:dbo.Orders(Main)" the type is the text before the first ':', "Table". The
        // scan then starts after it and stops at the first '(' not between a pair of quoteChar, so
        // with quoteChar '"' the name "x(y" in quotes stays whole.
        posin = moniker.IndexOf(':');
        fact = moniker.Substring(0,posin);
        owner = posin = posin+1;
        quoted = false;
        for (;posin<moniker.Length;posin++) {
          if (moniker[posin]==quoteChar) {
            quoted=!quoted;
          }
          if ((moniker[posin]=='(') && (!quoted)) {
            break;
          }
        }            
        ret = new string[3];
        ret[0] = fact;
        ret[1] = moniker.Substring(owner,posin-owner).Trim();
        // The connection runs from after '(' to just before the final ")", giving "Main"; only the
        // name part is trimmed. A moniker with no ':' or no unquoted '(' makes a Substring call
        // fail, which the catch turns into the ArgumentException.
        ret[2] = moniker.Substring(posin+1,moniker.Length-posin-2);
      }
    } catch {
      throw new ArgumentException("Invalid moniker format");
    }
    return ret;
  } //SplitMoniker

  /// <summary>
  /// Derives the same name CreateUniqueDocumentName gives a new data document for this object or
  /// container, and returns the first open connectable document with that moniker and the object's
  /// connection support, or null.
  /// </summary>
  public static IDocument FindDataDocument(IDbObject source, string containerNode) {
		string moniker = GlossaryRes.Data+" : " + ((containerNode!=null)?containerNode:source.FullName);
		moniker = CreateUniqueDocumentName( moniker, ConfigRes.Data );
		IDocumentService doc = ServiceManager.Documents;
		foreach (IDocument attached in doc) {
			if (( attached is IConnectable) && (((IConnectable)attached).ConnectionSupport==source.ConnectionSupport) && (attached.Moniker==moniker) ) {
				return attached;
			}
		}
    return null;
  }

	/// <summary>
	/// Writes "ObjectType:FullName(ConnectionName)", the form SplitMoniker parses; a null object
	/// gives an empty string.
	/// </summary>
	public static string FormatObjectMoniker(IDbObject source) {
		if ( source == null ) {
			return string.Empty;
		} else {
			return String.Format( "{0}:{1}({2})", source.ObjectType, source.FullName, source.ConnectionSupport.DataConnection.Name );
		}
	} //FormatObjectMoniker

  /// <summary>
  /// The active window wins when it hosts a connectable control. Otherwise the active document
  /// window's hosted control is used, or for a plain document window its document. Returns null
  /// when none is connectable.
  /// </summary>
  public static IConnectable GetActiveConnectable() {           
    IConnectable activeDoc = null;
    IToolWindow activeContent = ServiceManager.Windows.ActiveWindow as IToolWindow;
    if ( activeContent != null ) {
      activeDoc = ( activeContent.HostedControl as IConnectable);
    }
    if (activeDoc ==null) {
      IWindow win= ServiceManager.Windows.ActiveDocumentWindow;
      if (win!=null) {
        activeContent = win as IToolWindow;
        if (activeContent!=null) {
          activeDoc = ( activeContent.HostedControl as IConnectable);
        } else {
          activeDoc = ( (win as IDocumentWindow).Document as IConnectable) ;
        }
      }
    }
    return activeDoc;
  }
  
	/// <summary>
	/// An open document with the object's moniker is just activated. Otherwise the object is
	/// validated, through its tree node when given, while the wait indicator runs. A document is
	/// then created under the current project or the connection's hierarchy.
	/// </summary>
	internal static IDocument OpenObjectDocument(IDbObjectNode dbObjectNode, IDbObject dbObject) {
    string dataMoniker = FormatObjectMoniker( dbObject );
    IDocumentService dss = ServiceManager.Documents;
    IDocument openDataDoc = dss.FindDocument( dataMoniker ) ;
    if ( openDataDoc != null ) {
			openDataDoc.Window.Activate();
			return openDataDoc;
    }
    ServiceManager.Wait.Start();
    try {
			if ( dbObjectNode != null ) {
				dbObjectNode.CheckObjectValid();
			} else {
				dbObject.CheckObjectValid();
			}

      IHierarchy hierarchy = null;
      INode node = null;
      if ( ServiceManager.ProjectManager.CurrentProject != null ) {
        hierarchy = ServiceManager.ProjectManager.CurrentProject;
      } else {
        hierarchy = dbObject.ConnectionSupport.Hierarchy;
        node = dbObjectNode;
      }
      IDbObjectDocument doc = ( IDbObjectDocument ) ServiceManager.Documents.CreateDocument( dataMoniker ,
                                                                                             dbObject.ConnectionSupport.Factory.Guid, 
                                                                                             "" , true, hierarchy, node );

      // A document without a window is initialised before its window is created. One that has a
      // window is reinitialised only when its moniker doesn't match by AreNamesEqual.
      if ( doc.Window == null ) {
        doc.Initialize( dbObject.ConnectionSupport.Hierarchy , dbObject );
        ServiceManager.Windows.CreateDocumentWindow( doc );
      } else if (!AreNamesEqual(doc.Moniker, dataMoniker)) {
        doc.Initialize( dbObject.ConnectionSupport.Hierarchy , dbObject );
      }
      doc.Window.Activate();
      return doc;
    } finally {
			ServiceManager.Wait.Stop();
    }
  }

  /// <summary>
  /// The object whose SQL document OpenSqlDocument is opening, shared by every caller; null when no
  /// such call is running.
  /// </summary>
  private static IDbObject prevSource;
}
