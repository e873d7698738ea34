namespace JallaRel.DbTools.DbObjects.Oracle
{
	using System;
	using System.Data;
	using System.Text;
	using System.ComponentModel;

	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.DbObjects; 

	/// <summary>
	/// Specifies information about a table column.
	/// </summary>
	public class OracleColumn : DbColumn
	{
		private string clusterName;
		
		private string dataTypeOwner;
		
		private bool reference;

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleColumn"/> class.
		/// </summary>
		/// <param name="columnName">Column name.</param>
		/// <param name="owner">Parent database object.</param>
		public OracleColumn(string columnName, DbObject owner) : base(columnName, owner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OracleColumn"/> class.
		/// </summary>
		/// <param name="reader">The data reader.</param>
		/// <param name="owner">Parent database object.</param>
		public OracleColumn(IDataReader reader, DbObject owner) : this("", owner)
		{
			// The empty name is replaced by the column name read from the reader.
			InitializeFromReader(reader);
		}
		
		/// <summary>
		/// Gets or sets the name of the cluster.
		/// </summary>
		/// <value>The name of the cluster.</value>
		[ReadOnly(true)]
		public string ClusterName
		{
			get
			{
				return clusterName;
			}
			set
			{
				clusterName = value;
			}
		}

		/// <summary>
		/// Gets or sets the type schema where this column type belongs to.
		/// </summary>
		[ReadOnly(true)]
		public string DataTypeOwner
		{
			get
			{
				return dataTypeOwner;
			}
			set
			{
				dataTypeOwner = value;
			}
		}

		/// <summary>
		/// Returns true whenever this column is part of the table's Primary Key, and false otherwise.
		/// </summary>
		/// <remarks>
		/// Read-only.
		/// </remarks>
		[Browsable(false)]
		public override bool IsPrimary
		{
			get
			{
				return base.IsPrimary;
			}
		}

		/// <summary>
		/// Returns true if this column is the table's Unique Key, and false otherwise.
		/// </summary>
		[Browsable(false)]
		public override bool IsUnique
		{
			get
			{
				return base.IsUnique;
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="OracleColumn"/> is reference.
		/// </summary>
		/// <value><c>true</c> if reference; otherwise, <c>false</c>.</value>
		[ReadOnly(true)]
		public bool Reference
		{
			get
			{
				return reference;
			}
			set
			{
				reference = value;
			}
		}

		/// <summary>
		/// Creates a clone (deep copy) of this object.
		/// </summary>
		public override object Clone()
		{
			// Name and owner go through the constructor; CopyTo copies the remaining fields,
			// including the three kept by this class.
			OracleColumn clone = new OracleColumn(this.Name, this.OwnerObject);
			this.CopyTo(clone); 
			return clone; 
		}

		/// <summary>
		/// Copies the specified object's data to the current object.
		/// </summary>
		/// <param name="o">Object to copy.</param>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			OracleColumn oraclecol = (OracleColumn)o;
			oraclecol.DataTypeOwner = this.DataTypeOwner;
			oraclecol.ClusterName = this.ClusterName;
			oraclecol.Reference = this.Reference;
		}

		/// <summary>
		/// Checks if this column is equal to another <c>DbColumn</c>.
		/// </summary>
		/// <param name="obj"><c>DbColumn</c> to compare to.</param>
		/// <returns>True if both columns are considered equal.</returns>
		public override bool Equals(object obj)
		{
			bool equal = base.Equals(obj);

			if (equal)
			{
				OracleColumn other = obj as OracleColumn; 

				equal = other.DataTypeOwner == this.DataTypeOwner && 
					other.ClusterName == this.ClusterName &&
					other.Reference == this.Reference; 
			}

			return equal;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		/// <summary>
		/// Gets the SQL string used to delete the column.
		/// </summary>
		/// <returns>SQL string used to delete the column.</returns>
		public override string GetDropText(IOptionGroup options)
		{
			// Only table columns produce drop text; any other owner returns an empty string.
			if(!(this.OwnerObject is OracleTable)) 
				return string.Empty;

            SchemaObjectNameConverter convert = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			string ownerText;

            // Null options mean the schema-qualified table name is used.
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
				ownerText = this.OwnerObject.FullName;
			else
				ownerText = OracleNameConverter.Instance.Validate(this.OwnerObject.Name, ValidateOptions.RemoveReservedWordInvalidChars);

			return "ALTER TABLE " + ownerText + " DROP COLUMN " + convert.Validate(this.Name, ValidateOptions.RemoveReservedWordInvalidChars) + ";";
		}

		/// <summary>
		/// Gets detailed column information to use in column definition SQL strings.
		/// </summary>
		/// <param name="dataTypeOnly">Indicates whether only the column's data type should be returned, or the full column
		/// definition string.</param>
		/// <returns>A string containing the requested information.</returns>
		public override string GetDetailedColumnInfo(bool dataTypeOnly)
		{
			string result = GetColumnTypeString(DataType as OracleColumnType, Length, this.Precision, this.Scale);

			if (!dataTypeOnly) 
			{
				result = string.Format("{0} {1}", Name, result);

				if (!this.Nullable)
				{
					result += " NOT NULL";
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the string representation of a columnType.
		/// </summary>
		public static string GetColumnTypeString(OracleColumnType columnType, int length, int precision, int scale)
		{
			string columnTypeText = "";
			string formatText = "";

			// Timestamp and interval names come only from the type's format string. Timestamps
			// fill {0} with scale, intervals fill {0} with precision and {1} with scale.
			if (columnType.IsTimeStamp || columnType.IsInterval)
            {
				formatText = columnType.GetStringFormat();
			}
			else
            {
				columnTypeText = columnType.Name;
			}
			
			switch ((string)columnType)
			{
				case "CHAR":
				case "NCHAR":
				case "VARCHAR2":
				case "NVARCHAR2":
				case "RAW":
				case "UROWID":
					columnTypeText += "(";
					columnTypeText += string.Format(length.ToString(), new object[0]);
					columnTypeText += ")";
					break;
				case "NUMBER":
					if (precision != 0)
					{
						columnTypeText += "(";
						// With precision 10 and scale 2 this gives "NUMBER(10, 2)". With scale 0
						// it gives "NUMBER(10)", and with precision 0 just "NUMBER".
						columnTypeText += string.Format(precision.ToString(), new object[0]);
						if(scale!=0)
						{
							columnTypeText += ", ";
							columnTypeText += string.Format(scale.ToString(), new object[0]);
						}
						columnTypeText += ")";
						
					}
					break;
				case "FLOAT":
					if (precision != 0)
                    {
						columnTypeText += "(";
						columnTypeText += string.Format(precision.ToString(), new object[0]);
						columnTypeText += ")";
					} 
					break;
				case "TIMESTAMP":
				case "TIMESTAMP WITH LOCAL TIME ZONE":
				case "TIMESTAMP WITH TIME ZONE":
					columnTypeText += string.Format(formatText, scale.ToString());
					break;
				case "INTERVAL YEAR TO MONTH":
					columnTypeText += string.Format(formatText, precision.ToString(), scale.ToString());
					break;
				case "INTERVAL DAY TO SECOND":
					columnTypeText += string.Format(formatText, precision.ToString(),scale.ToString());
					break;
                default: break; 
            }
			return columnTypeText;
		}

		/// <summary>
		/// Gets the alter text.
		/// </summary>
		/// <param name="originalObject">The original object.</param>
		/// <param name="options">The options.</param>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			StringBuilder result = new StringBuilder(256);

			OracleColumn origColumn = (OracleColumn)originalObject;

			bool isObjectTable = this.OwnerObject is OracleObjectTable;

			StringBuilder typeText = new StringBuilder();

            // "REF " is written only for a new column or when the flag changed. Because it makes
            // typeText non-empty, the type is then always written too.
            if (!isObjectTable && this.Reference)
            {
                if (origColumn == null || this.Reference != origColumn.Reference)
                    typeText.Append("REF ");
            }

			// Object table attributes never get a type clause, only default and nullability.
			if (!isObjectTable)
			{
                if (typeText.Length > 0 || origColumn == null ||
                    this.DataTypeOwner != origColumn.DataTypeOwner ||
                    this.DataType != origColumn.DataType ||
                    this.Precision != origColumn.Precision ||
                    this.Scale != origColumn.Scale ||
                    this.Length != origColumn.Length)
                {
                    // Types with no owner, or whose name is in DataType.GetNames(), use the plain
                    // type string. Other types are quoted and prefixed with their owner when the
                    // prefix option is on or the owner differs from the table owner.
                    if (MiscUtils.IsEmpty(this.DataTypeOwner) ||
                                Array.IndexOf(this.DataType.GetNames(), this.DataType.Name) != -1)
                    {
                        typeText.Append(GetColumnTypeString((OracleColumnType)this.DataType, this.Length, this.Precision, this.Scale));
                    }
                    else
                    {
                        bool useSchemaNamePrefixOption = options == null || (bool)options.GetValue("UseSchemaNamePrefix");

                        string typeName = OracleNameConverter.Instance.Validate((string)this.DataType, ValidateOptions.RemoveReservedWordInvalidChars);

                        if (useSchemaNamePrefixOption || this.OwnerObject.Owner != DataTypeOwner)
                            typeName = OracleNameConverter.Instance.Validate(this.DataTypeOwner, ValidateOptions.RemoveReservedWordInvalidChars) + "." + typeName;

                        typeText.Append(typeName);
                    }
                }
			}

			// A default is written for a new column only when it is set. For an existing column it
			// is written whenever it changed, and a cleared default becomes "DEFAULT NULL".
			if (
				originalObject == null && !MiscUtils.IsEmpty(DefaultValue)
				|| 
				originalObject != null && DefaultValue != origColumn.DefaultValue)
            {
                bool excludeDefault = options != null && (bool)options.GetValue("ExcludeColumnDefaultValues");
                if(!excludeDefault)
				    typeText.Append(" DEFAULT " + (MiscUtils.IsEmpty(DefaultValue) ? "NULL" : DefaultValue));
            }

			if (originalObject == null)
			{
				// NOT NULL is left out for primary key columns.
				if (!this.Nullable && !IsPrimary)
				{
					typeText.Append(" NOT NULL");
				}

				if (IsUnique && !IsInUniqueKey(true))
				{
					typeText.Append(" UNIQUE ");
				}
			}
			else if (this.Nullable != ((DbColumn)originalObject).Nullable)
			{
				if (this.Nullable)
					typeText.Append(" NULL");
				else if (!IsPrimary)
					typeText.Append(" NOT NULL");
			}
			
			// If nothing changed, the result is an empty string, not even the column name.
			if (typeText.Length> 0)
			{
				result.Append(OracleNameConverter.Instance.Validate(this.Name, ValidateOptions.RemoveReservedWordInvalidChars));
				result.Append(" ");
				result.Append(typeText);
			}

			return result.ToString();
		}

		/// <summary>
		/// Gets the type of the db column.
		/// </summary>
		protected override Type GetDbColumnType()
		{
			return typeof(OracleColumnType);
		}

		/// <summary>
		/// Populates object properties from the next result in a data reader.
		/// </summary>
		/// <param name="reader">DataReader object containing object information.</param>
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader (reader);
			
			string columnNameField = "column_name", dataTypeField = "data_type", dataLengthField = "data_length", precisionField = "data_precision",
				scaleField = "data_scale", typeSchemaField = "data_type_owner", typeModificatorField = "data_type_mod";
			
			// An object table whose reader has no column_name field is read as type attributes, so
			// every field name below switches to its attr_ or plain form.
			bool updated = OwnerObject is OracleObjectTable && GetIndex(reader, columnNameField) < 0;
			if (updated)	// UDT
			{
				columnNameField = "attr_name";
				dataTypeField = "attr_type_name";
				dataLengthField = "length";
				precisionField = "precision";
				scaleField = "scale";
				typeSchemaField = "attr_type_owner";
				typeModificatorField = "attr_type_mod";
			}

			this.Name = reader.GetString(reader.GetOrdinal(columnNameField));
			// Strips every parenthesised part of the catalog type name by keeping the even split
			// pieces, so "TIMESTAMP(6) WITH TIME ZONE" splits into "TIMESTAMP", "6" and " WITH
			// TIME ZONE" and becomes "TIMESTAMP WITH TIME ZONE", which matches the switch cases in
			// GetColumnTypeString.
			DataType.Name = TrimTypeName(reader.GetString(reader.GetOrdinal(dataTypeField)));
			
			// Length and, for these types, precision and scale are reset, so values from an
			// earlier read don't carry over.
			this.Length                 = 0; 
			bool isTimeStamp = ((OracleColumnType)this.DataType).IsTimeStamp;
			if (isTimeStamp || this.DataType.IsFloat || ((OracleColumnType)DataType).IsInterval)
			{
				this.Precision = 0;
				this.Scale     = 0;

                object precValue = reader.GetValue(reader.GetOrdinal(precisionField));
				if(! (precValue is DBNull))
				{
                    Precision = Convert.ToInt32(precValue);
                    // A float with a null or zero precision is stored as 38, so it never falls
                    // back to the bare FLOAT form.
                    if (this.DataType.IsFloat && this.Precision == 0)
                        this.Precision = 38;
				}
				// Scale is read only for timestamps or when precision is nonzero. Otherwise it
				// stays 0, so no scale is written for these types.
				if (isTimeStamp || this.Precision != 0)
                    this.Scale = reader.GetInt32(reader.GetOrdinal(scaleField));
			}
			else
			{
				// On servers reporting 90000 or above, string columns take their length from
				// char_length, except when read as type attributes.
				if (this.ConnectionSupport.ServerVersionNumber >= 90000 && !updated && this.DataType.IsString)
					dataLengthField = "char_length";

				this.Length = reader.GetInt32(reader.GetOrdinal(dataLengthField));
			}

			if (this.ConnectionSupport.ServerVersionNumber >= 80000)
			{
                if ((string) this.DataType != "XMLTYPE")
                {
                    DataTypeOwner = reader.GetString(reader.GetOrdinal(typeSchemaField));
                }

				string typeMod = reader.GetString(reader.GetOrdinal(typeModificatorField));
				// Reference is true only when the type modifier is exactly "REF".
				Reference = !MiscUtils.IsEmpty(typeMod) && typeMod == "REF";
			}

			if (GetIndex(reader, "nullable") >= 0)
			{
				this.Nullable = reader.GetString(reader.GetOrdinal("nullable")) == "Y";
				this.DefaultValue = reader.GetString(reader.GetOrdinal("data_default")).TrimEnd('\n', '\r');

				// A default of NULL in any letter case is stored as empty, so it counts as no
				// default when comparing and when building alter text.
				if (this.DefaultValue.ToUpper() == "NULL")
				{
					this.DefaultValue = string.Empty;
				}

				int index = GetIndex(reader, "cluster_name");

				if (index >= 0)
				{
					ClusterName = reader.GetString(index);
				}
			}

			// The PRIMARY field is optional, and only "YES" marks the column as primary.
			int indexPrimary = GetIndex(reader, "PRIMARY");
			if (indexPrimary > -1)
			{
				base.IsPrimary = reader.GetString(indexPrimary) == "YES";
			}
		}

		private string TrimTypeName(string s)
		{
			string result = "";

			string[] values = s.Split(new[] {'(', ')'});

			for (int i = 0; i < values.Length; i+=2)
			{
				result += values[i];
			}

			return result;
		}

		/// <summary>
		/// Creates child objects, and links objects with their dependants, also creating them.
		/// </summary>
		public override void CreateLinkedObjects()
		{
			DbTable table = (DbTable)this.OwnerObject;

			table.Indexes.CreateChildren(null, null, false, this.SchemaType, null);
			foreach (DbIndex index in table.Indexes)
			{
				index.Columns.CreateChildren(null, null, false, this.SchemaType, null);
			}

			// Indexes and their column lists are loaded before the base linking runs.
			base.CreateLinkedObjects();
		}
		
		internal static int GetIndex(IDataReader reader, string columnName)
		{
			// Matching is case-insensitive. The first match wins, and -1 means the field is
			// absent.
			columnName = columnName.ToLower();
			
			for (int i = 0; i < reader.FieldCount; i++)
                if (reader.GetName(i).ToLower() == columnName)
                    return i;
                
            return -1;		
		}
	}
}
