using UnityEngine;

/// <summary>
/// Places and sizes the movie plane from the movie's transform info while it is shown.
/// </summary>
public class MovieOnPlaneSizeControl : MonoBehaviour {

	public static euTransfInfo eut;
	public bool isShow = false;

	void Update(){
		if(isShow && eut != null){
			transform.localPosition = eut.tr;
			transform.localEulerAngles = eut.ro;
			transform.localScale = eut.sc;
		}
	}
}
