// Stand-in for UnityEngine.UIElements.Slider (the engine's UI Toolkit): a float slider (0 to 10 by default).
namespace UnityEngine.UIElements
{
    public class Slider : BaseSlider<float>
    {
        public new static readonly string ussClassName = "unity-slider";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";

        public Slider() : this(null)
        {
        }

        public Slider(float start, float end, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f) : this(null, start, end, direction, pageSize)
        {
        }

        public Slider(string label, float start = 0f, float end = 10f, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f)
            : base(label, start, end, direction, pageSize)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
        }

        internal override float SliderRange() => Mathf.Abs(highValue - lowValue);

        internal override float Step(float value, int steps) => value + steps * (pageSize > 0f ? pageSize : SliderRange() / 100f);
    }
}
