/*
 * Sets mStaticVar.FirstLoadDex from a given dex or from the current package's dex. An empty string
 * is stored when there is no current package, and euAssetsProxy.LoadFirstLoadDex loads nothing for
 * an empty value.
 */
using UnityEngine;
using ZENLALIO.Assets;

public class euFirstLoadProxy : MonoBehaviour {
    public void SetFirstLoad(string dex) {
        mStaticVar.FirstLoadDex = dex;
    }
    public void SetNowDexToFirstLoadDex() {
        mStaticVar.FirstLoadDex = AssetManager.I.currentPackage != null ? AssetManager.I.currentPackage.dex.ToString() : string.Empty; 
        
    }

}
