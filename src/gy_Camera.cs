using UnityEngine;

/// <summary>
/// Look-around controller of the P rig: while enabled the main camera turns with this object.
/// </summary>
public class gy_Camera : MonoBehaviour {

	void Update(){
		Camera.main.transform.parent.rotation = transform.rotation;
	}
}
