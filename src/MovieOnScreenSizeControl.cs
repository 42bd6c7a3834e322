using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits the screen movie into the screen with the movie's width:height (scwh) while it is shown,
/// and holds its play, pause and close buttons.
/// </summary>
public class MovieOnScreenSizeControl : MonoBehaviour {

	public static Vector2 scwh;
	public bool isShow = false;
	public Button PlayButton;
	public Button PauseButton;
	public Button CloseButton;

	void Update(){
		if(!isShow || scwh.x <= 0 || scwh.y <= 0){
			return;
		}
		// A movie wider than the screen fills the width, otherwise the height.
		float w = Screen.width;
		float h = Screen.height;
		if(scwh.x / scwh.y > w / h){
			h = w * scwh.y / scwh.x;
		}else{
			w = h * scwh.x / scwh.y;
		}
		GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
	}
}
