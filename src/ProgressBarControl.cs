using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the download progress of a load. bars holds one bar per entry mode; when the scene gives
/// fewer, the last bar serves the higher modes.
/// </summary>
public class ProgressBarControl : MonoBehaviour {

	public GameObject[] bars;

	private static ProgressBarControl instance;
	public static ProgressBarControl I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// loaded counts from 1 and p is the fraction of the current item, as in AppMan's
	/// UIprogressHandler: loaded 2, total 4, p 0.5 shows 37%.
	/// </summary>
	public void ShowProgress(int loaded, int total, float p, int enterMode){
		int index = Mathf.Clamp(enterMode, 0, bars.Length - 1);
		for(int i = 0; i < bars.Length; i++){
			bars[i].SetActive(i == index);
		}
		float per = total > 0 ? Mathf.Clamp01((loaded - 1 + p) / total) : 0;
		Text tx = bars[index].GetComponentInChildren<Text>();
		if(tx != null){
			tx.text = "正在加载..." + Mathf.Floor(per * 100) + "%";
		}
	}

	public void HideAll(){
		foreach(GameObject bar in bars){
			bar.SetActive(false);
		}
	}
}
