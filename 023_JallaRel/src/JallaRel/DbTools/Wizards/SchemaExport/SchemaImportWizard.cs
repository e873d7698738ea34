using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// The base of the schema import wizards (MySqlSchemaImportWizard): the connection page picks the
	/// script file, the connection and the database; the provider's dump runs the script there.
	/// Written from its callers (the provider's wizard, the connection, progress and finish pages).
	/// </summary>
	internal abstract class SchemaImportWizard : IWizard
	{
		protected Guid provider = Guid.Empty;
		protected Dump dump;
		protected bool allowRetry = true;

		private ArrayList pages = new ArrayList(3);
		private int currentPageIndex = -1;
		private string connection = string.Empty;
		private string database = string.Empty;
		private string fileName = string.Empty;
		private string errorMessage;
		private int errorCount;

		public event WizardProgressEventHandler Progress;

		public void Dispose()
		{
			foreach (IWizardPage page in pages)
				((UserControl)page).Dispose();
			pages.Clear();
		}

		public string Caption { get { return SR.SchemaImportMenuText; } }
		public string Name { get { return string.Empty; } }
		public bool NeedShowWizard { get { return true; } }

		public Guid Provider { get { return provider; } }

		public virtual bool AllowDatabaseSelection { get { return false; } }

		public string BackupDirectory
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
		}

		/// <summary>The name of the connection the script runs on.</summary>
		public string Connection
		{
			get { return connection; }
			set
			{
				connection = value;
				foreach (IDataConnection conn in ServiceManager.Connections)
					if (conn.Name == value)
					{
						dump.ConnectionSupport = conn.ConnectionSupport;
						break;
					}
			}
		}

		public string Database
		{
			get { return database; }
			set { database = value; }
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public int ErrorCount { get { return errorCount; } }

		public string ExportErrorMessage { get { return errorMessage; } }

		/// <summary>The connection's and database's defaults: the current connection's, or the given database's.</summary>
		public virtual void SetDbObject(DbObject dbObject)
		{
			IDataConnectionSupport connectionSupport = dbObject == null ? ServiceManager.Connections.CurrentConnection.ConnectionSupport : dbObject.ConnectionSupport;
			Connection = connectionSupport.DataConnection.Name;
			database = dbObject == null ? connectionSupport.Database : dbObject.Name;
		}

		public string GetDefaultDatabase()
		{
			return dump.ConnectionSupport != null ? dump.ConnectionSupport.Database : string.Empty;
		}

		public virtual string[] GetDatabases(IDataConnection conn)
		{
			return ((DataConnectionSupport)conn.ConnectionSupport).GetDatabaseNames(true);
		}

		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			if (currentPage != null)
				currentPage.SaveState(this);

			IWizardPage nextPage = null;
			if (++currentPageIndex == pages.Count)
			{
				if (currentPage == null)
					nextPage = new ConnectionPage();
				else if (currentPage is ConnectionPage)
					nextPage = new RestoreProgressPage();
				else if (currentPage is RestoreProgressPage)
					nextPage = new BackupFinishPage();

				if (nextPage != null)
					pages.Add(nextPage);
				else
					currentPageIndex--;
			}
			else
				nextPage = (IWizardPage)pages[currentPageIndex];

			if (nextPage != null)
				nextPage.LoadState(this);
			return nextPage;
		}

		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
				currentPage.SaveState(this);
			if (currentPageIndex <= 0)
				return null;
			IWizardPage prevPage = (IWizardPage)pages[--currentPageIndex];
			prevPage.LoadState(this);
			return prevPage;
		}

		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			UISequenceState result;
			result.NextButtonText = WizardsRes.WizardForm_btNextText;
			if (currentPage is ConnectionPage)
				result.Step = UISequenceStep.First | UISequenceStep.BeforeExecute;
			else if (currentPage is RestoreProgressPage)
				result.Step = UISequenceStep.Progress | UISequenceStep.CanAbort;
			else
			{
				result.Step = UISequenceStep.Finish;
				result.NextButtonText = ResourceStrings2.FinishButton();
			}
			return result;
		}

		/// <summary>Runs the script file on the chosen connection and database; its errors are counted and shown in the output.</summary>
		public void Execute()
		{
			errorMessage = null;
			errorCount = 0;
			dump.Database = database;
			dump.Progress += new DumpProgressEventHandler(Dump_Progress);
			dump.Error += new DumpErrorEventHandler(Dump_Error);
			try
			{
				dump.Restore(fileName);
			}
			catch (OperationAbortedException ex)
			{
				Tracer.WriteException(ex);
				if (errorMessage == null)
					errorMessage = ResourceStrings2.OperationAborted();
			}
			finally
			{
				dump.Error -= new DumpErrorEventHandler(Dump_Error);
				dump.Progress -= new DumpProgressEventHandler(Dump_Progress);
			}
		}

		public void Abort()
		{
			errorMessage = ResourceStrings2.OperationAborted();
			dump.Abort();
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		/// <summary>Opens the script (or brings its open document forward) so its failing statements can be read.</summary>
		public void OpenSourceFileOnError(ConnectedDocument document)
		{
			if (document == null)
				ServiceManager.Windows.CreateDocumentWindow(ServiceManager.Documents.CreateDocument(fileName, provider, ConfigRes.Text, false, null, null)).Activate();
			else
				((IWindow)document.Window).Activate();
		}

		private void Dump_Progress(object sender, DumpProgressEventArgs e)
		{
			if (Progress != null)
				Progress(this, new WizardProgressEventArgs(e.LocalProgress, fileName));
			Application.DoEvents();
		}

		private void Dump_Error(object sender, DumpErrorEventArgs e)
		{
			errorCount++;
			ServiceManager.Output.OutputString("General", e.Exception.Message, true);
			// A fatal error (the connection is lost) ends the run; other statements' errors are skipped.
			if (dump.ConnectionSupport.IsFatalError(e.Exception))
			{
				errorMessage = e.Exception.Message;
				e.DialogResult = DdlErrorDialogResult.Abort;
			}
		}
	}
}
