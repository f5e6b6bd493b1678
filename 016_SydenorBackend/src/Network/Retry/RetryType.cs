/*
 * Linear is the only member, so it is 0 and the default.
 */
namespace Sydenor.Backend.Network.Retry
{
    public enum RetryType
    {
        Linear
    }
}
