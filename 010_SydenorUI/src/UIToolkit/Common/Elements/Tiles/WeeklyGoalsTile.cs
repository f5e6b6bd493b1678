/*
 * Fills a weekly goals tile from a view model. Set derives the reward and done states from the
 * goal list and the reward flag, then toggles background classes and writes the count text. It
 * then adds the state tag, the totals attributes and the segmented progress, and sets a click
 * action that pushes the weekly goals detail screen. The tag, attribute and progress steps each
 * return early when the template lacks that part.
 */
using System;
using System.Linq;

using Caliburn.Micro;

using NLog;

using SoldeTia.Bff.Model.Content.Response;

using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Goal.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.WeeklyGoal.Content;
using Sydenor.Backend.WeeklyGoal.Model;

using UnityEngine.UIElements;

using static Sydenor.UI.Common.Consts.Colors.Design3.NonContextual;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Parts;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class WeeklyGoalsTile : Tile
    {
        private readonly Label             count;
        private readonly SegmentedProgress progress;

        public WeeklyGoalsTile(TileSizeType sizeType,
                               WeeklyGoalsViewModel data = null)
            : this(UitkTileAssets.GetWeeklyGoalsTile(sizeType).CloneTree(),
                   data)
        {}

        public WeeklyGoalsTile(VisualElement root,
                               WeeklyGoalsViewModel data = null)
            : base(root)
        {
            count = root.AssertQ<Label>("CountLabel");

            // The segmented progress element is optional in the template; when it is missing,
            // progress stays null and SetProgress does nothing.
            VisualElement m_progressElement = root.Q("SegmentedProgress");
            progress                        = m_progressElement == null
                                                  ? null
                                                  : new SegmentedProgress(m_progressElement);

            if (data != null)
            {
                Set(data);
            }
        }

        public void Set(WeeklyGoalsViewModel data)
        {
            Analytics = data.Analytics;

            var g = data.Data;

            bool hasReward = data.RewardClaimable;

            // True when any goal is claimable or the weekly reward is claimable. It selects the
            // reward class and the collect text ahead of every other state.
            bool allClaimed = g.Any(x => x.IsClaimable) || hasReward;

            // A CompletedAt of DateTime.MinValue marks an unfinished goal. With three goals where
            // one is claimable and one has a completion time, the count is 1.
            int incompleteCount = g.Count(x => x.IsClaimable == false
                                               && x.CompletedAt == DateTime.MinValue);

            // TrueForAll returns true on an empty list, so a week with no goals counts as all
            // done.
            bool allDone = g.TrueForAll(x => x.CompletedAt > DateTime.MinValue);

            background.EnableInClassList("reward", allClaimed);
            // The done class is applied only when the reward class is not, so the two never appear
            // together.
            background.EnableInClassList("done",   allDone && !allClaimed);

            count.text = GetCountText(allClaimed, allDone, incompleteCount);

            AddTags(data);
            AddAttributes(data);
            SetProgress(data);

            SetClickAction();

            Root.DeactivateChildrenPicking();
        }

        public void SetClickAction()
        {
            ClickAction = () => { Screens.Push(new WeeklyGoalsDetailScreenAddress()); };
        }

        private void AddTags(WeeklyGoalsViewModel data)
        {
            if (tags == null)
            {
                return;
            }

            // A single tag is added: done when AllComplete holds for the goals and reward
            // together, joined otherwise.
            if ((data.Data, data.Reward).AllComplete())
            {
                string doneText = I18n.Get("DoneTag");
                AddTag(doneText, JonquilYellow.Default, DarkInkBlue.Default, "Images/Vector/icon-yes-bold", DarkInkBlue.Default);
            }
            else
            {
                string joinedText = I18n.Get("JoinedTag");
                AddTag(joinedText, Eucalyptus.Default, DarkInkBlue.Default, "Images/Vector/icon-yes-bold", DarkInkBlue.Default);
            }
        }

        private void AddAttributes(WeeklyGoalsViewModel data)
        {
            if (attributes == null)
            {
                return;
            }

            var g = data.Data;
            var r = data.Reward;

            // Each total adds every goal's amount and the reward's amount. For goals worth 10 and
            // 20 coins and a reward worth 50, the total is 80. A total of zero skips that
            // attribute.
            int totalCoins = g.Sum(x => x.CoinsForCompletion) + r.CoinsForCompletion;
            int totalXp    = g.Sum(x => x.ExperienceForCompletion) + r.ExperienceForCompletion;

            AddAttribute(new WeeklyGoalsProgress(data.Data).GetFormattedValue(), "Images/Vector/icon-yes-circle");

            if (totalCoins > 0)
            {
                AddAttribute(new Coins(totalCoins).GetFormattedValue(),
                             "Images/Vector/icon-coin",
                             JonquilYellow.Default);
            }

            if (totalXp > 0)
            {
                AddAttribute(new Experience(totalXp).GetFormattedValue(),
                             "Images/Vector/icon-xp",
                             Eucalyptus.Default);
            }
        }

        private void SetProgress(WeeklyGoalsViewModel data)
        {
            if (progress == null)
            {
                return;
            }

            var g = data.Data;

            // Passes the total goal count and the number with a completion time, for example 5 and
            // 3.
            progress.SetProgress(g.Count, g.Count(x => x.CompletedAt > DateTime.MinValue));
        }

        private string GetCountText(bool claimReady,
                                    bool allDone,
                                    int  remainingTasks)
        {
            // Checked in priority order: a reward to collect, then all done, then the number of
            // remaining goals.
            if (claimReady)
            {
                return I18n.Get("WeeklyGoalsRewardToCollect");
            }

            if (allDone)
            {
                return I18n.Get("WeeklyGoalsAllGoalsCompleted");
            }

            return I18n.Get("WeeklyGoalsGoalsRemaining", remainingTasks);
        }
    }
}
