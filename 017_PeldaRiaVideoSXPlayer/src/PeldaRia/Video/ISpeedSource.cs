namespace PeldaRia.Video
{
    /// <summary>
    /// The rider's speed that video playback follows.
    /// </summary>
    public interface ISpeedSource
    {
        float Speed { get; }
    }
}
