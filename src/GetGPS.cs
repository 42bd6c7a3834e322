using UnityEngine;

/// <summary>
/// Location service switch the web page drives with xgps=1 / xgps=0.
/// </summary>
public class GetGPS : MonoBehaviour {

	public bool isRunning = false;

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
		isRunning = true;
		Debug.Log("GPS started");
	}

	public void StopGPS(){
		isRunning = false;
		Debug.Log("GPS stopped");
	}
}
