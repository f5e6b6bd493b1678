// Stand-in for UnityEngine.UIElements.SliderInt (the engine's UI Toolkit): an integer slider (0 to 10 by default).
namespace UnityEngine.UIElements
{
    public class SliderInt : BaseSlider<int>
    {
        public new static readonly string ussClassName = "unity-slider-int";
        public new static readonly string labelUssClassName = ussClassName + "__label";
        public new static readonly string inputUssClassName = ussClassName + "__input";

        public SliderInt() : this(null)
        {
        }

        public SliderInt(int start, int end, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f) : this(null, start, end, direction, pageSize)
        {
        }

        public SliderInt(string label, int start = 0, int end = 10, SliderDirection direction = SliderDirection.Horizontal, float pageSize = 0f)
            : base(label, start, end, direction, pageSize)
        {
            AddToClassList(ussClassName);
            visualInput.AddToClassList(inputUssClassName);
        }

        internal override int SliderRange() => System.Math.Abs(highValue - lowValue);

        internal override int Step(int value, int steps) => value + steps * (pageSize > 0f ? Mathf.RoundToInt(pageSize) : 1);
    }
}
