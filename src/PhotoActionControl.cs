/*
 * Captures the current screen as a JPEG and then saves or shares it. TakePhoto hides the app's
 * canvases and grabs the frame at end of frame. It shows the image in the photo UI with the
 * orientation locked, then stores the encoded bytes in photobyte and mStaticVar.NowPhotobyte.
 * SavePhoto and SharePhoto start IESavePhoto, which waits for those bytes, drops saves that belong
 * to a superseded capture, writes the file under photoPath and remembers it in nowPhotoPath for
 * OpenPhoto. Each stage is reported through EUACTIONControl actions.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZENLALIO;
using ZENLALIO.Utils;
using UnityEngine;
using UnityEngine.UI;

public class PhotoActionControl : MonoBehaviour
{

    private string photoPath;
    /// <summary>
    /// Null while a capture is in progress; IESavePhoto polls it, so clearing it at capture start
    /// makes any save wait for the new image.
    /// </summary>
    private byte[] photobyte = null;
    private static PhotoActionControl instance = null;
    /// <summary>
    /// Random six-character id assigned per capture; each save is tagged with the value current
    /// when it was requested.
    /// </summary>
    private string photoSession;
    private string savedSession;
    /// <summary>
    /// Path of the most recently saved file, which OpenPhoto hands to the plugin.
    /// </summary>
    private string nowPhotoPath;

    /// <summary>
    /// Receives the encoded bytes and the path the callback should use, which on iPhone is a temp
    /// copy.
    /// </summary>
    private delegate void SaveCallback(byte[] byts, string path);

    public static PhotoActionControl I
    {
        // Returns null until Start runs, so other scripts cannot use it from their own Awake.
        get { return instance; }
    }

    /// <summary>
    /// The native plugin reports the photo folder back through androidCallback on this object,
    /// found by its transform name, so the name must stay stable. Until it does (and where there
    /// is no such plugin) photos go to the app's data folder.
    /// </summary>
    void Awake()
    {
        photoPath = Application.persistentDataPath;
        AndroidJavaClass cls = new AndroidJavaClass("com.syderel.cloudcard.UnityPlugin");
        cls.CallStatic("CreatArPath", new object[] {"_ARPhoto",this.transform.name});
    }

    void androidCallback(string str)
    {
        // Folder used as the base of every saved path from now on.
        photoPath = str;
    }

    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    public void ShowUI(bool show)
    {
        if (euUIControl.I != null)
        {
            euUIControl.I.GetComponent<Canvas>().enabled = show;
        }
      
        // Canvases under the augmentation object are toggled unless they are tagged PhotoIgnore,
        // but a canvas on layer 8 is toggled whatever its tag.
        Canvas[] cvs = ContentManager.I.AugmentationObject.GetComponentsInChildren<Canvas>();
        foreach (Canvas cv in cvs)
        {
            if (cv.transform.tag != "PhotoIgnore" || cv.gameObject.layer == 8) 
            {
                cv.enabled = show;
            }
        }
    }

    public void TakePhoto()
    {
        StartCoroutine(IETakePhoto());
        // StartCoroutine runs the coroutine up to its first yield, so TakingPhoto fires after the
        // UI is hidden but before the pixels are read.
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.TakingPhoto);
    }

    private IEnumerator IETakePhoto()
    {
        AudioControl.I.mPlayOneShot(AudioControl.I.kacha_camera);

        photobyte = null;

        photoSession = StringHelper.GetRandomString(6);
        ShowUI(false);
        // Reading pixels must wait until this frame, the first drawn without the hidden canvases,
        // has finished rendering.
        yield return new WaitForEndOfFrame();
        Texture2D photoTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        photoTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        photoTex.Apply();
        yield return photoTex;

        if (PhotoUIActionControl.I != null)
        {
            PhotoUIActionControl.I.ShowPhoto(photoTex);
            ScreenOrientControl.I.LockNowOrient();
        }

        // The UI comes back only after the pixels are in the texture, so it never appears in the
        // photo.
        ShowUI(true);
        // Quality 90 on the 0 to 100 JPEG scale; setting photobyte here releases any IESavePhoto
        // waiting on it.
        photobyte = photoTex.EncodeToJPG(90);
        mStaticVar.NowPhotobyte = photobyte;
        // savedSession marks which capture the bytes belong to; a save started for an older capture is
        // dropped when this differs.
        savedSession = photoSession;
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.TakePhotoDone);
    }

    public void HidePhoto()
    {
        if (PhotoUIActionControl.I != null)
        {
            PhotoUIActionControl.I.HidePhoto();
        }
        ScreenOrientControl.I.UnlockOrient();
    }

    public void SavePhoto()
    {
        // Passes the session current now, so if another capture starts before the bytes are ready,
        // this save is cancelled.
        StartCoroutine(IESavePhoto(photoSession));
        ScreenOrientControl.I.UnlockOrient();
    }

    public void SharePhoto()
    {
        // Sharing skips the saved-photo message and hands the file path to the share menu through
        // SaveDone; orientation stays locked.
        StartCoroutine(IESavePhoto(photoSession, SaveDone, true));
    }

    private void SaveDone(byte[] byts, string path)
    {
        ShareActionControl.I.ShowShareMenu(path);
    }

    public void OpenPhoto()
    {
        // Passes the current Android activity and the last saved path to the plugin's openphoto
        // method.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jo = new AndroidJavaClass("com.syderel.cloudcard.UnityPlugin");
        jo.CallStatic("openphoto", activity, nowPhotoPath);
    }

    private IEnumerator IESavePhoto(string session, SaveCallback savecb = null, bool isshare = false)
    {
        // Polls once per frame until a capture has finished encoding.
        while (photobyte == null)
        {
            yield return null;
        }

        // A newer TakePhoto replaced photoSession, so this save belongs to a superseded capture.
        if (savedSession != session)
        {
            Debug.LogError("Cancel This");
            yield break;
        }

        #region 保存照片
        
	    // The file name comes from GetLongPhotoNum; nowPhotoPath is set before the write so
	    // OpenPhoto targets this file.
	    string savePath = photoPath + "/ARphoto" + StringHelper.GetLongPhotoNum() + ".jpg";
	    nowPhotoPath = savePath;
	    Debug.LogError(savePath);
        File.WriteAllBytes(savePath, photobyte);
        if (savecb != null)
        {
            // On iPhone the callback gets a fixed temp.jpg copy, overwritten on every share,
            // instead of the numbered file.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                savePath = photoPath + "/temp.jpg";
                File.WriteAllBytes(savePath, photobyte);
            }
            savecb(photobyte, savePath);
        }
        #endregion

        // The saved-photo message is posted only for plain saves; the editor and Android offer
        // OpenPhoto as its action, while other platforms get none.
        if (MessagePostControl.I != null && !isshare)
        {
            if (Application.isEditor)
            {
                MessagePostControl.I.PostSystemMessage("AndroidSavePhoto",
                  OpenPhoto);
            }
            else if (Application.platform == RuntimePlatform.Android)
            { //for mobile
                MessagePostControl.I.PostSystemMessage("AndroidSavePhoto",
                    OpenPhoto);
            }
            else
            {
                MessagePostControl.I.PostSystemMessage("IOSSavePhoto",
                    null);
            }

        }

        // Fires after both saves and shares, but not when the save was cancelled above.
        EUACTIONControl.I.DoAction(mStaticVar.EUACTION.SavePhotoDone);
        yield return null;
    }
}
