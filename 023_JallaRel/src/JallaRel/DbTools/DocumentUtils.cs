/*
 * Static helpers that create, find and open editor documents keyed by moniker strings. A moniker
 * is either a file name or an object moniker of the form "type:name(connection)" built by
 * GenerateObjectMoniker; IsDocumentFileBased tells the two apart by the trailing ')', and
 * SplitMoniker takes the object form apart. RetrieveData looks up a data document with
 * FindDataDocument, which rebuilds the moniker that GenerateSqlMoniker gives new data documents,
 * then runs a SELECT in its data view. ShowDbObject and EditAndSave open or reuse an object editor
 * through the ServiceManager document and window services.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Utils;
using JallaRel.XUtils;

namespace JallaRel.DbTools
{
	public class DocumentUtils
	{
		public static bool AreMonikersEqual(string m1, string m2)
		{
			// The comparison ignores case only when both monikers are file names; object monikers
			// must match exactly.
			return String.Compare(m1, m2, DocumentUtils.IsDocumentFileBased(m1) && DocumentUtils.IsDocumentFileBased(m2)) == 0;
		}

		public static string GenerateSqlMoniker(string documentName, string view)
		{
			bool done = false;
			bool foundDocumentNameValide = false;
			string moniker = "";

			// The loop body always sets done first, so it runs once.
			while (!done) {
				done = true;
				if (view == ConfigRes.Data) {
					if (!MiscUtils.IsEmpty(documentName)) {
						moniker = documentName;
						string promptData = GlossaryRes.Data + " : ";
						// The data prefix is removed only when the name is longer than it. For
						// example, the prefix followed by "db.t" leaves "db.t" for validation
						// before ".sql" is appended.
						if (moniker.Length > promptData.Length && moniker.Substring(0, promptData.Length) == promptData) {
							moniker = moniker.Remove(0, promptData.Length);
						}
						moniker = FileUtils.ValidateDocumentName(moniker).TrimStart();
						foundDocumentNameValide = true;
					} else {
						moniker = GlossaryRes.Sql;
					}
					moniker += ".sql";
				} else if (view == ConfigRes.Design) {
					moniker = "<name>.qry";
				} else
					moniker = "<name>.sql";
			}
			return moniker;
		}

		public static string GetDefaultFileName(IProject project, string prefix, string extension)
		{
			int i = 1;
			string fileName;
			bool found;
			// Each hit bumps the number and rescans all open documents; an open Query1.sql with
			// prefix "Query" and extension ".sql" yields Query2.sql.
			do {
				found = false;
				fileName = prefix + i.ToString() + extension;
				foreach (IDocument doc in ServiceManager.Documents) {
					if (doc.FileName != "" && doc.FileName == fileName) {
						found = true;
						++i;
						break;
					}
				}
			} while (found);

			if (project != null) {
				INode existedNode = null;
				// This second pass keeps counting up from the number reached above, checking only
				// the project's files.
				do {
					if (existedNode != null) {
						++i;
						fileName = prefix + i.ToString() + extension;
					}
					existedNode = project.GetFileByMoniker(fileName, true);
				}
				while (existedNode != null);
			}
			return fileName;
		}

		public static bool IsDocumentFileBased(string moniker)
		{
			// A null moniker counts as file-based; only a trailing ')' marks an object moniker.
			if (moniker != null && moniker.EndsWith(")")) {
				return false;
			}
			return true;
		}

		public static bool IsMonikerValid(string moniker, char identQuote)
		{
			try {
				string[] parts = DocumentUtils.SplitMoniker(moniker, identQuote);
				if (parts == null) {
					// A null moniker never reaches this line: SplitMoniker throws on it, and the
					// catch below returns false.
					return moniker != null;
				}
				foreach (string part in parts) {
					if (part == null || part == string.Empty) {
						return false;
					}
				}
			}
			catch (System.Exception e) {
				ServiceManager.TraceException(null, e);
				return false;
			}
			return true;
		}

		public static IDocument OpenFile(string fileName, Guid provider, bool openProject, IHierarchy hierarchy, INode item)
		{
			IDocument doc = null;
			doc = ServiceManager.Documents.CreateDocument(fileName, provider, ConfigRes.Text, false, hierarchy, item);
			if (doc != null) {
				IWindow window = doc.Window;
				if (window == null) {
					// An already open document keeps its window; a window is created only when it
					// has none.
					window = ServiceManager.Windows.CreateDocumentWindow(doc);
				}
				if (window != null) {
					window.Activate();
				}
			}

			return doc;
		}

		public static ISqlDocument RetrieveData(IDbObject dbObject, INode node)
		{
			return DocumentUtils.RetrieveData(dbObject, node, "", 0, true);
		}

		public static ISqlDocument RetrieveData(IDbObject dbObject, INode node, string whereCondition, int pageOffset, bool forceRefresh)
		{
			return DocumentUtils.RetrieveData(dbObject, node, null, whereCondition, pageOffset, forceRefresh);
		}

		private static ISqlDocument RetrieveData(IDbObject dbObject, INode node, string docName, string whereCondition, int pageOffset, bool forceRefresh)
		{
			string errorMessage = String.Empty;
			return RetrieveData(dbObject, node, docName, whereCondition, pageOffset, forceRefresh, ref errorMessage, false);
		}

		/// <summary>
		/// Creates the data document when none exists for the object, or when a different docName
		/// is requested. Only DbException is caught: it returns null and fills errorMessage, and a
		/// message box is shown unless suppressed.
		/// </summary>
		public static ISqlDocument RetrieveData(IDbObject dbObject, INode node, string docName, string whereCondition,
			int pageOffset, bool forceRefresh, ref String errorMessage, bool suppressErrorMessagebox)
		{
			ISqlDocument doc = null;
			try {
				doc = (ISqlDocument) FindDataDocument(dbObject);
				bool newWindow = (doc == null || (docName != null && doc.Name != docName));
				if (newWindow) {
					string documentName = GlossaryRes.Data + " : " + ((docName != null) ? docName : dbObject.FullName);
					IHierarchy hierarchy = null;
					if (ServiceManager.ProjectManager.CurrentProject != null) {
						hierarchy = ServiceManager.ProjectManager.CurrentProject;
					} else if (node != null) {
						hierarchy = node.ParentHierarchy;
					}
					doc = (ISqlDocument) ServiceManager.Documents.CreateDocument(
						GenerateSqlMoniker(documentName, ConfigRes.Data), dbObject.ConnectionSupport.Factory.Guid, ConfigRes.Data,
					true, hierarchy, node);
					doc.Name = FileUtils.ValidateDocumentName(documentName);
					doc.ConnectionSupport = dbObject.ConnectionSupport;
				}
				// Execute Sql Statement
				string sql;
				// Without a docName the condition is appended to a full-table query, e.g. "SELECT
				// * FROM db.t WHERE id > 5". With a docName, whereCondition is the whole
				// statement.
				if (docName == null) {
					sql = "SELECT * FROM " + dbObject.FullName + " " + whereCondition;
				} else {
					sql = whereCondition;
				}
				IDataView dataView = (IDataView) doc.Views[ConfigRes.Data].Control;
				IAsyncSqlOperation sqlOperation = dataView.SqlExecutor;
				// Paginal reuse example: with PageOffset 100 and PageLength 50, offsets 100–149
				// keep the current page and 150 re-executes.
				if (newWindow || (!doc.Modified && forceRefresh) || doc.Sql != sql ||
					(dataView.PaginalMode && (pageOffset < sqlOperation.PageOffset ||
					pageOffset >= (sqlOperation.PageOffset + dataView.PageLength)))) {
					doc.Sql = sql;
					sqlOperation.Sql = doc.Sql;
					sqlOperation.IsFragmentaryExecute = false;
					if (dataView.PaginalMode) {
						sqlOperation.PageLength = dataView.PageLength;
						// An offset below one page length restarts at 0; with PageLength 50,
						// offset 30 becomes 0 and 150 stays 150.
						sqlOperation.PageOffset = pageOffset >= dataView.PageLength ? pageOffset : 0;
					} else {
						sqlOperation.PageLength = 0;
						sqlOperation.PageOffset = 0;
					}
					sqlOperation.TextMode = false;
					// The moniker is cleared only while the query runs and is restored in finally,
					// even if Invoke throws.
					sqlOperation.Moniker = "";
					try {
						sqlOperation.Invoke();
					} finally {
						sqlOperation.Moniker = doc.Moniker;
					}
				}

				if (newWindow) {
					ServiceManager.Windows.CreateDocumentWindow(doc);
				} else {
					doc.Window.Activate();
				}
			} catch(System.Data.Common.DbException e) {
				if(!suppressErrorMessagebox)
					ServiceManager.HandleException(null, e);
				doc = null;
				errorMessage = e.Message;
			}
			return doc;
		}

		public static bool CompareMonikers(string m1, string m2)
		{
			// Unlike AreMonikersEqual, case is ignored whenever m1 alone is file-based.
			return String.Compare(m2, m1, DocumentUtils.IsDocumentFileBased(m1)) == 0;
		}

		public static string[] SplitMoniker(string moniker, char identQuote)
		{
			string[] parts = null;
			try {
				moniker = moniker.Trim();
				// Only object monikers are split; a file moniker returns null. With '`' as quote,
				// "TABLE:`a(b)`(conn1)" gives "TABLE", "`a(b)`" and "conn1", because the quoted
				// '(' is skipped.
				if (moniker.EndsWith(")")) {
					int i = moniker.IndexOf(':');
					string header = moniker.Substring(0, i);
					int j = i = i + 1;
					bool inQuotation = false;
					for (; j < moniker.Length; j++) {
						if (moniker[j] == identQuote)
							inQuotation = !inQuotation;
						if (moniker[j] == '(' && !inQuotation)
							break;
					}
					string name = moniker.Substring(i, j - i).Trim();
					string cnct = moniker.Substring(j + 1, moniker.Length - j - 2);
					parts = new string[]{header, name, cnct};
				}
			}
			catch {
				// A null moniker, a missing ':' or no unquoted '(' all fail inside the try and
				// surface as this ArgumentException.
				throw new ArgumentException("Invalid moniker format");
			}
			return parts;
		}

		public static IDocument FindDataDocument(IDbObject dbObject)
		{
			// Rebuilds the moniker that RetrieveData gives a data document created without a
			// docName. The first document with the same ConnectionSupport and an exactly equal
			// moniker is returned.
			string documentName = GlossaryRes.Data + " : " + dbObject.FullName;
			documentName = DocumentUtils.GenerateSqlMoniker(documentName, ConfigRes.Data);
			foreach (IDocument doc in ServiceManager.Documents) {
				if (doc is IConnectable && ((IConnectable) doc).ConnectionSupport == dbObject.ConnectionSupport &&
					doc.Moniker == documentName) {
					return doc;
				}
			}
			return null;
		}

		public static string GenerateObjectMoniker(IDbObject dbObject)
		{
			if (dbObject == null) return string.Empty;
			// Produces the "type:name(connection)" form that SplitMoniker parses and that
			// IsDocumentFileBased treats as not file-based.
			return String.Format("{0}:{1}({2})", dbObject.ObjectType, dbObject.FullName, dbObject.ConnectionSupport.DataConnection.Name);
		}

		public static IConnectable GetConnectable()
		{
			IConnectable connectable = null;
			IToolWindow tool = ServiceManager.Windows.ActiveWindow as IToolWindow;
			if (tool != null) {
				connectable = tool.HostedControl as IConnectable;
			}
			// The active tool window wins. Otherwise the active document window is used, through
			// its hosted control when it is a tool window or else its document.
			if (connectable == null) {
				IWindow window = ServiceManager.Windows.ActiveDocumentWindow;
				if (window != null) {
					tool = window as IToolWindow;
					if (tool != null) {
						connectable = tool.HostedControl as IConnectable;
					}
					else {
						connectable = (window as IDocumentWindow).Document as IConnectable;
					}
				}
			}
			return connectable;
		}

		/// <summary>Opens the editor of an object; a new one is marked modified, so that saving the document creates it.</summary>
		internal static IDocument EditAndSave(IDbObjectNode dbObjectNode, IDbObject dbObject)
		{
			IDocument document = ShowDbObject(dbObjectNode, dbObject);
			// An already open editor returned by ShowDbObject is also marked when the object is
			// still not created.
			if (document is ConnectedDocument && ((DbObject)dbObject).IsNotCreated)
				((ConnectedDocument)document).Modified = true;
			return document;
		}

		internal static IDocument ShowDbObject(IDbObjectNode dbObjectNode, IDbObject dbObject)
		{
			string moniker = DocumentUtils.GenerateObjectMoniker(dbObject);
			IDocumentService documents = ServiceManager.Documents;
			IDocument doc = documents.FindDocument(moniker);
			// An already open editor is activated and returned with no validity check and no wait
			// indicator.
			if (doc != null) {
				doc.Window.Activate();
				return doc;
			}
			ServiceManager.Wait.Start();
			try {
				if (dbObjectNode != null) {
					dbObjectNode.CheckObjectValid();
				} else {
					dbObject.CheckObjectValid();
				}

				IHierarchy hierarchy = null;
				INode _owner = null;
				// With a current project there is no owner node; otherwise the document hangs off
				// the connection's hierarchy, owned by the node.
				if (ServiceManager.ProjectManager.CurrentProject != null) {
					hierarchy = ServiceManager.ProjectManager.CurrentProject;
				} else {
					hierarchy = dbObject.ConnectionSupport.Hierarchy;
					_owner = dbObjectNode;
				}
				IDbObjectDocument dbObjectDocument = (IDbObjectDocument) ServiceManager.Documents.
					CreateDocument(moniker, dbObject.ConnectionSupport.Factory.Guid, "", true, hierarchy, _owner);

				// A fresh document without a window is initialized and given one. A reused
				// document is re-initialized only when its moniker no longer matches.
				if (dbObjectDocument.Window == null) {
					dbObjectDocument.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);
					ServiceManager.Windows.CreateDocumentWindow(dbObjectDocument);
				} else if (!DocumentUtils.AreMonikersEqual(dbObjectDocument.Moniker, moniker)) {
					dbObjectDocument.Initialize(dbObject.ConnectionSupport.Hierarchy, dbObject);
				}
				dbObjectDocument.Window.Activate();
				return dbObjectDocument;
			}
			finally {
				ServiceManager.Wait.Stop();
			}
		}
	}
}
