/*
 * Holds the in-ride instructions widget's visibility flag, on by default, plus a copy constructor;
 * unlike its siblings it has no CreateDefault.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class InRideInstructionsWidgetCustomization
    {
        public bool WidgetVisibility = true;

        public InRideInstructionsWidgetCustomization() { }

        public InRideInstructionsWidgetCustomization(InRideInstructionsWidgetCustomization other)
        {
            WidgetVisibility = other.WidgetVisibility;
        }
    }
}
