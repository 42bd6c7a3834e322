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
		public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
		public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => props["_MainTex"] = value; }
		public void SetColor(string n, Color c) => props[n] = c;
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public Vector4 GetVector(string n) => Get(n, Vector4.zero);
		public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST.offset"] = v;
		public Vector2 GetTextureOffset(string n) => Get(n + "_ST.offset", Vector2.zero);
		public void SetTextureScale(string n, Vector2 v) => props[n + "_ST.scale"] = v;
		public Vector2 GetTextureScale(string n) => Get(n + "_ST.scale", Vector2.one);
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
		}
		public Material material { get => materials.FirstOrDefault(); set { shared = new[] { value }; instanced = true; } }
	}
	public class MeshRenderer : Renderer { }
	public class MeshFilter : Component { }

	public enum TextureFormat { RGB24 = 3 }

	public class Texture : Object { }

	/// <summary>What is read from the screen here is black; JPEGs are written through System.Drawing.</summary>
	public class Texture2D : Texture
	{
		readonly int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToJPG(int quality)
		{
			using (var bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format24bppRgb)) using (var ms = new MemoryStream())
			{
				var ps = new EncoderParameters(1); ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
				bmp.Save(ms, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), ps);
				return ms.ToArray();
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// A collider type that does not override this is never hit by a ray here; in Unity every
		/// enabled collider shape can be hit.
		/// </summary>
		internal virtual bool Hit(Ray ray, out Vector3 point) { point = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// Unlike Unity's BoxCollider there is no center offset, so the box is always centred on
		/// its transform's origin.
		/// </summary>
		public Vector3 size = Vector3.one;
		// Slab test in the collider's local space, the hit mapped back to the world.
		internal override bool Hit(Ray ray, out Vector3 point)
		{
			var t = transform; point = Vector3.zero;
			var o = t.InverseTransformPoint(ray.origin); var e = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float[] oo = { o.x, o.y, o.z }, dd = { e.x, e.y, e.z }, half = { size.x / 2, size.y / 2, size.z / 2 };
			// As in the engine, a box that holds the ray's origin is not hit.
			if (Math.Abs(oo[0]) <= half[0] && Math.Abs(oo[1]) <= half[1] && Math.Abs(oo[2]) <= half[2]) return false;
			float tmin = 0, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > half[i]) return false; continue; }
				float a = (-half[i] - oo[i]) / dd[i], b = (half[i] - oo[i]) / dd[i];
				tmin = Math.Max(tmin, Math.Min(a, b)); tmax = Math.Min(tmax, Math.Max(a, b));
				if (tmin > tmax) return false;
			}
			point = t.TransformPoint(o + e * tmin);
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Host.Live<Collider>())
				if (c.enabled && c.Hit(ray, out var p)) hits.Add(new RaycastHit { point = p, transform = c.transform });
			return hits.ToArray();
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
	}

	/// <summary>No sound is made; one-shots are logged.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip c) => Host.Log?.Invoke("PlayOneShot: " + (c == null ? "none" : c.name));
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100), anchoredPosition;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
}
