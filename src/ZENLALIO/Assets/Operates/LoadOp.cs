using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;
using ZENLALIO.DataBase;
using ZENLALIO.VO;

namespace ZENLALIO.Assets.Operates
{
	/// <summary>
	/// Loads one file with WWW: from a local path, or from a URL and saves it to path (a ".7z" is
	/// also unpacked into the folder of its name, and the version is recorded for IsNeedUpdate).
	/// Resource holds the finished WWW.
	/// </summary>
	public class LoadOp : IAssetOperate
	{
		public AssetOperate Type { get { return AssetOperate.Load; } }
		public event OperateCompletedHandler Completed;
		public event OperateProgressHandler Progress;
		public event OperateFailedHandler Failed;

		public AssetType assetType { get; private set; }
		public int dex { get; private set; }
		/// <summary>Where the file comes from: a URL, or the local path itself.</summary>
		public string url { get; private set; }
		public WWW Resource { get; private set; }

		// The local file: where a download is saved, or the file loaded.
		string path;
		int version;
		bool save;

		static List<LoadOp> finished = new List<LoadOp>();

		/// <summary>
		/// Loads the local file at path.
		/// </summary>
		public static LoadOp Create(AssetType type, int dex, string path, int version)
		{
			return Create(type, dex, path, version, null);
		}

		/// <summary>
		/// Downloads url and saves it to savePath; with no savePath, url is a local path to load.
		/// </summary>
		public static LoadOp Create(AssetType type, int dex, string url, int version, string savePath)
		{
			LoadOp op = new LoadOp();
			op.assetType = type;
			op.dex = dex;
			op.url = url;
			op.version = version;
			op.save = savePath != null;
			op.path = savePath ?? url;
			return op;
		}

		/// <summary>
		/// The download runs as a coroutine of the scene's AssetManager.
		/// </summary>
		public void Do()
		{
			AssetManager.I.StartCoroutine(IELoad());
		}

		IEnumerator IELoad()
		{
			string u = url;
			if (string.IsNullOrEmpty(u)) {
				if (Failed != null) {
					Failed(this, "no url for " + path);
				}
				yield break;
			}
			if (!save && !u.StartsWith("file:")) {
				u = u.StartsWith("/") ? "file://" + u : "file:///" + u;
			}
			if (Progress != null) {
				Progress(this, 0f);
			}
			Resource = new WWW(u);
			yield return Resource;
			finished.Add(this);

			string error = Resource.error;
			if (string.IsNullOrEmpty(error) && save) {
				try {
					Save();
				} catch (Exception e) {
					error = e.Message;
				}
			}
			if (!string.IsNullOrEmpty(error)) {
				if (Failed != null) {
					Failed(this, error);
				}
				yield break;
			}
			if (Progress != null) {
				Progress(this, 1f);
			}
			if (Completed != null) {
				Completed(this);
			}
		}

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Resource.bytes);
			if (path.EndsWith(".7z")) {
				// "ui/web.7z" unpacks into "ui/web/"; the archive stays for Exists and IsNeedUpdate.
				string folder = path.Substring(0, path.Length - 3);
				if (Directory.Exists(folder)) {
					Directory.Delete(folder, true);
				}
				Directory.CreateDirectory(folder);
				using (var archive = SevenZipArchive.Open(path)) {
					foreach (var entry in archive.Entries.Where(x => !x.IsDirectory)) {
						entry.WriteToDirectory(folder, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
					}
				}
			}
			AssetReference r = DB.QueryReference(path) ?? new AssetReference(path, 0);
			r.version = version;
			DB.InsertOrUpdate(r);
		}

		/// <summary>
		/// Two loads of the same local file are one: the first one's WWW already holds it.
		/// </summary>
		public override bool Equals(object obj)
		{
			LoadOp o = obj as LoadOp;
			return o != null && o.path == path;
		}

		public override int GetHashCode()
		{
			return path == null ? 0 : path.GetHashCode();
		}

		public override string ToString()
		{
			return assetType + " " + url;
		}

		/// <summary>
		/// Drops the WWWs of finished loads.
		/// </summary>
		public static void Clear()
		{
			foreach (LoadOp op in finished) {
				op.Resource = null;
			}
			finished.Clear();
		}
	}
}
