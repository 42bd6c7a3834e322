using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the instantiated AR content under AugmentationObject, shows and hides it, clears it, and
/// follows the tracking state.
/// </summary>
public class ContentManager : MonoBehaviour {

	public GameObject AugmentationObject;
	// The scene's own children of AugmentationObject (such as the movie plane) stay on ClearAll.
	private List<Transform> sceneChildren = new List<Transform>();

	private static ContentManager instance;
	public static ContentManager I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	void Start(){
		Transform root = AugmentationObject.transform;
		for(int i = 0; i < root.childCount; i++){
			sceneChildren.Add(root.GetChild(i));
		}
	}

	public void ShowObject(bool show){
		AugmentationObject.SetActive(show);
	}

	/// <summary>
	/// Destroys every loaded object and empties the action-object lists.
	/// </summary>
	public void ClearAll(){
		Transform root = AugmentationObject.transform;
		for(int i = root.childCount - 1; i >= 0; i--){
			if(!sceneChildren.Contains(root.GetChild(i))){
				Destroy(root.GetChild(i).gameObject);
			}
		}
		mStaticVar.Now3DActionObjsList.Clear();
		mStaticVar.Now3dActionObj = null;
		mStaticVar.Now3dActionObjLocation = null;
	}

	/// <summary>
	/// In TT and Scan mode the content is shown only while a target is tracked; other modes keep
	/// their own visibility.
	/// </summary>
	public void TrackingFound(mStaticVar.TrackingMod mod){
		mStaticVar.IsTracking = true;
		mStaticVar.NowTrackingMod = mod;
		if(mStaticVar.NowAppMod == mStaticVar.AppMod.TT || mStaticVar.NowAppMod == mStaticVar.AppMod.Scan){
			ShowObject(true);
		}
	}

	public void TrackingLost(mStaticVar.TrackingMod mod){
		mStaticVar.IsTracking = false;
		if(mStaticVar.NowTrackingMod == mod){
			mStaticVar.NowTrackingMod = mStaticVar.TrackingMod.none;
		}
		if(mStaticVar.NowAppMod == mStaticVar.AppMod.TT || mStaticVar.NowAppMod == mStaticVar.AppMod.Scan){
			ShowObject(false);
		}
	}
}
