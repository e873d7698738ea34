using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Runs a document's SQL on its connection (written from its callers: the documents, the data view and the
	/// providers' executors). The text is cut into statements by the provider's script; a statement that returns
	/// rows adds a table (a page of it in paginal mode) to the result shown through ShowData, the others report
	/// their row counts to the output. The provider's executor adds its messages, editors and cancel.
	/// </summary>
	internal class SqlExecutor : AsyncUIOperation, IAsyncSqlOperation
	{
		private const string OutputPane = "General";
		private const string TextOutputPane = "Text Result";

		protected IDbCommandWrapper paramCommand;
		protected IDbCommandWrapper command;
		protected DbScript script;
		protected StatementTracker statementInfo = new StatementTracker();
		protected bool hasInfoMessage;
		private IDataConnectionSupport connectionSupport;
		private IErrorProvider errorProvider;
		private bool isFragmentaryExecute, textMode, navigateToError = true, activateOutput = true;
		private string moniker = string.Empty, sql = string.Empty, fragmentText = string.Empty;
		private int pageLength, pageOffset;
		private Rectangle fragmentRange;
		private SqlType sqlType = SqlType.Statement;
		private readonly Hashtable values = new Hashtable();
		private ArrayList storedProcedureParameters;

		public event ShowDataEventHandler ShowData;
		public event StatementExecuteEventHandler StatementExecuting;

		public IDataConnectionSupport ConnectionSupport { get { return connectionSupport; } set { connectionSupport = value; } }
		public IErrorProvider ErrorProvider { get { return errorProvider; } set { errorProvider = value; } }
		public bool IsFragmentaryExecute { get { return isFragmentaryExecute; } set { isFragmentaryExecute = value; } }
		public string Moniker { get { return moniker; } set { moniker = value; } }
		public bool NavigateToError { get { return navigateToError; } set { navigateToError = value; } }
		/// <summary>A project's deploy sets it when the user chose to ignore all errors: later failed scripts are not asked about.</summary>
		public bool IgnoreAllErrors { get; set; }
		public int PageLength { get { return pageLength; } set { pageLength = value; } }
		public int PageOffset { get { return pageOffset; } set { pageOffset = value; } }
		public bool TextMode { get { return textMode; } set { textMode = value; } }
		public bool ActivateOutput { get { return activateOutput; } set { activateOutput = value; } }
		public SqlType SqlType { get { return sqlType; } set { sqlType = value; } }
		public Rectangle FragmentRange { get { return fragmentRange; } set { fragmentRange = value; } }
		public string FragmentText { get { return fragmentText; } set { fragmentText = value; } }
		/// <summary>The explorer's and the object document's Execute turn it off: their runs don't echo the SQL.</summary>
		public bool PutSqlToOutput { get; set; } = true;

		/// <summary>The parameters of the text are those of the provider's command for it.</summary>
		public string Sql
		{
			get { return sql; }
			set
			{
				sql = value ?? string.Empty;
				if (paramCommand != null && paramCommand.CommandText != sql)
				{
					paramCommand.CommandText = sql;
					paramCommand.CreateParameters();
				}
			}
		}

		public IDataParameterCollection Parameters
		{
			get { return paramCommand != null ? paramCommand.Parameters : null; }
		}

		public IDbDataParameter CreateParameter()
		{
			return paramCommand.CreateParameter();
		}

		public object GetValue(string valName)
		{
			return values[valName];
		}

		public void SetValue(string valName, object value)
		{
			values[valName] = value;
		}

		/// <summary>Runs the new DDL of a source object.</summary>
		public virtual void SaveSourceObject(string newDdl, DbObject dbObject)
		{
			Sql = newDdl;
			Invoke();
		}

		/// <summary>
		/// Runs a stored procedure (Execute on its explorer node or in its document): the values of its IN parameters
		/// are asked (those given last time filled in), the rows it returns go to the data view and its OUT values are
		/// shown in the parameters dialog.
		/// </summary>
		public void ExecuteStoredProcedure(DbStoredProcedure storedProcedure)
		{
			DataConnectionSupport support = (DataConnectionSupport)connectionSupport;
			IDbCommandWrapper procedureCommand = null;
			IDataReader reader = null;
			bool fatal = false;
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					support.Open();
					procedureCommand = support.CreateCommand("");
					procedureCommand.ParameterCheck = false;
					procedureCommand.CommandType = CommandType.StoredProcedure;
					procedureCommand.CommandText = storedProcedure.GetExecutableName();
					procedureCommand.FetchAll = true;
					procedureCommand.Connection = support.LockIDbConnection();
					procedureCommand.CreateParameters();
					if (procedureCommand.Parameters.Count > 0)
					{
						// On repeated runs the values entered last time are put into the new parameters before the dialog shows them.
						if (storedProcedureParameters == null)
							storedProcedureParameters = new ArrayList();
						else
							CopyParameters(procedureCommand.Parameters, storedProcedureParameters);
						foreach (IDbDataParameter parameter in procedureCommand.Parameters)
						{
							if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
							{
								ParametersControl editor = (ParametersControl)support.Factory.CreateObject("ParametersEditor");
								editor.SetEditLocked(true);
								// Cancel returns without running; finally still unlocks the connection.
								if (new ParametersForm(procedureCommand.Parameters, editor).ShowDialog(ServiceManager.MainWindow) == DialogResult.Cancel)
									return;
								break;
							}
						}
						storedProcedureParameters.Clear();
						foreach (ICloneable parameter in procedureCommand.Parameters)
							storedProcedureParameters.Add(parameter.Clone());
					}

					long start = MiscUtils.StartTiming();
					reader = procedureCommand.ExecuteReader();
					double time = Math.Round(MiscUtils.FinishTiming(start), 3);
					bool showMessage = true;
					if (reader.FieldCount > 0)
					{
						DataSet dataSet = support.CreateDataSet();
						if (!OpenMultipleCursors(dataSet, (DbParameterCollection)procedureCommand.Parameters, reader))
						{
							JallaRel.Common.DbDataTable table = new JallaRel.Common.DbDataTable();
							// The data view doesn't run the call again: its select command has no text.
							table.SelectCommand = new StatementCommand { CommandText = "" };
							table.TableName = GlossaryRes.Table;
							table.Load(reader);
							table.ExtendedProperties["ReadOnly"] = true;
							dataSet.Tables.Add(table);
						}
						IDataView dataView = ServiceManager.DataView.DefaultDataView;
						((IConnectable)dataView).ConnectionSupport = connectionSupport;
						dataView.ViewData(dataSet);
						ServiceManager.DataView.Window.Activate();
						showMessage = false;
					}
					reader.Close();
					foreach (IDataParameter parameter in procedureCommand.Parameters)
					{
						if (parameter.Direction != ParameterDirection.Input)
						{
							ParametersControl editor = (ParametersControl)support.Factory.CreateObject("ParametersEditor");
							editor.AfterExecute = true;
							new ParametersForm(procedureCommand.Parameters, editor).ShowDialog(ServiceManager.MainWindow);
							showMessage = false;
							break;
						}
					}

					// Times under a millisecond print a "less than" text instead of 0.
					string message = time < 0.001
						? string.Format(storedProcedure.IsFunction ? DocumentsRes.ExecutedFormat : DocumentsRes.ProcedureExecutedFormat,
							storedProcedure.FullName, DocumentsRes.LessThanMillisecond)
						: string.Format(DocumentsRes.ExecutedFormat, storedProcedure.Name, time);
					ServiceManager.Output.OutputString(OutputPane, message, activateOutput);
					if (showMessage)
						ServiceManager.Messages.ShowMessage(ServiceManager.MainWindow, message);
				}
				catch (Exception e)
				{
					fatal = support.IsFatalError(e);
					// Only system and tools errors are reported (and thrown again); the others end the run quietly.
					if (e is SystemException || e is DbToolsException)
					{
						string errorMessage = string.Format(DocumentsRes.ExecutionErrorFormat, storedProcedure.Name);
						string text = e is InvalidCastException ? DocumentsRes.InvalidCastMessage : e.Message;
						ServiceManager.Output.OutputString(OutputPane, errorMessage + " " + text, true);
						throw new DbToolsException(errorMessage + "\n\n" + text, e);
					}
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
				if (procedureCommand != null && procedureCommand.Connection != null)
					support.UnlockIDbConnection(procedureCommand.Connection, fatal);
				ServiceManager.Wait.Stop();
			}
		}

		private static void CopyParameters(IDataParameterCollection newParameters, IList values)
		{
			for (int i = 0; i < values.Count; i++)
			{
				int pos = newParameters.IndexOf(((IDataParameter)values[i]).ParameterName);
				if (pos > -1)
					newParameters[pos] = ((ICloneable)values[i]).Clone();
			}
		}

		protected virtual void SetAdditionalProperies(DataSet dataSet)
		{
		}

		protected virtual void CheckHandlersCreated()
		{
		}

		protected virtual void AddInfoHandler()
		{
		}

		protected virtual void RemoveInfoHandler()
		{
		}

		protected virtual bool CheckValue(IDbDataParameter param, object value)
		{
			return true;
		}

		protected virtual bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters, IDataReader reader)
		{
			return false;
		}

		/// <summary>A server message goes to the output; a message is no error, so none is listed.</summary>
		protected IError OutputInfoMessage(string message)
		{
			ServiceManager.Output.OutputString(OutputPane, message, activateOutput);
			return null;
		}

		/// <summary>The error list (where the error provider put the error) comes up when the run can't go on.</summary>
		protected void ShowErrorList(IError error, bool canContinue)
		{
			if (error != null && !canContinue && ServiceManager.ErrorList.Window != null)
				ServiceManager.ErrorList.Window.Activate();
		}

		/// <summary>In text mode a statement's rows go to the output's Text Result pane, laid out by DataFormatter.</summary>
		private void WriteTextResult(IDataReader reader)
		{
			DataFormatter formatter = new DataFormatter(reader);
			ServiceManager.Output.OutputString(TextOutputPane, formatter.FormatHeader(), activateOutput);
			while (!CancelRequested && reader.Read())
				ServiceManager.Output.OutputString(TextOutputPane, formatter.FormatRecord(), activateOutput);
		}

		protected override void DoWork()
		{
			DataConnectionSupport support = (DataConnectionSupport)connectionSupport;
			string text = isFragmentaryExecute ? fragmentText : sql;
			hasInfoMessage = false;
			CheckHandlersCreated();
			IDbConnection connection = support.LockIDbConnection();
			bool fatal = false;
			AddInfoHandler();
			try
			{
				script = (DbScript)support.CreateScript(text);
				DataSet result = null;
				for (int i = 0; i < script.Statements.Count && !CancelRequested; i++)
				{
					statementInfo.SqlStatementIndex = i;
					string statement = script.Statements[i].CommandText.Trim().TrimEnd(';');
					if (statement.Length == 0)
						continue;
					if (StatementExecuting != null)
						StatementExecuting(this, script.Statements[i]);
					command = support.CreateCommand(statement);
					command.Connection = connection;
					if (paramCommand != null)
						foreach (IDataParameter parameter in paramCommand.Parameters)
							command.Parameters.Add(((ICloneable)parameter).Clone());
					using (IDataReader reader = pageLength > 0
						? command.ExecutePageReader(CommandBehavior.Default, pageOffset, pageLength) : command.ExecuteReader())
					{
						if (textMode && reader.FieldCount > 0)
							WriteTextResult(reader);
						else if (reader.FieldCount > 0)
						{
							if (result == null)
								result = support.CreateDataSet();
							JallaRel.Common.DbDataTable table = new JallaRel.Common.DbDataTable();
							table.SelectCommand = command as DbCommand ?? new StatementCommand { CommandText = statement };
							result.Tables.Add(table);
							table.Load(reader);
						}
						else
							ServiceManager.Output.OutputString(OutputPane, string.Format("{0}: {1}", statement, reader.RecordsAffected), activateOutput);
					}
				}
				if (result != null)
				{
					SetAdditionalProperies(result);
					if (ShowData != null)
					{
						if (syncInvoke)
							ShowData(result);
						else
							Target.Invoke(ShowData, new object[] { result });
					}
				}
			}
			catch (Exception e)
			{
				fatal = support.IsFatalError(e);
				if (errorProvider != null)
					ShowErrorList(errorProvider.AddError(ErrorCategory.Error, e.Message, moniker, 1, 1, 1), false);
				throw;
			}
			finally
			{
				RemoveInfoHandler();
				support.UnlockIDbConnection(connection, fatal);
			}
		}
	}

	/// <summary>
	/// The statement of a result table as its select command, where the provider's command is no DbCommand: the data
	/// view tells results apart by its text; the executor, not the command, fills the table again.
	/// </summary>
	internal sealed class StatementCommand : DbCommand
	{
		public override string CommandText { get; set; }
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public override bool DesignTimeVisible { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }
		protected override System.Data.Common.DbParameterCollection DbParameterCollection { get { return null; } }
		public override void Cancel() { }
		public override void Prepare() { }
		public override int ExecuteNonQuery() { throw new NotSupportedException(); }
		public override object ExecuteScalar() { throw new NotSupportedException(); }
		protected override System.Data.Common.DbParameter CreateDbParameter() { throw new NotSupportedException(); }
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { throw new NotSupportedException(); }
	}

	/// <summary>Where the executor is in its script (a provider's messages are told apart by it).</summary>
	internal class StatementTracker
	{
		public int SqlStatementIndex { get; set; }
	}
}
