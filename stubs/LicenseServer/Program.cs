// Stand-in for the ZaltaVex license server (the address a license's limits name, which
// ZaltaVex.Licensing.Management.v3.LicenseServer.CallServer posts to). The real server can't be
// had, so this one always refuses: every request gets <Result Success="false">...</Result>.
// Usage: LicenseServerStub <port> [seconds]  listens on http://127.0.0.1:<port>/ and stops by
// itself after <seconds> (default 60).
using System;
using System.Net;
using System.Text;

namespace LicenseServerStub
{
	static class Program
	{
		const string Refusal = "<Result Success=\"false\">This license server stand-in refuses every request.</Result>";

		static int Main(string[] args)
		{
			if (args.Length < 1) { Console.Error.WriteLine("Usage: LicenseServerStub <port> [seconds]"); return 1; }
			int seconds = args.Length > 1 ? int.Parse(args[1]) : 60;
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
			listener.Start();
			Console.WriteLine("Listening");
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			TimeSpan left;
			while ((left = end - DateTime.UtcNow) > TimeSpan.Zero)
			{
				IAsyncResult pending = listener.BeginGetContext(null, null);
				if (!pending.AsyncWaitHandle.WaitOne(left)) break;
				HttpListenerContext context = listener.EndGetContext(pending);
				Console.WriteLine("Refused " + context.Request.HttpMethod + " " + context.Request.Url);
				byte[] body = Encoding.UTF8.GetBytes(Refusal);
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			listener.Close();
			return 0;
		}
	}
}
