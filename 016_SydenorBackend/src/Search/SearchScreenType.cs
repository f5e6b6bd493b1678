namespace Sydenor.Backend.Search
{
    /// <summary>
    /// Each member is one search screen.
    /// </summary>
    public enum SearchScreenType
    {
        Route,
        Workout,
        Club,
        Community,
        Event,
        Challenge,

        // Search over every kind of content.
        All
    }
}
