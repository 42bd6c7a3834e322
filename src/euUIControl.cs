using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using System;
using ZENLALIO;

/// <summary>
/// UIOBJ控制 V2
/// </summary>
public class euUIControl : MonoBehaviour {

    /// <summary>
    /// Each entry's objname becomes a uidic key, so two entries with the same name make
    /// Dictionary.Add throw and stop Start partway.
    /// </summary>
    public euUIobj[] UIobjs;

    //Vuforia Event
    public UnityEvent TimeOutEvent;


    //PhotoUI action
    
    public Vector3 PhotoHide ;
    public Vector3 PhotoOut;

    private static euUIControl instance;
    public Dictionary<string, euUIobj> uidic = new Dictionary<string, euUIobj>();
    
    public static euUIControl I
    {
		get{ return instance; }
    }

    // Use this for initialization
	void Start () {

        foreach (euUIobj obj in UIobjs)
        {

            uidic.Add(obj.objname, obj);

        }

        // Needs a "back_bt" entry; without one the lookup throws before instance is set.
        HideBack();
        instance = this;


    }

    /// <summary>
    /// When ActionMod is Scan, A or TT the app switches to Scan, and any other mode such as P, PP
    /// or L is re-entered as itself. Clearing IsWebBack first means a later Back press takes the
    /// non-web branch. The main menu then fades out.
    /// </summary>
    public void ScanButtonAction()
    {
        VuforiaScanner.I.SetpushEnabled();
        mStaticVar.IsWebBack = false;

        if (mStaticVar.ActionMod == mStaticVar.AppMod.Scan || mStaticVar.ActionMod == mStaticVar.AppMod.A || mStaticVar.ActionMod == mStaticVar.AppMod.TT )
        {
            AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.Scan);
        }
        else
        {
            AppModControl.I.ChangeAppModTo(mStaticVar.ActionMod);
        }

        HideMain();
    }

    /// <summary>
    /// With IsWebBack set, Back only reopens the web view. Otherwise, PP mode with an added object
    /// returns to the web view, and any other case leaves for Scan and resets the camera mode. When
    /// ActionMod is TT, only SetpushEnabled runs.
    /// </summary>
    public void BackButtonAction()
    {

        if (mStaticVar.IsWebBack)
        {
            UniWebControl.I.WebShow();
        }
        else
        {
        VuforiaScanner.I.SetpushEnabled();

            if (AppMan.I.addObj && mStaticVar.NowAppMod == mStaticVar.AppMod.PP)
            {
                UniWebControl.I.WebShow();
                

            }
            else if (mStaticVar.ActionMod != mStaticVar.AppMod.TT)
            {
                AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.Scan);
                CameraModControl.I.ResetNowMod();
            }
        }
    }

    /// <summary>
    /// Only P selects P; any other NowFullViewMod value, including its default, switches to PP.
    /// </summary>
    public void SwitchToFullViewButtonAction()
    {
        if (mStaticVar.NowFullViewMod == mStaticVar.AppMod.P)
        {
            AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.P);
        }
        else
        {
            AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.PP);
        }
    }
	
    
    public void MessageButtonAction()
    {
        // The button does nothing when no MessagePostControl instance exists.
        if (MessagePostControl.I != null)
        {
            MessagePostControl.I.MessageButtonAction();
        }
    }


    //Photo Action Area
    
    public void PhotoButtonAction()
    {
        //拍照
        PhotoActionControl.I.TakePhoto();
    }

    public void PhotoHideButtonAction()
    {
        //返回
        PhotoActionControl.I.HidePhoto();

    }
    public void SavePhotoButtonAction()
    {
        //保存图片
        PhotoActionControl.I.SavePhoto();
    }
    public void SharePhotoButtonAction()
    {
        //分享图片
        PhotoActionControl.I.SharePhoto();
    }


    //Vuforia Event Area
    public void ScanTimeOut()
    {
        TimeOutEvent.Invoke();
    }
    /// <summary>
    /// PhotoButtonOut and PhotoButtonBack have the same effect as ShowPhotoButton and
    /// HidePhotoButton. These four index "photo_bt" directly, whereas enShowPhotoButton checks for
    /// the key first.
    /// </summary>
    public void PhotoButtonOut()
    {
        uidic["photo_bt"].obj.SetActive(true);
    }
    public void PhotoButtonBack()
    {
        uidic["photo_bt"].obj.SetActive(false);
    }
    public void HidePhotoButton()
    {
        uidic["photo_bt"].obj.SetActive(false);
    }
    public void ShowPhotoButton()
    {
        uidic["photo_bt"].obj.SetActive(true);
    }

    /// <summary>
    /// triggerinfo is kept equal to the back button's active state by this method and HideBack.
    /// </summary>
    public void ShowBack()
    {
        uidic["back_bt"].obj.SetActive(true);
        uidic["back_bt"].triggerinfo = true;


    }
    public void HideBack()
    {
        uidic["back_bt"].obj.SetActive(false);
        uidic["back_bt"].triggerinfo = false;

    }

    public void HideSwitchMod()
    {
        uidic["fullview_bt"].obj.SetActive(false);
        uidic["lcam_bt"].obj.SetActive(false);
    }
    /// <summary>
    /// ShowToFullView and ShowToLcam each show one of the two switch buttons and hide the other,
    /// and HideSwitchMod hides both, so at most one is visible after any of them.
    /// </summary>
    public void ShowToFullView()
    {
        uidic["fullview_bt"].obj.SetActive(true);
        uidic["lcam_bt"].obj.SetActive(false);
    }
    public void ShowToLcam()
    {
        uidic["fullview_bt"].obj.SetActive(false);
        uidic["lcam_bt"].obj.SetActive(true);
    }

    public void ShowWebBG(bool enable)
    {
        uidic["webbg"].obj.SetActive(enable);
    }
    public void ShowMain()
    {

        // Without a CanvasGroup on the main panel, ShowMain does nothing at all.
        if (uidic["main"].obj != null && uidic["main"].obj.GetComponent<CanvasGroup>() != null)
        {
            uidic["main"].obj.SetActive(true);
            // SetActive comes first because a tween on an inactive object shows nothing; a hide
            // still fading is stopped, so its completion cannot deactivate the panel, and the fade
            // then takes alpha back to 1.
            DOTween.Kill(uidic["main"].obj.GetComponent<CanvasGroup>());
            uidic["main"].obj.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetEase(Ease.InQuad);

            // Set at once on show, while HideMain clears it only when its fade completes.
            uidic["main"].triggerinfo = true;
        }
    }

    public void HideMain()
    {
        if (uidic["main"].obj != null && uidic["main"].obj.GetComponent<CanvasGroup>() != null)
        {

            // The panel stays active, with triggerinfo true, for the 0.5 s fade. It is deactivated
            // only in OnComplete, which ShowMain's Kill cancels if it runs mid-fade.
            uidic["main"].obj.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                uidic["main"].obj.SetActive(false);
                uidic["main"].triggerinfo = false;

            });
        }
    }

    public void MenuFinish()
    {
        // Acts only when alpha is exactly 0, so a panel still partway through a fade is left
        // active.
        if (uidic["main"].obj != null && uidic["main"].obj.GetComponent<CanvasGroup>() != null && uidic["main"].obj.GetComponent<CanvasGroup>().alpha == 0)
        {
            uidic["main"].obj.SetActive(false);
            uidic["main"].triggerinfo = false;

        }

    }


    /// <summary>
    /// The enShow helpers check the key first and log a warning instead of throwing when the entry
    /// is absent.
    /// </summary>
    public void enShowActonButtons(bool en){
        if (uidic.ContainsKey("action"))
        {
            uidic["action"].obj.SetActive(en);
        }else{
            Debug.LogWarning("No action buttons FOUND!!!!!!!!!");
        }


    }

    public void enShowPhotoButton(bool en){
        if (uidic.ContainsKey("photo_bt"))
        {
            uidic["photo_bt"].obj.SetActive(en);
        }else{
            Debug.LogWarning("No photo_bt buttons FOUND!!!!!!!!!");
        }
    }

    public void enShowUI(bool en){

        // Turns off the Canvas on this GameObject, which hides every child without changing their
        // active states.
        GetComponent<Canvas>().enabled = en;

    }

    public void enShowScanButtons(bool en){
        if (uidic.ContainsKey("scan"))
        {
            uidic["scan"].obj.SetActive(en);
        }
        else
        {
            Debug.LogWarning("No scan buttons FOUND!!!!!!!!!");
        }

    }

    /// <summary>
    /// Does at once, with no fade, what HideMain's completion callback does.
    /// </summary>
    void dw(){
        uidic["main"].obj.SetActive(false);
        uidic["main"].triggerinfo = false;
    }

}

[Serializable ]
public class PosturlParam{


    public string key;
    public string val;

}


[Serializable ]
public class SocketStrObj{



    public string str;
    public UnityEvent strEvent;

}


/// <summary>
/// triggerinfo is written only for the "back_bt" and "main" entries in this file.
/// </summary>
[Serializable]
public class euUIobj{

    public string objname;
    public GameObject obj;
    public bool triggerinfo;
}

[Serializable]
public class PcameraConfig
{
    public Vector3 RootPos;
    public float speed;
    public bool enalbemove;
    public bool enablerotate;

    /// <summary>
    /// Vector3 is a struct, so the copy's RootPos is independent and changing the clone leaves the
    /// original untouched.
    /// </summary>
    public PcameraConfig Clone(){
        PcameraConfig tt = new PcameraConfig();
        tt.RootPos = RootPos;
        tt.enalbemove = enalbemove;
        tt.enablerotate = enablerotate;
        tt.speed = speed;
        return tt;
    }
}

[Serializable ]
public class PcameraPosConfig
{
    public float scalevalue;
    public float ScaleUp;
    public float ScaleDown;


    public PcameraPosConfig Clone()
    {
        PcameraPosConfig tt = new PcameraPosConfig();
        tt.scalevalue = scalevalue;
        tt.ScaleUp = ScaleUp;
        tt.ScaleDown = ScaleDown;
        return tt;
    }
}
[Serializable]
public class LcameraConfig
{
    public Vector3 RootPos;
    public bool enablePan;
    public bool enableRote;
    public bool enableZoon;
    public float RotX;
    public float minRotX;
    public float maxRotX;
    public float RotY;
    public float distance;
    public float mindis;
    public float maxdis;


    public LcameraConfig Clone()
    {
        LcameraConfig tt = new LcameraConfig();
        tt.RootPos = RootPos;
        tt.enablePan = enablePan;
        tt.enableRote = enableRote;
        tt.enableZoon = enableZoon;
        tt.RotX = RotX;
        tt.minRotX = minRotX;
        tt.maxRotX = maxRotX;
        tt.RotY = RotY;
        tt.distance = distance;
        tt.mindis = mindis;
        tt.maxdis = maxdis;
        return tt;
    }
}

/// <summary>
/// The array layout is indices 0–2 for position, 3–5 for Euler angles and 6–8 for scale. The
/// constructor reads all nine, so a shorter array throws.
/// </summary>
public class euTransfInfo{
    
    public Vector3 tr;
    public Vector3 ro;
    public Vector3 sc;
    
    
    public euTransfInfo(float[] fl){
        tr = new Vector3(fl[0],fl[1],fl[2]);
        ro = new Vector3(fl[3],fl[4],fl[5]);
        sc = new Vector3(fl[6],fl[7],fl[8]);
    }
    
    /// <summary>
    /// Position and rotation are world values, but scale is localScale in both factories, so the
    /// two results differ only in position and rotation.
    /// </summary>
    public static euTransfInfo GetGlobaleuTransfInfo(Transform tr){
        float[ ] tt= {tr.position.x , tr.position.y ,tr.position.z , tr.eulerAngles.x ,tr.eulerAngles.y ,tr.eulerAngles.z ,  
            tr.localScale.x ,  tr.localScale.y , tr.localScale.z}  ;   
        return new euTransfInfo(tt);
    }
    
    public static euTransfInfo GetLocaleuTransfInfo(Transform tr){
        float[ ] tt= { tr.localPosition.x , tr.localPosition.y ,tr.localPosition.z , tr.localEulerAngles.x ,tr.localEulerAngles.y ,tr.localEulerAngles.z ,  
            tr.localScale.x ,  tr.localScale.y , tr.localScale.z}  ;   
        return new euTransfInfo(tt);
    }
    
    /// <summary>
    /// Yields the identity transform: origin, no rotation, unit scale.
    /// </summary>
    public static euTransfInfo GetZeroTransfInfo(){
        float[ ] tt= {0 , 0 ,0 , 0 ,0 ,0 , 1 , 1 , 1 }  ;   
        return new euTransfInfo(tt);
    }
}
