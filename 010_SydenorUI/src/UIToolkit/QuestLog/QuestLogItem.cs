/*
 * Fills one quest row of the quest log from a QuestData: title, description, reward coins,
 * optional goal progress and one of three action states. A quest counts as claimed once UnlockedAt
 * is later than DateTime.MinValue. It counts as done when it is claimed or claimable; a done row
 * gets a struck-through title and the "done" class. Claiming goes through the callback passed in.
 * The call-to-action path opens the quest's deep link through the DeepLinkProcessor resolved from
 * the IoC container.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Goal.Model;
using Sydenor.Backend.Http.DeepLink;
using Sydenor.Backend.QuestLog.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.QuestLog {
    public class QuestLogItem : UitkTemplateScript {
        public QuestLogItem(VisualElement root, QuestData data, Func<QuestData, Task> claimCallback) : base(root) {
            var background = root.AssertQ("Background");
            var title = root.AssertQ<Label>("Title");
            var text = root.AssertQ<Label>("Text");
            var reward = root.AssertQ("Reward").AssertQ<Label>("Value");
            var collect = root.AssertQ("Action").AssertQ<Button>("Collect");
            var cta = root.AssertQ("Action").AssertQ<Button>("Cta");
            var collected = root.AssertQ("Action").AssertQ<Label>("Collected");

            // A default UnlockedAt of DateTime.MinValue marks an unclaimed quest; any later
            // timestamp means the reward was already collected.
            var claimed = data.UnlockedAt > DateTime.MinValue;
            var done = claimed || data.IsClaimable;
            
            title.text = done ? $"<s>{data.Title}</s>" : data.Title;
            text.SetTextOrHide(data.Description);

            SetProgress(data);

            reward.text = $"+{data.Coins}";

            background.EnableInClassList("done", done);

            // At most one of the three action elements stays visible, and the call-to-action
            // button is also hidden when the quest has no deep link.
            if (claimed) {
                collect.SetDisplay(false);
                cta.SetDisplay(false);
                collected.SetDisplay(true);
            } else if (data.IsClaimable) {
                collected.SetDisplay(false);
                cta.SetDisplay(false);
                collect.SetDisplay(true);
                // The handler awaits the claim callback with this quest's data.
                collect.AsyncClicked(async () => {
                    await claimCallback?.Invoke(data);
                }, $"{data.Id}/claim");
            } else {
                collected.SetDisplay(false);
                collect.SetDisplay(false);
                cta.text = data.GetCtaButtonText().ToUpper();
                cta.SetDisplay(!string.IsNullOrEmpty(data.GetCtaDeepLink()));
                cta.Clicked(() => {
                    CtaClicked(data.GetCtaDeepLink());
                }, $"{data.Id}/invoke");
            }
        }

        private void CtaClicked(string deepLinkUrl) {
            // Empty links are dropped before building a Uri, which does not accept an empty
            // string.
            if (string.IsNullOrEmpty(deepLinkUrl)) {
                return;
            }
            IoC.Get<DeepLinkProcessor>().ProcessDeepLink(new Uri(deepLinkUrl), false);
        }

        private void SetProgress(QuestData data) {
            var righthandSide = Root.AssertQ("Progress");
            var progress = righthandSide.AssertQ<ProgressBar>("ProgressBar");
            var done = righthandSide.AssertQ<Label>("Done");
            var goal = righthandSide.AssertQ<Label>("Goal");

            // A null Goals list counts as zero goals, and the panel shows only for quests with two
            // or more goals. For example, 3 goals with 2 completed gives a bar at 2 of 3 and the
            // labels "2" and "3".
            var numberOfGoals = data.Goals?.Count ?? 0;
            var numberOfCompletedGoals = data.GetCompletedGoals();
            righthandSide.SetDisplay(numberOfGoals > 1);
            if (numberOfGoals > 1) {
                progress.highValue = numberOfGoals;
                progress.value = numberOfCompletedGoals;
                done.text = numberOfCompletedGoals.ToString();
                goal.text = numberOfGoals.ToString();
            }
        }
    }
}
