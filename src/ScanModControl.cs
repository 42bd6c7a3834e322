/*
 * Switches the scanner between four modes. Each method reconfigures Vuforia through
 * VuforiaActionControl, records the mode in mStaticVar.NowScanMod and broadcasts a matching
 * EUACTION. The choose-mode buttons are shown and hidden through euUIControl, and nothing happens
 * when it is absent.
 */
using UnityEngine;

public class ScanModControl : MonoBehaviour
{

    private static ScanModControl instance;

    void Awake()
    {
        instance = this;
    }

    public static ScanModControl I
    {
        get { return instance; }
    }

    public void ToScanAll()
    {
        Debug.LogError("s1");
        // All and PicOnly pass identical arguments; the bar and QR modes differ only in the first
        // argument, 0 instead of 1.
        VuforiaActionControl.I.SetEnabledVuforia(1, 2, 1, 2);
        mStaticVar.NowScanMod = mStaticVar.ScanMod.All;
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ToScanALl);
    }
    public void ToPicOnly()
    {
        Debug.LogError("s2");
		VuforiaActionControl.I.SetEnabledVuforia(1, 2, 1, 2);
        mStaticVar.NowScanMod = mStaticVar.ScanMod.PicOnly;
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ToScanPicOnly);
    }

    public void ToBarOnly()
    {
        Debug.LogError("s3");
        // Bar and QR modes also re-enable pushing on the scanner after the action is broadcast.
        VuforiaActionControl.I.SetEnabledVuforia(0, 2, 1, 2);
        mStaticVar.NowScanMod = mStaticVar.ScanMod.BarOnly;
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ToScanBarOnly);
        VuforiaScanner.I.SetpushEnabled();
    }

    public void ToQROnly()
    {
        Debug.LogError("s4");
        VuforiaActionControl.I.SetEnabledVuforia(0, 2, 1, 2);
        mStaticVar.NowScanMod = mStaticVar.ScanMod.QROnly;
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.ToScanQROnly);
        VuforiaScanner.I.SetpushEnabled();
    }

    public void ShowScanChooseButtons()
    {
        if (euUIControl.I != null)
        {
            euUIControl.I.enShowScanButtons(true);

        }
    }

    public void HideScanChooseButtons()
    {
        if (euUIControl.I != null)
        {
            euUIControl.I.enShowScanButtons(false);

        }
    }
}
