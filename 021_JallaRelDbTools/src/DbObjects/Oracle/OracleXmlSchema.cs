/*
 * Represents a registered Oracle XML schema as a database object. It loads its URL, local flag,
 * owner and qualified URL from a metadata row, fetches the schema document text, and writes PL/SQL
 * blocks that call DBMS_XMLSCHEMA to register or delete the schema. DoDescribe drives the loading:
 * it looks the schema up by owner and name and passes that row to InitializeFromReader. It then
 * runs the query from GetTextQuery and passes the reader to InternalCreateSchemaObjects, which
 * reaches InitializeConfigText through CreateSchemaObjects. The connection's ConnectMode property
 * chooses between the DBA and non-DBA variants of the metadata SQL.
 */
using System;
using System.Xml.Schema;
using System.Collections;
using System.ComponentModel;
using System.Data;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;


namespace JallaRel.DbTools.DbObjects.Oracle
{
    #region class OracleXmlSchema
    public class OracleXmlSchema : DbObject, IOracleObject
    {

        #region constructor
        public OracleXmlSchema(string UriName, string owner, IDataConnectionSupport connectionSupport)
            : base(UriName, owner, connectionSupport)
        {
            this.ObjectType = "XmlSchema";
        }

        /// <summary>
        /// Starts with an empty name and owner and then overwrites both from the reader, so the
        /// reader must already sit on a row that has the SCHEMA_URL, LOCAL and QUAL_SCHEMA_URL
        /// columns.
        /// </summary>
        public OracleXmlSchema(IDataReader reader, IDataConnectionSupport connectionSupport)
            : this("", "", connectionSupport)
        {
            this.InitializeFromReader(reader);
        }
        #endregion // constructor

        #region attribute fields

        private bool b_local = true;
        private string b_schemaText = string.Empty;
        private string b_uri = string.Empty;
        private bool b_gentables = true;
        private bool b_gentypes = true;
        private bool b_genbean = false;

        /// <summary>
        /// Left at the enum's zero value unless set; GetDropText casts it to int and passes it as
        /// the second DELETESCHEMA argument.
        /// </summary>
        private XmlSchemaDeleteMode b_delmode;
        private bool b_force = false;
        /// <summary>
        /// Set only after DoDescribe completes, so later describes that are not forced return early
        /// without querying.
        /// </summary>
        private bool b_described = false;

        /// <summary>
        /// Has no public setter and is filled only by InitializeFromReader or CopyTo; GetDropText
        /// deletes by this value rather than by Name.
        /// </summary>
        private System.String b_qualifiedUrl = string.Empty;

        #endregion // Attribute Fields

        #region Attribute Properties

        [ReadOnly(true)]
        public bool Local
        {
            get
            {
                return this.b_local;
            }
            set
            {
                this.b_local = value;
            }
        }

        [Browsable(false)]
        public string SchemaText
        {
            get
            {
                return this.b_schemaText;
            }
            set
            {
                this.b_schemaText = value;
            }
        }

        /// <summary>
        /// Fixed at -1 because no object number is read for XML schemas.
        /// </summary>
        [Browsable(false)]
        public long ObjectId
        {
            get
            {
                return -1;
            }
        }


        [Browsable(false)]
        public string URI
        {
            get
            {
                return this.b_uri;
            }
            set
            {
                this.b_uri = value;
            }
        }


        public string QualifiedUrl
        {
            get
            {
                return this.b_qualifiedUrl;
            }
        }


        [Browsable(false)]
        public bool GenTables
        {
            get
            {
                return this.b_gentables;
            }
            set
            {
                this.b_gentables = value;
            }
        }

        [Browsable(false)]
        public bool GenTypes
        {
            get
            {
                return this.b_gentypes;
            }
            set
            {
                this.b_gentypes = value;
            }
        }

        [Browsable(false)]
        public bool GenBeans
        {
            get
            {
                return this.b_genbean;
            }
            set
            {
                this.b_genbean = value;
            }
        }

        [Browsable(false)]
        public bool Force
        {
            get
            {
                return this.b_force;
            }
            set
            {
                this.b_force = value;
            }
        }


        [Browsable(false)]
        public XmlSchemaDeleteMode DelMode
        {
            get
            {
                return this.b_delmode;
            }
            set
            {
                this.b_delmode = value;
            }
        }


        #endregion // Attribute Properties

        #region Methods

        public override string GetPath(SchemaType schemaType)
        {
            string nameStr;
            if (schemaType == SchemaType.CustomUser)
            {
                nameStr = this.Owner + "." + this.Name;
            }
            else
            {
                nameStr = this.Name;
            }
            return string.Format("{1}{0}{2}{0}{3}", '\u0001', this.Owner, GlossaryRes.XmlSchemas, nameStr);
        }

        public override object Clone()
        {
            // Builds the copy from name and owner only, then relies on CopyTo to carry over the
            // remaining state.
            OracleXmlSchema c = new OracleXmlSchema(Name, Owner, this.ConnectionSupport);
            CopyTo(c);
            return c;
        }

        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);
            OracleXmlSchema c = (OracleXmlSchema)o;
            c.Local = this.Local;
            c.SchemaText = this.SchemaText;
            c.URI = this.URI;
            c.b_qualifiedUrl = this.b_qualifiedUrl;
            c.GenTables = this.GenTables;
            c.GenTypes = this.GenTypes;
            c.GenBeans = this.GenBeans;
            c.Force = this.Force;
            // Copying the described flag lets a clone of a described object skip its own queries.
            c.b_described = b_described;
        }


        public override bool Equals(object obj)
        {
            // Adds the local flag and the schema text to the base comparison, so two objects with
            // the same base identity but different text are not equal.
            return base.Equals(obj) &&
                this.Local.Equals(((OracleXmlSchema)obj).Local) && this.SchemaText.Equals(((OracleXmlSchema)obj).SchemaText);
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        public override string GetDdlText(IOptionGroup options)
        {
            // When URI is set, the server fetches the document from that URI through UriFactory.
            // Otherwise the block expects the caller to bind the document text to
            // :XMLSchemaTextCLobPtr. The booleans format as True or False, which PL/SQL reads as
            // boolean literals.
            if (URI.Length > 0)
                return string.Format(@"BEGIN DBMS_XMLSCHEMA.REGISTERSCHEMA({8} schemaurl=>'{0}',{8} schemadoc=>sys.UriFactory.getUri('{7}'),{8} local=>{1},{8} gentypes=>{2},{8} genbean=>{3},{8} gentables=>{4},{8} force=>{5}, owner=>'{6}');{8}END;", 
                    QuoteLiteral(Name),
                    b_local,
                    GenTypes,
                    GenBeans,
                    GenTables,
                    Force,
                    QuoteLiteral(Owner),
                    QuoteLiteral(URI),
                    Environment.NewLine);
            else
                return string.Format(@"BEGIN DBMS_XMLSCHEMA.REGISTERSCHEMA({7} schemaurl=>'{0}',{7} schemadoc=>:XMLSchemaTextCLobPtr,{7} local=>{1},{7} gentypes=>{2},{7} genbean=>{3},{7} gentables=>{4},{7} force=>{5},{7} owner=>'{6}');{7}END;", 
                    QuoteLiteral(Name),
                    b_local,
                    GenTypes,
                    GenBeans,
                    GenTables,
                    Force,
                    QuoteLiteral(Owner),
                    Environment.NewLine);
        }


        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            // No alter statement is produced for XML schemas.
            return String.Empty;
        }


        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);

            Name = reader.GetString(reader.GetOrdinal("SCHEMA_URL"));
            // Only the exact string "YES" makes the schema local; any other value gives false.
            b_local = reader.GetString(reader.GetOrdinal("LOCAL")) == "YES";
            Owner = reader.GetString(0); // Reader结果集的第1栏即为Owner

            b_qualifiedUrl = reader.GetString(reader.GetOrdinal("QUAL_SCHEMA_URL"));
            // Objects read from the database get gentables and gentypes set to false in any DDL
            // rebuilt from them, while GenBeans keeps its value.
            GenTables = GenTypes = false;
        }


        public override string GetDropText(IOptionGroup options)
        {
            // Quotes in the qualified URL are doubled so it fits inside the string literal, and
            // the delete mode goes in as its numeric value.
            return "BEGIN XDB.DBMS_XMLSCHEMA.DELETESCHEMA('" + QuoteLiteral(b_qualifiedUrl) + "'," + (int)b_delmode + "); END;";
        }
        #endregion // Methods

        #region  ISchemaContainer Members


        /// <summary>
        /// A single group, whose query returns the schema document text.
        /// </summary>
        private static string[] g_schemaInfoGroups = new string[] { ConfigRes.Text };


        public override string[] GetSchemaInfoGroups()
        {
            return g_schemaInfoGroups;
        }


        protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
        {
            // Any other group name yields a null query.
            if (groupName == ConfigRes.Text)
                return this.GetTextQuery(schemaType, criteria);
            return null;
        }


        protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
        {
            if (groupName == ConfigRes.Text)
                this.InitializeConfigText(reader, list, asyncOperation);
            else
                throw new NotImplementedException();
        }

        #endregion

        #region privates

		protected override void DoDescribe(bool force)
		{
			// A non-forced call on an already described object does nothing.
			if (force == false && b_described)
				return;

			// An object that does not exist in the database yet has nothing to query.
			if (IsNotCreated)
				return;

			// Every mode other than Normal counts as a DBA connection and selects the Dba SQL
			// variants.
			bool isDbaConnect = ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal);

			IDataReader tempReader = null;

			// Started before the try block and stopped in finally, so start and stop stay paired
			// even when a query throws.
			ServiceManager.Wait.Start();

			try
			{
				tempReader = QueryHelper.ExecuteReader(ConnectionSupport,
					string.Format(isDbaConnect ? OracleMetaDataSql.XmlSchemaByNameDba : OracleMetaDataSql.XmlSchemaByName,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name)));

				// No matching row raises NotExistedException; the first reader is closed before
				// the variable is reused for the second query.
				if (tempReader != null && tempReader.Read())
				{
					InitializeFromReader(tempReader);
					tempReader.Close();
				}
				else
					throw new NotExistedException(Name);

				// Passes the quoted name as the only criterion, which narrows the text query to
				// this schema.
				tempReader = GetSchemaInfo(
					GetTextQuery(SchemaType, OracleNameConverter.Instance.DoubleStringQuote(Name)),
					null, null);
				InternalCreateSchemaObjects(JallaRel.DbTools.Utils.ConfigRes.Text, tempReader,null, null, false);
				// Stays false if either query throws, so the next describe tries again.
				b_described = true;
			}
			finally
			{
				// Closes whichever reader is still open, including one left over when an exception
				// cut the try block short.
				if (tempReader != null && !tempReader.IsClosed)
					tempReader.Close();

				ServiceManager.Wait.Stop();
			}
		}


		private string GetTextQuery(SchemaType schemaType, params object[] criteria)
        {
            string wherePart = "";
            // AnalyzeCriteria turns the criteria into a name or owner condition plus an extra
            // where clause; these and the quoted owner fill the three placeholders of the SQL
            // template.
            string nameOrOwnerCondition = AnalyzeCriteria(criteria, out wherePart, OracleNameConverter.Instance);
            if ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal)
            {
                return string.Format(OracleMetaDataSql.XmlSchemaTextDba, OracleNameConverter.Instance.DoubleStringQuote(Owner), nameOrOwnerCondition, wherePart);
            }

            return string.Format(OracleMetaDataSql.XmlSchemaTextCustom, OracleNameConverter.Instance.DoubleStringQuote(Owner), nameOrOwnerCondition, wherePart);
        }


        private void InitializeConfigText(IDataReader reader, IList list, IAsyncOperation asyncOperation)
        {
            // Checks for cancellation before reading, so a cancelled describe stops with
            // OperationAbortedException.
            if (asyncOperation != null && asyncOperation.CancelRequested)
                throw new OperationAbortedException();

            int schemaCol = reader.GetOrdinal("schema_url");
            // Uses only a row whose schema_url equals Name exactly; the text comes from column 1,
            // and on Windows each "\n" becomes "\r\n".
            if (reader.GetString(schemaCol) == this.Name)
            {
                object value = reader.GetValue(1);
                SchemaText = value.ToString().Replace("\n", Environment.NewLine);

                // Moves the reader past the row it has just consumed.
                reader.Read();
            }
        }

        private static string QuoteLiteral(string value)
        {
            // Doubles single quotes so a value can sit inside a SQL string literal, for example
            // O'Neil becomes O''Neil; null is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion // Privates

        #region IOracleObject Members

        /// <summary>
        /// Created and Modified always return DateTime.MinValue, Status always returns "VALID", and
        /// all three setters discard the value.
        /// </summary>
        [Browsable(false)]
        public DateTime Created
        {
            get
            {
                return DateTime.MinValue;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public DateTime Modified
        {
            get
            {
                return DateTime.MinValue;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public string Status
        {
            get
            {
                return "VALID";
            }
            set
            {
            }
        }

        #endregion
    }
    #endregion // class OracleXmlSchema

}
