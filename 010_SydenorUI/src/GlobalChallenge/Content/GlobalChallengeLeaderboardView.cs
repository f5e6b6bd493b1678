/*
 * Shows a global challenge's leaderboard as a table inside a single-data container view.
 * Initialize builds the fixed parts once: the header, the friends-only switch, the scroll view,
 * the separator, a reusable row for the user, and the explore-more button. Populate reads
 * ContentContainer.Data, rebuilds one row per entry, and decides whether the user's own row and
 * the separator show below the list. LayoutChildren works out the column widths from the current
 * Width and stacks every visible element top to bottom. The switch and the button pass their
 * actions to the control component that Awake attaches, and the switch also sends an analytics
 * interaction.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Content.ContainerViews;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using NavBox = Sydenor.UI.Common.Navigation.Node.NavBox;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.GlobalChallenge.Content.ControlComponents;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UI;
using Caliburn.Micro;
using PeldaRia.Utils.Units;
using Sydenor.UI.Common.Consts;

namespace Sydenor.UI.GlobalChallenge.Content
{
    /// <summary>
    /// Holds the header labels, the generated entry rows and one persistent user row, all parented
    /// to scrollView.Content so they scroll together.
    /// </summary>
    public class GlobalChallengeLeaderboardView : SingleDataContainerView<GlobalChallengeLeaderboardContainer>
    {
        private UIImage headerBackground;
        private UILabel positionLabel;
        private UILabel riderLabel;
        private UILabel categoryLabel;
        private UILabel ageLabel;
        private UILabel teamLabel;
        private UILabel distanceLabel;
        
        private UILabel friendsOnlyLabel;
        private UISwitch friendsOnlySwitch;
        
        private UIImage moreRidersSeparatorBackgroundImage;
        private UIImage moreRidersSeparatorImage;
        
        private UIImage exploreMoreBackgroundImage;
        private SimpleButton exploreMoreButton;
        
        private const float UserColumnMinWidth = 456f;
        private const float UserColumnPreferredWidth = 736f;
        private const float CommonColumnWidth = 160f;
        private const float TeamColumnPreferredWidth = 280f;
        private const float TeamColumnCompactWidth = 240f;
        private const float SideMargin = 24f;
        private const float ColumnSpacing = 40f;
        
        private const int EntryHeight = 72;
        
        private UIScrollView scrollView;
        
        /// <summary>
        /// Rows built by Populate, destroyed and rebuilt on every Populate. userEntry is kept apart
        /// so it survives ClearOldEntries.
        /// </summary>
        private readonly List<GlobalChallengeLeaderboardEntryView> entries = new List<GlobalChallengeLeaderboardEntryView>();
        private GlobalChallengeLeaderboardEntryView userEntry;
        
        private GlobalChallengeLeaderboardControlComponent controlComponent;
        
        private IUiAnalyticsManager uiAnalyticsManager;

        protected override void Awake()
        {
            base.Awake();

            controlComponent = AddComponent<GlobalChallengeLeaderboardControlComponent>();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
        }

        protected override void Start()
        {
            base.Start();

            // we need to be able to catch all the scroll events of the ui content here, so that the page scrolls as well
            if (GetParentContentPage() is UIScrollView parentScrollView)
            {
                // Assumes Initialize has already created scrollView.
                scrollView.ParentScrollRectComponent = parentScrollView.ScrollRectComponent;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            SetTitles(I18n.Get("GlobalChallengeDetailLeaderboardTitle"));

            friendsOnlyLabel = LabelFactory.Design3.Create(transform, "friendsOnlyLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            friendsOnlyLabel.Text = I18n.Get("GlobalChallengeDetailLeaderboardFriendsOnlyLabel");
            friendsOnlyLabel.TrimSize();
            friendsOnlySwitch = ToggleFactory.Design3.Create(transform, "friendsOnlySwitch", SwitchStyles.Medium);
            
            // The horizontal scrollbar is destroyed and vertical scrolling is off, so this scroll
            // view only moves the table sideways when the content is wider than the view.
            scrollView = ScrollViewFactory.Create(transform);
            scrollView.name = "scrollView";
            scrollView.MaskChildren = false;
            Destroy(scrollView.HorizontalScrollBar.gameObject);
            scrollView.Vertical = false;
            
            headerBackground = UIRect.Create<UIImage>(scrollView.Content.transform, "headerBackground");
            headerBackground.Color = Colors.Design3.Background.Canvas;
            
            positionLabel = LabelFactory.Design3.Create(headerBackground.transform, "positionLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            positionLabel.Text = "#";
            
            riderLabel = LabelFactory.Design3.Create(headerBackground.transform, "riderLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            riderLabel.Text = I18n.Get("Rider");
            
            categoryLabel = LabelFactory.Design3.Create(headerBackground.transform, "categoryLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            categoryLabel.Text = I18n.Get("Category");
            
            ageLabel = LabelFactory.Design3.Create(headerBackground.transform, "ageLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            ageLabel.Text = I18n.Get("Age");
            
            teamLabel = LabelFactory.Design3.Create(headerBackground.transform, "teamLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            teamLabel.Text = I18n.Get("Team");
            
            distanceLabel = LabelFactory.Design3.Create(headerBackground.transform, "distanceLabel", LabelStyles.Text24, Colors.Design3.Text.Disabled);
            distanceLabel.Text = I18n.Get("Distance");
            
            moreRidersSeparatorBackgroundImage = UIRect.Create<UIImage>(scrollView.Content.transform, "moreRidersSeparatorBackgroundImage");
            moreRidersSeparatorBackgroundImage.Color = Colors.Design3.Background.Canvas;
            
            moreRidersSeparatorImage = UIRect.Create<UIImage>(scrollView.Content.transform, "moreRidersSeparatorImage");
            moreRidersSeparatorImage.Sprite = Resources.Load<Sprite>("Images/Design3/icon-dots-horizontal");
            moreRidersSeparatorImage.Color = Colors.Design3.Icon.Inactive;
            moreRidersSeparatorImage.Size = new Vector2(60f, 60f);
            
            // Created hidden once and reused. Populate fills it and decides its visibility.
            userEntry = UIRect.Create<GlobalChallengeLeaderboardEntryView>(scrollView.Content.transform, "userEntry");
            userEntry.Hidden = true;
            
            exploreMoreBackgroundImage = UIRect.Create<UIImage>(scrollView.Content.transform, "exploreMoreBackgroundImage");
            exploreMoreBackgroundImage.Color = Colors.Design3.Background.Canvas;
            
            exploreMoreButton = ButtonFactory.Design3.Create(scrollView.Content.transform, "exploreMoreButton", ButtonStyles.TextLinkButton, I18n.Get("GlobalChallengeDetailLeaderboardExploreMoreLabel").ToUpperInvariant(), Resources.Load<Sprite>("Images/Design3/icon-new-window"));
            exploreMoreButton.GetComponent<SimpleButtonHoverColors>().enabled = false;
            exploreMoreButton.Image.Color = Colors.Design3.Link.Rest;
            LabelFactory.Design3.Style(exploreMoreButton.Label, LabelStyles.Text24ExtraBold);
        }

        protected override void Populate()
        {
            base.Populate();

            var data = ContentContainer.Data.Data;

            friendsOnlySwitch.IsOn = ContentContainer.Data.ShowFriendsOnly;
            // Removing before adding keeps a single subscription however many times Populate runs.
            friendsOnlySwitch.OnValueChanged.RemoveListener(ToggleFriendsOnly);
            friendsOnlySwitch.OnValueChanged.AddListener(ToggleFriendsOnly);
            
            UnitSystem unitSystem = ContentContainer.Data.UnitSystem;

            ClearOldEntries();

            bool userEntryExists = data.UserEntry != null;
            
            float teamColumnWidth = GetTeamColumnWidth();
            float userColumnWidth = GetUserColumnWidth(teamColumnWidth);
            // Subtracts a fixed 204 from the user column. For a 572 user column the name column is
            // 368.
            float nameColumnWidth = userColumnWidth - 80 - 48 - 28 - 48;
            
            for (int i = 0; i < data.Entries.Count; i++)
            {
                GlobalChallengeLeaderboardEntryView entryView = UIRect.Create<GlobalChallengeLeaderboardEntryView>(scrollView.Content.transform, $"entry{i}");
                // Marks the row whose FirebaseUid matches the current user, so it is drawn as that
                // user's row.
                bool custom = userEntryExists && data.UserEntry.FirebaseUid.Equals(data.Entries[i].FirebaseUid);

                entryView.Set(CommonColumnWidth, teamColumnWidth, nameColumnWidth, ColumnSpacing, data.Entries[i], custom, unitSystem);

                entries.Add(entryView);   
            }
            
            if (userEntryExists)
            {
                // If the user is already one of the listed entries, the pinned user row and the
                // "more riders" separator stay hidden. Otherwise they appear after the list so the
                // user still sees their own standing.
                bool userIsInLeaderboard = data.Entries.Exists(e => e.FirebaseUid.Equals(data.UserEntry.FirebaseUid));
                
                userEntry.Set(CommonColumnWidth, teamColumnWidth, nameColumnWidth, ColumnSpacing, data.UserEntry, true, unitSystem);

                userEntry.Hidden = userIsInLeaderboard;
                moreRidersSeparatorBackgroundImage.Hidden = userIsInLeaderboard;
                moreRidersSeparatorImage.Hidden = userIsInLeaderboard;
            }
            else
            {
                userEntry.Hidden = true;
                moreRidersSeparatorBackgroundImage.Hidden = true;
                moreRidersSeparatorImage.Hidden = true;
            }

            // Reassigned on each Populate. The async call is started without being awaited here.
            exploreMoreButton.Action = () => controlComponent.ExploreMoreRidersAsync().AsyncCall();
            
            NeedsLayoutChildren = true;
        }

        private void ToggleFriendsOnly(bool isOn)
        {
            // Reports the new switch state, then lets the control component act on it.
            uiAnalyticsManager.SendInteraction(this, "show-friends-only", isOn ? "on" : "off");
            
            controlComponent.ToggleFriendsOnly(isOn);
        }

        private void ClearOldEntries()
        {
            // Destroys only the list rows. userEntry and the other fixed elements stay.
            for (int i = 0; i < entries.Count; i++)
            {
                Destroy(entries[i].gameObject);
            }
            
            entries.Clear();
        }
        
        /// <summary>
        /// Uses the wider team column only if the user column can still reach its preferred width
        /// with it. For Width 2000, 2000-480-48-160-280 = 1032 &gt;= 736, so 280. For Width 1500
        /// the result is 532, so 240.
        /// </summary>
        private float GetTeamColumnWidth()
        {
            if (Width - 480f - 2 * SideMargin - CommonColumnWidth - TeamColumnPreferredWidth >= UserColumnPreferredWidth)
            {
                return TeamColumnPreferredWidth;
            }
            
            return TeamColumnCompactWidth;
        }
        
        /// <summary>
        /// Gives the user column the width that is left, clamped to 456..736. For Width 1500 with
        /// team 240: 1500-480-48-160-240 = 572, which is within range. Narrower screens get 456 and
        /// wider ones get 736.
        /// </summary>
        private float GetUserColumnWidth(float teamColumnWidth)
        {
            float userColumnWidth = Width - 480f - 2 * SideMargin - CommonColumnWidth - teamColumnWidth;

            if (userColumnWidth < UserColumnMinWidth)
            {
                return UserColumnMinWidth;
            }

            if (userColumnWidth > UserColumnPreferredWidth)
            {
                return UserColumnPreferredWidth;
            }

            return userColumnWidth;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            float teamColumnWidth = GetTeamColumnWidth();
            
            scrollView.Width = Width - LeftMargin;
            scrollView.Top = TopMargin;
            // 4*40 + 3*160 equals 480 + 160, so while the user width is not clamped the content
            // width equals Width (1500 in the example above). Clamping to the minimum makes the
            // content wider than the view.
            scrollView.Content.Width = 4 * ColumnSpacing + 3 * CommonColumnWidth + teamColumnWidth + GetUserColumnWidth(teamColumnWidth) + 2 * SideMargin;
            
            Vector2 entrySize = new Vector2(scrollView.Content.Width, EntryHeight);
            
            // Numeric columns are trimmed to their column widths, and the rider label to its text.
            positionLabel.TrimSize(80);
            riderLabel.TrimSize();
            distanceLabel.TrimSize(CommonColumnWidth);
            teamLabel.TrimSize(teamColumnWidth);
            ageLabel.TrimSize(CommonColumnWidth);
            categoryLabel.TrimSize(CommonColumnWidth);

            friendsOnlyLabel.Top = 6;
            friendsOnlyLabel.Right = LeftMargin + HorizontalSpace;
            friendsOnlySwitch.Right = friendsOnlyLabel.Left - SideMargin;
            friendsOnlySwitch.Handle.Top = 4;
            
            headerBackground.Size = entrySize;
            headerBackground.Top = 0f;
            headerBackground.Left = LeftMargin;
            
            positionLabel.CenterY = headerBackground.Height / 2f;
            riderLabel.CenterY = headerBackground.Height / 2f;
            categoryLabel.CenterY = headerBackground.Height / 2f;
            ageLabel.CenterY = headerBackground.Height / 2f;
            teamLabel.CenterY = headerBackground.Height / 2f;
            distanceLabel.CenterY = headerBackground.Height / 2f;

            positionLabel.Left = SideMargin;
            riderLabel.Left = positionLabel.Right + 16f;
            // Header columns are anchored from the right edge: distance, then team, age and
            // category, each ColumnSpacing further left. Position and rider sit at the left.
            distanceLabel.Right = headerBackground.Width - SideMargin;
            teamLabel.Right = distanceLabel.Left - ColumnSpacing;
            ageLabel.Right = teamLabel.Left - ColumnSpacing;
            categoryLabel.Right = ageLabel.Left - ColumnSpacing;
            
            float y = headerBackground.Bottom;
            
            // Each row sits 2 units below the previous element. y tracks the bottom of the last
            // placed element.
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].Left = LeftMargin;
                entries[i].Size = entrySize;
                entries[i].Top = y + 2f;

                y = entries[i].Bottom;
            }

            // Hidden elements are skipped entirely, so they leave no gap.
            if (!moreRidersSeparatorBackgroundImage.Hidden)
            {
                moreRidersSeparatorBackgroundImage.Size = entrySize;
                moreRidersSeparatorBackgroundImage.Top = y + 2f;
                moreRidersSeparatorBackgroundImage.Left = LeftMargin;
                
                moreRidersSeparatorImage.Center = moreRidersSeparatorBackgroundImage.Center;
                
                y = moreRidersSeparatorImage.Bottom;
            }

            if (!userEntry.Hidden)
            {
                userEntry.Size = entrySize;
                userEntry.Top = y + 2f;
                userEntry.Left = LeftMargin;
                
                y = userEntry.Bottom;
            }

            exploreMoreBackgroundImage.Size = entrySize;
            exploreMoreBackgroundImage.Left = LeftMargin;
            exploreMoreBackgroundImage.Top = y + 2f;

            exploreMoreButton.Center = exploreMoreBackgroundImage.Center;
            
            // needs to be set in the end, the content bounds for scrolling calculation are defined by its height
            scrollView.Height = exploreMoreBackgroundImage.Bottom;
            scrollView.Content.Height = scrollView.Height;

            // The view is 200 units taller than its content.
            Height = exploreMoreBackgroundImage.Bottom + 200f;
        }

        public override bool HasNodes()
        {
            // Offers navigation nodes only while the view is active.
            return Active;
        }

        public override void Navigation(UINavigation navigation, NavBox surroundings)
        {
            base.Navigation(navigation, surroundings);
            
            // Gamepad/keyboard navigation: the switch and the explore button link to each other
            // vertically, and moving up from the switch leaves to the surrounding top element.
            Node friendsOnlyToggleNode = navigation.Add(friendsOnlySwitch.ToggleComponent);
            Node exploreMoreButtonNode = navigation.Add(exploreMoreButton.ButtonComponent);

            friendsOnlyToggleNode.Down(exploreMoreButtonNode);
            exploreMoreButtonNode.Up(friendsOnlyToggleNode);
            friendsOnlyToggleNode.Up(surroundings.TopRect);
        }

        public override NavBox GetBorderNodes(UINavigation navigation)
        {
            // Reports the friends-only switch as this view's border node, on top of the base
            // class's box.
            NavBox defaultBox = base.GetBorderNodes(navigation);

            Node friendsOnlyToggleNode = navigation.Add(friendsOnlySwitch.ToggleComponent);
            Node exploreMoreButtonNode = navigation.Add(exploreMoreButton.ButtonComponent);
            
            return new NavBox(friendsOnlyToggleNode, defaultBox);
        }
    }
}
