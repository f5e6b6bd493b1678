/*
 * Exposes the current session string and a call that forces renewal and returns a string.
 */
namespace Sydenor.Backend.Sys.AppSession
{
    public interface IAppSessionManager
    {
        string CurrentSession { get; }
        string ForceRenewSession();
    }
}
