using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Showing half of MessagePostControl: one message at a time slides from startpos to actionpos
/// while fading in, stays its time, then slides to endpos while fading out, and the next queued
/// message follows.
/// </summary>
public partial class MessagePostControl {

	private const float fadetime = 0.3f;

	void MessageAction(){
		if(malist.Count == 0){
			messagedone = true;
			return;
		}
		messagedone = false;
		ZENLALIO.VO.Attributes.MessageAttributes ma = malist[0];
		malist.RemoveAt(0);

		tx.text = ma.message;
		tx.color = ma.color;
		RawImage bg = bt.GetComponent<RawImage>();
		if(bg != null){
			bg.color = ma.bgcolor;
		}
		link = ma.link;
		LinkBG.SetActive(link != null);

		DOTween.Kill(this);
		cg.gameObject.SetActive(true);
		cg.alpha = 0;
		Vector3 p = bt.transform.position;
		bt.transform.position = new Vector3(p.x, startpos, p.z);
		cg.DOFade(1, fadetime).SetId(this);
		bt.transform.DOMove(new Vector3(p.x, actionpos, p.z), fadetime).SetId(this);

		CancelInvoke("HideMessage");
		Invoke("HideMessage", ma.lasttime > 0 ? ma.lasttime : defaltwaittime);
	}

	/// <summary>
	/// Ends the shown message; the next queued one shows once it has faded out.
	/// </summary>
	public void HideMessage(){
		CancelInvoke("HideMessage");
		if(messagedone){
			return;
		}
		DOTween.Kill(this);
		Vector3 p = bt.transform.position;
		bt.transform.DOMove(new Vector3(p.x, endpos, p.z), fadetime).SetId(this);
		cg.DOFade(0, fadetime).SetId(this).OnComplete(() => {
			cg.gameObject.SetActive(false);
			LinkBG.SetActive(false);
			link = null;
			MessageAction();
		});
	}
}
