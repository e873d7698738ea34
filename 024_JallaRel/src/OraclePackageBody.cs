/*
 * Models an Oracle package body as a schema object. It loads name, owner, status and times from a
 * catalog row and fetches its source text on Describe. It builds CREATE DDL from that source or
 * from a skeleton, drops itself on delete, and checks the catalog for an existing body of its
 * name. The constructor fixes the object kind and keywords, which are used when owner references
 * in fetched source are rewritten.
 */
using System;
using System.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;


using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class OraclePackageBody: DbSchemaObject
{
	private DateTime createdTime;
	private DateTime changedTime;
	private OraclePackage package;
	private string status;
	private OracleSchema schema;

	//*****************************************************************************
	#region Constructors and Destructor

	public OraclePackageBody(string name, OracleSchema schema, IDataConnectionSupport connectionSupport): 
		base(name, schema.Name, connectionSupport)
	{
		typeName = "Package Body";
		this.schema = schema;
		imageIndex = 22;
		relatedObject = null;
		sessionOptions = UiStrings.DefaultSessionOptions();
		SetObjectKind("PACKAGE BODY");
		keywords = new string[] { "PACKAGE", "BODY" };
		startSyntax = SqlSyntax.BodyStart;
		endSyntax = SqlSyntax.BodyEnd;
	}

	public OraclePackageBody(IDataReader dataReader, OracleSchema schema, IDataConnectionSupport connectionSupport): 
		this("", schema, connectionSupport)
	{
		// The reader constructor starts with an empty name and fills every field from the row.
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
		// A change time equal to the creation time is reported as DateTime.MinValue: created and
		// changed both at 10:00 gives MinValue, while a later change time is returned unchanged.
		if(DateTime.Compare(changedTime, createdTime) == 0)
			return DateTime.MinValue;
		return changedTime; 
	}

	public void SetChangedTime(DateTime value)
	{
		changedTime = value;
	}

	public OraclePackage GetPackage()
	{
		return package;
	}

	public void SetPackage(OraclePackage value)
	{
		package = value;
	}

	public override string GetQualifiedName()
	{
		// Joins the connection text, the owner and the packages node label with backslashes.
		return string.Format("{0}\\{1}\\{2}", 
			ServiceManager.Connections.GetConnection(ConnectionSupport).Text,
			Owner, UiStrings.PackagesNode());
	}

	public string GetStatus()
	{
		return status;
	}

	public void SetStatus(string value)
	{
		status = value;
	}

	#endregion

	//*****************************************************************************
	#region Methods

	public override ChildFactory CreatePropertyPage()
	{
		OracleObjectEditor editor = (OracleObjectEditor)base.CreatePropertyPage();
		// Error checking is turned off in the editor that package bodies use.
		editor.SetErrorCheckEnabled(false);
		return editor;
	}

	public override void Describe()
	{
		// The wait indicator is stopped in finally even if fetching the source throws.
		ServiceManager.Wait.Start();

		try
		{
			DescribeBase();
		}
		finally
		{
			ServiceManager.Wait.Stop();
		}
	}

	public override bool CanCreate()
	{
		IDataReader reader = null;
		bool result = false;
		try
		{
			// Owner and name are embedded as SQL literals with quotes doubled; both sides of the
			// name test are lowercased so it ignores case, while the owner must match exactly.
			reader = ConnectionSupport.ExecuteReader(
				String.Format(
					"SELECT object_name FROM sys.all_objects o " +
					"WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", 
					EscapeLiteral(Owner), "PACKAGE BODY", EscapeLiteral(Name.ToLower())));
			// Any returned row makes the result true; the reader is closed in finally.
			while (reader.Read()) {
				result = true;
			}
		}
		finally 
		{
			if (reader != null) 
				reader.Close();
		}
		return result;
	}

	private static string EscapeLiteral(string value)
	{
		if (value == null)
			return null;
		// Doubles each single quote, so a'b becomes a''b; null passes through unchanged.
		return value.Replace("'", "''");
	}

	private void DescribeBase()
	{
		// Fetches the source through the schema, then rewrites owner references using the PACKAGE
		// and BODY keywords.
		sql = schema.GetSourceText(GetSchemaOrNull(), Name, Owner);
		sql = DbScriptHelper.ReplaceOwner(sql, Owner, keywords);
	}

	protected override void LoadFromReader(IDataReader dataReader)
	{
		// Column positions: 0 name, 1 status, 2 created time, 3 changed time, 5 owner; the time
		// values are cast directly to DateTime.
		Name = dataReader.GetString(0);
		Owner = dataReader.GetString(5);
		SetStatus(dataReader.GetString(1));
		// INVALID status sets overlay 130; any other status clears the overlay with -1.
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

	protected override string GetSourceText()
	{
		// Fetched source takes precedence; with none, a skeleton body is built whose END carries
		// the quoted name.
		if (sql != "")
			return sql;
		return string.Format("PACKAGE BODY {0} AS{1}{1}END {2};", FullName, Environment.NewLine, IdentifierQuoter.GetInstance().GetSourceIdentifier(Name));
	}

	public override string GetDdl()
	{
		// An existing object is replaced; one not yet created uses plain CREATE.
		if (!IsNotCreated)
			return "CREATE OR REPLACE " + GetSourceText();
		return "CREATE " + GetSourceText();
	}

	public override void CopyTo(DbObject target)
	{
		base.CopyTo(target);
		OraclePackageBody packageBody = (OraclePackageBody)target;
		packageBody.createdTime = createdTime;
		packageBody.changedTime = changedTime;
		packageBody.package = package;
		packageBody.status = status;
		packageBody.IsNotCreated = IsNotCreated;
	}

	public override object Clone()
	{
		OraclePackageBody packageBody =  new OraclePackageBody(Name, schema, ConnectionSupport);
		CopyTo2(packageBody);
		return packageBody;
	}

	public override void ApplyBodyName()
	{
		base.ApplyBodyName();
		// Only a body that already exists writes its name back to the owning package.
		if (!IsNotCreated)
			package.BodyName = Name;
	}

	public override string GetDisplayName()
	{
		// In all-objects schema mode the owner is prefixed: owner HR and name PKG give HR.PKG.
		if (((OracleDataConnectionSupport)ConnectionSupport).SchemaType == SchemaType.AllObjects)
			return Owner + "." + base.Name;
		return base.Name;
	}

	public override bool CanDeleteNode() { return true; }

	public override INode[] GetChildNodes()
	{
		// A package body has no child nodes, whether or not it is created.
		if (IsNotCreated) return new INode[0];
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
			// Drops the body by its full name, then runs the base delete, raises a change event
			// and writes a dropped message; the wait indicator stops in finally.
			ConnectionSupport.ExecuteNonQuery("DROP PACKAGE BODY " + FullName);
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
