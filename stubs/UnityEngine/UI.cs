// Stand-in for the Unity engine: UI components (UnityEngine.UI), UnityEvent and the event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }
		public void Invoke() { foreach (UnityAction a in calls.ToArray()) a(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }

	public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
	{
		public bool interactable = true;
		/// <summary>
		/// The pointer handlers do nothing here, whereas Unity's Selectable updates its highlighted
		/// and pressed states from them.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData) { }
		public void OnPointerDown(PointerEventData eventData) { }
		public void OnPointerUp(PointerEventData eventData) { }
	}
	/// <summary>
	/// Only OnSubmit invokes onClick in this stub, whereas Unity's Button also clicks on a pointer
	/// click, which this class does not handle.
	/// </summary>
	public class Button : Selectable, ISubmitHandler
	{
		public UnityEvent onClick = new UnityEvent();
		public void OnSubmit(BaseEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
	}
	public class InputField : Selectable { public string text = ""; }

	public class LayoutElement : UIBehaviour { public float preferredHeight = -1; }
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		// 1 at the top, 0 once the content has scrolled its height less the view's.
		float range { get { RectTransform view = transform as RectTransform; return content.sizeDelta.y - (view != null ? view.sizeDelta.y : 0); } }
		public float verticalNormalizedPosition
		{
			get { return range <= 0 ? 0 : 1 - content.anchoredPosition.y / range; }
			set { content.anchoredPosition = new Vector2(content.anchoredPosition.x, (1 - value) * range); }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current
		{
			get
			{
				foreach (GameObject g in EngineHost.SceneObjects())
					if (g.GetComponent<EventSystem>() != null && g.GetComponent<EventSystem>().isActiveAndEnabled) return g.GetComponent<EventSystem>();
				return null;
			}
		}
	}

	public class BaseEventData
	{
		/// <summary>
		/// The event system argument is ignored, whereas Unity keeps it on the event data.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T>(T handler, BaseEventData eventData);
		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter((PointerEventData)d); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }

		// Every active handler of that kind on the target.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			bool any = false;
			foreach (Component c in target.comps.ToArray())
				if (c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) { functor((T)(object)c, eventData); any = true; }
			return any;
		}
	}
}
