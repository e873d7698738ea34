/*
 * Reads address, city and state rows from the Authors table into a new DataSet, held as a table
 * named products.
 */
using System.Data;
using System.Data.SqlClient;
using System.EnterpriseServices;

namespace Component
{
	public class Simple
	{
		public Simple()
		{
		}

		public DataSet LoadDataSet()
		{
			string mConnection;
			SqlDataAdapter mCommand;
			SqlConnection sqlConn;
			DataSet ds = new DataSet();
			string mQuerystring = "select address, city, state from Authors";
		
			mConnection = "server=localhost;uid=sa;pwd=;database=pubs";
			sqlConn = new SqlConnection(mConnection);
			mCommand = new SqlDataAdapter(mQuerystring, sqlConn);
			// Fill opens the closed connection and closes it again afterwards, so no explicit Open
			// is needed.
			mCommand.Fill(ds, "products");
			return ds;
		}
	}
}
