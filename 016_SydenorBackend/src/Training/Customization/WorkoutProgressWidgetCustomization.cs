/*
 * Holds the workout progress widget's heart rate visibility flag, off by default, plus a copy
 * constructor; it has no CreateDefault.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class WorkoutProgressWidgetCustomization
    {
        public bool HeartRateVisibility = false;
        
        public WorkoutProgressWidgetCustomization() { }

        public WorkoutProgressWidgetCustomization(WorkoutProgressWidgetCustomization other)
        {
            HeartRateVisibility = other.HeartRateVisibility;
        }
    }
}
