/*
 * Training loading screen showing a background image, a description, a progress bar with a
 * repeating shine effect, and a close button. Callers push a target with SetProgress, and Update
 * moves the bar toward it each frame: eased while loading, linear once the target reaches 1.
 * FadeAndClose adds a fade class and closes the screen when the fade target's transition ends. The
 * close button and Escape only raise CloseButtonClicked, leaving the closing to the handler.
 * LoadViews queries every element the other methods use, so it has to run first.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Loading
{
    public class TrainingLoadingScreen : UitkScreen, IScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Bar fraction per second for the linear finish; at 0.25 an empty bar fills in 4 s.
        /// </summary>
        private const float DefaultProgressSpeed = 0.25f;
        private const long ShineAnimationRepeatMs = 1500;

        private float progressSpeed = DefaultProgressSpeed;
        
        private Button closeButton;
        private Label description;
        private VisualElement progressBar, progressBarFill, progressBarShine;
        private BasicRemoteImage backgroundImage;
        private VisualElement fadeTarget;

        private bool fading;

        private float currentProgress, targetProgress;
        
        int? IScreen.SortingOverride => ScreenOrder.TrainingLoading;
        public override string AnalyticName => "training-loading";

        protected override bool ApplySafeRightOffset => true;
        
        public Action CloseButtonClicked { get; set; }
        
        public void FadeAndClose()
        {
            // Guards repeat calls so the class and the close callback are added only once.
            if (fading) return;
            
            fadeTarget.AddToClassList("fade");
            
            fadeTarget.RegisterCallback<TransitionEndEvent>(e =>
            {
                // Only a transition that ends on fadeTarget itself closes the screen.
                if (e.target == fadeTarget) Close();
            });
            
            fading = true;
        }
        
        
        public void SetContentType(string imageUrl, string localizedDescription)
        {
            // If either value is missing, both are replaced with the fallback pair, so image and
            // text stay matched.
            if (string.IsNullOrEmpty(imageUrl) || string.IsNullOrEmpty(localizedDescription))
            {
                imageUrl = "https://cdn.example/cms/braking_c27d759067/braking_c27d759067.png";
                localizedDescription = I18n.Get("FallbackLoadingScreenDescription");
            }
            
            backgroundImage.Url = imageUrl;
            description.text = localizedDescription;
        }

        public void SetProgress(float value)
        {
            targetProgress = Mathf.Clamp01(value);

            // On completion, speed is raised so the rest finishes within about 2 s, and it is
            // never lowered: at current 0.2 the speed becomes (1 - 0.2) / 2 = 0.4, filling 0.8 in
            // 2 s; at 0.9 it stays 0.25.
            if (targetProgress == 1f) progressSpeed = Mathf.Max((1f - currentProgress) / 2, progressSpeed);
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            closeButton = root.AssertQ<Button>("CloseButton");
            description = root.AssertQ<Label>("Description");

            progressBar = root.AssertQ("ProgressBar");
            progressBarFill = progressBar.Q(null, "progress-bar__progress");
            progressBarShine = progressBar.Q(null, "progress-bar__shine");
            backgroundImage = root.AssertQ<BasicRemoteImage>("BackgroundImage");
            
            // The fade target is found by USS class rather than by name.
            fadeTarget = root.AssertQ(null, "fade-target");
            
            SetBarProgress(0);
            
            closeButton.Clicked(() => CloseButtonClicked?.Invoke());

            // Every 1500 ms, starting 1500 ms after load, the "run" class is added to start the
            // shine transition.
            progressBarShine
                .schedule
                .Execute(() => progressBarShine.AddToClassList("run"))
                .Every(ShineAnimationRepeatMs)
                .StartingIn(ShineAnimationRepeatMs);

            // Removing "run" when the transition ends lets the next scheduled add trigger it
            // again.
            progressBarShine.RegisterCallback<TransitionEndEvent>(e => progressBarShine.RemoveFromClassList("run"));
        }

        protected override void Update()
        {
            // The bar never moves backward; a lower target is ignored until it rises above the
            // current value.
            if (targetProgress <= currentProgress) return;

            var delta = progressSpeed * UnityEngine.Time.deltaTime;
            if (targetProgress == 1f)
            {
                SetBarProgress(Mathf.Clamp01(currentProgress + delta));
                return;
            }
            
            // The step scales with the remaining gap, so the bar slows as it nears the target and
            // only gets close to it: at speed 0.25 and a 0.02 s frame, delta is 0.005, and from
            // 0.1 toward 0.5 the step is 0.005 × 0.4 = 0.002.
            SetBarProgress(Mathf.Clamp01(currentProgress + delta * (targetProgress - currentProgress)));
        }

        private void SetBarProgress(float value)
        {
            currentProgress = value;
            // The fill width is a percentage of the bar, so 0.37 gives 37%.
            progressBarFill.style.width = new Length(value * 100, LengthUnit.Percent);
        }

        public override void OnEscape() => CloseButtonClicked?.Invoke();

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The close button is the only navigable element and receives default focus.
            navigation.Default = closeButton;
            closeButton.Navigation(navigation);
        }
    }
}
