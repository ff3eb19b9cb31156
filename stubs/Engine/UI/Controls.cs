// Stand-in for UnityEngine.UI controls (Unity UI): Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField, Dropdown, ScrollRect.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        protected override void Awake() { base.Awake(); if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }

        // Interactable unless switched off here or by a CanvasGroup above (up to one that ignores its parents).
        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allow(transform, g => g.interactable); }

        // Selection (focus) is not simulated; as a pointer-down handler a Selectable still takes the press.
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    /// <summary>
    /// There is no checkmark graphic here. Unity's Toggle shows or hides its graphic as isOn
    /// changes, and this stub never does.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { SetGroup(value); } }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        protected override void OnEnable() { base.OnEnable(); SetGroup(m_Group); }
        protected override void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); base.OnDisable(); }

        void SetGroup(ToggleGroup g)
        {
            var old = m_Group;
            if (old != null) old.UnregisterToggle(this);
            m_Group = g;
            if (g != null && IsActive()) g.RegisterToggle(this);
            if (g != null && g != old && m_IsOn && IsActive()) g.NotifyToggleOn(this);
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) { m_IsOn = true; m_Group.NotifyToggleOn(this, sendCallback); }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        /// <summary>
        /// Nothing checks that the toggle belongs to this group, unlike Unity's ToggleGroup, which
        /// throws when it does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.Set(false, sendCallback);
        }
        public bool AnyTogglesOn() { return m_Toggles.Any(t => t != null && t.isOn); }
    }

    /// <summary>
    /// There is no handle, fill or pointer dragging here, unlike Unity's Slider, which a drag
    /// moves. This one changes only through value or its other setters.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// There is no handle, no dragging and no numberOfSteps, unlike Unity's Scrollbar. The value
    /// moves only through value, Set or a ScrollRect's scrollbar update.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float value { get { return m_Value; } set { Set(value, true); } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        internal void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Only three of Unity's content types, numbered 0 to 2. In Unity, IntegerNumber is 2 and
        /// Password is 7, so a stored number maps to a different type.
        /// </summary>
        public enum ContentType { Standard, IntegerNumber, Password }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text; } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                value ??= "";
                var sb = new System.Text.StringBuilder();
                foreach (var ch in value) if (Accepts(ch, sb)) sb.Append(ch);
                var v = sb.ToString();
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        bool Accepts(char ch, System.Text.StringBuilder sofar)
        {
            return m_ContentType != ContentType.IntegerNumber || char.IsDigit(ch) || (ch == '-' && sofar.Length == 0);
        }

        protected override void Start() { base.Start(); UpdateLabel(); }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>
        /// Does nothing here; in Unity it focuses the field and, on touch screens, opens the
        /// on-screen keyboard.
        /// </summary>
        public void ActivateInputField() { }
        // The typed command's end of editing: what the on-screen keyboard's "done" does.
        internal void EndEdit() { m_OnEndEdit.Invoke(m_Text); }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        [Serializable] public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text;
        }
        [SerializeField] Text m_CaptionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }
        public void RefreshShownValue()
        {
            var d = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (m_CaptionText != null) m_CaptionText.text = d.text ?? "";
        }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }
        protected override void Start() { base.Start(); RefreshShownValue(); }
        // Opening the list is not simulated; the typed command `slide PATH INDEX` picks an option.
        public virtual void OnPointerClick(PointerEventData eventData) { }
    }

    /// <summary>
    /// There is no scroll-wheel handling: unlike Unity's ScrollRect, this one implements no
    /// IScrollHandler, so only drags and the setters move the content.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] Vector2 m_PointerStart, m_ContentStart, m_Velocity, m_PrevPosition;
        [NonSerialized] bool m_Dragging, m_HasPrev;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        protected RectTransform viewRect { get { return (RectTransform)transform; } }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }
        /// <summary>
        /// Empty here; Unity's ScrollRect updates its bounds and scrollbars in this layout
        /// callback.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }

        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } }
        /// <summary>
        /// Only the vertical position can be set here. In Unity the horizontal and combined
        /// normalized positions have setters too.
        /// </summary>
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        // Bounds in screen pixels; the ratio is what Unity computes in view space.
        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0;
            Rect view = RectTransformUtility.ScreenRect(viewRect), c = RectTransformUtility.ScreenRect(m_Content);
            float vMin = view.min[axis], cMin = c.min[axis], hidden = c.size[axis] - view.size[axis];
            if (hidden <= 0) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Rect view = RectTransformUtility.ScreenRect(viewRect), c = RectTransformUtility.ScreenRect(m_Content);
            float hidden = c.size[axis] - view.size[axis];
            float deltaPx = (view.min[axis] - value * hidden) - c.min[axis];
            if (Mathf.Abs(deltaPx) <= 0.01f) return;
            var p = m_Content.anchoredPosition;
            p[axis] += deltaPx / PixelsPerUnit()[axis];
            m_Content.anchoredPosition = p;
            m_Velocity[axis] = 0;
            UpdateScrollbars();
        }

        Vector2 PixelsPerUnit()
        {
            Vector2 min, size, k;
            return m_Content != null && RectTransformUtility.Frame(m_Content.parent, out min, out size, out k) && k.x != 0 && k.y != 0 ? k : Vector2.one;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        // Offset (in content units) that brings the content back inside the view.
        Vector2 CalculateOffset()
        {
            var off = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return off;
            Rect view = RectTransformUtility.ScreenRect(viewRect), c = RectTransformUtility.ScreenRect(m_Content);
            var k = PixelsPerUnit();
            for (int a = 0; a < 2; a++)
            {
                if (a == 0 ? !m_Horizontal : !m_Vertical) continue;
                float lo = c.min[a], hi = c.max[a];
                if (c.size[a] <= view.size[a]) { if (a == 1) off[a] = view.max[a] - hi; else off[a] = view.min[a] - lo; }
                else if (lo > view.min[a]) off[a] = view.min[a] - lo;
                else if (hi < view.max[a]) off[a] = view.max[a] - hi;
                off[a] /= k[a];
            }
            return off;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_PointerStart = eventData.position;
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            var k = PixelsPerUnit();
            var d = eventData.position - m_PointerStart;
            SetContentAnchoredPosition(m_ContentStart + new Vector2(d.x / k.x, d.y / k.y));
            if (m_MovementType == MovementType.Clamped) SetContentAnchoredPosition(m_Content.anchoredPosition + CalculateOffset());
        }

        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            var pos = m_Content.anchoredPosition;
            if (!m_Dragging && dt > 0)
            {
                var off = CalculateOffset();
                // Content outside the view jumps back in one frame. Unity's Elastic mode eases it
                // back over time and, during a drag, lets it pass the edge only with resistance.
                // Here an Elastic drag moves freely.
                if (off != Vector2.zero) { SetContentAnchoredPosition(pos + off); m_Velocity = Vector2.zero; }
                else if (m_Inertia && m_Velocity.sqrMagnitude > 1f)
                {
                    m_Velocity *= Mathf.Pow(m_DecelerationRate, dt);
                    SetContentAnchoredPosition(pos + m_Velocity * dt);
                    if (m_MovementType != MovementType.Unrestricted) SetContentAnchoredPosition(m_Content.anchoredPosition + CalculateOffset());
                }
                else m_Velocity = Vector2.zero;
            }
            var now = m_Content.anchoredPosition;
            if (m_Dragging && m_Inertia && dt > 0 && m_HasPrev) m_Velocity = Vector2.Lerp(m_Velocity, (now - m_PrevPosition) / dt, dt * 10);
            if (!m_HasPrev || now != m_PrevPosition)
            {
                if (m_HasPrev) { UpdateScrollbars(); m_OnValueChanged.Invoke(normalizedPosition); }
                m_PrevPosition = now; m_HasPrev = true;
            }
        }

        /// <summary>
        /// The scrollbars only follow the content here. Unity's ScrollRect also listens to its
        /// scrollbars, so moving one scrolls the content, which this stub never does.
        /// </summary>
        void UpdateScrollbars()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.Set(horizontalNormalizedPosition, false);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(verticalNormalizedPosition, false);
        }
    }
}
