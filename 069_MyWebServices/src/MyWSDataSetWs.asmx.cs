/*
 * Relays a SQL string to the remote AccessDataSet operation through the YourWebService proxy and
 * returns the DataSet it sends back. The web method delegates to a public helper that builds a
 * fresh proxy on every call, so the endpoint is read from configuration each time. Any exception,
 * including network or SOAP faults, becomes a null result.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using MyWebServices.MyASPX;

namespace MyWebServices
{
	[WebService(Namespace = "http://tempuri.org/")]
	public class MyWSDataSetWs : System.Web.Services.WebService
	{
		public MyWSDataSetWs()
		{
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}

		#region Component Designer generated code
		//Required by the Web Services Designer
		private IContainer components;
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
                    components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		[WebMethod]
		//The following method returns the result using the WS
		public DataSet getWSDataSet(string strSQL) {
			return getLocalWSDataSet(strSQL);
		}

		//The following method returns the result using the remote web service
		public DataSet getLocalWSDataSet(string strSQL) {
			DataSet ReturnValue = null;
			DataSet ds;

			ds = new DataSet();

			try
			{
				YourWebService objWebService = new YourWebService();
				// A null reply from the service passes through unchanged.
				ds = objWebService.AccessDataSet(strSQL);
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
