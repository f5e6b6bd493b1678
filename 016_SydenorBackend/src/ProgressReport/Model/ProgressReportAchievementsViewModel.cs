/*
 * Builds the achievements section of a progress report from a ride's collected activities. It
 * keeps three sections: personal records, completed achievements reduced to a title and badge URL,
 * and segment results that count as trophies. The Has* flags let a view hide empty sections.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportAchievementViewModel
    {
        public string Title { get; }
        public string BadgeUrl { get; }

        public ProgressReportAchievementViewModel(string title, string badgeUrl)
        {
            Title = title;
            BadgeUrl = badgeUrl;
        }
    }

    public class ProgressReportAchievementsViewModel
    {
        private readonly IReadOnlyList<RouteSegmentResult> segmentResults;

        public IReadOnlyList<PersonalRecordItem> PersonalRecords { get; }
        public IReadOnlyList<ProgressReportAchievementViewModel> Achievements { get; }

        /// <summary>
        /// The filter runs again and builds a new list on each read. A result counts as a trophy
        /// only when it is both valid and has a new accomplishment.
        /// </summary>
        public IReadOnlyList<RouteSegmentResult> SegmentTrophies =>
            segmentResults.Where(IsSegmentTrophy).ToList();

        /// <summary>
        /// The null-conditional makes a null list compare as false, so a null section counts as
        /// empty.
        /// </summary>
        public bool HasPersonalRecords => PersonalRecords?.Count > 0;
        public bool HasAchievements => Achievements?.Count > 0;
        public bool HasSegmentTrophies => segmentResults.Any(IsSegmentTrophy);
        public bool HasAny => HasPersonalRecords || HasSegmentTrophies || HasAchievements;

        public ProgressReportAchievementsViewModel(IReadOnlyList<ProgressReportActivity> activities)
        {
            PersonalRecords = activities.PersonalRecords();
            Achievements = activities.CompletedAchievements()
                .Select(a => new ProgressReportAchievementViewModel(a.Title, a.Badge?.Url))
                .ToList();
            // Segment results are stored unfiltered; trophy filtering happens only in
            // SegmentTrophies and HasSegmentTrophies.
            segmentResults = activities.SegmentResults();
        }

        private static bool IsSegmentTrophy(RouteSegmentResult result) => result.IsValid && result.HasNewAccomplishment;
    }
}
