/*
 * Builds a retry policy from a RetrySetup.
 */
namespace Sydenor.Backend.Network.Retry
{
    public interface IRetryPolicyFactory
    {
        IRetryPolicy GetRetryPolicy(RetrySetup setup);
    }
}
