/*
 * Switches a movie between three presentations: full-screen, full-screen with the background panel
 * hidden, and on a plane in the scene. The choice is recorded in the static sm. The screen and
 * plane size controls read their sizes from static fields that SetMovieAttr fills. Taps on the
 * full-screen movie toggle its play, pause and close buttons according to OggMovieControl.pm.
 * Closing returns the app to its previous mode, then hides the screen movie and broadcasts
 * FullMovieShutDown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenAndPlaneMovieControl : MonoBehaviour
{


    public enum ScreenMod
    {
        /// <summary>
        /// Manual is the state at startup and after DisablePlaneAndScreenMov.
        /// </summary>
        Onscreen, OnscreenAlpha, Onplane, Manual
    }
    public static ScreenMod sm = ScreenMod.Manual;

    public MovieOnPlaneSizeControl movieonplanesizecontrol;
    public MovieOnScreenSizeControl movieonscreensizecontrol;
    public GameObject bgPanel;

    private static ScreenAndPlaneMovieControl instance;

    void Awake()
    {
        instance = this;
    }

    public static ScreenAndPlaneMovieControl I
    {
        get { return instance; }
    }

    public void SetMovieAttr(Vector2 scwh, euTransfInfo eut)
    {
        // Both targets are static, so the values apply to every instance of the size controls.
        MovieOnScreenSizeControl.scwh = scwh;
        MovieOnPlaneSizeControl.eut = eut;
    }

    public void SetEnableScreenMovAlpha()
    {
        // Differs from SetEnableScreenMov only in hiding bgPanel.
        sm = ScreenMod.OnscreenAlpha;
        movieonscreensizecontrol.isShow = true;
        bgPanel.SetActive(false);
        movieonscreensizecontrol.transform.parent.gameObject.SetActive(true);
    }

    public void SetEnableScreenMov()
    {
        sm = ScreenMod.Onscreen;
        movieonscreensizecontrol.isShow = true;
        bgPanel.SetActive(true);
        movieonscreensizecontrol.transform.parent.gameObject.SetActive(true);
    }

    public void SetEnablePlaneMov()
    {
        sm = ScreenMod.Onplane;
        movieonplanesizecontrol.isShow = true;
        // The plane movie is shown by enabling its parent's Canvas and activating its grandparent,
        // one level higher than the screen movie.
        movieonplanesizecontrol.transform.parent.GetComponent<Canvas>().enabled = true;
        movieonplanesizecontrol.transform.parent.parent.gameObject.SetActive(true);
    }

    public void PlaneMovieClickAction()
    {
        // Tapping the plane movie switches to full screen; the plane movie itself is not disabled
        // here.
        SetEnableScreenMov();
    }


    public void ScreenMovieClickAction()
    {
        // A tap while the close button is hidden shows close plus the button that changes the
        // state (play when paused, pause when playing); a tap while it is visible hides all three.
        // In any other play state the tap closes the movie.
        if (OggMovieControl.pm == OggMovieControl.PlayMod.Paused)
        {
            if (movieonscreensizecontrol.CloseButton.gameObject.activeSelf == false)
            {
                movieonscreensizecontrol.PlayButton.gameObject.SetActive(true);
                movieonscreensizecontrol.PauseButton.gameObject.SetActive(false);
                movieonscreensizecontrol.CloseButton.gameObject.SetActive(true);
            }
            else
            {
                movieonscreensizecontrol.PlayButton.gameObject.SetActive(false);
                movieonscreensizecontrol.PauseButton.gameObject.SetActive(false);
                movieonscreensizecontrol.CloseButton.gameObject.SetActive(false);
            }
        }
        else if (OggMovieControl.pm == OggMovieControl.PlayMod.Playing)
        {
            if (movieonscreensizecontrol.CloseButton.gameObject.activeSelf == false)
            {
                movieonscreensizecontrol.PlayButton.gameObject.SetActive(false);
                movieonscreensizecontrol.PauseButton.gameObject.SetActive(true);
                movieonscreensizecontrol.CloseButton.gameObject.SetActive(true);
            }
            else
            {
                movieonscreensizecontrol.PlayButton.gameObject.SetActive(false);
                movieonscreensizecontrol.PauseButton.gameObject.SetActive(false);
                movieonscreensizecontrol.CloseButton.gameObject.SetActive(false);
            }
        }
        else
        {
            ScreenCloseAction();
        }
    }

    public void ScreenCloseAction()
    {
        // Scan, TT and any mode in ActionModList are returned to directly; leaving the movie for
        // Scan also restarts scanner pushing and stops playback first.
        if (mStaticVar.ActionModList.Contains(mStaticVar.LastAppMod) || mStaticVar.LastAppMod == mStaticVar.AppMod.Scan || mStaticVar.LastAppMod == mStaticVar.AppMod.TT)
        {
            if (mStaticVar.LastAppMod == mStaticVar.AppMod.Scan)
            {
                VuforiaScanner.I.SetpushEnabled();
                OggMovieControl.I.StopMov();
            }
            AppModControl.I.ChangeAppModTo(mStaticVar.LastAppMod, false, false);
        }
        else
        {
            // From FullWeb, a full-movie object is closed by pressing the back button, and only
            // when that button is visible; other FullWeb cases change no mode.
            if (mStaticVar.LastAppMod == mStaticVar.AppMod.FullWeb)
            {
                if (mStaticVar.NowARObjKind == mStaticVar.ARObjectKind.fullmovie)
                {
                    if (euUIControl.I != null && euUIControl.I.uidic["back_bt"].obj.activeSelf == true)
                    {
                        euUIControl.I.BackButtonAction();
                    }
                }
            }
            else
            {
                // Any other previous mode falls back to Scan.
                VuforiaScanner.I.SetpushEnabled();
                OggMovieControl.I.StopMov();
                AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.Scan, false, false);
            }
        }

        // Runs after every branch, so the screen movie is always hidden after a close.
        movieonscreensizecontrol.isShow = false;
        movieonscreensizecontrol.transform.parent.gameObject.SetActive(false);

        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.FullMovieShutDown);
    }

    public void ScreenPlayAction()
    {
        OggMovieControl.I.ResumePlay();
        // Play and pause swap their buttons; the close button is left as it is.
        movieonscreensizecontrol.PlayButton.gameObject.SetActive(false);
        movieonscreensizecontrol.PauseButton.gameObject.SetActive(true);
    }

    public void ScreenPauseAction()
    {
        OggMovieControl.I.PauseMov();
        movieonscreensizecontrol.PlayButton.gameObject.SetActive(true);
        movieonscreensizecontrol.PauseButton.gameObject.SetActive(false);
    }


    public void DisablePlaneAndScreenMov()
    {
        // Resets both presentations and hides their containers without touching playback.
        sm = ScreenMod.Manual;
        movieonplanesizecontrol.isShow = false;
        movieonscreensizecontrol.isShow = false;
        movieonplanesizecontrol.transform.parent.parent.gameObject.SetActive(false);
        movieonscreensizecontrol.transform.parent.gameObject.SetActive(false);
    }
}
