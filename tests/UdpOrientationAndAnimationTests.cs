using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class UdpOrientationAndAnimationTests
{
	[Fact]
	public void UdpReceivesOnTheMainThreadAndSendsWithOneRetry()
	{
		using (var app = new App())
		using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			string got = null; int thread = 0;
			UDPClientControl.SocketRecieveStr += s => { got = s; thread = Thread.CurrentThread.ManagedThreadId; };
			var to = new IPEndPoint(IPAddress.Loopback, UDPClientControl.port);
			peer.Send(Encoding.UTF8.GetBytes("hello"), 5, to);
			Assert.True(app.RunUntil(() => got == "hello", 5));
			Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
			// Two datagrams that arrive between frames both reach the listeners, in order.
			var all = new List<string>();
			UDPClientControl.SocketRecieveStr += s => all.Add(s);
			peer.Send(Encoding.UTF8.GetBytes("one"), 3, to);
			peer.Send(Encoding.UTF8.GetBytes("two"), 3, to);
			Thread.Sleep(300);
			Host.RunFrames(1);
			Assert.Equal(new[] { "one", "two" }, all);

			// With its socket gone the send fails, reloads and the retry gets through; a bad address
			// fails twice and is dropped, and the next peer still gets the message.
			typeof(UDPClientControl).GetMethod("OnApplicationQuit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(UDPClientControl.I, null);
			peer.Client.ReceiveTimeout = 5000;
			int port = ((IPEndPoint)peer.Client.LocalEndPoint).Port;
			foreach (string ip in new[] { "127.0.0.1", "nohost,127.0.0.1" })
			{
				app.Web("uniwebview://udp?xip=" + ip + "&xport=" + port + "&xmessage=" + ip);
				var from = new IPEndPoint(IPAddress.Any, 0);
				Assert.Equal(ip, Encoding.UTF8.GetString(peer.Receive(ref from)));
			}
			peer.Send(Encoding.UTF8.GetBytes("again"), 5, to);
			Assert.True(app.RunUntil(() => got == "again", 5));
		}
	}

	[Fact]
	public void ScreenOrientationLocksUnlocksAndReportsEachChangeOnce()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			ScreenOrientation P = ScreenOrientation.Portrait, L = ScreenOrientation.LandscapeLeft, R = ScreenOrientation.LandscapeRight;
			var seen = new List<ScreenOrientation>();
			ScreenOrientControl.OrintEvent += o => seen.Add(o);
			app.ClearLog();
			GameObject appMan = GameObject.Find("AppMan");
			System.Action<ScreenOrientation> turn = o => { Host.DeviceOrientation = o; Host.RunFrames(3); };
			turn(L);
			Assert.Equal(P, Screen.orientation);
			appMan.SendMessage("ToggleLockOrient");
			turn(L);
			turn(R);
			appMan.SendMessage("ToggleLockOrient");
			turn(P);
			Assert.Equal(R, Screen.orientation);
			appMan.SendMessage("UnlockOrient");
			Host.RunFrames(3);
			ScreenOrientControl.I.LockOrientTo(P);
			app.Web("uniwebview://?xorient=2");
			turn(R);
			app.Web("uniwebview://?xorient=9"); // no such code: nothing turns
			Host.RunFrames(3);
			Assert.Equal(new[] { L, R, P, L }, seen.ToArray());
			Assert.Equal(L, Screen.orientation);
			// The page hears of each turn between portrait and landscape once.
			Assert.Equal(new[] { "false", "true", "false" }, app.Log.Where(l => l.StartsWith("JS: IsPortrait(")).Select(l => l.Substring(15, l.Length - 16)));
		}
	}

	// Starts (or lets Start) the animation; runs until its event fired once, noting each frame drawn.
	static List<Vector2> Play(Material m, UnityEvent done, System.Action kick = null)
	{
		int count = 0;
		done.AddListener(() => count++);
		var offsets = new List<Vector2>();
		m.SetTextureOffset("_MainTex", V(-1, -1));
		if (kick != null) kick();
		Host.RunUntil(() =>
		{
			Vector2 o = m.GetTextureOffset("_MainTex");
			if (o != V(-1, -1) && (offsets.Count == 0 || offsets[offsets.Count - 1] != o)) offsets.Add(o);
			return count > 0;
		}, 5);
		Host.RunFrames(20);
		Assert.Equal(1, count);
		done.RemoveAllListeners();
		return offsets;
	}

	static Vector2 V(float x, float y) { return new Vector2(x, y); }

	[Fact]
	public void SheetAtlasAndFlowAnimationsDrawTheirFrames()
	{
		using (var app = new App())
		{
			var sheetObj = new GameObject("sheet");
			Material m = sheetObj.AddComponent<MeshRenderer>().material;
			var sheet = sheetObj.AddComponent<AdvanceAniTexrute>();
			sheet.totalCells = 16; sheet.fps = 10; sheet.playonce = true; sheet.startclip = 1;
			sheet.clips = new List<Vector2> { V(0, 2), V(4, 6) };
			sheet.OnFinished = new UnityEvent(); sheet.OnStart = new UnityEvent();
			// Frames 4..6 of a 4x4 sheet, once.
			Assert.Equal(new[] { V(0, .5f), V(.25f, .5f), V(.5f, .5f) }, Play(m, sheet.OnFinished));
			Assert.Equal(V(.25f, .25f), m.GetTextureScale("_MainTex"));
			sheet.pingpong = true;
			Assert.Equal(new[] { V(0, .75f), V(.25f, .75f), V(.5f, .75f), V(.25f, .75f), V(0, .75f) }, Play(m, sheet.OnFinished, () => sheet.playClip(0)));
			// A start frame past the clip starts at its last frame.
			sheet.pingpong = false; sheet.startframe = 9;
			Assert.Equal(new[] { V(.5f, .5f) }, Play(m, sheet.OnFinished, () => sheet.playClip(1)));

			// The scene's 2x2 atlas of 32 px frames; clip 1..3 forward once, then clip 0..3 back.
			var atlasObj = new GameObject("atlas");
			Material am = atlasObj.AddComponent<MeshRenderer>().material;
			var atlas = atlasObj.AddComponent<fl_sprite_json>();
			atlas.jsons = GameObject.Find("Atlas").GetComponent<fl_sprite_json>().jsons; // the scene's atlas
			atlas.jsontexture = new Texture2D(64, 64);
			atlas.ImageObjs = new[] { atlasObj.transform };
			atlas.fps = 10; atlas.playonce = true; atlas.startclip = 0;
			atlas.clips = new List<Vector2> { V(1, 3), V(0, 3) };
			atlas.mOnStartEvent = new UnityEvent(); atlas.mOnFinishedEvent = new UnityEvent();
			atlas.mOnForwardFrameEvent = new UnityEvent(); atlas.mOnBackwardFrameEvent = new UnityEvent();
			Assert.Equal(new[] { V(.5f, .5f), V(0, 0), V(.5f, 0) }, Play(am, atlas.mOnFinishedEvent));
			Assert.Same(atlas.jsontexture, am.mainTexture);
			Assert.Equal(V(.5f, .5f), am.GetTextureScale("_MainTex"));
			Assert.Equal(new[] { V(.5f, 0), V(0, 0), V(.5f, .5f), V(0, .5f) }, Play(am, atlas.mOnStartEvent, () => atlas.PlayBackward(1)));
			// A replay runs the clip from its first frame forward, after that backward play.
			Assert.Equal(new[] { V(0, .5f), V(.5f, .5f), V(0, 0), V(.5f, 0) }, Play(am, atlas.mOnFinishedEvent, atlas.RePlay));
			// A start frame past the clip starts at its last frame; a looping backward play wraps
			// from the first frame to the last (frame 3's backward event stops it there).
			Assert.Equal(new[] { V(.5f, 0) }, Play(am, atlas.mOnFinishedEvent, () => atlas.AdvancePlayAnimation(true, 9, 1, false, 10, false, false, false, false)));
			atlas.meOnBackwardFrame(atlas.stopAnimation, 3);
			Assert.Equal(new[] { V(0, 0), V(.5f, .5f), V(0, .5f), V(.5f, 0) }, Play(am, atlas.mOnBackwardFrameEvent, () => atlas.AdvancePlayAnimation(false, 2, 1, false, 10, false, true, false, false)));

			// Flow map: phase 1 runs at speed, phase 2 half a phase ahead, z the blend weight.
			var flowObj = new GameObject("flow");
			var flowRenderer = flowObj.AddComponent<MeshRenderer>();
			flowRenderer.sharedMaterials = new[] { new Material(), new Material() };
			flowObj.AddComponent<FlowController>().materialIndex = 1;
			Host.RunFrames(50);
			Vector4 offset = flowRenderer.materials[1].GetVector("_FlowMapOffset");
			Assert.Equal(0.1f, offset.x, 3);
			Assert.Equal(0.35f, offset.y, 3);
			Assert.Equal(0.6f, offset.z, 3);
			Assert.Equal(Vector4.zero, flowRenderer.materials[0].GetVector("_FlowMapOffset"));
		}
	}
}
