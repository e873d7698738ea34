/*
 * Base class for database object searches that run as an asynchronous operation and post hits to
 * the find-results tool window. Callers set the filter properties and options, then call
 * StartSearch. StartSearch clears the results window, wraps SearchOperation in a
 * FindObjectOperation and raises OperationStart, and the operation's Done event raises
 * OperationStop. SearchOperation turns the name filter and search text into regex and SQL LIKE
 * patterns kept in shared fields. Those patterns drive the helpers FullTextSearch, which matches
 * generated DDL line by line, and LookForData, which queries table rows. Both helpers report hits
 * through AddResult, which invokes onto the results control.
 */
using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
// The MySQL and Oracle modules' DbObjectFindProvider: built in 023 under the name and members its callers use.
internal abstract class DbObjectFindProvider : IDbObjectFindProvider
{
	private string fFindWhat;
	private string fNameWhat;
	private string[] fOwnerObjectsFilter;
	private FindOptions fFindOptions;
	private int fFindTypes;

	private IDataConnectionSupport fDataConnection;
	private IFindObjectResultsControl resultsControl;
	private bool noMessages = false;
	private AsyncExceptionEventHandler asyncExceptionHandler;
	protected DdlGenerator ddlGenerator;
	protected DelegateAddItem addItemDelegate;
	protected FindObjectOperation operation;
	/// <summary>
	/// These patterns are derived from the NameFilter and FindWhat values by SearchOperation. The
	/// property setters reset them to empty so that stale patterns are not reused.
	/// </summary>
	protected string objectSearchPattern;
	protected string dataSearchPattern;
	/// <summary>
	/// This is the search text as a SQL LIKE pattern with single quotes doubled. dataSearchPattern
	/// is the regex form used to check values on the client.
	/// </summary>
	protected string dataSearchPatternConverted;

	public abstract FindObjectType GetSearchObjectTypes();
	public abstract string[] GetAvailableDatabases();

	protected DbObjectFindProvider()
	{
	}


	protected IFindObjectResultsControl ResultsControl
	{
		get {
		// The results control is looked up in the tool window on first use and cached after that.
		if (resultsControl==null)
		{
			resultsControl = (IFindObjectResultsControl)ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId).HostedControl;
		}
		return resultsControl;
		}
	}

	public IDataConnectionSupport ConnectionSupport
	{
		get{ return fDataConnection; }
		set{ fDataConnection = value; }
	}

	public string FindWhat
	{
		get{ return fFindWhat; }
		set
		{
			fFindWhat = value;dataSearchPattern = string.Empty; 
			dataSearchPatternConverted = string.Empty; 
		}
	}

	public string NameFilter
	{
		get{ return fNameWhat; }
		set
		{
			fNameWhat = value;
			objectSearchPattern = string.Empty;
		}
	}
	public string[] OwnerObjects
	{
		get{ return fOwnerObjectsFilter; }
		set{ fOwnerObjectsFilter = value; }
	}
	
	public FindOptions FindOptions
	{
		get{ return fFindOptions; }
		set{ fFindOptions = value; }
	}

	public int FindTypes
	{
		get{ return fFindTypes; }
		set{ fFindTypes = value; }
	}

	public void StartSearch(string searchMode)
	{
		// The results window is shown first: the results are handed to it on its own thread.
		ServiceManager.Windows.FindToolWindow(ConfigRes.FindObjectResultsWindowId).Activate();
		// The window is cleared and given the mode and mask before the operation starts.
		// addItemDelegate must be set before Start, because AddResult invokes it from the search.
		IFindObjectResultsControl results = ResultsControl;
		results.Clear();
		results.SearchMode = searchMode;
		results.DataMask = fFindWhat;
		addItemDelegate = new DelegateAddItem(results.AddResult);
		operation = new FindObjectOperation(new FindObjectDelegate(SearchOperation), searchMode);
		operation.ConnectionSupport = fDataConnection;
		// Done raises OperationStop. Failed logs the exception and shows it.
		operation.Done += new AsyncOperationEventHandler(onOperationComplete);
		operation.Failed += new AsyncExceptionEventHandler(onAsyncException);
		RaiseOperationStart();
		operation.Start();
	}

	public void CancelOperation()
	{
		// The DDL generator exists only after a Source-mode search, so it is aborted only if one
		// was created.
		if (ddlGenerator != null)
			ddlGenerator.Abort();
		if (this.operation!=null)
			operation.Cancel();
	}			

	protected virtual void SearchOperation()
	{
		objectSearchPattern = fNameWhat;
		dataSearchPattern = fFindWhat;
		string test = fNameWhat;
		// A name filter that is empty or made only of asterisks becomes "^.*$", which matches any
		// object name.
		if (test.Trim('*') == string.Empty)
			objectSearchPattern = "^.*$";
		else
		if (operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
		{
			objectSearchPattern = MiscUtils.GetRegexpPattern(objectSearchPattern,FindOptions.UseWildCards,FindOptions.MatchWholeWord,true);
		}
		else
		{
			bool wildCardExist = MiscUtils.WildCardExist(objectSearchPattern);
			// Outside Source mode, true is passed where Source mode passes the wildcard option,
			// and the result of WildCardExist is passed where it passes the whole-word option.
			objectSearchPattern = MiscUtils.GetRegexpPattern(objectSearchPattern,true,wildCardExist,true);
		}

		if (!FindOptions.MatchCase)
			dataSearchPattern = dataSearchPattern.ToUpper();
		// Single quotes are doubled so the pattern can sit inside the quoted literal that
		// GetSubCondition produces.
		dataSearchPatternConverted = MiscUtils.GetSqlPattern(dataSearchPattern,FindOptions.UseWildCards,false).Replace("'", "''");
		dataSearchPattern = MiscUtils.GetRegexpPattern(dataSearchPattern,FindOptions.UseWildCards,FindOptions.MatchWholeWord,true);
		
		if (operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
			InitLazyAccess();
	}

	protected void FullTextSearch()
	{
		int objectCounter = 0;
		char[] newLineArray = new char[] {'\n'};
		char[] newLineArrayExt = new char[] {'\n', '\r', '\0'};
		string strObjType = string.Empty;
		string strObjName = string.Empty;
		string strObjOwner = string.Empty;

		try 
		{
			// DDL is generated for the objects in the collection. A null result or a pending
			// cancel ends the search with no results.
			IDdlCollection allobjects = ddlGenerator.GenerateDDL();
			if (allobjects == null || operation.CancelRequested) 
				return;
			
			for (int y = 0; y < allobjects.Count; y++) 
			{
				string ddl = allobjects[y];
				objectCounter = 0;
				string strToSearch = string.Empty;
				RegexOptions options = RegexOptions.None;
				if (!FindOptions.MatchCase) options |= RegexOptions.IgnoreCase;
				allobjects.GetObjectInfo(y,out strObjType,out strObjName,out strObjOwner);
				foreach (string ddlSearchable in ddl.Split(newLineArray)) 
				{
					if (objectCounter == 0) 
					{
						// Only the first line of each object's DDL goes through
						// GetCorrectedFirstDdlString, which gets the object name. The base version
						// returns the line unchanged.
						strToSearch = this.GetCorrectedFirstDdlString(ddlSearchable, strObjName);
					} 
					else 
					{
						strToSearch = ddlSearchable;
					}
					// The counter is incremented before matching, so reported line numbers start
					// at 1.
					objectCounter ++;
					Match ddlMatch = System.Text.RegularExpressions.Regex.Match(strToSearch.Trim(newLineArrayExt),dataSearchPattern,options);
					operation.StatusBarText(strObjType,strObjOwner,ddlMatch.Success);
					// Every match on a line adds its own result. A line with three matches yields
					// three results with the same line number and text.
					while (ddlMatch.Success) 
					{
						if (operation.CancelRequested) 
							return;
						AddResult(strObjType, null, strObjOwner, strObjName, objectCounter, strToSearch.Trim(newLineArrayExt));
						ddlMatch = ddlMatch.NextMatch();
					}
				}
			}
		} 
		finally 
		{
			// Object info is cleared on return, on cancel or on an exception.
			ddlGenerator.ClearObjectInfo();
		}
	}

	protected bool IsMatch(string textString, string pattern, bool ignoreCase)
	{
		Match match;
		if (ignoreCase)
			match = Regex.Match(textString,pattern,RegexOptions.IgnoreCase);
		else
			match = Regex.Match(textString,pattern);
        
		// True only when one match covers the whole string. For example, "abc" with the pattern
		// "b" gives a match of length 1, not 3, so the result is false.
		return(match.Success && match.Length == textString.Length);
	}

	protected virtual string GetCorrectedFirstDdlString(string str, string type)
	{
		return str;
	}
		
	protected virtual string GetSchemaSearchString(string owner, string[] arrOwners)
	{
		bool queryStarted = false;
		StringBuilder strbuld = new StringBuilder();
		string sqlsub = string.Empty;

		// An owner list is built only when owners are given and CheckAllOwners is off. Otherwise
		// the result is empty.
		if (arrOwners != null && arrOwners.Length > 0 && !FindOptions.CheckAllOwners)
		{
			queryStarted = false;
			foreach(string str in arrOwners)
			{
				// For owners a and b with column OWNER, the first call returns "OWNER in ('a'" and
				// the second returns ", 'b'". The closing ")" below completes "OWNER in ('a',
				// 'b')".
				strbuld.Append(AppendInClause(ref queryStarted, owner, "'" + str + "'"));
			}
		}
		sqlsub = strbuld.ToString();
		if (sqlsub != string.Empty)
			sqlsub += ")";
		return sqlsub;
	}

	protected string AppendInClause(ref bool queryStarted, string colName, string cond)
	{
		string result = string.Empty;
		if (!queryStarted)
		{
			queryStarted = true;
			// The caller's flag is set here, so later calls only append ", cond".
			result = colName + " in (" + cond;
		}
		else
			result += ", " + cond;
		return result;
	}

	protected void LookForData(string owner, string objToSearch, string type)
	{
		IDataReader dr = null;
		DataTable schemaTable = null;
		SchemaObjectNameConverter connectionConv = (SchemaObjectNameConverter)fDataConnection.Factory.CreateObject("SchemaObjectNameConverter");
		string objectValidated = connectionConv.Validate(objToSearch,ValidateOptions.QuoteIfNeeded);
		string fullName = connectionConv.Build(connectionConv.Validate(owner), objectValidated);
		
		try
		{
			// Objects whose full name contains "xml", in any case, are skipped. The first query
			// only reads the column schema.
			if (!operation.CancelRequested && fullName.ToLower().IndexOf("xml") < 0)
			{
				dr = QueryHelper.ExecuteReader(this.ConnectionSupport,operation.Command,
					string.Format(ConfigRes.SelectAllFrom,fullName),
					CommandBehavior.SchemaOnly);
				schemaTable = dr.GetSchemaTable(); 
			}
			else
				return;
		}
		catch (Exception ex)
		{
			// Errors the connection reports as fatal are rethrown. Any other error skips this
			// object.
			if (fDataConnection.IsFatalError(ex))
				throw ex;
			else
				return;
		}
		finally
		{
			if (dr != null)
				dr.Close();
		}	
 
		// If no column passes CheckColumnType, the filter is empty and the row query is never run.
		string subCondition = BuildColumnFilter(dataSearchPatternConverted,schemaTable.Rows,schemaTable.Columns.IndexOf("ColumnName"));
		if (subCondition == string.Empty)
			return;
 
		try
		{
			if (operation.CancelRequested)
				return;

			dr = QueryHelper.ExecuteReader(ConnectionSupport,operation.Command,
				string.Format(ConfigRes.SelectAllFrom, fullName) + subCondition);
			
			if (dr == null || operation.CancelRequested)
				return;

			schemaTable = dr.GetSchemaTable();

			int counter = 0;
			while (dr.Read())
			{
				bool found = false;
				string colName = string.Empty;
				string schemaName = string.Empty;
				string targetVal = string.Empty; 
				
				for (int i = 0;i < dr.FieldCount; i++)
				{
					targetVal = string.Empty;
					if (operation.CancelRequested)
						return;

					// Columns are checked with the same type test used to build the WHERE clause.
					// Values are matched again by regex, because SQL LIKE can return rows whose
					// match lies in another column.
					if (dr.GetValue(i) != null && CheckColumnType( Convert.ToInt32(schemaTable.Rows[i]["ProviderType"])))
					{
						targetVal = GetStringValue(dr,i);
						RegexOptions op = RegexOptions.Multiline;
						if (!FindOptions.MatchCase)
							op |= RegexOptions.IgnoreCase;
                        
						Match match = System.Text.RegularExpressions.Regex.Match(targetVal,dataSearchPattern, op);
					
						if (match.Success)
						{	
							colName =  Convert.ToString(schemaTable.Rows[i]["ColumnName"]);
							// The SQL condition for the matched column is recorded as the result's
							// search string.
							schemaName = String.Format(GetSubCondition(Convert.ToInt32(schemaTable.Rows[i]["ProviderType"])),connectionConv.Validate(colName,ValidateOptions.QuoteIfNeeded),dataSearchPatternConverted);
							if (operation.CancelRequested)
								return;
							operation.StatusBarText(owner,objToSearch,true);
							AddResult(owner,objectValidated,colName,"Column",counter,schemaName,targetVal);
							found = true;
						}
					}
				}
				// The counter advances once per row with at least one matching column. If the
				// first and third rows match, they are reported as 0 and 1.
				if (found)
					counter++;
				if (operation.CancelRequested)
					return;
			}
		}
		catch (Exception ex)
		{
			if (fDataConnection.IsFatalError(ex))
				throw ex;
		}
		finally
		{
			if (dr != null)
				dr.Close();
		}	
	}

	protected string BuildColumnFilter(string value, DataRowCollection colNames, int propName)
	{
		StringBuilder sb = new StringBuilder();
		bool setOr = false;
		int propVal;

		SchemaObjectNameConverter connectionConv = (SchemaObjectNameConverter)fDataConnection.Factory.CreateObject("SchemaObjectNameConverter");
		foreach(DataRow drCol in colNames)
		{
			propVal = Convert.ToInt32(drCol["ProviderType"]);
			if (CheckColumnType(propVal))
			{
				// For columns A and B that need no quoting, in a case-insensitive search with
				// pattern P, the result is " WHERE UPPER(A) Like 'P' OR UPPER(B) Like 'P'".
				sb.Append(setOr ? " OR " : " ");
				sb.AppendFormat(GetSubCondition(propVal),connectionConv.Validate(drCol[propName] as string,ValidateOptions.QuoteIfNeeded),value);
				setOr = true;
			}
		}
		if (sb.Length > 0)
			sb.Insert(0, " WHERE");
		return sb.ToString();
	}

	/// <summary>
	/// The base accepts every provider type. Overrides decide which columns are searched and
	/// compared.
	/// </summary>
	protected virtual bool CheckColumnType(int type)
	{
		return true;
	}

	protected void AddResult(string owner, string schema, string type, string findObject, int line, string searchString, string fullDDLString)
	{
		// Results are marshalled to the UI thread through the results window, which must already have a
		// handle.
		((Control)ResultsControl).Invoke(addItemDelegate, new object[] {
			new FindObjectResult(ConnectionSupport, 
			owner , schema, type, findObject, line, searchString, 
			fullDDLString.TrimEnd(new char[]{'\n', '\0'}))
			});
	}

	/// <summary>
	/// Arguments are passed through by position, with an empty search string.
	/// </summary>
	protected void AddResult(string owner, string schema, string type, string findObject, int line, string fullDDLString)
	{
		this.AddResult(owner, schema, type, findObject, line, string.Empty, fullDDLString);
	}
 
	protected virtual string GetSubCondition(int typeId)
	{
		if (!FindOptions.MatchCase)
			return "UPPER({0}) Like '{1}'";
		else
			return "{0} Like '{1}'";	
	}

	private void InitLazyAccess()
	{
		// The generator is created from the connection's factory once and reused. Dependency
		// analysis is turned off, and its errors are absorbed by onDdlGeneratorError.
		if (ddlGenerator == null)
		{
			ddlGenerator = (DdlGenerator)fDataConnection.Factory.CreateObject("DdlGenerator");
			ddlGenerator.AnalyseDependencies = false;
			ddlGenerator.Error += new DdlErrorEventHandler(onDdlGeneratorError);
		}
		// The connection is reassigned on every call, so a changed ConnectionSupport is picked up
		// by the next search.
		ddlGenerator.ConnectionSupport = fDataConnection;
	}
	
	private string GetStringValue(IDataReader dr, int idx)
	{
		object val = dr.GetValue(idx);
		// Byte arrays are decoded with the system default encoding. Other values go through
		// Convert.ToString, which turns DBNull into an empty string.
		if (!Convert.IsDBNull(val) && val is byte[])
			return System.Text.Encoding.Default.GetString(val as byte[]);
		else
			return Convert.ToString(val);
	}

	private void onAsyncException(object sender, AsyncExceptionEventArgs e)
	{
		// The exception is always written to the trace. The message box appears only when
		// noMessages is false.
		Tracer.WriteException(e.Exception);
		if (!noMessages)
			ServiceManager.Messages.ShowError(null, e.Exception);
	}


	EventHandler onOperationStart;

	public event EventHandler OperationStart
	{
		// The events are stored in explicit delegate fields, so RaiseOperationStart and
		// RaiseOperationStop can be called from outside the class.
		add{ onOperationStart = (EventHandler)Delegate.Combine(onOperationStart, value); }
		remove{ onOperationStart = (EventHandler)Delegate.Remove(onOperationStart, value); }
	}

	EventHandler onOperationStop;

	public event EventHandler OperationStop
	{
		add{ onOperationStop = (EventHandler)Delegate.Combine(onOperationStop, value); }
		remove{ onOperationStop = (EventHandler)Delegate.Remove(onOperationStop, value); }
	}

	public void RaiseOperationStart()
	{
		if (onOperationStart != null) 
			onOperationStart(this, EventArgs.Empty);
	}

	public void RaiseOperationStop()
	{
		if (onOperationStop != null) 
			onOperationStop(this, EventArgs.Empty);
	}

	private void onOperationComplete(object sender, AsyncOperationEventArgs e)
	{
		// Runs when the asynchronous operation signals Done.
		RaiseOperationStop();
	}

	private void onDdlGeneratorError(object sender, DdlErrorEventArgs e)
	{
		// DDL generation errors are passed over silently, with no message.
		e.Handled = true;
	}

}
}
