/*
 * Wraps an app state string so it can be published as a message; the value is stored as given.
 */
using Sydenor.Backend.Network.SignalR.AppState.Models;

namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages
{
    public class CompAppStateUpdateMessage
    {
        public string AppState { get; }

        public CompAppStateUpdateMessage(string appState)
        {
            this.AppState = appState;
        }
    }
}
