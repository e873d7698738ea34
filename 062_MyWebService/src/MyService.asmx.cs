/*
 * Exposes two SOAP web methods that look up a username in tblCustomers. Both read the connection
 * string from the "cons" app setting and bind the username as a SQL parameter. getResults answers
 * with a yes/no existence check; doIts returns the matching rows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using System.Configuration ;

namespace MyWebService
{
	[WebService(Namespace="http://tempuri.org/")]
	public class MyService : System.Web.Services.WebService
	{
		private System.ComponentModel.IContainer components;

		public MyService()
		{
			InitializeComponent();
		}

		
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);		
		}
	
		[WebMethod]
	public bool getResults(string Username)
	{
		// Delegates to the private getResult, so that method holds the whole query logic.
		return getResult(Username);
	}private bool getResult(string Username)
		{
		bool returnValue = false;
		try
		{
			// Built in three parts that concatenate to one statement ending in the @Username
			// placeholder.
			string sql ="select count(*) from tblCustomers ";
			sql += " where Username = ";
			sql += "@Username";
			//declare and open a new connection
			using (SqlConnection cn = new SqlConnection(ConfigurationSettings.AppSettings["cons"]))
			{
			cn.Open();
			//declare command
			SqlCommand cmd = new SqlCommand(sql,cn);
			// A null username is bound as an empty string, so it matches only rows whose Username
			// is ''.
			cmd.Parameters.AddWithValue("@Username", Username ?? string.Empty);
			//assign the result to the object
			object count = cmd.ExecuteScalar();
			//if there is anything return true else false
			if(Convert.ToInt32(count) > 0)
				returnValue = true;
			else
			{
				returnValue = false;
			}
			//close the connection
			cn.Close();
			}
		}
		catch(Exception e)
		{
			// Any failure, such as a missing setting or a database error, also returns false, so
			// callers cannot tell it apart from no match.
			returnValue = false;
		}
		return returnValue;
		}

	[WebMethod]
	public DataSet doIts(string Username)
	{
		
		return doIt(Username);
		
	}

	/// <summary>
	/// Unlike getResult, this has no try/catch, so database errors reach the caller of doIts.
	/// </summary>
	public DataSet doIt(string Username)
	{

		string sql="select * from tblCustomers ";
		sql += " where Username = ";
		sql += "@Username";

		DataSet ds = new DataSet();
		SqlConnection connection = new SqlConnection(ConfigurationSettings.AppSettings["cons"]);
		var dataAdapter = new SqlDataAdapter(sql, connection);
		dataAdapter.SelectCommand.Parameters.AddWithValue("@Username", Username ?? string.Empty);
		var cmd = new SqlCommandBuilder(dataAdapter);
		// Fill opens and closes the closed connection itself and stores the rows in a table named
		// "tblCustomers".
		dataAdapter.Fill(ds,"tblCustomers");
		return ds;
	}

}
}
