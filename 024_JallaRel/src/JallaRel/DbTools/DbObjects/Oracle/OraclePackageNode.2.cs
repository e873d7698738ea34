/*
 * Shows an Oracle package specification in the explorer and wires its commands for editing,
 * re-creating and loading the spec, creating or altering the body, and dragging it into a form
 * designer. Display text, status image and menu contents are all derived from the OraclePackage
 * behind the node. Closing the node's document also closes any open document for the package body,
 * and spec commands are disabled while a debug session runs.
 */
using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OraclePackageNode : DbSourceObjectNode
	{
		/// <summary>
		/// The node can be expanded, created and deleted; IsAlwaysLeaf false together with
		/// HasExpandableChildren returning true lets it show children.
		/// </summary>
		public OraclePackageNode(IContainerObject containerObject): base(containerObject)
		{
			iconIndex = 22;
			OpenDescription = ApplicationInfo.OpenPackage;
			
			CanCreateNew = true;
			SupportsNode = false;
			IsAlwaysLeaf = false;
			CanDeleteNode = true;
		}

		/// <summary>
		/// With SchemaType.AllObjects the name is prefixed by the owner, for example OWNER.PKG;
		/// otherwise only the name is shown.
		/// </summary>
		public override string GetDisplayName()
		{
			//Include the package owner in the text
			if (this.SchemaType == SchemaType.AllObjects)
			{
				return OraclePackage.Owner + "." + OraclePackage.Name;
			}
			else
			{
				return OraclePackage.Name;
			}
		}

		/// <summary>
		/// Unlike the other nodes here, this tests for VALID, so any other value, including null or
		/// an empty status, gets status image 215.
		/// </summary>
		public override int GetStatusIndex()
		{
			//Invalid package?
			if(OraclePackage.PackageStatus == "VALID")
			{
				statusIndex = -1;
			}
			else
			{
				statusIndex = 215;
			}
			return statusIndex;
		}
		
		public override bool HasExpandableChildren()
		{
			return true;
		}
		
		OraclePackage OraclePackage
		{
			get 
			{
				return (OraclePackage)NodeObject;
			}
		}

		/// <summary>
		/// The body is a separate object with its own document, found by its full name and closed
		/// without saving changes.
		/// </summary>
		public override void CloseOpenDocument()
		{
			base.CloseOpenDocument();
			
			if(OraclePackage.BodyObject != null)
			{
				IDocument document = ServiceManager.Documents.FindDocument(DocumentManager.GetObjectFullName(OraclePackage.BodyObject));
				
				if(document != null)
				{
					ServiceManager.Documents.CloseDocument(document, SaveChanges.No);
				}
			}
		}
		
		/// <summary>
		/// The base drag data is kept unless a form designer is present and can serialize, in which
		/// case it is replaced by a serialized PackageToolboxItem.
		/// </summary>
		public override IDataObject GetDragData()
		{
			IDataObject dataObject = base.GetDragData();
			
			IFormDesignerService designer = ServiceManager.FormDesigner;
			
			if (designer != null && designer.CanSerialize)
			{
				dataObject = designer.SerializeToolboxItem(new PackageToolboxItem(OraclePackage.Connection, OraclePackage));
			}
			
			return dataObject;
		}
		
		/// <summary>
		/// The package items are appended after the base items; the last one, SetDefault, is marked
		/// as the default item.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);
			ContextMenuItem menuItem = new ContextMenuItem(ResourceStrings.Edit, ImageResources.GetImage(305), new EventHandler(OracleRootNode.ExecuteScript));
			menuItems.Add(menuItem);
			
			// Alter and re-create are both disabled while the debugger has a session.
			bool enable = !ServiceManager.Debugger.HasDebugSession;

			menuItem = new ContextMenuItem(ApplicationInfo.AlterLoadSource, ImageResources.GetImage(433), new EventHandler(alterSpecificationCommand_Click));
			menuItem.Enabled = enable;
			menuItems.Add(menuItem);

			menuItem = new ContextMenuItem(ApplicationInfo.ReCreateCommand_Text, ImageResources.GetImage(432), true, new EventHandler(createSpecificationCommand_Click));
			menuItem.Enabled = enable;
			menuItems.Add(menuItem);

			// A null or empty BodyStatus is taken to mean there is no body yet, so Create Body is
			// offered; any other value offers Alter Body.
			if (OraclePackage.BodyStatus == null || OraclePackage.BodyStatus == string.Empty)
			{
				menuItems.Add(new ContextMenuItem(ApplicationInfo.CreateBodyCommand_Text, new EventHandler(createBodyCommand_Click)));
			}
			else
			{
				menuItems.Add(new ContextMenuItem(ApplicationInfo.AlterBodyLoadSource, new EventHandler(alterBodyCommand_Click)));
			}
			
			menuItem = new ContextMenuItem(ApplicationInfo.SetDefault, new EventHandler(defaultCommand_Click));
			menuItem.DefaultItem = true;
			menuItems.Add(menuItem);
		}
		
		private void defaultCommand_Click(Object sender, EventArgs e)
		{
			AlterObject();
		}
		
		private void createBodyCommand_Click(Object sender, EventArgs e)
		{
			// The new body is flagged to show in the explorer before its creator document opens.
			OraclePackageBody bodyObject = OraclePackage.CreateBody();
			
			bodyObject.ShowInExplorer = true;
			DocumentManager.OpenObjectCreator(null, bodyObject);
		}
		
		private void alterBodyCommand_Click(Object sender, EventArgs e)
		{
			if(OraclePackage.BodyObject != null)
			{
				DocumentManager.OpenObjectCreator(null, OraclePackage.BodyObject);
			}
		}
		
		/// <summary>
		/// Passing true loads the existing source for altering; createSpecificationCommand_Click
		/// passes false to re-create it.
		/// </summary>
		private void alterSpecificationCommand_Click(Object sender, EventArgs e)
		{
			OracleSourceObjectNode.CreateObject(this, OraclePackage.ObjectType, true);
		}

		private void createSpecificationCommand_Click(Object sender, EventArgs e)
		{
			OracleSourceObjectNode.CreateObject(this, OraclePackage.ObjectType, false);
		}
	}
}
