// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, Slider and InputField (Unity UI): their values and events,
// driven by pointer events (EventSystem.Click) or by code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Checks only active and enabled; Unity's Selectable also requires interactable, and an
        /// interactable parent CanvasGroup.
        /// </summary>
        internal bool CanUse
        {
            get { return isActiveAndEnabled; }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [NonSerialized]
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>
        /// Fires for any pointer button; Unity's Button reacts to the left button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanUse)
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [NonSerialized]
        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool _isOn = true;

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                {
                    return;
                }
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (CanUse)
            {
                isOn = !isOn;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [NonSerialized]
        private SliderEvent _onValueChanged = new SliderEvent();

        private float _value;
        private float _maxValue = 1f;
        private bool _wholeNumbers;
        private RectTransform _fillRect;

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        /// <summary>Clamped to [0, maxValue], rounded when wholeNumbers; onValueChanged only when it changes.</summary>
        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set
            {
                _wholeNumbers = value;
                Set(_value);
            }
        }

        /// <summary>The fill bar; made as a child "Fill" with an Image when nothing was set.</summary>
        public RectTransform fillRect
        {
            // When nothing was assigned, Unity's Slider returns null here instead of building a
            // child.
            get
            {
                if (_fillRect == null)
                {
                    var fill = new GameObject("Fill");
                    fill.transform.SetParent(transform, false);
                    fill.AddComponent<Image>();
                    _fillRect = (RectTransform)fill.transform;
                }
                return _fillRect;
            }
            set { _fillRect = value; }
        }

        private void Set(float input)
        {
            // The minimum is fixed at 0; Unity's Slider has a settable minValue.
            var v = Mathf.Clamp(input, Math.Min(0f, _maxValue), Math.Max(0f, _maxValue));
            if (_wholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (_value == v)
            {
                return;
            }
            _value = v;
            _onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [NonSerialized]
        private SubmitEvent _onEndEdit = new SubmitEvent();

        private string _text = "";

        public string text
        {
            get { return _text; }
            // Setting text raises no event here; Unity's InputField raises onValueChanged when the
            // text changes.
            set { _text = value ?? ""; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }
    }
}
