/*
 * Answers whether a customer with a given username exists by counting matching rows in
 * tblCustomers. The web method forwards to a private helper that opens a connection from the
 * "conn" app setting, runs a parameterized COUNT query and turns the scalar into a bool. Any
 * failure, from configuration to query execution, is reported as false, so false covers both a
 * missing user and an error.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MyWebServices
{
	[System.Web.Services.WebService(Namespace="http://tempuri.org/")]
	public class MySQLServerWebService : System.Web.Services.WebService
	{
		public MySQLServerWebService() {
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
		public bool getResult(string Username) {
			return getLocalResult(Username);
		}

		//The following method returns the result using Local Datalayer
		private bool getLocalResult(string Username) {
			bool ReturnValue = false;
			try
			{
				string strSQL;
				strSQL = "select count(*) from tblCustomers ";
				strSQL = strSQL + " where Username = @Username";
				using (SqlConnection conn = new SqlConnection(ConfigurationSettings.AppSettings["conn"]))
				{
					conn.Open();
					SqlCommand cmd = new SqlCommand(strSQL, conn);
					// A null username is sent as an empty string, which matches only rows whose
					// Username is empty.
					cmd.Parameters.Add("@Username", SqlDbType.NVarChar).Value = Username ?? string.Empty;
					object result = cmd.ExecuteScalar();
					// COUNT(*) comes back as an int boxed in object; for example, 2 converts to
					// 2.0 and gives true, while 0 gives false.
					if (Conversions.ToDouble(result) > 0)
					{
						ReturnValue = true;
					}
					else
					{
						ReturnValue = false;
					}
					conn.Close();
				}
			}
			catch(Exception e)
			{
				ReturnValue = false;
				return ReturnValue;
			}
            return ReturnValue;
		}
	}
}
