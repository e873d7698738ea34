internal partial class MySqlVariablesControl : DbBaseControl, JallaRel.DbTools.IClipboardUser
{
	/// <summary>
	/// Assigns the DataTable column names before the grid columns' FieldName values, so that each
	/// grid column binds to its matching table column by name. Scope is set last because its setter
	/// clears the view's filter and sets the title, and the view only exists after
	/// InitializeComponent has run.
	/// </summary>
	public MySqlVariablesControl()
	{
		updateCommand = new CommandWrapper();
		selectCommand = new CommandWrapper();
		InitializeComponent();
		LocalizeCaptions();
		typeDataColumn.ColumnName = "Type";
		nameDataColumn.ColumnName = "Variable_Name";
		valueDataColumn.ColumnName = "Value";
		descriptionDataColumn.ColumnName = "Description";
		editableDataColumn.ColumnName = "Editable";
		colType.FieldName = typeDataColumn.ColumnName;
		colName.FieldName = nameDataColumn.ColumnName;
		colValue.FieldName = valueDataColumn.ColumnName;
		colEditable.FieldName = editableDataColumn.ColumnName;
		colDescription.FieldName = descriptionDataColumn.ColumnName;
		Scope = VariablesScope.b;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The popup menu is created lazily in CreateContextMenu and is not added to the
			// components container, so it has to be disposed and cleared here on its own.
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
	/// Builds the menu only on the first call. Later calls do nothing, even if they pass a
	/// different BarManager. The Copy and Select All items are enabled or disabled each time the
	/// menu opens, in OnPopupMenuShowing.
	/// </summary>
	public void CreateContextMenu(DevExpress.XtraBars.BarManager barManager)
	{
		if (popupMenu == null)
		{
			popupMenu = new DevExpress.XtraBars.PopupMenu(barManager);
			copyItem = new DevExpress.XtraBars.BarButtonItem(barManager, UiStrings.ah5(), ImageLibrary.a(107));
			copyItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnCopyItemClick);
			selectAllItem = new DevExpress.XtraBars.BarButtonItem(barManager, UiStrings.h6());
			selectAllItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(OnSelectAllItemClick);
			popupMenu.AddItem(copyItem);
			popupMenu.AddItem(selectAllItem);
			variablesGrid.a(popupMenu);
		}
	}

	public bool HasRows
	{
		get
		{
			// Before any connection has been assigned there may be no table, and this reports
			// false instead of throwing.
			if (variablesTable != null)
			{
				return variablesTable.Rows.Count > 0;
			}
			return false;
		}
	}

	public VariablesScope Scope
	{
		get
		{
			return scope;
		}
		// Changing the scope only resets the filter and the title. It does not reload rows, so the
		// caller must call ReloadVariables or RefreshVariables to fetch data for the new scope.
		set
		{
			scope = value;
			variablesView.ActiveFilter.Clear();
			if (scope == VariablesScope.b)
			{
				SetTitle(ScopeTexts.au);
			}
			else
			{
				SetTitle(ScopeTexts.av);
			}
		}
	}

	public bool IsReady
	{
		get
		{
			return isReady;
		}
		set
		{
			isReady = value;
		}
	}

	public JallaRel.DbTools.IDataConnectionSupport DataConnection
	{
		// Rebuilds the table for the new connection and loads it at once. IsReady is passed as
		// openConnection, so a closed connection is opened only when the control is ready.
		// Otherwise rows load only if the connection is already open.
		set
		{
			connection = value;
			CreateVariablesTable();
			ReloadVariables(isReady, keepViewState: false);
		}
	}

	public void ClearData()
	{
		// Closes any open editor first so a pending value edit is committed before the rows are
		// cleared. SaveViewState keeps the group expansion, and ReloadVariables reapplies that
		// expansion even when keepViewState is false.
		if (variablesView.ActiveEditor != null)
		{
			variablesView.CloseEditor();
		}
		SaveViewState();
		if (variablesTable != null)
		{
			variablesTable.Clear();
		}
	}

	protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
	{
		// 256 is the Windows WM_KEYDOWN message. Escape cancels an open cell editor, and F5
		// reloads the rows while keeping the focus and scroll position, opening the connection if
		// needed.
		if (m.Msg == 256)
		{
			System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)(int)m.WParam;
			if (keys == System.Windows.Forms.Keys.Escape && variablesView.ActiveEditor != null)
			{
				variablesView.HideEditor();
				return true;
			}
			if (keys == System.Windows.Forms.Keys.F5)
			{
				RefreshVariables(openConnection: true);
				return true;
			}
		}
		return base.ProcessKeyPreview(ref m);
	}

	private void CreateVariablesTable()
	{
		// The same five DataColumn objects are reused for every table. A DataColumn can belong to
		// only one DataTable, so they must be removed from the old table before they are added to
		// the new one. The grid is detached first so it does not bind to a table being torn down.
		if (variablesTable != null)
		{
			variablesGrid.DataSource = null;
			variablesTable.Columns.Clear();
			variablesTable.Dispose();
		}
		if (connection != null)
		{
			// Registers the shared select and update command wrappers and both OnTableRowUpdate
			// overloads as the table's row-update handlers. This is how edits in the Value column
			// become SET statements.
			variablesTable = connection.CreateDataTable() as ConnectionDataTable;
			variablesTable.Columns.AddRange(new System.Data.DataColumn[5] { typeDataColumn, nameDataColumn, valueDataColumn, descriptionDataColumn, editableDataColumn });
			variablesTable.TableName = "dtVariables";
			variablesTable.d(selectCommand);
			variablesTable.b(updateCommand);
			variablesTable.a(new RowUpdateHandler(OnTableRowUpdate));
			variablesTable.b(new FillErrorHandler(OnTableRowUpdate));
		}
	}

	/// <summary>
	/// Maps a variable name to a grouping category by exact, case-sensitive match. Names not listed
	/// keep the default from ErrorMessages.g(). For example, "innodb_buffer_pool_size" and
	/// "tx_isolation" both get ErrorMessages.j(). Including the default, there are eight possible
	/// values, which matches the eight group handles (-8 to -1) that SaveViewState records for
	/// scope b.
	/// </summary>
	private string GetVariableCategory(string variableName)
	{
		string category = ErrorMessages.g();
		switch (variableName)
		{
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
				category = ErrorMessages.j();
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
				category = ErrorMessages.i();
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
				category = ErrorMessages.h();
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
				category = ErrorMessages.f();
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
				category = ErrorMessages.e();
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
				category = ErrorMessages.d();
				break;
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
				category = ErrorMessages.c();
				break;
		}
		return category;
	}

	/// <summary>
	/// Returns true only for the names listed, matched exactly. FillRowDetails also requires a
	/// non-legacy server before a row is marked editable.
	/// </summary>
	private bool IsVariableEditable(string variableName)
	{
		switch (variableName)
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
		}
		return false;
	}

	/// <summary>
	/// Uses the same exact-match scheme for status counters, with seven possible values including
	/// the default ErrorMessages.g(). This matches the seven group handles (-7 to -1) that
	/// SaveViewState records outside scope b. The Innodb_ counters share ErrorMessages.j() with the
	/// InnoDB variables.
	/// </summary>
	private string GetStatusCategory(string statusName)
	{
		string category = ErrorMessages.g();
		switch (statusName)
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
				category = ErrorMessages.m();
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
				category = ErrorMessages.k();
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
				category = ErrorMessages.j();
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
				category = ErrorMessages.b();
				break;
			case "Threads_cached":
			case "Threads_connected":
			case "Threads_created":
			case "Threads_running":
				category = ErrorMessages.a();
				break;
			case "Open_files":
			case "Open_streams":
			case "Open_tables":
			case "Opened_tables":
			case "Questions":
			case "Uptime":
				category = ErrorMessages.l();
				break;
		}
		return category;
	}

	public bool Grouped
	{
		// true groups the rows by the hidden category column. false removes the grouping and hides
		// that column again.
		set
		{
			if (value)
			{
				colType.Group();
				return;
			}
			colType.UnGroup();
			colType.Visible = false;
		}
	}

	public void CloseActiveEditor()
	{
		if (variablesView.ActiveEditor != null)
		{
			variablesView.CloseEditor();
		}
	}

	public void RunGridCommand()
	{
		ActionRunner.b(new GridViewCommand(variablesView));
	}

	private void FillRowDetails()
	{
		// Fills the three derived columns for every fetched row. This runs while CachedUpdates is
		// true, and LoadVariables calls AcceptChanges afterwards, so these writes never produce
		// SET statements. Editable stays false outside scope b and on legacy servers.
		foreach (System.Data.DataRow row in variablesTable.Rows)
		{
			string text = row[nameDataColumn].ToString();
			string category = string.Empty;
			string description = string.Empty;
			bool editable = false;
			if (scope != VariablesScope.b)
			{
				category = GetStatusCategory(text);
				description = VariableDescriptions.ey().GetString(text, VariableDescriptions.ex());
			}
			else
			{
				category = GetVariableCategory(text);
				editable = !legacyServer && IsVariableEditable(text);
				description = StatusDescriptions.e9().GetString(text, VariableDescriptions.ex());
			}
			row[typeDataColumn] = category;
			row[descriptionDataColumn] = description;
			row[editableDataColumn] = editable;
		}
	}

	private void SaveViewState()
	{
		// Group rows have negative handles. The loop records the expanded state of one handle per
		// possible category value. In scope b it covers -8 to -1, eight entries; otherwise it
		// covers -7 to -1, seven entries. With no grouping, null means nothing is restored.
		if (variablesView.GroupCount > 0)
		{
			expandedGroups = new System.Collections.Hashtable();
			int num = ((scope == VariablesScope.b) ? (-8) : (-7));
			while (num < 0)
			{
				expandedGroups.Add(num, variablesView.GetRowExpanded(num));
				num++;
			}
		}
		else
		{
			expandedGroups = null;
		}
		focusedRowHandle = variablesView.FocusedRowHandle;
		topRowIndex = variablesView.TopRowIndex;
	}

	public void ReloadVariables(bool openConnection, bool keepViewState)
	{
		// Saving happens before LoadVariables clears the table, while the current focus and
		// expansion are still readable.
		if (keepViewState)
		{
			SaveViewState();
		}
		try
		{
			LoadVariables(openConnection);
			// The group expansion is applied after the new rows are loaded, so the group rows
			// exist again. The field is then cleared so a saved state is applied only once.
			if (expandedGroups != null)
			{
				System.Collections.IEnumerator enumerator = expandedGroups.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						System.Collections.DictionaryEntry dictionaryEntry = (System.Collections.DictionaryEntry)enumerator.Current;
						variablesView.SetRowExpanded((int)dictionaryEntry.Key, (bool)dictionaryEntry.Value);
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				expandedGroups = null;
			}
			if (keepViewState)
			{
				// The row count can shrink between loads. A saved focused handle that no longer
				// exists falls back to handle 0, the first row.
				if (!variablesView.IsValidRowHandle(focusedRowHandle))
				{
					focusedRowHandle = 0;
				}
				variablesView.FocusedRowHandle = focusedRowHandle;
				variablesView.TopRowIndex = topRowIndex;
				variablesView.SelectRow(focusedRowHandle);
			}
		}
		catch (System.Exception error)
		{
			// Any load failure marks the control not ready and hands the exception to the service
			// manager instead of letting it escape to the caller.
			isReady = false;
			JallaRel.DbTools.ServiceManager.HandleException(this, error);
		}
	}

	public void RefreshVariables(bool openConnection)
	{
		ReloadVariables(openConnection, keepViewState: true);
	}

	private void LoadVariables(bool openConnection)
	{
		if (variablesTable != null)
		{
			variablesTable.Clear();
		}
		// With no connection, or a closed connection when openConnection is false, the table is
		// left empty and no query runs.
		if (connection == null || (!connection.IsOpen && !openConnection))
		{
			return;
		}
		if (!connection.IsOpen)
		{
			connection.Open();
		}
		if (scope == VariablesScope.b)
		{
			// Scope b reads server variables and every other scope reads status counters. Servers
			// reporting a version number below 40020 get the plain SHOW VARIABLES form and are
			// flagged as legacy, which makes every variable read-only in FillRowDetails.
			if (connection.ServerVersionNumber >= 40020)
			{
				selectCommand.CommandText = "SHOW GLOBAL VARIABLES";
				legacyServer = false;
			}
			else
			{
				selectCommand.CommandText = "SHOW VARIABLES";
				legacyServer = true;
			}
		}
		else if (connection.ServerVersionNumber >= 50009)
		{
			selectCommand.CommandText = "SHOW GLOBAL STATUS";
		}
		else
		{
			selectCommand.CommandText = "SHOW STATUS";
		}
		// The connection is locked for the whole fill and unlocked in the finally block. The
		// unlock passes whether the DbException was judged fatal. CachedUpdates suppresses the SET
		// logic in the row-update handlers while rows are filled.
		System.Data.IDbConnection iDbConnection = connection.LockIDbConnection();
		variablesTable.CachedUpdates = true;
		selectCommand.Connection = iDbConnection as DbConnectionAdapter;
		variablesTable.d(selectCommand);
		bool flag = false;
		JallaRel.DbTools.ServiceManager.Wait.Start();
		try
		{
			// The grid is detached while the table is filled and annotated. AcceptChanges marks
			// the rows unchanged, so the next edit is the only pending change, and then the grid
			// is rebound.
			variablesGrid.DataSource = null;
			variablesTable.Fill();
			FillRowDetails();
			variablesTable.AcceptChanges();
			variablesGrid.DataSource = variablesTable;
		}
		catch (System.Data.Common.DbException ex)
		{
			flag = connection.IsFatalError(ex);
			throw;
		}
		finally
		{
			connection.UnlockIDbConnection(iDbConnection, flag);
			variablesTable.SelectCommand.Connection = null;
			JallaRel.DbTools.ServiceManager.Wait.Stop();
		}
		// This is reached only when the fill succeeded. From here on, edits to the Value column
		// are pushed to the server by OnTableRowUpdate.
		variablesTable.CachedUpdates = false;
		variablesView.ClearSelection();
	}

	/// <summary>
	/// Designer-style setup. The Editable column is typed bool, which the casts in OnShowingEditor
	/// and OnRowCellStyle depend on. Type and Editable are hidden columns, user grouping is turned
	/// off, and multi-select is on so that Copy and Select All can act on several rows.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		variablesGrid = new SessionGrid();
		variablesView = new SessionGridView();
		colValue = new DevExpress.XtraGrid.Columns.GridColumn();
		colType = new DevExpress.XtraGrid.Columns.GridColumn();
		colName = new DevExpress.XtraGrid.Columns.GridColumn();
		colDescription = new DevExpress.XtraGrid.Columns.GridColumn();
		colEditable = new DevExpress.XtraGrid.Columns.GridColumn();
		variablesTable = new ConnectionDataTable();
		typeDataColumn = new System.Data.DataColumn();
		nameDataColumn = new System.Data.DataColumn();
		valueDataColumn = new System.Data.DataColumn();
		descriptionDataColumn = new System.Data.DataColumn();
		editableDataColumn = new System.Data.DataColumn();
		((System.ComponentModel.ISupportInitialize)variablesGrid).BeginInit();
		((System.ComponentModel.ISupportInitialize)variablesView).BeginInit();
		SuspendLayout();
		editableDataColumn.DataType = typeof(bool);
		colType.Visible = false;
		colName.Width = 30;
		colName.VisibleIndex = 0;
		colName.Visible = true;
		colValue.Width = 30;
		colValue.VisibleIndex = 1;
		colValue.Visible = true;
		colDescription.Width = 40;
		colDescription.VisibleIndex = 2;
		colDescription.Visible = true;
		colEditable.Visible = false;
		variablesGrid.EmbeddedNavigator.Name = "";
		variablesGrid.Enabled = true;
		variablesGrid.Location = new System.Drawing.Point(0, 0);
		variablesGrid.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		variablesGrid.LookAndFeel.UseDefaultLookAndFeel = false;
		variablesGrid.MainView = variablesView;
		variablesGrid.Name = "dgVariables";
		variablesGrid.TabIndex = 0;
		variablesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
		variablesGrid.a(new PopupMenuHandler(OnPopupMenuShowing));
		variablesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
		variablesView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[5] { colType, colName, colValue, colDescription, colEditable });
		variablesView.GridControl = variablesGrid;
		variablesView.Name = "dgVariablesView";
		variablesView.OptionsCustomization.AllowColumnMoving = false;
		variablesView.OptionsCustomization.AllowColumnResizing = true;
		variablesView.OptionsCustomization.AllowFilter = true;
		variablesView.OptionsCustomization.AllowGroup = false;
		variablesView.OptionsCustomization.AllowSort = true;
		variablesView.OptionsHint.ShowCellHints = true;
		variablesView.OptionsHint.ShowColumnHeaderHints = false;
		variablesView.OptionsMenu.EnableColumnMenu = true;
		variablesView.OptionsMenu.EnableFooterMenu = true;
		variablesView.OptionsMenu.EnableGroupPanelMenu = false;
		variablesView.OptionsNavigation.EnterMoveNextColumn = false;
		variablesView.OptionsSelection.EnableAppearanceFocusedCell = false;
		variablesView.OptionsSelection.EnableAppearanceFocusedRow = true;
		variablesView.OptionsSelection.MultiSelect = true;
		variablesView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;
		variablesView.OptionsView.ShowColumnHeaders = true;
		variablesView.OptionsView.ShowDetailButtons = true;
		variablesView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Default;
		variablesView.OptionsView.ShowGroupPanel = false;
		variablesView.OptionsView.ShowIndicator = true;
		variablesView.InvalidRowException += new DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventHandler(OnInvalidRowException);
		variablesView.ShowingEditor += new System.ComponentModel.CancelEventHandler(OnShowingEditor);
		variablesView.HiddenEditor += new System.EventHandler(OnHiddenEditor);
		variablesView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(OnRowCellStyle);
		base.ClientSize = new System.Drawing.Size(536, 565);
		base.Controls.Add(variablesGrid);
		base.Name = "MySqlVariablesControl";
		((System.ComponentModel.ISupportInitialize)variablesView).EndInit();
		((System.ComponentModel.ISupportInitialize)variablesGrid).EndInit();
		ResumeLayout(false);
	}

	private void LocalizeCaptions()
	{
		colType.Caption = GridCaptions.b();
		colName.Caption = GridCaptions.c();
		colValue.Caption = GridCaptions.a();
		colDescription.Caption = GridCaptions.e();
		colEditable.Caption = GridCaptions.d();
	}

	private void OnShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Editing is allowed only in the Value column of a row whose Editable flag is true. Every
		// other cell is read-only.
		if (variablesView.FocusedColumn != colValue)
		{
			e.Cancel = true;
		}
		else
		{
			System.Data.DataRow innerRow = ((JallaRel.Common.DbDataRowView)variablesView.GetRow(variablesView.FocusedRowHandle)).InnerRow;
			if (!(bool)innerRow[editableDataColumn])
			{
				e.Cancel = true;
			}
		}
		if (!e.Cancel)
		{
			// Records the cell's value as editing begins, only when the editor is actually shown.
			editingValue = variablesView.FocusedValue;
		}
	}

	private void OnHiddenEditor(object sender, System.EventArgs e)
	{
		// Posts the row as soon as a changed Value editor closes, so each edit is applied on its
		// own rather than waiting for the row to lose focus.
		if (variablesView.FocusedColumn == colValue && variablesView.FocusedRowModified)
		{
			variablesView.UpdateCurrentRow();
		}
	}

	private void OnTableRowUpdate(object sender, RowUpdatingArgs e)
	{
		ConnectionDataTable table = (ConnectionDataTable)((System.Data.Common.RowUpdatingEventArgs)e).Row.Table;
		// Rows written during a load carry CachedUpdates and are skipped here. The handler acts
		// only on user edits after loading.
		if (table.CachedUpdates)
		{
			return;
		}
		// The table must carry its connection support in ExtendedProperties["ConnectionSupport"].
		// Without it, the command's connection is cleared and the update fails with an
		// ApplicationException.
		if (!(table.ExtendedProperties["ConnectionSupport"] is JallaRel.DbTools.IDataConnectionSupport dataConnectionSupport))
		{
			table.j().Connection = null;
			throw new System.ApplicationException(UiStrings.o7());
		}
		// The value is inserted into the statement as typed. A blank value is wrapped in quotes,
		// so an empty sql_mode becomes SET GLOBAL sql_mode='', while 600 for wait_timeout becomes
		// SET GLOBAL wait_timeout=600.
		string text = ((System.Data.Common.RowUpdatingEventArgs)e).Row[valueDataColumn].ToString();
		if (text.Trim() == string.Empty)
		{
			text = "'" + text + "'";
		}
		table.j().CommandText = string.Format("SET GLOBAL {0}={1}", ((System.Data.Common.RowUpdatingEventArgs)e).Row[nameDataColumn], text);
		// This lock is released by the RowUpdated overload once the statement has run.
		table.j().Connection = (DbConnectionAdapter)dataConnectionSupport.LockIDbConnection();
	}

	private void OnTableRowUpdate(object sender, RowUpdatedArgs e)
	{
		// A concurrency exception is not treated as fatal. Status Continue lets the update go on
		// with the remaining rows.
		if (((System.Data.Common.RowUpdatedEventArgs)e).Errors is System.Data.DBConcurrencyException)
		{
			((System.Data.Common.RowUpdatedEventArgs)e).Status = System.Data.UpdateStatus.Continue;
		}
		ConnectionDataTable dataAccess = (ConnectionDataTable)((System.Data.Common.RowUpdatedEventArgs)e).Row.Table;
		// Releases the connection locked in the RowUpdating overload and detaches it from the
		// command. When CachedUpdates is set no lock was taken, so nothing is released.
		if (!dataAccess.CachedUpdates && ((System.Data.DataTable)dataAccess).ExtendedProperties["ConnectionSupport"] is JallaRel.DbTools.IDataConnectionSupport dataConnectionSupport)
		{
			dataConnectionSupport.UnlockIDbConnection(dataAccess.j().Connection, false);
			dataAccess.j().Connection = null;
		}
	}

	private void OnRowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
	{
		// Row names are shown in bold when the row is editable, which marks the variables whose
		// Value cell can be changed.
		if (e.Column == colName && (bool)((JallaRel.Common.DbDataRowView)variablesView.GetRow(e.RowHandle)).InnerRow[editableDataColumn])
		{
			e.Appearance.Font = new System.Drawing.Font(e.Appearance.Font, System.Drawing.FontStyle.Bold);
		}
	}

	private void OnCopyItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		Copy();
	}

	bool JallaRel.DbTools.IClipboardUser.CanCopy
	{
		get
		{
			// Copying is offered only while the grid has focus and at least one row is selected.
			if (ActiveControl == variablesGrid)
			{
				return variablesView.SelectedRowsCount > 0;
			}
			return false;
		}
	}

	public void Copy()
	{
		variablesView.CopyToClipboard();
	}

	bool JallaRel.DbTools.IClipboardUser.CanPaste => false;

	public void Cut()
	{
	}

	bool JallaRel.DbTools.IClipboardUser.CanCut => false;

	public void Paste()
	{
	}

	private void OnSelectAllItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
	{
		variablesView.SelectAll();
	}

	private void OnInvalidRowException(object sender, DevExpress.XtraGrid.Views.Base.InvalidRowExceptionEventArgs e)
	{
		// Invalid-row errors are rethrown instead of being handled by the grid, so a failed SET
		// reaches the caller's exception handling.
		e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.ThrowException;
	}

	private void OnPopupMenuShowing(object sender, System.Drawing.Point location)
	{
		// Menu items are re-enabled every time the menu opens, so they follow the current
		// selection and row count.
		copyItem.Enabled = CanCopyRows();
		selectAllItem.Enabled = variablesView.RowCount > 0;
	}
}
