/*
 * Inspector-callable hooks that switch AppModControl to the previous mode or to the mode set in
 * apmod, or reset it.
 */
using UnityEngine;

public class euAppModProxy : MonoBehaviour {
    public  mStaticVar.AppMod apmod;
    public void AppModTolast() {
        AppModControl.I.ChangeAppModTo(mStaticVar.LastAppMod,false,false);
    }
    public void AppModReset() {
        AppModControl.I.ResetAppMod();
    }
    public void AppModTo() {
        AppModControl.I.ChangeAppModTo(apmod,false,false);
    }
}
