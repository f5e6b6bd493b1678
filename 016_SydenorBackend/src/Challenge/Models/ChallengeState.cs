namespace Sydenor.Backend.Challenge.Models
{
    /// <summary>
    /// Challenges grouped into current and past lists.
    /// </summary>
    public enum ChallengeState
    {
        Active, // Started before or has no endtime.
        History // Has already ended.
    }
}
