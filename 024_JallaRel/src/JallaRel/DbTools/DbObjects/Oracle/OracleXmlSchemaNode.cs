/*
 * Tree node for an Oracle XML schema. Deleting it needs two confirmations: the base confirmation,
 * then a dialog where the user picks how dependent objects are handled. The chosen mode is stored
 * on the schema object before the delete runs. A view item is added after the base menu, and
 * double-click uses the same handler, which opens the object editor.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Node for OracleXmlSchema.
	/// </summary>
	internal class OracleXmlSchemaNode : DbObjectNode
	{
		#region Construction

		public OracleXmlSchemaNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = 26;			
			CanDeleteNode = true;
			canAddToProject = true;
			objectDropped = OracleSR.XmlSchemaDropped;
		}
		#endregion
		#region INode Members
		public override string Text 
		{
			get { 
				// The owner prefix is added only when all schemas are listed; this node has no
				// dependency case.
				if (SchemaType == SchemaType.AllObjects)
					return OracleXmlSchema.Owner + "." + OracleXmlSchema.Name;
				else return OracleXmlSchema.Name;
			}
		}

		OracleXmlSchema OracleXmlSchema
		{
			get {return (OracleXmlSchema)NodeObject;}
		}

		#endregion
		#region IMenuItem Members
		public override bool ConfirmDeleteNode()
		{
			if (base.ConfirmDeleteNode())
			{
				JallaRel.DbTools.Oracle.XmlSchemaConfirmDel frm = new JallaRel.DbTools.Oracle.XmlSchemaConfirmDel();
				// Only OK counts as consent; cancelling or closing the dialog returns false, so
				// the node is not deleted.
				if (frm.ShowDialog(DbExplorerWindow) == DialogResult.OK)
				{
					// The delete mode must be stored before OnDelete runs, because DeleteObject
					// happens there.
					OracleXmlSchema.DelMode = frm.Mode;
					return true;
				}
			}
			return false;
		}

		public override void OnDelete()
		{
			// The same order as the sequence node: drop the object, remove the node, then write
			// the dropped message.
			DeleteObject();
			base.OnDelete ();
			ServiceManager.Output.OutputString("General", 
				String.Format(objectDropped, OracleXmlSchema.FullName), ServiceManager.Output.ActivePane != "SQL Log"); 
		}
		
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			int viewIndex = menuItems.Add(new ContextMenuItem(OracleSR.ViewXmlSchema, new EventHandler(ViewXmlSchema)));
			// When earlier items exist, BeginGroup is turned off on the item just before the view
			// item.
			if (viewIndex > 0)
				(menuItems[viewIndex - 1] as ContextMenuItem).BeginGroup = false;
		}

		public override bool OnDoubleClick()
		{
			ViewXmlSchema(NodeObject, EventArgs.Empty);
			return true;
		}

		void ViewXmlSchema(object sender, EventArgs e)
		{
			EditObject();
		}
		#endregion
	}
}
