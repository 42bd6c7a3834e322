using UnityEngine;

/// <summary>
/// Location service switch the web page drives with xgps=1 / xgps=0.
/// </summary>
public class GetGPS : MonoBehaviour {

	private static GetGPS instance;
	public static GetGPS I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	public void StartGPS(){
		Input.location.Start();
		Debug.Log("GPS started");
	}

	public void StopGPS(){
		Input.location.Stop();
		Debug.Log("GPS stopped");
	}
}
