/*
 * Stands for a column inside an index or key node, taking its name, owner and connection from that
 * column and passing its DDL, property bag and edit action on to it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects
{
	internal partial class DbColumnReference : DbObject
	{
		#region Constructors
		/// <summary>
		/// column.OwnerObject must be set, since its ConnectionSupport is read here.
		/// </summary>
		public DbColumnReference (DbColumn column) : base (column.Name, column.Owner, column.OwnerObject.ConnectionSupport)
		{
			fImageIndex = 4;

			Column = column;
		}
		#endregion
		#region Design-Time
		[Browsable(false)]
		public DbColumn Column
		{
			get { return fColumn; }
			set { fColumn = value; }
		}
		#endregion
		#region DbObject Overridden Methods
		public override string GetText()
		{
			// The node shows the referenced column's name, which is also the reference's own name.
			return fColumn.Name;
		}
		#endregion
		#region DbObject Overridden Methods
		/// <summary>
		/// Returns only the quoted column name, with no type or size.
		/// </summary>
		public override string GetDdl()
		{
			IdentifierQuoter2 adapterService = (IdentifierQuoter2)Column.ConnectionSupport.Factory.CreateObject(ObjectTypes.fo);
			return adapterService.c(Column.Name);
		}
		#endregion
		#region Internal Methods
		private void Alt(object sender, EventArgs e)
		{
			// Editing a reference edits the referenced column through ConstraintInserter.b.
			ConstraintInserter.b(Column);
		}
		#endregion
		#region INode Members
		#region ContextMenu
		/// <summary>
		/// References cannot be deleted from the tree on their own.
		/// </summary>
		public override bool CanDeleteNode()
		{
			return false;
		}
		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] items = new ContextMenuItem[1];
			items[0] = new ContextMenuItem (ResourceStrings.nj(), new EventHandler (Alt));
			return items;
		}
		#endregion
		public override object GetPropertyBag()
		{
			return Column.GetBrowseObject();
		}
		public override void OnDoubleClick()
		{
			Alt (this, EventArgs.Empty);
		}
		#endregion
	}
}
