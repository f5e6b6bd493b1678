namespace Sydenor.Backend.Challenge.Models
{
    /// <summary>
    /// A challenge's lifecycle stage, based on its start and end times.
    /// </summary>
    public enum ChallengeStatus
    {
        Planned, // Not started yet
        Actual, // Has started
        Finished // Has end time and is over.
    }
}
