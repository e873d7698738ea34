using System;
using System.Web;
public partial class UserMapPath
{
    public void Init(HttpApplication app)
    {
        app.BeginRequest += new EventHandler(App_BeginRequest);
    }
}
