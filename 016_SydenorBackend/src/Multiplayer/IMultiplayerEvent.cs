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

    /// <summary>
    /// A multiplayer event training with its main rider.
    /// </summary>
    public interface IMultiplayerEvent<out TMainRider> : IMultiplayerTraining<TMainRider>, IMultiplayerEvent
        where TMainRider : IMultiplayerRider
    {
    }
}
