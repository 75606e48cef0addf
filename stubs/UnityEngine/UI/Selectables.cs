// Stands in for Unity's UnityEngine.UI selectables (Selectable, Button, Toggle, Slider, Dropdown, Scrollbar): they
// hold their values and invoke their events when a value changes or a click reaches them; they draw nothing.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        public Image image { get; set; }

        public bool IsInteractable() => interactable;
    }

    // A click that reaches an active, interactable button invokes onClick.
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    // A click that reaches an active, interactable toggle turns it over; a change of isOn is told to onValueChanged.
    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    // value is kept within [minValue, maxValue]; a change is told to onValueChanged.
    public class Slider : Selectable
    {
        float m_MinValue, m_MaxValue = 1f, m_Value;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }

        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }

        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (clamped == m_Value) return;
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    // value is an index into options; a change is told to onValueChanged. A click that reaches it shows its list: an
    // item for each option (a toggle named by the option's text, where Unity names it "Item i: text"), whose click
    // chooses that option and hides the list.
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }

            internal string text { get; }
        }

        int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();

        public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        GameObject m_List;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            m_List = new GameObject("Dropdown List", typeof(RectTransform));
            m_List.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var item = new GameObject(options[i].text, typeof(RectTransform));
                item.transform.SetParent(m_List.transform, false);
                item.AddComponent<Toggle>().onValueChanged.AddListener(on => { value = index; Object.Destroy(m_List); m_List = null; });
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) this.options.Add(new OptionData(option));
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }
    }

    public class Scrollbar : Selectable { }
}
