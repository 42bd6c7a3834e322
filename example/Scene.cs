// The start's scene: the GameObjects, components and Inspector values a Unity scene file would hold.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZENLALIO;
using ZENLALIO.Assets;
using ZENLALIO.Assets.Operates;

/// <summary>
/// Program.Main calls Build once before the first frame; the names given to Make here are the names
/// that Program's send, track and show commands find objects by.
/// </summary>
public static class Scene
{
	/// <summary>
	/// StartName and Version are passed to AppMan below as ThisStartname and ThisVersion.
	/// </summary>
	public const string StartName = "demo";
	public const string Version = "1.0";

	// The scene's top objects wake together once every Inspector value is set, as a loaded scene does.
	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// A top-level object always starts inactive, whatever active says, and the last line of Build
	/// switches it on. A child keeps the active value it was given, so errorText, photoPanel and
	/// MovieScreen, made with false, stay off after Build.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		else roots.Add(go);
		go.SetActive(active && parent != null);
		return go;
	}

	/// <summary>
	/// Makes a top-level or child object with a single component and returns that component.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// A Text on its own object under parent; with active false it stays hidden, as errorText and
	/// the progress bar do.
	/// </summary>
	static Text Label(string name, Transform parent, bool active = true)
	{
		GameObject go = Make(name, parent, active);
		return go.AddComponent<Text>();
	}

	/// <summary>
	/// An event whose only listener writes text to the log, so each time it is invoked it shows in
	/// the output.
	/// </summary>
	static UnityEvent Logs(string text)
	{
		var e = new UnityEvent();
		e.AddListener(() => Debug.Log(text));
		return e;
	}

	/// <summary>Builds the scene; the components wake when it is complete, and start on the first frame.</summary>
	public static void Build(string gateway)
	{
		UnityPlugin.Register();
		// Emptied first so the loop at the end of Build switches on only the objects this call
		// makes.
		roots.Clear();

		// Cameras: the main camera rides on a rig that the L and P controllers move.
		Transform rig = Make("CameraRig").transform;
		GameObject mainCam = Make("Main Camera", rig);
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera>();

		Transform lRoot = Make("L_CameraRoot").transform;
		Transform lFix = Make("L_CameraFix", lRoot).transform;
		GameObject lControl = Make("L_CameraControl", lFix);
		// The three camera controllers are added disabled, as an unticked Inspector checkbox would
		// leave them.
		lControl.AddComponent<rts_Camera>().enabled = false;
		Transform pRoot = Make("P_CameraRoot").transform;
		pRoot.gameObject.AddComponent<fps_camera>().enabled = false;
		Transform pPivot = Make("P_CameraPivot", pRoot).transform;
		GameObject pControl = Make("P_CameraControl", pPivot);
		pControl.transform.localEulerAngles = new Vector3(30, 0, 0); // a phone held tilted at the floor
		pControl.AddComponent<gy_Camera>().enabled = false;

		// Vuforia: the AR camera, a frame marker with its content, and the surface PP places objects on.
		GameObject arCamera = Make("ARCamera");
		var qcar = arCamera.AddComponent<Vuforia.QCARBehaviour>();
		var background = arCamera.AddComponent<Vuforia.VideoBackgroundBehaviour>();
		var cloud = arCamera.AddComponent<Vuforia.CloudRecoBehaviour>();
		// VuforiaScanner reads frames through this QCARBehaviour, the same one that
		// VuforiaActionControl switches as cameraParts.
		arCamera.AddComponent<VuforiaScanner>().vuforia = qcar;
		GameObject marker = Make("FrameMarker");
		var markerBehaviour = marker.AddComponent<Vuforia.MarkerBehaviour>();
		marker.AddComponent<Vuforia.FrameMarkerContentControl>();
		GameObject augmentation = Make("AugmentationObject", marker.transform);
		GameObject ground = Make("Ground");
		ground.tag = "pos";
		ground.transform.position = new Vector3(0, -1.5f, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);

		// Image targets: a placeholder mesh turned off, a model and an occluder masked out; a wireframe target; a word.
		GameObject imageTarget = Make("ImageTarget");
		imageTarget.AddComponent<Vuforia.ImageTargetBehaviour>();
		imageTarget.AddComponent<MeshRenderer>();
		imageTarget.AddComponent<MeshFilter>();
		imageTarget.AddComponent<Vuforia.TurnOffBehaviour>();
		imageTarget.AddComponent<Vuforia.DefaultTrackableEventHandler>();
		GameObject model = Make("Model", imageTarget.transform);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<BoxCollider>();
		GameObject occluder = Make("Occluder", imageTarget.transform);
		occluder.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(), new Material() };
		occluder.AddComponent<Vuforia.MaskOutBehaviour>().maskMaterial = new Material { name = "mask" };
		GameObject wireTarget = Make("WireframeTarget");
		wireTarget.AddComponent<Vuforia.MarkerBehaviour>();
		wireTarget.AddComponent<Vuforia.WireframeTrackableEventHandler>();
		GameObject wire = Make("Wireframe", wireTarget.transform);
		wire.AddComponent<MeshRenderer>();
		wire.AddComponent<Vuforia.WireframeBehaviour>();
		GameObject word = Make("WordTarget");
		word.AddComponent<Vuforia.WordBehaviour>();
		word.AddComponent<MeshRenderer>();
		Make("Text", word.transform);
		word.AddComponent<Vuforia.TurnOffWordBehaviour>();
		word.AddComponent<Vuforia.DefaultTrackableEventHandler>();

		// The app's managers.
		GameObject app = Make("AppMan");
		var sql = app.AddComponent<SimpleSQL.SimpleSQLManager>();
		var op = app.AddComponent<InstantiateOp>();
		var manager = app.AddComponent<AssetManager>();
		// AssetManager here and AppMan below get the same InstantiateOp, so both drive the one
		// component that puts loaded assets into the scene.
		manager.instantiateOp = op;
		app.AddComponent<EUACTIONControl>();
		var content = app.AddComponent<ContentManager>();
		content.AugmentationObject = augmentation;
		var vuforiaControl = app.AddComponent<VuforiaActionControl>();
		// Each group holds one behaviour. SetEnabledVuforia's four flags switch exactly these, and
		// a flag of 2 leaves its group as it was.
		vuforiaControl.recognition = new MonoBehaviour[] { cloud };
		vuforiaControl.cameraParts = new MonoBehaviour[] { qcar };
		vuforiaControl.tracker = new MonoBehaviour[] { markerBehaviour };
		vuforiaControl.videoBackground = new MonoBehaviour[] { background };
		app.AddComponent<AppModControl>();
		app.AddComponent<ScanModControl>();
		// The first part of each entry matches this GameObject's name, and GetGPS on this object
		// carries the listed StartGPS and StopGPS.
		app.AddComponent<UniWebControl>().xdoactionAllowed = new[] { "AppMan,StartGPS", "AppMan,StopGPS", "AppMan,UpdateAPP", "AppMan,LoadMessage", "AppMan,SendUIMessage" };
		app.AddComponent<UDPClientControl>();
		app.AddComponent<ScreenOrientControl>();
		app.AddComponent<ShareActionControl>();
		app.AddComponent<UserActionControl>();
		app.AddComponent<GetGPS>();
		app.AddComponent<TouchActionControl>();
		app.AddComponent<FirstLoadUI>();
		app.AddComponent<AudioSource>();
		var audio = app.AddComponent<AudioControl>();
		audio.ding_QR = new AudioClip { name = "ding_QR" };
		audio.ding_BAR = new AudioClip { name = "ding_BAR" };
		audio.ding_VUFORIA = new AudioClip { name = "ding_VUFORIA" };
		audio.kacha_camera = new AudioClip { name = "kacha_camera" };

		var cameraMod = app.AddComponent<CameraModControl>();
		cameraMod.def3DLconfig = new LcameraConfig { RootPos = Vector3.zero, RotX = 30, RotY = 0, distance = 3, mindis = 1, maxdis = 10, enablePan = true, enableRote = true, enableZoon = true, minRotX = -80, maxRotX = 80 };
		// defMovLconfig takes def3DLconfig's values through Clone. Distance 3 lies between mindis
		// 1 and maxdis 10, and RotX 30 lies within minRotX -80 to maxRotX 80.
		cameraMod.defMovLconfig = cameraMod.def3DLconfig.Clone();
		cameraMod.defPconfig = new PcameraConfig { RootPos = new Vector3(0, 1.6f, -3), speed = 1, enalbemove = true, enablerotate = true };
		cameraMod.defPPosconfig = new PcameraPosConfig { scalevalue = 1, ScaleUp = 2, ScaleDown = 0.5f };
		cameraMod.L_CameraRoot = lRoot;
		cameraMod.L_CameraFix = lFix;
		cameraMod.L_CameraControl = lControl.transform;
		cameraMod.P_CameraRoot = pRoot;
		cameraMod.P_CameraControl = pControl.transform;

		GameObject photo = Make("PhotoAction");
		photo.AddComponent<PhotoActionControl>();

		// Movies: the texture player with its audio, a screen and a plane to show them on.
		GameObject movie = Make("Movie");
		var movieTexture = movie.AddComponent<MMT.MobileMovieTexture>();
		movieTexture.MovieMaterial = new Material[] { new Material(), new Material(), new Material() };
		var movieAudio = movie.AddComponent<AudioSource>();
		movie.AddComponent<OggMovieControl>();
		var volume = app.AddComponent<VolActionControl>();
		// This is the movie's own AudioSource, not the one on AppMan. BundleRoot is the same
		// AugmentationObject that InstantiateOp parents loaded bundles under.
		volume.MovieAudio = movieAudio;
		volume.BundleRoot = augmentation.transform;

		// The UI canvas with the entries euUIControl knows by name.
		GameObject canvas = Make("Canvas");
		canvas.AddComponent<Canvas>();
		var ui = canvas.AddComponent<euUIControl>();
		var entries = new List<euUIobj>();
		foreach (string n in new[] { "main", "scan", "back_bt", "photo_bt", "fullview_bt", "lcam_bt", "webbg", "action" })
		{
			GameObject e = Make(n, canvas.transform);
			// main gets a CanvasGroup, webbg gets nothing, and every other entry gets a Button;
			// objname repeats the object's name.
			if (n == "main") e.AddComponent<CanvasGroup>();
			else if (n != "webbg") e.AddComponent<Button>();
			entries.Add(new euUIobj { objname = n, obj = e });
		}
		ui.UIobjs = entries.ToArray();
		ui.TimeOutEvent = new UnityEngine.Events.UnityEvent();
		ui.TimeOutEvent.AddListener(() => Debug.Log("TimeOutEvent"));

		var loadingUI = Make("LoadingUI", canvas.transform);
		var appMan = app.AddComponent<AppMan>();
		appMan.db = sql;
		appMan.assetManager = manager;
		appMan.instantiateOp = op;
		appMan.LoadingUI = loadingUI;
		// Both texts sit under LoadingUI, and errorText is made inactive, so only loadingText
		// shows until something switches them.
		appMan.loadingText = Label("loadingText", loadingUI.transform).gameObject;
		appMan.errorText = Label("errorText", loadingUI.transform, false).gameObject;
		// The gateway URL from Program's first argument is the only choice offered.
		appMan.ChooseGateWays = new List<string> { gateway };
		appMan.ThisStartname = StartName;
		appMan.ThisVersion = Version;
		appMan.ThisIsChangeUIApp = true; // the page sets the public app name whose UI it shows
		appMan.weborient = ScreenOrientation.Portrait;
		appMan.orent3d = ScreenOrientation.Portrait;

		GameObject bars = Make("Progress", canvas.transform);
		// There is one bar, and it starts hidden. ProgressBarControl clamps enterMode into 0 to
		// bars.Length-1, so every mode uses this bar; for example, Enter_Scan 5 clamps to 0.
		bars.AddComponent<ProgressBarControl>().bars = new[] { Label("bar", bars.transform, false).gameObject };

		GameObject photoUI = Make("PhotoUI", canvas.transform);
		var photoPreview = photoUI.AddComponent<PhotoUIActionControl>();
		// The panel starts hidden; ShowPhoto sets the RawImage's texture and switches the panel
		// on.
		photoPreview.photoPanel = Make("photoPanel", photoUI.transform, false);
		photoPreview.photoImage = photoPreview.photoPanel.AddComponent<RawImage>();

		GameObject screenRoot = Make("MovieScreen", canvas.transform, false);
		var onScreen = Make("screen", screenRoot.transform).AddComponent<MovieOnScreenSizeControl>();
		onScreen.gameObject.AddComponent<RawImage>();
		onScreen.PlayButton = Make("play", screenRoot.transform).AddComponent<Button>();
		onScreen.PauseButton = Make("pause", screenRoot.transform).AddComponent<Button>();
		onScreen.CloseButton = Make("close", screenRoot.transform).AddComponent<Button>();
		// MoviePlane is made as a child of AugmentationObject before ContentManager's Start lists
		// that object's children, so ClearAll keeps it while it destroys loaded bundles.
		GameObject planeRoot = Make("MoviePlane", augmentation.transform, false);
		GameObject planeCanvas = Make("planeCanvas", planeRoot.transform);
		planeCanvas.AddComponent<Canvas>();
		var onPlane = Make("plane", planeCanvas.transform).AddComponent<MovieOnPlaneSizeControl>();
		onPlane.gameObject.AddComponent<RawImage>();
		var screens = movie.AddComponent<ScreenAndPlaneMovieControl>();
		screens.movieonscreensizecontrol = onScreen;
		screens.movieonplanesizecontrol = onPlane;
		screens.bgPanel = Make("movieBG", canvas.transform, false);

		GameObject message = Make("Message", canvas.transform);
		var post = message.AddComponent<MessagePostControl>();
		post.bt = Make("messageButton", message.transform).AddComponent<Button>();
		post.bt.gameObject.AddComponent<RectTransform>();
		post.tx = Label("messageText", post.bt.transform);
		post.cg = Make("messagePanel", message.transform).AddComponent<CanvasGroup>();
		post.LinkBG = Make("link", post.cg.transform);
		// With these values a message's button slides in y from -200 to 0 over 0.3 s while fading
		// in. It stays for ma.lasttime seconds, or 3 when lasttime is 0 or less, then slides to
		// 200 while fading out.
		post.startpos = -200;
		post.actionpos = 0;
		post.endpos = 200;
		post.defaltwaittime = 3;
		// The file is read from a Resources folder beside the assembly that defines AppMan.
		// File.ReadAllText throws if the file is missing, and Main calls Build outside its try, so
		// the start ends there.
		string messages = Path.Combine(Path.GetDirectoryName(typeof(AppMan).Assembly.Location), "Resources", "messagetext.json");
		post.messagetext = new TextAsset(File.ReadAllText(messages));

		// Animated meshes: frames 4..6 of a 4x4 sprite sheet, a 2x2 atlas of 32 px frames, a flow map.
		GameObject sheetObj = Make("Sheet");
		sheetObj.AddComponent<MeshRenderer>();
		var sheet = sheetObj.AddComponent<AdvanceAniTexrute>();
		// The 16 cells form the 4x4 sheet. startclip 1 picks clips[1], frames 4 to 6, while
		// clips[0] covers frames 0 to 2.
		sheet.totalCells = 16;
		sheet.fps = 10;
		sheet.playonce = true;
		sheet.startclip = 1;
		sheet.clips = new List<Vector2> { new Vector2(0, 2), new Vector2(4, 6) };
		sheet.OnFinished = Logs("Sheet finished");
		sheet.OnStart = new UnityEvent();
		GameObject atlasObj = Make("Atlas");
		atlasObj.AddComponent<MeshRenderer>();
		var atlas = atlasObj.AddComponent<fl_sprite_json>();
		var frames = new List<string>();
		// Frame i lies at x = (i % 2) * 32 and y = (i / 2) * 32, which puts frames 0 to 3 at
		// (0,0), (32,0), (0,32) and (32,32). Together they fill the 64 x 64 size given in meta and
		// the texture below.
		for (int i = 0; i < 4; i++) frames.Add("{\"frame\":{\"x\":" + i % 2 * 32 + ",\"y\":" + i / 2 * 32 + ",\"w\":32,\"h\":32}}");
		atlas.jsons = new TextAsset("{\"frames\":[" + string.Join(",", frames) + "],\"meta\":{\"size\":{\"w\":64,\"h\":64}}}");
		atlas.jsontexture = new Texture2D(64, 64);
		atlas.ImageObjs = new[] { atlasObj.transform };
		atlas.fps = 10;
		atlas.playonce = true;
		// startclip 0 selects clips[0], frames 1 to 3.
		atlas.startclip = 0;
		atlas.clips = new List<Vector2> { new Vector2(1, 3), new Vector2(0, 3) };
		atlas.mOnStartEvent = Logs("Atlas back at its start");
		atlas.mOnFinishedEvent = Logs("Atlas finished");
		atlas.mOnForwardFrameEvent = new UnityEvent();
		atlas.mOnBackwardFrameEvent = new UnityEvent();
		// Program's show command reports this renderer's _FlowMapOffset vector.
		Make("Flow").AddComponent<MeshRenderer>().gameObject.AddComponent<FlowController>();

		// The proxies a scene's buttons and events call, and objects that face, follow or drop themselves.
		GameObject proxies = Make("Proxies");
		var action = proxies.AddComponent<euActionProxy>();
		action.euaction = mStaticVar.EUACTION.ChangedToL;
		action.doaction = Logs("euActionProxy ChangedToL");
		proxies.AddComponent<euAppModProxy>().apmod = mStaticVar.AppMod.P;
		proxies.AddComponent<euFirstLoadProxy>();
		proxies.AddComponent<euAssetsProxy>();
		var cameraSet = proxies.AddComponent<euCameraSetProxy>();
		cameraSet.L = cameraMod.def3DLconfig.Clone();
		// cameraSet.L takes def3DLconfig's values through Clone, then gets distance 5 in place of
		// 3, still within mindis 1 to maxdis 10.
		cameraSet.L.distance = 5;
		cameraSet.P = cameraMod.defPconfig.Clone();
		cameraSet.PP = cameraMod.defPPosconfig.Clone();
		var paint = proxies.AddComponent<euColandTexProxy>();
		paint.trs = new[] { Make("Painted", proxies.transform).AddComponent<MeshRenderer>().transform };
		paint.mt = new Material { name = "painted" };
		paint.col = new Color(1, 0, 0, 1);
		paint.tex = new Texture2D(2, 2);
		var select = new EventTrigger.Entry { eventID = EventTriggerType.Select };
		select.callback.AddListener(e => Debug.Log("EventTrigger Select"));
		// The Select entry logs when the trigger raises it; euEnventTriggerProxy sits on the same
		// object.
		proxies.AddComponent<EventTrigger>().triggers.Add(select);
		proxies.AddComponent<euEnventTriggerProxy>();
		var note = proxies.AddComponent<euMessageProxy>();
		note.messageButtonAction = Logs("euMessageProxy button");
		note.staytime = 3;
		note.Buttonlink = "";
		var appName = proxies.AddComponent<euAppNameProxy>();
		appName.appname = "other";
		appName.RefreshApp = true;
		GameObject looking = Make("Look");
		looking.transform.position = new Vector3(3, 0, 4);
		looking.AddComponent<look>();
		GameObject lookCam = Make("LookCamera");
		lookCam.transform.position = new Vector3(0, 3, 4);
		// Look sits at (3, 0, 4) and LookCamera at (0, 3, 4), so the show command can report each
		// one's position and forward vector.
		lookCam.AddComponent<euLookCameraProxy>().FullLook = true;
		Make("CameraFollow").AddComponent<euCameraPosProxy>();
		Make("Splash").AddComponent<DestroyGameObj>();
		// Make left every root inactive; switching them on here wakes the scene, while children
		// made with active false stay off.
		foreach (GameObject root in roots) root.SetActive(true);
	}
}
