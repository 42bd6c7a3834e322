using UnityEngine;

/// <summary>
/// Placement settings of a 3D action object; CameraModControl scales the placed object to
/// ppc.scalevalue. Starts from the current PP config unless the loader sets its own.
/// </summary>
public class pp_tapcamera : MonoBehaviour {

	public PcameraPosConfig ppc;

	void Awake(){
		if(ppc == null && mStaticVar.nowPcamPosConfig != null){
			ppc = mStaticVar.nowPcamPosConfig.Clone();
		}
	}
}
