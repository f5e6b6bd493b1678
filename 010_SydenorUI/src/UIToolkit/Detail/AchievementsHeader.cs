/*
 * Fills an achievements summary header from a loaded header container. It shows overall points as
 * a progress bar with earned and total labels, completed and total counts for indoor and outdoor
 * achievements, and a completed-challenges count. The root-only constructor looks up each element
 * by name once and registers Set as the container-loaded callback. The other constructor also
 * binds a container straight away. Set only writes the latest view model into the cached elements,
 * so it can run again on each reload.
 */
using Sydenor.Backend.Achievement.Model;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class AchievementsHeader : DetailContainerScript
    {
        private readonly ProgressBar progressBar;

        private readonly Label doneLabel;
        private readonly Label totalLabel;

        private readonly Label indoorDoneLabel;
        private readonly Label indoorTotalLabel;

        private readonly Label outdoorDoneLabel;
        private readonly Label outdoorTotalLabel;

        private readonly Label challengesDoneLabel;

        /// <summary>
        /// Chains to the root-only constructor first, so the Set callback is registered and the
        /// elements are found before InitContainer binds the container.
        /// </summary>
        public AchievementsHeader(VisualElement root, DetailPageHeaderContainer<AchievementsScreenHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }
        
        public AchievementsHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<AchievementsScreenHeaderViewModel>>(Set);

            // Labels named Done and Total appear under several parents, so each lookup is scoped
            // to its group element rather than to root.
            var progressView = root.AssertQ("ProgressView");
            progressBar = progressView.AssertQ<ProgressBar>("ProgressBar");
            doneLabel = progressView.AssertQ<Label>("Done");
            totalLabel = progressView.AssertQ<Label>("Total");

            var totalsBox = root.AssertQ("TotalsBox");

            var indoor = totalsBox.AssertQ("Indoor");
            indoorDoneLabel = indoor.AssertQ<Label>("Done");
            indoorTotalLabel = indoor.AssertQ<Label>("Total");
            
            var outdoor = totalsBox.AssertQ("Outdoor");
            outdoorDoneLabel = outdoor.AssertQ<Label>("Done");
            outdoorTotalLabel = outdoor.AssertQ<Label>("Total");
            
            var challenges = totalsBox.AssertQ("Challenges");
            challengesDoneLabel = challenges.AssertQ<Label>("Done");
        }

        private void Set(DetailPageHeaderContainer<AchievementsScreenHeaderViewModel> container)
        {
            var data = container.Data;
            
            // The bar is scaled to total points. For example, 30 earned of 120 total shows a
            // quarter-filled bar with the labels 30 and 120.
            progressBar.highValue = data.AchievementsPointsTotal;
            progressBar.value = data.AchievementsPointsEarned;
            doneLabel.text = data.AchievementsPointsEarned.ToString();
            totalLabel.text = data.AchievementsPointsTotal.ToString();

            indoorDoneLabel.text = data.IndoorAchievementsCountCompleted.ToString();
            indoorTotalLabel.text = data.IndoorAchievementsCountTotal.ToString();

            outdoorDoneLabel.text = data.OutdoorAchievementsCountCompleted.ToString();
            outdoorTotalLabel.text = data.OutdoorAchievementsCountTotal.ToString();

            // The Challenges group has only a Done label, with no total beside it.
            challengesDoneLabel.text = data.CompletedChallengesCount.ToString();
        }
    }
}
