/*
 * Displays the FTP test's in-ride info panel and switches among the start, violation and cooldown
 * views as the test controller pushes content. Nothing happens until Init receives a controller.
 * Init subscribes UpdateView to the controller's update action and hands SetDisplay to the
 * controller, so the controller can show or hide the whole widget. Each Show method makes exactly
 * one of the three views visible and then shows the widget.
 */
using System;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.Workout.Training.FtpTest;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.FtpTest
{
    public class FtpTestWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly VisualElement startView;
        private readonly VisualElement violationView;
        private readonly VisualElement cooldownView;
        private readonly Label cooldownResultsLabel;
        private readonly Label violationValueLabel;

        private IWorkoutFtpTestController controller;

        public FtpTestWidget(VisualElement root) : base(root)
        {
            startView = root.AssertQ("StartView");
            violationView = root.AssertQ("ViolationView");
            cooldownView = root.AssertQ("CooldownView");
            cooldownResultsLabel = cooldownView.AssertQ("Info").AssertQ<Label>("Label");
            violationValueLabel = violationView.AssertQ("Alert").AssertQ<Label>("Value");
            
            SetDisplay(false);
        }

        public void Init(IWorkoutFtpTestController ftpTestController)
        {
            controller = ftpTestController;

            // With a null controller nothing is subscribed, so the widget stays hidden as the
            // constructor left it.
            if (ftpTestController == null)
            {
                return;
            }
            
            ftpTestController.TestInfoViewUpdateAction += UpdateView;
            // The visibility callback is assigned, so it replaces any callback the controller
            // held. The update action is added with +=, so each further Init call adds another
            // UpdateView subscription.
            controller.TestInfoVisibilityAction = SetDisplay;
        }

        private void UpdateView(FtpTestInfoViewContent content)
        {
            switch (content.Type)
            {
                case FtpTestInfoViewType.Start:
                    ShowStartView();
                    break;
                
                case FtpTestInfoViewType.Violation:
                    ShowViolationView(content.Value);
                    break;
                
                case FtpTestInfoViewType.Cooldown:
                    ShowCooldownView(content.Value);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ShowStartView()
        {
            startView.SetDisplay(true);
            violationView.SetDisplay(false);
            cooldownView.SetDisplay(false);
            SetDisplay(true);
            
            // Hides the widget 5000 ms later, but only if the start view is still the visible one.
            // If a violation or cooldown view replaced it in the meantime, the callback does
            // nothing.
            Root.schedule.Execute(() =>
            {
                if (startView.GetDisplay())
                {
                    SetDisplay(false);
                }
            }).StartingIn(5 * 1000);
        }
        
        private void ShowViolationView(double remainingTime)
        {
            violationValueLabel.text = TimeFormatter.Format(remainingTime, TimeFormat.AdaptivePaddedMinutesSeconds) + " S";
            
            violationView.SetDisplay(true);
            startView.SetDisplay(false);
            cooldownView.SetDisplay(false);
            SetDisplay(true);
        }
        
        private void ShowCooldownView(double resultFtp)
        {
            // The int cast truncates the result to whole watts, so 251.8 shows as 251 W after the
            // translated cooldown text.
            cooldownResultsLabel.text = $"{I18n.Get("WorkoutFtpTestInfoTextTestCooldown")} {(int)resultFtp} W";
            
            cooldownView.SetDisplay(true);
            startView.SetDisplay(false);
            violationView.SetDisplay(false);
            SetDisplay(true);
        }
    }
}
