/*
 * Holds the climb widget's route name and lap button visibility flags. It has a copy constructor
 * for cloning and a factory that returns the same defaults whatever ride screen variant it is
 * given.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class ClimbWidgetCustomization
    {
        public bool RouteNameVisibility = true;
        public bool LapButtonVisibility = false;

        public ClimbWidgetCustomization() { }

        public ClimbWidgetCustomization(ClimbWidgetCustomization other)
        {
            RouteNameVisibility = other.RouteNameVisibility;
            LapButtonVisibility = other.LapButtonVisibility;
        }
        
        /// <summary>
        /// The variant argument is ignored, so the result matches a plain new instance.
        /// </summary>
        public static ClimbWidgetCustomization CreateDefault(RideScreenVariant _)
        {
            return new ClimbWidgetCustomization()
            {
                RouteNameVisibility = true,
                LapButtonVisibility = false
            };
        }
    }
}
