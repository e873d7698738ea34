/*
 * ASP.NET application class whose helper returns the current UTC time as text.
 */
using System;
using System.Web;

// tag::code[]

public class MyApplication : System.Web.HttpApplication {
    public MyApplication() {
    }

    public string CurrentTime() {
        // The "r" format gives RFC1123 text, which is always marked GMT.
        string CurrentTime = System.DateTime.UtcNow.ToString("r");
        return CurrentTime;
    }
}
// end::code[]
