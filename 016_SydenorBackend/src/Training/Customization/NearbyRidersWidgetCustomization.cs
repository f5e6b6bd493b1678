/*
 * Holds the nearby riders widget's visibility and the power unit shown for other riders, with a
 * copy constructor and a default factory.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class NearbyRidersWidgetCustomization
    {
        public bool WidgetVisibility = true;
        public OtherRidersPowerUnit IndicatorUnit;

        public NearbyRidersWidgetCustomization() { }

        public NearbyRidersWidgetCustomization(NearbyRidersWidgetCustomization other)
        {
            WidgetVisibility = other.WidgetVisibility;
            IndicatorUnit = other.IndicatorUnit;
        }
        
        /// <summary>
        /// Ignores the variant and sets power per weight, whereas the parameterless constructor
        /// leaves IndicatorUnit at the enum's default value.
        /// </summary>
        public static NearbyRidersWidgetCustomization CreateDefault(RideScreenVariant _)
        {
            return new NearbyRidersWidgetCustomization()
            {
                WidgetVisibility =  true,
                IndicatorUnit = OtherRidersPowerUnit.PowerPerWeight
            };
        }
    }
}
