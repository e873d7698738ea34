/*
 * Adapts MySqlConnection to the Borland provider connection interface. The constructor creates the
 * native connection that every command later casts and reuses, and the factory methods return a
 * command, a metadata object and a SQL resolver bound to this connection. GetDisplayName turns
 * driver property names into labels for display.
 */
using Borland.Data;
using Borland.Data.Common;
using Borland.Data.Schema;
using Borland.Data.Provider;
using JallaRel.MySql;

/// <summary>
/// ISQLConnection driver interface for MySQL
/// </summary>
public class MySqlConnection3 : ConnectionBase2, ISQLConnection
{
	public MySqlConnection3 () : base()
	{
		conn_ = new MySqlConnection();
	}

	public override string GetDisplayName(string naturalName)
	{
		string ret = base.GetDisplayName(naturalName);
		if (ret != string.Empty)
			return ret;

		if (string.Compare(naturalName, "Unicode", true) == 0)
			return "Unicode";
		if (string.Compare(naturalName, "Direct", true) == 0)
			return "Direct";
		if (string.Compare(naturalName, "Embedded", true) == 0)
			return "Embedded";
		if ((string.Compare(naturalName, "Compress", true) == 0))
			return "Compress";
		if ((string.Compare(naturalName, "Protocol", true) == 0))
			return "Protocol";
		if ((string.Compare(naturalName, "Port", true) == 0))
			return "Port";
		if ((string.Compare(naturalName, "SSLOptions_CACert", true) == 0))
			return "SSL CA Cert";
		if ((string.Compare(naturalName, "SSLOptions_Cert", true) == 0))
			return "SSL Cert";
		if ((string.Compare(naturalName, "SSLOptions_CipherList", true) == 0))
			return "SSL Cipher List";
		if ((string.Compare(naturalName, "SSLOptions_Key", true) == 0))
			return "SSL Key";
		if ((string.Compare(naturalName, "SSHOptions_Host", true) == 0))
			return "SSH Host";
		if ((string.Compare(naturalName, "SSHOptions_Password", true) == 0))
			return "SSH Password";
		if ((string.Compare(naturalName, "SSHOptions_Port", true) == 0))
			return "SSH Port";
		if ((string.Compare(naturalName, "SSHOptions_User", true) == 0))
			return "SSH User";
		if ((string.Compare(naturalName, "ConnectionTimeout", true) == 0))
			return "Connection Timeout";

		return string.Empty;
	}

	/// <summary>
	/// Each call returns a new command; MySqlCommand2 reads this instance's conn_, so conn_ must
	/// stay set while commands are created.
	/// </summary>
	override public ISQLCommand CreateCommand()
	{
		return new MySqlCommand2(this);
	}
	override public ISQLMetaData GetMetaData()
	{
		return new JallaRel.Bdp.MySql.MySqlBdpMetaData(this);
	}

	override public ISQLResolver GetResolver()
	{
		return new SqlResolver(this);
	}

}
