/*
 * Cached flag value with experiment status; Value is settable so refreshes update it in place.
 */
namespace Sydenor.Backend.FeatureFlags.Model
{
    public class FeatureFlagDetail
    {
        public object Value { get; set; }
        public bool InExperiment { get; }

        public FeatureFlagDetail(object value, bool inExperiment)
        {
            this.Value = value;
            InExperiment = inExperiment;
        }
    }
}
