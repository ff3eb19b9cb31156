/*
 * Wraps a ScrollRect on the same object and forwards begin-drag, drag and end-drag events to
 * optional callbacks, but only while IsDrag is true. IsDrag also enables or disables the
 * ScrollRect itself, so turning it off freezes scrolling and silences the callbacks together.
 * ResetScrollContentPosition moves the content back to OffSetPosition, which owners set to their
 * content's resting position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollViewController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [HideInInspector] public Vector2 OffSetPosition = Vector2.zero;

    ScrollRect scrollRect;
    RectTransform _contentRectTransform;

    public System.Action<PointerEventData> OnBeginDragHandler = null;
    public System.Action<PointerEventData> OnEndDragHandler = null;
    public System.Action<PointerEventData> OnDragHandler = null;

    bool _isDrag;

    public Transform Content { get { return scrollRect.content; } }
    public RectTransform ContentRectTransform
    {
        get
        {
            // The RectTransform is looked up once and cached, so the ScrollRect's content must
            // already be assigned on first access.
            if (_contentRectTransform == null)
                _contentRectTransform = Content.GetComponent<RectTransform>();
            return _contentRectTransform;
        }
    }
    public bool IsDrag
    {
        get { return _isDrag; } 
        set
        {
            _isDrag = value;
            // scrollRect is fetched in Awake, so this setter needs Awake to have run first.
            scrollRect.enabled = _isDrag;
        }
    }


    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsDrag) return;

        if (OnBeginDragHandler != null)
        {
            OnBeginDragHandler(eventData);
            PointerEventDataLog(eventData, "green");
        }
            
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDrag) return;

        if (OnEndDragHandler != null)
        {
            OnEndDragHandler(eventData);
            PointerEventDataLog(eventData, "yellow");
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsDrag) return;

        if (OnDragHandler != null)
        {
            OnDragHandler(eventData);
            PointerEventDataLog(eventData, "cyan");
        }
    }

    public void ResetScrollContentPosition()
    {
        ContentRectTransform.anchoredPosition = OffSetPosition;
    }

    void PointerEventDataLog(PointerEventData eventData, string _colorCode="white")
    {
    }
}
