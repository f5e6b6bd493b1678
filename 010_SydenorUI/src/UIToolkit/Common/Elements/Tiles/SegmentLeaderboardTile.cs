/*
 * Builds a fixed-size segment leaderboard tile from a view model. The constructor finds the named
 * parts in the cloned template, then Set fills the icon, titles and climb category and fills two
 * result columns. The first column gets up to the top three rows of the overall leaderboard. The
 * second column gets a window of up to three friends' rows placed around the user's own entry, or
 * overall rows four to six when there are no friends. Each row is a fresh clone of the entry
 * template and is labelled with its 1-based position in its source list.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Route.RouteSegments.Model;
using Sydenor.UI.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Elements.Tiles.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class SegmentLeaderboardTile : Tile
    {
        public static Vector2 TileSize => new Vector2(840, 364);

        private readonly Label climbCategory;

        private readonly VisualElement firstColumn;

        private readonly Label friendsLeaderboardTitle;
        private readonly UnityEngine.UIElements.Image icon;

        private readonly Label leaderboardTitle;

        private readonly VisualTreeAsset resultEntryTemplate;
        private readonly VisualElement secondColumn;

        private readonly Label titleLabel;

        public SegmentLeaderboardTile(RouteSegmentLeaderboardTileViewModel data = null) : this(
            UitkTileAssets.GetSegmentLeaderboardTile().CloneTree(),
            data)
        {
        }

        public SegmentLeaderboardTile(VisualElement root, RouteSegmentLeaderboardTileViewModel data = null) : base(
            root)
        {
            this.icon = root.AssertQ<UnityEngine.UIElements.Image>("MainIcon");
            this.titleLabel = root.AssertQ<Label>("TitleLabel");
            this.climbCategory = root.AssertQ<Label>("ClimbCategory");
            // The ResultEntry element supplies the row template, and every leaderboard row is a
            // new clone of it.
            this.resultEntryTemplate = root.AssertQ("ResultEntry").GetTemplate();
            this.leaderboardTitle = root.AssertQ<Label>("LeaderboardTitle");
            this.friendsLeaderboardTitle = root.AssertQ<Label>("FriendsLeaderboardTitle");
            this.firstColumn = root.AssertQ("FirstColumnResultsBox");
            this.secondColumn = root.AssertQ("SecondColumnResultsBox");

            if (data != null) Set(data);
        }

        private void Set(RouteSegmentLeaderboardTileViewModel data)
        {
            Analytics = data.Analytics;
            // The app action runs in the background and is not awaited, so the click handler
            // returns at once.
            ClickAction = () => { data.AppAction.Process().AsyncCall(); };

            this.icon.vectorImage = Resources.Load<VectorImage>(RouteSegmentResources.GetIconPath(data.Type));
            this.titleLabel.text = data.Name;
            this.leaderboardTitle.text = data.LeaderboardTitle;

            this.climbCategory.SetTextOrHide(data.ClimbCategory);

            // Each column is cleared before it is filled, so calling Set again replaces the rows
            // instead of adding to them.
            firstColumn.Clear();
            AddEntriesToColumn(firstColumn, data.Leaderboard, 0, 3, false);


            secondColumn.Clear();

            var hasFriends = !data.FriendsLeaderboard.IsNullOrEmpty();
            friendsLeaderboardTitle.SetVisible(hasFriends);
            if (hasFriends)
            {
                var playerIndex =
                    data.FriendsLeaderboard.FindIndex(e => e.Type == SoldeTia.Bff.Model.Response.RouteSegmentEffortType.User);
                // Windows over the friends list: a missing or top-ranked user shows rows 0–2. A
                // last-placed user at index 4 of 5 shows indices 2–4, and Math.Max stops a short
                // list going below 0. A user at index 3 of 6 shows indices 2–4, with one row above
                // and one below.
                if (playerIndex == -1 || playerIndex == 0)
                    AddEntriesToColumn(secondColumn, data.FriendsLeaderboard, 0, 3, true);
                else if (playerIndex == data.FriendsLeaderboard.Count - 1)
                    AddEntriesToColumn(
                        secondColumn,
                        data.FriendsLeaderboard,
                        Math.Max(0, playerIndex - 2),
                        playerIndex + 1,
                        true);
                else
                    AddEntriesToColumn(secondColumn, data.FriendsLeaderboard, playerIndex - 1, playerIndex + 2, true);

                this.friendsLeaderboardTitle.text = data.FriendsLeaderboardTitle;
            }
            else
            {
                // With no friends' data, the second column continues the overall list at ranks
                // 4–6.
                AddEntriesToColumn(secondColumn, data.Leaderboard, 3, 6, false);
            }

            // This runs after all rows are added, so the new children are covered too.
            Root.DeactivateChildrenPicking();
        }


        /// <summary>
        /// The end index is capped at the list size and the start is not checked, so a start past
        /// the end adds nothing. The rank shown is i + 1, the row's true position. For example,
        /// with 4 entries, start 3 and end 6 give one row with rank 4.
        /// </summary>
        private void AddEntriesToColumn(VisualElement column, List<RouteSegmentLeaderboardEntry> entries, int start,
            int end, bool isFriendLeaderboard)
        {
            var count = Mathf.Min(entries.Count, end);
            for (var i = start; i < count; i++)
            {
                var entry = new SegmentLeaderboardResultEntry(resultEntryTemplate.CloneTree());
                entry.Set(entries[i], i + 1, isFriendLeaderboard);
                column.Add(entry.Root);
            }
        }
    }
}
