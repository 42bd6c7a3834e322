using System.Collections;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.Assets;
using ZENLALIO.DataBase;
using ZENLALIO.VO;
using ZXing;

public class ContentTests
{
	/// <summary>
	/// Refs passes this same string to the database, so a reference row is found only if its path
	/// was stored in exactly this form, forward slashes included.
	/// </summary>
	static string Cache(App app, string file) { return app.DataDir + "/cache/" + file; }

	/// <summary>
	/// Only the first matching row is read; no row gives 0, so a removed reference and a zero count
	/// look the same to the asserts.
	/// </summary>
	static int Refs(App app, string file)
	{
		var rows = DB.Query<AssetReference>("select * from `AssetReference` where `path` = ?", Cache(app, file));
		return rows.Count == 0 ? 0 : rows[0].count;
	}

	/// <summary>
	/// True only while the message text box shows exactly the text of the system message for this
	/// key.
	/// </summary>
	static bool Shown(string key) { return MessagePostControl.I.tx.text == MessagePostControl.I.GetSystemMessage(key).message; }

	/// <summary>The scan button, then the camera sees the code for 3 s.</summary>
	static void Scan(string code, BarcodeFormat format = BarcodeFormat.QR_CODE)
	{
		Program.Run("send Canvas ScanButtonAction");
		App.ShowCode(code, format);
		Host.RunSeconds(3);
		// Clearing the frame leaves the camera nothing to read in the frames that follow, so the
		// code is read at most during these 3 s.
		Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
		Thread.Sleep(100);
		// The two frames let the scene take up what the scan produced before the caller asserts.
		Host.RunFrames(2);
	}

	[Fact]
	public void QrCodeWithANameLoadsThePackage()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Scan("http://127.0.0.1/x?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1 name:p1"));
			Assert.True(ContentManager.I.AugmentationObject.activeSelf); // a scan's content is shown
			AssetPackage row;
			Assert.True(DB.QueryAssetPackage(out row, new Hashtable { { "dex", 1 } }));
			// After one load of p1, each of these four cached files is referenced exactly once.
			foreach (string f in new[] { "bundle/box/box.unity3d", "bundle/box/box.bytes", "movie/film.7z", "thumbnails/thumb.png" }) Assert.Equal(1, Refs(app, f));
			Assert.True(File.Exists(Cache(app, "movie/film/film.ogv")));
			Assert.Equal(ContentManager.I.AugmentationObject.transform, mStaticVar.Now3dActionObj.parent);
			Assert.Equal(mStaticVar.AppMod.FullMoive, mStaticVar.NowAppMod);
			Assert.True(app.RunUntil(() => MessagePostControl.I.tx.text == "p1 notice"));
		}
	}

	[Fact]
	public void QrCodeKeysLinksAndRepeats()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Scan("http://127.0.0.1/x?xhash=h2");
			Assert.True(app.RunUntilLogged("dex:2 hash:h2"));
			// A bare key with no URL part is accepted as well and loads dex 1.
			Scan("xdex=1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));

			app.ClearLog();
			// After this message, a code shown without pressing the scan button is only logged as
			// scanned, and no gateway request follows; the next Scan loads again.
			app.Web("uniwebview://open?close=4");
			App.ShowCode("xdex=1");
			Host.RunSeconds(3);
			Thread.Sleep(100); // the read on its worker thread has ended and is handed back
			Host.RunFrames(2);
			Assert.True(app.Logged("ScannedQRCode: xdex=1"));
			Assert.False(app.Logged("GateWay:"));
			Scan("xdex=1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));

			app.ClearLog();
			// A code that is neither a key nor a link is only logged.
			Scan("hello");
			Assert.True(app.Logged("ScannedQRCode: hello"));
			// A plain page link opens in the web view with xDeviceInfo appended and makes no
			// gateway request.
			Scan(app.Base + "/files/page.html");
			Assert.True(app.Logged("JS: OpenWeb({\"url\":\"" + app.Base + "/files/page.html?xDeviceInfo="));
			Assert.False(app.Logged("GateWay:"));
		}
	}

	[Fact]
	public void BarCodeLoadsThePackage()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			// In the default mode a barcode already loads a package (dex 2); xscanmode=bar keeps
			// barcodes working, while xscanmode=qr below makes the same barcode only be logged.
			Scan("6901234567892", BarcodeFormat.EAN_13);
			Assert.True(app.RunUntilLogged("dex:2 hash:h2"));
			app.Web("uniwebview://open?xscanmode=bar");
			Scan("6901234567885", BarcodeFormat.EAN_13);
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));

			app.Web("uniwebview://open?xscanmode=qr");
			app.ClearLog();
			Scan("6901234567892", BarcodeFormat.EAN_13);
			Assert.True(app.Logged("ScannedQRCode: 6901234567892"));
			Assert.False(app.Logged("GateWay:"));
		}
	}

	[Fact]
	public void ChangedPackageLoadsTheChangesAndTheCacheServesOffline()
	{
		using (var app = new App())
		{
			// The gateway data is edited before the first load: p1's bundle gets scriptv 2 and p2
			// points at thumb2.png, a copy of thumb.png.
			string json = Path.Combine(app.GatewayData, "gateway.json");
			var data = JObject.Parse(File.ReadAllText(json));
			var content = (JObject)data["packages"][0]["content"];
			content["bundle"][0]["attributes"]["scriptv"] = 2;
			data["packages"][1]["content"]["thumbnail"] = "{base}/files/thumb2.png";
			File.Copy(Path.Combine(app.GatewayData, "files/thumb.png"), Path.Combine(app.GatewayData, "files/thumb2.png"));
			File.WriteAllText(json, data.ToString());
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			app.Web("uniwebview://open?xname=p2");
			Assert.True(app.RunUntilLogged("dex:2 hash:h2"));
			app.Web("uniwebview://open?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));

			// The gateway's p1 gets a new bundle version, loses its movie and takes p2's thumbnail.
			content["bundle"][0]["version"] = 2;
			content.Remove("movie");
			content.Remove("movieinit");
			content["thumbnail"] = "{base}/files/thumb2.png";
			File.WriteAllText(json, data.ToString());
			app.ClearLog();
			app.Web("uniwebview://open?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));
			// Only the bundle whose version changed is downloaded again, as dex 11; thumb2.png was
			// already cached for p2, so it needs no Load.
			Assert.Equal(1, app.Count("type : Load"));
			Assert.True(app.Logged("type : Load dex : 11 url : " + app.Base + "/files/box.unity3d"));
			Assert.Equal(1, Refs(app, "bundle/box/box.unity3d"));
			Assert.Equal(0, Refs(app, "movie/film.7z"));
			Assert.Equal(0, Refs(app, "thumbnails/thumb.png"));
			// Two references: p2's and, after the change, p1's, while thumb.png drops to no
			// reference once p1 no longer uses it.
			Assert.Equal(2, Refs(app, "thumbnails/thumb2.png"));
			Assert.False(Directory.Exists(Cache(app, "movie/film")) || File.Exists(Cache(app, "movie/film.7z")));
			// An unknown name while online shows NoInternetAsset.
			app.Web("uniwebview://open?xname=nothing");
			Assert.True(app.RunUntil(() => Shown("NoInternetAsset")));

			// Offline restart over the same data folder: p1 is served from the cache with its
			// bundle and notice but no movie, and an unknown name now shows NoofflineAsset.
			app.Restart(false);
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			app.Web("uniwebview://open?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1 name:p1 bundle:1 web:0 notice:1 movie:0"));
			Assert.NotNull(mStaticVar.Now3dActionObj);
			app.Web("uniwebview://open?xname=nothing");
			Assert.True(app.RunUntil(() => Shown("NoofflineAsset")));
		}
	}

	[Fact]
	public void InstantiateCallsAnswerTheirOwnCallOnce()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			var am = AssetManager.I;
			var calls = new System.Collections.Generic.List<string>();
			app.Web("uniwebview://open?xname=p2");
			Assert.True(app.RunUntilLogged("dex:2 hash:h2"));
			am.InstantiateWeb(am.currentPackage.webs[0], a => calls.Add("web"));
			am.InstantiateWebByIndex(0, a => calls.Add("webByIndex"));
			app.Web("uniwebview://open?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));
			am.InstantiateMovie(am.currentPackage.movies[0], a => calls.Add("movie"));
			am.InstantiateMovieByIndex(0, a => calls.Add("movieByIndex"));
			am.InstantiateWebUI(a => calls.Add("webui"));
			am.InstantiateUI(a => calls.Add("ui"));
			// Waits up to 5 s for the last call; the Equal below then shows each call answered
			// once and in the order it was made.
			Assert.True(app.RunUntil(() => calls.Contains("ui"), 5));
			Assert.Equal(new[] { "web", "webByIndex", "movie", "movieByIndex", "webui", "ui" }, calls);
		}
	}

	[Fact]
	public void CachedPackagesAreListedAndDeleted()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			app.Web("uniwebview://open?xname=p1");
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));
			app.Web("uniwebview://open?xname=p2");
			Assert.True(app.RunUntilLogged("dex:2 hash:h2"));
			// At this point p1 and p2 share thumb.png, so deleting dex 1 below must leave the file
			// in place with one reference.
			string p2 = "{\"dex\":\"2\",\"thumb\":\"" + Cache(app, "thumbnails/thumb.png") + "\",\"intro\":\"A web page\"}";
			app.Web("uniwebview://open?xgetinfo=1");
			Assert.True(app.Logged("JS: WebUIInit([{\"dex\":\"1\",\"thumb\":\"" + Cache(app, "thumbnails/thumb.png") + "\",\"intro\":\"A box with a film\"}," + p2 + "])"));

			app.Web("uniwebview://open?xdelete=1");
			Assert.True(app.RunUntilLogged("JS: DelComplete([" + p2 + "])"));
			AssetPackage row;
			Assert.False(DB.QueryAssetPackage(out row, new Hashtable { { "dex", 1 } }));
			Assert.False(File.Exists(Cache(app, "bundle/box/box.unity3d")) || File.Exists(Cache(app, "bundle/box/box.bytes")) || Directory.Exists(Cache(app, "movie/film")));
			Assert.Equal(1, Refs(app, "thumbnails/thumb.png"));
			Assert.True(File.Exists(Cache(app, "thumbnails/thumb.png")));
		}
	}
}
