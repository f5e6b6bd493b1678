// Stand-in for UnityEngine.UIElements.Scroller (the engine's UI Toolkit): a scroll bar: its slider's value, kept between the low
// and high values; a change of value calls valueChanged.
using System;

namespace UnityEngine.UIElements
{
    public class Scroller : VisualElement
    {
        public static readonly string ussClassName = "unity-scroller";
        public static readonly string horizontalVariantUssClassName = ussClassName + "--horizontal";
        public static readonly string verticalVariantUssClassName = ussClassName + "--vertical";
        public static readonly string sliderUssClassName = ussClassName + "__slider";

        public Scroller() : this(0f, 0f, null)
        {
        }

        public Scroller(float lowValue, float highValue, Action<float> valueChanged, SliderDirection direction = SliderDirection.Vertical)
        {
            AddToClassList(ussClassName);
            EnableInClassList(horizontalVariantUssClassName, direction == SliderDirection.Horizontal);
            EnableInClassList(verticalVariantUssClassName, direction == SliderDirection.Vertical);
            this.direction = direction;
            this.valueChanged = valueChanged;
            slider = new Slider(lowValue, highValue, direction) { name = "unity-slider", pageSize = 20f };
            slider.AddToClassList(sliderUssClassName);
            slider.RegisterValueChangedCallback(OnSliderValueChange);
            // Only the slider is added here; Unity's Scroller also adds low and high repeat
            // buttons.
            hierarchy.Add(slider);
        }

        public event Action<float> valueChanged;

        public Slider slider { get; }

        public SliderDirection direction { get; set; }

        public float lowValue
        {
            get => slider.lowValue;
            set => slider.lowValue = value;
        }

        public float highValue
        {
            get => slider.highValue;
            set => slider.highValue = value;
        }

        public float value
        {
            get => slider.value;
            set => slider.value = value;
        }

        /// <summary>
        /// An empty body in this stub; Unity sizes the slider's dragger as a ratio of the range,
        /// and a factor above 1 disables the scroller.
        /// </summary>
        public void Adjust(float factor)
        {
        }

        public void ScrollPageUp() => ScrollPageUp(1f);

        public void ScrollPageDown() => ScrollPageDown(1f);

        public void ScrollPageUp(float factor) => value -= factor * slider.pageSize;

        public void ScrollPageDown(float factor) => value += factor * slider.pageSize;

        private void OnSliderValueChange(ChangeEvent<float> evt)
        {
            valueChanged?.Invoke(slider.value);
            evt.StopPropagation();
        }
    }
}
