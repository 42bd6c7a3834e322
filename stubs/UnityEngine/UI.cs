// Stand-in for the Unity engine's scripting API (not Unity itself): UI, events, event systems.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();
		public void RemoveAllListeners() => listeners.Clear();
		// A listener that throws is logged and the others still run, as in Unity.
		internal void Raise(params object[] args)
		{
			foreach (var d in listeners.ToArray())
				try { d.DynamicInvoke(args); } catch (Exception e) { Host.LogException(e); }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() => Raise();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void Invoke(T0 arg0) => Raise(arg0);
	}
}

namespace UnityEngine.EventSystems
{
	using UnityEngine.Events;

	public enum EventTriggerType { PointerClick = 4, Select = 9 }

	public class BaseEventData { }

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
		static readonly Material uiDefault = new Material();
		Material own;
		/// <summary>Like Unity, a graphic with no material of its own gives the default UI material, which all such graphics share.</summary>
		public Material material { get => own ?? defaultMaterial; set => own = value; }
		public Material defaultMaterial => uiDefault;
	}

	public class Text : Graphic
	{
		public string text = "";
		/// <summary>Line count times the line height of 14; no word wrapping is measured.</summary>
		public float preferredHeight => string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length * 14f;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Button : Behaviour { }
}

namespace UnityEngine.Internal
{
	/// <summary>Marks an overload as left out of the docs; no effect.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ExcludeFromDocsAttribute : Attribute { }
}
