/*
 * Models an Oracle table column. It fills itself from a data dictionary row and converts between
 * the byte size kept by the base class and the character count shown to the user. It also renders
 * its type and column clause as SQL text. LoadFromReader stores lengths through the Length setter,
 * and GetAlterText builds the clause using GetColumnTypeString. OnDelete drops the column on the
 * server, then reloads and notifies the owning table. The shared TypeCodeMap.DataTypeParts table
 * is built on the first GetColumnTypeString call and reused afterwards.
 */
using System;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{		
	internal class OracleColumn : DbColumn
	{
		private string clusterName;
		private string dataTypeOwner;
		private bool reference;

		public OracleColumn(string columnName, DbObject owner) : base(columnName, owner)
		{
		}

		/// <summary>
		/// Chains with an empty name; LoadFromReader then supplies the real name and type from the
		/// row.
		/// </summary>
		public OracleColumn(IDataReader reader, DbObject owner) : this("", owner)
		{
			LoadFromReader(reader);
		}
		
		[ReadOnly(true)]
		public override int Length 
		{
			// For character types the base keeps bytes, and this divides by the server's maximum
			// bytes per character for the national or database set. With a maximum of 3, a stored
			// 300 reads as 100, and integer division makes 301 read as 100 too.
			get
			{
				if(ColumnDataType.GetTypeName(DataType) == "NCHAR" ||
					ColumnDataType.GetTypeName(DataType) == "NVARCHAR2")
					return base.Length / ((OracleDataConnectionSupport)ConnectionSupport).ServerInfo.GetMaxNCharSize();
				else if(ColumnDataType.GetTypeName(DataType) == "CHAR" ||
					ColumnDataType.GetTypeName(DataType) == "VARCHAR2")
					return base.Length / ((OracleDataConnectionSupport)ConnectionSupport).ServerInfo.GetMaxCharSize();
				else
					return base.Length;
			}
			// Inverse of the getter: setting 100 with a maximum of 3 stores 300 bytes in the base.
			set
			{
				if(ColumnDataType.GetTypeName(DataType) == "NCHAR" || 
					ColumnDataType.GetTypeName(DataType) == "NVARCHAR2")
					base.Length = value * ((OracleDataConnectionSupport)ConnectionSupport).ServerInfo.GetMaxNCharSize();
				else if(ColumnDataType.GetTypeName(DataType) == "CHAR" ||
					ColumnDataType.GetTypeName(DataType) == "VARCHAR2")
					base.Length = value * ((OracleDataConnectionSupport)ConnectionSupport).ServerInfo.GetMaxCharSize();
				else
					base.Length =  value;
			}
		}

		[ReadOnly(true)]
		public string ClusterName
		{
			get{return this.clusterName;}
			set{this.clusterName = value;}
		}

		[ReadOnly(true)]
		public string DataTypeOwner
		{
			get{return this.dataTypeOwner;}
			set{this.dataTypeOwner = value;}
		}
		
		[Browsable(false)]
		public override bool IsPrimary
		{
			get
			{
				return base.IsPrimary;
			}
		}
		
		[Browsable(false)]
		public override bool IsUnique
		{
			get
			{
				return base.IsUnique;
			}
		}		
		
		[ReadOnly(true)]
		public bool Reference
		{
			get{return this.reference;}
			set{this.reference = value;}
		}
		
		public override object Clone()
		{
			OracleColumn column = new OracleColumn(base.Name, base.OwnerObject);
			CopyTo2(column);
			return column;
		}
		
		public override void CopyTo(DbObject o)
		{
			base.CopyTo (o);
			// The target must be an OracleColumn, or this cast throws InvalidCastException.
			OracleColumn col = (OracleColumn)o;
			col.dataTypeOwner = this.dataTypeOwner;
			col.clusterName = this.clusterName;
			col.reference = this.reference;
		}
		
		public override bool Equals(object obj)
		{
			// A null argument is never equal; everything else, like GetHashCode, defers to the
			// base so the two stay consistent.
			bool result = false;
			if(obj != null)
				result = base.Equals (obj);
			return result;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		
		public static string GetColumnTypeString(OracleColumnType columnType, int length, int precision, int scale)
		{
			// The name-to-code table is built once on first call and shared; each code picks the
			// suffix rule in the switch below.
			if(TypeCodeMap.DataTypeParts == null)
			{
				Hashtable dataTypeParts = new Hashtable(26, 0.5f);
				dataTypeParts.Add("CHAR", 0);
				dataTypeParts.Add("NCHAR", 1);
				dataTypeParts.Add("VARCHAR2", 2);
				dataTypeParts.Add("NVARCHAR2", 3);
				dataTypeParts.Add("RAW", 4);
				dataTypeParts.Add("UROWID", 5);
				dataTypeParts.Add("NUMBER", 6);
				dataTypeParts.Add("FLOAT", 7);
				dataTypeParts.Add("TIMESTAMP", 8);
				dataTypeParts.Add("TIMESTAMP WITH LOCAL TIME ZONE", 9);
				dataTypeParts.Add("TIMESTAMP WITH TIME ZONE", 10);
				dataTypeParts.Add("INTERVAL YEAR TO MONTH", 11);
				dataTypeParts.Add("INTERVAL DAY TO SECOND", 12);
				TypeCodeMap.DataTypeParts = dataTypeParts;
			}
			
			string result = "";
			string colTypeFormat = "";
			
			// Timestamp and interval types take their whole text from a format string filled in
			// below, so result stays empty for them.
			if(columnType.IsTimeStamp || columnType.IsInterval)
			{
				colTypeFormat = columnType.GetFormat();
			}
			else
			{
				result = columnType.GetColumnType();
			}
			
			object typeCode = ColumnDataType.GetTypeName(columnType);
			if(typeCode != null)
				typeCode = TypeCodeMap.DataTypeParts[typeCode];
			// Type names missing from the table return the bare name with no suffix.
			if(typeCode == null)
				return result;
			
			switch((int)typeCode)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					result += "(" + string.Format(length.ToString()) + ")";			
					break;
					
				// Precision 10 and scale 2 append "(10,2)"; scale 0 appends just "(10)".
				case 6:
					result += "(" + string.Format(precision.ToString());
					if(scale > 0)
						result += "," + string.Format(scale.ToString());
					result += ")";
					break;
					
				// FLOAT with precision 0 gets no suffix at all.
				case 7:
					if(precision == 0)
						return result;
					result += "(" + string.Format(precision.ToString()) + ")";
					break;
					
				case 8:
				case 9:
				case 10:
					result += string.Format(colTypeFormat, scale.ToString());
					break;
					
				case 11:
				case 12:
					result += string.Format(colTypeFormat, precision.ToString(), scale.ToString());
					break;
			}
			
			return result;
		}
		
		/// <summary>
		/// With no original object the column counts as new, so NOT NULL and UNIQUE are emitted as
		/// needed. Against an original, only a change in nullability adds NULL or NOT NULL, and
		/// uniqueness is left out.
		/// </summary>
		public override string GetAlterText(DbObject originalObject)
		{
			StringBuilder alterText = new StringBuilder(256);
			alterText.Append(IdentifierQuoter.GetInstance().Quote(Name));
			alterText.Append(" ");
			if(this.Reference)
				alterText.Append("REF ");
			// Built-in types, or types without an owner, get a size suffix; other types are
			// written as owner.typename with no suffix.
			if(StringUtil.IsNullOrEmpty(this.DataTypeOwner) || Array.IndexOf(this.DataType.GetSupportedTypeNames(), this.DataType.GetColumnType()) != -1)
				alterText.Append(GetColumnTypeString((OracleColumnType)DataType, this.Length, this.Precision, this.Scale));
			else
				alterText.Append(this.DataTypeOwner + "." + ColumnDataType.GetTypeName(this.DataType));
			if(this.DefaultValue != null && this.DefaultValue != "")
				alterText.Append(" DEFAULT " + this.DefaultValue);
			if(originalObject == null)
			{
				if(!this.Nullable)
					alterText.Append(" NOT NULL");
				if(this.IsUnique)
					alterText.Append(" UNIQUE");
			}
			else if(this.Nullable != ((DbColumn)originalObject).Nullable)
			{
				if(this.Nullable)
					alterText.Append(" NULL");
				else
					alterText.Append(" NOT NULL");
			}
			return alterText.ToString();
		}
				
		protected override Type GetDataTypeClass()
		{
			return typeof(OracleColumnType);
		}
		
		public override ConstraintInserter GetDependencyChecker()
		{
			return new ColumnEditor();
		}
		
		/// <summary>
		/// Runs after DataType is parsed, so the Length setter multiplies character counts back: a
		/// data_length of 301 with a maximum of 3 becomes 100, stored as 300 bytes.
		/// </summary>
		protected override void LoadFromReader(IDataReader reader)
		{
			this.Name = reader.GetString(reader.GetOrdinal("column_name"));
			this.DataType.Parse(ParseTypeName(reader.GetString(reader.GetOrdinal("data_type"))));
			// Reset so types taking the precision branch keep no stale length.
			this.Length = 0;
			if(ColumnDataType.GetTypeName(DataType) == "NCHAR" || ColumnDataType.GetTypeName(DataType) == "NVARCHAR2")
				this.Length = reader.GetInt32(reader.GetOrdinal("data_length")) / ((OracleDataConnectionSupport)this.ConnectionSupport).ServerInfo.GetMaxNCharSize();
			else if(ColumnDataType.GetTypeName(DataType) == "CHAR" || ColumnDataType.GetTypeName(DataType) == "VARCHAR2")
				this.Length = reader.GetInt32(reader.GetOrdinal("data_length")) / ((OracleDataConnectionSupport)this.ConnectionSupport).ServerInfo.GetMaxCharSize();
			else if(DataType.IsNumber() || 
				((OracleColumnType)DataType).IsTimeStamp || ((OracleColumnType)DataType).IsInterval)
			{
				this.Precision = reader.GetInt32(reader.GetOrdinal("data_precision"));
				if(DataType.IsNumber() && this.Precision == 0)
					this.Precision = 38;
				this.Scale = reader.GetInt32(reader.GetOrdinal("data_scale"));
			}
			else
				this.Length = reader.GetInt32(reader.GetOrdinal("data_length"));
			// Only servers reporting 80000 or above supply owner and modifier; older ones leave
			// both properties untouched.
			if(((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
			{
				this.DataTypeOwner = reader.GetString(reader.GetOrdinal("data_type_owner"));
				string reference = reader.GetString(reader.GetOrdinal("data_type_mod"));
				this.Reference = (!StringUtil.IsNullOrEmpty(reference) && reference == "REF");
			}
			this.Nullable = reader.GetString(reader.GetOrdinal("nullable")) == "Y";
            this.DefaultValue = reader.GetString(reader.GetOrdinal("data_default")).TrimEnd('\n', '\r');
			// The cluster name is read from the first column by position, not by name.
			this.ClusterName = reader.GetString(0);
		}

		/// <summary>
		/// Keeps the text outside parentheses: TIMESTAMP(6) WITH TIME ZONE splits into TIMESTAMP, 6
		/// and " WITH TIME ZONE", and parts 0 and 2 give TIMESTAMP WITH TIME ZONE.
		/// </summary>
		private string ParseTypeName(string typeName)
		{
			string type = "";
			string[] typeParts = typeName.Split('(', ')');
			for(int i = 0; i < typeParts.Length; i += 2)
				type += typeParts[i];
			return type;
		}

		/// <summary>
		/// Loads the table's indexes and each index's columns when none are loaded yet, so the base
		/// check can see them.
		/// </summary>
		protected override void EnsureConstraintColumns()
		{
			DbTable table = (DbTable)OwnerObject;
			if(table.Indexes.Count == 0)
			{
				table.Indexes.LoadSubObjects();
				foreach(DbIndex index in table.Indexes)
				{
					if(index.Columns.Count == 0)
						index.Columns.LoadSubObjects();
				}
			}
			base.EnsureConstraintColumns ();
		}		

		/// <summary>
		/// Ignores columns not owned by an OracleTable. The old columns are saved and this one
		/// added before the reload. Constraints and indexes refresh only if already loaded. A
		/// failing statement propagates, but the wait indicator still stops.
		/// </summary>
		public override void OnDelete()
		{
			if(!(OwnerObject is OracleTable))
				return;
			ServiceManager.Wait.Start();
			try
			{
				IdentifierQuoter2 provider = (IdentifierQuoter2)this.ConnectionSupport.Factory.CreateObject(ObjectTypes.QuoterType);
				OracleTable table = (OracleTable)OwnerObject;
				table.ConnectionSupport.ExecuteNonQuery("ALTER TABLE " + OwnerObject.FullName + " DROP COLUMN " + 
					provider.Quote(this.Text));
				table.Columns.StoreOldColumns();
				table.Columns.AddOldColumn(this);
				table.Columns.ReloadSubObjects();
				if(table.Constraints.Count > 0)
					table.Constraints.Refresh();
				if(table.Indexes.Count > 0)
					table.Indexes.Refresh();
				ServiceManager.DbObjectEvents.OnChildrenInvalidated(table.Indexes);
				ServiceManager.DbObjectEvents.OnChildrenInvalidated(table.Constraints);
				ServiceManager.DbObjectEvents.OnDbObjectChanged(table);
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.ColumnDropped(), OwnerObject.FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}	
}
