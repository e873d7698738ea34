/*
 * Models an Oracle foreign key constraint that belongs to an OracleTable, with its deferral,
 * validation, reliance and status attributes. GetSqlTextByName builds a query over
 * sys.all_constraints whose columns match the ones InitializeFromReader reads. GetColumnsSql
 * builds a column query, and InternalCreateColumns turns its rows into local columns paired with
 * referenced column names. GetDdlText turns the collected state into a CONSTRAINT clause, while
 * GetAlterText hands the comparison to the owning table. Clone and CopyTo carry the
 * Oracle-specific attributes on top of what the base class copies.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    public class OracleForeignKey : DbForeignKey, IOracleConstraint
    {
        private bool enabled;
        private string deferrable;
        private string deferred;
        private bool validated;
        private string generated;
        private bool bad;
        private bool rely;
        private DateTime lastChange;

        /// <summary>
        /// These defaults make GetDdlText emit no DEFERRABLE, INITIALLY, DISABLE or NOVALIDATE
        /// clause for a freshly built key.
        /// </summary>
        public OracleForeignKey(string name, OracleTable table)
            : base(name, table)
        {
            this.Deferrable = "NOT DEFERRABLE";
            this.Deferred = "IMMEDIATE";
            this.Enabled = true;
            this.Validated = true;
        }

        /// <summary>
        /// The name starts empty and is then overwritten from the reader's constraint_name column,
        /// so the reader must already be positioned on a row.
        /// </summary>
        public OracleForeignKey(IDataReader reader, OracleTable table) : this("", table)
        {
            InitializeFromReader(reader);
        }

        [ReadOnly(true)]
        public bool Bad
        {
            get { return bad; }
            set { bad = value; }
        }

        [ReadOnly(true)]
        public string Deferrable
        {
            get { return deferrable; }
            set { deferrable = value; }
        }

        [ReadOnly(true)]
        public string Deferred
        {
            get { return deferred; }
            set { deferred = value; }
        }

        [ReadOnly(true)]
        public string Generated
        {
            get { return generated; }
            set { generated = value; }
        }

        [ReadOnly(true)]
        public DateTime Modified
        {
            get { return lastChange; }
            set { lastChange = value; }
        }

        [ReadOnly(true)]
        public bool Rely
        {
            get { return rely; }
            set { rely = value; }
        }

        [ReadOnly(true)]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// A fixed kind label, hidden from property grids by Browsable(false).
        /// </summary>
        [Browsable(false)]
        public string Type
        {
            get { return "ForeignKey"; }
        }

        [ReadOnly(true)]
        public bool Validated
        {
            get { return validated; }
            set { validated = value; }
        }

        public override bool CanContainColumn(DbColumn column)
        {
            return OracleIndex.CanContainTableColumn(column);
        }

        /// <summary>
        /// The clone is bound to the same owner table reference, and its attributes are then filled
        /// in through CopyTo.
        /// </summary>
        public override object Clone()
        {
            OracleForeignKey fk = new OracleForeignKey(Name, (OracleTable) OwnerObject);
            CopyTo(fk);
            return fk;
        }

        /// <summary>
        /// The base copies the shared foreign key members first. The cast throws
        /// InvalidCastException if the target is not an OracleForeignKey.
        /// </summary>
        public override void CopyTo(DbObject o, DbTable destTable)
        {
            base.CopyTo(o, destTable);
            var fk = (OracleForeignKey) o;
            fk.Bad = this.bad;
            fk.Deferrable = this.deferrable;
            fk.Deferred = this.deferred;
            fk.Generated = this.generated;
            fk.Modified = this.lastChange;
            fk.Rely = this.rely;
            fk.Enabled = this.enabled;
            fk.Validated = this.validated;
        }

        /// <summary>
        /// Keys that are equal by the base rules must also share the last-change time. GetHashCode
        /// can stay with the base hash, because every pair equal here is also equal by the base
        /// rules.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (base.Equals(obj)
                    && ((OracleForeignKey) obj).Modified == this.lastChange);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The deferrable, deferred, validated, generated, bad, rely and last_change columns are
        /// read only when ServerVersionNumber is at least 80000. Otherwise those members keep the
        /// constructor defaults or earlier values.
        /// </summary>
        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader(reader);
            this.Name = reader.GetString(reader.GetOrdinal("constraint_name"));
            this.Enabled = (reader.GetString(reader.GetOrdinal("status")) == "ENABLED");
            if (ConnectionSupport.ServerVersionNumber >= 80000)
            {
                this.deferrable = reader.GetString(reader.GetOrdinal("deferrable"));
                this.deferred = reader.GetString(reader.GetOrdinal("deferred"));
                this.validated = (reader.GetString(reader.GetOrdinal("validated")) == "VALIDATED");
                this.generated = reader.GetString(reader.GetOrdinal("generated"));
                // A NULL in the bad column counts as false rather than failing in GetString.
                this.bad = (!reader.IsDBNull(reader.GetOrdinal("bad")) && reader.GetString(reader.GetOrdinal("bad")) == "BAD");
                this.rely = (reader.GetString(reader.GetOrdinal("rely")) == "RELY");
                this.lastChange = (DateTime) reader.GetValue(reader.GetOrdinal("last_change"));
            }
            this.deleteRule = reader.GetString(reader.GetOrdinal("delete_rule"));
            // r_table comes from the outer join in GetSqlTextByName and is NULL when no matching
            // referenced constraint row exists; ReferencedTable then becomes null.
            this.referencedTable = reader.IsDBNull(reader.GetOrdinal("r_table")) ? null : reader.GetString(reader.GetOrdinal("r_table"));
            this.referenceOwner = reader.GetString(reader.GetOrdinal("r_owner"));
            this.referencedConstraint = reader.GetString(reader.GetOrdinal("r_constraint_name"));
        }

        /// <summary>
        /// The cast requires originalObject to implement IOracleConstraint.
        /// </summary>
        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            return ((OracleTable) OwnerObject).GetConstraintAlterText(this, (IOracleConstraint) originalObject,
                                                                      options);
        }

        /// <summary>
        /// Example: key FK_A on column X, referencing table T column Y in schema S, delete rule
        /// CASCADE, options null, gives "CONSTRAINT FK_A FOREIGN KEY (X)", a newline, then "
        /// REFERENCES S.T(Y) ON DELETE CASCADE". Each name passes through Validate with
        /// OnlyIfNeeded.
        /// </summary>
        public override string GetDdlText(IOptionGroup options)
        {
            var sb = new StringBuilder();
            OracleNameConverter converter = OracleNameConverter.Instance;
            sb.AppendFormat("CONSTRAINT {0} FOREIGN KEY (", converter.Validate(Name, ValidateOptions.OnlyIfNeeded));
            for (int i = 0; i < Columns.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append(converter.Validate(Columns[i].Name, ValidateOptions.OnlyIfNeeded));
            }
            sb.Append(")");
            string tableName = converter.Validate(ReferencedTable, ValidateOptions.OnlyIfNeeded);
            // The schema prefix is added when the referenced owner differs from the table's owner,
            // when options is null, or when UseSchemaNamePrefix is true.
            if (ReferenceOwner != OwnerObject.Owner || (options == null || (bool) options.GetValue("UseSchemaNamePrefix")))
                tableName = converter.Validate(ReferenceOwner, ValidateOptions.OnlyIfNeeded)
                            + "."
                            + tableName;
            sb.AppendFormat("{0}    REFERENCES {1}(", Environment.NewLine, tableName);
            for (int i = 0; i < refColumns.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                sb.Append(converter.Validate((string) RefColumns[i], ValidateOptions.OnlyIfNeeded));
            }
            sb.Append(")");
            // NO ACTION is left out of the text, so only other delete rules add an ON DELETE
            // clause.
            if (DeleteRule != "NO ACTION") sb.Append(" ON DELETE " + DeleteRule);
            if (Deferrable == "DEFERRABLE")
                sb.AppendFormat(" {0}", Deferrable);
            if (Deferred == "DEFERRED")
                sb.AppendFormat(" INITIALLY {0}", Deferred);
            if (Rely)
                sb.AppendFormat(" {0}", "RELY");
            // DISABLE is written when the DisableConstraints option is set even if the key itself
            // is enabled; with null options only the Enabled flag decides.
            bool disableConstraints = options != null
                                      && (bool) options.GetValue("DisableConstraints");
            if (disableConstraints || !Enabled)
                sb.AppendFormat(" {0}", "DISABLE");
            if (!Validated)
                sb.AppendFormat(" {0}", "NOVALIDATE");
            return sb.ToString();
        }

        /// <summary>
        /// Owner, table and constraint names are escaped with DoubleStringQuote before being placed
        /// in the SQL text. CustomUser fills a template with the table and constraint names only,
        /// and every other schema type fills a template that also takes the owner.
        /// </summary>
        protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
        {
            if (schemaType == SchemaType.CustomUser)
            {
                return string.Format(OracleMetaDataSql.GetRefConstraintColumnsCurrentUser,
                                     OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
                                     OracleNameConverter.Instance.DoubleStringQuote(this.Name));
            }
            return string.Format(OracleMetaDataSql.GetRefConstraintColumnsCustomUser,
                                 OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
                                 OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
                                 OracleNameConverter.Instance.DoubleStringQuote(this.Name));
        }

        /// <summary>
        /// The loop is do-while, so the reader must already sit on the first row. Column 0 is the
        /// local column name and column 1 the referenced column name. Cancellation is checked
        /// before each row.
        /// </summary>
        protected override void InternalCreateColumns(IDataReader reader, System.Collections.IList list,
                                                      IAsyncOperation asyncOperation)
        {
            do
            {
                if (asyncOperation != null
                    && asyncOperation.CancelRequested)
                    throw new OperationAbortedException();
                DbColumn column;
                string columnName = reader.GetString(0);
                column = GetColumnByName(columnName);
                // A name that is not among the table's known columns gets a virtual OracleColumn,
                // so the key keeps all its columns.
                if (column == null && columnName != null)
                {
                    column = new OracleColumn(columnName, OwnerObject);
                    column.IsVirtual = true;
                }
                if (column != null)
                {
                    // Entries are added to list and refColumns together, so index i of each refers
                    // to the same column pair, as GetDdlText expects.
                    list.Add(column);
                    refColumns.Add(reader.GetString(1));
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Placeholders are {0} owner, {1} table and {2} constraint name. The (+) outer join still
        /// returns the constraint row when no referenced constraint is found, leaving r_table NULL.
        /// </summary>
        protected override string GetSqlTextByName()
        {
            return string.Format(@"SELECT a.*, b.table_name as r_table 
FROM sys.all_constraints a, 
     (SELECT owner, constraint_name, table_name FROM sys.all_constraints) b 
WHERE a.table_name = '{1}' AND a.owner = '{0}' AND a.constraint_name = '{2}' AND 
a.r_owner = b.owner (+) AND a.r_constraint_name = b.constraint_name (+)",
                                 OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Owner),
                                 OracleNameConverter.Instance.DoubleStringQuote(OwnerObject.Name),
                                 OracleNameConverter.Instance.DoubleStringQuote(Name));
        }
    }
}
