// Stand-in for UnityEngine.UI: Selectable, Button, Toggle, InputField, Scrollbar, ScrollRect (state and events only).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f,
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        private Graphic m_TargetGraphic;
        private bool m_Interactable = true;

        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public SpriteState spriteState { get; set; }
        /// <summary>
        /// Setting interactable here only stores the flag. Unity's setter also refreshes the tint
        /// and clears the EventSystem selection if this object was selected.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool isPointerInside { get; private set; }
        public bool isPointerDown { get; private set; }

        /// <summary>The graphic the selectable tints; like the editor, it defaults to the Image on the same object.</summary>
        public Graphic targetGraphic
        {
            get { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Image>(); return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        /// <summary>interactable, and no CanvasGroup above it (up to one that ignores its parents) forbids interaction.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        /// <summary>
        /// These pointer handlers only track isPointerInside and isPointerDown and apply no colour
        /// or sprite transition to targetGraphic. Unity's handlers update the tint on each of these
        /// events.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        /// <summary>Setting a different value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(m_IsOn); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    /// <summary>
    /// Unlike Unity's InputField, this one has no pointer-click handler. A click selects it through
    /// OnPointerDown but starts no editing, so text reaches it only through the text property.
    /// </summary>
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>0 means no limit.</summary>
        public int characterLimit { get; set; }
        /// <summary>The Text that shows the field's text (kept in step when set).</summary>
        public Text textComponent { get; set; }

        /// <summary>Setting a different text (cut to characterLimit) fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                // Unlike Unity's setter, no content type, character validation or line-type
                // filtering is applied here. Only null and characterLimit are handled, so a
                // 12-character value with a limit of 8 keeps its first 8 characters.
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        private float m_Size = 0.2f;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        /// <summary>0..1; setting a different value fires onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        internal void Set(float v, bool notify)
        {
            v = Mathf.Clamp01(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    /// <summary>Keeps the normalized scroll position (0..1 each axis; vertical 1 is the top) in step with
    /// its scrollbars, and reports every change through onValueChanged. Content is not moved.</summary>
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        private Scrollbar m_HookedH, m_HookedV;
        /// <summary>
        /// The position is stored here, starting at the left and top. Unity's ScrollRect instead
        /// derives it from where content lies within viewport.
        /// </summary>
        private Vector2 m_Position = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Scrollbar horizontalScrollbar { get { Hook(); return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; Hook(); } }
        public Scrollbar verticalScrollbar { get { Hook(); return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; Hook(); } }

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            set { SetPosition(new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)), true); }
        }
        public float horizontalNormalizedPosition { get { return m_Position.x; } set { normalizedPosition = new Vector2(value, m_Position.y); } }
        public float verticalNormalizedPosition { get { return m_Position.y; } set { normalizedPosition = new Vector2(m_Position.x, value); } }

        protected override void OnEnable() { Hook(); }

        // The scrollbars may be assigned straight to the fields, so the listeners are attached on use.
        private void Hook()
        {
            if (m_HookedH != m_HorizontalScrollbar)
            {
                if (m_HookedH != null) m_HookedH.onValueChanged.RemoveListener(OnHorizontalBar);
                m_HookedH = m_HorizontalScrollbar;
                if (m_HookedH != null) { m_HookedH.Set(m_Position.x, false); m_HookedH.onValueChanged.AddListener(OnHorizontalBar); }
            }
            if (m_HookedV != m_VerticalScrollbar)
            {
                if (m_HookedV != null) m_HookedV.onValueChanged.RemoveListener(OnVerticalBar);
                m_HookedV = m_VerticalScrollbar;
                if (m_HookedV != null) { m_HookedV.Set(m_Position.y, false); m_HookedV.onValueChanged.AddListener(OnVerticalBar); }
            }
        }

        private void OnHorizontalBar(float v) { SetPosition(new Vector2(v, m_Position.y), false); }
        private void OnVerticalBar(float v) { SetPosition(new Vector2(m_Position.x, v), false); }

        private void SetPosition(Vector2 p, bool updateBars)
        {
            Hook();
            if (p.x == m_Position.x && p.y == m_Position.y) return;
            m_Position = p;
            if (updateBars)
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.Set(p.x, false);
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(p.y, false);
            }
            onValueChanged.Invoke(m_Position);
        }
    }
}
