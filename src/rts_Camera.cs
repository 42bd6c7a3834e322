using UnityEngine;

/// <summary>
/// Orbit controller of the L rig; lc is the orbit's config (CameraModControl lays the rig out
/// from it). While enabled the main camera stays on this object.
/// </summary>
public class rts_Camera : MonoBehaviour {

	public LcameraConfig lc;

	private static rts_Camera instance;
	public static rts_Camera I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	void Update(){
		Camera.main.transform.parent.position = transform.position;
		Camera.main.transform.parent.eulerAngles = transform.eulerAngles;
	}
}
