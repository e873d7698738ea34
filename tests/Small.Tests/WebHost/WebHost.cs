// Stands in for Mono's xsp4 web server, whose Debian 12 build no longer starts (its Mono.Security
// types are gone). Serves ASP.NET applications through System.Web.Hosting on a loopback port.
// Usage: mono WebHost.exe PORT /vdir:physicalDir [/vdir2:physicalDir2 ...]
// The WebHost.exe folder must be on MONO_PATH, so each application's domain finds AppHost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    [Serializable]
    public class Reply
    {
        public int Status;
        public List<string[]> Headers = new List<string[]>();
        public byte[] Body;
    }

    public class AppHost : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public Reply Process(string vdir, string verb, string path, string query, string[][] headers, byte[] body)
        {
            var output = new MemoryStream();
            var wr = new Request(path.Substring(vdir.TrimEnd('/').Length).TrimStart('/'), query, output)
            { Verb = verb, Headers = headers, Body = body };
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne(60000);
            wr.Reply.Body = output.ToArray();
            return wr.Reply;
        }
    }

    class Request : SimpleWorkerRequest
    {
        public string Verb;
        public string[][] Headers;
        public byte[] Body;
        public Reply Reply = new Reply { Status = 200 };
        public ManualResetEvent Done = new ManualResetEvent(false);
        readonly MemoryStream output;
        readonly string file, info;

        public Request(string page, string query, MemoryStream output)
            : base(page, query, TextWriter.Null)
        {
            this.output = output;
            // SimpleWorkerRequest takes all after the page's first '/' as path info; a file in a folder
            // (images/reddot.gif) runs to the first name with an extension, the path info after it.
            int slash = page.IndexOf('/', Math.Max(0, page.IndexOf('.')));
            file = page.IndexOf('.') < 0 || slash < 0 ? page : page.Substring(0, slash);
            info = page.Substring(file.Length);
        }

        public override string GetFilePath() { return HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') + "/" + file; }
        public override string GetPathInfo() { return info; }
        public override string GetUriPath() { return GetFilePath() + info; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, file); }

        public override string GetHttpVerbName() { return Verb; }
        public override byte[] GetPreloadedEntityBody() { return Body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override string GetKnownRequestHeader(int index)
        {
            return Header(GetKnownRequestHeaderName(index));
        }
        public override string GetUnknownRequestHeader(string name) { return Header(name); }
        public override string[][] GetUnknownRequestHeaders()
        {
            return Headers.Where(h => GetKnownRequestHeaderIndex(h[0]) < 0).ToArray();
        }
        string Header(string name)
        {
            var h = Headers.FirstOrDefault(x => string.Equals(x[0], name, StringComparison.OrdinalIgnoreCase));
            return h == null ? null : h[1];
        }
        public override void SendStatus(int statusCode, string statusDescription) { Reply.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value)
        {
            Reply.Headers.Add(new[] { GetKnownResponseHeaderName(index), value });
        }
        public override void SendUnknownResponseHeader(string name, string value)
        {
            Reply.Headers.Add(new[] { name, value });
        }
        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename))
            {
                f.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length];
                output.Write(buffer, 0, f.Read(buffer, 0, buffer.Length));
            }
        }

        public override void EndOfRequest() { Done.Set(); }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var apps = new SortedDictionary<string, AppHost>(Comparer<string>.Create((a, b) => b.Length != a.Length ? b.Length - a.Length : string.CompareOrdinal(a, b)));
            foreach (var arg in args.Skip(1))
            {
                int colon = arg.IndexOf(':');
                string vdir = arg.Substring(0, colon);
                apps[vdir] = (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), vdir, Path.GetFullPath(arg.Substring(colon + 1)));
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(apps, context));
            }
        }

        static void Serve(SortedDictionary<string, AppHost> apps, HttpListenerContext context)
        {
            var req = context.Request;
            var res = context.Response;
            try
            {
                string path = req.Url.AbsolutePath;
                var app = apps.FirstOrDefault(a => path.Equals(a.Key, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(a.Key.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase));
                if (app.Value == null)
                {
                    res.StatusCode = 404;
                    return;
                }
                var body = new MemoryStream();
                req.InputStream.CopyTo(body);
                var headers = req.Headers.AllKeys.Select(k => new[] { k, req.Headers[k] }).ToArray();
                var reply = app.Value.Process(app.Key, req.HttpMethod, path, req.Url.Query.TrimStart('?'), headers, body.ToArray());
                res.StatusCode = reply.Status;
                foreach (var h in reply.Headers)
                {
                    if (h[0].Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
                    if (h[0].Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) res.ContentType = h[1];
                    else res.Headers.Add(h[0], h[1]);
                }
                res.ContentLength64 = reply.Body.Length;
                res.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                res.StatusCode = 500;
            }
            finally
            {
                res.Close();
            }
        }
    }
}
