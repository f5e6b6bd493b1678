/*
 * Lists up to three challenges and, in turn, animates the ones that progressed during the ride,
 * each followed by a star burst. Set clones one item per challenge from a template and puts
 * challenges without ride progress straight into their final state. PlayProgressAsync then tweens
 * only the remaining items.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedChallengesStage : ProgressReportAnimatedStageWidget
    {
        private const string SpacedChallengeClass = "progress-report-animated__challenge--spaced";

        private const int MaxChallenges = 3;
        private const int ItemGapMs = 500;

        private readonly VisualElement challengeList;
        private readonly VisualTreeAsset challengeAsset;
        private readonly LottieImage stars;

        private readonly System.Collections.Generic.List<ProgressReportAnimatedChallengeItem> items = new();

        public ProgressReportAnimatedChallengesStage(VisualElement root) : base(root)
        {
            challengeList = root.AssertQ("ChallengeList");
            // The list's first child serves only as the item template and is removed before the
            // items are added.
            challengeAsset = challengeList[0].GetTemplate();
            challengeList.Clear();
            stars = root.AssertQ<LottieImage>("Stars");
        }

        public void Set(ProgressReportChallengesViewModel challenges)
        {
            challengeList.Clear();
            items.Clear();
            foreach (var challenge in System.Linq.Enumerable.Take(challenges.Challenges, MaxChallenges))
            {
                var item = new ProgressReportAnimatedChallengeItem(challengeAsset.CloneTree());
                item.Root.EnableInClassList(SpacedChallengeClass, items.Count > 0);
                item.Set(challenge);
                // Challenges without ride progress are never animated, so they are shown complete
                // at once.
                if (!item.HasProgressInRide)
                    item.SetGainShown(1f);
                challengeList.Add(item.Root);
                items.Add(item);
            }
        }

        protected override async Task PlayProgressAsync(CancellationToken token)
        {
            // Only progressed items are animated, one after another with a gap, and each uses its
            // own fill time.
            var progressed = System.Linq.Enumerable.Where(items, x => x.HasProgressInRide).ToList();
            for (var i = 0; i < progressed.Count; i++)
            {
                if (i > 0)
                    await Delay(ItemGapMs, token);
                await Tween(progressed[i].FillMs, progressed[i].SetGainShown, token);
                // The burst plays at the item's last newly gained segment or its first newly
                // completed bar.
                PlayBurstAt(stars, progressed[i].GetBurstTarget());
            }
        }
    }
}
