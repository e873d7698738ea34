/*
 * Reads and writes the partitioning clause of an Oracle table, index or materialized view log, and
 * produces the DDL that creates or alters it. Metadata is read in five named groups
 * ("PartitionInfo", "PartitionColumn", "SubPartitionColumn", "Partition", "Template"):
 * GetObjectsQuery picks the SQL for a group, and the protected CreateSchemaObjects sends each
 * reader to the matching Read method. DoDescribe runs these in order: it clears the clause, reads
 * the type and column information, loads and describes the partitions, then loads the templates
 * and marks the clause filled. GetDdlText and GetAlterText turn that state into PARTITION BY,
 * SUBPARTITION and ALTER text, and the copy, sync and compare helpers work position by position on
 * two clauses.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    #region PartitionClause
	/// <summary>
	/// Represents an Oracle PARTITION CLAUSE
	/// </summary>
	public class OraclePartitionClause : DbObject
	{
		/// <summary>
		/// Default number of hash subpartitions; ReadPartitionInfo overwrites it from
		/// def_subpartition_count. Values above one make GetSubPartitionTemplateText emit a count,
		/// and in GetDdlText it is a lower bound on the PARTITIONS count.
		/// </summary>
		private int subPartitionHashQuantity=1;
		
		/// <summary>
		/// The partitioned object this clause belongs to; its Name filters every metadata row read,
		/// and its Columns list supplies the column objects kept in the partition column lists.
		/// </summary>
		private IOraclePartitionedObject ownerTable;

		/// <summary>
		/// Both collections are created lazily by the Partitions and Template properties; class
		/// code that reads these fields directly (templatePartitions, childPartitions) does so only
		/// after the property has been touched earlier in the same method.
		/// </summary>
		private DbObjectCollection		childPartitions		= null;
		private DbObjectCollection		templatePartitions	= null;

		private PartitionType			m_PartitionType		= PartitionType.None;
		private PartitionType			m_SubPartitionType	= PartitionType.None;
		/// <summary>
		/// Hold column objects taken from the owner's Columns, in the order the metadata rows
		/// arrive; GetDdlText joins them in that order and IsIdenticalTo compares them by
		/// reference, position by position.
		/// </summary>
		private ArrayList				partitionColumns;
		private ArrayList				subPartitionColumns;
		private bool					updateIndexes		= false;
		/// <summary>
		/// Set only by DoDescribe and CopyTo and cleared by Clear; GetAlterText produces nothing
		/// while it is false.
		/// </summary>
		private bool					isFilled			= false;
		/// <summary>
		/// Fixed once in the constructor from the owner's runtime type; it selects the
		/// index-specific queries and name columns, the SchemaType source and the ALTER INDEX
		/// keyword.
		/// </summary>
		private bool					isIndex;

		/// <summary>
		/// When non-empty, GetDdlText uses this single tablespace for the STORE IN of hash
		/// partitions instead of gathering each partition's tablespace.
		/// </summary>
		private string                  tablespaceForHash = string.Empty;

		/// <summary>
		/// Standard constructor. 
		/// </summary>
		/// <param name="ownerTable">Owner Table</param>
		public OraclePartitionClause( IOraclePartitionedObject ownerTable ) : 
			base( string.Empty, ownerTable.Name, ownerTable.ConnectionSupport )
		{
			// isIndex is derived here from the owner's type, so the clause must be built with its
			// final owner; both column lists start empty and are filled by reads or copies.
			this.ownerTable			= ownerTable;
			partitionColumns		= new ArrayList();
			subPartitionColumns		= new ArrayList();
            isIndex = ownerTable is OracleIndex;
		}

		/// <summary>
		/// Gets the parent object (IOraclePartitionedObject)
		/// </summary>
		public IOraclePartitionedObject OwnerTable
		{
			get				{ return ownerTable;		}
		}

		/// <summary>
		/// Gets or sets the partition type
		/// </summary>
		public PartitionType PartitionType
		{
			get				{ return m_PartitionType;	}
			set				{ m_PartitionType = value;	}
		}
		
		/// <summary>
		/// Gets or sets the SubPartion type
		/// </summary>
		public PartitionType SubPartitionType
		{
			get				{ return m_SubPartitionType;	}
			set				{ m_SubPartitionType = value;	}
		}

		/// <summary>
		/// Gets a DbObjectCollection filled with the Partition child objects (OraclePartition instances)
		/// </summary>
		public DbObjectCollection Partitions
		{
			get 
			{ 
				if( childPartitions == null )
				{
					// The delegate makes the collection call CreatePartitions when it loads its
					// children, querying the owner's partitions.
					childPartitions = new DbObjectCollection( GlossaryRes.Partitions, new CreateObjectsDelegate( CreatePartitions ) );
				}
				return childPartitions; 
			}
		}

		/// <summary>
		/// Returns an ArrayList filled with Column objects.
		/// </summary>
		public ArrayList PartitionColumns
		{
			get				{ return partitionColumns; 	}
		}

		/// <summary>
		/// Returns an ArrayList filled with Column objects.
		/// </summary>
		public ArrayList SubPartitionColumns
		{
			get				{ return subPartitionColumns; 	}
		}

		/// <summary>
		/// Gets the collection of Template child objects (OraclePartition instances)
		/// </summary>
		public DbObjectCollection Template
		{
			get
			{
				if( templatePartitions == null )
				{
					// The delegate makes the collection call CreateTemplates when it loads its
					// children, querying the owner's subpartition templates.
					templatePartitions = new DbObjectCollection( GlossaryRes.Template, new CreateObjectsDelegate( CreateTemplates ) );
				}
				return templatePartitions;
			}
		}
		
		/// <summary>
		/// Gets or set the hash value for subpartitions. If this value is greater
		/// than one, a HASH partition clause will be generated for subpartitions.
		/// </summary>
		public int SubPartitionHashQuantity
		{
			get { return subPartitionHashQuantity; }
			set { subPartitionHashQuantity = value; }
		}
		
		/// <summary>
		/// Indicates a index partition needs indexes partitioning update.
		/// </summary>
		public bool UpdateIndexes
		{
			get				{ return updateIndexes; }
			set				{ updateIndexes = value; }
		}

		/// <summary>
		/// Indicates if the object was filled
		/// </summary>
		public bool Filled
		{
			get				{ return isFilled; }
			set				{ isFilled = false; }
		}

		public string TablespaceForHash
		{
		    set { this.tablespaceForHash = value; }
		}

        public override bool IsNotCreated
        {
            set
            {                                
                // Propagates only when the value actually changes, pushing it to every partition
                // and template; reading Partitions and Template here creates those collections if
                // they do not exist yet.
                if (this.IsNotCreated != value)
                {
                    base.IsNotCreated = value;
                
                    foreach (OraclePartition part in this.Partitions)
                        part.IsNotCreated = value;
                        
                    foreach (DbObject templHolder in this.Template)
                        templHolder.IsNotCreated = value;
                }
            }
        }

        public override SchemaType SchemaType
        {
            get
            {
                // The connection's schema type is only a starting value and is always replaced: an
                // index takes the schema type of the object that owns the index, any other owner
                // uses its own.
                SchemaType schemaType = base.ConnectionSupport.SchemaType;
                if (isIndex)
                {
                    schemaType = (this.ownerTable as DbObject).OwnerObject.SchemaType;
                }
                else
                {
                    schemaType = (this.ownerTable as DbObject).SchemaType;
                }
                return schemaType;
            }
        }

		/// <summary>
		/// Gets the tablespace of the owner object
		/// </summary>
		internal string OwnerTablespace
		{
			get
			{
				// Only tables, indexes and materialized view logs have a tablespace here; any
				// other owner yields an empty string, which then acts as the default in tablespace
				// comparisons.
				if( OwnerTable is OracleTable )
					return ( OwnerTable as OracleTable ).StorageOptions.TablespaceName;
				if( OwnerTable is OracleIndex )
					return ( OwnerTable as OracleIndex ).StorageOptions.TablespaceName;
				if( OwnerTable is OracleMaterializedViewLog )
					return ( OwnerTable as OracleMaterializedViewLog ).StorageOptions.TablespaceName;
				return string.Empty;
			}
		}

		/// <summary>
		/// Indicates if the clause belongs to a local index
		/// </summary>
		public bool IsLocal
		{
			// True only for an index owner whose Local flag is set; tables and materialized view
			// logs never count as local.
			get				{ return isIndex && ( ownerTable as OracleIndex ).Local; }
		}

		private bool IsTemplateSupport
		{
			get
			{
				// Templates are loaded only for non-index owners, with a positive hash count, on a
				// connection that supports subpartition templates; otherwise DoDescribe skips
				// loading them and CreateSchemaObjects ignores the "Template" group.
				return !isIndex && subPartitionHashQuantity > 0 && base.ConnectionSupport.IsSupported( "SupportsSubPartitionTemplates" );
			}
		}

		private PartitionType GetPartitionType( string typeName )
		{
			// The match is case-insensitive because of the upper-casing; any name other than
			// RANGE, LIST or HASH maps to None.
			typeName = typeName.ToUpper();
			if( typeName == "RANGE" )
				return PartitionType.Range;
			if( typeName == "LIST" )
				return PartitionType.List;
			if( typeName == "HASH" )
				return PartitionType.Hash;
			return PartitionType.None;
		}

		private string GetSubPartitionTemplateText( bool isAlter )
		{
			// With no templates and non-hash subpartitioning there is nothing to write. For create
			// DDL, hash subpartitioning without templates and a count below two is also omitted
			// (count 1 gives ""), while alter mode still writes the count.
			if( Template.Count == 0 && m_SubPartitionType != PartitionType.Hash )
				return string.Empty;
			if( templatePartitions.Count == 0 && subPartitionHashQuantity < 2 && m_SubPartitionType == PartitionType.Hash && !isAlter )
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			// With template support the header is "SUBPARTITION TEMPLATE", prefixed with "SET "
			// for ALTER; without support only create DDL gets "SUBPARTITIONS", and alter mode
			// yields nothing.
			if( base.ConnectionSupport.IsSupported( "SupportsSubPartitionTemplates" ) )
			{
				sb.Append( Environment.NewLine + ( isAlter ? "SET " : "" ) + "SUBPARTITION TEMPLATE " );
			}
			else
			{
				if( isAlter )
					return string.Empty;
				sb.Append( Environment.NewLine + "SUBPARTITIONS " );
			}

			// Templates are listed in parentheses and separated by commas. Each one is formatted
			// through its own StringFmt pattern with the name, the criteria, an empty string, the
			// tablespace clause and a newline plus "  SUB"; alter mode closes with a semicolon.
			if( templatePartitions.Count > 0 )
			{
				sb.Append( "(" );
				for( int index = 0; index < templatePartitions.Count; index++ )
				{
					if( index > 0 )
						sb.Append( ',' );
					OraclePartition template = (OraclePartition)templatePartitions[index];
					string tablespace = string.Empty;
					if( IsValidTablespace( template.Tablespace ) )
						tablespace = " TABLESPACE " + template.Tablespace;
					sb.AppendFormat( template.StringFmt( m_SubPartitionType, false ),
						template.FullName, template.CriteriaText, string.Empty, tablespace, Environment.NewLine + "  SUB" );
				}
				sb.AppendFormat( "{0}){1}{0}", Environment.NewLine, isAlter ? ";" : "" );
			}
			else if( m_SubPartitionType == PartitionType.Hash )
			{
				// Without templates, hash subpartitioning writes only the count: a quantity of 4
				// gives "SUBPARTITION TEMPLATE 4 " (or "SUBPARTITIONS 4 " without support) in
				// create mode, and "SET SUBPARTITION TEMPLATE 4;" in alter mode.
				sb.Append( string.Concat( subPartitionHashQuantity, isAlter ? ";" : " " ) );
			}
			return sb.ToString();
		}

		public override string GetDdlText( IOptionGroup options )
		{
			// An unpartitioned owner, or the IncludePartitionClause option switched off, yields no
			// clause; null options count as include-everything.
			if( PartitionType == PartitionType.None || options != null && !(bool)options.GetValue( "IncludePartitionClause" ) )
				return string.Empty;

			StringBuilder ddl = new StringBuilder( 1024 );
			string columns;
			// A non-local clause writes PARTITION BY with the enum name and quoted columns, e.g.
			// Range over A and B gives "PARTITION BY Range (A, B) ", followed by the SUBPARTITION
			// BY part when subpartitioning is set.
			if( !IsLocal )
			{
				columns = string.Empty;
				foreach( object column in partitionColumns )
					columns = columns + ( columns != string.Empty ? ", " : string.Empty ) +
						OracleNameConverter.Instance.Validate( column.ToString(), ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckKeywords );
				ddl.AppendFormat( "{2}PARTITION BY {0} ({1}) ", m_PartitionType, columns, Environment.NewLine );

				if( m_SubPartitionType != PartitionType.None )
				{
					columns = string.Empty;
					foreach( object column in subPartitionColumns )
						columns = columns + ( columns != string.Empty ? ", " : string.Empty ) +
							OracleNameConverter.Instance.Validate( column.ToString(), ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckKeywords );
					ddl.AppendFormat( "{2}SUBPARTITION BY {0} ({1})", m_SubPartitionType, columns, Environment.NewLine );
					ddl.Append( GetSubPartitionTemplateText( false ) );
				}
			}
			else if( ExcludePartitionListForLocalIndex( options ) ||
				IsIdenticalTo( ( (OracleTable)( (OracleIndex)OwnerTable ).OwnerObject ).PartitionClause, options ) )
			{
				return string.Empty;
			}

			// Short form for non-local clauses without partitions, or when individual hash
			// partitions are not wanted. The count is the larger of the hash quantity and the
			// partition count, e.g. 1 and 8 gives "PARTITIONS 8". Only hash partitioning returns
			// here; other types fall through to the parenthesised list.
			if( !IsLocal && ( Partitions.Count == 0 || !ListIndividualHashPartitions( options ) ) )
			{
				int partitionCount = Math.Max( subPartitionHashQuantity, Partitions.Count );
				if( partitionCount > 0 && m_PartitionType == PartitionType.Hash )
				{
					ddl.AppendFormat( "{0}PARTITIONS {1}", Environment.NewLine, partitionCount );
					if( IncludePartitionTablespace( options ) )
					{
						// An explicit tablespaceForHash takes precedence and is written only if
						// valid and different from the owner's tablespace; otherwise the
						// partitions' tablespaces are gathered, and STORE IN is written only if
						// some partition differs from the owner.
						if( tablespaceForHash != string.Empty )
						{
							if( IsValidTablespace( tablespaceForHash ) && tablespaceForHash != OwnerTablespace )
								MakeStoreIn( new string[] { tablespaceForHash }, true, ddl );
						}
						else
						{
							bool sameAsOwner = true;
							bool commonTablespace = true;
							ArrayList tablespaces = null;
							GetPartitionTablespaces( Partitions, ref sameAsOwner, ref commonTablespace, out tablespaces, OwnerTablespace, false );
							if( !sameAsOwner )
								MakeStoreIn( tablespaces, commonTablespace, ddl );
						}
					}
					return ddl.ToString();
				}
			}

			// Full form: each child partition writes its own DDL, separated by commas inside
			// parentheses.
			ddl.Append( Environment.NewLine + "(" );
			for( int index = 0; index < Partitions.Count; index++ )
			{
				if( index > 0 )
					ddl.Append( ',' );
				ddl.Append( childPartitions[index].GetDdlText( options ) );
			}
			ddl.AppendFormat( "{0})", Environment.NewLine );
			return ddl.ToString();
		}

		/// <summary>
		/// With commonTablespaces only the first entry is used, so callers must pass at least one;
		/// ["A","A"] gives " STORE IN (A)", while a non-common ["A","B"] gives " STORE IN (A, B)".
		/// An empty result writes nothing.
		/// </summary>
		public void MakeStoreIn( IList tablespaces, bool commonTablespaces, StringBuilder ddl )
		{
			string list = string.Empty;
			if( commonTablespaces )
			{
				list = (string)tablespaces[0];
			}
			else
			{
				for( int index = 0; index < tablespaces.Count; index++ )
				{
					if( index > 0 )
						list += ", ";
					list += (string)tablespaces[index];
				}
			}
			if( list != string.Empty )
				ddl.AppendFormat( " STORE IN ({0})", list );
		}

		internal bool IsValidTablespace( string tablespace )
		{
			return !JallaRel.Common.Utils.IsEmpty( tablespace ) && tablespace != "";
		}

		/// <summary>
		/// sameAsDefault and commonTablespace are combined with AND, so callers start both as true;
		/// the out list holds each partition's tablespace in order. Comparisons use template
		/// tablespaces (the default stands in for a blank one) only when useTemplate is set and the
		/// template count equals the partition count. Example: partitions A,A with default A keep
		/// both flags true; A,B clears both.
		/// </summary>
		internal void GetPartitionTablespaces( IList partitions, ref bool sameAsDefault, ref bool commonTablespace,
			out ArrayList tablespaces, string defaultTablespace, bool useTemplate )
		{
			ArrayList templateTablespaces = null;
			if( useTemplate && Template.Count > 0 && partitions.Count == Template.Count )
			{
				templateTablespaces = new ArrayList();
				foreach( OraclePartition template in Template )
				{
					if( IsValidTablespace( template.Tablespace ) )
						templateTablespaces.Add( template.Tablespace );
					else
						templateTablespaces.Add( defaultTablespace );
				}
			}

			tablespaces = new ArrayList( partitions.Count );
			for( int index = 0; index < partitions.Count; index++ )
			{
				tablespaces.Add( ( (OraclePartition)partitions[index] ).Tablespace );
				if( useTemplate && templateTablespaces != null )
					sameAsDefault = sameAsDefault && (string)tablespaces[index] == (string)templateTablespaces[index];
				else
					sameAsDefault = sameAsDefault && (string)tablespaces[index] == defaultTablespace;

				if( index > 0 )
					commonTablespace = commonTablespace && (string)tablespaces[index - 1] == (string)tablespaces[index];
			}
		}

		public string AddAlterTable( IOptionGroup options )
		{
			// Returns "ALTER TABLE name" or "ALTER INDEX name" with no trailing space or newline;
			// callers append their clause text directly.
			string tableName = ownerTable.FullName;
			// Without the schema-prefix option, the owner's name without the schema is used.
			if( options != null && !(bool)options.GetValue( "UseSchemaNamePrefix" ) )
				tableName = OracleNameConverter.Instance.Validate( ownerTable.Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckKeywords );
			return string.Format( "ALTER {0} {1}", isIndex ? "INDEX" : "TABLE", tableName );
		}

		public override string GetAlterText( IDbObject originalObject, IOptionGroup options )
		{
			// Routes the generic comparison to the typed overload below.
			return GetAlterText( originalObject as OraclePartitionClause, options );
		}

		public string GetAlterText( OraclePartitionClause originalClause, IOptionGroup options )
		{
			// Nothing is compared until the clause has been filled, or when the
			// IncludePartitionClause option is off.
			if( !Filled || options != null && !(bool)options.GetValue( "IncludePartitionClause" ) )
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			// Template changes are checked only for non-index owners with subpartitioning on a
			// connection with template support. A change is a different template count, or any
			// same-position pair whose alter text is non-empty.
			if( !isIndex && m_SubPartitionType != PartitionType.None && base.ConnectionSupport.IsSupported( "SupportsSubPartitionTemplates" ) )
			{
				bool templateChanged = false;
				int templateCount = Template.Count;
				int originalTemplateCount = originalClause.Template.Count;
				if( templateCount > 0 )
				{
					if( templateCount != originalTemplateCount )
					{
						templateChanged = true;
					}
					else
					{
						for( int index = 0; index < templateCount; index++ )
						{
							if( templatePartitions[index].GetAlterText( originalClause.templatePartitions[index] ) != string.Empty )
							{
								templateChanged = true;
								break;
							}
						}
					}
				}
				else if( originalTemplateCount > 0 )
				{
					// The current clause has no templates but the original had some, so an empty
					// template is set.
					sb.AppendFormat( "{1} SET SUBPARTITION TEMPLATE ( ){0}", Environment.NewLine, AddAlterTable( options ) );
				}

				// A changed hash count counts as a template change only if nothing was written
				// yet; e.g. original 4 and current 8 gives "ALTER TABLE T" followed by a newline
				// and "SET SUBPARTITION TEMPLATE 8;".
				if( !templateChanged && sb.Length == 0 && m_SubPartitionType == PartitionType.Hash &&
					subPartitionHashQuantity != originalClause.subPartitionHashQuantity )
					templateChanged = true;

				if( templateChanged )
				{
					sb.Append( AddAlterTable( options ) );
					sb.Append( GetSubPartitionTemplateText( true ) );
				}
			}
			// Partition-level differences are computed by OraclePartition and appended after any
			// template statements.
			sb.Append( OraclePartition.GetAlterText( this, Partitions, originalClause.Partitions, options ) );
			return sb.ToString();
		}

		private int IndexOfName( IList list, string name )
		{
			// DbObjectCollection uses its own name lookup; other lists are matched by ToString; -1
			// means not found.
			if( list is DbObjectCollection )
				return ( (DbObjectCollection)list ).IndexOf( name );
			for( int index = 0; index < list.Count; index++ )
			{
				if( list[index].ToString() == name )
					return index;
			}
			return -1;
		}

		private void AddColumn( IList columns, IDataReader reader )
		{
			// The column is looked up by name in the owner's Columns, and the same object is added
			// only once, checked by reference.
			string columnName = reader.GetString( reader.GetOrdinal( "COLUMN_NAME" ) );
			int index = IndexOfName( ownerTable.Columns, columnName );
			if( columns.IndexOf( ownerTable.Columns[index] ) == -1 )
				columns.Add( ownerTable.Columns[index] );
		}

		protected override void DoDescribe( bool force )
		{
			// A forced describe, or a clause not yet filled, is cleared and re-read; afterwards
			// partitions are loaded and each is described before templates are loaded.
			if( force || !Filled )
			{
				Clear();
				CreatePartitionInformation( this.SchemaType );
			}
			Partitions.CreateChildren( (IList)null, (IDbCommandWrapper)null, force, this.SchemaType, (IAsyncOperation)null );
			foreach( OraclePartition partition in Partitions )
				partition.Describe( force );
			if( IsTemplateSupport )
				Template.CreateChildren( (IList)null, (IDbCommandWrapper)null, force, this.SchemaType, (IAsyncOperation)null );
			isFilled = true;
		}

		/// <summary>
		/// Reads the partitioning information, the partition columns and the subpartition columns
		/// </summary>
		public void CreatePartitionInformation( SchemaType schemaType )
		{
			// The owner's name, quoted by DoubleStringQuote, is the criterion for all three
			// queries: type and storage information first, then the partition and subpartition
			// columns, which are read straight into the class lists.
			string tableName = OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Name );
			IDataReader reader = GetSchemaInfo( "PartitionInfo", schemaType, new object[] { tableName } );
			base.InternalCreateSchemaObjects( "PartitionInfo", reader, (IList)null, (IAsyncOperation)null, false );

			reader = GetSchemaInfo( "PartitionColumn", schemaType, new object[] { tableName } );
			base.InternalCreateSchemaObjects( "PartitionColumn", reader, partitionColumns, (IAsyncOperation)null, false );

			reader = GetSchemaInfo( "SubPartitionColumn", schemaType, new object[] { tableName } );
			base.InternalCreateSchemaObjects( "SubPartitionColumn", reader, subPartitionColumns, (IAsyncOperation)null, false );
		}

		public void Clear()
		{
			// Also resets the filled flag, so the next unforced DoDescribe re-reads everything;
			// partition types and hash count are left as they are.
			PartitionColumns.Clear();
			Partitions.Clear();
			SubPartitionColumns.Clear();
			Template.Clear();
			isFilled = false;
		}

		/// <summary>
		/// Copies the column lists (same column objects) and both types, then aligns partitions
		/// position by position; the hash count and templates are not copied.
		/// </summary>
		public void SyncronizeStructureWith( OraclePartitionClause pc )
		{
			PartitionColumns.Clear();
			PartitionColumns.AddRange( pc.PartitionColumns );
			SubPartitionColumns.Clear();
			SubPartitionColumns.AddRange( pc.SubPartitionColumns );
			this.PartitionType = pc.PartitionType;
			SubPartitionType = pc.SubPartitionType;
			SynchronizePartitions( pc.Partitions, Partitions, this );
		}

		private bool SynchronizePartitions( DbObjectCollection source, DbObjectCollection target, OraclePartitionClause ownerClause )
		{
			// Positional merge: target entries at existing indexes are kept and updated, extra
			// source entries are copied into new partitions owned by ownerClause, and surplus
			// target entries are dropped. For example, source 3 and target 2 adds a third; source
			// 2 and target 3 starts as changed and trims to 2. The target is rebuilt only when
			// something changed.
			ArrayList partitions = new ArrayList( source.Count );
			bool changed = target.Count > source.Count;
			for( int index = 0; index < source.Count; index++ )
			{
				OraclePartition partition = source[index] as OraclePartition;
				if( index < target.Count )
				{
					changed = SynchronizePartition( partition, (OraclePartition)target[index] ) || changed;
					partitions.Add( target[index] );
				}
				else
				{
					OraclePartition newPartition = new OraclePartition( partition.Name, ownerClause, partition.PartitionLevel );
					partition.CopyTo( (DbObject)newPartition );
					partitions.Add( newPartition );
					changed = true;
				}
			}
			if( changed )
			{
				target.Clear();
				foreach( IDbObject partition in partitions )
					target.Add( partition );
			}
			return changed;
		}

		private bool SynchronizePartition( OraclePartition source, OraclePartition target )
		{
			bool changed = false;
			// Criteria are copied when their text differs; subpartitions are merged recursively
			// under the target's clause, or cleared when the source has none.
			if( source.CriteriaText != target.CriteriaText )
			{
				source.CopyCriteriaTo( target );
				changed = true;
			}
			if( source.SubPartitions.Count > 0 )
			{
				changed = SynchronizePartitions( source.SubPartitions, target.SubPartitions, target.OwnerClause );
			}
			else if( target.SubPartitions.Count > 0 )
			{
				target.SubPartitions.Clear();
				changed = true;
			}
			return changed;
		}

		public bool IsIdenticalTo( OraclePartitionClause pc, IOptionGroup options )
		{
			// Compares types, column counts, then columns by reference at each position, so column
			// order matters; partitions are compared last.
			if( this.PartitionType != pc.PartitionType || SubPartitionType != pc.SubPartitionType ||
				PartitionColumns.Count != pc.PartitionColumns.Count || SubPartitionColumns.Count != pc.SubPartitionColumns.Count )
				return false;

			for( int index = 0; index < PartitionColumns.Count; index++ )
			{
				if( PartitionColumns[index] != pc.PartitionColumns[index] )
					return false;
			}
			for( int index = 0; index < SubPartitionColumns.Count; index++ )
			{
				if( SubPartitionColumns[index] != pc.SubPartitionColumns[index] )
					return false;
			}
			return ArePartitionsIdentical( Partitions, pc.Partitions, options );
		}

		private bool ArePartitionsIdentical( DbObjectCollection partitions, DbObjectCollection otherPartitions, IOptionGroup options )
		{
			if( partitions.Count != otherPartitions.Count )
				return false;
			for( int index = 0; index < partitions.Count; index++ )
			{
				if( !IsPartitionIdentical( partitions[index] as OraclePartition, otherPartitions[index] as OraclePartition, options ) )
					return false;
			}
			return true;
		}

		private bool IsPartitionIdentical( OraclePartition partition, OraclePartition otherPartition, IOptionGroup options )
		{
			// Partitions match by criteria text and name, by tablespace only when the options
			// include partition tablespaces, then by their subpartitions recursively.
			if( partition.CriteriaText != otherPartition.CriteriaText || partition.Name != otherPartition.Name )
				return false;
			if( IncludePartitionTablespace( options ) && partition.Tablespace != otherPartition.Tablespace )
				return false;
			return ArePartitionsIdentical( partition.SubPartitions, otherPartition.SubPartitions, options );
		}

		public void CopyTo( OraclePartitionClause pc, IOraclePartitionedObject newTable )
		{
			// Scalar settings are copied before Clear, which leaves them untouched; columns are
			// then looked up by name in newTable so the copy points at the new table's column
			// objects.
			pc.PartitionType = this.PartitionType;
			pc.SubPartitionType = SubPartitionType;
			pc.SubPartitionHashQuantity = subPartitionHashQuantity;
			pc.Clear();

			foreach( object column in PartitionColumns )
				pc.PartitionColumns.Add( newTable.Columns[IndexOfName( newTable.Columns, column.ToString() )] );
			foreach( object column in SubPartitionColumns )
				pc.SubPartitionColumns.Add( newTable.Columns[IndexOfName( newTable.Columns, column.ToString() )] );

			foreach( OraclePartition partition in Partitions )
			{
				OraclePartition newPartition = new OraclePartition( partition.Name, pc, PartitionLevel.Partition );
				partition.CopyTo( (DbObject)newPartition );
				pc.Partitions.Add( newPartition );
			}

			// Templates are copied only when the target clause is not local; the filled flag is
			// carried over as well.
			if( !pc.IsLocal )
			{
				foreach( OraclePartition template in Template )
				{
					OraclePartition newTemplate = new OraclePartition( template.Name, pc, PartitionLevel.Template );
					template.CopyTo( (DbObject)newTemplate );
					pc.Template.Add( newTemplate );
				}
			}
			pc.isFilled = Filled;
		}

		internal bool IncludePartitionTablespace( IOptionGroup options )
		{
			// Null options include the tablespace; indexes follow IncludeIndexPartitionTablespace,
			// tables follow IncludePartitionTablespace, and any other owner always includes it.
			if( options == null )
				return true;
			if( isIndex )
				return (bool)options.GetValue( "IncludeIndexPartitionTablespace" );
			return !( OwnerTable is OracleTable ) || (bool)options.GetValue( "IncludePartitionTablespace" );
		}

		internal bool ListIndividualHashPartitions( IOptionGroup options )
		{
			// Null options mean hash partitions are listed one by one.
			return options == null || (bool)options.GetValue( "ListIndividualHashPartitions" );
		}

		private bool ExcludePartitionListForLocalIndex( IOptionGroup options )
		{
			// Null options keep the partition list of a local index.
			if( options == null )
				return false;
			return (bool)options.GetValue( "ExcludePartitionListForLocalIndex" );
		}

		private void CreatePartitions( IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation )
		{
			// Runs the partitions query with the given command and reads its rows as the
			// "Partition" group into the list.
			object[] criteria = new object[] { OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Name ) };
			IDataReader reader = base.GetSchemaInfo( GetPartitionsQuery( schemaType, criteria ), command, asyncOperation );
			base.InternalCreateSchemaObjects( "Partition", reader, list, asyncOperation, false );
		}

		private void CreateTemplates( IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation )
		{
			// Runs the template query and reads its rows as the "Template" group into the list.
			object[] criteria = new object[] { OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Name ) };
			IDataReader reader = base.GetSchemaInfo( GetTemplateQuery( schemaType, criteria ), command, asyncOperation );
			base.InternalCreateSchemaObjects( "Template", reader, list, asyncOperation, false );
		}

		private string GetPartitionInfoQuery( SchemaType schemaType, object[] criteria )
		{
			string filter;
			// The current-user variant takes only name and filter; other schemas also get quoted
			// owners, and for an index both the owner of its owning object and the index owner are
			// passed.
			string name = DbObject.AnalyzeCriteria( criteria, out filter, OracleNameConverter.Instance );
			string sql = "";
			if( schemaType == SchemaType.CurrentUser )
			{
				sql = isIndex ? JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionIndexUser : JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionTableUser;
				return string.Format( sql, name, filter );
			}
			if( isIndex )
			{
				return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionIndexCustom,
					OracleNameConverter.Instance.DoubleStringQuote( ownerTable.OwnerObject.Owner ),
					OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Owner ),
					name, filter );
			}
			return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionTableCustom,
				OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Owner ), name, filter );
		}

		private string GetPartitionColumnsQuery( SchemaType schemaType, object[] criteria )
		{
			string filter;
			string name = DbObject.AnalyzeCriteria( criteria, out filter, OracleNameConverter.Instance );
			// The object type keyword goes into the query; for an index the owner is taken from
			// the object that owns the index.
			string objectType = isIndex ? "INDEX" : "TABLE";
			if( schemaType == SchemaType.CurrentUser )
				return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionColumnsUser, name, filter, objectType );
			string owner = isIndex ? ownerTable.OwnerObject.Owner : ownerTable.Owner;
			return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionColumnsCustom,
				OracleNameConverter.Instance.DoubleStringQuote( owner ), name, filter, objectType );
		}

		private string GetSubPartitionColumnsQuery( SchemaType schemaType, object[] criteria )
		{
			string filter;
			string name = DbObject.AnalyzeCriteria( criteria, out filter, OracleNameConverter.Instance );
			string objectType = isIndex ? "INDEX" : "TABLE";
			if( schemaType == SchemaType.CurrentUser )
				return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.SubPartitionColumnsUser, name, filter, objectType );
			string owner = isIndex ? ownerTable.OwnerObject.Owner : ownerTable.Owner;
			return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.SubPartitionColumnsCustom,
				OracleNameConverter.Instance.DoubleStringQuote( owner ), name, filter, objectType );
		}

		private string GetTemplateQuery( SchemaType schemaType, object[] criteria )
		{
			string filter;
			string name = DbObject.AnalyzeCriteria( criteria, out filter, OracleNameConverter.Instance );
			// Only the owner's own Owner is passed, since templates are never queried for indexes.
			if( schemaType == SchemaType.CurrentUser )
				return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.SubPartitionTemplateUser, name, filter );
			return string.Format( JallaRel.DbTools.Oracle.OracleMetaDataSql.SubPartitionTemplateCustom,
				OracleNameConverter.Instance.DoubleStringQuote( ownerTable.Owner ), name, filter );
		}

		private string GetPartitionsQuery( SchemaType schemaType, object[] criteria )
		{
			string filter;
			string name = DbObject.AnalyzeCriteria( criteria, out filter, OracleNameConverter.Instance );
			string sql = "";
			if( schemaType == SchemaType.CurrentUser )
			{
				// The current-user variant takes only name and filter; otherwise the quoted owner,
				// taken from the index's owning object for indexes, comes first.
				sql = isIndex ? JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionsIndexUser : JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionsTableUser;
				return string.Format( sql, name, filter );
			}
			string owner;
			if( isIndex )
			{
				sql = JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionsIndexCustom;
				owner = ownerTable.OwnerObject.Owner;
			}
			else
			{
				sql = JallaRel.DbTools.Oracle.OracleMetaDataSql.PartitionsTableCustom;
				owner = ownerTable.Owner;
			}
			return string.Format( sql, OracleNameConverter.Instance.DoubleStringQuote( owner ), name, filter );
		}

		private void ReadPartitionInfo( IDataReader reader, IList list, IAsyncOperation asyncOperation )
		{
			// A row for another object is ignored without advancing the reader. A matching row
			// sets both types and the default subpartition count, loads storage options into the
			// owner (not for IOT tables), sets Local for an index from LOCALITY, and then advances
			// the reader once.
			if( asyncOperation != null && asyncOperation.CancelRequested )
				throw new OperationAbortedException();

			int nameIndex = reader.GetOrdinal( isIndex ? "index_name" : "table_name" );
			if( reader.GetString( nameIndex ) != ownerTable.Name )
				return;

			string partitionType = reader.GetString( reader.GetOrdinal( "partitioning_type" ) );
			m_PartitionType = GetPartitionType( partitionType );
			partitionType = reader.GetString( reader.GetOrdinal( "subpartitioning_type" ) );
			m_SubPartitionType = GetPartitionType( partitionType );
			subPartitionHashQuantity = reader.GetInt32( reader.GetOrdinal( "def_subpartition_count" ) );

			if( ownerTable is OracleTable )
			{
				if( ( (OracleTable)ownerTable ).TableMode != TableMode.IOT )
					( (OracleTable)ownerTable ).StorageOptions.InitializeFromReader( reader );
			}
			else if( ownerTable is OracleMaterializedViewLog )
			{
				( (OracleMaterializedViewLog)ownerTable ).StorageOptions.InitializeFromReader( reader );
			}
			else
			{
				( (OracleIndex)ownerTable ).StorageOptions.InitializeFromReader( reader );
				( (OracleIndex)ownerTable ).Local = reader.GetString( reader.GetOrdinal( "LOCALITY" ) ) == "LOCAL";
			}
			reader.Read();
		}

		private void ReadColumns( IDataReader reader, IList list, IAsyncOperation asyncOperation )
		{
			// Reads consecutive rows while the name matches the owner and stops at the first row
			// of another object, leaving the reader on it; as a do-while, it expects the reader to
			// already be on a row.
			int nameIndex = reader.GetOrdinal( "name" );
			do
			{
				if( asyncOperation != null && asyncOperation.CancelRequested )
					throw new OperationAbortedException();
				if( reader.GetString( nameIndex ) != ownerTable.Name )
					return;
				AddColumn( list, reader );
			}
			while( reader.Read() );
		}

		private void ReadTemplates( IDataReader reader, IList list, IAsyncOperation asyncOperation )
		{
			int nameIndex = reader.GetOrdinal( "table_name" );
			do
			{
				if( asyncOperation != null && asyncOperation.CancelRequested )
					throw new OperationAbortedException();
				if( reader.GetString( nameIndex ) != ownerTable.Name )
					return;
				// Each matching row becomes a template-level partition built from the reader.
				list.Add( new OraclePartition( this, reader, PartitionLevel.Template ) );
			}
			while( reader.Read() );
		}

		private void ReadPartitions( IDataReader reader, IList list, IAsyncOperation asyncOperation )
		{
			int nameIndex = reader.GetOrdinal( isIndex ? "index_name" : "table_name" );
			do
			{
				if( asyncOperation != null && asyncOperation.CancelRequested )
					throw new OperationAbortedException();
				if( reader.GetString( nameIndex ) != ownerTable.Name )
					return;
				list.Add( new OraclePartition( this, reader, PartitionLevel.Partition ) );
			}
			while( reader.Read() );
		}

		public override void CreateSchemaObjects( IDataReader reader, string groupName, IList list )
		{
			// The "Template" group is ignored without template support; after reading, each
			// partition or template loads its own subpartitions.
			if( groupName == "Template" && !IsTemplateSupport )
				return;

			base.CreateSchemaObjects( reader, groupName, list );
			if( groupName == "Partition" || groupName == "Template" )
			{
				foreach( OraclePartition partition in list )
					partition.SubPartitions.CreateChildren( (IList)null, (IDbCommandWrapper)null, false, partition.SchemaType, (IAsyncOperation)null );
			}
		}

		protected override string GetObjectsQuery( string groupName, SchemaType schemaType, object[] criteria )
		{
			// Without partitioning support no group has a query; "Template" gets one only for
			// non-index owners with template support, and unknown groups return null.
			if( !base.ConnectionSupport.IsSupported( "SupportsPartitioning" ) )
				return null;

			switch( groupName )
			{
				case "PartitionInfo":
					return GetPartitionInfoQuery( schemaType, criteria );
				case "PartitionColumn":
					return GetPartitionColumnsQuery( schemaType, criteria );
				case "SubPartitionColumn":
					return GetSubPartitionColumnsQuery( schemaType, criteria );
				case "Template":
					if( !isIndex && base.ConnectionSupport.IsSupported( "SupportsSubPartitionTemplates" ) )
						return GetTemplateQuery( schemaType, criteria );
					break;
				case "Partition":
					return GetPartitionsQuery( schemaType, criteria );
			}
			return null;
		}

		protected override void CreateSchemaObjects( string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection )
		{
			// Sends each group to its reader. When refreshObjectCollection is set, column groups
			// replace the class lists, and partition or template groups replace the lazy
			// collection's contents with what was read. Unknown groups throw
			// NotSupportedException, and the base implementation runs last.
			DbObjectCollection collection = null;
			switch( groupName )
			{
				case "PartitionInfo":
					ReadPartitionInfo( reader, list, asyncOperation );
					break;
				case "PartitionColumn":
					ReadColumns( reader, list, asyncOperation );
					if( refreshObjectCollection )
					{
						partitionColumns.Clear();
						partitionColumns.AddRange( list );
					}
					break;
				case "SubPartitionColumn":
					ReadColumns( reader, list, asyncOperation );
					if( refreshObjectCollection )
					{
						subPartitionColumns.Clear();
						subPartitionColumns.AddRange( list );
					}
					break;
				case "Template":
					if( refreshObjectCollection )
						collection = Template;
					ReadTemplates( reader, list, asyncOperation );
					break;
				case "Partition":
					if( refreshObjectCollection )
						collection = Partitions;
					ReadPartitions( reader, list, asyncOperation );
					break;
				default:
					throw new NotSupportedException( groupName );
			}

			if( collection != null )
			{
				collection.Clear( true );
				collection.AddRange( list );
			}
			base.CreateSchemaObjects( groupName, reader, list, asyncOperation, isReaderComplex, refreshObjectCollection );
		}
	}
    #endregion
}
