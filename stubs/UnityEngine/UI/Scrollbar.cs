// Stand-in for UnityEngine.UI.Scrollbar (the engine's UI module): a value from 0 to 1 and a
// handle of a size from 0 to 1; setting the value invokes onValueChanged when it changes; the
// handle's anchors follow the value and size along the direction, as the engine drives them.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float valueField;
        private float sizeField = 0.2f;
        private Direction directionField;
        private RectTransform handleRectField;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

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

        public float value
        {
            // The stored value is returned unchanged. Unity's Scrollbar also has numberOfSteps,
            // and when that is above 1 it rounds the value it returns to the nearest step; that
            // rounding never happens here.
            get => valueField;
            set => Set(value, true);
        }

        public float size
        {
            get => sizeField;
            set
            {
                sizeField = Mathf.Clamp01(value);
                UpdateVisuals();
            }
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool sendCallback)
        {
            float old = value;
            valueField = Mathf.Clamp01(input);
            if (old == value)
                return;
            UpdateVisuals();
            if (sendCallback)
                onValueChanged.Invoke(value);
        }

        private bool Reversed => directionField == Direction.RightToLeft || directionField == Direction.TopToBottom;

        private int Axis => directionField == Direction.LeftToRight || directionField == Direction.RightToLeft ? 0 : 1;

        private void UpdateVisuals()
        {
            if (handleRectField == null)
                return;
            float movement = Mathf.Clamp01(value) * (1f - sizeField);
            float start = Reversed ? 1f - movement - sizeField : movement;
            var min = Vector2.zero;
            var max = Vector2.one;
            if (Axis == 0)
            {
                min.x = start;
                max.x = start + sizeField;
            }
            else
            {
                min.y = start;
                max.y = start + sizeField;
            }
            handleRectField.anchorMin = min;
            handleRectField.anchorMax = max;
        }
    }
}
