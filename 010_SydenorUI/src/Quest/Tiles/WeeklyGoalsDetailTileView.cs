/*
 * Fills a quest-screen tile that sums up the week's goals. Initialize runs once to build the
 * joined and done tags, the title and a progress bar child. Set then picks a background texture
 * from the goal states, refreshes the texts and attribute rows from a WeeklyGoalsFormatter, and
 * shows either the tags or the bar depending on whether goals and reward are all complete.
 * LayoutChildren stretches the gradient and pins the bar near the bottom.
 */
using Sydenor.UI.Common.Formatting;
using System;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.Backend.WeeklyGoal.Content;
using Sydenor.Backend.WeeklyGoal.Model;
using static Sydenor.UI.Common.Consts.Colors;
using static Sydenor.UI.Common.Formatting.ApiFormatters;
using Sydenor.UI.Common.Tiles;
using Sydenor.UI.Common.Tiles.Widgets;
using Sydenor.UI.Common.Views;
using Sydenor.UI.Quest.Common;
using PeldaRia.UI;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Quest.Tiles
{
    public class WeeklyGoalsDetailTileView : AdvancedTileView, ISettableTile<WeeklyGoalsTileContainer>
    {
        private const string CollectRewardImage = "Images/Design3/WeeklyGoals/collectRewardBackground";
        private const string AllTasksDoneImage = "Images/Design3/WeeklyGoals/allDoneBackground";
        private const string TasksRemainingImage = "Images/Design3/WeeklyGoals/tasksToDoBackground";
        private ProgressBarView progressBarView;
        private TileTagView joinedTagView;
        private TileTagView completedTagView;

        /// <summary>
        /// Narrows the base tile's data to WeeklyGoalsTileContainer; the as-cast yields null when
        /// the base holds any other type.
        /// </summary>
        public new WeeklyGoalsTileContainer Data
        {
            get => base.Data as WeeklyGoalsTileContainer;
            set => base.Data = value;
        }

        protected override void Initialize()
        {
            base.Initialize();
            joinedTagView = AddTag("Images/Design3/icon-yes", I18n.Get("JoinedTag").ToUpper(),
                Design3.NonContextual.Eucalyptus.Default,
                Design3.NonContextual.DarkInkBlue.Default,
                Design3.NonContextual.DarkInkBlue.Default);
            completedTagView = AddTag("Images/Design3/icon-yes", I18n.Get("DoneTag").ToUpper(),
                Design3.NonContextual.JonquilYellow.Default, Design3.NonContextual.DarkInkBlue.Default,
                Design3.NonContextual.DarkInkBlue.Default);
            SetTitle(I18n.Get("WeeklyGoalsTitle"));
            progressBarView = UIRect.Create<ProgressBarView>(transform, "progressBarView");
        }

        public void Set(WeeklyGoalsTileContainer dataContainer, UnitSystem unitSystem)
        {
            SetDetailPageAddress(new WeeklyGoalsDetailScreenAddress());
            var goals = dataContainer.Data.Data;
            var rewardSent = dataContainer.Data.RewardClaimable;


            // The claim background takes priority over the completed one: a claimable goal or the
            // container's RewardClaimable flag selects it, even when every goal is done.
            var hasClaimableRewards = goals.Any(g => g.IsClaimable) || rewardSent;
            // A CompletedAt later than DateTime.MinValue, the unset DateTime default, marks a goal
            // as done. On an empty list TrueForAll yields true, so the all-done background is
            // shown unless rewardSent is set.
            var allGoalsCompleted = goals.TrueForAll(g => g.CompletedAt > DateTime.MinValue);


            if (hasClaimableRewards)
            {
                backgroundImage.Texture = Resources.Load<Texture>(CollectRewardImage);
            }
            else if (allGoalsCompleted)
            {
                backgroundImage.Texture = Resources.Load<Texture>(AllTasksDoneImage);
            }
            else
            {
                backgroundImage.Texture = Resources.Load<Texture>(TasksRemainingImage);
            }

            // The background is set before this check, so an empty goal list still updates it,
            // while tags, subtitle, attributes and progress bar keep what the previous Set left.
            if (goals.IsNullOrEmpty())
            {
                return;
            }

            // The subtitle's end text uses only the first goal's AvailableTo.
            var endDate = goals.First().AvailableTo;
            // Tags

            joinedTagView.Set(I18n.Get("JoinedTag").ToUpper());
            completedTagView.Set(I18n.Get("DoneTag").ToUpper());
            SetTitle(I18n.Get("WeeklyGoalsTitle"));
            SetSubtitle(WeeklyGoalTimeHelper.GetWeeklyGoalEndText(endDate));
            var reward = dataContainer.Data.Reward;
            var progressFormatters = new WeeklyGoalsFormatter(goals, reward);
            // Clearing first keeps repeated Set calls from appending duplicate attribute rows.
            ClearAttributes();
            // Attributes
            AddAttribute(progressFormatters.Progress);
            AddAttribute(progressFormatters.Coins);
            AddAttribute(progressFormatters.Experience);

            // Tag and progress-bar visibility follow this combined check on goals and reward, not
            // the allGoalsCompleted flag that chose the background.
            var allCompleted = (goals, reward).AllComplete();

            joinedTagView.Active = !allCompleted;
            completedTagView.Active = allCompleted;
            // Passes the goal count and the number of goals with a completion time; five goals
            // with three completed gives Set(5, 3).
            progressBarView.Set(goals.Count, goals.Count(g => g.CompletedAt > DateTime.MinValue));
            progressBarView.Active = !allCompleted;
        }

        private void LayoutProgressView()
        {
            // Width minus 48 with Left at 24 leaves a 24-unit margin on both sides, and Bottom
            // uses the same 24-unit inset from Height.
            progressBarView.Width = Width - 48;
            progressBarView.TrimHeight();
            progressBarView.Left = 24;
            progressBarView.Bottom = Height - 24;
            progressBarView.NeedsLayoutChildren = true;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            backgroundGradient.Size = Size;
            LayoutProgressView();
        }
    }
}
