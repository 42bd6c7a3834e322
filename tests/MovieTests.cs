/*
 * Checks p1's movie in three forms: full screen with its pause, play and close buttons, a screen
 * with alpha over the camera, and a plane inside the 3D content. Load rewrites p1's movie
 * attributes and transform in the gateway data, then loads p1 and waits for a playing movie and a
 * new action object. The movie texture's loop is cut to two seconds, so one or two loops end
 * within the waits.
 */
using System.IO;
using UnityEngine;
using Xunit;
using M = mStaticVar.AppMod;

public class MovieTests
{
	static bool Active(string name) { return GameObject.Find(name) != null; }

	/// <summary>Loads p1 with its movie's attributes changed as given.</summary>
	static void Load(App app, string attributes, TargetEntry enter = TargetEntry.Enter_Scan)
	{
		string data = Path.Combine(app.GatewayData, "gateway.json");
		// The transform changes to position (1, 2, 3) and scale 2 so the plane's placement can be
		// checked, and both screenmod forms are replaced so either one takes the given attributes.
		File.WriteAllText(data, File.ReadAllText(data).Replace("[0, 0, 0, 0, 0, 0, 1, 1, 1], \"size\"", "[1, 2, 3, 0, 0, 0, 2, 2, 2], \"size\"").Replace("\"screenmod\": 0, \"loop\": 1", attributes).Replace("\"screenmod\": 1, \"loop\": 1", attributes));
		Transform old = mStaticVar.Now3dActionObj;
		ZENLALIO.AppMan.I.LoadAsset("qrcode", "p1", (int)enter);
		// Waiting for a different action object keeps the previous load's playing movie from
		// satisfying the check.
		Assert.True(app.RunUntil(() => OggMovieControl.pm == OggMovieControl.PlayMod.Playing && mStaticVar.Now3dActionObj != old));
	}

	[Fact]
	public void MoviesPlayOnScreenOrPlaneAndTheButtonsPauseResumeAndClose()
	{
		using (var app = new App())
		{
			MMT.MobileMovieTexture.LoopSeconds = 2;
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Program.Run("send Canvas ScanButtonAction");
			App.ShowCode("xname=p1");
			Assert.True(app.RunUntil(() => OggMovieControl.pm == OggMovieControl.PlayMod.Playing));
			Vuforia.CameraDevice.Instance.SetFrame(null, 0, 0);
			Assert.Equal(M.FullMoive, mStaticVar.NowAppMod);
			Assert.True(Active("MovieScreen") && Active("movieBG"));
			Assert.False(VuforiaActionControl.I.CameraOn);
			Assert.EndsWith(".ogv", GameObject.Find("Movie").GetComponent<MMT.MobileMovieTexture>().Path);

			Program.Run("send Movie ScreenPauseAction");
			Assert.True(Active("play") && !Active("pause"));
			// Five seconds run past a two-second loop, so a state that is still Paused shows that
			// the pause held.
			app.RunUntil(() => false, 5);
			Assert.Equal(OggMovieControl.PlayMod.Paused, OggMovieControl.pm);
			Program.Run("send Movie ScreenPlayAction");
			Assert.True(Active("pause") && !Active("play"));
			Assert.Equal(OggMovieControl.PlayMod.Playing, OggMovieControl.pm);
			Program.Run("send Movie ScreenCloseAction");
			Assert.Equal(M.A, mStaticVar.NowAppMod);
			Assert.False(Active("MovieScreen"));

			// With alpha the camera shows behind the screen; one loop ends the movie.
			Load(app, "\"screenmod\": 1, \"loop\": 1");
			Assert.True(Active("MovieScreen") && !Active("movieBG"));
			// A single two-second loop ends within three seconds, and the screen goes with it.
			Assert.True(app.RunUntil(() => OggMovieControl.pm == OggMovieControl.PlayMod.Stoppd, 3));
			Assert.False(Active("MovieScreen"));

			// On the plane, placed by the movie's bounds, for two loops (added to the content, so shown at once).
			Load(app, "\"screenmod\": 2, \"loop\": 2", TargetEntry.Enter_Add);
			Assert.Equal(M.L, mStaticVar.NowAppMod);
			Assert.True(Active("MoviePlane") && !Active("MovieScreen"));
			app.RunUntil(() => false, 3);
			Assert.Equal(OggMovieControl.PlayMod.Playing, OggMovieControl.pm);
			Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("plane").transform.localPosition);
			// Three seconds of the two loops have already passed, so the second loop ends within
			// two more and the plane is removed.
			Assert.True(app.RunUntil(() => OggMovieControl.pm == OggMovieControl.PlayMod.Stoppd, 2));
			Assert.False(Active("MoviePlane"));
		}
	}
}
