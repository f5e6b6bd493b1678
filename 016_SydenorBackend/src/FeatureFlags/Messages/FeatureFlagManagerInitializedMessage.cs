/*
 * Empty signal published after InitAsync loads flags and sets IsInitialized.
 */
namespace Sydenor.Backend.FeatureFlags.Messages
{
    public class FeatureFlagManagerInitializedMessage
    {
        
    }
}
