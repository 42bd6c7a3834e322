/*
 * Runs the app through its modes and checks, for each one, the Vuforia switches, the enabled
 * camera rig, the buttons shown and the hint posted. The helpers send Unity messages through
 * Program.Run and count the message panel's fade-ins frame by frame. They also rewrite the gateway
 * data so that p1 loads as a 3D object without its movie. Further tests cover the fifty-second
 * scan timeout, frame-marker tracking with code reading in TT, and the choice between scanning
 * images, QR codes and bar codes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using M = mStaticVar.AppMod;

public class ModeTests
{
	/// <summary>The key of a built-in message by its text.</summary>
	static string Key(string text) { return Newtonsoft.Json.Linq.JObject.Parse(MessagePostControl.I.messagetext.text).Properties().FirstOrDefault(p => (string)p.Value["message"] == text)?.Name ?? text; }
	static void Send(string obj, string method) { Program.Run("send " + obj + " " + method); }
	static bool Active(string name) { return GameObject.Find(name) != null; }
	static Vector3 Rig { get { return GameObject.Find("CameraRig").transform.position; } }

	/// <summary>The texts of the messages shown from now on, one entry each time a message fades in.</summary>
	static List<string> Shown()
	{
		var shown = new List<string>();
		var post = MessagePostControl.I;
		float last = 0;
		// Each frame compares the panel's alpha with the previous frame's, so a message is counted
		// once, when its alpha leaves zero, and not again while it stays visible.
		Host.OnFrame += () => {
			if (last == 0 && post.cg.alpha > 0) shown.Add(post.tx.text);
			last = post.cg.alpha;
		};
		return shown;
	}

	/// <summary>Scans p1 (without its movie, so the 3D object stays the action object) from the scan button.</summary>
	static void LoadP1(App app)
	{
		Assert.True(app.RunUntilLogged("DeviceInfoInit("));
		System.IO.File.Delete(mStaticVar.SystemMessagePath); // the built-in messages hold the hints
		string data = System.IO.Path.Combine(app.GatewayData, "gateway.json");
		// Dropping the movieinit entry keeps a movie from starting on load, and replacing [0.5, 1,
		// 2] with [0.5, 1.5, 2] supplies the 1.5 that later assertions expect.
		System.IO.File.WriteAllText(data, System.IO.File.ReadAllText(data).Replace("\"movieinit\": [21],", "").Replace("[0.5, 1, 2]", "[0.5, 1.5, 2]"));
		Send("Canvas", "ScanButtonAction");
		App.ShowCode("xname=p1");
		Assert.True(app.RunUntil(() => mStaticVar.NowAppMod == M.A));
		// Resets the camera's frame after the code has been read.
		Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
	}

	[Fact]
	public void ButtonsAndModesMoveTheRigsAndSwitchVuforia()
	{
		using (var app = new App())
		{
			var v = VuforiaActionControl.I;
			var cam = CameraModControl.I;
			var shown = Shown();
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Send("Canvas", "ScanButtonAction");
			Assert.Equal(M.Scan, mStaticVar.NowAppMod);
			Assert.True(Active("scan") && !Active("back_bt"));
			Assert.True(v.RecognitionOn && v.CameraOn && v.TrackerOn && v.VideoBackgroundOn);
			// The one-second wait lets the main menu fade out before its absence is checked.
			app.RunUntil(() => false, 1);
			Assert.False(Active("main"));

			LoadP1(app);
			Transform obj = mStaticVar.Now3dActionObj;
			Assert.NotNull(obj);
			app.RunUntil(() => false, 1);
			Assert.True(Active("fullview_bt") && Active("back_bt") && !Active("scan"));
			Assert.False(v.RecognitionOn);
			Assert.True(cam.L_CameraControl.GetComponent<rts_Camera>().enabled);
			// After the switch to A, the rig has to sit on the L control's position; the 0.01
			// tolerance absorbs float error.
			Assert.True((Rig - cam.L_CameraControl.position).magnitude < 0.01f);
			Assert.True(Mathf.Abs(cam.L_CameraControl.position.y - 1.5f) < 0.01f);

			Send("Canvas", "SwitchToFullViewButtonAction");
			Assert.Equal(M.P, mStaticVar.NowAppMod);
			app.RunUntil(() => false, 1);
			Assert.True(cam.P_CameraRoot.GetComponent<fps_camera>().enabled);
			Assert.False(cam.L_CameraControl.GetComponent<rts_Camera>().enabled);
			Assert.True((Rig - cam.P_CameraControl.position).magnitude < 0.01f);
			Assert.True(Active("lcam_bt") && !Active("fullview_bt"));
			Assert.False(v.VideoBackgroundOn);

			// PP puts the object where the camera, tilted 30 degrees down, meets the surface tagged pos
			// 1.5 below, scaled by its PP config.
			AppModControl.I.ChangeAppModTo(M.PP);
			// Two seconds give the placement time to settle before the position, scale and movie
			// volume are read.
			app.RunUntil(() => false, 2);
			Assert.Equal(-1.45f, obj.position.y, 2);
			// z follows from y: with the view tilted 30 degrees down, a drop of 1.45 is reached
			// after 1.45 / tan(30°) ≈ 1.45 / 0.577 ≈ 2.51 forward.
			Assert.Equal((float)(1.45 / System.Math.Tan(System.Math.PI / 6)), obj.position.z, 2);
			Assert.Equal(1.5f, obj.localScale.x, 2);
			Assert.Equal(1f, VolActionControl.I.MovieAudio.volume, 2);
			// ...or at the stored temporary position, once.
			cam.SetTempPPPositon(new Ray(new Vector3(2, 5, 0), Vector3.down));
			var proxy = GameObject.Find("AppMan").AddComponent<euCameraSetProxy>();
			// The flag makes the next PP entry use the stored ray rather than the camera's; that
			// entry is expected to clear it.
			proxy.SetLoadToTempPPPos();
			AppModControl.I.ChangeAppModTo(M.L);
			AppModControl.I.ChangeAppModTo(M.PP);
			app.RunUntil(() => false, 2);
			// The stored ray starts at x = 2 and points straight down, so the object's x becomes
			// 2.
			Assert.Equal(2f, obj.position.x, 2);
			Assert.False(mStaticVar.LoadToTempPPPosition);
			// Each of these three L-to-PP round trips posts the PP hint again, which gives the
			// four PPinfo entries checked at the end.
			for (int i = 0; i < 3; i++) { AppModControl.I.ChangeAppModTo(M.L); AppModControl.I.ChangeAppModTo(M.PP); }

			// A scene's camera set-up takes the L rig to its own config.
			proxy.L = new LcameraConfig { RootPos = new Vector3(1, 0, 0), distance = 5 };
			proxy.ChangeToL();
			app.RunUntil(() => false, 1);
			// The rig camera holds the proxy's config object itself.
			Assert.Same(proxy.L, rts_Camera.I.lc);
			// A root at (1, 0, 0) with distance 5 is expected to put the rig 5 back along z, at
			// (1, 0, -5).
			Assert.True((Rig - new Vector3(1, 0, -5)).magnitude < 0.01f);

			Send("Canvas", "BackButtonAction");
			Assert.Equal(M.Scan, mStaticVar.NowAppMod);
			// Going back to scan removes the augmentation content.
			Assert.False(GameObject.Find("AugmentationObject") != null);
			app.RunUntil(() => false, 2);
			Assert.Equal(0f, VolActionControl.I.MovieAudio.volume, 2);
			// Scan mode undoes the PP placement: the object returns to x 0 and scale 1, and the
			// movie volume drops to 0.
			Assert.Equal(0f, obj.position.x, 2); // back at its place
			Assert.Equal(1f, obj.localScale.x, 2);
			Assert.True(Active("scan") && !Active("back_bt"));

			AppModControl.I.ChangeAppModTo(M.TT);
			Assert.True(v.CameraOn && !v.TrackerOn && !Active("back_bt"));
			AppModControl.I.ChangeAppModTo(M.FullWeb);
			Assert.True(v.CameraOn && !v.VideoBackgroundOn);
			AppModControl.I.ChangeAppModTo(M.Scan); // the menu starts to fade out...
			AppModControl.I.ChangeAppModTo(M.MainMenu); // ...and comes back at once
			// Only the main menu turns the camera off; TT and FullWeb keep it on, with FullWeb
			// hiding the video background.
			Assert.False(v.CameraOn);
			Assert.True(Active("main"));
			Assert.False(GameObject.Find("AugmentationObject") != null);
			// After 25 seconds the menu is still up, so the fade-out toward scan that was started
			// never takes over.
			app.RunUntil(() => false, 25);
			Assert.True(Active("main"));
			// Only keys ending in info are compared: A and P once each, PP four times, and none
			// for L or scan.
			Assert.Equal(new[] { "Ainfo", "Pinfo", "PPinfo", "PPinfo", "PPinfo", "PPinfo" }, shown.Select(Key).Where(k => k.EndsWith("info")));
			proxy.P = new PcameraConfig { RootPos = new Vector3(0, 2, 0) };
			proxy.ChangeToP();
			Assert.Same(proxy.P, mStaticVar.nowPcamConfig);
		}
	}

	[Fact]
	public void ScanTimesOutAfterFiftySecondsUnlessTheModeChanges()
	{
		// Frame length is shared static state, so the finally block restores the default for the
		// other tests.
		Host.FrameSeconds = 0.1f; // long waits in fewer frames
		try
		{
			using (var app = new App(online: false))
			{
				var shown = Shown();
				Send("Canvas", "ScanButtonAction");
				// Offline, the timeout still shows the Scantimeout message, but no TimeOutEvent is
				// logged.
				app.RunUntil(() => false, 52);
				Assert.Contains("Scantimeout", shown.Select(Key));
				Assert.False(app.Logged("TimeOutEvent"));
			}
			using (var app = new App())
			{
				Assert.True(app.RunUntilLogged("DeviceInfoInit("));
				Send("Canvas", "ScanButtonAction");
				app.RunUntil(() => false, 49);
				Assert.False(app.Logged("TimeOutEvent"));
				// Nothing had fired at 49 seconds and the event arrives within the next two, so
				// the timeout falls between 49 and 51 seconds.
				Assert.True(app.RunUntilLogged("TimeOutEvent", 2));
				app.ClearLog();
				Send("Canvas", "ScanButtonAction");
				app.RunUntil(() => false, 10);
				// Leaving scan ten seconds in stops the timer: the next 41 seconds pass the
				// fifty-second mark with no timeout logged.
				AppModControl.I.ChangeAppModTo(M.MainMenu);
				app.RunUntil(() => false, 41);
				Assert.False(app.Logged("TimeOutEvent"));
			}
		}
		finally { Host.FrameSeconds = 0.02f; }
	}

	[Fact]
	public void FrameMarkerShowsTheContentAndReadsCodesInTT()
	{
		using (var app = new App())
		{
			var actions = new List<mStaticVar.EUACTION>();
			EUACTIONControl.euActionE += a => actions.Add(a);
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Send("Canvas", "ScanButtonAction");
			Assert.False(Active("AugmentationObject"));
			// Program.Run feeds a tracking event as though Vuforia had found the frame marker.
			Program.Run("track FrameMarker found");
			Assert.True(Active("AugmentationObject") && mStaticVar.IsTracking);
			Assert.Equal(mStaticVar.TrackingMod.FrameMarker, mStaticVar.NowTrackingMod);
			Assert.Contains(mStaticVar.EUACTION.FrameMarkerTrackingFound, actions);
			Program.Run("track FrameMarker lost");
			Assert.False(Active("AugmentationObject") || mStaticVar.IsTracking);
			Assert.Contains(mStaticVar.EUACTION.FrameMarkerTrackingLost, actions);

			// In TT a code is read only while the frame marker is tracked; its content shows while it is.
			string data = System.IO.Path.Combine(app.GatewayData, "gateway.json");
			System.IO.File.WriteAllText(data, System.IO.File.ReadAllText(data).Replace("\"movieinit\": [21],", ""));
			AppModControl.I.ChangeAppModTo(M.TT);
			Send("AppMan", "ToPicOnly"); // a code read while only images are wanted is passed over
			App.ShowCode("xname=p1");
			app.RunUntil(() => false, 3);
			Assert.False(app.Logged("ScannedQRCode"));
			// The code has been on show since before tracking began, so it can only be read once
			// the marker is tracked.
			Program.Run("track FrameMarker found");
			app.RunUntil(() => false, 1);
			System.Threading.Thread.Sleep(300); // the read has ended and is handed back
			Host.RunFrames(2);
			// PicOnly still holds, so this read is passed over.
			Assert.False(app.Logged("ScannedQRCode"));
			Send("AppMan", "ToScanAll"); // ...and scanning goes on
			Assert.True(Active("AugmentationObject"));
			// The dex and hash line for p1 shows that the content has loaded from the code.
			Assert.True(app.RunUntilLogged("dex:1 hash:h1"));
			Assert.True(app.Logged("ScannedQRCode: xname=p1"));
			Assert.True(Active("box(Clone)"));
			Program.Run("track FrameMarker lost");
			// Losing the marker hides the loaded box along with the rest of the content.
			Assert.False(Active("box(Clone)"));
		}
	}

	[Fact]
	public void ScanModeChoiceSetsTheModeVuforiaAndButtons()
	{
		using (var app = new App())
		{
			var actions = new List<mStaticVar.EUACTION>();
			EUACTIONControl.euActionE += a => actions.Add(a);
			var v = VuforiaActionControl.I;
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			// The scan panel appears only once scan mode is entered.
			Assert.False(Active("scan"));
			Send("Canvas", "ScanButtonAction");
			Assert.True(Active("scan"));

			Send("AppMan", "ToPicOnly");
			Assert.Equal(mStaticVar.ScanMod.PicOnly, mStaticVar.NowScanMod);
			// PicOnly keeps recognition and the tracker on, and no code is read within three
			// seconds.
			Assert.True(v.RecognitionOn && v.TrackerOn);
			App.ShowCode("xname=p1");
			app.RunUntil(() => false, 3);
			Assert.False(app.Logged("Scanned"));

			// QROnly reads any code as a QR code (a bar code is then ignored), BarOnly as a bar code.
			App.ShowCode("6901234567885", ZXing.BarcodeFormat.EAN_13);
			Send("AppMan", "ToQROnly");
			Assert.Equal(mStaticVar.ScanMod.QROnly, mStaticVar.NowScanMod);
			// Recognition stays off while only codes are read.
			Assert.False(v.RecognitionOn);
			Assert.True(app.RunUntilLogged("ScannedQRCode: 6901234567885", 5));
			Send("AppMan", "ToBarOnly");
			Assert.Equal(mStaticVar.ScanMod.BarOnly, mStaticVar.NowScanMod);
			Assert.False(v.RecognitionOn);
			Assert.True(app.RunUntilLogged("ScannedBarCode :6901234567885", 5));
			// After the bar code is read, p1 loads and the scan panel closes.
			Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
			Assert.True(app.RunUntil(() => mStaticVar.Now3dActionObj != null));
			Assert.False(Active("scan"));

			Send("AppMan", "ToScanAll");
			Assert.Equal(mStaticVar.ScanMod.All, mStaticVar.NowScanMod);
			Assert.True(v.RecognitionOn);
			// Each choice raises its own action, in the order the choices were made.
			Assert.Equal(new[] { mStaticVar.EUACTION.ToScanPicOnly, mStaticVar.EUACTION.ToScanQROnly, mStaticVar.EUACTION.ToScanBarOnly, mStaticVar.EUACTION.ToScanALl },
				actions.Where(a => a.ToString().StartsWith("ToScan")).ToArray());
		}
	}
}
