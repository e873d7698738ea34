using System;
using System.Web;
public partial class UserMapPath : IHttpModule
{
    public String ModuleName
    {
        get { return "UserMapPath"; }
    }

    public void App_BeginRequest(Object sender, EventArgs e)
    {
        // Create HttpApplication and HttpContext objects to 
        // access request and response properties

        HttpApplication app = (HttpApplication)sender;
        HttpContext context = app.Context;

        HttpRequest req = context.Request;
        string path = req.Path;

        // IndexOf gives -1 with no tilde and 0 for a leading one, so neither case is written.
        int pos = path.IndexOf("~");

        if (pos > 0)
        {
            // Length pos - 1 also drops the character before the tilde: for "/a/~b", pos is 3,
            // giving "/a" and "~b".
            string beforeTilde = path.Substring(0, pos - 1);
            string fromTilde = path.Substring(pos);
            context.Response.Write(HttpUtility.HtmlEncode(beforeTilde) + " : " + HttpUtility.HtmlEncode(fromTilde));
        }
    }

    public void Dispose() { }
}
