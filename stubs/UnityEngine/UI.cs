// Stands in for Unity UI (UnityEngine.UI) and the Canvas: graphics, buttons, toggles and layout fields; a Canvas is a plain scaled transform.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public void SetNativeSize() { if (sprite && rectTransform) rectTransform.sizeDelta = sprite.rect.size * (100 / sprite.pixelsPerUnit); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new();
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks it here, while Unity's Button responds only to the left
            // button; the Toggle below behaves the same way.
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new();
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group?.UnregisterToggle(this); m_Group = value; if (value) { value.RegisterToggle(this); if (m_IsOn && IsActive()) value.NotifyToggleOn(this); } }
        }
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group && m_Group.IsActive() && IsActive() && (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
        void OnEnable() { if (m_Group) m_Group.RegisterToggle(this); }
        void OnDisable() { if (m_Group) m_Group.UnregisterToggle(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }
        [NonSerialized] readonly List<Toggle> m_Toggles = new();
        internal void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        internal void UnregisterToggle(Toggle t) => m_Toggles.Remove(t);
        /// <summary>
        /// Nothing checks that the toggle belongs to this group; Unity throws an ArgumentException
        /// when it does not.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle) { foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false; }
        public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
        void Start()
        {
            var on = m_Toggles.Where(t => t.isOn).ToList();
            if (!allowSwitchOff && on.Count == 0 && m_Toggles.Count > 0) m_Toggles[0].isOn = true;
            foreach (var t in on.Skip(1)) t.isOn = false;
        }
    }

    /// <summary>
    /// No layout is performed, so children keep the positions and sizes they were given, whereas
    /// Unity's layout groups place and size them.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new();
    }

    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new(100, 100);
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { FitInParent = 3 }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1;
    }
}
