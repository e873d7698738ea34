/*
 * Represents an Oracle check constraint read from catalog rows, holding its Oracle state (enabled,
 * deferrable, deferred, validated, rely, bad, generated, last change) behind read-only properties
 * that the explicit IOracleConstraint accessors wrap. LoadFromReader fills that state from a
 * reader row, GetDdl turns it into a constraint clause, and GetScript hands change scripts to the
 * owning OracleTable. The context menu adds an enable/disable item whose handler runs ALTER TABLE
 * and flips Enabled once the statement succeeds.
 */
using System;
using System.Data;
using System.Text;
using System.ComponentModel;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
    /// <summary>
    /// Class OracleCheckConstraint, provide information about a check constraint
    /// </summary>
	internal class OracleCheckConstraint : DbCheckConstraint, IOracleConstraint
	{
		private bool m_Enabled;
		/// <summary>
		/// Deferrable and Deferred hold the keyword text itself, which GetDdl compares literally
		/// against "DEFERRABLE" and "DEFERRED".
		/// </summary>
		private string m_Deferrable;
		private string m_Deferred;
		private bool m_Validated;
		private string m_Generated;
		private bool m_Bad;
		private bool m_Rely;
		private DateTime m_Modified;

		/// <summary>
		/// These defaults make GetDdl emit only the CONSTRAINT ... CHECK clause for a new
		/// constraint; Bad and Rely stay false and Generated stays null until a reader row sets
		/// them.
		/// </summary>
		public OracleCheckConstraint(string name, OracleTable table) : base(name, table)
		{
            Deferrable = "NOT DEFERRABLE";
			Deferred = "IMMEDIATE";
			Enabled = true;
			Validated = true;
		}

		/// <summary>
		/// Starts from an empty name and the defaults, then lets the reader row overwrite the name
		/// and state.
		/// </summary>
		public OracleCheckConstraint(IDataReader reader, OracleTable table) : this("", table)
		{
			LoadFromReader(reader);
		}


		[ReadOnly(true)]
		public bool Bad
		{
			get
			{
				return this.m_Bad;
			}
			set
			{
				this.m_Bad = value;
			}
		}

		bool IOracleConstraint.GetBad()
		{
			return Bad;
		}
        
        [ReadOnly(true)]
        public string Deferrable
		{
			get
			{
				return this.m_Deferrable;
			}
			set
			{
				this.m_Deferrable = value;
			}
		}

		string IOracleConstraint.GetDeferrable()
		{
			return Deferrable;
		}

        void IOracleConstraint.SetDeferrable(string deferrable)
		{
			Deferrable = deferrable;
		}

		[ReadOnly(true)]
		public string Deferred
		{
			get
			{
				return this.m_Deferred;
			}
			set
			{
				this.m_Deferred = value;
			}
		}

		string IOracleConstraint.GetDeferred()
		{
			return Deferred;
		}

		void IOracleConstraint.SetDeferred(string deferred)
		{
			Deferred = deferred;
		}

		[ReadOnly(true)]
		public string Generated
		{
			get
			{
				return this.m_Generated;
			}
			set
			{
				this.m_Generated = value;
			}
		}

		string IOracleConstraint.GetGenerated()
		{
			return Generated;
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get
			{
				return this.m_Modified;
			}
			set
			{
				this.m_Modified = value;
			}
		}

		DateTime IOracleConstraint.GetModified()
		{
			return Modified;
		}

		[ReadOnly(true)]
		public bool Rely
		{
			get
			{
				return this.m_Rely;
			}
			set
			{
				this.m_Rely = value;
			}
		}

		bool IOracleConstraint.GetRely()
		{
			return Rely;
		}

		void IOracleConstraint.SetRely(bool rely)
		{
			Rely = rely;
		}
        
        [ReadOnly(true)]
		public bool Enabled
		{
			get
			{
				return this.m_Enabled;
			}
			set
			{
				this.m_Enabled = value;
			}
		}

		bool IOracleConstraint.GetEnabled()
		{
			return Enabled;
		}

		void IOracleConstraint.SetEnabled(bool enabled)
		{
			Enabled = enabled;
		}

        [Browsable(false)]
		public string Type
		{
			get
			{
				return "CheckConstraint";
			}
		}

		string IOracleConstraint.GetType()
		{
			return Type;
		}

		[ReadOnly(true)]
		public bool Validated
		{
			get
			{
				return this.m_Validated;
			}
			set
			{
				this.m_Validated = value;
			}
		}

		bool IOracleConstraint.GetValidated()
		{
			return Validated;
		}

		void IOracleConstraint.SetValidated(bool value)
		{
			Validated = value;
		}

		public override string SearchCondition
		{
			get
			{
				return base.SearchCondition;
			}
			set
			{
				// The text is passed through DbScriptHelper.UnformatSql before the base class
				// stores it, so GetDdl, GetNotNullField and every reader load see the unformatted
				// form.
				base.SearchCondition = DbScriptHelper.UnformatSql(value);
			}
		}

		public override object Clone()
		{
			OracleCheckConstraint aDbCheckConstraint = new OracleCheckConstraint(base.Name, (OracleTable)m_Table);
			CopyTo2(aDbCheckConstraint);
			return aDbCheckConstraint;
		}

		public override void CopyToTable(DbObject anObject, DbTable table)
		{
			base.CopyToTable(anObject, m_Table);
			// After the base copy, each Oracle-specific field is copied onto the target, Modified
			// included.
			OracleCheckConstraint aOracleCheckConstraint = (OracleCheckConstraint)anObject;
			aOracleCheckConstraint.Bad = this.m_Bad;
			aOracleCheckConstraint.Deferrable = this.m_Deferrable;
			aOracleCheckConstraint.Deferred = this.m_Deferred;
			aOracleCheckConstraint.Generated = this.m_Generated;
			aOracleCheckConstraint.Modified = this.m_Modified;
			aOracleCheckConstraint.Rely = this.m_Rely;
			aOracleCheckConstraint.Enabled = this.m_Enabled;
			aOracleCheckConstraint.Validated = this.m_Validated;
		}

		public override bool Equals(object value)
		{
			bool result = false;
			if (!(value is OracleCheckConstraint))
			{
				return result;
			}
			OracleCheckConstraint oracleCheckConstraint = (OracleCheckConstraint)value;
			// Modified is not compared, so two constraints that differ only in last change time
			// are equal here.
			result = (base.Equals(value) && oracleCheckConstraint.Bad == this.Bad && oracleCheckConstraint.Deferrable == this.Deferrable && oracleCheckConstraint.Deferred == this.Deferred && oracleCheckConstraint.Generated == this.Generated && oracleCheckConstraint.Rely == this.Rely && oracleCheckConstraint.Enabled == this.Enabled && oracleCheckConstraint.Validated == this.Validated);
			return result;
		}

		public override int ComputeHash()
		{
			return base.ComputeHash();
		}

        protected override void LoadFromReader(IDataReader reader)
		{
			Name = reader.GetString(reader.GetOrdinal("constraint_name"));
            Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
            // Older servers skip this block, so Deferrable, Deferred and Validated keep the
            // constructor defaults and Bad and Rely stay false.
            if (((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
			{
                m_Deferrable = reader.GetString(reader.GetOrdinal("deferrable"));
                m_Deferred = reader.GetString(reader.GetOrdinal("deferred"));
                m_Validated = reader.GetString(reader.GetOrdinal("validated")) == "VALIDATED";
                m_Generated = reader.GetString(reader.GetOrdinal("generated"));
                // A null "bad" column counts as not bad; IsDBNull is checked before GetString is
                // called on it.
                m_Bad = !reader.IsDBNull(reader.GetOrdinal("bad")) && reader.GetString(reader.GetOrdinal("bad")) == "BAD";
                m_Rely = reader.GetString(reader.GetOrdinal("rely")) == "RELY";
                m_Modified = (DateTime)reader.GetValue(reader.GetOrdinal("last_change"));
			}			
            // Assigned through the overriding property so the stored condition is unformatted.
            SearchCondition = reader.GetString(reader.GetOrdinal("search_condition"));
		}

		public override string GetScript(DbObject dbObject)
		{
			return ((OracleTable)m_Table).GenerateConstraintChange(this, (IOracleConstraint)dbObject, 0);
		}

		public override string GetDdl()
		{
            StringBuilder sb = new StringBuilder();
			// Example: name CHK_A, condition "a > 0", Deferrable "DEFERRABLE", Enabled false gives
			// the quoted name, a new line with "    CHECK ( a > 0 )", then " DEFERRABLE" and "
			// DISABLE", each on its own line.
			sb.AppendFormat("CONSTRAINT {0}{1}    CHECK ( {2} )", IdentifierQuoter.Instance.SQLName(Name), Environment.NewLine, SearchCondition);

			// Each option is appended on its own line only when it differs from the constructor
			// default.
			if (this.Deferrable == "DEFERRABLE")
			{
                sb.AppendFormat("{0} {1}", Environment.NewLine, Deferrable);
			}
			if (this.Deferred == "DEFERRED")
			{
                sb.AppendFormat("{0} INITIALLY {1}", Environment.NewLine, Deferred);
			}
			if (!this.Enabled)
			{
                sb.AppendFormat("{0} {1}", Environment.NewLine, "DISABLE");
			}
			if (!this.Validated)
			{
                sb.AppendFormat("{0} {1}", Environment.NewLine, "NOVALIDATE");
			}
			if (this.Rely)
			{
                sb.AppendFormat("{0} {1}", Environment.NewLine, "RELY");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns true when the condition has the form "&lt;column&gt; is not null" and the table
		/// holds a non-nullable column whose lowercased name matches that column text.
		/// </summary>
		public bool IsNotNullColumn()
		{
			string notNullField = GetNotNullField();
			// An empty result means the condition has no " is not null" part, so no column can
			// match.
			if (notNullField != "")
			{
                foreach (DbColumn dbColumn in m_Table.Columns)
				{
					if (!dbColumn.Nullable && notNullField == dbColumn.Name.ToLower())
					{
						return true;
					}
				}
			}
			return false;
		}

		private string GetNotNullField()
		{
			if (base.SearchCondition != null && base.SearchCondition != "")
			{
                string text = base.SearchCondition.ToLower();
				int num = text.IndexOf(" is not null", 0);
				// A match at index 0 is rejected because no column name comes before the phrase.
				if (num > 0)
				{
					text = text.Substring(0, num).ToLower().Trim();
					// The column text is lowercased and trimmed, then run through UnformatName
					// before IsNotNullColumn compares it with lowercased column names.
					text = IdentifierQuoter.Instance.UnformatName(text);
					return text;
				}
			}
			return "";
		}

		public override ConstraintInserter GetDependencyChecker()
		{
			return new ConstraintValidator();
		}

		private void ActivateConstraint(object sender, EventArgs e)
		{
			string commandText;
			// The statement is built from the current state: an enabled constraint is disabled and
			// a disabled one is enabled.
			if (Enabled)
			{
                commandText = string.Format("ALTER TABLE {0} {1} CONSTRAINT {2}", m_Table.FullName, "DISABLE", this.Name);
			}
            else
            {
                commandText = string.Format("ALTER TABLE {0} {1} CONSTRAINT {2}", m_Table.FullName, "ENABLE", this.Name);
            }
			ServiceManager.Wait.Start();
			try
			{
				try
				{
                    ConnectionSupport.ExecuteNonQuery(commandText);
                    // Flipped only after ExecuteNonQuery returns, so a failed statement leaves
                    // Enabled unchanged and shows the error instead.
                    Enabled = !this.Enabled;
                    ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
                    ServiceManager.Output.OutputString(string.Format(UiStrings.InfoUpdatedConstraint, FullName));
				}
                catch (Exception ex)
                {
                    ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
                }
			}
			finally
			{
                // Stops the wait indicator on every path, including after the inner catch has
                // shown an error.
                ServiceManager.Wait.Stop();
			}
		}

		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] contextMenuItems = base.GetContextMenuItems();
			int num = contextMenuItems.Length;
			// One slot is added after the inherited items; its label shows the action for the
			// current state, and both labels call the same toggling handler.
			ContextMenuItem[] array = new ContextMenuItem[num + 1];
            contextMenuItems.CopyTo(array, 0);
			if (this.Enabled)
			{
                array[num] = new ContextMenuItem(UiStrings.ContextDisable, new EventHandler(this.ActivateConstraint));
			}
			else
			{
                array[num] = new ContextMenuItem(UiStrings.ContextEnable, new EventHandler(this.ActivateConstraint));
			}
			return array;
		}
	}
}
