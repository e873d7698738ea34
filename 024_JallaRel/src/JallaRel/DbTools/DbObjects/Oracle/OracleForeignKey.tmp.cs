/*
 * Represents an Oracle foreign key constraint with deferrable, deferred, enabled, validated, rely
 * and bad state on top of the base key. LoadFromReader fills that state from a dictionary row, and
 * GetDdl renders it. LoadColumnReferences pairs each local column with its referenced column,
 * filling the column list and remoteColumnNames in step for GetDdl to read. The explicit
 * IOracleConstraint members forward to the public properties. A context menu item issues ENABLE or
 * DISABLE and flips Enabled only on success.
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
	internal class OracleForeignKey: DbForeignKey, IOracleConstraint
	{
		private bool bad;
		private string deferrable;
		private string deferred;
		private string generated;
		private DateTime modified;
		private bool rely;
		private bool enabled;
		private bool validated;

		/// <summary>
		/// These defaults are the values GetDdl leaves out, so a new key emits no state clauses
		/// until one changes.
		/// </summary>
		public OracleForeignKey(string name, OracleTable table) : base(name, table)
		{
			Deferrable = "NOT DEFERRABLE";
			Deferred = "IMMEDIATE";
			Enabled = true;
			Validated = true;
		}
		
		/// <summary>
		/// Values the row does not supply, as on servers below 80000, keep the defaults set by the
		/// chained constructor.
		/// </summary>
		public OracleForeignKey(IDataReader reader, OracleTable table) : this("", table)
		{
			LoadFromReader(reader);
		}
		
		[ReadOnly(true)]
		public bool Bad
		{
			get{return this.bad;}
			set{this.bad = value;}
		}
		
		bool IOracleConstraint.IsBad()
		{
			return Bad;
		}
		
		[ReadOnly(true)]
		public string Deferrable
		{
			get{return this.deferrable;}
			set{this.deferrable = value;}
		}
		
		[ReadOnly(true)]
		public string Deferred
		{
			get{return this.deferred;}
			set{this.deferred = value;}
		}
		
		string IOracleConstraint.GetDeferred()
		{
			return this.Deferred;
		}
		
		[ReadOnly(true)]
		public string Generated
		{
			get{return this.generated;}
			set{this.generated = value;}
		}
		
		[ReadOnly(true)]
		public DateTime Modified
		{
			get{return this.modified;}
			set{this.modified = value;}
		}
		
		DateTime IOracleConstraint.GetModified()
		{
			return this.Modified;
		}
		
		[ReadOnly(true)]
		public bool Rely
		{
			get{return this.rely;}
			set{this.rely = value;}
		}
		
		bool IOracleConstraint.IsRely()
		{
			return this.Rely;
		}
		
		void IOracleConstraint.SetRely(bool value)
		{
			this.Rely = value;
		}
		
		[ReadOnly(true)]
		public bool Enabled
		{
			get{return this.enabled;}
			set{this.enabled = value;}
		}
		
		bool IOracleConstraint.IsEnabled()
		{
			return this.Enabled;
		}
		
		void IOracleConstraint.SetEnabled(bool value)
		{
			this.Enabled = value;
		}
		
		[Browsable(false)]
		public string Type
		{
			get{return "ForeignKey";}
		}
		
		[ReadOnly(true)]
		public bool Validated
		{
			get{return this.validated;}
			set{this.validated = value;}
		}
		
		bool IOracleConstraint.IsValidated()
		{
			return this.Validated;
		}
		
		void IOracleConstraint.SetValidated(bool value)
		{
			this.Validated = value;
		}
				
		public override bool CanIndexColumn(DbColumn column)
		{
			return OracleIndex.IsIndexableColumn(column);
		}
			
		public override object Clone()
		{
			OracleForeignKey fk = new OracleForeignKey(Name, (OracleTable)tableDef);
			CopyTo2(fk);
			return fk;
		}
		
		/// <summary>
		/// Copies the base index data, then every Oracle state field, onto the target, which must
		/// be an OracleForeignKey.
		/// </summary>
		public override void CopyIndexTo2(DbObject o, DbTable tableDef)
		{
			base.CopyIndexTo2 (o, tableDef);

			OracleForeignKey original = (OracleForeignKey)o;
			original.Bad = this.bad;
			original.Deferrable = this.deferrable;
			original.Deferred = this.deferred;
			original.Generated = this.generated;
			original.Modified = this.modified;
			original.Rely = this.rely;
			original.Enabled = this.enabled;
			original.Validated = this.validated;
		}
		
		/// <summary>
		/// Only another OracleForeignKey can match. Every state flag must be equal, but Modified is
		/// ignored, so a newer change time alone does not make keys differ.
		/// </summary>
		public override bool IsEquivalent(object obj)
		{
			bool result = false;
			if(obj is OracleForeignKey)
			{
				OracleForeignKey pk = (OracleForeignKey)obj;
				result = base.IsEquivalent (obj) && 
					pk.Bad == Bad &&
					pk.Deferrable == Deferrable &&
					pk.Deferred == Deferred &&
					pk.Generated == Generated &&
					pk.Rely == Rely &&
					pk.Enabled == Enabled &&
					pk.Validated == Validated;
			}
			return result;
		}
		
		/// <summary>
		/// Uses the base hash only, so keys that differ only in Oracle state flags hash alike.
		/// </summary>
		public override int ComputeHash()
		{
			return base.ComputeHash ();
		}		
		
		/// <summary>
		/// Assigns fields directly; the extended columns are read only when the server reports
		/// version 80000 or more.
		/// </summary>
		protected override void LoadFromReader(IDataReader reader)
		{
			this.Name = reader.GetString(reader.GetOrdinal("constraint_name"));
			this.Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
			if(((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
			{
				this.deferrable = reader.GetString(reader.GetOrdinal("deferrable"));
				this.deferred = reader.GetString(reader.GetOrdinal("deferred"));
				this.validated = reader.GetString(reader.GetOrdinal("validated")) == "VALIDATED";
				this.generated = reader.GetString(reader.GetOrdinal("generated"));
				// A null bad column counts as not bad instead of reaching GetString.
				this.bad = !reader.IsDBNull(reader.GetOrdinal("bad")) && reader.GetString(reader.GetOrdinal("bad")) == "BAD";
				this.rely = reader.GetString(reader.GetOrdinal("rely")) == "RELY";
				this.modified = (DateTime)reader.GetValue(reader.GetOrdinal("last_change"));
			}
			this.deleteRule = reader.GetString(reader.GetOrdinal("delete_rule"));
			this.referencedTableName = reader.GetString(reader.GetOrdinal("r_table"));
			this.referencedTableOwner = reader.GetString(reader.GetOrdinal("r_owner"));
			this.referencedConstraintName = reader.GetString(reader.GetOrdinal("r_constraint_name"));			
		}
		
		/// <summary>
		/// The owning OracleTable compares this key with fromThis, which must implement
		/// IOracleConstraint.
		/// </summary>
		public override string GetScript(DbObject fromThis)
		{
			return ((OracleTable)tableDef).GenerateConstraintChange(this, (IOracleConstraint)fromThis, 0);
		}
		
		/// <summary>
		/// Gives CONSTRAINT name FOREIGN KEY (A, B), then on a new line REFERENCES owner.table(X,
		/// Y). Local names go through the quoter, but referenced names are appended as stored. Each
		/// state clause that differs from the constructor defaults goes on its own line.
		/// </summary>
		public override string GetDdl()
		{
			StringBuilder sb = new StringBuilder();
			IdentifierQuoter quoter = IdentifierQuoter.GetInstance();
			sb.AppendFormat("CONSTRAINT {0} FOREIGN KEY (", quoter.Quote(Name));
			for(int i=0; i<Columns.Count; i++)
			{
				if(i>0)
					sb.Append(", ");
				sb.Append(quoter.Quote(Columns.GetAt(i).Name));
			}
			sb.Append(")");
			sb.AppendFormat("{0}    REFERENCES {1}.{2}(", 
				Environment.NewLine, ReferenceOwner, ReferencedTable);
			for(int i=0; i<this.remoteColumnNames.Count; i++)
			{
				if(i>0)
					sb.Append(", ");
				sb.Append(RefColumns[i]);
			}
			sb.Append(")");
			
			// NO ACTION is left out of the clause.
			if(DeleteRule != "NO ACTION")
				sb.Append(" ON DELETE " + DeleteRule);

			if(Deferrable == "DEFERRABLE")
				sb.AppendFormat("{0} {1}", Environment.NewLine, Deferrable);
			if(Deferred == "DEFERRED")
				sb.AppendFormat("{0} INITIALLY {1}", Environment.NewLine, Deferred);
			if(!Enabled)
				sb.AppendFormat("{0} {1}", Environment.NewLine, "DISABLE");
			if(!Validated)
				sb.AppendFormat("{0} {1}", Environment.NewLine, "NOVALIDATE");
			if(Rely)
				sb.AppendFormat("{0} {1}", Environment.NewLine, "RELY");
			return sb.ToString();
		}
		
		/// <summary>
		/// Doubles single quotes so a name fits in a SQL string literal: A'B becomes A''B, and null
		/// becomes empty.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}
		
		/// <summary>
		/// The outer joins match the referenced constraint's columns by position, so local column 1
		/// pairs with referenced column 1. CurrentUser uses the user_ views with no owner filter,
		/// while CustomUser and AllObjects run the same owner-filtered all_ query. Other schema
		/// types run nothing and add nothing.
		/// </summary>
		protected override void LoadColumnReferences(IList list)
		{
			IDataReader refColumnReader = null;
			OracleTable table = (OracleTable)tableDef;
			try
			{
				switch(((OracleDataConnectionSupport)ConnectionSupport).SchemaType)
				{
					case SchemaType.CustomUser:
						refColumnReader = ConnectionSupport.ExecuteReader(
							string.Format(
								"SELECT col.column_name, r_col.column_name FROM (SELECT c.r_owner, cc.column_name, c.r_constraint_name, cc.position " +
								"      FROM sys.all_cons_columns cc, sys.all_constraints c " +
								"      WHERE c.owner = cc.owner AND c.table_name = cc.table_name AND c.constraint_name = cc.constraint_name AND " + 
								"            c.owner = '{0}' and c.table_name = '{1}' AND c.constraint_name = '{2}') col,  " +
								"     sys.all_cons_columns r_col WHERE col.r_owner = r_col.owner (+) AND col.r_constraint_name = r_col.constraint_name (+) and col.position = r_col.position (+)",
									EscapeLiteral(table.Owner), EscapeLiteral(tableDef.Name), EscapeLiteral(Name)));
						break;
					case SchemaType.CurrentUser:
						refColumnReader = ConnectionSupport.ExecuteReader(
							string.Format(
								"SELECT col.column_name, r_col.column_name FROM (SELECT c.r_owner, cc.column_name, c.r_constraint_name, cc.position " +
								"      FROM sys.user_cons_columns cc, sys.user_constraints c " +
								"      WHERE c.table_name = cc.table_name AND c.constraint_name = cc.constraint_name AND " +
								"            c.table_name = '{0}' AND c.constraint_name = '{1}') col,  " +
								"     sys.all_cons_columns r_col WHERE col.r_owner = r_col.owner (+) AND col.r_constraint_name = r_col.constraint_name (+) and col.position = r_col.position (+)",
									EscapeLiteral(tableDef.Name), EscapeLiteral(Name)));
						break;
					case SchemaType.AllObjects:
						refColumnReader = ConnectionSupport.ExecuteReader(
							string.Format(
								"SELECT col.column_name, r_col.column_name FROM (SELECT c.r_owner, cc.column_name, c.r_constraint_name, cc.position " +
								"      FROM sys.all_cons_columns cc, sys.all_constraints c " +
								"      WHERE c.owner = cc.owner AND c.table_name = cc.table_name AND c.constraint_name = cc.constraint_name AND " + 
								"            c.owner = '{0}' and c.table_name = '{1}' AND c.constraint_name = '{2}') col,  " +
								"     sys.all_cons_columns r_col WHERE col.r_owner = r_col.owner (+) AND col.r_constraint_name = r_col.constraint_name (+) and col.position = r_col.position (+)",
									EscapeLiteral(table.Owner), EscapeLiteral(tableDef.Name), EscapeLiteral(Name)));
						break;
				}
				if(refColumnReader != null)
				{
					while(refColumnReader.Read())
					{
						// Rows whose local column is not on the table are skipped together with
						// their referenced name, so both lists keep the same length.
						DbColumn col = FindColumnByName(refColumnReader.GetString(0));
						if(col != null)
						{
							DbColumnReference columnRef = new DbColumnReference(col);
							list.Add(columnRef);
							this.remoteColumnNames.Add(refColumnReader.GetString(1));
						}
					}
				}
			}
			finally
			{
				// The reader is closed even when the query or a read throws.
				if(refColumnReader != null)
					refColumnReader.Close();
			}
		}
		
		public override ConstraintInserter GetDependencyChecker()
		{
			return new ForeignKeyEditor();
		}
		
		/// <summary>
		/// The statement is chosen from the current state, and Enabled flips with listeners
		/// notified only after it succeeds. Errors go to the explorer window instead of being
		/// thrown, and the wait indicator always stops.
		/// </summary>
		private void ToggleEnabled(object sender, EventArgs e)
		{
			string sql;
			string quotedName = IdentifierQuoter.GetInstance().Quote(Name);
			if(Enabled)
				sql = string.Format("ALTER TABLE {0} {1} CONSTRAINT {2}", Owner, "DISABLE", quotedName);
			else
				sql = string.Format("ALTER TABLE {0} {1} CONSTRAINT {2}", Owner, "ENABLE", quotedName);
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					ConnectionSupport.ExecuteNonQuery(sql);
					this.Enabled = !this.Enabled;
					ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
					ServiceManager.Output.OutputString(string.Format(UiStrings.ConstraintModified(), FullName));
				}
				catch(Exception ex)
				{
					ServiceManager.Messages.ShowError(DbObject.DbExplorerWindow, ex);
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Adds one item to the base menu; its label follows the current state, and either label
		/// runs ToggleEnabled.
		/// </summary>
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] results = base.GetContextMenuItems();
			ContextMenuItem[] newResults = new ContextMenuItem[results.Length + 1];
			results.CopyTo(newResults, 0);
			// The toggle item goes into the extra slot added at the end.
			if(Enabled)
				newResults[results.Length] = new ContextMenuItem(UiStrings.Disable(), new EventHandler(ToggleEnabled));
			else
				newResults[results.Length] = new ContextMenuItem(UiStrings.Enable(), new EventHandler(ToggleEnabled));
			return newResults;
		}
		
		/// <summary>
		/// A double-click only refreshes the constraint.
		/// </summary>
		public override void OnDoubleClick()
		{
			OnRefreshClicked(this, new EventArgs());
		}		
	}	
}
