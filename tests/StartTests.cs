/*
 * Drives app start-up end to end through a test App harness: each test runs frames until expected
 * log lines, events or files appear, then checks the data directory, the AppConfig row and the UI
 * objects. Restart starts the app again on the same data, so open counts, names and cached UI
 * carry over between starts.
 */
using System.IO;
using UnityEngine;
using Xunit;
using ZENLALIO;
using ZENLALIO.DataBase;

public class StartTests
{
	[Fact]
	public void StartChecksTheGatewayAndOpensTheWebUI()
	{
		using (var app = new App())
		{
			int uiDone = 0;
			// Counts LoadUIDone actions so the UI load must be reported exactly once, not just at
			// least once.
			EUACTIONControl.euActionE += a => { if (a == mStaticVar.EUACTION.LoadUIDone) uiDone++; };
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Assert.True(app.RunUntil(() => uiDone == 1));
			Assert.True(File.Exists(Path.Combine(app.DataDir, "cache/UI/web/index.html")));
			Assert.Equal(Path.Combine(app.DataDir, "cache/UI/web/message.txt"), mStaticVar.SystemMessagePath);
			Assert.Equal(1, DB.appConfig.opencount);
			Assert.True(app.Logged("JS: WebUIInit("));
			Assert.NotNull(GameObject.Find("UI"));

			// Offline: the kept row and the cached UI; the failed check is told once and retried every 3 s.
			app.Restart(false);
			Assert.Equal(2, DB.appConfig.opencount);
			Assert.Equal(7, DB.appConfig.appid);
			string checkError = MessagePostControl.I.GetSystemMessage("CheckError").message, shown = null;
			int told = 0;
			// The predicate always returns false, so this runs the whole 10 s window and counts
			// only changes of the text to the check error; repeats of the same text add nothing.
			app.RunUntil(() => { if (MessagePostControl.I.tx.text != shown && (shown = MessagePostControl.I.tx.text) == checkError) told++; return false; }, 10);
			Assert.Equal(1, told);
			// A retry every 3 s over 10 s gives 3 or 4 failed checks, depending on timing.
			Assert.InRange(app.Count("WWW ERROR, Check Internet"), 3, 4);
			Assert.NotNull(GameObject.Find("UI"));
			Assert.True(app.Logged("JS: WebUIInit("));
		}
	}

	[Fact]
	public void NewerAppVersionIsOffered()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("JS: UpdateApp({\"url\":\"" + app.Base + "/files/app.apk\"})"));
			Assert.True(app.Logged("OpenURL: " + app.Base + "/files/app.apk"));

			app.Restart();
			Assert.True(app.RunUntilLogged("JS: UpdateApp("));
			// On this start the update is offered but not opened until the page answers.
			Assert.False(app.Logged("OpenURL:"));
			app.Web("uniwebview://?xdoaction=AppMan,UpdateAPP"); // the page's answer: the apk opens in the web view
			Assert.True(app.RunUntilLogged("JS: OpenWeb({\"url\":\"" + app.Base + "/files/app.apk?xDeviceInfo="));

			string json = Path.Combine(app.GatewayData, "gateway.json");
			// Rewriting the gateway's version from 1.1 to 1.0 must remove the offer; 3 s without
			// UpdateApp confirms it.
			File.WriteAllText(json, File.ReadAllText(json).Replace("\"version\": \"1.1\"", "\"version\": \"1.0\""));
			app.Restart();
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Host.RunSeconds(3);
			Assert.False(app.Logged("UpdateApp("));
		}
	}

	[Fact]
	public void AppNameIsSetWithAndWithoutRefresh()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			var proxy = new GameObject("AppName").AddComponent<euAppNameProxy>();
			proxy.appname = "other";
			app.ClearLog();
			Program.Run("send AppName ChangeAppname");
			// The proxy's name gets an "_a" suffix, so "other" is stored as "other_a".
			Assert.Equal("other_a", DB.appConfig.PublicAPPName);
			Host.RunSeconds(1);
			Assert.False(app.Logged("CheckAPPAndUIUpdate"));

			// The start's app shows the UI of its public name: the refresh checks it under the new one,
			// and the open page reloads the shop's web UI; the next start checks it there again.
			app.Web("uniwebview://open?xrefreshappname=shop");
			Assert.True(app.RunUntilLogged("CheckAPPAndUIUpdate appname: demo_a"));
			Assert.True(app.RunUntilLogged("CheckUIupdate appname: shop_a"));
			Assert.True(app.RunUntilLogged("JS: DeviceInfoInit("));
			Assert.Contains("shop app", File.ReadAllText(new System.Uri(UniWebView.Current.url).LocalPath));
			// Queries the table rather than DB.appConfig, proving the new name was saved.
			Assert.Equal("shop_a", DB.Query<AppConfig>("select * from `AppConfig`")[0].PublicAPPName);
			app.Restart();
			Assert.True(app.RunUntilLogged("CheckUIupdate appname: shop_a"));
		}
	}
}
