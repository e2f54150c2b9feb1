// Serves the pages of this folder through ASP.NET under Mono on http://localhost:PORT/.
// It stands in for xsp4, which on Debian 12 (Mono 6.8, mono-xsp4 4.2) stops at start with a TypeLoadException.
// Build and run from this folder: mcs Serve.cs -r:System.Web -out:bin/Serve.exe && mono bin/Serve.exe 8080
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

public class Serve : MarshalByRefObject
{
	class Request : SimpleWorkerRequest
	{
		HttpListenerRequest req;
		byte[] body;
		public Request(HttpListenerRequest req, byte[] body, TextWriter output)
			: base(req.Url.AbsolutePath.TrimStart('/'), req.Url.Query.TrimStart('?'), output)
		{
			this.req = req;
			this.body = body;
		}
		public override string GetHttpVerbName() { return req.HttpMethod; }
		public override string GetKnownRequestHeader(int index) { return req.Headers[GetKnownRequestHeaderName(index)]; }
		public override byte[] GetPreloadedEntityBody() { return body; }
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }
	}

	public void Run(string port)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Console.WriteLine("Open http://localhost:" + port + "/Default.aspx (Ctrl+C stops)");
		while (true)
		{
			HttpListenerContext c = listener.GetContext();
			byte[] body = new BinaryReader(c.Request.InputStream).ReadBytes((int)Math.Max(0, c.Request.ContentLength64));
			c.Response.ContentType = "text/html; charset=utf-8";
			StreamWriter output = new StreamWriter(c.Response.OutputStream, new UTF8Encoding(false));
			HttpRuntime.ProcessRequest(new Request(c.Request, body, output));
			output.Flush();
			c.Response.Close();
		}
	}

	static void Main(string[] args)
	{
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
		Serve host = (Serve)ApplicationHost.CreateApplicationHost(typeof(Serve), "/", root);
		host.Run(args.Length > 0 ? args[0] : "8080");
	}
}
