/*
 * Shows an Oracle collection type as a node in the database explorer tree. The constructor turns
 * on dropping, DDL generation, duplication, adding to a project and completion updates. Text and
 * OverlayIndex build the label and the warning overlay from the wrapped object, which may be the
 * type itself or an OracleDependency that wraps it. The context menu adds Privileges, a Compile
 * submenu and a default Edit item. Deleting calls DeleteObject, then the base OnDelete, and then
 * logs the drop message.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleCollectionTypeNode : DbObjectNode
	{
		public OracleCollectionTypeNode(object nodeObject) : base(nodeObject)
		{
			iconIndex = 16;
			confirmDropText = OracleSR.ConfirmDropType;
			canGenerateDdl = true;
			canDuplicateObject = true;
			canAddToProject = true;
			updateComletionRepository = true;
			CanDeleteNode = true;			
			// Format string that OnDelete fills with the type's full name.
			objectDropped = OracleSR.OracleTypeEditor_TypeDropped;			
			IsAlwaysLeaf = false;
		}

		public override String Text
		{
			get
			{
				OracleDependency oracleDependency = NodeObject as OracleDependency;
				DbObject dbObject = oracleDependency == null ? OracleCollectionType as DbObject : oracleDependency as DbObject;
	
				// && binds tighter than ||, so the owner is added in the all-objects view, or when
				// a dependency points into another schema. For example, owner HR and name T_LIST
				// give "HR.T_LIST".
				if(SchemaType == SchemaType.AllObjects || oracleDependency != null && oracleDependency.SameSchema == false)
					return dbObject.Owner + "." + dbObject.Name;

				return dbObject.Name;
			}
		}

        public override Int32 OverlayIndex
        {
            get
            {
                // Only the exact status "VALID" clears the overlay. Any other value, such as
                // "INVALID", shows the warning icon.
                if((NodeObject as IOracleObject).Status == "VALID")
                    overlayIndex = -1;
                else
                    overlayIndex = ImageConstants.WarningIndex;

                return overlayIndex;
            }
        }
        
        public override Boolean HasDataObject
		{
			get { return true; }
		}
		
		/// <summary>
		/// Text reads this only when NodeObject is not an OracleDependency.
		/// </summary>
		OracleCollectionType OracleCollectionType
		{
			get
			{
				return (OracleCollectionType)GetDbObject();
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));

			ContextMenuItem cm = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			cm.MenuItems.Add(new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(CompileMenuClick)));
			cm.MenuItems.Add(new ContextMenuItem(OracleSR.CompileDependents, CompileDependentsClick));
			cm.MenuItems.Add(new ContextMenuItem(OracleSR.CompileDependencies, CompileDependenciesClick));
			menuItems.Add(cm);

			ContextMenuItem editItem = new ContextMenuItem(OracleSR.OracleCollectionType_EditType, new EventHandler(DoubleClickEdit));
			// Marks Edit as the default item, which runs the same EditObject call as a
			// double-click.
			editItem.DefaultItem = true;
			menuItems.Add(editItem);
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// Runs after the object and node are gone; the last argument is true unless "SQL Log"
			// is the active output pane.
			ServiceManager.Output.OutputString("General", String.Format(objectDropped, OracleCollectionType.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override Boolean OnDoubleClick()
		{
			EditObject();
			return true;
		}

		void DoubleClickEdit(Object sender, EventArgs args)
		{
			EditObject();
		}
		
		void CompileMenuClick(Object sender, EventArgs args)
		{
			OracleSourceObjectNode.Compile(this, "TYPE", false); 
		}

		void CompileDependenciesClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			// false compiles the object's dependencies; CompileDependentsClick passes true for its
			// dependents.
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		void CompileDependentsClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
	}
}
