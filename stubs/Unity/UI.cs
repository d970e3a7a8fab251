// Stand-in for the Unity engine: UI (UnityEngine.UI), events (UnityEngine.Events), EventTrigger
// (UnityEngine.EventSystems) and the namespaces that the game only names in `using`.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners only: Instantiate gives a copy a fresh, empty event.
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    // Setting isOn fires onValueChanged when it changes; turning one on turns the rest of its group off.
    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                Join();
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    Join();
                    foreach (Toggle other in m_Group.toggles.ToArray())
                    {
                        if (other != this)
                        {
                            other.isOn = false;
                        }
                    }
                }
                onValueChanged.Invoke(value);
            }
        }

        void OnEnable()
        {
            Join();
        }

        void Join()
        {
            if (m_Group != null && !m_Group.toggles.Contains(this))
            {
                m_Group.toggles.Add(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        public float minValue = 0;
        public float maxValue = 1;

        /// <summary>
        /// Setting value here only clamps; Unity's Slider also fires onValueChanged when the value
        /// changes.
        /// </summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    // Setting value (kept within the options) fires onValueChanged(int) when it changes.
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return m_Value; }
            set
            {
                int v = options.Count > 0 ? Mathf.Clamp(value, 0, options.Count - 1) : 0;
                if (v == m_Value)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    /// <summary>
    /// No layout is done here; in Unity, layout groups and size fitters place and resize their
    /// children.
    /// </summary>
    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerDown,
        PointerUp,
    }

    // Host.PointerDown/Up call each matching entry's method (by name, no arguments) on its target.
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public Component target;
            public string method;
        }
    }
}

namespace UnityEngine.AI
{
    class Placeholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    class Placeholder
    {
    }
}

namespace UnityEngine.Assertions
{
    class Placeholder
    {
    }
}
