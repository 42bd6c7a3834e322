// Stand-in for the app's asset gateway (a game's server, not rebuilt): answers the app's form POSTs from data/gateway.json (re-read on every request) and serves data/files/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class Gateway
{
	public int Port { get; private set; }
	public string DataDir { get; private set; }
	HttpListener listener;

	public static void Main(string[] args)
	{
		var g = Start(args.Length > 0 ? int.Parse(args[0]) : 8765, args.Length > 1 ? args[1] : null);
		Console.WriteLine("Gateway on http://127.0.0.1:" + g.Port + "/gateway, data " + g.DataDir + " (quit or Ctrl+C stops it)");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit") { }
		if (line == null) Thread.Sleep(Timeout.Infinite);
		g.Stop();
	}

	/// <summary>Starts serving on 127.0.0.1:port (0 = a free port, see Port); dataDir null = "data" beside the exe.</summary>
	public static Gateway Start(int port, string dataDir)
	{
		if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
		var g = new Gateway { Port = port, DataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data")) };
		g.listener = new HttpListener();
		g.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		g.listener.Start();
		new Thread(g.Loop) { IsBackground = true, Name = "Gateway" }.Start();
		return g;
	}

	public void Stop() { listener.Close(); }

	void Loop()
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); } catch { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(c));
		}
	}

	void Handle(HttpListenerContext c)
	{
		var res = c.Response;
		try
		{
			string path = c.Request.Url.AbsolutePath, body = "";
			if (c.Request.HasEntityBody) using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			var form = body.Split('&').Where(p => p.Length > 0).Select(p => p.Split(new[] { '=' }, 2))
				.GroupBy(p => Dec(p[0])).ToDictionary(p => p.Key, p => p.Last().Length > 1 ? Dec(p.Last()[1]) : "");
			Console.WriteLine(c.Request.HttpMethod + " " + path + (form.Count > 0 ? " " + string.Join(" ", form.Select(p => p.Key + "=" + p.Value)) : ""));
			byte[] bytes;
			if (c.Request.HttpMethod == "GET" && path.StartsWith("/files/"))
			{
				string name = Uri.UnescapeDataString(path.Substring(7)), file = Path.Combine(DataDir, "files", Path.GetFileName(name));
				if (name != Path.GetFileName(name) || !File.Exists(file)) { res.StatusCode = 404; bytes = Encoding.UTF8.GetBytes("not found"); }
				else { res.ContentType = "application/octet-stream"; bytes = File.ReadAllBytes(file); }
			}
			else if (c.Request.HttpMethod == "POST")
			{
				res.ContentType = "application/json; charset=utf-8";
				bytes = Encoding.UTF8.GetBytes(Answer(form).Replace("{base}", "http://127.0.0.1:" + Port));
			}
			else { res.StatusCode = 404; bytes = Encoding.UTF8.GetBytes("not found"); }
			res.ContentLength64 = bytes.Length;
			res.OutputStream.Write(bytes, 0, bytes.Length);
		}
		catch (Exception e) { Console.WriteLine("Gateway error: " + e.Message); try { res.StatusCode = 500; } catch { } }
		finally { try { res.Close(); } catch { } }
	}

	static string Dec(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

	string Answer(System.Collections.Generic.Dictionary<string, string> form)
	{
		string action;
		form.TryGetValue("action", out action);
		if (action == "test") return "{\"ok\":1}";
		var d = JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "gateway.json"), Encoding.UTF8));
		JToken hit = null;
		string appname;
		// An app name listed under apps gets its own entry; any other name, or none, the default app.
		if (action == "check") hit = (form.TryGetValue("appname", out appname) ? d["apps"]?[appname] : null) ?? d["app"];
		else if (action == "scan")
		{
			string key = new[] { "dex", "name", "hash", "qrcode", "barcode" }.FirstOrDefault(form.ContainsKey);
			if (key == null) return "null";
			hit = d.SelectTokens("$.packages[*]").Concat(d.SelectTokens("$.links[*]"))
				.FirstOrDefault(e => e[key] != null && (string)e[key] == form[key]);
			if (hit != null && hit["http"] != null) return new JObject(new JProperty("http", hit["http"])).ToString(Newtonsoft.Json.Formatting.None);
			if (hit != null) { hit = hit.DeepClone(); ((JObject)hit).Remove("qrcode"); ((JObject)hit).Remove("barcode"); }
		}
		else if (action == "getnotice")
		{
			string dex;
			var all = d.SelectTokens("$.notices[*]").Concat(d.SelectTokens("$.app.notice")).Concat(d.SelectTokens("$.packages[*].content.notice[*]")).ToList();
			hit = !form.TryGetValue("dex", out dex) || dex == "0" || dex == "" ? all.FirstOrDefault() : all.FirstOrDefault(n => (string)n["dex"] == dex);
		}
		return hit == null ? "null" : hit.ToString(Newtonsoft.Json.Formatting.None);
	}
}
