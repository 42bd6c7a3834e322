/*
 * Inspector hooks that either ask AppMan.I to load content by dex, name or hash, or ask
 * AssetManager.I to instantiate a movie, bundle, notice or web asset by index. Every call except
 * the notice one then copies addobj into AppMan.I.addObj. When enter equals Enter_Web, the dex,
 * name, hash and movie loaders first set mStaticVar.IsWebBack.
 */
using UnityEngine;
using ZENLALIO.Assets;
using ZENLALIO;

public class euAssetsProxy : MonoBehaviour {
	public bool addobj = false;
	/// <summary>
	/// Holds a TargetEntry value as an int, defaulting to Enter_LoadBack, and is passed along with
	/// each AppMan load.
	/// </summary>
	public int enter = (int)TargetEntry.Enter_LoadBack;
	public void SetAddObj(bool addone) {
		AppMan.I.addObj = addone;
	}
    public void LoadContentDex(string dex) {
        if(enter == (int)TargetEntry.Enter_Web) {
            mStaticVar.IsWebBack = true;
        }
        AppMan.I.LoadAsset(DataParseCommon.DexArg.dex.ToString(), dex, enter);
        SetAddObj(addobj);
    }
    public void LoadFirstLoadDex() {
        // Nothing is loaded, and addObj is left unchanged, while FirstLoadDex is empty.
        if(mStaticVar.FirstLoadDex != string.Empty) {
            AppMan.I.LoadAsset(DataParseCommon.DexArg.dex.ToString(), mStaticVar.FirstLoadDex, enter);
            SetAddObj(addobj);
        }
    }
	public void LoadContentName(string name) {
		if(enter == (int)TargetEntry.Enter_Web) {
            mStaticVar.IsWebBack = true;
        }
        AppMan.I.LoadAsset(DataParseCommon.DexArg.name.ToString(), name, enter);
        SetAddObj(addobj);
    }
	public void LoadContentHash(string hash) {
		if(enter == (int)TargetEntry.Enter_Web) {
            mStaticVar.IsWebBack = true;
        }
        AppMan.I.LoadAsset(DataParseCommon.DexArg.hash.ToString(), hash, enter);
        SetAddObj(addobj);
    }

    public void LoadNowMoveDex(int dex) {
        if(enter == (int)TargetEntry.Enter_Web) {
            mStaticVar.IsWebBack = true;
        }
        AssetManager.I.InstantiateMovieByIndex(dex);
        SetAddObj(addobj);
    }

    public void LoadNowBundleDex(int dex) {
        AssetManager.I.InstantiateBundleByIndex(dex);
        SetAddObj(addobj);
    }
    public void LoadNowNoticeDex(int dex) {
        AssetManager.I.InstanteNowNoticeByIndex(dex);
    }
    public void LoadNowWebDex(int dex) {
        AssetManager.I.InstantiateWebByIndex(dex);
        SetAddObj(addobj);
    }
    
}
