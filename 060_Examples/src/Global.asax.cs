/*
 * ASP.NET application class whose handlers are bound by name to application, session and request
 * events; each handler is empty, so those events run no custom code here.
 */
using System;
using System.Web;
using System.Web.SessionState;

namespace Examples
{
	public partial class Global : System.Web.HttpApplication
	{
		public Global()
		{
			InitializeComponent();
		}	
		
		public void Application_Start(Object sender, EventArgs e)
		{

		}
 
		public void Session_Start(Object sender, EventArgs e)
		{

		}

		public void Application_BeginRequest(Object sender, EventArgs e)
		{

		}

		public void Application_AuthenticateRequest(Object sender, EventArgs e)
		{

		}

		/// <summary>
		/// With an empty body, unhandled request errors get ASP.NET's default error handling.
		/// </summary>
		public void Application_Error(Object sender, EventArgs e)
		{

		}

		public void Session_End(Object sender, EventArgs e)
		{

		}

		public void Application_End(Object sender, EventArgs e)
		{

		}
			
	}
}
