/*
 * Shows a short club challenge leaderboard preview with a header link to the full leaderboard
 * screen. SetData clears the list, then adds one row for each result whose Position is five or
 * less. It marks first place and the row whose club id matches the response's ClubResult. If there
 * is no leaderboard data or it has no results, a single zero-progress row for the user's club is
 * shown instead, or nothing if there is no user club. The link uses the challenge stored by the
 * most recent SetData call.
 */
using System.Linq;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Sydenor.Backend.Social.Club.Model;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeLeaderboardWidget : UitkTemplateScript
    {
        private readonly VisualElement leaderboardListContainer;
        private readonly VisualTreeAsset leaderboardListItemAsset;
        private ClubChallengeDetailData challengeData;
        private const int MaxLeaderboardItems = 5;

        public ClubChallengeLeaderboardWidget(VisualElement root) : base(root)
        {
            root.AssertQ("ClubLeaderboardHeader").AssertQ<Button>("ClubChallengeLeaderboardLink")
                .Clicked(OnLinkButtonClicked);

            leaderboardListContainer = root.AssertQ("LeaderboardList");
            leaderboardListItemAsset = root.AssertQ("ClubChallengeLeaderboardItem").GetTemplate();

            leaderboardListContainer.Clear();
        }

        public void SetData(ClubChallengeDetailData challengeDetailData,
            ClubChallengeLeaderboardData leaderboardData, ClubData userClub)
        {
            // Stored for OnLinkButtonClicked, so the link works only after SetData has run.
            challengeData = challengeDetailData;

            leaderboardListContainer.Clear();

            if (leaderboardData is null || leaderboardData.Results.Count == 0)
            {
                AddUserClubWithoutResult(challengeDetailData, userClub);
                return;
            }

            var clubResult = leaderboardData.ClubResult;
            var userClubId = clubResult?.ClubId;
            var results = leaderboardData.Results.ToList();
            
            for (int i = 0, count = results.Count; i < count; i++)
            {
                var entryItem = results[i];
                // Rows are chosen by Position, not by index, so order is not assumed and ties can
                // add rows. For example, positions 1, 2, 2, 4, 5, 5 give six rows.
                if (entryItem.Position > MaxLeaderboardItems)
                    continue;
                
                var clubChallengeLeaderboardItem = new ClubChallengeLeaderboardItem(leaderboardListItemAsset.CloneTree());
                // Progress reads as completed count over the challenge's GoalsCount. A row is
                // highlighted only when ClubResult has a non-empty id that equals the row's club
                // id.
                clubChallengeLeaderboardItem.SetData(entryItem.Position,
                    entryItem.Club?.Name,
                    entryItem.CompletedCount.ToString(),
                    challengeData.GoalsCount.ToString(),
                    entryItem.Position == 1,
                    !string.IsNullOrEmpty(userClubId) && entryItem.ClubId == userClubId,
                    entryItem.ClubId);
                leaderboardListContainer.Add(clubChallengeLeaderboardItem.Root);
            }
        }
        
        private void AddUserClubWithoutResult(ClubChallengeDetailData challengeDetailData, ClubData userClub)
        {
            if(userClub == null)
                return;
            
            var clubChallengeLeaderboardItem = new ClubChallengeLeaderboardItem(leaderboardListItemAsset.CloneTree());
            // The placeholder row uses position 1 and "0" completed, without first-place styling,
            // and it is highlighted as the user's own club.
            clubChallengeLeaderboardItem.SetData(1,
                userClub.Name,
                "0",
                challengeDetailData.GoalsCount.ToString(),
                false,
                true,
                userClub.Id);
            leaderboardListContainer.Add(clubChallengeLeaderboardItem.Root);
        }

        private void OnLinkButtonClicked()
        {
            // Opens the full leaderboard screen for the stored challenge id.
            Screens.Push(new ClubChallengeLeaderboardScreenAddress(challengeData.Id));
        }
    }
}
