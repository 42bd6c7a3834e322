/*
 * Passes the configured app name and refresh flag to AppMan.I.SetAppname when ChangeAppname is
 * called.
 */
using UnityEngine;
using ZENLALIO;

public class euAppNameProxy : MonoBehaviour {
    public string appname;
    public bool RefreshApp;

    public void ChangeAppname() {
        AppMan.I.SetAppname(appname,RefreshApp);
    }
}
