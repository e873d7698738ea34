/*
 * Exposes a data set's tables as a list of their names, taken in table order when constructed.
 * Through IRelationList each entry has one unnamed relation, never reported empty, whose detail
 * list is the named table's DefaultView.
 */
using DevExpress.Data;
using System.Collections;
using System.Data;
using JallaRel.DbTools;

namespace JallaRel.DbTools
{
	internal class DataTableName
	{
		private string name;
		public DataTableName(string name)
		{	
			this.name = name;
		}
		public string Name
		{
			get
			{
				return name;
			}
		}
	}
}

/// <summary>
/// Lists the tables of a data set, each table serving as the detail list of its row.
/// </summary>
internal class DataTableNameList : ArrayList, IRelationList
{
	private DataSet dataSet;

	public DataTableNameList(DataSet dataSet)
	{
		this.dataSet = dataSet;
		foreach (DataTable t in dataSet.Tables)
		{
			Add(new DataTableName(t.TableName));
		}
	}

	string IRelationList.GetRelationName(int index, int relationIndex)
	{
		return "";
	}

	int IRelationList.RelationCount
	{
		get
		{
			return 1;
		}
	}

	IList IRelationList.GetDetailList(int index, int relationIndex)
	{
		return dataSet.Tables[this[index].Name].DefaultView;
	}

	bool IRelationList.IsMasterRowEmpty(int index, int relationIndex)
	{
		return false;
	}

	/// <summary>
	/// Typed read-only indexer that hides ArrayList's; the cast throws if an item other than a
	/// DataTableName was added.
	/// </summary>
	public virtual new DataTableName this[int index]
	{
		get
		{
			return (DataTableName)base[index];
		}		
	}
}
