// Stand-in for UnityEngine.UIElements.BaseSlider<TValueType> (the engine's UI Toolkit): a field whose value stays between its
// low and high values, with its track and dragger elements (named "unity-tracker" and "unity-dragger"); a navigation move
// along its direction steps the value by a page size (or 1/100 of its range).
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public abstract class BaseSlider<TValueType> : BaseField<TValueType> where TValueType : IComparable<TValueType>
    {
        public new static readonly string ussClassName = "unity-base-slider";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";
        public static readonly string horizontalVariantUssClassName = ussClassName + "--horizontal";
        public static readonly string verticalVariantUssClassName = ussClassName + "--vertical";
        public static readonly string dragContainerUssClassName = ussClassName + "__drag-container";
        public static readonly string trackerUssClassName = ussClassName + "__tracker";
        public static readonly string draggerUssClassName = ussClassName + "__dragger";
        public static readonly string draggerBorderUssClassName = ussClassName + "__dragger-border";

        private TValueType m_LowValue;
        private TValueType m_HighValue;
        private SliderDirection m_Direction;

        internal BaseSlider(string label, TValueType start, TValueType end, SliderDirection direction, float pageSize) : base(label, null)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
            m_LowValue = start;
            m_HighValue = end;
            this.pageSize = pageSize;
            this.direction = direction;
            // Unlike Unity, this stub adds no drag manipulator to the drag container and never
            // moves the dragger to match the value, so pointer input leaves the value unchanged.
            dragContainer = new VisualElement { name = "unity-drag-container" };
            dragContainer.AddToClassList(dragContainerUssClassName);
            visualInput.Add(dragContainer);
            trackElement = new VisualElement { name = "unity-tracker", pickingMode = PickingMode.Ignore };
            trackElement.AddToClassList(trackerUssClassName);
            dragContainer.Add(trackElement);
            dragBorderElement = new VisualElement { name = "unity-dragger-border", pickingMode = PickingMode.Ignore };
            dragBorderElement.AddToClassList(draggerBorderUssClassName);
            dragContainer.Add(dragBorderElement);
            dragElement = new VisualElement { name = "unity-dragger", pickingMode = PickingMode.Ignore };
            dragElement.AddToClassList(draggerUssClassName);
            dragContainer.Add(dragElement);
            RegisterCallback<NavigationMoveEvent>(OnNavigationMove);
        }

        internal VisualElement dragContainer { get; }

        internal VisualElement trackElement { get; }

        internal VisualElement dragElement { get; }

        internal VisualElement dragBorderElement { get; }

        public TValueType lowValue
        {
            get => m_LowValue;
            set
            {
                m_LowValue = value;
                SetValueWithoutNotify(rawValue);
            }
        }

        public TValueType highValue
        {
            get => m_HighValue;
            set
            {
                m_HighValue = value;
                SetValueWithoutNotify(rawValue);
            }
        }

        public TValueType range => SliderRange();

        public virtual float pageSize { get; set; }

        /// <summary>
        /// Only stored in this stub; in Unity, turning it on shows a text field for typing the
        /// value.
        /// </summary>
        public bool showInputField { get; set; }

        public bool inverted { get; set; }

        public SliderDirection direction
        {
            get => m_Direction;
            set
            {
                m_Direction = value;
                EnableInClassList(horizontalVariantUssClassName, value == SliderDirection.Horizontal);
                EnableInClassList(verticalVariantUssClassName, value == SliderDirection.Vertical);
            }
        }

        public override TValueType value
        {
            get => base.value;
            set => base.value = Clamp(value);
        }

        public override void SetValueWithoutNotify(TValueType newValue) => base.SetValueWithoutNotify(Clamp(newValue));

        internal abstract TValueType SliderRange();

        internal abstract TValueType Step(TValueType value, int steps);

        private TValueType Clamp(TValueType v)
        {
            var min = m_LowValue.CompareTo(m_HighValue) <= 0 ? m_LowValue : m_HighValue;
            var max = m_LowValue.CompareTo(m_HighValue) <= 0 ? m_HighValue : m_LowValue;
            if (v.CompareTo(min) < 0)
                return min;
            if (v.CompareTo(max) > 0)
                return max;
            return v;
        }

        private void OnNavigationMove(NavigationMoveEvent evt)
        {
            int steps = (evt.direction, m_Direction) switch
            {
                (NavigationMoveEvent.Direction.Right, SliderDirection.Horizontal) => 1,
                (NavigationMoveEvent.Direction.Left, SliderDirection.Horizontal) => -1,
                (NavigationMoveEvent.Direction.Up, SliderDirection.Vertical) => 1,
                (NavigationMoveEvent.Direction.Down, SliderDirection.Vertical) => -1,
                _ => 0
            };
            if (steps == 0)
                return;
            if (inverted)
                steps = -steps;
            value = Step(value, steps);
            evt.StopPropagation();
        }
    }
}
