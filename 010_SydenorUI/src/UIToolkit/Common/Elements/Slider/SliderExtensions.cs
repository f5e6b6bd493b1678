/*
 * Adds an extension that gives a MinMaxSlider a navigation focus handler built around it.
 */
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Slider
{
    public static class SliderExtensions
    {
        public static void HandleNavigationFocus(this MinMaxSlider slider)
        {
            new MinMaxSliderNavigationFocusHandler(slider);
        }
    }
}
