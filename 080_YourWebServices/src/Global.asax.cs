/*
 * Wires up the ASP.NET application and session lifecycle events; every handler is empty, so the
 * only work is the constructor creating a component container.
 */
namespace YourWebServices;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;

public class Global : HttpApplication
{
    private IContainer components;

    /// <summary>
    /// ASP.NET may build several application instances, and each one runs InitializeComponent and
    /// gets its own container.
    /// </summary>
    public Global()
    {
        InitializeComponent();
    }

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new Container();
    }

    public void Application_Start(object sender, EventArgs e)
    {
    }

    public void Session_Start(object sender, EventArgs e)
    {
    }

    public void Application_BeginRequest(object sender, EventArgs e)
    {
    }

    public void Application_AuthenticateRequest(object sender, EventArgs e)
    {
    }

    public void Application_Error(object sender, EventArgs e)
    {
    }

    public void Session_End(object sender, EventArgs e)
    {
    }

    public void Application_End(object sender, EventArgs e)
    {
    }
}
