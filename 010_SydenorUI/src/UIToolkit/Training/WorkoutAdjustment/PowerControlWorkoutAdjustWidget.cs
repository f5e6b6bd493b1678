/*
 * Shows and edits the power target of a power control workout, in watts. The plus and minus
 * buttons step the target by 5 and repeat while held, and a companion-app set-target message sets
 * it directly; every path clamps the value to 0–2000 and writes it back into the training. A 100
 * ms poll picks up target changes made outside the widget. Every change ends in UpdateValues,
 * which records the shown value, formats it, soft-disables a button at its limit and highlights
 * the matching power zone. SetTraining must have supplied a training before Increase, Decrease or
 * Change run, because they dereference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Messages;
using Sydenor.Backend.Network.SignalR.Hubs.CompApp.Models.IncomingAction;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.Main;
using PeldaRia.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutAdjustment
{
    public class PowerControlWorkoutAdjustWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableEditation, ICustomizableAffected, ICustomizableMock,
        IHandle<CompAppActionMessage<CompAppSetTargetValueAction>>
    {
        private const double RepeatedActionDelay = 1000;
        private const double RepeatedActionInterval = 200;

        private readonly VisualTreeAsset zoneTemplate;
        private readonly Button increaseButton;
        private readonly Button decreaseButton;
        private readonly Label currentValue;
        private readonly VisualElement zoneLine;

        private PowerControlWorkoutTraining training;
        private double lastPowerValue;

        /// <summary>
        /// Each zone visual is paired with its profile item, in profile order, so the index
        /// returned by PowerZones.GetZone selects an entry here directly.
        /// </summary>
        private readonly List<(Zone zone, IUserZoneItem zoneItem)> zones = new();

        private readonly IRideScreenCustomizationManager customizationManager;
        private RideScreenVariant rideScreenVariant = RideScreenVariant.Workout;
                
        public PowerControlWorkoutAdjustWidget(VisualElement root) : base(root)
        {
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            
            increaseButton = root.AssertQ<Button>("Increase");
            decreaseButton = root.AssertQ<Button>("Decrease");
            currentValue = root.AssertQ("ValueLine").AssertQ<Label>("Value");
            zoneLine = root.AssertQ("ZoneLine");
            // The first ZoneLine child only supplies the template; it must be read before
            // LoadZones clears ZoneLine.
            zoneTemplate = zoneLine.Children().First().GetTemplate();

            // Both buttons use the constants above, so a held button starts repeating after 1000
            // ms and then repeats every 200 ms.
            increaseButton.Clicked(Increase, TimeSpan.FromMilliseconds(RepeatedActionDelay), TimeSpan.FromMilliseconds(RepeatedActionInterval));
            decreaseButton.Clicked(Decrease, TimeSpan.FromMilliseconds(RepeatedActionDelay), TimeSpan.FromMilliseconds(RepeatedActionInterval));

            currentValue.text = "0";
            lastPowerValue = 0;

            LoadZones();
            
            // The training is always null at this point, so both buttons start soft-disabled until
            // SetTraining runs.
            decreaseButton.SetSoftEnabled(training != null);
            increaseButton.SetSoftEnabled(training != null);
            
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }
        
        public void SetTraining([CanBeNull] PowerControlWorkoutTraining trainingToSet)
        {
            training = trainingToSet;

            SetDisplay(training != null);
            
            // The second UpdateValues re-applies the limit-based enabling that the two button
            // lines overwrite. For example, a target of 0 ends with Decrease soft-disabled.
            UpdateValues(training?.TargetValue ?? 0);
            decreaseButton.SetSoftEnabled(training != null);
            increaseButton.SetSoftEnabled(training != null); 
            UpdateValues(training?.TargetValue ?? 0);
        }

        private void SparseUpdate()
        {
            if (training == null) return;

            // lastPowerValue is set inside UpdateValues, so this redraws only after the target
            // actually changes.
            if (training.TargetValue != lastPowerValue)
            {
                UpdateValues(training.TargetValue);
            }
        }

        private void UpdateValues(double currentPower)
        {
            lastPowerValue = currentPower;
            
            // Rounds to whole watts, for example 212.4 becomes "212".
            currentValue.text = string.Format("{0:0}", currentPower);

            // These limits match the 0–2000 clamp used by Increase, Decrease and Change.
            decreaseButton.SetSoftEnabled(currentPower > 0);
            increaseButton.SetSoftEnabled(currentPower < 2000);
            
            // Falls back to zone 0 when there is no training or main rider.
            var index = training?.MainRider?.PowerZones.GetZone(currentPower) ?? 0;
            SetActiveZone(index);
        }

        private void LoadZones()
        {
            var container = IoC.Get<IUserProfileManager>().GetUserZones().GetZone(ZoneType.Power);

            zoneLine.Clear();
            zones.Clear();

            foreach (IUserZoneItem z in container.Items)
            {
                TemplateContainer tmpl = zoneTemplate.CloneTree();

                var zone = new Zone(tmpl, z.Name, ColorUtils.FromHex(z.Color));
                zones.Add((zone, z));
                
                zoneLine.Add(tmpl);
            }

            // All zones share the line's width equally, with a 2 px gap between neighbours but
            // none after the last.
            zones.ForEach(x => x.zone.Root.style.flexGrow = 1);
            zones.SkipLast(1).ForEach(x => x.zone.Root.style.marginRight = new Length(2, LengthUnit.Pixel));

            // The first zone stays highlighted until a value arrives.
            SetActiveZone(0);
        }

        private void SetActiveZone(int index)
        {
            // An out-of-range index leaves the current highlight unchanged instead of clearing it.
            if (zones.Count == 0 || index < 0 || index >= zones.Count)
            {
                return;
            }
            
            for (int i = 0; i < zones.Count; i++)
            {
                zones[i].zone.CurrentActive = i == index;
            }
        }

        private void Increase()
        {
            // The clamped value is stored in the training and then shown, so 1998 + 5 becomes
            // 2000.
            UpdateValues(training.TargetValue = Math.Clamp(training.TargetValue + 5, 0, 2000));
        }
        
        private void Decrease()
        {
            UpdateValues(training.TargetValue = Math.Clamp(training.TargetValue - 5, 0, 2000));
        }

        private void Change(double value)
        {
            // Values from the message are clamped too, so 2500 becomes 2000 and -10 becomes 0.
            UpdateValues(training.TargetValue = Math.Clamp(value, 0, 2000));
        }

        void IHandle<CompAppActionMessage<CompAppSetTargetValueAction>>.Handle(CompAppActionMessage<CompAppSetTargetValueAction> message)
        {
            if (message?.Data == null) return;
            // Messages that arrive while no training is set are dropped.
            if(training == null) return;
            Change(message.Data.Value);
        }

        public void MockInit(RideScreenVariant variant)
        {
            // The preview copy shown during customization takes its buttons out of keyboard focus.
            decreaseButton.focusable = false;
            increaseButton.focusable = false;
        }

        void ICustomizableEditation.OnCustomizeEdit()
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<Customization.WorkoutAdjustmentCustomizationScreen>();
            
            // The customization screen gets a callback that reapplies MockInit.
            screen.Init(rideScreenVariant, ActivityTrainingType.PowerControlWorkout, () => MockInit(rideScreenVariant));

            Sydenor.UI.Common.ScreenSystem.Screens.Push(screen);
        }

        void ICustomizableEditation.OnCustomizeReset()
        {
            customizationManager.SetPauseButtonWidget(rideScreenVariant, _ =>
            {
                PauseButtonWidgetCustomization.CreateDefault(rideScreenVariant);
            });
        }

        void ICustomizableAffected.OnCustomizeUpdate() { }
    }
}
