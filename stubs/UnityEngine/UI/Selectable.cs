// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup and Slider: the host's click
// reaches Button and Toggle through IPointerClickHandler; their UnityEvents really call listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        /// The graphic that shows the state; unset, the Image on the same object (as the editor sets it).
        public Image image { get => (m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>()) as Image; set => m_TargetGraphic = value; }

        internal bool CanClick() => isActiveAndEnabled && interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanClick()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        private ToggleGroup m_Group;
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public bool isOn { get => m_IsOn; set => Set(value); }

        /// The group this toggle belongs to; joining it while on turns the group's other toggles off.
        public ToggleGroup group
        {
            get => m_Group;
            set { m_Group = value; if (m_IsOn && value != null) value.NotifyToggleOn(this); }
        }

        internal void Set(bool value)
        {
            if (m_IsOn == value) return;
            // A group that may not be switched off keeps its last toggle on.
            if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (value && m_Group != null) m_Group.NotifyToggleOn(this);
            onValueChanged.Invoke(value);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanClick()) isOn = !isOn;
        }
    }

    /// The active toggles whose group is this one: at most one of them is on.
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        internal bool allowSwitchOff => m_AllowSwitchOff;

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Members())
                if (t != toggle && t.isOn) t.Set(false);
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (var t in Members())
                if (t != toggle && t.isOn) return true;
            return false;
        }

        private System.Collections.Generic.IEnumerable<Toggle> Members()
        {
            foreach (var t in FindObjectsOfType<Toggle>())
                if (t.group == this) yield return t;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// Clamped to m_MinValue..m_MaxValue (the scene sets them); a change raises onValueChanged.
        public float value { get => m_Value; set => Set(value); }

        private void Set(float input)
        {
            var v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }
}
