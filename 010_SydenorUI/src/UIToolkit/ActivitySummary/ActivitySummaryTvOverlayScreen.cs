/*
 * Overlay over the activity summary with two choices, Continue and Analyze; each closes the
 * overlay and then invokes the callback the owner assigned. Continue fires a close analytics event
 * that records whether Analyze was chosen. Focus starts on Continue, left and right move between
 * the buttons, and Escape moves focus back to Continue instead of closing.
 */
using System;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class ActivitySummaryTvOverlayScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private Button continueButton;
        private Button analyzeButton;

        /// <summary>
        /// Set only by Analyze and reported in the Continue analytics event.
        /// </summary>
        private bool analyzed;

        public override string AnalyticName => "activity-summary/tv-overlay";
        
        /// <summary>
        /// Both callbacks are invoked without a null check, so they must be assigned before either
        /// button can be clicked.
        /// </summary>
        public Action CloseSummaryAction { get; set; }
        public Action AnalyzeSummaryAction { get; set; }

        protected override void Awake()
        {
            base.Awake();

            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            continueButton = root.AssertQ<Button>("ContinueButton");
            analyzeButton = root.AssertQ<Button>("AnalyzeButton");

            continueButton.Clicked(Continue);
            analyzeButton.Clicked(Analyze);
        }

        private void Analyze()
        {
            analyzed = true;
            Close();
            AnalyzeSummaryAction();
        }

        private void Continue()
        {
            (AnalyticName + "/close")
                .Fire($"summary-analyzed/{analyzed}");

            Close();
            CloseSummaryAction();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = continueButton;
            continueButton.Navigation(navigation).Right(analyzeButton);
            analyzeButton.Navigation(navigation).Left(continueButton);
        }

        public override void OnEscape()
        {
            Focus(continueButton);
        }
    }
}
