// Stand-in for UnityEngine.UIElements.FocusChangeDirection (the engine's UI Toolkit): which way focus moved.
namespace UnityEngine.UIElements
{
    public class FocusChangeDirection
    {
        public static FocusChangeDirection unspecified { get; } = new FocusChangeDirection(-1);
        public static FocusChangeDirection none { get; } = new FocusChangeDirection(0);

        private readonly int value;

        protected FocusChangeDirection(int value)
        {
            this.value = value;
        }

        /// <summary>
        /// A null direction gives 0 here. The engine reads the value directly and throws on null.
        /// </summary>
        public static implicit operator int(FocusChangeDirection fcd) => fcd?.value ?? 0;
    }
}
