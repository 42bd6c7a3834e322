/*
 * Each frame, turns this object toward the main camera: fully when FullLook is set, otherwise only
 * around the vertical axis.
 */
using UnityEngine;

public class euLookCameraProxy : MonoBehaviour {
    public bool FullLook = false;
    void Update() {
        if(FullLook) {
            this.transform.LookAt(Camera.main.transform.position);
        }
        else {
            // Aims at the camera's x and z at this object's own height, so the object never tilts
            // up or down.
            this.transform.LookAt(new Vector3(Camera.main.transform.position.x,this.transform.position.y,Camera.main.transform.position.z));
        }
       
    }
}
