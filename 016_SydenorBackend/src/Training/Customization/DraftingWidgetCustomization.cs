/*
 * Stores which unit the drafting indicator shows, with a copy constructor and a default of watts
 * for every variant.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class DraftingWidgetCustomization
    {
        /// <summary>
        /// The parameterless constructor leaves this at the enum's default value, unlike
        /// CreateDefault.
        /// </summary>
        public DraftingUnit IndicatorUnit;

        public DraftingWidgetCustomization() { }

        public DraftingWidgetCustomization(DraftingWidgetCustomization other)
        {
            IndicatorUnit = other.IndicatorUnit;
        }
        
        public static DraftingWidgetCustomization CreateDefault(RideScreenVariant _)
        {
            return new DraftingWidgetCustomization()
            {
                IndicatorUnit = DraftingUnit.Watt
            };
        }
    }
}
