using System.IO;
using UnityEngine;
using Xunit;
using ZENLALIO;

public class WebTests
{
	static string MessageText { get { return MessagePostControl.I.tx.text; } }

	[Fact]
	public void PageCommandsDriveTheApp()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			// One URL carries several commands: xadd=1 sets addObj, xscanmode=bar gives BarOnly,
			// xorient=2 gives LandscapeLeft and xgps=1 starts location, while the phone and user
			// id come back in the DeviceInfoInit JSON below.
			app.Web("uniwebview://open?xadd=1&xscanmode=bar&xorient=2&setphone=123&setuserid=u9&xgps=1");
			Assert.True(AppMan.I.addObj);
			Assert.Equal(mStaticVar.ScanMod.BarOnly, mStaticVar.NowScanMod);
			Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
			Assert.Equal(LocationServiceStatus.Running, Input.location.status);
			// Clearing the log means the next match can only come from the xgetinfo request.
			app.ClearLog();
			app.Web("uniwebview://open?xgetinfo=1&xgps=0");
			Assert.True(app.Logged("JS: DeviceInfoInit({\"userid\":\"u9\",\"phone\":\"123\""));
			Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);
			// xdoaction names an object and a method, separated by a comma.
			app.Web("uniwebview://open?xdoaction=AppMan,StartGPS");
			Assert.Equal(LocationServiceStatus.Running, Input.location.status);
			app.Web("uniwebview://open?xdoaction=AppMan,QuictAPP"); // not in the scene's allowed list
			Assert.False(Host.QuitRequested);
			// The xhash value leads to a logged bundle entry with enterMode 4, a page opened from
			// the cache and the removal of "main".
			app.Web("uniwebview://open?xadd=0&xhash=h2");
			Assert.False(AppMan.I.addObj);
			Assert.True(app.RunUntilLogged("name:p2 bundle:0 web:1 notice:0 movie:0 enterMode:4"));
			Assert.True(app.RunUntilLogged("JS: OpenWeb({\"url\":\"file://" + app.DataDir + "/cache/web/page.html\"})"));
			Assert.True(app.RunUntil(() => GameObject.Find("main") == null));
			app.Web("uniwebview://open?quit=1");
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void CloseCommandsPauseCloseOrOpenAnotherPage()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			app.Web("uniwebview://open?close=index.html");
			Assert.True(app.Logged("JS: OpenWeb({\"url\":\"file://" + app.DataDir + "/cache/UI/web/index.html\"})"));
			// close=2 pauses the web view: IsWebBack is set, the back button appears and the web
			// background goes away.
			app.Web("uniwebview://open?close=2");
			Assert.True(mStaticVar.IsWebBack);
			Assert.NotNull(GameObject.Find("back_bt"));
			Assert.Null(GameObject.Find("webbg"));
			app.Web("uniwebview://open?close=3");
			Assert.Equal(mStaticVar.AppMod.MainMenu, mStaticVar.NowAppMod);
			Assert.Null(GameObject.Find("back_bt"));
			// With xmod=TT in the same URL, close=4 ends in TT mode, while close=4 alone later
			// ends in Scan.
			app.Web("uniwebview://open?xmod=TT&close=4");
			Assert.Equal(mStaticVar.AppMod.TT, mStaticVar.NowAppMod);
			app.Web("uniwebview://open?close=1");
			Assert.Equal(mStaticVar.AppMod.MainMenu, mStaticVar.NowAppMod);
			Assert.False(mStaticVar.IsWebBack);
			app.Web("uniwebview://open?close=4");
			Assert.Equal(mStaticVar.AppMod.Scan, mStaticVar.NowAppMod);
		}
	}

	[Fact]
	public void WebViewOpensShowsPausesClosesAndReportsMissingPages()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			GameObject host = GameObject.Find("AppMan");
			// The URL already has a query, so the base64 user id JSON is added with & as
			// xDeviceInfo.
			host.SendMessage("OpenArgsWeb", app.Base + "/files/page.html?a=1");
			string info = ZENLALIO.Utils.StringHelper.EncodeBase64(ZENLALIO.Utils.StringHelper.GetUserIDJsonInfo());
			Assert.True(app.Logged("JS: OpenWeb({\"url\":\"" + app.Base + "/files/page.html?a=1&xDeviceInfo=" + info + "\"})"));
			Assert.Equal(mStaticVar.AppMod.FullWeb, mStaticVar.NowAppMod);
			host.SendMessage("OpenArgsWeb", app.DataDir + "/cache/UI/web");
			Assert.True(app.Logged("JS: OpenWeb({\"url\":\"file://" + app.DataDir + "/cache/UI/web/index.html\"})"));

			host.SendMessage("WebPause");
			Assert.True(mStaticVar.IsWebBack);
			Assert.Null(GameObject.Find("webbg"));
			// The back button resumes the paused page, restoring the background while keeping
			// FullWeb mode.
			GameObject.Find("Canvas").SendMessage("BackButtonAction");
			Assert.False(mStaticVar.IsWebBack);
			Assert.NotNull(GameObject.Find("webbg"));
			Assert.Equal(mStaticVar.AppMod.FullWeb, mStaticVar.NowAppMod);
			host.SendMessage("CloseWeb", false);
			Assert.Null(GameObject.Find("webbg"));
			Assert.False(mStaticVar.IsWebBack);

			// Arguments are joined with commas, null is written as null and the string x appears
			// unquoted.
			UniWebControl.I.EvalJSFunction("F", 1, null, "x");
			Assert.True(app.Logged("JS: F(1,null,x)"));
			UniWebViewEdgeInsets none = null;
			Assert.True(none == null && !(none != null) && none != new UniWebViewEdgeInsets(0, 0, 0, 0));

			// Removing the cached index page makes the refresh fail, which the message text must
			// report within the given limit.
			File.Delete(Path.Combine(app.DataDir, "cache/UI/web/index.html"));
			app.Web("uniwebview://open?xrefesh=1");
			Assert.True(app.RunUntil(() => MessageText == "The page could not be loaded", 10));
		}
	}
}
