// Stand-in for Unity's selectable UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar): values and events, no input handling.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only normalColor here; Unity's ColorBlock also holds highlighted, pressed, selected and
    /// disabled colors, a color multiplier and a fade duration.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : UIBehaviour
    {
        /// <summary>
        /// A plain field here; setting Unity's interactable property also refreshes the control's
        /// visual state.
        /// </summary>
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void ResetState()
        {
            base.ResetState();
            onClick = UnityEventBase.CopyForInstantiate(onClick);
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        ToggleGroup m_Group;

        internal override void ResetState()
        {
            base.ResetState();
            onValueChanged = UnityEventBase.CopyForInstantiate(onValueChanged);
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (m_Group != null && isActiveAndEnabled)
                {
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && isActiveAndEnabled)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn)
                        m_Group.NotifyToggleOn(this);
                }
            }
        }

        protected override void OnEnable()
        {
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn)
                    m_Group.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            if (m_Group != null)
                m_Group.UnregisterToggle(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        List<Toggle> m_Toggles = new List<Toggle>();

        internal override void ResetState()
        {
            base.ResetState();
            m_Toggles = new List<Toggle>();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        /// <summary>
        /// A toggle that was never registered passes without error here, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle)
                    t.isOn = false;
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        float m_MinValue;
        float m_MaxValue = 1f;
        float m_Value;

        internal override void ResetState()
        {
            base.ResetState();
            onValueChanged = UnityEventBase.CopyForInstantiate(onValueChanged);
        }

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value); }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }

        public void SetValueWithoutNotify(float input)
        {
            m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue);
        }
    }

    /// <summary>
    /// Empty here: no value, size or onValueChanged, which Unity's Scrollbar has.
    /// </summary>
    public class Scrollbar : Selectable
    {
    }
}
