using Boomlagoon.JSON;
using SimpleSQL;
using ZENLALIO.Utils;
using ZENLALIO.VO;

namespace ZENLALIO.DataBase
{
	/// <summary>
	/// The one config row. The UI bundle, web UI and notice are kept as the gateway's JSON text, so
	/// they survive restarts, and are parsed again when that text changes.
	/// </summary>
	public class AppConfig
	{
		internal const int RowId = 1;

		[PrimaryKey]
		public int id { get; set; }
		public int appid { get; set; }
		public string PublicAPPName { get; set; }
		public string assetGateWay { get; set; }
		public int opencount { get; set; }
		public string url { get; set; }
		public string uijson { get; set; }
		public string webuijson { get; set; }
		public string noticejson { get; set; }

		public AppConfig()
		{
			id = RowId;
		}

		UIAsset _ui; string _uijson;
		WebUIAsset _webui; string _webuijson;
		NoticeAsset _notice; string _noticejson;

		[Ignore]
		public UIAsset ui {
			get {
				if (_uijson != uijson) { _uijson = uijson; _ui = uijson == null ? null : new UIAsset(JSONObject.Parse(uijson)); }
				return _ui;
			}
		}

		[Ignore]
		public WebUIAsset webui {
			get {
				if (_webuijson != webuijson) { _webuijson = webuijson; _webui = webuijson == null ? null : new WebUIAsset(JSONObject.Parse(webuijson)); }
				return _webui;
			}
		}

		[Ignore]
		public NoticeAsset notice {
			get {
				if (_noticejson != noticejson) { _noticejson = noticejson; _notice = noticejson == null ? null : new NoticeAsset(JSONObject.Parse(noticejson)); }
				return _notice;
			}
		}

		internal static int pendingOpens;

		/// <summary>
		/// Counts one app start. Start calls it before DB.Setup, which then adds it to the row.
		/// </summary>
		public void AppOpenInit()
		{
			pendingOpens++;
		}

		/// <summary>
		/// Keeps the public app name (with the platform flag, as AppMan compares it); with refresh
		/// the update check runs again under it.
		/// </summary>
		public void SetAPPNAME(string name, bool refresh)
		{
			DB.appConfig.PublicAPPName = StringHelper.AddPlatformFlag(name);
			DB.InsertOrUpdate(DB.appConfig);
			if (refresh) {
				AppMan.I.Check();
			}
		}
	}
}
