/*
 * Adds Oracle server message reporting to an object document. After binding it listens to the
 * connection's InfoMessage event, forwards messages only while a save runs, and removes the
 * handler before base disposal.
 */
using System.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;

internal class OracleDbObjectDocument: DbObjectDocument
{
	private InfoMessageHandler connectionError;

	void OnError(object sender, InfoMessageEventArgs e)
	{
		if (saveProcessing)
			DbScriptHelper.ReportInfoMessage(this, (ExecutionState)null, (IDbCommand)sender, e);
	}
	
	public override void OnDisposing()
	{
		if (GetDbObject() != null && connectionError != null)
			((OracleDataConnectionSupport)GetDbObject().ConnectionSupport).InfoMessage -= connectionError;
		base.OnDisposing();
	}

	public override void BindDbObject(DbObject dbObject)
	{
		base.BindDbObject(dbObject);
		connectionError = new InfoMessageHandler(OnError);
		((OracleDataConnectionSupport)GetDbObject().ConnectionSupport).InfoMessage += connectionError;
	}

	public OracleDbObjectDocument()
	{
		// Null marks an unbound document, so OnDisposing skips the unsubscribe.
		connectionError = null;
	}
}
