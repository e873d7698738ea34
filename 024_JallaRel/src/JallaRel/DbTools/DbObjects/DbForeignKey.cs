/*
 * Extends the index model with a foreign key's referenced table, owner, constraint, update and
 * delete rules and referenced column names. Copying and equivalence build on DbIndex and then add
 * these fields. Dropping the key issues ALTER TABLE ... DROP CONSTRAINT, and the refresh action
 * reloads the key's columns and hands it to ConstraintInserter.
 */
using System;
using System.Collections;
using System.ComponentModel;

using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	internal abstract partial class DbForeignKey : DbIndex
	{
		#region Constructors
		public DbForeignKey(string name, DbTable table) : base(name, table)
		{
			fRefColumns = new ArrayList();
			fCatalog = "ForeignKey";
			// The referenced owner starts as the owning table's owner until it is set otherwise.
			fReferenceOwner = table.Owner;

			fOverviewCaption = ResourceStrings.pj();
		}
		#endregion
		#region Design-Time
		[ReadOnly(true)]
		public string DeleteRule
		{
			get
			{
				return fDeleteRule;
			}
			set
			{
				fDeleteRule = value;
			}
		}
		[Browsable(false)]
		public ArrayList RefColumns
		{
			get
			{
				return fRefColumns;
			}
		}
		[ReadOnly(true)]
		public string ReferencedConstraint
		{
			get
			{
				return fReferencedConstraint;
			}
			set
			{
				fReferencedConstraint = value;
			}
		}
		[ReadOnly(true)]
		public string ReferenceOwner
		{
			get
			{
				return fReferenceOwner;
			}
			set
			{
				fReferenceOwner = value;
			}
		}
		[ReadOnly(true)]
		public string ReferencedTable
		{
			get
			{
				return fReferencedTable;
			}
			set
			{
				fReferencedTable = value;
			}
		}
		[ReadOnly(true), Browsable(false)]
		public virtual string UpdateRule
		{
			get
			{
				return fUpdateRule;
			}
			set
			{
				fUpdateRule = value;
			}
		}
		#endregion
		#region External Methods
		protected override void UpdateIndexType()
		{
			fImageIndex = 6;
		}
		#endregion
		#region DbObject Methods
		public override void CopyIndexTo(DbObject o, DbTable table)
		{
			// A foreign key target gets the index fields plus the reference fields; any other
			// target gets only the DbIndex copy.
			if (o is DbForeignKey)
				CopyIndexTo2(o, table);
			else
				base.CopyIndexTo(o, table);
		}
		public override void CopyIndexTo2(DbObject o, DbTable table)
		{
			if (o is DbForeignKey)
			{
				// Calls DbIndex.CopyIndexTo directly, not this class's override, so the type check
				// in CopyIndexTo does not recurse.
				base.CopyIndexTo(o, table);
				DbForeignKey temp = (DbForeignKey)o;
				temp.ReferencedTable = fReferencedTable;
				temp.ReferenceOwner = fReferenceOwner;
				temp.ReferencedConstraint = fReferencedConstraint;
				temp.DeleteRule = fDeleteRule;
				temp.UpdateRule = fUpdateRule;

				// The target keeps its own list and receives the same entries, so later changes to
				// either list do not affect the other.
				temp.RefColumns.Clear();
				temp.RefColumns.AddRange(fRefColumns);
			}
		}
		public override bool IsEquivalent(object o)
		{
			bool result = false;
			if (o is DbForeignKey)
			{
				DbForeignKey key = (DbForeignKey)o;
				// Besides DbIndex's name, uniqueness and column checks, every reference field must
				// match exactly, case included.
				result = base.IsEquivalent (o) &&
					key.ReferencedTable == ReferencedTable &&
					key.ReferenceOwner == ReferenceOwner &&
					key.ReferencedConstraint == ReferencedConstraint &&
					key.UpdateRule == UpdateRule &&
					key.DeleteRule == DeleteRule;
				if (result)
				{
					// Referenced column names are compared position by position ignoring case, so
					// the same names in another order count as different.
					for (int i=0; i < RefColumns.Count; i++)
					{
						if (string.Compare((string)RefColumns[i], (string)key.RefColumns[i], true) != 0)
							return false;
					}
				}
			}
			return result;
		}
		public override int ComputeHash()
		{
			return base.ComputeHash();
		}
		#endregion
		#region Design-Time
		#region Internal Methods
		protected override string GetDropIndexSql()
		{
			IdentifierQuoter2 adapterService = (IdentifierQuoter2)ConnectionSupport.Factory.CreateObject(ObjectTypes.fo);
			// Drops the key as a constraint rather than an index; DbIndex.OnDelete reaches this
			// through the virtual call.
			return "ALTER TABLE " + fTable.FullName + " DROP CONSTRAINT " + adapterService.c(Name);
		}
		protected void OnRefreshClicked(object sender, System.EventArgs e)
		{
			try
			{
				// Any failure is shown through ShowError; the table's columns are built before
				// Describe reloads the key's column list, and output is written only when
				// ConstraintInserter.a returns true.
				EnsureCreated();
				if (Table.Columns.Count == 0)
					Table.Columns.CreateChildren();
				Describe();
				if (ConstraintInserter.a(this, Table))
					ServiceManager.Output.OutputString(string.Format(ResourceStrings.a3(), Table.FullName));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
			}
		}
		#endregion
		#endregion
		#region INode Members
		#region ContextMenu
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] items = new ContextMenuItem[1];
			items[0] = new ContextMenuItem(ResourceStrings.ne(), new EventHandler(OnRefreshClicked));
			items[0].Enabled = !fTable.IsNotCreated;
			return items;
		}
		#endregion
		public override void OnDoubleClick()
		{
			OnRefreshClicked (this, new EventArgs());
		}
		#endregion
	}
}
