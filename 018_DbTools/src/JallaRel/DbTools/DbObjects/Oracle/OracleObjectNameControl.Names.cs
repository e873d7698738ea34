using System.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	// The name loading of OracleObjectNameControl, which its type setter and name drop-down call and which
	// stands nowhere in the tree: the names of the chosen object type are read once per type with the
	// type's query (name, owner) and the names of the chosen owner are listed.
	internal partial class OracleObjectNameControl
	{
		private void ReloadNames(bool force)
		{
			if (connectionSupport == null || !sqlNames.Contains(objectType) || !(force || needToUpdate))
				return;
			if (dataSet == null)
				dataSet = new DataSet();
			DataTable names = dataSet.Tables[objectType];
			if (names == null || force)
			{
				if (names != null)
					dataSet.Tables.Remove(names);
				names = dataSet.Tables.Add(objectType);
				names.Columns.Add("Name");
				names.Columns.Add("Owner");
				using (IDataReader reader = QueryHelper.ExecuteReader(connectionSupport, (string)sqlNames[objectType]))
				{
					while (reader.Read())
						names.Rows.Add(reader.GetValue(0).ToString(), reader.GetValue(1).ToString());
				}
			}
			isUpdating = true;
			cbName.Items.Clear();
			foreach (DataRow row in names.Rows)
				if ((string)row["Owner"] == cbOwner.Text)
					cbName.Items.Add(row["Name"]);
			if (showDataTypes)
				UpdateDataTypes();
			isUpdating = false;
			needToUpdate = false;
		}
	}
}
