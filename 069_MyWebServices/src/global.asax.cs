/*
 * Application class for the site, whose constructor only builds the designer component container.
 * Every application and session event handler is empty, so startup, requests, authentication,
 * errors and shutdown follow ASP.NET defaults with no custom logic.
 */
namespace MyWebServices {
    using System;
    using System.ComponentModel;
    using System.Web;
    using System.Web.SessionState;
    
    public class Global : System.Web.HttpApplication
    {
        #region Component Designer generated code
        //Required by the Web Services Designer 
        private IContainer components = null;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion

        public Global()
        {
            InitializeComponent();
        }

        #region Runtime Logic
        /// <summary>
        /// ASP.NET wires these handlers by name, so renaming one silently detaches it from its
        /// event.
        /// </summary>
        public void Application_Start(Object sender, EventArgs e) { }

        public void Session_Start(Object sender, EventArgs e) { }

        public void Application_BeginRequest(Object sender, EventArgs e) { }

        public void Application_AuthenticateRequest(Object sender, EventArgs e) { }

        public void Application_Error(Object sender, EventArgs e) { }

        public void Session_End(Object sender, EventArgs e) { }

        public void Application_End(Object sender, EventArgs e) { }
        #endregion
    }
}
