// Stand-in for UnityEngine.EventSystems (Unity engine): EventSystem with a mouse input module, event data, handler interfaces, ExecuteEvents, EventTrigger, raycasters.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    // Prefab-wired callbacks per pointer event (only pointer down and up are dispatched).
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        [SerializeField] List<Entry> m_Delegates = new List<Entry>();
        public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }
        void Run(EventTriggerType id, BaseEventData d) { foreach (var e in m_Delegates) if (e.eventID == id) e.callback.Invoke(d); }
        public virtual void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
        protected EventSystem eventSystem;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public bool eligibleForClick { get; set; }
        public bool dragging { get; set; }
        public Camera pressEventCamera { get { var m = pointerPressRaycast.module; return m != null ? m.eventCamera : null; } }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority { get { return int.MinValue; } }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        static PointerEventData P(BaseEventData d) { return (PointerEventData)d; }
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown(P(d));
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp(P(d));
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick(P(d));
        public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag(P(d));
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag(P(d));
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag(P(d));
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag(P(d));

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
                if (c is T t && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(t);
            return list;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var hs = Handlers<T>(target);
            foreach (var h in hs)
            {
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return hs.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }

    // Holds the current event system and plays the standalone input module's part for the primary mouse button/touch.
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        public static EventSystem current { get { s_Systems.RemoveAll(e => e == null); return s_Systems.Count > 0 ? s_Systems[0] : null; } set { s_Systems.Remove(value); if (value != null) s_Systems.Insert(0, value); } }

        [SerializeField] int m_DragThreshold = 10;
        public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

        // While a typed command drives the pointer itself, Update leaves the mouse alone.
        internal static bool manualPointer;
        static PointerEventData s_Pointer;

        static EventSystem() { Simulation.Resetting += () => { s_Systems.Clear(); s_Pointer = null; manualPointer = false; }; }
        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        /// <summary>
        /// Unity answers from the input module's last pointer data for the mouse, but this stub
        /// casts a fresh ray at Input.mousePosition on every call.
        /// </summary>
        public bool IsPointerOverGameObject() { return HitAt(Input.mousePosition, out _) != null; }

        internal static GameObject HitAt(Vector2 pos, out RaycastResult hit)
        {
            var hits = new List<RaycastResult>();
            UI.GraphicRaycaster.RaycastAllGraphics(pos, hits);
            hit = hits.Count > 0 ? hits[0] : default;
            return hit.gameObject;
        }

        protected virtual void Update()
        {
            if (current != this || manualPointer) return;
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) { var go = HitAt(pos, out var hit); Press(go, hit, pos); }
            else if (s_Pointer != null && Input.GetMouseButton(0)) Move(pos);
            if (s_Pointer != null && Input.GetMouseButtonUp(0)) Release(pos);
        }

        /// <summary>
        /// Unity's standalone module also sends pointer enter and exit as the pointer moves and
        /// updates the selected object on press. This stub does neither, so enter and exit handlers
        /// never run.
        /// </summary>
        internal static PointerEventData Press(GameObject go, RaycastResult hit, Vector2 pos)
        {
            var d = s_Pointer = new PointerEventData(current) { position = pos, pressPosition = pos, eligibleForClick = true, pointerPressRaycast = hit };
            if (go == null) return d;
            d.pointerPress = ExecuteEvents.ExecuteHierarchy(go, d, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            d.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.initializePotentialDrag);
            return d;
        }

        static float Sq(int v) { return (float)v * v; }

        internal static void Move(Vector2 pos)
        {
            var d = s_Pointer;
            d.delta = pos - d.position; d.position = pos;
            if (d.pointerDrag == null) return;
            if (!d.dragging && (pos - d.pressPosition).sqrMagnitude >= Sq(current != null ? current.pixelDragThreshold : 10))
            {
                ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.beginDragHandler);
                d.dragging = true; d.eligibleForClick = false;
            }
            if (d.dragging && d.delta != Vector2.zero) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.dragHandler);
        }

        internal static void Release(Vector2 pos, GameObject over = null)
        {
            var d = s_Pointer; s_Pointer = null;
            if (d == null) return;
            d.delta = pos - d.position; d.position = pos;
            if (over == null) over = HitAt(pos, out _);
            if (d.pointerPress != null) ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (d.pointerPress != null && d.pointerPress == clickHandler && d.eligibleForClick)
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            // Unity sends a drop event up the hierarchy under the release point before it ends a
            // drag. This stub has no drop handler and sends none.
            if (d.dragging && d.pointerDrag != null) ExecuteEvents.Execute(d.pointerDrag, d, ExecuteEvents.endDragHandler);
            d.dragging = false; d.pointerPress = null; d.pointerDrag = null;
        }
    }
}
