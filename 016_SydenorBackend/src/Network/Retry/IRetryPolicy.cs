/*
 * Hands out a retry controller, which is IDisposable.
 */
namespace Sydenor.Backend.Network.Retry
{
    public interface IRetryPolicy
    {
        IRetryController GetRetryController();
    }
}
