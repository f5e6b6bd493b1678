
/*
 * Event-aggregator message with the SignalR state after a hub connection change, plus error text
 * when a connect attempt failed.
 */
namespace Sydenor.Backend.Network.SignalR.Hubs.CompApp
{
  public class CompAppHubConnectionChangeStateMessage
  {
    public SignalRStateType SignalRState { get; }

    /// <summary>
    /// Stays empty unless the two-argument constructor sets it; that constructor stores the text as
    /// given.
    /// </summary>
    public string Message { get; } = string.Empty;

    public CompAppHubConnectionChangeStateMessage(SignalRStateType signalRState)
    {
      this.SignalRState = signalRState;
    }

    public CompAppHubConnectionChangeStateMessage(SignalRStateType signalRState, string message)
    {
      this.SignalRState = signalRState;
      this.Message      = message;
    }
  }
}
