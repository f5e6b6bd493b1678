/*
 * Builds a club challenge leaderboard table from a row template taken out of the markup, and
 * rebuilds its rows on each SetData call. SetData shows up to ten result rows and highlights the
 * user's club when it is among them. Otherwise it shows the first three rows, an empty padding row
 * and then the user's club row. When there are no results and no club result but a user club
 * exists, it shows a made-up first-place row for that club with no padding. The explore-more
 * button opens the leaderboard web page, or shows a QR dialog where no external browser can be
 * used.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeLeaderboardTableWidget : UitkTemplateScript
    {
        private readonly VisualElement leaderboardItems;
        private readonly VisualTreeAsset leaderboardItemAsset;
        private readonly VisualElement finishDateTitleColumn;
        private readonly VisualElement totalTimeTitleColumn;
        private readonly Button exploreMoreButton;

        private const int MaxLeaderboardItems = 10;
        private const int NumberOfItemWhenOwnClubNotInside = 5;

        public ClubChallengeLeaderboardTableWidget(VisualElement root) : base(root)
        {
            leaderboardItems = root.AssertQ("LeaderboardList");
            // The first child of the list is only a template: its asset is kept for cloning rows
            // and the list is then cleared so it never shows. The markup must give the list at
            // least one child.
            leaderboardItemAsset = leaderboardItems[0].GetTemplate();
            leaderboardItems.Clear();
            finishDateTitleColumn = root.AssertQ("FinishDateTitleColumn");
            totalTimeTitleColumn = root.AssertQ("TotalTimeTitleColumn");
            exploreMoreButton = root.AssertQ<Button>("ExploreMoreButton");
        }

        public void SetData(string challengeId, ClubChallengeLeaderboardData data, int routesToComplete,
            bool showAllColumns, ClubData userClub)
        {
            if (data == null)
                return;

            // Both extra column headers follow showAllColumns, and each row gets the same flag so
            // headers and cells line up.
            finishDateTitleColumn.SetDisplay(showAllColumns);
            totalTimeTitleColumn.SetDisplay(showAllColumns);

            // Registered here rather than in the constructor because the handler needs the
            // challengeId passed to this call.
            exploreMoreButton.AsyncClicked(() => ExploreMoreAsync(challengeId));

            leaderboardItems.Clear();

            var results = data.Results;
            var clubResult = data.ClubResult;
            
            var addPadding = true;
            // Only with an empty leaderboard, no club result and a known user club is a row made
            // up: position 1, no padding, and it becomes clubResult so the else branch below shows
            // it.
            if(results.Count == 0 && clubResult is null && userClub != null)
            {
                clubResult = new ClubChallengeLeaderboardItemData()
                    { ClubId = userClub.Id, Club = userClub, Position = 1 };
                addPadding = false;
            }
            
            var userClubId = clubResult?.ClubId;
            var leaderboardItemsToShow = Math.Min(results.Count, MaxLeaderboardItems);
            // The search covers only the rows that will be shown, so a club ranked twelfth gives
            // -1 and goes to the else branch. No club id also gives -1.
            var userClubIndex = string.IsNullOrEmpty(userClubId)
                ? -1
                : results.FindIndex(0, leaderboardItemsToShow, item => item.ClubId == userClubId);

            // If club result is not in response -> add user club at bottom
            // If user club is in results -> highlight entry
            if (clubResult is null || userClubIndex >= 0)
            {
                for (var i = 0; i < leaderboardItemsToShow; i++)
                {
                    AddLeaderboardItem(results[i], i == userClubIndex);
                }
            }
            // If user club is not part of results -> Show 3 "normal positions", ..., user club
            else
            {
                // NumberOfItemWhenOwnClubNotInside - 2 is 3, so at most three top rows are shown,
                // then padding and the user's club, for five rows. With one result only that one
                // row comes before the padding.
                var normalRankingPositionsToShow = Math.Min(results.Count, NumberOfItemWhenOwnClubNotInside - 2);
                for (var i = 0; i < normalRankingPositionsToShow; i++)
                {
                    AddLeaderboardItem(results[i], false);
                }

                // addPadding is false only in the made-up row case, where results is empty and
                // nothing comes before the club row.
                if (addPadding)
                {
                    AddPaddingElement();
                }
                AddLeaderboardItem(clubResult, true);
            }

            void AddLeaderboardItem(ClubChallengeLeaderboardItemData entry, bool isCurrentClub)
            {
                leaderboardItems.Add(new ClubChallengeLeaderboardTableItem(
                    leaderboardItemAsset.CloneTree(),
                    entry,
                    showAllColumns,
                    routesToComplete,
                    isCurrentClub).Root);
            }

            void AddPaddingElement()
            {
                // A null entry with zero routes makes the filler row that stands for the gap
                // between the top rows and the user's club.
                leaderboardItems.Add(new ClubChallengeLeaderboardTableItem(
                    leaderboardItemAsset.CloneTree(),
                    null,
                    showAllColumns,
                    0,
                    false).Root);
            }
        }

        /// <summary>
        /// Opens the leaderboard page for challengeId. It uses a signed-in URL when one can be
        /// fetched and falls back to the public URL when fetching it throws.
        /// </summary>
        private async Task ExploreMoreAsync(string challengeId)
        {
            var urlProvider = IoC.Get<SydenorUrlProvider>();

            // Platforms that cannot open an external browser get a QR dialog instead, and no URL
            // request is made.
            if (!Backend.Settings.AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Screens.ShowUitkDialog(
                    QRDialog.Create(Sydenor.UI.Common.Dialog.QR.QRDialogViewModelFactory.CreateClubChallengeExploreMore(urlProvider, challengeId)));
                return;
            }
                
            
            // Any exception from GetAuthUrl leads to the public URL for the same challenge. The
            // detached-panel check runs only after a successful fetch.
            try
            {
                // Network request successful -> auth url with token
                var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.ClubChallengeLeaderboard, challengeId);
                // The object can already be destroyed when we get the result.
                if (Root?.panel is null)
                    return;
                UIUtils.OpenUrl(url);
            }
            catch
            {
                // Network request failed -> public url
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.ClubChallengeLeaderboard.ToPublic(), challengeId));
            }
        }
    }
}
