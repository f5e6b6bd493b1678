namespace Sydenor.Backend.NetworkChecking.Model
{
    /// <summary>
    /// Numbered 0 to 3 in the declared order, from not initialized up to connected.
    /// </summary>
    public enum NetworkCheckingStatusType
    {
        NotInitialized,

        NotReachable,

        ReachableNotConnected,

        Connected
    }
}
