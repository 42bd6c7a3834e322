using System;
using System.IO;
using Boomlagoon.JSON;
using ZENLALIO.Assets.Operates;
using ZENLALIO.Utils;
using ZENLALIO.VO.Attributes;

namespace ZENLALIO.VO
{
	/// <summary>
	/// A file the gateway names: {"dex":1,"name":"a.unity3d","url":"...","version":1,"attributes":{...}}.
	/// The subclass sets path, the place in the cache the file is saved to.
	/// </summary>
	public abstract class Asset<T> : IOperable, ITypedAsset where T : AssetAttributes
	{
		public int dex { get; protected set; }
		public string name { get; protected set; }
		public string url { get; protected set; }
		public int version { get; protected set; }
		public string path { get; protected set; }
		public T attributes { get; protected set; }

		public Asset(JSONObject json)
		{
			dex = json.ContainsKey("dex") ? (int)json.GetNumber("dex") : -1;
			name = json.GetString("name");
			url = json.ContainsKey("url") ? json.GetString("url").Replace("\\", string.Empty) : null;
			version = json.ContainsKey("version") ? (int)json.GetNumber("version") : 0;
			// Missing attributes read as an empty object, so every attribute takes its default.
			JSONObject a = json.ContainsKey("attributes") ? json.GetObject("attributes") : null;
			attributes = (T)Activator.CreateInstance(typeof(T), a ?? new JSONObject());
		}

		public bool Exists {
			get { return File.Exists(path); }
		}

		public abstract AssetType type { get; }

		/// <summary>
		/// This is the cached copy, other the gateway's. Another path moves the count from this
		/// file to the new one; a newer version reloads the file in place.
		/// </summary>
		public virtual void ContrastTo(object other, AssetOperateQueue aopQueue)
		{
			Asset<T> o = other as Asset<T>;
			if (o == null) {
				return;
			}
			o.LoadIfNeeded(aopQueue);
			if (o.path != path) {
				aopQueue.Add(new ReferenceOp(o.path, 1));
				aopQueue.Add(new ReferenceOp(path, -1));
			}
		}

		/// <summary>
		/// Adds (loading the file when it is missing or old, if addLoadOp) or releases one use of
		/// this file.
		/// </summary>
		public virtual void GenerateReferenceOperate(bool subtract, AssetOperateQueue aopQueue, bool addLoadOp = true)
		{
			if (!subtract && addLoadOp) {
				LoadIfNeeded(aopQueue);
			}
			aopQueue.Add(new ReferenceOp(path, subtract ? -1 : 1));
		}

		/// <summary>
		/// Queues the download of this file when it is missing or older than this version.
		/// </summary>
		internal void LoadIfNeeded(AssetOperateQueue aopQueue)
		{
			if (FileSystemHelper.IsNeedUpdate(path, version)) {
				aopQueue.Add(LoadOp.Create(type, dex, url, version, path));
			}
		}
	}
}
