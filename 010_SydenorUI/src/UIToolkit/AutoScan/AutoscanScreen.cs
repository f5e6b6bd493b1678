/*
 * View for the autoscan screen. Close, Skip and Escape all cancel through the controller. A circle
 * pulses by having its CSS class removed and re-added on a repeating schedule. Set passes its
 * arguments straight to the controller created in CreateController.
 */
using PeldaRia.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using System;
using Sydenor.UI.Device;
using UnityEngine.UIElements;
using Sydenor.Backend.Device.Autoscan.Model;

namespace Sydenor.UI.UIToolkit.AutoScan
{
    public class AutoscanScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private const string PulseClass = "pulse";
        /// <summary>
        /// Interval in milliseconds between pulse restarts.
        /// </summary>
        private const long PulseDurationMs = 1600L;

        private AutoscanScreenController controller;

        private Button closeButton;
        private Button skipSearchButton;
        private VisualElement pulsingCircle;

        public override string AnalyticName => "auto-scan";

        protected override UitkScreenController CreateController()
        {
            // Stores the new component in controller and also returns it.
            return controller = gameObject.AddComponent<AutoscanScreenController>();
        }

        public void Set(AutoscanStartFromType callerActionType, Action startTrainingAction = null, Action<bool> onFinished = null)
        {
            controller.Set(callerActionType, startTrainingAction, onFinished);
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            pulsingCircle = root.AssertQ("PulsingCircle");
            
            closeButton = root.AssertQ<Button>("CloseButton");
            skipSearchButton = root.AssertQ<Button>("SkipSearchButton");
            
            closeButton.Clicked(controller.Cancel, "close-button");
            skipSearchButton.Clicked(controller.Cancel, "skip");
            
            StartPulseAnimation();
        }

        public override void OnEscape()
        {
            controller.Cancel();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The skip button has the initial focus, and the two buttons navigate to each other.
            navigation.Default = skipSearchButton;
            skipSearchButton.Navigation(navigation)
                .Up(closeButton)
                .Right(closeButton);
            
            closeButton.Navigation(navigation)
                .Down(skipSearchButton)
                .Left(skipSearchButton);
        }
        
        private void StartPulseAnimation()
        {
            // Starts the first pulse at once instead of waiting for the first interval.
            RestartPulse();
            
            pulsingCircle.schedule
                .Execute(RestartPulse)
                .Every(PulseDurationMs);
        }

        private void RestartPulse()
        {
            // The class is added back in a separate scheduled callback rather than straight away,
            // so the removal takes effect first and the pulse starts over.
            pulsingCircle.RemoveFromClassList(PulseClass);
            pulsingCircle.schedule.Execute(() => pulsingCircle.AddToClassList(PulseClass));
        }
    }
}
