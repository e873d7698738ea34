/*
 * Shows MySQL server sessions in the inherited session grid and lets the user kill a connection, a
 * user's connections or a running query. DoUpdateSessions loads SHOW FULL PROCESSLIST into the
 * sessions table, CustomizeColumns captions its columns through GetColumnName, and
 * AfterUpdateAdditional shows the focused row's info value as SQL text. Each kill action reads the
 * focused row, asks the user to confirm, builds a KILL statement from the numeric Id, runs it and
 * then refreshes with UpdateManager. The inAction flag is set while a kill runs and is one of the
 * checks in UpdateButtons that enable the kill-query button.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using JallaRel.DbTools.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace JallaRel.DbTools.MySql
{
  internal class MySqlSessionManager : SessionManager
  {
    /// <summary>
    /// Runs once per type load and adds the seven process-list column names to the inherited
    /// columnsSessions list; GetColumnName maps these same names to captions.
    /// </summary>
    static MySqlSessionManager()
    {
      columnsSessions.Add("Id");
      columnsSessions.Add("User");
      columnsSessions.Add("Host");
      columnsSessions.Add("Db");
      columnsSessions.Add("Command");
      columnsSessions.Add("Time");
      columnsSessions.Add("State");
    }

    /// <summary>
    /// InitComponents must run first, because InitResources and the image assignment set properties
    /// on btKillQuery and miKillQuery, which InitComponents creates.
    /// </summary>
    public MySqlSessionManager()
    {
      InitComponents();
      InitResources();

      btKillQuery.ImageIndex = miKillQuery.ImageIndex =
        ServiceManager.ImageRepository.GetImageIndex(2004);

      idColumnName = "Id";
    }

    protected override void Dispose(bool disposing)
    {
      // Disposes the container only on an explicit Dispose, not when called from a finalizer.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    public override Guid Provider
    {
      get
      {
        // The provider identity is the GUID of the MySqlProviderModule singleton's runtime type.
        return MySqlProviderModule.Instance.GetType().GUID;
      }
    }

    protected override void UpdateButtons()
    {
      base.UpdateButtons();

      if (btKillQuery != null)
      {
        // The kill-query button and menu item are enabled only when there is a connection, no kill
        // is running, at least one row exists and is selected, and the grid is not grouped; for
        // example, a ServerVersionNumber of 40100 fails the last check.
        btKillQuery.Enabled = miKillQuery.Enabled =
          (ConnectionSupport != null) &&
          (! inAction) &&
          (dgSessionsView.RowCount > 0) &&
          (dgSessionsView.SelectedRowsCount > 0) &&
          (dgSessionsView.GroupCount == 0) &&
          (ConnectionSupport.ServerVersionNumber >= 50000); // MySQL 5.0 metodos de Kill
      }
    }

    protected override void DoUpdateSessions()
    {
      base.DoUpdateSessions();
      FillTable(tableNameSessions, "SHOW FULL PROCESSLIST");
    }

    /// <summary>
    /// Empty because the additional pane needs no query of its own; AfterUpdateAdditional takes the
    /// SQL text from the sessions row already loaded.
    /// </summary>
    protected override void DoUpdateAdditional()
    {
    }

    protected override void AfterUpdateAdditional()
    {
      base.AfterUpdateAdditional();

      DataRow row = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
      if (row != null)
      {
        // Indexing row["info"] throws if the loaded table has no such column, and the catch then
        // clears the text; DataRow lookup by name falls back to a case-insensitive match, so a
        // column named "Info" is found.
        try
        {
          SetSqlText(row["info"]);
        }
        catch
        {
          SetSqlText(String.Empty);
        }
      }
      else
      {
        SetSqlText(String.Empty);
      }
    }

    protected override GridColumn FindColumn(GridColumnCollection columns, string fieldName)
    {
      // Matches FieldName without regard to case before deferring to the base lookup, so "info"
      // finds a column named "Info".
      foreach (GridColumn column in columns)
      {
        if (String.Compare(column.FieldName, fieldName, true) == 0)
        {
          return column;
        }
      }

      return base.FindColumn(columns, fieldName);
    }

    /// <summary>
    /// Comparisons ignore case, so "ID" and "id" both get the Id caption; any other name, such as
    /// "Info", is returned unchanged and becomes its own caption.
    /// </summary>
    protected override string GetColumnName(string fieldName)
    {
      //
      // MySQL columns
      //
      if (String.Compare(fieldName, "Id", true) == 0)
      {
        return MySqlSR.SessionManagerId;
      }
      else if (String.Compare(fieldName, "User", true) == 0)
      {
        return MySqlSR.SessionManagerUser;
      }
      else if (String.Compare(fieldName, "Host", true) == 0)
      {
        return MySqlSR.SessionManagerHost;
      }
      else if (String.Compare(fieldName, "Db", true) == 0)
      {
        return MySqlSR.SessionManagerDatabase;
      }
      else if (String.Compare(fieldName, "Command", true) == 0)
      {
        return MySqlSR.SessionManagerCommand;
      }
      else if (String.Compare(fieldName, "Time", true) == 0)
      {
        return MySqlSR.SessionManagerTime;
      }
      else if (String.Compare(fieldName, "State", true) == 0)
      {
        return MySqlSR.SessionManagerState;
      }
      //
      // Generic columns
      //
      else
      {
        return fieldName;
      }
    }

    protected override void CustomizeColumns(string tableName)
    {
      // Only the sessions table gets MySQL captions; other tables keep their default captions.
      if (tableName.Equals(tableNameSessions))
      {
        GridColumnCollection columns = dgSessionsView.Columns;
        foreach (GridColumn column in columns)
        {
          if (column != null)
          {
            column.Caption = GetColumnName(column.FieldName);
          }
        }
      }
    }

    protected override void ActionKillSession()
    {
      DoKillSession(KillSessionType.Connection);
    }

    protected override void ActionKillUser()
    {
      DoKillUser();
    }

    //--------------------------------------------------------------------------
    // MySQL-Manager code
    //
    private enum KillSessionType
    {
      Connection = 0,
      Query = 1
    }

    /// <summary>
    /// Returns null when the Id is not a whole number, and callers then skip the statement. Because
    /// the Id is parsed to a long and formatted with the invariant culture, only an optional sign
    /// and digits reach the SQL. For example, "42" gives "KILL CONNECTION 42" when
    /// ServerVersionNumber is 50000 or more, "KILL 42" below that, and "abc" gives null. The Query
    /// branch does not check the version.
    /// </summary>
    private string BuildKillCommand(KillSessionType killType, string sessionId)
    {
      long id;
      if (!long.TryParse(sessionId, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
      {
        return null;
      }

      string sql;
      if (killType == KillSessionType.Connection)
      {
        if (ConnectionSupport.ServerVersionNumber < 50000)
        {
          sql = "KILL {0}";
        }
        else
        {
          sql = "KILL CONNECTION {0}";
        }
      }
      else
      {
        sql = "KILL QUERY {0}";
      }
      return String.Format(CultureInfo.InvariantCulture, sql, id);
    }

    private void DoKillSession(KillSessionType killType)
    {
      // refresh is set only after the user confirms, so cancelling skips UpdateManager. If
      // ExecuteNonQuery throws, the finally block still clears inAction, but the exception leaves
      // before the refresh.
      bool refresh = false;
      inAction = true;
      try
      {
        DataRow row = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
        if (row != null)
        {
          string message;
          if (killType == KillSessionType.Connection)
          {
            message = SR.SessionManagerKillSession;
          }
          else
          {
            message = MySqlSR.SessionManagerKillQuery;
          }
          if (ServiceManager.Messages.AskQuestion(this, message, SR.SessionManager))
          {
            refresh = true; //  Refresca independiente del resultado

            string sessionId = row["Id"].ToString();
            string sqlCommand = BuildKillCommand(killType, sessionId);
            if (sqlCommand != null)
            {
              ExecuteNonQuery(sqlCommand);
            }
          }
        }
      }
      finally
      {
        inAction = false;
      }

      // UpdateManager runs after the finally block, so inAction is already false when the buttons
      // are re-evaluated.
      if (refresh)
      {
        UpdateManager();
      }
    }

    private void DoKillUser()
    {
      bool refresh = false;
      inAction = true;
      StringBuilder exceptions = new StringBuilder(128);
      try
      {
        DataRow row = dgSessionsView.GetDataRow(dgSessionsView.FocusedRowHandle);
        if (row != null)
        {
          string loginName = row["User"].ToString();
          string message = SR.SessionManagerKillUser;
          if (ServiceManager.Messages.AskQuestion(this, String.Format(message, loginName), SR.SessionManager))
          {
            refresh = true; //  Refresca independiente del resultado
            // Walks the cached sessions table rather than querying the server again, and compares
            // User with case-sensitive equality. For example, three rows with User "app" give
            // three KILL CONNECTION statements, run in table order; if one statement throws, the
            // rest are not run.
            DataTable table = dataSet.Tables[tableNameSessions];
            foreach (DataRow item in table.Rows)
            {
              object itemLogin = item["User"];
              if (itemLogin != null && itemLogin.ToString() == loginName)
              {
                string sql = BuildKillCommand(KillSessionType.Connection, item["Id"].ToString());
                if (sql != null)
                {
                  exceptions.Append(sql + Environment.NewLine);
                  ExecuteNonQuery(sql);
                }
              }
            }
          }
        }
      }
      finally
      {
        inAction = false;
      }

      if (refresh)
      {
        UpdateManager();
      }
    }

    private void InitComponents()
    {
      // Follows designer style, with BeginInit/EndInit and Suspend/ResumeLayout around the
      // changes. The edit box goes into the additional panel, and the kill-query button is linked
      // at index 2 of both the connection bar and the popup menu.
      components = new System.ComponentModel.Container();
      this.btKillQuery = new DevExpress.XtraBars.BarButtonItem();
      this.miKillQuery = new DevExpress.XtraBars.BarButtonItem();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
      this.edSqlText.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnAreaAdditional
      // 
      this.pnAreaAdditional.Controls.Add(this.edSqlText);
      // 
      // barManager
      // 
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.miKillQuery,
            this.btKillQuery});
      // 
      // barConnection
      // 
      this.barConnection.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this.btKillQuery));
      // 
      // btKillQuery
      // 
      this.btKillQuery.Enabled = false;
      this.btKillQuery.Id = 17;
      this.btKillQuery.Name = "btKillQuery";
      this.btKillQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btKillQuery_ItemClick);
      // 
      // miKillQuery
      // 
      this.miKillQuery.Enabled = false;
      // The menu item and the button share one handler, so both kill the focused session's query.
      this.miKillQuery.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btKillQuery_ItemClick);
      // 
      // popupMenu
      // 
      this.popupMenu.LinksPersistInfo.Insert(2, new DevExpress.XtraBars.LinkPersistInfo(this.btKillQuery));
      // 
      // timerNavigation
      // 
      this.timerNavigation.Interval = 100;
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
      this.edSqlText.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void InitResources()
    {
      miKillQuery.Caption = MySqlRes.MySqlSessionManager_miKillQueryCaption;
      miKillQuery.Hint = MySqlRes.MySqlSessionManager_miKillQueryHint;
      btKillQuery.Caption = MySqlRes.MySqlSessionManager_btKillQueryCaption;
      btKillQuery.Hint = MySqlRes.MySqlSessionManager_btKillQueryHint;
    }

    /// <summary>
    /// When the user confirms, DoKillSession refreshes and then this handler refreshes again; when
    /// the user cancels, only this call refreshes.
    /// </summary>
    private void btKillQuery_ItemClick(object Sender, ItemClickEventArgs e)
    {
      DoKillSession(KillSessionType.Query);
      UpdateManager();
    }

    //
    // Designer manipulate fields
    private BarButtonItem btKillQuery;
    private BarButtonItem miKillQuery;
    /// <summary>
    /// Holds the designer components and is disposed in Dispose(bool) when disposing is true.
    /// </summary>
    private System.ComponentModel.IContainer components;
  }
}
