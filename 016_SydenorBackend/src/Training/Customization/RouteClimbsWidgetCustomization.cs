/*
 * Holds one flag for the route climbs widget's visibility, on by default, with a copy constructor
 * and a factory.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class RouteClimbsWidgetCustomization
    {
        public bool RouteClimbsVisibility = true;

        public RouteClimbsWidgetCustomization() { }

        public RouteClimbsWidgetCustomization(RouteClimbsWidgetCustomization other)
        {
            RouteClimbsVisibility = other.RouteClimbsVisibility;
        }
        
        /// <summary>
        /// Ignores the variant; every variant starts with route climbs shown.
        /// </summary>
        public static RouteClimbsWidgetCustomization CreateDefault(RideScreenVariant _)
        {
            return new RouteClimbsWidgetCustomization()
            {
                RouteClimbsVisibility = true
            };
        }
    }
}
