// The start: does the host program's part (Unity would load the scene and run the player loop).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	// Example.exe [gateway URL] [data folder]; commands on stdin, one a line (see README).
	public static int Main(string[] args)
	{
		string gateway = args.Length > 0 ? args[0] : "http://127.0.0.1:8765/gateway";
		Host.DataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ar-app-data");
		Directory.CreateDirectory(Host.DataPath);
		Scene.Build(gateway);
		// What the app raises for its host's own listeners: a UDP message, a screen turn.
		UDPClientControl.SocketRecieveStr += s => Debug.Log("UDP received: " + s);
		ScreenOrientControl.OrintEvent += o => Debug.Log("OrintEvent " + o);
		Host.RunFrames(2);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				if (!Run(line.Trim()) || Host.QuitRequested) break;
			}
			catch (Exception e)
			{
				// As in the player, an exception in a script's handler is logged and the app goes on.
				Debug.LogError(e.ToString());
			}
		}
		if (!Host.QuitRequested) Application.Quit();
		return 0;
	}

	/// <summary>Runs one command of the start's command language; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		switch (w[0])
		{
			case "quit": return false;
			case "frames": Host.RunFrames(int.Parse(w[1])); break;
			case "wait": Host.RunSeconds(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "send":
				GameObject target = GameObject.Find(w[1]);
				if (target == null) Console.WriteLine("no object " + w[1]);
				else if (w.Length > 3) target.SendMessage(w[2], Arg(target, w[2], w[3]));
				else target.SendMessage(w[2]);
				Host.RunFrames(1);
				break;
			case "camera":
				if (w[1] == "none") Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
				else Vuforia.CameraDevice.Instance.LoadFrame(w[1]);
				break;
			case "track":
				GameObject tracked = GameObject.Find(w[1]);
				tracked.GetComponent<Vuforia.TrackableBehaviour>().SetStatus(w[2] == "found" ? Vuforia.TrackableBehaviour.Status.TRACKED : Vuforia.TrackableBehaviour.Status.NOT_FOUND);
				Host.RunFrames(1);
				break;
			case "web":
				if (UniWebView.Current == null) Console.WriteLine("no web view");
				else UniWebView.Current.ReceiveMessage(line.Substring(4).Trim());
				Host.RunFrames(1);
				break;
			case "show":
				Show(line.Substring(4).Trim());
				break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	/// <summary>The argument as the receiver takes it, as a button's OnClick holds it typed.</summary>
	static object Arg(GameObject target, string method, string text)
	{
		foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
		{
			foreach (var m in mb.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			{
				Type p = m.Name == method && m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
				if (p != null) return p.IsEnum ? Enum.Parse(p, text) : Convert.ChangeType(text, p, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		return text;
	}

	static void Show(string name)
	{
		GameObject go = GameObject.Find(name);
		foreach (GameObject any in Host.AllObjects) if (go == null && any.name == name) go = any;
		if (go == null) { Console.WriteLine(name + ": not found"); return; }
		var text = go.GetComponentInChildren<UnityEngine.UI.Text>(true);
		// Renderers and colliders the object switches (enabled/all), and its own material's state.
		Renderer[] rs = go.GetComponentsInChildren<Renderer>(true);
		Collider[] cs = go.GetComponentsInChildren<Collider>(true);
		string parts = rs.Length + cs.Length == 0 ? "" : " renderers=" + rs.Count(r => r.enabled) + "/" + rs.Length + " colliders=" + cs.Count(c => c.enabled) + "/" + cs.Length;
		Material m = go.GetComponent<Renderer>() ? go.GetComponent<Renderer>().sharedMaterial : null;
		if (m != null)
		{
			Vector2 o = m.GetTextureOffset("_MainTex");
			Vector4 f = m.GetVector("_FlowMapOffset");
			parts += string.Format(System.Globalization.CultureInfo.InvariantCulture, " material={0} color=({1:F1}, {2:F1}, {3:F1}) offset=({4:F2}, {5:F2}) flow=({6:F2}, {7:F2}, {8:F2})",
				m.name, m.color.r, m.color.g, m.color.b, o.x, o.y, f.x, f.y, f.z);
		}
		Console.WriteLine(name + ": active=" + go.activeInHierarchy + " position=" + go.transform.position + " forward=" + go.transform.forward + (text != null ? " text=" + text.text : "") + parts);
	}
}
