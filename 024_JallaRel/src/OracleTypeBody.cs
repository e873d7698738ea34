/*
 * Models an Oracle object type body in the same way as the package body: it loads from a catalog
 * row, fetches source on Describe, builds CREATE DDL from source or a skeleton, drops on delete,
 * and copies itself into clones. Describe also raises change and children-invalidated events after
 * fetching, so an open document for this object can reload. CopyTo carries the source text and
 * extra info along with times, status and the owning type.
 */
using System;
using System.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class OracleTypeBody: DbSchemaObject
{
	private DateTime createdTime;
	private DateTime changedTime;
	private string status;
	private OracleObjectType objectType;
	private OracleSchema schema;

	//*****************************************************************************
	#region Constructors and Destructor

	public OracleTypeBody(string name, OracleSchema schema, 
		IDataConnectionSupport connectionSupport): 
		base(name, schema.Name, connectionSupport)
	{
		typeName = "Object Type Body";
		imageIndex = 16;
		// Fixes the kind and the TYPE and BODY keywords used to rewrite owners in fetched source.
		this.schema = schema;
		relatedObject = null;
		sessionOptions = UiStrings.DefaultSessionOptions();
		SetObjectKind("TYPE BODY");
		keywords = new string[] { "TYPE", "BODY" };
		startSyntax = SqlSyntax.BodyStart;
		endSyntax = SqlSyntax.BodyEnd;
	}

	public OracleTypeBody(IDataReader dataReader, OracleSchema schema, 
		IDataConnectionSupport connectionSupport): 
		this("", schema, connectionSupport)
	{
		// Starts with an empty name and fills every field from the row.
		LoadFromReader(dataReader);
	}

	#endregion

	//*****************************************************************************
	#region Properties

	public DateTime GetCreatedTime()
	{
		return createdTime;
	}

	public void SetCreatedTime(DateTime value)
	{
		createdTime = value;
	}

	public DateTime GetChangedTime()
	{
		// Equal created and changed times give DateTime.MinValue; a differing change time is
		// returned unchanged.
		if(DateTime.Compare(changedTime, createdTime) == 0)
			return DateTime.MinValue;
		return changedTime; 
	}

	public void SetChangedTime(DateTime value)
	{
		changedTime = value;
	}

	public override string GetQualifiedName()
	{
		// Joins the connection text, the owner and the object types node label with backslashes.
		return string.Format("{0}\\{1}\\{2}", 
			ServiceManager.Connections.GetConnection(ConnectionSupport).Text,
			Owner, UiStrings.ObjectTypesNode());
	}

	public string GetStatus()
	{
		return status;
	}

	public void SetStatus(string value)
	{
		status = value;
	}

	public OracleObjectType GetObjectType()
	{
		return objectType;
	}

	public void SetObjectType(OracleObjectType value)
	{
		objectType = value;
	}

	#endregion

	//*****************************************************************************
	#region Methods

	public override void Describe()
	{
		ServiceManager.Wait.Start();
		try
		{
			DescribeBase();
			// Events are raised only after the new source is stored; an unmodified
			// DbObjectDocument showing this object reverts in response.
			ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
			ServiceManager.DbObjectEvents.OnChildrenInvalidated(this);
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	protected override void LoadFromReader(IDataReader dataReader)
	{
		Name = dataReader.GetString(0);
		// Owner comes from column 4 here, where the package body reads column 5; 0 is name, 1
		// status, 2 and 3 the times.
		Owner = dataReader.GetString(4);
		SetStatus(dataReader.GetString(1));
		// INVALID status sets overlay 130; any other status clears it with -1.
		if (GetStatus() == "INVALID")
			OverlayIndex = 130;
		else
			OverlayIndex = -1;
		object obj;
		obj = dataReader.GetValue(2);
		SetCreatedTime((DateTime)obj);
		obj = dataReader.GetValue(3);
		SetChangedTime((DateTime)obj);
	}

	public override string GetDdl()
	{
		// Existing objects are replaced; one not yet created uses plain CREATE.
		if (!IsNotCreated)
			return "CREATE OR REPLACE " + GetSourceText();
		return "CREATE " + GetSourceText();
	}

	protected override string GetSourceText()
	{
		if (sql != "")
			return sql;
		// Fetched source takes precedence; the skeleton ends with a bare END; without a name.
		return string.Format("TYPE BODY {0} AS{1}{1}END;", FullName, Environment.NewLine);
	}

	private void DescribeBase()
	{
		// Fetches source through the schema, then rewrites owner references with the type-body
		// keywords.
		sql = schema.GetSourceText(GetSchemaOrNull(), Name, Owner);
		sql = DbScriptHelper.ReplaceOwner(sql, Owner, keywords);
	}

	public override object Clone()
	{
		OracleTypeBody typeBody =  new OracleTypeBody(Name, schema, ConnectionSupport);
		CopyTo2(typeBody);
		return typeBody;
	}

	public override void CopyTo(DbObject target)
	{
		base.CopyTo(target);
		OracleTypeBody typeBody = (OracleTypeBody)target;
		typeBody.createdTime = createdTime;
		typeBody.changedTime = changedTime;
		typeBody.status = status; 
		typeBody.objectType = objectType;
		typeBody.IsNotCreated = IsNotCreated;
		// Source text and extra info are copied too, so a clone keeps the fetched text.
		typeBody.sql = sql;
		typeBody.extraInfo = extraInfo;
	}

	public override void ApplyBodyName()
	{
		base.ApplyBodyName();
		if (!IsNotCreated)
			objectType.BodyName = Name;
	}

	public override string GetDisplayName()
	{
		// In all-objects schema mode the display name is prefixed with the owner and a dot.
		if (((OracleDataConnectionSupport)ConnectionSupport).SchemaType == SchemaType.AllObjects)
			return Owner + "." + base.Name;
		return base.Name;
	}

	public override bool CanDeleteNode() { return true; }

	public override INode[] GetChildNodes()
	{
		// A type body has no child nodes, whether or not it is created.
		if (IsNotCreated)
			return new INode[0];

		INode[] nodesEmpty = new INode[0];
		return nodesEmpty;
	}

	public override bool CanEdit() { return true; }
	public override bool CanCopy() { return true; }

	public override void OnDelete()
	{
		ServiceManager.Wait.Start();
		try
		{
			// Drops the type body by full name, runs the base delete, raises a change event and
			// writes a dropped message; the wait indicator stops in finally.
			ConnectionSupport.ExecuteNonQuery("DROP TYPE BODY " + FullName);
			base.OnDelete();
			ServiceManager.DbObjectEvents.OnDbObjectChanged(this);	
			ServiceManager.Output.OutputString(
				string.Format(ResourceStrings.ObjectDropped(), FullName));
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	public override void OnDoubleClick()
	{
		OpenDocument();		
	}

	#endregion
}
