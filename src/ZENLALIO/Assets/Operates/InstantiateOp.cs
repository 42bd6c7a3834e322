using System;
using UnityEngine;
using ZENLALIO.Utils;
using ZENLALIO.VO;
using ZENLALIO.VO.Attributes;

namespace ZENLALIO.Assets.Operates
{
	/// <summary>
	/// Puts loaded assets into the scene: a bundle under ContentManager's AugmentationObject as the
	/// 3D action object, the UI bundle as the UI, a movie on the screen or plane, a web asset or
	/// the web UI in the web view. Each Do ends with Completed, or Failed when it could not be
	/// done; a bundle ends with Completed even after Failed, so a queue waiting for its bundles
	/// goes on.
	/// </summary>
	public class InstantiateOp : MonoBehaviour, IAssetOperate
	{
		public AssetOperate Type { get { return AssetOperate.Instantiate; } }
		public event OperateCompletedHandler Completed;
		public event OperateProgressHandler Progress;
		public event OperateFailedHandler Failed;

		ITypedAsset last;

		/// <summary>
		/// Instantiates the last asset given to Do(asset) again.
		/// </summary>
		public void Do()
		{
			Do(last);
		}

		public void Do(ITypedAsset asset)
		{
			last = asset;
			try {
				switch (asset.type) {
					case AssetType.Movie:
						PlayMovie(asset as MovieAsset);
						break;
					case AssetType.Web:
						WebAsset wa = asset as WebAsset;
						if (wa != mStaticVar.NowWebAsset) {
							mStaticVar.LastWebAsset = mStaticVar.NowWebAsset;
							mStaticVar.NowWebAsset = wa;
						}
						UniWebControl.I.OpenWeb(wa.Exists ? wa.path : wa.url);
						break;
					case AssetType.WebUI:
						UniWebControl.I.OpenWebUI();
						break;
					default:
						throw new ArgumentException("cannot instantiate " + asset.type);
				}
			} catch (Exception e) {
				Fail(e.Message);
				return;
			}
			Done();
		}

		/// <summary>
		/// Instantiates a loaded bundle: the UI bundle replaces the objects named "UI"; any other
		/// bundle goes under AugmentationObject with its attributes applied.
		/// </summary>
		public void Do(BundleAsset ba, WWW www)
		{
			try {
				AssetBundle bundle = www.assetBundle;
				if (bundle == null) {
					throw new Exception("no bundle in " + www.url + " " + www.error);
				}
				if (ba.type == AssetType.UI) {
					GameObject old = GameObject.Find("UI");
					if (old != null) {
						Destroy(old);
					}
				}
				Transform root = ba.type == AssetType.UI ? null : ContentManager.I.AugmentationObject.transform;
				GameObject obj = null;
				foreach (UnityEngine.Object a in bundle.LoadAllAssetsAsync().allAssets) {
					GameObject g = Instantiate(a) as GameObject;
					if (g == null) {
						continue;
					}
					if (root != null) {
						g.transform.SetParent(root, false);
					} else {
						g.name = "UI";
					}
					obj = obj ?? g;
				}
				bundle.Unload(false);
				if (root != null && obj != null) {
					SetActionObject(obj.transform, ba.attributes);
				}
			} catch (Exception e) {
				Fail(e.Message);
			}
			Done();
		}

		/// <summary>
		/// Places the object at its location, makes it the current 3D action object and takes its
		/// camera configs, full-view mode and the view mode of the entry mode it was loaded with.
		/// </summary>
		void SetActionObject(Transform tr, BundleAttributes at)
		{
			if (at.location != null) {
				tr.localPosition = at.location.tr;
				tr.localEulerAngles = at.location.ro;
				tr.localScale = at.location.sc;
			}
			pp_tapcamera pt = tr.GetComponent<pp_tapcamera>();
			if (pt == null) {
				pt = tr.gameObject.AddComponent<pp_tapcamera>();
			}
			pt.ppc = at.pposconfig;

			mStaticVar.Now3dActionObj = tr;
			mStaticVar.Now3dActionObjLocation = euTransfInfo.GetGlobaleuTransfInfo(tr);
			mStaticVar.Now3DActionObjsList.Add(tr);
			mStaticVar.NowARObjKind = mStaticVar.ARObjectKind.bundle3D;

			mStaticVar.nowLcamConfig = at.lcameraconfig;
			mStaticVar.nowPcamConfig = at.pcameraconfig;
			mStaticVar.nowPcamPosConfig = at.pposconfig;
			mStaticVar.FirstLoadLcamera = true;
			mStaticVar.FirstLoadPcamera = true;
			mStaticVar.FirstLoadPPosCamera = true;
			mStaticVar.NowFullViewMod = at.FullViewMod;

			mStaticVar.AppMod mode;
			if (at.viewMode.TryGetValue(AppMan.I.enterMode, out mode) && mode != mStaticVar.AppMod.nullM) {
				AppModControl.I.ChangeAppModTo(mode, false, true);
			}
		}

		/// <summary>
		/// screenmod as ScreenAndPlaneMovieControl.ScreenMod: 0 full screen, 1 full screen over the
		/// camera, 2 on the plane, 3 sound and texture only.
		/// </summary>
		void PlayMovie(MovieAsset ma)
		{
			string video = string.Empty, audio = string.Empty;
			if (!FileSystemHelper.GetMovie(ma.path.Replace(".7z", string.Empty), ref video, ref audio)) {
				throw new Exception("no movie at " + ma.path);
			}
			MovieAttributes at = ma.attributes;
			OggMovieControl.I.StopMov();
			ScreenAndPlaneMovieControl.I.SetMovieAttr(at.size, at.bounds);
			switch ((ScreenAndPlaneMovieControl.ScreenMod)at.screenmod) {
				case ScreenAndPlaneMovieControl.ScreenMod.Onscreen:
				case ScreenAndPlaneMovieControl.ScreenMod.OnscreenAlpha:
					mStaticVar.NowARObjKind = mStaticVar.ARObjectKind.fullmovie;
					AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.FullMoive, false, false);
					if (at.screenmod == (int)ScreenAndPlaneMovieControl.ScreenMod.Onscreen) {
						ScreenAndPlaneMovieControl.I.SetEnableScreenMov();
					} else {
						ScreenAndPlaneMovieControl.I.SetEnableScreenMovAlpha();
					}
					break;
				case ScreenAndPlaneMovieControl.ScreenMod.Onplane:
					mStaticVar.NowARObjKind = mStaticVar.ARObjectKind.bundleMovie;
					ScreenAndPlaneMovieControl.I.SetEnablePlaneMov();
					break;
			}
			OggMovieControl.I.PlayMovie(ma);
		}

		void Fail(string error)
		{
			Logger.e("instantiate failed: {0}", error);
			if (Failed != null) {
				Failed(this, error);
			}
		}

		void Done()
		{
			if (Completed != null) {
				Completed(this);
			}
		}
	}
}
