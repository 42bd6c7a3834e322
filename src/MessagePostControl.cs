/*
 * Queues MessageAttributes in malist and shows them in a panel faded through a CanvasGroup.
 * PostString builds a message from text. PostSystemMessage looks a key up in JSON read from a file
 * or from the bundled messagetext. Update keeps the button's height fitted to the text. Pressing
 * the button passes any link to VuforiaScanner, runs the stored callback, then hides the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.IO;
using ZENLALIO.VO;
using ZENLALIO.VO.Attributes;
using System.Collections.Generic;
using UnityEngine.Events;

public partial class MessagePostControl : MonoBehaviour {

	public Button bt;
	public Text tx;
	/// <summary>
	/// While true, PostMessage calls MessageAction immediately; otherwise the message just waits in
	/// malist.
	/// </summary>
	public bool messagedone = true;
	public CanvasGroup cg;
	public GameObject LinkBG;
	private string link;
	public float startpos;
	public float actionpos;
	public float endpos;
	public float defaltwaittime;
	public TextAsset messagetext;
	
	private UnityAction temua;
	private List<ZENLALIO.VO.Attributes.MessageAttributes> malist;
	private static MessagePostControl instance;
	public static MessagePostControl I{
		get{
			return instance;
		}
	}
	void Awake(){
		instance = this;
	}
	// Use this for initialization
	void Start () {
		cg.gameObject.SetActive(false);
		cg.alpha = 0;
		LinkBG.SetActive(false);
		malist = new List<ZENLALIO.VO.Attributes.MessageAttributes>();
	}
	
	// Update is called once per frame
	void Update () {
		if(cg.gameObject.activeSelf){
			float x = bt.GetComponent<RectTransform>().sizeDelta.x;
			// Height is the text's preferred height plus 20, clamped to 50..230. A height of 100
			// gives 120, 10 gives 50, and 300 gives 230.
			bt.GetComponent<RectTransform>().sizeDelta = new Vector2(x,Mathf.Clamp(tx.preferredHeight+20,50,230));
		}
	}

	public void PostString(string mes,float time = 0,UnityAction ua =null,string lnk =null){
		float timer;
		// Times of 1 or less, including the default 0, use defaltwaittime; 1.5 is kept as 1.5.
		if(time<=1){
			timer = defaltwaittime;
		}else{
			timer = time;
		}
		
		ZENLALIO.VO.Attributes.MessageAttributes ma = new ZENLALIO.VO.Attributes.MessageAttributes(mes,timer,lnk);
		
		PostMessage(ma,ua);
	}


	public void PostMessage(ZENLALIO.VO.Attributes.MessageAttributes ma,UnityAction ua = null){
		if(ma != null){

			malist.Add(ma);
			
			if(messagedone){
				MessageAction();
			}
			
			// Each post overwrites the callback, so the button runs the one from the most recent
			// post.
			temua = ua;
			
		}
	}
	public void MessageButtonAction(){
		if(link != null && link != string.Empty){
			VuforiaScanner.I.Scaned(link, true,true);
		}
		if(temua!= null){
			temua();
		}
		HideMessage ();
	}

	public bool PostSystemMessage(string key,UnityAction ua = null){
		ZENLALIO.VO.Attributes.MessageAttributes att =  GetSystemMessage(key);
		if(att != null){

			PostMessage(att,ua);
			return true;
		}
		return false;
	}

	public ZENLALIO.VO.Attributes.MessageAttributes GetSystemMessage(string key){
		string jsonString;
		// A file at SystemMessagePath takes priority over the bundled text asset.
		if(mStaticVar.SystemMessagePath != null && File.Exists(mStaticVar.SystemMessagePath)){
			jsonString = File.ReadAllText(mStaticVar.SystemMessagePath, System.Text.Encoding.UTF8);
		}else{
			jsonString = messagetext.text;
		}
		// A leading byte-order mark is stripped before parsing.
		Boomlagoon.JSON.JSONObject root = Boomlagoon.JSON.JSONObject.Parse(jsonString[0] == '\uFEFF'? jsonString.Substring(1):jsonString);
		

		// An unknown key yields null, so PostSystemMessage returns false and posts nothing.
		if(root.ContainsKey(key)){
			return new MessageAttributes(root.GetObject (key));
		}
		return null;
	}
}
