/*
 * Shows an Oracle procedure or function in the explorer tree, either standalone or as a member of
 * a package. CorrectOracleProcedure turns off project, delete, DDL and completion abilities for
 * package members. It runs at construction and again each time NodeObject is set. The context menu
 * is built differently for the two kinds. Standalone routines get Privileges, Step Into and a full
 * Compile submenu. Package members get Step Into plus Open Definition and Open Declaration.
 * Editing a package member opens the package body or spec and moves the caret to the routine,
 * choosing the right overload.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.XEditors;
using System.Collections.Generic;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleProcedureNode : DbStoredProcedureNode
	{
		public OracleProcedureNode(IContainerObject containerObject) : base(containerObject)
		{            
			iconIndex = 10;
			canDuplicateObject = false;			
            // Applies the package-member restrictions to the object passed in.
            CorrectOracleProcedure();
		}

		public override String Text
		{
			get
			{
				OracleDependency oracleDependency = NodeObject as OracleDependency;
				DbObject dbObject = oracleDependency == null ? OracleProcedure as DbObject : oracleDependency as DbObject;

				// A routine inside a package never gets the owner prefix in the all-objects view.
				// A standalone one shows as, for example, "HR.CALC_TAX", while a packaged one
				// shows as just "CALC_TAX".
				if(SchemaType == SchemaType.AllObjects
                    && dbObject is OracleProcedure 
                    && ((OracleProcedure)dbObject).Package == null 
                    || oracleDependency != null && oracleDependency.SameSchema == false)
					return dbObject.Owner + "." + dbObject.Name;

				return dbObject.Name;
			}
		}

        public override Int32 OverlayIndex
        {
            get
            {
                if((NodeObject as IOracleObject).Status == "VALID")
                    overlayIndex = -1;
                else
                    overlayIndex = ImageConstants.WarningIndex;

                return overlayIndex;
            }
        }

        /// <summary>
        /// Only the setter is overridden, so the restrictions are checked again after every
        /// reassignment. Reads use the inherited getter.
        /// </summary>
        public override Object NodeObject
        {
            set
            {
                base.NodeObject = value;
                CorrectOracleProcedure();
            }
        }

        OracleProcedure OracleProcedure
		{
			get { return (OracleProcedure)GetDbObject(); }
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// True when no debugger service is loaded or no debug session is running. Compile
			// items are disabled while a session is active.
			Boolean isDebugMode = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;

			ContextMenuItem stepIntoItem = new ContextMenuItem(SR.DebugStepIntoCmdText, ServiceManager.ImageRepository.GetImage(1506), new EventHandler(StepIntoClick));
			ContextMenuItem cm = new ContextMenuItem(SR.DbObject_CompileMenu);

			ContextMenuItem cmSimple;
			if(OracleProcedure.Package == null)
			{
				cmSimple = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(CompileMenuClick));
				cmSimple.Enabled = isDebugMode;
				cm.MenuItems.Add(cmSimple);
			}

            // Step Into needs status "VALID" and no active debug session. For a package member,
            // the package must also have a body.
            stepIntoItem.Enabled = OracleProcedure.Status.Equals("VALID") && isDebugMode && (OracleProcedure.Package == null || OracleProcedure.Package.Body != null);
            
            Int32 indexItem;
			if(OracleProcedure.Package == null)
			{
				// The three inserts all use the same index, so each one pushes the one before it
				// down. The final order is Privileges, Step Into, Compile, and then the base
				// menu's last two items.
				indexItem = menuItems.Count - 2;

				cmSimple = new ContextMenuItem(OracleSR.OracleObject_CompileDebugMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileDebugIndex), new EventHandler(CompileDebugMenuClick));
				cmSimple.Enabled = isDebugMode;
				cm.MenuItems.Add(cmSimple);
				cmSimple = new ContextMenuItem(OracleSR.CompileDependents, CompileDependentsClick);
				cmSimple.Enabled = isDebugMode;
				cm.MenuItems.Add(cmSimple);
				cmSimple = new ContextMenuItem(OracleSR.CompileDependencies, CompileDependenciesClick);
				cmSimple.Enabled = isDebugMode;
				cm.MenuItems.Add(cmSimple);
				
				menuItems.Insert(indexItem, cm);
				menuItems.Insert(indexItem, stepIntoItem);
				menuItems.Insert(indexItem, new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), DbSecurityNode.GrantManagerClick));
			}
			else
			{
				// Package members drop the base menu's last item. The item that is then last is
				// enabled only when the package has a non-empty body name. Step Into goes just
				// above it.
				menuItems.RemoveAt(menuItems.Count - 1);
				indexItem = menuItems.Count - 1;
				(menuItems[indexItem] as ContextMenuItem).Enabled = (OracleProcedure.Package.BodyName != null) && (OracleProcedure.Package.BodyName != string.Empty);
				menuItems.Insert(indexItem, stepIntoItem);
				// Open Definition goes to the package body, so it needs a body name. Open
				// Declaration always stays enabled.
				cmSimple = new ContextMenuItem(OracleSR.ProcedureOpenDefinition, OpenDefinitionClick) { Enabled = (OracleProcedure.Package.BodyName != null) && (OracleProcedure.Package.BodyName != string.Empty) };
				menuItems.Add(cmSimple);
				menuItems.Add(new ContextMenuItem(OracleSR.ProcedureOpenDeclaration, OpenDeclarationClick));
			}
		}

        public override void EditObject()
        {
            // A package member opens its body when the package has a body name, and otherwise
            // opens the spec. A standalone routine uses the base editor.
            if (OracleProcedure.Package != null)
            {
                if (OracleProcedure.Package.BodyName != null && OracleProcedure.Package.BodyName != "")
                    OpenDefinitionClick(null, null);
                else 
                    OpenDeclarationClick(null, null);
            }
            else 
                base.EditObject();
        }

        private void CorrectOracleProcedure()
        {
            // Skipped when NodeObject is a dependency wrapper. This method only clears flags and
            // never sets them back.
            if (NodeObject is OracleProcedure && OracleProcedure.Package != null)
            {
                updateComletionRepository = false;
                canAddToProject = false;
                this.CanDeleteNode = false;
                canGenerateDdl = false;
            }
        }

        internal static bool GoToPackageBody(OracleProcedure oracleProcedure)
        {
            return GotoPackageProceduteDef(oracleProcedure, true);
        }

        internal static bool GoToPackageHead(OracleProcedure oracleProcedure)
        {
            return GotoPackageProceduteDef(oracleProcedure, false);
        }

        /// <summary>
        /// Returns false when there is no procedure, no package, or no body when one is asked for.
        /// Otherwise it opens the package document and searches its text view for "procedure
        /// &lt;name&gt;" or "function &lt;name&gt;", ignoring case.
        /// </summary>
        private static bool GotoPackageProceduteDef(OracleProcedure oracleProcedure, bool body)
        {
            IDbObject iPackage = oracleProcedure == null ? null : ((OracleProcedure)oracleProcedure).Package;
            if (body == true && iPackage != null)
            {
                iPackage = oracleProcedure.Package.Body;
            }

            if (iPackage == null) return false;

            IDocument doc = DocumentUtils.ShowDbObject(null, iPackage);
            ITextEditor tEditor = doc.Views[ConfigRes.Text].Control as ITextEditor;

            // Escaping makes characters such as $ or # in Oracle names match literally.
            String escapedName = Regex.Escape(((DbObject)oracleProcedure).Name);
            String pattern = ((DbStoredProcedure)oracleProcedure).IsFunction ? "function\\s+" + escapedName : "procedure\\s+" + escapedName;
            MatchCollection mc = Regex.Matches(tEditor.Text, pattern, RegexOptions.IgnoreCase);

            Int32 overloadNumber = 0;
            if (oracleProcedure.Overload != null && oracleProcedure.Overload != String.Empty)
            {
                try
                {
                    // Overload is 1-based, so "2" selects mc[1], the second matching header. Empty
                    // or non-numeric values fall back to the first match.
                    overloadNumber = Convert.ToInt32(oracleProcedure.Overload) - 1;
                }
                catch
                {
                    overloadNumber = 0;
                }
            }

            // When there are fewer matches than the overload asks for, the caret stays where it
            // is, but the method still returns true.
            if (overloadNumber < mc.Count)
            {
                tEditor.GoToOffset(mc[overloadNumber].Index);
            }

            return true;
        }

		void OpenDefinitionClick(Object sender, EventArgs args)
		{
            GoToPackageBody(OracleProcedure);
		}

		void OpenDeclarationClick(Object sender, EventArgs args)
		{
            GoToPackageHead(OracleProcedure);
		}
				
		void StepIntoClick(Object sender, EventArgs args)
		{
			OracleSourceObjectNode.Debug(OracleProcedure);
		}

		void CompileMenuClick(Object sender, EventArgs args)
		{
			OracleSourceObjectNode.Compile(this, OracleProcedure.TypeName, false); 
		}

		void CompileDebugMenuClick(Object sender, EventArgs args)
		{
			// true asks for a debug compile; CompileMenuClick passes false.
			OracleSourceObjectNode.Compile(this, OracleProcedure.TypeName, true); 
		}

		void CompileDependenciesClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		void CompileDependentsClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
    }
}
