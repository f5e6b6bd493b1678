namespace PeldaRia.Video
{
    /// <summary>
    /// A place on the route where the video's time is known: the distance in metres and the video
    /// time in seconds.
    /// </summary>
    public struct VideoPoint
    {
        public float Distance;
        public float Time;
    }
}
