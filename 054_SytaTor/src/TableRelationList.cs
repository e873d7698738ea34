/*
 * Presents each table of a DataSet as a master row with one unnamed detail relation, whose detail
 * list is that table's default view. The table names are captured once in the constructor.
 * GetDetailList raises the before and after events around large tables.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.Data;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

#region TableRelationList

internal class TableRelationList : ArrayList, DevExpress.Data.IRelationList
{
	DataSet dataSet;

	//event handlers
	EventHandler detailsStart;
	EventHandler detailsEnd;

	public TableRelationList(DataSet dataSet)
	{
		this.dataSet = dataSet;
		// One entry per table, in the DataSet's table order at construction time; tables added
		// later are not listed.
		foreach(DataTable table in this.dataSet.Tables)
			this.Add(new DataTableName(table.TableName));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddBeforeDetailList(EventHandler handler)
	{
		detailsStart += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveBeforeDetailList(EventHandler handler)
	{
		detailsStart -= handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void AddAfterDetailList(EventHandler handler)
	{
		detailsEnd += handler;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void RemoveAfterDetailList(EventHandler handler)
	{
		detailsEnd -= handler;
	}

	string DevExpress.Data.IRelationList.GetRelationName(int index, int relationIndex)
	{
		return "";
	}

	int DevExpress.Data.IRelationList.RelationCount
	{
		get{return 1;}
	}

	System.Collections.IList DevExpress.Data.IRelationList.GetDetailList(int index, int relationIndex)
	{
		// Looks the table up by its stored name. The table must implement IDbDataTable, because
		// the record count checks below cast it to that type.
		DataTable table = this.dataSet.Tables[this[index].Name];
        // Both events fire only above 1000 records: a table of 1500 raises them, while exactly
        // 1000 does not.
        if (detailsStart != null && ((IDbDataTable)table).RecordCount > 1000)
			detailsStart(this, new EventArgs());
		IList res = table.DefaultView;
		if (detailsEnd != null && ((IDbDataTable)table).RecordCount > 1000)
			detailsEnd(this, new EventArgs());
		return res;
	}

	bool DevExpress.Data.IRelationList.IsMasterRowEmpty(int index, int relationIndex)
	{
		return false;
	}

    /// <summary>
    /// Typed view over the base list. An entry that is not a DataTableName makes the cast throw.
    /// </summary>
    public new virtual DataTableName this[int index]
    {
        get { return (DataTableName)base[index]; }
    }
	
}	

#endregion
