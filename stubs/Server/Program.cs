// Stand-in for the game's server (not available here): answers GET and PUT of the files under its
// data folder (env PELNORO_SERVER_DATA, else data/ beside this project) on 127.0.0.1 only, on the
// port given as the first argument, or env PELNORO_SERVER_PORT, or 8642.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

static class Program {
	static void Main(string[] args) {
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PELNORO_SERVER_PORT") ?? "8642";
		string data = Environment.GetEnvironmentVariable("PELNORO_SERVER_DATA")
			?? typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataDir").Value;
		data = Path.GetFullPath(data);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Serving " + data + " on http://127.0.0.1:" + port + "/");
		while (true) {
			HttpListenerContext c = listener.GetContext();
			try {
				Answer(c, data);
			} catch (Exception e) {
				Console.WriteLine(e.Message);
				c.Response.StatusCode = 500;
			}
			c.Response.Close();
		}
	}

	static void Answer(HttpListenerContext c, string data) {
		string rel = Uri.UnescapeDataString(c.Request.Url.AbsolutePath).Trim('/');
		string file = Path.GetFullPath(Path.Combine(data, rel));
		if (rel == "" || rel.Split('/', '\\').Contains("..") || !file.StartsWith(data + Path.DirectorySeparatorChar)) {
			c.Response.StatusCode = 400;
		} else if (c.Request.HttpMethod == "GET") {
			if (!File.Exists(file)) {
				c.Response.StatusCode = 404;
			} else {
				byte[] body = File.ReadAllBytes(file);
				c.Response.ContentLength64 = body.Length;
				c.Response.OutputStream.Write(body, 0, body.Length);
			}
		} else if (c.Request.HttpMethod == "PUT") {
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (FileStream f = File.Create(file)) c.Request.InputStream.CopyTo(f);
		} else {
			c.Response.StatusCode = 405;
		}
		Console.WriteLine(c.Request.HttpMethod + " /" + rel + " " + c.Response.StatusCode);
	}
}
