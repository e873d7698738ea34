/*
 * Runs Oracle SQL asynchronously and turns the server's feedback into results and placed errors.
 * Info messages raised by the connection are marshalled to the main thread. Messages for the
 * current command are mapped, with a lexer pass over the statement text, to editor lines, columns
 * and object monikers. After each reader call, DBMS_OUTPUT text is posted to the output window,
 * ref-cursor parameters become extra tables, and large-object columns get editors chosen by
 * provider type. Event handlers are created lazily and moved from the old connection to the new
 * one whenever ConnectionSupport changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using JallaRel.Oracle;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class OracleSqlExecutor : AsyncSqlExecutor
{
	/// <summary>
	/// These codes are compared with the schema table's ProviderType column to pick a column editor
	/// in ApplyColumnEditors.
	/// </summary>
	private const OracleDbType TextProviderType = (OracleDbType)6;
	private const OracleDbType BinaryProviderType = (OracleDbType)2;
	private const OracleDbType OtherBinaryProviderType = (OracleDbType)3;

	/// <summary>
	/// These lexer settings and token values are what FindErrorPosition and MoveToTriggerBody
	/// compare tokens against.
	/// </summary>
	private const LexerBehavior OracleLexerBehavior = (LexerBehavior)83;
	private const TokenType IdentifierTokenType = (TokenType)3;
	private const TokenType DelimiterTokenType = (TokenType)9;

	private const int TriggerTokenId = 3007;
	private const int CreateTokenId = 3008;
	private const int ReplaceTokenId = 3009;
	private const int AlterTokenId = 3012;
	private const int ProcedureTokenId = 3013;
	private const int FunctionTokenId = 3014;
	private const int PackageTokenId = 3015;
	private const int TypeTokenId = 3017;
	private const int IdentifierTokenId = 3018;

	/// <summary>
	/// The first delegate is the one subscribed to the connection; the second is handed to the
	/// synchronizing object when a message arrives off the main thread.
	/// </summary>
	private InfoMessageEventHandler _infoMessageEventHandler;
	private InfoMessageEventHandler _infoMessageCallback;
	/// <summary>
	/// This flag is set when a message for the current command is handled; nothing in this class
	/// clears it.
	/// </summary>
	private bool errorReported;

	public override IDataConnectionSupport ConnectionSupport
	{
		set
		{
			// Comparing first makes reassigning the same connection a no-op, so it never gains a
			// second subscription.
			IDataConnectionSupport prevDcs = this.ConnectionSupport;
			if (prevDcs != value)
			{
				// Creating the delegates before the -= and += below lets the same instance be
				// removed later that was added here.
				AssureEventHandlers();
				// Unsubscribing happens through the current value before it is replaced. It is
				// done whenever a previous connection was set.
				if (prevDcs != null)
					((OracleDataConnectionSupport)this.ConnectionSupport).InfoMessage -= _infoMessageEventHandler;

				base.ConnectionSupport = value;

				// Any non-null value must be an OracleDataConnectionSupport, or the cast throws
				// InvalidCastException.
				if (value != null)
					((OracleDataConnectionSupport)value).InfoMessage += _infoMessageEventHandler;
			}
		}
	}

	public bool ErrorReported
	{
		get { return errorReported; }
	}

	/// <summary>
	/// Schema row i is taken to describe column i. Each editor is made at most once per table and
	/// shared by all matching columns in it. Tables without a "Schema" property are skipped, and
	/// LOB-stream columns matching neither case get no editor.
	/// </summary>
	public static void ApplyColumnEditors(DataSet ds)
	{
		foreach (DbDataTable dt in ds.Tables)
		{
			ColumnEditor messageEditor = null;
			ReferenceEditor longerEditor = null;

			DataTable schema = dt.ExtendedProperties["Schema"] as DataTable;
			if (schema != null)
			{
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					if (dt.Columns[i].DataType == typeof(OracleLobStream) || dt.Columns[i].DataType == typeof(LobBufferStream))
					{
						switch ((OracleDbType)schema.Rows[i]["ProviderType"])
						{
							case TextProviderType:
								dt.Columns[i].ExtendedProperties["Editor"] = messageEditor ?? (messageEditor =
									EditorFactory2.CreateColumnEditor());
								break;
							case BinaryProviderType:
							case OtherBinaryProviderType:
								dt.Columns[i].ExtendedProperties["Editor"] = longerEditor ?? (longerEditor =
									EditorFactory2.CreateReferenceEditor());
								break;
							default:
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each parameter holding a RefCursorValue becomes one table added to ds, which is created on
	/// demand. Each table gets its own command clone, is opened on the cursor's reader, keeps that
	/// reader's schema for ApplyColumnEditors, and is filled. The result is true if at least one
	/// table was added.
	/// </summary>
	public static bool FillRefCursorTables(ref DataSet ds, IDbCommand cmd, IDataConnectionSupport dcs)
	{
		bool result = false;

		foreach (OracleParameter param in cmd.Parameters)
		{
			RefCursorValue resValue = param.Value as RefCursorValue;
			if (resValue != null)
			{
				if (ds == null)
					ds = new DataSet();

				result = true;

				DbDataTableWrapper fillDataTable = (DbDataTableWrapper)dcs.CreateDataTable();
				fillDataTable.SetCommand((DbCommandWrapper)((ICloneable)cmd).Clone());
				ds.Tables.Add(fillDataTable);
				IDataReader fillReader = resValue.GetDataReader();
				fillDataTable.Open(fillReader);
				DataTable schema = fillReader.GetSchemaTable();
				if (schema != null)
					fillDataTable.ExtendedProperties.Add("Schema", schema);

				fillDataTable.Fill();
				// Clearing the clone's connection after Fill leaves the table holding its rows
				// with no reference to the live connection.
				fillDataTable.GetCommand().Connection = null;
			}
		}
		return result;
	}

	protected override bool KeepConnectionOpen
	{
		get { return true; }
	}

	protected override void CancelCommand()
	{
		DbCommandWrapper command = this.GetCommand() as DbCommandWrapper;
		if (command != null)
			command.Cancel();
	}

	/// <summary>
	/// Because the read sits in finally, DBMS_OUTPUT text is read whether the base call returns or
	/// throws. BeginInvoke posts the text to the synchronizing object's thread without waiting.
	/// </summary>
	protected override IDataReader ExecuteReader2(IDbCommandWrapper cmd, bool multiset)
	{
		try
		{
			return base.ExecuteReader2(cmd, multiset);
		}
		finally
		{
			// need to checked opened connection
			if (((OracleDataConnectionSupport)this.ConnectionSupport).EnableDbmsOutput
				&& ((IDbCommand)cmd).Connection.State == ConnectionState.Open)
			{
				string dbmsOutputText = OracleDataConnectionSupport.ReadDbmsOutput(((IDbCommand)cmd).Connection);
				if (dbmsOutputText != null)
					// write to output
					this.GetSynchronizingObject().BeginInvoke(
						this.OutputWindowAppendDelegate,
						new object[] { "DBMS_OUTPUT", dbmsOutputText, false, false });
			}
		}
	}

	/// <summary>
	/// The exception's character Offset is turned into a point by counting characters up to it. X
	/// is the count since the last newline and Y is the number of newlines; for "ab\ncd" with
	/// Offset 4, X=1 and Y=1. Offsets past the end are clamped, and non-Oracle exceptions give
	/// (0,0).
	/// </summary>
	protected override Point GetErrorPosition(string text, Exception x)
	{
		OracleErrorException ex = x as OracleErrorException;

		if (ex == null)
			return new Point(0, 0);

		int x1 = 0;
		int y1 = 0;
		int end = ex.Offset;

		if (end > text.Length)
			end = text.Length;

		for (int i = 0; i < end; i++)
		{
			if (text[i] == '\n')
			{
				x1++;
				y1 = 0;
			}
			else
			{
				y1++;
			}
		}
		return new Point(y1, x1);
	}

	protected override bool HasTableFor(DataSet ds, IDbCommandWrapper cmd)
	{
		return FillRefCursorTables(ref ds, (IDbCommand)cmd, this.ConnectionSupport);
	}

	/// <summary>
	/// Editors are applied after the base has handled the results, to every table in ds.
	/// </summary>
	protected override void OnResultsReady(DataSet ds)
	{
		base.OnResultsReady(ds);
		ApplyColumnEditors(ds);
	}

	private void AssureEventHandlers()
	{
		if (_infoMessageEventHandler == null)
		{
			_infoMessageEventHandler = new InfoMessageEventHandler(DoInfoMessage);
			_infoMessageCallback = new InfoMessageEventHandler(HandleInfoMessage);
		}
	}

	private void DoInfoMessage(object sender, InfoMessageArgs e)
	{
		// Off the main thread, Invoke blocks until HandleInfoMessage has run on the synchronizing
		// object's thread.
		if (IsMainThread)
			HandleInfoMessage(sender, e);
		else
			this.GetSynchronizingObject().Invoke(
				_infoMessageCallback,
				new object[] { sender, e });
	}

	private void HandleInfoMessage(object sender, InfoMessageArgs e)
	{
		// Messages from any sender other than the command now running are ignored.
		if (sender == this.GetCommand())
		{
			errorReported = true;

			IError error = GetErrorFromMessage(e.Message);

			if (e.Errors != null)
				SetError(e.Errors);

			// For example, statement index 1 of 3 gives true unless NoStatementMove is set.
			bool multi =
				!NoStatementMove &&
				Statement.ActiveStatementIndex < ScriptStatements.Statements.Count - 1;

			base.ReportError(error, multi);
		}
	}

	private IError GetErrorFromMessage(string message)
	{
		message = MessageFormatter.TrimEndOfLine(message);
		string errorString = ApplicationInfo.ErrorCaption + ": " + message;
		IError error = null;
		if (this.QueryEditor != string.Empty && this.QueryEditor != null)
		{
			// allow for offset from current source layout
			// relative to the query editor layout
			int line = Statement.FirstToken.LineNumber + Statement.SourcePosition.Y + 1;
			int col = Statement.FirstToken.LinePosition + 1;
			// check first column candidate
			if (col == 1)
				col += Statement.SourcePosition.X;

			error = AddError(ErrorCategory.Error, message, this.QueryEditor, line, col, col);
			ServiceManager.Output.OutputErrorString("General", this.QueryEditor + ": " + errorString, error);
		}
		else
			ServiceManager.Output.OutputString("General", errorString);

		return error;
	}

	private void SetError(ErrorCollection errorCollection)
	{
		Point position;
		string messageStartToken;
		// Only the first error's Kind guides the position search.
		ObjectKind objectKind = errorCollection.Count > 0 ? errorCollection[0].Kind : default(ObjectKind);
		bool canBreak = FindErrorPosition(Statement.OriginalSql, objectKind,
			out position, out messageStartToken);

		int line;
		int col;
		for (int i = 0; i < errorCollection.Count; i++)
		{
			line = errorCollection[i].LineNumber;
			col = errorCollection[i].ColumnNumber;
			if (line > 0)
			{
				if (canBreak)
				{
					// line number means "1" only for first query line
					line += Statement.FirstToken.LineNumber + position.Y;

					col = errorCollection[i].ColumnNumber;
					// when error is on first line we add a few 
					// chars because of a few chars at the beginning
					if (line == position.Y + 1)
						col += position.X;

					if (line == 1)
						col += Statement.FirstToken.LinePosition;

					if (line == 1)
						col += Statement.SourcePosition.X;

					line += Statement.SourcePosition.Y;
				}
			}

			string errorMessage = MessageFormatter.TrimEndOfLine(errorCollection[i].Message);
			string message = ApplicationInfo.ErrorText + ": " + errorMessage;
			IError error = null;
			// check if there's any additional information
			if (messageStartToken != "" && messageStartToken != null)
			{
				error = AddError(ErrorCategory.Error, errorMessage, messageStartToken, line, col, col);
				message = string.Format("{0}({1},{2}):", messageStartToken, line, col) + message;
				ServiceManager.Output.OutputErrorString("General", message, error);
			}
			else
			{
				ServiceManager.Output.OutputString("General", message);
			}
		}
	}

	/// <summary>
	/// This pass finds where an object's body starts and which document its errors belong to. For
	/// CREATE [OR REPLACE] TRIGGER it returns the body start and true. Other CREATE statements
	/// succeed only when no query editor is named. For ALTER it builds a moniker such as
	/// "Procedure:S.P(conn)", and only a trigger with a saved open document yields true.
	/// Unrecognized shapes return false and leave the editor name.
	/// </summary>
	private bool FindErrorPosition(string text, ObjectKind objectKind, out Point position, out string messageStartToken)
	{
		position = Point.Empty;
		messageStartToken = this.QueryEditor;
		Lexer qlexer = new Lexer(text,
			LexerTables.Tokens,
			LexerTables.Keywords,
			OracleLexerBehavior);

		Token token = qlexer.GetNextToken();

		bool ok = false;
		if (token.Id == CreateTokenId)
		{
			// check "OR REPLACE"
			token = qlexer.GetNextToken();
			if (token.ToString().ToUpper() == "OR")
			{
				token = qlexer.GetNextToken();
				if (token.Id == ReplaceTokenId)
					token = qlexer.GetNextToken();
			}

			if (token.Id == TriggerTokenId)
			{
				token = MoveToTriggerBody(qlexer);
				ok = true;
			}
			else
				ok = MessageFormatter.IsEmpty(this.QueryEditor);

			position = new Point(token.LinePosition, token.LineNumber);
		}
		else if (token.Id == AlterTokenId)
		{
			token = qlexer.GetNextToken();

			string identifierType;
			switch (token.Id)
			{
				case ProcedureTokenId:
					identifierType = "Procedure";
					break;
				case FunctionTokenId:
					identifierType = "Function";
					break;
				case TriggerTokenId:
					identifierType = "Trigger";
					break;
				case PackageTokenId:
					// PACKAGE and TYPE are split into spec or body monikers by the first error's
					// Kind.
					if (objectKind == ObjectKind.Package)
						identifierType = "Package";
					else
						identifierType = "Package Body";
					break;
				case TypeTokenId:
					if (objectKind == ObjectKind.ObjectType)
						identifierType = "Object Type";
					else
						identifierType = "Object Type Body";
					break;
				default:
					return ok;
			}

			token = qlexer.GetNextToken();
			if (token.Type != IdentifierTokenType)
				return ok;

			string objectName;
			string schemaName;
			IdentifierQuoter qni = ComparerProvider.GetQuoter();
			schemaName = qni.UnQuoteSimpleIdentifier(token.ToString());

			token = qlexer.GetNextToken();
			if (token.ToString() == ".")
			{
				token = qlexer.GetNextToken();
				if (token.Type != IdentifierTokenType)
					return ok;

				objectName = qni.UnQuoteSimpleIdentifier(token.ToString());
			}
			else
			{
				// An unqualified name is taken as the object name, with the connection's Database
				// as schema; without it no moniker is built.
				if (this.ConnectionSupport == null || this.ConnectionSupport.Database == "")
					return ok;

				objectName = schemaName;
				schemaName = qni.UnQuoteSimpleIdentifier(this.ConnectionSupport.Database);
			}

			messageStartToken = 
				string.Format(
					"{0}:{1}.{2}({3})",
					identifierType,
					schemaName,
					objectName,
					this.ConnectionSupport.DataConnection.Name);

			if (identifierType == "Trigger")
			{
				// search the opened editors list for match
				foreach (IDocument doc in ServiceManager.Documents)
				{
					// only not new documents are available
					if (doc.Moniker == messageStartToken && !doc.IsNew
						&& doc is DbObjectDocument)
					{
						DbObjectDocument editor = (DbObjectDocument)doc;
						// The lexer is pointed at the document's DDL text, so the trigger body
						// position comes from that text rather than the executed statement.
						qlexer.Text = editor.DatabaseObject.GetDdlText();
						token = MoveToTriggerBody(qlexer);
						position = new Point(token.LinePosition, token.LineNumber);
						ok = true;
						break;
					}
				}
			}
		}
		return ok;
	}

	/// <summary>
	/// This method also stops at the first delimiter-type token and returns whichever token it
	/// stopped on, so the caller's position is that token's.
	/// </summary>
	private Token MoveToTriggerBody(Lexer qlexer)
	{
		// stop at the first BEGIN or DECLARE
		Token token;
		do
		{
			token = qlexer.GetNextToken();
			if (token.Id == IdentifierTokenId)
			{
				string tokenString = token.Value.ToString();
				if (string.Compare(tokenString, "begin", true) == 0
					|| string.Compare(tokenString, "declare", true) == 0)
					break;
			}
		} while (token.Type != DelimiterTokenType);
		return token;
	}
}
