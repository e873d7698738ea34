/*
 * Runs MySQL script statements and turns server info messages into errors. ExecuteNamedObject
 * drops an object, then runs its create text. If the create fails after a drop, it tries to
 * restore the old DDL and aborts. Info messages are filtered to this command and handled on the
 * owner thread.
 */
using System;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal partial class SqlExecutionLogger : SqlExecutionOperation
{
	public override void ExecuteNamedObject(string sql, DbObject dropObject)
	{
		string dropText = string.Empty;
		bool logSql = false;

		if (dropObject != null)
		{
			dropText = dropObject.GetDropText();
		}

		try 
		{
			if (dropText != string.Empty) 
			{
				ExecuteStatement(dropText);
			
				ServiceManager.Output.OutputString("SQL Log", dropText);
				Invoke();

				logSql = true;
			}

			base.ExecuteNamedObject(sql, null);
		}
		catch (JallaRel.Common.DbException) 
		{
			// Nothing was dropped, so the original error propagates unchanged.
			if (! logSql) 
			{
				throw;
			}

			try 
			{
				GetConnectionSupport().ExecuteNonQuery(dropObject.GetDdlText());
			}
			catch (JallaRel.Common.DbException e1) 
			{
				// When restoring the old DDL fails too, that DDL opens in a new SQL editor window
				// and the error is shown.
				SqlScriptDocument doc = (SqlScriptDocument) ServiceManager.Documents.CreateDocument(String.Format("{0}.sql", dropObject.FullName), GetConnectionSupport().Provider, ViewNames.SqlEditor, true, null, null);
				doc.ReplaceText(dropObject.GetDdlText());
				ServiceManager.Windows.CreateDocumentWindow(doc);
				((IWindow) doc.GetWindow()).Activate();

				ServiceManager.Messages.ShowError(ServiceManager.MainWindow, String.Format(SessionMessages.ObjectRestoreFailed(), dropObject.FullName, e1.Message));
			}
			finally
			{
				// This throw replaces any exception from the blocks above. A drop followed by a
				// failed create therefore ends in OperationAbortedException, whether or not the
				// restore worked.
				throw new OperationAbortedException();
			}
		}
	}

	protected override void ConfigureConnection()
	{
		// A separate locked connection kills the command's connection. The finally block unlocks
		// it even if the kill throws.
		DataConnectionHandle connection = (DataConnectionHandle) GetConnectionSupport().LockIDbConnection();
		
		try 
		{
			DataConnectionHandle commandConnection = (DataConnectionHandle) ((IDbCommand) GetCommand()).Connection;
				
			connection.KillCommand(commandConnection);
		} 
		finally 
		{
			GetConnectionSupport().UnlockIDbConnection(connection, false);
		}	
	}

	protected override void OnConnectionDetaching()
	{
		// The delegates are created once and stored, so the -= in OnConnectionCleared removes the
		// same instance that += added.
		if (infoMessageHandler == null) 
		{
			infoMessageHandler = new InfoMessageHandler(OnInfoMessage);
			infoMessageInvoker = new InfoMessageHandler(this.HandleInfoMessage);
		}
	}
	
	protected override void OnConnectionCleared()
	{
		((JallaRel.DbTools.MySql.MySqlDataConnectionSupport) GetConnectionSupport()).InfoMessage -= infoMessageHandler;
	}
	
	protected override void OnConnectionAttached()
	{
		((JallaRel.DbTools.MySql.MySqlDataConnectionSupport) GetConnectionSupport()).InfoMessage += infoMessageHandler;
	}

	private void OnInfoMessage(object sender, InfoMessageEventArgs e)
	{
		if (sender == (Object) GetCommand()) 
		{
			if (onOwnerThread) 
			{
				HandleInfoMessage(sender, e);
			} 
			else
			{
				GetSynchronizingObject().Invoke(infoMessageInvoker, new Object[] {sender, e});
			}
		}
	}

	private void HandleInfoMessage(object sender, InfoMessageEventArgs e)
	{
		hasExecuted = true;

		IError error = FromDbException(e.GetException());

		// Continuing needs no cancel and at least one statement left. With 3 statements, position
		// 1 gives 1 < 2, true, and position 2 gives false.
		bool canContinue = ! IsCancelled() && scriptState.GetPosition() < scriptCommand.Statements.Count - 1;

		base.NavigateToFirstError(error, canContinue);
	}
	
	protected override bool HandleDataSet(DataSet dataSet, IDbCommandWrapper aliasCmd, IDataReader reader)
	{
		// CALL results and readers with more than one cursor parameter fill tables named with k =
		// 1, 2, … until the reader closes. Returning false reports the dataset as not handled
		// here.
		if (scriptState.GetStatementKind() == StatementKind.Call || ((MySqlDataReaderWrapper) reader).GetCursorParameterCount() > 1) 
		{
			int k = 0;

			while (! reader.IsClosed) 
			{
				++k;

				IDbDataTableWrapper table = GetConnectionSupport().CreateDataTable();
				
				table.SelectCommand = aliasCmd;
				table.TableName = ResourceStrings.ResultTableName() + k.ToString();
				table.Open(reader);
				table.Fill();

				dataSet.Tables.Add((DataTable) table);
			}

			return true;
		}

		return false;
	}
}
