/*
 * Quits the app, either at once after raising EspaceAppQuit, or by posting a system message whose
 * button does that.
 */
using UnityEngine;

public class TouchActionControl : MonoBehaviour {

	private static TouchActionControl instance;
	public static TouchActionControl I{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	public void QuictAPP(){
		EUACTIONControl.I.DoAction(mStaticVar.EUACTION.EspaceAppQuit);
		Application.Quit();
	}

	/// <summary>
	/// Asks before quitting: the message's button quits.
	/// </summary>
	public void QuitMessage(){
		MessagePostControl.I.PostSystemMessage("QuitMessage", QuictAPP);
	}
}
