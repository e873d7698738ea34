/*
 * Specializes the object document for MySQL so that only procedures count for debugging and only
 * procedures, functions and triggers can be compiled. Compile first saves pending edits. If that
 * save leaves errors for this document in the error list, it stops there. A non-debug compile
 * after a save only shows the success message. Otherwise an object that exists on the server is
 * compiled, and the connection hierarchy is told the object was modified.
 */
using System;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.XData;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Vs.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlObjectDocument : DbObjectDocument
	{
		#region Constructors
		public MySqlObjectDocument(IDatabaseProviderObjectFactory factory, IHierarchy hierarchy, INode item, string initialView) :
			base(factory, hierarchy, item, initialView)
		{
		}

		#endregion

		#region Públicos
		public override bool CanLaunchDebug
		{
			get
			{
				// Debug launch additionally requires the object to be a MySqlProcedure.
				return base.CanLaunchDebug && DbObject is MySqlProcedure;
			}
		}

		public override bool Debuggable
		{
			get
			{
				// Procedures report their own Debuggable flag, while every other object falls back
				// to the base rule.
				if (DbObject is MySqlProcedure)
					return ((MySqlProcedure) DbObject).Debuggable;
				else
					return base.Debuggable;
			}
		}

		public override void Compile(bool debug, bool showMessage)
		{
			DbObject dbObject = (DbObject) DbObject;

			// Any other object type throws ArgumentException before anything is saved.
			if (dbObject.ObjectType != "Procedure" && dbObject.ObjectType != "Function" && dbObject.ObjectType != "Trigger")
				throw new ArgumentException();
			
			if (Modified)
			{
				ServiceManager.Documents.SaveDocument(this, false, null);
				// The error list is matched by moniker, so any error entry belonging to this
				// document aborts the compile.
				for(int i = 0; i < ServiceManager.ErrorList.Count; i++)
				{
					if (ServiceManager.ErrorList[i].Moniker == Moniker)
						return;
				}
                //no hay errores... mostrar el mensage la compilación normal para acelerar la transiciòn
                if (!debug)
                {
                    ServiceManager.Messages.ShowMessage(null, DbSourceObjectNode.GetCompileMessageBoxText(dbObject, debug, false, false));
                    return;
                }
            }

            // An object not yet created on the server is not compiled, but the hierarchy is still
            // notified below.
            if (!dbObject.IsNotCreated)
				MySqlProcedureNode.Compile(dbObject, debug, showMessage);

			// The inherited loading flag is held true only for the duration of the ModifyObject
			// call.
			loading = true;
				((DataConnectionHierarchy) DbObject.ConnectionSupport.Hierarchy).ModifyObject(dbObject);
			loading = false;
		}
		#endregion
	}
}
