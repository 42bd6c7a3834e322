using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The preview of a taken photo.
/// </summary>
public class PhotoUIActionControl : MonoBehaviour {

	public GameObject photoPanel;
	public RawImage photoImage;

	private static PhotoUIActionControl instance;
	public static PhotoUIActionControl I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	public void ShowPhoto(Texture2D tex){
		photoImage.texture = tex;
		photoPanel.SetActive(true);
	}

	public void HidePhoto(){
		photoPanel.SetActive(false);
		photoImage.texture = null;
	}

	/// <summary>
	/// Lays the preview out for the orientation: long side across in landscape, down in portrait.
	/// Auto rotation leaves it as it is.
	/// </summary>
	public void OrientAction(ScreenOrientation orient){
		bool landscape = orient == ScreenOrientation.LandscapeLeft || orient == ScreenOrientation.LandscapeRight;
		bool portrait = orient == ScreenOrientation.Portrait || orient == ScreenOrientation.PortraitUpsideDown;
		RectTransform rt = photoImage.GetComponent<RectTransform>();
		Vector2 size = rt.sizeDelta;
		if((landscape && size.x < size.y) || (portrait && size.x > size.y)){
			rt.sizeDelta = new Vector2(size.y, size.x);
		}
	}
}
