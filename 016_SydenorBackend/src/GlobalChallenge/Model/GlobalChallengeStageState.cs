namespace Sydenor.Backend.GlobalChallenge.Model
{
    /// <summary>
    /// Stage state of a global challenge, ordered from Locked through Active to Completed.
    /// </summary>
    public enum GlobalChallengeStageState
    {
        Locked,
        Active,
        Completed,
        /// <summary>
        /// Not a stage state the server sends: the UI's state for a rider who has not joined.
        /// </summary>
        Unknown
    }
}
