/*
 * Routine tree node that treats MySqlProcedure objects specially. It drives creating or altering a
 * procedure, function or trigger from its script.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

internal class MySqlRoutineNode : ScriptOutput
{
	public MySqlRoutineNode(
		IDatabaseProviderObjectFactory providerFactory,
		IHierarchy hierarchy,
		INode node,
		string objectType) :
		base(providerFactory, hierarchy, node, objectType)
	{

	}
	
	public override bool IsProcedure
	{
		get 
		{
			return base.IsProcedure && GetDbObject() is MySqlProcedure;
		}
	}

	public override bool IsLockedRoutine
	{
		get 
		{
			if (GetDbObject() is MySqlProcedure) 
			{
				return ((MySqlProcedure) GetDbObject()).IsLocked();
			} 

			return base.IsLockedRoutine;
		}
	}
	
	public override void CreateOrAlter(bool showOptions, bool onlyCode)
	{
		DbObject dbObject = (DbObject) GetDbObject();

		if (dbObject.ObjectType != "Procedure" && dbObject.ObjectType != "Function" && dbObject.ObjectType != "Trigger") 
		{
			throw new ArgumentException();
		}

		if (IsEditable()) 
		{
			ServiceManager.Documents.SaveDocument(this, false, null);

			// Any error-list entry for this document's moniker ends the call here, before the
			// create script is shown or run.
			for (int i = 0; i < ServiceManager.ErrorList.Count; i++) 
			{
				if (ServiceManager.ErrorList[i].Moniker == GetMoniker()) 
				{
					return;
				}
			}

			// Without options, the create script text is only shown in a message, and the method
			// returns before the tree refresh.
			if (! showOptions) 
			{
				ServiceManager.Messages.ShowMessage(null, DdlCommandUtils.GetCreateScriptText(dbObject, false, showOptions));
				return;
			}
		}

		if (! dbObject.IsNotCreated) 
		{
			DdlCommandAction.Show(dbObject, showOptions, onlyCode);
		}

		// skipOpenNodes is true only while the object and its dependents are refreshed.
		skipOpenNodes = true;
			
		((ConnectionNode) GetDbObject().ConnectionSupport.Hierarchy).RefreshObjectAndDependencies(dbObject);
			
		skipOpenNodes = false;
	}
}
