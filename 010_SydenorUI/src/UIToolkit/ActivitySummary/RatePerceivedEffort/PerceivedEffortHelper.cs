using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.ActivitySummary.RatePerceivedEffort
{
    public static class PerceivedEffortHelper
    {
        private static readonly string[] EffortDescriptionKeys =
        {
            "PerceivedEffortLabel1",
            "PerceivedEffortLabel2",
            "PerceivedEffortLabel3",
            "PerceivedEffortLabel4",
            "PerceivedEffortLabel5",
            "PerceivedEffortLabel6",
            "PerceivedEffortLabel7",
            "PerceivedEffortLabel8",
            "PerceivedEffortLabel9",
            "PerceivedEffortLabel10",
        };

        /// <summary>
        /// Map effort effortDescription for rating value.
        /// </summary>
        /// <param name="effort">Effort value from range (1-10)</param>
        /// <returns>Localized effortDescription of value by effortDescription scale.</returns>
        public static string GetEffortDescription(int effort)
        {
            // Valid range is 1 to the key count, so 1 maps to index 0 and 10 to index 9; anything
            // else, including 0 from a failed rating, yields null.
            if (effort < 1 || effort > EffortDescriptionKeys.Length) return null; // left empty if effort rating failed
            return I18n.Get(EffortDescriptionKeys[effort - 1]);
        }
    }
}
