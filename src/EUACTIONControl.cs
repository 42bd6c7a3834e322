/*
 * Relays EUACTION values to subscribers of the static euActionE event through the instance; with
 * no subscribers, DoAction does nothing.
 */
using UnityEngine;

public class EUACTIONControl : MonoBehaviour {

	public delegate void ActionDone(mStaticVar.EUACTION act);
	public static event ActionDone euActionE;

	private static EUACTIONControl instance;
	public static EUACTIONControl I{
		get{
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	public  void DoAction(mStaticVar.EUACTION act){
		if(euActionE != null){
			euActionE(act);
		}
	}


}
