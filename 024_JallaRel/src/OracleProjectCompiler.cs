/*
 * Compiles and deploys an Oracle database project. CompileFiles collects the project's code
 * elements from the completion repository, schema by schema, and sorts them by source position
 * within each deployable file. It then builds one batch of ALTER ... COMPILE statements and
 * records where each statement starts in compileObjects. The batch runs asynchronously through one
 * reused SqlExecutor. AddError uses the failing statement's offset to map errors that carry the
 * placeholder moniker " " back to their source element, and FinishedCompilation clears that map
 * and reports the result. RunDeployScript writes a CONNECT line followed by "@file" lines for the
 * user to save and open.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using VelneNo.Common;
using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.DbEditors;
using JallaRel.Oracle;

/// <summary>
/// Represents a database project containing oracle functions, procedures, packages, views, etc.
/// </summary>
internal class OracleProjectCompiler : DatabaseProjectHierarchy
{
	/// <summary>
	/// Each type constant is a single-bit value, so several kinds are OR-ed into one query mask;
	/// SchemaType alone is used to list the schemas.
	/// </summary>
	private const long SchemaType = 16384L;
	private const long ViewType = 256L;
	/// <summary>
	/// OR-ed into the element query only when debug is false.
	/// </summary>
	private const long NonDebugType = 512L;
	private const long FunctionType = 1024L;
	private const long ProcedureType = 2048L;
	private const long PackageSpecType = 4096L;
	private const long TypeSpecType = 65536L;
	private const long TriggerType = 2097152L;
	private const long TypeBodyType = 4194304L;
	private const long PackageBodyType = 8388608L;

	/// <summary>
	/// Created on the first CompileFiles call and reused afterwards, so its Done handler is
	/// attached only once.
	/// </summary>
	private SqlExecutor compileSql;
	/// <summary>
	/// Maps the batch character offset where each ALTER statement starts to its CompletionItem;
	/// AddError reads it and FinishedCompilation clears it.
	/// </summary>
	private Hashtable compileObjects;

	public OracleProjectCompiler(IProjectFactory factory, string name, bool create) :
		base(factory, name, create)
	{
	}

	/// <summary>
	/// Gets a value indicating whether the project is compiling.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if the project is compiling; otherwise, <c>false</c>.
	/// </value>
	public bool IsCompiling
	{
		// False before the first compilation, because the executor does not exist yet.
		get { return (compileSql != null) && !compileSql.IsDone; }
	}
        
	/// <summary>
	/// Compiles all DB elements in the project.
	/// </summary>
	/// <param name="debug">if set to <c>true</c> the debug version of the DB elements will also be compiled.</param>
	public void CompileFiles(bool debug)
	{
		// Find the script elements in any of the projects files
		Hashtable files = new Hashtable();

            // Not cleared here; entries from a run are removed only in FinishedCompilation.
            if (compileObjects == null)
            {
                compileObjects = new Hashtable();
            }

		// Keys are file paths. Duplicate, missing and non-deployable files are left out, so
		// elements found in them are ignored below.
		foreach(ProjectFile file in DeployFiles())
		{
			if (file.Exists && file.Deployable && !files.Contains(file.Path))
				files.Add(file.Path, new ArrayList());
		}
		// Exit if the project has no files in the disk
		if (files.Count == 0)
			return;

		// Obtain the code elements for the project
		foreach(CompletionItem data in ((CompletionRepository2)Repository).CollectCompletions(String.Empty, SchemaType, true))
		{
			// For each schema, queries every compilable kind at once; when debug is false the
			// NonDebugType bit is added to the mask.
			ICodeCompletionCollection found = ((CompletionRepository2)Repository).CollectCompletions(data.DisplayText, ViewType | FunctionType | ProcedureType | PackageSpecType
				| TypeSpecType | TriggerType | TypeBodyType | PackageBodyType | (debug ? 0L : NonDebugType), true);
			if (found == null) continue;

			foreach(CompletionItem rdata in found)
			{
				SqlSyntaxNode source = (SqlSyntaxNode) rdata.SyntaxNode;
				// Elements whose document is not a collected file give null and are skipped.
				ArrayList list = (ArrayList) files[source.SyntaxTree.DocumentMoniker];
				if (list == null) continue;

				int i;
				// Insertion sort by start point, first by line (Y) and then by column (X). For
				// example, with existing starts (5,0) and (10,2), a new element at (10,1) goes in
				// at index 1. An element with the same start as an existing one goes after it.
				for (i = 0; i < list.Count; i++)
				{
					IRange range = ((SyntaxNode)((CompletionItem) list[i]).SyntaxNode).Range;
					IRange elementRange = source.Range;
					if (elementRange.StartPoint.Y < range.StartPoint.Y ||
						(elementRange.StartPoint.Y == range.StartPoint.Y &&
						elementRange.StartPoint.X < range.StartPoint.X))
					{
						list.Insert(i, rdata);
						break;
					}
				}
				// The loop finished without inserting, so this element starts last, or the list
				// was empty.
				if (i == list.Count)
					list.Add(rdata);
			}
		}

		// Create the batch
		StringBuilder batch = new StringBuilder();
		// Walks the deploy files again, so the batch follows deploy-file order, then source order
		// within each file.
		foreach(ProjectFile file in DeployFiles())
		{
			ArrayList list = (ArrayList) files[file.Path];
			if (list == null) continue;

			for (int i = 0; i < list.Count; i++)
			{
				string element = "";
				string sufix = "";
				CompletionItem data = list[i] as CompletionItem;
				// The switch is on the element's type bit. Each kind maps to an ALTER keyword plus
				// an optional SPECIFICATION or BODY suffix.
				switch (data.Type)
				{
					case ProcedureType:
						element = "Procedure";
						break;
					case FunctionType:
						element = "Function";
						break;
					case PackageSpecType:
						element = "Package";
						sufix = " SPECIFICATION";
						break;
					case PackageBodyType:
						element = "Package";
						sufix = " BODY";
						break;
					case TypeSpecType:
						element = "TYPE";
						sufix = " SPECIFICATION";
						break;
					case TypeBodyType:
						element = "TYPE";
						sufix = " BODY";
						break;
					case TriggerType:
						element = "Trigger";
						break;
					case ViewType:
						element = "View";
						break;
					default:
						// Drops an element of an unlisted kind and steps i back so the next
						// element is not skipped; once the list is empty, the file entry is
						// removed.
						list.RemoveAt(i--);
						if (list.Count == 0)
							files.Remove(file.Path);
						continue;
				}

                    // The offset is taken before appending, so it marks where this statement
                    // starts. AddError looks errors up by compileSql.GetStatement().Offset.
                    int offset = batch.Length;
                    compileObjects[offset] = data;
				// For a package body with FullName S.P in debug mode, the batch gets "ALTER
				// Package S.P COMPILE DEBUG BODY;\n".
				batch.AppendFormat(debug ? "ALTER {0} {1} COMPILE DEBUG" : "ALTER {0} {1} COMPILE", element, data.FullName);
				batch.Append(sufix + ";\n");

				files.Remove(file.Path);
			}
		}

		// Start the compilation
		if (compileSql == null)
		{
                // The single-space moniker marks errors that come from the batch rather than from
                // a document; AddError and NavigateToError both test for it.
                compileSql = new DebugErrorHandler();
                compileSql.Moniker = " ";
			compileSql.NavigateToError = false;
                compileSql.SetSqlType(SqlType.ExecuteNonQuery);
			compileSql.Done += new AsyncOperationEventHandler(FinishedCompilation);
		}
		// Connection and error provider are set on every run, not only when the executor is
		// created.
		compileSql.ConnectionSupport = Connection.ConnectionSupport;
		compileSql.ErrorProvider = this;
		// Clears this project's errors from the previous run.
		ServiceManager.ErrorList.RemoveErrors(this);
		ServiceManager.Output.OutputString("General", string.Format(debug ? WizardText.OutputCompilingDebugProject() : WizardText.OutputCompilingProject(), Name), true);
		// IsCompiling stays true from Start until the executor reports done.
		compileSql.Sql = batch.ToString();
		compileSql.Start();
	}

        public override IError AddError(ErrorCategory category, string description, string moniker, int line, int column, int character)
        {
            if (moniker == " ")
            {
                // Update the moniker and position for the DB object
                CompletionItem ccd = (CompletionItem)compileObjects[compileSql.GetStatement().Offset];
                // With no element recorded at that offset, the error keeps the " " moniker and
                // cannot be navigated to.
                if (ccd != null)
                {
                    moniker = ((SqlSyntaxNode)ccd.SyntaxNode).SyntaxTree.DocumentMoniker;
                    Point p = ccd.Start;
                    line = p.Y + 1;
                    column = ccd.Start.X + 1;
                }
            }
            return base.AddError(category, description, moniker, line, column, character);
        }

        public override void NavigateToError(IError error)
        {
            // Errors still carrying the placeholder moniker have no document to open, so
            // navigation is skipped.
            if (error.Moniker != " ")
                base.NavigateToError(error);
        }

	/// <summary>
	/// Cancels the compilation.
	/// </summary>
	public void CancelCompile()
	{
		// Relies on CompileFiles having reached executor creation at least once; before that
		// compileSql is null.
		if (!compileSql.IsDone)
			compileSql.Cancel();
	}
        
	/// <summary>
	/// Saves a deploy script for the project and opens it.
	/// </summary>
	public void RunDeployScript()
	{
		StringBuilder sql = new StringBuilder();

		// Set the connection in the sqlplus tool
		if (Connection != null)
		{
			OracleConnectionStringBuilder csb = new OracleConnectionStringBuilder(Connection.ConnectionSupport.ConnectionString);
			// The CONNECT line is written only when user and server are set, and for direct
			// connections a SID as well. For example, user U, password P, direct to host h, port
			// 1521, SID s gives "CONNECT U/P@h:1521/s".
			if (csb.UserId != String.Empty && csb.Server != String.Empty && ((csb.Direct && csb.Sid != string.Empty) || csb.Direct == false))
			{
				sql.AppendFormat("CONNECT {0}", csb.UserId);
				if (csb.Password != String.Empty)
					sql.AppendFormat("/{0}", csb.Password);
				if (csb.Direct)
					sql.AppendFormat("@{0}:{1}/{2}", csb.Server, csb.Port, csb.Sid);
				else
					sql.AppendFormat("@{0}", csb.Server);
				if (csb.ConnectMode == OracleConnectMode.SysDba)
					sql.Append(" AS SYSDBA");
				else if (csb.ConnectMode == OracleConnectMode.SysOper)
					sql.Append(" AS SYSOPER");
			}
		}

		// Run all the project files
		for (int i = 0; i < DeployFiles().Count; i++)
		{
			ProjectFile file = DeployFiles()[i] as ProjectFile;
			if (file.Deployable)
			{
				// Paths containing a space are quoted so the script runner reads each one as a
				// single token.
				if (file.Path.IndexOf(' ') < 0)
					sql.AppendFormat("\n@{0}", file.Path);
				else
					sql.AppendFormat("\n@\"{0}\"", file.Path);
			}
		}

		// If batch is not empty then save it to a file
		if (sql.Length > 0)
		{
			// Save the sql code in a file
			string tempPath = String.Empty;
			// Repeats the save attempt after an IOException. A message result of 1 abandons the
			// deploy; any other result shows the save dialog again.
			while (true)
			{
				try
				{
					// An empty path means the dialog was cancelled, so nothing is written and the
					// method returns below. The cancel handler can refuse to overwrite a project
					// file.
					tempPath = ShowSaveFileDialog(WizardText.DeployProjectFilter(), ResourceStrings2.CustomFilterIndex(), "sql", true, new System.ComponentModel.CancelEventHandler(DeployFileChooserDialog_CancelEvent));
					if (tempPath != String.Empty)
					{
						string content = sql.ToString();
						FileUtils.WriteFile(content, tempPath, FileUtils.ChooseEncoding(content));
					}
				}
				catch (IOException ex)
				{
					int rs = ServiceManager.Messages.ShowCustomMessage(null, ex.Message, Application.SafeTopLevelCaptionFormat, new string[] {ResourceStrings2.IgnoreButton(), ResourceStrings2.RetryButton()}, 0, 1, MessageBoxIcon.Warning);
					if (rs == 1)
						return;
					continue;
				}
				break;
			}
			if (tempPath == String.Empty)
				return;

			// Open the sql file
			IDocument doc = ServiceManager.Documents.FindDocument(tempPath);
			// An already open script is brought to the front; otherwise it is opened only if the
			// user agrees.
			if (doc != null)
			{
				doc.Window.Activate();
			}
			else if (ServiceManager.Messages.AskQuestion(null, WizardText.DeployProjectInSqlPlusQuestion()))
			{
				DocumentHelper.CreateTextDocument(tempPath, Factory.Provider, false, null, null);
			}
		}
	}

        /// <summary>
	/// Gets the context menu.
	/// </summary>
	/// <returns>The context menu.</returns>
	public override IList GetContextMenuItems(INode node)
	{
		// Get the default project menu
		ArrayList list = base.GetContextMenuItems(node) as ArrayList;

		// Add project's menu items
		if (node is ProjectNode)
		{
			// New items go before the last two default entries. Compile Debug is inserted at the
			// same index afterwards, so it appears above Compile; with 6 items, Compile goes to
			// index 4 and then shifts to 5.
			int index = list.Count - 2;
			// Compiling requires a connection, no deploy or compile already running, and no active
			// debugger session when the debugger service is loaded.
			bool enable = Connection != null && !IsDeploying && !IsCompiling && (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession);
			bool enableDeploy = enable && DeployFiles().Count > 0;

			ContextMenuItem item = new JallaRel.DbTools.ContextMenuItem(ResourceStrings2.ProjectCompileMenu(), true, new EventHandler(MenuCompileProject_Click));
			item.Enabled = enableDeploy;
			list.Insert(index, item);
			item = new JallaRel.DbTools.ContextMenuItem(ResourceStrings2.ProjectCompileDebugMenu(), new EventHandler(MenuCompileProject_Click));
			item.Enabled = enableDeploy;
			list.Insert(index, item);
			// Finds the Settings item so Deploy is placed just before it; if none is found, the
			// earlier index is kept.
			for (int i = 0; i < list.Count; i++)
			{
				JallaRel.DbTools.ContextMenuItem c = list[i] as JallaRel.DbTools.ContextMenuItem;
				if (c.Text == ResourceStrings2.SettingsMenu())
				{
					index = i;
					break;
				}
			}
			item = new JallaRel.DbTools.ContextMenuItem(WizardText.ProjectDeployMenu(), false, new EventHandler(MenuDeployProject_Click));
			// Deploy depends only on the project having deploy files, not on a connection.
			item.Enabled = DeployFiles().Count > 0;
			list.Insert(index, item);
		}
		return list;
	}

	protected override Error CreateError(ErrorCategory category, string description, string moniker, int line, int column, int character)
	{
		// Counts every error created; FinishedCompilation uses the count to choose which window to
		// show.
		this.errorCount++;
		return base.CreateError(category, description, moniker, line, column, character);
	}

	#region Event Handling

	/// <summary>
	/// handles the compilation finished event.
	/// </summary>
	private void FinishedCompilation(object sender, AsyncOperationEventArgs e)
	{
            // The offsets only match the batch just run, so they are dropped.
            compileObjects.Clear();

		// Everything went ok?
		if (errorCount == 0)
			ServiceManager.Output.Window.ShowNoActivate();
		ServiceManager.Output.OutputString("General", string.Format(WizardText.OutputDoneProject(), Name, compileSql.GetLastStatementIndex()), true);

		// Show the error window if there where errors
		if (errorCount > 0)
			ServiceManager.ErrorList.Window.Activate();
	}

	/// <summary>
	/// Handles the context menu <c>Compile Project</c> event.
	/// </summary>
	private void MenuCompileProject_Click(object sender, EventArgs e)
	{
		JallaRel.DbTools.ContextMenuItem item = sender as JallaRel.DbTools.ContextMenuItem;
		// Both compile items share this handler; debug mode is chosen by comparing the clicked
		// item's text with the debug caption.
		CompileFiles(item.Text == ResourceStrings2.ProjectCompileDebugMenu());
	}

	/// <summary>
	/// Handles the context menu <c>Deploy Project</c> event.
	/// </summary>
	private void MenuDeployProject_Click(object sender, EventArgs e)
	{
		RunDeployScript();
	}

	/// <summary>
	/// Runs when the save dialog is confirmed. Choosing a file that belongs to the project asks for
	/// confirmation, and declining keeps the dialog open.
	/// </summary>
	private void DeployFileChooserDialog_CancelEvent(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// If the file belongs to the project then ask if it should be replaced
            SaveFileDialog dialog = sender as SaveFileDialog;
            string filename = dialog.FileName;
            FileItem item = GetFileByMoniker(filename, false) as FileItem;
            if (item != null && !ServiceManager.Messages.AskQuestion(null, string.Format(WizardText.DeployInFileAlreadyExistsQuestion(), filename)))
            {
                e.Cancel = true;
            }
	}

	#endregion
}
