// Stand-in for the Unity engine's scripting API (not Unity itself): objects, game objects, components, transforms, behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		internal bool destroyed;
		readonly int id = ++nextId;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? ReferenceEquals(this, u) : o == null && IsNull(this);
		public override int GetHashCode() => id;

		public static void Destroy(Object o) => Destroy(o, 0);
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Host.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Host.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o) { }
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, t => { t.position = position; t.rotation = rotation; });
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, null, t => t.SetParent(parent, worldPositionStays));
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type t)
		{
			if (t == typeof(GameObject)) return Host.Scene.Where(g => g.activeInHierarchy).ToArray();
			return Host.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(t.IsInstanceOfType).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool self = true, inScene;
		internal Transform tr;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
		internal GameObject(string name, bool scene)
		{
			this.name = name; tr = new Transform(); tr.go = this; comps.Add(tr);
			inScene = scene; if (scene) Host.Scene.Add(this);
		}
		public GameObject gameObject => this;
		public Transform transform => tr;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && inScene && !destroyed && (tr.parent == null || tr.parent.go.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (value == self) return;
			var before = All().Where(g => g.activeInHierarchy).ToList();
			self = value;
			if (value) { foreach (var g in All()) if (g.activeInHierarchy && !before.Contains(g)) Host.Activate(g); }
			else foreach (var g in before) if (!g.activeInHierarchy) Host.Deactivate(g);
		}
		internal IEnumerable<GameObject> All() { yield return this; foreach (Transform c in tr.children.ToArray()) foreach (var g in c.go.All()) yield return g; }

		public static GameObject Find(string name)
		{
			var parts = name.Split('/'); bool rooted = name.StartsWith("/");
			var segs = parts.Where(p => p.Length > 0).ToArray();
			if (segs.Length == 0) return null;
			foreach (var g in Host.Scene.ToArray())
			{
				if (!g.activeInHierarchy || g.name != segs[segs.Length - 1]) continue;
				var t = g.tr; int i = segs.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == segs[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!rooted || t.parent == null)) return g;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var r in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t.IsInstanceOfType(tr)) return tr;
				var nt = (Transform)Activator.CreateInstance(t, true); nt.go = this; nt.CopyFrom(tr);
				comps[comps.IndexOf(tr)] = nt; tr.destroyed = true; tr = nt; return nt;
			}
			var c = (Component)Activator.CreateInstance(t, true); c.go = this; comps.Add(c);
			if (activeInHierarchy) Host.Activate(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
		public T GetComponent<T>() { foreach (var c in comps) if (c is T x) return x; return default(T); }
		public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
		public Component[] GetComponents(Type t) => comps.Where(t.IsInstanceOfType).ToArray();
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).Where(t.IsInstanceOfType).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type t, bool includeInactive = false) => GetComponentsInChildren(t, includeInactive).FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			for (var t = tr; t != null; t = t.parent) if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}
		IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in tr.children.ToArray()) foreach (var g in c.go.Tree(inactive)) yield return g;
		}

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool got = false;
			foreach (var mb in comps.OfType<MonoBehaviour>().ToArray()) got |= Host.Call(mb, method, value, true);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			foreach (var g in Tree(false).ToArray()) foreach (var mb in g.comps.OfType<MonoBehaviour>().ToArray()) got |= Host.Call(mb, method, value, true);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}
		public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, onEnabled;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.tag == t;
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(string type) => go.GetComponent(type);
		public Component[] GetComponents(Type t) => go.GetComponents(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => go.GetComponentsInChildren(t, includeInactive);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public Component GetComponentInChildren(Type t, bool includeInactive = false) => go.GetComponentInChildren(t, includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string method) => go.SendMessage(method);
		public void SendMessage(string method, SendMessageOptions options) => go.SendMessage(method, options);
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
		public void SendMessage(string method, object value, SendMessageOptions options) => go.SendMessage(method, value, options);
		public void BroadcastMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(method, value, options);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void CopyFrom(Transform o)
		{
			localPosition = o.localPosition; localRotation = o.localRotation; localScale = o.localScale;
			par = o.par; if (par != null) par.children[par.children.IndexOf(o)] = this;
			children.AddRange(o.children); foreach (var c in children) c.par = this;
		}
		public Transform parent { get => par; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			for (var a = p; a != null; a = a.par) if (a == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			var before = go.All().Where(g => g.activeInHierarchy).ToList();
			par?.children.Remove(this); par = p; p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			foreach (var g in go.All().ToList())
			{
				bool was = before.Contains(g), now = g.activeInHierarchy;
				if (now && !was) Host.Activate(g); else if (was && !now) Host.Deactivate(g);
			}
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public Transform Find(string path)
		{
			var t = this;
			foreach (var seg in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == seg);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.par) if (t == p) return true; return false; }

		public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);
		public Vector3 position
		{
			get => par == null ? localPosition : par.TransformPoint(localPosition);
			set => localPosition = par == null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => par == null ? localRotation : par.rotation * localRotation;
			set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position); var s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 target) { var d = target - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up); }
		public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Translate(Vector3 d) => position += rotation * d;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
	}

	public class Behaviour : Component
	{
		internal bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (value == on) return; on = value;
				if (go != null && go.activeInHierarchy && awoken) { if (value) Host.Enable(this); else Host.Disable(this); }
			}
		}
		public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;
		public float progress => isDone ? 1 : 0;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int yieldFrame;
		internal float resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string method) => StartCoroutine(method, null);
		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Host.FindMethod(GetType(), method, value != null ? 1 : 0) ?? Host.FindMethod(GetType(), method, -1);
			if (m == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : new object[0]) as IEnumerator;
			return e == null ? null : Host.StartCoroutine(this, e, method);
		}
		public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.owner == this && c.root == routine);
		public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(c => c == routine);
		public void StopCoroutine(string method) => Host.StopCoroutines(c => c.owner == this && c.method == method);
		public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);
		public void Invoke(string method, float time) => Host.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float repeatRate) => Host.AddInvoke(this, method, time, repeatRate);
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string method) => Host.invokes.RemoveAll(i => i.owner == this && i.method == method);
		public bool IsInvoking() => Host.invokes.Any(i => i.owner == this);
		public bool IsInvoking(string method) => Host.invokes.Any(i => i.owner == this && i.method == method);
		public static void print(object message) => Debug.Log(message);
	}

	static class Cloner
	{
		public static Object Clone(Object original, Dictionary<Object, Object> map, Action<Transform> place)
		{
			if (original is GameObject g) return CloneRoot(g, place);
			if (original is Component c)
			{
				var root = CloneRoot(c.go, place, m => map = m);
				return map[c] as Component;
			}
			var copy = (Object)CopyObject(original);
			copy.name = original.name + "(Clone)";
			return copy;
		}
		static object CopyObject(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

		static GameObject CloneRoot(GameObject src, Action<Transform> place, Action<Dictionary<Object, Object>> gotMap = null)
		{
			var map = new Dictionary<Object, Object>();
			var root = Copy(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (var kv in map) if (kv.Value is Component c) Remap(c, map);
			gotMap?.Invoke(map);
			root.inScene = true;
			foreach (var g in root.All()) { g.inScene = true; Host.Scene.Add(g); }
			place?.Invoke(root.tr);
			foreach (var g in root.All().ToList()) if (g.activeInHierarchy) Host.Activate(g);
			return root;
		}
		static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, self = src.self };
			map[src] = g;
			g.tr.localPosition = src.tr.localPosition; g.tr.localRotation = src.tr.localRotation; g.tr.localScale = src.tr.localScale;
			if (parent != null) { g.tr.par = parent; parent.children.Add(g.tr); }
			foreach (var c in src.comps)
			{
				Component n;
				if (c is Transform) { n = c.GetType() == typeof(Transform) ? g.tr : g.AddComponent(c.GetType()); }
				else { n = (Component)Activator.CreateInstance(c.GetType(), true); n.go = g; g.comps.Add(n); }
				CopyFields(c, n, c is Transform);
				map[c] = n;
			}
			foreach (var ch in src.tr.children) Copy(ch.go, g.tr, map);
			return g;
		}
		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !(f.DeclaringType == typeof(Transform) && f.Name != "localPosition" && f.Name != "localRotation" && f.Name != "localScale")) yield return f;
		}
		static void CopyFields(Component from, Component to, bool isTransform)
		{
			foreach (var f in Fields(from.GetType()))
			{
				var v = f.GetValue(from);
				if (v is Array a && !isTransform) v = a.Clone();
				else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
				{ var nl = (IList)Activator.CreateInstance(v.GetType()); foreach (var x in l) nl.Add(x); v = nl; }
				f.SetValue(to, v);
			}
		}
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(c.GetType()))
			{
				var v = f.GetValue(c);
				if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
				else if (v is Array a) { for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) a.SetValue(ne, i); }
				else if (v is IList l && !(v is Array)) { for (int i = 0; i < l.Count; i++) if (l[i] is Object e && map.TryGetValue(e, out var ne)) l[i] = ne; }
			}
		}
	}
}
