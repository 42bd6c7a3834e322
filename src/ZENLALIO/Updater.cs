using System;
using System.Collections;
using ZENLALIO.Assets.Operates;
using ZENLALIO.DataBase;
using ZENLALIO.Utils;
using ZENLALIO.VO;

namespace ZENLALIO
{
	/// <summary>
	/// Asks the gateway for the app's version and its UI bundle, web UI and notice, keeps them in
	/// DB.appConfig and loads what changed.
	/// </summary>
	public static class Updater
	{
		public static InstantiateOp instantiateOp;

		/// <summary>
		/// checkApp: a newer app version calls onAppUpdate with its download URL. checkUI: the UI,
		/// web UI and notice are loaded through a queue whose asset is DB.appConfig, then
		/// onComplete(appConfig); without an answer the cached ones complete the same way.
		/// onDone tells whether the gateway answered.
		/// </summary>
		public static void Check(string appname, bool checkUI, bool checkApp, Action<string> onAppUpdate,
		                         CompletedCallback onComplete, LoadProgressCallback onProgress, FailedCallback onFailed,
		                         Action<bool> onDone = null)
		{
			AppConfig ac = DB.appConfig;
			Hashtable postData = new Hashtable {
				{ "class", "AppController" },
				{ "action", "check" },
				{ "appname", appname },
				{ "appid", ac.appid },
				{ "appver", AppMan.I.ThisVersion },
				{ "checkui", checkUI ? 1 : 0 },
				{ "checkapp", checkApp ? 1 : 0 },
				{ "iora", StringHelper.AddPlatformFlag(string.Empty) }
			};

			URLRequest.Request(ac.assetGateWay, postData, (json, error, islink) => {
				AssetOperateQueue aoq = null;
				if (checkUI) {
					aoq = new AssetOperateQueue();
					aoq.instantiateOp = instantiateOp;
				}

				if (error != null || json == null) {
					if (onFailed != null) {
						onFailed(error ?? "no update answer for " + appname);
					}
				} else {
					if (json.ContainsKey("appid")) {
						ac.appid = (int)json.GetNumber("appid");
					}
					string url = json.GetString("url");
					if (checkApp && onAppUpdate != null && url != null && IsNewer(json.GetString("version"), AppMan.I.ThisVersion)) {
						onAppUpdate(url);
					}
					if (checkUI) {
						ac.url = url;
						if (json.ContainsKey("ui")) {
							ac.uijson = json.GetObject("ui").ToString();
							ac.ui.LoadIfNeeded(aoq);
						}
						if (json.ContainsKey("webui")) {
							ac.webuijson = json.GetObject("webui").ToString();
							ac.webui.LoadIfNeeded(aoq);
						}
						// The cached notice gives way to the new one: the same dex is compared file by
						// file, another one is released and the new one added.
						NoticeAsset old = ac.notice;
						ac.noticejson = json.GetObject("notice") != null ? json.GetObject("notice").ToString() : null;
						NoticeAsset na = ac.notice;
						if (old != null && na != null && old.dex == na.dex) {
							old.ContrastTo(na, aoq);
						} else {
							if (old != null) {
								old.GenerateReferenceOperate(true, aoq, true);
							}
							if (na != null) {
								na.GenerateReferenceOperate(false, aoq, true);
							}
						}
					}
				}

				if (checkUI) {
					if (ac.notice != null && ac.notice.package != null) {
						ac.notice.package.InsertInstantiateBundles(aoq);
					}
					aoq.Execute(ac, onComplete, onProgress, onFailed);
				}

				if (onDone != null) {
					onDone(error == null && json != null);
				}
			});
		}

		/// <summary>
		/// Compares dotted versions part by part as numbers: "1.10" is newer than "1.9".
		/// </summary>
		static bool IsNewer(string version, string current)
		{
			if (string.IsNullOrEmpty(version)) {
				return false;
			}
			string[] a = version.Split('.');
			string[] b = (current ?? string.Empty).Split('.');
			for (int i = 0; i < Math.Max(a.Length, b.Length); i++) {
				int x, y;
				int.TryParse(i < a.Length ? a[i] : "0", out x);
				int.TryParse(i < b.Length ? b[i] : "0", out y);
				if (x != y) {
					return x > y;
				}
			}
			return false;
		}
	}
}
