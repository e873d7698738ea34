/*
 * Models one Oracle table or index partition, subpartition or template entry: it loads itself from
 * a catalog reader row, holds its bound values as a list of strings, and writes CREATE-style DDL
 * or ALTER statements that turn one partition set into another. The owning OraclePartitionClause
 * supplies the partition type, locality and tablespace rules, and each top-level partition loads
 * its subpartitions on demand through a DbObjectCollection whose creator runs a catalog query. The
 * static GetAlterText pairs two collections by name or by Id and emits ADD, DROP, RENAME, value
 * and tablespace changes, recursing into subpartitions through the instance GetAlterText.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using JallaRel.Common;

using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OraclePartition : DbObject
	{
		public const string MaxValue = "MAXVALUE";
		public const string Default = "DEFAULT";

		private bool m_isComposite;
		private string m_tablespace = String.Empty;
		private PartitionLevel m_partitionLevel;
		private DbObjectCollection m_subPartitions;
		private OraclePartitionClause m_ownerClause;
		private int m_partitionPosition = -1;
		private string m_newName = String.Empty;
		
		/// <summary>
		/// Bound values, one entry per top-level comma-separated item of the VALUES or VALUES LESS
		/// THAN list; CriteriaText joins them with ", ".
		/// </summary>
		private StringCollection m_Criteria;
		public StringCollection Criteria
		{
			get { return m_Criteria; }
			set { m_Criteria = value; }
		}

		public string CriteriaText
		{
			get
			{
				return ProcessCriteria(m_Criteria);
			}
		}

		/// <summary>
		/// Identity used to match a partition across copies and renames; it survives CopyTo and
		/// renaming, unlike Name.
		/// </summary>
		private int m_originalHash;
		static private string[] lg = new string[]{"Partition"};

		public OraclePartition(string name, OraclePartitionClause ownerClause, PartitionLevel level)
			: base(name, ownerClause.OwnerTable.Name, ownerClause.ConnectionSupport)
		{
			m_Criteria = new StringCollection();
			ObjectType = "Partition";
			m_partitionLevel = level;
			m_ownerClause = ownerClause;
			OwnerObject = (DbObject)ownerClause.OwnerTable;
			// A new list partition starts as the DEFAULT partition and a new range partition as
			// the MAXVALUE one; hash partitions get no criteria.
			if (PartitionType == PartitionType.List)
				m_Criteria.Add(Default);
			else if (PartitionType == PartitionType.Range)
				m_Criteria.Add(MaxValue);
			// Object hash for partitions built in memory; the reader constructor replaces it with
			// a hash of the table name, partition name and criteria.
			m_originalHash = this.GetHashCode();
		}

		public OraclePartition(OraclePartitionClause ownerClause, IDataReader reader, PartitionLevel level)
			: this("", ownerClause, level)
		{
			// The empty name given to the chained constructor is replaced by the name read here,
			// so the Name setter records it in m_newName.
			InitializeFromReader(reader);
		}

		public PartitionType PartitionType
		{
			get
			{
				if (m_partitionLevel == PartitionLevel.Partition)
					return m_ownerClause.PartitionType;
				else
					return m_ownerClause.SubPartitionType;
			}
		}

		public bool Composite
		{
			get { return m_isComposite; }
		}

		public PartitionLevel PartitionLevel
		{
			get { return m_partitionLevel; }
		}

		public DbObjectCollection SubPartitions
		{
			get
			{
				if (m_subPartitions == null)
					m_subPartitions = new DbObjectCollection(GlossaryRes.SubPartitions, new CreateObjectsDelegate(SubPartitionsCreator));
				return m_subPartitions;
			}
		}

		public OraclePartitionClause OwnerClause
		{
			get { return m_ownerClause; }
		}

		public override bool IsNotCreated
		{
			set
			{
				// Subpartitions are only updated when they have already been loaded, so this
				// setter never triggers a catalog query.
				if (IsNotCreated != value)
				{
					base.IsNotCreated = value;
					if (m_partitionLevel != PartitionLevel.SubPartition && m_subPartitions != null)
						foreach (DbObject subpart in m_subPartitions)
							subpart.IsNotCreated = value;
				}
			}
		}

		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// m_newName keeps the name from before the first rename, which GetAlterText uses
				// as the source of RENAME; renaming back to that name clears it so no rename is
				// tracked.
				if (m_newName == String.Empty)
					m_newName = Name;
				else
					if (m_newName == value)
						m_newName = String.Empty;
				base.Name = value;
			}
		}

		public string Tablespace
		{
			get { return m_tablespace; }
			set	{ m_tablespace = value; }
		}

		public override string FullName
		{
			get	
			{
				return OracleNameConverter.Instance.Validate(Name, ValidateOptions.FullName | ValidateOptions.Trim);
			}
		}

		public bool CanSetDefaultTS
		{
			get { return HasDefaultAttributes; }
		}
		
		private bool HasDefaultAttributes
		{
			// True only for a top-level partition of a subpartitioned clause whose owner is not a
			// global (non-local) index; only such partitions take MODIFY DEFAULT ATTRIBUTES.
			get	{ return !(OwnerClause.OwnerObject is OracleIndex && !m_ownerClause.IsLocal) && m_partitionLevel == PartitionLevel.Partition && m_ownerClause.SubPartitionType != PartitionType.None; }
		}

		public override SchemaType SchemaType
		{
			get { return OwnerClause.SchemaType; }
		}

		public int Id
		{
			get { return m_originalHash; }
		}

		public void CopyCriteriaTo(OraclePartition partition)
		{
			partition.Criteria.Clear();
			foreach(string c in m_Criteria)
				partition.m_Criteria.Add(c);
		}

		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			// The target must be an OraclePartition; its subpartitions are rebuilt as fresh
			// objects bound to the target's own clause rather than shared.
			OraclePartition part = (OraclePartition)o;
			CopyCriteriaTo(part);
			part.Tablespace = Tablespace;
			part.m_newName = m_newName;
			part.m_originalHash = m_originalHash;
			part.SubPartitions.Clear();
			foreach(OraclePartition p in SubPartitions)
			{
				OraclePartition newp = new OraclePartition(p.Name, part.m_ownerClause, PartitionLevel.SubPartition);
				p.CopyTo(newp);
				part.SubPartitions.Add(newp);
			}
				
		}

		protected override void DoDescribe(bool force)
		{
			// Subpartitions have no children, so only top-level and template partitions load and
			// describe their subpartitions.
			if (m_partitionLevel != PartitionLevel.SubPartition)
			{
				SubPartitions.CreateChildren(null, null, force, SchemaType, null);
				foreach (OraclePartition subPart in m_subPartitions)
					subPart.Describe(force);
			}
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);
			string prefix = String.Empty;
			// For a top-level partition, column 2 of the row is the composite flag; other levels
			// read SUB-prefixed name and position columns instead.
			if (m_partitionLevel == PartitionLevel.Partition)
				m_isComposite = reader.GetString(2) == "YES";
			else
				prefix = "SUB";
			Name = reader.GetString(reader.GetOrdinal(prefix + "PARTITION_NAME"));
			m_partitionPosition = reader.GetInt32(reader.GetOrdinal(prefix + "PARTITION_POSITION"));
			m_tablespace = reader.GetString(reader.GetOrdinal("tablespace_name"));
			// Template rows carry their bound in HIGH_BOUND while others use HIGH_VALUE; hash
			// partitions have no bound and keep empty criteria.
			if (PartitionType != PartitionType.Hash)
				ProcessCriteria(reader.GetString(reader.GetOrdinal(
					m_partitionLevel == PartitionLevel.Template ? "HIGH_BOUND" : "HIGH_VALUE")));
			// Hashing table name, partition name and criteria text gives equal Ids to separate
			// loads of the same partition, so FindPartition can pair them.
			object hashSrc = OwnerClause.OwnerTable.FullName + Name + CriteriaText;
			m_originalHash = hashSrc.GetHashCode();
		}

		/// <summary>
		/// Tries the entry with the same name first and returns it when its Id matches; otherwise
		/// scans for any entry with the same Id, which is how a renamed partition is found.
		/// sameName reports only whether the name exists in col, even if the Id did not match
		/// there.
		/// </summary>
		private static OraclePartition FindPartition(DbObjectCollection col, OraclePartition p, out bool sameName)
		{
			int ind = col.IndexOf(p.Name);
			OraclePartition partition;
			if (ind != -1)
			{
				sameName = true;
				partition = (OraclePartition)col[ind];
				if (partition.Id == p.Id)
					return partition;
			}
			else
				sameName = false;
			foreach (OraclePartition pr in col)
				if (pr.Id == p.Id)
				{
					partition = pr;
					return partition;
				}
			return null;
		}

		/// <summary>
		/// Entries of originalObjects with no match in currObjects become ADD operations, entries
		/// of currObjects with no match become DROP statements, and matched pairs get per-partition
		/// ALTER text. For local indexes neither ADD nor DROP is written; each unmatched entry is
		/// instead paired with the partition at the same position in the indexed table, and the
		/// difference is written as an alter.
		/// </summary>
		static internal string GetAlterText(OraclePartitionClause ownerClause, DbObjectCollection currObjects, DbObjectCollection originalObjects, IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder();
			Hashtable renamedParts = new Hashtable();
			Hashtable renamedNewParts = new Hashtable();
			ArrayList asCreateOps = new ArrayList();
			string level = String.Empty;
			// The SUB prefix is taken from the first entry of currObjects; an empty currObjects
			// leaves it empty.
			if (currObjects.Count > 0 && ((OraclePartition)currObjects[0]).PartitionLevel == PartitionLevel.SubPartition)
				level = "SUB";

			foreach (OraclePartition orig in originalObjects)
			{
				bool sameName;
				OraclePartition part = FindPartition(currObjects, orig, out sameName);
				if (part == null)
				{
					string prefix = ownerClause.AddAlterTable(options);
					if (orig.PartitionLevel == PartitionLevel.SubPartition)
					{
						OraclePartition parentPartition = null;
						int indexInParent = -1;
						int positionInParent = -1;
						// Finds the parent partition holding this subpartition and its position,
						// both to name it in MODIFY PARTITION and to locate the matching table
						// subpartition for local indexes.
						foreach (OraclePartition p in orig.OwnerClause.Partitions)
						{
							positionInParent = p.SubPartitions.IndexOf(orig);
							if (positionInParent != -1)
							{
								parentPartition = p;
								indexInParent = p.OwnerClause.Partitions.IndexOf(p);
								break;
							}
						}
						if (!ownerClause.IsLocal)
							prefix += String.Format(" MODIFY PARTITION {0} ADD ", parentPartition.FullName);
						else
						{
							// A local index follows the table's layout, so the table subpartition
							// at the same parent index and position becomes the baseline for the
							// alter.
							OraclePartition toRenamePartition = ((OraclePartition)((OracleTable)((OracleIndex)ownerClause.OwnerTable).OwnerObject).PartitionClause.Partitions[indexInParent]).SubPartitions[positionInParent] as OraclePartition;
							renamedNewParts[orig] = toRenamePartition;
						}
					}
					else if (!ownerClause.IsLocal)
						prefix += " ADD ";
					else
					{
						int indexInParent = orig.OwnerClause.Partitions.IndexOf(orig);
						OraclePartition toRenamePartition = ((OracleTable)((OracleIndex)ownerClause.OwnerTable).OwnerObject).PartitionClause.Partitions[indexInParent] as OraclePartition;
						renamedNewParts[orig] = toRenamePartition;
					}
					// ADDs are held back and written after all DROP and ALTER statements.
					asCreateOps.Add(new DictionaryEntry(orig, prefix));
					continue;
				}
				// Matched by Id under another name, so the pair is recorded and reused below
				// instead of searching again.
				if (sameName == false)
					renamedParts.Add(part, orig);

			}
			foreach (OraclePartition part in currObjects)
			{
				OraclePartition p = (OraclePartition)renamedParts[part];
				if (p == null)
					p = FindPartition(originalObjects, part, out _);
				if (p == null)
				{
					if (!ownerClause.IsLocal)
					{
						// Example: dropping P3 from a global partitioning writes the clause's
						// ALTER prefix followed by " DROP PARTITION P3", then UPDATE GLOBAL
						// INDEXES when the clause asks for it, then a semicolon.
						sb.Append(System.Environment.NewLine + ownerClause.AddAlterTable(options)
							+ " DROP " + level + "PARTITION " + part.FullName);
						if (ownerClause.UpdateIndexes)
							sb.Append(System.Environment.NewLine + "UPDATE GLOBAL INDEXES");
						sb.Append(";" + System.Environment.NewLine);
					}
				}
				else
					GetObjAlterText(part, p, sb, ownerClause, level, options);
			}
			foreach (DictionaryEntry entry in asCreateOps)
			{
				OraclePartition part = (OraclePartition)entry.Key;
				// Local-index entries mapped in renamedNewParts are skipped here and handled by
				// the loop below.
				if (renamedNewParts[part] == null)
				{
					if (sb.Length > 0)
						sb.Append(System.Environment.NewLine);
					sb.Append((string)entry.Value + part.GetDdlText(options));
					// UPDATE GLOBAL INDEXES is appended only when the added partition has no
					// subpartitions.
					if (ownerClause.UpdateIndexes && part.SubPartitions.Count == 0)
						sb.Append(System.Environment.NewLine + "UPDATE GLOBAL INDEXES");
					sb.Append(";");
				}
			}
			foreach (DictionaryEntry entry in renamedNewParts)
				GetObjAlterText((OraclePartition)entry.Value, (OraclePartition)entry.Key, sb, ownerClause, level, options);
			return sb.ToString();
		}

		/// <summary>
		/// Writes the alter text of partition against originalPartition, then handles a tablespace
		/// change. An empty new tablespace is written only when the original allows a default
		/// tablespace, giving MODIFY DEFAULT ATTRIBUTES ... TABLESPACE DEFAULT; otherwise indexes
		/// get REBUILD and tables MOVE.
		/// </summary>
		private static void GetObjAlterText(OraclePartition originalPartition, OraclePartition partition, StringBuilder sb, OraclePartitionClause ownerClause, string level, IOptionGroup options)
		{
			sb.Append(partition.GetAlterText(originalPartition, options));
			if (partition.Tablespace != originalPartition.Tablespace)
			{
				string operation = ownerClause.OwnerTable is OracleIndex ? "REBUILD" : "MOVE" ;
				if (!MiscUtils.IsEmpty(partition.Tablespace) || originalPartition.CanSetDefaultTS)
				{
					if (originalPartition.HasDefaultAttributes)
						sb.AppendFormat("{0}{1} MODIFY DEFAULT ATTRIBUTES FOR PARTITION {2} TABLESPACE {3};",
							System.Environment.NewLine,
							ownerClause.AddAlterTable(options), partition.FullName, ( MiscUtils.IsEmpty(partition.Tablespace) ? Default : partition.Tablespace));
					else
						sb.AppendFormat("{0}{1} {5} {2}PARTITION {3} TABLESPACE {4};",
							System.Environment.NewLine,
							ownerClause.AddAlterTable(options), level, partition.FullName, partition.Tablespace, operation);
				}
			}
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder();
			OraclePartition orig = originalObject as OraclePartition;
			string level = m_partitionLevel == PartitionLevel.Partition ? String.Empty : "SUB";
			
			SchemaObjectNameConverter converter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			// Names are compared through the Oracle name converter, and the old name for RENAME
			// comes from m_newName, not from orig.Name.
			if (!OracleNameConverter.Instance.IsEqual(Name, orig.Name))
				sb.AppendFormat("{0}{1} RENAME {4}PARTITION {2} TO {3};{0}", System.Environment.NewLine,
					m_ownerClause.AddAlterTable(options), OracleNameConverter.Instance.Validate(m_newName, ValidateOptions.FullName | ValidateOptions.Trim), FullName, level);

			// Value lists are changed in place only for non-local list partitions: values present
			// only here are ADDed and values present only in orig are DROPped, each set in one
			// statement.
			if (!m_ownerClause.IsLocal)
			{
				// Example: orig criteria 'A','B' and current 'B','C' give ADD VALUES ('C')
				// followed by DROP VALUES ('A').
				if (PartitionType == PartitionType.List && CriteriaText != orig.CriteriaText)
				{
					StringCollection addCriteria = new StringCollection();
					foreach (string cr in m_Criteria)
						if (!orig.m_Criteria.Contains(cr))
							addCriteria.Add(cr);
					if (addCriteria.Count > 0)
						sb.AppendFormat("{0} MODIFY {1}PARTITION {2} ADD VALUES ({3});{4}",
							m_ownerClause.AddAlterTable(options), level, FullName, ProcessCriteria(addCriteria), System.Environment.NewLine);
					addCriteria.Clear();
					foreach (string cr in orig.m_Criteria)
						if (!m_Criteria.Contains(cr))
							addCriteria.Add(cr);
					if (addCriteria.Count > 0)
						sb.AppendFormat("{0} MODIFY {1}PARTITION {2} DROP VALUES ({3});{4}",
							m_ownerClause.AddAlterTable(options), level, FullName, ProcessCriteria(addCriteria), System.Environment.NewLine);
				}
			}

			// Only top-level partitions compare subpartitions; orig's set fills the first
			// argument, so its unmatched subpartitions are dropped and this partition's unmatched
			// ones added.
			if (m_partitionLevel == PartitionLevel.Partition)
				sb.Append(GetAlterText(m_ownerClause, orig.SubPartitions, SubPartitions, options));
			return sb.ToString();
		}

		public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder();
			string partitiontablespace = String.Empty;
			// A TABLESPACE clause is written only for a valid tablespace that differs from the
			// owner's and only when the options include partition tablespaces.
			if (m_ownerClause.IsValidTablespace(Tablespace) && m_ownerClause.IncludePartitionTablespace(options))
				if (Tablespace != m_ownerClause.OwnerTablespace)
					partitiontablespace = " TABLESPACE " + Tablespace;

			bool partitionTSEmpty = JallaRel.Common.Utils.IsEmpty(partitiontablespace);
			bool isLocal = m_ownerClause.IsLocal;
			// StringFmt placeholders: {0} name, {1} criteria (empty for local), {2} newline before
			// the tablespace, {3} tablespace clause, {4} SUB prefix or indented newline. Example:
			// non-local range P1 with criteria 100 and no tablespace gives a newline, two spaces,
			// then "PARTITION P1 VALUES LESS THAN (100)".
			sb.AppendFormat(StringFmt(PartitionType, isLocal), FullName, (isLocal ? String.Empty : CriteriaText),
				partitionTSEmpty ? String.Empty : System.Environment.NewLine,
				partitionTSEmpty ? String.Empty : partitiontablespace,
				PartitionLevel == PartitionLevel.SubPartition ? "SUB" : System.Environment.NewLine + "  ");
			if (PartitionLevel == PartitionLevel.Partition && m_ownerClause.SubPartitionType != PartitionType.None)
			{
				bool useGlobStoreIn = true;
				bool useStoreIn = true;
				ArrayList tsList = null;
				bool nonCreateSubParts = true;
				bool forceSubPartitions = false;
				// For hash subpartitions, nonCreateSubParts means each subpartition is listed;
				// otherwise either nothing or a SUBPARTITIONS count is written.
				if (m_ownerClause.SubPartitionType == PartitionType.Hash)
				{
					if (m_ownerClause.IncludePartitionTablespace(options))
						m_ownerClause.GetPartitionTablespaces(SubPartitions, ref useGlobStoreIn, ref useStoreIn, out tsList, Tablespace, true);
					nonCreateSubParts = SubPartitions.Count > 0;
					if (nonCreateSubParts)
					{
						// When the options do not ask for a listing, subpartitions are still
						// listed when their count differs from both the template count and the
						// hash quantity, except for a created clause with no template and quantity
						// 1.
						nonCreateSubParts = m_ownerClause.ListIndividualHashPartitions(options);
						if (!nonCreateSubParts)
						{
							if (m_ownerClause.Template.Count != SubPartitions.Count && m_ownerClause.SubPartitionHashQuantity != SubPartitions.Count)
								nonCreateSubParts = true;
							if (nonCreateSubParts && m_ownerClause.Template.Count == 0 && m_ownerClause.SubPartitionHashQuantity == 1 && !m_ownerClause.IsNotCreated)
								nonCreateSubParts = false;
						}
						if (!nonCreateSubParts)
							forceSubPartitions = m_ownerClause.Template.Count > 0 || m_ownerClause.SubPartitionHashQuantity > 1;
						if (forceSubPartitions)
							nonCreateSubParts = !useGlobStoreIn;
					}
					if (!forceSubPartitions)
						forceSubPartitions = m_ownerClause.IsLocal;
				}
				if (nonCreateSubParts)
				{
					// A list-subpartitioned partition with no subpartitions writes no
					// parenthesised block.
					if (m_ownerClause.SubPartitionType != PartitionType.List || SubPartitions.Count > 0)
						sb.Append(SubPartsText(options));
				}
				else if (!forceSubPartitions && m_ownerClause.Template.Count == 0 && (m_ownerClause.SubPartitionType == PartitionType.Hash && SubPartitions.Count > 0))
				{
					// Hash subpartitions not listed one by one are written as a count, followed by
					// a STORE IN clause when tablespaces are included and no global store-in
					// applies.
					sb.AppendFormat("{0}SUBPARTITIONS {1}", System.Environment.NewLine, SubPartitions.Count);
					if (m_ownerClause.IncludePartitionTablespace(options) && !useGlobStoreIn)
						m_ownerClause.MakeStoreIn(tsList, useStoreIn, sb);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes each subpartition inside an indented parenthesised block, with a tablespace only
		/// when it is valid and differs from this partition's own.
		/// </summary>
		private string SubPartsText(IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(System.Environment.NewLine + "  (");
			for (int i = 0; i < SubPartitions.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				OraclePartition subPart = SubPartitions[i] as OraclePartition;
				string subPartitionTablespace = String.Empty;
				bool isLocal = m_ownerClause.IsLocal;
				if (m_ownerClause.IsValidTablespace(subPart.Tablespace) && subPart.Tablespace != Tablespace && m_ownerClause.IncludePartitionTablespace(options))  
					subPartitionTablespace = " TABLESPACE " + subPart.Tablespace;
				sb.AppendFormat(StringFmt(m_ownerClause.SubPartitionType, isLocal), 
					subPart.FullName, (isLocal ? String.Empty : subPart.CriteriaText),
					subPartitionTablespace, String.Empty, System.Environment.NewLine + "    SUB");
			}
			sb.Append(System.Environment.NewLine + "  )");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the format for the given type; local partitions write criteria without a VALUES
		/// clause, and any other type yields an empty format.
		/// </summary>
		internal string StringFmt(PartitionType partitionType, bool isLocal)
		{
			switch (partitionType)
			{
				case PartitionType.Hash:
					return "{4}PARTITION {0}{1}{2}{3}";
				case PartitionType.Range:
					return "{4}PARTITION {0} " + (isLocal ? "{1}" : "VALUES LESS THAN ({1})") + "{2}{3}";
				case PartitionType.List:
					return "{4}PARTITION {0} " + (isLocal ? "{1}" : "VALUES ({1})") + "{2}{3}";
			}
			return String.Empty;
		}

		/// <summary>
		/// Splits a bound expression at commas outside parentheses, so A,B(1,2) becomes the two
		/// entries A and B(1,2); tokens are joined from their values as the lexer returns them.
		/// </summary>
		private void ProcessCriteria(string ddl)
		{
			m_Criteria.Clear();
			Lexer tokenizer = new Lexer(ddl, JallaRel.Oracle.OracleLexem.symbols, JallaRel.Oracle.OracleLexem.keywords, LexerBehavior.All);
			string strToken;
			string curTokenStr = String.Empty;
			int brackets = 0;
			for (Token token = tokenizer.GetNextToken(); token.Type != TokenType.EOF; token = tokenizer.GetNextToken())
			{
				if (token.Type != TokenType.Symbol)
					curTokenStr += token.Value.ToString();
				else
				{
					strToken = token.Value.ToString();
					switch (strToken)
					{
						case "(":
							brackets++;
							break;
						case ")":
							brackets--;
							break;
						case ",":
							if (brackets == 0)
							{
								m_Criteria.Add(curTokenStr);
								curTokenStr = String.Empty;
								// Skips the append below so the separating comma is not kept in
								// the next entry.
								continue;
							}
							break;
					}

					curTokenStr += strToken;
				}
			}
			// An empty expression adds no entry, leaving the criteria empty.
			if (curTokenStr != String.Empty)
				m_Criteria.Add(curTokenStr);
		}

		private string ProcessCriteria(StringCollection col)
		{
			string criteriaList = String.Empty;
			foreach (string crit in col)
			{
				if (criteriaList != String.Empty)
					criteriaList += ", ";
				criteriaList += crit;
			}
			return criteriaList;
		}

		private string GetPartitionsQuery(SchemaType schemaType, object[] criteria)
		{
			string sqlText;
			string tabName = AnalyzeCriteria(criteria, out sqlText, OracleNameConverter.Instance);
			string query = "";
			// An index owner selects the index queries; the custom-schema index query takes its
			// owner from the indexed table, the table query from the table itself.
			bool local = m_ownerClause.OwnerTable is OracleIndex;
			if (schemaType == SchemaType.CurrentUser)
			{
				if (local)
					query = OracleMetaDataSql.SubPartitionsIndexUser;
				else
					query = OracleMetaDataSql.SubPartitionsTableUser;
				return String.Format(query, OracleNameConverter.Instance.DoubleStringQuote(m_ownerClause.OwnerTable.Name), tabName, sqlText);
			}
			else
			{
				if (local)
				{
					query = OracleMetaDataSql.SubPartitionsIndexCustom;
					return String.Format(query, OracleNameConverter.Instance.DoubleStringQuote(m_ownerClause.OwnerTable.OwnerObject.Owner),
						OracleNameConverter.Instance.DoubleStringQuote(m_ownerClause.OwnerTable.Name), tabName, sqlText);
				}
				query = OracleMetaDataSql.SubPartitionsTableCustom;
				return String.Format(query, OracleNameConverter.Instance.DoubleStringQuote(m_ownerClause.OwnerTable.Owner),
					OracleNameConverter.Instance.DoubleStringQuote(m_ownerClause.OwnerTable.Name), tabName, sqlText);

			}
		}

		/// <summary>
		/// Creator passed to the SubPartitions collection: it queries the catalog for this
		/// partition's subpartitions and hands the reader to the base loading routine under the
		/// Partition group.
		/// </summary>
		private void SubPartitionsCreator(IList list, IDbCommandWrapper commandWraper, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = GetSchemaInfo(GetPartitionsQuery(schemaType, new object[]{this}), commandWraper, asyncOperation);
			base.InternalCreateSchemaObjects("Partition", reader, list, asyncOperation, false);
		}

		/// <summary>
		/// Expects the reader already on a row; it adds subpartitions while partition_name equals
		/// this partition's name and stops at the first different row, so rows must be grouped by
		/// partition. A cancellation request aborts with OperationAbortedException.
		/// </summary>
		private void InitializeSubpartitions(IDataReader reader, IList targetObjectList, IAsyncOperation asyncOperation)
		{
			int nameInd = reader.GetOrdinal("partition_name");
			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				if (reader.GetString(nameInd) != Name)
					break;
				targetObjectList.Add(new OraclePartition(m_ownerClause, reader, PartitionLevel.SubPartition));
			}
			while (reader.Read());
		}

		public override string[] GetSchemaInfoGroups()
		{
			return lg;
		}

		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			if (groupName == "Partition")
				return GetPartitionsQuery(schemaType, criteria);
			return null;
		}

		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if (groupName == "Partition")
			{
				// On refresh the existing subpartitions are cleared and replaced by the newly read
				// list.
				if (refreshObjectCollection)
					SubPartitions.Clear(true);
				InitializeSubpartitions(reader, list, asyncOperation);
				if (refreshObjectCollection)
					SubPartitions.AddRange(list);
			}
			else
				throw new NotImplementedException();
		}
	}
}
