using System;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The session manager tool window of a provider: the server's sessions in a grid (the columns the provider
	/// names in columnsSessions), refreshed on demand, the focused session's details below it, and the kill
	/// commands the provider carries out. Its toolbar and context menu hold Refresh, Kill Session and Kill User;
	/// a provider inserts its own buttons after them. A provider that allows full session information gets a toggle
	/// that lists every column the server gives (fullSessions) instead of the short list.
	/// </summary>
	internal abstract class SessionManager : ToolWindowControl, IConnectable
	{
		protected static StringCollection columnsSessions = new StringCollection();
		protected const string tableNameSessions = "Sessions";
		/// <summary>The key of the sessions table's extended property that tells whether it holds the full information.</summary>
		protected const string fullSessionsData = "FullSessions";

		protected DataSet dataSet = new DataSet();
		protected string idColumnName;
		protected bool inAction;
		protected bool fullSessions;

		protected BarManager barManager;
		protected Bar barConnection;
		protected PopupMenu popupMenu;
		protected Panel pnAreaAdditional;
		protected TextBox edSqlText;
		protected Timer timerNavigation;
		protected CustomGridControl dgSessions;
		protected CustomGridView dgSessionsView;
		private BarButtonItem btRefresh, btKillSession, btKillUser;
		private BarCheckItem btFullSessions;

		private IDataConnectionSupport connectionSupport;
		private bool connectOnActivate;

		protected SessionManager()
		{
			barManager = new BarManager();
			barManager.Form = this;
			barConnection = new Bar();
			barManager.Bars.Add(barConnection);
			btRefresh = new BarButtonItem(barManager, SR.SessionManager_Refresh);
			btKillSession = new BarButtonItem(barManager, SR.SessionManager_KillSession);
			btKillUser = new BarButtonItem(barManager, SR.SessionManager_KillUser);
			btRefresh.ItemClick += delegate { UpdateManager(); };
			btKillSession.ItemClick += delegate { ActionKillSession(); };
			btKillUser.ItemClick += delegate { ActionKillUser(); };
			popupMenu = new PopupMenu(barManager);
			foreach (BarItem item in new BarItem[] { btRefresh, btKillSession, btKillUser })
			{
				barConnection.LinksPersistInfo.Add(new LinkPersistInfo(item));
				popupMenu.LinksPersistInfo.Add(new LinkPersistInfo(item));
			}
			btFullSessions = new BarCheckItem(barManager);
			btFullSessions.Caption = SR.SessionManager_FullSessions;
			btFullSessions.Visibility = BarItemVisibility.Never;
			btFullSessions.CheckedChanged += delegate { fullSessions = btFullSessions.Checked; UpdateManager(); };
			barConnection.LinksPersistInfo.Add(new LinkPersistInfo(btFullSessions, true));

			dgSessions = new CustomGridControl();
			dgSessionsView = new CustomGridView();
			dgSessions.MainView = dgSessionsView;
			dgSessions.Dock = DockStyle.Fill;
			dgSessions.PopupMenu = popupMenu;
			dgSessionsView.FocusedRowChanged += delegate { timerNavigation.Stop(); timerNavigation.Start(); };
			edSqlText = new TextBox();
			edSqlText.Multiline = true;
			edSqlText.ReadOnly = true;
			edSqlText.Dock = DockStyle.Fill;
			pnAreaAdditional = new Panel();
			pnAreaAdditional.Dock = DockStyle.Bottom;
			Controls.Add(dgSessions);
			Controls.Add(pnAreaAdditional);
			timerNavigation = new Timer();
			timerNavigation.Tick += delegate { timerNavigation.Stop(); UpdateAdditional(); };
			// The window starts on the current connection of its provider and lists its sessions once it is activated.
			IDataConnection connection = ServiceManager.Connections.CurrentConnection;
			if (connection != null && connection.Provider == Provider)
				connectionSupport = connection.ConnectionSupport;
			ServiceManager.Windows.WindowActivated += OnWindowActivated;
			UpdateButtons();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ServiceManager.Windows.WindowActivated -= OnWindowActivated;
			base.Dispose(disposing);
		}

		private void OnWindowActivated(IWindow sender)
		{
			if (sender == Window && connectOnActivate && connectionSupport != null && !dataSet.Tables.Contains(tableNameSessions))
				UpdateManager();
		}

		public abstract Guid Provider { get; }

		public bool AllowChangeConnection
		{
			get { return true; }
		}

		/// <summary>Whether the toolbar offers the full session information toggle.</summary>
		public bool AllowFullSessionInformation
		{
			get { return btFullSessions.Visibility == BarItemVisibility.Always; }
			set { btFullSessions.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		public bool ConnectOnActivate
		{
			get { return connectOnActivate; }
			set { connectOnActivate = value; }
		}

		/// <summary>A new connection lists its sessions at once when the window shows or may connect (ConnectOnActivate).</summary>
		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				connectionSupport = value;
				dgSessions.DataSource = null;
				DoClearAdditional();
				dataSet.Tables.Clear();
				if (value != null && (connectOnActivate || Visible && CanFocus))
					UpdateManager();
				UpdateButtons();
			}
		}

		public void OnConnectionChanging(bool deleting)
		{
		}

		public void OnClosing()
		{
		}

		protected virtual void UpdateButtons()
		{
			btRefresh.Enabled = btFullSessions.Enabled = connectionSupport != null && !inAction;
			btKillSession.Enabled = btKillUser.Enabled = connectionSupport != null && !inAction &&
				dgSessionsView.RowCount > 0 && dgSessionsView.SelectedRowsCount > 0 && dgSessionsView.GroupCount == 0;
		}

		/// <summary>Reads the sessions again and shows them, keeping the focused session where it still stands.</summary>
		protected void UpdateManager()
		{
			if (connectionSupport == null)
				return;
			inAction = true;
			try
			{
				DataRow focused = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
				object id = focused == null ? null : focused[idColumnName];
				dgSessions.DataSource = null;
				DoUpdateSessions();
				DataTable sessions = dataSet.Tables[tableNameSessions];
				dgSessions.DataSource = sessions;
				dgSessionsView.PopulateColumns();
				bool full = true.Equals(sessions.ExtendedProperties[fullSessionsData]);
				foreach (GridColumn column in dgSessionsView.Columns)
					column.Visible = full;
				foreach (string name in columnsSessions)
				{
					GridColumn column = FindColumn(dgSessionsView.Columns, name);
					if (column != null)
						column.Visible = true;
				}
				CustomizeColumns(tableNameSessions);
				for (int i = 0; id != null && i < sessions.Rows.Count; i++)
					if (id.Equals(sessions.Rows[i][idColumnName]))
						dgSessionsView.FocusedRowHandle = i;
				UpdateAdditional();
			}
			catch (Exception e)
			{
				ServiceManager.HandleException(this, ProcessError(e));
			}
			finally
			{
				inAction = false;
				UpdateButtons();
			}
		}

		private void UpdateAdditional()
		{
			DoUpdateAdditional();
			AfterUpdateAdditional();
		}

		protected virtual void DoUpdateSessions()
		{
			ClearTable(tableNameSessions);
		}

		protected abstract void DoUpdateAdditional();

		/// <summary>Empties the session details when the sessions they belong to are gone.</summary>
		protected virtual void DoClearAdditional()
		{
			SetSqlText(string.Empty);
		}

		/// <summary>The error to report for a failed read; a provider turns its own errors into plainer ones.</summary>
		protected virtual Exception ProcessError(Exception exception)
		{
			return exception;
		}

		protected void ClearTable(string tableName)
		{
			if (dataSet.Tables.Contains(tableName))
				dataSet.Tables.Remove(tableName);
		}

		protected virtual void AfterUpdateAdditional()
		{
		}

		/// <summary>Runs the query into the named table of the window's data set.</summary>
		protected void FillTable(string tableName, string sql)
		{
			IDbConnection connection = connectionSupport.LockIDbConnection();
			bool fatal = false;
			try
			{
				IDbCommand command = connectionSupport.CreateCommand(sql);
				command.Connection = connection;
				IDbDataAdapterWrapper adapter = connectionSupport.CreateDataAdapter();
				adapter.SelectCommand = command;
				DataTable table = new DataTable(tableName);
				((System.Data.Common.DbDataAdapter)adapter).Fill(table);
				dataSet.Tables.Add(table);
			}
			catch (Exception e)
			{
				fatal = connectionSupport.IsFatalError(e);
				throw;
			}
			finally
			{
				connectionSupport.UnlockIDbConnection(connection, fatal);
			}
		}

		protected IDataReader ExecuteReader(string sql)
		{
			return QueryHelper.ExecuteReader(connectionSupport, sql);
		}

		/// <summary>The index of the first row whose column holds the value, or -1.</summary>
		protected static int GetRowIndex(DataTable table, string columnName, object value)
		{
			for (int i = 0; i < table.Rows.Count; i++)
				if (object.Equals(table.Rows[i][columnName], value))
					return i;
			return -1;
		}

		protected void ExecuteNonQuery(string sql)
		{
			connectionSupport.ExecuteNonQuery(sql);
		}

		protected void SetSqlText(object text)
		{
			edSqlText.Text = Convert.ToString(text);
		}

		protected virtual GridColumn FindColumn(GridColumnCollection columns, string fieldName)
		{
			return columns[fieldName];
		}

		protected abstract string GetColumnName(string fieldName);

		protected abstract void CustomizeColumns(string tableName);

		protected abstract void ActionKillSession();

		protected abstract void ActionKillUser();
	}
}
