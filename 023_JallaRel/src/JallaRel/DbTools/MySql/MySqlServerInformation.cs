/*
 * Collects facts about one MySQL server by querying it through the given connection support
 * object. Refresh clears the charset map and the default charset, then reads SHOW VARIABLES to set
 * the default charset, the lower-case flag, the default table storage and a sorted engine list.
 * After that it reads SHOW COLLATION, only on servers numbered 40100 or higher, into a map from
 * each charset to a string array whose first slot is "Default (collation)". GetCharsets,
 * GetCollations and GetCharset only read that map, so before a Refresh they return null, null and
 * "". Two static helpers turn a version string into a number and pull basedir and datadir out of a
 * parameter text.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.Common;

namespace JallaRel.DbTools.MySql
{
    /// <summary>
    /// <b>MySqlServerInformation</b> offers general information about a given 
    /// MySql server.
    /// </summary>
    internal class MySqlServerInformation
    {
        // ---------- CONSTRUCTOR ----------
        public MySqlServerInformation(IDataConnectionSupport connectionSupport)
        {
            this.connSupport = connectionSupport;
        }

        // ---------- Private Attributes ----------
        private IDataConnectionSupport connSupport;

        /// <summary>
        /// Keys are charset names. While LoadCharsets runs the values are ArrayLists, and its final
        /// loop replaces each one with a string[]. GetCharset and GetCollations cast the values to
        /// string[], so they rely on that loop having finished.
        /// </summary>
        private Hashtable charsetsAndCollations = new Hashtable();
        private bool lowerCaseTableNames = false;
        private string defaultCharset = string.Empty;
        private string[] storageEngines = new string[0];
        private string defaultTableStorage = string.Empty;

        public string DefaultCharset
        {
            get { return defaultCharset; }
        }

        public string DefaultTableStorage
        {
            get { return defaultTableStorage; }
        }

        public bool LowerCaseTableNames
        {
            get { return lowerCaseTableNames; }
        }

        public string[] StorageEngines
        {
            get { return storageEngines; }
        }

        /// <summary>
        /// Returns the existing charsets names from this MySql server.
        /// </summary>
        /// <returns></returns>
        public string[] GetCharsets()
        {
            // Returns null rather than an empty array when the map is empty, for example before
            // Refresh or on servers older than 40100.
            string[] names = null;

            if (charsetsAndCollations.Count != 0)
            {
                names = new string[charsetsAndCollations.Count];
                int i = 0;
                foreach (DictionaryEntry entry in charsetsAndCollations)
                {
                    names[i] = (string)entry.Key;
                    i++;
                }

                // ordena e deixa um vetorzinho bonitinho, bonitinho...
                Array.Sort(names, 0, names.Length);
            }

            return names;
        }

        /// <summary>
        /// Loads Charsets and respectives Collations from this MySQL Server.
        /// </summary>
        private void LoadCharsets()
        {
            // The version numbers come from GetServerVersionNumber. For example, 4.1.0 gives
            // 40100, so a 4.0 server returns here and leaves the map empty.
            if (connSupport.ServerVersionNumber < 40100)
                return;

            ArrayList charsets = new ArrayList();

            string cmd;
            IDataReader dr = null;
            string charsetName = "";
            try
            {
                cmd = "SHOW COLLATION";
                dr = QueryHelper.ExecuteReader(connSupport, cmd);

                while (dr.Read())
                {
                    // Column 0 is the collation and column 1 the charset. Rows with either one
                    // empty are skipped.
                    if (dr.GetString(0) != null && dr.GetString(0) != "" && dr.GetString(1) != null && dr.GetString(1) != "")
                    {
                        charsetName = dr.GetString(1);

                        // This list keeps each charset once, in first-seen order, so the rebuild
                        // loop below visits each map entry exactly once.
                        if (!charsets.Contains(charsetName))
                        {
                            charsets.Add(charsetName);
                        }

                        // aqui ele obtem os collation default (e os coloca na primeira posição)
                        string collation = dr.GetString(0);

                        if (charsetsAndCollations.ContainsKey(charsetName))
                        {
                            ArrayList collations = (ArrayList)charsetsAndCollations[charsetName];
                            // Column 3 equal to "Yes" marks the server's default collation, which
                            // goes to index 0. Any other collation is appended.
                            if (dr.GetString(3) != null && dr.GetString(3) == "Yes") // é o collation default
                                collations.Insert(0, collation);
                            else
                                collations.Add(collation);
                        }
                        else
                        {
                            ArrayList collations = new ArrayList();
                            charsetsAndCollations.Add(charsetName, collations);

                            if (dr.GetString(3) != null && dr.GetString(3) == "Yes") // é o collation default
                                collations.Insert(0, collation);
                            else
                                collations.Add(collation);
                        }
                    }
                }

                // tira todos os items para colocar o "Default" como primeiro e depois ordena ...
                foreach (string charset in charsets)
                {
                    // The array has one extra slot for the "Default (...)" label built from index
                    // 0. Example: latin1 with latin1_swedish_ci flagged and latin1_bin gives
                    // ["Default (latin1_swedish_ci)", "latin1_bin", "latin1_swedish_ci"]. Sorting
                    // from index 1 keeps the label first, and the default collation also appears
                    // among the sorted names.
                    string[] collations = new string[((ArrayList)charsetsAndCollations[charset]).Count + 1];

                    collations[0] = "Default (" + (string)((ArrayList)charsetsAndCollations[charset])[0] + ")";
                    ((ArrayList)charsetsAndCollations[charset]).CopyTo(collations, 1);
                    Array.Sort(collations, 1, collations.Length - 1);
                    charsetsAndCollations[charset] = collations;
                }
            }
            finally
            {
                // Closes the reader even when a read throws partway through.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
        }

        /// <summary>
        /// Obtains the charset related to the given collation.
        /// </summary>
        public string GetCharset(string collation)
        {
            // A linear scan with an exact string match, so passing a "Default (x)" label matches
            // only that label entry. Returns the first hit in Hashtable order, or "" when nothing
            // matches.
            foreach (DictionaryEntry entry in charsetsAndCollations)
            {
                string[] collations = (string[])entry.Value;
                foreach (string extCollation in collations)
                    if (collation == extCollation)
                        return (string)entry.Key;
            }
            return "";
        }

        /// <summary>
        /// Obtaons the collation related to the given charset.
        /// </summary>
        public string[] GetCollations(string charsetName)
        {
            // Strips a "Default (x)" label to x before the lookup. Returns null for an unknown
            // charset.
            charsetName = ResolveName(charsetName);

            string[] collations = null;

            if (charsetsAndCollations.ContainsKey(charsetName))
                collations = (string[])charsetsAndCollations[charsetName];

            return collations;
        }

        /// <summary>
        /// Resolves the internal name for the given charset (or collation) name 
        /// (e.g. "Default (xxx)").
        /// </summary>
        /// <param name="name">Charset (or collation) name.</param>
        /// <returns>The name of the charset (or collation) as it is on the MySQL Server.</returns>
        public string ResolveName(string name)
        {
            string rName = name;

            // "Default (" is 9 characters and ")" is 1. For example, "Default (utf8)" has length
            // 14, and Substring(9, 4) gives "utf8". The parentheses themselves are not checked.
            // Names of 10 characters or fewer come back unchanged, and a null name throws
            // NullReferenceException.
            if (name.Length > 10 && name.Substring(0, 7) == "Default")
                rName = name.Substring(9, name.Length - 10);

            return rName;
        }

        /// <summary>
        /// Loads the database information
        /// </summary>
        private void LoadStorageEngines()
        {
            // These engines are listed whatever the server reports. HEAP or MEMORY is chosen by
            // the same 40100 version boundary used for charsets.
            ArrayList engines = new ArrayList();
            engines.Add("MYISAM"); // Auto
            engines.Add("MERGE");
            if (connSupport.ServerVersionNumber < 40100)
                engines.Add("HEAP"); // Auto
            else
                engines.Add("MEMORY"); // Auto;

            string key;
            IDataReader dr = null;
            try
            {
                // Start and Stop are paired through the finally block, so Stop still runs when the
                // query throws.
                ServiceManager.Wait.Start();
                dr = QueryHelper.ExecuteReader(connSupport, "SHOW VARIABLES");
                while (dr.Read())
                {
                    // Column 0 holds the variable name and column 1 its value.
                    key = dr.GetString(1);
                    switch (dr.GetString(0))
                    {
                        case "character_set_server":
                            if (key != null && key != "")
                                defaultCharset = key;
                            else
                                defaultCharset = "";
                            break;

                        case "have_bdb":
                            if (key == "YES")
                                engines.Add("BDB");
                            break;

                        case "have_isam":
                            if (key == "YES")
                                engines.Add("ISAM");
                            break;

                        case "have_innodb":
                            if (key == "YES")
                                engines.Add("INNODB");
                            break;

                        case "have_csv":
                            if (key == "YES")
                                engines.Add("CSV");
                            break;

                        case "have_archive":
                            if (key == "YES")
                                engines.Add("ARCHIVE");
                            break;

                        case "have_example_engine":
                            if (key == "YES")
                                engines.Add("EXAMPLE");
                            break;

                        case "have_federated_engine":
                            if (key == "YES")
                                engines.Add("FEDERATED");
                            break;

                        case "have_blackhole_engine":
                            if (key == "YES")
                                engines.Add("BLACKHOLE");
                            break;

                        case "lower_case_table_names":
                            // An empty value or "1" gives true, and any other value gives true
                            // only when it is "ON". For example, "0" and "2" give false, and "ON"
                            // gives true.
                            lowerCaseTableNames = key != "" && key != "1" ? key == "ON" : true;
                            break;

                        case "table_type":
                            // Refresh does not reset this field or lowerCaseTableNames, so a
                            // server without these variables keeps the values from the previous
                            // load.
                            defaultTableStorage = key;
                            break;
                    }
                }
            }
            finally
            {
                ServiceManager.Wait.Stop();

                if (dr != null)
                    dr.Close();
            }

            // Sorted after the loop, so the seeded engines and the detected ones end up
            // interleaved alphabetically.
            engines.Sort();
            storageEngines = new string[engines.Count];
            engines.CopyTo(storageEngines);
        }

        /// <summary>
        /// Reload all information related to this Server.
        /// </summary>
        public void Refresh()
        {
            // Storage engines load before charsets. If LoadStorageEngines throws, the charset map
            // stays cleared.
            defaultCharset = "";
            charsetsAndCollations.Clear();
            LoadStorageEngines();
            LoadCharsets();
        }

        /// <summary>
        /// Gets an int from a valid MySQL's ServerVersion.
        /// </summary>
        /// <param name="serverVersion">The serverVersion as string.</param>
        /// <returns>An int representing the Server's number.</returns>
        public static int GetServerVersionNumber(string serverVersion)
        {
            // A null string throws at the Length check below rather than returning here.
            if (serverVersion == "")
                return 0;

            for (int i = 0; i < serverVersion.Length; i++)
            {
                // The string is cut at the first character that is neither a digit nor a dot. The
                // shorter length then ends the loop, so "5.0.45-log" becomes "5.0.45".
                if (!char.IsDigit(serverVersion[i]) && serverVersion[i] != '.')
                {
                    serverVersion = serverVersion.Substring(0, i);
                }
            }

            if (serverVersion == "")
                return 0;

            string[] versions = serverVersion.Split('.');
            int result = 0;

            // Each part is weighted by 100 raised to the number of parts after it. For example,
            // "5.0.45" gives 50000 + 0 + 45 = 50045, while a two-part "4.1" gives 401.
            int count = versions.Length - 1;
            for (int i = 0; i < versions.Length; i++)
            {
                try
                {
                    int digit = int.Parse(versions[i]);
                    for (int j = 0; j < count; j++)
                    {
                        digit *= 100;
                    }
                    count--;
                    result += digit;
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);
                    // Any part that fails to parse, such as the empty part in "5..1", makes the
                    // whole result 0.
                    return 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the BaseDir and DataDir from server parameters.
        /// </summary>
        /// <param name="serverParameters">The server's parameters as declared on ldata.</param>
        /// <param name="baseDir">The base dir of server.</param>
        /// <param name="dataDir">The data dir of server.</param>
        public static void GetEmbeddedParameters(string serverParameters, out string baseDir, out string dataDir)
        {
            baseDir = "";
            dataDir = "";
            // Inline comments that start with "!!!" are recognised by the lexer.
            Lexer lexer = new Lexer(serverParameters, LexerBehavior.MySqlSyntax | LexerBehavior.RecognizeInlineComments | LexerBehavior.EmitComments);
            lexer.InlineComments = new string[] { "!!!" };
            StringBuilder sb = new StringBuilder();
            StringBuilder sb2 = new StringBuilder();
            Token currToken = lexer_GetNextToken(lexer);
            while (currToken.Type != TokenType.Eof)
            {
                // The match on BASEDIR or DATADIR ignores case.
                if (currToken.ToString().ToUpper() == "BASEDIR")
                {
                    // The token right after the keyword is skipped without being checked, on the
                    // expectation that it is '='.
                    currToken = lexer_GetNextToken(lexer);
                    // o '='
                    currToken = lexer_GetNextToken(lexer);
                    // base dir name
                    while (currToken.ToString().ToUpper() != ";" && currToken.Type != TokenType.Eof)
                    {
                        // Tokens up to ";" or the end are joined by their ToString text, with
                        // nothing inserted between them.
                        sb.Append(currToken.ToString());
                        currToken = lexer_GetNextToken(lexer);
                    }
                    // Forward slashes become backslashes, so "C:/mysql" is returned as "C:\mysql".
                    baseDir = sb.ToString().Replace('/', '\\');
                }
                else if (currToken.ToString().ToUpper() == "DATADIR")
                {
                    currToken = lexer_GetNextToken(lexer);
                    // o '='
                    currToken = lexer_GetNextToken(lexer);
                    // data dir name
                    while (currToken.ToString().ToUpper() != ";" && currToken.Type != TokenType.Eof)
                    {
                        sb2.Append(currToken.ToString());
                        currToken = lexer_GetNextToken(lexer);
                    }
                    dataDir = sb2.ToString().Replace('/', '\\');
                }
                // Moves past the ";" that ended a value, or past any token that was neither
                // keyword.
                currToken = lexer_GetNextToken(lexer);
            }
        }

        private static Token lexer_GetNextToken(Lexer lexer)
        {
            // Forwards to the lexer unchanged, so every token read in GetEmbeddedParameters goes
            // through this single method.
            Token result = lexer.GetNextToken();

            return result;
        }
    }

}
