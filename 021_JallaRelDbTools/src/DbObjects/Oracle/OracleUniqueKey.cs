/*
 * Models an Oracle primary-key or unique constraint, with state flags such as enabled, deferrable,
 * validated and rely, and the index behind it. InitializeFromReader fills these from a catalog row
 * and reads more columns as the server version rises. InternalCreateColumns resolves the
 * constraint's column rows against the owning table's columns. GetDdlText emits the inline
 * CONSTRAINT clause and GetDropText the ALTER TABLE statement, while alterations are delegated to
 * the owning OracleTable. Clone and CopyTo carry every Oracle-specific field across.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using System.ComponentModel;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleUniqueKey : DbUniqueKey, IOracleConstraint	
	{
		bool enabled;
		string deferrable;
		string deferred;
		bool validated;
		string generated;
		bool bad;
		bool rely;
		DateTime modified;
		string indexOwner;
		string indexName;
		
		/// <summary>
		/// The defaults are not deferrable, immediate, enabled and validated, so GetDdlText adds
		/// none of its optional keywords for a key left this way. Servers below version 80000 keep
		/// these defaults after reading.
		/// </summary>
		public OracleUniqueKey(string name, bool isPrimary, OracleTable table)
			: base(name, isPrimary, table)
		{
			Deferrable = "NOT DEFERRABLE";
			Deferred = "IMMEDIATE";
			Enabled = true;
			Validated = true;
		}

		public OracleUniqueKey(IDataReader reader, bool isPrimary, OracleTable table) : this("", isPrimary, table)
		{
			InitializeFromReader(reader);
		}

		#region Public Properties

		
		[ReadOnly(true)]
		public bool Bad
		{
			get {return bad;}
			set{bad = value;}
		}

		
		[ReadOnly(true)]
		public string Deferrable
		{
			get {return deferrable;}
			set{deferrable = value;}
		}

		
		[ReadOnly(true)]
		public string Deferred
		{
			get {return deferred;}
			set{deferred = value;}
		}

		
		[ReadOnly(true)]
		public string Generated
		{
			get {return generated;}
			set{generated = value;}
		}

		
		[ReadOnly(true)]
		public string IndexOwner
		{
			get {return indexOwner;}
			set{indexOwner = value;}
		}

		
		[ReadOnly(true)]
		public string IndexName
		{
			get {return indexName;}
			set{indexName = value;}
		}

		
		[ReadOnly(true)]
		public DateTime Modified
		{
			get {return modified;}
			set{modified = value;}
		}

		
		[ReadOnly(true)]
		public bool Rely
		{
			get {return rely;}
			set{rely = value;}
		}
	
		
		[ReadOnly(true)]
		public bool Enabled
		{
			get {return enabled;}
			set{enabled = value;}
		}

		[Browsable(false)]
		public string Type
		{
			get
			{
				if (isPrimary)
					return "Primary";
				else
					return "UniqueKey";
			}
		}

		
		[ReadOnly(true)]
		public bool Validated
		{
			get {return validated;}
			set{validated = value;}
		}

		[Browsable(false)]
		public bool IsHidden
		{
			// For an object table, a key with no columns, or whose first column is the object
			// identifier or row-info column, is hidden. For any table, a key naming a column that
			// the owning table does not list is hidden too.
			get
			{
				if (OwnerObject is OracleObjectTable)
					if (Columns.Count == 0 || Columns[0].Name == "SYS_NC_OID$" ||
						Columns[0].Name == "SYS_NC_ROWINFO$")
						return true;
				if (OwnerObject != null)
					foreach (DbColumn c in Columns)
						if (((IDbTable)OwnerObject).Columns.IndexOf(c.Name) == -1)
							return true;
				return false;
			}
		}


		#endregion

		public override bool CanContainColumn(DbColumn column)
		{
			return OracleIndex.CanContainTableColumn(column); // Index can contain any column in user defined table
		}

		public override object Clone()
		{
			OracleUniqueKey clone = new OracleUniqueKey(Name, IsPrimary, (OracleTable) OwnerObject);
			CopyTo(clone);
            return clone;
		}
		
		public override void CopyTo(DbObject o, DbTable destTable)
		{
			base.CopyTo (o, destTable);
			OracleUniqueKey k = (OracleUniqueKey) o;
			k.Bad = this.Bad;
			k.Deferrable = this.Deferrable;
			k.Deferred = this.Deferred;
			k.Generated = this.Generated;
			k.Modified = this.Modified;
			k.Rely = this.Rely;
			k.Enabled = this.Enabled;
			k.Validated = this.Validated;
			k.IndexName = this.IndexName;
			k.IndexOwner = this.IndexOwner;
		}

		public override bool Equals(object obj)
		{
			// Narrows base equality by also requiring the same Modified time.
			return base.Equals (obj) && ((OracleUniqueKey)obj).Modified == modified;
		}

		public override int GetHashCode()
		{
			// Modified is left out of the hash. Since Equals only adds a condition to base
			// equality, equal keys still hash alike.
			return base.GetHashCode ();
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			// The base reader runs first, then the name is set from constraint_name. For example,
			// at server version 81700 the deferral, validation, generated, bad, rely and
			// last_change columns are read, and IndexName is set to the constraint name while
			// IndexOwner stays unset. From 90000 on, both index columns are read.
			base.InitializeFromReader (reader);
			this.Name = reader.GetString(reader.GetOrdinal("constraint_name"));
			Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
			if (ConnectionSupport.ServerVersionNumber >= 80000)
			{
				deferrable = reader.GetString(reader.GetOrdinal("deferrable"));
				deferred = reader.GetString(reader.GetOrdinal("deferred"));
				validated = reader.GetString(reader.GetOrdinal("validated")) == "VALIDATED";
				generated = reader.GetString(reader.GetOrdinal("generated"));
				// A NULL bad column is treated as not bad.
				bad = !reader.IsDBNull(reader.GetOrdinal("bad")) && reader.GetString(reader.GetOrdinal("bad")) == "BAD";
				rely = reader.GetString(reader.GetOrdinal("rely")) == "RELY";
				modified = (DateTime) reader.GetValue(reader.GetOrdinal("last_change"));
				if (ConnectionSupport.ServerVersionNumber >= 90000)
				{
					indexOwner = reader.GetString(reader.GetOrdinal("index_owner"));
					indexName = reader.GetString(reader.GetOrdinal("index_name"));
				} else {
					indexName = Name;
				}
			}
		}

		protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
		{
			// The current-user form of the query takes only the table and constraint names; the
			// other form also takes the table owner.
			if (schemaType == SchemaType.CurrentUser)
				return String.Format(OracleMetaDataSql.GetConstraintColumnsCurrentUser,
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name), OracleNameConverter.Instance.DoubleStringQuote(Name));
			else
				return String.Format(OracleMetaDataSql.GetConstraintColumnsCustomUser,
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
					OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
					OracleNameConverter.Instance.DoubleStringQuote(Name));
		}

		protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			// The do-while handles the current row before calling Read, so the reader must already
			// be positioned on the first row. Cancellation is checked before each row.
			do 
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				string columnName = reader.IsDBNull(0) ? null : reader.GetString(0);
				// Names not found among the existing columns become virtual columns. On an object
				// table that is not an XML table, a NULL column name stands for the object
				// identifier column; elsewhere a NULL name is skipped.
				DbColumn c = GetColumnByName(columnName);
				if (c == null)
				{
					if (OwnerObject is OracleObjectTable && !(OwnerObject is OracleXmlTable) && columnName == null)
						columnName = "SYS_NC_OID$";
					if (columnName != null)
					{
						c = new OracleColumn(columnName, OwnerObject);
						c.IsVirtual = true;
					}
				}
				if (c != null)
				{
					// Every column of a primary key is marked primary as it is added.
					if (IsPrimary)
						c.IsPrimary = true;
					list.Add(c);
				}
			} while (reader.Read());
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return ((OracleTable)OwnerObject).GetConstraintAlterText(this, (IOracleConstraint)originalObject, options);
		}

		public override string GetDdlText(IOptionGroup options)
		{
			// Each name passes through Validate. For example, a primary key PK_T on columns A and
			// B that is deferrable and initially deferred yields "CONSTRAINT PK_T PRIMARY KEY (A,
			// B) DEFERRABLE INITIALLY DEFERRED" when Validate leaves the names as they are. No
			// semicolon is added.
			StringBuilder ddlText = new StringBuilder();
			OracleNameConverter nc = OracleNameConverter.Instance;
			ddlText.AppendFormat("CONSTRAINT {0}", nc.Validate(Name, ValidateOptions.NameWithoutSchema));
			if (IsPrimary)
				ddlText.Append(" PRIMARY KEY (");
			else
				ddlText.Append(" UNIQUE (");
			for (int i = 0; i < Columns.Count; i++)
			{
				if (i > 0)
					ddlText.Append(", ");
				ddlText.Append(nc.Validate(Columns[i].Name, ValidateOptions.NameWithoutSchema));
			}
			ddlText.Append(")");
			if (Deferrable == "DEFERRABLE")
				ddlText.AppendFormat(" {0}", Deferrable);
			if (Deferred == "DEFERRED")
				ddlText.AppendFormat(" INITIALLY {0}", Deferred);
			if (Rely)
				ddlText.AppendFormat(" {0}", "RELY");
			// The DisableConstraints option is ignored for index-organized tables, but a key that
			// is itself disabled is still written with DISABLE.
			bool isDisable = ((OracleTable)OwnerObject).TableMode != TableMode.IOT && options != null
				&& (bool)options.GetValue("DisableConstraints");
			if (isDisable || !Enabled)
				ddlText.AppendFormat(" {0}", "DISABLE");
			if (!Validated)
				ddlText.AppendFormat(" {0}", "NOVALIDATE");
			return ddlText.ToString();
		}

		public override string GetDropText(IOptionGroup options)
		{
			// A unique key is dropped by its column list rather than by its name, so its columns
			// are loaded first; primary keys use the base drop text. With columns A and B the
			// clause reads "DROP UNIQUE (A, B)".
			if (isPrimary)
				return base.GetDropText(options);
			string constraintName = "UNIQUE (";
			Columns.CreateChildren(null, null, false, this.SchemaType, null);
			for (int i = 0; i < Columns.Count; i++)
			{
				if (i > 0)
					constraintName += ", ";
				constraintName += Columns[i].Name;
			}
			constraintName += ")";
			if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
				return "ALTER TABLE " + OwnerObject.FullName + " DROP " + constraintName + ";";
			else
				return "ALTER TABLE " + OracleNameConverter.Instance.Validate(OwnerObject.Name, ValidateOptions.NameWithoutSchema) + 
					" DROP " + constraintName + ";";
		}

		protected override string GetSqlTextByName()
		{
			// The outer join to a second copy of all_constraints adds r_table, the table of any
			// referenced constraint, and still returns the row when there is none. The arguments
			// are the owner, the table name and the constraint name, in that order.
			return string.Format(@"SELECT a.*, b.table_name as r_table 
FROM sys.all_constraints a, 
     (SELECT owner, constraint_name, table_name FROM sys.all_constraints) b 
WHERE a.table_name = '{1}' AND a.owner = '{0}' AND a.constraint_name = '{2}' AND 
a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+)", OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
				OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name), OracleNameConverter.Instance.DoubleStringQuote(Name));
		}

		protected override string GetIndexName()
		{
			// Comes from the catalog from server version 90000 on, equals the constraint name
			// between 80000 and 90000, and is null when never read.
			return IndexName;
		}
	}
}
