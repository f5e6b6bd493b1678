namespace PeldaRia.Video
{
    /// <summary>
    /// Where the rider is: the distance into the current lap and along the whole route.
    /// </summary>
    public interface IDistanceSource
    {
        float LapDistance { get; }

        float RouteDistance { get; }
    }
}
