/*
 * Forwards matching actions raised through EUACTIONControl.euActionE to an Inspector-set
 * UnityEvent. It subscribes while enabled and unsubscribes when disabled, so a disabled object
 * does not react.
 */
using UnityEngine;
using UnityEngine.Events;

public class euActionProxy : MonoBehaviour {
	public mStaticVar.EUACTION euaction;
	public UnityEvent doaction;

	public void OnEnable() {
		EUACTIONControl.euActionE += doAction;
	}

	public void OnDisable() {
		EUACTIONControl.euActionE -= doAction;
	}

	void doAction(mStaticVar.EUACTION act) {
		// An All component reacts to every action.
		if (act == euaction || euaction == mStaticVar.EUACTION.All)
		{
			doaction.Invoke();
		}
	}

	public void QuitMessage() {
		TouchActionControl.I.QuitMessage();
	}
}
