using UnityEngine.EventSystems;

public static class mStaticActionEvent {

	/// <summary>
	/// Runs the trigger's entries of that event type, in their order.
	/// </summary>
	public static void FireAnActionEvent(EventTriggerType type, EventTrigger trigger){
		foreach(EventTrigger.Entry entry in trigger.triggers){
			if(entry.eventID == type){
				entry.callback.Invoke(null);
			}
		}
	}
}
