/*
 * Explorer node for an Oracle synonym, shown either directly or wrapped in a dependency entry. For
 * a wrapped entry, the synonym inside is used for dropping and reporting. Invalid synonyms get an
 * error overlay. The context menu adds privileges, a compile submenu and an edit entry. Compile
 * actions are disabled while a debugger session runs, and all compile work is handed to the static
 * helpers of the Oracle source object node.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Represents a Oracle Synonym node of the database explorer.
	/// </summary>
	internal class OracleSynonymNode : DbObjectNode
	{
		/// <include file='doc\Oracle.uex' path='docs/doc[@for="OracleSynonymNode.OracleSynonymNode"]/*'/>
		public OracleSynonymNode(object nodeObject) : base(nodeObject)
		{
			this.iconIndex = (int)DbInstanceImage.Synonym;
			this.confirmDropText = OracleSR.ConfirmDropSynonym;
			
			canGenerateDdl = true;
			canAddToProject = true;
			// Also flags the completion repository for update after changes.
			updateComletionRepository = true;
			
			CanDeleteNode = true;
			objectDropped = OracleSR.OracleSynonymEditor_SynonymDropped;

			this.IsAlwaysLeaf = false;
		}

		public override string Text
		{
			get
			{
				OracleDependency oracleDependency = NodeObject as OracleDependency;
				// For a dependency, the dependency's own owner and name are shown; otherwise those
				// of the synonym.
				DbObject dbObject = oracleDependency != null ? oracleDependency : (DbObject)this.OracleSynonym;
				
				if (this.SchemaType == SchemaType.AllObjects || (oracleDependency != null && !oracleDependency.SameSchema))
					return dbObject.Owner + "." + dbObject.Name;
				else
					return dbObject.Name;
			}
		}

		public override int OverlayIndex
		{
			get
			{
				// Recomputed on every read: only a Status of exactly "INVALID" shows the error
				// overlay, and -1 means no overlay.
				if ((NodeObject as IOracleObject).Status == "INVALID")
					this.overlayIndex = (int)DbInstanceImage.errorOv;
				else
					this.overlayIndex = -1;
				
				return this.overlayIndex;
			}
		}

		private OracleSynonym OracleSynonym
		{
			get
			{
				// A dependency's wrapped object is cast with as, so it yields null when that
				// object is not a synonym; a plain node object is cast directly.
				if (NodeObject is OracleDependency)
					return ((NodeObject as OracleDependency).DbObject as OracleSynonym);
				else
					return (OracleSynonym)this.NodeObject;
			}
		}

		public override void GetContextMenuItems(System.Collections.IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			
			// A parent entry with no handler, used to hold the two compile commands as a submenu.
			ContextMenuItem item = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage((int)DbInstanceImage.Privileges), new EventHandler(JallaRel.DbTools.Security.DbSecurityNode.GrantManagerClick)));
			
			// Editing is allowed when no debugger service is loaded, or when one is loaded but has
			// no active session; the short-circuit means the Debugger property is read only when
			// the service is loaded.
			bool isEditable = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;
			
			ContextMenuItem subMenu = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage((int)DbInstanceImage.Compile), new EventHandler(CompileObjectClick)){Enabled = isEditable};
			
			item.MenuItems.Add(subMenu);
			// This entry is wired to the recompile handler, which passes true to
			// CompileDependencies.
			subMenu = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(RecompileDependentsClick)){Enabled = isEditable};
			item.MenuItems.Add(subMenu);

			menuItems.Add(item);
			
			menuItems.Add(new ContextMenuItem(OracleSR.OracleSynonym_Edit, new EventHandler(EditClick)));
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// The name reported is the synonym's, even when the node wraps a dependency.
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, (this.OracleSynonym).FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}
		
		private void EditClick(object sender, System.EventArgs e)
		{
			EditObject();
		}
		
		private void CompileObjectClick(object sender, EventArgs e)
		{
			// The object type is passed to the shared compile helper upper-cased, as SYNONYM.
			OracleSourceObjectNode.Compile(this, "Synonym".ToUpper(), false);
		}
		
		private void CompileDependentsClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}
		
		private void RecompileDependentsClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
	}
}
