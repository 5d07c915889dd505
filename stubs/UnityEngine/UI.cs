// Stand-in for the Unity engine's UI controls (UnityEngine.UI): the engine is not available here.
// Plain holders; setting a control's value raises its change event when the value changes, as the
// engine's controls do, and the host wires those events as the scene would.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] bool _isOn;
        public Action<bool> onValueChanged;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged?.Invoke(value);
                }
            }
        }
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] float _value;
        public float minValue;
        public float maxValue = 1f;
        public Action<float> onValueChanged;

        public float value
        {
            get { return _value; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (_value != clamped)
                {
                    _value = clamped;
                    onValueChanged?.Invoke(clamped);
                }
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [SerializeField] int _value;
        public List<OptionData> options = new List<OptionData>();
        public Action<int> onValueChanged;

        public int value
        {
            get { return _value; }
            set
            {
                if (options.Count == 0 || value == _value)
                {
                    return;
                }
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged?.Invoke(_value);
            }
        }
    }
}
