/*
 * Describes one avatar part reward by its id, title, description and image.
 */
namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeStageRewardAvatarPartData
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
    }
}
