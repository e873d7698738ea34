using System.Windows.Forms;
using System.ComponentModel;
using System;

namespace JallaRel.DbTools.DbObjects
{
    /// <summary>
    /// Class DbUniqueKey, provide information about a table unique key
    /// </summary>
	internal abstract class DbUniqueKey : DbIndex
	{
		private bool m_IsPrimary;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbUniqueKey"/> class.
        /// </summary>
		public DbUniqueKey(string name, bool isPrimary, DbTable table) : base(name, table)
		{
			// The false assignment is overwritten two lines later; only the isPrimary argument
			// decides the final value.
			this.m_IsPrimary = false;
			this.m_Description = ResourceStrings.UniqueKeyDescription;
			this.m_IsPrimary = isPrimary;
			this.m_Type = "UniqueKey";
			// Runs after m_IsPrimary is set, so a primary key gets its own image rather than the
			// plain index image.
			this.UpdateIndexType();
		}

        /// <summary>
        /// Gets or sets a value indicating whether unique key is a primary key.
        /// </summary>
        /// <value>
        /// <c>true</c> if the key is a primary key; otherwise, <c>false</c>.
        /// </value>
		[Browsable(false)]
		public virtual bool IsPrimary
		{
			get
			{
				return this.m_IsPrimary;
			}
			set
			{
				this.m_IsPrimary = value;
			}
		}

        /// <summary>
        /// Copies this instance to the specified database object.
        /// </summary>
        /// <param name="anObject">An database object.</param>
        /// <param name="table">The table.</param>
		public override void CopyTo(DbObject anObject, DbTable table)
		{
			base.CopyIndexTo(anObject, table);
			DbUniqueKey dbUniqueKey = (DbUniqueKey)anObject;
			dbUniqueKey.IsPrimary = this.IsPrimary;
		}

        /// <summary>
        /// Equals the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True is equals.</returns>
		public override bool IsEquivalent(object value)
		{
			bool result = false;
			if (value is DbUniqueKey)
			{
				DbUniqueKey dbUniqueKey = (DbUniqueKey)value;
				// Both the index comparison in the base and the primary flag must match; a unique
				// key and a primary key on the same columns are not equivalent.
				result = (base.IsEquivalent(value) && dbUniqueKey.IsPrimary == this.IsPrimary);
			}
			return result;
		}

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Hash Code.</returns>
		public override int ComputeHash()
		{
			// Hash ignores IsPrimary, so two keys differing only in that flag share a hash but are
			// not equivalent.
			return base.ComputeHash();
		}

        /// <summary>
        /// Updates the image index.
        /// </summary>
		protected override void UpdateIndexType()
		{
			if (this.IsPrimary)
			{
				this.m_ImageIndex = 5;
			}
			else
			{
				base.UpdateIndexType();
			}
		}

        /// <summary>
        /// Generates the drop script.
        /// </summary>
        /// <returns>The drop script string.</returns>
		protected override string GetDropIndexSql()
		{
			IdentifierQuoter2 sqlGenerator = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.Generator);
			string text;
			// A primary key is dropped by kind rather than by name, so its name is not quoted into
			// the statement.
			if (this.m_IsPrimary)
			{
				text = "PRIMARY KEY ";
			}
			else
			{
				text = "CONSTRAINT " + sqlGenerator.SQLName(base.Name);
			}
			return "ALTER TABLE " + this.m_Table.FullName + " DROP " + text;
		}

        /// <summary>
        /// Edits the unique key and updates the table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The System.EventArgs instance containing the event data.</param>
		private void EditKey(object sender, EventArgs e)
		{
			try
			{
				EnsureCreated();
				// Columns are loaded on demand so the editor sees the table's columns even if the
				// table node was never expanded.
				if (this.Table.Columns.Count == 0)
				{
					this.Table.Columns.CreateChildren();
				}
				this.Describe();
				if (ConstraintInserter.UpdateObject(this, this.Table))
				{
					ServiceManager.Output.OutputString(string.Format(ResourceStrings.InfoUpdatedTable, this.Table.FullName));
				}
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <returns>Sets of context menu items.</returns>
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] array = new ContextMenuItem[1];
            string text;
            if (m_IsPrimary) {
                text = ResourceStrings.ContextEditIndex;
            }
            else {
                text = ResourceStrings.ContextEditUniqueKey;
            }
            ContextMenuItem contextMenuItem;
			array[0] = new ContextMenuItem(text, new EventHandler(this.EditKey));
            contextMenuItem = array[0];
            // Editing needs an existing table; for a table not yet created the item stays visible
            // but disabled.
            contextMenuItem.Enabled = !this.m_Table.IsNotCreated;
			return array;
		}

        /// <summary>
        /// When overridden in a derived class, executes actions when the node is deleted from the tree.
        /// </summary>
		public override void OnDelete()
		{
			// The table's primary key reference is cleared before the drop runs, so it stays
			// cleared even if the drop fails.
			if (this.Table.PrimaryKey == this)
			{
				this.Table.PrimaryKey = null;
			}
			ServiceManager.Wait.Start();
			try
			{
				// The drop runs first; if it throws, the node stays in its collection and the
				// table's index list is untouched.
				this.Table.ConnectionSupport.ExecuteNonQuery(this.GetDropIndexSql());
				if (this.Collection != null)
				{
					this.Collection.RemoveObject(this);
				}
				this.Table.RemoveIndexNamed(this.Name);
				// Column key flags are refreshed after the index is removed, so columns no longer
				// show the dropped key.
				this.Table.UpdateColumnKeyFlags(true);
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this.Table);
				ServiceManager.Output.OutputString(string.Format(ResourceStrings.InfoUpdatedTable, this.Table.FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

        /// <summary>
        /// Called when [double click].
        /// </summary>
		public override void OnDoubleClick()
		{
			EditKey(this, EventArgs.Empty);
		}
	}
}
