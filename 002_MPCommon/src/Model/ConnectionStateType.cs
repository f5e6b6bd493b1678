namespace MPCommon.Model
{
    /// <summary>
    /// Client connection lifecycle.
    /// </summary>
    public enum ConnectionStateType
    {
        Connecting,

        Connected,

        Disconnected,

        // The name the UI uses for a connection that was lost.
        Lost = Disconnected
    }
}
