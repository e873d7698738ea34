/*
 * Holds the application and session lifecycle handlers that ASP.NET calls by name on this
 * HttpApplication subclass. Every handler is empty, so the only work done is the constructor
 * building a components container.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

namespace MyWebService
{
	public class Global : System.Web.HttpApplication
	{
		private System.ComponentModel.IContainer components;

		public Global()
		{
			// Runs on every construction and gives components a new, empty Container.
			InitializeComponent();
		}	
		
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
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
