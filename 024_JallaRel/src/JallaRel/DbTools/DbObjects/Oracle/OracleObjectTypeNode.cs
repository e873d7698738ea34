/*
 * Tree node for an Oracle object type, or for a dependency entry that points at one, in the
 * database explorer. The constructor sets the node's icon, drop texts and capability flags. Text
 * and OverlayIndex work out the label and the warning overlay on each read. GetContextMenuItems
 * adds a privileges item, a compile submenu, an item to create or open the type body, and a
 * default edit item. The compile handlers pass the work to static helpers on
 * OracleSourceObjectNode. OnDelete also closes any open document for the type body.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;
namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description for OracleObjectTypeNode.
	/// </summary>
	internal class OracleObjectTypeNode : DbSourceObjectNode
	{
		// constructors
		public OracleObjectTypeNode(IContainerObject containerObject)
			: base(containerObject)
		{
			iconIndex = 16;
			confirmDropText = OracleSR.ConfirmDropType;
			canGenerateDdl = true;
			canDuplicateObject = false;
			canAddToProject = true;		
			IsAlwaysLeaf = false;
			CanDeleteNode = true;
			objectDropped = OracleSR.OracleTypeEditor_TypeDropped;
		}

		// INode interface implementation
		public override string Text 
		{
			get 
			{
				OracleDependency dep = NodeObject as OracleDependency;
				// A dependency entry supplies its own Owner and Name; otherwise the node object is
				// the object type itself, reached through GetDbObject.
				DbObject obj = dep != null? (DbObject)dep: OracleObjectType;
				// Because && binds tighter than ||, the owner prefix is added either when all
				// schemas are listed or when a dependency comes from another schema, for example
				// "SCOTT.ADDRESS_T" rather than "ADDRESS_T".
				if (SchemaType == SchemaType.AllObjects || dep != null && !dep.SameSchema)
					return obj.Owner + "." + obj.Name; 
				else return obj.Name; 
			}
		}
		
		public override int OverlayIndex 
		{
			get 
			{
				// Any status other than exactly "VALID" gets the warning overlay, including a null
				// status. The sequence node only flags "INVALID".
				if ( (NodeObject as IOracleObject).Status == "VALID")
					overlayIndex = -1;
				else 
					overlayIndex = ImageConstants.WarningIndex;
				return overlayIndex; 
			}
		}

		OracleObjectType OracleObjectType
		{
			get {return (OracleObjectType)GetDbObject();}
		}
		
		// IMenuItem interface implementation
		public override void OnDelete()
		{
			base.OnDelete ();
			// Once the type is deleted, any open editor for its body is found by object moniker
			// and closed without saving.
			if (OracleObjectType.Body != null)
			{
				IDocument doc = ServiceManager.Documents.FindDocument(DocumentUtils.GenerateObjectMoniker(OracleObjectType.Body));
				if (doc != null)
					ServiceManager.Documents.CloseDocument(doc, SaveChanges.No);
			}
		}
		
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));
			ContextMenuItem compileSubMenu = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
            // Compiling is allowed when no debugger service is loaded or it has no session.
            // Because of the short-circuit, ServiceManager.Debugger is only read once the service
            // is known to be loaded.
            bool canCompileNow = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;
            ContextMenuItem tmpItem = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(Compile));
			tmpItem.Enabled = canCompileNow;
			compileSubMenu.MenuItems.Add(tmpItem);
			tmpItem = new ContextMenuItem(OracleSR.OracleObject_CompileDebugMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileDebugIndex), new EventHandler(CompileDebug));
			tmpItem.Enabled = canCompileNow;
			compileSubMenu.MenuItems.Add(tmpItem);
			tmpItem = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(CompileExecDependent));						
			tmpItem.Enabled = canCompileNow;
			compileSubMenu.MenuItems.Add(tmpItem);
			tmpItem = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileExecsDependency));
			tmpItem.Enabled = canCompileNow;
			compileSubMenu.MenuItems.Add(tmpItem);
			menuItems.Add(compileSubMenu);
			// The body items are only offered when the node wraps the type itself, not a
			// dependency entry.
			if (NodeObject is OracleObjectType)
			{
                // A null or empty BodyName means no body exists yet, so the user can create one;
                // any other value offers to open the existing body.
                if (OracleObjectType.BodyName == null || OracleObjectType.BodyName == String.Empty)
                {
					menuItems.Add(new ContextMenuItem( OracleSR.CreateTypeBody, new EventHandler(CreateTypeBody)));
                }
                else
                {					
					menuItems.Add(new ContextMenuItem(OracleSR.OpenTypeBody, new EventHandler(OpenBody)));					
                }
            }
			ContextMenuItem item = new ContextMenuItem(OracleSR.OracleCollectionType_EditType, new EventHandler(EditItem));
			// Edit is the default menu item, matching what OnDoubleClick does.
			item.DefaultItem = true;
			menuItems.Add(item);
		}

		public override bool HasDataObject 
		{
			get {return true;}
		}

			
		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}

		void Compile(object sender, EventArgs e)
		{
			// The final argument is false here and true in CompileDebug; that is the only
			// difference between the two compile commands.
			OracleSourceObjectNode.Compile(this, OracleObjectType.TypeName, false);
		}

		void CompileDebug(object sender, EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OracleObjectType.TypeName, true);
		}

		void EditItem(object sender, EventArgs e)
		{
			EditObject();
		}

		void CreateTypeBody(object sender, EventArgs e)
		{
			OracleTypeBody body = OracleObjectType.NewTypeBody();
			// The new body is flagged as not yet created before it opens in an editor with no
			// parent document.
			body.IsNotCreated = true;
			DocumentUtils.ShowDbObject(null, body);
		}

		void OpenBody(object sender, EventArgs e)
		{
			// If BodyName is set but Body is null, nothing opens.
			if (OracleObjectType.Body != null)
                DocumentUtils.ShowDbObject(null, OracleObjectType.Body);
		}

		// CompileDependencies
		private void CompileExecsDependency(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			// The "compile dependencies" menu item calls this with false; CompileExecDependent,
			// wired to "compile dependents", passes true.
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		private void CompileExecDependent(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
	}
}
