/*
 * Application-wide class for the ASP.NET pipeline: the constructor builds a component container
 * through InitializeComponent, and every application, session, request and error handler is empty,
 * so none of these events changes behaviour.
 */
namespace WebApp {
    using System;
    using System.Data.SqlClient;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Microsoft.VisualBasic;

    public class Global : System.Web.HttpApplication {
        /// <summary>
        /// Holds the container created in InitializeComponent; no shown code adds anything to it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Global() {
            InitializeComponent();
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            //
            // CODEGEN: This section is required by the ASP.NET Web Form Designer.
            //
            this.components = new System.ComponentModel.Container();
        }

        public void Application_Start(object sender, System.EventArgs e) {

        }

        public void Session_Start(object sender, System.EventArgs e) {

        }

        public void Application_BeginRequest(object sender, System.EventArgs e) {

        }

        public void Application_AuthenticateRequest(object sender, System.EventArgs e) {

        }

        public void Application_Error(object sender, System.EventArgs e) {

        }

        public void Session_End(object sender, System.EventArgs e) {

        }

        public void Application_End(object sender, System.EventArgs e) {

        }
    }
}
