// Stand-in for the Unity engine's scripting API (not Unity itself): rendering, textures, physics, cameras, audio, attributes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) { if (source != null) { name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; } }
		T Get<T>(string key, T def) => props.TryGetValue(key, out var v) && v is T t ? t : def;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public Vector4 GetVector(string n) => Get(n, Vector4.zero);
		public void SetFloat(string n, float v) => props[n] = v;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n, null);
		public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST.offset"] = v;
		public Vector2 GetTextureOffset(string n) => Get(n + "_ST.offset", Vector2.zero);
		public void SetTextureScale(string n, Vector2 v) => props[n + "_ST.scale"] = v;
		public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", Vector2.one);
		public bool HasProperty(string n) => props.ContainsKey(n);
	}

	public class Renderer : Component
	{
		Material[] shared = { new Material() };
		bool instanced;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get => shared.FirstOrDefault(); set => shared = new[] { value }; }
		public Material[] sharedMaterials { get => (Material[])shared.Clone(); set => shared = (Material[])value.Clone(); }
		/// <summary>Like Unity, the first read gives this renderer its own copies of the materials.</summary>
		public Material[] materials
		{
			get { if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; } return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = true; }
		}
		public Material material { get => materials.FirstOrDefault(); set { shared = new[] { value }; instanced = true; } }
	}
	public class MeshRenderer : Renderer { }
	public class Mesh : Object { }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh ?? (sharedMesh = new Mesh()); set => sharedMesh = value; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	/// <summary>Pixels kept as ARGB ints; images read and written through System.Drawing.</summary>
	public class Texture2D : Texture
	{
		int[] px;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format; px = new int[width * height];
		}
		/// <summary>The screen here is a blank (black) frame.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) px[(destY + y) * width + destX + x] = unchecked((int)0xFF000000);
		}
		public void Apply() { }
		public Color GetPixel(int x, int y) { int c = px[y * width + x]; return new Color((c >> 16 & 255) / 255f, (c >> 8 & 255) / 255f, (c & 255) / 255f, (c >> 24 & 255) / 255f); }
		public void SetPixel(int x, int y, Color c) =>
			px[y * width + x] = (int)(Mathf.Clamp01(c.a) * 255) << 24 | (int)(Mathf.Clamp01(c.r) * 255) << 16 | (int)(Mathf.Clamp01(c.g) * 255) << 8 | (int)(Mathf.Clamp01(c.b) * 255);
		Bitmap ToBitmap()
		{
			var bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
			for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) bmp.SetPixel(x, height - 1 - y, System.Drawing.Color.FromArgb(px[y * width + x]));
			return bmp;
		}
		byte[] Encode(ImageFormat f, long quality)
		{
			using (var bmp = ToBitmap()) using (var ms = new MemoryStream())
			{
				var codec = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == f.Guid);
				if (codec != null && f.Guid == ImageFormat.Jpeg.Guid)
				{
					var ps = new EncoderParameters(1); ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
					bmp.Save(ms, codec, ps);
				}
				else bmp.Save(ms, f);
				return ms.ToArray();
			}
		}
		public byte[] EncodeToJPG(int quality) => Encode(ImageFormat.Jpeg, quality);
		public byte[] EncodeToJPG() => EncodeToJPG(75);
		public byte[] EncodeToPNG() => Encode(ImageFormat.Png, 100);
		public bool LoadImage(byte[] data)
		{
			try
			{
				using (var ms = new MemoryStream(data)) using (var bmp = new Bitmap(ms))
				{
					width = bmp.Width; height = bmp.Height; px = new int[width * height];
					for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) px[y * width + x] = bmp.GetPixel(x, height - 1 - y).ToArgb();
					return true;
				}
			}
			catch (Exception) { return false; }
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		internal virtual bool Hit(Ray ray, out float dist, out Vector3 point, out Vector3 normal) { dist = 0; point = normal = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// Slab test in the collider's local space, hit mapped back to the world.
		internal override bool Hit(Ray ray, out float dist, out Vector3 point, out Vector3 normal)
		{
			var t = transform; dist = 0; point = normal = Vector3.zero;
			var o = t.InverseTransformPoint(ray.origin); var e = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float[] oo = { o.x, o.y, o.z }, dd = { e.x, e.y, e.z }, lo = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 }, hi = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
			float tmin = 0, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return false; continue; }
				float a = (lo[i] - oo[i]) / dd[i], b = (hi[i] - oo[i]) / dd[i], s = -Math.Sign(dd[i]);
				if (a > b) { var k = a; a = b; b = k; }
				if (a > tmin) { tmin = a; axis = i; sign = s; }
				if (b < tmax) tmax = b;
				if (tmin > tmax) return false;
			}
			var lp = o + e * tmin; point = t.TransformPoint(lp); dist = Vector3.Distance(ray.origin, point);
			var ln = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : axis == 2 ? new Vector3(0, 0, sign) : -ray.direction;
			normal = (t.rotation * ln).normalized;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && c.Hit(ray, out var d, out var p, out var n) && d <= maxDistance)
					hits.Add(new RaycastHit { point = p, normal = n, distance = d, collider = c });
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			var all = RaycastAll(ray).OrderBy(h => h.distance).ToArray();
			hit = all.FirstOrDefault(); return all.Length > 0;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
		public bool orthographic;
		public float orthographicSize = 5;
		public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;
		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));
		public static Camera[] allCameras => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = Screen.width == 0 ? 0 : p.x / Screen.width * 2 - 1, ny = Screen.height == 0 ? 0 : p.y / Screen.height * 2 - 1;
			var t = transform;
			if (orthographic) return new Ray(t.TransformPoint(new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0)), t.forward);
			float th = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Ray(t.position, t.rotation * new Vector3(nx * th * aspect, ny * th, 1));
		}
	}

	/// <summary>No sound is made; the state and the clip's length (if known) drive isPlaying; one-shots are logged.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1, pitch = 1;
		bool playing, paused; float startedAt;
		public bool isPlaying => playing && !paused && (loop || clip == null || clip.length <= 0 || Time.time < startedAt + clip.length);
		public void Play() { playing = true; paused = false; startedAt = Time.time; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() => paused = true;
		public void UnPause() => paused = false;
		public void PlayOneShot(AudioClip c) => Host.Log?.Invoke("PlayOneShot: " + (c == null ? "none" : c.name));
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public Camera worldCamera;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100), anchoredPosition, anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
		public RequireComponent(Type t0, Type t1, Type t2) { m_Type0 = t0; m_Type1 = t1; m_Type2 = t2; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
