// Stand-in for the Unity engine's scripting API (not Unity itself): the player loop and the application, time, debug, prefs, screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Host
	{
		public static float FrameSeconds = 0.02f;
		public static int FrameCount { get; private set; }
		public static event Action OnFrame;
		public static Action<string> Log = Console.WriteLine;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data");
		public static bool QuitRequested;
		/// <summary>The way the device is held; Screen.orientation reports it while set to AutoRotation.</summary>
		public static ScreenOrientation DeviceOrientation = ScreenOrientation.Portrait;

		static double clock;
		internal static float time => (float)clock;
		internal static readonly List<GameObject> Scene = new List<GameObject>();
		/// <summary>Every object in the scene, inactive ones too (the start's show command).</summary>
		public static GameObject[] AllObjects => Scene.ToArray();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		public static void Frame()
		{
			WWW.AwaitPending(); FrameCount++; clock += FrameSeconds;
			foreach (var mb in Live<MonoBehaviour>()) if (!mb.started && mb.onEnabled) { mb.started = true; Call(mb, "Start"); }
			// The app has the focus once it has started, as on the device.
			if (FrameCount == 1) foreach (var mb in Live<MonoBehaviour>()) Call(mb, "OnApplicationFocus", true);
			// The script pass calls only Update, while Unity also calls FixedUpdate and
			// LateUpdate, which never run here.
			foreach (var mb in Live<MonoBehaviour>()) if (mb.started && mb.onEnabled) Call(mb, "Update");
			foreach (var c in coroutines.ToArray()) if (!c.done && Ready(c, false)) Step(c);
			foreach (var i in invokes.ToArray())
			{
				if (i.at > time + 1e-4f || !invokes.Contains(i)) continue;
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
				Call(i.owner, i.method, null, true);
			}
			var hooks = OnFrame;
			if (hooks != null) foreach (Action h in hooks.GetInvocationList()) try { h(); } catch (Exception e) { LogException(e); }
			foreach (var c in coroutines.ToArray()) if (!c.done && Ready(c, true)) Step(c);
			coroutines.RemoveAll(c => c.done);
			var doomed = destroyQueue.ToArray(); destroyQueue.Clear();
			foreach (var o in doomed) DestroyNow(o);
			Thread.Sleep(1);
		}
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float s) { float end = time + s - 1e-4f; while (time < end) Frame(); }
		public static bool RunUntil(Func<bool> cond, float maxSeconds)
		{
			float end = time + maxSeconds;
			while (!cond()) { if (time >= end) return false; Frame(); }
			return true;
		}
		public static void Reset()
		{
			foreach (var g in Scene.ToArray()) if (g.tr.parent == null) DestroyNow(g);
			Scene.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			OnFrame = null; clock = 0; FrameCount = 0; QuitRequested = false;
			DeviceOrientation = ScreenOrientation.Portrait; Screen.orientation = ScreenOrientation.Portrait; PlayerPrefs.loadedFrom = null;
			Input.location = new LocationService();
		}
		internal static void Quit() { QuitRequested = true; foreach (var mb in Live<MonoBehaviour>()) Call(mb, "OnApplicationQuit"); }

		/// <summary>The components of type T on active objects.</summary>
		internal static List<T> Live<T>() => Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToList();

		// The message methods, found by name on the script's class (private ones too).
		internal static MethodInfo FindMethod(Type t, string name, int args)
		{
			string key = t.FullName + ":" + name + ":" + args;
			lock (methods)
			{
				if (methods.TryGetValue(key, out var m)) return m;
				for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
					m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && (args < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == args));
				return methods[key] = m;
			}
		}
		// A message (SendMessage, Invoke) also reaches a method of one parameter, given its default value.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool message = false)
		{
			var t = mb.GetType();
			var m = FindMethod(t, name, arg == null ? 0 : 1) ?? (message ? FindMethod(t, name, -1) : null);
			if (m == null) return false;
			var ps = m.GetParameters();
			var a = ps.Length == 0 ? new object[0] : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			// The return value is dropped, so a Start or other message declared as IEnumerator
			// never runs as a coroutine, while Unity starts an IEnumerator Start as one.
			try { m.Invoke(mb, a); }
			catch (Exception e) { LogException(e); }
			return true;
		}
		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			var trace = (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("(wrapper") && !l.Contains("System.Reflection."));
			Debug.LogError(e.GetType().FullName + ": " + e.Message + "\n" + string.Join("\n", trace));
		}

		internal static void Activate(GameObject g) { foreach (var c in g.comps.ToArray()) if (g.activeInHierarchy && c.go == g) Activate(c); }
		internal static void Activate(Component c)
		{
			if (!c.awoken) { c.awoken = true; if (c is MonoBehaviour mb) Call(mb, "Awake"); }
			if ((!(c is Behaviour b) || b.on) && !c.destroyed && c.go.activeInHierarchy) Enable(c);
		}
		internal static void Enable(Component c) { if (c.onEnabled) return; c.onEnabled = true; if (c is MonoBehaviour mb) Call(mb, "OnEnable"); }
		internal static void Disable(Component c) { if (!c.onEnabled) return; c.onEnabled = false; if (c is MonoBehaviour mb) Call(mb, "OnDisable"); }
		internal static void Deactivate(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) Disable(c);
			StopCoroutines(c => c.owner.go == g);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var ch in g.tr.children.ToArray()) DestroyNow(ch.go);
				foreach (var c in g.comps.ToArray()) if (!(c is Transform)) DestroyNow(c);
				g.tr.par?.children.Remove(g.tr); Scene.Remove(g); g.destroyed = true; g.tr.destroyed = true;
			}
			else if (o is Transform t) { if (t.go != null) DestroyNow(t.go); }
			else if (o is Component c)
			{
				if (c.go != null && c.go.activeInHierarchy) Disable(c);
				if (c is MonoBehaviour mb && c.awoken) Call(mb, "OnDestroy");
				c.go?.comps.Remove(c); c.destroyed = true;
				StopCoroutines(k => k.owner == c); invokes.RemoveAll(i => i.owner == c);
			}
			else o.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			var c = new Coroutine { owner = mb };
			c.stack.Push(e); coroutines.Add(c); Step(c);
			return c;
		}
		internal static void StopCoroutines(Predicate<Coroutine> which) { foreach (var c in coroutines.ToArray()) if (which(c)) c.done = true; coroutines.RemoveAll(c => c.done); }
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; return false; }
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && time >= c.resumeAt - 1e-4f;
				case WWW w: return !endOfFrame && w.done;
				case AssetBundleRequest _: return !endOfFrame;
				case Coroutine k: return !endOfFrame && k.done;
				default: return !endOfFrame && FrameCount > c.yieldFrame;
			}
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek(); bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); c.done = true; return; }
				if (!more) { c.stack.Pop(); if (c.stack.Count == 0) c.done = true; continue; }
				var y = top.Current;
				if (y is IEnumerator n) { c.stack.Push(n); continue; }
				c.wait = y; c.yieldFrame = FrameCount;
				if (y is WaitForSeconds w) c.resumeAt = time + w.seconds;
				return;
			}
		}
		internal static void AddInvoke(MonoBehaviour mb, string method, float t, float repeat) =>
			invokes.Add(new Invocation { owner = mb, method = method, at = time + t, repeat = repeat });
	}

	public static class Time
	{
		public static float time => Host.time;
		public static float deltaTime => Host.FrameSeconds;
		/// <summary>
		/// This is game time, which grows by FrameSeconds each frame whatever the wall clock does,
		/// while Unity's value is real time since the player started.
		/// </summary>
		public static float realtimeSinceStartup => Host.time;
	}

	public static class Debug
	{
		static string S(object o) => o == null ? "Null" : o.ToString();
		public static void Log(object message) => Host.Log?.Invoke(S(message));
		public static void LogWarning(object message) => Host.Log?.Invoke("Warning: " + S(message));
		public static void LogError(object message) => Host.Log?.Invoke("Error: " + S(message));
		public static void LogException(Exception exception) => Host.LogException(exception);
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>
		/// Always Android and never the editor, while Unity reports the platform that is actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
		/// <summary>
		/// The link is only logged, while Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Host.Log?.Invoke("OpenURL: " + url);
		/// <summary>
		/// This sets QuitRequested and sends OnApplicationQuit, but Host.Frame keeps running
		/// afterwards, while Unity ends the application.
		/// </summary>
		public static void Quit() => Host.Quit();
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		internal static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> P
		{
			get
			{
				if (loadedFrom == FilePath) return prefs;
				loadedFrom = FilePath; prefs = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var p = line.Split('\t'); if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						prefs[k] = p[0] == "i" ? int.Parse(v) : (object)v;
					}
				return prefs;
			}
		}
		/// <summary>
		/// Each set rewrites the file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit, and no float keys exist here.
		/// </summary>
		static void Set(string key, object v) { P[key] = v; Save(); }
		static void Save() => File.WriteAllLines(FilePath, P.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value.ToString())));
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static void SetInt(string key, int v) => Set(key, v);
		public static void SetString(string key, string v) => Set(key, v ?? "");
		public static int GetInt(string key, int def = 0) => P.TryGetValue(key, out var v) && v is int i ? i : def;
		public static string GetString(string key, string def = "") => P.TryGetValue(key, out var v) && v is string s ? s : def;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		static ScreenOrientation requested = ScreenOrientation.Portrait;
		// A phone's 720 x 1280 screen, turned while the orientation in force is a landscape one.
		static bool Landscape => orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
		public static int width => Landscape ? 1280 : 720;
		public static int height => Landscape ? 720 : 1280;
		/// <summary>Reads the device's orientation while set to AutoRotation, else the one set.</summary>
		public static ScreenOrientation orientation
		{
			get => requested == ScreenOrientation.AutoRotation ? Host.DeviceOrientation : requested;
			set => requested = value;
		}
	}

	public static class Handheld
	{
		/// <summary>
		/// The vibration is only logged and the device does not vibrate.
		/// </summary>
		public static void Vibrate() => Host.Log?.Invoke("Vibrate");
	}

	public enum LocationServiceStatus { Stopped, Running }

	/// <summary>A device's location service: it reads no position here; a change of status is logged.</summary>
	public class LocationService
	{
		public LocationServiceStatus status { get; private set; }
		/// <summary>
		/// Start reports Running at once, while Unity's service passes through Initializing and can
		/// end in Failed, states this enum lacks.
		/// </summary>
		public void Start() => Set(LocationServiceStatus.Running);
		public void Stop() => Set(LocationServiceStatus.Stopped);
		void Set(LocationServiceStatus s)
		{
			if (status != s) Host.Log?.Invoke("Location service " + (status = s));
		}
	}

	public static class Input
	{
		public static LocationService location { get; internal set; } = new LocationService();
	}

	public class AndroidJavaObject
	{
		internal static readonly Dictionary<string, object> plugins = new Dictionary<string, object>();
		readonly string className;
		readonly object target;
		/// <summary>
		/// No Java object is made: the class name picks the C# object given to
		/// AndroidJavaClass.Register, and the constructor's arguments are ignored.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; lock (plugins) plugins.TryGetValue(className, out target); }

		public void CallStatic(string method, params object[] args)
		{
			if (target == null) { Debug.LogWarning("AndroidJavaClass " + className + " is not registered: " + method + " ignored"); return; }
			// The method is matched by name and argument count only, through .NET reflection on
			// the registered object, unlike Unity's JNI call.
			var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) Debug.LogWarning(className + " has no method " + method); else m.Invoke(target, args);
		}
		public T GetStatic<T>(string field)
		{
			if (target == null) { Debug.LogWarning("AndroidJavaClass " + className + " is not registered: " + field + " not read"); return default(T); }
			// This reads a public field of the registered object, and a missing field or one of
			// another type gives default(T).
			return target.GetType().GetField(field)?.GetValue(target) is T v ? v : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		/// <summary>Routes this Java class name to a plug-in stand-in object.</summary>
		public static void Register(string javaClassName, object plugin) { lock (plugins) plugins[javaClassName] = plugin; }
	}
}
