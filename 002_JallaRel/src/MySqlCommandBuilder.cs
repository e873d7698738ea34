using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using JallaRel.Common;
using JallaRel.MySql;
[DesignerAttribute("JallaRel.MySql.Design.MySqlCommandBuilderDesigner, JallaRel.MySql.Design")]
public class MySqlCommandBuilder : CommandBuilderBase
{
    /// <summary>
    /// Holds the delegate registered with the adapter so the same instance can be removed later.
    /// SetRowUpdatingHandler sets it, and Dispose and the DataAdapter setter clear it.
    /// </summary>
    private RowUpdatingEventHandler rowUpdatingHandler;

    public MySqlCommandBuilder()
    {

    }

    public MySqlCommandBuilder(DataAdapterBase adapter)
    {
        // This goes through this class's DataAdapter property, so its setter's handler-removal
        // logic runs.
        this.DataAdapter = adapter;
    }

    /// <summary>
    /// Sets the parameter type from the schema row. An int ProviderType is cast straight to
    /// MySqlType. Otherwise the DataType column's Type is mapped through MySqlTypeHelper.
    /// </summary>
    protected override void ApplyParameterInfo(JallaRel.Common.DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
    {
        MySqlParameter mySqlParameter = (MySqlParameter)parameter;
        object value = row["ProviderType", DataRowVersion.Default];

        if (value is int)
        {
            MySqlType mySqlType = (MySqlType)value;
            mySqlParameter.MySqlType = mySqlType;
        }
        else
        {
            // Any failure here falls back to ResetType rather than propagating. This covers a
            // missing column, a value that is not a Type, or a mapping that throws.
            try
            {
                value = row["DataType", DataRowVersion.Default];
                mySqlParameter.MySqlType = MySqlTypeHelper.ToMySqlType((Type)value);
            }
            catch
            {
                mySqlParameter.ResetType();
            }
        }
    }
    /// <summary>
    /// Rejects a null command.
    /// </summary>
    public static void ResetCommand(MySqlCommand command)
    {
        ArgumentChecker.CheckNotNull(command, "Command", "CommandCannotBeNull");

        // Clears parameters and unprepares only for stored procedures or when ParametersDefined is
        // false. Other commands keep their parameters and prepared state.
        if (command.CommandType == CommandType.StoredProcedure || !command.ParametersDefined())
        {
            command.Parameters.Clear();
            command.Unprepare();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Detaching happens only on explicit disposal, and only if a handler was registered.
        // Afterwards the adapter no longer calls back into this builder.
        if (disposing)
        {
            if (rowUpdatingHandler != null)
            {
                ((DataAdapterBase)base.DataAdapter).RemoveRowUpdatingHandler(rowUpdatingHandler);
                rowUpdatingHandler = null;
            }
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// This and the following Get*Command overloads only narrow the base result to MySqlCommand.
    /// Each assumes the base produced one; a cast failure throws InvalidCastException.
    /// </summary>
    public MySqlCommand GetInsertCommand()
    {
        return (MySqlCommand)base.GetInsertCommand();
    }
    public MySqlCommand GetDeleteCommand(bool useColumnsForParameterNames)
    {
        return (MySqlCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }
    public MySqlCommand GetUpdateCommand()
    {
        return (MySqlCommand)base.GetUpdateCommand();
    }
    public MySqlCommand GetUpdateCommand(bool useColumnsForParameterNames)
    {
        return (MySqlCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }
    public MySqlCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
    {
        return (MySqlCommand)base.GetUpdateCommand(fields, useColumnsForParameterNames);
    }

	public MySqlCommand GetDeleteCommand() {
			return (MySqlCommand)base.GetDeleteCommand();
		}
	public MySqlCommand GetInsertCommand(bool useColumnsForParameterNames) {
			return (MySqlCommand)base.GetInsertCommand(useColumnsForParameterNames);
		}
	public MySqlCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames) {
			return (MySqlCommand)base.GetInsertCommand(fields, useColumnsForParameterNames);
		}
	/// <summary>
	/// Ordinal 3 gives "p3". The invariant culture keeps digits culture-independent.
	/// </summary>
	protected override string GetParameterName(int parameterOrdinal) {
		return "p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture);
	}
	protected override string GetParameterName(string parameterName) {
		// Returning early for the empty string keeps result[0] below from indexing past the end.
		if ("" == parameterName) {
			return parameterName;
		}
		string result = null;
		// A name found in ReservedWords, compared upper-cased, only gets a "_" prefix and keeps
		// its other characters. A null name throws at ToUpper.
		if (DialectSettings.ReservedWords[parameterName.ToUpper()] != null) {
			result = "_" + parameterName;
		}
		else {
			// Every non-letter/digit becomes "_", and a leading digit gets a "_" prefix. For
			// example, "order date" becomes "order_date" and "1st" becomes "_1st".
			int length = parameterName.Length;
			char[] chars = new char[parameterName.Length];
			for (int i = 0; i < length; i++) {
				if (Char.IsLetterOrDigit(parameterName[i])) {
					chars[i] = parameterName[i];
				}
				else {
					chars[i] = '_';
				}
			}
			result = new string(chars);
			if (Char.IsDigit(result[0])) {
				result = "_" + result;
			}
		}
		return result;
	}
	/// <summary>
	/// Sanitizes like GetParameterName, then appends "_n" until no parameter in the list has the
	/// name. The name must be non-empty, since baseName[0] is read unconditionally.
	/// </summary>
	protected override string GetUniqueParameterName(string parameterName, System.Collections.IList parameters) {
		string baseName = null;
		if (DialectSettings.ReservedWords[parameterName.ToUpper()] != null) {
			baseName = "_" + parameterName;
		}
		else {
			int length = parameterName.Length;
			char[] chars = new char[parameterName.Length];
			for (int i = 0; i < length; i++) {
				if (Char.IsLetterOrDigit(parameterName[i])) {
					chars[i] = parameterName[i];
				}
				else {
					chars[i] = '_';
				}
			}
			baseName = new string(chars);
			if (Char.IsDigit(baseName[0])) {
				baseName = "_" + baseName;
			}
		}
		string uniqueName = baseName;
		int counter = 0;
		// The scan restarts after each rename because the new suffix can also collide. With "id"
		// and "id_1" present, "id" becomes "id_1", the rescan turns it into "id_2", and the final
		// pass finds nothing. Every list item is cast to MySqlParameter.
		for (bool found = true; found; ) {
			found = false;
			foreach (MySqlParameter parameter in parameters) {
				if (parameter.ParameterName == uniqueName) {
					uniqueName = baseName + '_' + (++counter);
					found = true;
					break;
				}
			}
		}
		return uniqueName;
	}
	/// <summary>
	/// Ordinal 3 gives ":p3".
	/// </summary>
	protected override string GetParameterPlaceholder(int parameterOrdinal) {
		return ":" + GetParameterName(parameterOrdinal);
	}
	private void HandleRowUpdating(object sender, MySqlRowUpdatingEventArgs e) {
		RowUpdatingHandler((System.Data.Common.RowUpdatingEventArgs)e);
	}
	/// <summary>
	/// Only DataAdapterBase adapters get a handler. Other adapters are silently skipped, and the
	/// delegate is kept for later removal.
	/// </summary>
	protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter) {
		DataAdapterBase dataAdapter = adapter as DataAdapterBase;
		if (dataAdapter != null) {
			rowUpdatingHandler = new RowUpdatingEventHandler(this.HandleRowUpdating);
			dataAdapter.AddRowUpdatingHandler(rowUpdatingHandler);
		}
	}
	/// <summary>
	/// Identifiers are appended unescaped. An empty prefix or suffix falls back to a backtick, so
	/// with neither set, "name" becomes "`name`". When Quoted is false, the input is returned
	/// unchanged.
	/// </summary>
	public override string QuoteIdentifier(string unquotedIdentifier) {
		ArgumentChecker.CheckNotNull(unquotedIdentifier, "unquotedIdentifier");
		if (Quoted) {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (ActualQuotePrefix.Length == 0) {
				builder.Append("`");
			}
			else {
				builder.Append(ActualQuotePrefix);
			}
			builder.Append(unquotedIdentifier);
			if (ActualQuoteSuffix.Length == 0) {
				builder.Append("`");
			}
			else {
				builder.Append(ActualQuoteSuffix);
			}
			return builder.ToString();
		}
		else {
			return unquotedIdentifier;
		}
	}
	public override string UnquoteIdentifier(string quotedIdentifier) {
		ArgumentChecker.CheckNotNull(quotedIdentifier, "quotedIdentifier");
		if (Quoted) {
			// Needs room for both delimiters and the configured prefix and suffix at the ends.
			// Otherwise it throws ArgumentException.
			if (quotedIdentifier.Length < 2 || !quotedIdentifier.StartsWith(ActualQuotePrefix) || !quotedIdentifier.EndsWith(ActualQuoteSuffix)) {
				throw new ArgumentException(ResourceText.GetString("IdentifierIsNotQuoted"));
			}
			// Strips the delimiters, then collapses doubled double-quotes. With double-quote
			// delimiters, "a""b" (quotes included) yields a"b.
			return quotedIdentifier.Substring(ActualQuotePrefix.Length, quotedIdentifier.Length - ActualQuotePrefix.Length - ActualQuoteSuffix.Length).Replace("\"\"", "\"");
		}
		else {
			return quotedIdentifier;
		}
	}
	/// <summary>
	/// Fixed at "."; the setter accepts only "." and throws NotSupportedException for anything
	/// else.
	/// </summary>
	public override string CatalogSeparator {
		get {
			return ".";
		}
		set {
			if (value != ".") {
				throw new System.NotSupportedException(ResourceText.GetString("CatalogSeparatorNotSupported"));
			}
		}
	}
	public DataAdapterBase DataAdapter {
		get {
			return (DataAdapterBase)base.DataAdapter;
		}
		// Reassigning the same adapter is a no-op, so its handler stays attached. Switching
		// adapters first detaches the handler from the old one.
		set {
			DataAdapterBase oldAdapter = (DataAdapterBase)base.DataAdapter;
			if (oldAdapter == value) {
				return;
			}
			if (oldAdapter != null) {
				oldAdapter.RemoveRowUpdatingHandler(rowUpdatingHandler);
				rowUpdatingHandler = null;
			}
			base.DataAdapter = value;
		}
	}
	/// <summary>
	/// Like CatalogSeparator, only "." is accepted.
	/// </summary>
	public override string SchemaSeparator {
		get {
			return ".";
		}
		set {
			if (value != ".") {
				throw new System.NotSupportedException(ResourceText.GetString("SchemaSeparatorNotSupported"));
			}
		}
	}
	public string QuoteSuffix {
		get {
			return base.QuoteSuffix;
		}
		set {
			base.QuoteSuffix = value;
		}
	}
	/// <summary>
	/// Stored as a split list and read back joined with ";". Null storage reads as the empty
	/// string.
	/// </summary>
	public override string SeparatedNames {
		get {
			if (separatedNames == null) {
				return String.Empty;
			}
			else {
				return String.Join(";", separatedNames);
			}
		}
		set {
			// The comparison is against the joined form, so assigning an equivalent value skips
			// RefreshSchema. A null or empty value clears the list.
			if (SeparatedNames != value) {
				if (ArgumentChecker.IsNullOrEmpty(value)) {
					separatedNames = null;
				}
				else {
					separatedNames = MySqlTypeHelper.SplitSemicolonList(value);
				}
				RefreshSchema();
			}
		}
	}
	public string QuotePrefix {
		get {
			return base.QuotePrefix;
		}
		set {
			base.QuotePrefix = value;
		}
	}
}
