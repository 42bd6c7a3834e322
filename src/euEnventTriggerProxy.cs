/*
 * Fires an action event of type tp through mStaticActionEvent, passing this object's EventTrigger,
 * either at once or after a delay. Start reuses an existing EventTrigger or adds one. evt is set
 * only in Start, so an ActionStart before Start passes null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class euEnventTriggerProxy : MonoBehaviour {
    public EventTriggerType tp = EventTriggerType.Select;
    EventTrigger evt;
    void Start() {
        evt = this.transform.gameObject.GetComponent<EventTrigger>();
        if(evt == null) {
            evt = this.transform.gameObject.AddComponent<EventTrigger>();
        }
    }
    public void DelayActionStart(float waittime) {
        StartCoroutine(IEDelayActionStart(waittime));
    }

    IEnumerator IEDelayActionStart(float waittime) {
        yield return new WaitForSeconds(waittime);
        ActionStart();
    }

    public void ActionStart() {
        mStaticActionEvent.FireAnActionEvent(tp,evt);
    }
}
