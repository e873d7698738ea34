/*
 * Check constraint node bound to the table that owns it. Owner always reports the table's name, so
 * FullName is table-qualified. Copying can rebind the constraint to another table. Editing, from
 * the context menu or a double-click, runs Describe and then ConstraintInserter. Deleting drops
 * the constraint on the server before the node is removed and the table is reported as changed.
 */
#region using

using System;
using System.ComponentModel;

#endregion

#pragma warning disable 1591

namespace JallaRel.DbTools.DbObjects
{
    internal abstract class DbCheckConstraint : DbObject
    {
        private DbTable m_table;
        private string m_searchCondition;

        public DbCheckConstraint(string name, DbTable table) : base(name, table.Name, table.ConnectionSupport)
        {
            m_typeName = ResourceStrings.CheckConstraintTypeName();
            m_imageIndex = 15;
            m_table = table;
        }

        [ReadOnly(true)]
        public virtual string SearchCondition
        {
            get { return m_searchCondition; }
            set { m_searchCondition = value; }
        }

        /// <summary>
        /// The getter ignores the stored owner and follows m_table, so it stays correct after
        /// CopyToTable rebinds the table.
        /// </summary>
        public override string Owner
        {
            get { return m_table.Name; }
        }

        /// <summary>
        /// The copy stays on this constraint's own table. It does not call the base CopyTo2, so
        /// ConnectionSupport and the overlay index are not copied.
        /// </summary>
        public override void CopyTo2(DbObject target)
        {
            CopyToTable(target, m_table);
        }

        public virtual void CopyToTable(DbObject target, DbTable table)
        {
            // target must be a DbCheckConstraint, otherwise the cast throws InvalidCastException.
            DbCheckConstraint constraint = (DbCheckConstraint) target;
            constraint.Name = Name;
            constraint.Owner = table.Name;
            constraint.m_table = table;
            constraint.SearchCondition = m_searchCondition;
        }

        /// <summary>
        /// Two constraints are equal when their names and search conditions match. obj must be a
        /// non-null DbCheckConstraint for this to work.
        /// </summary>
        public override bool Equals(object obj)
        {
            DbCheckConstraint constraint = (DbCheckConstraint) obj;
            return constraint.Name == Name && constraint.SearchCondition == m_searchCondition;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        protected void OnDescribeAndReport(object sender, EventArgs e)
        {
            Describe();
            // The table-changed message is written only when ConstraintInserter.Execute reports
            // success.
            if (ConstraintInserter.Execute(this, m_table))
            {
                ServiceManager.Output.OutputString(string.Format(ResourceStrings.TableChangedFormat(), m_table.FullName));
            }
        }

        public override bool CanDeleteNode()
        {
            return true;
        }

        public override ContextMenuItem[] GetContextMenuItems()
        {
            ContextMenuItem[] items = new ContextMenuItem[1];
            items[0] = new ContextMenuItem(ResourceStrings.EditMenuText(), new EventHandler(this.OnDescribeAndReport));
            // Edit is disabled while the table exists only in memory and has not been created in
            // the database.
            items[0].Enabled = !m_table.IsNotCreated;
            return items;
        }

        public override void OnDelete()
        {
            ServiceManager.Wait.Start();
            try
            {
                IdentifierQuoter2 quoter = (IdentifierQuoter2) m_table.ConnectionSupport.Factory.CreateObject(ObjectTypes.IdentifierQuoter);
                // Both parts are quoted by the provider's quoter, giving ALTER TABLE
                // <owner-qualified table> DROP CONSTRAINT <quoted name>. If the statement throws,
                // the node is not removed and the exception propagates.
                m_table.ConnectionSupport.ExecuteNonQuery("ALTER TABLE " + m_table.FullName + " DROP CONSTRAINT " + quoter.Quote(Text));
                base.OnDelete();
                ServiceManager.DbObjectEvents.OnDbObjectChanged(m_table);
                ServiceManager.Output.OutputString(string.Format(ResourceStrings.TableChangedFormat(), m_table.FullName));
            }
            finally
            {
                // The wait indicator started above is stopped even when the DROP fails.
                ServiceManager.Wait.Stop();
            }
        }

        public override void OnDoubleClick()
        {
            OnDescribeAndReport(this, EventArgs.Empty);
        }
    }
}
