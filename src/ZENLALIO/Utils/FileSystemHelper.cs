using System.IO;
using System.Linq;
using UnityEngine;
using ZENLALIO.DataBase;
using ZENLALIO.VO;

namespace ZENLALIO.Utils
{
	public static class FileSystemHelper
	{
		/// <summary>
		/// Root of every downloaded asset.
		/// </summary>
		public static string CachePath {
			get { return Application.persistentDataPath + "/cache"; }
		}

		/// <summary>
		/// True when the file is missing, or the version LoadOp recorded for it in the
		/// AssetReference table is older than the given one.
		/// </summary>
		public static bool IsNeedUpdate(string path, int version)
		{
			if (!File.Exists(path)) {
				return true;
			}
			AssetReference r = DB.QueryReference(path);
			return r == null || r.version < version;
		}

		/// <summary>
		/// Finds a movie's video (.ogv) and audio (.ogg, .mp3, .wav) in its unpacked folder; a plain
		/// file is taken as the video. Audio stays empty when there is none. False when no video.
		/// </summary>
		public static bool GetMovie(string folder, ref string video, ref string audio)
		{
			if (File.Exists(folder)) {
				video = folder;
				return true;
			}
			if (!Directory.Exists(folder)) {
				return false;
			}
			string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
			string v = files.FirstOrDefault(f => f.EndsWith(".ogv"));
			if (v == null) {
				return false;
			}
			string a = files.FirstOrDefault(f => f.EndsWith(".ogg") || f.EndsWith(".mp3") || f.EndsWith(".wav"));
			video = v;
			audio = a ?? string.Empty;
			return true;
		}
	}
}
