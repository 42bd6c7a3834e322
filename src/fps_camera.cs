using UnityEngine;

/// <summary>
/// Walk controller of the P rig root: while enabled and the P config allows moving, the main
/// camera keeps the offset to this root that it had when SetController ran.
/// </summary>
public class fps_camera : MonoBehaviour {

	private PcameraConfig pc;
	private Vector3 offset;

	public void SetController(){
		pc = mStaticVar.nowPcamConfig;
		offset = Camera.main.transform.parent.position - transform.position;
	}

	void Update(){
		if(pc.enalbemove){
			Camera.main.transform.parent.position = transform.position + offset;
		}
	}
}
