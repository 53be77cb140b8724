// Stand-in for Unity's EventSystems: pointer event data, the handler interfaces, EventTrigger (a test or
// host/ calls its OnPointerDown/Up/... as a pointer would) and EventSystem.current.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        /// <summary>
        /// Creates one on first read when none is set; Unity gives null when the scene has none.
        /// </summary>
        public static EventSystem current { get { if (s_Current == null) s_Current = new EventSystem(); return s_Current; } set { s_Current = value; } }
        /// <summary>Stand-in only: whether the pointer is over a UI element (tests set it).</summary>
        public static bool PointerOverUI { get; set; }
        public bool IsPointerOverGameObject() { return PointerOverUI; }
        /// <summary>
        /// Both overloads return the PointerOverUI flag and ignore the pointer id, where Unity
        /// raycasts the UI.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }
        public GameObject currentSelectedGameObject { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7, UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14, Submit = 15, Cancel = 16 }

    /// <summary>
    /// Only six handlers are implemented, so entries for other types, such as BeginDrag or Drop,
    /// never run; Unity's EventTrigger handles every listed type.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IDragHandler
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers { get; set; } = new List<Entry>();
        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        public virtual void OnPointerDown(PointerEventData d) { Execute(EventTriggerType.PointerDown, d); }
        public virtual void OnPointerUp(PointerEventData d) { Execute(EventTriggerType.PointerUp, d); }
        public virtual void OnPointerEnter(PointerEventData d) { Execute(EventTriggerType.PointerEnter, d); }
        public virtual void OnPointerExit(PointerEventData d) { Execute(EventTriggerType.PointerExit, d); }
        public virtual void OnPointerClick(PointerEventData d) { Execute(EventTriggerType.PointerClick, d); }
        public virtual void OnDrag(PointerEventData d) { Execute(EventTriggerType.Drag, d); }
    }
}
