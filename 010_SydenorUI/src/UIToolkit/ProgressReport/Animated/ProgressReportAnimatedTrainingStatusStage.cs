/*
 * Training-status stage. Set writes the status text and colour, the classes for a load below or
 * above the optimal range, the load-change badge, and the load value before this ride. It then
 * draws the load at that earlier value. PlayProgressAsync plays the circles animation, reveals the
 * seven-day load section and tweens the load from the earlier value to the current one through
 * SetLoadShown, which updates both the label and the bar indicator.
 */
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport.Animated
{
    public class ProgressReportAnimatedTrainingStatusStage : ProgressReportAnimatedStageWidget
    {
        private const string LoadHiddenClass = "progress-report-animated__load--hidden";
        private const string LoadBelowClass = "progress-report-animated__load--below";
        private const string LoadAboveClass = "progress-report-animated__load--above";
        private const string ChangeDownClass = "progress-report-animated__change--down";

        private const int CirclesMs = 1400;
        private const int LoadRevealMs = 600;
        private const int LoadFillMs = 1400;

        /// <summary>
        /// Passed unchanged to ProgressReportLoadIndicator.Set as the optimal zone's start and
        /// share.
        /// </summary>
        private const float OptimalZoneStart = 0.2f;
        private const float OptimalZoneShare = 0.6f;

        private readonly LottieImage circles;
        private readonly Label statusLabel;
        private readonly VisualElement sevenDayLoad;
        private readonly Label loadValueLabel;
        private readonly VisualElement loadChange;
        private readonly Label loadChangeValueLabel;
        private readonly VisualElement loadBar;
        private readonly VisualElement loadZoneGlow;
        private readonly VisualElement loadOptimalZone;
        private readonly VisualElement loadIndicator;

        private ProgressReportTrainingInsightsViewModel trainingInsights;
        /// <summary>
        /// Starting point of the load tween, derived in Set.
        /// </summary>
        private int previousLoad;

        public ProgressReportAnimatedTrainingStatusStage(VisualElement root) : base(root)
        {
            var mainInfo = root.AssertQ("MainInfo");
            circles = mainInfo.AssertQ<LottieImage>("Circles");
            statusLabel = mainInfo.AssertQ<Label>("StatusLabel");

            sevenDayLoad = root.AssertQ("SevenDayLoad");
            loadValueLabel = sevenDayLoad.AssertQ<Label>("Label");
            loadChange = sevenDayLoad.AssertQ("Change");
            loadChangeValueLabel = loadChange.AssertQ<Label>("Value");
            loadBar = sevenDayLoad.AssertQ("LoadBar");
            loadZoneGlow = loadBar.AssertQ("ZoneGlow");
            loadOptimalZone = loadBar.AssertQ("OptimalZone");
            loadIndicator = loadBar.AssertQ("Indicator");
        }

        public void Set(ProgressReportTrainingInsightsViewModel trainingInsights)
        {
            this.trainingInsights = trainingInsights;

            var trainingStatus = trainingInsights.TrainingStatus;
            // A null status label leaves the text null.
            statusLabel.text = trainingStatus.Label?.ToUpper();
            statusLabel.style.color = trainingStatus.Color;
            circles.Tint = trainingStatus.Color;

            // The below and above classes are set separately, each from its own flag.
            sevenDayLoad.EnableInClassList(LoadBelowClass, trainingInsights.IsBelowOptimalLoad);
            sevenDayLoad.EnableInClassList(LoadAboveClass, trainingInsights.IsAboveOptimalLoad);

            loadBar.SetDisplay(trainingInsights.HasOptimalLoad);

            var loadChange = trainingInsights.SevenDayLoadChange;
            // A null change hides the badge, and the lifted comparison with zero is false.
            // Examples: a change of 12 gives "+12", -5 gives "-5" and 0 gives "+0".
            this.loadChange.SetDisplay(loadChange.HasValue);
            this.loadChange.EnableInClassList(ChangeDownClass, loadChange < 0);
            loadChangeValueLabel.text = loadChange >= 0 ? $"+{loadChange:N0}" : $"{loadChange:N0}";

            // For a load of 250 and a change of +30, the previous load is 220, so the tween counts
            // from 220 to 250. With no change the previous load equals the current one and the bar
            // stays still.
            previousLoad = trainingInsights.SevenDayLoad - (loadChange ?? 0);
            // Shows the starting state at once, before the stage plays.
            SetLoadShown(0f);
        }

        protected override async Task PlayProgressAsync(CancellationToken token)
        {
            // The progress phase lasts about 3400 ms of shown time in total: 1400 for the circles,
            // 600 to reveal the load section and 1400 to fill it.
            circles.Play();
            await Delay(CirclesMs, token);

            sevenDayLoad.RemoveFromClassList(LoadHiddenClass);
            await Delay(LoadRevealMs, token);

            await Tween(LoadFillMs, SetLoadShown, token);
        }

        private void SetLoadShown(float t)
        {
            // The load is interpolated as a float. The label rounds it to a whole number, while
            // the indicator receives the unrounded value.
            var load = Mathf.Lerp(previousLoad, trainingInsights.SevenDayLoad, t);

            loadValueLabel.text = Mathf.RoundToInt(load).ToString("N0");
            ProgressReportLoadIndicator.Set(loadIndicator, loadOptimalZone, loadZoneGlow, OptimalZoneStart, OptimalZoneShare, trainingInsights, load);
        }
    }
}
