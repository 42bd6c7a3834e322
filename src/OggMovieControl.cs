/*
 * Plays movies through the MobileMovieTexture and AudioSource on this GameObject and tracks their
 * state in static pm. PlayMovie resolves the video and audio paths and puts the material selected
 * by playmod on the screen, the plane and any given transforms. When an audio path exists, it
 * loads the audio first through a WWW coroutine, then starts playback. The texture's finish events
 * drive the callbacks. Step finishes restart the audio when soundmacth is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;
using MMT;
using ZENLALIO.VO;
using ZENLALIO.Utils;

public class OggMovieControl : MonoBehaviour
{

	public delegate void OnFinishCallBack (MovieAsset mvasset);

	public delegate void OnStepFinishCallBack (MovieAsset mvasset);

	public delegate void PlayCallBack (MovieAsset mvasset);

	public enum PlayMod
	{
		Stoppd,
		Playing,
		Paused
	}

	/// <summary>
	/// Static, so TogglePlay and every other caller share one state.
	/// </summary>
	public static PlayMod pm = PlayMod.Stoppd;
	private AudioSource _maudio;
	private MobileMovieTexture m_movieTexture;
	
	private OnFinishCallBack _finishcallback;
	private OnStepFinishCallBack _stepfinishcallback;
	private MovieAsset _nowmovasset;
	
	
	private static OggMovieControl instance;
	public static OggMovieControl I {
		get {
			return instance;
		}
	}
	
	void Awake ()
	{
		instance = this;
	}
	// Use this for initialization
	void Start ()
	{
		m_movieTexture = gameObject.GetComponent<MobileMovieTexture> ();
		_maudio = gameObject.GetComponent<AudioSource> ();
		m_movieTexture.onFinished += OnFinished;
		m_movieTexture.onStepFinished += OnStepFinished;
	}
	
	void OnStepFinished (MobileMovieTexture sender)
	{
		// With soundmacth, PlayMovie turns off audio looping and the clip restarts here at each
		// step finish. Otherwise it loops by itself.
		if (_nowmovasset.attributes.soundmacth) {
			_maudio.Stop ();
			_maudio.Play ();
		}
		if (_stepfinishcallback != null) {
			_stepfinishcallback (_nowmovasset);
		}
	}
	
	void OnFinished (MobileMovieTexture sender)
	{
		// The callback runs before the screen and plane are disabled and playback stops.
		if (_finishcallback != null) {
			_finishcallback (_nowmovasset);
		}
		ScreenAndPlaneMovieControl.I.DisablePlaneAndScreenMov ();
		StopMov ();
	}


	public void PlayMovie (MovieAsset ma, PlayCallBack playcallback = null, OnFinishCallBack onfinishcallback = null,OnStepFinishCallBack onstepfinishcallback = null,Transform[] trs = null)
	{
		_stepfinishcallback = onstepfinishcallback;
		_finishcallback = onfinishcallback;

		string videoPath = string.Empty;
		string audioPath = string.Empty;
	
		// Indexes MovieMaterial; every target gets the same material.
		int playMod = ma.attributes.playmod;


		// ".7z" is stripped before lookup. If GetMovie fails, nothing is changed and no callback
		// runs.
		if (FileSystemHelper.GetMovie (ma.path.Replace (".7z", string.Empty), ref videoPath, ref audioPath)) {
			ScreenAndPlaneMovieControl.I.movieonplanesizecontrol.GetComponent<RawImage> ().material = m_movieTexture.MovieMaterial [playMod];
			ScreenAndPlaneMovieControl.I.movieonscreensizecontrol.GetComponent<RawImage> ().material = m_movieTexture.MovieMaterial [playMod];

			
			_nowmovasset = ma;
			if (ma.attributes.soundmacth) {
				_maudio.loop = false;
			} else {
				_maudio.loop = true;
			}
		
			if (trs != null && trs.Length > 0) {
				foreach (Transform tr in trs) {
					if (tr.GetComponent<Renderer> ()) {
						tr.GetComponent<Renderer> ().material = m_movieTexture.MovieMaterial [playMod];
					}
					if (tr.GetComponent<RawImage> ()) {
						tr.GetComponent<RawImage> ().material = m_movieTexture.MovieMaterial [playMod];
					}
				}
			}


			m_movieTexture.Path = videoPath.Replace("\\","/");
			m_movieTexture.LoopCount = ma.attributes.loop;
			// With no audio, the clip is cleared and playback starts at once. Otherwise it starts
			// after the WWW load yields.
			if (audioPath != string.Empty) {
				StartCoroutine (IEPlayMovie (audioPath.Replace ("\\", "/"), playcallback));
			} else {
				_maudio.clip = null;
				_PlayMovie (playcallback);
			}
		}
	}
	
	IEnumerator IEPlayMovie (string audiopath, PlayCallBack playcallback)
	{
		WWW www = new WWW ("file:///" + audiopath);
		yield return www;
		_maudio.clip = www.audioClip;
		_PlayMovie (playcallback);

	}
	
	private void _PlayMovie (PlayCallBack playcallback)
	{
		_maudio.Stop ();
		_maudio.Play ();
		// Audio starts and pm becomes Playing even when the video file is missing; only the video
		// and the callback depend on the file.
		if (m_movieTexture.Path != string.Empty && File.Exists (m_movieTexture.Path)) {
			m_movieTexture.Pause = false;
			m_movieTexture.Play ();
			if (playcallback != null) {
				playcallback (_nowmovasset);
			}
			
		}
		pm = PlayMod.Playing;
	}

	
	
	public void ResumePlay ()
	{
		m_movieTexture.Pause = false;
		_maudio.Play ();
		pm = PlayMod.Playing;
		
	
	}
	public void PauseMov ()
	{
		m_movieTexture.Pause = true;
		_maudio.Pause ();
		pm = PlayMod.Paused;
	}
	public void StopMov ()
	{
		m_movieTexture.Stop ();
		_maudio.Stop ();
		pm = PlayMod.Stoppd;
	}

	public void TogglePlay ()
	{
		if (pm == PlayMod.Playing) {
			PauseMov ();
		} else if (pm == PlayMod.Paused) {
			ResumePlay ();
		} else if (pm == PlayMod.Stoppd) {
			// Restarts the last Path without a play callback.
			_PlayMovie (null);
		}
	}
	
	

	
}
