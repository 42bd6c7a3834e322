/*
 * Holds Inspector-set L, P and PP camera configs and stores them in mStaticVar, marking each one
 * as first-loaded. Start waits waittime seconds and then applies every config whose Load flag is
 * set, in the order L, PP, P. The ChangeTo methods apply one config and then switch the app mode.
 * The other methods remove the current 3D action object, flag loading at the temporary PP
 * position, or move the action object there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class euCameraSetProxy : MonoBehaviour {
    public bool LoadLStart = false;
    public LcameraConfig L;
    public bool LoadPPStart = false;
    public PcameraPosConfig PP;
    public bool LoadPStart = false;
    public PcameraConfig P;
    public float waittime = 0.5f;
    void Start() {
        StartCoroutine(IEStart());
    }

    IEnumerator IEStart() {
        // SetALL runs once, waittime seconds after Start, not in the same frame.
        yield return new WaitForSeconds(waittime);
        SetALL();
    }

    public void SetALL() {
        if(LoadLStart) {
            SetL();
        }
        if(LoadPPStart) {
            SetPP();
        }
        if(LoadPStart) {
            SetP();
        }
    }

    /// <summary>
    /// The L config also goes straight to rts_Camera.I.lc, while P and PP are only stored in
    /// mStaticVar.
    /// </summary>
    void SetL() {
        mStaticVar.nowLcamConfig = L;
        mStaticVar.FirstLoadLcamera = true;
        rts_Camera.I.lc = L;
    }
    void SetP() {
        mStaticVar.nowPcamConfig = P;
        mStaticVar.FirstLoadPcamera = true;
    }
    void SetPP() {
        mStaticVar.nowPcamPosConfig = PP;
        mStaticVar.FirstLoadPPosCamera = true;
    }


    public void ChangeToL() {
        SetL();
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.L,false,false);
    }
    public void ChangeToP() {
        SetP();
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.P,false,false);
    }
    public void ChangeToPP() {
        SetPP();
        AppModControl.I.ChangeAppModTo(mStaticVar.AppMod.PP,false,false);
    }

    /// <summary>
    /// Removes the current action object from the list and destroys its GameObject; Unity carries
    /// out Destroy at the end of the frame.
    /// </summary>
    public void DeleteOnePPobj() {
        mStaticVar.Now3DActionObjsList.Remove(mStaticVar.Now3dActionObj);
        UnityEngine.Object.Destroy(mStaticVar.Now3dActionObj.gameObject);
    }

    public void SetLoadToTempPPPos() {
        mStaticVar.LoadToTempPPPosition = true;
    }

    public void MovActionObjToTempPPPos() {
        CameraModControl.I.PlaceActioObjToTempPPPos();
    }


}
