/*
 * Fills a list of club leaderboard rows from member data. The constructor takes the list's first
 * child as the row template and then empties the list. SetData keeps the caller's cancellation
 * source and starts a load that asks the leaderboard manager for entries, with a count of 5, on a
 * background thread. It then switches back to the main thread and rebuilds the rows unless
 * cancellation was requested. Failures other than cancellation are logged and leave the rows as
 * they were.
 */
using Sydenor.Backend.Social.Club;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Social.Club;
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UIElements;
using Debug = System.Diagnostics.Debug;

namespace Sydenor.UI.UIToolkit.Social
{
    public class ClubLeaderboardWidget : UitkTemplateScript
    {
        private readonly VisualElement userItems;
        private readonly VisualTreeAsset userItemAsset;
        private readonly Button showAllButton;
        private readonly ClubLeaderboardManager leaderboardManager;
        private CancellationTokenSource cts;

        public ClubLeaderboardWidget(VisualElement root, Action showAllAction) : base(root)
        {
            leaderboardManager = Caliburn.Micro.IoC.Get<ClubLeaderboardManager>();
            userItems = root.AssertQ<VisualElement>("ClubLeaderboardItemsList");
            // The UXML must put one child in this list to serve as the template; indexing throws
            // if there is none.
            userItemAsset = userItems[0].GetTemplate();
            userItems.Clear();
            showAllButton = root.AssertQ<Button>("ShowAll");
            showAllButton.Clicked(showAllAction, "leaderboard/show-all-button");
        }

        /// <summary>
        /// The token source belongs to the caller. Cancelling it drops a result that has not yet
        /// been applied.
        /// </summary>
        public void SetData(List<GroupUserData> members, CancellationTokenSource cts)
        {
            this.cts = cts;
            // Started without awaiting; exceptions are handled inside LoadLeaderboardData.
            LoadLeaderboardData(members).AsyncCall();
        }

        private async Task LoadLeaderboardData(List<GroupUserData> members)
        {
            try
            {
                // Only the manager call runs off the main thread; UI elements are touched only
                // after the switch back below.
                await Awaitable.BackgroundThreadAsync();
                List<ClubLeaderboardWidgetItemData> leaderboardData = 
                    await leaderboardManager.GetClubLeaderboardWidgetList(members, 5, cts.Token);

                await Awaitable.MainThreadAsync();
                // Checked again after the fetch, since cancellation may be requested while it runs
                // without the call throwing.
                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }
                SetLeaderboard(leaderboardData);
            }
            catch (OperationCanceledException)
            {
                //  No logging is needed.
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to load club leaderboard");
            }
        }

        private void SetLeaderboard(List<ClubLeaderboardWidgetItemData> members)
        {
            // Clearing comes first, so a null or empty result leaves an empty list rather than the
            // old rows.
            userItems.Clear();
            if (members is null || members.Count == 0)
            {
                return;
            }

            for (int i = 0; i < members.Count; i++)
            {
                ClubLeaderboardWidgetItemData item = members[i];
                userItems.Add(new ClubLeaderboardWidgetItem(userItemAsset.CloneTree(), item).Root);
            }
            
            userItems.SetDisplay(true);
        }
    }
}
