/*
 * Weekly-quests stage. It builds one row per quest from a template taken from the first child of
 * the Quests element. During play it tweens only the quests that advanced this ride, one at a time
 * with a gap between them. When a quest completes during the ride, it plays the stars burst at the
 * end of that quest's bar fill.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedWeeklyQuestsStage : ProgressReportAnimatedStageWidget
    {
        private const string SpacedQuestClass = "progress-report-animated__quest--spaced";

        private const int ItemGapMs = 500;

        private readonly VisualElement quests;
        private readonly VisualTreeAsset questAsset;
        private readonly LottieImage stars;
        private readonly List<ProgressReportAnimatedWeeklyQuestItem> items = new List<ProgressReportAnimatedWeeklyQuestItem>();

        public ProgressReportAnimatedWeeklyQuestsStage(VisualElement root) : base(root)
        {
            quests = root.AssertQ("Quests");
            // The Quests element must have at least one child in the markup. That child's template
            // is kept for cloning, and the placeholder is then removed.
            questAsset = quests[0].GetTemplate();
            quests.Clear();

            stars = root.AssertQ<LottieImage>("Stars");
        }

        public void Set(ProgressReportWeeklyQuestsViewModel weeklyQuests)
        {
            // Both lists are emptied so each Set rebuilds every row from scratch.
            quests.Clear();
            items.Clear();

            for (var i = 0; i < weeklyQuests.Quests.Count; i++)
            {
                var item = new ProgressReportAnimatedWeeklyQuestItem(questAsset.CloneTree());
                // Every row except the first gets the spacing class.
                item.Root.EnableInClassList(SpacedQuestClass, i > 0);
                item.Set(weeklyQuests.Quests[i]);
                if (!item.HasProgressInRide)
                {
                    // Quests with no progress this ride jump straight to their final state,
                    // because PlayProgressAsync never tweens them.
                    item.SetGainShown(1f);
                }

                quests.Add(item.Root);
                items.Add(item);
            }
        }

        protected override async Task PlayProgressAsync(CancellationToken token)
        {
            // With three quests of which only the second advanced, the stage runs one tween and no
            // gap.
            var progressed = items.Where(x => x.HasProgressInRide).ToList();

            for (var i = 0; i < progressed.Count; i++)
            {
                if (i > 0)
                {
                    await Delay(ItemGapMs, token);
                }

                // Each tween lasts as long as that quest bar's FillMs.
                await Tween(progressed[i].FillMs, progressed[i].SetGainShown, token);

                if (progressed[i].CompletedInRide)
                {
                    // Fired after the tween, when the fill has reached its end.
                    PlayBurstAt(stars, progressed[i].BarFill);
                }
            }
        }
    }
}
