namespace Sydenor.Backend.GlobalChallenge.Model
{
    /// <summary>
    /// Stage state of a global challenge, ordered from Locked through Active to Completed.
    /// </summary>
    public enum GlobalChallengeStageState
    {
        Locked,
        Active,
        Completed
    }
}
