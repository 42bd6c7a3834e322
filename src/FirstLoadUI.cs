using UnityEngine;
using System.Collections;
using DG.Tweening;
using ZENLALIO.Utils;
using ZENLALIO.VO;

public class FirstLoadUI : MonoBehaviour {

	private static FirstLoadUI instance;
	public static FirstLoadUI I{
		get{
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	public void LoadUI(string url){
		StartCoroutine(IELoadUI(url));
    }

	/// <summary>
	/// Instantiates every asset in the bundle and names each GameObject copy "UI"; other assets
	/// make the cast yield null and keep their names.
	/// </summary>
	IEnumerator IELoadUI(string url){
		WWW assetWWW = new WWW(url);
        yield return assetWWW;

		AssetBundle bundle = assetWWW.assetBundle;
		if (bundle == null) {
			assetWWW.Dispose();
			yield break;
		}
        AssetBundleRequest request = bundle.LoadAllAssetsAsync();

        for (int i = 0; i < request.allAssets.Length; i++)
        {
			GameObject ga = Instantiate(request.allAssets[i]) as GameObject;
			if (ga != null) ga.name = "UI";
			
        }
        // false keeps the instantiated objects alive while releasing the bundle itself.
        bundle.Unload(false);
		assetWWW.Dispose();
	}

}
