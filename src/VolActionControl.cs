/*
 * Fades every AudioSource under BundleRoot, plus MovieAudio, to a target volume over t seconds
 * with DOTween tweens, which Start initialises. Sources are collected at call time.
 */
using UnityEngine;
using DG.Tweening;

public class VolActionControl : MonoBehaviour {

    public AudioSource MovieAudio;
    public Transform BundleRoot;

    private static VolActionControl instance;
    public static VolActionControl I{
        get { return instance; }
    }

	private void Awake () {
        instance = this;
	}

    private void Start()
    {
        DOTween.Init();
    }

    public void SoundVolTo(float vol, float t)
    {
        foreach (var item in BundleRoot.GetComponentsInChildren<AudioSource>())
        {
            item.DOFade(vol, t);
        }
        MovieAudio.DOFade(vol, t);
    }
}
