/*
 * Shows a MySQL server's global system or status variables in a grid and lets the user change some
 * system variables in place. Setting ConnectionSupport builds a MySqlDataTable and loads it
 * through LoadVariables, which runs a SHOW statement on a locked connection and then adds a
 * category, a description and an editable flag to each row. An edit in the Value cell is posted
 * when the editor closes, and the table's RowUpdating and RowUpdated handlers turn it into a SET
 * GLOBAL statement on a connection they lock and release as a pair. Group expansion, focus and
 * scroll position are saved before a reload and restored after it through shared fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using JallaRel.Common;
using JallaRel.MySql;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.SqlGrammar;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards.DataExport;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlVariablesControl : ToolWindowControl, IClipboardUser
	{
		private System.ComponentModel.Container components = null;
		private DevExpress.XtraGrid.Columns.GridColumn gcName;
		private DevExpress.XtraGrid.Columns.GridColumn gcType;
		private DevExpress.XtraGrid.Columns.GridColumn gcValue;
		private DevExpress.XtraGrid.Columns.GridColumn gcDescription;
		private DevExpress.XtraGrid.Columns.GridColumn gcIsEditable;

		private CustomGridControl dgVariables;
		private JallaRel.DbTools.Controls.CustomGridView dgVariablesView;
		private MySqlDataTable dtVariables;
		private DataColumn colType;
		private DataColumn colName;
		private DataColumn colValue;
		private DataColumn colDescription;
		private DataColumn colIsEditable;
		/// <summary>
		/// Reused as the table's UpdateCommand; OnRowUpdating rewrites its text and connection for
		/// each updated row.
		/// </summary>
		private MySqlCommand cmdInsert = new MySqlCommand();
		/// <summary>
		/// Select command whose text LoadVariables picks from the variables type and server version
		/// before each fill.
		/// </summary>
		private MySqlCommand cmdSelect = new MySqlCommand();

		private PopupMenu popupMenu;
		/// <summary>
		/// Value of the Value cell captured when an edit starts.
		/// </summary>
		private object oldVariableValue;
		private IDataConnectionSupport _connectionSupport;
		private ServerVariablesType _variablesType;
		private BarButtonItem menuCopy;
		private BarButtonItem menuSelectAll;
		private bool _allowConnecting;
		/// <summary>
		/// True when the plain SHOW VARIABLES form was used; FillDescriptionField then marks no
		/// system variable as editable.
		/// </summary>
		private bool isSysVarsCommand;
		/// <summary>
		/// Maps negative group-row handles to their expanded state, filled by SaveGroups and
		/// consumed, then cleared, by RefreshVars.
		/// </summary>
		private Hashtable groups;
		/// <summary>
		/// Focus and scroll position saved by SaveGroups so RefreshVars can restore them after a
		/// reload.
		/// </summary>
		private int focusedRowHandle;
		private int topRowIndex;

		#region MyClass Constructors and Destructors
		public MySqlVariablesControl()
			: base()
		{
			// Resources are applied after the designer code so the grid column captions come from
			// MySqlRes.
			InitializeComponent();
			InitializeResources();

			this.colType.ColumnName = "Type";
			// Variable_Name and Value match the column headers MySQL returns for SHOW VARIABLES
			// and SHOW STATUS.
			this.colName.ColumnName = "Variable_Name";
			this.colValue.ColumnName = "Value";
			this.colDescription.ColumnName = "Description";
			this.colIsEditable.ColumnName = "Editable";

			// Each grid column is bound to the data column of the same name, so renaming one side
			// alone leaves the grid column empty.
			this.gcType.FieldName = this.colType.ColumnName;
			this.gcName.FieldName = this.colName.ColumnName;
			this.gcValue.FieldName = this.colValue.ColumnName;
			this.gcIsEditable.FieldName = this.colIsEditable.ColumnName;
			this.gcDescription.FieldName = this.colDescription.ColumnName;

			// Goes through the property setter, which also clears any grid filter and picks the
			// help keyword.
			this.VariablesType = ServerVariablesType.System;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The popup menu is created in SetBarManager, outside the components container, so
				// it has to be disposed on its own.
				if (popupMenu != null)
				{
					popupMenu.Dispose();
					popupMenu = null;
				}

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the Copy and Select All context menu on the first call only; later calls with
		/// another bar manager change nothing.
		/// </summary>
		public void SetBarManager(BarManager barManager)
		{
			if (popupMenu == null)
			{
				popupMenu = new PopupMenu(barManager);
				menuCopy = new BarButtonItem(barManager, SR.CopyCmdText, ServiceManager.ImageRepository.GetImageIndex((int)DocumentImage.Copy));
				menuCopy.ItemClick += new ItemClickEventHandler(OnMyMenuCopyClick);
				menuSelectAll = new BarButtonItem(barManager, SR.SelectAllCmdText);
				menuSelectAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnMyMenuSelectAllClick);
				popupMenu.AddItem(menuCopy);
				popupMenu.AddItem(menuSelectAll);
				dgVariables.PopupMenu = popupMenu;
			}
		}

		#region MyClass Properties
		[Browsable(false),
		DefaultValue(false)]
		public bool HasData
		{
			get
			{
				// False before any connection support is set, and after Save or a reload that
				// returned no rows.
				return dtVariables != null && dtVariables.Rows.Count > 0;
			}
		}
		[DefaultValue(ServerVariablesType.System)]
		public ServerVariablesType VariablesType
		{
			get
			{
				return _variablesType;
			}
			set
			{
				_variablesType = value;
				// Filters set for one variable list would not fit the other, so switching type
				// drops them.
				dgVariablesView.ActiveFilter.Clear();
				HelpKeyword = _variablesType == ServerVariablesType.System ? HelpKeywords.HealthSystemVariables : HelpKeywords.HealthStatusVariables;
			}
		}

		public bool AllowConnecting
		{
			get
			{
				return _allowConnecting;
			}
			set
			{
				_allowConnecting = value;
			}
		}


		/// <summary>
		/// Write-only; each assignment discards the old table, builds a new one and reloads without
		/// saving the current layout, forcing the connection open only when AllowConnecting is
		/// true.
		/// </summary>
		public IDataConnectionSupport ConnectionSupport
		{
			set
			{
				_connectionSupport = value;
				InitializeDataTable();
				RefreshVars(_allowConnecting, false);
			}
		}

		#endregion

		#region MyClass Methods
		/// <summary>
		/// Commits any open edit, records group and focus state, then empties the table; the
		/// recorded groups are restored by the next RefreshVars, even one called with
		/// preserveGroupes false.
		/// </summary>
		public void Save()
		{
			if (dgVariablesView.ActiveEditor != null)
				dgVariablesView.CloseEditor();
			SaveGroups();
			if (dtVariables != null)
				dtVariables.Clear();
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Escape cancels an open cell editor before the form sees the key; F5 reloads, opening
			// the connection if needed and keeping groups and focus.
			if (m.Msg == Win32Constants.WM_KEYDOWN)
			{
				Keys keyData = (Keys)(int)m.WParam;
				if (keyData == Keys.Escape && dgVariablesView.ActiveEditor != null)
				{
					dgVariablesView.HideEditor();
					return true;
				}
				if (keyData == Keys.F5)
				{
					RefreshVars(true);
					return true;
				}
			}
			return base.ProcessKeyPreview(ref m);
		}

		private void InitializeDataTable()
		{
			// Detaches the grid and drops the old columns first, because the same DataColumn
			// objects are added to the new table and a column can belong to only one table.
			if (dtVariables != null)
			{
				dgVariables.DataSource = null;
				dtVariables.Columns.Clear();
				dtVariables.Dispose();
			}
			if (_connectionSupport != null)
			{
				// The table comes from the connection support, so its connection-related setup
				// depends on that object; rows and handlers are wired here.
				dtVariables = _connectionSupport.CreateDataTable() as MySqlDataTable;
				dtVariables.Columns.AddRange(new DataColumn[]{this.colType,
					this.colName,
					this.colValue,
					this.colDescription,
					this.colIsEditable});
				dtVariables.TableName = "dtVariables";
				dtVariables.SelectCommand = cmdSelect;

				dtVariables.UpdateCommand = cmdInsert;
				// These handlers act only when CachedUpdates is off, which LoadVariables keeps on
				// during a fill.
				dtVariables.RowUpdating += new MySqlRowUpdatingEventHandler(OnRowUpdating);
				dtVariables.RowUpdated += new MySqlRowUpdatedEventHandler(OnRowUpdated);
			}
		}

		/// <summary>
		/// Case-sensitive lookup of a system variable's category; names not listed fall back to
		/// Miscellaneous, so "wait_timeout" gives Network while "version" gives Miscellaneous.
		/// Eight categories can result, which SaveGroups relies on.
		/// </summary>
		private string GetVariableGroup(string name)
		{
			string group = MySqlSR.VariableGroupMiscellaneous;
			switch (name)
			{
				case "character_set":
				case "character_sets":
				case "character_set_client":
				case "character_set_connection":
				case "character_set_database":
				case "character_set_filesystem":
				case "character_set_results":
				case "character_set_server":
				case "character_set_system":
				case "character_sets_dir":
				case "collation_connection":
				case "collation_database":
				case "collation_server":
				case "convert_character_set":
				case "date_format":
				case "datetime_format":
				case "default_week_format":
				case "ft_boolean_syntax":
				case "ft_max_word_len":
				case "ft_min_word_len":
				case "ft_query_expansion_limit":
				case "ft_stopword_file":
				case "init_connect":
				case "init_slave":
				case "max_sort_length":
				case "sql_mode":
				case "time_format":
					group = MySqlSR.VariableGroupSql;
					break;
				case "binlog_cache_size":
				case "join_buffer_size":
				case "key_cache_age_threshold":
				case "key_cache_block_size":
				case "key_cache_division_limit":
				case "max_binlog_cache_size":
				case "max_heap_table_size":
				case "max_tmp_tables":
				case "preload_buffer_size":
				case "query_alloc_block_size":
				case "query_cache_limit":
				case "query_cache_min_res_unit":
				case "query_cache_size":
				case "query_cache_type":
				case "query_prealloc_size":
				case "range_alloc_block_size":
				case "read_buffer_size":
				case "read_rnd_buffer_size":
				case "sort_buffer_size":
				case "thread_cache_size":
				case "thread_stack":
				case "tmp_table_size":
				case "transaction_alloc_block_size":
				case "transaction_prealloc_size":
					group = MySqlSR.VariableGroupMemory;
					break;
				case "back_log":
				case "connect_timeout":
				case "interactive_timeout":
				case "max_connect_errors":
				case "max_connections":
				case "max_user_connections":
				case "net_buffer_length":
				case "net_read_timeout":
				case "net_retry_count":
				case "net_write_timeout":
				case "skip_networking":
				case "slave_net_timeout":
				case "wait_timeout":
					group = MySqlSR.VariableGroupNetwork;
					break;
				case "bulk_insert_buffer_size":
				case "concurrent_insert":
				case "delay_key_write":
				case "key_buffer_size":
				case "myisam_data_pointer_size":
				case "myisam_max_sort_file_size":
				case "myisam_recover_options":
				case "myisam_repair_threads":
				case "myisam_sort_buffer_size":
				case "myisam_stats_method":
					group = MySqlSR.VariableGroupMyIsam;
					break;
				case "have_innodb":
				case "innodb_additional_mem_pool_size":
				case "innodb_autoextend_increment":
				case "innodb_buffer_pool_awe_mem_mb":
				case "innodb_buffer_pool_size":
				case "innodb_checksums":
				case "innodb_commit_concurrency":
				case "innodb_concurrency_tickets":
				case "innodb_data_file_path":
				case "innodb_data_home_dir":
				case "innodb_doublewrite":
				case "innodb_fast_shutdown":
				case "innodb_file_io_threads":
				case "innodb_file_per_table":
				case "innodb_flush_log_at_trx_commit":
				case "innodb_flush_method":
				case "innodb_force_recovery":
				case "innodb_lock_wait_timeout":
				case "innodb_locks_unsafe_for_binlog":
				case "innodb_log_arch_dir":
				case "innodb_log_buffer_size":
				case "innodb_log_file_size":
				case "innodb_log_files_in_group":
				case "innodb_log_group_home_dir":
				case "innodb_max_dirty_pages_pct":
				case "innodb_max_purge_lag":
				case "innodb_mirrored_log_groups":
				case "innodb_open_files":
				case "innodb_support_xa":
				case "innodb_sync_spin_loops":
				case "innodb_table_locks":
				case "innodb_thread_concurrency":
				case "innodb_thread_sleep_delay":
				case "tx_isolation":
					group = MySqlSR.VariableGroupInnodb;
					break;
				case "expire_logs_days":
				case "innodb_log_archive":
				case "log":
				case "log_bin":
				case "log_bin_trust_function_creators":
				case "log_error":
				case "log_queries_not_using_indexes":
				case "log_slave_updates":
				case "log_slow_queries":
				case "log_warnings":
				case "max_binlog_size":
					group = MySqlSR.VariableGroupLog;
					break;
				case "delayed_insert_limit":
				case "delayed_insert_timeout":
				case "delayed_queue_size":
				case "flush":
				case "flush_time":
				case "long_query_time":
				case "low_priority_updates":
				case "max_delayed_threads":
				case "max_join_size":
				case "max_seeks_for_key":
				case "max_write_lock_count":
				case "slow_launch_time":
					group = MySqlSR.VariableGroupPerformance;
					break;
			}
			return group;
		}

		/// <summary>
		/// Whitelist of system variables the grid lets the user change; any other name, including
		/// every status variable name, returns false. For example "max_connections" is editable and
		/// "version" is not.
		/// </summary>
		private bool IsEditable(string name)
		{
			switch (name)
			{
				case "binlog_cache_size":
				case "bulk_insert_buffer_size":
				case "connect_timeout":
				case "delay_key_write":
				case "delayed_insert_limit":
				case "delayed_insert_timeout":
				case "delayed_queue_size":
				case "flush":
				case "flush_time":
				case "interactive_timeout":
				case "join_buffer_size":
				case "key_buffer_size":
				case "log_bin_trust_function_creators":
				case "long_query_time":
				case "low_priority_updates":
				case "max_binlog_cache_size":
				case "max_binlog_size":
				case "max_connect_errors":
				case "max_connections":
				case "max_delayed_threads":
				case "max_heap_table_size":
				case "max_join_size":
				case "max_seeks_for_key":
				case "max_sort_length":
				case "max_tmp_tables":
				case "max_user_connections":
				case "max_write_lock_count":
				case "myisam_sort_buffer_size":
				case "net_buffer_length":
				case "net_read_timeout":
				case "net_retry_count":
				case "net_write_timeout":
				case "query_alloc_block_size":
				case "query_cache_limit":
				case "query_cache_min_res_unit":
				case "query_cache_size":
				case "query_cache_type":
				case "query_prealloc_size":
				case "range_alloc_block_size":
				case "read_buffer_size":
				case "read_rnd_buffer_size":
				case "slave_net_timeout":
				case "slow_launch_time":
				case "sort_buffer_size":
				case "sql_mode":
				case "thread_cache_size":
				case "tmp_table_size":
				case "tx_isolation":
				case "wait_timeout":
					return true;
				default:
					return false;
			}
		}

		[DefaultValue(false),
		Description("Set to True to group records by Categories")]
		public bool GroupByCategory
		{
			// Write-only; true groups rows by the category column, false ungroups it and keeps the
			// category column hidden.
			set
			{
				if (value == true)
					gcType.Group();
				else
				{
					gcType.UnGroup();
					gcType.Visible = false;
				}
			}
		}

		#region IDbObjectControl Members  

		/// <summary>
		/// Closes any open editor so a pending Value edit is posted through
		/// OnDgVariablesHiddenEditor.
		/// </summary>
		public void Post()
		{
			if (dgVariablesView.ActiveEditor != null)
				dgVariablesView.CloseEditor();
		}

		public void Export()
		{
			DataExportWizard wizard = new DataExportWizard(dgVariablesView);
			// The default file name is "variables." plus the extension of the wizard's current
			// export format.
			wizard.Options.DefaultFileName = "variables." + JallaRel.DbTools.Wizards.DataExport.ExportOptions.GetExtension(wizard.Options.Format);
			wizard.Caption = MySqlSR.VariablesExportWizard_NameText;
			WizardForm.Execute(wizard);
		}


		/// <summary>
		/// Runs right after Fill and before AcceptChanges, so the values written here do not leave
		/// rows marked as modified.
		/// </summary>
		private void FillDescriptionField()
		{
			string varName, varGroup, varDescription;
			bool varIsEditable;
			foreach (DataRow row in dtVariables.Rows)
			{
				varName = row[colName].ToString();
				varGroup = string.Empty;
				varDescription = string.Empty;
				varIsEditable = false;
				if (_variablesType == ServerVariablesType.Status)
				{
					varGroup = GetStatusGroup(varName);
					// Status rows are never editable and get their category from GetStatusGroup.
					varDescription = MySqlStatusVariablesSR.ResourceManager.GetString(varName, MySqlStatusVariablesSR.Culture);
				}
				else
				{
					varGroup = GetVariableGroup(varName);
					// Editable only when the variable is on the IsEditable list and the GLOBAL
					// form of SHOW VARIABLES was used.
					varIsEditable = !isSysVarsCommand && IsEditable(varName);
					varDescription = MySqlSystemVariablesSR.ResourceManager.GetString(varName, MySqlStatusVariablesSR.Culture);
				}
				row[colType] = varGroup;
				row[colDescription] = varDescription;
				row[colIsEditable] = varIsEditable;
			}
		}

		/// <summary>
		/// Records the expanded state of every group row plus focus and scroll position; with no
		/// grouping the saved groups are set to null.
		/// </summary>
		private void SaveGroups()
		{
			if (dgVariablesView.GroupCount > 0)
			{
				groups = new Hashtable();
				// Group rows have negative handles, one per category: eight for system variables
				// (GetVariableGroup) and seven for status variables (GetStatusGroup). With eight,
				// handles -8 through -1 are read.
				int groupCount = (_variablesType == ServerVariablesType.System) ? 8 : 7;
				for (int i = -groupCount; i < 0; i++)
				{
					groups.Add(i, dgVariablesView.GetRowExpanded(i));
				}
			}
			else
				groups = null;
			focusedRowHandle = dgVariablesView.FocusedRowHandle;
			topRowIndex = dgVariablesView.TopRowIndex;
		}

		#endregion

		/// <summary>
		/// Reloads the table and, when asked, puts back group expansion, focused row and scroll
		/// position. Any exception is passed to the service manager instead of being thrown, and it
		/// also clears AllowConnecting, so later connection changes do not force a connection open.
		/// </summary>
		public void RefreshVars(bool forceOpenConnection, bool preserveGroupes)
		{
			if (preserveGroupes)
				SaveGroups();
			try
			{
				LoadVariables(forceOpenConnection);
				// Groups saved by Save() are restored here even when preserveGroupes is false,
				// then discarded so they apply once.
				if (groups != null)
				{
					foreach (DictionaryEntry entry in groups)
					{
						dgVariablesView.SetRowExpanded((int)entry.Key, (bool)entry.Value);
					}
					groups = null;
				}
				if (preserveGroupes)
				{
					// The focused row may no longer exist after the reload; the first row is
					// focused then.
					if (!dgVariablesView.IsValidRowHandle(focusedRowHandle))
						focusedRowHandle = 0;
					dgVariablesView.FocusedRowHandle = focusedRowHandle;
					dgVariablesView.TopRowIndex = topRowIndex;
					dgVariablesView.SelectRow(focusedRowHandle);
				}
			}
			catch (Exception ex)
			{
				_allowConnecting = false;
				ServiceManager.HandleException(this, ex);
			}
		}

		public void RefreshVars(bool forceOpenConnection)
		{
			RefreshVars(forceOpenConnection, true);
		}

		/// <summary>
		/// Always empties the table first, so a closed connection with no forced open leaves an
		/// empty grid. The connection is locked for the fill and always unlocked, with the
		/// fatal-error flag from a failed fill.
		/// </summary>
		private void LoadVariables(bool forceOpenConnection)
		{
			if (dtVariables != null)
				dtVariables.Clear();

			if (_connectionSupport == null || (!_connectionSupport.IsOpen && !forceOpenConnection))
				return;

			if (!_connectionSupport.IsOpen)
				_connectionSupport.Open();

			if (_variablesType == ServerVariablesType.System)
			{
				// Servers numbered 40020 or above get the GLOBAL form; older ones get plain SHOW
				// VARIABLES, whose rows are then all read-only.
				if (_connectionSupport.ServerVersionNumber >= 40020)
				{
					cmdSelect.CommandText = "SHOW GLOBAL VARIABLES";
					isSysVarsCommand = false;
				}
				else
				{
					cmdSelect.CommandText = "SHOW VARIABLES";
					isSysVarsCommand = true;
				}
			}
			else
			{
				// Same choice for status variables, with 50009 as the threshold.
				if (_connectionSupport.ServerVersionNumber >= 50009)
					cmdSelect.CommandText = "SHOW GLOBAL STATUS";
				else
					cmdSelect.CommandText = "SHOW STATUS";
			}
			QueryHelper.OutputTextToSqlLog(SqlType.Sql, cmdSelect.CommandText);

			IDbConnection lockedConnection = _connectionSupport.LockIDbConnection();
			//fill datatable
			dtVariables.CachedUpdates = true;

			cmdSelect.Connection = lockedConnection as MySqlConnection;
			dtVariables.SelectCommand = cmdSelect;

			bool isFatalError = false;
			ServiceManager.Wait.Start();
			try
			{
				// The grid is detached during Fill and FillDescriptionField and rebound only after
				// AcceptChanges, so it binds a table with no pending changes.
				dgVariables.DataSource = null;
				dtVariables.Fill();
				FillDescriptionField();
				dtVariables.AcceptChanges();
				dgVariables.DataSource = dtVariables;
			}
			catch (System.Data.Common.DbException ex)
			{
				// Records whether the error is fatal so the unlock in finally can tell the
				// connection support, then rethrows to RefreshVars.
				isFatalError = _connectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				_connectionSupport.UnlockIDbConnection(lockedConnection, isFatalError);
				// The select command keeps no connection between loads; the next load assigns a
				// freshly locked one.
				dtVariables.SelectCommand.Connection = null;
				ServiceManager.Wait.Stop();
			}
			// Turning CachedUpdates off from here on lets later row updates in the grid reach the
			// server through OnRowUpdating.
			dtVariables.CachedUpdates = false;
			dgVariablesView.ClearSelection();
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dtVariables = new JallaRel.MySql.MySqlDataTable();
			this.colType = new System.Data.DataColumn();
			this.colName = new System.Data.DataColumn();
			this.colValue = new System.Data.DataColumn();
			this.colDescription = new System.Data.DataColumn();
			this.colIsEditable = new System.Data.DataColumn();
			this.dgVariables = new JallaRel.DbTools.Controls.CustomGridControl();
			this.dgVariablesView = new JallaRel.DbTools.Controls.CustomGridView();
			this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcDescription = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcIsEditable = new DevExpress.XtraGrid.Columns.GridColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgVariables)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgVariablesView)).BeginInit();
			this.SuspendLayout();
			// 
			// dtVariables
			// 
			this.colIsEditable.DataType = typeof(bool);
			// 
			// gcType
			// 
			this.gcType.Visible = false;
			// 
			// gcName
			// 
			this.gcName.Width = 30;
			this.gcName.VisibleIndex = 0;
			this.gcName.Visible = true;
			this.gcName.OptionsColumn.AllowIncrementalSearch = true;
			// 
			// gcValue
			// 
			this.gcValue.Width = 30;
			this.gcValue.VisibleIndex = 1;
			this.gcValue.Visible = true;
			// 
			// gcDescription
			// 
			this.gcDescription.Width = 40;
			this.gcDescription.VisibleIndex = 2;
			this.gcDescription.Visible = true;
			// 
			// gcIsEditable
			// 
			this.gcIsEditable.Visible = false;
			// 
			// dgVariables
			// 
			this.dgVariables.EmbeddedNavigator.Name = "";
			this.dgVariables.Enabled = true;
			this.dgVariables.Location = new System.Drawing.Point(0, 0);
			this.dgVariables.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.dgVariables.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dgVariables.MainView = this.dgVariablesView;
			this.dgVariables.Name = "dgVariables";
			this.dgVariables.TabIndex = 0;
			this.dgVariables.Dock = DockStyle.Fill;
			this.dgVariables.BeforeShowPopupMenu += new ShowPopupMenuHandler(OnMenuPopup);
			// 
			// dgVariablesView
			// 
			this.dgVariablesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.dgVariablesView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[]{this.gcType,
				this.gcName,this.gcValue,this.gcDescription,this.gcIsEditable});
			this.dgVariablesView.GridControl = this.dgVariables;
			this.dgVariablesView.Name = "dgVariablesView";
			this.dgVariablesView.OptionsCustomization.AllowColumnMoving = false;
			this.dgVariablesView.OptionsCustomization.AllowColumnResizing = true;
			this.dgVariablesView.OptionsCustomization.AllowFilter = true;
			this.dgVariablesView.OptionsCustomization.AllowGroup = false;
			this.dgVariablesView.OptionsCustomization.AllowSort = true;
			this.dgVariablesView.OptionsHint.ShowCellHints = true;
			this.dgVariablesView.OptionsHint.ShowColumnHeaderHints = false;
			this.dgVariablesView.OptionsMenu.EnableColumnMenu = true;
			this.dgVariablesView.OptionsMenu.EnableFooterMenu = true;
			this.dgVariablesView.OptionsMenu.EnableGroupPanelMenu = false;
			this.dgVariablesView.OptionsNavigation.EnterMoveNextColumn = false;
			this.dgVariablesView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.dgVariablesView.OptionsSelection.EnableAppearanceFocusedRow = true;
			this.dgVariablesView.OptionsSelection.InvertSelection = true;
			this.dgVariablesView.OptionsSelection.MultiSelect = true;
			this.dgVariablesView.OptionsView.NewItemRowPosition = NewItemRowPosition.None;
			this.dgVariablesView.OptionsView.ShowColumnHeaders = true;
			this.dgVariablesView.OptionsView.ShowDetailButtons = true;
			this.dgVariablesView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Default;
			this.dgVariablesView.OptionsView.ShowGroupPanel = false;
			this.dgVariablesView.OptionsView.ShowIndicator = true;
			this.dgVariablesView.InvalidRowException += new DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventHandler(OnViewInvalidRowException);
			this.dgVariablesView.ShowingEditor += new System.ComponentModel.CancelEventHandler(OnDgVariablesShowingEditor);
			this.dgVariablesView.HiddenEditor += new EventHandler(OnDgVariablesHiddenEditor);
			this.dgVariablesView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(OnDgVariablesViewRowCellStyle);
			//
			// MySqlVariablesControl
			//
			this.ClientSize = new System.Drawing.Size(536, 565);
			this.Controls.Add(this.dgVariables);
			this.Name = "MySqlVariablesControl";
			((System.ComponentModel.ISupportInitialize)(this.dgVariablesView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgVariables)).EndInit();
			this.ResumeLayout(false);
		}

		private void InitializeResources()
		{
			this.gcType.Caption = MySqlRes.MySqlVariablesControl_gcTypeCaption;
			this.gcName.Caption = MySqlRes.MySqlVariablesControl_gcNameCaption;
			this.gcValue.Caption = MySqlRes.MySqlVariablesControl_gcValueCaption;
			this.gcDescription.Caption = MySqlRes.MySqlVariablesControl_gcDescriptionCaption;
			this.gcIsEditable.Caption = MySqlRes.MySqlVariablesControl_gcIsEditableCaption;
		}
		#endregion

		/// <summary>
		/// Lets the editor open only on the Value cell of a row flagged editable, and records the
		/// value it held before the edit.
		/// </summary>
		private void OnDgVariablesShowingEditor(object sender, CancelEventArgs e)
		{
			if (dgVariablesView.FocusedColumn != gcValue)
				e.Cancel = true;
			else
			{
				// The focused row is reached through DbDataRowView to read the editable flag set
				// by FillDescriptionField.
				DataRow variableRow = ((DbDataRowView)dgVariablesView.GetRow(dgVariablesView.FocusedRowHandle)).InnerRow;
				if (!(bool)variableRow[colIsEditable])
					e.Cancel = true;
			}
			if (!e.Cancel)
				oldVariableValue = dgVariablesView.FocusedValue;
		}

		/// <summary>
		/// When the Value editor closes on a modified row, UpdateCurrentRow posts it, which leads
		/// to OnRowUpdating and OnRowUpdated.
		/// </summary>
		private void OnDgVariablesHiddenEditor(object sender, EventArgs e)
		{
			if (dgVariablesView.FocusedColumn != gcValue)
				return;
			if (dgVariablesView.FocusedRowModified)
				dgVariablesView.UpdateCurrentRow();
		}

		//row updates
		private void OnRowUpdating(object sender, MySqlRowUpdatingEventArgs e)
		{
			// Builds "SET GLOBAL name=value" from the row. A blank or whitespace value is wrapped
			// in quotes, so "" becomes '' and "  " becomes '  '; any other value is inserted as
			// typed, for example "SET GLOBAL wait_timeout=600".
			MySqlDataTable dt = (MySqlDataTable)e.Row.Table;
			if (!dt.CachedUpdates)
			{
				// The connection support is read from the table's extended properties; without it
				// the update connection is cleared and an exception stops the update.
				IDataConnectionSupport cs = dt.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				if (cs != null)
				{
					string varVal = e.Row[colValue].ToString();
					if (varVal.Trim() == string.Empty)
						varVal = "'" + varVal + "'";
					dt.UpdateCommand.CommandText = string.Format("SET GLOBAL {0}={1}", e.Row[colName], varVal);
					// The connection locked here stays locked until OnRowUpdated releases it, so
					// the two handlers must run as a pair.
					dt.UpdateCommand.Connection = (MySqlConnection)cs.LockIDbConnection();
				}
				else
				{
					dt.UpdateCommand.Connection = null;
					throw new DbToolsException(SR.NoConnection);
				}

			}
		}

		private void OnRowUpdated(object sender, MySqlRowUpdatedEventArgs e)
		{
			// A concurrency error on a row is not treated as a stop; the update goes on with the
			// other rows.
			if (e.Errors is System.Data.DBConcurrencyException)
				e.Status = UpdateStatus.Continue;

			MySqlDataTable dt = (MySqlDataTable)e.Row.Table;
			if (!dt.CachedUpdates)
			{
				IDataConnectionSupport cs = dt.ExtendedProperties["ConnectionSupport"] as IDataConnectionSupport;
				if (cs != null)
				{
					// Releases the connection OnRowUpdating locked for this row and clears it from
					// the command.
					cs.UnlockIDbConnection(dt.UpdateCommand.Connection, false);
					dt.UpdateCommand.Connection = null;
				}
			}
		}

		/// <summary>
		/// Shows the names of editable variables in bold; other cells and rows keep the default
		/// style.
		/// </summary>
		private void OnDgVariablesViewRowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
		{
			if (e.Column == gcName)
			{
				DataRow variableRow = ((DbDataRowView)dgVariablesView.GetRow(e.RowHandle)).InnerRow;
				if (!(bool)variableRow[colIsEditable])
					return;
				WinUtils.FixFPU();
				e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
			}
		}

		private void OnMyMenuCopyClick(object sender, ItemClickEventArgs e)
		{
			Copy();
		}

		#region IClipboardUser Members

		public bool CanCopy
		{
			get
			{
				// Copy is offered only while the grid has focus and at least one row is selected.
				return ActiveControl == dgVariables && dgVariablesView.SelectedRowsCount > 0;
			}
		}

		public void Copy()
		{
			dgVariablesView.CopyToClipboard();
		}

		/// <summary>
		/// Cut and paste are not supported: both report false and the methods do nothing.
		/// </summary>
		public bool CanPaste
		{
			get
			{
				return false;
			}
		}

		public void Cut()
		{
		}

		public bool CanCut
		{
			get
			{
				return false;
			}
		}

		public void Paste()
		{
		}

		/// <summary>
		/// Selects every row so Copy puts the whole list on the clipboard.
		/// </summary>
		private void OnMyMenuSelectAllClick(object sender, ItemClickEventArgs e)
		{
			dgVariablesView.SelectAll();
		}
		#endregion

		/// <summary>
		/// Row validation errors are thrown again rather than handled by the grid's own prompt.
		/// </summary>
		private void OnViewInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
		{
			e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.ThrowException;
		}

		/// <summary>
		/// Case-sensitive lookup of a status variable's category; unlisted names fall back to
		/// Miscellaneous, so "Threads_running" gives Threads and "Slow_queries" gives
		/// Miscellaneous. Seven categories can result, which SaveGroups relies on.
		/// </summary>
		private string GetStatusGroup(string name)
		{
			string group = MySqlSR.VariableGroupMiscellaneous;
			switch (name)
			{
				case "Com_alter_event":
				case "Com_create_event":
				case "Com_drop_event":
				case "Com_show_create_event":
				case "Com_show_engine_logs":
				case "Com_show_engine_mutex":
				case "Com_show_engine_status":
				case "Com_show_events":
				case "Com_show_plugins":
				case "Com_admin_commands":
				case "Com_alter_db":
				case "Com_alter_table":
				case "Com_analyze":
				case "Com_backup_table":
				case "Com_begin":
				case "Com_change_db":
				case "Com_change_master":
				case "Com_check":
				case "Com_checksum":
				case "Com_commit":
				case "Com_create_db":
				case "Com_create_function":
				case "Com_create_index":
				case "Com_create_table":
				case "Com_dealloc_sql":
				case "Com_delete":
				case "Com_delete_multi":
				case "Com_do":
				case "Com_drop_db":
				case "Com_drop_function":
				case "Com_drop_index":
				case "Com_drop_table":
				case "Com_drop_user":
				case "Com_execute_sql":
				case "Com_flush":
				case "Com_grant":
				case "Com_ha_close":
				case "Com_ha_open":
				case "Com_ha_read":
				case "Com_help":
				case "Com_insert":
				case "Com_insert_select":
				case "Com_kill":
				case "Com_load":
				case "Com_load_master_data":
				case "Com_load_master_table":
				case "Com_lock_tables":
				case "Com_optimize":
				case "Com_preload_keys":
				case "Com_prepare_sql":
				case "Com_purge":
				case "Com_purge_before_date":
				case "Com_rename_table":
				case "Com_repair":
				case "Com_replace":
				case "Com_replace_select":
				case "Com_reset":
				case "Com_restore_table":
				case "Com_revoke":
				case "Com_revoke_all":
				case "Com_rollback":
				case "Com_savepoint":
				case "Com_select":
				case "Com_set_option":
				case "Com_show_binlog_events":
				case "Com_show_binlogs":
				case "Com_show_charsets":
				case "Com_show_collations":
				case "Com_show_column_types":
				case "Com_show_create_db":
				case "Com_show_create_table":
				case "Com_show_create":
				case "Com_show_databases":
				case "Com_show_errors":
				case "Com_show_fields":
				case "Com_show_grants":
				case "Com_show_innodb_status":
				case "Com_show_keys":
				case "Com_show_logs":
				case "Com_show_master_status":
				case "Com_show_ndb_status":
				case "Com_show_new_master":
				case "Com_show_open_tables":
				case "Com_show_privileges":
				case "Com_show_processlist":
				case "Com_show_slave_hosts":
				case "Com_show_slave_status":
				case "Com_show_status":
				case "Com_show_storage_engines":
				case "Com_show_tables":
				case "Com_show_triggers":
				case "Com_show_variables":
				case "Com_show_warnings":
				case "Com_slave_start":
				case "Com_slave_stop":
				case "Com_stmt_close":
				case "Com_stmt_execute":
				case "Com_stmt_fetch":
				case "Com_stmt_prepare":
				case "Com_stmt_reset":
				case "Com_stmt_send_long_data":
				case "Com_truncate":
				case "Com_unlock_tables":
				case "Com_update":
				case "Com_update_multi":
				case "Com_xa_commit":
				case "Com_xa_end":
				case "Com_xa_prepare":
				case "Com_xa_recover":
				case "Com_xa_rollback":
				case "Com_xa_start":
					group = MySqlSR.VariableGroupCommands;
					break;
				case "Handler_commit":
				case "Handler_delete":
				case "Handler_discover":
				case "Handler_prepare":
				case "Handler_read_first":
				case "Handler_read_key":
				case "Handler_read_next":
				case "Handler_read_prev":
				case "Handler_read_rnd":
				case "Handler_read_rnd_next":
				case "Handler_rollback":
				case "Handler_savepoint":
				case "Handler_savepoint_rollback":
				case "Handler_update":
				case "Handler_write":
					group = MySqlSR.VariableGroupHandler;
					break;
				case "Innodb_buffer_pool_pages_data":
				case "Innodb_buffer_pool_pages_dirty":
				case "Innodb_buffer_pool_pages_flushed":
				case "Innodb_buffer_pool_pages_free":
				case "Innodb_buffer_pool_pages_latched":
				case "Innodb_buffer_pool_pages_misc":
				case "Innodb_buffer_pool_pages_total":
				case "Innodb_buffer_pool_read_ahead_rnd":
				case "Innodb_buffer_pool_read_ahead_seq":
				case "Innodb_buffer_pool_read_requests":
				case "Innodb_buffer_pool_reads":
				case "Innodb_buffer_pool_wait_free":
				case "Innodb_buffer_pool_write_requests":
				case "Innodb_data_fsyncs":
				case "Innodb_data_pending_fsyncs":
				case "Innodb_data_pending_reads":
				case "Innodb_data_pending_writes":
				case "Innodb_data_read":
				case "Innodb_data_reads":
				case "Innodb_data_writes":
				case "Innodb_data_written":
				case "Innodb_dblwr_pages_written":
				case "Innodb_dblwr_writes":
				case "Innodb_log_waits":
				case "Innodb_log_write_requests":
				case "Innodb_log_writes":
				case "Innodb_os_log_fsyncs":
				case "Innodb_os_log_pending_fsyncs":
				case "Innodb_os_log_pending_writes":
				case "Innodb_os_log_written":
				case "Innodb_page_size":
				case "Innodb_pages_created":
				case "Innodb_pages_read":
				case "Innodb_pages_written":
				case "Innodb_row_lock_current_waits":
				case "Innodb_row_lock_time":
				case "Innodb_row_lock_time_avg":
				case "Innodb_row_lock_time_max":
				case "Innodb_row_lock_waits":
				case "Innodb_rows_deleted":
				case "Innodb_rows_inserted":
				case "Innodb_rows_read":
				case "Innodb_rows_updated":
					group = MySqlSR.VariableGroupInnodb;
					break;
				case "Ssl_accept_renegotiates":
				case "Ssl_accepts":
				case "Ssl_callback_cache_hits":
				case "Ssl_cipher":
				case "Ssl_cipher_list":
				case "Ssl_client_connects":
				case "Ssl_connect_renegotiates":
				case "Ssl_ctx_verify_depth":
				case "Ssl_ctx_verify_mode":
				case "Ssl_default_timeout":
				case "Ssl_finished_accepts":
				case "Ssl_finished_connects":
				case "Ssl_session_cache_hits":
				case "Ssl_session_cache_misses":
				case "Ssl_session_cache_mode":
				case "Ssl_session_cache_overflows":
				case "Ssl_session_cache_size":
				case "Ssl_session_cache_timeouts":
				case "Ssl_sessions_reused":
				case "Ssl_used_session_cache_entries":
				case "Ssl_verify_depth":
				case "Ssl_verify_mode":
				case "Ssl_version":
					group = MySqlSR.VariableGroupSsl;
					break;
				case "Threads_cached":
				case "Threads_connected":
				case "Threads_created":
				case "Threads_running":
					group = MySqlSR.VariableGroupThreads;
					break;
				case "Open_files":
				case "Open_streams":
				case "Open_tables":
				case "Opened_tables":
				case "Questions":
				case "Uptime":
					group = MySqlSR.VariableGroupGeneral;
					break;
			}
			return group;
		}

		/// <summary>
		/// Updates the menu items just before the grid shows its context menu: Copy follows
		/// CanCopy, and Select All needs at least one row.
		/// </summary>
		private void OnMenuPopup(object sender, Point p)
		{
			menuCopy.Enabled = CanCopy;
			menuSelectAll.Enabled = dgVariablesView.RowCount > 0;
		}
	}
}
