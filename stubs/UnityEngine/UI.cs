// Stand-in for the Unity engine's scripting API (not Unity itself): UI, events, event systems.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		/// <summary>Number of listeners added from code.</summary>
		public int ListenerCount => Listeners.Count;
		internal abstract List<Delegate> Listeners { get; }
		public void RemoveAllListeners() => Listeners.Clear();
		// A listener that throws is logged and the others still run, as in Unity.
		internal void Raise(params object[] args)
		{
			foreach (var d in Listeners.ToArray())
				try { d.DynamicInvoke(args); } catch (Exception e) { Debug.LogException(e); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();
		internal override List<Delegate> Listeners => listeners;
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		public void Invoke() => Raise();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();
		internal override List<Delegate> Listeners => listeners;
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		public void Invoke(T0 arg0) => Raise(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.Events;

	public enum EventTriggerType
	{
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
		Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public float lineSpacing = 1;
		/// <summary>Line count times the line height; no word wrapping is measured.</summary>
		public float preferredHeight => string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * fontSize * lineSpacing;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public Texture mainTexture => texture;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.Internal
{
	/// <summary>Marks an overload as left out of the docs; no effect.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExcludeFromDocsAttribute : Attribute { }
}
