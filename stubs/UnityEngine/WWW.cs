// Stand-in for the Unity engine's scripting API (not Unity itself): downloads, asset bundles, text and audio assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Downloads on a worker thread: http(s) through HttpClient, file:// from disk.</summary>
	public class WWW : YieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		internal volatile bool done;
		byte[] data;
		string err;
		AssetBundle bundle;
		public string url { get; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		WWW(string url, byte[] postData)
		{
			this.url = url;
			var task = Task.Run(() => Fetch(postData));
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
		async Task Fetch(byte[] post)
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
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				using (var res = await client.SendAsync(req).ConfigureAwait(false))
				{
					data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { err = (e.InnerException ?? e).Message; }
			finally { done = true; }
		}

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
		/// <summary>
		/// Each read makes a new, empty AudioClip that only carries the file name; no audio is
		/// decoded from the downloaded bytes, as Unity would.
		/// </summary>
		public AudioClip audioClip => done && err == null ? new AudioClip { name = FileName } : null;
		public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
		/// <summary>Lets go of the downloaded data.</summary>
		public void Dispose() { data = null; bundle = null; }
	}

	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();
		public void AddField(string name, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Escape(name)).Append('=').Append(Escape(value));
		}
		static string Escape(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
		internal byte[] data => Encoding.UTF8.GetBytes(body.ToString());
	}

	/// <summary>A bundle file holds one blank placeholder GameObject named after the file.</summary>
	public class AssetBundle : Object
	{
		readonly Object asset;
		internal AssetBundle(string file) { name = file; asset = new GameObject(file, false); }
		public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest(new[] { asset });
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) asset.destroyed = true;
			destroyed = true;
		}
	}

	public class AssetBundleRequest : YieldInstruction
	{
		internal AssetBundleRequest(Object[] assets) { allAssets = assets; }
		public Object[] allAssets { get; }
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text ?? ""; }
		public string text { get; }
	}
}
