namespace Sydenor.Backend.Route
{
    /// <summary>
    /// InProgress means the route was started but not finished.
    /// </summary>
    public enum RouteCompletion
    {
        NotRidden,
        InProgress,
        Completed,

        // Club challenges: the route is locked by a member who has not completed it.
        Locked,

        // Other names of the values above (same values), as the app's code names them.
        COMPLETION = Completed,
        LOCK = Locked,
    }
}
