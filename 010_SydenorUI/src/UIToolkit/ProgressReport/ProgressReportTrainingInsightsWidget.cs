/*
 * Fills the training insights card: a status label and animated circles tinted with the status
 * color, an optional recovery score, and the seven-day load with its change and a load bar. The
 * card starts hidden. Set shows it only when the view model is present and has a training status;
 * otherwise it hides it and stops the animation. Placing the bar's indicator, optimal zone and
 * glow is left to ProgressReportLoadIndicator, which receives the fixed zone bounds below.
 */
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport;

public class ProgressReportTrainingInsightsWidget : UitkTemplateScript
{

    private const string LoadBelowClass = "progress-report-training-insights__load--below";
    private const string LoadAboveClass = "progress-report-training-insights__load--above";
    private const string ChangeDownClass = "progress-report-training-insights__change--down";
    private const string NoOptimalLoadClass = "progress-report-training-insights__load--no-optimal";

    /// <summary>
    /// The optimal zone starts at 0.218 of the bar and covers 0.564 of it, so it ends at 0.782.
    /// </summary>
    private const float OptimalZoneStart = 0.218f;
    private const float OptimalZoneShare = 0.564f;

    private readonly LottieImage statusCircles;
    private readonly Label statusLabel;
    private readonly VisualElement recovery;
    private readonly Label recoveryValueLabel;
    private readonly Label recoveryLevelLabel;

    private readonly VisualElement sevenDayLoad;
    private readonly Label loadValueLabel;
    private readonly VisualElement loadChange;
    private readonly Label loadChangeValueLabel;
    private readonly VisualElement loadZoneGlow;
    private readonly VisualElement loadOptimalZone;
    private readonly VisualElement loadIndicator;

    public ProgressReportTrainingInsightsWidget(VisualElement root) : base(root)
    {
        var status = root.AssertQ("TrainingStatus").AssertQ("Status");
        statusCircles = status.AssertQ<LottieImage>("Circles");
        statusLabel = status.AssertQ<Label>("StatusLabel");

        recovery = status.AssertQ("Recovery");
        var score = recovery.AssertQ("Score");
        recoveryValueLabel = score.AssertQ<Label>("Value");
        recoveryLevelLabel = score.AssertQ<Label>("Level");

        sevenDayLoad = root.AssertQ("SevenDayLoad");
        loadValueLabel = sevenDayLoad.AssertQ<Label>("Label");
        loadChange = sevenDayLoad.AssertQ("Change");
        loadChangeValueLabel = loadChange.AssertQ<Label>("Value");

        var loadBar = sevenDayLoad.AssertQ("LoadBar");
        loadZoneGlow = loadBar.AssertQ("ZoneGlow");
        loadOptimalZone = loadBar.AssertQ("OptimalZone");
        loadIndicator = loadBar.AssertQ("Indicator");

        // The card stays hidden until Set receives data with a training status.
        SetDisplay(false);
    }

    public void Set(ProgressReportTrainingInsightsViewModel trainingInsights)
    {
        // A null view model and a false HasTrainingStatus are both handled as no data.
        if (trainingInsights?.HasTrainingStatus != true)
        {
            SetDisplay(false);
            // The looping circles animation is stopped while the card is hidden.
            statusCircles.Stop();

            return;
        }

        SetDisplay(true);

        SetTrainingStatus(trainingInsights);
        SetSevenDayLoad(trainingInsights);
    }

    private void SetTrainingStatus(ProgressReportTrainingInsightsViewModel trainingInsights)
    {
        var status = trainingInsights.TrainingStatus;

        // A null status label leaves the text null instead of throwing.
        statusLabel.text = status.Label?.ToUpper();
        statusLabel.style.color = new StyleColor(status.Color);

        statusCircles.Tint = status.Color;
        statusCircles.Play();

        var recovery = trainingInsights.Recovery;
        // Without recovery data the recovery block is hidden and its labels keep their old text.
        this.recovery.SetDisplay(recovery != null);

        if (recovery == null) return;

        // N0 rounds to a whole number with group separators in the current culture, for example
        // 1234.6 becomes 1,235 in English.
        recoveryValueLabel.text = recovery.Value.ToString("N0");
        recoveryValueLabel.style.color = new StyleColor(recovery.Color);

        recoveryLevelLabel.text = recovery.Label;
        recoveryLevelLabel.style.color = new StyleColor(recovery.Color);
    }

    private void SetSevenDayLoad(ProgressReportTrainingInsightsViewModel trainingInsights)
    {
        // The three load classes follow the view model flags one by one, so the USS decides how
        // they combine.
        sevenDayLoad.EnableInClassList(LoadBelowClass, trainingInsights.IsBelowOptimalLoad);
        sevenDayLoad.EnableInClassList(LoadAboveClass, trainingInsights.IsAboveOptimalLoad);
        sevenDayLoad.EnableInClassList(NoOptimalLoadClass, !trainingInsights.HasOptimalLoad);

        loadValueLabel.text = trainingInsights.SevenDayLoad.ToString("N0");

        // The change is nullable: when it is null the block is hidden, the down class is off, and
        // the label text is empty. Otherwise 12 shows as +12, 0 as +0 and -5 as -5.
        var change = trainingInsights.SevenDayLoadChange;
        loadChange.SetDisplay(change != null);
        loadChange.EnableInClassList(ChangeDownClass, change < 0);
        loadChangeValueLabel.text = change >= 0 ? $"+{change:N0}" : $"{change:N0}";

        ProgressReportLoadIndicator.Set(
            loadIndicator,
            loadOptimalZone,
            loadZoneGlow,
            OptimalZoneStart,
            OptimalZoneShare,
            trainingInsights,
            trainingInsights.SevenDayLoad);
    }
}
