namespace Sydenor.Backend.Multiplayer
{
    /// <summary>
    /// Event time in seconds, along with whether the event is running.
    /// </summary>
    public interface IMultiplayerEvent
    {
        double EventTime { get; }
        bool IsRunning { get; }
    }
}
