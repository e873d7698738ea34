/*
 * Runs a multi-page wizard that collects settings for an Oracle dump import, writes them to a
 * parameter file and runs the import executable located at construction. GetNextPage and
 * GetPrevPage walk a cache of pages indexed by _currentPage, building a new page from the mode's
 * chain (Table, User, Full or Space) only when stepping past the end of the cache; each page saves
 * its values into this object and loads them back. Changing Mode or TableMode, or an immediate
 * change on the tablespace page, drops the cached pages after the current one so the chain is
 * rebuilt. Execute runs ExecuteMethod on a worker thread and pumps UI messages until that thread
 * and the standard-error reader thread finish. The captured output then decides ExecutionMessage
 * and whether the connection is refreshed.
 */
#pragma warning disable 1591
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Export;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;
#pragma warning restore 1591

namespace JallaRel.DbTools.Wizards.Export
{
	/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/class/*'/>
	public class ImportWizard : IWizard
	{
		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ctor/*'/>
		public ImportWizard(IDataConnectionSupport connectionSupport, object schema)
		{
			_connectionSupport = connectionSupport;
			_schema = schema as OracleSchema;
			// Credentials, server and connect mode come from the connection string because
			// ExecuteMethod later writes them into the USERID line of the parameter file; direct
			// connections are rejected before the connection is opened.
			OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(connectionSupport.ConnectionString);
			if (builder.Direct)
				throw new DbToolsException(WizardText.ImportDirectNotSupported);

			connectionSupport.Open();
			// The schema type is remembered so Dispose and Abort can put it back if it changed
			// while the wizard ran.
			_orgSchemaType = ((OracleDataConnectionSupport) connectionSupport).SchemaType;
			_userId = builder.UserId;
			_password = builder.Password;
			_serverString = builder.Server;
			_connectMode = builder.ConnectMode.ToString();
			_clientVersion = ((OracleDataConnectionSupport) connectionSupport).ClientVersionNumner;
			// _clientVersion is passed by ref, so the lookup can replace the version read from the
			// connection; the returned path is the executable that ExecuteMethod launches.
			_exePath = global::ExportWizard.FindExportExecutable(builder.Home, false, connectionSupport.ServerVersionNumber, ref _clientVersion);

			// DbImages exposes this list, which holds one 16x16, 32-bit image from the shared
			// repository.
			_externalImages = new ImageList();
			_externalImages.Images.Add(ServiceManager.ImageRepository.GetImage(1100));
			_externalImages.ColorDepth = ColorDepth.Depth32Bit;
			_externalImages.ImageSize = new Size(16, 16);
			_externalImages.TransparentColor = Color.Transparent;

			// The handler is kept in a field so the same delegate instance is subscribed to each
			// ImportSpacePage that GetNextPageSpace builds.
			_alwaysClearStates = new EventHandler(AlwaysClearStates);

			// When the schema argument is null or not an OracleSchema, the as cast yields null and
			// the schema is resolved by name: the connection's database name by default, or the
			// current schema name when a non-default connect mode is used.
			if (_schema == null)
			{
				string schemaName = connectionSupport.Database;
				if (builder.ConnectMode != default(OracleConnectMode))
					schemaName = ((OracleDataConnectionSupport) connectionSupport).GetCurrentSchemaName(true);
				_schema = ((OracleDataConnectionSupport) connectionSupport).GetSchema(schemaName);
			}
		}

		internal OracleSchema Schema
		{
			get { return _schema; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ClientVersionNumber/*'/>
		public int ClientVersionNumber
		{
			get { return _clientVersion; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/AvailableUsers/*'/>
		public ArrayList AvailableUsers
		{
			get
			{
				// The user list is fetched from the connection on the first read only and then
				// cached for the life of this instance.
				if (_availableUsers == null)
				{
					_availableUsers = new ArrayList();
					_availableUsers.AddRange(((OracleDataConnectionSupport) _connectionSupport).GetDatabaseNames(false));
				}

				return _availableUsers;
			}
		}


		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ConnectionSupport/*'/>
		public IDataConnectionSupport ConnectionSupport
		{
			get { return _connectionSupport; }
			set { _connectionSupport = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ConnectionMode/*'/>
		public string ConnectionMode
		{
			get { return _connectMode; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Datafiles/*'/>
		public string Datafiles
		{
			get { return _datafiles; }
			set { _datafiles = value; }
		}

		// Not documented on purpose.
		public ImageList DbImages
		{
			get { return _externalImages; }
		}

		private bool OutputActive
		{
			// The flag is stored as the text of bool.ToString, so only "True" reads as set, and
			// the initial "false" reads as unset. The reader thread sets it, and EndOperation
			// checks it from either worker thread.
			get { lock (_outputActive) return _outputActive == "True";}
			set { lock (_outputActive) _outputActive = value.ToString(); }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/AllowLog/*'/>
		public bool AllowLog
		{
			get { return _allowLog; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/FinalExecutionOutput/*'/>
		public string FinalExecutionOutput
		{
			// Returns what the reader thread collected from the tool's standard error, without the
			// leading blank lines.
			get { return _extrasOutput.ToString(); }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/FromUser/*'/>
		public string FromUser
		{
			get { return _fromUser; }
			set { _fromUser = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Increment/*'/>
		public IncrementType Increment
		{
			set { _incrementType = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Log/*'/>
		public string Log
		{
			// The log path is fixed in the user's temp folder; ExecuteMethod deletes any existing
			// file there before each run and passes this path as LOG.
			get { return Path.Combine(Path.GetTempPath(), "imp.log"); }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Mode/*'/>
		public Modes Mode
		{
			get { return _mode; }
			set
			{
				// Any change of mode marks the cached pages after the current one for removal on
				// the next page move, because each mode has its own page chain.
				_clearStatesList = !_mode.Equals(value);
				_mode = value;
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/IndexFile/*'/>
		public string IndexFile
		{
			get { return _pathImpIndex; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/NewSchema/*'/>
		public string NewSchema
		{
			set { _toNewSchema = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Options/*'/>
		public Parameters Options
		{
			set { _options = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/OverwriteFiles/*'/>
		public OverwriteFiles OverwriteFiles
		{
			get { return _overwriteFiles; }
			set { _overwriteFiles = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/WaitAsyncOperation/*'/>
		public bool WaitAsyncOperation
		{
			get { return _waitAsync; }
			set { _waitAsync = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Owners/*'/>
		public string Owners
		{
			get { return _owners; }
			set { _owners = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ExecutionMessage/*'/>
		public string ExecutionMessage
		{
			get
			{
				// Cancellation takes precedence. On an error, the formatted message carries
				// _strScriptTerminatedMessage when the tool never started or its output holds the
				// IMP-00000 marker; otherwise a generic error text is returned.
				if (_processCanceled)
					return WizardText.ExportImportCanceled;
				if (OperationSeemsError)
				{
					if (OutputSeemsFailed())
						return string.Format(WizardText.ImportSheduledError, _strScriptTerminatedMessage);
					return WizardText.ExportImportError;
				}
				return WizardText.ExportImportOK;
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/TableList/*'/>
		public string TableList
		{
			get { return _tableList; }
			set { _tableList = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/TableMode/*'/>
		public TableModes TableMode
		{
			get { return _tableMode; }
			set
			{
				// Only a switch into or out of TableSelect clears the cached pages, since only
				// that mode inserts ImportTableSelectPage into the Table chain; moving between two
				// other table modes keeps them.
				_clearStatesList = _tableMode != value && (_tableMode == TableModes.TableSelect || value == TableModes.TableSelect);
				_tableMode = value;
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/TableSpaces/*'/>
		public string TableSpaces
		{
			get { return _tablespaces; }
			set { _tablespaces = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/ToUser/*'/>
		public string ToUser
		{
			get { return _toUser; }
			set { _toUser = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/UsersSelect/*'/>
		public bool UsersSelect
		{
			get { return _usersSelect; }
			set { _usersSelect = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/DefaultFolder/*'/>
		public string DefaultFolder
		{
			get
			{
				// The folder is read once from the DbImportFolder registry value under the product
				// key, falling back to the Personal folder; CreateSubKey creates the key if it is
				// absent. Setting an empty string forces a new lookup on the next read.
				if (_defaultFolder == string.Empty)
				{
					string defaultPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					string regPath = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
					RegistryKey rk = Registry.CurrentUser.CreateSubKey(regPath);
					if (rk == null) _defaultFolder = defaultPath;
					else
					{
						_defaultFolder = rk.GetValue("DbImportFolder", defaultPath).ToString();
						rk.Close();
					}
				}

				return _defaultFolder;
			}
			set { _defaultFolder = value; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/FormUserName/*'/>
		public static string FormUserName(string name)
		{
			// A name whose validated form differs from the input is returned wrapped in double
			// quotes; a name the converter leaves unchanged is returned as is.
			string canonicalName = OracleNameConverter.Instance.Validate(name, ValidateOptions.AutoGenerate);
			if (canonicalName != name)
				name = string.Format("\"{0}\"", name);

			return name;
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/GetPaths/*'/>
		public void GetPaths(out string dump, out string config, out string index)
		{
			// ValidatePaths can rewrite these fields through its ref arguments, so the values read
			// back may differ from those passed to SetPaths.
			dump = _pathImpDump;
			config = _pathImpCfg;
			index = _pathImpIndex;
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/SetPaths/*'/>
		public void SetPaths(string dump, string config, string index)
		{
			// The paths are stored as given; they are checked only when the wizard leaves
			// UseFilePage.
			_pathImpDump = dump;
			_pathImpCfg = config;
			_pathImpIndex = index;
		}

		// Always aggregate it to the current instance name
		public string Caption
		{
			get { return WizardText.IWizard_Caption + " - [" + ConnectionSupport.DataConnection.Name + "]"; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Dispose/*'/>
		public void Dispose()
		{
			// Writes DefaultFolder back to the registry, reading it first if it was never read, so
			// the next wizard starts in the same folder.
			string regPath = ServiceManager.Globals[ConfigRes.ProductKey] + @"Folders\";
			RegistryKey rk = Registry.CurrentUser.CreateSubKey(regPath);
			if (rk != null)
			{
				rk.SetValue("DbImportFolder", DefaultFolder);
				rk.Close();
			}

			// Every page ever built is disposed here, including pages still cached beyond the
			// current one.
			foreach (UserControl UBig in _pagesList)
			{
				UBig.Dispose();
			}

			_pagesList.Clear();

			// Restores the schema type captured in the constructor.
			if (_orgSchemaType != ((OracleDataConnectionSupport) _connectionSupport).SchemaType)
			{
				((OracleDataConnectionSupport) _connectionSupport).SchemaType = _orgSchemaType;
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Name/*'/>
		public string Name
		{
			get { return ConfigRes.ImportWizard_NameText; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/NeedShowWizard/*'/>
		public bool NeedShowWizard
		{
			get { return true; }
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/GetNextPage/*'/>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{
			// The current page saves its values before validation, so ValidatePage and the choice
			// of the next page see the latest input; a failed validation returns null and leaves
			// _currentPage unchanged.
			if (currentPage != null)
			{
				currentPage.SaveState(this);

				if (!ValidatePage(currentPage))
					return null;

				// Truncating after the save lets a Mode or TableMode change made on this page
				// discard the now-stale later pages before the next page is looked up.
				ClearStatesList(currentPage);
			}

			IWizardPage page = null;
			// The index is advanced first; if it now equals the cache count, no cached page exists
			// and one is built. For example, -1 with an empty cache becomes 0 == 0, which yields
			// UseFilePage. If the chain has no successor, the index is stepped back so it stays
			// valid.
			if (++_currentPage == _pagesList.Count)
			{
				switch (_mode)
				{
					case Modes.Table:
						page = GetNextPageTable(currentPage);
						break;
					case Modes.User:
						page = GetNextPageUser(currentPage);
						break;
					case Modes.Full:
						page = GetNextPageFull(currentPage);
						break;
					case Modes.Space:
						page = GetNextPageSpace(currentPage);
						break;
				}

				if (page != null)
				{
					_pagesList.Add(page);
				}
				else _currentPage--;
			}
			else
			{
				// A cached page is reused with its earlier controls and is refreshed from the
				// wizard's state below.
				page = (IWizardPage) _pagesList[_currentPage];
			}

			if (page != null)
				page.LoadState(this);

			return page;
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/GetPrevPage/*'/>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			// Going back saves state but skips validation, so incomplete input never blocks Back.
			// A previous page must exist, because the index is decremented and used directly.
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				ClearStatesList(currentPage);
			}

			IWizardPage page = (IWizardPage) _pagesList[--_currentPage];
			if (page != null)
				page.LoadState(this);

			return page;
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/GetUISequenceState/*'/>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{
			// Flags are added on top of Interior, while First and Finish replace it. The Finish
			// label goes on the last page before ProcessPage: ImportOptionsPage in most modes,
			// ImportSpacePage when no users are selected, or UsersPage in Space mode when users
			// are selected.
			var step = UISequenceStep.Interior;
			string strNextBtn = WizardText.WizardNext;

			if (currentPage is UseFilePage)
			{
				step = UISequenceStep.First;
				// The first page stays marked as needing input until its paths have passed
				// ValidatePaths.
				if (!_pathsValidated)
				{
					step |= UISequenceStep.RequiredInput;
				}
			}
			else if (currentPage is ImportOptionsPage)
			{
				step |= UISequenceStep.BeforeExecute;
				strNextBtn = WizardText.ExportFinish;
			}
			else if (currentPage is ImportSpacePage && !_usersSelect)
			{
				step |= UISequenceStep.BeforeExecute;
				strNextBtn = WizardText.ExportFinish;
			}
			else if (currentPage is UsersPage && _mode == Modes.Space && _usersSelect)
			{
				step |= UISequenceStep.BeforeExecute;
				strNextBtn = WizardText.ExportFinish;
			}
			else if (currentPage is ProcessPage)
			{
				step |= UISequenceStep.Progress | UISequenceStep.CanAbort;
			}
			else if (currentPage is FinishPage)
			{
				step = UISequenceStep.Finish;
				strNextBtn = WizardText.ExitButton;
			}
			else if ((currentPage is ImportTablePage) && (!currentPage.CanContinue))
			{
				step |= UISequenceStep.RequiredInput;
			}
			else if ((currentPage is ImportUsersPage) && (!currentPage.CanContinue))
			{
				step |= UISequenceStep.RequiredInput;
			}

			// Hold is added on any page while an asynchronous operation is pending.
			if (_waitAsync)
			{
				step |= UISequenceStep.Hold;
			}

			return new UISequenceState {Step = step, NextButtonText = strNextBtn};
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Execute/*'/>
		public void Execute()
		{
			// Execute blocks its caller but calls DoEvents every 50 ms, so the output window and
			// the wizard stay responsive while the worker runs.
			ServiceManager.Output.Window.Activate();
			_processUI = new Thread(ExecuteMethod);
			_processUI.CurrentCulture = ServiceManager.CultureInfo;
			_processUI.Start();
			while (true)
			{
				// The loop ends when the worker has stopped or aborted and the reader thread
				// either does not exist, was never started because a step before its Start threw,
				// or has also ended.
				if ((_processUI.ThreadState == System.Threading.ThreadState.Aborted ||
					 _processUI.ThreadState == System.Threading.ThreadState.Stopped) &&
					(_outputUI == null ||
					 _outputUI.ThreadState == System.Threading.ThreadState.Aborted ||
					 _outputUI.ThreadState == System.Threading.ThreadState.Stopped ||
					 _outputUI.ThreadState == System.Threading.ThreadState.Unstarted))
				{
					break;
				}

				Application.DoEvents();
				Thread.Sleep(50);
			}

			// The connection tree is refreshed only when the tool started and its output has no
			// IMP-00000 marker.
			if (!OutputSeemsFailed())
			{
				ConnectionSupport.DataConnection.ParentHierarchy.StartRefresh(ConnectionSupport.DataConnection);
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Abort/*'/>
		public void Abort()
		{
			// Abort first restores the original schema type. While the tool still runs, the user
			// must confirm, and the cancel flag is set before Kill so EndOperation and
			// ExecutionMessage report cancellation. Once the tool has exited, the worker and
			// reader threads are aborted instead.
			if (_orgSchemaType != ((OracleDataConnectionSupport) _connectionSupport).SchemaType)
			{
				((OracleDataConnectionSupport) _connectionSupport).SchemaType = _orgSchemaType;
			}

			if (_exportProcess != null)
			{
				if (!_exportProcess.HasExited)
				{
					if (
						ServiceManager.Messages.AskQuestion(null, string.Format(ResourceStrings2.AskAbortOperation, WizardText.MenuImport)))
					{
						try
						{
							_processCanceled = true;
							_exportProcess.Kill();
						}
							// Already finished
						catch (InvalidOperationException)
						{
						}
					}
				}
				else
				{
					if (_processUI != null)
						_processUI.Abort();
					if (_outputUI != null)
						_outputUI.Abort();
				}
			}
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/LoadTemplate/*'/>
		public void LoadTemplate(string fileName)
		{
		}

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/SaveTemplate/*'/>
		public void SaveTemplate(string fileName)
		{
		}
		private void FireProgressChanged()
		{
			// Raises Progress with null arguments when at least one handler is attached.
			if (_progress != null)
				_progress(this, null);
		}

		/// <summary>
		/// Table chain: UseFilePage, ModePage, ImportTablePage, then ImportTableSelectPage only for
		/// TableSelect, then ImportOptionsPage, ProcessPage and FinishPage; null after FinishPage
		/// ends the sequence.
		/// </summary>
		private IWizardPage GetNextPageTable(IWizardPage currentPage)
		{
			if (currentPage == null)
			{
				// From Nothing to First Page -> UseFilePage
				return new UseFilePage(false);
			}

			if (currentPage is UseFilePage)
			{
				// From First Page to Second Page - ModePage
				return new ModePage(false);
			}

			if (currentPage is ModePage)
			{
				//From Second Page to Third Page - Tables Page
				return new ImportTablePage();
			}

			if (currentPage is ImportTablePage)
			{
				// From Third Page to Fourth Page
				if (TableMode == TableModes.TableSelect)
					return new ImportTableSelectPage();
				else
					return new ImportOptionsPage();
			}

			if (currentPage is ImportTableSelectPage)
			{
				// From Fourth Page when TableSelect to Fifth Page
				return new ImportOptionsPage();
			}

			if (currentPage is ImportOptionsPage)
			{
				// From Fith Page to 6th Page - ProcessPage
				return new ProcessPage(false);
			}

			if (currentPage is ProcessPage)
			{
				// From 6th Page to Last Page - FinishPage
				return new FinishPage(false);
			}
			return null;
		}

		/// <summary>
		/// User chain: like the Table chain, but with ImportUsersPage in place of the table pages
		/// and no selection step.
		/// </summary>
		private IWizardPage GetNextPageUser(IWizardPage currentPage)
		{
			if (currentPage == null)
			{
				// From Nothing to First Page -> UseFilePage
				return new UseFilePage(false);
			}

			if (currentPage is UseFilePage)
			{
				// From First Page to Second Page - ModePage
				return new ModePage(false);
			}

			if (currentPage is ModePage)
			{
				// From Second Page to Third Page - ImportUsersPage
				return new ImportUsersPage();
			}

			if (currentPage is ImportUsersPage)
			{
				// From Third Page to Fourth Page
				return new ImportOptionsPage();
			}
			if (currentPage is ImportOptionsPage)
			{
				// From Fourth Page to 5th Page - ProcessPage
				return new ProcessPage(false);
			}
			if (currentPage is ProcessPage)
			{
				// From 5Th Page to last page - Finish page
				return new FinishPage(false);
			}
			return null;
		}

		/// <summary>
		/// Full chain: the same as the User chain with ImportFullPage as the third page.
		/// </summary>
		private IWizardPage GetNextPageFull(IWizardPage currentPage)
		{
			if (currentPage == null)
			{
				// From Nothing to First Page -> UseFilePage
				return new UseFilePage(false);
			}

			if (currentPage is UseFilePage)
			{
				// From First Page to Second Page - ModePage
				return new ModePage(false);
			}

			if (currentPage is ModePage)
			{
				// From Second Page to Third Page
				return new ImportFullPage();
			}

			if (currentPage is ImportFullPage)
			{
				// From Third Page to Fourth Page
				return new ImportOptionsPage();
			}
			if (currentPage is ImportOptionsPage)
			{
				// From Fourth Page to 5th Page - ProcessPage
				return new ProcessPage(false);
			}
			if (currentPage is ProcessPage)
			{
				// From 5Th Page to last page - Finish page
				return new FinishPage(false);
			}
			return null;
		}

		/// <summary>
		/// Space chain has no ImportOptionsPage: ImportSpacePage leads to UsersPage only when
		/// _usersSelect is set, and otherwise straight to ProcessPage. ImportSpacePage is
		/// subscribed to AlwaysClearStates because its input decides whether UsersPage follows.
		/// </summary>
		private IWizardPage GetNextPageSpace(IWizardPage currentPage)
		{
			if (currentPage == null)
			{
				// From Nothing to First Page -> UseFilePage
				return new UseFilePage(false);
			}

			if (currentPage is UseFilePage)
			{
				// From First Page to Second Page - ModePage
				return new ModePage(false);
			}

			if (currentPage is ModePage)
			{
				// From Second Page to Third Page
				IWizardPage page = new ImportSpacePage();
				page.ImmediateChanges += _alwaysClearStates;
				return page;
			}

			if (currentPage is ImportSpacePage)
			{
				// From Third Page to Fourth Page
				if (_usersSelect)
					return new UsersPage(false);
				return new ProcessPage(false);
			}

			if (currentPage is UsersPage)
			{
				return new ProcessPage(false);
			}

			if (currentPage is ProcessPage)
			{
				// From 5Th Page to last page - Finish page
				return new FinishPage(false);
			}
			return null;
		}

		/// <summary>
		/// UseFilePage is checked by ValidatePaths, and the result is kept for GetUISequenceState;
		/// any other page must report CanContinue, or a generic error is shown.
		/// </summary>
		private bool ValidatePage(IWizardPage currentPage)
		{
			if (currentPage is UseFilePage)
			{
				_pathsValidated = ValidatePaths();
				return _pathsValidated;
			}

			if (!currentPage.CanContinue)
			{
				ServiceManager.Messages.ShowError(null, WizardText.ImportGenericValidationError);
				return false;
			}

			return true;
		}

		private bool ValidatePaths()
		{
			// The three paths must all differ as raw strings before normalisation, so two empty
			// paths are also rejected here.
			if (_pathImpDump == _pathImpCfg || _pathImpDump == _pathImpIndex || _pathImpCfg == _pathImpIndex)
			{
				ServiceManager.Messages.ShowWarning(null, WizardText.ExportPathAnyMonotonic);
				return false;
			}

			// The dump path is normalised against DefaultFolder and may already exist, since it is
			// read. Any result other than Ok or FileExists falls through to the invalid-dump error
			// at the end.
			ValidatePathResult result = FileUtils.ValidatePath(ref _pathImpDump, DefaultFolder,
				ValidatePathOptions.Quick);

			switch (result)
			{
				case ValidatePathResult.Ok:
				case ValidatePathResult.FileExists:

					// Check other paths
					string strConflict = string.Empty;
					// An existing config or index file is listed for confirmation only when its
					// overwrite flag is set in _overwriteFiles.
					bool overw = (_overwriteFiles & OverwriteFiles.Config) == OverwriteFiles.Config;
					result = FileUtils.ValidatePath(ref _pathImpCfg, DefaultFolder,
						ValidatePathOptions.IsFile);
					switch (result)
					{
						case ValidatePathResult.InvalidFormat:
							// Fatal error
							ServiceManager.Messages.ShowError(null, WizardText.ExportImportPathInvalid);
							return false;
						case ValidatePathResult.Cancelled:
							return false;
						case ValidatePathResult.FileExists:
							if (overw)
							{
								strConflict = string.Format("{0}{1}{2}", strConflict, Environment.NewLine, _pathImpCfg);
							}
							break;
					}

					overw = (_overwriteFiles & OverwriteFiles.Index) == OverwriteFiles.Index;
					result = FileUtils.ValidatePath(ref _pathImpIndex, DefaultFolder,
						ValidatePathOptions.IsFile);
					switch (result)
					{
						// An index path with an invalid format is dropped rather than rejected,
						// because ExecuteMethod writes INDEXFILE only for a non-empty path.
						case ValidatePathResult.InvalidFormat:
							_pathImpIndex = string.Empty;
							break;
						case ValidatePathResult.Cancelled:
							return false;
						case ValidatePathResult.FileExists:
							if (overw)
							{
								strConflict = string.Format("{0}{1}{2}", strConflict, Environment.NewLine, _pathImpIndex);
							}
							break;
					}

					// Example: if the config file exists and the Config flag is set, strConflict
					// is a newline plus that path, and the user is asked once about every listed
					// file; agreeing resets _overwriteFiles to None.
					if (strConflict != string.Empty)
					{
						bool rslt = ServiceManager.Messages.AskQuestionFormatted(null,
						  ResourceStrings2.AskReplaceFile, strConflict);
						if (rslt)
							_overwriteFiles = OverwriteFiles.None;
						return rslt;
					}

					return true;
			}

			ServiceManager.Messages.ShowError(null, WizardText.ImportDumpPathInvalid);
			return false;
		}

		// failed = the process was never started or the log reports IMP-00000
		private bool OutputSeemsFailed()
		{
			return !_allowLog ||
				_extrasOutput.ToString().IndexOf("IMP-00000:") > 0;
		}

		// error = execution failed or the process returned a non-zero exit code
		private bool OperationSeemsError
		{
			get
			{
				// && binds tighter than ||, so this is a non-empty termination message or, when a
				// process exists, a non-zero exit code.
				return _strScriptTerminatedMessage != string.Empty || _exportProcess != null
					&& _exportProcess.ExitCode != 0;
			}
		}

		private void ClearStatesList(IWizardPage currentPage)
		{
			if (_clearStatesList)
			{
				// Removes every cached page after currentPage and resets the flag. Example: with
				// five pages and the current one at index 1, RemoveRange(2, 3) leaves two. If
				// currentPage is not cached, IndexOf gives -1 and the whole list is removed.
				int iCurrentIndex = _pagesList.IndexOf(currentPage);
				_pagesList.RemoveRange(iCurrentIndex + 1, (_pagesList.Count - iCurrentIndex - 1));
				_clearStatesList = false;
			}
		}

		private void ReadExecutionOutput()
		{
			// Runs on _outputUI and reads the tool's standard error until end of stream. Blank
			// lines are skipped only before the first text line, and each line kept goes to the
			// General pane and into _extrasOutput.
			OutputActive = true;
			while (true)
			{
				string line = _execTempReader.ReadLine();
				if (line == null)
					break;

				if (_extrasOutput.Length == 0)
					if (MiscUtils.IsEmpty(line))
						continue;

				_extrasOutput.Append(line + Environment.NewLine);
				ServiceManager.Output.OutputString("General", line);
			}

			OutputActive = false;
			// Called after OutputActive is cleared, so the closing message follows the last line
			// from the tool.
			EndOperation();
		}

		private void EndOperation()
		{
			// Returns early while the reader is active; the worker calls this only after a
			// failure. Cancellation prints its own message instead of the end message.
			if (OutputActive)
				return;

			if (_processCanceled)
			{
				ServiceManager.Output.OutputString("General", WizardText.ExportImportProcessBroken);
				return;
			}

			if (_strScriptTerminatedMessage != string.Empty)
				ServiceManager.Output.OutputString("General", _strScriptTerminatedMessage);

			ServiceManager.Output.OutputString("General", WizardText.ImportEnd);
		}

		private void ExecuteMethod()
		{
			// msg names the current step, so the catch block can prefix the exception text with
			// what was being done: writing the config, deleting the old log, or starting the tool.
			ServiceManager.Output.OutputString("General", WizardText.ImportStart, true);
			_strScriptTerminatedMessage = string.Empty;
			string msg = WizardText.OutputErrorToWriteConfig;
			bool configWritten = false;
			try
			{
				using (StreamWriter sw = new StreamWriter(_pathImpCfg, false, Encoding.UTF8))
				{
					// The flag is set once the writer has opened the file, so finally deletes only
					// a file this run created or overwrote.
					configWritten = true;
					string[] args = new string[5]
							  {
								  _userId,
								  "/",
								  _password,
								  "@",
								  _serverString
							  };
					// Example: user U, password P and server S give U/P@S, followed by " as " and
					// the connect mode name when the mode differs from the enum default.
					string strUserPassServer = string.Concat(args);
					if (_connectMode != default(OracleConnectMode).ToString())
						strUserPassServer = strUserPassServer + " as " + _connectMode;
					sw.WriteLine("USERID='" + strUserPassServer + "'");

					switch (_mode)
					{
						// Full mode writes TOUSER only when a new schema was given, and INCTYPE
						// only for Restore or System.
						case Modes.Full:
							// FULL
							sw.WriteLine("FULL=Y");
							if (_toNewSchema.Length > 0)
								sw.WriteLine("TOUSER=" + _toNewSchema);

							switch (_incrementType)
							{
								case IncrementType.Restore:
									sw.WriteLine("INCTYPE=RESTORE");
									break;
								case IncrementType.System:
									sw.WriteLine("INCTYPE=SYSTEM");
									break;
							}
							break;
						case Modes.Space:
							//DATAFILES
							//TABLESPACES
							//TTS_OWNERS
							sw.WriteLine("TRANSPORT_TABLESPACE=Y");
							// Space mode always writes DATAFILES; the tablespace and owner lists
							// are written only when non-empty.
							sw.WriteLine("DATAFILES=(" + _datafiles + ")");
							if (_tablespaces.Length > 0)
								sw.WriteLine("TABLESPACES=(" + _tablespaces + ")");
							if (_owners.Length > 0)
								sw.WriteLine("TTS_OWNERS=(" + _owners + ")");
							break;
						// Table mode leaves out each empty list, so an empty table list writes no
						// TABLES line.
						case Modes.Table:
							// TABLES
							if (_tableList.Length > 0)
								sw.WriteLine("TABLES=(" + _tableList + ")");
							// FROMUSER
							if (_fromUser.Length > 0)
								sw.WriteLine("FROMUSER=" + _fromUser);
							// TOUSER
							if (_toUser.Length > 0)
								sw.WriteLine("TOUSER=" + _toUser);
							break;
						// User mode writes FROMUSER and TOUSER even when they are empty.
						case Modes.User:
							// FROMUSER
							sw.WriteLine("FROMUSER=" + _fromUser);
							// TOUSER
							sw.WriteLine("TOUSER=" + _toUser);
							break;
					}

					// FILE
					sw.WriteLine("FILE=\"" + _pathImpDump + "\"");
					// LOG
					sw.WriteLine("LOG=\"" + Log + "\"");

					// INDEXFILE
					if (_pathImpIndex.Length > 0)
						sw.WriteLine("INDEXFILE=\"" + _pathImpIndex + "\"");

					// Not for transportable spaces
					if (_mode != Modes.Space)
					{
						// Each option flag maps to a Y/N parameter, with Reuse mapped to DESTROY.
						// Example: with only Rows and Indexes set, the file gets ROWS=Y and
						// INDEXES=Y, and N for the other six.
						char check;
						check = (_options & Parameters.Rows) != 0 ? 'Y' : 'N';
						sw.WriteLine("ROWS=" + check);
						check = (_options & Parameters.Indexes) != 0 ? 'Y' : 'N';
						sw.WriteLine("INDEXES=" + check);
						check = (_options & Parameters.Constraints) != 0 ? 'Y' : 'N';
						sw.WriteLine("CONSTRAINTS=" + check);
						check = (_options & Parameters.Grants) != 0 ? 'Y' : 'N';
						sw.WriteLine("GRANTS=" + check);
						check = (_options & Parameters.Reuse) != 0 ? 'Y' : 'N';
						sw.WriteLine("DESTROY=" + check);
						check = (_options & Parameters.Ignore) != 0 ? 'Y' : 'N';
						sw.WriteLine("IGNORE=" + check);
						check = (_options & Parameters.Commit) != 0 ? 'Y' : 'N';
						sw.WriteLine("COMMIT=" + check);
						check = (_options & Parameters.Show) != 0 ? 'Y' : 'N';
						sw.WriteLine("SHOW=" + check);
					}
				}

				msg = WizardText.ImportRunning;
				// Delete the previous log file
				if (File.Exists(Log))
				{
					File.Delete(Log);
				}

				msg = WizardText.RunImpExecThread;
				// The reader thread is created before the process but started only after
				// StandardError is available; Execute's Unstarted check covers a failure in
				// between.
				_outputUI = new Thread(ReadExecutionOutput);
				_outputUI.CurrentCulture = ServiceManager.CultureInfo;

				_exportProcess = new Process();
				_exportProcess.StartInfo.FileName = _exePath;
				// Redirection requires UseShellExecute to be false. Only standard error is read,
				// and standard input is closed right after start, so a prompt from the tool reads
				// end of input instead of blocking.
				_exportProcess.StartInfo.UseShellExecute = false;
				_exportProcess.StartInfo.RedirectStandardError = true;
				_exportProcess.StartInfo.RedirectStandardInput = true;
				_exportProcess.StartInfo.CreateNoWindow = true;
				_exportProcess.StartInfo.Arguments = "PARFILE='" + _pathImpCfg + "'";
				_exportProcess.Start();
				// _allowLog marks a successful start; it stays false when any earlier step throws,
				// and OutputSeemsFailed treats that as failure.
				_allowLog = true;

				_execTempReader = _exportProcess.StandardError;

				_exportProcess.StandardInput.Close();

				_outputUI.Start();

				// The worker waits for the tool to exit, while the reader may still be draining
				// output; Execute's loop waits for both threads.
				_exportProcess.WaitForExit();
			}
			catch (Exception ex)
			{
				// Puts the failing step and the quoted exception text together; a non-empty value
				// makes OperationSeemsError true and triggers EndOperation in finally.
				_strScriptTerminatedMessage = msg + "\"" + ex.Message + "\"";
			}
			finally
			{
				// The parameter file holds the password, so the file this run wrote is removed
				// once the tool has ended or could not start.
				if (configWritten)
					File.Delete(_pathImpCfg);
				// Called here only after a failure; on success, the reader thread calls
				// EndOperation when the output ends.
				if (!Common.Utils.IsEmpty(_strScriptTerminatedMessage))
					EndOperation();
			}
		}
		#region Properties

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Datafiles/progress/*'/>
		public event WizardProgressEventHandler Progress
		{
			add
			{
				// Handlers are combined in a compare-and-swap loop: the new delegate is stored
				// only if _progress still holds the value it was built from, otherwise the loop
				// retries with the current value, so concurrent subscriptions are not lost.
				WizardProgressEventHandler internalProgress = _progress;
				WizardProgressEventHandler previousProgress;

				do
				{
					previousProgress = internalProgress;
					WizardProgressEventHandler newProgress =
						(WizardProgressEventHandler) Delegate.Combine(previousProgress, value);
					internalProgress = Interlocked.CompareExchange
						(ref _progress, newProgress, previousProgress);
				} while (!ReferenceEquals(internalProgress, previousProgress));
			}

			remove
			{
				// Same retry loop with Delegate.Remove; removing a handler that was never added
				// leaves the chain unchanged.
				WizardProgressEventHandler internalProgress = _progress;
				WizardProgressEventHandler previousProgress;
				do
				{
					previousProgress = internalProgress;
					WizardProgressEventHandler newProgress =
						(WizardProgressEventHandler) Delegate.Remove(previousProgress, value);
					internalProgress = Interlocked.CompareExchange
						(ref _progress, newProgress, previousProgress);
				} while (!ReferenceEquals(internalProgress, previousProgress));
			}
		}
		#endregion // Progress

		#region Event
		private void AlwaysClearStates(object source, EventArgs args)
		{
			// Forces removal of all cached pages after the current one whenever ImportSpacePage
			// reports an immediate change.
			_clearStatesList = true;
			ClearStatesList((IWizardPage)_pagesList[_currentPage]);
		}
		#endregion
		#region Variables

		/// <include file='doc/Wizards/Export.doc.xml' path='doc/ImportWizard/Datafiles/structure/*'/>
		// Store current Mode: Full, Tables, User...
		private Modes _mode = Modes.Table;
		private TableModes _tableMode;

		// Connection
		private IDataConnectionSupport _connectionSupport;

		// User Selection
		private string _fromUser = string.Empty;
		private string _toNewSchema = string.Empty;

		// Full import
		private IncrementType _incrementType;

		// Parameters
		private string _owners;
		private Parameters _options;
		private string _tablespaces;
		private string _datafiles;
		private SchemaType _orgSchemaType;

		private string _serverString;
		private string _tableList = string.Empty;
		private string _toUser = string.Empty;

		private bool _usersSelect;

		private ArrayList _availableUsers;
		private ImageList _externalImages;
		/// <summary>
		/// Set by the Mode and TableMode setters and read and reset by ClearStatesList.
		/// </summary>
		private bool _clearStatesList;
		private int _clientVersion;
		/// <summary>
		/// Pages built so far, in navigation order; _currentPage starts at -1 so the first
		/// GetNextPage call lands on index 0.
		/// </summary>
		private ArrayList _pagesList = new ArrayList(10);
		private int _currentPage = -1;
		private string _connectMode;
		private string _password;
		private string _pathImpDump = string.Empty;
		private string _pathImpCfg = string.Empty;
		private string _pathImpIndex = string.Empty;
		/// <summary>
		/// All overwrite flags start set, so existing config and index files need confirmation;
		/// confirming clears them.
		/// </summary>
		private OverwriteFiles _overwriteFiles = OverwriteFiles.All;

		/// <summary>
		/// Empty means the folder has not yet been read from the registry.
		/// </summary>
		private string _defaultFolder = string.Empty;
		private string _userId;

		/// <summary>
		/// Holds the tool's output as read by the reader thread; checked for the IMP-00000 marker.
		/// </summary>
		private StringBuilder _extrasOutput = new StringBuilder();
		private string _strScriptTerminatedMessage = string.Empty;
		private Process _exportProcess;
		private OracleSchema _schema;
		private TextReader _execTempReader;
		private WizardProgressEventHandler _progress;
		/// <summary>
		/// Becomes true only after the import process has started.
		/// </summary>
		private bool _allowLog = false;
		private bool _processCanceled;
		private bool _waitAsync;
		private bool _pathsValidated;
		private string _outputActive = "false";
		private string _exePath;
		/// <summary>
		/// _processUI runs ExecuteMethod and _outputUI runs ReadExecutionOutput; Execute polls
		/// both, and Abort can abort both.
		/// </summary>
		private Thread _processUI;
		private Thread _outputUI;
		private EventHandler _alwaysClearStates;
		#endregion
	}
}
