/*
 * Editor document for Oracle database objects. It adjusts base document setup by object kind,
 * allows debugging only for source objects and triggers, and allows launching only for valid
 * procedures. Body objects get a body caption. OnReload records the object's modification time so
 * that IsNeedReload can skip reloads while it is unchanged. Compile saves pending edits, checks
 * the error list, compiles any package or type body before the object itself and then notifies the
 * hierarchy.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.DbEditors.Oracle;

internal class OracleDocument : DbObjectDocument
{
	DateTime modified;

	public OracleDocument(IHierarchy sh, INode item, string caption)
		: base(OracleProviderModule.Instance, sh, item, caption)
	{
		// Text passes through a transformer built on the Oracle SQL syntax parser.
		this.textFilter = new TextTransformer(new OracleSqlSyntaxParser());
	}

	public override void Initialize(IHierarchy dbObjectHierarchy, IDbObject dbObject)
	{
		// Clusters get no data view, and the flag is set before base.Initialize runs.
		if (dbObject is OracleCluster)
			this.showDataView = false;

		base.Initialize(dbObjectHierarchy, dbObject);

		// Source objects switch the Text editor command to the code command context.
		if (dbObject is DbSourceObject)
			(this.EditorCommands[ConfigRes.Text] as CommandContext).Context = ServiceManager.Commands.Contexts[ConfigRes.CodeContext];

		if (this.DbObject is OraclePackage || this.DbObject is OraclePackageBody
			|| this.DbObject is OracleObjectType || (this.DbObject is OracleTypeBody && this.Editor != null))
		{
			this.Editor.ShowNavigationBar = true;
		}
	}

	public override bool Debuggable
	{
		get
		{
			IDbObject dbObject = this.DbObject;
			if (dbObject == null)
				return false;
			return (dbObject is DbSourceObject) || (dbObject is OracleTrigger);
		}
	}

	public override bool CanLaunchDebug
	{
		get
		{
			IDbObject dbObject = this.DbObject;
			// Only procedures whose Status is exactly "VALID" can be launched, and the base
			// conditions must hold as well.
			return (dbObject is OracleProcedure)
				&& ((dbObject as OracleProcedure).Status.Equals("VALID"))
				&& base.CanLaunchDebug;
		}
	}

	protected override void UpdateDocumentProperties(DbObject dbObject)
	{
		base.UpdateDocumentProperties(dbObject);
		if (dbObject.ObjectType == "Type Body" || dbObject.ObjectType == "Package Body")
			this.Name = String.Format(WizardText.BodyCaption, dbObject.FullName);
	}

	protected override void OnReload()
	{
		this.modified = (this.DbObject as IOracleObject).Modified;
	}

	protected override bool IsNeedReload()
	{
		if (this.DbObject is OracleDbLink)
			return base.IsNeedReload();
		// A reload is needed only when the modification time differs from the one recorded in
		// OnReload and the base check also agrees. Database links use the base check alone.
		return !((this.DbObject as IOracleObject).Modified).Equals(this.modified) && base.IsNeedReload(); ;
	}

	public override void Compile(bool debug, bool showMessage)
	{
		DbObject dbo = (DbObject)DbObject;
		string typeName = null;
		if (dbo is DbSourceObject) typeName = ((DbSourceObject)dbo).TypeName;
		else if (dbo is OracleTrigger) typeName = "Trigger";
		// Objects that are neither source objects nor triggers cannot be compiled.
		if (typeName == null) throw new ArgumentException();

		DbSourceObject body = null;
		if (dbo is OraclePackage) body = ((OraclePackage)dbo).Body;
		else if (dbo is OracleObjectType) body = ((OracleObjectType)dbo).Body;

		bool haveErrors = false;
		if (this.Modified)
		{
			ServiceManager.Documents.SaveDocument(this, false, null);
			// Saving reports problems through the error list, and any entry for this moniker stops
			// compilation with an error message.
			for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
			{
				if (ServiceManager.ErrorList[i].Moniker == this.Moniker)
				{
					ServiceManager.Messages.ShowError(null, VsUtils.GetCompileMessage(dbo, debug, true, false, false));
					haveErrors = true;
					break;
				}
			}
			
			if (!haveErrors)
			{
				if (body != null) OracleCompiler.Compile((IOracleObject)body, body.TypeName, debug);
				// Without debug, the object itself is not compiled here and only a message is
				// shown.
				if (debug) OracleCompiler.Compile((IOracleObject)dbo, typeName, debug);
				else ServiceManager.Messages.ShowMessage(null, VsUtils.GetCompileMessage(dbo, debug, false, false, false));
			}
		}
		else
		{
			if (body != null) OracleCompiler.Compile((IOracleObject)body, body.TypeName, debug);
			OracleCompiler.Compile((IOracleObject)dbo, typeName, debug);
		}
		((DbObjectHierarchy)DbObject.ConnectionSupport.Hierarchy).ModifyObject(DbObject);
	}
}
