/*
 * Turns the riders who flew by during a training activity into summary view models, with the
 * longest fly-by time first. Each rider entry copies the rider's profile fields and looks up a
 * career level badge URL, which is null when the level index falls outside the levels list. When
 * the activity has no fly-by list, the result is an empty list rather than null, so FlyByRiders is
 * always set.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryFlyByRiderViewModel
    {
        public string FirebaseUid { get; }
        public string Username { get; }
        public string AvatarUrl { get; }
        public string CareerLevelBadgeUrl { get; }
        public string CountryCode { get; }
        public string Team { get; }
        public UserGender Gender { get; }
        public double FlyByTimeInSeconds { get; }
        /// <summary>
        /// Entries start as non-friends and are marked only through SetAsFriend.
        /// </summary>
        public bool IsFriend { get; private set; }

        public ActivitySummaryFlyByRiderViewModel(FlyByRiderInfo rider, IReadOnlyList<CareerLevelData> levels)
        {
            FirebaseUid = rider.FirebaseUid;
            Username = rider.Username;
            AvatarUrl = rider.AvatarUrl;
            CountryCode = rider.CountryCode;
            Team = rider.Team;
            Gender = rider.Gender;
            FlyByTimeInSeconds = rider.FlyByTimeInSeconds;
            CareerLevelBadgeUrl = GetCareerLevelBadgeUrl(rider.CareerLevelIndex, levels);
        }
        
        public void SetAsFriend()
        {
            IsFriend = true;
        }

        private static string GetCareerLevelBadgeUrl(int levelIndex, IReadOnlyList<CareerLevelData> levels)
        {
            var notFound = levelIndex < 0 || levelIndex >= levels.Count;
            if (notFound)
            {
                return null;
            }

            return levels[levelIndex]?.BadgeData?.Url;
        }
    }

    public class ActivitySummaryFlyByRidersViewModel
    {
        public List<ActivitySummaryFlyByRiderViewModel> FlyByRiders { get; }

        public ActivitySummaryFlyByRidersViewModel(ITrainingActivity activity,
            IReadOnlyList<CareerLevelData> levels)
        {
            if (activity.FlyByRiders is null)
            {
                FlyByRiders = new List<ActivitySummaryFlyByRiderViewModel>();
                return;
            }

            // Sorting runs after projection, on the copied FlyByTimeInSeconds, highest first; e.g.
            // riders at 40 s and 95 s come out as 95, then 40.
            FlyByRiders = activity.FlyByRiders
                .Select(r => new ActivitySummaryFlyByRiderViewModel(r, levels))
                .OrderByDescending(r => r.FlyByTimeInSeconds)
                .ToList();
        }
        
        public bool HasRiders => FlyByRiders?.Count > 0;
    }
}
