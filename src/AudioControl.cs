/*
 * Exposes the last-awakened instance through static I, so other code can play one-shot clips on
 * its required AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class AudioControl : MonoBehaviour
{
    static AudioControl instance;
    public static AudioControl I
    {
        get
        {
            return instance;
        }
    }

    public AudioClip ding_QR;
    public AudioClip ding_BAR;
    public AudioClip ding_VUFORIA;
    public AudioClip kacha_camera;

    void Awake()
    {
        instance = this;
    }

    public void mPlayOneShot(AudioClip ac)
    {
        GetComponent<AudioSource>().PlayOneShot(ac);
    }

}
