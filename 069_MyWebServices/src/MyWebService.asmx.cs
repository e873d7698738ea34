/*
 * Two small stateless web methods: one joins two strings with a space, the other applies a
 * one-character arithmetic operator to two doubles.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Web.Services;
using Microsoft.VisualBasic;

namespace MyWebServices
{
	[System.Web.Services.WebService(Namespace="http://tempuri.org/")]
	public class MyWebService : System.Web.Services.WebService
	{
		public MyWebService() {
			//CODEGEN: This call is required by the ASP.NET Web Services Designer
			InitializeComponent();
		}
		#region Component Designer generated code
		//Required by the Web Services Designer 
		private IContainer components = null;


		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent() {
		}

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		[WebMethod]
		public string AandB( string strA, string strB )
		{
			object strResult;
			// Null operands concatenate as empty strings, so (null, "b") gives " b".
			strResult = strA+" "+strB;
			return ((string) (System.Convert.ToString(strResult)));
		}

		[WebMethod]
		public double Toan(double A, double B, string Oper) {
            string op;
            switch ((op = Oper)) {
				case "+":
					  return A+B;
                
                case "-":
					  return A-B;
                
                case "*":
					  return A*B;
            }

            // Any operator other than +, - or *, including null, falls through to division.
            // Doubles do not throw here, so 1/0 gives Infinity and 0/0 gives NaN.
            return A / B;
		}
	}
}
