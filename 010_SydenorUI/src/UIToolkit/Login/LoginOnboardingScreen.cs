/*
 * Runs a three-step onboarding carousel in which each step shows a translated title and
 * description. Each step also marks the matching background and step indicator with the on class.
 * The prev and next buttons move through the steps with wrap-around, and the get-started button
 * and the escape key close the screen. LoadViews must run first, because ShowStep and
 * SetUpNavigation use the elements it queries.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Login
{
    public class LoginOnboardingScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "login/onboarding";

        private const string OnUssClassName = "on";
        private const string BackgroundUssClassName = "background-fade-image";

        /// <summary>
        /// Each pair holds the title and subtitle translation keys, and a step's index into this
        /// array is also the index of its background and indicator.
        /// </summary>
        private static readonly (string, string)[] Steps =
        {
            ("LoginOnboardingTitleStepOne", "LoginOnboardingSubTitleStepOne"),
            ("LoginOnboardingTitleStepTwo", "LoginOnboardingSubTitleStepTwo"),
            ("LoginOnboardingTitleStepThree", "LoginOnboardingSubTitleStepThree"),
        };

        private List<VisualElement> backgrounds;
        private List<VisualElement> stepIndicators;
        private Label titleLabel;
        private Label descriptionLabel;
        private Button prevButton;
        private Button nextButton;
        private Button getStartedButton;
        private LanguageSelectionButton languageButton;
        private int currentStep;

        protected override bool ApplySafeLeftOffset => true;
        protected override bool ApplySafeRightOffset => true;

        protected override void LoadViews()
        {
            base.LoadViews();
            
            // Backgrounds are taken in tree order, so the i-th element with this class belongs to
            // step i, and any extra elements never get the on class.
            backgrounds = root.Query(className: BackgroundUssClassName).ToList();
            // The indicators are the direct children of StepIndicators and are matched to steps by
            // position.
            stepIndicators = root.AssertQ("StepIndicators").Children().ToList();
            var textBox = root.AssertQ("TextBox");
            titleLabel = textBox.AssertQ<Label>("Title");
            descriptionLabel = textBox.AssertQ<Label>("Description");
            var navButtonsBox = root.AssertQ("NavButtonsBox");
            prevButton = navButtonsBox.AssertQ<Button>("PrevButton");
            // ShowStep wraps the index, so prev on the first step shows the last step and next on
            // the last step shows the first.
            prevButton.Clicked(() => ShowStep(currentStep - 1), "prev");
            nextButton = navButtonsBox.AssertQ<Button>("NextButton");
            nextButton.Clicked(() => ShowStep(currentStep + 1), "next");
            getStartedButton = root.AssertQ<Button>("GetStartedButton");
            getStartedButton.Clicked(Close, "get-started");
            languageButton = new LanguageSelectionButton(root.AssertQ<Button>("LanguageButton"));

            ShowStep(0);
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = getStartedButton;
            languageButton.Navigation(navigation)
                .Down(nextButton);
            prevButton.Navigation(navigation)
                .Up(languageButton)
                .Right(nextButton)
                .Down(getStartedButton);
            nextButton.Navigation(navigation)
                .Up(languageButton)
                .Left(prevButton)
                .Down(getStartedButton);
            getStartedButton.Navigation(navigation)
                .Up(nextButton);
        }

        private void ShowStep(int step)
        {
            // In C# the result of % keeps the dividend's sign, so adding the length before the
            // second modulo brings negatives back into range: step -1 gives (-1 + 3) % 3 = 2, and
            // step 3 gives (0 + 3) % 3 = 0.
            currentStep = (step % Steps.Length + Steps.Length) % Steps.Length;
            titleLabel.text = I18n.Get(Steps[currentStep].Item1).ToUpper();
            descriptionLabel.text = I18n.Get(Steps[currentStep].Item2);

            for (int i = 0; i < backgrounds.Count; i++)
            {
                backgrounds[i].EnableInClassList(OnUssClassName, i == currentStep);
            }

            for (int i = 0; i < stepIndicators.Count; i++)
            {
                stepIndicators[i].EnableInClassList(OnUssClassName, i == currentStep);
            }
        }
    }
}
