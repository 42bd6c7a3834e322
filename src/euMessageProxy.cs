/*
 * Posts Inspector-configured messages through MessagePostControl, with a button callback that
 * invokes messageButtonAction. It also asks AppMan to load a message by dex or at random.
 */
using UnityEngine;
using UnityEngine.Events;
using ZENLALIO.Assets;
using ZENLALIO;

public class euMessageProxy : MonoBehaviour {
    public UnityEvent messageButtonAction;
    public float staytime;
    public string Buttonlink;
    public void PostMessage(string str) {
        // An empty Buttonlink is passed as null; staytime and the callback go with every post.
        MessagePostControl.I.PostString(str,staytime,MessageAction,Buttonlink == string.Empty ? null : Buttonlink);
    }
    void MessageAction() {
        messageButtonAction.Invoke();
    }
    public void LoadMessageFromeWebByDex(int dex) {
        AppMan.I.LoadMessage(dex);
    }
    public void LoadRandomMessage() {
        AppMan.I.LoadRandomMessage();
    }

}
