/*
 * Exposes a web method that runs a caller-supplied SQL query against the database named by the
 * "conn" app setting and returns the rows as a DataSet. The web method only delegates to a public
 * helper that does the work, so the same query path can also be called in-process. Any exception
 * along the way yields null instead of a result.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Configuration;

namespace MyWebServices
{
	[System.Web.Services.WebService(Namespace="http://tempuri.org/")]
	public class MyDataSetWebService : System.Web.Services.WebService
	{
		public MyDataSetWebService() {
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
		#region Component Designer generated code
		//Required by the Web Services Designer 
		private IContainer components = null;
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		[WebMethod]
		//The following method returns the result using the WS
		public DataSet getDataSet(string strSQL) {
			return getLocalDataSet(strSQL);
		}

		//The following method returns the result using Local Datalayer
		public DataSet getLocalDataSet(string strSQL) {
			System.Data.DataSet ReturnValue = null;
			System.Data.DataSet ds;
			  
			ds = new DataSet();
		    
			try
			{
				 string strConn = ConfigurationSettings.AppSettings["conn"];
	            
				 SqlConnection objConn = new SqlConnection(strConn);
	            
				 SqlDataAdapter objAdapter = new SqlDataAdapter(strSQL, objConn);
				 // Fill opens and closes the connection itself. The table is named after the query
				 // text, so ds.Tables[strSQL] retrieves it.
				 objAdapter.Fill(ds, strSQL);
			}
			catch(Exception e)
			{
				return ReturnValue;
			}
			ReturnValue = ds;
			return ReturnValue;
	    }
	}
}
