using UnityEngine;

/// <summary>
/// Placement settings of a 3D action object, set by the loader from the bundle's PP config;
/// CameraModControl scales the placed object to ppc.scalevalue.
/// </summary>
public class pp_tapcamera : MonoBehaviour {

	public PcameraPosConfig ppc;
}
