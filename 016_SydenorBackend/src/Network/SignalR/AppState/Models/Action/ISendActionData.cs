namespace Sydenor.Backend.Network.SignalR.AppState.Models.Action
{
    /// <summary>
    /// Payload of an action sent to the companion app.
    /// </summary>
    public interface ISendActionData
    {
    }
}
