/*
 * Carries a flag key whose value may have changed, triggering a debounced refresh.
 */
namespace Sydenor.Backend.FeatureFlags.Messages
{
    public class FeatureFlagUpdateReceivedMessage
    {
        public string FlagKey { get; }

        public FeatureFlagUpdateReceivedMessage(string flagKey)
        {
            this.FlagKey = flagKey;
        }
    }
}
