using UnityEngine;

/// <summary>
/// Switches the Vuforia parts of the scene. Each SetEnabledVuforia flag is 0 off, 1 on, 2 leave
/// as is; the state after the last call is readable from the properties.
/// </summary>
public class VuforiaActionControl : MonoBehaviour {

	// Cloud / image recognition (CloudRecoBehaviour).
	public MonoBehaviour[] recognition;
	// The camera (QCARBehaviour; VuforiaScanner reads frames only while it is enabled).
	public MonoBehaviour[] cameraParts;
	// The trackables (marker and image target behaviours).
	public MonoBehaviour[] tracker;
	// The video background (VideoBackgroundBehaviour, BackgroundPlaneBehaviour).
	public MonoBehaviour[] videoBackground;

	public bool RecognitionOn { get; private set; }
	public bool CameraOn { get; private set; }
	public bool TrackerOn { get; private set; }
	public bool VideoBackgroundOn { get; private set; }

	private static VuforiaActionControl instance;
	public static VuforiaActionControl I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
		RecognitionOn = CameraOn = TrackerOn = VideoBackgroundOn = true;
	}

	public void SetEnabledVuforia(int cloud, int cam, int track, int background){
		RecognitionOn = Apply(recognition, cloud, RecognitionOn);
		CameraOn = Apply(cameraParts, cam, CameraOn);
		TrackerOn = Apply(tracker, track, TrackerOn);
		VideoBackgroundOn = Apply(videoBackground, background, VideoBackgroundOn);
	}

	bool Apply(MonoBehaviour[] parts, int flag, bool now){
		if(flag == 2){
			return now;
		}
		bool on = flag == 1;
		foreach(MonoBehaviour mb in parts){
			mb.enabled = on;
		}
		return on;
	}
}
