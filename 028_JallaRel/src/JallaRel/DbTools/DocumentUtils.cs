/*
 * Helpers for document monikers and for opening documents through the shared document and window
 * services. A moniker is either a file name or an object moniker of the form
 * type:name(connection). A trailing ')' tells the two apart, and it decides whether comparisons
 * ignore case. GenerateObjectMoniker builds the object form and SplitMoniker takes it apart.
 * RetrieveData and OpenObjectDocument reuse a matching open document or create one, then show or
 * activate its window.
 */
using System;
using System.Data.Common;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools {
	internal class DocumentUtils {

		public static bool AreMonikersEqual(string m1, string m2) {
			// Ignores case only when both monikers are file-based; if either ends with ')', the
			// comparison is exact.
			return String.Compare(m1, m2, IsDocumentFileBased(m1) && IsDocumentFileBased(m2)) == 0;
		}

		//---------------------------------------------------------------------
		public static string GenerateSqlMoniker(
			string documentName, string view) {

			bool repeat = false;
			bool firstTry = true;
			string result;

			do {
				repeat = false;

				// For the Data view, the data prefix plus ' : ' is stripped only when the name is
				// longer than it. The rest goes through the document name validator, TrimStart
				// with an empty array removes leading white space, and '.sql' is appended. An
				// empty name falls back to the SQL glossary text.
				if (view == ConfigRes.Data) {

					// Create moniker for an SQL document.
					if (!MiscUtils.IsEmpty(documentName)) {

						result = documentName;

						//odstraneni "Data : " z nazvu
						string prefix = GlossaryRes.Data + " : ";
						if (result.Length > prefix.Length && 
							result.Substring(0, prefix.Length) == prefix) {
							result = result.Remove(0, prefix.Length);
						}

						result = FileUtils.ValidateDocumentName(result).TrimStart(new char[] { });

						firstTry = false;
					}
					else {
						result = GlossaryRes.Sql; // SQL i.e 'SQL1'
					}
					result = String.Format("{0}{1}", result, ".sql");
				}
				else if (view == ConfigRes.Design)  {
					// Create moniker for the DbDesign documents.
					result = "<name>.qry";
				}
				else {
					// Create moniker for an associated DB Object.
					result = "<name>.sql";
				}
			} while (!firstTry && repeat);

			return result;
		}

		//---------------------------------------------------------------------
		public static string GetDefaultFileName(IProject project, string prefix, string extension) {
			// The candidate is prefix + number + extension, starting at 1. The number is bumped
			// while any open document has exactly that FileName, and all documents are scanned
			// again after each bump. With a project, it is bumped further while the project holds
			// that moniker. Example: prefix 'SQL', extension '.sql', with SQL1.sql and SQL2.sql
			// open, gives SQL3.sql.
			int i = 1;
			string monikerName;
			bool repeat;
			do {
				repeat = false;
				monikerName = prefix + i.ToString() + extension;
				foreach (IDocument document in ServiceManager.Documents)
					if (document.FileName != "" && document.FileName == monikerName)
					{
						repeat = true;
						i++;
						break;
					}
			} while (repeat);

			if (project != null)
			{
				INode node;
				while ((node = project.GetFileByMoniker(monikerName, true)) != null)
				{
					i++;
					monikerName = prefix + i.ToString() + extension;
				}
			}
			return monikerName;
		}

		//---------------------------------------------------------------------
		public static bool IsDocumentFileBased(string moniker) {
			// Example: 'Table:dbo.T(Conn)' isn't file-based, while 'query.sql' and null are.
			if (moniker != null && moniker.EndsWith(")")) 
				return false;
			return true;
		}

		//---------------------------------------------------------------------
		public static bool IsMonikerValid(string moniker, char identQuote) {

			try {
				// File-based monikers give no tokens and pass. Object monikers pass only when
				// provider, name and connection are all non-empty.
				string[] tokens = SplitMoniker(moniker, identQuote);
				if (tokens == null)
					return moniker != null;
				foreach (string token in tokens)
					if (token == null || token == string.Empty)
						return false;
			}
			catch (Exception e) {
				// A malformed object moniker is traced here and reported as invalid.
				ServiceManager.TraceException(null, e);
				return false;
			}
			return true;
		}

		//---------------------------------------------------------------------
		public static IDocument OpenFile(
			string fileName, Guid provider, bool openProject, IHierarchy hierarchy, INode item) {
			IDocument result = null;
			
			// Opens an existing file (createNew false) in the text view, reuses the document's
			// window or creates one, and activates it.
			result = ServiceManager.Documents.CreateDocument(
				fileName, provider, ConfigRes.Text, false, hierarchy, item);

			if (result != null) {
				IWindow window = result.Window;
				if (window == null)
					window = ServiceManager.Windows.CreateDocumentWindow(result);

				if (window != null) {
					window.Activate();
				}
			}

			return result;
		}

		//---------------------------------------------------------------------
		public static ISqlDocument RetrieveData(
			IDbObject dbObject, INode node) {
			// The defaults are no where clause, offset 0, forced refresh, no custom name and
			// errors shown in a message box.
			return RetrieveData(dbObject, node, "", 0, true);
		}

		//---------------------------------------------------------------------
		public static ISqlDocument RetrieveData(
			IDbObject dbObject, INode node, string whereCondition,
			int pageOffset, bool forceRefresh) {

			return RetrieveData(dbObject, node, null, whereCondition,
				pageOffset, forceRefresh);
		}

		//---------------------------------------------------------------------
		private static ISqlDocument RetrieveData(
			IDbObject dbObject, INode node, string docName, string whereCondition,
			int pageOffset, bool forceRefresh) {
			string dummy = string.Empty;
			return RetrieveData(dbObject, node, docName, whereCondition,
				pageOffset, forceRefresh, ref dummy, false);
		}

		//---------------------------------------------------------------------
		public static ISqlDocument RetrieveData(
			IDbObject dbObject, INode node, string docName, string whereCondition,
			int pageOffset, bool forceRefresh, 
			ref string errorMessage, bool suppressErrorMessagebox) {

			ISqlDocument result = null;
			try {
				// The document counts as new when no data document exists for the object on its
				// connection, or when a name is given that differs from the found document's name;
				// a fresh document is then created even though one exists.
				result = (ISqlDocument)FindDataDocument(dbObject);

				bool justCreated = result == null ||
					(docName != null && ((IDocument)result).Name != docName);

				if (justCreated) {
 					string name = string.Format("{0} : {1}",
						GlossaryRes.Data,
						(docName != null ? docName : dbObject.FullName));

					string moniker = GenerateSqlMoniker(name, ConfigRes.Data);

					IHierarchy hier = null;
					// The current project is preferred as the owning hierarchy, then the node's
					// parent; with neither, the hierarchy stays null.
					if (ServiceManager.ProjectManager.CurrentProject != null)
						hier = ServiceManager.ProjectManager.CurrentProject;
					else if (node != null)
						hier = node.ParentHierarchy;

					result = (ISqlDocument)ServiceManager.Documents.CreateDocument(moniker,
						dbObject.ConnectionSupport.Factory.Guid, ConfigRes.Data, true, hier, node);
					result.Name = FileUtils.ValidateDocumentName(name);
					result.ConnectionSupport = dbObject.ConnectionSupport;
				}

				string sqlCommand;
				// With no document name, every column of the object is selected and the where text
				// is appended; with a name, whereCondition is the whole SQL.
				if (docName == null)
					sqlCommand = "SELECT * FROM " + dbObject.FullName + " " + whereCondition;
				else
					sqlCommand = whereCondition;

				IDataView dataView = (IDataView)((IDocument)result).Views[ConfigRes.Data].Control;
				IAsyncSqlOperation aso = dataView.SqlExecutor;

				// The query runs again for a new document, for an unmodified document with
				// forceRefresh, after the SQL text changed, or in paged mode when the offset lies
				// outside the loaded page. Example: with offset 100 and page length 50 loaded,
				// offset 120 reuses the data and offset 150 runs the query again.
				if (justCreated || (!((IDocument)result).Modified && forceRefresh) ||
					result.Sql != sqlCommand ||
					(dataView.PaginalMode &&
					(pageOffset < aso.PageOffset || pageOffset >= aso.PageOffset + dataView.PageLength)))
				{
					result.Sql = sqlCommand;
					aso.Sql = result.Sql;
					aso.IsFragmentaryExecute = false;

					if (dataView.PaginalMode) {
						aso.PageLength = dataView.PageLength;
						// Offsets inside the first page start at 0. Example: with page length 50,
						// offset 30 gives 0 and offset 150 stays 150.
						aso.PageOffset = pageOffset < dataView.PageLength ? 0 : pageOffset;
					}
					else {
						aso.PageLength = 0;
						aso.PageOffset = 0;
					}

					aso.TextMode = false;
					// The executor's moniker stays empty while the query runs and gets the
					// document's moniker back in finally, even if Invoke throws.
					aso.Moniker = "";
					try {
						aso.Invoke();
					}
					finally {
						aso.Moniker = ((IDocument)result).Moniker;
					}
				}

				if (justCreated)
					ServiceManager.Windows.CreateDocumentWindow(result);
				else
					result.Window.Activate();
			}
			catch (DbException e) {
				// Only DbException is handled: its message goes out through errorMessage and the
				// result is null, while other exceptions propagate.
				if (!suppressErrorMessagebox)
					ServiceManager.HandleException(null, e);
				result = null;
				errorMessage = e.Message;
			}

			return result;
		}

		//---------------------------------------------------------------------
		public static bool CompareMonikers (string m1, string m2) {
			// Case is ignored only when m1 is file-based; the form of m2 doesn't matter.
			// FindDocument passes the searched moniker as m1.
			return String.Compare(m2, m1, IsDocumentFileBased(m1)) == 0;
		}

		//---------------------------------------------------------------------
		public static string[] SplitMoniker (string moniker, char identQuote) {

			try {
				// The provider is the text before the first ':'. The name runs to the first '('
				// outside a pair of identQuote characters, and the connection lies between that
				// '(' and the final ')'. Example with quote '"': 'Table:"a(b)"(Conn)' gives
				// 'Table', '"a(b)"' and 'Conn'. A missing ':' or '(' makes a Substring call throw,
				// and that becomes an ArgumentException.
				moniker = moniker.Trim();
				if (!moniker.EndsWith(")"))
					return null;

				int idx = moniker.IndexOf(':');
				string provider = moniker.Substring(0, idx);
				int pos1 = ++idx, pos2 = pos1;
				bool quoted = false;
				while (pos2 < moniker.Length) {
					if (moniker[pos2] == identQuote)
						quoted = !quoted;
					if (moniker[pos2] == '(' && !quoted)
						break;
					pos2++;
				}
				string[] result = { provider, moniker.Substring(pos1, pos2 - pos1).Trim(),
					moniker.Substring(pos2 + 1, moniker.Length - pos2 - 2) };
				return result;
			} catch {
				throw new ArgumentException("Invalid moniker format");
			}
		}

		//---------------------------------------------------------------------
		public static IDocument FindDataDocument(IDbObject dbObject) {
			// Matches the moniker the data path generates for this object, and the document must
			// also be connectable and hold the same ConnectionSupport instance, compared by
			// reference.
			string name = string.Format("{0} : {1}",
				GlossaryRes.Data,
				dbObject.FullName);
			name = GenerateSqlMoniker(name, ConfigRes.Data);

			foreach (IDocument document in ServiceManager.Documents)
				if (document is IConnectable &&
					((IConnectable)document).ConnectionSupport == dbObject.ConnectionSupport &&
					document.Moniker == name)
					return document;
			return null;
		}

		//---------------------------------------------------------------------
		public static string GenerateObjectMoniker (IDbObject dbObject) {
			// Builds the form SplitMoniker parses; a null object gives an empty string, which
			// FindDocument never matches.
			if (dbObject == null)
				return string.Empty;

			return string.Format("{0}:{1}({2})",
				dbObject.ObjectType,
				dbObject.FullName,
				dbObject.ConnectionSupport.DataConnection.Name);
		}

		//---------------------------------------------------------------------
		public static IConnectable GetConnectable() {
			IConnectable result = null;
			// The active tool window's hosted control comes first; failing that, the active
			// document window is asked, as a tool window's hosted control or as a document
			// window's document.
			IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
			if (toolWindow != null)
				result = toolWindow.HostedControl as IConnectable;

			if (result == null) {
				IWindow window = ServiceManager.Windows.ActiveDocumentWindow;
				if (window != null) {
					toolWindow = window as IToolWindow;
					if (toolWindow != null)
						result = toolWindow.HostedControl as IConnectable;
					else
						result = (window as IDocumentWindow).Document as IConnectable;
				}
			}
			return result;
		}

		//---------------------------------------------------------------------
		internal static IDocument OpenObjectDocument(IDbObjectNode dbNode, IDbObject dbObject)
		{
			string moniker = GenerateObjectMoniker(dbObject);
			IDocumentService ds = ServiceManager.Documents;
			// An object already open under this moniker is only activated, with no validity check
			// and no wait indicator.
			IDocument result = ds.FindDocument(moniker);
			if (result != null) {
				result.Window.Activate();
				return result;
			}

			ServiceManager.Wait.Start();

			try {
				// The node's check is preferred when a node is given; if the check throws, the
				// wait indicator still stops in finally.
				if (dbNode != null)
					dbNode.CheckObjectValid();
				else
					dbObject.CheckObjectValid();

				IHierarchy hier = null;
				INode node = null;
				// With a current project the document belongs to the project and gets no node;
				// otherwise it belongs to the connection's hierarchy and receives the node.
				if (ServiceManager.ProjectManager.CurrentProject != null) {
					hier = ServiceManager.ProjectManager.CurrentProject;
				}
				else {
					hier = dbObject.ConnectionSupport.Hierarchy;
					node = dbNode;
				}

				IDbObjectDocument document = (IDbObjectDocument)ServiceManager.Documents.CreateDocument(
					moniker,
					dbObject.ConnectionSupport.Factory.Guid,
					ConfigRes.Design,
					true, 
					hier, 
					node);
				// A document without a window is initialized before its window is created; one
				// that already has a window is initialized again only if its moniker differs from
				// the requested one.
				if (document.Window == null) {
					document.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);
					ServiceManager.Windows.CreateDocumentWindow(document);
				}
				else if (!AreMonikersEqual(document.Moniker, moniker))
					document.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);

				document.Window.Activate();
				return document;
			}
			finally {
				ServiceManager.Wait.Stop();
			}
		}
	}
}
