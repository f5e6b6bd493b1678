/*
 * Shows a promotion for the companion app in one of two variants: a preview of this ride's
 * training load, or a locked panel of training insights. Each variant has a button that raises
 * GetCompAppClicked, wired with its own identifier string. At construction, a
 * ProgressReportTrainingInsightsWidget fills the locked panel once with fixed values, so the panel
 * appears populated. After that, Set only picks the variant and writes the ride load.
 */
using System;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using static Sydenor.UI.UIToolkit.Common.Elements.ButtonExtensions;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportCompAppPromoWidget : UitkTemplateScript
    {
        private const string MobileClass = "progress-report-comp-app-promo--mobile";

        public event Action GetCompAppClicked;

        private readonly VisualElement trainingLoadPreview;
        private readonly Label thisRideTitle;
        private readonly Label thisRideValueLabel;
        private readonly VisualElement lockedTrainingInsights;

        public ProgressReportCompAppPromoWidget(VisualElement root, bool isMobile)
            : base(root)
        {
            // The mobile class is set once here; Set does not change it.
            root.EnableInClassList(MobileClass, isMobile);
            trainingLoadPreview = root.AssertQ("TrainingLoadPreview");
            var thisRide = trainingLoadPreview.AssertQ("ThisRide");
            thisRideTitle = thisRide.AssertQ<Label>("Title");
            thisRideValueLabel = thisRide.AssertQ("Value").AssertQ<Label>("Label");
            trainingLoadPreview.AssertQ<Button>("GetCompAppButton")
                .Clicked(() => GetCompAppClicked?.Invoke(), "comp-app-promo/training-load-preview/get-comp-app");

            lockedTrainingInsights = root.AssertQ("LockedTrainingInsights");
            lockedTrainingInsights.AssertQ<Button>("GetCompAppButton")
                .Clicked(() => GetCompAppClicked?.Invoke(), "comp-app-promo/locked-training-insights/get-comp-app");
            SetMockedTrainingInsights(lockedTrainingInsights.AssertQ("MockedTrainingInsights"));
            SetDisplay(false);
        }

        public void Set(ProgressReportCompAppPromoViewModel compAppPromo)
        {
            // A null view model hides the whole widget and leaves every inner element as it was.
            SetDisplay(compAppPromo != null);
            if (compAppPromo == null)
            {
                return;
            }

            // Any variant other than the training load preview shows the locked insights instead.
            var isTrainingLoadPreview = compAppPromo.Variant == ProgressReportCompAppPromoVariant.TrainingLoadPreview;
            trainingLoadPreview.SetDisplay(isTrainingLoadPreview);
            lockedTrainingInsights.SetDisplay(!isTrainingLoadPreview);
            // Without a ride load, the title is hidden and the value reads "0".
            thisRideTitle.SetDisplay(compAppPromo.RideTrainingLoad.HasValue);
            thisRideValueLabel.text = compAppPromo.RideTrainingLoad?.ToString("N0") ?? "0";
        }

        private static void SetMockedTrainingInsights(VisualElement mocked)
        {
            var trainingInsights = new ProgressReportTrainingInsightsWidget(mocked);
            // These fixed values feed only the locked panel; no view model passed to Set reaches
            // it.
            trainingInsights.Set(new ProgressReportTrainingInsightsViewModel(
                new TrainingInsightsContractData { Last7DaysTrainingLoad = 225 },
                new TrainingInsightsContractData
                {
                    TrainingScore = new TrainingScoreContractData
                    {
                        Value = 50,
                        Label = "Productive",
                        Color = "#34D49C"
                    },
                    RecoveryScore = new TrainingScoreContractData
                    {
                        Value = 39,
                        Label = "moderate",
                        Color = "#D6AE00"
                    },
                    Last7DaysTrainingLoad = 319
                }));
            // Stopping the Circles animation keeps the locked panel still.
            mocked.AssertQ<Common.Elements.Image.LottieImage>("Circles").Stop();
        }
    }
}
