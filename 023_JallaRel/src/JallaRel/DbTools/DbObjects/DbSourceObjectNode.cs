/*
 * Gives database source objects such as procedures, packages, triggers and views a tree node that
 * can be added to a project, deleted and opened for editing, and builds the localized message
 * shown after compiling one. Delete drops the object on the server only when it already exists
 * there, then lets the base node finish removal and logs the drop to the output window.
 * Double-click and the Open handler both route to EditObject.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbSourceObjectNode : DbObjectNode
	{
		#region Constructors
		/// <summary>
		/// Marks every source-object node as project-addable, as feeding the completion repository
		/// and as deletable.
		/// </summary>
		public DbSourceObjectNode(IContainerObject containerObject) : base (containerObject)
		{
			canAddToProject = true;
			updateComletionRepository = true;
			CanDeleteNode = true;
		}
		#endregion

		#region Private properties

		/// <summary>
		/// Casts the base object, so a node whose object is not a DbSourceObject throws
		/// InvalidCastException here.
		/// </summary>
		private DbSourceObject DbSourceObject
		{
			get
			{
				return (DbSourceObject) GetDbObject();
			}
		}
		#endregion 

		#region Public methods

		/// <summary>
		/// Maps the ObjectType string to a localized noun, where an unmatched type leaves it empty,
		/// then picks one format string by flag priority: error first, then warning, then debug,
		/// then plain success. For example, error=true and warning=true yields the compile-errors
		/// text.
		/// </summary>
		public static string GetCompileMessageBoxText(IDbObject dbObject, bool debug, bool error, bool warning)
		{
			string objectTypeGlossary = "";

			if (dbObject.ObjectType == "Procedure")
			{
				if ((dbObject as DbStoredProcedure).IsFunction) 
					objectTypeGlossary = GlossaryRes.Function;
				else
					objectTypeGlossary = GlossaryRes.Procedure;
			}
			else if (dbObject.ObjectType == "Package")
				objectTypeGlossary = GlossaryRes.Package;
			else if (dbObject.ObjectType == "Package Body")
				objectTypeGlossary = GlossaryRes.PackageBody;
			else if (dbObject.ObjectType == "Object Type")
				objectTypeGlossary = GlossaryRes.ObjectType;
			else if (dbObject.ObjectType == "Type Body")
				objectTypeGlossary = GlossaryRes.ObjectType;
			else if (dbObject.ObjectType == "Trigger")
				objectTypeGlossary = GlossaryRes.Trigger;
			else if (dbObject.ObjectType == "Materialized View")
				objectTypeGlossary = GlossaryRes.MaterializedView;
			else if (dbObject.ObjectType == "View")
				objectTypeGlossary = GlossaryRes.View;
			
			if (error)
				return(string.Format(SR.DbObject_CompileErrors, objectTypeGlossary, dbObject.FullName));
			if (warning)
				return(string.Format(SR.DbObject_CompileWarnings, objectTypeGlossary, dbObject.FullName));
			if (debug)
				return(string.Format(SR.DbObject_CompileDebugSuccessful, objectTypeGlossary, dbObject.FullName));
			return(string.Format(SR.DbObject_CompileSuccessful, objectTypeGlossary, dbObject.FullName));
		}

		public override void OnDelete()
		{
			// An object never created on the server has nothing to drop, so only the node itself
			// is removed.
			if (DbSourceObject.IsNotCreated)
			{
				base.OnDelete();
				return;
			}
			DeleteObject();
			base.OnDelete();
			// The third argument is true whenever the active output pane is anything other than
			// "SQL Log".
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbSourceObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}		

		#endregion Public methods

		protected void OpenClick(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
