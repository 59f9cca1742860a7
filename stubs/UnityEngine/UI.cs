// Stand-in for Unity's UI, events and pointer interfaces (not Unity): controls hold their values and
// fire onValueChanged only when a value changes; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
    }

    public interface IPointerEnterHandler {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.UI {
    public class Selectable : MonoBehaviour {
        public bool interactable = true;
    }

    public class Button : Selectable {
        public UnityEvent onClick;
    }

    public class Toggle : Selectable {
        [SerializeField]
        bool m_IsOn;
        ToggleGroup m_Group;
        public UnityEvent<bool> onValueChanged;

        // Turning on in a group turns the group's others off first.
        public bool isOn {
            get => m_IsOn;
            set {
                if( m_IsOn == value ) return;
                m_IsOn = value;
                if( value ) m_Group?.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group {
            get => m_Group;
            set {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                m_Group?.toggles.Add(this);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle on) {
            foreach( var t in toggles.ToArray() ) {
                if( t != on ) t.isOn = false;
            }
        }
    }

    public class InputField : Selectable {
        [SerializeField]
        string m_Text = string.Empty;
        public UnityEvent<string> onValueChanged;

        public string text {
            get => m_Text;
            set {
                if( m_Text == value ) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable {
        [SerializeField]
        float m_Value;
        public UnityEvent<float> onValueChanged;

        public float value {
            get => m_Value;
            set {
                if( m_Value == value ) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable {
        [SerializeField]
        int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public UnityEvent<int> onValueChanged;

        public int value {
            get => m_Value;
            set {
                value = Math.Clamp(value,0,options.Count - 1);
                if( m_Value == value ) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        public void RefreshShownValue() {
            // With no options the caption keeps its old text, and no option image is shown;
            // Unity's dropdown empties the caption and also sets the caption image.
            if( captionText != null && options.Count > 0 ) captionText.text = options[m_Value].text;
        }

        [Serializable]
        public class OptionData {
            public string text;
            public Sprite image;
        }

        [Serializable]
        public class OptionDataList {
            public List<OptionData> options = new List<OptionData>();
        }
    }

    public class Text : MonoBehaviour {
        public string text;
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}
