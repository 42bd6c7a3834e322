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
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		public static void Frame()
		{
			WWW.AwaitPending(); FrameCount++; clock += FrameSeconds;
			foreach (var mb in Live()) if (!mb.started && mb.onEnabled) { mb.started = true; var r = Call(mb, "Start", null, false, true); if (r is IEnumerator e) Host.StartCoroutine(mb, e, null); }
			foreach (var mb in Live()) if (mb.started && mb.onEnabled && mb.go != null) Call(mb, "Update");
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
			foreach (var mb in Live()) if (mb.started && mb.onEnabled && mb.go != null) Call(mb, "LateUpdate");
			foreach (var c in coroutines.ToArray()) if (!c.done && Ready(c, true)) Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (var d in destroyQueue.ToArray()) if (d.Value <= time + 1e-4f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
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
			DeviceOrientation = ScreenOrientation.Portrait; Screen.Reset(); PlayerPrefs.loadedFrom = null;
		}
		public static void Focus(bool focus) { foreach (var mb in Live()) Call(mb, "OnApplicationFocus", focus); }
		public static void Pause(bool pause) { foreach (var mb in Live()) Call(mb, "OnApplicationPause", pause); }
		internal static void Quit() { QuitRequested = true; foreach (var mb in Live()) Call(mb, "OnApplicationQuit"); }

		static List<MonoBehaviour> Live() => Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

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
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool message = false) => Call(mb, name, arg, message, false) != NotFound;
		static readonly object NotFound = new object();
		static object Call(MonoBehaviour mb, string name, object arg, bool message, bool _)
		{
			var t = mb.GetType();
			var m = message ? (arg != null ? FindMethod(t, name, 1) : FindMethod(t, name, 0)) ?? FindMethod(t, name, -1) : FindMethod(t, name, arg == null ? 0 : 1);
			if (m == null) return NotFound;
			var ps = m.GetParameters();
			var a = ps.Length == 0 ? new object[0] : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(mb, a); }
			catch (Exception e) { LogException(e); return null; }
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

		internal static void QueueDestroy(Object o, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(o, time + t)); }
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

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) return null;
			var c = new Coroutine { owner = mb, root = e, method = method };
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
				case WWW w: return !endOfFrame && w.isDone;
				case AsyncOperation a: return !endOfFrame && a.isDone;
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
		public static float realtimeSinceStartup => Host.time;
		public static int frameCount => Host.FrameCount;
	}

	public static class Debug
	{
		static string S(object o) => o == null ? "Null" : o.ToString();
		public static void Log(object message) => Host.Log?.Invoke(S(message));
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Host.Log?.Invoke("Warning: " + S(message));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Host.Log?.Invoke("Error: " + S(message));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void LogException(Exception e) => Host.LogException(e);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.DataPath); return Host.DataPath; } }
		public static void OpenURL(string url) => Host.Log?.Invoke("OpenURL: " + url);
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
						prefs[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		static void Set(string key, object v) { P[key] = v; Save(); }
		public static void Save()
		{
			var lines = P.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
			File.WriteAllLines(FilePath, lines);
		}
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static void SetInt(string key, int v) => Set(key, v);
		public static void SetFloat(string key, float v) => Set(key, v);
		public static void SetString(string key, string v) => Set(key, v ?? "");
		public static int GetInt(string key, int def = 0) => P.TryGetValue(key, out var v) && v is int i ? i : def;
		public static float GetFloat(string key, float def = 0) => P.TryGetValue(key, out var v) && v is float f ? f : def;
		public static string GetString(string key, string def = "") => P.TryGetValue(key, out var v) && v is string s ? s : def;
		public static void DeleteKey(string key) { if (P.Remove(key)) Save(); }
		public static void DeleteAll() { P.Clear(); Save(); }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public static class Screen
	{
		static ScreenOrientation requested;
		public static int width { get; set; }
		public static int height { get; set; }
		public static bool autorotateToPortrait = true, autorotateToPortraitUpsideDown = true, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		static Screen() { Reset(); }
		internal static void Reset() { width = 720; height = 1280; requested = ScreenOrientation.Portrait; }
		/// <summary>Reads the device's orientation while set to AutoRotation, else the one set.</summary>
		public static ScreenOrientation orientation
		{
			get => requested == ScreenOrientation.AutoRotation ? Host.DeviceOrientation : requested;
			set => requested = value;
		}
	}

	public static class Handheld
	{
		public static void Vibrate() => Host.Log?.Invoke("Vibrate");
	}

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, object> plugins = new Dictionary<string, object>();
		protected readonly string className;
		protected object target;
		internal AndroidJavaObject(object target, string className) { this.target = target; this.className = className; }
		public AndroidJavaObject(string className, params object[] args) : this(Lookup(className), className) { }
		protected static object Lookup(string name) { lock (plugins) return plugins.TryGetValue(name, out var p) ? p : null; }
		internal static void Register(string name, object plugin) { lock (plugins) plugins[name] = plugin; }

		object Invoke(string method, object[] args)
		{
			if (target == null) { Debug.LogWarning("AndroidJavaClass " + className + " is not registered: " + method + " ignored"); return null; }
			args = args ?? new object[0];
			var m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) { Debug.LogWarning(className + " has no method " + method); return null; }
			return m.Invoke(target, args);
		}
		static T As<T>(object v, string cls)
		{
			if (v == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject) && !(v is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(v, cls);
			return v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
		}
		public void Call(string method, params object[] args) => Invoke(method, args);
		public T Call<T>(string method, params object[] args) => As<T>(Invoke(method, args), className);
		public void CallStatic(string method, params object[] args) => Invoke(method, args);
		public T CallStatic<T>(string method, params object[] args) => As<T>(Invoke(method, args), className);
		public T GetStatic<T>(string field) => Get<T>(field);
		public T Get<T>(string field)
		{
			if (target == null) { Debug.LogWarning("AndroidJavaClass " + className + " is not registered: " + field + " not read"); return default(T); }
			var t = target.GetType();
			var v = t.GetField(field)?.GetValue(target) ?? t.GetProperty(field)?.GetValue(target, null);
			return As<T>(v, className + "." + field);
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(Lookup(className), className) { }
		/// <summary>Routes this Java class name to a plug-in stand-in object.</summary>
		public static new void Register(string javaClassName, object plugin) => AndroidJavaObject.Register(javaClassName, plugin);
	}
}
