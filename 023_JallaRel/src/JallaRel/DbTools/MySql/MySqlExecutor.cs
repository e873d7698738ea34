using System;
using System.Data;
using System.ComponentModel;
using System.Data.Common;
using System.Web;

using JallaRel.MySql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.MySql;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Logging;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.XData;

using Common = JallaRel.Common;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlExecutor : SqlExecutor
	{
		private MySqlInfoMessageEventHandler infoHandler;
		private MySqlInfoMessageEventHandler infoHandlerInvoked;

		public MySqlExecutor()
			: base()
		{
			paramCommand = new MySqlCommandWrapper("", null);
		}

		/// <summary>
		/// Clears or recreates the source code.
		/// </summary>
		public override void SaveSourceObject(string newDdl, DbObject dbObject)
		{
			var dropText = string.Empty;
			if (dbObject != null)
				dropText = dbObject.GetDropText(null);

			// Records whether the old object is gone. A failure before the drop is rethrown as is,
			// while one after it triggers a restore.
			var dropped = false;
			try
			{
				if (dropText != string.Empty)
				{
					Sql = dropText;
					ServiceManager.Output.OutputString("SQL Log", dropText);
					base.Invoke();
					dropped = true;
				}
				base.SaveSourceObject(newDdl, null);
			}
			catch (DbException)
			{
				if (!dropped)
					throw;
				// The new DDL failed after the drop, so the old definition is re-run. If that also
				// fails, the old DDL is opened in a new SQL document and the error is shown.
				// Either way the finally throws OperationAbortedException in place of the original
				// DbException.
				try
				{
					try
					{
						ConnectionSupport.ExecuteNonQuery(dbObject.GetDdlText(null));
						dropped = false;
					}
					catch (DbException e)
					{
						var doc = (SqlDocument)ServiceManager.Documents.CreateDocument(
							string.Format("{0}.sql", dbObject.FullName), ConnectionSupport.Provider, ConfigRes.Text, true, null, null);
						doc.Sql = dbObject.GetDdlText(null);
						ServiceManager.Windows.CreateDocumentWindow(doc);
						doc.Window.Activate();
						ServiceManager.Messages.ShowError(ServiceManager.MainWindow, string.Format(
							MySqlSR.RestoreFailed, dbObject.FullName, e.Message));
					}
				}
				finally
				{
					throw new OperationAbortedException();
				}
			}
		}

		/// <summary>
		/// The date check reads schema row i for column i, so schema rows must follow column order.
		/// DateTime columns get a date editor only when the provider type is Date.
		/// </summary>
		public static void CreateCustomEditors(DataSet dataSet)
		{
			foreach (JallaRel.Common.DbDataTable table in dataSet.Tables)
			{
				var schemaTable = table.ExtendedProperties["Schema"] as DataTable;
				for (int i = 0; i < table.Columns.Count; i++)
				{
					var type = table.Columns[i].DataType;
#if PROVIDER_PARTS
					if (type == typeof(MySqlBlob))
						table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.BlobEditItem;
					else if (type == typeof(MySqlText))
						table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.ClobEditItem;
					else if (type == typeof(MySqlBinaryString))
						table.Columns[i].ExtendedProperties["Editor"] = MySqlLobEditInfo.BinaryEditItem;
					else
#endif
					if (type == typeof(DateTime) && schemaTable != null &&
						(MySqlType)schemaTable.Rows[i]["ProviderType"] == MySqlType.Date)
					{
						table.Columns[i].ExtendedProperties["Editor"] = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
					}
				}
			}
		}

		protected override void SetAdditionalProperies(DataSet dataSet)
		{
			base.SetAdditionalProperies(dataSet);
			CreateCustomEditors(dataSet);
		}

		protected override void DoCancel()
		{
			// Cancel goes through the connection from LockIDbConnection and targets the one the
			// command runs on. The lock is released even if Cancel throws.
			var conn = (MySqlConnection)ConnectionSupport.LockIDbConnection();
			try
			{
				var own = (MySqlConnection)command.Connection;
				conn.Cancel(own);
			}
			finally
			{
				ConnectionSupport.UnlockIDbConnection(conn, false);
			}
		}

		protected override void CheckHandlersCreated()
		{
			// Both delegates are created once and kept, so RemoveInfoHandler removes the same
			// instance that AddInfoHandler added.
			if (infoHandler == null)
			{
				infoHandler = new MySqlInfoMessageEventHandler(OnInfoReceived);
				infoHandlerInvoked = new MySqlInfoMessageEventHandler(OnInfoReceivedInvoked);
			}
		}

		protected override void RemoveInfoHandler()
		{
			((MySqlDataConnectionSupport)ConnectionSupport).InfoMessage -= infoHandler;
		}

		protected override void AddInfoHandler()
		{
			((MySqlDataConnectionSupport)ConnectionSupport).InfoMessage += infoHandler;
		}

		protected override bool CheckValue(IDbDataParameter param, object value)
		{
			// A value is valid only if it converts to the parameter's MySQL type; any exception
			// means invalid.
			try
			{
				MySqlUtils.ChangeType(value, ((MySqlParameter)param).MySqlType);
				return true;
			}
			catch
			{
				return false;
			}
		}

		protected override bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters,
			IDataReader reader)
		{
			// Always false, so no further cursors are opened.
			return false;
		}

		private void OnInfoReceived(
			object sender, MySqlInfoMessageEventArgs e)
		{
			// The event comes from the connection; messages of other connections are ignored.
			if (sender != this.command.Connection)
				return;
			// When syncInvoke is false, the message is handled through Target.Invoke instead of on
			// the raising thread.
			if (syncInvoke)
				OnInfoReceivedInvoked(sender, e);
			else
			{
				Target.Invoke(infoHandlerInvoked, new object[] { sender, e });
			}
		}

		private void OnInfoReceivedInvoked(
			object sender, MySqlInfoMessageEventArgs e)
		{
			hasInfoMessage = true;
			IError firstError = OutputInfoMessage(e.GetMessage());

			// More output is expected only when cancel was not requested and this is not the last
			// statement. Index 1 of 3 statements gives true; index 2 gives false.
			bool moreRequested = !CancelRequested &&
				statementInfo.SqlStatementIndex < (script.Statements.Count - 1);

			ShowErrorList(firstError, moreRequested);
		}
	}
}
