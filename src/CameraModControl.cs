/*
 * Switches the main camera between two rigs: an L rig driven by rts_Camera and a P rig driven by
 * gy_Camera and fps_camera. The camera's parent is tweened with DOTween to the chosen rig's pose,
 * and that rig's controller is enabled when the tween completes. The current camera configs live
 * in static mStaticVar fields, which Awake seeds from the inspector defaults. Camera tweens carry
 * this transform as their id so KillTween can cancel them. The class also moves the current 3D
 * action object onto colliders tagged "pos" found by raycasts.
 */
using UnityEngine;
using DG.Tweening;

public class CameraModControl : MonoBehaviour
{

	
	public LcameraConfig def3DLconfig;
	public LcameraConfig defMovLconfig;
	
	public PcameraConfig defPconfig;
	public PcameraPosConfig defPPosconfig;
	
	public Transform L_CameraControl;
	public Transform L_CameraFix;
	public Transform L_CameraRoot;
	
	public Transform P_CameraRoot;
	public Transform P_CameraControl;
	

	/// <summary>
	/// Set in Awake; it stays null until this component has woken.
	/// </summary>
	private static CameraModControl instance;
	public static CameraModControl I{
		get{
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		// ToLcamera reads nowLcamConfig on its first run, so it starts from def3DLconfig unless
		// something replaces the config first.
		mStaticVar.nowLcamConfig = def3DLconfig;
		mStaticVar.nowPcamConfig = defPconfig;
		mStaticVar.nowPcamPosConfig = defPPosconfig;
	}
	
	/// <summary>
	/// Disables all three camera controllers, then tweens the action object back to its stored
	/// pose.
	/// </summary>
	public void ResetNowMod(){
		L_CameraControl.GetComponent<rts_Camera>().enabled = false;
		P_CameraControl.GetComponent<gy_Camera>().enabled = false;
		P_CameraRoot.GetComponent<fps_camera>().enabled = false;
		ResetAction3D();
	}
	/// <summary>
	/// Rebuilds the L rig from def3DLconfig: yaw on the root, pitch on L_CameraFix, and distance as
	/// negative local z (distance 10 puts the control at 0,0,-10). The main camera is not moved
	/// here.
	/// </summary>
	public void ResetAlltoDefalt(){
		L_CameraControl.GetComponent<rts_Camera>().lc = def3DLconfig;
		mStaticVar.nowLcamConfig = def3DLconfig;
		L_CameraRoot.localPosition = def3DLconfig.RootPos;
		L_CameraRoot.localEulerAngles = new Vector3(0, def3DLconfig.RotY,0);
		L_CameraFix.localEulerAngles = new Vector3(def3DLconfig.RotX,0,0);
		L_CameraControl.localPosition = new Vector3(0,0,-def3DLconfig.distance);
		L_CameraControl.GetComponent<rts_Camera>().enabled = false;
		
		P_CameraRoot.position = new Vector3(0,0,0);
		P_CameraRoot.GetChild(0).localEulerAngles = new Vector3(0,0,0);
		P_CameraControl.GetComponent<gy_Camera>().enabled = false;
		P_CameraRoot.GetComponent<fps_camera>().enabled = false;
		IT_Gesture.instance.GetComponent<DragDetector>().enableMultiDrag = true;
	}
	/// <summary>
	/// Kills only tweens whose id is this transform, which are the main-camera tweens.
	/// Action-object tweens have no id and keep running.
	/// </summary>
	public void KillTween(){
		DOTween.Kill(transform);
	}

	/// <summary>
	/// Tweens the object back over 0.1s to the position, scale and rotation in
	/// Now3dActionObjLocation. This only happens when the object has pp_tapcamera, and that
	/// component is disabled first.
	/// </summary>
	public void ResetAction3D(){
		if(mStaticVar.Now3dActionObj != null && mStaticVar.Now3dActionObj.GetComponent<pp_tapcamera>()){
			mStaticVar.Now3dActionObj.GetComponent<pp_tapcamera>().enabled = false;
			mStaticVar.Now3dActionObj.DOMove(mStaticVar.Now3dActionObjLocation.tr,0.1f);
			mStaticVar.Now3dActionObj.DOScale(mStaticVar.Now3dActionObjLocation.sc,0.1f);
			mStaticVar.Now3dActionObj.DORotate(mStaticVar.Now3dActionObjLocation.ro,0.1f);
		}
	}

	public void ToLcamera(){

		if(P_CameraControl != null){
			P_CameraControl.GetComponent<gy_Camera>().enabled = false;
			P_CameraRoot.GetComponent<fps_camera>().enabled = false;
		}
		IT_Gesture.instance.GetComponent<DragDetector>().enableMultiDrag = true;
		rts_Camera rs = L_CameraControl.GetComponent<rts_Camera>();

		// The config pose is applied only on the first switch. Later switches keep whatever pose
		// the L rig was left in.
		if(mStaticVar.FirstLoadLcamera){
			rs.lc = mStaticVar.nowLcamConfig;
			L_CameraRoot.localPosition = mStaticVar.nowLcamConfig.RootPos;
			L_CameraRoot.localEulerAngles = new Vector3(0, mStaticVar.nowLcamConfig.RotY,0);
			L_CameraFix.localEulerAngles = new Vector3(mStaticVar.nowLcamConfig.RotX,0,0);
			L_CameraControl.localPosition = new Vector3(0,0,-mStaticVar.nowLcamConfig.distance);
			mStaticVar.FirstLoadLcamera = false;
		}


		// The camera's parent is moved and rotated toward L_CameraControl's world pose over 0.5s.
		// rts_Camera is re-enabled only when the rotate tween completes, so a KillTween before
		// that leaves it disabled.
		Camera.main.transform.parent.DOMove(L_CameraControl.position,0.5f).SetId(transform);
		Camera.main.transform.parent.DOLocalRotate(L_CameraControl.eulerAngles,0.5f).SetId(transform).OnComplete(delegate() {
			L_CameraControl.GetComponent<rts_Camera>().enabled = true;
		});
		// The action object is reset only while fewer than two objects are listed; with two or
		// more it stays where it is.
		if(mStaticVar.Now3DActionObjsList.Count < 2){
			ResetAction3D();
		} 


	}
	public void ToPCamra(){
		foreach(Transform tr  in mStaticVar.Now3DActionObjsList){
			tr.GetComponent<pp_tapcamera>().enabled = false;
		}
		mStaticVar.Now3dActionObj.GetComponent<pp_tapcamera>().enabled = true;
		L_CameraControl.GetComponent<rts_Camera>().enabled = false;
		P_CameraControl.GetComponent<gy_Camera>().enabled = true;
		IT_Gesture.instance.GetComponent<DragDetector>().enableMultiDrag = false;
		ResetAction3D();
		// The P root is placed from the config only on the first switch. fps_camera gets
		// SetController and is enabled once the 0.6s move completes.
		if(mStaticVar.FirstLoadPcamera){
			P_CameraRoot.position = mStaticVar.nowPcamConfig.RootPos;
			mStaticVar.FirstLoadPcamera = false;
		}
		ContentManager.I.ShowObject(true);
		Camera.main.transform.parent.DOMove(P_CameraControl.position,0.6f).SetId(transform).OnComplete(delegate() {
			P_CameraRoot.GetComponent<fps_camera>().SetController();
			P_CameraRoot.GetComponent<fps_camera>().enabled = true;

		});
	}

	public void ToPPosCam(bool ignoreScale){

		IT_Gesture.instance.GetComponent<DragDetector>().enableMultiDrag = false;

		P_CameraRoot.position = new Vector3(0,0,0);
		L_CameraControl.GetComponent<rts_Camera>().enabled = false;
		P_CameraControl.GetComponent<gy_Camera>().enabled = true;
		P_CameraRoot.GetComponent<fps_camera>().enabled = false;
		float timer;
		// The first call moves the camera over 0.7s and later calls over 0.1s. When the move
		// completes, a ray from the main camera's forward axis places the object.
		if(mStaticVar.FirstLoadPPosCamera){
			timer = 0.7f;
			mStaticVar.FirstLoadPPosCamera = false;
		}else{
			timer = 0.1f;
		}
		Camera.main.transform.parent.DOMove(P_CameraRoot.position,timer).SetId(transform).OnComplete(()=>{
			
			Transform tempcam = Camera.main.transform;
			Ray ray = new Ray(tempcam.position,tempcam.forward);

			PlaceActioObjToPos(ray,ignoreScale);
		});
		
	}

	/// <summary>
	/// For each hit tagged "pos", pp_tapcamera is disabled during a 0.6s move and re-enabled when
	/// that move completes. Unless ignorescale is set, the object is also scaled to ppc.scalevalue.
	/// </summary>
	public void PlaceActioObjToPos(Ray ray, bool ignorescale){
		pp_tapcamera pt = mStaticVar.Now3dActionObj.GetComponent<pp_tapcamera>();
		RaycastHit[] hits = Physics.RaycastAll(ray);
		foreach (RaycastHit hit in hits) {
			if(hit.transform.tag == "pos"){
				ContentManager.I.ShowObject(true);
				if(mStaticVar.Now3dActionObj != null && pt){
					pt.enabled = false;
				}
				if(!ignorescale){
					mStaticVar.Now3dActionObj.DOScale(pt.ppc.scalevalue,0.5f);
				}

				// The flag is cleared at the first matching hit, so only that hit sends the object
				// to TempPPPosition. Any later hits tween it to their own points.
				if(mStaticVar.LoadToTempPPPosition){
					mStaticVar.LoadToTempPPPosition =false;

					mStaticVar.Now3dActionObj.DOMove(mStaticVar.TempPPPosition,0.6f).OnComplete(delegate {
						if(mStaticVar.Now3dActionObj != null && pt){
							pt.enabled = true;
						}
					});

				}else{

					mStaticVar.Now3dActionObj.DOMove(hit.point,0.6f).OnComplete(delegate {
						if(mStaticVar.Now3dActionObj != null && pt){
							pt.enabled = true;
						}
					});

				}	



			}

		}
	}

	public void PlaceActioObjToTempPPPos(){
		mStaticVar.Now3dActionObj.DOMove(mStaticVar.TempPPPosition,0.6f).OnComplete(delegate {
			;
		});	
	}
	/// <summary>
	/// Stores the point of the last "pos" hit in the array. With no match, TempPPPosition is
	/// unchanged.
	/// </summary>
	public void SetTempPPPositon(Ray ray){
		RaycastHit[] hits = Physics.RaycastAll(ray);
		foreach (RaycastHit hit in hits) {
			if(hit.transform.tag == "pos"){
				mStaticVar.TempPPPosition = hit.point;
			}
		}
	}
}
