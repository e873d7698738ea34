/*
 * Wraps read-only queries against a Products table behind one connection string, set by the
 * constructor or the DatabaseConnection property. Each public method first rejects an empty
 * string, then builds its own SqlConnection and SqlDataAdapter and fills a fresh DataSet, so calls
 * share no open connection and may run in any order. Product type filters are passed as the
 * @productType parameter, with null sent as an empty string.
 */
using System;

namespace BusObjectCS
{

    public class QUALELIAProducts
    {

        /// <summary>
        /// Empty means not configured, and every query method throws ArgumentNullException until it
        /// is set.
        /// </summary>
        private string m_DSN;

        public QUALELIAProducts() 
        {
            m_DSN = "";
        }
        public QUALELIAProducts(string DSN) 
        {
            m_DSN = DSN;
        }
        

        public string DatabaseConnection 
        {
            get
            {
                return m_DSN;
            }
            set
            {
                m_DSN = value;
            }
        }

        public System.Data.DataSet GetProducts(string productType)
        {
			 
			// return product info as a dataset
            if (m_DSN == "") throw new ArgumentNullException("DatabaseConnection", "No value for the database connection string");

            System.Data.SqlClient.SqlConnection pConn;
            System.Data.SqlClient.SqlDataAdapter pSqlDataAdapter;
            System.Data.DataSet pDataSet;

            pConn = new System.Data.SqlClient.SqlConnection(m_DSN);
			pSqlDataAdapter = new System.Data.SqlClient.SqlDataAdapter("SELECT * FROM Products WHERE ProductType=@productType", pConn);
			// Null becomes "", so a null type matches only rows whose ProductType is an empty
			// string, not rows where it is NULL.
			pSqlDataAdapter.SelectCommand.Parameters.AddWithValue("@productType", productType ?? "");
            
            pDataSet = new System.Data.DataSet();

            // The connection is not opened here, so Fill opens it itself and closes it again when
            // it finishes.
            pSqlDataAdapter.Fill(pDataSet, "products");

			// return resulting dataset
            return pDataSet;
			
        }

        public System.Data.DataSet GetProductTypes()
        {
			
			// return product types as a dataset
            if (m_DSN == "") throw new ArgumentNullException("DatabaseConnection", "No value for the database connection string");

            System.Data.SqlClient.SqlConnection pConn;
            System.Data.SqlClient.SqlDataAdapter pSqlDataAdapter;
            System.Data.DataSet pDataSet;

            pConn = new System.Data.SqlClient.SqlConnection(m_DSN);
			// Because the connection is opened explicitly, Fill leaves it open, and the finally
			// block closes it even when the query throws.
			pConn.Open();
			pSqlDataAdapter = new System.Data.SqlClient.SqlDataAdapter("SELECT DISTINCT ProductType FROM Products", pConn);

			pDataSet = new System.Data.DataSet();
            try
            {
                pSqlDataAdapter.Fill(pDataSet, "ProdTypes");
            }
            finally
            {
                pConn.Close();
            }

			// return resulting dataset
            return pDataSet;

        }

        public double AveragePrice(string productType)
        {

            if (m_DSN == "") throw new ArgumentNullException("DatabaseConnection", "No value for the database connection string");

            System.Data.SqlClient.SqlConnection pConn;
            System.Data.SqlClient.SqlDataAdapter pSqlDataAdapter;
            System.Data.DataSet pDataSet;
			System.Data.DataTable dt;
			double dblAvgPrice;

			pConn = new System.Data.SqlClient.SqlConnection(m_DSN);
			pConn.Open();
            pSqlDataAdapter = new System.Data.SqlClient.SqlDataAdapter("SELECT AVG(UnitPrice) AS AveragePrice FROM Products WHERE ProductType=@productType", pConn);
			pSqlDataAdapter.SelectCommand.Parameters.AddWithValue("@productType", productType ?? "");
			pDataSet = new System.Data.DataSet();

			try
			{
				pSqlDataAdapter.Fill(pDataSet, "AveragePrice");
			}
			finally
			{
				pConn.Close();
			}
			dt = pDataSet.Tables["AveragePrice"];
			
			// AVG returns one row whose value is DBNull when nothing matches, such as an unknown
			// type, and that case returns 0. So 0 can mean either no matching products or a true
			// average of zero.
			if (dt.Rows.Count > 0 && !(dt.Rows[0]["AveragePrice"] is DBNull))
				dblAvgPrice = (double)dt.Rows[0]["AveragePrice"];
			else
				dblAvgPrice = 0;
			
			return dblAvgPrice;
        }
    }

}
