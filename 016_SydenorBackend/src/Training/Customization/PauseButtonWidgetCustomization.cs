/*
 * Holds one flag for the pause button's visibility, hidden by default, with a copy constructor and
 * a default factory.
 */
namespace Sydenor.Backend.Training.Customization
{
    public class PauseButtonWidgetCustomization
    {
        public bool PauseButtonVisibility = false;

        public PauseButtonWidgetCustomization() { }

        public PauseButtonWidgetCustomization(PauseButtonWidgetCustomization other)
        {
            PauseButtonVisibility = other.PauseButtonVisibility;
        }
        
        /// <summary>
        /// The variant is ignored, so every variant gets a hidden pause button.
        /// </summary>
        public static PauseButtonWidgetCustomization CreateDefault(RideScreenVariant _)
        {
            return new PauseButtonWidgetCustomization()
            {
                PauseButtonVisibility = false
            };
        }
    }
}
