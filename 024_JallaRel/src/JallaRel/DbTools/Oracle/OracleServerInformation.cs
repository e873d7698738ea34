/*
 * Reads and caches facts about the connected Oracle server and session, and turns server version
 * strings into comparable integers. GetInformation runs one command whose parameters are all set
 * to output. It copies the returned values into fields under a lock and then marks the data as
 * valid, so later calls skip the query. Reset clears that mark so the next GetInformation queries
 * again. The static GetServerVersionNumber gives the number that the connection exposes as
 * ServerVersionNumber and that GetInformation compares with 80000.
 */
using System;
using System.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
    internal class OracleServerInformation
    {
        /// <summary>
        /// Held by GetInformation and by the CharLength and NCharLength getters.
        /// </summary>
        private object thisLock = new object();

        private OracleDataConnectionSupport _connection;
        /// <summary>
        /// Set only after every output value has been read, so a query that throws leaves it false
        /// and the next call retries.
        /// </summary>
        private bool _valid = false;
        private int _ncharLength = 1;
        private int _charLength = 1;
        private bool _xmlDb;
        private string _userId = "";
        private string _defaultTablespace;

        private string _sessionDecimalSeparator = string.Empty;
        private string _databaseDecimalSeparator = string.Empty;
        
        private string _globalName = string.Empty;
        private string _domainName = string.Empty;

        public OracleServerInformation(OracleDataConnectionSupport connection)
        {
            _connection = connection;
        }

        public int CharLength
        {
            get
            {
                lock (thisLock)
                {
                    return _charLength;
                }
            }
        }

        public int NCharLength
        {
            get
            {
                lock (thisLock)
                {
                    return _ncharLength;
                }
            }
        }

        public string UserId
        {
            get { return _userId; }
        }

        public string DefaultTablespace
        {
            get { return _defaultTablespace; }
        }
                
        public bool XmlDb
        {
            get
            {
                return _xmlDb;
            }
        }

        public string SessionDecimalSeparator
        {
            get { return _sessionDecimalSeparator; }
        }

        public string DatabaseDecimalSeparator
        {
            get { return _databaseDecimalSeparator; }
        }

        public string DomainName
        {
            get { return _domainName; }
        }

        public void GetInformation()
        {
            lock (thisLock)
            {
                if (!_valid)
                {
                    _userId = "";
                    // These defaults remain if the server returns an empty charLength.
                    _charLength = _ncharLength = 1;
                    
                    // The NChar length fragment is placed in the SQL only for version numbers of
                    // 80000 and above, and the nCharLength parameter is read below under the same
                    // test.
                    String sqlOutput = String.Format(OracleMetaDataSql.ServerInformation,
                        _connection.ServerVersionNumber >= 80000 ? OracleMetaDataSql.GetNCharLength : "");
                    
                    IDbCommand cmd = _connection.CreateCommand(sqlOutput);
                    // The connection is taken from the support object and given back in the
                    // finally block, so it is released even when execution or reading a parameter
                    // throws.
                    cmd.Connection = _connection.LockIDbConnection();
                   
                    try
                    {
                        foreach (IDataParameter p in cmd.Parameters)
                        {
                            p.Direction = ParameterDirection.Output;
                        }

                        QueryHelper.OutputTextToSqlLog(SqlType.StoreProc, sqlOutput);
                        cmd.ExecuteNonQuery();
                        
                        _userId = (string)(cmd.Parameters["userName"] as IDataParameter).Value;
                        _defaultTablespace = (cmd.Parameters["default_tablespace"] as IDataParameter).Value.ToString();
                        // An empty tablespace value falls back to SYSTEM.
                        if (_defaultTablespace == string.Empty) _defaultTablespace = "SYSTEM";
                        
                        // If charLength comes back empty, both lengths keep the value 1 set above.
                        if ((cmd.Parameters["charLength"] as IDataParameter).Value.ToString() != string.Empty)
                        {
                            _charLength = Convert.ToInt32((cmd.Parameters["charLength"] as IDataParameter).Value);

                            if (_connection.ServerVersionNumber >= 80000)
                            {
                                _ncharLength = Convert.ToInt32((cmd.Parameters["nCharLength"] as IDataParameter).Value);
                            }
                            else
                            {
                                // Below the version threshold no NChar length is queried, so it
                                // mirrors the char length.
                                _ncharLength = _charLength;
                            }
                        }

                        // Any non-empty xml_db value counts as true.
                        _xmlDb = (cmd.Parameters["xml_db"] as IDataParameter).Value.ToString() != string.Empty;

                        _sessionDecimalSeparator = (cmd.Parameters["sessionDecimalSeparator"] as IDataParameter).Value.ToString();
                        _databaseDecimalSeparator = (cmd.Parameters["databaseDecimalSeparator"] as IDataParameter).Value.ToString();

                        _globalName = (cmd.Parameters["globalName"] as IDataParameter).Value.ToString();
                        // Everything after the first dot becomes the domain, e.g. A.B.C gives B.C.
                        // A name with no dot leaves DomainName as it was.
                        int index = _globalName.IndexOf(".");
                        if (index != -1)
                        {
                            _domainName = _globalName.Substring(index + 1);
                        }

                        _valid = true;
                    }
                    finally
                    {
                        _connection.UnlockIDbConnection(cmd.Connection, false);
                    }
                }
            }
        }

        public void Reset()
        {
            _valid = false;
        }



        // Example:
        // 10.02.0100.001
        public static int GetServerVersionNumber(string serverVersion)
        {
            // An empty string returns 0.
            if (serverVersion != "")
            {
                // A string that starts with a letter has the first dotted number cut out of the
                // surrounding text, starting two characters before the first dot and ending at the
                // next space. For example, the banner in the comment below becomes 10.2.0.1.0.
                if (Char.IsLetter(serverVersion, 0))
                {
                    // serverVersion could be not correct. Just like:
                    // Oracle Database 10g Release 10.2.0.1.0 - Production
                    int index = serverVersion.IndexOf(".");
                    int indexEnd = serverVersion.IndexOf(" ", index);

                    index -= 2;
                    serverVersion = serverVersion.Substring(index, indexEnd - index);
                    // An empty char array makes TrimStart remove whitespace. This drops the
                    // leading space picked up when the major version has only one digit.
                    serverVersion = serverVersion.TrimStart(new char[0]);
                }

                // Each part is scaled by 10 to the power of the number of parts after it, then all
                // are summed. For 10.02.0100.001 that is 10000 + 200 + 1000 + 1 = 11201, and for
                // 10.2.0.1.0 it is 100000 + 2000 + 0 + 10 + 0 = 102010.
                string[] versionNumbers = serverVersion.Split('.');

                int result = 0;
                int i = 0;
                int j = versionNumbers.Length - 1;

                foreach (string versionNumber in versionNumbers)
                {
                    try
                    {
                        int part = int.Parse(versionNumber);
                        for (i = 0; i < j; i++)
                        {
                            part *= 10;
                        }
                        j--;

                        result += part;
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                        // Any part that is not an integer is traced and makes the whole result 0.
                        return 0;
                    }
                }
                return result;
            }
            return 0;
        }
    }
}
