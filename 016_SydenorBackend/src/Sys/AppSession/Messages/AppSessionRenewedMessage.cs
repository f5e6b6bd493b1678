/*
 * Message carrying the newly generated session id after a scheduled renewal.
 */
namespace Sydenor.Backend.Sys.AppSession.Messages
{
    public class AppSessionRenewedMessage
    {
        public string NewSession { get; }

        public AppSessionRenewedMessage(string newSession)
        {
            NewSession = newSession;
        }
    }
}
