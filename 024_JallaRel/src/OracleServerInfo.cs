/*
 * Caches Oracle server details for one connection support object: a single metadata command, with
 * every parameter switched to output, fills the user name, default tablespace, XML DB flag,
 * session and database decimal separators and the domain part of the global name. LoadServerInfo
 * runs the command only while the initialized flag is false, and Invalidate clears that flag so
 * the next load queries again. A static helper turns dotted version strings into integers.
 */
using System;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

internal class OracleServerInfo
{
	private OracleDataConnectionSupport ConnectionSupport;
	private object syncCon = new Object();
	private string databaseUser = "";
	private string defaultTablespace;
	private bool xmlDb;

	private bool initialized = false;
	private string sDecimalSeparator = string.Empty;
	private string dDecimalSeparator = string.Empty;
	private string globalName = string.Empty;
	private string dbLink = string.Empty;

	public OracleServerInfo(OracleDataConnectionSupport connectionSupport)
	{
		ConnectionSupport = connectionSupport;
	}

	public string UserName
	{
		get { return databaseUser; }
	}

	public string DefaultTablespace
	{
		get { return defaultTablespace; }
	}

	public bool XmlDbEnabled
	{
		get { return xmlDb; }
	}

	public string SessionDecimalSeparator
	{
		get { return sDecimalSeparator; }
	}

	public string DatabaseDecimalSeparator
	{
		get { return dDecimalSeparator; }
	}

	public string GlobalNameDomain
	{
		get { return dbLink; }
	}

    /// <summary>
    /// Get Oracle server helper information.
    /// </summary>
	public void LoadServerInfo()
	{
	    // The lock makes concurrent callers wait, so the command runs at most once per
	    // initialization and later callers see the flag already set.
	    lock (syncCon)
	    {
            if (!initialized)
            {
                databaseUser = "";
                
                IDbCommand cmd = ConnectionSupport.CreateCommand(OracleMetaDataSql.ServerInformation);
                cmd.Connection = ConnectionSupport.LockIDbConnection();
                try
                {
                    // All parameters are marked output so that the command hands back its values
                    // through them.
                    foreach (IDbDataParameter param in cmd.Parameters)
                    {
                        param.Direction = ParameterDirection.Output;
                    }
                    QueryHelper.OutputTextToSqlLog(SqlType.MetaData, OracleMetaDataSql.ServerInformation);
                    try
                    {
                        cmd.ExecuteNonQuery();
                        databaseUser = (string)(cmd.Parameters["userName"] as IDbDataParameter).Value;
                        defaultTablespace = (cmd.Parameters["default_tablespace"] as IDbDataParameter).Value.ToString();
                        // An empty tablespace value falls back to "SYSTEM".
                        if (defaultTablespace == string.Empty)
                            defaultTablespace = "SYSTEM";
                        // XML DB counts as enabled whenever the returned value is non-empty.
                        xmlDb = (cmd.Parameters["xml_db"] as IDbDataParameter).Value.ToString() != string.Empty;
                        sDecimalSeparator = (cmd.Parameters["sessionDecimalSeparator"] as IDbDataParameter).Value.
                            ToString();
                        dDecimalSeparator = (cmd.Parameters["databaseDecimalSeparator"] as IDbDataParameter).Value.
                            ToString();
                        globalName = (cmd.Parameters["globalName"] as IDbDataParameter).Value.ToString();
                        // Only the text after the first dot is kept; for example,
                        // "ORCL.EXAMPLE.COM" gives "EXAMPLE.COM", while a name without a dot
                        // leaves dbLink unchanged.
                        var dbLinkIndex = globalName.IndexOf(".");
                        if (dbLinkIndex != -1)
                            dbLink = globalName.Substring(dbLinkIndex + 1);
                    }
                    catch (Exception ex)
                    {
                        // Any failure while executing or reading values is wrapped in
                        // DbToolsException; initialized stays false, so the next call tries again.
                        throw new DbToolsException(OracleRes.OracleHelperPackageNeeded, ex);
                    }
                    initialized = true;
                }
                finally
                {
                    // The locked connection is released whether or not loading succeeded.
                    ConnectionSupport.UnlockIDbConnection(cmd.Connection, false);
                }
            }
	    }
	}

	public void Invalidate()
	{
		initialized = false;
	}

	/// <summary>
	/// Transfroms string value into int value.
	/// Example: converts "2.5.0.0" into the decimal value 2500.
	/// </summary>
	/// <param name="value">Value to be converted to integer</param>
	/// <returns>Integer representation of value param.</returns>
	public static int ParseVersionNumber(string value)
	{
		if (value != "")
		{
			// A string such as "Oracle Database 10.2.0.1.0 Production" is cut from two characters
			// before the first dot up to the next space, giving "10.2.0.1.0".
			if (Char.IsLetter(value, 0))
			{
				//This happens on Oracle10gR2 version
				/*
				 * Usually the string is in the format
				 * Oracle Database version_number
				 * Need to extract the version_number
				 */
				int index = value.IndexOf(".");
				int spaceindex = value.IndexOf(" ",index);
				index = index - 2;
				value = value.Substring(index, spaceindex - index);
				value = value.TrimStart();
			}
			string[] nums = value.Split('.');
			int result = 0;
			int k;
			int shift = nums.Length - 1;
			for (int i = 0; i < nums.Length; i++)
			{
				try
				{
					k = Int32.Parse(nums[i]);
					for (int j = 0; j < shift; j++)
						k *= 10;
					shift--;
					result += k;
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
					// A single unparsable part makes the whole result 0.
					return 0;
				}
			}
			return result;
		}
		else
			return 0;
	}

}
