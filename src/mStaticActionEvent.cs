using UnityEngine.EventSystems;

public static class mStaticActionEvent {

	/// <summary>
	/// Runs the trigger's entries of that event type, in their order.
	/// </summary>
	public static void FireAnActionEvent(EventTriggerType type, EventTrigger trigger){
		if(trigger == null || trigger.triggers == null){
			return;
		}
		foreach(EventTrigger.Entry entry in trigger.triggers){
			if(entry.eventID == type && entry.callback != null){
				entry.callback.Invoke(null);
			}
		}
	}
}
