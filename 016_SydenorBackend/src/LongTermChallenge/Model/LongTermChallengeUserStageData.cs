/*
 * Completion state of one stage for the user, keyed by stage Id.
 */
namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeUserStageData
    {
        public string Id { get; set; }
        public bool HasCompleted { get; set; }
    }
}
