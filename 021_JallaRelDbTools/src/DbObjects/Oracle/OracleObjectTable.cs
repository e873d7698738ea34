/*
 * Represents an Oracle object table, whose rows are instances of a user-defined object type named
 * by ObjectOwner and ObjectName. The type identity is read from a catalog reader row and copied on
 * clone. It is also used to rebuild the column list from the type's attributes and is appended as
 * an OF clause to the base table DDL.
 */
using System;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleObjectTable : OracleTable
	{
		public const string ObjectColumn = "SYS_NC_OID$";

		string objectOwner;
		string objectName;
		bool idIsPrimaryKey;

		public OracleObjectTable(string tableName, string schema, IDataConnectionSupport connectionSupport) : base(tableName, schema, connectionSupport)
		{
			this.ObjectType = "Object Table";
		}

		public OracleObjectTable(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			InitializeFromReader (reader);
		}

		#region Public Properties

		[ReadOnly(true)]
		public virtual string ObjectOwner
		{
			// An empty owner falls back to the table's Owner, and that value is stored, so later
			// changes to Owner no longer reach it.
			get
			{
				if (MiscUtils.IsEmpty(objectOwner))
					objectOwner = Owner;
				return objectOwner;
			}
			set
			{
				objectOwner = value;
			}
		}

		[ReadOnly(true)]
		public virtual bool IdIsPrimaryKey
		{
			get {return idIsPrimaryKey;}
			set
			{
				idIsPrimaryKey = value;
			}
		}
		
		[ReadOnly(true)]
		public virtual string ObjectName
		{
			get {return objectName;}
			set
			{
				objectName = value;
			}
		}

		[Browsable(false)]
		public override string ClusterName
		{
			get {return base.ClusterName;}
			set {base.ClusterName = value;}
		}

		#endregion Public Properties

		public override object Clone()
		{
			OracleObjectTable clone = new OracleObjectTable(Name, Owner, ConnectionSupport);
			CopyTo(clone);
            return clone;
		}


		/// <summary>
		/// Existing columns are removed first, so with no object name the table is left with no
		/// columns. ReadColumns is called only when the attribute query returns at least one row,
		/// and the reader is already positioned on that row.
		/// </summary>
		public virtual void CreateObjectColumns()
		{
			while(Columns.Count > 0)
				Columns.RemoveAt(0);
			if (MiscUtils.IsEmpty(objectName))
				return;
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format(
					@"SELECT attr_name, attr_type_owner, attr_type_name, attr_type_mod, length, precision, scale 
FROM sys.all_type_attrs WHERE owner = '{0}' AND type_name = '{1}'",
					OracleNameConverter.Instance.DoubleStringQuote(ObjectOwner ?? ""),
					OracleNameConverter.Instance.DoubleStringQuote(objectName)));
				if (reader.Read())
					ReadColumns(Columns, reader, null, false);
			}
			finally 
			{
				if (reader != null)
					reader.Close();
			}
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			ObjectOwner = reader.GetString(reader.GetOrdinal("TABLE_TYPE_OWNER"));
			ObjectName = reader.GetString(reader.GetOrdinal("TABLE_TYPE"));
			// Only the value USER-DEFINED, compared after upper-casing, marks the object
			// identifier as primary-key based; any other value gives false.
			idIsPrimaryKey = reader.GetString(reader.GetOrdinal("OBJECT_ID_TYPE")).ToUpper() == "USER-DEFINED";
			base.InitializeFromReader (reader);
		}

		protected override void CopyToGeneral(DbObject o)
		{
			base.CopyToGeneral (o);
			OracleObjectTable t = (OracleObjectTable) o;
			t.ObjectName = ObjectName;
			t.ObjectOwner = ObjectOwner;
			t.IdIsPrimaryKey = IdIsPrimaryKey;
		}

		/// <summary>
		/// The type name is schema-qualified when options are null, when UseSchemaNamePrefix is
		/// set, or when the type lives in a different schema than the table. An empty ObjectOwner
		/// resolves to Owner, so it never forces the prefix on its own.
		/// </summary>
		protected override string GetCreateTableText(IOptionGroup options)
		{
			SchemaObjectNameConverter cnv = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			bool schemaQualifierFlag = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			string table = cnv.Validate(objectName, ValidateOptions.NameWithoutSchema);
			if (schemaQualifierFlag || ObjectOwner != Owner)
				table = cnv.Validate(ObjectOwner, ValidateOptions.NameWithoutSchema) + "." + table;
			return String.Format("{0}OF {1} ", base.GetCreateTableText(options),	table);
		}
	}
}
