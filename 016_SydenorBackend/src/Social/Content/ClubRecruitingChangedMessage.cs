/*
 * Carries a club id together with its new recruiting flag as a pair of values that cannot change.
 */
namespace Sydenor.Backend.Social.Content {
    public class ClubRecruitingChangedMessage {
        public string ClubId { get; }
        public bool IsRecruiting { get; }

        public ClubRecruitingChangedMessage(string clubId, bool isRecruiting) {
            ClubId = clubId;
            IsRecruiting = isRecruiting;
        }
    }
}
