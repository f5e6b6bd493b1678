using UnityEngine;
using UnityEngine.InputSystem;

namespace Sydenor
{
    public class FilterLowValuesProcessor : InputProcessor<Vector2>
    {
        /// <summary>
        /// Registers the processor before the first scene loads, so input bindings can name it from
        /// startup.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Initialize()
        {
            InputSystem.RegisterProcessor<FilterLowValuesProcessor>();
        }

        /// <summary>
        /// Keeps each axis on its own only if its magnitude is at least 0.9, and zeroes it
        /// otherwise. For example, (0.95, 0.5) becomes (0.95, 0) and (-0.92, -0.91) passes
        /// unchanged.
        /// </summary>
        public override Vector2 Process(Vector2 value, InputControl control)
        {
            var filteredValue = new Vector2();
            if (Mathf.Abs(value.x) >= 0.9)
            {
                filteredValue.x = value.x;
            }
            if (Mathf.Abs(value.y) >= 0.9)
            {
                filteredValue.y = value.y;
            }

            return filteredValue;
        }
    }
}
