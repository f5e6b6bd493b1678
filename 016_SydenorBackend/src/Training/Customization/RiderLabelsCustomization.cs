/*
 * Holds three rider label flags and a copy constructor. By default the labels are on and the power
 * value and power bar are off.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class RiderLabelsCustomization
    {
        public bool Visibility = true;
        public bool PowerValueVisibility = false;
        public bool PowerBarVisibility = false;

        public RiderLabelsCustomization() { }

        public RiderLabelsCustomization(RiderLabelsCustomization other)
        {
            Visibility = other.Visibility;
            PowerValueVisibility = other.PowerValueVisibility;
            PowerBarVisibility = other.PowerBarVisibility;
        }
        
        /// <summary>
        /// Ignores the variant and yields the same values as the field initializers.
        /// </summary>
        public static RiderLabelsCustomization CreateDefault(RideScreenVariant _)
        {
            return new RiderLabelsCustomization()
            {
                Visibility = true,
                PowerValueVisibility = false,
                PowerBarVisibility = false
            };
        }
    }
}
