using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Examples
{
	/// <summary>
	/// Code-behind for the login form. Nothing checks the user name or password yet.
	/// </summary>
	public class WebForm1 : System.Web.UI.Page
	{
		/// <summary>
		/// Each field's name must match a control ID in the markup, or the field stays null.
		/// </summary>
		protected System.Web.UI.WebControls.TextBox txtPWD;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button cmdLogin;
		protected System.Web.UI.WebControls.TextBox txtUser;
		protected System.Web.UI.WebControls.Label lbUser;
		protected System.Web.UI.WebControls.Label lbPWD;

		public WebForm1()
		{
			// The handlers are attached here by hand. If the page also wires events by name, they
			// could run twice.
			this.Init += new System.EventHandler(Page_Init);
			this.Load += new System.EventHandler(Page_Load);
		}

		#region Web Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		private void Page_Init(object sender, EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			// 
			InitializeComponent();
		}

	

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
