using System.Data;
using JallaRel.Common;

/**
* <summary>
* CommandBuilderBase is an abstract class that must be derived from by the
* provider's command builder
* </summary>
*/
public abstract class CommandBuilderBase : DbCommandBuilderBase
{
	/**
	* <summary>
	* Applies the row update to the given DbParameter
	* </summary>
	* <param name="dbParameter">
	*	the DbParameter object that maps to the update parameter. 
	* </param>
	* <param name="row">
	*	the DataRow that would be updated.
	* </param>
	* <param name="statementType">
	*	Indicating which type of statement (insert, update or delete) is currently
	*	being executed.
	* </param>
	* <param name="columnsMapping">
	*	a flag indicating whether use column mapping.
	* </param>
	*/
	protected abstract void ApplyParameterInfo( DbParameter dbParameter,
		DataRow row, StatementType statementType, bool columnsMapping );
		
	/**
	* <summary>
	* Applies the row update to the given parameter by passing it on as a DbParameter
	* </summary>
	* <param name="dbParameter">
	*	the iDbParameter object that maps to the parameters. 
	* </param>
	* <param name="row">
	*	the DataRow that would be updated.
	* </param>
	* <param name="statementType">
	*	Indicating which type of statement (insert, update or delete) is currently
	*	being executed.
	* </param>
	* <param name="columnsMapping">
	*	a flag indicating whether use column mapping.
	* </param>
	*/
	protected override void ApplyRowUpdate(IDbDataParameter dbParameter,
		DataRow row,
		StatementType statementType,
		bool columnsMapping )
	{
		// Casting to DbParameter routes the call to the abstract overload that derived classes
		// implement; without it, the call would resolve to this method and recurse. A parameter
		// that is not a DbParameter throws InvalidCastException here.
		this.ApplyParameterInfo((DbParameter)dbParameter, row, statementType,
			columnsMapping );
	}

	/// <summary>
	/// These "new" methods hide the base versions only for callers holding this type; calls made
	/// through the base type still get the untyped result. Each cast throws InvalidCastException if
	/// the base returns another type.
	/// </summary>
	public new CommandBuilder GetInsertCommand()
	{
		return (CommandBuilder)base.GetInsertCommand();
	}

	public new CommandBuilder GetInsertCommand( bool useColumnsForParameterNames )
	{
		return (CommandBuilder)base.GetInsertCommand(useColumnsForParameterNames);
	}

	public new CommandBuilder GetInsertCommand( string[] columnNames,
		bool useColumnsForParameterNames )
	{
		return (CommandBuilder)base.GetInsertCommand(columnNames, 
			useColumnsForParameterNames);
	}

	public new CommandBuilder GetUpdateCommand()
	{
		return (CommandBuilder)base.GetUpdateCommand();;
	}

	public new IDbCommand GetDeleteCommand( bool useColumnsForParameterNames)
	{
		return (CommandBuilder)base.GetDeleteCommand(
			useColumnsForParameterNames);
	}

	public new CommandBuilder GetDeleteCommand( string[] columnNames,
		bool useColumnsForParameterNames )
	{
		return (CommandBuilder)base.GetDeleteCommand(columnNames,
			useColumnsForParameterNames);
	}

	public new CommandBuilder GetSelectCommand()
	{
		return (CommandBuilder)base.GetSelectCommand();
	}

	public new CommandBuilder GetUpdateCommand( bool useColumnsForParameterNames )
	{
		return (CommandBuilder)base.GetUpdateCommand(useColumnsForParameterNames);
	}

	protected virtual CommandBuilder ConfigureCommand(CommandBuilder command)
	{
		// The IDbCommand cast selects the base overload rather than this one.
		return (CommandBuilder)base.ConfigureCommand((IDbCommand)command);
	}

	protected override IDbCommand ConfigureCommand(IDbCommand command)
	{
		// The cast selects the virtual overload so derived classes can override it; passing the
		// command uncast would call this method again endlessly.
		return this.ConfigureCommand((CommandBuilder)command );
	}
}
