// Stand-in for the IDE's development web server WebDev.WebServer.exe, which is not on this machine.
// Takes /port:N /path:"<physical path>" /virtual:"<virtual path>" and serves that ASP.NET application
// on http://localhost:N/ through Mono's own ASP.NET runtime until its process is killed.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace WebDevServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var options = args.ToDictionary(a => a.Substring(1, a.IndexOf(':') - 1), a => a.Substring(a.IndexOf(':') + 1));
            string path = Path.GetFullPath(options["path"]);
            // The application's domain loads the host class's assembly from the application's bin/.
            string exe = typeof(Host).Assembly.Location;
            // Unlike the IDE's server, which leaves the application's files alone, this writes a
            // copy of its own executable into the application's bin folder and overwrites any file
            // there with the same name.
            File.Copy(exe, Path.Combine(path, "bin", Path.GetFileName(exe)), true);
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/" + options["virtual"].Trim('/'), path);
            host.Serve(int.Parse(options["port"]));
        }
    }

    public class Host : MarshalByRefObject
    {
        public void Serve(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            while (true)
            {
                // Requests are handled one at a time on this thread, so a slow request holds up
                // every later one. The IDE's server handles its connections in parallel.
                HttpRuntime.ProcessRequest(new WorkerRequest(listener.GetContext()));
            }
        }
    }

    public class WorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext _context;
        private readonly MemoryStream _posted = new MemoryStream();
        private readonly MemoryStream _body = new MemoryStream();

        public WorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.Substring(1), context.Request.Url.Query.TrimStart('?'), null)
        {
            _context = context;
            context.Request.InputStream.CopyTo(_posted);
        }

        public override string GetHttpVerbName() { return _context.Request.HttpMethod; }
        public override string GetRawUrl() { return _context.Request.RawUrl; }
        public override int GetLocalPort() { return _context.Request.LocalEndPoint.Port; }
        public override byte[] GetPreloadedEntityBody() { return _posted.ToArray(); }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            return _context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return _context.Request.Headers.AllKeys.Where(k => GetKnownRequestHeaderIndex(k) < 0)
                           .Select(k => new[] { k, _context.Request.Headers[k] }).ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            _context.Response.StatusCode = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name != "Content-Length") _context.Response.AddHeader(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { _body.Write(data, 0, length); }
        public override void FlushResponse(bool finalFlush) { }

        public override void EndOfRequest()
        {
            _context.Response.ContentLength64 = _body.Length;
            _body.WriteTo(_context.Response.OutputStream);
            _context.Response.Close();
        }
    }
}
