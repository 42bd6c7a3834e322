/*
 * Tests the scene-side proxy components. The first test drives euAssetsProxy by index, name and
 * hash under different entry kinds, checks its per-kind Load...Dex messages against the current
 * content, and restarts the app to confirm that the first-load index is kept. The second test
 * builds helpers by hand: action listeners, a delayed event trigger, a message with a button
 * action, objects facing or following the main camera, material, colour and texture painting, and
 * an AudioControl that plays a clip.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZENLALIO;
using ZENLALIO.Assets;

public class ProxyTests
{
	/// <summary>
	/// Each proxy here sits beside a euFirstLoadProxy on a fresh object, and the entry defaults to
	/// Enter_LoadBack.
	/// </summary>
	static euAssetsProxy Assets(int enter = (int)TargetEntry.Enter_LoadBack)
	{
		var go = new GameObject("content");
		go.AddComponent<euFirstLoadProxy>();
		var proxy = go.AddComponent<euAssetsProxy>();
		proxy.enter = enter;
		return proxy;
	}

	[Fact]
	public void AssetsProxyLoadsByKeyAndByIndexAndKeepsTheFirstLoadDex()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			euAssetsProxy proxy = Assets();
			// addobj makes the load add to the current content, which AppMan.addObj is then
			// checked to reflect.
			proxy.addobj = true;
			proxy.SendMessage("LoadContentDex", "1");
			Assert.True(app.RunUntilLogged("name:p1 "));
			Assert.True(AppMan.I.addObj);
			MessagePostControl post = MessagePostControl.I;
			// The notice has to show and its panel close again before the per-index loads begin.
			Assert.True(app.RunUntil(() => post.tx.text == "p1 notice" && !post.cg.gameObject.activeSelf));

			int objects = mStaticVar.Now3DActionObjsList.Count;
			proxy.SendMessage("LoadNowBundleDex", 0);
			// Loading bundle 0 of the current content adds exactly one action object.
			Assert.True(app.RunUntil(() => mStaticVar.Now3DActionObjsList.Count == objects + 1));
			app.ClearLog();
			proxy.SendMessage("LoadNowMoveDex", 0);
			// The movie at index 0 switches the app to the full-screen movie mode.
			Assert.True(app.RunUntilLogged("NowAppMod : FullMoive"));
			post.tx.text = "";
			proxy.SendMessage("LoadNowNoticeDex", 0);
			// The notice text is back at once, with no frames run.
			Assert.Equal("p1 notice", post.tx.text);

			proxy.enter = (int)TargetEntry.Enter_Web;
			proxy.SendMessage("LoadContentName", "p2");
			// A web entry marks the load as coming from the web before the load itself completes.
			Assert.True(mStaticVar.IsWebBack);
			Assert.True(app.RunUntilLogged("name:p2 "));
			// This makes p2 the first-load index, which the restart below has to keep.
			proxy.SendMessage("SetNowDexToFirstLoadDex");
			app.ClearLog();
			proxy.SendMessage("LoadNowWebDex", 0);
			// The page opens from the web cache inside the data folder.
			Assert.True(app.RunUntilLogged("OPEN WEB: file://" + app.DataDir + "/cache/web/page.html"));
			proxy.SendMessage("LoadContentHash", "h1");
			Assert.True(app.RunUntilLogged("name:p1 "));

			app.Restart();
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			Assets().SendMessage("LoadFirstLoadDex");
			// A proxy created after the restart loads p2, the index stored earlier.
			Assert.True(app.RunUntilLogged("name:p2 "));
		}
	}

	[Fact]
	public void SceneHelpersReactToActionsCameraAndCalls()
	{
		using (var app = new App())
		{
			Assert.True(app.RunUntilLogged("DeviceInfoInit("));
			var go = new GameObject("helpers");
			int trigger = 0, button = 0;
			var runs = new int[3];
			// The listeners watch WebClose, All and TakingPhoto. WebClose reaches the first two,
			// ChangedToL reaches only All, and nothing runs once the object is inactive, which
			// gives runs of 1, 2 and 0.
			var actions = new[] { mStaticVar.EUACTION.WebClose, mStaticVar.EUACTION.All, mStaticVar.EUACTION.TakingPhoto };
			for (int i = 0; i < 3; i++)
			{
				var p = go.AddComponent<euActionProxy>();
				p.euaction = actions[i];
				p.doaction = new UnityEvent();
				int n = i;
				p.doaction.AddListener(() => runs[n]++);
			}
			EUACTIONControl.I.DoAction(mStaticVar.EUACTION.WebClose);
			EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ChangedToL);
			go.SetActive(false);
			EUACTIONControl.I.DoAction(mStaticVar.EUACTION.WebClose);
			Assert.Equal(new[] { 1, 2, 0 }, runs);

			var triggerObj = new GameObject("trigger");
			var entry = new EventTrigger.Entry { eventID = EventTriggerType.Select };
			entry.callback.AddListener(e => trigger++);
			triggerObj.AddComponent<EventTrigger>().triggers.Add(entry);
			var fire = triggerObj.AddComponent<euEnventTriggerProxy>();
			Host.RunFrames(1);
			// A one-second delay has not fired at 0.9 s and has fired by 1.1 s.
			fire.DelayActionStart(1);
			Host.RunSeconds(0.9f);
			Assert.Equal(0, trigger);
			Host.RunSeconds(0.2f);
			Assert.Equal(1, trigger);

			var message = go.AddComponent<euMessageProxy>();
			message.messageButtonAction = new UnityEvent();
			message.messageButtonAction.AddListener(() => button++);
			// With an empty link, the message button runs the proxy's listener.
			message.Buttonlink = "";
			message.PostMessage("from the bundle");
			Assert.True(app.RunUntil(() => MessagePostControl.I.tx.text == "from the bundle"));
			GameObject.Find("Message").SendMessage("MessageButtonAction");
			Assert.Equal(1, button);

			// Objects that face, follow or drop themselves against the main camera.
			Transform cam = Camera.main.transform;
			// With the camera at (3, 4, -4), look keeps its forward flat, (3, 0, -4) / 5 = (0.6,
			// 0, -0.8), while the full look points along (3, 4, -4) / √41.
			cam.position = new Vector3(3, 4, -4);
			var flat = new GameObject("flat").AddComponent<look>().transform;
			var full = new GameObject("full").AddComponent<euLookCameraProxy>();
			full.FullLook = true;
			var follow = new GameObject("follow").AddComponent<euCameraPosProxy>().transform;
			new GameObject("gone").AddComponent<DestroyGameObj>();
			// Two frames let every helper run its update, and DestroyGameObj has removed its
			// object by then.
			Host.RunFrames(2);
			Assert.True((flat.forward - new Vector3(.6f, 0, -.8f)).magnitude < 1e-3);
			Assert.True((full.transform.forward - cam.position.normalized).magnitude < 1e-3);
			Assert.Equal(cam.position, follow.position);
			Assert.Equal(cam.rotation, follow.rotation);
			Assert.Null(GameObject.Find("gone"));

			// Material, colour and texture onto a mesh and a raw image.
			var mesh = new GameObject("mesh").AddComponent<MeshRenderer>();
			var image = new GameObject("image").AddComponent<RawImage>();
			var paint = go.AddComponent<euColandTexProxy>();
			paint.trs = new[] { mesh.transform, image.transform };
			var red = new Color(1, 0, 0, 1);
			paint.mt = new Material(); paint.col = red; paint.tex = new Texture2D(2, 2);
			paint.ChangeMT();
			// ChangeMT gives the mesh and the raw image the very same material object.
			Assert.Same(paint.mt, mesh.sharedMaterial);
			Assert.Same(paint.mt, image.material);
			paint.ChangeCol();
			paint.ChangeTex();
			// Colour and texture land on the mesh's material and on the raw image's own colour and
			// texture.
			Assert.Equal(red, mesh.material.color);
			Assert.Same(paint.tex, mesh.material.mainTexture);
			Assert.Equal(red, image.color);
			Assert.Same(paint.tex, image.texture);
			// A raw image without a material of its own leaves the shared UI material alone.
			var plain = new GameObject("plain").AddComponent<RawImage>();
			paint.trs = new[] { plain.transform };
			paint.ChangeCol();
			paint.ChangeTex();
			Assert.Equal(red, plain.color);
			Assert.NotEqual(red, plain.material.color);
			Assert.Null(plain.material.mainTexture);

			// A bundle's AudioControl gets its AudioSource and plays its clips.
			var sound = new GameObject("sound").AddComponent<AudioControl>();
			// The played clip is recognised in the log by its name.
			sound.ding_QR = new AudioClip { name = "ding" };
			AudioControl.I.mPlayOneShot(AudioControl.I.ding_QR);
			Assert.True(app.Logged("PlayOneShot: ding"));
		}
	}
}
