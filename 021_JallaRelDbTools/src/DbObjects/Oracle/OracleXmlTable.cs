/*
 * Represents an Oracle XMLType table, an object table whose rows are XML documents bound to a
 * schema element. It hides several inherited object-table properties from the property browser.
 * GetOptions loads the schema owner, schema name, element and storage type, and GetDdlText builds
 * its own CREATE TABLE statement from those values. CopyToGeneral and Clone carry the element and
 * storage type along with the base fields.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleXmlTable : OracleObjectTable
	{
		public const string XmlColumn = "SYS_NC_ROWINFO$";

		string storageType = string.Empty;
		string elementName = string.Empty;

		public OracleXmlTable(string tableName, string schema, IDataConnectionSupport connectionSupport) : base(tableName, schema, connectionSupport)
		{
			this.ObjectType = "Xml Table";
		}

		public OracleXmlTable(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			InitializeFromReader (reader);
		}

		#region Public Properties

		[Browsable(false)]
		public override bool IdIsPrimaryKey
		{
			get {return base.IdIsPrimaryKey;}
			set {base.IdIsPrimaryKey = value;}
		}
		
		[Browsable(false)]
		public string StorageType
		{
			get {return storageType;}
			set
			{
				storageType = value;
			}
		}
		
		[Browsable(false)]
		public override string ObjectOwner
		{
			get {return base.ObjectOwner;}
			set {base.ObjectOwner = value;}
		}
		
		[Browsable(false)]
		public override bool Partitioned
		{
			get {return base.Partitioned;}
			set {base.Partitioned = value;}
		}
		
		[Browsable(false)]
		public override string ObjectName
		{
			get {return base.ObjectName;}
			set {base.ObjectName = value;}
		}

		[Browsable(false)]
		public override bool IndexOrganized
		{
			get {return base.IndexOrganized;}
		}
	
		[Browsable(false)]
		public string ElementName
		{
			get {return elementName;}
			set {elementName = value;}
		}
#endregion

		public override object Clone()
		{
			OracleXmlTable clone = new OracleXmlTable(Name, Owner, ConnectionSupport);
			CopyTo(clone);
            return clone;
		}

		public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder ddl = new StringBuilder(256);
			SchemaObjectNameConverter nc = OracleNameConverter.Instance;
			// Null options count as wanting the schema prefix, which gives the full name.
			bool schemaQualifierFlag = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			string table = schemaQualifierFlag ? FullName : nc.Validate(Name, ValidateOptions.NameWithoutSchema);
			ddl.Append(String.Format("CREATE TABLE {0} OF SYS.XMLTYPE {1}", table, Environment.NewLine));
			string constraints = GetConstraintsDdl(false, options);
			// The constraint list is wrapped in parentheses only when it is non-empty, so a table
			// without constraints gets no parenthesized list.
			if (constraints != "")
			{
				constraints = "(" + constraints;
				constraints += Environment.NewLine + ")" + Environment.NewLine;
				ddl.Append(constraints);
			}
			// Only the exact value CLOB adds the storage clause; any other value adds nothing
			// here.
			if (storageType == "CLOB")
				ddl.Append("  XMLTYPE STORE AS CLOB " + Environment.NewLine);
			// The arguments are placed out of order. {0} and {1} build the schema location from
			// the type owner and type name with quotes removed, {2} is the element name in double
			// quotes, and {3} is the line break.
			ddl.AppendFormat("  XMLSCHEMA \"http://xmlns.oracle.com/xdb/schemas/{0}/{1}\"{3}  ELEMENT {2}{3}", 
				nc.ClearQuotes(ObjectOwner), nc.ClearQuotes(ObjectName), "\"" + elementName + "\"", Environment.NewLine);
			GetStorageOptions(ddl, options);
			ddl.Append(";");
			GetCommentsDdl(ddl, options);
			return ddl.ToString();
		}

		protected override void CopyToGeneral(DbObject o)
		{
			base.CopyToGeneral (o);
			OracleXmlTable t = (OracleXmlTable) o;
			t.ElementName = ElementName;
			t.StorageType = StorageType;
		}

		protected override void GetOptions()
		{
			// The wait indicator starts before anything else and is stopped in finally, so it also
			// stops when a query throws. Fields are read by position, columns 2 through 5, and if
			// several rows come back the last one wins.
			ServiceManager.Wait.Start();
			IDataReader reader = null;
			try
			{
				base.GetOptions();
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(OracleMetaDataSql.XmlTableCustom,
					OracleNameConverter.Instance.DoubleStringQuote(this.Owner),
					OracleNameConverter.Instance.DoubleStringQuote(this.Name)));
				while (reader.Read())
				{
					ObjectName = reader.GetString(2);
					ObjectOwner = reader.GetString(3);
					elementName = reader.GetString(4);
					storageType = reader.GetString(5);
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
				ServiceManager.Wait.Stop();
			}
		}
	}
}
