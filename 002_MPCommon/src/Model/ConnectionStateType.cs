namespace MPCommon.Model
{
    /// <summary>
    /// Client connection lifecycle.
    /// </summary>
    public enum ConnectionStateType
    {
        Connecting,

        Connected,

        Disconnected
    }
}
