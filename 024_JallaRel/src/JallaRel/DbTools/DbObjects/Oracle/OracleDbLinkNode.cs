/*
 * Explorer node for an Oracle database link that offers drop, DDL generation, adding to a project,
 * validation and editing. Its caption and delete permission are computed from the link's owner
 * each time they are read. Double-click and the edit menu item both open the object editor.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleDbLinkNode : DbObjectNode
	{
		#region Constructors

		public OracleDbLinkNode(object nodeObject) : base(nodeObject)
		{
			// Icons
			iconIndex = (int) DbServerIcons.Table;

			confirmDropText = OracleSR.ConfirmDropDbLink;
			canGenerateDdl = true;
			canAddToProject = true;
			updateComletionRepository = true;

			// Set delete node
			CanDeleteNode = true;
			objectDropped = OracleSR.DbLinkDropped;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Text is redefined to provide correct object caption
		/// </summary>
		public override string Text
		{
			get
			{
				// When listing across all schemas the caption is prefixed with the owner, as in
				// OWNER.LINKNAME; otherwise only the name is shown.
				if (SchemaType == SchemaType.AllObjects)
				{
					return OracleDbLink.Owner + "." + OracleDbLink.Name;
				}
				else
				{
					return OracleDbLink.Name;
				}
			}
		}

		public override bool CanDeleteNode
		{
			get
			{
				// Deletion is allowed only for links owned by the connection's Database value or
				// by PUBLIC. The value stored through the setter goes to the base class and is not
				// read by this getter.
				return OracleDbLink.Owner == OracleDbLink.ConnectionSupport.Database ||
					OracleDbLink.Owner == "PUBLIC";
			}
			set
			{
				base.CanDeleteNode = value;
			}
		}

		private OracleDbLink OracleDbLink
		{
			get	{ return (OracleDbLink) NodeObject; }
		}

		#endregion

		#region Methods

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			menuItems.Add(new ContextMenuItem(OracleSR.OracleDbLink_Validate, new EventHandler(Validate)));
			
			menuItems.Add(new ContextMenuItem(OracleSR.OracleDbLink_Edit, new EventHandler(EditHandler)));
		}

		/// <summary>
		/// Drops the object first, then lets the base class handle the node, and only then reports
		/// the drop in the General pane, using objectDropped as the format string.
		/// </summary>
		public override void OnDelete()
		{
			DeleteObject();

			base.OnDelete();

			ServiceManager.Output.OutputString("General",
				String.Format(objectDropped, OracleDbLink.FullName),
				ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}
		#endregion

		#region Event handlers
		private void EditHandler(object sender, EventArgs e)
		{
			EditObject();
		}

		public void Validate(object sender, EventArgs e)
		{
			// A valid link produces an information message and an invalid one a warning; neither
			// changes state on the node.
			if (OracleDbLink.IsValid())
			{
				ServiceManager.Messages.ShowMessage(null,
					String.Format(OracleSR.OracleDbLink_ValidObject, OracleDbLink.Name));
			}
			else
			{
				ServiceManager.Messages.ShowWarning(null,
					String.Format(OracleSR.OracleDbLink_IsNotValidObject, OracleDbLink.Name));
			}
		}
		#endregion
	}
}
