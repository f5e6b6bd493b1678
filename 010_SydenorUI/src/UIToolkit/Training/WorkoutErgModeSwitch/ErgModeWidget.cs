/*
 * Offers a button that toggles ERG mode for a workout. The widget does not change the mode itself:
 * it invokes SwitchMode, then reads the training's ClassicWorkoutControlMode to show the result. A
 * switch can come from a click, from the ToggleERG input while the widget is attached and
 * CanSwitchErgModeWithKey is true, or from a companion-app SwitchControlMode message. All three go
 * through SwitchErgModeState, which does nothing while the training does not allow ERG switching.
 * Each switch shows an on/off label for 3 seconds and fires an analytics event.
 */
using System;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutErgModeSwitch
{
    public class ErgModeWidget : UitkTemplateScript, ITrainingScreenWidget, 
                                 Caliburn.Micro.IHandle<CompAppActionMessage>
    {
        /// <summary>
        /// Performs the actual mode change; the widget reads the resulting mode right after
        /// invoking it.
        /// </summary>
        public Action SwitchMode { get; set; }
        
        private const int LabelTimeoutMs = 3000;

        private readonly Button ergButton;
        private readonly Label ergLabel;
        private readonly IVisualElementScheduledItem hideLabelScheduledItem;

        private bool isErgOn;

        private Backend.Training.WorkoutTraining training;
        
        private bool IsErgSwitchEnabled => training?.IsErgSwitchEnabled == true;
        
        public bool CanSwitchErgModeWithKey = true;

        public ErgModeWidget(VisualElement root) : base(root)
        {
            ergButton = root.AssertQ<Button>("ErgModeButton");
            ergLabel = root.AssertQ<Label>("InfoLabel");

            // The hide action is created once here, and DisplayLabel schedules it to run 3000 ms
            // after each switch.
            hideLabelScheduledItem = ergLabel.schedule.Execute(() => ergLabel.SetDisplay(false));
            
            ergButton.Clicked(SwitchErgModeState);

            // The button shows ERG as on until SetTraining reads the real mode.
            isErgOn = true;
            
            ergButton.EnableInClassList("off", !isErgOn);
        }
        
        public void SwitchErgModeState()
        {
            if (!IsErgSwitchEnabled) return;
            
            SwitchMode?.Invoke();
            
            // The state is read back from the training instead of being flipped locally, so the
            // button matches the real mode even when SwitchMode is null.
            isErgOn = training.ClassicWorkoutControlMode == ResistanceControlMode.ErgMode;
            ergButton.EnableInClassList("off", !isErgOn);

            DisplayLabel();

            AnalyticsExtensions.Fire(ParentScreen.AnalyticName + "/erg-mode-switch", isErgOn ? "erg-mode-switch-on" : "erg-mode-switch-off");
        }

        private void DisplayLabel()
        {
            ergLabel.text = I18n.Get(isErgOn ? "ERGModeLabelOn" : "ERGModeLabelOff");
            
            ergLabel.SetDisplay(true);
            
            hideLabelScheduledItem.ExecuteLater(LabelTimeoutMs);
        }

        public void SetTraining(WorkoutTraining newTraining)
        {
            training = newTraining;
            
            // FTP tests and a missing training hide the widget, and the enable polling is not
            // started.
            if (training == null || training.MainRider.Workout.IsFtpTest)
            {
                SetDisplay(false);
                return;
            }

            isErgOn = training.ClassicWorkoutControlMode == ResistanceControlMode.ErgMode;
            ergButton.EnableInClassList("off", !isErgOn);
            
            // The allowed state can change during the ride, so it is polled every 500 ms and also
            // applied at once.
            RegisterUpdateFunc(EnableControls, TimeSpan.FromMilliseconds(500));
            EnableControls();
        }

        private void EnableControls()
        {
            ergButton.SetSoftEnabled(IsErgSwitchEnabled);
        }

        protected override void OnAttach(AttachToPanelEvent a)
        {
            base.OnAttach(a);
            // The subscription exists only while the widget is attached to a panel, so a detached
            // widget ignores the key.
            InputController.Instance.ToggleERG += SwitchErgModeStateWithKey;
        }
        
        protected override void OnDetach(DetachFromPanelEvent a)
        {
            base.OnDetach(a);
            InputController.Instance.ToggleERG -= SwitchErgModeStateWithKey;
        }
        
        private void SwitchErgModeStateWithKey()
        {
            if (!CanSwitchErgModeWithKey) return;
            
            SwitchErgModeState();
        }
        
        void Caliburn.Micro.IHandle<CompAppActionMessage>.Handle(CompAppActionMessage message)
        {
            // Every other companion-app action is ignored.
            if (message.Action == CompAppIncomingActionType.SwitchControlMode)
            {
                SwitchErgModeState();
            }
        }
    }
}
