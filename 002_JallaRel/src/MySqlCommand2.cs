/*
 * Adapts a MySqlCommand to the Borland provider command interface. The constructor wraps a new
 * command bound to the owning connection's native connection; PrepareProc only sets the command
 * type and text, and procedure SQL comes from a temporary command that writes its creation text
 * back into the caller's StringBuilder.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlTypes;

using Borland.Data;
using Borland.Data.Common;
using Borland.Data.Schema;
using JallaRel.MySql;

/// <summary>
/// ISQLCommand driver interface for MySQL
/// </summary>
public class MySqlCommand2: CommandBase, ISQLCommand
{
	public MySqlCommand2 (MySqlConnection3 con): base(con)
	{
		// The cast of con.conn_ to MySqlConnection relies on MySqlConnection3 having created it,
		// which its constructor does.
		cmd_ = new MySqlCommand();
		((MySqlCommand)cmd_).Connection = (MySqlConnection)con.conn_;
		multiQueryMode_ = true;
	}
	override protected DataReaderCursor CreateCursor(IDataReader conn)
	{
		return new ReadOnlyCursor(conn);
	}

	/// <summary>
	/// parameters_count is not read; the method executes nothing and always returns 0.
	/// </summary>
	override public int PrepareProc(String SQLTEXT,short parameters_count) 
	{

		cmd_.CommandType = System.Data.CommandType.StoredProcedure;
		cmd_.CommandText = SQLTEXT;
		return 0;
	}

	/// <summary>
	/// stBuilder is both input and output: its text becomes the temporary command's CommandText,
	/// then it is cleared and refilled with SqlCreate_. The temporary command shares cmd_'s
	/// connection and is disposed by the using block; propList is not read.
	/// </summary>
	override public int GetStoredProcedureSQL(System.Text.StringBuilder stBuilder, System.Collections.ArrayList propList) 
	{
		using (MySqlCommand byMySQLConnectionCommand = new MySqlCommand())
		{
			byMySQLConnectionCommand.Connection = (MySqlConnection)((MySqlCommand)cmd_).Connection;
			byMySQLConnectionCommand.CommandType = System.Data.CommandType.StoredProcedure;
			byMySQLConnectionCommand.CommandText = stBuilder.ToString();
			byMySQLConnectionCommand.CreateStoreProcedure();
			stBuilder.Length = 0;
			stBuilder.Append(byMySQLConnectionCommand.SqlCreate_);
		}
		return 0;
	}

}
