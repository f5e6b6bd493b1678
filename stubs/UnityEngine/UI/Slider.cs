// Stand-in for UnityEngine.UI.Slider (the engine's UI module): a value between a minimum and a
// maximum (whole numbers when asked); setting it invokes onValueChanged when it changes; the fill
// and handle anchors follow the normalized value along the direction, as the engine drives them.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float valueField;
        private float minValueField;
        private float maxValueField = 1f;
        private bool wholeNumbersField;
        private Direction directionField;
        private RectTransform fillRectField;
        private RectTransform handleRectField;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public RectTransform fillRect
        {
            get => fillRectField;
            set
            {
                fillRectField = value;
                UpdateVisuals();
            }
        }

        public RectTransform handleRect
        {
            get => handleRectField;
            set
            {
                handleRectField = value;
                UpdateVisuals();
            }
        }

        public Direction direction
        {
            get => directionField;
            set
            {
                directionField = value;
                UpdateVisuals();
            }
        }

        public float minValue
        {
            get => minValueField;
            set
            {
                minValueField = value;
                Set(valueField, true);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get => maxValueField;
            set
            {
                maxValueField = value;
                Set(valueField, true);
                UpdateVisuals();
            }
        }

        public bool wholeNumbers
        {
            get => wholeNumbersField;
            set
            {
                wholeNumbersField = value;
                Set(valueField, true);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get => wholeNumbersField ? Mathf.Round(valueField) : valueField;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(minValueField, maxValueField) ? 0f : Mathf.InverseLerp(minValueField, maxValueField, value);
            set => this.value = Mathf.Lerp(minValueField, maxValueField, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (valueField == newValue)
                return;
            valueField = newValue;
            UpdateVisuals();
            if (sendCallback)
                onValueChanged.Invoke(newValue);
        }

        private float ClampValue(float input)
        {
            // The bounds are ordered before clamping, so swapped limits still keep the value
            // between them. Unity's Slider passes minValue and maxValue straight to Mathf.Clamp.
            // With minValue 1, maxValue 0 and an input of 0.5, this gives 0.5, but Unity gives 1.
            float clamped = Mathf.Clamp(input, Mathf.Min(minValueField, maxValueField), Mathf.Max(minValueField, maxValueField));
            return wholeNumbersField ? Mathf.Round(clamped) : clamped;
        }

        private bool Reversed => directionField == Direction.RightToLeft || directionField == Direction.TopToBottom;

        private int Axis => directionField == Direction.LeftToRight || directionField == Direction.RightToLeft ? 0 : 1;

        private void UpdateVisuals()
        {
            float n = normalizedValue;
            // The fill is always sized by its anchors here. Unity's Slider instead sets fillAmount
            // when the fill rect holds an Image of type Filled, and leaves that rect's anchors at
            // full size.
            if (fillRectField != null)
            {
                var min = Vector2.zero;
                var max = Vector2.one;
                if (Axis == 0)
                {
                    if (Reversed)
                        min.x = 1f - n;
                    else
                        max.x = n;
                }
                else
                {
                    if (Reversed)
                        min.y = 1f - n;
                    else
                        max.y = n;
                }
                fillRectField.anchorMin = min;
                fillRectField.anchorMax = max;
            }
            if (handleRectField != null)
            {
                var min = Vector2.zero;
                var max = Vector2.one;
                float at = Reversed ? 1f - n : n;
                if (Axis == 0)
                    min.x = max.x = at;
                else
                    min.y = max.y = at;
                handleRectField.anchorMin = min;
                handleRectField.anchorMax = max;
            }
        }
    }
}
