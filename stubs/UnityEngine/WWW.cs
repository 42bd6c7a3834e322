// Stand-in for the Unity engine's scripting API (not Unity itself): downloads, asset bundles, text and audio assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Downloads on a worker thread: http(s) through HttpClient, file:// from disk.</summary>
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data;
		string err;
		AssetBundle bundle;
		public string url { get; }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var task = Task.Run(() => Fetch(postData, headers));
			lock (pending) pending.Add(new KeyValuePair<Task, DateTime>(task, DateTime.UtcNow.AddSeconds(5)));
		}
		static readonly List<KeyValuePair<Task, DateTime>> pending = new List<KeyValuePair<Task, DateTime>>();
		/// <summary>Called by each frame: a download gets up to 5 s of real time to finish before the next frame,
		/// so local transfers look instant in game time.</summary>
		internal static void AwaitPending()
		{
			KeyValuePair<Task, DateTime>[] list;
			lock (pending) { list = pending.ToArray(); pending.Clear(); }
			foreach (var p in list)
			{
				var left = p.Value - DateTime.UtcNow;
				if (left > TimeSpan.Zero) p.Key.Wait(left);
			}
		}
		async Task Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring(5));
					while (path.StartsWith("//")) path = path.Substring(1);
					if (File.Exists(path)) data = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
					return;
				}
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null)
				{
					req.Content = new ByteArrayContent(post);
					string type = headers != null && headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded";
					req.Content.Headers.TryAddWithoutValidation("Content-Type", type);
				}
				if (headers != null) foreach (var h in headers) if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var res = await client.SendAsync(req).ConfigureAwait(false))
				{
					data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { err = (e.InnerException ?? e).Message; }
			finally { done = true; }
		}

		public bool isDone => done;
		public float progress => done ? 1 : 0;
		public string error => done ? err : null;
		public byte[] bytes => done && data != null ? data : new byte[0];
		public string text
		{
			get
			{
				var b = bytes; int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		string FileName { get { var u = url.Split('?')[0]; return Path.GetFileNameWithoutExtension(Uri.UnescapeDataString(u.Substring(u.LastIndexOf('/') + 1))); } }
		public AssetBundle assetBundle => done && err == null ? bundle ?? (bundle = new AssetBundle(FileName)) : null;
		public AudioClip audioClip => done && err == null ? new AudioClip { name = FileName } : null;
		public Texture2D texture { get { var t = new Texture2D(2, 2); if (done && err == null) t.LoadImage(bytes); return t; } }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string name, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(WWW.EscapeURL(name)).Append('=').Append(WWW.EscapeURL(value));
		}
		public void AddField(string name, int value) => AddField(name, value.ToString());
		public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
	}

	/// <summary>A bundle file holds one blank placeholder GameObject named after the file.</summary>
	public class AssetBundle : Object
	{
		readonly List<Object> assets = new List<Object>();
		internal AssetBundle(string file) { name = file; assets.Add(new GameObject(file, false)); }
		public Object mainAsset => assets.FirstOrDefault();
		public Object[] LoadAllAssets() => assets.ToArray();
		public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest(assets.ToArray());
		public Object LoadAsset(string name) => assets.FirstOrDefault(a => a.name == name);
		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;
		public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest(assets.Where(a => a.name == name).ToArray());
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var a in assets) a.destroyed = true;
			destroyed = true;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
		public Object[] allAssets { get; }
		public Object asset => allAssets.FirstOrDefault();
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text ?? ""; }
		public string text => content;
		public byte[] bytes => Encoding.UTF8.GetBytes(content);
		public override string ToString() => content;
	}
}
