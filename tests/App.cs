// Test helper: the start's scene (example/Scene.cs) over a fresh data folder, against the gateway stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

public sealed class App : IDisposable
{
	public Gateway Gateway { get; private set; }
	public string DataDir { get; private set; }
	public string GatewayData { get; private set; }
	public string Base { get { return "http://127.0.0.1:" + Gateway.Port; } }
	readonly List<string> log = new List<string>();

	/// <summary>Starts a gateway on a copy of its data (unless offline) and builds and starts the scene.</summary>
	public App(bool online = true)
	{
		DataDir = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
		GatewayData = Path.Combine(DataDir, "gateway");
		Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), GatewayData);
		if (online) Gateway = Gateway.Start(0, GatewayData);
		Build();
	}

	/// <summary>Quits and starts the app again over the same data folder, with the gateway up or down.</summary>
	public void Restart(bool online = true)
	{
		TearDown();
		if (online && Gateway == null) Gateway = Gateway.Start(0, GatewayData);
		if (!online && Gateway != null) { Gateway.Stop(); Gateway = null; }
		Build();
	}

	void Build()
	{
		ResetStatics();
		Host.Reset();
		Host.DataPath = DataDir;
		lock (log) log.Clear();
		Host.Log = line => { lock (log) log.Add(line); };
		UDPClientControl.port = FreeUdpPort();
		Scene.Build(Gateway != null ? Base + "/gateway" : "http://127.0.0.1:" + FreeUdpPort() + "/gateway");
		Host.RunFrames(2);
	}

	/// <summary>Lines logged since the scene was built (Debug.* and the JavaScript sent to the page).</summary>
	public string[] Log { get { lock (log) return log.ToArray(); } }
	public bool Logged(string part) { return Log.Any(l => l.Contains(part)); }
	public int Count(string part) { return Log.Count(l => l.Contains(part)); }
	public void ClearLog() { lock (log) log.Clear(); }

	public bool RunUntil(Func<bool> condition, float seconds = 30) { return Host.RunUntil(condition, seconds); }
	public bool RunUntilLogged(string part, float seconds = 30) { return Host.RunUntil(() => Logged(part), seconds); }

	/// <summary>The camera sees this code from now on, as a grayscale frame.</summary>
	public static void ShowCode(string text, ZXing.BarcodeFormat format = ZXing.BarcodeFormat.QR_CODE)
	{
		var writer = new ZXing.BarcodeWriterPixelData { Format = format, Options = new ZXing.Common.EncodingOptions { Width = 320, Height = 200, Margin = 10 } };
		var pixels = writer.Write(text);
		var gray = new byte[pixels.Width * pixels.Height];
		for (int i = 0; i < gray.Length; i++) gray[i] = pixels.Pixels[i * 4];
		Vuforia.CameraDevice.Instance.SetFrame(gray, pixels.Width, pixels.Height);
	}

	/// <summary>The open page sends this uniwebview:// message.</summary>
	public void Web(string message)
	{
		Program.Run("web " + message);
	}

	public void Dispose()
	{
		TearDown();
		if (Gateway != null) Gateway.Stop();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}

	void TearDown()
	{
		Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
		Application.Quit();
		Host.Reset();
	}

	/// <summary>Unity starts each run with fresh statics; so does each scene here.</summary>
	static void ResetStatics()
	{
		foreach (Type t in typeof(ZENLALIO.AppMan).Assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition || t.Name.StartsWith("<") || t.IsEnum) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
		}
	}

	static int FreeUdpPort()
	{
		using (var s = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) return ((IPEndPoint)s.Client.LocalEndPoint).Port;
	}

	static void Copy(string from, string to)
	{
		foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, to));
		Directory.CreateDirectory(to);
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, to));
	}
}
