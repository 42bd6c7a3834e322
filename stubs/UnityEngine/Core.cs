// Stand-in for the Unity engine's scripting API (not Unity itself): objects, game objects, components, transforms, behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? ReferenceEquals(this, u) : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object o) { if (!IsNull(o)) Host.destroyQueue.Add(o); }
		// The only originals here are a bundle's assets: blank GameObjects.
		public static Object Instantiate(Object original) => new GameObject(original.name + "(Clone)");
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
		public Transform transform => tr;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && inScene && !destroyed && (tr.parent == null || tr.parent.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == self) return;
			var before = All(true).ToList();
			self = value;
			if (value) { foreach (var g in All()) if (g.activeInHierarchy && !before.Contains(g)) Host.Activate(g); }
			else foreach (var g in before) if (!g.activeInHierarchy) Host.Deactivate(g);
		}
		internal IEnumerable<GameObject> All(bool activeOnly = false)
		{
			if (activeOnly && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in tr.children.ToArray()) foreach (var g in c.go.All(activeOnly)) yield return g;
		}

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

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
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
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => All(!includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool got = false;
			// Unity sends no messages to inactive objects, but here every MonoBehaviour on the
			// object is tried whether or not the object is active.
			foreach (var mb in comps.OfType<MonoBehaviour>().ToArray()) got |= Host.Call(mb, method, value, true);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, onEnabled;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }
		public string tag => go.tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method) => go.SendMessage(method);
		public void SendMessage(string method, SendMessageOptions options) => go.SendMessage(method, options);
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
	}

	public class Transform : Component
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
		public Transform parent => par;
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			for (var a = p; a != null; a = a.par) if (a == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			var before = go.All(true).ToList();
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
		public Transform FindChild(string path)
		{
			var t = this;
			foreach (var seg in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == seg);
				if (t == null) return null;
			}
			return t;
		}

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
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(rotation) * (p - position); var s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public void LookAt(Vector3 target) { var d = target - position; if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up); }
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
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int yieldFrame;
		internal float resumeAt;
		internal bool done;
	}

	/// <summary>
	/// StopCoroutine and StopAllCoroutines are absent here, so a coroutine ends only when it
	/// finishes, when its owner is destroyed or when its object is deactivated.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void Invoke(string method, float time) => Host.AddInvoke(this, method, time, -1);
		public void InvokeRepeating(string method, float time, float repeatRate) => Host.AddInvoke(this, method, time, repeatRate);
		public void CancelInvoke(string method) => Host.invokes.RemoveAll(i => i.owner == this && i.method == method);
	}
}
