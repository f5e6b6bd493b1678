namespace Sydenor.Backend.Route
{
    /// <summary>
    /// InProgress means the route was started but not finished.
    /// </summary>
    public enum RouteCompletion
    {
        NotRidden,
        InProgress,
        Completed
    }
}
