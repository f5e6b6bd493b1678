/*
 * Models one challenge as the app uses it: dates, texts, images, the participant count, the
 * ordered stage list and, in UserData, the user's join and completion state. The extension methods
 * rely on Stages order, treating the first and last entries as the ends of the unlock timeline.
 */
using System;
using System.Collections.Generic;

namespace Sydenor.Backend.LongTermChallenge.Model
{
    public class LongTermChallengeData
    {
        public string Id { get; set; }
        public LongTermChallengeType Type { get; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int RegisteredUsersCount { get; set; }
        public string ImageUrl { get; set; }
        public string MapImageUrl { get; set; }
        public string CompletedStageBadgeUrl { get; set; }
        public List<LongTermChallengeStageData> Stages { get; set; }
        public LongTermChallengeUserData UserData { get; set; }
    }
}
