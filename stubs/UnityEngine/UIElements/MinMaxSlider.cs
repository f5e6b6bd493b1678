// Stand-in for UnityEngine.UIElements.MinMaxSlider (the engine's UI Toolkit): a range (x: min, y: max) kept within its low and
// high limits, with its dragger and two thumbs.
namespace UnityEngine.UIElements
{
    public class MinMaxSlider : BaseField<Vector2>
    {
        public new static readonly string ussClassName = "unity-min-max-slider";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";
        public static readonly string trackerUssClassName = ussClassName + "__tracker";
        public static readonly string draggerUssClassName = ussClassName + "__dragger";
        public static readonly string minThumbUssClassName = ussClassName + "__min-thumb";
        public static readonly string maxThumbUssClassName = ussClassName + "__max-thumb";
        public static readonly string movableUssClassName = ussClassName + "--movable";

        private float m_LowLimit;
        private float m_HighLimit;

        public MinMaxSlider() : this(null)
        {
        }

        public MinMaxSlider(float minValue, float maxValue, float minLimit, float maxLimit) : this(null, minValue, maxValue, minLimit, maxLimit)
        {
        }

        public MinMaxSlider(string label, float minValue = 0f, float maxValue = 10f, float minLimit = float.MinValue, float maxLimit = float.MaxValue)
            : base(label, null)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
            m_LowLimit = minLimit;
            m_HighLimit = maxLimit;
            var tracker = new VisualElement { name = "unity-tracker" };
            tracker.AddToClassList(trackerUssClassName);
            visualInput.Add(tracker);
            // No drag handling is attached to the dragger or thumbs in this stub, unlike Unity,
            // where dragging them changes the range.
            var dragger = new VisualElement { name = "unity-dragger" };
            dragger.AddToClassList(draggerUssClassName);
            visualInput.Add(dragger);
            var minThumb = new VisualElement { name = "unity-thumb-min" };
            minThumb.AddToClassList(minThumbUssClassName);
            dragger.Add(minThumb);
            var maxThumb = new VisualElement { name = "unity-thumb-max" };
            maxThumb.AddToClassList(maxThumbUssClassName);
            dragger.Add(maxThumb);
            SetValueWithoutNotify(new Vector2(minValue, maxValue));
        }

        public float minValue
        {
            get => value.x;
            set => this.value = new Vector2(value, this.value.y);
        }

        public float maxValue
        {
            get => value.y;
            set => this.value = new Vector2(this.value.x, value);
        }

        public float range => Mathf.Abs(highLimit - lowLimit);

        public float lowLimit
        {
            get => m_LowLimit;
            set
            {
                m_LowLimit = value;
                SetValueWithoutNotify(rawValue);
            }
        }

        public float highLimit
        {
            get => m_HighLimit;
            set
            {
                m_HighLimit = value;
                SetValueWithoutNotify(rawValue);
            }
        }

        // The range is kept inside the limits, min not above max.
        public override void SetValueWithoutNotify(Vector2 newValue)
        {
            float min = Mathf.Clamp(newValue.x, m_LowLimit, m_HighLimit);
            float max = Mathf.Clamp(newValue.y, min, m_HighLimit);
            base.SetValueWithoutNotify(new Vector2(min, max));
        }
    }
}
