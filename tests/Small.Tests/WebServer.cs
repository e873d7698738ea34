using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace Small.Tests
{
    /// <summary>
    /// Serves the web parts on loopback with WebHost (the stand-in for xsp4) for the tests of the "web" collection,
    /// and stops it at the end. The port is the one 069_MyWebServices/web.config names for 080's service.
    /// </summary>
    public sealed class WebServer : IDisposable
    {
        public const int Port = 18089;
        public static readonly string Root = FindRoot();
        private readonly Process host;

        public WebServer()
        {
            string hostDir = Path.Combine(Root, "tests", "Small.Tests", "WebHost", "bin");
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(hostDir, "WebHost.exe") + "\" " + Port
                + App("/examples", "060_Examples") + App("/mywebservice", "062_MyWebService") + App("/webapp", "066_WebApp")
                + App("/mywebservices", "069_MyWebServices") + App("/part073", "073_part") + App("/part079", "079_part")
                + App("/yourwebservices", "080_YourWebServices") + App("/brivavan", "084_BrivaVan") + App("/dorbevel", "086_Dorbevel"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["MONO_PATH"] = hostDir;
            host = Process.Start(start);
            var ready = host.StandardOutput.ReadLineAsync();
            if (!ready.Wait(TimeSpan.FromSeconds(90)) || ready.Result == null)
            {
                Dispose();
                throw new InvalidOperationException("WebHost did not start");
            }
        }

        private static string App(string vdir, string part)
        {
            return " \"" + vdir + ":" + Path.Combine(Root, part) + "\"";
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Backend.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>Sends a request to the server and returns the status code and the body.</summary>
        public static (int Status, string Body) Send(string path, string method = "GET", string body = null,
            string contentType = "application/x-www-form-urlencoded", string soapAction = null)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + path);
            request.Method = method;
            request.Timeout = 120000;
            if (soapAction != null)
                request.Headers["SOAPAction"] = "\"" + soapAction + "\"";
            if (body != null)
            {
                request.ContentType = contentType;
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return ((int)response.StatusCode, reader.ReadToEnd());
        }

        /// <summary>Calls a web method by SOAP 1.1 (namespace http://tempuri.org/) and returns the response body.</summary>
        public static (int Status, string Body) Soap(string path, string method, string parameters)
        {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + method + " xmlns=\"http://tempuri.org/\">" + parameters + "</" + method + ">"
                + "</soap:Body></soap:Envelope>";
            return Send(path, "POST", envelope, "text/xml; charset=utf-8", "http://tempuri.org/" + method);
        }

        public void Dispose()
        {
            if (!host.HasExited)
                host.Kill();
            host.WaitForExit(10000);
            host.Dispose();
        }
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebServer>
    {
    }
}
