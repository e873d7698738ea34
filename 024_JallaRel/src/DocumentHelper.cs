/*
 * Opens, finds and names editor documents for database objects and SQL text through the shared
 * document and window services. Object documents are keyed by monikers of the form
 * type:name(connection), which DescribeDbObject builds and SplitMoniker takes apart. The
 * comparison methods compare those monikers with case, and compare plain file monikers without
 * case. A data document's name is the Data label plus the object's name or a title.
 * BuildDocumentName turns that name into the moniker that FindObjectDocument searches for, so
 * OpenSqlDocumentCore reuses an open data view that matches both connection and moniker. A static
 * field marks the object being opened, so a nested call for that same object returns null.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs.Common;
using System;
using System.Data;

internal class DocumentHelper
{
	/// <summary>
	/// Case is ignored only when both names are plain: "a.sql" equals "A.SQL", but "Table:X(c)" and
	/// "table:x(c)" differ because both end with ")".
	/// </summary>
	public static bool NamesEqual(string first, string second)
	{
		return string.Compare(first, second, DocumentHelper.IsPlainMoniker(first) && DocumentHelper.IsPlainMoniker(second)) == 0;
	}

	/// <summary>
	/// Picks a base name and extension from viewKind. Data views use .sql and strip the Data label
	/// prefix from a given name, design views use .qry, and any other kind uses .sql. An empty name
	/// falls back to the glossary's Sql label, or to its Query label for design views.
	/// </summary>
	public static string BuildDocumentName(string name, string viewKind)
	{
		int attempt = 1;
		bool addSuffix = true;
		string baseName = null;
		string extension = null;
		string documentName = null;
		if (viewKind == ConfigRes.Data)
		{
			// A named data view keeps its name as it stands: addSuffix is false, so no suffix is added
			// and no open-document check is made.
			if (!MiscUtils.IsEmpty(name))
			{
				baseName = name;
				string dataPrefix = GlossaryRes.Data + " : ";
				if (baseName.Length > dataPrefix.Length && baseName.Substring(0, dataPrefix.Length) == dataPrefix)
				{
					baseName = baseName.Remove(0, dataPrefix.Length);
				}
				// TrimStart with an empty array removes leading white space left after the prefix
				// is stripped and the name validated.
				baseName = FileUtils.ValidateDocumentName(baseName).TrimStart(new char[0]);
				addSuffix = false;
			}
			else
			{
				baseName = GlossaryRes.Sql;
			}
			extension = ".sql";
		}
		else if (viewKind == ConfigRes.Design)
		{
			baseName = ((!MiscUtils.IsEmpty(name)) ? FileUtils.ValidateDocumentName(name) : GlossaryRes.Query);
			extension = ".qry";
		}
		else
		{
			baseName = ((!MiscUtils.IsEmpty(name)) ? FileUtils.ValidateDocumentName(name) : GlossaryRes.Sql);
			extension = ".sql";
		}
		// Unnamed or non-data documents always get the "<name>" suffix, and the loop stops at the
		// first name FindDocument does not return. Since the suffix does not depend on attempt, the
		// loop ends only if that single name is free.
		for (; ; )
		{
			string suffix = string.Empty;
			if (addSuffix || attempt > 1)
			{
				suffix = "<name>";
			}
			documentName = string.Format("{0}{1}{2}", baseName, suffix, extension);
			if (ServiceManager.Documents.FindDocument(documentName) == null || !addSuffix)
			{
				break;
			}
			attempt++;
		}
		return documentName;
	}

	/// <summary>
	/// Counts up from 1 until prefix+number+extension is neither the FileName of an open document
	/// nor a file the project finds by that moniker; for prefix "Query" and ".sql", an open
	/// "Query1.sql" gives "Query2.sql". After each hit the scan of open documents restarts from the
	/// start, so the order of the documents does not matter.
	/// </summary>
	public static string MakeUniqueFileName(IProject project, string prefix, string extension)
	{
		int number = 1;
		string moniker;
		bool nameInUse;
		do
		{
			nameInUse = false;
			moniker = prefix + number.ToString() + extension;
			foreach (IDocument document in ServiceManager.Documents)
			{
				if (document.FileName != "" && document.FileName == moniker)
				{
					nameInUse = true;
					number++;
					break;
				}
			}
		}
		while (nameInUse);
		// The project check starts from the number the document scan settled on; a null project
		// skips it.
		if (project != null)
		{
			INode node = null;
			do
			{
				// node is null on the first pass, so the number from the document scan is tried as
				// is before it is increased.
				if (node != null)
				{
					number++;
					moniker = prefix + number.ToString() + extension;
				}
				node = project.GetFileByMoniker(moniker, true);
			}
			while (node != null);
		}
		return moniker;
	}

	/// <summary>
	/// A moniker is plain when it is null or does not end with ")"; a non-empty moniker from
	/// DescribeDbObject ends with the connection name in brackets and so is never plain.
	/// </summary>
	public static bool IsPlainMoniker(string moniker)
	{
		return moniker == null || !moniker.EndsWith(")");
	}

	/// <summary>
	/// A plain, non-null moniker is valid as it stands; an object moniker needs all three parts
	/// from SplitMoniker to be non-empty. Any exception from parsing, including the one a null
	/// moniker causes, is traced and yields false.
	/// </summary>
	public static bool IsValidMoniker(string moniker, char quote)
	{
		try
		{
			string[] parts = DocumentHelper.SplitMoniker(moniker, quote);
			if (parts == null)
			{
				return moniker != null;
			}
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] == null || parts[i] == string.Empty)
				{
					return false;
				}
			}
		}
		catch (Exception ex)
		{
			ServiceManager.TraceException(null, ex);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Creates a text-view document and creates a window only when the document has none, then
	/// activates it; a null document from the service is returned with no window work.
	/// </summary>
	public static IDocument CreateTextDocument(string moniker, Guid factoryGuid, bool option, IHierarchy hierarchy, INode node)
	{
		IDocument document = ServiceManager.Documents.CreateDocument(moniker, factoryGuid, ConfigRes.Text, false, hierarchy, node);
		if (document != null)
		{
			IWindow window = document.Window;
			if (window == null)
			{
				window = ServiceManager.Windows.CreateDocumentWindow(document);
			}
			if (window != null)
			{
				window.Activate();
			}
		}
		return document;
	}

	/// <summary>
	/// Opens the data view of dbObject with its plain SELECT, row offset 0 and refresh on, so an
	/// unmodified document is re-queried.
	/// </summary>
	public static ISqlDocument OpenSqlDocument(IDbObject dbObject, INode node)
	{
		return DocumentHelper.OpenSqlDocumentAt(dbObject, node, "", 0, true);
	}

	public static ISqlDocument OpenSqlDocumentAt(IDbObject dbObject, INode node, string text, int rowOffset, bool refresh)
	{
		return DocumentHelper.OpenSqlDocumentCore(dbObject, node, null, text, rowOffset, refresh);
	}

	/// <summary>
	/// Passes silent as false, so errors are shown to the user, and the error message is discarded.
	/// </summary>
	private static ISqlDocument OpenSqlDocumentCore(IDbObject dbObject, INode node, string title, string text, int rowOffset, bool refresh)
	{
		string errorMessage = string.Empty;
		return DocumentHelper.OpenSqlDocumentCore(dbObject, node, title, text, rowOffset, refresh, ref errorMessage, false);
	}

	/// <summary>
	/// Returns null at once when called again for the object already being opened. It also returns
	/// null, with errorMessage set, when a DbException or InvalidConstraintException occurs; other
	/// exceptions propagate. openingObject is cleared in finally, so the guard holds only while the
	/// outer call runs.
	/// </summary>
	public static ISqlDocument OpenSqlDocumentCore(IDbObject dbObject, INode node, string title, string text, int rowOffset, bool refresh, ref string errorMessage, bool silent)
	{
		ISqlDocument sqlDocument = null;
		if (dbObject == DocumentHelper.openingObject && dbObject != null)
		{
			return null;
		}
		DocumentHelper.openingObject = dbObject;
		try
		{
			sqlDocument = (ISqlDocument)DocumentHelper.FindObjectDocument(dbObject, title);
			string dataTitle = GlossaryRes.Data + " : " + ((title != null) ? title : dbObject.FullName);
			string documentName = FileUtils.ValidateDocumentName(dataTitle);
			// A found document is still treated as new when a title is given and the document's
			// Name differs from that title's validated name.
			bool isNewDocument = sqlDocument == null || (title != null && ((IDocument)sqlDocument).Name != documentName);
			if (isNewDocument)
			{
				IHierarchy parent = null;
				INode parentNode = null;
				if (ServiceManager.ProjectManager.CurrentProject != null)
				{
					parent = ServiceManager.ProjectManager.CurrentProject;
				}
				else if (node != null)
				{
					parent = node.ParentHierarchy;
					parentNode = node;
				}
				// The moniker comes from BuildDocumentName, which strips the Data label prefix
				// again, while Name keeps that prefix. FindObjectDocument builds the same moniker,
				// so this document is found by the next call for the same connection.
				sqlDocument = (ISqlDocument)ServiceManager.Documents.CreateDocument(DocumentHelper.BuildDocumentName(dataTitle, ConfigRes.Data), dbObject.ConnectionSupport.Factory.Guid, ConfigRes.Data, true, parent, parentNode);
				((IDocument)sqlDocument).Name = documentName;
				((IConnectable)sqlDocument).ConnectionSupport = dbObject.ConnectionSupport;
			}
			string query;
			if (title == null)
			{
				// Without a title, text is appended after the object's name, so "WHERE ID > 5"
				// gives SELECT * FROM <FullName> WHERE ID > 5; with a title, text is the whole
				// query.
				query = "SELECT * FROM " + dbObject.FullName + " " + text;
			}
			else
			{
				query = text;
			}
			IDataView dataView = (IDataView)((IDocument)sqlDocument).Views[ConfigRes.Data].Control;
			IAsyncSqlOperation sqlExecutor = dataView.SqlExecutor;
			// Re-executes when the document is new, when an unmodified document is refreshed, when
			// the SQL has changed, or in paged mode when rowOffset lies outside the loaded page.
			// With PageOffset 0 and PageLength 100, rowOffset 150 reloads and rowOffset 99 does
			// not.
			if (isNewDocument || (!((IDocument)sqlDocument).Modified && refresh) || sqlDocument.Sql != query || (dataView.PaginalMode && (rowOffset < sqlExecutor.PageOffset || rowOffset >= sqlExecutor.PageOffset + dataView.PageLength)))
			{
				sqlDocument.Sql = query;
				sqlExecutor.Sql = sqlDocument.Sql;
				sqlExecutor.IsFragmentaryExecute = false;
				if (dataView.PaginalMode)
				{
					sqlExecutor.PageLength = dataView.PageLength;
					// Offsets below one page length load from row 0; otherwise the page starts at
					// rowOffset itself, so 150 with page length 100 gives offset 150, not 100.
					sqlExecutor.PageOffset = ((rowOffset >= dataView.PageLength) ? rowOffset : 0);
				}
				else
				{
					sqlExecutor.PageLength = 0;
					sqlExecutor.PageOffset = 0;
				}
				sqlExecutor.TextMode = false;
				// The executor's moniker stays empty while Invoke runs and is set to the
				// document's moniker afterwards, even when Invoke throws.
				sqlExecutor.Moniker = "";
				try
				{
					sqlExecutor.Invoke();
				}
				finally
				{
					sqlExecutor.Moniker = ((IDocument)sqlDocument).Moniker;
				}
			}
			if (isNewDocument)
			{
				ServiceManager.Windows.CreateDocumentWindow((IDocument)sqlDocument);
			}
			else
			{
				((IDocument)sqlDocument).Window.Activate();
			}
		}
		catch (Exception ex)
		{
			// Only database and constraint errors become a null result; an
			// InvalidConstraintException is wrapped so that it is reported as a DbToolsException.
			if (ex is System.Data.Common.DbException || ex is InvalidConstraintException)
			{
				if (ex is InvalidConstraintException)
				{
					ex = new DbToolsException(ex.Message, ex);
				}
				if (!silent)
				{
					ServiceManager.HandleException(null, ex);
				}
				sqlDocument = null;
				errorMessage = ex.Message;
			}
			else
			{
				throw;
			}
		}
		finally
		{
			DocumentHelper.openingObject = null;
		}
		return sqlDocument;
	}

	/// <summary>
	/// Unlike NamesEqual, only first decides case: when first is plain the comparison ignores case,
	/// even if second ends with ")".
	/// </summary>
	public static bool MonikerEquals(string first, string second)
	{
		return string.Compare(second, first, DocumentHelper.IsPlainMoniker(first)) == 0;
	}

	/// <summary>
	/// Splits "type:name(connection)" into three parts, so "Table:S.EMP(Conn)" gives "Table",
	/// "S.EMP" and "Conn". A plain moniker gives null. A missing colon or bracket, or a null
	/// moniker, makes a call throw, and that is rethrown as ArgumentException.
	/// </summary>
	public static string[] SplitMoniker(string moniker, char quote)
	{
		string[] result;
		try
		{
			moniker = moniker.Trim();
			if (!moniker.EndsWith(")"))
			{
				result = null;
			}
			else
			{
				int colonIndex = moniker.IndexOf(':');
				string objectType = moniker.Substring(0, colonIndex);
				int nameStart;
				int position = nameStart = colonIndex + 1;
				bool inQuotes = false;
				// Quote characters toggle inQuotes, so a "(" inside a quoted name does not split
				// the moniker.
				while (position < moniker.Length)
				{
					if (moniker[position] == quote)
					{
						inQuotes = !inQuotes;
					}
					if (moniker[position] == '(' && !inQuotes)
					{
						break;
					}
					position++;
				}
				// The name part is trimmed, while the connection part between the opening bracket
				// and the final ")" is kept as it stands.
				result = new string[]
				{
					objectType,
					moniker.Substring(nameStart, position - nameStart).Trim(),
					moniker.Substring(position + 1, moniker.Length - position - 2)
				};
			}
		}
		catch
		{
			throw new ArgumentException("Invalid moniker format");
		}
		return result;
	}

	/// <summary>
	/// Scans open documents for one with the same connection support object as dbObject and with a
	/// moniker equal to the name BuildDocumentName gives for the Data label plus title or full
	/// name. The string comparison is exact and case-sensitive.
	/// </summary>
	public static IDocument FindObjectDocument(IDbObject dbObject, string title)
	{
		string documentName = GlossaryRes.Data + " : " + ((title != null) ? title : dbObject.FullName);
		documentName = DocumentHelper.BuildDocumentName(documentName, ConfigRes.Data);
		foreach (IDocument document in ServiceManager.Documents)
		{
			if (document is IConnectable && ((IConnectable)document).ConnectionSupport == dbObject.ConnectionSupport && document.Moniker == documentName)
			{
				return document;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds the object moniker "type:fullName(connectionName)" that SplitMoniker parses; a null
	/// object gives an empty string.
	/// </summary>
	public static string DescribeDbObject(IDbObject dbObject)
	{
		if (dbObject == null)
		{
			return string.Empty;
		}
		return string.Format("{0}:{1}({2})", dbObject.ObjectType, dbObject.FullName, dbObject.ConnectionSupport.DataConnection.Name);
	}

	/// <summary>
	/// Looks first at the active tool window's hosted control, then at the active document window:
	/// its hosted control if it is a tool window, otherwise its document. Returns null when none of
	/// these implements IConnectable.
	/// </summary>
	public static IConnectable GetActiveConnectable()
	{
		IConnectable connectable = null;
		IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
		if (toolWindow != null)
		{
			connectable = (toolWindow.HostedControl as IConnectable);
		}
		if (connectable == null)
		{
			IWindow activeDocumentWindow = ServiceManager.Windows.ActiveDocumentWindow;
			if (activeDocumentWindow != null)
			{
				toolWindow = (activeDocumentWindow as IToolWindow);
				if (toolWindow != null)
				{
					connectable = (toolWindow.HostedControl as IConnectable);
				}
				else
				{
					connectable = ((activeDocumentWindow as IDocumentWindow).Document as IConnectable);
				}
			}
		}
		return connectable;
	}

	/// <summary>
	/// An open document with the same moniker is activated and returned without validation.
	/// Otherwise the wait indicator runs while the object is validated through its node, or through
	/// itself when node is null. The document is then created under the current project or, when no
	/// project is open, under the connection's hierarchy and node.
	/// </summary>
	internal static IDocument OpenDbObjectDocument(IDbObjectNode node, IDbObject dbObject)
	{
		string moniker = DocumentHelper.DescribeDbObject(dbObject);
		IDocumentService documents = ServiceManager.Documents;
		IDocument document = documents.FindDocument(moniker);
		if (document != null)
		{
			document.Window.Activate();
			return document;
		}
		ServiceManager.Wait.Start();
		IDbObjectDocument dbObjectDocument;
		try
		{
			if (node != null)
			{
				node.CheckObjectValid();
			}
			else
			{
				dbObject.CheckObjectValid();
			}
			IHierarchy parent = null;
			INode parentNode = null;
			if (ServiceManager.ProjectManager.CurrentProject != null)
			{
				parent = ServiceManager.ProjectManager.CurrentProject;
			}
			else
			{
				parent = dbObject.ConnectionSupport.Hierarchy;
				parentNode = node;
			}
			dbObjectDocument = (IDbObjectDocument)documents.CreateDocument(moniker, dbObject.ConnectionSupport.Factory.Guid, "", true, parent, parentNode);
			// A document without a window is initialised and given one. A document that already
			// has a window is initialised again only when its moniker differs from the one built
			// here, compared with case because object monikers end with ")".
			if (((IDocument)dbObjectDocument).Window == null)
			{
				dbObjectDocument.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);
				ServiceManager.Windows.CreateDocumentWindow((IDocument)dbObjectDocument);
			}
			else if (!DocumentHelper.NamesEqual(((IDocument)dbObjectDocument).Moniker, moniker))
			{
				dbObjectDocument.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);
			}
			((IDocument)dbObjectDocument).Window.Activate();
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
		return (IDocument)dbObjectDocument;
	}

	public DocumentHelper()
	{
	}

	/// <summary>
	/// Object currently being opened by OpenSqlDocumentCore; one value is shared by all callers,
	/// and it is null when no open is in progress.
	/// </summary>
	private static IDbObject openingObject;
}
