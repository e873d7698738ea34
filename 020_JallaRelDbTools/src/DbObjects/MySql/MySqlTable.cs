/*
 * Models one MySQL table: it loads the table's metadata and children from the server, and it
 * produces CREATE, ALTER, DROP and RENAME statements for it. Table status comes from
 * information_schema.tables when the connection supports it, and from SHOW TABLE STATUS otherwise.
 * Columns come from SHOW FULL COLUMNS, the primary key and indexes from one SHOW INDEX result,
 * foreign keys from lexing the SHOW CREATE TABLE text, and triggers from
 * information_schema.triggers. InitializeFromReader and ReadOptionString fill the private option
 * fields, CopyOptions passes them to copies, and the DDL generators read them. GetAlterText
 * compares this object, as the desired state, with an original MySqlTable and emits only the
 * differences.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// Table object for MySQL; the engine, row format, option flags, comment, charset and collation
	/// are kept here, while columns, indexes and constraints live in collections inherited from
	/// DbTable.
	/// </summary>
	public class MySqlTable:DbTable
	{
		#region Private fields

		/// <summary>
		/// Token ids compared with Token.Id in GetForeignKeys, which lexes with the MySqlLexem
		/// tables; they have meaning only as ids from that lexer.
		/// </summary>
		private const int KeyFK = 62;
		private const int KeyReferences = 131;
		private const int Dashes = 224;
		private const int KwOn = 2012;
		private const int KwDelete = 43;
		private const int KwUpdate = 171;
		private const int KeyParenthesisOpen = 87;
		private const int KeyConstraint = 28;

		/// <summary>
		/// Engine name. It is upper case when it comes from the constructor or a reader, but the
		/// TableType setter stores whatever it is given.
		/// </summary>
		private string tableType;
		/// <summary>
		/// Zero means unset: GetDdlText omits AUTO_INCREMENT when this is not above zero.
		/// </summary>
		private long autoIncrement;
		private int avgRowLength;
		private bool checkSum;
		private bool delayKeyWrite;
		/// <summary>
		/// Zero means unset for MAX_ROWS; minimumRows and avgRowLength follow the same rule, and
		/// ReadOptionString resets all three to zero before parsing.
		/// </summary>
		private uint maximunRows;
		private uint minimumRows;
		private bool packKeys;
		private string rowFormat;
		private DateTime creationDate;
		private DateTime modificationDate;
		/// <summary>
		/// Kept non-null by the Comment setter, but InitializeFromReader assigns it straight from
		/// the reader, bypassing the 60-character cut.
		/// </summary>
		private string tableComment = string.Empty;
		/// <summary>
		/// Charset is derived from the collation in InitializeFromReader; GetDdlText writes COLLATE
		/// only when a charset is present.
		/// </summary>
		private string charset = "";
		private string collation = "";

		#endregion

		#region Constructors

		/// <summary>
		/// Picks the default engine: the connection's DefaultTableStorage property in upper case,
		/// or, when that is empty, INNODB for server numbers 50003 and above and MYISAM below.
		/// </summary>
		public MySqlTable(string name, string Owner, IDataConnectionSupport connectionSupport)
			:base(name, Owner, connectionSupport)
		{
			// Upper-casing matters because SupportsForeignKeys, KnowRowFormat and
			// DetermineRowFormat compare against upper-case engine names.
			tableType = ((string)connectionSupport.GetProperty("DefaultTableStorage")).ToUpper();
			if(MiscUtils.IsEmpty(tableType))
			{
				if(connectionSupport.ServerVersionNumber >= 50003)
					tableType = "INNODB";
				else
					tableType = "MYISAM";
			}
		}

		/// <summary>
		/// Runs the name-less constructor first so the default engine is set, then overwrites the
		/// name and every option from the current row; the reader must already be positioned on a
		/// row whose columns match the SupportsInformationSchema branch of InitializeFromReader.
		/// </summary>
		public MySqlTable(IDataReader reader, string Owner, IDataConnectionSupport connectionSupport)
			:this("", Owner, connectionSupport)
		{
			InitializeFromReader(reader);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The owner is force-quoted and followed by a dot only when it is non-empty. The table
		/// name is also quoted, and it is lower-cased when the connection's LowerCaseTableNames
		/// property is true. For example, owner shop and table Orders with that flag set give the
		/// quoted shop, a dot, and the quoted orders.
		/// </summary>
		public override string FullName
		{
			get
			{
				string owner = "";

				if(this.Owner != null && this.Owner != "")
					owner = MySqlNameConverter.Instance.Validate(this.Owner, ValidateOptions.SpaceQuote|ValidateOptions.ForceQuote) + ".";

				ValidateOptions options = ValidateOptions.ForceQuote|ValidateOptions.SpaceQuote|ValidateOptions.Quote;
				if((bool)ConnectionSupport.GetProperty("LowerCaseTableNames"))
					options |= ValidateOptions.LowerCase;

				return owner + MySqlNameConverter.Instance.Validate(this.Name, options);
			}
		}

		public override bool CanRename
		{
			get{ return true; }
		}

		public string TableType
		{
			get{ return tableType; }
			set{ tableType = value; }
		}

		public long AutoIncrement
		{
			get{ return autoIncrement; }
			set{ autoIncrement = value; }
		}

		public int AvgRowLength
		{
			get{ return avgRowLength; }
			set{ avgRowLength = value; }
		}

		public bool Checksum
		{
			get{ return checkSum; }
			set{ checkSum = value; }
		}

		/// <summary>
		/// The setter turns null into an empty string and keeps only the first 60 characters; a
		/// 75-character value loses its last 15.
		/// </summary>
		[Browsable(true), ReadOnly(true)]
		public override string Comment
		{
			get{ return tableComment; }
			set
			{ 
				if(value == null)
					tableComment = string.Empty;
				else
				{
					if(value.Length > 60)
						tableComment = value.Substring(0, 60);
					else
						tableComment = value; 
				}
			}
		}

		[ReadOnly(true)]
		public DateTime Created
		{
			get{ return creationDate; }
		}

		public bool DelayKeyWrite
		{
			get{ return delayKeyWrite; }
			set{ delayKeyWrite = value; }
		}

		public uint MaxRows
		{
			get{ return maximunRows; }
			set{ maximunRows = value; }
		}

		public uint MinRows
		{
			get{ return minimumRows; }
			set{ minimumRows = value; }
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get{ return modificationDate; }
		}

		public bool PackKeys
		{
			get{ return packKeys; }
			set{ packKeys = value; }
		}

		public string RowFormat
		{
			get{ return rowFormat; }
			set{ rowFormat = value; }
		}

		[ReadOnly(true)]
		public string Charset
		{
			get{ return charset; }
			set{ charset = value; }
		}

		[ReadOnly(true)]
		public string Collation
		{
			get{ return collation; }
			set{ collation = value; }
		}

		#endregion
    
		#region Public Methods

		/// <summary>
		/// Exact, case-sensitive comparison, so only the upper-case INNODB engine name counts as
		/// supporting foreign keys.
		/// </summary>
		[Browsable(false)]
		public bool SupportsForeignKeys
		{
			get
			{
				return TableType == "INNODB";
			}
		}

		/// <summary>
		/// Replaces PrimaryKey with a unique key named PRIMARY holding the one column, and inserts
		/// it at position 0 of Constraints. Unlike CreateConstraint with "Primary", it does not
		/// check for an existing primary key.
		/// </summary>
		public override void CreatePrimaryKey(DbColumn column)
		{
			PrimaryKey = new MySqlUniqueKey("PRIMARY", this);
			PrimaryKey.Columns.Add(column);
			Constraints.Insert(0, PrimaryKey);
		}

		/// <summary>
		/// The base copies the general data first; o must be a MySqlTable or the cast throws
		/// InvalidCastException.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo (o);
			
			MySqlTable table = (MySqlTable)o;

			CopyOptions(table);
		}

		/// <summary>
		/// Options are copied only when the section list contains "Options", and the loop stops at
		/// the first match; dbObject must then be a MySqlTable, since CopyOptions writes through
		/// it.
		/// </summary>
		public override void PartialCopyTo(DbObject dbObject, params string [] data)
		{
			base.PartialCopyTo (dbObject, data);

			foreach(string section in data)
			{
				if(section == "Options")
				{
					CopyOptions(dbObject as MySqlTable);
					return;
				}
			}
		}

		/// <summary>
		/// The duplicate keeps its primary key and other constraints but loses every foreign key.
		/// The i-- keeps the loop from skipping the element that shifts into slot i: with [PK, FK1,
		/// FK2], removing FK1 at i=1 moves FK2 to slot 1, and i-- followed by i++ checks slot 1
		/// again.
		/// </summary>
		public override DbObject Duplicate(string owner, string name)
		{
			DbTable branch = (DbTable)base.Duplicate(owner, name);

			DbObject next = null; 
			for(int i = 0; i < branch.Constraints.Count; i++)
			{
				next = branch.Constraints[i] as DbObject;
				if(next is DbForeignKey)
				{
					branch.Constraints.Remove(next);
					i--;
				}
			}
			return branch;
		}

		/// <summary>
		/// Returns an unattached VARCHAR(20) column with a generated unused name; the caller must
		/// add it to Columns.
		/// </summary>
		public override DbColumn CreateColumn()
		{
			MySqlColumn col = new MySqlColumn(DbObjectCollection.GetDefaultObjectName(Columns, "column"), this);
			col.DataType = (MySqlColumnType)"VARCHAR";
			col.Length = 20;
			return col;
		}

		public override DbIndex CreateIndex()
		{
			return CreateIndex(DbObjectCollection.GetDefaultObjectName(Indexes, "index"));
		}

		/// <summary>
		/// Only foreign keys get a generated name, based on the table name plus _FK; the protected
		/// overload ignores the name for every other type.
		/// </summary>
		public override DbObject CreateConstraint(string type)
		{
			string name = "";

			if(type == "ForeignKey")
				name = DbObjectCollection.GetDefaultObjectName(Constraints, Name + "_FK");

			return CreateConstraint(type, name);
		}

		/// <summary>
		/// The trigger is flagged IsNotCreated so later code treats it as new; it is not added to
		/// Triggers here.
		/// </summary>
		public MySqlTrigger CreateTrigger(string triggerName)
		{
			MySqlTrigger newTrigger = new MySqlTrigger(triggerName, this.Name, this.Owner, this.ConnectionSupport);
			newTrigger.TableName = Name;
			newTrigger.IsNotCreated = true;

			return newTrigger;
		}

		/// <summary>
		/// Reports Exists when the status query returns a row, and sets Status to INVALID when that
		/// row's engine column is null, VALID otherwise. Without a row it returns Unknown. The
		/// reader is closed in finally on every path, including the early return.
		/// </summary>
		public override DbObjectState GetObjectState()
		{
			DbObjectState objectState = DbObjectState.Unknown; 

			IDataReader reader = null;
			try
			{
				string sqlCatalog = string.Empty;
				string columnType = "Engine";

				// Owner and name go into string literals, so they pass through DoubleStringQuote
				// and are compared in lower case.
				if(((IDataConnectionSupport)ConnectionSupport).IsSupported("SupportsInformationSchema"))
				{
					sqlCatalog = string.Format(
						"SELECT * FROM information_schema.tables " +
						"WHERE LOWER(table_schema) = LOWER('{0}') AND LOWER(table_name) = LOWER('{1}') " +
						"ORDER BY table_name", MySqlNameConverter.Instance.DoubleStringQuote(this.Owner), MySqlNameConverter.Instance.DoubleStringQuote(this.Name));
				}
				else
				{
					sqlCatalog = string.Format("SHOW TABLE STATUS FROM {0} LIKE '{1}'", 
						MySqlNameConverter.Instance.Validate(this.Owner, ValidateOptions.SpaceQuote|ValidateOptions.ForceQuote), MySqlNameConverter.Instance.DoubleStringQuote(this.Name));

					// Servers numbered below 40102 name the engine column Type instead of Engine
					// in SHOW TABLE STATUS.
					if(((IDataConnectionSupport)ConnectionSupport).ServerVersionNumber < 40102)
						columnType = "Type";
				}

				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlCatalog);

				if(reader.Read())
				{
					object tempValue = reader.GetValue(reader.GetOrdinal(columnType));
					if(Convert.IsDBNull(tempValue))
						Status = "INVALID";
					else
						Status = "VALID";

					return DbObjectState.Exists;
				}
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}

			return objectState;
		}

		/// <summary>
		/// Two layouts are read. When the connection does not support information_schema, the row
		/// comes from SHOW TABLE STATUS with mixed-case column names; otherwise it comes from
		/// information_schema.tables with upper-case names. Both branches map engine aliases to one
		/// name: BERKLEYDB or BERKLEY_DB becomes BDB, MRG_MYISAM becomes MERGE, and HEAP becomes
		/// MEMORY (on the first branch, servers below 40100 keep HEAP).
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			if(!((IDataConnectionSupport)ConnectionSupport).IsSupported("SupportsInformationSchema"))
			{
				Name = reader.GetString(reader.GetOrdinal("Name"));

				string columnType = "Type";

				// Servers numbered 40102 and above report the engine under Engine, older ones
				// under Type.
				if(((IDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 40102) 
					columnType = "Engine";

				object tempType = reader.GetValue(reader.GetOrdinal(columnType));
				string tempValue = string.Empty;
			
				// A null engine marks the table INVALID and clears tableType, which later makes
				// KnowRowFormat return false and DetermineRowFormat return an empty string.
				if(Convert.IsDBNull(tempType))
				{
					Status = "INVALID";
					tableType = string.Empty;
				}
				else
				{
					Status = "VALID";
					tempValue = ((string)tempType).ToUpper();
					if(tempValue == "HEAP")
					{
						if(((IDataConnectionSupport)ConnectionSupport).ServerVersionNumber < 40100)
							tableType = "HEAP";
						else
							tableType = "MEMORY";
					}
					else if(tempValue == "BERKLEYDB" || tempValue == "BERKLEY_DB")
						tableType = "BDB";
					else if(tempValue == "MRG_MYISAM")
						tableType = "MERGE";
					else 
						tableType = tempValue;
				}

				creationDate = reader.GetDateTime(reader.GetOrdinal("Create_time"));
				modificationDate = reader.GetDateTime(reader.GetOrdinal("Update_time"));
				
				// MySql 3.23 doesn't provide modification date
				// set modification date to creation date, just in case.
				if(modificationDate == DateTime.MinValue)
					modificationDate = creationDate;

				// Stored in upper case so it can be compared with DetermineRowFormat's upper-case
				// results.
				tempValue = reader.GetString(reader.GetOrdinal("Row_format"));
				rowFormat = tempValue.ToUpper();

				// The value is read as a string; an empty string leaves autoIncrement unchanged
				// (zero for a fresh object), while "1001" sets it to 1001.
				tempValue = reader.GetString(reader.GetOrdinal("Auto_increment"));
				if(tempValue != string.Empty)
					autoIncrement = Convert.ToInt64(tempValue);

				tempValue = reader.GetString(reader.GetOrdinal("Comment"));
				tableComment = tempValue;

				// Fills the min/max rows, average row length and the three flags from the
				// create-options text, after resetting them.
				ReadOptionString(reader.GetString(reader.GetOrdinal("Create_options")));

				//only available in 4.1 and up
				if(((IDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 40100)
					collation = reader.GetString(reader.GetOrdinal("Collation"));

				// The charset is looked up from the collation through the connection's
				// CharsetByCollation property. Below server 40100 the collation is not read, so it
				// keeps its prior value, which is an empty string for a new object.
				if(collation != null && collation != string.Empty)
					charset = (string)((IDataConnectionSupport)ConnectionSupport).GetProperty("CharsetByCollation", collation);
				else
					charset = string.Empty;

				return;
			}

			// Same steps as above, with the upper-case information_schema column names.
			Name = reader.GetString(reader.GetOrdinal("TABLE_NAME"));

			object tempEngine = reader.GetValue(reader.GetOrdinal("ENGINE"));
			string tempString = string.Empty;

			if(Convert.IsDBNull(tempEngine))
			{
				Status = "INVALID";
				tableType = string.Empty;
			}
			else
			{
				Status = "VALID";
				tempString = ((string)tempEngine).ToUpper();
				if(tempString == "HEAP")
					tableType = "MEMORY";
				else if(tempString == "BERKLEYDB" || tempString == "BERKLEY_DB")
					tableType = "BDB";
				else if(tempString == "MRG_MYISAM")
					tableType = "MERGE";
				else 
					tableType = tempString;
			}

			creationDate = reader.GetDateTime(reader.GetOrdinal("CREATE_TIME"));
			modificationDate = reader.GetDateTime(reader.GetOrdinal("UPDATE_TIME"));
				
			// MySql 3.23 doesn't provide modification date
			// set modification date to creation date, just in case.
			if(modificationDate == DateTime.MinValue)
				modificationDate = creationDate;

			tempString = reader.GetString(reader.GetOrdinal("ROW_FORMAT"));
			rowFormat = tempString.ToUpper();

			tempString = reader.GetString(reader.GetOrdinal("AUTO_INCREMENT"));
			if(tempString != string.Empty)
				autoIncrement = Convert.ToInt64(tempString);

			tempString = reader.GetString(reader.GetOrdinal("TABLE_COMMENT"));
			tableComment = tempString;

			ReadOptionString(reader.GetString(reader.GetOrdinal("CREATE_OPTIONS")));

			// On this branch the collation is always read; an empty one clears the charset.
			collation = reader.GetString(reader.GetOrdinal("TABLE_COLLATION"));
			if(collation != null && collation != string.Empty)
				charset = (string)((IDataConnectionSupport)ConnectionSupport).GetProperty("CharsetByCollation", collation);
			else
				charset = string.Empty;
		}

		/// <summary>
		/// True as soon as any column's type is exactly BLOB, TEXT or VARCHAR; other text types do
		/// not count. Every column must be a MySqlColumn or the foreach cast throws.
		/// </summary>
		public bool HasVarTextColumns()
		{
			foreach(MySqlColumn col in Columns)
			{
				if((string)col.DataType == "BLOB" || 
					(string)col.DataType == "TEXT" || 
					(string)col.DataType == "VARCHAR")
					return true;
			}
			return false;
		}

		/// <summary>
		/// Generates the DDL code for creating the table
		/// </summary>
		/// <returns>The DDL code for creating the table</returns>
		public override string GetDdlText(IOptionGroup options)
		{
			// Statement order: columns, then the primary key, then indexes, then the other
			// constraints, then the closing parenthesis and the table options, with each option
			// emitted only when it is set. The method can change the object itself, since it
			// clears rowFormat for engines that KnowRowFormat does not list.
			StringBuilder code = new StringBuilder(256);

			code.Append("CREATE TABLE ");
			code.Append(FullName);
			code.Append(" (");

			int i;
			
			//columns
			for(i = 0; i < Columns.Count; i++)
			{
				if(i > 0)
					code.Append(',');
				code.Append("\r\n  ");
				code.Append(Columns[i].GetDdlText(options));
			}

			//constraints
			if(Constraints.Filled && PrimaryKey != null)
			{
				code.Append(",\r\n  ");
				code.Append(PrimaryKey.GetDdlText(options));
			}

			if(Indexes.Filled)
			{
				for(i = 0; i < Indexes.Count; i++)
				{
					//indexes
					if(Columns.Count > 0)
						code.Append(',');
					code.Append("\r\n  ");
					code.Append(Indexes[i].GetDdlText(options));
				}
			}

			//constraints other than unique keys
			if(Constraints.Filled)
			{
				for(i = 0; i < Constraints.Count; i++)
				{
					// Every MySqlUniqueKey is skipped here; the primary key was already written
					// above, so this loop adds foreign keys and other non-unique-key constraints.
					if(!(Constraints[i] is MySqlUniqueKey))
					{
						if(Columns.Count > 0)
							code.Append(',');
						code.Append("\r\n  ");
						code.Append(Constraints[i].GetDdlText(options));
					}
				}
			}
			
			code.Append("\r\n)");

			//engine
			if(ConnectionSupport.ServerVersionNumber >= 40102) //4.1.2
				code.Append("\r\nENGINE = ");
			else
				code.Append("\r\nTYPE = ");

			code.Append(tableType);

			// Clearing the field suppresses ROW_FORMAT for unlisted engines, and it persists on
			// the object after the call.
			if(!KnowRowFormat())
				rowFormat = string.Empty;

			//row format is automatically determined based on columns and table type
			if(rowFormat != DetermineRowFormat() &&
				!MiscUtils.IsEmpty(rowFormat))
			{
				// Reached only when the row format is non-empty and differs from the engine's
				// default. For example, MYISAM with a VARCHAR column defaults to DYNAMIC, so a
				// stored FIXED is written but DYNAMIC is not.
				code.Append("\r\nROW_FORMAT = ");
				code.Append(rowFormat);
			}

			if(autoIncrement > 0)
			{
				code.Append("\r\nAUTO_INCREMENT = ");
				code.Append(autoIncrement);
			}

			if(avgRowLength > 0)
			{
				code.Append("\r\nAVG_ROW_LENGTH = ");
				code.Append(avgRowLength);
			}

			if(minimumRows > 0)
			{
				code.Append("\r\nMIN_ROWS = ");
				code.Append(minimumRows);
			}

			if(maximunRows > 0)
			{
				code.Append("\r\nMAX_ROWS = ");
				code.Append(maximunRows);
			}

			if(checkSum)
			{
				code.Append("\r\nCHECKSUM = 1");
			}

			if(delayKeyWrite)
			{
				code.Append("\r\nDELAY_KEY_WRITE = 1");
			}

			if(packKeys)
			{
				code.Append("\r\nPACK_KEYS = 1");
			}

			if(tableComment != string.Empty && tableType != "INNODB")//Innodb doesn't support table comments
			{
				code.Append("\r\nCOMMENT = \"");
				code.Append(tableComment);
				code.Append('"');
			}
			// COLLATE is written only together with a charset, and never for a collation named
			// BINARY in any case.
			if(charset != null && charset != "")
			{
				code.Append("\r\nCHARACTER SET ");
				code.Append(charset);
				if(collation != null && collation != "" && collation.ToUpper() != "BINARY")
				{
					code.Append(" COLLATE ");
					code.Append(collation);
				}
			}
            return code.Append(";").ToString();
		}

		#endregion

		#region IDbObject Interface Methods

		public override string GetDropText(IOptionGroup options)
		{
			return "DROP TABLE " + FullName + ";";
		}

		/// <summary>
		/// This object holds the desired state and originalObject the existing table. Clauses come
		/// in a fixed order: rename, dropped columns, dropped indexes and constraints, added or
		/// changed columns, added or changed indexes and constraints, then options. The changes
		/// counter decides when a comma is needed, and the method returns an empty string when
		/// nothing differs. It can change rowFormat on this object.
		/// </summary>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			MySqlTable o = (MySqlTable)originalObject;
			StringBuilder code = new StringBuilder(1024);

			//what operation are we performing?
			code.Append("ALTER TABLE ");
			// The statement targets the original's name, since a rename is applied by this same
			// statement.
			code.Append(o.FullName);

			int changes = 0;

			//start with the table itself, then columns, constraints and indexes
			if(Name != o.Name)
			{
				code.Append("\r\n  RENAME ");
				code.Append(FullName);
				changes++;
			}

			// detect renamed columns
			int index;
			// Maps a renamed column's old name to its position in the original. For original [id,
			// nm] and new [id, name] with OldName nm, this holds {nm: 1}; nm is therefore not
			// dropped, and name later gets CHANGE COLUMN nm with its new definition.
			Hashtable renamedIndexes = new Hashtable();
			int i;
			for(i = 0; i < Columns.Count; ++i)
			{
				index = o.Columns.IndexOf(Columns[i].Name);
				// Columns flagged IsNotCreated are never matched by OldName, so a new column
				// cannot take over an existing one.
				if(index == -1 && !Columns[i].IsNotCreated)
				{
					index = o.Columns.IndexOf(Columns[i].OldName);
					if(index != -1)
						renamedIndexes.Add(Columns[i].OldName, index);
				}
			}

			//check which columns where dropped
			for(i = 0; i < o.Columns.Count; i++)
			{
				// An original column is dropped only when its name is neither a rename source nor
				// present in the new column list.
				if(!renamedIndexes.ContainsKey(o.Columns[i].Name) && Columns.IndexOf(o.Columns[i].Name) == -1)
				{
					if(changes > 0)
						code.Append(',');

					code.Append("\r\n  DROP COLUMN ");
					code.Append(MySqlNameConverter.Instance.Validate(o.Columns[i].Name));
					changes++;
				}
			}			
			
			//process deleted constraints and indexes
			string partialCode = string.Empty;
			// Removed indexes and constraints are dropped before any column is added or changed
			// and before any key is re-added.
			if(Indexes.Filled)
			{
				partialCode = GetRemovedObjectsCode(o.Indexes, Indexes);

				if(partialCode != "")
				{
					if(changes > 0)
						code.Append(',');
					code.Append(partialCode);
					changes++;
				}
			}

			// legacy, constraints are always loaded.
			if(Constraints.Filled)
			{
				partialCode = GetRemovedObjectsCode(o.Constraints, Constraints);

				if(partialCode != "")
				{
					if(changes > 0)
						code.Append(',');
					code.Append(partialCode);
					changes++;
				}
			}

			//process modified columns			
			DbColumn column, originalColumn;
			string columnDdl;
			for(i = 0; i < Columns.Count; ++i)
			{
				column = Columns[i];
				index = o.Columns.IndexOf(column.Name);
				// Falls back to the rename map, so a renamed column is treated as a change rather
				// than an addition.
				if(index == -1 && renamedIndexes.Contains(column.OldName))
					index = (int)renamedIndexes[column.OldName];

				// New columns are placed with FIRST at position 0, otherwise with AFTER the column
				// just before them in the new order; a column inserted at i=2 goes AFTER
				// Columns[1].
				if(index == -1)
				{
					if(changes > 0)
						code.Append(',');

					code.Append("\r\n  ADD COLUMN ");
					code.Append(Columns[i].GetDdlText(options));

					if(i == 0)
						code.Append(" FIRST");
					else
					{
						code.Append(" AFTER ");
						code.Append(MySqlNameConverter.Instance.Validate(Columns[i-1].Name));
					}
					changes++;
				}
				else
				{
					originalColumn = o.Columns[index];
					// When the column's position changed, its full definition is written along
					// with FIRST or AFTER. For a column moving from original slot 3 to slot 1,
					// that is its full DDL plus AFTER Columns[0]. When the position is the same,
					// GetAlterText returns only a difference, and an empty result means the column
					// is unchanged.
					columnDdl = string.Empty;

					// if the index has changed we have to force re-code
					if(i != index)
						columnDdl = column.GetDdlText(options);
					else
						columnDdl = column.GetAlterText(originalColumn);
			
					if(columnDdl != string.Empty)
					{
						if(changes > 0)
							code.Append(',');

						code.Append(Environment.NewLine);
						code.Append("  CHANGE COLUMN ");
						// CHANGE COLUMN names the original column; columnDdl carries the new name
						// and definition.
						code.Append(MySqlNameConverter.Instance.Validate(originalColumn.Name));
						code.Append(" ");
						code.Append(columnDdl);

						if(index != i)
						{
							if(i == 0)
								code.Append(" FIRST");
							else
							{
								code.Append(" AFTER ");
								code.Append(MySqlNameConverter.Instance.Validate(Columns[i-1].Name));
							}
						}
						changes++;
					}
				}
			}
			
			//process new and modified indexes and constraints
			if(Indexes.Filled)
			{
				// New and changed indexes and constraints are handled after the columns, so the
				// columns they reference already exist.
				partialCode = GetModifiedIndexesCode(o.Indexes, Indexes, options);

				if(partialCode != "")
				{
					if(changes > 0)
						code.Append(',');
					code.Append(partialCode);
					changes++;
				}
			}

			// legacy, constrats are always loaded.
			if(Constraints.Filled)
			{
				partialCode = GetModifiedIndexesCode(o.Constraints, Constraints, options);

				if(partialCode != "")
				{
					if(changes > 0)
						code.Append(',');
					code.Append(partialCode);
					changes++;
				}
			}
			
			//process options
			if(tableType != o.tableType)
			{
				// A changed engine uses the same ENGINE or TYPE keyword split as GetDdlText.
				if(changes > 0)
					code.Append(',');

				if(ConnectionSupport.ServerVersionNumber >= 40102) //4.1.2
					code.Append("\r\nENGINE = ");
				else
					code.Append("\r\nTYPE = ");

				code.Append(tableType);
				changes++;
			}

			// For an engine outside KnowRowFormat's list, the original's format is adopted, which
			// makes the same-engine comparison below find no change.
			if(!KnowRowFormat())
				rowFormat = o.rowFormat;

			// avoid changing row format if the table knows nothing about it
			// specially true for restored tables
			bool changeFormat = !MiscUtils.IsEmpty(rowFormat);

			// some versions on MySql doesn't accept this syntax
			if(rowFormat == "REDUNDANT" && ConnectionSupport.ServerVersionNumber < 50003)
				changeFormat = false;

			// With the same engine, ROW_FORMAT is written when it differs from the original. With
			// a changed engine, it is written when it differs from the new engine's default:
			// MYISAM to INNODB on server 50003 or above with FIXED gives FIXED against COMPACT, so
			// the clause is written.
			if(changeFormat)
			{
				if(tableType == o.tableType)
					changeFormat = rowFormat != o.rowFormat; //format has changed, else type has changed
				else
					changeFormat = rowFormat != DetermineRowFormat();
			}

			if(changeFormat)
			{
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  ROW_FORMAT = ");
				code.Append(rowFormat);
				
				changes++;
			}

			if(avgRowLength != o.avgRowLength)
			{
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  AVG_ROW_LENGTH = ");
				code.Append(avgRowLength);

				changes++;
			}

			if(autoIncrement != o.autoIncrement)
			{
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  AUTO_INCREMENT = ");
				code.Append(autoIncrement);

				changes++;
			}

			if(minimumRows != o.minimumRows)
			{
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  MIN_ROWS = ");
				code.Append(minimumRows);

				changes++;
			}

			if(maximunRows != o.maximunRows)
			{
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  MAX_ROWS = ");
				code.Append(maximunRows);

				changes++;
			}

			if(tableComment != o.tableComment)
			{
				if(changes > 0)
					code.Append(',');
				code.Append("\r\n  COMMENT = \"");
				code.Append(tableComment);
				code.Append('"');

				changes++;
			}

			// Unlike CREATE, the ALTER path writes an explicit 0 when a flag is switched off,
			// since the server must be told to clear it.
			if(checkSum != o.checkSum)
			{
				if(changes > 0)
					code.Append(',');

				if(checkSum)
					code.Append("\r\n  CHECKSUM = 1");
				else
					code.Append("\r\n  CHECKSUM = 0");

				changes++;
			}

			if(delayKeyWrite != o.delayKeyWrite)
			{
				if(changes > 0)
					code.Append(',');

				if(delayKeyWrite)
					code.Append("\r\n  DELAY_KEY_WRITE = 1");
				else
					code.Append("\r\n  DELAY_KEY_WRITE = 0");

				changes++;
			}

			if(packKeys != o.packKeys)
			{
				if(changes > 0)
					code.Append(',');

				if(packKeys)
					code.Append("\r\n  PACK_KEYS = 1");
				else
					code.Append("\r\n  PACK_KEYS = 0");

				changes++;
			}

			//we can't do collate alone
			if(charset != o.charset)
			{
				// Only a charset change produces this clause, and COLLATE is added when the
				// collation also changed and is not BINARY.
				if(changes > 0)
					code.Append(',');

				code.Append("\r\n  CHARACTER SET ");
				code.Append(charset);
				if(collation != o.collation && collation.ToUpper() != "BINARY")
				{
					code.Append(" COLLATE ");
					code.Append(collation);
				}
				changes++;
			}
			
			if(changes > 0)
				return code.Append(";").ToString();

			return string.Empty;
		}

		/// <summary>
		/// The table stays under its current owner; only the name changes, force-quoted.
		/// </summary>
		public override string GetRenameText(string newName)
		{
			return string.Format("ALTER TABLE {0} RENAME TO {1}.{2};", 
				FullName, MySqlNameConverter.Instance.Validate(Owner), MySqlNameConverter.Instance.Validate(newName, ValidateOptions.SpaceQuote|ValidateOptions.ForceQuote));
		}

		#endregion
		
		#region DbSupport interface
		/// <summary>
		/// Retreive the general information for the table.
		/// </summary>
		protected override void DoDescribe(bool force)
		{
			// Shows the wait indicator for the whole load: general data first, then indexes, then
			// constraints, after which the cache marks the table Loaded and Cached. A fatal
			// MySqlException closes an open connection before it is rethrown.
			ServiceManager.Wait.Start();
			try
			{
				DescribeGeneral(force);

				//contraints
				DescribeIndexes(force);
				DescribeConstraints(force);

				((DbObjectManager)ConnectionSupport.DbObjectManager).SetObjectCacheState(this, CacheItemState.Loaded | CacheItemState.Cached);
			}
			catch(JallaRel.MySql.MySqlException e)
			{
				if(ConnectionSupport.IsFatalError(e) && ConnectionSupport.IsOpen)
					ConnectionSupport.Close();

				throw;
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		protected override DbIndex CreateIndex(string indexName)
		{
			return new MySqlIndex(indexName, this);
		}

		/// <summary>
		/// "Primary" throws if a primary key already exists, otherwise falls out of the switch and
		/// builds a MySqlUniqueKey named after the type string. ForeignKey returns a named
		/// MySqlForeignKey, and any other type returns null; constraintName is ignored except for
		/// foreign keys.
		/// </summary>
		protected override DbObject CreateConstraint(string type, string constraintName)
		{
			switch(type)
			{
				case "Primary":
					if(PrimaryKey != null)
						throw new DbToolsException(ErrorsRes.PrimaryKeyAlreadyExists);
					break;
				case "ForeignKey":
					return new MySqlForeignKey(constraintName, this);
				default:
					return null;
			}

			return new MySqlUniqueKey(type, this);
		}

		/// <summary>
		/// Builds one MySqlColumn per SHOW FULL COLUMNS row, checking for cancellation before the
		/// loop and on each row, then hands the filled list to the base implementation.
		/// </summary>
		protected override void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			try
			{
				string sqlCatalog = string.Format("SHOW FULL COLUMNS FROM {0}", MySqlNameConverter.Instance.DoubleStringQuote(FullName, true));

				reader = QueryHelper.ExecuteReader(ConnectionSupport, command, sqlCatalog);

				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new JallaRel.DbTools.OperationAbortedException();

				while(reader.Read())
				{
					if(asyncOperation != null && asyncOperation.CancelRequested)
						throw new JallaRel.DbTools.OperationAbortedException();
			
					MySqlColumn col = new MySqlColumn(reader, this);
					list.Add(col);
				}				

				base.CreateColumns(list, command, schemaType, asyncOperation);
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// The Get...Sql and Internal...Create hooks throw because this class overrides the
		/// matching Create methods to run its own queries.
		/// </summary>
		protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
		{
			throw new NotSupportedException();
		}

		protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Constraints and indexes share one SHOW INDEX pass; the flag selects the primary key plus
		/// foreign keys here, and plain indexes in CreateIndexes.
		/// </summary>
		protected override void CreateConstraints(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			GetDependencies(list, command, schemaType, asyncOperation, true);
		}

		protected override string GetConstraintsSql(SchemaType schemaType, object[] criteria)
		{	
			throw new NotSupportedException();
		}

		protected override void InternalCreateConstraints(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			throw new NotSupportedException();
		}

		protected override void CreateIndexes(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			GetDependencies(list, command, schemaType, asyncOperation, false);
		}

		protected override string GetIndexesSql(SchemaType schemaType, object[] criteria)
		{
			throw new NotSupportedException();
		}

		protected override void InternalCreateIndexes(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each trigger row is fetched from the object cache by name, so repeated loads reuse the
		/// same trigger objects. Each is re-initialized from the row and marked Loaded and Cached.
		/// </summary>
		protected override void CreateTriggers(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, command,
					string.Format("SELECT * FROM information_schema.triggers " +
					"WHERE LOWER(trigger_schema) = LOWER('{0}') AND LOWER(event_object_table) = LOWER('{1}') " +
					"ORDER BY trigger_name", MySqlNameConverter.Instance.DoubleStringQuote(this.Owner), MySqlNameConverter.Instance.DoubleStringQuote(this.Name)));

				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new JallaRel.DbTools.OperationAbortedException();

				DbObjectManager cache = (DbObjectManager)ConnectionSupport.DbObjectManager;
				// One template object is reused: setting its Name on each row gives the FullName
				// used as the cache key.
				MySqlTrigger trigger = new MySqlTrigger("", "", Name, ConnectionSupport);

				//create the child trigger objects
				while(reader.Read())
				{
					if(asyncOperation != null && asyncOperation.CancelRequested)
						throw new JallaRel.DbTools.OperationAbortedException();

					trigger.Name = reader.GetString(reader.GetOrdinal("TRIGGER_NAME"));
					MySqlTrigger newTrigger = (MySqlTrigger)cache.GetObject(trigger.FullName, typeof(MySqlTrigger), trigger.Name, trigger.TableName, this.Name, ConnectionSupport);
					newTrigger.InitializeFromReader(reader);
					cache.SetObjectCacheState(newTrigger, CacheItemState.Loaded | CacheItemState.Cached);

					list.Add(newTrigger);
				}
			}
			finally
			{
				if(reader != null && !reader.IsClosed)
					reader.Close();
			}
		}

		protected override string GetTriggersSql(SchemaType schemaType, object[] criteria)
		{	
			throw new NotSupportedException();
		}

		protected override void InternalCreateTriggers(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Loads the table's options by the same query as GetObjectState. It throws
		/// NotExistedException when no row comes back or, on the SHOW TABLE STATUS path, when
		/// MySqlDatabase.IsTable rejects the row.
		/// </summary>
		protected override void GetOptions()
		{
			IDataReader reader = null;
			try 
			{
				string sqlCatalog;
				bool informationSchema = ((IDataConnectionSupport)ConnectionSupport).IsSupported("SupportsInformationSchema");

				if(informationSchema)
				{
					sqlCatalog = string.Format(
						"SELECT * FROM information_schema.tables " +
						"WHERE LOWER(table_schema) = LOWER('{0}') AND LOWER(table_name) = LOWER('{1}') " +
						"ORDER BY table_name", MySqlNameConverter.Instance.DoubleStringQuote(this.Owner), MySqlNameConverter.Instance.DoubleStringQuote(this.Name));
				}
				else
				{
					sqlCatalog = string.Format("SHOW TABLE STATUS FROM {0} LIKE '{1}'", 
						MySqlNameConverter.Instance.Validate(this.Owner, ValidateOptions.SpaceQuote|ValidateOptions.ForceQuote), MySqlNameConverter.Instance.DoubleStringQuote(this.Name));
				}

				reader = QueryHelper.ExecuteReader(ConnectionSupport, sqlCatalog);
				
				if(!reader.Read() ||
					(!informationSchema && !MySqlDatabase.IsTable(ConnectionSupport, reader)))
					throw new NotExistedException(this.Name);

				InitializeFromReader(reader);
			}
			finally
			{
				if(reader != null && !reader.IsClosed)
					reader.Close();
			}
		}

		/// <summary>
		/// Only the "General" section is recognised; other section names are silently ignored.
		/// </summary>
		protected override void DoPartialDescribe(bool force, params string [] data)
		{
			foreach(string section in data)
			{
				switch(section)
				{
					case "General":
						DescribeGeneral(force);
						DescribeConstraints(force);
						DescribeIndexes(force);
						break;
				}
			}
		}

		/// <summary>
		/// The describing counter is raised for the duration of the load and lowered in finally, so
		/// it stays balanced when CreateChildren throws.
		/// </summary>
		protected override void DescribeConstraints(bool force)
		{
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				Constraints.CreateChildren(null, null, force, this.SchemaType, null);
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		protected override void DescribeIndexes(bool force)
		{
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				Indexes.CreateChildren(null, null, force, this.SchemaType, null);
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// return false if table type is not supported and it's not useful at all.
		/// </summary>
		/// <returns></returns>
		private bool KnowRowFormat()
		{
			// The HEAP and MRG_MYISAM aliases are listed as well as their normalized names; any
			// other engine, BDB included, returns false.
			switch(tableType)
			{
				case "INNODB":
				case "ISAM":
				case "MYISAM":
				case "MERGE":
				case "MRG_MYISAM":
				case "MEMORY":
				case "HEAP":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// try to retreive the default text format.
		/// </summary>
		/// <returns></returns>
		private string DetermineRowFormat()
		{
			// Default format per engine: MYISAM, MERGE and ISAM give DYNAMIC when
			// HasVarTextColumns is true, else FIXED. INNODB gives COMPACT on server 50003 and
			// above, else REDUNDANT, and MEMORY or HEAP give FIXED. Any other engine returns an
			// empty string. The local tableType shadows the field with an upper-case copy.
			string format = string.Empty;

			string tableType = this.tableType.ToUpper();

			if(tableType == "MYISAM" || tableType == "MRG_MYISAM" || tableType == "MERGE" || tableType == "ISAM")
			{
				if(HasVarTextColumns())
					format = "DYNAMIC";
				else
					format = "FIXED";
			}
			else if(tableType == "INNODB")
			{
				if(ConnectionSupport.ServerVersionNumber >= 50003)
					format = "COMPACT";
				else
					format = "REDUNDANT";
			}
			else if(tableType == "HEAP" || tableType == "MEMORY")
				format = "FIXED";

			return format;
		}

		#region dependencies chaos (indexes and constrats)

		/// <summary>
		/// SHOW INDEX returns one row per column per key, so the columns of a multi-column key
		/// arrive on separate rows. The key is found again by comparing each list item's ToString()
		/// with Key_name. Columns are loaded first because each row is resolved through
		/// Columns[columnName].
		/// </summary>
		private void GetDependencies(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation, bool includeForeignKeys)
		{
			if(Columns.Count == 0)
				Columns.CreateChildren(null, command, false, schemaType, asyncOperation);

			//if constraints, process primary key and remove primary flags.
			if(includeForeignKeys)
			{
				// The primary key is rebuilt from scratch, so stale IsPrimary flags and the old
				// PrimaryKey are cleared before reading.
				foreach(DbColumn column in Columns)
					column.IsPrimary = false;

				PrimaryKey = null;
			}

			IDataReader reader = null;
			try 
			{
				DbIndex index;
				string keyName;
				DbColumn column;
				object count;

				reader = QueryHelper.ExecuteReader(ConnectionSupport, command,
					string.Format("SHOW INDEX FROM {0}", MySqlNameConverter.Instance.DoubleStringQuote(FullName, true)));

				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new JallaRel.DbTools.OperationAbortedException();

				while(reader.Read())
				{
					keyName = reader.GetString(reader.GetOrdinal("Key_name"));
					string columnName = reader.GetString(reader.GetOrdinal("Column_name"));

					// determine if the constraint / indexe has already been loaded
					index = null;
					for(int i = 0; i < list.Count; i++)
					{
						if(list[i].ToString() == keyName)
						{
							index = list[i] as DbIndex;
							break;
						}
					}

					// fix pk not identified because of an alter table
					if(includeForeignKeys && index == null && PrimaryKey != null && ((IDbObject)PrimaryKey).Name == keyName)
						index = PrimaryKey;

					if(index == null)
					{
						// PRIMARY rows create the primary key only in constraint mode, and other
						// keys become MySqlIndex only in index mode; in either mode the rows of
						// the other kind are skipped.
						if(keyName == "PRIMARY")
						{
							if(includeForeignKeys) // primary key
							{
								index = new MySqlUniqueKey(keyName, this);
								list.Add(index);
								PrimaryKey = (DbUniqueKey)index;
								Columns[columnName].IsPrimary = true;
							}
						}
						else // no primary key
						{
							if(!includeForeignKeys)
							{
								index = new MySqlIndex(keyName, this);
								// The index type is read by column position: position 10 from
								// server 40002 on; on older servers position 9 is searched for
								// FULLTEXT, with BTREE as the fallback.
								if(ConnectionSupport.ServerVersionNumber >= 40002)
									((MySqlIndex)index).Type = reader.GetString(10);
								else
								{
									if(reader.GetString(9).ToUpper().IndexOf("FULLTEXT") >= 0)
										((MySqlIndex)index).Type = "FULLTEXT";
									else
										((MySqlIndex)index).Type = "BTREE";
								}
								// Non_unique of 0 marks the index unique.
								index.Unique = Convert.ToInt32(reader.GetValue(reader.GetOrdinal("Non_unique"))) == 0;
								list.Add(index);
							}
						}
					}
					
					if(index != null)
					{
						column = Columns[columnName];
						if(includeForeignKeys && index == PrimaryKey)
							column.IsPrimary = true;
						index.Columns.Add(column);

						// add key length
						count = reader.GetValue(reader.GetOrdinal("Sub_part"));
						// A non-null Sub_part is the indexed prefix length of this column; a key
						// on the first 10 characters of a column records SetKeyLength(column, 10).
						if(count != null && count != DBNull.Value)
						{
							if(index is MySqlUniqueKey)
								((MySqlUniqueKey)index).SetKeyLength(columnName, Convert.ToInt32(count));
							else
								((MySqlIndex)index).SetKeyLength(columnName, Convert.ToInt32(count));
						}
					}
				}
			}
			finally
			{
				if(reader != null && !reader.IsClosed)
					reader.Close();
			}

			if(asyncOperation != null && asyncOperation.CancelRequested)
				throw new JallaRel.DbTools.OperationAbortedException();
			
			// Foreign keys come last, after the primary key, since they are added straight to
			// Constraints rather than to the list.
			if(includeForeignKeys)
				GetForeignKeys(command);
		}

		/// <summary>
		/// Reads the second column of the SHOW CREATE TABLE result and walks its constraint clauses
		/// with a small state machine. lastLexemId remembers the last keyword, and parsingFields is
		/// true inside parentheses. Identifiers inside the list after KeyFK become columns, with
		/// virtual placeholders for unknown names. Identifiers after KeyReferences become the
		/// referenced table or, inside parentheses, the referenced columns.
		/// </summary>
		private void GetForeignKeys(IDbCommandWrapper command)
		{
			string showCreateText = "";

			IDataReader reader = null;

			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, command, 
					string.Format("SHOW CREATE TABLE {0}", FullName));

				reader.Read();
				showCreateText = reader.GetString(1);
			}
			finally
			{
				if(reader != null && !reader.IsClosed)
					reader.Close();
			}
		
			string fk = " CONSTRAINT ";
			// Without a constraint clause the table gets no foreign keys, and everything before
			// the first one is cut away.
			int index = showCreateText.IndexOf(fk);
			if(index == -1)
				return;

			//remove irrelevant information
			showCreateText = showCreateText.Substring(index, showCreateText.Length - index);
			
			Lexer lexer = new Lexer(showCreateText, MySqlLexem.symbols, MySqlLexem.keywords, LexerBehavior.SpecialVarNames|LexerBehavior.AllowDecimalsStartingWithDot);
			MySqlForeignKey foreignKey = null;
			DbColumn dbColumn;
			Token token = lexer.GetNextToken();

			string lastLexemValue;
			int lastLexemId = 0;
			bool firstToken = true;
			bool parsingFields = false;
			//example syntax:
			//  CONSTRAINT `NWConstraint21` FOREIGN KEY (`EmployeeID`) REFERENCES `Northwind`.`Employees` (`EmployeeID`) ON DELETE CASCADE ON UPDATE CASCADE		
			while(token.Type != TokenType.EoF)
			{
				if(token.Type == TokenType.Identifier)
				{
					lastLexemValue = token.Value.ToString();
					// After the KeyConstraint keyword the next identifier is the constraint name,
					// so it starts a new foreign key that is added to Constraints at once.
					if(firstToken)
					{
						lastLexemValue = MySqlNameConverter.Instance.ClearQuotes(lastLexemValue);
						foreignKey = new MySqlForeignKey(lastLexemValue, this);
						Constraints.Add(foreignKey);
						firstToken = false;
					}
					if(foreignKey != null)
					{
						if(lastLexemId == KeyFK)
						{
							if(parsingFields)
							{
								dbColumn = Columns[lastLexemValue];
								if(dbColumn == null)
								{
									dbColumn = new MySqlColumn(lastLexemValue, this);
									dbColumn.IsVirtual = true;
								}
								foreignKey.Columns.Add(dbColumn);
							}
						}
						else if(lastLexemId == KeyReferences)
						{
							if(parsingFields)
								foreignKey.RefColumns.Add(lastLexemValue);
							else
								foreignKey.ReferencedTable = lastLexemValue;
						}
					}
				}
				else if(token.Type == TokenType.Keyword)
				{
					// The Dashes token ends parsing.
					if(token.Id == Dashes)
						return;
					else if(foreignKey != null && lastLexemId == KwOn)
					{
						// After ON, the next keyword is taken, and the one token after DELETE or
						// UPDATE is stored as that rule; in ON DELETE CASCADE the rule is CASCADE.
						lastLexemId = token.Id;
						token = lexer.GetNextToken();

						if(lastLexemId == KwDelete)
							foreignKey.DeleteRule = token.Value.ToString();
						else if(lastLexemId == KwUpdate)
							foreignKey.UpdateRule = token.Value.ToString();
					}

					// An opening parenthesis does not replace lastLexemId, so the field list still
					// knows whether it follows KeyFK or KeyReferences.
					if(token.Id != KeyParenthesisOpen)
						lastLexemId = token.Id;

					firstToken = lastLexemId == KeyConstraint;
				}
				else if(token.Type == TokenType.Symbol)
				{
					string sym = token.Value.ToString();

					// For a qualified reference such as Northwind.Employees, the first identifier
					// was stored as the table; the dot moves it to ReferenceOwner, and the next
					// identifier becomes the table.
					if(lastLexemId == KeyReferences && sym == ".")
					{
						foreignKey.ReferenceOwner = foreignKey.ReferencedTable;
						foreignKey.ReferencedTable = string.Empty;
					}
					else if(!parsingFields || sym == ")")
					{
						// Outside a field list, "(" opens one and a comma ends the current foreign
						// key so the next CONSTRAINT starts a new one; any other symbol stops
						// parsing. Inside a list, only ")" arrives here, and it closes the list.
						if(sym == "(")
							parsingFields = true;
						else if(parsingFields)
							parsingFields = false;
						else if(sym == ",")
						{
							foreignKey = null;
							firstToken = true;
						}
						else
							return;
					}
				}

				token = lexer.GetNextToken();
			}
		}

		#endregion
		
		#region duplicate helpers
		/// <summary>
		/// Copies from this table into o. Creation and modification dates are not part of the copy.
		/// </summary>
		private void CopyOptions(MySqlTable o)
		{
			o.autoIncrement = autoIncrement;
			o.avgRowLength = avgRowLength;
			o.checkSum = checkSum;
			o.tableComment = tableComment;
			o.delayKeyWrite = delayKeyWrite;
			o.maximunRows = maximunRows;
			o.minimumRows = minimumRows;
			o.packKeys = packKeys;
			o.rowFormat = rowFormat;
			o.tableType = tableType; // engine
			o.charset = charset;
			o.collation = collation;
		}

		/// <summary>
		/// Parses name=value pairs from the create options, matching names case-insensitively. For
		/// each recognised name, one GetNextToken skips the token after it and the next supplies
		/// the value, so "max_rows=1000 pack_keys=1" gives maximunRows 1000 and packKeys true.
		/// Unrecognised identifiers are skipped, and a non-numeric value makes the Convert calls
		/// throw.
		/// </summary>
		private void ReadOptionString(string opts)
		{
			minimumRows = maximunRows = 0;
			avgRowLength = 0;
			packKeys = checkSum = delayKeyWrite = false;

			Lexer lexer = new Lexer(opts, SqlLexem.Symbols, SqlLexem.Keywords, LexerBehavior.SpecialVarNames|LexerBehavior.AllowDecimalsStartingWithDot);
			Token token = lexer.GetNextToken();
			while(token.Type != TokenType.EoF)
			{
				if(token.Type == TokenType.Identifier)
				{
					string lastLexemValue = token.Value.ToString().ToUpper();
					if(lastLexemValue == "MIN_ROWS")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						minimumRows = Convert.ToUInt32(token.Value);
					}
					else if(lastLexemValue == "MAX_ROWS")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						maximunRows = Convert.ToUInt32(token.Value);
					}
					else if(lastLexemValue == "AVG_ROW_LENGTH")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						avgRowLength = Convert.ToInt32(token.Value);
					}
					else if(lastLexemValue == "PACK_KEYS")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						packKeys = token.Value.ToString() == "1";
					}
					else if(lastLexemValue == "CHECKSUM")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						checkSum = token.Value.ToString() == "1";
					}
					else if(lastLexemValue == "DELAY_KEY_WRITE")
					{
						lexer.GetNextToken();
						token = lexer.GetNextToken();
						delayKeyWrite = token.Value.ToString() == "1";
					}
				}
				token = lexer.GetNextToken();
			}
		}
		#endregion

		#region shameless copy from Oracle Table
		//------------------------------------------------------------------//
		// Method Name: GetRemovedObjectsCode								//
		//																	//
		// Return Type: A string containing the code to remove              //
		//              constraints and Foreign Keys that were              //
		//              removed when a table is changed                     //
		//																	//	   
		// Usage:       This function takes the original                    //
		//              table indexes and constraints and                   // 
		//              the current table indexes                           //
		//              and constraints and returns                         //
		//              the code to remove the Indexes,                     //
		//              constraints and Foreign Keys that                   //
		//              were removed when the table was changed             //
		//              from, for example,the table design                  //
		//              browser																										
		//------------------------------------------------------------------//
		private string GetRemovedObjectsCode(DbObjectCollection originalIndexes, DbObjectCollection currIndexes)
		{
			//      Start the StringBuilder object
			StringBuilder code = new StringBuilder(); 
			//indicates if at least one index was modified
			bool indexModified = false;

			// First check the Indexes
			for(int i = 0; i < originalIndexes.Count; i++)
			{
				// An original entry whose name is missing from the current collection is dropped,
				// foreign keys by DROP FOREIGN KEY and everything else by DROP INDEX;
				// indexModified puts commas between the clauses.
				DbIndex currentIndex = (DbIndex)originalIndexes[i];
				if(currIndexes.IndexOf(originalIndexes[i].Name) == -1)
				{
					if(indexModified)
						code.Append(',');
					else
						indexModified = true;

					if(currentIndex is MySqlForeignKey)
						code.Append("\r\n  DROP FOREIGN KEY " + MySqlNameConverter.Instance.Validate(((MySqlForeignKey)currentIndex).Name));
					else
					{
						code.Append("\r\n  DROP INDEX ");
						code.Append(MySqlNameConverter.Instance.Validate(originalIndexes[i].Name));
					}						
				}
			}

			return code.ToString();
		}
		//------------------------------------------------------------------//
		// Method Name: GetModifiedObjectsCode								//
		//																	//
		// Return Type: A string containing the code to modify              //
		//              constraints and Foreign Keys that were              //
		//              modified when a table is changed                    //
		//																	//	   
		// Usage:       This function takes the original table code         //
		//              and the current table code and options and         //
		//				returns the code to modify the constraints          //
		//              and Foreign Keys on the table                       //
		//              that have  been modified when                       //
		//              the table was changed                               //
		//              from, for example,the table design                  //
		//              browser																										
		//------------------------------------------------------------------//
		private string GetModifiedIndexesCode(DbObjectCollection originalIndexes, DbObjectCollection currIndexes, IOptionGroup options)
		{
			//Start the StringBuilder object
			StringBuilder code = new StringBuilder();
			//      Start a variable that will run through the indexes
			int i = 0;	
			int j;
			//          Variable to increment the number of objects that were
			//          changed. we need this number to know if we must use the
			//          comma as a separator between constr/FKs to be altered
			int drops = 0;

			//      If we have indexes/Fks then we get them. otherwise we just return the 
			//      code and the code is the empty string.
			if(currIndexes.Count > 0)
			{
				//          It needs go through all the indexes and compare the info 
				//          on the table information with the info given by the user
				while(i <= (currIndexes.Count-1))
				{
					// Each current entry is looked up by name in the original collection.
					DbIndex originalIndex = (DbIndex)currIndexes[i];
					j = originalIndexes.IndexOf(originalIndex.Name);

					// Names not found in the original are new and get ADD with their full DDL.
					if(j == -1) // if it's a new index, use add syntax
					{
						if(drops > 0)
							code.Append(',');

						code.Append("\r\n  ADD ");
						code.Append(originalIndex.GetDdlText(options));
						drops++;
					}
					else
					{
						// A non-empty GetAlterText result means the entry changed, so it is
						// dropped and re-added. A foreign key drop ends the statement with a
						// semicolon and opens a new ALTER TABLE on the owning table, so the ADD
						// and every later clause fall into that second statement; an index drop
						// and its ADD share the current statement.
						string partialCode = originalIndex.GetAlterText(originalIndexes[j]);

						// default is no changes
						if(partialCode != string.Empty)
						{
							if(drops > 0)
								code.Append(',');

							//      It must drop the constr/FK first. We drop using the constr/FK
							//      name.
							if(originalIndex is MySqlForeignKey)
							{
								code.Append("\r\n  DROP FOREIGN KEY ");
								code.Append(MySqlNameConverter.Instance.Validate(((MySqlForeignKey)originalIndex).Name));
								//if there is a FK, it is also necessary to send an alter table before add the constraint
								code.Append(";");
								code.Append("\r\nALTER TABLE ");
								code.Append(originalIndex.OwnerObject.FullName);
							}
							else
							{
								code.Append("\r\n  DROP INDEX ");
								code.Append(MySqlNameConverter.Instance.Validate(originalIndex.Name) + ",");
							}

							//      Add the constraint/Index
							code.Append("\r\n  ADD ");
							code.Append(partialCode);
							drops++;
						}
					}

					//          Increment the index.
					i++;
				}
			}		
			//      Return the code
			return code.ToString();
		}
		#endregion

		#endregion
		/// <summary>
		/// The constructor first applies the default engine, and CopyTo then overwrites it together
		/// with the other options.
		/// </summary>
		public override object Clone()
		{
			MySqlTable clone = new MySqlTable(this.Name, this.Owner, this.ConnectionSupport);
			CopyTo(clone);
			return clone;
		}

        /// <summary>
        /// After the base children, the Triggers collection is appended to the list when the
        /// connection reports trigger support.
        /// </summary>
        public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
			base.CreateChildren (list, command, force, schemaType, asyncOperation);

			if(((IDataConnectionSupport)ConnectionSupport).IsSupported("SupportsTriggers"))
				list.Add(Triggers);
        }
    }
}
