/*
 * Each frame, copies the main camera's world position and rotation onto this object.
 */
using UnityEngine;

public class euCameraPosProxy : MonoBehaviour {
    void Update() {
        this.transform.position = Camera.main.transform.position;
        this.transform.rotation = Camera.main.transform.rotation;
    }
}
