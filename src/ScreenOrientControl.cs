/*
 * Tracks and locks screen orientation. While it is unlocked, Update polls Screen.orientation every
 * frame, stores changes in mStaticVar.NowOritation and raises OrintEvent. Locking pins the screen
 * to a given orientation or to the last recorded one.
 */
using UnityEngine;


public class ScreenOrientControl : MonoBehaviour
{

    public delegate void orint(ScreenOrientation ori);

    public static event orint OrintEvent;
    private static ScreenOrientControl instance;
    /// <summary>
    /// Starts locked, so no orientation changes are reported until UnlockOrient or ToggleLockOrient
    /// runs.
    /// </summary>
    private bool lockOrient = true;

    public static ScreenOrientControl I
    {
        get { return instance; }
    }
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (lockOrient == false)
        {
            if (Screen.orientation != mStaticVar.NowOritation)
            {
                mStaticVar.NowOritation = Screen.orientation;
                if (OrintEvent != null)
                {
                    OrintEvent(mStaticVar.NowOritation);
                }
            }
        }
    }

    public void ToggleLockOrient()
    {
        if (lockOrient == false)
        {
            LockNowOrient();
        }
        else
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
            lockOrient = false;
        }
    }

    public void LockNowOrient()
    {
        lockOrient = true;
        Screen.orientation = mStaticVar.NowOritation;
    }

    public void UnlockOrient()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        lockOrient = false;
    }

    public void LockOrientTo(ScreenOrientation ot)
    {
        Screen.orientation = ot;
        lockOrient = true;
        // The event fires only on an actual change, and before NowOritation is updated, so
        // handlers still see the old value there.
        if (mStaticVar.NowOritation != ot && OrintEvent != null)
        {
            OrintEvent(ot);
        }
        mStaticVar.NowOritation = ot;
    }
}
